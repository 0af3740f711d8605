/*
 * Turns game-state events into sound effects. RegisterEvents subscribes one handler to each event
 * of an AppStateGame, and UnregisterEvents removes the same handlers. Each handler picks an SE
 * name, sometimes from the event data, and passes it to App.Sound.PlaySE. The game-clear handler
 * also stops the PLAYING BGM before its jingle. Registering twice without unregistering in between
 * would attach every handler twice, so each event would then play its sound twice.
 */
using UnityEngine;

// ゲームのSE再生機能
public class GameSEPlayer : AppStateGameEventReceiverBase
{
    // SEの剃り違うMAX数
    private const int MAX_REMOVE_SE_NUM = 7;
    
    // ゲームイベントの登録
    public override void RegisterEvents(AppStateGame gameState)
    {
        // ドロップボール発射
        gameState.DropLaunch += HandleGameStateDropLaunch;

        // ドロップボールヒット
        gameState.DropHit += HandleGameStateDropHit;
        
        // ボールが除去された
        gameState.RemovedFromCircle += HandleGameStateRemovedFromCircle;
        
        // サークルがひとつ回りきった
        gameState.CircleSnapped += HandleGameStateCircleSnapped;
        
        // サークル中のすべてのボールが除去された
        gameState.RemovedAllFromCircle += HandleGameStateRemovedAllFromCircle;
        
        // ゲーム開始
        gameState.GameStarted += HandleGameStateGameStarted;
        
        // ゲームクリア
        gameState.GameCompleted += HandleGameStateGameCompleted;
        
        // ゲームオーバー
        gameState.GameOver += HandleGameStateGameOver;
        
        // ゲーム開始表示 READY
        gameState.DisplayReady += HandleGameStateDisplayReady;

        // ゲーム開始表示 GO!!
        gameState.DisplayGo += HandleGameStateDisplayGo;
        
        // アイテムボールが必殺技だった
        gameState.ItemAppearing += HandleGameStateItemAppearing;
    }

    // ゲームイベントの解除
    public override void UnregisterEvents(AppStateGame gameState)
    {
        // Removal mirrors RegisterEvents entry for entry. A handler added there but missing here
        // stays attached to the game state after unregistering.
        gameState.DropLaunch -= HandleGameStateDropLaunch;
        // ドロップボールヒット
        gameState.DropHit -= HandleGameStateDropHit;
        
        // ボールが除去された
        gameState.RemovedFromCircle -= HandleGameStateRemovedFromCircle;
        
        // サークルがひとつ回りきった
        gameState.CircleSnapped -= HandleGameStateCircleSnapped;
        
        // サークル中のすべてのボールが除去された
        gameState.RemovedAllFromCircle -= HandleGameStateRemovedAllFromCircle;
        
        // Game-start removal.
        gameState.GameStarted -= HandleGameStateGameStarted;
        // ゲームクリア
        gameState.GameCompleted -= HandleGameStateGameCompleted;
        
        // ゲームオーバー
        gameState.GameOver -= HandleGameStateGameOver;

        // ゲーム開始表示 READY
        gameState.DisplayReady -= HandleGameStateDisplayReady;
        
        // ゲーム開始表示 GO!!
        gameState.DisplayGo -= HandleGameStateDisplayGo;
        // Item-appearing removal, the last of the handlers attached in RegisterEvents.
        gameState.ItemAppearing -= HandleGameStateItemAppearing;
    }

    
    // ドロップボールヒット
    private void HandleGameStateDropHit (object sender, DropHitEventArgs e)
    {
        // Item balls use separate hit and launch sounds. Every other ball shares the plain HIT and
        // LAUNCH sounds.
        if(e.IsItem == true) App.Sound.PlaySE("BONUS_ITEM_HIT");
        else                App.Sound.PlaySE("HIT");
    }

    // ドロップボール発射
    private void HandleGameStateDropLaunch (object sender, DropLaunchEventArgs e)
    {
        if(e.IsItem == true) App.Sound.PlaySE("BONUS_ITEM_LAUNCH");
        else                App.Sound.PlaySE("LAUNCH");
    }

    // ボールが除去された
    private void HandleGameStateRemovedFromCircle (object sender, RemovedFromCircleEventArgs e)
    {
        // The SE name comes from the chain count minus one, capped at MAX_REMOVE_SE_NUM. A chain
        // of 3 plays REMOVE2, and a chain of 12 gives 11, which is capped to REMOVE7.
        int num = e.ChainCount - 1;
        if(num > MAX_REMOVE_SE_NUM) num = MAX_REMOVE_SE_NUM;
        
        App.Sound.PlaySE("REMOVE" + num.ToString());
    }
        
    // サークルがひとつ回りきった
    private void HandleGameStateCircleSnapped (object sender, CircleSnappedEventArgs e)
    {
        App.Sound.PlaySE("SNAP");
    }
        
    // サークル中のすべてのボールが除去された
    private void HandleGameStateRemovedAllFromCircle (object sender, RemovedAllFromCircleEventArgs e)
    {
        // The circle step is appended with no cap, so step 2 plays ALL_REMOVE2. A sound must exist
        // for every step the game can reach.
        App.Sound.PlaySE("ALL_REMOVE" + e.CurrentCircleStep.ToString());
    }
        
    // ゲーム開始
    private void HandleGameStateGameStarted (object sender, GameStartedEventArgs e)
    {
        App.Sound.PlaySE("GAME_START");
    }
    
    // ゲームクリア
    private void HandleGameStateGameCompleted (object sender, GameCompletedEventArgs e)
    {
        // The playing BGM is stopped first so the clear jingle is not heard over it.
        App.Sound.StopBGM("PLAYING", 1);
        App.Sound.PlaySE("GAME_CLEAR");
    }

    // ゲームオーバー
    private void HandleGameStateGameOver (object sender, GameOverEventArgs e)
    {
        App.Sound.PlaySE("GAME_OVER");
    }

    // ゲーム開始表示 READY
    private void HandleGameStateDisplayReady (object sender, DisplayReadyEventArgs e)
    {
        // READY has its own sound; the GO display handler plays nothing.
        App.Sound.PlaySE("READY");
    }

    // ゲーム開始表示 GO!!
    private void HandleGameStateDisplayGo (object sender, DisplayGoEventArgs e)
    {
    }
    
    // アイテムボールが必殺技だった
    private void HandleGameStateItemAppearing (object sender, ItemAppearingEventArgs e)
    {
        App.Sound.PlaySE("BONUS_ITEM_APPEAR");
    }

}
