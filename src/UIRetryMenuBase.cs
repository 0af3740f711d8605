/*
 * Base for retry menus. It wires a named child's UIButtonMessage to call a method on this object,
 * and offers three overridable handlers for return to title, stage select and retry. Each handler
 * sends GameControl a request message before the fade-out and a completion message after it, then
 * fades in, closes this menu and releases ButtonLock.
 */
using UnityEngine;

public class UIRetryMenuBase : UIController
{
    protected struct ButtonCallbackInfo
    {
        private string m_ObjectName;
        private string m_FunctionName;

        public ButtonCallbackInfo(string obj_name, string func_name)
        {
            m_ObjectName   = obj_name;
            m_FunctionName = func_name;
        }

        public string Object_Name
        {
            get
            {
                return m_ObjectName;
            }
        }

        public string Function_Name
        {
            get
            {
                return m_FunctionName;
            }
        }
    }

    protected void AttachEventToButtonMessage(ref ButtonCallbackInfo info)
    {
        AttachEventToButtonMessage(info.Object_Name, info.Function_Name);
    }

    protected void AttachEventToButtonMessage(string button_name, string event_func_name)
    {
        // The lookup is by child path under this transform; a missing child, or one without
        // UIButtonMessage, leaves the button unwired without error.
        Transform button_tf   = transform.FindChild(button_name);

        if( button_tf == null )
        {
            return;
        }

        UIButtonMessage button_msg = button_tf.gameObject.GetComponent<UIButtonMessage>();
        if(button_msg == null )
        {
            return;
        }
        
        button_msg.target       = gameObject;
        button_msg.functionName = event_func_name;
    }

    protected virtual void OnPushReturnTitle()
    {
        OnButtonPush(() =>
        {
            App.GameControl.SendMessage("OnRequestTitleFadeStart");
            App.UI.FadeOut(() => 
            {
                App.GameControl.SendMessage("OnCompleteTitleFadeOut");
                // Only the title path changes the app state; stage select and retry leave the
                // state as it is.
                App.State.Change(ApplicationManager.STATE.MENU);
                App.UI.FadeIn();
                Close();
                ButtonLock = false;
            }, 1);
        });

        // The matching reset runs at push time, before the fade starts, not inside the callback.
        Singleton<MatchingController>.GetInstance().Reset();
    }

    protected virtual void OnPushStageSelect()
    {
        OnButtonPush(() =>
        {
            App.GameControl.SendMessage("OnRequestStageSelectFadeStart");
            App.UI.FadeOut(() => 
            {
                App.GameControl.SendMessage("OnCompleteStageSelectFadeOut");
                App.UI.FadeIn();
                Close();
                ButtonLock = false;
            }, 1);
        });
    }

    protected virtual void OnPushRetry()
    {
        OnButtonPush(() =>
        {
            App.GameControl.SendMessage("OnRequestRetryFadeStart");
            App.UI.FadeOut(() =>
            {
                App.GameControl.SendMessage("OnCompleteRetryFadeOut");
                // Retry alone also reports the end of the fade-in, while Close and the lock
                // release run right after the fade-out without waiting for it.
                App.UI.FadeIn(() =>
                {
                    App.GameControl.SendMessage("OnCompleteRetryFadeIn");
                }, 1);
                Close();
                ButtonLock = false;
            }, 1);
        });
    }
}
