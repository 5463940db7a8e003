using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every panel. UICanvas creates the holder object with this component, the view arrives
/// through SetUIGameObject; OnUIResLoaded, OnStart, OnUpdate and OnPreDestroy are the steps
/// subclasses fill in.
/// </summary>
public class UIScene : MonoBehaviour
{
    /// <summary>
    /// The bundles of the shared UI atlases and fonts and of the UI skins, loaded once at login
    /// (GameLoginModule) when the game reads bundles; ResManager looks in them first.
    /// </summary>
    public static AssetBundle atlasAndFontBundle;
    public static AssetBundle uiSkin;

    public int sceneId;
    public int panelDepth;
    public bool isAddByUIManager;
    public bool hasHide;
    /// <summary>
    /// Set by UIManager when the scene was opened with the action mask, so closing it hides the
    /// mask again.
    /// </summary>
    public bool isMonopolize;
    public bool openCloseAnima = true;

    protected GameObject _rootGameObject;
    protected Transform _rootTransform;
    /// <summary>
    /// Textures loaded for this scene; they are unloaded when the scene is destroyed.
    /// </summary>
    protected List<Texture2D> m_dynaUsedTextures = new List<Texture2D>();

    private bool m_hasLoaded = false;
    private bool m_hasStarted = false;
    private bool m_hasClosed = false;

    public virtual UISceneType sceneType { get { return UISceneType.Normal; } }

    public bool hasLoaded { get { return m_hasLoaded; } }
    public bool hasClosed { get { return m_hasClosed; } }
    public GameObject rootGameObject { get { return _rootGameObject; } }
    public Transform rootTransform { get { return _rootTransform; } }

    #region Life cycle
    /// <summary>
    /// Puts the loaded view under this scene and runs OnUIResLoaded.
    /// </summary>
    public void SetUIGameObject(GameObject go)
    {
        if (go == null || m_hasClosed)
        {
            return;
        }
        // The view goes by its prefab's name, as the panels' own lookups name it (GetParentTrans(.., "MainPanel")).
        go.name = go.name.Replace("(Clone)", string.Empty);
        _rootGameObject = go;
        _rootTransform = go.transform;
        _rootTransform.parent = this.transform;
        _rootTransform.localPosition = Vector3.zero;
        _rootTransform.localRotation = Quaternion.identity;
        _rootTransform.localScale = Vector3.one;
        go.SetActive(true);

        m_hasLoaded = true;
        OnUIResLoaded();
    }

    protected virtual void OnUIResLoaded()
    {
    }

    /// <summary>
    /// A scene that UIManager did not open is a part of a view already loaded (a panel adds it to
    /// one of its nodes): that node is its view.
    /// </summary>
    void Start()
    {
        // A part whose panel closed before this frame ended (its object goes at the frame's end) stays unstarted.
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            UIScene owner = t.GetComponent<UIScene>();
            if (owner != null && owner.hasClosed)
            {
                return;
            }
        }
        if (!isAddByUIManager && !m_hasLoaded && !m_hasClosed)
        {
            _rootGameObject = gameObject;
            _rootTransform = transform;
            m_hasLoaded = true;
            OnUIResLoaded();
        }
    }

    protected virtual void OnStart()
    {
    }

    public virtual void OnUpdate()
    {
    }

    protected virtual void OnPreDestroy()
    {
    }

    /// <summary>
    /// A part goes with its panel's view, which DestroyThis closes: the part's OnPreDestroy runs then.
    /// </summary>
    void OnDestroy()
    {
        if (!isAddByUIManager && m_hasLoaded && !m_hasClosed)
        {
            m_hasClosed = true;
            OnPreDestroy();
        }
    }

    /// <summary>
    /// Called when a full-screen scene opened over this one hides it.
    /// </summary>
    public virtual void OnInsertToList()
    {
    }

    /// <summary>
    /// Called when the scene over this one closed and this one shows again.
    /// </summary>
    public virtual void OnRemoveFormList()
    {
    }

    void Update()
    {
        // OnStart waits for the view, which may arrive after the first frame.
        if (!m_hasLoaded || m_hasClosed)
        {
            return;
        }
        if (!m_hasStarted)
        {
            m_hasStarted = true;
            OnStart();
        }
        OnUpdate();
    }

    /// <summary>
    /// Runs OnPreDestroy once, frees the scene's textures, hides the mask it showed, tells the
    /// game the panel closed and destroys the scene object.
    /// </summary>
    public void DestroyThis()
    {
        if (m_hasClosed)
        {
            return;
        }
        m_hasClosed = true;

        if (m_hasLoaded)
        {
            OnPreDestroy();
        }

        for (int i = 0; i < m_dynaUsedTextures.Count; ++i)
        {
            Texture2D texture = m_dynaUsedTextures[i];
            if (texture != null && UI.ExMethodRegForUI._UnloadTexture != null)
            {
                UI.ExMethodRegForUI._UnloadTexture(ref texture);
            }
        }
        m_dynaUsedTextures.Clear();

        if (isMonopolize && UI.ExMethodRegForUI._UIMaskShow != null)
        {
            UI.ExMethodRegForUI._UIMaskShow(false, this);
        }
        if (UI.ExMethodRegForUI._EmitClosePanel != null)
        {
            UI.ExMethodRegForUI._EmitClosePanel(GetType().Name);
        }

        Destroy(gameObject);
    }
    #endregion

    #region Helpers
    public void AddDynaUsedTextures(Texture2D texture)
    {
        if (texture != null && !m_dynaUsedTextures.Contains(texture))
        {
            m_dynaUsedTextures.Add(texture);
        }
    }

    public GameObject GetChild(string path)
    {
        Transform child = _rootTransform == null ? null : _rootTransform.Find(path);
        return child == null ? null : child.gameObject;
    }

    public T GetChildComponent<T>(string path) where T : Component
    {
        GameObject child = GetChild(path);
        return child == null ? null : child.GetComponent<T>();
    }

    /// <summary>
    /// The first child of list is the template: clones it until there are count children, shows
    /// the first count and hides the rest, and calls fill for each shown one. With reposition, the
    /// list's grid is laid out again afterwards.
    /// </summary>
    public void CloneItemsForList(Transform list, int count, Action<Transform, int> fill, bool reposition = false)
    {
        if (list == null || list.childCount == 0)
        {
            return;
        }
        Transform template = list.GetChild(0);
        for (int i = list.childCount; i < count; ++i)
        {
            GameObject clone = (GameObject)Instantiate(template.gameObject);
            clone.name = i.ToString();
            clone.transform.parent = list;
            clone.transform.localPosition = template.localPosition;
            clone.transform.localRotation = template.localRotation;
            clone.transform.localScale = template.localScale;
        }
        for (int i = 0; i < list.childCount; ++i)
        {
            Transform child = list.GetChild(i);
            child.gameObject.SetActive(i < count);
            if (i < count && fill != null)
            {
                fill(child, i);
            }
        }
        UIGrid grid = reposition ? list.GetComponent<UIGrid>() : null;
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Turns the box collider on the view's root (the one that catches clicks over the whole
    /// panel) on or off.
    /// </summary>
    public void SetPanelBoxCollider(bool enable)
    {
        if (_rootGameObject == null)
        {
            return;
        }
        BoxCollider collider = _rootGameObject.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = enable;
        }
    }

    /// <summary>
    /// The text of this key in the current language.
    /// </summary>
    protected static string T(Locale.TextDef key)
    {
        return Locale.TextManager.GetText_S(key);
    }
    #endregion
}
