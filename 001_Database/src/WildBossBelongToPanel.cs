/*
 * Head panel showing the owner of a field boss, with a team icon shown only when the owner is a
 * team. Open stores the message in the static mInfo before the scene loads, because OnUIResLoaded
 * reads it from there. An instance that is already open is only reactivated, and new data reaches
 * it through UpdateInfo. While open, it hides MainPanel's activity tips and, after one timer, asks
 * the server for fresh boss info.
 */
using UnityEngine;
using Common;
using Database;
using Network;
using Network.Messages;

/// <summary>
/// 野外BOSS归属面板
/// </summary>

public class WildBossBelongToPanel : UIScene
{
    private UILabel  nameLabel;

    /// <summary>
    /// Static so that Open can pass data to the instance OpenScene creates later.
    /// </summary>
    private static GS2U_MapBossInfo mInfo;
    private int timeID;

    private Transform iconTran;

    public static WildBossBelongToPanel Open(GS2U_MapBossInfo info)
    {
        // Returns null without opening anything when no info is given.
        if (info == null)//避免因为装备爆了而造成空引用
            return null;

        mInfo = info;
        WildBossBelongToPanel wildBossBelongToPanel =Common.UIManager.Instance.FindUISceneByType<WildBossBelongToPanel>();
        if (wildBossBelongToPanel == null)
        {
            wildBossBelongToPanel = Common.UIManager.Instance.OpenScene<WildBossBelongToPanel>("UI/Panel/HeadPanel/WildBossBelongToPanel") as WildBossBelongToPanel;
        }
        else
        {
            wildBossBelongToPanel.rootGameObject.SetActive(true);
        }
        
        return wildBossBelongToPanel;
    }
    public static void Close()
    {
        WildBossBelongToPanel wildBossBelongToPanel = Common.UIManager.Instance.FindUISceneByType<WildBossBelongToPanel>();
        if (wildBossBelongToPanel != null)
        {
            Common.UIManager.Instance.CloseScene(wildBossBelongToPanel);
        }
    }
   
    /// <summary>
    /// UI资源加载完成时调用
    /// </summary>
    protected override void OnUIResLoaded()
    {
        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null)
        {
            if (mainPanel.GetActivityTips!=null)
            {
                // Scaling to zero hides the tips without deactivating them; OnPreDestroy scales
                // them back to one.
                mainPanel.GetActivityTips.transform.localScale=Vector3.zero;
            }
        }
        nameLabel = rootTransform.FindChild("Offset/Name").GetComponent<UILabel>();
        iconTran = rootTransform.FindChild("Offset/Icon");
        UpdateInfo(mInfo);
        // One-shot timer. Its id is kept so OnPreDestroy can cancel it if the panel closes first.
        timeID = TimerUtil.SetTimeOut(3, delegate
        {
            // Unity's overloaded equality reports a destroyed panel as null, so the callback stops
            // there.
            if (this == null)
                return;

            // A code of zero sends no query.
            if (mInfo != null && mInfo.m_code != 0)
            {
                U2GS_QueryMapBossInfo msg = new U2GS_QueryMapBossInfo();
                msg.m_targetCode = mInfo.m_code;
                Networker.Instance.SendMessage(msg);
            }
        });
    }

    /// <summary>
    /// 更新面板信息
    /// </summary>
    public void UpdateInfo(GS2U_MapBossInfo info)
    {
        mInfo = info;
        // The icon is hidden by zero scale when the owner is not a team. info must be non-null
        // here.
        iconTran.localScale = info.m_isTeam ? Vector3.one : Vector3.zero;
        nameLabel.text = info.m_name;
    }
   
   
    /// <summary>
    /// 界面即将关闭时调用
    /// </summary>
    protected override void OnPreDestroy()
    {
        mInfo = null;
        base.OnPreDestroy();
        TimerUtil.RemoveTimeOut(timeID);
        MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null)
        {
            if (mainPanel.GetActivityTips != null)
            {
                mainPanel.GetActivityTips.transform.localScale = Vector3.one;
            }
        }
    }

    public void CheckIsWildBoss(ulong monsterCode)
    {
        // Closes the panel only when the given monster code matches the boss currently shown.
        if(mInfo!=null && monsterCode == mInfo.m_code)
        {
            Close();
        }
    }
}
