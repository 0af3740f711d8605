/*
 * Pages come from a static table indexed by tutorial number minus one and by page; Open resets to
 * page zero and stores a one-shot callback that runs after the guide closes.
 */
using UnityEngine;

/// <summary>
/// First-play guide: tutorial 1 for single play, 2 for versus play, shown a page at a time.
/// </summary>
public class UITutorial : UIController
{
	private static readonly string[][] PAGES =
	{
		new string[]
		{
			"Turn the ring and shoot the next ball into it.",
			"Line up three or more balls of one colour to clear them. Chains score more.",
			"Item balls help you. Score as much as you can before the time is up!",
		},
		new string[]
		{
			"Battle another player online, or someone nearby.",
			"Chains send bombs to your rival's ring.",
			"A player whose ring bursts loses. Otherwise the higher score wins when time is up.",
		},
	};

	[SerializeField] private UILabel m_TextLabel;
	[SerializeField] private UILabel m_PageLabel;
	[SerializeField] private UISprite m_Image;

	private int m_No;
	private int m_Page;
	private System.Action m_OnDone;

	public void Open(int no, System.Action onDone)
	{
		// Out-of-range numbers snap to the table: 0 opens tutorial 1, 5 opens tutorial 2.
		m_No = Mathf.Clamp(no, 1, PAGES.Length);
		m_Page = 0;
		m_OnDone = onDone;
		base.Open();
		ShowPage();
	}

	/// <summary>
	/// Next on the last page closes the guide.
	/// </summary>
	private void OnPushNext()
	{
		if (m_Page >= PAGES[m_No - 1].Length - 1)
		{
			OnPushClose();
			return;
		}
		m_Page++;
		ShowPage();
	}

	private void OnPushClose()
	{
		Close();

		// Cleared before the call, so a callback that reopens the guide keeps its new onDone.
		System.Action onDone = m_OnDone;
		m_OnDone = null;
		if (onDone != null)
		{
			onDone();
		}
	}

	private void ShowPage()
	{
		string[] pages = PAGES[m_No - 1];
		m_TextLabel.text = pages[m_Page];
		m_PageLabel.text = (m_Page + 1) + "/" + pages.Length;
		// The sprite name uses the zero-based page: tutorial 2's third page gives tutorial2_02,
		// while the label shows 3/3.
		m_Image.spriteName = string.Format("tutorial{0}_{1:D2}", m_No, m_Page);
	}
}
