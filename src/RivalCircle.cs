/*
 * The rival's ball circle, driven by index-based commands, not by player input. The circle is
 * built from ball IDs, and ResetCircle rebuilds it while reusing existing ball objects. _AddBall
 * inserts a ball, and _ShootItemBall flies an item ball to a target. _Reposition lays every ball
 * around the ring by size, and PlayRotationAnimation tweens currentRotation. The rotating and
 * shooting flags, together with each ball's own animation state, feed isAnimationPlaying.
 */
using UnityEngine;
using System.Collections.Generic;

public class RivalCircle : Circle
{
    private float baseRotation;
    private float targetRotation;
    private float rotationTime;
    private bool rotating = false;
    private bool shooting = false;
    
    public override BallGenerator.OWNER ballOwner
    {
        get
        {
            return BallGenerator.OWNER.RIVAL;
        }
    }
    
    public override Camera circleCamera
    {
        get
        {
            // The camera is looked up by tag on first access, then cached in _circleCamera.
            if(_circleCamera == null)
            {
                _circleCamera = GameObject.FindGameObjectWithTag("RivalCircleCamera").camera;                
            }
            return _circleCamera;
        }
    }
    
    /// <summary>
    /// True while the circle rotates, an item ball is in flight, or any ball is still removing,
    /// adding or growing.
    /// </summary>
    public override bool isAnimationPlaying
    {
        get
        {
            // 回転中？
        	if(rotating)
            {
                return true;
            }
            
            // アイテム発射中？
            if(shooting)
            {
                return true;
            }

            // ボールのアニメーション中？
            foreach(Ball ball in balls)
            {
                if(ball.removing || ball.adding || ball.growing)
                {
                    return true;
                }
            }
            
            return false;
        }
    }

    public void InitCircle(int[] ballIds)
    {
        List<Ball> _balls = new List<Ball>();
        
        // ボールをつくる
        foreach(int id in ballIds)
        {
            Ball ball = BallGenerator.GenerateBall(id, this.ballOwner);
            _balls.Add(ball);
        }
        
        // サークルをつくる
        base.InitCircle(_balls.ToArray());
        
        // rivalFlag is set after the base initialisation has run.
        this.rivalFlag = true;
    }

    // 敵専用
    public void ResetCircle(int[] ballIds)
    {
        // Existing ball objects are reused in order. With 5 balls and 3 IDs, the first 3 are
        // re-initialised and the last 2 destroyed. With 7 IDs, all 5 are reused and 2 are
        // generated.
        int i = 0;

        // 消えるボールの数
        var remainCount = balls.Count;

        // 使用するボール
        var useBalls = new LinkedList<Ball>();

        // いま使われているボールを使いまわすループ
        foreach(Ball ball in balls)
        {
            // プールのボールがもって足りない場合は削除する
            if(i >= ballIds.Length)
            {
                // i is not advanced here, so every ball past the ID count is destroyed.
                Destroy(ball.gameObject);
                continue;
            }
            
            // ボールを初期化
            int id = ballIds[i];
            BallGenerator.InitBall(ball, id);
            
            // 使用するボールに加える
            useBalls.AddLast(ball);
            
            i++;
        }
        
        // 足りない分を生成する
        for(; i<ballIds.Length; i++)
        {
            int id = ballIds[i];

            // ボールを生成
            Ball ball = BallGenerator.GenerateBall(id, this.ballOwner);
            ball.transform.parent = this.transform;
            ball.transform.localScale = Vector3.one;
            ball.transform.localPosition = Vector3.zero;

            // 使用するボールに加える
            useBalls.AddLast(ball);
        }
        
        // サークルにセットする
        this.balls = useBalls;
    }
    
    // ボールを追加する
    public void _AddBall(int ballId, int ballIndex, Vector3 pos)
    {
        // -1 means a random position. The int overload of Random.Range excludes its upper bound,
        // so this picks 0 to Count-2.
        if(ballIndex == -1)
        {
            ballIndex = UnityEngine.Random.Range(0, balls.Count-1);            
        }

        // An index equal to Count appends after the last ball.
        if(ballIndex > balls.Count)
        {
            // Indices beyond Count are ignored; an index equal to Count is still valid.
            return;
        }

        LinkedListNode<Ball> node = balls.First;
        Ball ball = BallGenerator.GenerateBall(ballId, this.ballOwner);
        ball.transform.parent = this.transform;
        ball.transform.localScale = Vector3.one;
        ball.transform.localPosition = pos;
        
        if(ballIndex == balls.Count)
        {
            balls.AddLast(ball);
        }
        else for(int i=0; i<balls.Count; i++)
        {
            if(i == ballIndex)
            {
                // 途中にいれる
                balls.AddBefore(node, ball);

                break;
            }
            
            node = GetNextBallNode(node);
        }

        // The adding animation starts from the ball's world position after parenting.
        ball.PlayAddingAnimation(ball.transform.position);
    }
    
    public void _ShootItemBall(int targetIndex)
    {
        // Indices outside the circle are ignored, and nothing is spawned.
        if(targetIndex >= balls.Count)
        {
            return;
        }
        
        Ball target = GetBallAt(targetIndex);
        if(target == null)
        {
            return;
        }

        // 発射中
        shooting = true;
        
        // アイテムボール生成
        Ball ball = BallGenerator.GenerateBall(Constants.itemBallId, this.ballOwner);
        ball.transform.parent = this.transform;
        ball.transform.localScale = Vector3.one;
        ball.transform.localPosition = Vector3.zero;
        
        iTween.MoveTo(ball.gameObject, iTween.Hash(
            "position", target.transform.position,
            "time", 1f,
            "oncomplete", (System.Action<Vector3>) ((v) =>
            {
                // The item ball is only a visual; it is destroyed when it arrives, and the target
                // is left untouched.
                Destroy(ball.gameObject);
                shooting = false;
            })
        ));
    }
    
    // ボールを整列させる
    public void _Reposition()
    {
        // Each ball takes an arc proportional to the square of its size. Half the arc is added
        // before placing the ball and half after, which centres it in its arc.
        LinkedListNode<Ball> node = balls.First;
        
        Vector3 pos;
        
        float circumference = this.CalculateCircumference();
        float rotation = currentRotation;
        float targetRadius = CalculateRadius();
        
        for(int i=0; i<balls.Count; i++)
        {
            // 回転する角度を計算
            float angle = 360 * Mathf.Pow(node.Value.size,2) / circumference / 2;
            rotation += angle;
            
            // ひずみ
            float radius = targetRadius;
            // PerlinNoise returns about 0 to 1, so the radius shifts by up to 0.075 times warning
            // in either direction, varying per ball and over time.
            if(warning > 0)
            {
                float noise = Mathf.PerlinNoise(i, (Time.time * 20));
                radius += ((noise - 0.5f) * (0.15f * warning));
            }
            
            // 位置を算出
            pos = Quaternion.Euler(0, 0, -rotation) * new Vector3(radius * distance, 0, 0);
            node.Value.UpdatePosition(pos);
            // Balls are renamed to their current index on every pass.
            node.Value.name = i.ToString();
            rotation += angle;
            
            node = GetNextBallNode(node);
        }
    }
    
    public void SetCurrentRotation(float rotation)
    {
        currentRotation = rotation;
    }
    
    public void PlayRotationAnimation(float rotation)
    {
        // The tween moves at a speed of 180 instead of a fixed time, so a longer turn takes
        // longer.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", currentRotation,
            "to", rotation,
            "speed", 180f,
            "onupdate", (System.Action<float>)((v) =>
            {
                currentRotation = v;
            }),
            "oncomplete", (System.Action<float>)((v) =>
            {
                rotating = false;
            })
        ));
        // Set after the tween starts; cleared only in oncomplete.
        rotating = true;
    }
}
