/*
 * Base class for NGUI screens that show or hide their GameObject and guard buttons against
 * repeated presses. OnButtonPush runs an action, then locks further pushes until the object is
 * enabled again, disabled, or the app resumes with m_InBrowser set. Subclasses hook OnEnter and
 * OnExit, which run on every enable and disable. Root finds and caches the UI root for the current
 * orientation.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
    bool m_ButtonLock = false;

    // Set when a button sends the player out to the browser; the lock it took is released on return.
    protected bool m_InBrowser = false;

    public virtual void Open()
    {
        NGUITools.SetActive(gameObject, true);
    }

    public virtual void Close()
    {
        NGUITools.SetActive(gameObject, false);
    }

    protected virtual void OnEnter() { }
    protected virtual void OnExit() { }

    void OnEnable()
    {
        m_ButtonLock = false;
        OnEnter();
    }

    void OnDisable()
    {
        m_ButtonLock = false;
        OnExit();
    }

    void OnApplicationPause(bool pause)
    {
        // The lock is released only on resume, and only if m_InBrowser was set.
        if (!pause && m_InBrowser)
        {
            m_InBrowser = false;
            m_ButtonLock = false;
        }
    }

    /// <summary>
    /// Ignored while disabled or locked. The lock is set after the action runs, so each enable
    /// allows one push unless a subclass clears ButtonLock.
    /// </summary>
    protected void OnButtonPush(System.Action action)
    {
        if (enabled == false)
        {
            return;
        }

        if (this.ButtonLock == true)
        {
            return;
        }

        action();

        this.ButtonLock = true;
    }

    protected bool ButtonLock
    {
        get
        {
            return m_ButtonLock;
        }

        set
        {
            m_ButtonLock = value;
        }
    }

    /// <summary>
    /// Static, so the first successful lookup is shared by all controllers and is not redone if
    /// orientation later changes.
    /// </summary>
    static UIRoot m_RootUI;
    public UIRoot Root
    {
        get
        {
            if (m_RootUI == null)
            {
                string suffix=" Portrait";
                if (App.GameControl.LandscapeMode)
                {
                    suffix = " Landscape";
                }

                GameObject obj = GameObject.Find("Common/UI Root (2D)"+suffix);
                if (obj == null)
                {
                    return null;
                }
                m_RootUI = obj.GetComponent<UIRoot>();
            }
            return m_RootUI;
        }
    }
}
