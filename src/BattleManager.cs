/*
 * Runs one versus battle: it tracks both players' scores, turns local game-state events into
 * numbered messages sent through the matching controller, and picks the final result once the
 * result sync finishes. Awake binds each STATE value to a handler type in a state machine and
 * starts it in INIT; a game start moves it to START, and disabling the component cleans up and
 * parks it in WAIT. Messages received from the other side are kept in recievedMessages, sorted by
 * sequence number. RegisterEvents and UnregisterEvents hook the game state; outside multiplayer
 * play only the start, completion, removal-scoring and result-sync hooks are attached.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattleManager : AppStateGameEventReceiverBase
{
		/// <summary>
		/// Keys for m_State; Awake pairs each value with the handler type that runs while the
		/// battle is in that phase.
		/// </summary>
		public enum STATE
		{
				INIT,
				WAIT,
				START,
				WAIT_MESSAGE,
				RIVAL_CIRCLE_ROTATE,
				RIVAL_CIRCLE_DROP,
				RIVAL_CIRCLE_ERASE,
				RIVAL_CIRCLE_RESET,
				RIVAL_BURST,
				PLAYER_CIRCLE_EFFECT
		}

		/// <summary>
		/// Listeners receive both current totals, read from playerScore and rivalScore when
		/// InvokeScoreChanged runs.
		/// </summary>
		public delegate void OnScoreChanged (int playerScore, int rivalScore);

		public delegate void OnBattleReady ();

		public delegate void OnBattleStarted ();

		public delegate void OnBattleFinished ();

		public delegate void OnBattleCleaned ();

		public event OnScoreChanged onScoreChanged;

		public event OnBattleReady onBattleReady;

		public event OnBattleStarted onBattleStarted;

		public event OnBattleFinished onBattleFinished;

		public event OnBattleCleaned onBattleCleaned;

		public GameObject charaManagerPrefab;
		public GameObject blockManagerPrefab;

		public Camera circleCam;
		public Camera rivalCircleCam;
		public Circle playerCircle;
		public RivalCircle rivalCircle;
		public GameObject rivalCircleFrame;
		public Vector3 rivalCircleFrameOriginalPosition;
		public BlockManager blockManager;

		public int playerScore;
		public int rivalScore;
		public int playerRate;
		public int rivalRate;

		/// <summary>
		/// HandleGameMessage keeps this list in ascending seq order; OnClean empties it between
		/// battles.
		/// </summary>
		public LinkedList<GameMessageModel> recievedMessages = new LinkedList<GameMessageModel> ();
		/// <summary>
		/// The last sequence number handed out by CreateNextMessage; OnClean resets it to 0, so the
		/// first message of the next battle carries seq 1.
		/// </summary>
		public int messageSeq;
		public GameMessageModel sendingMessage;
		/// <summary>
		/// Cleared to null together with the message list in OnClean.
		/// </summary>
		public LinkedListNode<GameMessageModel> recievedMessageNode;

		#region Singleton

		/// <summary>
		/// Assigned in Awake, so the component that woke most recently is the one GetInstance
		/// returns.
		/// </summary>
		static BattleManager instance = null;

		public static BattleManager GetInstance ()
		{
				return instance;
		}
		#endregion
		#region StateMachine
		StateManager<STATE,BattleManager> m_State = new StateManager<STATE,BattleManager> ();

		#endregion

		// Use this for initialization
		void Awake ()
		{	
				instance = this;
				// All ten states are added before the first Change below, so every STATE value has
				// a handler by the time the machine starts.
				m_State.AddState (STATE.INIT, typeof(Battle_Init), this);
				m_State.AddState (STATE.WAIT, typeof(Battle_Wait), this);			
				m_State.AddState (STATE.START, typeof(Battle_Start), this);			
				m_State.AddState (STATE.WAIT_MESSAGE, typeof(Battle_WaitMessage), this);
				m_State.AddState (STATE.RIVAL_CIRCLE_ROTATE, typeof(Battle_RivalCircleRotate), this);	
				m_State.AddState (STATE.RIVAL_CIRCLE_DROP, typeof(Battle_RivalCircleDrop), this);
				m_State.AddState (STATE.RIVAL_CIRCLE_ERASE, typeof(Battle_RivalCircleErase), this);
				m_State.AddState (STATE.RIVAL_CIRCLE_RESET, typeof(Battle_RivalCircleReset), this);	
				m_State.AddState (STATE.RIVAL_BURST, typeof(Battle_RivalBurst), this);
				m_State.AddState (STATE.PLAYER_CIRCLE_EFFECT, typeof(Battle_PlayerCircleEffect), this);
				
				m_State.Change (STATE.INIT);
		}
	
		/// <summary>
		/// Tears the battle down in order: the block manager is cleared and its attack hook removed
		/// before its object is destroyed. Scores, rates and message state are then zeroed, and
		/// onBattleCleaned fires last, so listeners already see the reset values.
		/// </summary>
		void OnClean ()
		{

				// The null check covers a battle that never created a block manager.
				if (blockManager != null) {
						blockManager.Clear ();
						UnRegisterBlockManagerEvents ();
						Destroy (blockManager.gameObject);
				}

				m_State.Change (STATE.WAIT);

				playerScore = 0;
				rivalScore = 0;
				playerRate = 0;
				rivalRate = 0;
				sendingMessage = null;
				messageSeq = 0;
				recievedMessages.Clear ();
				recievedMessageNode = null;
				InvokeBattleCleaned ();
		}

		/// <summary>
		/// Hooks that apply in every mode come first; the early return outside multiplayer play
		/// skips the drop, circle, display, item and message hooks.
		/// </summary>
		public override void RegisterEvents (AppStateGame gameState)
		{
				MatchingController matching = Singleton<MatchingController>.GetInstance ();

				gameState.GameStarted += new System.EventHandler<GameStartedEventArgs> (HandleGameStateGameStarted);
				gameState.GameCompleted += new System.EventHandler<GameCompletedEventArgs> (HandleGameStateGameCompleted);
				gameState.RemovedFromCircle += new System.EventHandler<RemovedFromCircleEventArgs> (HandleGameStateRemovedFromCircle);
				if (matching != null) {
						matching.onResultSyncFinished += HandleResultSyncFinished;
				}

				if (!App.GameControl.IsMultiPlaying) {
						return;
				}

				gameState.DropLaunch += new System.EventHandler<DropLaunchEventArgs> (HandleGameStateDropLaunch);
				gameState.DropHit += new System.EventHandler<DropHitEventArgs> (HandleGameStateDropHit);
				gameState.AddedToCircle += new System.EventHandler<AddedToCircleEventArgs> (HandleGameStateAddedToCircle);
				gameState.ItemDropHit += new System.EventHandler<ItemDropHitEventArgs> (HandleGameStateItemDropHit);
				gameState.CircleSnapped += new System.EventHandler<CircleSnappedEventArgs> (HandleGameStateCircleSnapped);
				gameState.RemovedAllFromCircle += new System.EventHandler<RemovedAllFromCircleEventArgs> (HandleGameStateRemovedAllFromCircle);
				gameState.GameReady += new System.EventHandler<GameReadyEventArgs> (HandleGameStateGameReady);
				gameState.GameOver += new System.EventHandler<GameOverEventArgs> (HandleGameStateGameOver);
				gameState.DisplayReady += new System.EventHandler<DisplayReadyEventArgs> (HandleGameStateDisplayReady);
				gameState.DisplayGo += new System.EventHandler<DisplayGoEventArgs> (HandleGameStateDisplayGo);
				gameState.ItemAppearing += new System.EventHandler<ItemAppearingEventArgs> (HandleGameStateItemAppearing);
				gameState.NextShooterBallSet += new System.EventHandler<NextShooterBallSetEventArgs> (HandleNextShooterBallSet);
				
				matching.onGameMessageRecieved += new MatchingController.OnGameMessageRecieved (HandleGameMessage);
		}

		/// <summary>
		/// Mirrors RegisterEvents with the same early return, so the set of handlers removed
		/// matches the set added. Removing a freshly built delegate works because C# delegates
		/// compare equal by target and method.
		/// </summary>
		public override void UnregisterEvents (AppStateGame gameState)
		{
			
				MatchingController matching = Singleton<MatchingController>.GetInstance ();
				gameState.GameStarted -= new System.EventHandler<GameStartedEventArgs> (HandleGameStateGameStarted);
				gameState.GameCompleted -= new System.EventHandler<GameCompletedEventArgs> (HandleGameStateGameCompleted);
				gameState.RemovedFromCircle -= new System.EventHandler<RemovedFromCircleEventArgs> (HandleGameStateRemovedFromCircle);
				if (matching != null) {
						matching.onResultSyncFinished -= HandleResultSyncFinished;
				}

				if (!App.GameControl.IsMultiPlaying) {
						return;
				}

				gameState.DropLaunch -= new System.EventHandler<DropLaunchEventArgs> (HandleGameStateDropLaunch);
				gameState.DropHit -= new System.EventHandler<DropHitEventArgs> (HandleGameStateDropHit);
				gameState.AddedToCircle -= new System.EventHandler<AddedToCircleEventArgs> (HandleGameStateAddedToCircle);
				gameState.ItemDropHit -= new System.EventHandler<ItemDropHitEventArgs> (HandleGameStateItemDropHit);
				gameState.CircleSnapped -= new System.EventHandler<CircleSnappedEventArgs> (HandleGameStateCircleSnapped);
				gameState.RemovedAllFromCircle -= new System.EventHandler<RemovedAllFromCircleEventArgs> (HandleGameStateRemovedAllFromCircle);
				gameState.GameReady -= new System.EventHandler<GameReadyEventArgs> (HandleGameStateGameReady);
				gameState.GameOver -= new System.EventHandler<GameOverEventArgs> (HandleGameStateGameOver);
				gameState.DisplayReady -= new System.EventHandler<DisplayReadyEventArgs> (HandleGameStateDisplayReady);
				gameState.DisplayGo -= new System.EventHandler<DisplayGoEventArgs> (HandleGameStateDisplayGo);
				gameState.ItemAppearing -= new System.EventHandler<ItemAppearingEventArgs> (HandleGameStateItemAppearing);
				gameState.NextShooterBallSet -= HandleNextShooterBallSet;
				if (matching != null) {
						matching.onGameMessageRecieved -= new MatchingController.OnGameMessageRecieved (HandleGameMessage);
				}
		}

		/// <summary>
		/// Needs blockManager to be assigned first; OnClean removes this hook again before
		/// destroying the manager.
		/// </summary>
		public void RegisterBlockManagerEvents ()
		{		
				blockManager.onRivalAttack += new BlockManager.OnRivalAttack (HandleBlocksRivalAttack);
		}

		public void UnRegisterBlockManagerEvents ()
		{
				blockManager.onRivalAttack -= new BlockManager.OnRivalAttack (HandleBlocksRivalAttack);
		}

		public override void OnEnableCustom ()
		{
		}

		public override void OnDisableCustom ()
		{
				// Disabling the component is the point where all per-battle state is reset.
				OnClean ();
		}

		public void ChangeState (STATE state)
		{
				m_State.Change (state);
		}

		/// <summary>
		/// Adds to the player's total and refreshes the status UI directly; unlike the removal
		/// handler, it does not raise onScoreChanged.
		/// </summary>
		public void AddScore (int score, bool apply)
		{
				playerScore += score;
				Singleton<BattleStatusUI>.GetInstance ().SetScore (playerScore);
		}

		public void RequestSyncResult (System.Action onComplete = null)
		{
		}

		private void HandleGameStateDropHit (object sender, DropHitEventArgs e)
		{
		}

		private void HandleGameStateDropLaunch (object sender, DropLaunchEventArgs e)
		{
		}

		/// <summary>
		/// The score carried by the removal event is added first, so listeners and the status UI
		/// both see the new total.
		/// </summary>
		private void HandleGameStateRemovedFromCircle (object sender, RemovedFromCircleEventArgs e)
		{
				playerScore += e.GetScore;
				InvokeScoreChanged ();
				Singleton<BattleStatusUI>.GetInstance ().SetScore (playerScore);
		}

		/// <summary>
		/// Sends a DROP message with the current score, the added ball's id, the slot index it
		/// landed in and the circle's rotation at that moment.
		/// </summary>
		private void HandleGameStateAddedToCircle (object sender, AddedToCircleEventArgs e)
		{
				GameMessageModel newMsg = CreateNextMessage ();
				newMsg.score = playerScore;
				newMsg.type = GameMessageModel.ActionType.DROP;
				newMsg.balls = new int[1];
				newMsg.dropball = e.addedBall.id;
				newMsg.dropidx = e.addedIndex;
				newMsg.droprot = e.circle.currentRotation;
				Singleton<MatchingController>.GetInstance ().SendGameMessage (newMsg);
		}

		/// <summary>
		/// Like a drop, but the dropped ball is always the fixed item ball id, and the index and
		/// hitball come from the ball the item struck.
		/// </summary>
		private void HandleGameStateItemDropHit (object sender, ItemDropHitEventArgs e)
		{
				GameMessageModel newMsg = CreateNextMessage ();
				newMsg.score = playerScore;
				newMsg.type = GameMessageModel.ActionType.DROP_ITEM;
				newMsg.balls = new int[1];
				newMsg.dropball = Constants.itemBallId;
				newMsg.hitball = e.hitBall.id;
				newMsg.dropidx = e.hitBallIndex;
				newMsg.droprot = e.circle.currentRotation;
				Singleton<MatchingController>.GetInstance ().SendGameMessage (newMsg);
		}

		private void HandleGameStateCircleSnapped (object sender, CircleSnappedEventArgs e)
		{
		}

		private void HandleGameStateRemovedAllFromCircle (object sender, RemovedAllFromCircleEventArgs e)
		{
		}

		/// <summary>
		/// Sends a RESET message carrying every ball id on the circle and its rotation, with block
		/// 0, then unpauses the block manager.
		/// </summary>
		private void HandleNextShooterBallSet (object sender, NextShooterBallSetEventArgs e)
		{
				GameMessageModel newMsg = CreateNextMessage ();
				newMsg.score = playerScore;
				newMsg.type = GameMessageModel.ActionType.RESET;
				newMsg.balls = e.circle.GetBallIds ();
				newMsg.rot = e.circle.currentRotation;
				newMsg.block = 0;
				Singleton<MatchingController>.GetInstance ().SendGameMessage (newMsg);
				blockManager.SetPause (false);
		}

		/// <summary>
		/// Sends a BURST message with the score and the player circle's rotation; the caller
		/// decides when a burst has happened.
		/// </summary>
		public void GameStateBurst ()
		{
				GameMessageModel newMsg = CreateNextMessage ();
				newMsg.score = playerScore;
				newMsg.type = GameMessageModel.ActionType.BURST;
				newMsg.balls = new int[1];
				newMsg.rot = playerCircle.currentRotation;
				Singleton<MatchingController>.GetInstance ().SendGameMessage (newMsg);
		}

		/// <summary>
		/// Shares the RESET type with HandleNextShooterBallSet, but sends a one-element ball array
		/// and the attack block count instead of the circle's ball ids.
		/// </summary>
		public void SendAttackBlock (int count)
		{
				GameMessageModel newMsg = CreateNextMessage ();
				newMsg.score = playerScore;
				newMsg.type = GameMessageModel.ActionType.RESET;
				newMsg.balls = new int[1];
				newMsg.rot = playerCircle.currentRotation;
				newMsg.block = count;
				Singleton<MatchingController>.GetInstance ().SendGameMessage (newMsg);
				blockManager.SetPause (false);
		}

		private void HandleGameStateGameReady (object sender, GameReadyEventArgs e)
		{
		}

		private void HandleGameStateGameStarted (object sender, GameStartedEventArgs e)
		{
				m_State.Change (STATE.START);
		}

		/// <summary>
		/// Only multiplayer battles are counted. The scores are handed to the result sync here, and
		/// the win or loss itself is decided later in HandleResultSyncFinished.
		/// </summary>
		private void HandleGameStateGameCompleted (object sender, GameCompletedEventArgs e)
		{
				if (App.GameControl.IsMultiPlaying) {
						CustomSaveData.save_field.totalBattleCount++;
				}
				Singleton<MatchingController>.GetInstance ().StartSyncResult (playerScore, rivalScore);
				InvokeBattleFinished ();
		}

		/// <summary>
		/// Game over only raises onBattleFinished; no result sync is started on this path.
		/// </summary>
		private void HandleGameStateGameOver (object sender, GameOverEventArgs e)
		{
				InvokeBattleFinished ();
		}

		private void HandleGameStateDisplayReady (object sender, DisplayReadyEventArgs e)
		{
		}

		private void HandleGameStateDisplayGo (object sender, DisplayGoEventArgs e)
		{
		}

		private void HandleGameStateItemAppearing (object sender, ItemAppearingEventArgs e)
		{
		}

		/// <summary>
		/// Insertion sort from the tail, since messages mostly arrive in order and then cost one
		/// comparison. Example: the list holds seq 1,2,4 and 3 arrives; 3 is not above 4, so the
		/// loop steps back to 2 and inserts after it, giving 1,2,3,4. A message whose seq equals an
		/// existing one lands just before it. An empty list takes the message directly.
		/// </summary>
		private void HandleGameMessage (GameMessageModel gameMessage)
		{
				if (recievedMessages.Count > 0) {
						LinkedListNode<GameMessageModel> node = recievedMessages.Last;
						while (true) {
								// Strictly greater, so a message older than every entry walks to
								// the head and is added first.
								if (gameMessage.seq > node.Value.seq) {
										recievedMessages.AddAfter (node, gameMessage);
										break;
								} else if (node.Previous == null) {
										recievedMessages.AddFirst (gameMessage);
										break;
								} else {
										node = node.Previous;
								}
						}
				} else {
						recievedMessages.AddLast (gameMessage);
				}
		}

		/// <summary>
		/// Decides the outcome in order: both sides burst gives a draw; only the player bursting
		/// gives a loss; only the rival bursting gives a win; otherwise the scores decide. The
		/// rival's counters from the matching controller are adjusted locally so the result screen
		/// reflects this battle.
		/// </summary>
		private void HandleResultSyncFinished (int playerResultScore, int rivalResultScore)
		{
				AppStateResult.KIND result = AppStateResult.KIND.WIN;
				// Starts as the rival's rate and is moved by 3 in the win and loss helpers, for
				// example 1500 becomes 1497 when the player wins and 1503 when the player loses.
				int beforeRate = Singleton<MatchingController>.GetInstance ().RivalResultRate;
				int rivalConseq = Singleton<MatchingController>.GetInstance ().RivalResultConsecutive;
				int rivalWin = Singleton<MatchingController>.GetInstance ().RivalResultWin;
				int rivalBurst = Singleton<MatchingController>.GetInstance ().RivalResultBurst;
				string playerName = string.Empty;

		if (GameController.RivalBurstFlag && GameController.PlayerBurstFlag)
		{
			result = AppStateResult.KIND.DRAW;
		}
		else if (GameController.PlayerBurstFlag)
		{
			result = AppStateResult.KIND.LOSE;
			// The player's burst counts as a burst win for the rival.
			rivalBurst++;
			rivalWin++;
			ApplyPlayerLose(ref beforeRate, ref rivalConseq);
		}
		else if (GameController.RivalBurstFlag)
		{
			result = AppStateResult.KIND.WIN;
			ApplyPlayerWin(ref beforeRate, ref rivalConseq);
		}
		else
		{
			// バーストしていない, 普通にスコア判定
			if (playerResultScore == rivalResultScore)
			{
				result = AppStateResult.KIND.DRAW;
			}
			else if (playerResultScore > rivalResultScore)
			{
				result = AppStateResult.KIND.WIN;
				ApplyPlayerWin(ref beforeRate, ref rivalConseq);
			}
			else if (playerResultScore < rivalResultScore)
			{
				result = AppStateResult.KIND.LOSE;
				rivalWin++;
				ApplyPlayerLose(ref beforeRate, ref rivalConseq);
			}
			else
			{
				result = AppStateResult.KIND.DRAW;
			}
		}

				// Outside multiplayer the score comparison is discarded: the player wins unless
				// the player burst.
				if (!App.GameControl.IsMultiPlaying) {

						if (!GameController.PlayerBurstFlag) {
								result = AppStateResult.KIND.WIN;
						} else {
								result = AppStateResult.KIND.LOSE;
						}
				}

				// In multiplayer the name comes from the matching controller and nowVersusFlag is
				// cleared; in both modes the save is written before the result screen reads the
				// saved counters.
				if (App.GameControl.IsMultiPlaying) {
						playerName = Singleton<MatchingController>.GetInstance ().PlayerName;
	
						CustomSaveData.save_field.nowVersusFlag = false;
				} else {
						playerName = SaveData.SystemSaveData.UserName;
				}
				CustomSaveData.Save ();
				
				App.UI.SetResult (result, CustomSaveData.save_field.nowConsecutiveCount, rivalConseq, playerResultScore, rivalResultScore, App.GetRate (), beforeRate, playerName, Singleton<MatchingController>.GetInstance ().RivalName, CustomSaveData.save_field.totalWinCount, rivalWin, CustomSaveData.save_field.totalBurstCount, rivalBurst, false);
				// Fades out over 1.0 second, then switches the application to the RESULT state in
				// the fade callback.
				App.UI.FadeChocoOut (() => {
						App.State.Change (ApplicationManager.STATE.RESULT);
				}, 1.0f);
		}

		/// <summary>
		/// Only in multiplayer play: it bumps the saved win, streak and local win counts and raises
		/// the best streak if the current one passed it. It then lowers the rival's rate by 3 and
		/// resets the rival's streak. A draw calls neither helper, so streaks are left alone.
		/// </summary>
		private void ApplyPlayerWin (ref int rate, ref int consecutive)
		{
				if (App.GameControl.IsMultiPlaying) {
						CustomSaveData.save_field.totalWinCount++;
						CustomSaveData.save_field.nowConsecutiveCount++;
						CustomSaveData.save_field.localWinCount++;

						if (CustomSaveData.save_field.nowConsecutiveCount > CustomSaveData.save_field.maxConsecutiveCount) {
								CustomSaveData.save_field.maxConsecutiveCount = CustomSaveData.save_field.nowConsecutiveCount;
						}

						// 自分のバーストではないので、相手のバースト数を増やしておく
						if (GameController.RivalBurstFlag) {
								// totalBurstCount records rival bursts that gave the player a win.
								CustomSaveData.save_field.totalBurstCount++;
						}

						rate -= 3;
						consecutive = 0;
				}
		}

		/// <summary>
		/// Only in multiplayer play: it counts the loss, resets the player's streak to 0, and
		/// raises the rival's rate by 3 and the rival's streak by one.
		/// </summary>
		private void ApplyPlayerLose (ref int rate, ref int consecutive)
		{
				if (App.GameControl.IsMultiPlaying) {
						CustomSaveData.save_field.totalLoseCount++;
						CustomSaveData.save_field.nowConsecutiveCount = 0;
						rate += 3;
						consecutive++;
				}
		}

		private void HandleBlocksPlayerAttack (int count)
		{
		}

		/// <summary>
		/// Any positive count leads to a single RivalShotOjama call, whatever its size; zero or a
		/// negative count does nothing.
		/// </summary>
		public void HandleBlocksRivalAttack (int count)
		{
				if (count > 0) {
						blockManager.RivalShotOjama ();
				}
		}

		/// <summary>
		/// Increments before building the message, so sequence numbers start at 1 and rise by one
		/// for each message sent.
		/// </summary>
		private GameMessageModel CreateNextMessage ()
		{
				messageSeq++;	
				return new GameMessageModel () {
						time = 1.0f,
						txt = string.Empty,
						seq = messageSeq
				};
		}

		/// <summary>
		/// Each Invoke helper checks for subscribers first, so raising an event with no listeners
		/// does nothing.
		/// </summary>
		public void InvokeScoreChanged ()
		{
				if (onScoreChanged != null) {
						onScoreChanged (playerScore, rivalScore);
				}
		}

		public void InvokeBattleReady ()
		{
				if (onBattleReady != null) {
						onBattleReady ();
				}
		}

		public void InvokeBattleStarted ()
		{
				if (onBattleStarted != null) {
						onBattleStarted ();
				}
		}

		public void InvokeBattleFinished ()
		{
				if (onBattleFinished != null) {
						onBattleFinished ();
				}
		}

		public void InvokeBattleCleaned ()
		{
				if (onBattleCleaned != null) {
						onBattleCleaned ();
				}
		}
}
