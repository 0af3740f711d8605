/*
 * Animates a numeric score on an exSpriteFont: SetScore counts the displayed number up or down to
 * the new score over 0.15 s, then gives a scale punch. ResetScore writes "0".
 */
using UnityEngine;

public class ScoreLabel : MonoBehaviour
{
	[SerializeField]
	private exSpriteFont textLabel;

	public void ResetScore()
	{
		textLabel.text = "0";
	}

	public void SetScore(int score)
	{
		// The current value is read back by parsing the label text, so the text must always be an
		// integer. Nothing happens if the score is unchanged.
		if (int.Parse(textLabel.text) != score)
		{
			base.gameObject.transform.localScale = Vector3.one;
			iTween.Init(base.gameObject);
			iTween.ValueTo(base.gameObject, iTween.Hash(new object[12]
			{
				"from",
				(float)int.Parse(textLabel.text),
				"to",
				(float)score,
				"time",
				0.15f,
				"islocal",
				true,
				"onupdate",
				(System.Action<float>)delegate(float v)
				{
					// Casting to int truncates, so the shown numbers step through whole values
					// until v reaches the target.
					textLabel.text = ((int)v).ToString();
				},
				"oncomplete",
				(System.Action<float>)delegate
				{
					iTween.PunchScale(base.gameObject, iTween.Hash(new object[8]
					{
						"amount",
						Vector3.one * 1.15f,
						"islocal",
						true,
						"time",
						0.4f,
						"oncomplete",
						(System.Action)delegate
						{
							// Scale is restored to exactly 1 once the punch ends.
							base.gameObject.transform.localScale = Vector3.one;
						}
					}));
				}
			}));
		}
	}
}
