/*
 * Runs the daily sign-in panel. It decodes a packed sign-in integer from the local player's role
 * properties into a button state and two day counters. It builds one row per cumulative reward
 * tier from this month's config, marks claimed tiers from a bit field, and sends sign-in or
 * tier-claim messages to the server. OnUIResLoaded finds the widgets and builds everything once.
 * After that, AttributeChangeInt rebuilds the rows whenever either sign-in property changes for
 * the local player. The fields signState, signAllDays and canSignDays are shared by the click
 * handlers and the refresh methods, so they always reflect the most recent refresh.
 */
using Goods;
using Locale;
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
namespace Welfare
{
    /// <summary>
    /// UIScene subclass whose widget lookups use rootTransform, so every method that touches
    /// widgets must run after OnUIResLoaded has started.
    /// </summary>
    public class NewEveryDayPanel : UIScene
    {
        /// <summary>
        /// Chosen by GetSignState. It decides the sign button's text and visibility and what a
        /// click on it does.
        /// </summary>
        public enum SignState
        {
            CanSign = 0,
            ReplenishSign,
            None,
        }

        /// <summary>
        /// Written only by SetSignInfo and read by the sign button's click handler. While it stays
        /// None, a click does nothing.
        /// </summary>
        private SignState signState = SignState.None;
        /// <summary>
        /// Maps a tier's required total days to its row. Each rebuild in InitSignOtherReward
        /// overwrites entries by key; entries are never removed.
        /// </summary>
        private Dictionary<int, RewardInfo> rewardInfos = new Dictionary<int, RewardInfo>(); // day,RewardInfo
        /// <summary>
        /// Holds the same row objects in display order. SortAwardItem reorders this list and
        /// positions each row from its index.
        /// </summary>
        private List<RewardInfo> listRewardInfo = new List<RewardInfo>();
        /// <summary>
        /// Items granted by today's sign-in. InitSignReward rebuilds it, and SignItemShow shows it
        /// after a sign request is sent.
        /// </summary>
        private List<ShowItemInfo> signItemList = new List<ShowItemInfo>();

        /// <summary>
        /// One cumulative-reward row cloned from the template. The constructor looks up children by
        /// the names Amount, List, Get and Geted, so a template missing any of them throws here.
        /// </summary>
        class RewardInfo
        {
            public Transform trs = null;
            public GameObject obj = null;
            public UILabel amountLab = null;
            public Transform goodsParentTrs = null;
            public GameObject getButtonObj = null;
            public GameObject getedLabelObj = null;

            /// <summary>
            /// Required total sign-in days for this tier. It is also the key into rewardInfos and
            /// the byte sent when the tier is claimed.
            /// </summary>
            public int day = 0;
            /// <summary>
            /// Claimed flag set by SetSignRewardState. CompareInfo uses it to push claimed tiers
            /// below unclaimed ones.
            /// </summary>
            public bool geted = false;

            public RewardInfo(GameObject obj)
            {
                this.obj = obj;
                this.trs = obj.transform;
                this.amountLab = trs.FindChild("Amount").GetComponent<UILabel>();
                this.goodsParentTrs = trs.FindChild("List");
                this.getButtonObj = trs.FindChild("Get").gameObject;
                this.getedLabelObj = trs.FindChild("Geted").gameObject;
            }
        }
         //签到天数
        private int signAllDays = 0;
        /// <summary>
        /// Days that can still be signed, as computed by GetSignState. Both SetSignInfo and
        /// InitSignOtherReward overwrite it together with signAllDays.
        /// </summary>
        private int canSignDays = 0;
        private UILabel m_signInfoLab;
        private GameObject m_checkedLab;
        private GameObject m_checkButton;
        private UISprite m_checkButtonSpr;
        private UILabel m_checkButtonLab;
        /// <summary>
        /// Splits value into three 6-bit fields: bits 12–17 give lastUptateDay, bits 6–11 give
        /// signAllDays, and bits 0–5 are tested for zero. Each field ranges 0–63, which covers any
        /// day of the month. The result depends on the current day of the month, so calling it on
        /// different days gives different counts for the same value.
        /// </summary>
        public static SignState GetSignState(int value, out int signAllDays, out int canSignDays)
        {
            SignState state = SignState.None;
            int curDays = GameTime.GetCurDateTime.Day;
            int lastUptateDay = (value >> 12) & 0x3F;
            signAllDays = (value >> 6) & 0x3F;
            // Example: lastUptateDay 1, today the 10th, signAllDays 7 gives (10 - 1 + 1) - 7 = 3.
            // When lastUptateDay is 0, the count is forced to 0 and the state ends up None.
            canSignDays = lastUptateDay == 0 ? 0 : (curDays - lastUptateDay + 1) - signAllDays;
            // When the low field is zero and days remain, today can be signed normally. Today is
            // one of the counted days, so it is taken out of canSignDays (3 becomes 2) and the
            // count is clamped at 0. Otherwise any remaining days mean a paid replenish sign.
            if ((value & 0x3F) == 0 && canSignDays > 0)
            {
                state = SignState.CanSign;
                canSignDays -= 1;
                canSignDays = canSignDays < 0 ? 0 : canSignDays;
            }
            else if (canSignDays > 0)
            {
                state = SignState.ReplenishSign;
            }
            else
            {
                state = SignState.None;
            }
            return state;
        }

        /// <summary>
        /// The order matters. The rows must exist before InitAllSignInfo runs, because
        /// SetSignReward indexes listRewardInfo and rewardInfos by the config tiers, and
        /// SortAwardItem runs last to lay out the rows with their claimed flags set.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            m_signInfoLab = rootTransform.FindChild("TittleInfo/SignInfo").GetComponent<UILabel>();
            m_checkedLab = rootTransform.FindChild("SignEd").gameObject;
            m_checkButton = rootTransform.FindChild("SignButton").gameObject;
            m_checkButtonLab = m_checkButton.transform.FindChild("Label").GetComponent<UILabel>();
            m_checkButtonSpr = m_checkButton.transform.FindChild("Background").GetComponent<UISprite>();

            InitSignReward();
            InitSignOtherReward();
            InitAllSignInfo();
            SortAwardItem();

            // A normal sign sends the message and opens the reward popup right away, without
            // waiting for the server's reply. The refresh arrives later through
            // AttributeChangeInt.
            UIEventListener.Get(m_checkButton).onClick += delegate (GameObject _go)
            {
                if (signState == SignState.CanSign)
                {
                    Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_SignIn());
                    SignItemShow();
                }
                else if (signState == SignState.ReplenishSign)
                {
                    // A replenish sign first asks for confirmation. The diamond check runs only
                    // when the player confirms.
                    ButtonInformation sure = new ButtonInformation();
                    sure.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                    sure.buttonFunc = delegate ()
                    {
                        PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
                        // The cost comes from the goods value named signInCost, or 10 if it is not
                        // found, and is read again at confirm time.
                        int cost = Goods.GoodsValue.GetInt("signInCost", 10);
                        int diamond = player.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
                        int bindDiamond = player.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);
                        // Each balance is checked on its own, never their sum. Example: cost 10
                        // with 6 diamonds and 6 bound diamonds is refused.
                        if (cost <= diamond || cost <= bindDiamond)
                        {
                            Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_SignIn());
                            SignItemShow();
                        }
                        else
                        {
                            string msg = TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
                            msg = string.Format(msg, cost);
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg);
                        }
                    };
                    ButtonInformation cancel = new ButtonInformation();
                    cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                    // The prompt reads the cost separately from the confirm handler, so both show
                    // the same configured value only while that value stays unchanged.
                    string erroText = string.Format(TextManager.GetText_S(TextDef.checkIn_rewardCost), Goods.GoodsValue.GetInt("signInCost", 10));
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, erroText, sure, cancel);
                }
            };

            // Paired with the removal in OnPreDestroy, so that a destroyed panel no longer
            // receives attribute changes.
            Game.Sig.property.slot_AttributeChange_int += AttributeChangeInt;
        }

        protected override void OnPreDestroy()
        {
            Game.Sig.property.slot_AttributeChange_int -= AttributeChangeInt;
        }

        /// <summary>
        /// Ignores changes for any character other than the local player. A sign-in change rebuilds
        /// everything and re-reads the claimed bits from persistent data. A reward change only
        /// rebuilds the rows and applies the new bits.
        /// </summary>
        private void AttributeChangeInt(PelnoTra.Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            if (owner != null && owner.IsLocalPlayer())
            {
                switch (type)
                {
                    case RolebaseAttribute.PriProp_DailySignIn:                        
                        // SetSignInfo uses the incoming value. InitSignOtherReward then recomputes
                        // signAllDays and canSignDays from the persistent props, so the row
                        // buttons use the stored value.
                        SetSignInfo(value);
                        InitSignReward();
                        InitSignOtherReward();
                        SetSignReward(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_DailySignInReward));
                        SortAwardItem();
                        break;

                    case RolebaseAttribute.PriProp_DailySignInReward:
                        InitSignOtherReward();
                        SetSignReward(value);
                        SortAwardItem();
                        break;
                }
            }
        }

        /// <summary>
        /// Rows are stacked downward 120 units apart, with the first sorted row at y = 0.
        /// </summary>
        private void SortAwardItem()
        {
            listRewardInfo.Sort(CompareInfo);
            for (int i = 0; i < listRewardInfo.Count; i++)
            {
                listRewardInfo[i].trs.localPosition = new Vector3(0, -120 * i, 0);
            }
        }

        /// <summary>
        /// Swapping the arguments negates the result. List.Sort is not stable, so tiers that
        /// compare as equal may come out in any order.
        /// </summary>
        private int CompareInfo(RewardInfo a , RewardInfo b)
        {
            // Unclaimed tiers come before claimed ones, and within each group tiers are ordered by
            // ascending day. Example: claimed 7, unclaimed 15 and unclaimed 3 sort to 3, 15, 7.
            if (a.geted == b.geted)
            {
                if(a.day < b.day)
                {
                    return -1;
                }
                else
                {
                    return a.day > b.day ? 1 : 0;
                }
            }
            else
            {
                if (b.geted)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Maps Check to 1, UnCheck to 2, and every other CheckState to 3.
        /// </summary>
        private int GetCheckStateNum(CheckState type)
        {
            if (type == CheckState.Check)
                return 1;
            else if (type == CheckState.UnCheck)
                return 2;
            else
                return 3;
        }

         //初始化签到信息
        private void InitAllSignInfo()
        {
            // If the persistent props are null, nothing is set: signState stays as it was and the
            // rows keep their current flags.
            PelnoTra.RolePropertyComponent roleProps = PelnoTra.LPersistentData.props;
            if (roleProps != null)
            {
                SetSignInfo(roleProps.GetBaseProp<int>(RolebaseAttribute.PriProp_DailySignIn));                
                SetSignReward(roleProps.GetBaseProp<int>(RolebaseAttribute.PriProp_DailySignInReward));
            }
        }

         //判断是否可签到
        private void SetSignInfo(int value)
        {    
            // Updates the state and both counters together, then styles the button. Only the
            // None/default case hides the button and shows the signed label.
            signState = GetSignState(value, out signAllDays,out canSignDays);
            switch (signState)
            {
                case SignState.CanSign:
                    m_checkButton.SetActive(true);
                    m_checkedLab.SetActive(false);
                    m_checkButtonSpr.color = Color.white;
                    m_checkButtonLab.text = TextManager.GetText_S(TextDef.checkIn_everyBtn);
                    break;
                case SignState.ReplenishSign:
                    m_checkButton.SetActive(true);
                    m_checkedLab.SetActive(false);
                    m_checkButtonSpr.color = Color.white;
                    m_checkButtonLab.text = TextManager.GetText_S(TextDef.checkIn_replenishSign);
                    break;
                default:
                    m_checkButton.SetActive(false);
                    m_checkedLab.SetActive(true);
                    m_checkButtonSpr.color = Color.gray;
                    m_checkButtonLab.text = TextManager.GetText_S(TextDef.checkIn_replenishSign);
                    break;
            }
            
            // The label template receives signAllDays as argument 0 and canSignDays as argument 1.
            m_signInfoLab.text = string.Format(TextManager.GetText_S(TextDef.checkIn_signInfo), signAllDays, canSignDays);
        }
        
         //填充累积签到信息
        private void SetSignReward(int value)
        {
            // Walks this month's tiers. Each tier updates its row through rewardInfos, then the
            // flag is copied onto the row at the same position in listRewardInfo. This requires
            // listRewardInfo to hold at least as many rows as the config list has entries.
            List<Database.Cfgmonthly_signinaward> list = Database.Cfgmonthly_signinaward.GetByMonth(GameTime.GetCurDateTime.Month);
            if (list != null)
            {
                for (int i = 0;i < list.Count; i++)
                {
                    Database.Cfgmonthly_signinaward info = list[i];
                    if(info != null)
                    {
                        SetSignRewardState(value, info.total);
                        listRewardInfo[i].geted = rewardInfos[info.total].geted;
                    }
                }
            }
        }

         //设置累积签到信息，显示领取或已领取Icon
        private void SetSignRewardState(int value, int days)
        {
            // Bit (days - 1) of value marks the tier as claimed. Example: days 7 tests bit 6, so
            // value 0x40 makes the tier claimed. A tier with days ≤ 0 is ignored, and a positive
            // days with no row in rewardInfos throws at the dictionary indexer.
            if(days > 0)
            {
                var isGeted = (value >> (days - 1) & 1) == 1;
                var rewardInfo = rewardInfos[days];
                if (rewardInfo != null)
                {
                    rewardInfo.getedLabelObj.SetActive(isGeted);
                    rewardInfo.getButtonObj.SetActive(!isGeted);
                    rewardInfos[days].geted = isGeted;
                }
            }
        }

        /// <summary>
        /// Reads only the first check-in entry from WelfareManager. If that entry or its item list
        /// is missing, signItemList is left as it was.
        /// </summary>
        private void InitSignReward()
        {
            List<Network.Messages.SignItem> list = null;
            const int nBaseIndex = 0;
            var signIns = Singleton<WelfareManager>.Instance.m_checkInInfo;
            if (signIns != null && signIns[nBaseIndex] != null && (list = signIns[nBaseIndex].m_itemList) != null)
            {
                signItemList.Clear();
                GameObject tempObj = rootTransform.FindChild("SignReward/Goods").gameObject;
                int index = 0;
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // The layout index only advances when a tip object is created, so failed
                        // items leave no gap: the nth created item sits at x = 90·(n-1).
                        GameObject obj = ItemSet.SetTipsItem(tempObj, list[i].m_itemID, list[i].m_itemNumber, false, true, false);
                        if (obj != null)
                        {
                            obj.transform.localPosition = new Vector3(90 * index, 0, 0);
                            index += 1;
                        }

                        ShowItemInfo temp = new ShowItemInfo();
                        temp.id = list[i].m_itemID;
                        // The count is cast to ushort, so counts above 65535 wrap in the popup
                        // data.
                        temp.num = (ushort)list[i].m_itemNumber;
                        temp.isBind = 0;
                        int itemId = (int)list[i].m_itemID;
                        // Ids below 30000 take their quality from the item table, and all others
                        // from the equipment table.
                        if (itemId < 30000)
                        {
                            var itemCfg = Database.Cfgitem.GetFromDict(itemId);
                            temp.quality = (byte)itemCfg.quality;
                        }
                        else
                        {
                            var equipCfg = Database.Cfgequipment.GetFromDict(itemId);
                            temp.quality = (byte)equipCfg.QualityType;
                        }
                        signItemList.Add(temp);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the template by zero scale and refreshes the counters from persistent props. It
        /// then sorts the tiers, destroys and recreates every row, wires each claim button, and
        /// finally lays out the rows and resets the scroll view.
        /// </summary>
        private void InitSignOtherReward()
        {
            GameObject parent = rootTransform.FindChild("SignOtherReward").gameObject;
            GameObject tempObj = parent.transform.FindChild("Reward").gameObject;
            tempObj.transform.localScale = Vector3.zero;

            PelnoTra.RolePropertyComponent roleProps = PelnoTra.LPersistentData.props;
            if (roleProps != null)
            {
                GetSignState(roleProps.GetBaseProp<int>(RolebaseAttribute.PriProp_DailySignIn), out signAllDays, out canSignDays);
            }

            List<Database.Cfgmonthly_signinaward> arr = Database.Cfgmonthly_signinaward.GetByMonth(GameTime.GetCurDateTime.Month);
            if (arr != null)
            {
                int arrCount = 0;
                // Bubble sort ascending by total, done in place on the returned list. A pair
                // involving a null entry is never swapped.
                for (int i = 0; i < arr.Count - 1; i++)
                {
                    for (int j = 0; j < arr.Count - i - 1; j++)
                    {
                        if (arr[j] != null && arr[j + 1] != null && arr[j].total > arr[j + 1].total)
                        {
                            Database.Cfgmonthly_signinaward temp = arr[j];
                            arr[j] = arr[j + 1];
                            arr[j + 1] = temp;
                        }
                    }
                }

                // Old row objects are destroyed before the list is cleared. Without this, each
                // refresh would stack duplicate rows under the parent.
                for(int i=0;i< listRewardInfo.Count; i++)
                {
                    UnityEngine.Object.Destroy(listRewardInfo[i].obj);
                }
                listRewardInfo.Clear();

                for (int i = 0; i < arr.Count; i++)
                {
                    Database.Cfgmonthly_signinaward info = arr[i];
                    if(info != null)
                    {
                        GameObject obj = NGUITools.AddChild(parent, tempObj);
                        if (obj != null)
                        {
                            int index = 0;
                            RewardInfo rewardInfo = new RewardInfo(obj);
                            rewardInfo.day = info.total;
                            rewardInfos[info.total] = rewardInfo;
                            listRewardInfo.Add(rewardInfo);
                            
                            rewardInfo.amountLab.text = string.Format(TextManager.GetText_S(TextDef.checkIn_rewardDays), info.total.ToString());
                            UIEventListener eventListener = UIEventListener.Get(rewardInfo.getButtonObj);
                            // A tier is claimable once signAllDays reaches its total. Example:
                            // total 7 with signAllDays 5 gets a disabled collider and a gray
                            // sprite.
                            bool isCanGet = signAllDays < info.total?false:true;
                            var boxColider = rewardInfo.getButtonObj.GetComponent<BoxCollider>();
                            var sprite = rewardInfo.getButtonObj.GetComponent<UISprite>();
                            if(boxColider!=null)
                                boxColider.enabled = isCanGet;
                            if (sprite)
                                sprite.color = isCanGet ? Color.white : Color.gray;
                            // The total is stored as a byte and read back on click, so totals
                            // above 255 would wrap.
                            eventListener.parameter = (byte)info.total;
                            eventListener.onClick += delegate (GameObject _go)
                            {
                                byte curReward = (byte)UIEventListener.Get(_go).parameter;
                                // The check runs again at click time against the current
                                // signAllDays. A short tier shows how many days are missing, for
                                // example 7 - 5 = 2.
                                if (curReward <= signAllDays)
                                {
                                    Network.Messages.U2GS_AccuReward temp = new Network.Messages.U2GS_AccuReward();
                                    temp.m_id = curReward;
                                    Network.Networker.Instance.SendMessage(temp);
                                    // The popup opens right after the claim is sent, before any
                                    // server reply. The claimed flag changes only when the reward
                                    // property update arrives.
                                    OtherItemShow(info);
                                }
                                else
                                {
                                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.checkIn_rewardPrompt), curReward - signAllDays));
                                }                                
                            };

                            index = 0;
                            // All five slots share one index, so the items that are shown sit 90
                            // units apart with no gaps where a slot is empty.
                            AddItems(rewardInfo.goodsParentTrs, info.item1, info.num1, info.tpye1, ref index);
                            AddItems(rewardInfo.goodsParentTrs, info.item2, info.num2, info.tpye2, ref index);
                            AddItems(rewardInfo.goodsParentTrs, info.item3, info.num3, info.tpye3, ref index);
                            AddItems(rewardInfo.goodsParentTrs, info.item4, info.num4, info.tpye4, ref index);
                            AddItems(rewardInfo.goodsParentTrs, info.item5, info.num5, info.tpye5, ref index);
                            arrCount += 1;
                        }
                    }
                }
            }
            SortAwardItem();
            parent.GetComponent<UIScrollView>().ResetPosition();
        }
        /// <summary>
        /// A slot is skipped unless both its id and its count are positive.
        /// </summary>
        private void AddItems(Transform parent, int itemId,int itemNum, int effect,ref int index)
        {
            if (itemId > 0 && itemNum > 0)
            {
                int i = (int)itemId;
                var ui = ItemSet.SetTipsItem(parent.gameObject, i, (uint)itemNum, false, true, false);
                if (ui != null)
                {
                    ui.transform.localPosition = new Vector3(90 * index, 0, 0);
                    index += 1;
                }
            }
        }
        /// <summary>
        /// Opens whatever signItemList held after the last InitSignReward, even if it is empty.
        /// </summary>
        private void SignItemShow()
        {
            if (signItemList != null)
            {
                ItemShowPanel.OpenWithList(signItemList, false, 0, true);
            }
        }
        /// <summary>
        /// Builds the popup list from the five config slots, keeping any slot whose id is nonzero.
        /// The row itself shows a slot only when both id and count are positive, so the popup can
        /// include a slot the row does not display.
        /// </summary>
        private void OtherItemShow(Database.Cfgmonthly_signinaward info)
        {
            if(info == null)
            {
                return;
            }
            List<ShowItemInfo> otherItemList = new List<ShowItemInfo>();
            if (info.item1 != 0)
            {
                ShowItemInfo temp = new ShowItemInfo();
                temp.id = (uint)info.item1;
                temp.num = (ushort)info.num1;
                temp.isBind = 0;
                int itemId = info.item1;
                // Same split as InitSignReward: ids below 30000 use the item table for quality,
                // and the rest use the equipment table.
                if (itemId < 30000)
                {
                    var itemCfg = Database.Cfgitem.GetFromDict(itemId);
                    temp.quality = (byte)itemCfg.quality;
                }
                else
                {
                    var equipCfg = Database.Cfgequipment.GetFromDict(itemId);
                    temp.quality = (byte)equipCfg.QualityType;
                }
                otherItemList.Add(temp);
            }
            if (info.item2 != 0)
            {
                ShowItemInfo temp = new ShowItemInfo();
                temp.id = (uint)info.item2;
                temp.num = (ushort)info.num2;
                temp.isBind = 0;
                int itemId = info.item2;
                if (itemId < 30000)
                {
                    var itemCfg = Database.Cfgitem.GetFromDict(itemId);
                    temp.quality = (byte)itemCfg.quality;
                }
                else
                {
                    var equipCfg = Database.Cfgequipment.GetFromDict(itemId);
                    temp.quality = (byte)equipCfg.QualityType;
                }
                otherItemList.Add(temp);
            }
            if (info.item3 != 0)
            {
                ShowItemInfo temp = new ShowItemInfo();
                temp.id = (uint)info.item3;
                temp.num = (ushort)info.num3;
                temp.isBind = 0;
                int itemId = info.item3;
                if (itemId < 30000)
                {
                    var itemCfg = Database.Cfgitem.GetFromDict(itemId);
                    temp.quality = (byte)itemCfg.quality;
                }
                else
                {
                    var equipCfg = Database.Cfgequipment.GetFromDict(itemId);
                    temp.quality = (byte)equipCfg.QualityType;
                }
                otherItemList.Add(temp);
            }
            if (info.item4 != 0)
            {
                ShowItemInfo temp = new ShowItemInfo();
                temp.id = (uint)info.item4;
                temp.num = (ushort)info.num4;
                temp.isBind = 0;
                int itemId = info.item4;
                if (itemId < 30000)
                {
                    var itemCfg = Database.Cfgitem.GetFromDict(itemId);
                    temp.quality = (byte)itemCfg.quality;
                }
                else
                {
                    var equipCfg = Database.Cfgequipment.GetFromDict(itemId);
                    temp.quality = (byte)equipCfg.QualityType;
                }
                otherItemList.Add(temp);
            }
            if (info.item5 != 0)
            {
                ShowItemInfo temp = new ShowItemInfo();
                temp.id = (uint)info.item5;
                temp.num = (ushort)info.num5;
                temp.isBind = 0;
                int itemId = info.item5;
                if (itemId < 30000)
                {
                    var itemCfg = Database.Cfgitem.GetFromDict(itemId);
                    temp.quality = (byte)itemCfg.quality;
                }
                else
                {
                    var equipCfg = Database.Cfgequipment.GetFromDict(itemId);
                    temp.quality = (byte)equipCfg.QualityType;
                }
                otherItemList.Add(temp);
            }
            // The list was created above, so this test always passes and the popup opens even when
            // no slot produced an item.
            if (otherItemList != null)
            {
                ItemShowPanel.OpenWithList(otherItemList, false, 0 , true);
            }
        }
    }
}
