using System;
using UnityEngine;

/// <summary>
/// The in-game state: drives the rings, shooter and timer and raises the game events that
/// BattleManager and GameSEPlayer listen to.
/// </summary>
public class AppStateGame : State<ApplicationManager>
{
	public static AppStateGame Instance;

	public event EventHandler<GameReadyEventArgs> GameReady;

	public event EventHandler<DisplayReadyEventArgs> DisplayReady;

	public event EventHandler<DisplayGoEventArgs> DisplayGo;

	public event EventHandler<GameStartedEventArgs> GameStarted;

	public event EventHandler<DropLaunchEventArgs> DropLaunch;

	public event EventHandler<DropHitEventArgs> DropHit;

	public event EventHandler<AddedToCircleEventArgs> AddedToCircle;

	public event EventHandler<ItemDropHitEventArgs> ItemDropHit;

	public event EventHandler<CircleSnappedEventArgs> CircleSnapped;

	public event EventHandler<RemovedFromCircleEventArgs> RemovedFromCircle;

	public event EventHandler<RemovedAllFromCircleEventArgs> RemovedAllFromCircle;

	public event EventHandler<NextShooterBallSetEventArgs> NextShooterBallSet;

	public event EventHandler<ItemAppearingEventArgs> ItemAppearing;

	public event EventHandler<GameCompletedEventArgs> GameCompleted;

	public event EventHandler<GameOverEventArgs> GameOver;

	private void Awake()
	{
		Instance = this;
	}

	public override void OnEnter()
	{
		// TODO(game): show GameUI, set up the rings and shooter, play READY/GO and start the timer.
	}

	public override void OnExit()
	{
		// TODO(game): stop the game and hide GameUI.
	}

	public void HandleAppUIGamePause()
	{
		// TODO(game): pause the game and open the pause menu.
	}

	public void ResumeGame()
	{
		// TODO(game): resume after the pause menu closes.
	}
}
