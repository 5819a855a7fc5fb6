/*
 * Buff choice panel. InitData binds each offered buff to a button in order and sets the heading
 * from the level. A click passes the buff to SelectCallBack and then hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class SelectBuffDev : MonoBehaviour
{
    public Action<BuffDataBase> SelectCallBack;
    public List<BuffDescribe> ltBuffBtn;
    public Text TopText;
    public List<BuffDataBase> ltBuffDataBase;
    int nSelectIndex;

    public void InitData(List<BuffDataBase> _ltBuffDataBase,int nLayer)
    {
        ltBuffDataBase = _ltBuffDataBase;
        // ltBuffBtn must hold at least as many buttons as there are buffs, because buff i goes to
        // button i.
        for (int i = 0; i < ltBuffDataBase.Count; i++)
        {         
            ltBuffBtn[i].SetData(ltBuffDataBase[i], OnButtonClick);
        }

        // Level 0 shows the before-start heading. Any other level shows the passed-level heading.
        if (nLayer == 0)
        {
            TopText.text = "即将开始，选择奖励";
        }
        else
        {
            TopText.text = "通过第 " + nLayer.ToString() + " 关，选择奖励";
        }
    }


    public void OnButtonClick(BuffDataBase a)
    {
        SelectCallBack?.Invoke(a);
        // The panel is hidden after the callback has run.
        gameObject.SetActive(false);
    }
}
