using UnityEngine;

/// <summary>
/// The macaroon avatar. Its sprite animation plays the clip named after the costume and the
/// action, e.g. "NORMAL_03_SMILE"; a timed action goes back to WAIT when its time is up.
/// </summary>
public class MacaroonController : MonoBehaviour
{
	public enum COSTUME
	{
		NORMAL_00,
		NORMAL_01,
		NORMAL_02,
		NORMAL_03,
		NORMAL_04,
		NORMAL_05,
		NORMAL_06,
		NORMAL_07,
		NORMAL_08,
		NORMAL_09,
		NORMAL_10,
		NORMAL_11,
		NORMAL_12,
		NORMAL_13,
		NORMAL_14
	}

	public enum ACTION
	{
		WAIT,
		SMILE,
		BAD,
		CRY
	}

	[SerializeField]
	private exSprite m_Sprite;

	[SerializeField]
	private exSpriteAnimation m_SpriteAnimation;

	private COSTUME m_Costume;

	private ACTION m_Action;

	private float m_ActionTime;

	public void SetCostume(COSTUME costume)
	{
		m_Costume = costume;
		PlayClip();
	}

	/// <summary>
	/// Puts the player's avatar in front of the icon frame it was just parented to, facing right.
	/// </summary>
	public void InitGameUI(COSTUME costume)
	{
		InitIcon(costume, false);
	}

	/// <summary>
	/// The same for the rival's avatar, mirrored to face the player.
	/// </summary>
	public void InitGameUI2(COSTUME costume)
	{
		InitIcon(costume, true);
	}

	/// <summary>
	/// Plays the action for duration seconds, then WAIT; WAIT itself never ends. The same action
	/// only restarts its clip when ignoreFlag is true, but its time is renewed either way.
	/// </summary>
	public void PlayAnim(ACTION action, int duration, bool ignoreFlag = false)
	{
		m_ActionTime = duration;
		if (m_Action != action || ignoreFlag)
		{
			m_Action = action;
			PlayClip();
		}
	}

	/// <summary>
	/// Drops any timed action; stop halts the clip (the screen is going away), otherwise WAIT plays.
	/// </summary>
	public void Clear(bool stop)
	{
		m_Action = ACTION.WAIT;
		m_ActionTime = 0f;
		if (stop)
		{
			m_SpriteAnimation.Stop();
		}
		else
		{
			PlayClip();
		}
	}

	private void Update()
	{
		if (m_Action != ACTION.WAIT)
		{
			m_ActionTime -= Time.deltaTime;
			if (m_ActionTime <= 0f)
			{
				PlayAnim(ACTION.WAIT, 0);
			}
		}
	}

	private void InitIcon(COSTUME costume, bool mirrored)
	{
		transform.localPosition = new Vector3(0f, 0f, -1f);
		transform.localScale = Vector3.one;
		if (m_Sprite.isHFlipped != mirrored)
		{
			m_Sprite.HFlip();
		}
		m_Costume = costume;
		Clear(false);
	}

	private void PlayClip()
	{
		m_SpriteAnimation.Play(m_Costume + "_" + m_Action);
	}
}
