/*
 * Builds a horizontally paged how-to view on first entry and pages through it by sliding this
 * object one grid cell at a time. OnEnter creates one panel per page under m_Grid, adds prev and
 * next buttons that message this object, lays out page indicator icons and names each page's
 * sprite, then lets the grid place the panels. Later entries reuse the panels and only reset x to
 * 0, which shows the first page. Each page move runs through OnButtonPush, and the tween's
 * completion releases ButtonLock.
 */
using UnityEngine;

public class UIHowTo : UIController
{
    [SerializeField]
    private GameObject m_HowToPanel_Prefab;
    [SerializeField]
    private GameObject m_HowToPanel_Prefab_Landscape;
    [SerializeField]
    private GameObject m_NextButton_Prefab;
    [SerializeField]
    private GameObject m_PrevButton_Prefab;
    [SerializeField]
    private GameObject m_PageIcon;
    [SerializeField]
    private UIGrid m_Grid;

    /// <summary>
    /// Pairs one page panel with its row of indicator icons, one per page.
    /// </summary>
    [System.Serializable]
    private struct PanelAndPageIconPair
    {
        public UIPanel m_Panel;
        public PageIcon[] m_PageIcons;
    }


    [SerializeField] private float m_LandScpePageIcon_Y = -400;

    /// <summary>
    /// Null until the first OnEnter; SetCloseButtonCallbackTarget needs it built.
    /// </summary>
    private PanelAndPageIconPair[] m_HowToPanels;

    private string m_SpriteName = "bg_howto";

    protected override void OnEnter()
    {
        if (App.GameControl.LandscapeMode)
        {
            // Landscape pages use a 1200-wide cell, which is also the distance each page move
            // slides.
            m_Grid.cellWidth = 1200;
        }
        // Resetting x to 0 shows the first page, since paging changes only x.
        transform.localPosition = new Vector3(0, transform.localPosition.y, transform.localPosition.z);

        // Panels are built once; later entries stop after the reset above.
        if (m_HowToPanels == null)
        {
            m_HowToPanels = new PanelAndPageIconPair[App.GameControl.HowToPanelNum];

            for (int i = 0; i < App.GameControl.HowToPanelNum; ++i)
            {
                GameObject tempObj;
                if (App.GameControl.LandscapeMode)
                {
                    tempObj = (GameObject) Instantiate(m_HowToPanel_Prefab_Landscape);
                }
                else
                {
                    tempObj = (GameObject) Instantiate(m_HowToPanel_Prefab);
                }
				
                // A failed page keeps its default entry with a null panel, which later loops skip.
                if (tempObj == null)
                {
                    continue;
                }

                tempObj.transform.parent = m_Grid.transform;

                m_HowToPanels[i].m_Panel = tempObj.GetComponent<UIPanel>();

                if (m_HowToPanels[i].m_Panel == null)
                {
                    continue;
                }

                // Both locators place the buttons and also serve as the end points of the icon
                // row.
                Transform prev_button_locator =
                    m_HowToPanels[i].m_Panel.transform.FindChild("PrevButtonLocator");
                Transform next_button_locator =
                    m_HowToPanels[i].m_Panel.transform.FindChild("NextButtonLocator");

                // The first page gets no prev button and the last no next button, so a single page
                // gets neither.
                if (i != 0)
                {
                    GameObject tempObj2 = (GameObject) Instantiate(m_PrevButton_Prefab);

                    if (tempObj2 != null)
                    {
                        tempObj2.transform.parent = prev_button_locator;
                        tempObj2.transform.localPosition = Vector3.zero;

                        UIButtonMessage buttonMessage = tempObj2.GetComponent<UIButtonMessage>();

                        if (buttonMessage != null)
                        {
                            // Points the button's message at this object instead of its own.
                            buttonMessage.target = gameObject;
                        }
                    }
                }

                if (i != App.GameControl.HowToPanelNum - 1)
                {
                    GameObject tempObj2 = (GameObject) Instantiate(m_NextButton_Prefab);

                    if (tempObj2 != null)
                    {
                        tempObj2.transform.parent = next_button_locator;
                        tempObj2.transform.localPosition = Vector3.zero;

                        UIButtonMessage buttonMessage = tempObj2.GetComponent<UIButtonMessage>();

                        if (buttonMessage != null)
                        {
                            buttonMessage.target = gameObject;
                        }
                    }
                }

                // Icons are spaced evenly strictly between the locators: with prev x=-300, next
                // x=300 and 3 pages, the step is 600/4 = 150, placing icons at -150, 0 and 150.
                if (App.GameControl.HowToPanelNum > 1)
                {
                    // ページ移動を示すアイコンの座標を作成
                    Vector3 deltaAtPageIcon =
                        (next_button_locator.localPosition - prev_button_locator.localPosition) / (App.GameControl.HowToPanelNum + 1);

                    m_HowToPanels[i].m_PageIcons = new PageIcon[App.GameControl.HowToPanelNum];
                    for (int j = 0; j < App.GameControl.HowToPanelNum; ++j)
                    {
                        GameObject tempObj2 = NGUITools.AddChild(m_HowToPanels[i].m_Panel.gameObject, m_PageIcon);

                        if (tempObj2 == null)
                        {
                            continue;
                        }

                        m_HowToPanels[i].m_PageIcons[j] = tempObj2.GetComponent<PageIcon>();

                        if (m_HowToPanels[i].m_PageIcons[j] == null)
                        {
                            continue;
                        }

                        // Only the icon whose index equals this panel's page is marked current.
                        m_HowToPanels[i].m_PageIcons[j].SetNowPage(i == j);
                        m_HowToPanels[i].m_PageIcons[j].transform.localPosition = prev_button_locator.localPosition +
                                                                                  deltaAtPageIcon * (j + 1);
                        
                        if (App.GameControl.LandscapeMode)
                        {
                            // In landscape only y is overridden, to m_LandScpePageIcon_Y; the
                            // spacing along x stays.
                            m_HowToPanels[i].m_PageIcons[j].transform.localPosition = 
                                new Vector3(m_HowToPanels[i].m_PageIcons[j].transform.localPosition.x,
                                            m_LandScpePageIcon_Y,
                                            m_HowToPanels[i].m_PageIcons[j].transform.localPosition.z);
                        }
                    }
                }

                Transform sprite = tempObj.transform.FindChild("Sprite");

                if (sprite != null)
                {
                    UISprite sprite_comp = sprite.gameObject.GetComponent<UISprite>();

                    if (sprite_comp != null)
                    {                        
                        // Page 3 gets sprite bg_howto03, since D2 pads the index to two digits.
                        sprite_comp.spriteName = m_SpriteName + i.ToString("D2");
                    }
                }

                // Setting transform.parent keeps the world placement, so local position and scale
                // are reset to seat the page in its grid cell.
                tempObj.transform.localPosition = Vector3.zero;
                tempObj.transform.localScale = Vector3.one;
                NGUITools.SetActive(tempObj, true);
            }

            // Reposition lays the pages out side by side, cellWidth apart.
            m_Grid.Reposition();
        }
    }

    private void OnCompleteMoveHowTwo()
    {
        // Called when a page slide tween finishes, releasing ButtonLock for the next press.
        ButtonLock = false;
    }

    public void SetCloseButtonCallbackTarget(GameObject target)
    {
        // GetLength throws if OnEnter has not yet built the panels.
        for (int i = 0; i < m_HowToPanels.GetLength(0); ++i)
        {
            if (m_HowToPanels[i].m_Panel == null)
            {
                continue;
            }

            Transform close_button = m_HowToPanels[i].m_Panel.transform.FindChild("Button Close");

            if (close_button == null)
            {
                continue;
            }

            UIButtonMessage buttonMessage = close_button.gameObject.GetComponent<UIButtonMessage>();

            if (buttonMessage == null)
            {
                continue;
            }

            // Each page's Button Close then messages the given target instead.
            buttonMessage.target = target;
        }
    }

    private void OnPushNextHowTo()
    {
        OnButtonPush(() =>
        {
            // Next slides left by one cell: from x=0 with a 1200 cell, the target is -1200.
            float toX = transform.localPosition.x - m_Grid.cellWidth;
            iTween.MoveTo(gameObject, iTween.Hash("x", toX, "islocal", true, "oncomplete", "OnCompleteMoveHowTwo"));
        });
    }

    private void OnPushPrevHowTo()
    {
        OnButtonPush(() =>
        {
            // Prev slides right by one cell, the reverse of next.
            float toX = transform.localPosition.x + m_Grid.cellWidth;
            iTween.MoveTo(gameObject, iTween.Hash("x", toX, "islocal", true, "oncomplete", "OnCompleteMoveHowTwo"));
        });
    }
}
