/*
 * Keeps the client's cache of operation activities, meaning their reward lists, the player's
 * progress in each and the set of activities the server has opened, and drives purchases, reward
 * popups and red points from it. Initialize wires three server messages and two property signals
 * into the manager, and Uninitialize unhooks them. Business lists are merged into m_businessDic by
 * activity type and entry id. Player progress is stored in playerinfo and then fed to
 * CheckRedState, which refreshes per-activity red flags in statedic. The static CRS_ methods read
 * these caches back through the singleton, and a recurring timer marks the first entry of each
 * open activity as valid or expired.
 */
using System;
using System.Collections.Generic;
using Network;
using Network.Messages;
using UnityEngine;
using PelnoTra;
using Common;
using Game;

namespace OperationActivity
{
    public class OperationActivityManager : Singleton<OperationActivityManager>
    {
        /// <summary>
        /// Holds the three message bindings made in Initialize; disposing it in Uninitialize ends
        /// delivery to the OnNetMessage overloads.
        /// </summary>
        NetMessageReg m_msgReg;
        /// <summary>
        /// Timer handle returned by TimerUtil.SetTimeOut, kept only so Uninitialize can cancel
        /// CheckValid.
        /// </summary>
        int checkValidTimeID;
        /// <summary>
        /// 开启的运营活动
        /// </summary>
        public List<OperationActivityType> m_openActivity = new List<OperationActivityType>();
        /// <summary>
        /// 协议下发：运营活动信息
        /// </summary>
        public delegate void BusinessInfo(List<Business> info);

        /// <summary>
        /// Raised after a player progress message has been stored in playerinfo, so handlers can
        /// already read it through GetPlayerInfoByType.
        /// </summary>
        public delegate void PlayerBusinessInfo(OperationActivityType type, GS2U_BusinessPlayerInfo info);

        /// <summary>
        /// Raised first on a recharge-success message, before the award popup is built.
        /// </summary>
        public delegate void ActivitySuccess(OperationActivityType type, GS2U_RechargeSuccess msg);

        public BusinessInfo OnBusinessInfoBack;

        public PlayerBusinessInfo OnPlayerBusinessInfoBack;

        public ActivitySuccess OnActivitySuccessBack;

        /// <summary>
        /// Latest player progress per activity type; each new message for a type replaces the
        /// previous one.
        /// </summary>
        public Dictionary<OperationActivityType, GS2U_BusinessPlayerInfo> playerinfo = new Dictionary<OperationActivityType, GS2U_BusinessPlayerInfo>();
        /// <summary>
        /// 各种活动的红点
        /// </summary>
        private Dictionary<OperationActivityType, bool> statedic = new Dictionary<OperationActivityType, bool>();
        /// <summary>
        /// 具有toggle特效的活动类型
        /// </summary>
        public List<OperationActivityType> ToggoleListWithVFX = new List<OperationActivityType>() { OperationActivityType.DailyGift, OperationActivityType.CumulativeRecharge, OperationActivityType.GrowthFundActive };

        /// <summary>
        /// Registers the message handlers and signal hooks and starts the validity timer; each step
        /// here is undone one for one in Uninitialize.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            m_msgReg = new NetMessageReg
            (
                NetMessageReg.Bind<GS2U_BusinessInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_BusinessPlayerInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_RechargeSuccess>(OnNetMessage)
            );
            Sig.property.slot_LevelUpTo += OnLevelUp;
            Sig.property.slot_AttributeChange_int += CharacterAttributeChanged;
            // Schedules CheckValid with a one-second delay; CheckValid tolerates running before
            // any business data has arrived.
            checkValidTimeID = TimerUtil.SetTimeOut(1f, CheckValid, -1, null);
        }

        /// <summary>
        /// Refreshes isValid on cached entries by comparing the server's current time with each
        /// entry's end time.
        /// </summary>
        private void CheckValid()
        {
            if (this == null)
            {
                return;
            }
            // m_businessDic stays null until the first GS2U_BusinessInfo is handled, so the timer
            // has nothing to check before then.
            if (m_businessDic == null)
            {
                return;
            }
            List<OperationActivityInfo> list = null;
            OperationActivityInfo opinfo = null;  //用于显示数据，现在取第一个数据进行处理验证
            DateTime curTime = GameTime.GetDataTimeBySerTime(GameTime.GetCurServeTime);
            for (int i = 0; i < m_openActivity.Count; i++)
            {
                // Only open activities with a non-empty cached list are checked, and only their
                // first entry is updated; later entries in the same list keep whatever isValid
                // they already had.
                if (m_businessDic.TryGetValue(m_openActivity[i], out list) && list != null && list.Count != 0)
                {
                    opinfo = list[0];
                    // A fixed offset is added to the server's end-time value before it is
                    // converted into a DateTime.
                    DateTime endTime = GameTime.GetYouWantTime(opinfo.business.m_endTime + 62167219200UL);
                    // The entry is valid only while the current time is strictly earlier than the
                    // end time; at the exact end moment it already counts as expired.
                    if (curTime.CompareTo(endTime) == -1)
                    {
                        opinfo.isValid = true;
                    }
                    else
                    {
                        opinfo.isValid = false;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors Initialize: the message registrations are disposed, both signal handlers are
        /// removed and the timer is cancelled.
        /// </summary>
        public override void Uninitialize()
        {
            base.Uninitialize();
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
            Sig.property.slot_LevelUpTo -= OnLevelUp;
            Sig.property.slot_AttributeChange_int -= CharacterAttributeChanged;
            TimerUtil.RemoveTimeOut(checkValidTimeID);
        }

        /// <summary>
        /// Asks the server for one activity's data; the replies arrive as GS2U_BusinessInfo and
        /// GS2U_BusinessPlayerInfo.
        /// </summary>
        public void RequestBusinessInfo(OperationActivityType activityType)
        {
            Network.Messages.U2GS_RequestBusinessInfo requestMsg = new U2GS_RequestBusinessInfo();
            // The activity type is sent as a single byte, so only enum values up to 255 survive
            // the cast unchanged.
            requestMsg.m_activityType = (byte)activityType;
            Network.Networker.Instance.SendMessage(requestMsg);
        }

        /// <summary>
        /// Sends a claim request for one business entry id; any resulting rewards come back through
        /// the GS2U_RechargeSuccess handler.
        /// </summary>
        public void RequestGetGift(uint id)
        {
            Network.Messages.U2GS_RequestGetGift requestMsg = new U2GS_RequestGetGift();
            requestMsg.m_id = id;
            Network.Networker.Instance.SendMessage(requestMsg);
        }

        /// <summary>
        /// Writes at error level so the payment trace shows up even in builds that filter out
        /// ordinary logs.
        /// </summary>
        private void MLog(string str)
        {
            Debug.LogError(str);
        }

        /// <summary>
        /// Starts a platform payment for a business entry by finding its product among all recharge
        /// products; the lookup runs in a callback, so this method returns before any payment
        /// begins.
        /// </summary>
        public void RequstBuy(Business busi)
        {
            RechargeData.GetPayData(TRechargeType.all, (TRechargeType type, List<TPayData> data) =>
                {
                    MLog("开始支付流程。。。。。。");
                    if (data == null)
                    {
                        return;
                    }
                    MLog("business item id" + busi.m_platformItemID);
                    // The match treats m_platformItemID as a slash-separated list: each product
                    // name is wrapped as "/name/" and searched for inside "/" + m_platformItemID +
                    // "/". For example, an id of "a/b" matches a product named "b" but not one
                    // named "ab".
                    string str = "";
                    for (int i = 0; i < data.Count; i++)
                    {
                        MLog("平台f：" + data[i].item + "类型：" + data[i].m_type);
                        str = "/" + data[i].item + "/";
                        if (("/" + busi.m_platformItemID + "/").Contains(str))
                        {
                            MLog("拿到了：==================");
                            // Only the first matching product is paid; if none matches, or the
                            // data is null, the purchase ends silently.
                            RechargeData.Pay(data[i]);
                            return;
                        }
                    }
                });
        }

        /// <summary>
        /// Handles a business list: subscribers are notified with the raw list before SetData
        /// merges it, so during the callback GetDataByType still returns the earlier cache.
        /// </summary>
        private void OnNetMessage(GS2U_BusinessInfo msg)
        {
            if (msg == null)
                return;
            if (msg.m_lists == null)
                return;
            if (OnBusinessInfoBack != null)
            {
                OnBusinessInfoBack(msg.m_lists);
            }

            SetData(msg.m_lists);
        }

        /// <summary>
        /// Stores the progress before notifying and before CheckRedState, because the red-point
        /// checks read it back through GetPlayerInfoByType.
        /// </summary>
        private void OnNetMessage(GS2U_BusinessPlayerInfo msg)
        {
            SetPlayerInfo((OperationActivityType)msg.m_activityType, msg);
            if (OnPlayerBusinessInfoBack != null)
            {
                OnPlayerBusinessInfoBack((OperationActivityType)msg.m_activityType, msg);
            }

            CheckRedState((OperationActivityType)msg.m_activityType, msg);
        }

        /// <summary>
        /// Notifies subscribers and then shows the rewards, items first and currencies after, in
        /// one AwardPanel.
        /// </summary>
        private void OnNetMessage(GS2U_RechargeSuccess msg)
        {
            if (OnActivitySuccessBack != null)
            {
                OnActivitySuccessBack((OperationActivityType)msg.m_activityType, msg);
            }
            if (msg.m_items != null || msg.m_coins != null)
            {
                AwardPanel.Award award = null;
                List<AwardPanel.Award> list = new List<AwardPanel.Award>();
                if (msg.m_items != null)
                {
                    // Sorts the message's own item list in place, so subscribers that keep the
                    // message see the sorted order too.
                    msg.m_items.Sort(AwardPanel.SortAward);
                    for (int i = 0; i < msg.m_items.Count; i++)
                    {
                        ActivitySuccessItem item = msg.m_items[i];
                        award = new AwardPanel.Award((int)item.m_itemID, (int)item.m_num);
                        list.Add(award);
                    }
                }
                if (msg.m_coins != null)
                {
                    for (int i = 0; i < msg.m_coins.Count; i++)
                    {
                        CoinConsume coin = msg.m_coins[i];
                        // Each currency is shown as the item id that ItemSet maps to its wealth
                        // type.
                        award = new AwardPanel.Award(ItemSet.GetWealthyItemId((WealthType)coin.m_coinType), (int)coin.m_value);
                        list.Add(award);
                    }
                }
                // No panel opens when both lists are present but empty; first-recharge rewards
                // open it with the second flag set to true.
                if (list.Count > 0)
                {
                    if (msg.m_activityType == (int)OperationActivityType.FirstRecharge)
                    {
                        AwardPanel.Open(list, true);
                    }
                    else
                    {
                        AwardPanel.Open(list, false);
                    }
                }
            }
        }

        /// <summary>
        /// Business entries per activity type, created on the first SetData and never cleared;
        /// entries are only replaced or appended.
        /// </summary>
        private Dictionary<OperationActivityType, List<OperationActivityInfo>> m_businessDic;
        /// <summary>
        /// 设置数据
        /// </summary>
        private void SetData(List<Business> lists)
        {
            if (m_businessDic == null)
                m_businessDic = new Dictionary<OperationActivityType, List<OperationActivityInfo>>();
            for (int i = 0; i < lists.Count; i++)
            {
                if (m_businessDic.ContainsKey((OperationActivityType)lists[i].m_activityType))
                {
                    List<OperationActivityInfo> list = m_businessDic[(OperationActivityType)lists[i].m_activityType];
                    bool isAdd = false;
                    for (int j = 0; j < list.Count; j++)
                    {
                        // An entry with the same id is replaced by a fresh OperationActivityInfo,
                        // so any isValid set earlier by CheckValid is lost until the timer runs
                        // again.
                        if (list[j].business.m_id == lists[i].m_id)
                        {
                            m_businessDic[(OperationActivityType)lists[i].m_activityType][j] = new OperationActivityInfo(lists[i], FormatItemList(lists[i]));
                            isAdd = true;
                            break;
                        }
                    }
                    if (!isAdd)
                    {
                        m_businessDic[(OperationActivityType)lists[i].m_activityType].Add(new OperationActivityInfo(lists[i], FormatItemList(lists[i])));
                    }
                }
                else
                {
                    m_businessDic.Add((OperationActivityType)lists[i].m_activityType, new List<OperationActivityInfo>());
                    m_businessDic[(OperationActivityType)lists[i].m_activityType].Add(new OperationActivityInfo(lists[i], FormatItemList(lists[i])));
                }
            }
        }

        /// <summary>
        /// Turns the ten fixed reward slots into a list, skipping every slot whose item id is 0
        /// while keeping slot order. For example, item1=5, item2=0, item3=7 gives two items, for
        /// item 5 and item 7, with their counts.
        /// </summary>
        private List<Item> FormatItemList(Business info)
        {
            List<Item> list = new List<Item>();
            if (info.m_item1 != 0U)
            {
                list.Add(GetItem((int)info.m_item1, (int)info.m_num1));
            }
            if (info.m_item2 != 0U)
            {
                list.Add(GetItem((int)info.m_item2, (int)info.m_num2));
            }
            if (info.m_item3 != 0U)
            {
                list.Add(GetItem((int)info.m_item3, (int)info.m_num3));
            }
            if (info.m_item4 != 0U)
            {
                list.Add(GetItem((int)info.m_item4, (int)info.m_num4));
            }
            if (info.m_item5 != 0U)
            {
                list.Add(GetItem((int)info.m_item5, (int)info.m_num5));
            }
            if (info.m_item6 != 0U)
            {
                list.Add(GetItem((int)info.m_item6, (int)info.m_num6));
            }
            if (info.m_item7 != 0U)
            {
                list.Add(GetItem((int)info.m_item7, (int)info.m_num7));
            }
            if (info.m_item8 != 0U)
            {
                list.Add(GetItem((int)info.m_item8, (int)info.m_num8));
            }
            if (info.m_item9 != 0U)
            {
                list.Add(GetItem((int)info.m_item9, (int)info.m_num9));
            }
            if (info.m_item10 != 0U)
            {
                list.Add(GetItem((int)info.m_item10, (int)info.m_num10));
            }
            return list;
        }

        private Item GetItem(int itemId, int itemNum)
        {
            return new Item(itemId, itemNum);
        }
        /// <summary>
        /// 设置活动的开启状态
        /// </summary>
        /// <param name="type"></param>
        public void AddOpenActivity(OperationActivityType type, bool isServerOpen)
        {
            if (isServerOpen)
            {
                //打开
                if (!m_openActivity.Contains(type))
                {
                    m_openActivity.Add(type);
                }
            }
            else
            {
                //关闭
                if (m_openActivity.Contains(type))
                {
                    m_openActivity.Remove(type);
                    OperationActivityPanel op = UIManager.Instance.FindUISceneByType<OperationActivityPanel>(false);
                    if (op != null)
                    {
                        op.DestroyToggle(type);
                    }
                }
            }
        }

        public bool CheckOpen(OperationActivityType type)
        {
            if (m_openActivity.Contains(type))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True as soon as at least one activity is open.
        /// </summary>
        public bool IsFunctionOpen()
        {
            return m_openActivity.Count == 0 ? false : true;
        }

        /// <summary>
        /// Afterwards playerinfo[type] always holds info, whether or not the type had an entry
        /// before.
        /// </summary>
        public void SetPlayerInfo(OperationActivityType type, GS2U_BusinessPlayerInfo info)
        {
            if (!playerinfo.ContainsKey(type))
            {
                playerinfo.Add(type, info);
            }
            playerinfo[type] = info;
        }

        /// <summary>
        /// Offers the growth fund to a player who has not yet activated it when they reach the next
        /// level at which a fund reward can be claimed.
        /// </summary>
        private void OnLevelUp(int level)
        {
            if (!playerinfo.ContainsKey(OperationActivityType.GrowthFundActive))
            {
                return;
            }
            // A non-null claim list on the GrowthFundActive info is treated as already activated,
            // and CRS_GrowMoney reads it the same way, so no prompt is shown then.
            if (playerinfo[OperationActivityType.GrowthFundActive].m_claimNum != null)
            {
                return;
            }
            // 10000 is a sentinel; it only stays if no GrowthFundGet entry has a claim level at or
            // above the level currently stored in the player's properties.
            int minLev = 10000;
            List<OperationActivityInfo> listinfo = GetDataByType(OperationActivityType.GrowthFundGet);
            if (listinfo != null)
            {
                for (int i = 0; i < listinfo.Count; i++)
                {
                    // Finds the lowest claim level not below the stored level. For example, with
                    // claim levels 20, 30 and 50 and a stored level of 25, minLev becomes 30, so
                    // the prompt appears when level is 30.
                    if (listinfo[i].business.m_claimLevel < minLev && listinfo[i].business.m_claimLevel >= PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level))
                    {
                        minLev = listinfo[i].business.m_claimLevel;
                    }
                }
            }
            // The prompt also requires the GrowthFundActive activity to be open on the server.
            if (level == minLev && CheckOpen(OperationActivityType.GrowthFundActive))
            {
                ButtonInformation buy = new ButtonInformation();
                buy.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.bussiness_grow_go_to_buy);
                // The buy button opens the activity panel on the growth fund only if that panel is
                // not already shown.
                buy.buttonFunc = delegate ()
                {
                    if (Common.UIManager.Instance.FindUISceneByType<OperationActivityPanel>(false) == null)
                    {
                        OperationActivityPanel.Open(OperationActivityType.GrowthFundActive);
                    }
                };
                ButtonInformation cacel = new ButtonInformation();
                cacel.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.bussiness_grow_reject);
                // The reject button has no action, so it only closes the message.
                cacel.buttonFunc = null;
                Singleton<SinglePanelMgr>.Instance.MessagePanel(
                        MsgType.SystemMsgNew,
                        String.Format(Locale.TextManager.GetText_S(Locale.TextDef.bussiness_grow_level_tips), minLev),
                        buy, cacel, 0, MsgPriority.Low, true, true);
            }
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<OperationActivityInfo> GetDataByType(OperationActivityType type)
        {
            if (m_businessDic == null)
                return null;
            if (!m_businessDic.ContainsKey(type))
                return null;
            return m_businessDic[type];
        }
        /// <summary>
        /// 获取角色的数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public GS2U_BusinessPlayerInfo GetPlayerInfoByType(OperationActivityType type)
        {
            if (playerinfo == null)
                return null;
            if (!playerinfo.ContainsKey(type))
                return null;
            return playerinfo[type];
        }
        /// <summary>
        /// Routes a progress update to the matching red-point logic and then always marks the
        /// overall operation-activity red point, including for types with no case here.
        /// </summary>
        private void CheckRedState(OperationActivityType type, GS2U_BusinessPlayerInfo msg)
        {
            switch ((int)type)
            {
                case (int)OperationActivityType.FirstRecharge:
                    // First recharge keeps its state in the panel's static field and not in
                    // statedic, so it does not affect CRS_OperationAction.
                    FristRechargePanel.PlayerInfo = msg;
                    Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.FirstRecharge);
                    break;
                case (int)OperationActivityType.GrowthFundActive:
                case (int)OperationActivityType.GrowthFundGet:
                    // Both growth-fund types store their flag under GrowthFundGet, since
                    // CRS_GrowMoney needs both players' infos together.
                    ResetState(OperationActivity.OperationActivityType.GrowthFundGet, RedPointType.GrowMoney, CRS_GrowMoney());
                    break;
                case (int)OperationActivityType.CumulativeRecharge:
                    ResetState(OperationActivity.OperationActivityType.CumulativeRecharge, RedPointType.CumulativeRecharge, CRS_CumulativeRecharge());
                    break;
                case (int)OperationActivityType.RechargeRebate:
                    ResetState(OperationActivity.OperationActivityType.RechargeRebate, RedPointType.RechargeRebate, CRS_RechargeRebate());
                    break;
                case (int)OperationActivityType.GloryPraise:
                    // Glory praise is routed to the welfare manager and, like first recharge,
                    // never writes statedic.
                    GloryPraisePanel.m_curPlayerInfo = msg;
                    Singleton<Welfare.WelfareManager>.Instance.ChangeDailyInfo(Welfare.WelfareType.GloryPraise);
                    break;
            }
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.OperationAction);
        }
        /// <summary>
        /// Records an activity's red flag in statedic, which CRS_OperationAction scans, and marks
        /// the given red point so it is re-evaluated.
        /// </summary>
        public void ResetState(OperationActivityType activitytype, RedPointType redtype, bool state)
        {
            if (!statedic.ContainsKey(activitytype))
            {
                statedic.Add(activitytype, state);
            }
            else
            {
                statedic[activitytype] = state;
            }
            Singleton<RedPointManager>.Instance.MarkRedPointChange(redtype);
        }
        /// <summary>
        /// 充值礼包（首充）的红点
        /// </summary>
        /// <returns></returns>
        public static bool CRS_FirstRecharge()
        {
            if (!MainMenuPanel.IsMenuActive(TMenuType.FirstCharge))
            {
                return false;
            }
            // The key joins the role id with the current date as yyMMdd, so the saved state
            // applies to one role for one day only.
            string saveName = PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.RoleID) + GameTime.GetCurDateTime.ToString("yyMMdd");
            // A missing key reads as 1, so the red point is shown until a different value is
            // stored under today's key.
            int state = PlayerPrefs.GetInt(saveName, 1);
            if (state == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 运营活动的总的红点
        /// </summary>
        /// <returns></returns>
        public static bool CRS_OperationAction()
        {
            if (!MainMenuPanel.IsMenuActive(TMenuType.OperationActivity))
            {
                return false;
            }
            return Singleton<OperationActivityManager>.Instance.statedic.ContainsValue(true);
        }
        /// <summary>
        /// 成长基金的红点
        /// </summary>
        /// <returns></returns>
        public static bool CRS_GrowMoney()
        {
            GS2U_BusinessPlayerInfo activesInfo = Singleton<OperationActivityManager>.Instance.GetPlayerInfoByType(OperationActivityType.GrowthFundActive);
            GS2U_BusinessPlayerInfo getInfo = Singleton<OperationActivityManager>.Instance.GetPlayerInfoByType(OperationActivityType.GrowthFundGet);
            if (activesInfo == null || getInfo == null)
            {
                return false;
            }
            List<OperationActivityInfo> activeList = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.GrowthFundActive);
            List<OperationActivityInfo> listinfo = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.GrowthFundGet);
            if (activesInfo.m_claimNum != null && listinfo != null)//说明是已经激活了购买等级基金
            {
                for (int i = 0; i < listinfo.Count; i++)
                {
                    // An entry counts as unclaimed when no record with its id exists in the claim
                    // list.
                    if (Singleton<OperationActivityManager>.Instance._Getplayergetgrowmoneystate(getInfo, (int)listinfo[i].business.m_id) == null
                         && PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) >= listinfo[i].business.m_claimLevel)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the claim record whose m_id equals id, or null; with duplicate ids the last
        /// match is returned.
        /// </summary>
        private ActivityNum _Getplayergetgrowmoneystate(GS2U_BusinessPlayerInfo info, int id)
        {
            ActivityNum state = null;
            if (info.m_claimNum != null)
            {
                foreach (var an in info.m_claimNum)
                {
                    if (id == an.m_id)
                    {
                        state = an;
                    }
                }
            }
            return state;
        }
        /// <summary>
        /// 累计充值的红点
        /// </summary>
        /// <returns></returns>
        public static bool CRS_CumulativeRecharge()
        {
            bool res = false;
            GS2U_BusinessPlayerInfo activesInfo = Singleton<OperationActivityManager>.Instance.GetPlayerInfoByType(OperationActivityType.CumulativeRecharge);
            List<OperationActivityInfo> listinfo = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.CumulativeRecharge);
            // Leaves RechargeRebatePanel.m_curPlayerInfo set to this activity's progress, which
            // may be null, for as long as nothing else replaces it.
            RechargeRebatePanel.m_curPlayerInfo = activesInfo;
            if (listinfo != null)
            {
                listinfo.ForEach((OperationActivityInfo info) =>
                {                    
                    if (RechargeRebatePanel.GetActivityState(info.business, OperationActivityType.CumulativeRecharge) == RechargeRebatePanel.ActivityState.CanGet)
                    {
                        res = true;
                    }
                });
            }
            return res;
        }
		/// <summary>
        /// 返利活动的红点
        /// </summary>
        /// <returns></returns>
        public static bool CRS_RechargeRebate()
        {
            bool res = false;
            GS2U_BusinessPlayerInfo activesInfo = Singleton<OperationActivityManager>.Instance.GetPlayerInfoByType(OperationActivityType.RechargeRebate);
            List<OperationActivityInfo> listinfo = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.RechargeRebate);
            // Overwrites the same static panel field as the cumulative check, so whichever of the
            // two ran last decides its value.
            RechargeRebatePanel.m_curPlayerInfo = activesInfo;
            if (listinfo != null)
            {
                listinfo.ForEach((OperationActivityInfo info) =>
                {                    
                    if (RechargeRebatePanel.GetActivityState(info.business, OperationActivityType.RechargeRebate) == RechargeRebatePanel.ActivityState.CanGet)
                    {
                        res = true;
                    }
                });
            }
            return res;
        }
        /// <summary>
        /// 整点钻石转盘的红点
        /// </summary>
        /// <returns></returns>
        public static bool CRS_DialDiamond()
        {
            return Singleton<LuckyWheelManager>.Instance.CheckLuckyWheelRedPoint();
        }
        /// <summary>
        /// 赞美活动的红点
        /// </summary>
        /// <returns></returns>
        public static bool CRS_GloryPraise()
        {
            List<OperationActivityInfo> listinfo = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.GloryPraise);
            bool canget = false;
            if (listinfo == null)
            {
                return false;
            }
            listinfo.ForEach((OperationActivityInfo info) =>
            {
                GloryPraisePanel.ActivityState state = GloryPraisePanel.GetActivityState(info.business, OperationActivityType.GloryPraise);
                if (state == GloryPraisePanel.ActivityState.CanGet)
                {
                    canget = true;
                }
            });
            return canget;
        }

        /// <summary>
        /// Requests data for the six activity types handled in CheckRedState, then the wheel's own
        /// data; the replies fill the caches asynchronously.
        /// </summary>
        public void RequestPlayerBusinessInfo()
        {
            RequestBusinessInfo(OperationActivityType.FirstRecharge);
            RequestBusinessInfo(OperationActivityType.GrowthFundActive);
            RequestBusinessInfo(OperationActivityType.GrowthFundGet);
            RequestBusinessInfo(OperationActivityType.CumulativeRecharge);
            RequestBusinessInfo(OperationActivityType.RechargeRebate);
            RequestBusinessInfo(OperationActivityType.GloryPraise);            
            Singleton<LuckyWheelManager>.Instance.RequestSelfDialInfo();
        }

        /// <summary>
        /// When the local player's diamonds or bound diamonds change, the rebate data is requested
        /// again, so its red point follows the new balance once the reply arrives.
        /// </summary>
        protected virtual void CharacterAttributeChanged(Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            if (owner != null)
            {
                if (owner.IsLocalPlayer())
                {
                    if (type == RolebaseAttribute.Diamond || type == RolebaseAttribute.BindDiamond)
                    {
                        RequestBusinessInfo(OperationActivityType.RechargeRebate);
                    }
                }
            }
        }
    }
}
