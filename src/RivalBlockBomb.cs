/*
 * A countdown bomb attached to a rival block. Init sets its count and timer, and the owner then
 * calls UpdateTimer each step with elapsed time. It starts shaking once, below one second, and
 * bursts once the timer goes negative. Burst notifies onBurst subscribers and destroys the object,
 * while Erase destroys it silently. UpdateView tints the body by a size value.
 */
using UnityEngine;

public class RivalBlockBomb : MonoBehaviour
{
    [SerializeField]
    private Color[] colorLevels;

    // デバッグ用
    public exSpriteFont debugCountSprite;
    public exSpriteFont debugTimerSprite;

	// ボムの本体
	public GameObject body;
    public exSprite bodySprite;

	// ブロックをはじくまでの数
	public int count;

	// 爆発するまでのタイマー
	public float timer;

	// 震えだしたかフラグ
	private bool shaking;

	// パラメーターセット
	public void Init(int count, float timer)
	{
		this.count = count; 
		this.timer = timer;

		// Resetting the flag lets a reused bomb shake again in its final second.
		this.shaking = false;
	}

	// 時間経過する
	public void UpdateTimer(float deltaTime)
	{
		this.timer -= deltaTime;

		// デバッグ表示
        if(debugTimerSprite != null)
        {
            debugTimerSprite.text = timer.ToString("F2");
            debugTimerSprite.Commit();
        }

        // 震える
		if(timer < 1f && !shaking)
        {
			iTween.ShakeRotation(this.gameObject, iTween.Hash("z", 20f, "time", 1f));
			this.shaking = true;
		}

        // 爆発
		if(timer < 0f)
        {
			this.Burst();
		}
	}

	// 見た目更新する
	public void UpdateView(int size)
	{
        // デバッグ表示
        if(debugCountSprite != null)
        {
            debugCountSprite.text = size.ToString();
            debugCountSprite.Commit();
        }

        // 色
        this.bodySprite.color = colorLevels[Mathf.Clamp(size, 0, colorLevels.Length - 1)];
	}

	// 爆発的な処置
	public event OnBurst onBurst;
	public delegate void OnBurst(RivalBlockBomb bomb);
	public void Burst()
	{
		// Subscribers run before Destroy, while the bomb object is still intact.
		if (onBurst != null) {
			onBurst(this);
		}

		Destroy(this.gameObject);
	}

	// 消える
	public void Erase()
	{
		// Removes the bomb without raising onBurst.
		Destroy(this.gameObject);
	}
}
