/*
 * A character moves through three states: wait, walk and tug. A StateManager holds the state
 * components, registered in Awake, and starts in WAIT. The walk state heads for walkTargetPoint,
 * shifted by tugRootTrans.x, and switches to tug on arrival. The tug state reparents the character
 * under tugRootTrans. Sprite flipping follows the character's side, and front/back sprite indices
 * are cached in a static dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaController : MonoBehaviour
{
	public enum KIND
	{
		RABBIT,
		SQUIRREL,
		TIGER,
		NUM
	};
	public enum SIDE
	{
		NONE = -1,
		PLAYER,
		RIVAL
	};
	public enum STATE
	{
		WAIT,
		WALK,
		TUG,
	};

	public delegate void OnWalkingCompleted(CharaController chara);

	public CharaController.KIND kind;
	public CharaController.SIDE side = CharaController.SIDE.NONE;
	[SerializeField]
	private exSprite charaSprite;
	[SerializeField]
	private exSpriteAnimation charaAnim;
	public Transform cacheTrans;
	public Vector3 walkTargetPoint;
	public float walkSpeed = 120f;
	public Transform tugRootTrans;

	public event OnWalkingCompleted onWalkingCompleted;
	private StateManager<STATE,CharaController> state = new StateManager<STATE, CharaController>();

	/// <summary>
	/// Keyed by sprite name only, so an index found in one instance's atlas is reused by every
	/// other instance.
	/// </summary>
	public static Dictionary<string, int> AtlasIndex = new Dictionary<string, int>();

	private void Awake()
	{
		cacheTrans = transform;
		state.AddState(STATE.WAIT, typeof(Chara_Wait), this);
		state.AddState(STATE.WALK, typeof(Chara_Walk),this);
		state.AddState(STATE.TUG, typeof(Chara_Tug),this);
		state.Change(STATE.WAIT);
	}


	public void Reset()
	{
		// Also drops every walk-completed subscriber, so callers must resubscribe after a reset.
		onWalkingCompleted = null;
		walkTargetPoint = Vector3.zero;
		tugRootTrans = null;

		state.Change(STATE.WAIT);
	}

	public void ChangeState(STATE s)
	{
		state.Change(s);
	}

	//目的速度に到達して停止してるなら真
	public bool IsWaiting()
	{
		// Compares against the current state only, so an earlier state never counts.
		return (state.CurrentStateNo == STATE.WAIT);
	}
	//走り中なら真
	public bool IsMoving()
	{
		return (state.CurrentStateNo == STATE.WALK);
	}
	//座標指定し即ワープ
	public void Reposition(Vector3 point)
	{
		cacheTrans.position = point;
	}
	//指定移動ルートを歩きゴールで綱引き場所へワープする
	public void RequestWalk()
	{
		state.Change(STATE.WALK);
	}
	//綱引き場所に自動でワープしアニメーション
	public void RequestTug()
	{
		state.Change(STATE.TUG);
	}

	// 見ている向きを前か裏かに指定する
	public void SwitchSprite(bool isFront)
	{
		// スプライトを取り出す文字列の生成
		string srcname = "chara_" + kind.ToString().ToLower() + "_" + (isFront?"front":"back");
		// Atlasの中の画像のIndexを取る
		int index = this.GetSpriteIndex(srcname);
		// 見つかってたら
		if (index != -1)
		{
			// Atlasに指定されたIndexの画像を直接セットする(SetSpriteAnimationは使わない)
			this.charaSprite.SetSprite(this.charaSprite.atlas, index, true);
		}
		else
		{
			// 見つからないから何もしない
		}
	}
	//移動した際の左右どちら向きに描画すべきかサイドを見て変更する
	public void SetSpriteDir()
	{
		// Player characters end up flipped and rival characters unflipped; NONE leaves the sprite
		// unchanged.
		switch (side)
		{
		case SIDE.PLAYER:
			if (charaSprite.isHFlipped == false)
			{
				charaSprite.HFlip();
			}
			break;
		case SIDE.RIVAL:
			if (charaSprite.isHFlipped == true)
			{
				charaSprite.HFlip();
			}
			break;
		}
	}
	//キャラ種別に応じて移動アニメーション再生してサイドに応じて回転する
	public void PlayWalkAnim()
	{
		//アニメーション
		switch (kind)
		{
		case KIND.RABBIT:
			charaAnim.Play("RabbitWalk");
			break;
		case KIND.SQUIRREL:
			charaAnim.Play("SquirrelWalk");
			break;
		case KIND.TIGER:
			charaAnim.Play("TigerWalk");
			break;
		}

		switch (side)
		{
		case SIDE.PLAYER:
			if (charaSprite.isHFlipped == false)
			{
				charaSprite.HFlip();
			}
			break;
		case SIDE.RIVAL:
			if (charaSprite.isHFlipped == true)
			{
				charaSprite.HFlip();
			}
			break;
		}
	}
	public void PlayTugAnim()
	{
		switch (kind)
		{
		case KIND.RABBIT:
			charaAnim.Play("RabbitTug");
			break;
		case KIND.SQUIRREL:
			charaAnim.Play("SquirrelTug");
			break;
		case KIND.TIGER:
			charaAnim.Play("TigerTug");
			break;
		}
		// The flip here is the opposite of walking: players end up unflipped and rivals flipped
		// while tugging.
		switch (side)
		{
		case SIDE.PLAYER:
			if (charaSprite.isHFlipped == true)
			{
				charaSprite.HFlip();
			}
			break;
		case SIDE.RIVAL:
			if (charaSprite.isHFlipped == false)
			{
				charaSprite.HFlip();
			}
			break;
		}
	}

	public void StopAnim()
	{
		charaAnim.Stop();
	}
	private int GetSpriteIndex(string spriteName)
	{
		// 戻り値
		int index = -1;

		// 一度見つかってるならDict内にあるのでハッシュで一瞬で値が出る
		if (CharaController.AtlasIndex.ContainsKey(spriteName))
		{
			// A successful lookup is cached, but a miss (-1) is not, so a missing name queries the
			// atlas on every call.
			index = CharaController.AtlasIndex[spriteName];
		}
		else
		{
			// 見つかってないなら（1回目の場合）Atlasに問い合わせて、IndexListに記録しておく
			index = this.charaSprite.atlas.GetIndexByName(spriteName);
			if (index != -1)
			{
				CharaController.AtlasIndex.Add(spriteName, index);
			}
		}

		return index;
	}
	// 移動完了時に実行処理する
	public void InvokeMovingCompleted()
	{
		if (onWalkingCompleted != null)
		{
			onWalkingCompleted(this);	//コールバックを実行する
		}
	}
}
