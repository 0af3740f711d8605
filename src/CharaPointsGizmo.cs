/*
 * Draws a sphere of radius 20 in gizmoColor at each direct child's position, in the scene view
 * only.
 */
using UnityEngine;

public class CharaPointsGizmo : MonoBehaviour
{
	[SerializeField]
	private string pointTagName;
	[SerializeField]
	private Color gizmoColor;
	// Use this for initialization
	void Start()
	{

	}

	//シーン上で見えるGizmoをつける
	void OnDrawGizmos()
	{
		foreach (Transform child in transform)
		{
			Gizmos.color = gizmoColor;
			Gizmos.DrawSphere(child.position, 20);
		}
	}
}
