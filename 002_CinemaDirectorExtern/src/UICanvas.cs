/*
 * Keeps the UI scenes parented under this canvas, keyed by an id from a shared counter. OpenScene
 * builds a GameObject with the requested UIScene subclass, then names and parents it through
 * AddScene and records it. It then asks the registered loader for the prefab; the loader callback
 * finds the scene again by id and returns the prefab to the pool if the scene is gone. Closing and
 * finding walk the transform's direct children, while showing and hiding walk the table.
 */
using System.Collections.Generic;
using UnityEngine;
using BrameroResources;
using UI;
using Common;

public class UICanvas : MonoBehaviour
{
    /// <summary>
    /// Keyed by sceneId; OpenScene adds entries and DestroyScene removes them.
    /// </summary>
    private Dictionary<int, UIScene> m_sceneTable = new Dictionary<int, UIScene>();
    /// <summary>
    /// Static, so all canvases share it; it increments before returning, so the first id is 1.
    /// </summary>
    private static int s_freeSceneId = 0;

    #region Load UI
    public static int GenFreeSceneId()
    {
        s_freeSceneId++;
        return s_freeSceneId;
    }

    // 加载一个面板
    public void LoadUIGameObject(string resourcePath, int sceneId, bool isMonopolize, bool sync)
    {
		// The scene id and monopolize flag go in as trailing arguments and come back as parms[0]
		// and parms[1]. The scene is looked up again because it may have been closed before the
		// prefab arrived.
		UI.ExMethodRegForUI._LoadUIPrefab(resourcePath, GameObjectPool.uiPool, sync, (obj, path, parms) =>
        {
            if (obj != null)
            {
                UIScene scene = FindScene((int)parms[0]);
                if (scene == null)
                {
                    obj.gameObject.SetActive(false);
                    //加载出来之后场景不存在,需要销毁
                    if (obj.parent != GameObjectPool.uiPool.group)
                    {
                        obj.parent = GameObjectPool.uiPool.group;
                    }
                    GameObjectPool.uiPool.Despawn(obj);
                    return;
                }
                scene.SetUIGameObject(obj.gameObject);
                scene.gameObject.layer = obj.gameObject.layer;
                UIPanel p = obj.GetComponent<UIPanel>();
                // Replaces the int.MaxValue set in OpenScene with the prefab panel's depth, or 0
                // if the prefab has no UIPanel.
                scene.panelDepth = p == null ? 0 : p.depth;
                if ( UI.ExMethodRegForUI._OnOpenScene != null )
				{
					UI.ExMethodRegForUI._OnOpenScene( scene, (bool)parms[1] );
				}
            }
        }, sceneId, isMonopolize);
    }
    #endregion

    public bool OpenScene<T>(UISceneLoadParam param, out T sceneLoaded, bool isMonopolize, bool sync) where T : UIScene
    {
        sceneLoaded = null;
        // Nothing is created when UIManager has no shared canvas.
        if (Common.UIManager.Instance.sharedCanvas == null)
        {
            return false;
        }
            

        // IsSubclassOf is false for UIScene itself, so UISceneLoadParam's default classOverride is
        // rejected and only strict subclasses pass. On rejection the caller's param loses its
        // classOverride.
        if (!param.classOverride.IsSubclassOf(typeof(UIScene)))
        {
            ULogFile.sharedInstance.Log("Must be UIScene's subclass for UIManager");
            param.classOverride = null;
            return false;
        }
        // Named by the full type name; AddScene then prefixes the id, giving e.g.
        // '3_UI.ShopScene'.
        GameObject uiSceneGameObject = new GameObject(param.classOverride.ToString());
        var scene = uiSceneGameObject.AddComponent(param.classOverride) as UIScene;
        scene.sceneId = GenFreeSceneId();
        // Until the prefab loads, this depth keeps the scene out of ShowScene(bool, int) unless
        // maxPanelDepth is int.MaxValue.
        scene.panelDepth = int.MaxValue;
        AddScene(scene);

        m_sceneTable.Add(scene.sceneId, scene);
        scene.isAddByUIManager = true;
        sceneLoaded = scene as T;
        LoadUIGameObject(param.resourcePath, scene.sceneId, isMonopolize, sync);
        return true;
    }

    /// <summary>
    /// 增加一个场景到UI管理器。
    /// </summary>
    private bool AddScene(UIScene scene)
    {
        scene.name = string.Format("{0}_{1}", scene.sceneId, scene.name);
        scene.transform.parent = this.transform;
        scene.transform.localPosition = Vector3.zero;
        scene.transform.localRotation = Quaternion.identity;
        scene.transform.localScale = Vector3.one;

        return true;
    }

    // 显示隐藏所有的UI
    public void ShowScene(bool show, int maxPanelDepth)
    {
        foreach (UIScene scene in m_sceneTable.Values)
        {
            // E.g. with maxPanelDepth 100, a loaded scene at depth 50 is moved, while one still at
            // int.MaxValue is not.
            if (scene.panelDepth <= maxPanelDepth)
            {
                // Hiding moves the scene to z -999999 instead of deactivating it, so its
                // GameObject stays active.
                int zPos = show ? 0 : -999999;
                scene.transform.localPosition = new Vector3(0, 0, zPos);
                scene.hasHide = !show;
            }
        }
    }

    // 界面已启动，根据ID判断是否显示
    public void ShowScene(int key, bool show)
    {
        // Unknown ids are ignored; this overload checks no depth and leaves hasHide unchanged.
        if (m_sceneTable.ContainsKey(key))
        {
            UIScene scene = m_sceneTable[key];
            int zPos = show ? 0 : -999999;
            scene.transform.localPosition = new Vector3(0, 0, zPos);
        }
    }

    // 关闭界面
    public bool CloseScene(int sceneInstId, bool play = true)
    {
        UIScene scene = FindScene(sceneInstId);
        return CloseScene(scene, play);
    }

    public bool DestroyScene(UIScene scene, bool notify = false)
    {
        // The scene must be a direct child of this canvas. Unparenting it before DestroyThis stops
        // later child searches from finding it.
        UIScene uiScene = FindScene(scene);
        if (uiScene == null)
        {
            return false;
        }

        m_sceneTable.Remove(scene.sceneId);
        scene.gameObject.transform.parent = null;
        scene.DestroyThis();

        return true;
    }

    public UIScene FindScene(UIScene scene)
    {
        for (int i = 0; i < this.transform.childCount; ++i)
        {
            UIScene s = this.transform.GetChild(i).GetComponent<UIScene>();
            if (s != null && s == scene)
            {
                return s;
            }
        }

        return null;
    }

    public UIScene FindScene(int instanceId)
    {
        for (int i = 0; i < this.transform.childCount; ++i)
        {
            UIScene scene = this.transform.GetChild(i).GetComponent<UIScene>();
            if (scene != null && scene.sceneId == instanceId)
            {
                return scene;
            }
        }

        return null;
    }



    /// <summary>
    /// 关闭一个显示中的对话框并将其销毁。
    /// </summary>
    public bool CloseScene(UIScene scene, bool play = true)
    {
        if (scene == null)
        {
            return false;
        }
        return DestroyScene(scene, true);
    }

    // 根据类型名获取界面
    public UIScene FindWithTypeName(string type)
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            // GetComponent(string) matches by type name. The first child carrying that component
            // wins, and the as cast yields null if the component is not a UIScene.
            Component match = this.transform.GetChild(i).GetComponent(type);
            if (match != null)
            {
                return match as UIScene;
            }
        }
        return null;
    }

    public void HideAll()
    {
        foreach (var item in m_sceneTable)
        {
            UIScene scene = item.Value;
            if (scene != null)
            {
                scene.enabled = false;
                scene.gameObject.SetActive(false);
            }
        }
    }

    public void ShowAll()
    {
        foreach (var item in m_sceneTable)
        {
            UIScene scene = item.Value;
            if (scene != null)
            {
                scene.enabled = true;
                scene.gameObject.SetActive(true);
            }
        }
    }

    public void HideAllExclude(params string[] types)
    {
        // Works on a copy because CloseScene below removes entries from the table.
        List<UIScene> eachUi = new List<UIScene>(m_sceneTable.Values);
        for (int i = 0; i < eachUi.Count; ++i )
        {
            bool hide = true;
            {
                if (types != null)
                {
                    for (int j = 0; j < types.Length; ++j)
                    {
                        // This check does not look at eachUi[i]: if any listed type exists among
                        // the children, hide stays false for every scene and nothing is hidden.
                        UIScene scene = FindWithTypeName(types[j]);
                        if (scene != null)
                        {
                            hide = false;
                            break;
                        }
                    }
                }
                if (hide)
                {
                    UIScene ui = eachUi[i];
                    if (ui != null)
                    {
                        Animation scales = ui.GetComponent<Animation>();
                        // A scene whose Animation is playing is stopped and destroyed rather than
                        // deactivated.
                        if (scales != null && scales.isPlaying)
                        {
                            scales.Stop();
                            //这里直接销毁
                            CloseScene(ui);
                        }
                        else
                        {
                            ui.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    public void ShowAllExclude(params string[] types)
    {
        List<UIScene> eachUi = new List<UIScene>(m_sceneTable.Values);
        for (int i = 0; i < eachUi.Count; ++i)
        {
            bool show = true;
            {
                for (int j = 0; j < types.Length; ++j)
                {
                    //是否有被禁止打开的界面打开
                    UIScene scene = FindWithTypeName(types[j]);
                    // Likewise independent of eachUi[i]: if any listed type is present, every
                    // scene is deactivated; otherwise every scene is activated.
                    if (scene != null)
                    {
                        show = false;
                        break;
                    }
                }
            }
            UIScene ui = eachUi[i];
            if (ui != null)
                ui.gameObject.SetActive(show);
        }
    }
}
