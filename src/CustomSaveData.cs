using System;

/// <summary>
/// The game's own save data, stored through SaveData.Save&lt;T&gt; and read back with
/// SaveData.Load&lt;CustomSaveData.CustomSaveField&gt;().
/// </summary>
public static class CustomSaveData
{
	[Serializable]
	public class CustomSaveField
	{
		public int totalBattleCount;
		public int totalWinCount;
		public int totalLoseCount;
		public int nowConsecutiveCount;
		public int maxConsecutiveCount;
		// Versus wins not yet sent to the win ranking.
		public int localWinCount;
		public int totalBurstCount;
		public int tipsIndex;
		// Set while a versus match runs; still set at mode select means the match was left.
		public bool nowVersusFlag;
		public bool tutorialSingle;
		public bool tutorialMulti;
		public MacaroonController.COSTUME macaroonCostume;
		public MacaroonController.COSTUME maxCostumeIndex;
	}

	public static CustomSaveField save_field = new CustomSaveField();

	public static void Save()
	{
		SaveData.Save<CustomSaveField>(save_field);
	}
}
