/*
 * Message box logic. Init sets its window level and prefab path. After the prefab loads, the click
 * from its view is wired back here. SetData must come before opening, because OnUIOpen copies the
 * stored text into the view. A click closes the box first and then runs the stored callback.
 */
using System;
using UnityEngine;
internal class MessageBoxUI : UILogicBase
{
    private Action OnButtonClickEvent;
    private string strMessage;
    private MessageBoxUIDev m_UIDev;
    public override void Init()
    {
        base.Init();
        m_eLevel = E_UIWindow_Level.E_UIWindow_Level_MsgBox;
        UI_PATH =  "Prefer/UI/MessageBoxUI";
    }

    public override void InitLoadSucceeObj()
    {
        base.InitLoadSucceeObj();
        m_UIDev = m_UIObj.GetComponent<MessageBoxUIDev>();
        // The view reports clicks through this handler.
        m_UIDev.OnButtonClickCallBackEvent = OnButtonClickCallBackEvent;
    }

    void OnButtonClickCallBackEvent()
    {
        Close();
        OnButtonClickEvent?.Invoke();
    }

    public override void OnUIOpen()
    {
        base.OnUIOpen();
        m_UIDev.SetData(strMessage);
    }

    /// <summary>
    /// Leaving out the callback clears any earlier one, so an old action does not run again.
    /// </summary>
    public void SetData(string str,Action CallBack=null)
    {
        strMessage = str;
        OnButtonClickEvent = CallBack;
    }
}
