/// <summary>
/// Shows the game-over screen by activating its game object directly.
/// </summary>
public class UIGameOver : UIRetryMenuBase
{
    public void ShowUI()
    {
        gameObject.SetActive(true);
    }
}
