/*
 * Fills one buff entry in a selection list and reports the chosen buff back. SetData shows the
 * buff's name, description and quality sprite, and keeps the buff together with a callback. A
 * later button press calls OnButtonCall, which hands that same buff to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BuffDescribe : MonoBehaviour
{
    public System.Action<BuffDataBase> SelectCallBack;
    public Text m_aName;
    public Text m_aDescribe;
    public Image m_aQuality;

    private BuffDataBase m_aBuffDataBase;

    public void SetData(BuffDataBase aBuffDataBase, System.Action<BuffDataBase> _CallBack)
    {
        m_aBuffDataBase = aBuffDataBase;
        m_aName.text = m_aBuffDataBase.m_strBuffName;

        // Tints the name by quality tier; a quality outside these four cases keeps whatever color
        // the text had before.
        switch(aBuffDataBase.m_eQuality)
        {
            case T_Quality.E_Lev1: { m_aName.color = new Color(56f / 255f, 155f / 255f, 48f / 255f); }break;
            case T_Quality.E_Lev2: { m_aName.color = new Color(48f / 255f, 93f / 255f, 171f / 255f); } break;
            case T_Quality.E_Lev3: { m_aName.color = new Color(107f / 255f, 37f / 255f, 150f / 255f); } break;
            case T_Quality.E_Lev4: { m_aName.color = new Color(200f / 255f, 152f / 255f, 58f / 255f); } break;                
        }

        m_aDescribe.text = m_aBuffDataBase.strDescribe;
        m_aQuality.sprite = Singleton<UIManager>.Instance.GetSpriteByQuality(m_aBuffDataBase.m_eQuality);
        SelectCallBack = _CallBack;
    }

    public void OnButtonCall()
    {
        SelectCallBack?.Invoke(m_aBuffDataBase);
    }
}
