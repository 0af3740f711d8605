/*
 * Runs the matching screen shown while an online opponent is sought. Opening it starts a
 * letter-by-letter tip, fades in the matching music and dresses both macaroons in random costumes
 * drawn from those unlocked by total wins. Closing stops the music. The close button shuts the
 * WebSocket first, then fades back to mode select.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class UIMatching : UIController
{
	public MacaroonController m_Macaron1;
	public MacaroonController m_Macaron2;

	public UnlockList m_UnlockList;

	[SerializeField]
	private TextMesh m_Tips;

	[SerializeField]
	private UILabel m_Connecting;


	private new static System.Action ln;
	private new static System.Action lo;

	protected override void OnEnter()
	{

	}


	public override void Open()
	{
		base.Open();
		StartCoroutine(ShowTips());

		//サウンド

		App.Sound.FadeBGM ("MATCHING",1.0f,LightSoundManager.SOUND_KIND.BGM_00);
	
		int winCount = CustomSaveData.save_field.totalWinCount;
		// Counts unlock entries reached by total wins; Random.Range with ints excludes the top, so
		// with 5 wins and thresholds 0, 3 and 10 the costume is 0 or 1.
		int num = m_UnlockList.Param.ToList().Where(c => c.UnlockCount <= winCount).Count();

		m_Macaron1.SetCostume((MacaroonController.COSTUME)Random.Range(0,num));
		m_Macaron2.SetCostume((MacaroonController.COSTUME)Random.Range(0,num));

	}

	public override void Close()
	{
		base.Close();

		//サウンド
		
		App.Sound.StopBGM (string.Empty , 1.0f ,LightSoundManager.SOUND_KIND.BGM_00);
	}

	private IEnumerator ShowTips()
	{
		m_Tips.text = string.Empty;
		// The stored index advances for the next visit and wraps: with tipsMax 10, index 9 shows
		// "TIPS_09" and resets to 0.
		int tipsIndex = Mathf.Clamp(CustomSaveData.save_field.tipsIndex, 0, GameParams.tipsMax - 1);
		string tipsMessage = App.UI.GetGameMessage(string.Format("TIPS_{0:D2}", tipsIndex));
		if (CustomSaveData.save_field.tipsIndex >= GameParams.tipsMax - 1) {
			CustomSaveData.save_field.tipsIndex = 0;
		} else {
			CustomSaveData.save_field.tipsIndex++;
		}
		int index = 0;
		// Using <= gives a final frame with the whole text, so a 20-character tip takes about 2.1
		// s.
		while (index <= tipsMessage.Length) {
			m_Tips.text = tipsMessage.Substring(0, index);
			yield return new WaitForSeconds(0.1f); // time per character
			index++;
		}
	}
	
	private void OnPushClose()
	{
		// The connection is shut down at once, before the button feedback and fade begin.
		WebSocketManager.I.Finalize();
		OnButtonPush(() =>{
			App.UI.FadeOut (() => {	
				App.State.Change(ApplicationManager.STATE.MODESELECT);
				App.UI.FadeIn();
			});
		});
	}


}
