/*
 * Runs the combo-driven attacks between the player ring and the rival ring. SetPlayerCircle and
 * SetRivalCircle hook this manager's handlers onto each ring's removal event. A long enough player
 * chain does one of two things: it cancels one unit from the oldest queued rival bomb, or, if none
 * is queued, it plays combo effects and sends an attack block. A long enough rival chain creates
 * or enlarges the rival's attack choco. While unpaused, Update moves each queued rival bomb to its
 * stacked slot and ticks its timer. A burst removes that bomb and raises onRivalAttack with its
 * count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockManager : MonoBehaviour
{
	//ブロックボンプレハブ
	[SerializeField]
	private GameObject rivalBlockBombPrefab;
	[SerializeField]
	private GameObject playerBlockBombPrefab;
	//コンボ数テキスト
	[SerializeField]
	private GameObject comboCountTextPrefab;
	//コンボ時エフェクト
	[SerializeField]
	private GameObject comboEffectStarPrefab;
	[SerializeField]
	private GameObject comboEffectHeartPrefab;
	//アタックお菓子
	[SerializeField]
	private AttackChoco attackChocoEffectPrefab;//アタックお菓子生成用
	//全消しエフェクトプレハブ
	[SerializeField]
	private GameObject allDeleteEffectPrefab;

	/// <summary>
	/// Set true by a qualifying player combo and false again by collectPlayerBomb. While true,
	/// Update neither moves nor ticks the queued rival bombs.
	/// </summary>
	private bool paused;//プレイヤーの操作できる状態ならfalse
	//プレイヤー側（自分）の待機状態の爆弾を入れておくもの
	private PlayerBlockBomb playerBomb;
	//味方爆弾が破裂するまで保持しておく小爆弾
	private RivalBlockBomb reserveRivalBomb;
	//座標変換用
	private Camera circleCam;
	private Camera rivalCircleCam;
	private Camera backCam;
	private Camera effectCam;
	private Transform playerComboSpawnPoint;
	//鍵盤画像シーン上位置
	private GameObject rivalCircleFrame;
	private GameObject playerCircleFrame;
	//敵おじゃま爆弾リスト
	private List<RivalBlockBomb> rivalBombs = new List<RivalBlockBomb>();

	/// <summary>
	/// A combo builds up the pending choco in attackChoco. ShotOjama moves it into attackChocoShot,
	/// so the next combo starts a new one. Clear destroys the objects in all four fields.
	/// </summary>
	public AttackChoco attackChoco;
	public AttackChoco attackChocoShot;
	public AttackChoco attackRivalChoco;
	public AttackChoco attackRivalChocoShot;
	private RivalCircle rivalCircle;
	private Circle playerCircle;
	/// <summary>
	/// Receives the count held by the rival bomb that burst.
	/// </summary>
	public delegate void OnRivalAttack(int count);
	//味方爆弾が破裂した時に送る
	public event OnRivalAttack onRivalAttack;
	/// <summary>
	/// Each camera, frame and spawn point is found by tag once. If a tagged object is absent, the
	/// chained GetComponent or transform call fails here at startup.
	/// </summary>
	private void Awake()
	{
		circleCam = GameObject.FindGameObjectWithTag("CircleCamera").GetComponent<Camera>();
		rivalCircleCam = GameObject.FindGameObjectWithTag("RivalCircleCamera").GetComponent<Camera>();
		backCam = GameObject.FindGameObjectWithTag("BackCamera").GetComponent<Camera>();
		rivalCircleFrame = GameObject.FindGameObjectWithTag("RivalCircleFrame");
		playerCircleFrame = GameObject.FindGameObjectWithTag("PlayerCircleFrame");
		playerComboSpawnPoint = GameObject.FindGameObjectWithTag("PlayerComboSpawnPoint").transform;
		effectCam = GameObject.FindGameObjectWithTag("MagicEffectCamera").GetComponent<Camera>();
	}
	private void Update()
	{
		if (paused)
		{
			return;
		}

		// UpdateTimer can end in a burst, and HandleBombBurst then removes the bomb from
		// rivalBombs. The loop therefore walks a copy, so the list can change mid-loop without
		// breaking the iteration.
		int i = 0;
		List<RivalBlockBomb> bombListReadOnly = new List<RivalBlockBomb>(rivalBombs);
		foreach (RivalBlockBomb bomb in bombListReadOnly)
		{
			// Each frame covers 20% of the remaining distance to the slot. When an earlier entry
			// is removed, the later bombs take lower indices and glide forward.
			bomb.transform.position = Vector3.Slerp(bomb.transform.position, GetBombPosition(i), 0.2f);
			bomb.UpdateTimer(Time.deltaTime);
			++i;
		}
	}
	/// <summary>
	/// Destroys every choco and nulls its field. After this, ShotOjama and RivalShotOjama do
	/// nothing until a new choco is created.
	/// </summary>
	public void Clear()
	{
		// The rival ring outlives this manager, so its handler goes with it.
		if (rivalCircle != null)
		{
			rivalCircle.onRemoveDelegate -= HandleRemovedFromRivalCircle;
		}
		if (attackChoco != null)
		{
			Destroy(attackChoco.gameObject);
			attackChoco = null;
		}
		if (attackRivalChoco != null)
		{
			Destroy(attackRivalChoco.gameObject);
			attackRivalChoco = null;
		}
		if (attackChocoShot != null)
		{
			Destroy(attackChocoShot.gameObject);
			attackChocoShot = null;
		}
		if (attackRivalChocoShot != null)
		{
			Destroy(attackRivalChocoShot.gameObject);
			attackRivalChocoShot = null;
		}
	}
	/// <summary>
	/// Projects the player ring from the circle camera's screen into the back camera's world and
	/// uses the manager's z. It then fans out by index: index 2 shifts +100 in x, +100 in y and +10
	/// in z. SetPlayerCircle must have been called first.
	/// </summary>
	private Vector3 GetBombPosition(int index)
	{
		Vector3 posInCircleCam = circleCam.WorldToScreenPoint(playerCircle.transform.position);
		Vector3 bombPosition = backCam.ScreenToWorldPoint(posInCircleCam);
		bombPosition.z = this.transform.position.z;
		//少しずらす
		bombPosition.x += index * 50;
		bombPosition.y += index * 50;
		bombPosition.z += index * 5;
		return bombPosition;
	}
	public void SetPlayerCircle(Circle circle)
	{
		playerCircle = circle;
		// Each call adds another subscription, so calling this twice makes the handler run twice
		// per removal.
		playerCircle.onRemoveDelegate += HandleRemovedFromPlayerCircle;
	}
	public void SetRivalCircle(RivalCircle circle)
	{
		rivalCircle = circle;
		rivalCircle.onRemoveDelegate += this.HandleRemovedFromRivalCircle;
	}
	public void SetPause(bool paused)
	{
		this.paused = paused;
	}
	//プレッシャーシステムのOJAMA_PLAYERボタンから呼び出し
	//ボタンを解放した際の個数取得
	public int collectPlayerBomb()
	{
		// Returns 0 when no player bomb is waiting. Otherwise it returns the bomb's count and
		// throws the bomb at the rival ring. Either way the manager is unpaused.
		int bombCount = 0;
		if (playerBomb != null)
		{
			bombCount = playerBomb.count;

			//味方爆弾を味方側かパン屋へ投げる
			StartCoroutine(IE_Play_ThrowPlayerBomb(playerBomb));
			playerBomb = null;
		}
		SetPause(false);
		return bombCount;
	}
	//プレッシャーシステムのOJAMA<n>ボタンから呼び出し
	public bool flushRivalBomb(int count)
	{
		// Hands the count straight to BattleManager; the method returns true on every call.
		BattleManager.GetInstance().HandleBlocksRivalAttack(count);
		return true;
	}
	/// <summary>
	/// Places the new bomb at the rival ring's position, converted from the rival camera's screen
	/// into back-camera world space. It is parented under this manager and subscribed to
	/// HandleBombBurst. SetRivalCircle must have been called first.
	/// </summary>
	RivalBlockBomb CreateRivalBomb(int count)
	{
		RivalBlockBomb bomb = (Instantiate(rivalBlockBombPrefab) as GameObject).GetComponent<RivalBlockBomb>();
		bomb.Init(count, GameParams.blockBombBurstTime);
		bomb.UpdateView(count);
		bomb.onBurst += HandleBombBurst;
		//スポーン地点移動
		Vector3 posInCircleCam = rivalCircleCam.WorldToScreenPoint(rivalCircle.transform.position);
		Vector3 bombPosition = backCam.ScreenToWorldPoint(posInCircleCam);
		bombPosition.z = this.transform.position.z;
		bomb.transform.parent = this.transform;
		bomb.transform.position = bombPosition;
		bomb.transform.localScale = Vector3.one;
		return bomb;
	}
	//相手爆弾リストに追加する。
	public void AddToRivalBombList(RivalBlockBomb adding)
	{
		// If the last queued bomb's timer is above blockBombStockTime, the new count is merged
		// into it: a back bomb of 2 plus an added 3 shows 5, and the added object is destroyed.
		// Otherwise the bomb is thrown to the next slot. Its slot comes from the count at throw
		// time, but it joins the list only when it lands.
		if (rivalBombs.Count > 0 &&
			rivalBombs[rivalBombs.Count - 1].timer > GameParams.blockBombStockTime)
		{
			RivalBlockBomb backBomb = rivalBombs[rivalBombs.Count - 1];
			backBomb.count += adding.count;
			backBomb.UpdateView(backBomb.count);
			Destroy(adding.gameObject);
		}
		else
		{
			StartCoroutine(IE_Play_ThrowRivalBomb(
				adding,
				GetBombPosition(rivalBombs.Count),
				() =>
			{
				rivalBombs.Add(adding);
			}));
		}
	}
	void HandleRemovedFromPlayerCircle(int n, Ball[] balls, Vector3 center, Vector3[] positions, int chainCount, bool removeByItem)
	{
		// Chains shorter than battleComboAttackCount have no effect here, and they do not pause.
		if (chainCount < GameParams.battleComboAttackCount)
		{
			return;
		}
		SetPause(true);

		ParticleSystem comboParticle = null;
		// Only circleScreenPosition and circlePosition are used below.
		Vector3 rivalCircleScreenPosition = GameUI.GetInstance().GetRivalCircleFrameScreenPosition();
		Vector3 circleScreenPosition = GameUI.GetInstance().GetPlayerCircleFrameScreenPosition();
		Vector3 circlePosition = GameUI.GetInstance().GetPlayerCircleFramePosition();

		if (rivalBombs.Count > 0)
		{
			RivalBlockBomb bomb = rivalBombs[0];
			// With a count of 3, the bomb drops to 2 and 2 is shown. With a count of 1, it drops
			// to 0 and leaves the queue at once, so Update stops moving it; the cancel effect then
			// erases it.
			int viewCount = 0;
			if (bomb.count > 1)
			{
				bomb.count--;
				viewCount = bomb.count;
			}
			else
			{
				bomb.count = 0;
				viewCount = 0;
				rivalBombs.RemoveAt(0);
			}

			ComboCountText2 comboCountText = (Instantiate(comboCountTextPrefab) as GameObject).GetComponent<ComboCountText2>();
			// The combo text passes back its end point, and that point becomes the starting point
			// of the cancel shot.
			comboCountText.Play(true, chainCount, circleScreenPosition, (endPoint) =>
			{
				StartCoroutine(IE_Play_CancelRivalAttack(bomb, endPoint, viewCount));
			});
		}
		else
		{
			// The combo text appears only for chains above 1, but the effect, sound and attack
			// below always run.
			if (chainCount > 1)
			{
				//おじゃまが来ていなければコンボ数を表示
				ComboCountText2 comboCountText = (Instantiate(comboCountTextPrefab) as GameObject).GetComponent<ComboCountText2>();
				// Shows chainCount - 1, the chains after the first clear; a chain of 2 shows 1.
				comboCountText.Play(true, chainCount - 1, circleScreenPosition, null);

				//妨害キャラアニメ
				if (GameUI.GetInstance().PlayerMacaroonControl != null)
				{
					GameUI.GetInstance().PlayerMacaroonControl.PlayAnim(MacaroonController.ACTION.SMILE, 3, false);
				}
			}
			//お菓子生成
			if (App.GameControl.IsMultiPlaying)
			{
				// Only one pending choco exists at a time; further combos grow it instead of
				// creating another.
				if (attackChoco == null)
				{
					attackChoco = CreateAttackChoco(false);
				}
				else
				{
					attackChoco.ApplyBigSize();
				}
			}

			//コンボ演出表示
			GameObject comboEffect = null;
			// A chain of 4 gets the star effect, and a chain of 3 gets the heart.
			if ((chainCount % 2) == 0)
			{
				comboEffect = Instantiate(comboEffectStarPrefab) as GameObject;
			}
			else
			{
				comboEffect = Instantiate(comboEffectHeartPrefab) as GameObject;
			}
			// The prefab must carry a ParticleSystem, or setting the position below fails.
			comboParticle = comboEffect.GetComponent<ParticleSystem>();
			// 表示位置
			comboParticle.transform.position = circlePosition;

			//相手の爆弾はなかったならこっちから投げる
			App.Sound.PlaySE("COMBO", -1f, 0f, false);
			// ダメージアタック実行
			BattleManager.GetInstance().SendAttackBlock(1);
			//クマが喜ぶ
			GameUI.GetInstance().KumaControl.PlayAnim(KumaController.ACTION.WIN,false);
		}
	}
	void HandleRemovedFromRivalCircle(int n, Ball[] balls, Vector3 center, Vector3[] positions, int chainCount, bool removeByItem)
	{
		// Unlike the player handler, this one never pauses, and it creates the choco whether or
		// not multiplayer is running.
		ParticleEffectAdjust comboParticle = null;
		Vector3 position = GameUI.GetInstance().GetRivalCircleFramePosition();
		if (chainCount < GameParams.battleComboAttackCount)
		{
			return;
		}

		Vector3 circleScreenPosition = GameUI.GetInstance().GetRivalCircleFrameScreenPosition();
		if (chainCount > 1)
		{
			ComboCountText2 comboCountText = (Instantiate(comboCountTextPrefab) as GameObject).GetComponent<ComboCountText2>();
			comboCountText.Play(false, chainCount - 1, circleScreenPosition, null);
			//妨害キャラアニメ
			GameUI.GetInstance().RivalMacaroonControl.PlayAnim(MacaroonController.ACTION.SMILE, 3, false);
		}

		//コンボ演出表示
		GameObject comboEffect = null;
		if ((chainCount % 2) == 0)
		{
			comboEffect = Instantiate(comboEffectStarPrefab) as GameObject;
		}
		else
		{
			comboEffect = Instantiate(comboEffectHeartPrefab) as GameObject;
		}
		// The effect is sized and positioned only when the prefab has a ParticleEffectAdjust.
		comboParticle = comboEffect.GetComponent<ParticleEffectAdjust>();
		if (comboParticle != null)
		{
			comboParticle.Init(0.5f);
			comboParticle.transform.position = position;
		}

		//お菓子生成
		if (attackRivalChoco == null)
		{
			attackRivalChoco = CreateAttackChoco(true);
		}
		else
		{
			attackRivalChoco.ApplyBigSize();
		}
	}
	/// <summary>
	/// Removing the bomb before raising the event means listeners see a queue that no longer holds
	/// it.
	/// </summary>
	void HandleBombBurst(RivalBlockBomb bomb)
	{
		rivalBombs.Remove(bomb);
		//エフェクト表示
		Vector3 blockPosition = backCam.WorldToScreenPoint(bomb.transform.position);
		Singleton<MagicEffectSpawner>.GetInstance().Effect_Bomb(blockPosition);

		// 攻撃
		if (onRivalAttack != null)
		{
			onRivalAttack(bomb.count);
		}
	}

	/// <summary>
	/// Blasts at a screen point and shows the bomb there with the given count. The whole routine
	/// completes within its first frame.
	/// </summary>
	IEnumerator IE_Play_PlayerAttack(PlayerBlockBomb bomb, Vector3 srcPosition, int count)
	{
		Singleton<MagicEffectSpawner>.GetInstance().Effect_Bomb(srcPosition);
		Vector3 bombPosition = backCam.ScreenToWorldPoint(srcPosition);
		bombPosition.z = this.transform.position.z;
		bomb.gameObject.SetActive(true);
		bomb.transform.position = bombPosition;
		bomb.UpdateView(count);

		yield return null;
	}
	IEnumerator IE_Play_RivalBombUpdate(RivalBlockBomb bomb, Vector3 srcPosition, int count)
	{
		Singleton<MagicEffectSpawner>.GetInstance().Effect_Bomb(srcPosition);
		bomb.gameObject.SetActive(true);
		bomb.UpdateView(count);

		yield return null;
	}
	/// <summary>
	/// Arcs the bomb to endPoint over 0.4 s, then calls onComplete once the flight has ended.
	/// </summary>
	IEnumerator IE_Play_ThrowRivalBomb(RivalBlockBomb bomb, Vector3 endPoint, System.Action onComplete = null)
	{
		//ベジェ用仮想点の計算
		Vector3 startPoint = bomb.transform.position;
		Vector3 delta = endPoint - startPoint;
		// The sideways offset is the travel vector turned 90° clockwise about z and scaled to 20%.
		// For a travel of (100, 0), the peak offset is (0, -20).
		Vector3 amp = 0.2f * (Quaternion.Euler(Vector3.forward * -90) * delta);
		int seq = 0;

		iTween.ValueTo(bomb.gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 0.4f,
			"easetype", iTween.EaseType.linear,
			"onupdate", new System.Action<float>((v) =>
		{
			bomb.transform.position = Vector3.Lerp(startPoint, endPoint, v);
			// The factor 1 - powValue² is 0 at both ends and 1 at the midpoint. At v = 0.25,
			// powValue is 0.5 and the factor is 0.75.
			float powValue = Mathf.Abs(v - 0.5f) * 2;
			//高さが真ん中で一番大きくなるように乗算する
			bomb.transform.position += (1 - powValue * powValue) * amp;
		}),
			"oncomplete", new System.Action<float>((v) =>
		{
			iTween.PunchScale(playerCircleFrame, iTween.Hash(
				"amount", Vector3.one * 0.1f,
				"time", 0.5f
			));
			seq++;
		})
		));


		// The tween's completion callback sets seq. The loop waits for it so that onComplete runs
		// only after the landing.
		while (seq < 1)
		{
			yield return null;
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}
	/// <summary>
	/// Follows the same arc as the rival throw, but toward the rival ring while keeping the start
	/// z. It punches the rival frame and destroys the bomb on landing.
	/// </summary>
	IEnumerator IE_Play_ThrowPlayerBomb(PlayerBlockBomb bomb)
	{
		// 相手買い再屋へ
		Vector3 rivalCircleScreenPoint = rivalCircleCam.WorldToScreenPoint(rivalCircle.transform.position);
		//ベジェ用仮想点の計算
		Vector3 startPoint = bomb.transform.position;
		Vector3 endPoint = backCam.ScreenToWorldPoint(rivalCircleScreenPoint);
		endPoint.z = startPoint.z;
		Vector3 delta = endPoint - startPoint;
		Vector3 amp = 0.2f * (Quaternion.Euler(Vector3.forward * -90) * delta);
		int seq = 0;

		iTween.ValueTo(bomb.gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 0.4f,
			"easetype", iTween.EaseType.linear,
			"onupdate", new System.Action<float>((float v) =>
		{
			bomb.transform.position = Vector3.Lerp(startPoint, endPoint, v);
			float powValue = Mathf.Abs(v - 0.5f) * 2;
			//高さが真ん中で一番大きくなるように乗算する
			bomb.transform.position += (1 - powValue * powValue) * amp;
		}),
			"oncomplete", new System.Action<float>((float v) =>
		{
			iTween.PunchScale(rivalCircleFrame, iTween.Hash(
				"amount", Vector3.one *0.2f,
				"time", 0.5f
			));
			Destroy(bomb.gameObject);
			seq++;
		})
		));


		while (seq < 1)
		{
			yield return null;
		}
	}
	/// <summary>
	/// The target's screen point comes from Camera.main. When the effect hits, it shows the
	/// remaining count, or erases the bomb when 0 remain.
	/// </summary>
	IEnumerator IE_Play_CancelRivalAttack(RivalBlockBomb target, Vector3 srcPosition, int count)
	{
		//from座標からタマを打ち出すエフェクト
		//ターゲットに着弾するエフェクト表示
		Vector3 targetPosition = Camera.main.WorldToScreenPoint(target.transform.position);
		Singleton<MagicEffectSpawner>.GetInstance().Effect_Attack(srcPosition, targetPosition, () =>
		{
			//ブロックを消す
			if (count > 0)
			{
				target.UpdateView(count);
			}
			else
			{
				target.Erase();
			}
		});

		yield return null;
	}

	/// <summary>
	/// 全消しエフェクトを出します
	/// </summary>
	/// <param name="pos">ワールド座標</param>
	public void PlayAllDeleteEffect(Vector3 pos)
	{
		// Spawns at the given world position; it is positioned only when the instantiate-and-cast
		// succeeds.
		GameObject go = Instantiate(allDeleteEffectPrefab) as GameObject;
		if (go != null)
		{
			go.transform.position = pos;
		}
	}

	/// <summary>
	/// 敵に対して自分の作ったお菓子を飛ばす
	/// </summary>
	public void ShotOjama()
	{
		// Fires the pending choco and keeps it in attackChocoShot, which frees attackChoco for the
		// next combo. It also plays the rival character's BAD reaction.
		if (attackChoco != null)
		{
			attackChoco.Play();
			attackChocoShot = attackChoco;
			attackChoco = null;
			GameUI.GetInstance().RivalMacaroonControl.PlayAnim(MacaroonController.ACTION.BAD, 3, false);
		}
	}

	public void RivalShotOjama()
	{
		// The rival's counterpart to ShotOjama: it fires the rival choco and plays the player-side
		// BAD reaction.
		if (attackRivalChoco != null)
		{
			attackRivalChoco.Play();
			attackRivalChocoShot = attackRivalChoco;
			attackRivalChoco = null;
			GameUI.GetInstance().PlayerMacaroonControl.PlayAnim(MacaroonController.ACTION.BAD, 3, false);
		}
	}

	/// <summary>
	/// お菓子オブジェクトの生成
	/// </summary>
	/// <param name="rival">敵側か</param>
	public AttackChoco CreateAttackChoco(bool rival)
	{
		// The choco flies from the owner's ring frame to the opponent's. Its start is raised 100
		// px for the player and lowered 40 px for the rival. Both ends are converted with the
		// effect camera and fixed at z = -110.
		AttackChoco choco = null;
		// お菓子生成場所の画面座標の取得(鍵盤の位置)
		Vector3 srcPosition = Vector3.zero;
		// お菓子の着弾先画面座標の取得
		Vector3 dstPosition = Vector3.zero;

		if (rival == false)
		{
			// お菓子生成場所の画面座標の取得(鍵盤の位置)
			srcPosition = GameUI.GetInstance().GetPlayerCircleFrameScreenPosition();
			// お菓子の着弾先画面座標の取得
			dstPosition = GameUI.GetInstance().GetRivalCircleFrameScreenPosition();

			// 表示位置の調整
			srcPosition = srcPosition + Vector3.up * 100.0f;
		}
		else
		{
			// ライバル側
			// お菓子生成場所の画面座標の取得(鍵盤の位置)
			srcPosition = GameUI.GetInstance().GetRivalCircleFrameScreenPosition();
			// お菓子の着弾先画面座標の取得
			dstPosition = GameUI.GetInstance().GetPlayerCircleFrameScreenPosition();

			// 表示位置の調整
			srcPosition = srcPosition - Vector3.up * 40.0f;
		}

		// 画面座標を中の座標に変換
		srcPosition = effectCam.ScreenToWorldPoint(srcPosition);
		dstPosition = effectCam.ScreenToWorldPoint(dstPosition);
		// お菓子のz座標は固定
		srcPosition.z = -110.0f;
		dstPosition.z = -110.0f;

		// お菓子生成
		choco = Instantiate(attackChocoEffectPrefab, srcPosition, Quaternion.identity) as AttackChoco;

		// 出現させる
		if (choco != null)
		{
			choco.Init(srcPosition, dstPosition, rival);
		}

		return choco;
	}
}
