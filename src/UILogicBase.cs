/*
 * Base class for UI logic. Init registers it with UIManager and adds its listeners. The first Open
 * loads the UI prefab under the matching layer.
 */
using UnityEngine;

public class UILogicBase
{
    public E_UIWindow_Level m_eLevel;
    public string UI_PATH;
    public GameObject m_UIObj;

    public virtual void Init()
    {
        Singleton<UIManager>.Instance.AddUI(this);
        AddListener();
    }

    public virtual void Open()
    {
        if (null == m_UIObj)
        {
            m_UIObj = Singleton<ResouceLoadManager>.Instance.LoadObj(UI_PATH);
            m_UIObj.transform.SetParent(Singleton<UIManager>.Instance.GetUILevelParent(m_eLevel), false);
            InitLoadSucceeObj();
        }
        m_UIObj.SetActive(true);
        m_UIObj.GetComponent<UIDevBase>().Open();
        OnUIOpen();
    }

    public virtual void Close()
    {
        m_UIObj.GetComponent<UIDevBase>().Close();
        m_UIObj.SetActive(false);
    }

    // 界面预制体加载完成后调用一次，子类在此取界面组件
    public virtual void InitLoadSucceeObj()
    {
    }

    // 每次打开时调用
    public virtual void OnUIOpen()
    {
    }

    public virtual void Tick(float deltaTime)
    {
    }

    public virtual void Release()
    {
        RemoveListener();
        // 先隐藏，销毁要到帧末才生效
        m_UIObj.SetActive(false);
        Object.Destroy(m_UIObj);
        m_UIObj = null;
        Singleton<UIManager>.Instance.RemoveUI(this);
    }

    protected virtual void AddListener()
    {
    }

    protected virtual void RemoveListener()
    {
    }
}
