/*
 * Scales the house to a configured level, plays its jump clip and spawns smoke copies under a
 * parent object.
 */
using UnityEngine;

public class House : MonoBehaviour {
	[SerializeField] GameObject smokePrefab;
	[SerializeField] GameObject smokeRoot;
	[SerializeField] Transform scaler;
	[SerializeField] float[] scaleLevels;

	public ChimneySmokeEmitter chimeySmokeEmitter;
	
	public void SetScale(int index) {
		// Clamping maps out-of-range indices to the ends, e.g. 7 with three levels uses level 2.
		index = Mathf.Clamp(index, 0, scaleLevels.Length - 1);
		
		scaler.localScale = Vector3.one * scaleLevels[index];
	}
	
	
	public void PlayJump() {
		animation.Play("HouseJump");
	}

	public void PlaySmoke() {
		GameObject smoke = Instantiate(smokePrefab) as GameObject;
		smoke.transform.parent = smokeRoot.transform;
		smoke.transform.localScale = Vector3.one;
		smoke.transform.localPosition = Vector3.zero;
	}
}
