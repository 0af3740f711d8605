using UnityEngine;

/// <summary>
/// The battle backdrop: one picture for solo play and another for versus play.
/// </summary>
public class BackGroundUI : Singleton<BackGroundUI>
{
	[SerializeField]
	private GameObject m_SingleBackGround;

	[SerializeField]
	private GameObject m_MultiBackGround;

	public void SetLayout(bool multi)
	{
		m_SingleBackGround.SetActive(!multi);
		m_MultiBackGround.SetActive(multi);
	}
}
