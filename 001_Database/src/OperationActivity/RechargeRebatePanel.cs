/*
 * Shows a recharge activity, either cumulative recharge or recharge rebate, as a list of reward
 * rows. Initialize fetches the activity entries for one type from OperationActivityManager and
 * stores the player's progress in a static field. It loads the title art and writes the time
 * range, then DivideInfo sorts each entry into one of three state lists ordered by id.
 * MainListShow draws rows from those lists, reusing existing child rows. While the panel is
 * enabled, it listens for player-info updates and redraws on a matching type; claim buttons send
 * RequestGetGift with their business id.
 */
using Common;
using Network.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OperationActivity
{
    public class RechargeRebatePanel : MonoBehaviour
    {
        /// <summary>
        /// Row states; MainListShow draws CanGet rows first, then CannotGet, then Getted.
        /// </summary>
        public enum ActivityState
        {
            CannotGet,
            CanGet,
            Getted
        }

        private UITexture m_titleBG;
        private UITexture m_title;
        private UILabel m_time;
        private Transform m_list;
        private Transform m_node;
        private Transform m_itemNode;
        private GameObject m_RechargeBtn;

        /// <summary>
        /// Entries for m_curType as returned by the manager; may be null, in which case Initialize
        /// and OnPlayerInfoChange stop before any classification.
        /// </summary>
        private List<OperationActivityInfo> m_curInfoList = new List<OperationActivityInfo>();
        public OperationActivityType m_curType = OperationActivityType.CumulativeRecharge;

        /// <summary>
        /// Static, so every instance of this panel shares one progress record; GetActivityState
        /// reads only this field, so it must be assigned before DivideInfo runs.
        /// </summary>
        public static GS2U_BusinessPlayerInfo m_curPlayerInfo;

        /// <summary>
        /// Unix epoch converted to local time; server start and end values are seconds added to it,
        /// so 3600 gives 01:00 on that local date.
        /// </summary>
        DateTime zero = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

        /// <summary>
        /// Rebuilt from scratch on every DivideInfo call, so repeated refreshes never accumulate
        /// duplicates.
        /// </summary>
        private List<OperationActivityInfo> m_curCannotGetList;
        private List<OperationActivityInfo> m_curCanGetList;
        private List<OperationActivityInfo> m_curGettedList;

        private string[] textureName = new string[] { "Tittle_1", "Tittle_2" };//特惠活动标题贴图名（区分充值特惠和充值返利）

        /// <summary>
        /// Finds children by fixed path, so renaming any of these objects in the prefab breaks this
        /// lookup.
        /// </summary>
        void Awake()
        {
            m_titleBG = transform.Find("TitleBG").GetComponent<UITexture>();
            m_title = transform.Find("TitleBG/Title").GetComponent<UITexture>();
            m_time = m_titleBG.transform.Find("Time").GetComponent<UILabel>();
            m_RechargeBtn = transform.Find("RechargeBtn").gameObject;
            m_list = transform.Find("Rewards/List");
            m_node = m_list.Find("Copy");
            m_itemNode = m_node.Find("List/tmp");
            // The row template "Copy" and item template "tmp" are hidden so only their clones are
            // visible; later code reads rows and items from child index 1 onward, treating index 0
            // as the template.
            m_node.gameObject.SetActive(false);
            m_itemNode.gameObject.SetActive(false);
            UIEventListener.Get(m_RechargeBtn).onClick += OnRecharge;
        }

        void OnEnable()
        {
            // Subscribing here and removing the handler in OnDisable means updates are only
            // applied while the panel is active.
            Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack += OnPlayerInfoChange;
        }

        void OnDisable()
        {
            Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack -= OnPlayerInfoChange;
        }

        public void Initialize(OperationActivityType type, GS2U_BusinessPlayerInfo list)
        {
            // Rows are hidden before the null check, so an activity with no data leaves an empty
            // list and keeps the previous player info.
            PanelTool.HideAllChild(m_list);
            m_curType = type;
            m_curInfoList = Singleton<OperationActivityManager>.Instance.GetDataByType(type);
            if (m_curInfoList == null) return;
            m_curPlayerInfo = list;

            // Fixed title and background art is requested first; the loads from m_pic below target
            // the same textures, and whichever callback lands last is what shows.
            string spriteName = type == OperationActivityType.CumulativeRecharge ? textureName[0] : textureName[1];
            LoadTexture(m_titleBG, "Textures/Recharge/Title_0");
            LoadTexture(m_title, "Textures/Recharge/" + spriteName);

            // m_pic must hold at least two '|'-separated parts: index 0 is the title image, index
            // 1 the background.
            string[] textures = m_curInfoList[0].business.m_pic.Split('|');

            // picType 1 means the parts are local file paths read through the coroutine; any other
            // value treats them as names under Textures/Recharge.
            if(m_curInfoList[0].business.m_picType == 1)
            {
                StartCoroutine(LoadLocalTexture(m_title, textures[0]));
                StartCoroutine(LoadLocalTexture(m_titleBG, textures[1]));                
            }
            else
            {
                LoadTexture(m_title, "Textures/Recharge/" + textures[0]);
                LoadTexture(m_titleBG, "Textures/Recharge/" + textures[1]);
            }

            DateTime startTime = zero.AddSeconds(m_curInfoList[0].business.m_startTime);
            DateTime endTime = zero.AddSeconds(m_curInfoList[0].business.m_endTime);
            // The localized text acts as the format for arguments 0 and 1 (month and day), and the
            // appended part prints hour and minute zero-padded, so 9:05 becomes "09:05".
            string beginText = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.friend_14) + "{2:D2}:{3:D2}", startTime.Month, startTime.Day, startTime.Hour, startTime.Minute);
            string endText = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.friend_14) + "{2:D2}:{3:D2}", endTime.Month, endTime.Day, endTime.Hour, endTime.Minute);

            m_time.gameObject.SetActive(true);
            m_time.text = beginText + "~" + endText;
            // Red for cumulative recharge, blue for every other type.
            m_time.color = type == OperationActivityType.CumulativeRecharge ? new Color(1, 0.137f, 0.137f) : new Color(0, 0.502f, 1);

            Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673665u);
            // The recharge button is hidden here, so the click handler added in Awake only runs if
            // something else shows the button again.
            m_RechargeBtn.gameObject.SetActive(false);
            
            // DivideInfo must run first, because MainListShow reads the three lists it builds.
            DivideInfo();
            MainListShow();
        }

        //加载本地图片
        public IEnumerator LoadLocalTexture(UITexture mTexture, string filePath)
        {
            WWW www = new WWW("file://" + filePath); //Texture
            yield return www;
            if(mTexture != null)
            {
                mTexture.mainTexture = www.texture;
            }
            else
            {
                UnityEngine.Object.Destroy(www.texture);
            }
        }

        private void LoadTexture(UITexture bgTexture, string path)
        {
            // The texture is applied only if both the target widget and a Texture2D result exist;
            // otherwise the result is unloaded.
            TextureLoader.AsyncLoadTexture(path, (retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (bgTexture != null && tex != null)
                {
                    bgTexture.mainTexture = tex;
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
            }, 0);
        }

        //已经领取的返利类型活动在服务器请求自动加成，这里需要判断值
        public static ActivityState GetActivityState(Business curBusiness, OperationActivityType type)
        {
            // Claimed before the threshold checks: the player's claim count for this business is
            // compared with the allowed count first, then the type-specific threshold decides
            // CanGet versus CannotGet. With no player info every entry is CannotGet, and types
            // other than the two handled also fall through to CannotGet.
            uint costValue = 0;

            if (m_curPlayerInfo == null)
            {
                return ActivityState.CannotGet;
            }
            if (m_curPlayerInfo.m_claimNum != null)
            {
                // If several records share the id, the last one in the list wins.
                m_curPlayerInfo.m_claimNum.ForEach((go) => 
                {
                    if (go.m_id == curBusiness.m_id)
                    {
                        costValue = go.m_claimNum;
                    }
                });
            }

            // With m_claimNum 1, a claimed count of 1 returns Getted and 0 goes on to the
            // threshold; an m_claimNum of 0 makes every entry Getted, since 0 >= 0.
            if (costValue >= curBusiness.m_claimNum) //达成条件与领取次数比较
            {
                return ActivityState.Getted;
            }
            //累计充值类型达成条件不匹配是特殊情况，所以单分出一个else if

            if (type == OperationActivityType.CumulativeRecharge)
            {
                // Total recharged gold against the entry's threshold, e.g. 600 against 500 is
                // CanGet and 300 against 500 is CannotGet.
                if (m_curPlayerInfo.m_claimGold >= curBusiness.m_claimGold)
                {
                    return ActivityState.CanGet;
                }
                else
                {
                    return ActivityState.CannotGet;
                }
            }
            else if (type == OperationActivityType.RechargeRebate)
            {
                // Stays 0 when the player has no record for this coin type, so any positive
                // threshold gives CannotGet.
                uint value = 0;
                if (m_curPlayerInfo.m_claimConsume != null)
                {
                    m_curPlayerInfo.m_claimConsume.ForEach((go) =>
                    {
                        if (go.m_coinType == curBusiness.m_claimConsumeType)
                        {
                            value = go.m_value;
                        }
                    });
                }
                if (value >= curBusiness.m_claimConsume)
                {
                    return ActivityState.CanGet;
                }
                else
                {
                    return ActivityState.CannotGet;
                }
            }
            return ActivityState.CannotGet;
        }

        private void DivideInfo()
        {
            m_curCanGetList = new List<OperationActivityInfo>();
            m_curCannotGetList = new List<OperationActivityInfo>();
            m_curGettedList = new List<OperationActivityInfo>();

            m_curInfoList.ForEach((info) =>
            {
                ActivityState state = GetActivityState(info.business, m_curType);
                switch (state)
                {
                    case ActivityState.CanGet:
                        {
                            m_curCanGetList.Add(info);
                            break;
                        }
                    case ActivityState.CannotGet:
                        {
                            m_curCannotGetList.Add(info);
                            break;
                        }
                    case ActivityState.Getted:
                        {
                            m_curGettedList.Add(info);
                            break;
                        }
                }
            });
            //根据活动Id进行排序，服务器读表顺序就是Id顺序
            m_curCanGetList.Sort(SortInfo);
            m_curCannotGetList.Sort(SortInfo);
            m_curGettedList.Sort(SortInfo);
        }

        /// <summary>
        /// Subtracts as uint and then casts: ids 5 and 3 give 2, while 3 and 5 wrap to 4294967294,
        /// which casts to -2, so the order holds as long as ids differ by less than the int range.
        /// </summary>
        int SortInfo(OperationActivityInfo r1, OperationActivityInfo r2)
        {
            return (int)(r1.business.m_id - r2.business.m_id);
        }

        /// <summary>
        /// listId is the row's position across all three lists combined; row objects are taken from
        /// child listId+1, and a new clone of the template is made only when the list has too few
        /// children.
        /// </summary>
        private void EveryNodeShow(OperationActivityInfo curInfo, int listId, ActivityState state)
        {
            Business curBusiness = curInfo.business;
            //业务ID
            uint businessID = curBusiness.m_id;
            //奖励列表
            List<Item> curItemList = curInfo.itemList;

            GameObject nodeObj = null;

            //遍历目前子节点，存在就获取，不存在就新创建
            if (listId + 1 < m_list.childCount)
            {
                nodeObj = m_list.GetChild(listId + 1).gameObject;
            }
            else
            {
                nodeObj = NGUITools.AddChild(m_list.gameObject, m_node.gameObject);
            }

            // The BG object shows only on odd positions (1, 3, 5...), giving alternating row
            // backgrounds.
            nodeObj.SetActive(true);
            //背景颜色
            nodeObj.transform.Find("BG").gameObject.SetActive(listId % 2 == 1);

            //累计充值左半边
            if (m_curType == OperationActivityType.CumulativeRecharge)
            {
                // Progress reads like "(300/500)"; m_des is a format string receiving the
                // threshold as {0} and this progress text as {1}.
                string progress = "(" + (m_curPlayerInfo != null ? m_curPlayerInfo.m_claimGold.ToString() : "0") + "/" + curBusiness.m_claimGold + ")";
                nodeObj.transform.Find("LeftInfo/Describe").GetComponent<UILabel>().text = string.Format(curBusiness.m_des, curBusiness.m_claimGold, progress);
            }
            else if (m_curType == OperationActivityType.RechargeRebate)
            {
                // Same coin-type lookup as GetActivityState, with 0 when there is no player info
                // or no matching record.
                uint value = 0;
                if (m_curPlayerInfo != null && m_curPlayerInfo.m_claimConsume != null)
                {
                    m_curPlayerInfo.m_claimConsume.ForEach((go) =>
                    {
                        if (go.m_coinType == curBusiness.m_claimConsumeType)
                        {
                            value = go.m_value;
                        }
                    });
                }
                string progress = "(" + value + "/" + curBusiness.m_claimConsume + ")";
                nodeObj.transform.Find("LeftInfo/Describe").GetComponent<UILabel>().text = string.Format(curBusiness.m_des, curBusiness.m_claimConsume, progress);
            }

            //奖励列表
            GameObject listObj = nodeObj.transform.Find("List").gameObject;
            // Existing item slots are hidden, then slot i+1 is reused for item i; extra items
            // clone the item template.
            PanelTool.HideAllChild(listObj.transform);
            for (int i = 0; i < curItemList.Count; i++)
            {
                if (i + 1 < listObj.transform.childCount)
                {
                    AddItemList(listObj, curItemList[i].itemId, curItemList[i].itemNum, listObj.transform.GetChild(i + 1));
                }
                else
                {
                    AddItemList(listObj, curItemList[i].itemId, curItemList[i].itemNum);
                }
            }
            ResetGridOrScrollView(listObj.transform);

            // The object named NotGet is the one shown and clickable in the CanGet state, while
            // the CanGet object is shown for CannotGet.
            UIButtonDefine NotGetButton = nodeObj.transform.Find("LeftInfo/NotGet").GetComponent<UIButtonDefine>();
            GameObject CanGetObj = nodeObj.transform.Find("LeftInfo/CanGet").gameObject;
            GameObject GetedObj = nodeObj.transform.Find("LeftInfo/Geted").gameObject;

            switch (state)
            {
                case ActivityState.CanGet:
                    {
                        GetedObj.SetActive(false);
                        CanGetObj.SetActive(false);
                        NotGetButton.gameObject.SetActive(true);
                        // The id is stored as a boxed uint; ClickGet unboxes it with a uint cast,
                        // so both sides must keep that type.
                        UIEventListener.Get(NotGetButton.gameObject).parameter = businessID;
                        // Assigned with = rather than +=, so reused rows keep a single handler.
                        UIEventListener.Get(NotGetButton.gameObject).onClick = ClickGet;
                        break;
                    }
                case ActivityState.CannotGet:
                    {
                        GetedObj.SetActive(false);
                        CanGetObj.SetActive(true);
                        NotGetButton.gameObject.SetActive(false);
                        break;
                    }
                case ActivityState.Getted:
                    {
                        GetedObj.SetActive(true);
                        CanGetObj.SetActive(false);
                        NotGetButton.gameObject.SetActive(false);
                        break;
                    }
            }
        }

        private void AddItemList(GameObject list, int itemId, int itemNum, Transform node = null)
        {
            // A zero id or count, or an id with no config entry, adds nothing; a reused slot stays
            // hidden, and later items still map to their own slot index.
            if (itemId == 0 || itemNum == 0)
            {
                return;
            }
            Database.Cfgitem cfgItem = Database.Cfgitem.Get(itemId);
            if (cfgItem == null)
            {
                return;
            }
            Transform itemTran = node == null ? NGUITools.AddChild(list, m_itemNode.gameObject).transform : node;
            itemTran.gameObject.SetActive(true);
            UISprite icon = itemTran.Find("icon").GetComponent<UISprite>();
            UILabel numLabel = itemTran.Find("num").GetComponent<UILabel>();
            numLabel.text = itemNum.ToString();
            UIResourPath.SetAllIcon(ResourceType.Item, icon, cfgItem.iconPath.ToString());
            UISprite iconBg = itemTran.Find("iconBg").GetComponent<UISprite>();
            UIResourPath.SetQualityBgGrid(iconBg, cfgItem.quality);
            // Only the id is stored on the icon background, which is all ClickItem needs to open
            // item tips.
            Goods.ItemInfo itemInfo = new Goods.ItemInfo();
            itemInfo.m_id = (uint)cfgItem.id;
            UICustomDataHolder.Get(iconBg.gameObject).data = itemInfo;
            UIEventListener.Get(iconBg.gameObject).onClick = ClickItem;
        }

        //单页面列表显示
        private void MainListShow()
        {
            // count carries on across the three loops, so rows run claimable, then unclaimable,
            // then claimed, each group ordered by id.
            int count = 0;
            //将可以领取的显示到上面
            for (int i = 0; i < m_curCanGetList.Count; i++)
            {
                EveryNodeShow(m_curCanGetList[i], count, ActivityState.CanGet);
                count++;
            }
            //将不可以领取的显示到中间
            for (int i = 0; i < m_curCannotGetList.Count; i++)
            {
                EveryNodeShow(m_curCannotGetList[i], count, ActivityState.CannotGet);
                count++;
            }
            //将已经领取的显示到最下面
            for (int i = 0; i < m_curGettedList.Count; i++)
            {
                EveryNodeShow(m_curGettedList[i], count, ActivityState.Getted);
                count++;
            }
            // The outer list is repositioned only after every row and its items are laid out.
            ResetGridOrScrollView(m_list);
        }

        private void ResetGridOrScrollView(Transform list)
        {
            if (list == null) return;
            // Grid layout is applied before the scroll view resets, so the reset uses the new row
            // positions.
            UIGrid grid = list.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
            UIScrollView scrollView = list.GetComponent<UIScrollView>();
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }
        }

        private void ClickItem(GameObject obj)
        {
            // The data must derive from GoodsInfoBase; anything else is ignored.
            Goods.GoodsInfoBase m_info = UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase;
            if (m_info != null)
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)m_info.m_id, obj, true, null, null, null, true);
        }

        private void OnRecharge(GameObject go)
        {
            // Opens a cash recharge purchase request from the panel's recharge button.
            RechargeData.RequstBuy("", TRechargeType.cash, true);
        }

        //领取回调函数
        private void ClickGet(GameObject obj)
        {
            if (UIEventListener.Get(obj) == null)
            {
                return;
            }
            // Sends only the business id; the display changes when the manager later raises
            // OnPlayerBusinessInfoBack.
            Singleton<OperationActivityManager>.Instance.RequestGetGift((uint)UIEventListener.Get(obj).parameter);
        }

        private void OnPlayerInfoChange(OperationActivityType type, GS2U_BusinessPlayerInfo info)
        {
            // Updates for other activity types are ignored.
            if(type == m_curType)
            {
                m_curPlayerInfo = info;
                // The entry list is not reloaded, so the row count is unchanged and each existing
                // row is redrawn in place with its new state.
                if (m_curInfoList == null) return;
                DivideInfo();
                MainListShow();
            }
        }

    }
}
