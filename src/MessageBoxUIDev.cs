/*
 * View part of the message box: it shows text and passes button clicks to its logic handler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxUIDev : UIDevBase
{
    public Action OnButtonClickCallBackEvent;
    public Text m_aMessage;


   public void  SetData(string str)
    {
        m_aMessage.text = str;
    }
    
    public void OnButtonClick()
    {
        OnButtonClickCallBackEvent?.Invoke();
    }
}
