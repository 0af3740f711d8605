// Stand-in for the Google Play game services plug-in: the player's sign-in state and the achievements board; nothing is shown.
using UnityEngine;

public class GooglePlayGameService
{
	static GooglePlayGameService s_Instance;

	public static GooglePlayGameService GetInstance()
	{
		if (s_Instance == null) s_Instance = new GooglePlayGameService();
		return s_Instance;
	}

	public bool IsSignedIn { get; private set; }
	public int AchievementsShown { get; private set; }

	public void SignIn()
	{
		IsSignedIn = true;
	}

	public void SignOut()
	{
		IsSignedIn = false;
	}

	// Also revokes the game's access; here that is the same as signing out.
	public void Disconnect()
	{
		IsSignedIn = false;
	}

	// The board asks the player to sign in first when needed.
	public void ShowAchievements()
	{
		if (!IsSignedIn) SignIn();
		AchievementsShown++;
		Debug.Log("GooglePlayGameService: achievements board shown");
	}
}
