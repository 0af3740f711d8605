using UnityEngine;

/// <summary>
/// Hooks a component to the game state's events while it is enabled.
/// </summary>
public abstract class AppStateGameEventReceiverBase : MonoBehaviour
{
	private AppStateGame m_GameState;

	public abstract void RegisterEvents(AppStateGame gameState);
	public abstract void UnregisterEvents(AppStateGame gameState);

	public virtual void OnEnableCustom()
	{
	}

	public virtual void OnDisableCustom()
	{
	}

	void OnEnable()
	{
		m_GameState = AppStateGame.Instance;
		if (m_GameState != null)
		{
			RegisterEvents(m_GameState);
		}
		OnEnableCustom();
	}

	void OnDisable()
	{
		// Unhooks from the state it hooked to, if any.
		if (m_GameState != null)
		{
			UnregisterEvents(m_GameState);
			m_GameState = null;
		}
		OnDisableCustom();
	}
}
