/*
 * Runs the dungeon sweep panel: it shows how many sweeps are left and their cost, sends sweep
 * requests, and stacks one reward card per successful result in a scroll view. OnUIResLoaded
 * caches the widgets and wires the buttons. OpenCopyClearPanel binds a map and picks a mode: a
 * non-null action means the warrior-trial mode, which calls that action instead of sending a
 * network request. The "clear all" button starts a loop that OnUpdate drives. Each send clears
 * loopSweepRet, and each server ack in SetSweepResult sets it again, so a new sweep goes out only
 * after the previous result has arrived.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Game;
using GameLogic;
using Goods;
using Locale;
using Network;
using Network.Messages;
using Daily;
using Database;

/// <summary>
/// 副本扫荡面板
/// </summary>
public class CopyClearPanel : UIScene
{
    /// <summary>
    /// 每行国定7个物品
    /// </summary>
    private const int lineMaxNum = 7;
    /// <summary>
    /// 物品间距
    /// </summary>
    private const float spaceIng = 95;
    /// <summary>
    /// 需要的金钱
    /// </summary>
    private int costMoney;
    /// <summary>
    /// 扫荡次数
    /// </summary>
    private int sweepTimes = 0;
    /// <summary>
    /// 地图ID
    /// </summary>
    private int mapId = 0;
    /// <summary>
    /// 可扫荡的次数
    /// </summary>
    private int allTimes = 0;

    /// <summary>
    /// 初始坐标
    /// </summary>
    private float posY;
    /// <summary>
    /// 背景高度
    /// </summary>
    private int bgHeight;

    /// <summary>
    /// Root of all lookups; FindChild paths below are relative to "Anchor/Offset".
    /// </summary>
    private Transform offsetTrs;
    /// <summary>
    /// Parent of the reward cards; cloned cards are added here so the scroll view under it can move
    /// them.
    /// </summary>
    private Transform dropParent;
    private UIScrollView dropView;
    /// <summary>
    /// Hidden template for one reward card; SetSweepResult clones it once per successful sweep.
    /// </summary>
    private GameObject dropClone;

    #region BG界面信息
    /// <summary>
    /// The template's own sprite, read once in OnUIResLoaded to get the base card height.
    /// </summary>
    private UISprite m_dropBg;
    /// <summary>
    /// 扫荡信息
    /// </summary>
    private UILabel m_sweepTimes;
    /// <summary>
    /// 扫荡描述
    /// </summary>
    private UILabel m_resetInfo;
    /// <summary>
    /// 经验信息
    /// </summary>
    private UILabel m_dropExp;
    /// <summary>
    /// 金币信息
    /// </summary>
    private UILabel m_dropGold;
    /// <summary>
    /// 物品背景
    /// </summary>
    private GameObject m_dropItemBg;
    /// <summary>
    /// 次数限制提示
    /// </summary>
    private GameObject m_Prompt;
    /// <summary>
    /// 次数无限提示
    /// </summary>
    private GameObject m_noPrompt;
    /// <summary>
    /// 勇者试炼扫荡按钮
    /// </summary>
    private GameObject m_warriortrialBtn;
    /// <summary>
    /// 说明
    /// </summary>
    private GameObject m_btnInfo;
    /// <summary>
    /// 执行扫荡按钮
    /// </summary>
    private GameObject m_btnSweep;
    /// <summary>
    /// 一键扫荡按钮
    /// </summary>
    private GameObject m_ClearOne;
    /// <summary>
    /// 全部扫荡按钮
    /// </summary>
    private GameObject m_ClearAll;
    #endregion
    /// <summary>
    /// 当前分数
    /// </summary>
    public int m_curPoint;
    /// <summary>
    /// 总分数
    /// </summary>
    private int m_allPoint;
    /// <summary>
    /// 最高层
    /// </summary>
    public int m_historyMaxFloor;
    /// <summary>
    /// 是否执行扫荡
    /// </summary>
    private bool clearWarriorTrialRet = false;
    /// <summary>
    /// Non-null puts the panel in warrior-trial mode: money checks are skipped, and this callback
    /// runs instead of sending U2GS_RequestAutoDeal.
    /// </summary>
    private Action tempAction = null;

    /// <summary>
    /// Keeps the GS2U_SweepWarriorTrialSuccess handler registered until OnPreDestroy disposes it.
    /// </summary>
    private NetMessageReg m_msgReg;

    /// <summary>
    /// 扫荡等级
    /// </summary>
    public static int getSweepLv
    {
        get
        {
            // Reads "sweep_level" through GoodsValue.GetInt, passing 8 as the second argument.
            return GoodsValue.GetInt("sweep_level", 8);
        }
    }
    /// <summary>
    /// 最小满足扫荡等级
    /// </summary>
    public static int getSweepOpenMinLv
    {
        get
        {
            // Reads "sweeplv" through GoodsValue.GetInt, passing 35 as the second argument.
            return GoodsValue.GetInt("sweeplv", 35);
        }
    }

    /// <summary>
    /// Closes the scene camera while the panel is open (OnPreDestroy reopens it), caches every
    /// widget the other methods use, and binds the fixed buttons. The ClearAll button is bound
    /// later, in OpenCopyClearPanel.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        UIManager.Instance.CloseCamera(CameraType.SCENE);
        offsetTrs = rootTransform.FindChild("Anchor/Offset");
        dropParent = offsetTrs.FindChild("Items/DropItem");
        dropView = dropParent.GetComponent<UIScrollView>();
        dropClone = dropParent.FindChild("Clone").gameObject;
        m_dropBg = dropClone.GetComponent<UISprite>();
        m_sweepTimes = dropClone.transform.FindChild("SweepTimes").GetComponent<UILabel>();
        m_dropExp = dropClone.transform.FindChild("Exp").GetComponent<UILabel>();
        m_dropGold = dropClone.transform.FindChild("Gold").GetComponent<UILabel>();
        m_dropItemBg = dropClone.transform.FindChild("Items/0").gameObject;
        m_Prompt = offsetTrs.transform.FindChild("Prompt").gameObject;
        m_resetInfo = offsetTrs.FindChild("Prompt/TimesDesc").GetComponent<UILabel>();
        m_noPrompt = offsetTrs.transform.FindChild("NoPrompt").gameObject;
        m_warriortrialBtn = offsetTrs.transform.FindChild("warriortrialBtn").gameObject;
        m_warriortrialBtn.SetActive(false);
        m_btnInfo = m_warriortrialBtn.transform.FindChild("btnInfo").gameObject;
        m_btnSweep = m_warriortrialBtn.transform.FindChild("btnSweep").gameObject;
        m_ClearAll = offsetTrs.transform.FindChild("ClearAll").gameObject;
        m_ClearOne = offsetTrs.transform.FindChild("ClearOne").gameObject;
        UIEventListener.Get(m_ClearOne).onClick = delegate(GameObject _go)
        {
            SendSweepCopyMsg();
        };
        // Arms clearWarriorTrialRet so that the first pass of the coroutine may fire the trial
        // action at once.
        UIEventListener.Get(m_btnSweep).onClick = delegate(GameObject _go)
        {
            clearWarriorTrialRet = true;
            StartCoroutine(ClearAllWarriorTrial());
        };
        UIEventListener.Get(m_btnInfo).onClick = btnOnClick_ExplainHandler;
        UIEventListener.Get(offsetTrs.FindChild("Close").gameObject).onClick = delegate(GameObject _go)
        {
            UIManager.Instance.CloseScene(this);
        };
        // The template is hidden before its height is stored, so clones start from the unstretched
        // base height.
        dropClone.SetActive(false);
        bgHeight = m_dropBg.height;

        m_msgReg = new NetMessageReg(
        NetMessageReg.Bind<GS2U_SweepWarriorTrialSuccess>(OnNetMessage));
    }

    /// <summary>
    /// Warrior-trial batch sweep: runs at most m_historyMaxFloor passes, 0.1 s apart. A pass fires
    /// tempAction only if the previous one was acknowledged (SetSweepResult sets
    /// clearWarriorTrialRet back to true). If the ack has not arrived by the next pass, or a check
    /// fails, the coroutine ends.
    /// </summary>
    IEnumerator ClearAllWarriorTrial()
    {
        for (int i = 0; i < m_historyMaxFloor; i++)
        {
            // Each check shows its own prompt on failure before the coroutine stops.
            if (CheckTimes() && CheckMoney() && CheckBag())
            {
                if (tempAction != null)
                {
                    if (m_curPoint < m_allPoint)
                    {
                        if (clearWarriorTrialRet)
                        {
                            tempAction();
                            // Cleared right after firing; only a successful SetSweepResult sets it
                            // again.
                            clearWarriorTrialRet = false;
                        }
                        else
                        {
                            yield break;
                        }
                    }
                    else
                    {
                        int msgType;
                        string msg;
                        // Error code 25102 is shown when the current trial point has reached the
                        // total row count.
                        GameLogic.ErrorCode.GetCodeDesc(25102, out msg, out msgType);
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, msg, null, null);
                    }
                }
            }
            else
            {
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// 设置勇者试炼扫荡次数
    /// </summary>
    /// <param name="msg"></param>
    private void OnNetMessage(GS2U_SweepWarriorTrialSuccess msg)
    {
        // In trial mode the title shows the server's current point, not the local sweepTimes
        // count.
        m_sweepTimes.text = string.Format(TextManager.GetText_S(TextDef.common_wipe_titleInfo), msg.m_cur);
        m_curPoint = msg.m_cur;
    }

    /// <summary>
    /// 勇者试炼说明
    /// </summary>
    /// <param name="go"></param>
    private void btnOnClick_ExplainHandler(GameObject go)
    {
        // Opens the explanation text, then left-aligns its label if the message box and the text
        // node can be found.
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.Dekaron_30), null, null);
        MessageBoxPanel messageBox = UIManager.Instance.FindUISceneByType<MessageBoxPanel>();
        if (messageBox != null)
        {
            Transform tran = messageBox.transform.Find("Anchor/Offset/InformationText/Text");
            if (tran != null)
            {
                tran.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Left;
            }
        }
    }

    //是否启动循环扫荡
    bool isLoopSweep = false;
    /// <summary>
    /// Armed flag: OnUpdate sends the next sweep only while this is true. SendSweepCopyMsg clears
    /// it and SetSweepResult re-arms it from isLoopSweep.
    /// </summary>
    bool loopSweepRet = false;

    /// <summary>
    /// Successful looped sweeps since the loop was last started; compared against MAX_LOOP_SWEEP.
    /// </summary>
    int loopSweepCount = 0;

    /// <summary>
    /// Earliest Time.time for the next looped send; set to 1 s after each accepted send.
    /// </summary>
    float sweepTime;

    /// <summary>
    /// Loop driver. When armed and the delay has passed, it sends one sweep. If the send fails
    /// during a loop, send returns false while isLoopSweep is true, so the values differ and the
    /// loop stops with its label reset. After MAX_LOOP_SWEEP successes, for example 10 acks raising
    /// loopSweepCount from 0 to 10, the next tick stops the loop instead.
    /// </summary>
    public override void OnUpdate()
    {
        if (loopSweepRet)
        {
            if (Time.time > sweepTime)
            {
                if (loopSweepCount < MAX_LOOP_SWEEP)
                {
                    // SendSweepCopyMsg also clears loopSweepRet, so nothing more is sent until the
                    // server's ack re-arms it.
                    if (isLoopSweep != SendSweepCopyMsg())
                    {
                        isLoopSweep = !isLoopSweep;
                        RefreshClearAllState();
                    }
                    else
                    {
                        sweepTime = Time.time + 1.0f;
                    }
                }
                else
                {
                    // Toggling clears isLoopSweep when it was set, and loopSweepRet copies it so
                    // the loop disarms as well.
                    isLoopSweep = !isLoopSweep;
                    loopSweepRet = isLoopSweep;
                    RefreshClearAllState();
                }
            }
        }
    }

    const int MAX_LOOP_SWEEP = 10;

    /// <summary>
    /// Returns null for a null map. Otherwise it fetches the shared panel instance and binds it to
    /// the map in normal (non-trial) mode.
    /// </summary>
    public static CopyClearPanel Open(Database.Cfgmapsetting mapInfo)
    {
        if (mapInfo == null) return null;

        CopyClearPanel panel = GlobalUI.sharedInstance.Get<CopyClearPanel>(GlobalUI.GroupId.Default, 0);
        panel.OpenCopyClearPanel(mapInfo);
        return panel;
    }

    /// <summary>
    /// 打开扫荡面板
    /// </summary>
    /// <param name="mapInfo"></param>
    public void OpenCopyClearPanel(Database.Cfgmapsetting mapInfo,Action action = null)
    {
        tempAction = action;
        if (action != null)
        {
            m_Prompt.SetActive(false);
            m_warriortrialBtn.SetActive(true);
            m_ClearOne.SetActive(false);
            m_ClearAll.SetActive(false);
            m_allPoint = Cfgwarriortrial.rowCount;
        }
        else
        {
            m_Prompt.SetActive(true);
            m_warriortrialBtn.SetActive(false);
            m_ClearOne.SetActive(true);
            m_ClearAll.SetActive(true);
        }
        mapId = mapInfo.id;
        allTimes = mapInfo.daily_effectivecount + DailyManager.Instance.GetBuyMapEnterTimesCount(mapId, 106);
        RefreshRestTimes();

        string txt = mapInfo.show_name;
        // Subtype 6 maps get the hero-difficulty suffix appended to the title.
        if (mapInfo.subtype == 6)
        {
            txt += "(" + TextManager.GetText_S(TextDef.map_diif_hero)+")";
        }

        offsetTrs.FindChild("Title/Label").GetComponent<UILabel>().text = txt;
        // Rebinding on every open replaces any earlier delegate on this button.
        UIEventListener.Get(offsetTrs.FindChild("ClearAll").gameObject).onClick = delegate(GameObject _go)
        {
            // Toggle: a first click starts the loop (both flags true, counter reset), a second
            // click stops it and restores the label. Starting does not send anything itself;
            // OnUpdate sends on its next tick because sweepTime is already in the past.
            isLoopSweep = !isLoopSweep;
            loopSweepRet = isLoopSweep;
            if (!loopSweepRet && !isLoopSweep)
            {
                RefreshClearAllState();
            }

            if (isLoopSweep && loopSweepRet)
            {
                loopSweepCount = 0;
            }
        };
    }

    /// <summary>
    /// 处理扫荡结果
    /// </summary>
    /// <param name="msg"></param>
    public void SetSweepResult(Network.Messages.GS2U_RequestAutoDealAck msg)
    {
        if (msg == null)
        {
            return;
        }
        if (msg.m_copyMapID == mapId && msg.m_isSuccess == true)
        {
            m_noPrompt.SetActive(false);
            // Counts successful results since the panel instance was created; the shown code never
            // resets it.
            sweepTimes++;
            //更新数据
            if (tempAction == null)
            {
                m_sweepTimes.text = string.Format(TextManager.GetText_S(TextDef.common_wipe_titleInfo), sweepTimes);
            }

            if (MapUtil.MapIsBraveTrials((int)msg.m_copyMapID))
            {
                m_dropExp.gameObject.SetActive(false);
            }
            else
            {
                m_dropExp.gameObject.SetActive(true);
                m_dropExp.text = msg.m_expReward.ToString();
            }
            GameObject go = NGUITools.AddChild(dropParent.gameObject, dropClone);

            go.SetActive(true);
            go.transform.localPosition = new Vector3(0, posY, 0);

            int placedCount = 0;
            GameObject Items = go.transform.FindChild("Items").gameObject;
            // With the exp label hidden, the item row shifts left to the exp label's x so that no
            // gap is left.
            if (!m_dropExp.gameObject.activeSelf)
            {
                Items.transform.localPosition = new Vector3(m_dropExp.transform.localPosition.x, Items.transform.localPosition.y, Items.transform.localPosition.z);
            } 

            // Coin rewards are placed first, skipping zero or negative values; placedCount then
            // continues into the drop items, so both share one grid.
            if (msg.m_coinReward != null)
            {
                for (int i = 0; i < msg.m_coinReward.Count; i++)
                {
                    if (msg.m_coinReward[i].m_value > 0)
                    {
                        GameObject goods = ItemSet.SetWealthyItem(Items, (WealthType)msg.m_coinReward[i].m_coinType, msg.m_coinReward[i].m_value);
                        if (goods != null)
                        {
                            // Lays items out in a grid of lineMaxNum columns spaced spaceIng
                            // apart, rows going downward: item 8 (placedCount = 8) lands at x = 1*95, y =
                            // -1*95.
                            goods.transform.localPosition = new Vector3(placedCount % lineMaxNum * spaceIng, -placedCount / lineMaxNum * spaceIng, 0);
                            goods.AddComponent<UIDragScrollView>();
                            placedCount++;
                        }
                    }
                }
            }
            if (msg.m_dropItems != null)
            {
                // Only the first lineMaxNum (7) entries of the drop list are looked at; zero-count
                // entries among them are skipped without being replaced.
                int len = msg.m_dropItems.Count > lineMaxNum ? lineMaxNum : msg.m_dropItems.Count;
                for (int i = 0; i < len; i++)
                {
                    CopyMapDropItem temp = msg.m_dropItems[i];
                    if (temp.m_number > 0)
                    {
                        GameObject goods = null;
                        // The item builder is tried first; if it returns null, the id is built as
                        // equipment with its quality.
                        if ((goods=ItemSet.SetItem(Items, (int)temp.m_itemID, (uint)temp.m_number, temp.m_isBind)) == null)
                        {
                            goods = ItemSet.SetEquip(Items, (int)temp.m_itemID, false, temp.m_isBind,( int)temp.m_quality);
                        }
                        if (goods != null)
                        {
                            // The collider makes the icon clickable for tips; temp is declared
                            // inside the loop, so each closure keeps its own drop entry.
                            goods.AddComponent<BoxCollider>().size = new Vector3(spaceIng, spaceIng,0);
                            UIEventListener.Get(goods).onClick = delegate(GameObject _go)
                            {
                                UICommon.BaseTips.Instance.TipsPanelShow(temp.m_itemUID, _go, null, null, null);
                            };
                            goods.AddComponent<UIDragScrollView>();
                            goods.transform.localPosition = new Vector3(placedCount % lineMaxNum * spaceIng, -placedCount / lineMaxNum * spaceIng, 0);
                            placedCount++;
                        }
                        
                    }
                }
            }
            // The card grows by one spaceIng per extra row, using integer division: 7 items give
            // (6)/7 = 0 extra rows, 8 items give 7/7 = 1, so 95 is added. With 0 items, (-1)/7 is
            // 0 in C#, so the card keeps the base height.
            int height =(int)( bgHeight+(placedCount - 1) / lineMaxNum * spaceIng);
            go.GetComponent<UISprite>().height = height;
            // posY only decreases, so each new card is placed directly under the one before it.
            posY -= height;
            // Scrolls to the newest card at the bottom when the content overflows; otherwise it
            // stays pinned to the top.
            if (dropView.shouldMoveVertically)
            { 
                dropView.SetDragAmount(1, 1, false);
            }
            else
            {
                dropView.SetDragAmount(0, 0, false);
            }
            RefreshRestTimes();
            // Re-arms the "clear all" loop only if it is still running, letting OnUpdate send the
            // next sweep after its 1 s delay.
            loopSweepRet = isLoopSweep;

            // Lets the warrior-trial coroutine fire its next pass.
            clearWarriorTrialRet = true;

            if (loopSweepRet && (isLoopSweep))
            {
                loopSweepCount++;
                RefreshClearAllState();
            }
        }
        else
        {
            isLoopSweep = false;
            RefreshClearAllState();
        }
    }

    /// <summary>
    /// 刷新次数
    /// </summary>
    private void RefreshRestTimes()
    {
        if (costMoney <= 0)
        {
            Database.Cfgsweeping_drop tmp = Database.Cfgsweeping_drop.Get(mapId);
            if (tmp != null)
            {
                costMoney = tmp.cost_money;
            }
        }

        // An allTimes of 9999 is shown as unlimited, and the method returns early, so CopyPanel is
        // not refreshed in that case.
        if (allTimes == 9999)
        {
            m_resetInfo.text = string.Format(TextManager.GetText_S(TextDef.common_wipe_baseInfo2), TextManager.GetText_S(TextDef.common_wipe_infiniti));
            return;
        }
        else
        {
            int restTimes = allTimes - DailyManager.Instance.GetMapEnterCount(mapId, 1);
            // Clamped at zero: 5 allowed with 7 already entered shows 0, not -2.
            restTimes = restTimes > 0 ? restTimes : 0;
            if (costMoney > 0)
            {
                m_resetInfo.text = string.Format(TextManager.GetText_S(TextDef.common_wipe_baseInfo), restTimes, costMoney);
            }
            else
            {
                m_resetInfo.text = string.Format(TextManager.GetText_S(TextDef.common_wipe_baseInfo2), restTimes);
            }
        }

        CopyPanel copyPanel = UIManager.Instance.FindUISceneByType<CopyPanel>();
        if (copyPanel != null)
        {
            copyPanel.UpdateRemainCount();
        }
    }

    /// <summary>
    /// 发送扫荡副本
    /// </summary>
    bool SendSweepCopyMsg()
    {
        bool sendMsg = false;
        if (CheckTimes() && CheckMoney() && CheckBag())
        {
            if (tempAction != null)
            {
                if (m_curPoint < m_allPoint)
                {
                     tempAction();
                }
                else
                {
                    int msgType;
                    string msg;
                    GameLogic.ErrorCode.GetCodeDesc(25102, out msg, out msgType);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, msg, null, null);
                }
            }
            else
            {
                CopyPanel instance = UIManager.Instance.FindUISceneByType<CopyPanel>();
                // When CopyPanel reports that an action point can be added, that is done instead
                // of sweeping, and any looped sweep stops.
                if (instance.CanAddActionAtNoAction())
                {
                    instance.AddActionPoint(null);
                    isLoopSweep = false;
                    RefreshClearAllState();
                }
                else
                {
                    U2GS_RequestAutoDeal msg = new U2GS_RequestAutoDeal();
                    msg.m_mapID = (ushort)mapId;
                    Networker.Instance.SendMessage(msg);
                }
            }
            sendMsg = true;
        }

        // Always cleared, so the OnUpdate loop waits for SetSweepResult before sending again.
        loopSweepRet = false;

        return sendMsg;
    }

    /// <summary>
    /// Releases the message registration and reopens the scene camera closed in OnUIResLoaded.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        if (UIManager.Instance != null)
        {
            UIManager.Instance.OpenCamera(CameraType.SCENE);
        }
    }
    /// <summary>
    /// 检测是否还能进入地图
    /// </summary>
    /// <returns>true:可以进入,false:不能进入</returns>
    private bool CheckTimes()
    {
        // Uses the same sum as RefreshRestTimes. A failure also shows a prompt, so the loop checks
        // can show messages to the player.
        if (allTimes - DailyManager.Instance.GetMapEnterCount(mapId, 1) > 0)
        {
            return true;
        }
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_wipe_message2), null, null);
        return false;
    }
    /// <summary>
    /// 检测开始扫荡所需货币是否充足
    /// </summary>
    /// <returns></returns>
    private bool CheckMoney()
    {
        // Warrior-trial sweeps have no money cost.
        if (tempAction != null)
        {
            return true;
        }
        ulong myMoney = 0;
        if (null != PelnoTra.LPersistentData.props)
        {
            // Gold and bound gold are added together, so both count toward costMoney.
            myMoney += (ulong)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
            myMoney += (ulong)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindGold);
        }

        if (myMoney >= (ulong)costMoney)
        {
            return true;
        }
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.J_2), null, null);
        return false;
    }
    /// <summary>
    /// 检测背包空间是否足够，副本扫荡时额外要预留1格空间(副本结束时，自动处理临时背包，额外格子会被裁剪)
    /// </summary>
    /// <returns></returns>
    private bool CheckBag()
    {
        // Both the equipment bag and the item bag need at least 2 free slots. An equipment-bag
        // shortage shows message3 and an item-bag shortage shows message2.
        if (BackpackInfoManager.Instance.GetBackpackLaveNumByType(ContainerType.Item_Location_Equip_Bag) >= 2)
        {
            if (BackpackInfoManager.Instance.GetBackpackLaveNumByType(ContainerType.Item_Location_Bag) >= 2)
            {
                return true;
            }
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_backpack_message2), null, null);
        }
        else
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_backpack_message3), null, null);
        }
        return false;
    }

    /// <summary>
    /// 修改一键扫荡按钮文本
    /// </summary>
    private void RefreshClearAllState()
    {
        // Shows the stop text while a looped sweep is running and the start text otherwise.
        offsetTrs.FindChild("ClearAll").GetComponent<UILabel>().text = isLoopSweep ? TextManager.GetText_S(TextDef.UPDATEPANEL_STOP) : TextManager.GetText_S(TextDef.common_wipe_message3);
    }
}
