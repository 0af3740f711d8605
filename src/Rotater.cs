/*
 * Spins its object each frame by rotateEuler degrees per second, scaled by frame time.
 */
using UnityEngine;

public class Rotater : MonoBehaviour
{
    [SerializeField]
    private Vector3 rotateEuler;
    
    void Update ()
    {
        Vector3 rot = transform.localRotation.eulerAngles + rotateEuler * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(rot);
    }
}
