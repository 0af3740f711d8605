using System.IO;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void SavedFieldsComeBackFromThePrefsFile()
	{
		string path = Path.Combine(Path.GetTempPath(), "save-" + System.Guid.NewGuid() + ".json");
		PlayerPrefs.FilePath = path;
		SaveData.SystemSaveData = new SaveData.SystemSaveField();
		SaveData.SystemSaveData.UserName = "Alice";
		SaveData.SystemSaveData.TrackRecord = SaveData.TRACK_RECORD.THIRD;
		CustomSaveData.save_field = new CustomSaveData.CustomSaveField();
		CustomSaveData.save_field.totalWinCount = 7;
		CustomSaveData.save_field.macaroonCostume = MacaroonController.COSTUME.NORMAL_03;
		CustomSaveData.Save();

		// A new run: nothing in memory, only the file.
		PlayerPrefs.FilePath = path;
		SaveData.SystemSaveData = new SaveData.SystemSaveField();
		CustomSaveData.CustomSaveField loaded = SaveData.Load<CustomSaveData.CustomSaveField>();

		Assert.Equal("Alice", SaveData.SystemSaveData.UserName);
		Assert.Equal(SaveData.TRACK_RECORD.THIRD, SaveData.SystemSaveData.TrackRecord);
		Assert.Equal(7, loaded.totalWinCount);
		Assert.Equal(MacaroonController.COSTUME.NORMAL_03, loaded.macaroonCostume);
		File.Delete(path);
	}
}
