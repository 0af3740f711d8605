/*
 * Runs the costume selection screen. Open marks the saved costume and unlocks grid cells Icon00 to
 * Icon14 by comparing total wins with each UnlockList entry. Pressing an unlocked cell saves that
 * costume, moves the selection marker and fades back to mode select.
 */
using UnityEngine;

public class UIChangeCostume : UIController
{
	[SerializeField]
	public UnlockList m_UnlockList;
	
	public GameObject m_SelectMarker;
	
	private void OnPushBack()
	{
		OnButtonPush(() => {
			App.UI.FadeOut(() => {
				App.State.Change (ApplicationManager.STATE.MODESELECT);
				App.UI.FadeIn(null, 1f);
			}, 1f);
		});
	}
	
	protected override void OnEnter()
	{
	}
	
	public override void Open()
	{
		base.Open ();
		SelectCostumeIndex((int)CustomSaveData.save_field.macaroonCostume);

		bool next_unlock = false;
		// Only a locked cell right after an unlocked one shows the wins still needed; the others,
		// including a locked first cell, show "???". With unlock counts 0, 5, 10 and 12 and 7
		// wins, cells 0 and 1 open, cell 2 shows 3 wins left and cell 3 shows "???".
		for(int cnt = 0; cnt < 15; ++cnt)
		{
			Transform cell = transform.FindChild("DraggablePanel/Grid/" + string.Format("Icon{0:D2}", cnt));
			UISlicedSprite sprite = cell.FindChild("Icon").GetComponent<UISlicedSprite>();
			UISlicedSprite baseSprite = cell.FindChild("Background").GetComponent<UISlicedSprite>();

			if (CustomSaveData.save_field.totalWinCount >= m_UnlockList.Param[cnt].UnlockCount) {
				cell.FindChild("Lock/Mask").gameObject.SetActive(false);
				sprite.spriteName = m_UnlockList.Param[cnt].Thumbnail;			
				sprite.color = Color.white;
				baseSprite.color = Color.white;
				cell.collider.enabled = true;
				next_unlock = true;
				
				UILabel label = cell.FindChild("Lock/Label").GetComponent<UILabel>();
				label.text = App.UI.GetGameMessage(m_UnlockList.Param[cnt].Name);
			}
			else {
				string locked = App.UI.GetGameMessage(Message.Game_msg.WINLEFT);
				var locked_num = m_UnlockList.Param[cnt].UnlockCount - CustomSaveData.save_field.totalWinCount;
				
				cell.FindChild("Lock/Mask").gameObject.SetActive(true);
				sprite.spriteName = m_UnlockList.Param[cnt].Thumbnail;
				sprite.color = Color.black;
				baseSprite.color = Color.white;
				if (next_unlock) {
					UILabel label = cell.FindChild("Lock/Label").GetComponent<UILabel>();
					label.text = string.Format(locked, locked_num);				
				}
				else {
					UILabel label = cell.FindChild("Lock/Label").GetComponent<UILabel>();
					label.text = "???";						
				}
				
				cell.collider.enabled = false;
				next_unlock = false;
			}
		}
	}
	
	private void SelectCostumeIndex(int index)
	{
		Transform cell = transform.FindChild("DraggablePanel/Grid/" + string.Format("Icon{0:D2}", index));
		
		m_SelectMarker.transform.position = new Vector3(cell.transform.position.x, cell.transform.position.y, m_SelectMarker.transform.position.z);
	}
	
	private void OnCostume(GameObject button)
	{
		// Button Icon03 becomes NORMAL_03, which must parse as a COSTUME value; the marker then
		// moves to the cell whose index is that value's integer.
		string costume_name = "NORMAL_" + button.name.Replace("Icon", string.Empty);
		MacaroonController.COSTUME costume = (MacaroonController.COSTUME)System.Enum.Parse(typeof(MacaroonController.COSTUME), costume_name);
		
		CustomSaveData.save_field.macaroonCostume = costume;
		CustomSaveData.Save();
		
		OnPushBack();
		SelectCostumeIndex((int)costume);
		
	}
}
