/*
 * Shows one page-indicator icon: SetNowPage turns on the current-page sprite or the plain one,
 * never both, using children found in Awake.
 */
using UnityEngine;

class PageIcon : MonoBehaviour
{

	GameObject m_IconNowPage;
	GameObject m_IconPage;

	void Awake()
	{
		m_IconNowPage	= transform.FindChild("Sprite (icon_nowpage)").gameObject;
		m_IconPage		= transform.FindChild("Sprite (icon_page)").gameObject;
	}

	public void SetNowPage(bool is_nowpage)
	{
		NGUITools.SetActive(m_IconNowPage, is_nowpage);
		NGUITools.SetActive(m_IconPage, !is_nowpage);
	}
}
