/*
 * Runs the READY and GO intro as a timed coroutine. Play restarts it, and the coroutine spawns the
 * READY effect and plays its sound, then waits 2 seconds and does the same for GO. One second
 * after GO it invokes onComplete if a listener is set.
 */
using UnityEngine;
using System.Collections;

public class ReadyGoPopup : Singleton<ReadyGoPopup>
{
    [SerializeField]
    private GameObject readySwfPrefab;

    [SerializeField]
    private GameObject goSwfPrefab;
    
    // イベント
    public System.Action onDisplayReady;
    public System.Action onDisplayGo;
    public System.Action onComplete;
	
	// 初期化
    protected override void Init()
	{
		base.Init();
        Reset();
	}
    
    // リセット
	public void Reset()
	{
        
    }

    // 表示開始
    public void Play()
	{
        Reset();
        // Each call starts a new coroutine; an earlier sequence still running is not stopped.
        StartCoroutine(IE_Play());
    }

    IEnumerator IE_Play()
	{
        GameObject obj = null;

        // The wait length comes from Constants.timeBeforeReadyGo, so the first effect appears only
        // after that delay.
        yield return new WaitForSeconds(Constants.timeBeforeReadyGo);
        obj = Instantiate(readySwfPrefab) as GameObject;
        // The position is set only if instantiation produced a GameObject.
        if(obj != null)
		{
            obj.transform.position = GameParams.SwfEffectPosition;
        }
        
    	// サウンド
        App.Sound.PlaySE("READY");

        yield return new WaitForSeconds(2);
        obj = Instantiate(goSwfPrefab) as GameObject;
        
        if(obj != null)
		{
            obj.transform.position = GameParams.SwfEffectPosition;
        }

        // サウンド
        App.Sound.PlaySE("GO");

        yield return new WaitForSeconds(1);
        // onComplete is optional; with no subscriber the sequence just ends.
        if(onComplete != null)
		{
            onComplete();
        }
    }
	

}
