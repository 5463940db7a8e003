/*
 * Shows the end-of-run result of a material copy map and then takes the player out of it. Open
 * reuses an open panel or loads a new one, stores the server result and fills the pass view or the
 * fail view. Loading the resources finds the child widgets and starts the countdown clock. Each
 * frame, Update runs a ten-second countdown on the leave button. When it runs out, or the button
 * is pressed, the panel closes and a leave request goes to the server.
 */
using System.Collections.Generic;
using Network;
using Network.Messages;
using UnityEngine;
using Common;
using Database;
using Locale;

public class MaterialCopyResultPanel : UIScene
{
    private Transform m_Pass;
    private Transform m_fail;
    private Transform m_item;
    private UILabel m_passSuccess;
    private UILabel m_outText;
    private GS2U_MaterialCopyMapResult m_result;
    /// <summary>
    /// Countdown length in seconds; it is added to curTime to get the moment the panel leaves on
    /// its own.
    /// </summary>
    private int leaveTime = 10;
    /// <summary>
    /// Time.time when the widgets were loaded, which marks the start of the countdown.
    /// </summary>
    private float curTime;

    public static MaterialCopyResultPanel Open(GS2U_MaterialCopyMapResult msg)
    {
        MaterialCopyResultPanel scene = UIManager.Instance.FindUISceneByType<MaterialCopyResultPanel>();
        
        if (scene == null)
            scene = UIManager.Instance.OpenScene<MaterialCopyResultPanel>("UI/Panel/MaterialCopy/MaterialCopyResultPanel", true, true);
        else scene.rootGameObject.SetActive(true);

        // The result must be stored before InitRewardPanel, which returns early while m_result is
        // null.
        scene.m_result = msg;
        scene.InitRewardPanel();
        return scene;
    }

    protected override void OnUIResLoaded()
    {
        m_item = rootGameObject.transform.Find("List/Grid");
        m_Pass = rootGameObject.transform.Find("Pass");
        m_fail = rootGameObject.transform.Find("Fail");
        m_passSuccess = m_Pass.Find("Reword/passSuccess").GetComponent<UILabel>();
        m_outText = rootGameObject.transform.Find("Background/out/Text").GetComponent<UILabel>();

        UIEventListener.Get(rootGameObject.transform.Find("Background/out").gameObject).onClick = bntOutCopy;

        curTime = Time.time;
    }

    void Update()
    {
        LeaveTime(Time.time);
    }

    void LeaveTime(float time)
    {
        // Seconds left, truncated: with curTime 5.0, leaveTime 10 and time 7.4 the value 7.6
        // becomes 7.
        int tempCur = (int)(curTime + leaveTime - time);
        if (tempCur <= 0)
        {
            // A timeout takes the same path as pressing the leave button, just with no clicked
            // object.
            bntOutCopy(null);
        }
        else
        {
            m_outText.text = string.Format(TextManager.GetText_S(TextDef.common_leave),tempCur.ToString());
        }
    }

    /// <summary>
    /// 副本结算界面
    /// </summary>
    private void InitRewardPanel() 
    {
        if (m_result == null)
            return;
        // Assist runs hide the reward list by scaling it to zero and show the no-award tip in its
        // place.
        m_Pass.Find("Reword/RewordList").localScale = m_result.m_isAssist ? Vector3.zero : Vector3.one;
        m_Pass.Find("Reword/noAwardTips").localScale = m_result.m_isAssist ? Vector3.one : Vector3.zero;
        // A state of 0 means the run was passed; any other value shows the fail view.
        bool isPass = m_result.m_state == 0 ? true : false;
        m_Pass.gameObject.SetActive(isPass);
        m_fail.gameObject.SetActive(!isPass);
        // Without a map setting for this copy map, the pass or fail view is still switched on, but
        // none of its texts or rewards are filled.
        if (Cfgmapsetting.Get(m_result.m_copyMapID)==null)
        {
            return;
        }
        
        if (isPass)
        {
            m_passSuccess.text = TextManager.GetText_S(TextDef.specialinstanceend4);
            Cfgspecialinstance[] instanceCfg = Cfgspecialinstance.GetAll();
            Transform item = m_Pass.Find("Reword/RewordList/Grid");
            for (int i = 0; i < instanceCfg.Length; i++)
            {
                // Rewards come from every special-instance row whose id matches the map and whose
                // turn equals the finished chapter. Each item entry holds the item ID at index 0
                // and the count at index 1.
                if (instanceCfg[i].id == m_result.m_copyMapID && instanceCfg[i].turn == m_result.m_finishChapter)
                {
                    for (int k = 0; k < instanceCfg[i].item.Length; k++)
                    {
                        showRewardItemList(item, instanceCfg[i].item[k][0], instanceCfg[i].item[k][1]);
                    }
                }
            }
            // Asks the grid to lay out the reward cells that were just added.
            item.GetComponent<UIGrid>().repositionNow = true;
            m_Pass.Find("dekaronLevel_0").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.specialinstanceend2), m_result.m_finishChapter);
        }
        else
        {
            m_fail.Find("Dekaronfail").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.specialinstanceend1);
            m_fail.Find("dekaronLevel").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.specialinstanceend2), m_result.m_finishChapter);
            m_fail.Find("Reword/txtdis").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.specialinstanceend3);
        }
    }

    /// <summary>
    /// 副本服务端发来消息展示
    /// </summary>
    void UpdateCopyMapDropItem(List<CopyMapDropItem> dropItems)
    {
        for (int i = 0; i < dropItems.Count; i++)
        {
            // 展示掉落道具
            CopyMapDropItem dropitem = dropItems[i];
            // Unlike the pass rewards, drops go into the List/Grid container and carry their own
            // bind flag.
            showRewardItemList(m_item, dropitem.m_itemID, dropitem.m_number, dropitem.m_isBind);
        }
        m_item.GetComponent<UIGrid>().repositionNow = true;
    }
    

    void bntOutCopy(GameObject go)
    {
        // 请求离开副本地图
        UIManager.Instance.CloseScene(this);
        U2GS_LeaveCopyMap u2g_LeaveCopyMap = new U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage( u2g_LeaveCopyMap );
    }

    private void showRewardItemList(Transform parent, int itemID, int num = 1, bool isband = true)
    {
        //奖励
        Cfgitem cfg = null;

        GoodGrid item = null;
        bool isEqu = itemID < 30000;                            // 是否从装备表取数据 csv装备表大于30000
        if (isEqu)                                              // 如果是装备获取装备表数据
            cfg = Cfgitem.GetFromDict(itemID);

        // Only IDs below 30000 are looked up, so a higher ID leaves cfg null and the method
        // returns without creating a cell. A lower ID that has no item row also returns here.
        if (isEqu == true && cfg != null)
            item = GoodGrid.Create(cfg, num);
        if (cfg == null)
            return;

        item.transform.parent = parent;
        item.gameObject.name = itemID.ToString();
        item.transform.localScale = Vector3.one;
        // These depths put the quality frame and background at 21, the icon at 22 and the count
        // label at 23, so the count draws on top of the icon.
        item.transform.Find("Icon").GetComponent<UISprite>().depth =22;
        item.transform.Find("QualityBG").GetComponent<UISprite>().depth = 21;
        item.transform.Find("Bind").gameObject.SetActive(isband);
        item.transform.Find("Num").GetComponent<UILabel>().depth = 23;
        item.transform.Find("BG").GetComponent<UISprite>().depth = 21;
    }
}
