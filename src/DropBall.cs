/*
 * Stores a ball id and swaps its child's shared material on Init.
 */
using UnityEngine;

public class DropBall : MonoBehaviour {

	[SerializeField] private GameObject child;

	private int id;

	public void Init(int id, Material material) {
		this.id = id;
		child.renderer.sharedMaterial = material;
	}
}
