using UnityEngine;

/// <summary>
/// The battle screen's time gauge; GameUI keeps a reference to it.
/// </summary>
public class TimeGauge2 : MonoBehaviour
{
}
