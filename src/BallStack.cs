/*
 * Holds the stock as this object's children: ReLayout gathers them into balls and arranges them in
 * a triangle, Reset hides each one, and each Incr shows the next counting from the end.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ballのストックをまとめて管理するクラス
/// </summary>
public class BallStack : MonoBehaviour
{
    public List<GameObject> balls;
    public int currentIndex;

    private void Awake()
    {
        Reset();
    }

    /// <summary>
    /// idで整頓する
    /// </summary>
    public void ReLayout()
    {
        balls = new List<GameObject>();
        int idx = 0;
        int j = 0;
        int k = 0;
        int w = 1;
        var length = 11f;
        // Row k holds k + 1 balls 22 units apart, about 19 units below the previous row; row 1
        // sits at x −22 and 0.
        foreach (Transform t in transform)
        {
            t.localPosition
                = Vector3.right * 2 * length * (j - w / 2.0f)
                + Vector3.down * 1.73f * length * k;
            j++;
            if (j >= w)
            {
                w++;
                k++;
                j = 0;
            }
            t.gameObject.name = idx.ToString("D2");
            balls.Add(t.gameObject);
            idx++;
        }
    }

    public void Reset()
    {
        currentIndex = 0;
        foreach (var ball in balls)
        {
            ball.SetActive(false);
        }
    }

    public void Incr()
    {
        var count = balls.Count;
        // With 10 balls the first call shows index 9, then 8; after the tenth, it stays clamped at
        // 0.
        var idx = Mathf.Clamp(count - currentIndex - 1, 0, count - 1);
        balls[idx].gameObject.SetActive(true);
        currentIndex++;
    }
}
