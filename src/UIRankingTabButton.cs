/*
 * A tab with separate on and off visuals: SetActiveButton shows exactly one of them and always
 * keeps the label visible.
 */
using UnityEngine;

public class UIRankingTabButton : MonoBehaviour
{
	[SerializeField]
	private GameObject m_Label;
	[SerializeField]
	private GameObject m_OnButton;
	[SerializeField]
	private GameObject m_OffButton;
	
	public void SetActiveButton(bool active)
	{
		NGUITools.SetActive(m_Label, true);
		NGUITools.SetActive(m_OnButton, active);
		NGUITools.SetActive(m_OffButton, !active);
	}
}
