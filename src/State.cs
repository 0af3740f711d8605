using UnityEngine;

/// <summary>
/// One state of a StateManager, added to the owner's object. Only the current state is enabled,
/// so Update runs for it alone.
/// </summary>
public class State<T> : MonoBehaviour
{
	public T Owner;

	public virtual void OnEnter()
	{
	}

	public virtual void OnExit()
	{
	}
}
