/*
 * Central UI singleton whose constructor finds the tagged UI root and Hide objects, then caches
 * the root's canvas, camera and one child parent per window level for GetUILevelParent to hand
 * out. Logic windows register through AddUI, Tick updates them each frame and Release releases
 * them together. Sprite atlases load on first use and are kept in a dictionary keyed by asset
 * path, and "path:spriteName" strings are split to reach a sprite. The loading screen and message
 * box are built the first time they open and reused after that.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.U2D;
using System.Linq;
public class UIManager : Singleton<UIManager>
{
    private LoadingUI m_aLoading;
    private MessageBoxUI m_aMessageBox;
    private bool m_bLoadingStatus = false;
    public Transform UIRoot
    {
        get { return m_aUIRoot; }
        private set { m_aUIRoot = value; }
    }
    private Transform m_aUIRoot;
    public RectTransform UIRootRectTransform;
    public Canvas UIRootCanvas;
    private Camera m_aUICamera;
    public Camera UICamera
    {
        get { return m_aUICamera; }
    }

    public Transform m_aHideParent;
    private Transform m_aHUDParent;
    private Transform m_aMenuParent;
    private Transform m_aPopUIParent;
    private Transform m_aMsgBoxParent;
    private Transform m_aLoadingParent;
    private Transform m_aTopParent;

    List<UILogicBase> m_ltUIBase = new List<UILogicBase>();
    Dictionary<string, SpriteAtlas> m_mapSpriteAtlas = new Dictionary<string, SpriteAtlas>();
    /// <summary>
    /// Runs when the singleton is built, so objects tagged UIRoot and Hide must already exist; a
    /// missing child leaves that level's parent null.
    /// </summary>
    public UIManager()
    {
        m_aUIRoot = GameObject.FindGameObjectWithTag("UIRoot").transform;
        UIRootCanvas = m_aUIRoot.GetComponent<Canvas>();
        UIRootRectTransform = m_aUIRoot.GetComponent<RectTransform>();
        m_aUICamera = UIRootCanvas.worldCamera;
        m_aHideParent = GameObject.FindGameObjectWithTag("Hide").transform;
        m_aHUDParent = m_aUIRoot.Find("HUDParent");
        m_aMenuParent = m_aUIRoot.Find("MenuParent");
        m_aPopUIParent = m_aUIRoot.Find("PopUIParent");
        m_aMsgBoxParent = m_aUIRoot.Find("MsgBoxParent");
        m_aLoadingParent = m_aUIRoot.Find("LoadingParent");
        m_aTopParent = m_aUIRoot.Find("TopParent");
    }


    /// <summary>
    /// Returns the list count after adding, so the first window gets 1; duplicates are not checked.
    /// </summary>
    public int AddUI(UILogicBase _ui)
    {
        m_ltUIBase.Add(_ui);
        return m_ltUIBase.Count;
    }

    /// <summary>
    /// Matches the exact runtime type, so a subclass of uiType does not match; returns the first
    /// registered instance or null.
    /// </summary>
    public UILogicBase GetUI(Type uiType)
    {
        return m_ltUIBase.FirstOrDefault(_ui => _ui.GetType() == uiType);
    }

    public void RemoveUI(UILogicBase _ui)
    {
        m_ltUIBase.Remove(_ui);
    }

    /// <summary>
    /// Releases windows in registration order, then empties the list so Tick does nothing until
    /// windows are added again.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < m_ltUIBase.Count; ++i)
        {
            m_ltUIBase[i].Release();
        }
        m_ltUIBase.Clear();
    }

    /// <summary>
    /// Levels outside the six listed cases fall through to null.
    /// </summary>
    public Transform GetUILevelParent(E_UIWindow_Level eLevel)
    {
        switch (eLevel)
        {
            case E_UIWindow_Level.E_UIWindow_Level_HUD:
                return m_aHUDParent;
            case E_UIWindow_Level.E_UIWindow_Level_Menu:
                return m_aMenuParent;
            case E_UIWindow_Level.E_UIWindow_Level_PopUI:
                return m_aPopUIParent;
            case E_UIWindow_Level.E_UIWindow_Level_MsgBox:
                return m_aMsgBoxParent;
            case E_UIWindow_Level.E_UIWindow_Level_Loading:
                return m_aLoadingParent;
            case E_UIWindow_Level.E_UIWindow_Level_Top:
                return m_aTopParent;
        }
        return null;
    }
    public void Tick(float deltaTime)
    {
        for (int i = 0; i < m_ltUIBase.Count; ++i)
        {
            m_ltUIBase[i].Tick(deltaTime);
        }
    }

    /// <summary>
    /// Needs exactly one colon, so "Prefer/UI/Atlas/BuffIcon:Lev1" splits into an atlas path and a
    /// sprite name; any other count returns null.
    /// </summary>
    public Sprite SetSpriteFromSpriteAtlas(string SpriteAtlasPath)
    {
        string[] arrPath = SpriteAtlasPath.Split(':');
        if (arrPath.Length == 2)
        {
            return SetSpriteFromSpriteAtlas(arrPath[0], arrPath[1]);
        }
        return null;
    }


    /// <summary>
    /// Builds an atlas:sprite string for the BuffIcon atlas; a quality outside the four cases
    /// appends no sprite name.
    /// </summary>
    public Sprite GetSpriteByQuality(T_Quality eType)
    {
        string strQuality = "Prefer/UI/Atlas/BuffIcon:";
        switch (eType)
        {
            case T_Quality.E_Lev1:
                strQuality += "Lev1";
                break;
            case T_Quality.E_Lev2:
                strQuality += "Lev2";
                break;
            case T_Quality.E_Lev3:
                strQuality += "Lev3";
                break;
            case T_Quality.E_Lev4:
                strQuality += "Lev4";
                break;
        }


        string[] arrPath = strQuality.Split(':');
        if (arrPath.Length == 2)
        {
            return SetSpriteFromSpriteAtlas(arrPath[0], arrPath[1]);
        }
        return null;
    }

    /// <summary>
    /// A cache hit reads from the stored atlas. On a miss the atlas is loaded without instancing
    /// and cached only if loading returned an object, so a failed path loads again on every call.
    /// </summary>
    public Sprite SetSpriteFromSpriteAtlas(string SpriteAtlasPath, string spriteName)
    {
        if (m_mapSpriteAtlas.ContainsKey(SpriteAtlasPath))
        {
            return m_mapSpriteAtlas[SpriteAtlasPath].GetSprite(spriteName);
        }

        SpriteAtlas spriteAtlasObj = Singleton<ResouceLoadManager>.Instance.LoadNoInstance<SpriteAtlas>(SpriteAtlasPath);
        if (null != spriteAtlasObj)
        {
            if (!m_mapSpriteAtlas.ContainsKey(SpriteAtlasPath))
            {
                m_mapSpriteAtlas.Add(SpriteAtlasPath, spriteAtlasObj);
            } 
            return spriteAtlasObj.GetSprite(spriteName);
        }
        return null;
    }

    /// <summary>
    /// Only returns atlases already cached by an earlier sprite lookup and never loads one; it
    /// needs the path:name form even though only the path part is used.
    /// </summary>
    public SpriteAtlas GetSpriteAsset(string SpriteAtlasPath)
    {
        string[] arrPath = SpriteAtlasPath.Split(':');
        if (arrPath.Length == 2 && m_mapSpriteAtlas.ContainsKey(arrPath[0]))
        {
            return m_mapSpriteAtlas[arrPath[0]];
        }
        return null;
    }

    /// <summary>
    /// Projects the world point to screen space with the main camera, then into UIRoot's local
    /// space through the UI camera.
    /// </summary>
    public Vector2 WorldToLocalPointInRectangle(Vector3 vWorldPos)
    {
        Vector2 vLocalPos;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(vWorldPos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(UIRootRectTransform, screenPos, UICamera, out vLocalPos);
        return vLocalPos;
    }

    /// <summary>
    /// The loading screen is built and initialised on the first open only; closing before it exists
    /// does nothing.
    /// </summary>
    public void OnOpenLoading(bool bOpen)
    {
        if (bOpen)
        {
            if (null == m_aLoading)
            {
                m_aLoading = new LoadingUI();
                m_aLoading.Init();
            }
            m_aLoading.Open();
        }
        else
        {
            m_aLoading?.Close();
        }
    }

    /// <summary>
    /// The single message box is reused, so a new message replaces the text and callback of one
    /// that is still shown.
    /// </summary>
    public void OpenMessageBox(string strMessage, Action _CallBack = null)
    {
        if (null == m_aMessageBox)
        {
            m_aMessageBox = new MessageBoxUI();
            m_aMessageBox.Init();
        }
        m_aMessageBox.SetData(strMessage, _CallBack);
        m_aMessageBox.Open();
    }
}
