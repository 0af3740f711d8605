/*
 * Draws a sphere of radius 20 in the gizmo colour at each direct child's world position in the
 * scene view.
 */
using UnityEngine;

public class BallStockPointsGizmo : MonoBehaviour
{
    [SerializeField]
    private string pointTagName;
    [SerializeField]
    private Color gizmoColor;

    // Use this for initialization
    void Start()
    {
    }

    void OnDrawGizmos()
    {
        foreach (Transform childobj in transform)
        {
            Gizmos.color = gizmoColor;
            Gizmos.DrawSphere(childobj.position, 20.0f);
        }
    }
}
