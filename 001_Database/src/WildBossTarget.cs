/*
 * Head panel naming a marked target, with a team icon and a background that, when clicked, selects
 * the target's entity in the active scene. OPen stores the message statically for OnUIResLoaded.
 * If the panel is already open, OPen reactivates it and refreshes it through SetInfos instead.
 * While open, it hides MainPanel's activity tips. OnUpdate checks every five seconds and closes
 * the panel once the player's hate list is empty.
 */
using UnityEngine;
using Common;
using Network;
using Network.Messages;
using Database;

/// <summary>
/// 标记目标面板
/// </summary>

public class WildBossTarget : UIScene {


    /// <summary>
    /// Static so data given to OPen reaches an instance OpenScene creates later; cleared on
    /// destroy.
    /// </summary>
    private static GS2U_NoticeWildBossTarget mInfo;       //标记目标信息

    //UI控件
    private UILabel nameLabel;
    private Transform iconTran;
    private GameObject bg;

    /// <summary>
    /// Starts at zero, so the first OnUpdate runs the hate-list check at once.
    /// </summary>
    private float nextUpdateTime;

    public static WildBossTarget OPen(GS2U_NoticeWildBossTarget info)
    {
        // Null info opens nothing and returns null.
        if (info == null)//避免因为装备爆了而造成空引用
            return null;

        mInfo = info;
        WildBossTarget wildBossTarget = Common.UIManager.Instance.FindUISceneByType<WildBossTarget>();
        if (wildBossTarget == null)
        {
            wildBossTarget = Common.UIManager.Instance.OpenScene<WildBossTarget>("UI/Panel/HeadPanel/WildBossBelongToPanel") as WildBossTarget;
        }
        else
        {
            wildBossTarget.rootGameObject.SetActive(true);
            wildBossTarget.SetInfos(info);
        }
        return wildBossTarget;
    }
    public static void Close()
    {
        WildBossTarget wildBossTarget = Common.UIManager.Instance.FindUISceneByType<WildBossTarget>();
        if (wildBossTarget != null)
        {
            Common.UIManager.Instance.CloseScene(wildBossTarget);
        }
    }

    /// <summary>
    /// UI资源加载完成时调用
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null)
        {
            if (mainPanel.GetActivityTips != null)
            {
                mainPanel.GetActivityTips.transform.localScale = Vector3.zero;
            }
        }
        nameLabel = rootTransform.FindChild("Offset/Name").GetComponent<UILabel>();
        iconTran = rootTransform.FindChild("Offset/Icon");
        bg = rootTransform.FindChild("Offset/BG").gameObject;
        // Without stored info, the labels keep their prefab values.
        if (mInfo != null)
        {
            SetInfos(mInfo);
        }
    }

    /// <summary>
    /// 界面即将关闭时调用
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        mInfo = null;
        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null)
        {
            if (mainPanel.GetActivityTips != null)
            {
                mainPanel.GetActivityTips.transform.localScale = Vector3.one;
            }
        }
    }
    private void SetInfos(GS2U_NoticeWildBossTarget info)
    {
        nameLabel.text = info.m_name;
        iconTran.localScale = info.m_isTeam ? Vector3.one : Vector3.zero;
        // Plain assignment replaces the earlier handler, so repeated SetInfos calls leave a single
        // handler bound to the latest info.
        UIEventListener.Get(bg).onClick = delegate(GameObject _go) 
        {
            PelnoTra.Scene _activeScene = WorldState.activeScene;
            if (_activeScene != null)
            {
                // The target is looked up by code at click time; if it is not in the scene,
                // nothing is selected.
                PelroTo.Entity lastEntity = _activeScene.FindEntity(info.m_targetCode);
                if (lastEntity != null)
                {
                    PelnoTra.LPersistentData.backboard.Write_ObjectSelected(lastEntity);
                }
            }

        };
    }

    public override void OnUpdate()
    {
        // 每隔5s判断玩家无人仇恨是消失
        if (Time.time > nextUpdateTime)
        {
            // For example, a check at Time.time 12.0 schedules the next one for 17.0.
            nextUpdateTime = Time.time + 5f;
            PelnoTra.RolePropertyComponent engine = PelnoTra.LPersistentData.props;
            // Closes only when the hate list exists and has no entries; a missing property
            // component or list keeps the panel open.
            if (engine != null && engine.hatelistProp != null && engine.hatelistProp.Count <= 0)
            {
                Common.UIManager.Instance.CloseScene(this);
            }
            
        }

    }
}
