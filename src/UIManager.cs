/*
 * Builds and runs the game's NGUI screen layer: it finds the panel controllers for the current
 * orientation, loads localized message tables, drives two kinds of screen fade, forwards share and
 * ad requests to native code, and picks the first state at launch. Start runs once per scene
 * instance and waits on the static interstitial flags that getInterstitial fills in from a web
 * query. Only then does it choose between the fortune-telling screen and the menu. The fade
 * methods share m_FadeUI's animation and collider, and the four chocolate pieces form a second
 * fade whose out and in calls are meant to alternate.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

public class UIManager : MonoBehaviour
{
	[SerializeField]
	private GameObject m_FadeUI;
	//追加
	[SerializeField]
	private GameObject m_FadeChocoCollider;
	[SerializeField]
	private GameObject m_FadeChocoUI1;
	[SerializeField]
	private GameObject m_FadeChocoUI2;
	[SerializeField]
	private GameObject m_FadeChocoUI3;
	[SerializeField]
	private GameObject m_FadeChocoUI4;

    /// <summary>
    /// Set true by FadeChocoOut and false by FadeChocoIn, so it stays true from the start of the
    /// chocolate cover until its removal begins.
    /// </summary>
    public static bool ChocoFadeInFlag = false;
    
    private MessageData m_CommonMessageData;
	private MessageData m_GameMessageData;
	
	/// <summary>
	/// Test ad placeholder, created only in non-release builds; EnableAds toggles it instead of
	/// calling native ads.
	/// </summary>
	private GameObject m_TestAdd;

	private UIMenu m_MenuUI;
	private UIItemSelect m_ItemSelectUI;
	private UIRanking m_RankingUI;
	private UIChangeCostume m_ChangeCostumeUI;
	private UIHowTo m_HowToUI;
	private UIPauseMenu m_PauseMenu;
	private UIGameOver m_GameOver;
	private UIRegisterRanking m_RegisterRanking;
	private UIFortuneTelling m_FortuneTelling;
	private UIRecommendApp m_RecommendApp;
	private UIGooglePlus m_GooglePlus;
	private UISNS m_SNSMenu;
	private UIPrivacyPolicy m_PrivacyPolicy;
	private UIModeSelect m_ModeSelectUI;
	private UIMatching m_MatchingUI;
	private UIMultiStart m_MultiStartUI;
	private UIDialog m_Dialog;
	private UIResultClear m_ResultClear;
	private UIResultLose m_ResultWin;
	private UIResultLose m_ResultLose;
	private UIResultLose m_ResultDraw;
	private UISound m_UISound;
	private UITutorial m_UITutorial;
	[SerializeField]
	private GameObject m_ResultClearUI_Prefab_Portrait;
	[SerializeField]
	private GameObject m_ResultClearUI_Prefab_Landscape;
	
	[SerializeField]
	private GameObject m_UICamera;

	/// <summary>
	/// Result of getInterstitial, read by Start once InterstitialStateComp is true; it stays
	/// DISABLE when offline or when the query fails.
	/// </summary>
	public static INTERSTITIAL_STATE InterstitialState = INTERSTITIAL_STATE.DISABLE;
	/// <summary>
	/// Completion flag for getInterstitial; Start polls it every frame before choosing its first
	/// state.
	/// </summary>
	public static bool InterstitialStateComp = false;
	/// <summary>
	/// Raw status string from the response, or null when the response has no status field.
	/// </summary>
	public static string InterstitialStateName = "DISABLE";

	private JSONObject m_SendResponse;

	private IEnumerator Start()
	{
		m_FadeUI.transform.parent.gameObject.SetActive(true);
		//追加 
		m_FadeChocoUI1.transform.parent.gameObject.SetActive(true);
		m_FadeChocoCollider.SetActive(false);

		string display_mode = "portrait";
		if (App.GameControl.LandscapeMode) {
			display_mode = "landscape";
		}
		// Starts the interstitial query before the orientation check; on the instance that deactivates
		// itself below, the query stops with it unless it already finished offline.
		StartCoroutine(getInterstitial(Property.ApiUrl + "ads/intchk?app=" + Property.BundleIdentifier + "&window=" + display_mode + "&market=" + GameControllerBase.MarketName()));
		
		string orientation_suffix = " Portrait";
		if (App.GameControl.LandscapeMode) { orientation_suffix = " Landscape"; }
		// One instance exists per orientation, told apart by its object name; the instance whose
		// name lacks the current suffix turns itself off and stops here.
		if (!name.Contains (orientation_suffix)) {
			NGUITools.SetActive (gameObject, false);
			yield break;
		}
		// Test ad placeholder sits 40 units inside the bottom anchor, or the top anchor when
		// AddisUp is true, so it mirrors where real ads appear.
		if (Property.release == false)
		{
			if (App.GameControl.AddisUp == false)
			{
				Transform anchor_bottom = transform.FindChild("Anchor Bottom");
				if (anchor_bottom != null)
				{
					m_TestAdd = NGUITools.AddChild(anchor_bottom.gameObject, Resources.Load("Prefabs/UI/TestAdd") as GameObject);
					m_TestAdd.transform.localPosition = new Vector3(0, 40f, 0);
				}
			}
			else
			{
				Transform anchor_top = transform.FindChild("Anchor Top");
				if (anchor_top != null)
				{
					m_TestAdd = NGUITools.AddChild(anchor_top.gameObject, Resources.Load("Prefabs/UI/TestAdd") as GameObject);
					m_TestAdd.transform.localPosition = new Vector3(0, -40f, 0);
				}
			}
		}
		//再利用される可能性もあるため DontDestroyOnLoad() はしない
		m_CommonMessageData = LoadMessageData ("Message/Common");
		m_GameMessageData = LoadMessageData ("Message/Game");
		
        // Panels with an orientation suffix resolve to the matching variant, e.g. "Panel Title
        // Landscape"; panels without one are shared; a missing child leaves the field null.
        m_MenuUI = GetUIController<UIMenu>("Anchor Center/Panel Title" + orientation_suffix);
		m_ItemSelectUI = GetUIController<UIItemSelect>("Anchor Center/Panel Item Select" + orientation_suffix);
		m_RankingUI = GetUIController<UIRanking>("Anchor Center/Panel Ranking" + orientation_suffix);
		m_ChangeCostumeUI = GetUIController<UIChangeCostume>("Anchor Center/Panel Change Costume" + orientation_suffix);
		m_HowToUI = GetUIController<UIHowTo>("Anchor Center/Panel HowTo");
		m_PauseMenu = GetUIController<UIPauseMenu>("Anchor Center/Panel Pause Menu" + orientation_suffix);
		m_GameOver = GetUIController<UIGameOver>("Anchor Center/Panel GameOver");
		m_RegisterRanking = GetUIController<UIRegisterRanking>("Anchor Center/Panel Register Ranking" + orientation_suffix);
		m_FortuneTelling = GetUIController<UIFortuneTelling>("Anchor Center/Panel FortuneTelling" + orientation_suffix);
		m_RecommendApp = GetUIController<UIRecommendApp>("Anchor Center/Panel RecommendApp");
		m_GooglePlus = GetUIController<UIGooglePlus>("Anchor Center/Panel GooglePlus");
		m_SNSMenu = GetUIController<UISNS>("Anchor Center/Panel SNS");
		m_PrivacyPolicy = GetUIController<UIPrivacyPolicy>("Anchor Center/Panel PrivacyPolicy");
		m_ModeSelectUI = GetUIController<UIModeSelect>("Anchor Center/Panel Mode Select" + orientation_suffix);
		m_MatchingUI = GetUIController<UIMatching>("Anchor Center/Panel Matching" + orientation_suffix);
		m_MultiStartUI = GetUIController<UIMultiStart>("Anchor Center/Panel Multi Start" + orientation_suffix);
        m_Dialog = GetUIController<UIDialog>("Anchor Center/Panel Dialog");
		m_ResultClear = GetUIController<UIResultClear>("Anchor Center/ResultClear" + orientation_suffix);
		m_ResultWin = GetUIController<UIResultLose>("Anchor Center/ResultWin");
		m_ResultLose = GetUIController<UIResultLose>("Anchor Center/ResultLose");
		m_ResultDraw = GetUIController<UIResultLose>("Anchor Center/ResultDraw");
		m_UISound = GetUIController<UISound>("Anchor Center/Panel Sound");
		m_UITutorial = GetUIController<UITutorial>("Anchor Center/Panel Tutorial");

		if (m_GooglePlus != null) NGUITools.SetActive(m_GooglePlus.gameObject, false);


		// Launch blocks here until the interstitial query, or its offline shortcut, has set the
		// flag.
		while (!InterstitialStateComp) {
			yield return null;
		}

		// Short-circuit order matters: CheckOpenFortuneTelling runs only when online, and whenever
		// it runs it stores today's date, even if the state turns out to be DISABLE. ALWAYS forces
		// the fortune screen; DAY shows it only on the first launch of a calendar day.
		if (Native.IsConnectedNetwork() && CheckOpenFortuneTelling (InterstitialState == INTERSTITIAL_STATE.ALWAYS) && InterstitialState != INTERSTITIAL_STATE.DISABLE) {
			App.State.Change (ApplicationManager.STATE.FORTUNETELLING);
			SetUICameraFortuneEnd (false);
		} else {
			App.State.Change(ApplicationManager.STATE.MENU);
			SetUICameraFortuneEnd(true);
		}
	}

	/// <summary>
	/// Passing true makes the UI camera clear depth only, so the UI draws over the scene; false
	/// clears to a solid colour, which the fortune screen uses.
	/// </summary>
	public void SetUICameraFortuneEnd(bool iState)
	{
		if (iState) 
		{
			UICamera.camera.clearFlags = CameraClearFlags.Depth;
		}
		else
		{
			UICamera.camera.clearFlags = CameraClearFlags.SolidColor;
		}
	}

	/**
	 * @brief 占いのチェックを行う。
	 * @param [in] force 強制実行フラグ．
	 * @return true 占い表示．
	 * @return false 占い非表示．
	 */
	private bool CheckOpenFortuneTelling(bool force)
	{
		// Compares calendar dates in local time, not elapsed hours: last play at 23:59 and now
		// 00:01 the next day counts as a new day. Both branches save now as the new last-play
		// date.
		DateTime now_date = System.DateTime.Now;
		if (force || 
		    now_date.Year != SaveData.SystemSaveData.OldPlayDate.Year ||
		    now_date.Month != SaveData.SystemSaveData.OldPlayDate.Month || 
		    now_date.Day != SaveData.SystemSaveData.OldPlayDate.Day) 
		{
			SaveData.SystemSaveData.OldPlayDate = now_date;
			SaveData.Save ();
			return true;
		}
		SaveData.SystemSaveData.OldPlayDate = now_date;
		SaveData.Save ();
		return false;
	}
	
	
	/// <summary>
	/// Looks the path up relative to this object, so "Anchor Center/Panel SNS" means a grandchild;
	/// returns null if the child is missing or lacks a component of type T.
	/// </summary>
	private T GetUIController<T>(string name) where T : UIController
	{
		Transform target = transform.FindChild(name);
		if (target == null)
		{
			return null;
		}
		
		return target.gameObject.GetComponent<T>();
	}
	
	/// <summary>
	/// Unlisted languages fall back to English: "Message/Game" in Korean loads
	/// "Message/Game_kr.msg", and in French "Message/Game_en.msg". The result is null if the asset
	/// is missing or of another type.
	/// </summary>
	private MessageData LoadMessageData(string path)
	{
		string language_suffix="_en";
		switch (Property.language)
		{
		case SystemLanguage.Japanese: language_suffix="_ja"; break;
		case SystemLanguage.Chinese: language_suffix="_ch"; break;
		case SystemLanguage.Korean: language_suffix="_kr"; break;
		}
		return Resources.Load(path + language_suffix + ".msg", typeof(MessageData)) as MessageData;
	}

	/// <summary>
	/// Escapes the message and opens the tweet intent page in the browser.
	/// </summary>
	public void PostTwitter(string message, Action action = null)
	{
		string url = "https://twitter.com/intent/tweet?text={0}";
		string post_url = String.Format(url, Uri.EscapeDataString(message));
		Application.OpenURL(post_url);
	}

	/// <summary>
	/// Does nothing when the LINE app package is not installed; otherwise it opens LINE's message
	/// URL through native code.
	/// </summary>
	public void PostLine(string message, Action action = null)
	{
		string packageName = "jp.naver.line.android";
		if (Native.checkInstallPackage(packageName)) {
			string url = "line://msg/text/{0}";
			string post_url = String.Format(url, Uri.EscapeDataString(message));
			Native.OpenURL(post_url);
		}
	}

	public void PostGooglePlus(string message)
	{
		Native.postGooglePlus(message);
	}
	
	public string GetCommonMessage(Message.Common_msg id)
	{
		if (m_CommonMessageData == null)
		{
			return null;
		}
		
		return m_CommonMessageData.GetString((int)id);
	}

	/// <summary>
	/// The key must match a Message.Common_msg name exactly; Enum.Parse throws ArgumentException
	/// for an unknown name.
	/// </summary>
	public string GetCommonMessage(string commonMessageKey)
	{
		if (m_CommonMessageData == null)
		{
			return null;
		}
		
		int key = (int)Enum.Parse(typeof(Message.Common_msg), commonMessageKey);
		return m_CommonMessageData.GetString(key);
	}
	
	public string GetGameMessage(Message.Game_msg id)
	{
		if (m_GameMessageData == null)
		{
			return null;
		}
		
		return m_GameMessageData.GetString((int)id);
	}

	/// <summary>
	/// Name lookup such as "TIPS_03"; an unknown name throws from Enum.Parse as in
	/// GetCommonMessage.
	/// </summary>
	public string GetGameMessage(string gameMessageKey)
	{
		if (m_GameMessageData == null)
		{
			return null;
		}
		
		int key = (int)Enum.Parse(typeof(Message.Game_msg), gameMessageKey);
		return m_GameMessageData.GetString(key);
	}
	
	public bool CheckFadeOut()
	{
		if (m_FadeUI == null)
		{
			return false;
		}
		
		var filled_sprite = m_FadeUI.GetComponent<UIFilledSprite>();
		if (filled_sprite == null)
		{
			return false;
		}
		
		// Alpha runs from 0 to 1; a partly faded screen counts as not faded out.
		return (filled_sprite.alpha == 1f);
	}

	/// <summary>
	/// Enables the fade object's collider as soon as the fade starts; FadeIn or DispFade turns it
	/// off again. Speed scales the animation, so 2 plays it in half the time, and callback runs
	/// once the animation stops.
	/// </summary>
	public void FadeOut(System.Action callback = null, float speed = 1f)
	{
		StartCoroutine(AnimationPlay(m_FadeUI, "FadeOut", callback, speed) );
		BoxCollider bc = m_FadeUI.GetComponent<BoxCollider>();
		if (bc != null)
		{
			bc.enabled = true;
		}
	}

	public void FadeIn(System.Action callback = null, float speed = 1f)
	{
		StartCoroutine(AnimationPlay(m_FadeUI, "FadeIn", callback, speed) );
		BoxCollider bc = m_FadeUI.GetComponent<BoxCollider>();
		if (bc != null)
		{
			bc.enabled = false;
		}
	}

    //追加 FadeChocoOut、FadeChocoIn、StartChocoFade、Endchocofade
    public void FadeChocoOut(System.Action callback = null, float speed = 1f) {
        ChocoFadeInFlag = true;

        Common.SetPositionY(m_FadeChocoUI1.transform, 600f);
        Common.SetPositionY(m_FadeChocoUI2.transform, 600f);
        Common.SetPositionY(m_FadeChocoUI3.transform, 600f);
        Common.SetPositionY(m_FadeChocoUI4.transform, 600f);
        m_FadeChocoCollider.SetActive(true);
        StartCoroutine(StartChocoFade(callback));

    }
    /// <summary>
    /// Pieces start 0.1 s apart; the first takes 1 s and the others 1.5 s, so the callback on the
    /// fourth piece's completion fires about 1.8 s after the call.
    /// </summary>
    private IEnumerator StartChocoFade(System.Action callback) {
        float time = 1.5f;
        Vector3 pos1 = new Vector3(0, -265.53f, -110);
        Vector3 pos2 = new Vector3(0, -65.43f, -110);
        Vector3 pos3 = new Vector3(0, 139.5f, -110);
        Vector3 pos4 = new Vector3(0, 355, -110);
        iTween.MoveTo(m_FadeChocoUI1, iTween.Hash("position", pos1, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));
        yield return new WaitForSeconds(0.1f);
        iTween.MoveTo(m_FadeChocoUI2, iTween.Hash("position", pos2, "time", time, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));
        yield return new WaitForSeconds(0.1f);
        iTween.MoveTo(m_FadeChocoUI3, iTween.Hash("position", pos3, "time", time, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));
        yield return new WaitForSeconds(0.1f);
        iTween.MoveTo(m_FadeChocoUI4, iTween.Hash("position", pos4, "time", time, "islocal", true, "easetype", iTween.EaseType.easeOutElastic, "oncomplete", (System.Action<Vector3>)((vec) => {
            if (callback != null) callback();
            return;
        })));
    }

    public void FadeChocoIn(System.Action callback = null, float speed = 1f) {
        ChocoFadeInFlag = false;
        StartCoroutine(EndChocoFade(callback));
    }
    /// <summary>
    /// Every piece drops to y -600 over 0.5 s, again staggered by 0.1 s, so completion comes about
    /// 0.8 s after the call.
    /// </summary>
    private IEnumerator EndChocoFade(System.Action callback) {
        float time = 0.5f;
        Vector3 pos1 = new Vector3(0, -600, -110);
        Vector3 pos2 = new Vector3(0, -600, -110);
        Vector3 pos3 = new Vector3(0, -600, -110);
        Vector3 pos4 = new Vector3(0, -600, -110);
        iTween.MoveTo(m_FadeChocoUI1, iTween.Hash("position", pos1, "time", time, "islocal", true, "easetype", iTween.EaseType.easeInQuint));
        yield return new WaitForSeconds(0.1f);
        iTween.MoveTo(m_FadeChocoUI2, iTween.Hash("position", pos2, "time", time, "islocal", true, "easetype", iTween.EaseType.easeInQuint));
        yield return new WaitForSeconds(0.1f);
        iTween.MoveTo(m_FadeChocoUI3, iTween.Hash("position", pos3, "time", time, "islocal", true, "easetype", iTween.EaseType.easeInQuint));
        yield return new WaitForSeconds(0.1f);
        // The callback runs before the collider is turned off and the pieces are reset to y 600,
        // ready for the next FadeChocoOut.
        iTween.MoveTo(m_FadeChocoUI4, iTween.Hash("position", pos4, "time", time, "islocal", true, "easetype", iTween.EaseType.easeInQuint, "oncomplete", (System.Action<Vector3>)((vec) => {
            if (callback != null) callback();
            m_FadeChocoCollider.SetActive(false);
            Common.SetPositionY(m_FadeChocoUI1.transform, 600f);
            Common.SetPositionY(m_FadeChocoUI2.transform, 600f);
            Common.SetPositionY(m_FadeChocoUI3.transform, 600f);
            Common.SetPositionY(m_FadeChocoUI4.transform, 600f);
            return;
        })));
    }
    
	/// <summary>
	/// Sets the fade alpha directly with no animation; the collider follows the value, so 0
	/// disables it while 0.5 or 1 enables it.
	/// </summary>
	public void DispFade(float alpha)
	{
		if (m_FadeUI == null)
		{
			return;
		}
		
		var animated_alpha = m_FadeUI.GetComponent<AnimatedAlpha>();
		if (animated_alpha == null)
		{
			return;
		}
		
		BoxCollider bc = m_FadeUI.GetComponent<BoxCollider>();
		if (bc != null)
		{
			bc.enabled = (alpha >= float.Epsilon);
		}

		animated_alpha.alpha = alpha;
	}

	/// <summary>
	/// Non-release builds only show or hide the test placeholder and never reach native ads.
	/// </summary>
	public void EnableAds(bool enable)
	{
		if (Property.release == false)
		{
			if (m_TestAdd != null)
			{
				NGUITools.SetActive(m_TestAdd, enable);
			}
			return;
		}
		
		Native.enableAds(enable);
	}
	
	#region ordinary_coroutine
	/// <summary>
	/// Polls isPlaying each frame, so it waits for the whole animation component to stop, not just
	/// the named clip. With a null object nothing yields and the callback runs at once, inside the
	/// StartCoroutine call.
	/// </summary>
	private IEnumerator AnimationPlay(GameObject ui_object, string animation_name, Action callback = null, float speed=1f)
	{
		if(ui_object != null)
		{
			ui_object.animation.Play(animation_name);
			ui_object.animation[animation_name].speed = speed;

			while(true)
			{
				if(! ui_object.animation.isPlaying)
				{
					break;
				}
				
				yield return null;
			}
		}
		
		if(callback != null)
		{
			callback();
		}
	}
	/// <summary>
	/// Same polling as the other overload, but at default speed, and it ends with SendMessage to
	/// the named method on callback_target.
	/// </summary>
	private IEnumerator AnimationPlay(GameObject ui_object, string animation_name, GameObject callback_target, string method)
	{
		if(ui_object != null)
		{
			ui_object.animation.Play(animation_name);
			
			while(true)
			{
				if(! ui_object.animation.isPlaying)
				{
					break;
				}
				
				yield return null;
			}
		}
		
		if(callback_target != null)
		{
			callback_target.SendMessage(method);
		}
	}
	#endregion
	
	public void SetResult(AppStateResult.KIND result,int playerConsecutiveCount,int rivalConsecutiveCount,int playerScore,int rivalScore,int playerRate,int rivalRate,string playerName,string rivalName,int playerWin,int rivalWin,int playerBurst,int rivalBurst,bool isHighScore=false)
	{
		// Unity's bool conversion is false for a missing or destroyed component, so results are
		// silently dropped then. Note that SetScoreAndRank takes names before rates.
		if(m_ResultClear)
		{
			m_ResultClear.SetScoreAndRank(
				result,
				playerConsecutiveCount,
				rivalConsecutiveCount,
				playerScore,
				rivalScore,
				playerName,
				rivalName,
				playerRate,
				rivalRate,
				playerWin,
				rivalWin,
				playerBurst,
				rivalBurst,
				isHighScore);
		}
	}

	public UIGameOver CreateGameOverResult()
	{
		m_GameOver.ShowUI();
		return m_GameOver;
	}
	
	/// <summary>
	/// Instantiates the orientation-specific result prefab under the center anchor and moves it to
	/// z 3 while keeping its x and y; returns null without the anchor.
	/// </summary>
	private UIResultClear CreateResultUI()
	{
		Transform center_anchor = transform.FindChild("Anchor Center");
		if(center_anchor == null)
		{
			return null;
		}

		GameObject clear_ui;
		if (App.GameControl.LandscapeMode) {
			clear_ui = NGUITools.AddChild(center_anchor.gameObject, m_ResultClearUI_Prefab_Landscape);
		} else {
			clear_ui = NGUITools.AddChild(center_anchor.gameObject, m_ResultClearUI_Prefab_Portrait);
		}

		Vector3 local = clear_ui.transform.localPosition;
		clear_ui.transform.localPosition = new Vector3(local.x, local.y, 3.0f);
		
		return clear_ui.GetComponent<UIResultClear>();
	}

	public UIMenu Menu { get { return m_MenuUI; } }
	public UIItemSelect ItemSelect { get { return m_ItemSelectUI; } }
	public UIRanking Ranking { get { return m_RankingUI; } }
	public UIChangeCostume ChangeCostume { get { return m_ChangeCostumeUI; } }
	public UIHowTo HowTo { get { return m_HowToUI; } }
	public UIPauseMenu PauseMenu { get { return m_PauseMenu; } }
	public UIGameOver GameOver { get { return m_GameOver; } }
	public UIRegisterRanking RegisterRanking { get { return m_RegisterRanking; } }
	public UIFortuneTelling FortuneTelling { get { return m_FortuneTelling; } }
	public UIRecommendApp RecommendApp { get { return m_RecommendApp; } }
	public UIGooglePlus GooglePlus { get { return m_GooglePlus; } }
	public UISNS SNSMenu { get { return m_SNSMenu; } }
	public UIPrivacyPolicy PrivacyPolicy { get { return m_PrivacyPolicy; } }
	public UIModeSelect ModeSelect { get { return m_ModeSelectUI; } }
	public UIMatching Matching { get { return m_MatchingUI; } }
	public UIMultiStart MultiStart {get { return m_MultiStartUI; }}
	public UIDialog Dialog { get { return m_Dialog; } }
	public UIResultClear ResultClear { get { return m_ResultClear; } }
	public UIResultLose ResultWin { get { return m_ResultWin; } }
	public UIResultLose ResultLose { get { return m_ResultLose; } }
	public UIResultLose ResultDraw { get { return m_ResultDraw; } }
	public UISound SoundSetting { get { return m_UISound; } }
	public UITutorial UITutorial { get { return m_UITutorial; } }
	

	/// <summary>
	/// The serialized reference wins; otherwise the child named "Camera" is found on first access
	/// and cached.
	/// </summary>
	public GameObject UICamera
	{
		get
		{
			if(m_UICamera == null)
			{
				Transform target = transform.FindChild("Camera");
				if(target != null)
				{
					m_UICamera = target.gameObject;
				}
			}
			return m_UICamera;
		}
	}


	/// <summary>
	/// NUM counts the real states; only DISABLE, ALWAYS and DAY are ever assigned.
	/// </summary>
	public enum INTERSTITIAL_STATE
	{
		DISABLE = 0,
		ALWAYS,
		DAY,
		NUM
	}

	public IEnumerator getInterstitial(string url){
		// Offline, it marks the query complete and leaves InterstitialState unchanged.
		if (!Native.IsConnectedNetwork()) {
			InterstitialStateComp = true;
			yield break;
		}

		WWW www = new WWW (url);
		
		yield return www;
		
		// Parses the body before the error check; on a request error the state is left as it was
		// but the flag below is still set, so Start never waits forever on a finished request.
		m_SendResponse = new JSONObject (www.text);
		
		// 起動成功
		if (string.IsNullOrEmpty (www.error) && m_SendResponse != null) {
			JSONObject status = m_SendResponse.GetField("status");
			InterstitialStateName = status != null ? status.str : null;
			// Any status other than "ALWAYS" or "DAY", including a missing one, maps to DISABLE.
			if(InterstitialStateName == "ALWAYS"){
				InterstitialState = INTERSTITIAL_STATE.ALWAYS;
			}else if(InterstitialStateName == "DAY"){
				InterstitialState = INTERSTITIAL_STATE.DAY;
			}else{
				InterstitialState = INTERSTITIAL_STATE.DISABLE;
			}
		}
		
		InterstitialStateComp = true;
	}
	
}
