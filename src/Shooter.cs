/*
 * Manages the player's queue of balls waiting to be shot. Init must run first: it finds the
 * cameras and circle, converts the launch point to world space, and builds the stock path from
 * tagged points. GenerateBalls tops the queue up to five, using colours still present on the
 * circle, or blast balls while any are owed. Shoot takes the front ball and plays a bear
 * animation. RemoveInvalidBalls drops colours no longer on the circle, and Update eases every
 * queued ball toward its slot on the path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Shooter : MonoBehaviour
{
    private const string removeStarPrefabPath = "Circle3Match/RemoveStar";

    public bool showArrow;

	/// <summary>
	/// balls and timers are parallel lists; every insert or removal must touch both at the same
	/// index.
	/// </summary>
	private List<Ball> balls = new List<Ball>();
    private List<float> timers = new List<float>();
	private Vector3 ballPosition = Vector3.zero;
	
	private Circle circle;
	private Camera circleCamera;
	
	/// <summary>
	/// Set when an item ball is shot; ItemBallWatcher waits on it to hide the halo.
	/// </summary>
	private bool itemBallShooted;
	private bool haloShowing;

    // ボールの流れる経路
    private Vector3[] ballStockPath;

    // 残りブラストボール数
    private int blastBallCount;
    
	public void Init()
	{
		// Both objects must exist with these tags, or the GetComponent calls fail.
		circleCamera = GameObject.FindGameObjectWithTag("CircleCamera").GetComponent<Camera>();
		circle = GameObject.FindGameObjectWithTag("Circle").GetComponent<Circle>();

        // 発射位置
		Vector3 pos = GameUI.GetInstance().GetShooterBallScreenPosition();
		ballPosition = circleCamera.ScreenToWorldPoint(pos);
		// z is zeroed so the launch point lies on the circle's plane.
		ballPosition = new Vector3(ballPosition.x, ballPosition.y, 0);

        // ボールのたまるパス
        GameObject[] points = GameObject.FindGameObjectsWithTag("Ball Stock Point");
        // Points are sorted by GameObject name, so their names set the order of the path.
        this.ballStockPath = points.OrderBy(obj =>
                                            {
                                                return obj.name;
                                            }).Select(obj=>
                                            {
                                                return obj.transform.position;
                                            }).ToArray();
    }
	
	// ボールの発射処理
	public Ball Shoot()
	{
		// The queue must not be empty; GetCurrentBall returns null in that case and can be checked
		// first.
		Ball ball = balls[0];
		balls.RemoveAt(0);
        timers.RemoveAt(0);
        
        // 位置などをずらす
        for(int i=0; i<timers.Count; i++)
        {
            // Each remaining timer is bumped by one after the front ball leaves.
            timers[i] = timers[i]+1;
        }
		
		if(ball.isItem)
		{
			itemBallShooted = true;
		}
        
        // くまの表情
        if(App.GameControl.IsMultiPlaying)
        {
            // In multiplayer the bear's animation follows the score lead. In single play it is a
            // random pick.
            int action = KumaController.GetActionStatus();
            if(action > 0)
            {
                GameUI.GetInstance().KumaControl.PlayAnim(KumaController.ACTION.TATAKU_WIN, true);
            }
            else if(action < 0)
            {
                GameUI.GetInstance().KumaControl.PlayAnim(KumaController.ACTION.TATAKU_LOSE, true);                
            }
            else
            {
                GameUI.GetInstance().KumaControl.PlayAnim(KumaController.ACTION.POP, true);
            }
        }
        else
        {
            // The int overload gives 0 to 99, so values 0 to 50 (51 of 100) pick POP.
            if(Random.Range(0,100) <= 50)
            {
                GameUI.GetInstance().KumaControl.PlayAnim(KumaController.ACTION.POP, true);
            }
            else
            {
                GameUI.GetInstance().KumaControl.PlayAnim(KumaController.ACTION.TATAKU_WIN, true);                
            }
        }
        
		return ball;
	}
	
	// currentの取得
	public Ball GetCurrentBall()
	{
		if(balls.Count <= 0)
		{
			return null;
		}
		
		return balls[0];
	}
    
    // 使用できないボールの削除
    public void RemoveInvalidBalls()
    {
        // 有効なボールのIDを取得
        int[] ids = GetValidIds();
        
        // 無効なボールを削除する
        int i=0;
        // i advances only for kept balls; after a removal, the same index holds the next ball.
        while(i<balls.Count)
        {
            Ball ball = balls[i];
            // Item balls are always kept, and so are blast balls, whatever colours the circle
            // holds.
            bool isValid = ball.isItem;
            foreach(int id in ids)
            {
                if(id == ball.id)
                {
                    isValid = true;
                    break;
                }
            }
            
            // ブラストボール
            if(ball.id == Constants.blastBallId)
            {
                isValid = true;
            }
            
            // 有効？
            if(isValid)
            {
                i++;
                continue;
            }
            
            Vector3 removePos = circleCamera.WorldToScreenPoint(ball.transform.position);
            
            // ボールを削除
            balls.RemoveAt(i);
            timers.RemoveAt(i);
            // Timers after the removed slot are bumped by one, as in Shoot.
            for(int j=i; j<balls.Count; j++)
            {
                timers[j]++;
            }
            Destroy(ball.gameObject);
        }
        
        // 位置が不正なものは位置調整
        Reposition();
    }
    
    // アイテムボール追加
    public void AddItemBall(Vector3 appearPosition)
    {
        Ball ball = BallGenerator.GenerateBall(Constants.itemBallId, this.circle.ballOwner);
        // The item ball goes to the front of the queue, so it is the next ball shot; its timer is
        // inserted at the same index.
        balls.Insert(0, ball);

        ball.transform.parent = this.transform;
        ball.transform.position = ballPosition;
        
        Vector3 pos = circleCamera.ScreenToWorldPoint(appearPosition);
        ball.PlayItemAnimation(pos);
        
        timers.Insert(0, 0);
    
        itemBallShooted = false;
        // Started by name so OnDestroy can stop it by the same name.
        StartCoroutine("ItemBallWatcher");
    }
    
    // アイテムボール稼働確認
    IEnumerator ItemBallWatcher()
    {
        // balls[0] is the item ball just inserted by AddItemBall.
        Ball itemBall = balls[0];
        haloShowing = true;
        
        // アイテムを配置するまで待つ
        while(itemBall.appearing)
        {
            yield return null;
        }
        
        // アイテムを撃つまで待つ
        while(itemBallShooted == false)
        {
            yield return null;
        }

        // ヘイローは消す
        haloShowing = false;
    }
    
    public void GenerateBalls()
    {
        // 使用してよいボールのIDを取得
        int[] ids = GetValidIds();

        // An empty circle leaves no valid colours, so the queue is not refilled.
        if(ids.Length <= 0)
        {
            // 外側のボールがなくなった
            return;
        }
        
        float time = 0;

        // 最後のボールの発射時間を取得
        if(timers.Count <= 0)
        {
            time = 0;
        }
        else
        {
            // New balls get a timer one past the last queued ball, or 0 on an empty queue.
            time = timers[timers.Count - 1] + 1;            
        }
        
        // ボールを5個まで発射
        while(balls.Count < 5)
        {
            // blastの数がある場合はブラストボール専用
            Ball ball = null;
            // Owed blast balls are handed out before random colours, one per refill slot, until
            // blastBallCount reaches zero.
            if(blastBallCount > 0)
            {
                ball = BallGenerator.GenerateBall(Constants.blastBallId, this.circle.ballOwner);
                blastBallCount--;
            }
            else
            {
                ball = BallGenerator.GenerateRandomBall(ids, this.circle.ballOwner);
            }
            
            balls.Add(ball);
            timers.Add(time);
            
            ball.transform.parent = this.transform;
            // A new ball spawns at fraction (Count-1)/5 of the path: the first at 0, the fifth at
            // 0.8.
            ball.transform.position = iTween.PointOnPath(this.ballStockPath, (balls.Count-1)/5f);
        }
        
        // ボールの位置調整
        Reposition();
    }
    
    // 有効なボールの取得（撃てるボールの計算データ作成）
    public int[] GetValidIds()
    {
        List<int> ids = new List<int>();
        
        // Collects each distinct colour still on the circle. IDs at or above ballTypes count as
        // item balls and are skipped.
        foreach(Ball ball in circle.balls)
        {
            // アイテムボールは無視
            if(ball.id >= Constants.ballTypes)
            {
                continue;
            }
            
            if(ids.Contains(ball.id) == false)
            {
                ids.Add(ball.id);
            }
        }
                
        return ids.ToArray();
    }
    
    // ブラストボール化できるボールを作る
    public void MakeBlastBall(int count)
    {
        // Balls already queued are converted first. With count 3 and two plain balls queued, both
        // are converted and 1 is added to blastBallCount for GenerateBalls.
        foreach(Ball ball in balls)
        {
            // ブラストボールをセットし終わった
            if(count <= 0)
            {
                break;
            }
            
            // アイテムボール
            if(ball.id >= Constants.ballTypes)
            {
                continue;
            }
            
            BallGenerator.InitBall(ball, Constants.blastBallId);
            
            count--;
        }
        
        blastBallCount += count;
    }
    
    void Update ()
    {
    	// 発射位置
        Reposition();
        
        Arrow();
    }
    
    // 矢印
    private void Arrow()
    {
        
    }
    
    // ボールの位置調整
    private void Reposition()
    {
        // Slot i targets fraction i/5 of the path, matching where GenerateBalls spawns balls.
        for(int i=0; i<balls.Count; i++)
        {
            Ball ball = balls[i];
            Vector3 pos = iTween.PointOnPath(this.ballStockPath, i/(float)5);
            
            // ゆっくり反映する
            ball.transform.position = Vector3.Slerp(ball.transform.position, pos, 0.2f);
        }
    }
    
    void OnDestroy()
    {
        // Stops the halo watcher by the name it was started with.
        StopCoroutine("ItemBallWatcher");        
    }
}
