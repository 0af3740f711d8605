/*
 * Plays a one-shot smoke puff: the sprite grows from its initial to its end scale while its color
 * fades in and then back out, driven by iTween tweens on this object. When both the scale tween
 * and the fade-out have completed, the sprite is hidden and the object destroys itself; Start
 * triggers this on spawn.
 */
using UnityEngine;
using System.Collections;

public class HouseSmoke : MonoBehaviour {
	public iTween.EaseType scaleEaseType;
	public iTween.EaseType colorInEaseType;
	public iTween.EaseType colorOutEaseType;
	[SerializeField] exSprite sprite;
	public float scaleTime = 1f;
	public Vector2 initialScale = Vector2.zero;
	public Vector2 endScale = Vector2.one;
	public float colorInTime = 1f;
	public float colorOutTime = 1f;
	public Color initialColor = new Color(1f, 1f, 1f, 0f);
	public Color endColor = new Color(1f, 1f, 1f, 1f);

	private void Awake() {
		Reset();
	}

	private void Start() {
		Play();
	}

	public void Reset() {
		sprite.gameObject.SetActive(false);
	}

	public void Play() {
		// Stopping by name first means a repeated Play restarts the sequence rather than running
		// two loops over one sprite.
		StopCoroutine("IE_Play");
		StartCoroutine("IE_Play");
	}

	public IEnumerator IE_Play() {
		Reset();
		sprite.gameObject.SetActive(true);

		// The lambdas capture this local, so their increments reach the loop below, which ends
		// once it reaches 2.
		int seq = 0;

		{
			iTween.Stop(gameObject);

			sprite.scale = initialScale;
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", initialScale, "to", endScale, "time", scaleTime,
				"easetype", scaleEaseType,
				"onupdate", (System.Action<Vector2>)((s) => {
				sprite.scale = s;
			}),
				"oncomplete", (System.Action<Vector2>)((s) => {
				seq++;
			})
			));
		}
		{
			sprite.color = initialColor;
			iTween.ValueTo(gameObject, iTween.Hash(
				"from", initialColor, "to", endColor, "time", colorInTime,
				"easetype", colorInEaseType,
				"onupdate", (System.Action<Color>)((c0) => {
				sprite.color = c0;
			}),
				"oncomplete", (System.Action<Color>)((c0) => {
				iTween.ValueTo(gameObject, iTween.Hash(
					"from", endColor, "to", initialColor, "time", colorOutTime,
					"easetype", colorOutEaseType,
					"onupdate", (System.Action<Color>)((c1) => {
					sprite.color = c1;
				}),
					"oncomplete", (System.Action<Color>)((c1) => {
					seq++;
				})
				));
			})
			));
		}

		while (seq < 2) {
			sprite.Commit();
			yield return new WaitForEndOfFrame();
		}
		sprite.gameObject.SetActive(false);

		Destroy(gameObject);
	}
}
