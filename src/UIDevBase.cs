/*
 * Base UI component that caches the RectTransform and Canvas of the scene object tagged UIRoot
 * during Awake. It also keeps an open flag that Open and Close set and that subclasses can extend.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIDevBase : MonoBehaviour
{
    protected RectTransform m_UIRoot;
    protected Canvas m_UIRootCanvas;
    public bool bOpen { get; set; }
    public Canvas UIRootCanvas
    {
        get { return m_UIRootCanvas; }
    }

    public RectTransform UIRoot
    {
        get { return m_UIRoot; }
    }
    protected virtual void Awake()
    {
        GameObject objRoot = GameObject.FindGameObjectWithTag("UIRoot");
        // Without an object tagged UIRoot, both cached fields stay null, so UIRoot and
        // UIRootCanvas return null.
        if (null != objRoot)
        {
            m_UIRoot = objRoot.GetComponent<RectTransform>();
            m_UIRootCanvas = m_UIRoot.GetComponent<Canvas>();
        }
    }
    public virtual void Release()
    { }
    public virtual void Open()
    {
        bOpen = true;
    }

    public virtual void Close()
    {
        bOpen = false;
    }
}
