/*
 * Splits a time in seconds into a whole-number label and a tenths label, capped at 999.9.
 */
using System.Globalization;
using UnityEngine;

public class TimeBoard : MonoBehaviour
{
	[SerializeField]
	private UILabel intLabel;

	[SerializeField]
	private UILabel minLabel;

	public void SetTime(float time)
	{
		if (time > 999.9f)
		{
			time = 999.9f;
		}
		// Example: 7 formats as "7.0" and splits into "7" and "0". InvariantCulture keeps '.' as
		// the separator the split relies on.
		string[] parts = time.ToString("##0.0", CultureInfo.InvariantCulture).Split('.');
		intLabel.text = parts[0];
		minLabel.text = parts[1];
	}
}
