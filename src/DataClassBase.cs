using UnityEngine;

/// <summary>
/// Base of the data assets loaded with Resources.Load (message tables, sound list, unlock list).
/// </summary>
public class DataClassBase : ScriptableObject
{
}
