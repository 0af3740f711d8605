/*
 * Runs the in-game HUD. Initialize stores this object as the static instance returned by
 * GetInstance and hides it. Show and Layout then set up the player and rival avatars and frames
 * for single or multiplayer play. Position getters convert marker positions to screen space
 * through Camera.main, and the arrow, halo and blinking overlay each use their activeSelf state as
 * an on/off flag. One-shot effect prefabs are instantiated into fields so the matching Release
 * method can destroy them, and the clear bonus popup runs as a coroutine that releases its own
 * effects when it ends.
 */
using System.Collections;
using UnityEngine;

public class GameUI : EX2D_GUIController
{
	[SerializeField]
	private GameObject backButton;

	[SerializeField]
	private GameObject playerCircleFrame;

	[SerializeField]
	private GameObject rivalCircleFrame;

	[SerializeField]
	private GameObject ballPosition;

	[SerializeField]
	private GameObject scoreLabel;

	[SerializeField]
	private Arrow arrow;

	[SerializeField]
	private Halo halo;

	[SerializeField]
	private BattleStatusUI battleStatus;

	[SerializeField]
	private TimeGauge2 timeGauge2;

	[SerializeField]
	private TimeClock timeClock;

	[SerializeField]
	private exSpriteBorder overlaySprite;

	[SerializeField]
	private Color overlayStartColor;

	[SerializeField]
	private Color overlayEndColor;

	[SerializeField]
	private GameObject burstEffectPrefab;

	[SerializeField]
	private GameObject burstSmokeEffectPrefab;

	[SerializeField]
	private GameObject timeUpEffectPrefab;

	[SerializeField]
	private GameObject clearBonusEffectPrefab;

	[SerializeField]
	private GameObject getScoreEffectPrefab;

	[SerializeField]
	private GameObject victoryEffectPrefab;

	/// <summary>
	/// Null until Initialize runs. A later Initialize on another GameUI replaces it.
	/// </summary>
	private static GameUI m_Instance;

	public KumaController KumaControl;

	public MacaroonController PlayerMacaroonControl;

	public MacaroonController RivalMacaroonControl;

	public System.Collections.Generic.List<exSpriteFont> m_MessageLabels;

	public WarningFrameColor WarningFrameUp;

	public WarningFrameColor WarningFrameDown;

	public WarningFrameColor WarningFrameLeft;

	public WarningFrameColor WarningFrameRight;

	/// <summary>
	/// Each effect field holds only the most recent instance from its Create method, because Create
	/// overwrites the field and Release can destroy only what the field holds.
	/// </summary>
	private GameObject m_VictoryEffect;

	private GameObject m_BurstEffect;

	private GameObject m_BurstSmokeEffect;

	private GameObject m_TimeUpEffect;

	private GameObject m_ClearBonusEffect;

	private exSpriteFont m_GetScoreEffect;

	public static GameUI GetInstance()
	{
		return m_Instance;
	}

	public override void Initialize()
	{
		// Stored before Hide deactivates the object, so GetInstance works while the HUD is hidden.
		m_Instance = this;
		Hide();
	}

	public override void Open(string animationName)
	{
		base.Open(animationName);
	}

	public override void Close(string animationName)
	{
		base.Close(animationName);
	}

	public void Show(bool isMultiPlaying)
	{
		base.gameObject.SetActive(true);
		if (PlayerMacaroonControl != null)
		{
			PlayerMacaroonControl.gameObject.SetActive(true);
			// Reparenting under the battle status icon frame makes the avatar follow that frame.
			// Assigning transform.parent keeps the current world position.
			PlayerMacaroonControl.transform.parent = battleStatus.GetPlayerIconFrame();
			PlayerMacaroonControl.InitGameUI(CustomSaveData.save_field.macaroonCostume);
		}
		if (isMultiPlaying)
		{
			if (RivalMacaroonControl != null)
			{
				RivalMacaroonControl.gameObject.SetActive(true);
				RivalMacaroonControl.transform.parent = battleStatus.GetRivalIconFrame();
				// The rival's avatarIndex is cast straight to COSTUME, so its numbering must match
				// the enum's values.
				RivalMacaroonControl.InitGameUI2((MacaroonController.COSTUME)Singleton<MatchingController>.GetInstance().Rival.avatarIndex);
			}
		}
		else if (RivalMacaroonControl != null)
		{
			RivalMacaroonControl.gameObject.SetActive(false);
		}
	}

	public void Hide()
	{
		// Only the clear bonus, burst and time-up effects are released here. Victory and burst
		// smoke effects need their own Release calls.
		ReleaseClearBonusEffect();
		ReleaseBurstEffect();
		ReleaseTimeUpEffect();
		base.gameObject.SetActive(false);
		if (PlayerMacaroonControl != null)
		{
			PlayerMacaroonControl.Clear(true);
		}
	}

	protected override void PlayOpenAnimation(string animationName)
	{
		base.PlayOpenAnimation(animationName);
	}

	protected override void PlayCloseAnimation(string animationName)
	{
		base.PlayCloseAnimation(animationName);
	}

	public override void OnOpened()
	{
		base.OnOpened();
	}

	public override void OnClosed()
	{
		base.OnClosed();
	}

	public override void OnEscape()
	{
		PressPause();
	}

	public void PressPause()
	{
		// In multiplayer, pause requests are ignored, so OnEscape does nothing there.
		if (App.GameControl.IsMultiPlaying)
		{
			return;
		}
		AppStateGame.Instance.HandleAppUIGamePause();
	}

	public void Layout(bool isMultiPlaying)
	{
		if (isMultiPlaying)
		{
			// The back button is shown only in single player. The battle status panel is shown in
			// both modes.
			backButton.SetActive(false);
			battleStatus.gameObject.SetActive(true);
			rivalCircleFrame.SetActive(true);
		}
		else
		{
			backButton.SetActive(true);
			battleStatus.gameObject.SetActive(true);
			rivalCircleFrame.SetActive(false);
		}
		// Arrow, halo and overlay start hidden, because their Show methods act only when the
		// object is inactive.
		arrow.gameObject.SetActive(false);
		halo.gameObject.SetActive(false);
		overlaySprite.gameObject.SetActive(false);
	}

	public Vector3 GetPlayerCircleFramePosition()
	{
		return playerCircleFrame.transform.position;
	}

	public Vector3 GetPlayerCircleFrameScreenPosition()
	{
		// Camera.main is looked up on each call, so every screen-position getter depends on a main
		// camera being present.
		return Camera.main.WorldToScreenPoint(playerCircleFrame.transform.position);
	}

	public Vector3 GetRivalCircleFramePosition()
	{
		return rivalCircleFrame.transform.position;
	}

	public Vector3 GetRivalCircleFrameScreenPosition()
	{
		return Camera.main.WorldToScreenPoint(rivalCircleFrame.transform.position);
	}

	public Vector3 GetShooterBallScreenPosition()
	{
		return Camera.main.WorldToScreenPoint(ballPosition.transform.position);
	}

	public Vector3 GetArrowScreenPosition()
	{
		return Camera.main.WorldToScreenPoint(arrow.transform.position);
	}

	public Vector3 GetScoreLabelScreenPosition()
	{
		return Camera.main.WorldToScreenPoint(scoreLabel.transform.position);
	}

	public bool ArrowIsActive()
	{
		return arrow.gameObject.activeSelf;
	}

	public void ShowArrow(Vector3 screenPosition)
	{
		// This guard stops a second call from restarting an arrow animation that is already
		// playing.
		if (!arrow.gameObject.activeSelf)
		{
			arrow.gameObject.SetActive(true);
			// ScreenToWorldPoint uses screenPosition.z as the depth. The result's z is then
			// replaced with a fixed -10.
			Vector3 position = Camera.main.ScreenToWorldPoint(screenPosition);
			position.z = -10f;
			arrow.Play(position);
		}
	}

	public void HideArrow()
	{
		if (arrow.gameObject.activeSelf)
		{
			// The animation is stopped before deactivating, the reverse of the order used in
			// ShowArrow.
			arrow.Stop();
			arrow.gameObject.SetActive(false);
		}
	}

	public bool HaloIsActive()
	{
		return halo.gameObject.activeSelf;
	}

	public void ShowHalo(Vector3 screenPosition)
	{
		if (!halo.gameObject.activeSelf)
		{
			halo.gameObject.SetActive(true);
			Vector3 position = Camera.main.ScreenToWorldPoint(screenPosition);
			position.z = -10f;
			halo.Play(position);
		}
	}

	public void HideHalo()
	{
		if (halo.gameObject.activeSelf)
		{
			halo.Stop();
			halo.gameObject.SetActive(false);
		}
	}

	public void ShowBlinkOverlay()
	{
		if (!overlaySprite.gameObject.activeSelf)
		{
			overlaySprite.gameObject.SetActive(true);
			overlaySprite.color = overlayStartColor;
			// Any tween still on the overlay is stopped first, so only one colour tween drives it.
			iTween.Stop(overlaySprite.gameObject);
			// The colour runs from start to end colour in 0.5 s and back again, looping until
			// HideBlinkOverlay stops it.
			iTween.ValueTo(overlaySprite.gameObject, iTween.Hash(new object[10]
			{
				"from",
				overlayStartColor,
				"to",
				overlayEndColor,
				"time",
				0.5f,
				"looptype",
				iTween.LoopType.pingPong,
				"onupdate",
				(System.Action<Color>)delegate(Color c)
				{
					overlaySprite.color = c;
					overlaySprite.Commit();
				}
			}));
		}
	}

	public void HideBlinkOverlay()
	{
		if (overlaySprite.gameObject.activeSelf)
		{
			iTween.Stop(overlaySprite.gameObject);
			overlaySprite.gameObject.SetActive(false);
		}
	}

	public GameObject CreateBurstSmokeEffect(float per)
	{
		// per reaches the effect only if the prefab has a ParticleEffectAdjust component.
		// Otherwise the effect is returned unadjusted.
		ParticleEffectAdjust particleEffectAdjust = null;
		m_BurstSmokeEffect = Object.Instantiate(burstSmokeEffectPrefab) as GameObject;
		if (m_BurstSmokeEffect != null)
		{
			particleEffectAdjust = m_BurstSmokeEffect.GetComponent<ParticleEffectAdjust>();
		}
		if (particleEffectAdjust != null)
		{
			particleEffectAdjust.Init(per);
		}
		return m_BurstSmokeEffect;
	}

	public void ReleaseBurstSmokeEffect()
	{
		if (m_BurstSmokeEffect != null)
		{
			Object.Destroy(m_BurstSmokeEffect);
			m_BurstSmokeEffect = null;
		}
	}

	public GameObject CreateVictoryEffect()
	{
		m_VictoryEffect = Object.Instantiate(victoryEffectPrefab) as GameObject;
		if (m_VictoryEffect != null)
		{
			// Victory and time-up effects are moved to GameParams.SwfEffectPosition. The burst
			// effect keeps its prefab position.
			m_VictoryEffect.transform.position = GameParams.SwfEffectPosition;
		}
		return m_VictoryEffect;
	}

	public void ReleaseVictoryEffect()
	{
		if (m_VictoryEffect != null)
		{
			Object.Destroy(m_VictoryEffect);
			m_VictoryEffect = null;
		}
	}

	public GameObject CreateBurstEffect()
	{
		m_BurstEffect = Object.Instantiate(burstEffectPrefab) as GameObject;
		return m_BurstEffect;
	}

	public void ReleaseBurstEffect()
	{
		if (m_BurstEffect != null)
		{
			Object.Destroy(m_BurstEffect);
			m_BurstEffect = null;
		}
	}

	/// <summary>
	/// Unlike the other Create methods, this one returns nothing, so the instance can only be
	/// reached through ReleaseTimeUpEffect.
	/// </summary>
	public void CreateTimeUpEffect()
	{
		m_TimeUpEffect = Object.Instantiate(timeUpEffectPrefab) as GameObject;
		if (m_TimeUpEffect != null)
		{
			m_TimeUpEffect.transform.position = GameParams.SwfEffectPosition;
		}
	}

	public void ReleaseTimeUpEffect()
	{
		if (m_TimeUpEffect != null)
		{
			Object.Destroy(m_TimeUpEffect);
			m_TimeUpEffect = null;
		}
	}

	public void CreateClearBonusEffect(Vector3 pos)
	{
		GameObject getScoreEffectObject = null;
		m_ClearBonusEffect = Object.Instantiate(clearBonusEffectPrefab) as GameObject;
		getScoreEffectObject = Object.Instantiate(getScoreEffectPrefab) as GameObject;
		if (getScoreEffectObject != null)
		{
			m_GetScoreEffect = getScoreEffectObject.GetComponent<exSpriteFont>();
		}
		if (m_ClearBonusEffect != null)
		{
			// Example: with pos.y = 200, the bonus effect sits at y = 283 and the score text at
			// 200 - 141 + 83 = 142.
			m_ClearBonusEffect.transform.position = pos + Vector3.up * 83f;
		}
		if (m_GetScoreEffect != null)
		{
			pos.y = pos.y - 141f + 83f;
			m_GetScoreEffect.text = "+" + GameParams.AllDeleteBonus;
			m_GetScoreEffect.transform.position = pos;
			// The score text stays hidden until the coroutine shows it.
			m_GetScoreEffect.gameObject.SetActive(false);
		}
		// The coroutine runs on this component. Hide releases both effects before deactivating,
		// which would stop it.
		StartCoroutine(StartGetScore());
	}

	/// <summary>
	/// Both objects are released together. This is called by Hide and at the end of StartGetScore.
	/// </summary>
	public void ReleaseClearBonusEffect()
	{
		if (m_ClearBonusEffect != null)
		{
			Object.Destroy(m_ClearBonusEffect);
			m_ClearBonusEffect = null;
		}
		if (m_GetScoreEffect != null)
		{
			Object.Destroy(m_GetScoreEffect.gameObject);
			m_GetScoreEffect = null;
		}
	}

	/// <summary>
	/// Pops the score text up by 20 units while scaling 0 to 1, holds 0.3 s, shrinks it back while
	/// dropping 20 units, then releases both effects about 1.25 s after the start.
	/// </summary>
	private IEnumerator StartGetScore()
	{
		bool isEnd = false;
		// The local position is captured before any motion, so the rise is measured from where
		// CreateClearBonusEffect placed the text.
		Vector3 basePos = m_GetScoreEffect.transform.localPosition;
		yield return new WaitForSeconds(0.2f);
		m_GetScoreEffect.gameObject.SetActive(true);
		iTween.ValueTo(m_GetScoreEffect.gameObject, iTween.Hash(new object[12]
		{
			"from",
			0f,
			"to",
			1f,
			"time",
			0.25f,
			"easetype",
			iTween.EaseType.easeOutBack,
			"onupdate",
			(System.Action<float>)delegate(float v)
			{
				// As v goes from 0 to 1, the text rises 20 units and grows from nothing to full
				// size. easeOutBack overshoots past 1, so it briefly goes a little higher and
				// larger.
				m_GetScoreEffect.transform.localPosition = Vector3.Lerp(basePos, basePos + Vector3.up * 20f, v);
				m_GetScoreEffect.transform.localScale = new Vector3(v, v, v);
			},
			"oncomplete",
			(System.Action<float>)delegate
			{
				isEnd = true;
				// basePos is reset to the raised position. The lambdas share this variable, so the
				// drop tween starts from here.
				basePos = m_GetScoreEffect.transform.localPosition;
			}
		}));
		// Control waits here, polling once per frame, until the rise tween's oncomplete sets
		// isEnd.
		while (!isEnd)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.3f);
		iTween.ValueTo(m_GetScoreEffect.gameObject, iTween.Hash(new object[10]
		{
			"from",
			1f,
			"to",
			0f,
			"time",
			0.25f,
			"easetype",
			iTween.EaseType.easeOutBack,
			"onupdate",
			(System.Action<float>)delegate(float v)
			{
				// 1 - v climbs from 0 to 1 as v falls, so the text drops 20 units from the raised
				// point back toward its starting height while shrinking.
				m_GetScoreEffect.transform.localPosition = Vector3.Lerp(basePos, basePos + Vector3.down * 20f, 1f - v);
				m_GetScoreEffect.transform.localScale = new Vector3(v, v, v);
			}
		}));
		// The 0.5 s wait outlasts the 0.25 s shrink tween, so the tween finishes before both
		// effects are destroyed.
		yield return new WaitForSeconds(0.5f);
		ReleaseClearBonusEffect();
	}
}
