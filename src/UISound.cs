using UnityEngine;

/// <summary>
/// BGM and SE switches, opened from the title menu.
/// </summary>
public class UISound : UIController
{
	[SerializeField] private UILabel m_BGMLabel;
	[SerializeField] private UILabel m_SELabel;

	public override void Open()
	{
		base.Open();
		UpdateLabels();
	}

	private void OnPushBGM()
	{
		SaveData.SystemSaveData.BGEnabled = !SaveData.SystemSaveData.BGEnabled;
		ApplySetting();
	}

	private void OnPushSE()
	{
		SaveData.SystemSaveData.SEEnabled = !SaveData.SystemSaveData.SEEnabled;
		ApplySetting();
	}

	private void OnPushClose()
	{
		Close();

		// The title menu opened this panel through OnButtonPush; enabling it again releases its
		// button lock.
		UIMenu menu = App.UI.Menu;
		if (menu != null && menu.enabled)
		{
			menu.enabled = false;
			menu.enabled = true;
		}
	}

	private void ApplySetting()
	{
		SaveData.Save();
		UpdateLabels();
		App.Sound.ApplySetting();
	}

	private void UpdateLabels()
	{
		m_BGMLabel.text = "BGM " + (SaveData.SystemSaveData.BGEnabled ? "ON" : "OFF");
		m_SELabel.text = "SE " + (SaveData.SystemSaveData.SEEnabled ? "ON" : "OFF");
	}
}
