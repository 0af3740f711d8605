// The battle, rebuilt in code as the scene held it: GameUI and everything under it (the battle cameras, the player's
// ring, the stock path, frames and spawn points, the HUD widgets, the bear, BattleManager and the sound player), and
// the prefabs the battle loads or instantiates (balls, BlockManager, effects). GameUI hides itself on Awake and the
// game state shows it, so the battle's own objects wake with the first game.
// The ring's cameras map one world unit to one pixel with the ring's centre, the origin, at RingScreenCenter; GameUI's own objects sit
// in the main camera's space at the same screen points.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class GameScene
{
	public static readonly Vector3 RingScreenCenter = new Vector3(320f, 440f, 0f);

	// The rival's ring shares the player's ring's place in the world (a ring puts itself there on Awake); its camera
	// shows it small at the rival frame, 420 px above. Its balls have no collider, so a shot touches only the player's.
	const float RivalRingScale = 0.3f;

	// The stock path, front slot first, as offsets in pixels from the ring's centre.
	static readonly Vector2[] StockPath = { new Vector2(0f, 300f), new Vector2(60f, 330f), new Vector2(120f, 350f), new Vector2(180f, 362f), new Vector2(240f, 370f), new Vector2(300f, 375f) };

	static readonly string[] BallSprites = { "game_ball_red", "game_ball_yellow", "game_ball_blue", "game_ball_green", "game_ball_item", "game_ball_ojama_animation01" };

	static readonly string[] KumaClips = { "idle", "tataku", "banzai", "failed", "idle_win", "idle_lose", "ojyama", "tataku_win", "tataku_lose" };

	static partial void BuildBattle()
	{
		Camera main = GameObject.Find("Main Camera").GetComponent<Camera>();
		Resources.RegisterPrefab("Circle3Match/Ball", BallPrefab());
		GameObject rivalBall = BallPrefab();
		UnityEngine.Object.DestroyImmediate(rivalBall.GetComponent<SphereCollider>());
		Resources.RegisterPrefab("Circle3Match/RivalBall", rivalBall);

		GameObject root = new GameObject("GameUI");
		GameUI ui = root.AddComponent<GameUI>();
		Camera ringCamera = null;
		foreach (string tag in new[] { "CircleCamera", "RivalCircleCamera", "BackCamera", "MagicEffectCamera" })
		{
			Camera camera = Child(root, tag, typeof(Camera)).GetComponent<Camera>();
			camera.gameObject.tag = tag;
			camera.orthographicSize = Screen.height / 2f;
			camera.transform.position = new Vector3(320f - RingScreenCenter.x, 480f - RingScreenCenter.y, -100f);
			ringCamera = ringCamera ?? camera;
		}
		Func<Vector2, Vector3> onMain = p => main.ScreenToWorldPoint(ringCamera.WorldToScreenPoint(new Vector3(p.x, p.y, 0f)));

		Camera rivalCamera = root.transform.Find("RivalCircleCamera").GetComponent<Camera>();
		rivalCamera.orthographicSize = Screen.height / 2f / RivalRingScale;
		rivalCamera.transform.position = new Vector3(320f - RingScreenCenter.x, 60f - RingScreenCenter.y, -100f) / RivalRingScale;

		Child(root, "Circle", typeof(Circle)).tag = "Circle";
		Child(root, "RivalCircle", typeof(RivalCircle)).tag = "RivalCircle";
		for (int i = 0; i < StockPath.Length; i++)
		{
			GameObject point = Child(root, "Ball Stock Point " + i);
			point.tag = "Ball Stock Point";
			// In front of the ring's plane, so a ball waiting in the stock never touches the shot.
			point.transform.position = new Vector3(StockPath[i].x, StockPath[i].y, -60f);
		}

		Place(ui, "playerCircleFrame", onMain(Vector2.zero)).tag = "PlayerCircleFrame";
		Place(ui, "rivalCircleFrame", onMain(new Vector2(0f, 420f))).tag = "RivalCircleFrame";
		Place(ui, "ballPosition", onMain(StockPath[0]));
		Place(ui, "scoreLabel", onMain(new Vector2(-200f, 420f)));
		Child(root, "PlayerComboSpawnPoint").tag = "PlayerComboSpawnPoint";
		Wire(ui, "arrow", Child(root, "Arrow", typeof(Arrow)).GetComponent<Arrow>());
		Wire(ui, "halo", Child(root, "Halo", typeof(Halo)).GetComponent<Halo>());
		Wire(ui, "overlayStartColor", new Color(1f, 0f, 0f, 0f));
		Wire(ui, "overlayEndColor", new Color(1f, 0f, 0f, 0.4f));

		BattleStatusUI status = Child(root, "BattleStatus", typeof(BattleStatusUI)).GetComponent<BattleStatusUI>();
		Own(status, "m_PlayerScore", typeof(ScoreLabel));
		Own(status, "m_RivalScore", typeof(ScoreLabel));
		Wire(ui, "battleStatus", status);
		TimeClock clock = Child(root, "TimeClock", typeof(TimeClock)).GetComponent<TimeClock>();
		Own(clock, "m_TimeBoard", typeof(TimeBoard));
		Wire(ui, "timeClock", clock);
		Child(root, "BackGround", typeof(BackGroundUI));
		Child(root, "Bottle", typeof(BottleUI));

		foreach (string field in new[] { "burstEffectPrefab", "burstSmokeEffectPrefab", "timeUpEffectPrefab", "clearBonusEffectPrefab", "victoryEffectPrefab" })
		{
			Wire(ui, field, Effect(field, false, typeof(ParticleEffectAdjust)));
		}
		Wire(ui, "getScoreEffectPrefab", Prefab("Get Score", typeof(exSpriteFont)));
		foreach (string field in new[] { "WarningFrameUp", "WarningFrameDown", "WarningFrameLeft", "WarningFrameRight" })
		{
			Wire(ui, field, Child(root, field, typeof(Renderer), typeof(WarningFrameColor)).GetComponent<WarningFrameColor>());
		}

		Animation animation = Child(root, "Kuma", typeof(Animation)).GetComponent<Animation>();
		foreach (string clip in KumaClips)
		{
			animation.AddClip(new AnimationClip(clip, 1f) { wrapMode = clip.StartsWith("idle") ? WrapMode.Loop : WrapMode.Once }, clip);
		}
		ui.KumaControl = animation.gameObject.AddComponent<KumaController>();
		ui.PlayerMacaroonControl = Child(root, "Player Macaroon", typeof(MacaroonController)).GetComponent<MacaroonController>();
		ui.RivalMacaroonControl = Child(root, "Rival Macaroon", typeof(MacaroonController)).GetComponent<MacaroonController>();

		ReadyGoPopup readyGo = Child(root, "ReadyGo", typeof(ReadyGoPopup)).GetComponent<ReadyGoPopup>();
		Wire(readyGo, "readySwfPrefab", Effect("Ready", true));
		Wire(readyGo, "goSwfPrefab", Effect("Go", true));
		MagicEffectSpawner magic = Child(root, "MagicEffectSpawner", typeof(MagicEffectSpawner)).GetComponent<MagicEffectSpawner>();
		foreach (string field in new[] { "effectMagicBall_P2R_Prefab", "effectMagicBall_R2P_Prefab", "effectMagicBall_Score_Prefab", "effectHitPrefab", "effectMagicCastPrefab", "effectMagicFirePrefab", "effectMagicIcePrefab", "effectMagicWindPrefab", "effectStarAnimePrefab", "effectKemuriPrefab", "effectBombPrefab" })
		{
			Wire(magic, field, Effect(field, false));
		}

		BattleManager battle = Child(root, "BattleManager", typeof(BattleManager)).GetComponent<BattleManager>();
		Wire(battle, "blockManagerPrefab", BlockManagerPrefab());
		Child(root, "GameSEPlayer", typeof(GameSEPlayer));
	}

	// A GameUI object placed at a point of the main camera's world.
	static GameObject Place(GameUI ui, string field, Vector3 position)
	{
		GameObject go = Child(ui.gameObject, field);
		go.transform.position = position;
		Wire(ui, field, go);
		return go;
	}

	// A one-shot particle effect; selfDestroy: it removes itself when done (nothing else releases it).
	static GameObject Effect(string name, bool selfDestroy, params Type[] components)
	{
		GameObject prefab = Prefab(name, typeof(ParticleSystem));
		ParticleSystem particle = prefab.GetComponent<ParticleSystem>();
		particle.loop = false;
		particle.duration = 1f;
		particle.startLifetime = 0.5f;
		foreach (Type type in components)
		{
			prefab.AddComponent(type);
		}
		if (selfDestroy)
		{
			prefab.AddComponent<ParticleWatcher>();
		}
		return prefab;
	}

	// A ring ball: the sprite on a child, a collider the size of its slot, the atlas holding every ball sprite.
	static GameObject BallPrefab()
	{
		GameObject prefab = Prefab("Ball", typeof(Animation), typeof(SphereCollider), typeof(Ball));
		prefab.GetComponent<SphereCollider>().radius = 20f;
		Ball ball = prefab.GetComponent<Ball>();
		Wire(ball, "child", Child(prefab, "Sprite", typeof(Renderer), typeof(exSprite), typeof(exSpriteAnimation)));
		Wire(ball, "appearParticlePrefab", Effect("Appear", false).GetComponent<ParticleSystem>());
		ball.touchParticle.playOnAwake = false;
		exAtlas atlas = new exAtlas();
		atlas.name = "Ball Atlas";
		List<exAtlas.Element> elements = new List<exAtlas.Element>();
		foreach (string sprite in BallSprites)
		{
			elements.Add(new exAtlas.Element { name = sprite });
		}
		atlas.elements = elements.ToArray();
		ball.atlas = atlas;
		return prefab;
	}

	static GameObject BlockManagerPrefab()
	{
		GameObject prefab = Prefab("BlockManager", typeof(BlockManager));
		BlockManager blocks = prefab.GetComponent<BlockManager>();
		Wire(blocks, "comboCountTextPrefab", Prefab("Combo Count", typeof(ComboCountText2)));
		Wire(blocks, "comboEffectStarPrefab", Effect("Combo Star", true, typeof(ParticleEffectAdjust)));
		Wire(blocks, "comboEffectHeartPrefab", Effect("Combo Heart", true, typeof(ParticleEffectAdjust)));
		Wire(blocks, "allDeleteEffectPrefab", Effect("All Delete", true));
		Wire(blocks, "attackChocoEffectPrefab", Prefab("Attack Choco", typeof(AttackChoco)).GetComponent<AttackChoco>());
		return prefab;
	}
}
