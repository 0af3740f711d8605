using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Combo count popup: pops in at a screen point, drifts toward the opponent's side (up for the
/// player, down for the rival), then reports where it ended, as a screen point, and goes away.
/// </summary>
public class ComboCountText2 : MonoBehaviour
{
	[SerializeField]
	private exSpriteFont m_CountLabel;

	[SerializeField]
	private float m_PopTime = 0.25f;

	[SerializeField]
	private float m_MoveTime = 0.5f;

	[SerializeField]
	private float m_MoveDistance = 60f;

	public void Play(bool isPlayer, int count, Vector3 screenPos, Action<Vector3> onEnd)
	{
		m_CountLabel.text = count.ToString();
		StartCoroutine(IE_Play(isPlayer, screenPos, onEnd));
	}

	private IEnumerator IE_Play(bool isPlayer, Vector3 screenPos, Action<Vector3> onEnd)
	{
		Vector3 startPos = Camera.main.ScreenToWorldPoint(screenPos);
		startPos.z = transform.position.z;
		Vector3 endPos = startPos + (isPlayer ? Vector3.up : Vector3.down) * m_MoveDistance;
		Vector3 baseScale = transform.localScale;
		transform.position = startPos;
		transform.localScale = Vector3.zero;
		yield return StartCoroutine(IE_Tween(m_PopTime, iTween.EaseType.easeOutBack, delegate(float v)
		{
			transform.localScale = baseScale * v;
		}));
		yield return StartCoroutine(IE_Tween(m_MoveTime, iTween.EaseType.easeInCubic, delegate(float v)
		{
			transform.position = Vector3.Lerp(startPos, endPos, v);
		}));
		if (onEnd != null)
		{
			onEnd(Camera.main.WorldToScreenPoint(endPos));
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Runs onUpdate from 0 to 1 over time with the easing, and ends when the tween does.
	/// </summary>
	private IEnumerator IE_Tween(float time, iTween.EaseType easeType, Action<float> onUpdate)
	{
		bool isEnd = false;
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", time,
			"easetype", easeType,
			"onupdate", onUpdate,
			"oncomplete", (Action<float>)delegate(float v)
			{
				isEnd = true;
			}));
		while (!isEnd)
		{
			yield return null;
		}
	}
}
