/*
 * Plays chimney smoke by cycling through a fixed pool of sprites. While emitting, every emitRate
 * seconds the next sprite rises 30 units and fades out, then hides. StartEmitting and StopEmitting
 * both hide the whole pool first.
 */
using UnityEngine;

public class ChimneySmokeEmitter : MonoBehaviour
{
	[SerializeField]
	private exSprite[] smokeSprites;
	public float emitRate = 2f;
	private bool emitFlag = false;
	private float timer = 0;
	private int smokeIndex = 0;

	void Awake()
	{
		Reset();
	}

	void Update()
	{
		if (!emitFlag)
		{
			return;
		}
		timer += Time.deltaTime;
		// With emitRate 2, a puff starts each time the accumulated time passes 2 s. The timer then
		// restarts from 0, and the leftover time is dropped.
		if (timer > emitRate)
		{
			Emit();
			timer = 0;
		}
	}

	public void StartEmitting()
	{
		Reset();
		emitFlag = true;
	}

	public void StopEmitting()
	{
		Reset();
		return;
	}

	public void Emit()
	{
		exSprite sprite = smokeSprites[smokeIndex];
		Vector3 from = Vector3.zero;
		Vector3 to = Vector3.up * 30;
		Color from_c = new Color(1, 1, 1, 1);
		Color to_c = new Color(1, 1, 1, 0);
		// Each puff animates for 30% of the interval, 0.6 s at emitRate 2, so it finishes before
		// the next puff starts.
		float time = emitRate * 0.3f;

		sprite.gameObject.SetActive(true);
		sprite.transform.localPosition = from;
		sprite.color = from_c;

		// Stops any tween still on a reused sprite before restarting it from the chimney.
		iTween.Stop(sprite.gameObject);
		iTween.MoveTo(sprite.gameObject, iTween.Hash(
			"position", to,
			"time", time,
			"islocal", true,
			"easetype", iTween.EaseType.easeOutExpo,
			"oncomplete", new System.Action<Vector3>((v) =>
			{
				sprite.gameObject.SetActive(false);
			})
		));
		iTween.ValueTo(sprite.gameObject, iTween.Hash(
			"from", from_c,
			"to", to_c,
			"time", time,
			"onupdate", new System.Action<Color>((c) =>
			{
				sprite.color = c;
				sprite.Commit();
			}),
			"oncomplete", new System.Action<Color>((c) =>
				{
				})
		));

		// Wraps around the pool: with 3 sprites, the indices run 0, 1, 2, 0.
		smokeIndex++;
		smokeIndex %= smokeSprites.Length;
	}

	/// <summary>
	/// Hides every sprite and stops emission without touching the timer or the index. StartEmitting
	/// then resumes from the last timer value and sprite.
	/// </summary>
	public void Reset()
	{
		foreach (exSprite sprite in smokeSprites)
		{
			sprite.gameObject.SetActive(false);
		}
		emitFlag = false;
	}
}
