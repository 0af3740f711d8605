/*
 * Play moves it and resets rotation, then Update turns it one degree per frame about z until Stop.
 */
using UnityEngine;

public class Halo : MonoBehaviour {
	
	private bool anim;
	
	void Update() {
		if ( anim ) {
			transform.Rotate( Vector3.forward * -1f );
		}
	}
	
	public void Play( Vector3 pos ) {
		transform.position = pos;
		transform.localRotation = Quaternion.identity;
		anim = true;
	}
	
	public void Stop() {
		anim = false;
	}
}
