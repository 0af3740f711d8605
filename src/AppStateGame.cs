using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game state: drives the rings, shooter and timer and raises the game events that
/// BattleManager and GameSEPlayer listen to.
/// </summary>
public class AppStateGame : State<ApplicationManager>
{
	private enum PHASE
	{
		READY,
		PLAY,
		BURST,
		FINISH,
		END,
	}

	// Where the current shot is: flying, added and waiting for its drop-in, or clearing.
	private enum SHOT
	{
		IDLE,
		FLYING,
		ADDED,
		REMOVING,
		NEXT_CIRCLE,
	}

	// A touch that moves less than this many pixels is a tap.
	private const float TAP_DISTANCE = 20f;
	// World units a second; one frame's step must stay well below a ball's width.
	private const float SHOT_SPEED = 1200f;
	private const float ROTATION_PARTICLE_RATE = 5f;
	private const float BONUS_TIME = 10f;
	private const float GAME_OVER_WAIT = 2f;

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

	private Circle m_Circle;
	private Shooter m_Shooter;
	private Ball m_FlyingBall;
	private PHASE m_Phase = PHASE.END;
	private SHOT m_Shot;
	private bool m_Multi;
	private bool m_Paused;
	private float m_Time;
	private float m_Rotation;
	private float m_ScoreRate;
	private int m_CircleStep;
	private int m_GhostId;
	private bool m_Touching;
	private bool m_Dragged;
	private Vector3 m_TouchStart;
	private float m_TouchAngle;

	private void Awake()
	{
		Instance = this;
	}

	public override void OnEnter()
	{
		m_Multi = App.GameControl.IsMultiPlaying;
		GameController.PlayerBurstFlag = false;
		m_Phase = PHASE.READY;
		m_Shot = SHOT.IDLE;
		m_Paused = false;
		m_Touching = false;
		m_Time = GameParams.battleTimeMax;
		m_ScoreRate = 1f;
		m_CircleStep = 0;
		m_GhostId = -1;

		GameUI ui = GameUI.GetInstance();
		ui.Show(m_Multi);
		ui.Layout(m_Multi);
		// A BattleManager kept from the last game sits in WAIT; INIT sets up the status for this one.
		BattleManager.GetInstance().ChangeState(BattleManager.STATE.INIT);

		if (m_Multi)
		{
			// The rival's ring starts empty and takes the rival's board from its first RESET, sent
			// once the battle has started.
			Circle rival = GameObject.FindGameObjectWithTag("RivalCircle").GetComponent<Circle>();
			rival.balls = new LinkedList<Ball>();
			rival.rivalFlag = true;
			BattleManager.GetInstance().onBattleStarted += SendFirstCircle;
		}

		m_Circle = GameObject.FindGameObjectWithTag("Circle").GetComponent<Circle>();
		m_Circle.onHitDelegate += HandleHit;
		m_Circle.onAddDelegate += HandleAdd;
		m_Circle.onRemoveDelegate += HandleRemove;
		m_Circle.onSnappedDelegate += HandleSnapped;
		NewCircle();

		m_Shooter = new GameObject("Shooter").AddComponent<Shooter>();
		m_Shooter.Init();
		m_Shooter.GenerateBalls();
		foreach (Item.Type item in App.GameControl.BonusItems)
		{
			AddBonusItem(item);
		}
		Singleton<TimeClock>.GetInstance().SetTime(m_Time);
		Raise(GameReady, new GameReadyEventArgs());

		if (UIManager.ChocoFadeInFlag)
		{
			App.UI.FadeChocoIn();
		}
		else
		{
			App.UI.FadeIn();
		}
		ReadyGoPopup popup = Singleton<ReadyGoPopup>.GetInstance();
		popup.onDisplayReady = () => Raise(DisplayReady, new DisplayReadyEventArgs());
		popup.onDisplayGo = () => Raise(DisplayGo, new DisplayGoEventArgs());
		popup.onComplete = StartPlay;
		popup.Play();
	}

	public override void OnExit()
	{
		StopAllCoroutines();
		m_Phase = PHASE.END;
		m_Paused = false;
		ReadyGoPopup popup = Singleton<ReadyGoPopup>.GetInstance();
		popup.StopAllCoroutines();
		popup.onComplete = null;
		// The ring outlives the game; this game's BlockManager hooked it too and goes with the game.
		m_Circle.onHitDelegate = null;
		m_Circle.onAddDelegate = null;
		m_Circle.onRemoveDelegate = null;
		m_Circle.onSnappedDelegate = null;
		if (m_FlyingBall != null)
		{
			Destroy(m_FlyingBall.gameObject);
			m_FlyingBall = null;
		}
		foreach (Ball ball in m_Circle.balls)
		{
			Destroy(ball.gameObject);
		}
		m_Circle.balls.Clear();
		m_Circle.ghostBall.gameObject.SetActive(false);
		BattleManager.GetInstance().onBattleStarted -= SendFirstCircle;
		if (m_Multi)
		{
			Circle rival = GameObject.FindGameObjectWithTag("RivalCircle").GetComponent<Circle>();
			foreach (Ball ball in rival.balls)
			{
				Destroy(ball.gameObject);
			}
			rival.balls.Clear();
		}
		Destroy(m_Shooter.gameObject);
		SetWarning(0, false);
		App.Sound.StopBGM("PLAYING", 1f);
		GameUI.GetInstance().Hide();
	}

	public void HandleAppUIGamePause()
	{
		if (m_Phase != PHASE.PLAY || m_Paused)
		{
			return;
		}
		m_Paused = true;
		ReleaseTouch();
		App.UI.PauseMenu.Open();
	}

	public void ResumeGame()
	{
		m_Paused = false;
	}

	private void SendFirstCircle()
	{
		Raise(NextShooterBallSet, new NextShooterBallSetEventArgs(m_Circle));
	}

	private void StartPlay()
	{
		m_Phase = PHASE.PLAY;
		App.Sound.FadeBGM("PLAYING", 1f, LightSoundManager.SOUND_KIND.BGM_00);
		Raise(GameStarted, new GameStartedEventArgs());
	}

	private void Update()
	{
		if (m_Paused || m_Phase == PHASE.END)
		{
			return;
		}
		if (m_Phase == PHASE.PLAY || m_Phase == PHASE.BURST)
		{
			UpdateTimer();
		}
		if (m_Phase == PHASE.PLAY)
		{
			UpdateTouch();
		}
		if (m_FlyingBall != null)
		{
			UpdateFlyingBall();
		}

		m_Circle.UpdateBalls();
		Ball current = m_Shooter.GetCurrentBall();
		if (m_Shot == SHOT.FLYING)
		{
			// The ghost stays on the slot the shot is heading for.
			m_Circle.Reposition(m_Rotation, m_FlyingBall.transform.position);
		}
		else if (m_Phase == PHASE.PLAY && m_Shot == SHOT.IDLE && current != null && m_Circle.balls.Count > 0)
		{
			if (current.id != m_GhostId)
			{
				m_GhostId = current.id;
				m_Circle.SetGhost(m_GhostId);
			}
			m_Circle.Reposition(m_Rotation, current.transform.position);
			m_Circle.RemoveExpect(current);
		}
		else
		{
			m_Circle.Reposition(m_Rotation);
			m_Circle.RemoveExpect(null);
		}
		UpdateHalo(current);

		if (m_Shot == SHOT.ADDED && !m_Circle.isAnimationPlaying)
		{
			m_Shot = SHOT.REMOVING;
			m_Circle.EraseBalls(0, false);
		}
		if (m_Shot == SHOT.REMOVING && !m_Circle.isAnimationPlaying)
		{
			Settle();
		}

		if (m_Phase == PHASE.PLAY)
		{
			int count = m_Circle.balls.Count;
			int level = count >= WarningSize(2) ? 2 : count >= WarningSize(1) ? 1 : 0;
			SetWarning(level, level > 0 || (!m_Multi && m_Time < GameParams.warningTime));
		}
		else if (m_Phase == PHASE.FINISH && (m_Shot == SHOT.IDLE || m_Shot == SHOT.NEXT_CIRCLE))
		{
			Complete();
		}
	}

	private void UpdateTimer()
	{
		m_Time -= Time.deltaTime;
		if (m_Time <= 0f)
		{
			m_Time = 0f;
			if (m_Phase == PHASE.PLAY)
			{
				ReleaseTouch();
				GameUI.GetInstance().CreateTimeUpEffect();
			}
			m_Phase = PHASE.FINISH;
		}
		Singleton<TimeClock>.GetInstance().SetTime(m_Time);
	}

	/// <summary>
	/// A drag turns the ring by the angle the touch sweeps round the ring's centre on screen; a
	/// touch released without moving shoots.
	/// </summary>
	private void UpdateTouch()
	{
		Vector3 pos = Input.mousePosition;
		Vector3 center = m_Circle.circleCamera.WorldToScreenPoint(m_Circle.transform.position);
		float angle = (float)Math.Atan2(pos.y - center.y, pos.x - center.x) * Mathf.Rad2Deg;
		if (Utility.TouchDown())
		{
			m_Touching = true;
			m_Dragged = false;
			m_TouchStart = pos;
			m_TouchAngle = angle;
		}
		else if (m_Touching && Utility.Touching())
		{
			float diff = Utility.CalculateDiffDegree(m_TouchAngle, angle);
			m_TouchAngle = angle;
			m_Rotation -= diff;
			if ((pos - m_TouchStart).magnitude > TAP_DISTANCE)
			{
				m_Dragged = true;
			}
			if (m_Dragged && m_Circle.balls.Count > 0)
			{
				m_Circle.EmitRotationParticle(Mathf.Abs(diff) * ROTATION_PARTICLE_RATE);
			}
		}
		else if (m_Touching && Utility.TouchUp())
		{
			bool tap = !m_Dragged;
			ReleaseTouch();
			if (tap)
			{
				Shoot();
			}
		}
	}

	private void ReleaseTouch()
	{
		m_Touching = false;
		m_Circle.StopRotationParticle();
	}

	private void Shoot()
	{
		Ball ball = m_Shooter.GetCurrentBall();
		if (ball == null || ball.appearing || m_Shot != SHOT.IDLE || m_Circle.balls.Count == 0 || m_Circle.isAnimationPlaying)
		{
			return;
		}
		m_Shooter.Shoot();
		// Loose, the ball reports its hit through Ball.OnCollisionEnter.
		ball.transform.parent = null;
		Vector3 pos = ball.transform.position;
		pos.z = m_Circle.transform.position.z;
		ball.transform.position = pos;
		m_FlyingBall = ball;
		m_Shot = SHOT.FLYING;
		Raise(DropLaunch, new DropLaunchEventArgs(ball.isItem));
	}

	/// <summary>
	/// Flies the shot at the ring's centre. Should it cross the line of the balls without having
	/// touched one, it is taken as a hit there.
	/// </summary>
	private void UpdateFlyingBall()
	{
		Transform trans = m_FlyingBall.transform;
		Vector3 delta = m_Circle.transform.position - trans.position;
		float step = SHOT_SPEED * Time.deltaTime;
		trans.position = delta.magnitude <= step ? m_Circle.transform.position : trans.position + delta.normalized * step;
		if ((m_Circle.transform.position - trans.position).magnitude <= m_Circle.CalculateRadius() * m_Circle.distance)
		{
			m_Circle.OnHit(m_FlyingBall);
		}
	}

	private void HandleHit(Ball ball)
	{
		if (ball != m_FlyingBall)
		{
			return;
		}
		m_FlyingBall = null;
		Raise(DropHit, new DropHitEventArgs(ball.isItem));
		if (ball.isItem)
		{
			Ball target = m_Circle.WillHitBall(ball.transform.position);
			Raise(ItemDropHit, new ItemDropHitEventArgs(target, m_Circle.IndexOfBall(target), m_Circle));
			Destroy(ball.gameObject);
			m_Shot = SHOT.REMOVING;
			m_Circle.RemoveId(target.id);
		}
		else
		{
			m_Shot = SHOT.ADDED;
			m_Circle.AddBall(ball.transform.position, ball, false);
		}
	}

	private void HandleAdd(Ball ball, int ballIndex)
	{
		Raise(AddedToCircle, new AddedToCircleEventArgs(ball, ballIndex, m_Circle));
	}

	/// <summary>
	/// center is the screen point of the cleared run; a chain reaching itemChainCount brings an
	/// item ball from there to the front of the shooter.
	/// </summary>
	private void HandleRemove(int n, Ball[] balls, Vector3 center, Vector3[] positions, int chainCount, bool removeByItem)
	{
		Raise(RemovedFromCircle, new RemovedFromCircleEventArgs(GetScore(n, chainCount, removeByItem), chainCount));
		if (chainCount == GameParams.itemChainCount && m_Phase == PHASE.PLAY)
		{
			AddItemBall(center);
		}
	}

	private void HandleSnapped()
	{
		Raise(CircleSnapped, new CircleSnappedEventArgs());
	}

	/// <summary>
	/// Each ball is worth ScoreCombo1, plus ScoreCombo2 from the second link of a chain and
	/// ScoreCombo3 from the third; four or more balls cleared at once (not by an item) earn
	/// Remove4Bonus times that, and the IncreaseScore item multiplies everything.
	/// </summary>
	private int GetScore(int n, int chainCount, bool removeByItem)
	{
		int perBall = GameParams.ScoreCombo1;
		if (chainCount >= 3)
		{
			perBall += GameParams.ScoreCombo3;
		}
		else if (chainCount >= 2)
		{
			perBall += GameParams.ScoreCombo2;
		}
		float score = n * perBall * m_ScoreRate;
		if (n >= 4 && !removeByItem)
		{
			score *= GameParams.Remove4Bonus;
		}
		return (int)(score + 0.5f);
	}

	/// <summary>
	/// The shot and everything it set off have finished: an empty ring brings the next one,
	/// a full one bursts, otherwise the shooter is refilled with the colours left.
	/// </summary>
	private void Settle()
	{
		m_Shot = SHOT.IDLE;
		if (m_Circle.balls.Count == 0)
		{
			ClearedAll();
			return;
		}
		if (m_Phase == PHASE.PLAY && m_Circle.balls.Count >= WarningSize(3))
		{
			Burst();
			return;
		}
		m_Shooter.RemoveInvalidBalls();
		m_Shooter.GenerateBalls();
		Raise(NextShooterBallSet, new NextShooterBallSetEventArgs(m_Circle));
	}

	private void ClearedAll()
	{
		Raise(RemovedAllFromCircle, new RemovedAllFromCircleEventArgs(Mathf.Min(m_CircleStep, 3)));
		m_CircleStep++;
		BattleManager battle = BattleManager.GetInstance();
		battle.AddScore(GameParams.AllDeleteBonus, true);
		Vector3 pos = GameUI.GetInstance().GetPlayerCircleFramePosition();
		GameUI.GetInstance().CreateClearBonusEffect(pos);
		if (battle.blockManager != null)
		{
			battle.blockManager.PlayAllDeleteEffect(pos);
		}
		if (m_Phase == PHASE.PLAY)
		{
			m_Shot = SHOT.NEXT_CIRCLE;
			StartCoroutine(IE_NextCircle());
		}
	}

	private IEnumerator IE_NextCircle()
	{
		yield return new WaitForSeconds(GameParams.waitingTimeForNextCircle);
		if (m_Phase != PHASE.PLAY)
		{
			yield break;
		}
		NewCircle();
		m_Shooter.RemoveInvalidBalls();
		m_Shooter.GenerateBalls();
		m_Shot = SHOT.IDLE;
		Raise(NextShooterBallSet, new NextShooterBallSetEventArgs(m_Circle));
	}

	private void NewCircle()
	{
		BallGenerator.RequestNewCircleData(m_CircleStep);
		int[] ids = BallGenerator.ball_data.ballIds;
		Ball[] balls = new Ball[ids.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			balls[i] = BallGenerator.GenerateBall(ids[i], m_Circle.ballOwner);
		}
		// The raw rotation carries on from the ring's, so the new ring does not jump.
		m_Rotation = m_Circle.currentRotation;
		m_Circle.InitCircle(balls);
	}

	/// <summary>
	/// Solo play ends at the burst; in versus the clock runs on and the result is settled at time up.
	/// </summary>
	private void Burst()
	{
		m_Phase = PHASE.BURST;
		GameController.PlayerBurstFlag = true;
		if (m_Multi)
		{
			BattleManager.GetInstance().GameStateBurst();
		}
		SetWarning(0, false);
		m_Circle.Burst();
		GameUI ui = GameUI.GetInstance();
		GameObject go = ui.CreateBurstEffect();
		if (go != null)
		{
			go.transform.position = ui.GetPlayerCircleFramePosition();
		}
		go = ui.CreateBurstSmokeEffect(1f);
		if (go != null)
		{
			go.transform.position = ui.GetPlayerCircleFramePosition();
		}
		App.Sound.StopBGM("PLAYING", 1f);
		Raise(GameOver, new GameOverEventArgs());
		if (!m_Multi)
		{
			m_Phase = PHASE.END;
			StartCoroutine(IE_GameOver());
		}
	}

	private IEnumerator IE_GameOver()
	{
		yield return new WaitForSeconds(GAME_OVER_WAIT);
		App.UI.CreateGameOverResult();
	}

	private void Complete()
	{
		m_Phase = PHASE.END;
		SetWarning(0, false);
		Raise(GameCompleted, new GameCompletedEventArgs());
	}

	private void AddBonusItem(Item.Type item)
	{
		switch (item)
		{
		case Item.Type.RemoveAllOfColor:
			AddItemBall(GameUI.GetInstance().GetShooterBallScreenPosition());
			break;
		case Item.Type.Bomb:
			m_Shooter.MakeBlastBall(1);
			break;
		case Item.Type.IncreaseTime:
			m_Time += BONUS_TIME;
			break;
		case Item.Type.IncreaseScore:
			m_ScoreRate = GameParams.SpecialDiamondBonus;
			break;
		}
	}

	private void AddItemBall(Vector3 screenPosition)
	{
		m_Shooter.AddItemBall(screenPosition);
		m_Shooter.GetCurrentBall().isItem = true;
		Raise(ItemAppearing, new ItemAppearingEventArgs());
	}

	private void UpdateHalo(Ball current)
	{
		GameUI ui = GameUI.GetInstance();
		if (m_Phase == PHASE.PLAY && current != null && current.isItem && !current.appearing)
		{
			ui.ShowHalo(m_Circle.circleCamera.WorldToScreenPoint(current.transform.position));
		}
		else
		{
			ui.HideHalo();
		}
	}

	/// <summary>
	/// level 1 and 2 are the two warning sizes: the ring trembles more, and at 2 the screen blinks
	/// and the balls shake. frames pulses the warning frames.
	/// </summary>
	private void SetWarning(int level, bool frames)
	{
		GameUI ui = GameUI.GetInstance();
		m_Circle.warning = level;
		if (level >= 2)
		{
			ui.ShowBlinkOverlay();
			m_Circle.Shake();
		}
		else
		{
			ui.HideBlinkOverlay();
			m_Circle.StopShake();
		}
		foreach (WarningFrameColor frame in new WarningFrameColor[] { ui.WarningFrameUp, ui.WarningFrameDown, ui.WarningFrameLeft, ui.WarningFrameRight })
		{
			if (frames)
			{
				frame.Play();
			}
			else
			{
				frame.Clear();
			}
		}
	}

	/// <summary>
	/// 1 and 2 give the warning sizes, 3 the size that bursts.
	/// </summary>
	private int WarningSize(int level)
	{
		if (level == 1)
		{
			return m_Multi ? GameParams.multiWarning1CircleSize : GameParams.singleWarning1CircleSize;
		}
		if (level == 2)
		{
			return m_Multi ? GameParams.multiWarning2CircleSize : GameParams.singleWarning2CircleSize;
		}
		return m_Multi ? GameParams.multiGameoverCircleSize : GameParams.singleGameoverCircleSize;
	}

	private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
	{
		if (handler != null)
		{
			handler(this, args);
		}
	}
}
