/*
 * A UI scene that hosts the NPC shop panel. Open reuses an existing instance or loads the
 * container prefab. Once its resources load, the scene finds the close button and the shop root,
 * wires the close click, and instantiates the inner shop panel under that root. Shop data is
 * passed to the inner panel after a 0.1 second timer, and the timer id is kept so that destruction
 * can cancel a pending call.
 */
using System.Collections.Generic;
using Common;
using PelnoTra;
using Network;
using Network.Messages;
using PelroTo;
using UnityEngine;
using Object = UnityEngine.Object;

public class NPCShopContainerPanel : UIScene
{
    private GameObject closeBtn;
    private GameObject npcShopRoot;

    private Object m_prefab;
    public NPCShopPanel npcShopPanel;

    private int timeID;

    /// <summary>
    /// An instance that already exists is only reactivated, so its loaded components and inner
    /// panel are kept rather than rebuilt.
    /// </summary>
    public new static NPCShopContainerPanel Open()
    {
        NPCShopContainerPanel sd = UIManager.Instance.FindUISceneByType<NPCShopContainerPanel>();
        if (sd == null)
        {
            sd = UIManager.Instance.OpenScene<NPCShopContainerPanel>("UI/Panel/NPCShopPanel/NPCShopContainerPanel", true, true);
        }
        else
        {
            sd.gameObject.SetActive(true);
        }

        return sd;
    }

    public static void Close()
    {
        NPCShopContainerPanel sd = UIManager.Instance.FindUISceneByType<NPCShopContainerPanel>();
        if (sd != null)
            UIManager.Instance.CloseScene(sd);
    }

    /// <summary>
    /// InitComponent must run first, because AddNpcShopPanel parents the new panel under
    /// npcShopRoot and BindListener needs closeBtn.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        InitComponent();
        BindListener();
        AddNpcShopPanel();
    }

    private void InitComponent()
    {
        closeBtn = rootTransform.FindChild("Anchor/Offset/Close_Button").gameObject;
        npcShopRoot = rootTransform.FindChild("Anchor/Offset/NpcShopRoot").gameObject;
        

    }

    private void BindListener()
    {
        UIEventListener.Get(closeBtn).onClick += OnClose;
    }

    private void AddNpcShopPanel()
    {
        // The inner panel is created at most once per container, and the loaded prefab is cached
        // in m_prefab for reuse.
        if (npcShopPanel == null)
        {
            if (m_prefab == null)
                m_prefab = Res.ResManager.Instance.SyncLoadUIAsset<Object>("UI/Panel/NPCShopPanel/NPCShopPanel", null);
            GameObject go = Instantiate(m_prefab) as GameObject;
            go.transform.parent = npcShopRoot.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            npcShopPanel = go.RequireComponent<NPCShopPanel>();
        }
    }

    /// <summary>
    /// If the inner panel has not been created yet, this call does nothing. The lambda checks for
    /// null again because the panel can be destroyed during the 0.1 second wait.
    /// </summary>
    public void SetNpcShopPanelParams(uint npcId, ulong npcCode, List<LookInfoItem> itemList)
    {
        if (npcShopPanel != null)
        {
            // timeID holds only the most recent timer, and that is the one OnPreDestroy removes.
            timeID = TimerUtil.SetTimeOut(0.1f, () =>
            {
                if (npcShopPanel != null)
                    npcShopPanel.SetParameters(npcId, npcCode, itemList);
            });
        }
    }

    private void OnClose(GameObject go)
    {
        Close();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        TimerUtil.RemoveTimeOut(timeID);
    }
}
