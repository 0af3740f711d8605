using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the screen states of the app and starts the plays. The first state is chosen by
/// UIManager once the UI is ready.
/// </summary>
public class ApplicationManager : Singleton<ApplicationManager>
{
	public enum STATE
	{
		MENU,
		MODESELECT,
		CHANGECOSTUME,
		FORTUNETELLING,
		RANKING,
		GAME,
		RESULT,
		MULTISTART,
		MATCHING,
	}

	private StateManager<STATE, ApplicationManager> m_State = new StateManager<STATE, ApplicationManager>();
	public StateManager<STATE, ApplicationManager> State { get { return m_State; } }

	protected override void Init()
	{
		base.Init();

		CustomSaveData.CustomSaveField save = SaveData.Load<CustomSaveData.CustomSaveField>();
		if (save != null)
		{
			CustomSaveData.save_field = save;
		}

		m_State.AddState(STATE.MENU, typeof(AppStateMenu), this);
		m_State.AddState(STATE.MODESELECT, typeof(AppStateModeSelect), this);
		m_State.AddState(STATE.CHANGECOSTUME, typeof(AppStateChangeCostume), this);
		m_State.AddState(STATE.FORTUNETELLING, typeof(AppStateFortuneTelling), this);
		m_State.AddState(STATE.RANKING, typeof(AppStateRanking), this);
		m_State.AddState(STATE.GAME, typeof(AppStateGame), this);
		m_State.AddState(STATE.RESULT, typeof(AppStateResult), this);
		m_State.AddState(STATE.MULTISTART, typeof(AppStateMultiStart), this);
		m_State.AddState(STATE.MATCHING, typeof(AppStateMatching), this);
	}

	public void StartSinglePlay()
	{
		App.GameControl.IsMultiPlaying = false;
		App.GameControl.BonusItems = new List<Item.Type>();
		m_State.Change(STATE.GAME);
	}

	/// <summary>
	/// Online matching with anyone: a geohash left from a nearby match is dropped.
	/// </summary>
	public void StartMultiPlay()
	{
		WebSocketManager.I.SetGeoLocation(string.Empty);
		StartMatching();
	}

	/// <summary>
	/// The caller has already handed the geohash to WebSocketManager, so only players sharing it
	/// are paired.
	/// </summary>
	public void StartMultiPlayNearBy()
	{
		StartMatching();
	}

	private void StartMatching()
	{
		App.GameControl.IsMultiPlaying = true;
		m_State.Change(STATE.MATCHING);
	}
}
