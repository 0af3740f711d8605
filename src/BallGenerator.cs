/*
 * Builds balls and the starting layout of the ring. Creation instantiates the player or rival
 * prefab by asset path and initialises it with the sprite name Constants.ballSpriteNames gives for
 * its id. Layout generation fills the ring with runs of one or two equal ids, each run differing
 * from the one before, then rerolls the last two slots until no three cyclically adjacent ids
 * match. RequestNewCircleData stores that result in the shared ball_data.
 */
using System.Collections.Generic;
using Telsatix.GameLibrary;
using UnityEngine;

public static class BallGenerator
{
    public enum OWNER
    {
        PLAYER,
        RIVAL
    };

    const string ballPath = "Circle3Match/Ball";

    #region test
    const string rivalBallPath = "Circle3Match/RivalBall";
    const string dropBallPath = "Circle3Match/DropBall";
    #endregion

    public class CircleData
    {
        public int[] ballIds;
    }

    /// <summary>
    /// Shared by all callers; each RequestNewCircleData replaces its ballIds array.
    /// </summary>
    public static CircleData ball_data = new CircleData();

    /// <summary>
    /// 円盤の初期配置データを作成する
    /// </summary>
    /// <param name="circleStep"></param>
    public static void RequestNewCircleData(int circleStep = 0)
    {
        ball_data.ballIds = GenerateInitialBallIds(circleStep);
    }

    /// <summary>
    /// ランダムにBallを生成する
    /// </summary>
    /// <returns></returns>
    public static Ball GenerateRandomBall(OWNER owner = OWNER.PLAYER)
    {
        // The int form of Random.Range excludes the upper bound, so ids run from 0 to ballTypes −
        // 1.
        var id = UnityEngine.Random.Range(0, Constants.ballTypes);
        return GenerateBall(id, owner);
    }

    public static Ball GenerateRandomBall(int[] ids, OWNER owner = OWNER.PLAYER)
    {
        // ids must not be empty; an id listed twice is picked twice as often.
        var idx = UnityEngine.Random.Range(0, ids.Length);
        var id = ids[idx];
        return GenerateBall(id, owner);
    }

    /// <summary>
    /// idを指定してBallを生成
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static Ball GenerateBall(int id, OWNER owner = OWNER.PLAYER)
    {
        Ball ball = null;
        if (owner == OWNER.PLAYER)
        {
            ball = UnityUtility.InstantiateAsset<Ball>(ballPath, false);
        }
        else
        {
            // Any owner other than PLAYER gets the rival prefab.
            ball = UnityUtility.InstantiateAsset<Ball>(rivalBallPath, false);
        }
        return InitBall(ball, id);
    }

    /// <summary>
    /// idを指定してballObjをInit
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static Ball InitBall(Ball ball, int id)
    {
        var ballSpriteName = Constants.ballSpriteNames[id];
        ball.Init(id, ballSpriteName);

        return ball;
    }

    /// <summary>
    /// 円盤のサイズ(面数)を取得する
    /// </summary>
    /// <param name="circleStep"></param>
    /// <returns></returns>
    public static int GetCircleSize(int circleStep)
    {
        return GameParams.defaultCircleSize;
    }

    /// <summary>
    /// 円盤に設置する色の種類数を取得する
    /// </summary>
    /// <param name="circleStep"></param>
    /// <returns></returns>
    public static int GetCircleBallType(int circleStep)
    {
        // Every step uses ids 0, 1 and 2.
        return 3;
    }

    /// <summary>
    /// 円盤の初期配置のballIdsを作成する
    /// </summary>
    /// <param name="circleStep"></param>
    /// <returns></returns>
    public static int[] GenerateInitialBallIds(int circleStep = 0)
    {
        int prevId = -1;
        int circleSize = GetCircleSize(circleStep);
        int type = GetCircleBallType(circleStep);
        var ballIds = new List<int>();
        for (int placeCount = 0; placeCount < circleSize;)
        {
            // Random.Range with float bounds spans 0 to 100, so a run of two occurs with about
            // generateDoubleBallsPercentage percent chance.
            int num = UnityEngine.Random.Range(0f, 100f) > Constants.generateDoubleBallsPercentage ? 1 : 2;

            int ballId = -1;
            if (placeCount + num >= circleSize)
            {
                //終端処理、余分な個数は削り、連鎖が起きるならidを繰り返し振る
                if (placeCount + num > circleSize)
                {
                    // A pair that would overshoot shrinks to one ball; e.g. with a ring of 5 and 4
                    // placed, num 2 becomes 1.
                    num = 1;
                }

                for (int i = 0; i < num; i++)
                {
                    ballIds.Add(UnityEngine.Random.Range(0, type));
                }

                int idx = ballIds.Count - 2;
                int jdx = ballIds.Count - 1;
                // The check wraps around, so the last slots are compared with the first: in
                // [0,0,1,1,0] slots 4, 0 and 1 are all 0, so slots 3 and 4 are rerolled until no
                // triple remains.
                while (CanRemoveBall(ballIds))
                {
                    ballIds[idx] = UnityEngine.Random.Range(0, type);
                    ballIds[jdx] = UnityEngine.Random.Range(0, type);
                }
            }
            else
            {
                do
                {
                    ballId = UnityEngine.Random.Range(0, type);
                } while (ballId == prevId);

                for (int i = 0; i < num; i++)
                {
                    ballIds.Add(ballId);
                }
            }

            placeCount += num;
            prevId = ballId;
        }

        return ballIds.ToArray();
    }

    /// <summary>
    /// 指定されたballIdsに揃いが含まれているか
    /// </summary>
    /// <param name="ballIds"></param>
    /// <returns></returns>
    public static bool CanRemoveBall(List<int> ballIds)
    {
        for (int i = 0; i < ballIds.Count; i++)
        {
            // Neighbours wrap: slot 0's left is the last slot and the last slot's right is slot 0;
            // an empty list returns false.
            int left = i == 0 ? ballIds.Count - 1 : i - 1;
            int right = (i + 1) % ballIds.Count;

            int leftBallId = ballIds[left];
            int thisBallId = ballIds[i];
            int rightBallId = ballIds[right];

            if (leftBallId == thisBallId && thisBallId == rightBallId)
            {
                return true;
            }
        }

        return false;
    }
}
