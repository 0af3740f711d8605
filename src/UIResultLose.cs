/*
 * Animates the lose screen's user panels. On enter each panel is lifted 240 units above its
 * laid-out position and, after a one-second wait, tweened back down with an overshooting ease.
 * Close puts every panel back at its stored position.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIResultLose : UIController
{
    [SerializeField] private GameObject[] m_UserPanels;
    private Vector3[] m_UserPanelsPos;

	////////////////////////////////////////
	// 画面表示
	public override void Open ()
	{
		base.Open ();
	}
	////////////////////////////////////////
	protected override void OnEnter()
	{
        // Positions are captured on each enter, so Close depends on OnEnter having run first.
        m_UserPanelsPos = new Vector3[m_UserPanels.Length];
        for (int i=0; i<m_UserPanels.Length; ++i)
        {
            m_UserPanelsPos[i] = m_UserPanels[i].transform.localPosition;
        }

        for (int i=0; i<m_UserPanels.Length; ++i)
        {
            m_UserPanels[i].transform.localPosition = m_UserPanelsPos[i] + Vector3.up * 240.0f;
        }

        StartCoroutine(PlayAnim());
    }

    public override void Close()
	{
        for (int i=0; i<m_UserPanels.Length; ++i)
        {
            m_UserPanels[i].transform.localPosition = m_UserPanelsPos[i];
        }

        base.Close();
	}

    private IEnumerator PlayAnim()
    {
        GameObject panel = null;

        yield return new WaitForSeconds(1.0f);

        for (int i=0; i<m_UserPanels.Length; ++i)
        {
            panel = m_UserPanels[i];
            // Duration grows by half a second per panel: 1.0 s, 1.5 s and 2.0 s for panels 0 to 2,
            // so they land one after another.
            iTween.MoveTo(panel, iTween.Hash("position", m_UserPanelsPos[i], "time", 1.0f + i * 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));

        }
        yield return new WaitForSeconds(0.1f);
     }
}
