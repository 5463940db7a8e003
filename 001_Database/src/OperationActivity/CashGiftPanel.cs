/*
 * Shows a purchasable gift panel in one of two modes: a single online promotion offer, or a sorted
 * list of cash gift bags. OpenCashPanel runs first: it checks gates, caches activity data in
 * static fields, sends a business-info request and subscribes ReceivePlayerData. The panel opens
 * only when that reply arrives. ReceivePlayerData stores the reply in PlayerInfo and calls Open,
 * which leads to OnUIResLoaded building the mode chosen by isfrist. Later gift-bag replies rebuild
 * an open list through Clear and IntiListPanel, while a per-player date and the promot_ishow pref
 * decide whether the promotion may appear again today.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using System;
using Network;
using Network.Messages;
using Locale;

namespace OperationActivity
{
    /// <summary>
    /// Most fields are static because OpenCashPanel and ReceivePlayerData are static and run before
    /// an instance exists; the instance reads them when its resources load.
    /// </summary>
    public class CashGiftPanel : UIScene
    {
        /// <summary>
        /// Latest purchase reply from the server. IntiOnePanel, IntiListPanel and OnClick_Buy read
        /// its claim counts, so ReceivePlayerData sets it before calling Open.
        /// </summary>
        private static Network.Messages.GS2U_BusinessPlayerInfo PlayerInfo;
        /// <summary>
        /// True selects the single-promotion view and false the gift-bag list; set by OpenCashPanel
        /// and read by IntiPanel and Update.
        /// </summary>
        public static bool isfrist;
        Transform OnePanel;
        static Transform StaticPanel;
        /// <summary>
        /// Claim cap of the first promotion entry, refreshed on each promotion reply.
        /// </summary>
        static uint OnePanelNum;
        /// <summary>
        /// Both lists are filled by SetPanelInfo; IntiListPanel sorts ListPanelInfo in place.
        /// </summary>
        static List<OperationActivityInfo> ListPanelInfo;
        static List<OperationActivityInfo> OnePanelInfo;
        Transform ListPanel;
        GameObject listTime;
        UILabel listTimeValue;
        /// <summary>
        /// Login role id, used as the prefix of the PlayerPrefs key that holds the date the
        /// promotion switch was last flipped.
        /// </summary>
        static ulong playerid;

        /// <summary>
        /// Reuses an existing instance by reactivating it, otherwise loads the scene from its
        /// resource path; only a newly loaded instance builds its content, in OnUIResLoaded.
        /// </summary>
        public static CashGiftPanel Open()
        {
            CashGiftPanel resui = UIManager.Instance.FindUISceneByType<CashGiftPanel>(true);
            if (resui == null)
            {
                resui = UIManager.Instance.OpenScene<CashGiftPanel>("UI/Panel/OperationActivity/CashGiftPanel", false, true);
            }
            else
            {
                resui.gameObject.SetActive(true);
            }
            return resui;
        }

        public static void Close()
        {
            CashGiftPanel resui = UIManager.Instance.FindUISceneByType<CashGiftPanel>(false);
            if (resui != null)
            {
                UIManager.Instance.CloseScene(resui, true);
            }
        }

        /// <summary>
        /// Backed by the promot_ishow pref with default 1, so it reads true until something stores
        /// 0, and any stored value other than 1 reads false. The key has no player id, so every
        /// role on the device shares it.
        /// </summary>
        private static bool isshow
        {
            get
            {
                if (PlayerPrefs.GetInt("promot_ishow", 1) != 1)
                {
                    return false;
                }
                return true;
            }
            set
            {
                int intVal = value ? 1 : 0;
                PlayerPrefs.SetInt("promot_ishow",intVal);
            }
        }
    
        public override UISceneType sceneType
        {
            get
            {
                return UISceneType.Normal;
            }
        }

        /// <summary>
        /// Runs once the prefab is loaded: caches child transforms, routes both the mask and the
        /// Close button to the confirm dialog, then builds content from static data, which is why
        /// PlayerInfo and the lists must already be set.
        /// </summary>
        protected override void OnUIResLoaded()
        {
            base.OnUIResLoaded();
            OnePanel = rootTransform.FindChild("OnePanel");
            ListPanel = rootTransform.FindChild("ListPanel");
            listTime = rootTransform.Find("ListTime").gameObject;
            listTimeValue = rootTransform.Find("ListTime/time").GetComponent<UILabel>();
            StaticPanel = rootTransform.FindChild("Static");
            UIEventListener.Get(rootTransform.FindChild("Static/mask").gameObject).onClick += OnClick_Close;
            UIEventListener.Get(rootTransform.FindChild("Static/Close").gameObject).onClick += OnClick_Close;
            IntiStatic();
            IntiPanel();
        }
    
        /// <summary>
        /// After this, replies no longer reach ReceivePlayerData until OpenCashPanel subscribes it
        /// again.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (Singleton<OperationActivityManager>.Instance != null)
            {
                Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack -= ReceivePlayerData;
            }
        }

        



        /// <summary>
        /// Starts the open flow without showing anything: checks gates, caches data and asks the
        /// server for purchase info, and the panel appears in ReceivePlayerData. With isfrist true
        /// a server setting flag must be on, and promotion info is requested instead of gift-bag
        /// info.
        /// </summary>
        public static void OpenCashPanel(bool isfrist = false)
        {
            if (isfrist)
            {
                if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673660u))
                {
                    return;
                }
            }
           
            // Both modes stop here if the cash gift menu entry is not active.
            if (!MainMenuPanel.IsMenuActive(TMenuType.CashGift))
            {
                return;
            }
            CashGiftPanel.isfrist = isfrist;
            playerid = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.roleID;
            // Without gift-bag data neither mode opens, the promotion mode included.
            if (Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.CashGiftBag) == null)
            {
                return;
            }
            SetPanelInfo();
           
            if (isfrist)
            {
                Singleton<OperationActivityManager>.Instance.RequestBusinessInfo(OperationActivityType.OnlinePromotion);
                
            }
            else
            {
                Singleton<OperationActivityManager>.Instance.RequestBusinessInfo(OperationActivityType.CashGiftBag);
            }
            // Adding after the request relies on the reply arriving later; an earlier subscription
            // is removed first so only one remains, removed in OnPreDestroy.
            Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack -= ReceivePlayerData;
            Singleton<OperationActivityManager>.Instance.OnPlayerBusinessInfoBack += ReceivePlayerData;
        }

        /// <summary>
        /// Loads both activity lists and re-enables the promotion once per day: the stored date for
        /// this player is compared with today's short date string, and the default 000 never
        /// matches a date. Example: the switch was flipped on one day, storing that date; on the
        /// next day the strings differ and isshow goes back to true.
        /// </summary>
        static void SetPanelInfo()
        {
            ListPanelInfo = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.CashGiftBag);
            OnePanelInfo = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.OnlinePromotion);
			if(PlayerPrefs.GetString(playerid.ToString()+"open_promotion_time","000") != GameTime.GetCurDateTime.ToString("d"))
			{
				isshow = true;				
			}
        }

        /// <summary>
        /// Handles replies for gift bags and promotions only; other types fall through the switch
        /// untouched.
        /// </summary>
        static void ReceivePlayerData(OperationActivityType type, Network.Messages.GS2U_BusinessPlayerInfo info)
        {
            switch (type)
            {
                case OperationActivityType.CashGiftBag:
                case OperationActivityType.OnlinePromotion:
                    // A promotion reply is dropped when the player turned the daily switch off or
                    // the first claim entry already meets the cap from the first promotion entry.
                    // Example: cap 3 with 3 claimed returns without opening; with 2 claimed it
                    // goes on.
                    if (type == OperationActivityType.OnlinePromotion)
                    {
                        OnePanelNum = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.OnlinePromotion)[0].business.m_claimNum;
                        if (isshow == false || (info.m_claimNum != null && info.m_claimNum[0].m_claimNum >= OnePanelNum))
                            return;
                    }

                    // Stored before Open so the new instance's OnUIResLoaded builds from this
                    // reply.
                    PlayerInfo = info;
                    if (Common.UIManager.Instance.FindUISceneByType<CashGiftPanel>(false) == null)
                    {
                        Open();
                    }
                    else
                    {
                        // An open panel is rebuilt only for gift-bag replies; a promotion reply
                        // then only replaces PlayerInfo.
                        if (type == OperationActivityType.CashGiftBag)
                        {
                            Common.UIManager.Instance.FindUISceneByType<CashGiftPanel>(false).Clear();
                            Common.UIManager.Instance.FindUISceneByType<CashGiftPanel>(false).IntiPanel();
                        }
                    }
                    break;
            }
        }

        void IntiPanel()
        {
            if (isfrist)
            {
                IntiOnePanel();
            }
            else
            {
                IntiListPanel();
            }
        }

        void IntiStatic()
        {
            Transform bg = StaticPanel.FindChild("BG");
        }

        /// <summary>
        /// Fills the single-promotion view from the first promotion entry: the description takes
        /// the claimed count and then the cap as format arguments, followed by three fixed award
        /// slots and a price label.
        /// </summary>
        void IntiOnePanel()
        {
            AddTextrue(OnePanelInfo[0].business.m_pic, rootTransform.Find("Static/BG_One"));
            Business promotion1 = null;
            OnePanel.gameObject.SetActive(true);
            List<OperationActivityInfo> listOne = Singleton<OperationActivityManager>.Instance.GetDataByType(OperationActivityType.OnlinePromotion);
            promotion1 = listOne[0].business;
            if (promotion1 != null)
            {
                OnePanel.FindChild("Des").GetComponent<UILabel>().text = string.Format(promotion1.m_des, GetPlayNumBylist(PlayerInfo.m_claimNum, (int)promotion1.m_id), promotion1.m_claimNum);

                Transform award = OnePanel.FindChild("Award");
                SetAwardItem(award.FindChild("1"), (int)promotion1.m_item1, (int)promotion1.m_num1);
                SetAwardItem(award.FindChild("2"), (int)promotion1.m_item2, (int)promotion1.m_num2);
                SetAwardItem(award.FindChild("3"), (int)promotion1.m_item3, (int)promotion1.m_num3);
                OnePanel.FindChild("BuyBtn/Label").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.bussiness_money), promotion1.m_claimMoney.ToString());
                // Sends the buy request for this promotion and closes the panel at once.
                UIEventListener.Get(OnePanel.FindChild("BuyBtn").gameObject).onClick += delegate(GameObject go)
                {
                    Singleton<OperationActivityManager>.Instance.RequstBuy(promotion1);
                    CashGiftPanel.Close();
                };
                OnePanel.FindChild("todayshow/Detail/Label_Font").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.bussiness_day_tips);
                OnePanel.FindChild("todayshow/Switch").GetComponent<UIToggle>().SetValue(isshow);
                // Flipping the switch also stores today's date under the player key, so
                // SetPanelInfo does not force the promotion back on until the date changes.
                UIEventListener.Get(OnePanel.FindChild("todayshow/Switch").gameObject).onClick += delegate(GameObject go) {
                    isshow = !isshow;
                    PlayerPrefs.SetString(CashGiftPanel.playerid.ToString() + "open_promotion_time", GameTime.GetCurDateTime.ToString("d"));
                };
               
            }
        }

        /// <summary>
        /// Deletes rows starting from the last one. The loop has no increment and ends only because
        /// DestroyImmediate lowers childCount at once; a deferred Destroy would leave the count
        /// unchanged and the loop would never end.
        /// </summary>
        void Clear()
        {
            for (int i = 0; i < ListPanel.FindChild("List").childCount; )
            {
                GameObject.DestroyImmediate(ListPanel.FindChild("List").GetChild(ListPanel.FindChild("List").childCount - 1).gameObject);
            }
        }

        /// <summary>
        /// Fills one award slot: sets the count label and builds a tips item. It then hides every
        /// child sprite not named Icon and every label, so only the icon shows, and re-enables the
        /// root sprite with no sprite name. Any exception, such as from a missing child, is caught
        /// and dropped, so the caller moves on to the next slot.
        /// </summary>
        void SetAwardItem(Transform tran, int id, int num)
        {
            try
            {
                tran.FindChild("num").GetComponent<UILabel>().text = num.ToString();
                GameObject itemObj = ItemSet.SetTipsItem(tran.FindChild("item").gameObject, id, (uint)num, false, true, false);
                itemObj.GetComponent<UISprite>().enabled = false;
                foreach (UISprite sp in itemObj.GetComponentsInChildren<UISprite>())
                {
                    if (sp.gameObject.name != "Icon")
                    {
                        sp.enabled = false;
                    }
                }

                foreach (UILabel le in itemObj.GetComponentsInChildren<UILabel>())
                {
                    le.enabled = false;
                }
                itemObj.GetComponent<UISprite>().enabled = true;
                itemObj.GetComponent<UISprite>().spriteName = null;
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Builds one row per gift bag from the Clone template. The background uses the first entry
        /// before sorting; the time range uses the first entry after sorting by ascending id.
        /// </summary>
        void IntiListPanel()
        {
            AddTextrue(ListPanelInfo[0].business.m_pic, rootTransform.Find("Static/BG_List"));
            listTime.SetActive(true);
            ListPanel.gameObject.SetActive(true);
            GameObject item = ListPanel.FindChild("Clone").gameObject;
            ListPanelInfo.Sort(delegate(OperationActivityInfo a, OperationActivityInfo b) { return a.business.m_id <= b.business.m_id?-1:1; });

            // Shifts the 1970 epoch by the local offset, then adds the stored second counts,
            // giving local start and end times.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            startTime = startTime.AddSeconds((double)ListPanelInfo[0].business.m_startTime);
            DateTime startTimee = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            startTimee = startTimee.AddSeconds((double)ListPanelInfo[0].business.m_endTime);
            // The localized text takes month and day as {0} and {1}; hour and minute are appended
            // padded to two digits, so 9:5 shows as 09:05.
            string asd = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.friend_14) + "{2:D2}:{3:D2}", startTime.Month, startTime.Day, startTime.Hour, startTime.Minute);
            string asd1 = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.friend_14) + "{2:D2}:{3:D2}", startTimee.Month, startTimee.Day, startTimee.Hour, startTimee.Minute);
            listTimeValue.text = asd + "~" + asd1;
        
            for (int i = 0; i < ListPanelInfo.Count; i++)
            {
                GameObject newItem = NGUITools.AddChild(ListPanel.FindChild("List").gameObject, item);
                newItem.transform.FindChild("title/Des").GetComponent<UILabel>().text = ListPanelInfo[i].business.m_des;
                // Shows the claimed count against the cap for this id; a player with no claim
                // entry for it shows 0.
                newItem.transform.FindChild("Des").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.bussiness_buy_limit), (GetPlayNumBylist(PlayerInfo.m_claimNum, (int)ListPanelInfo[i].business.m_id)),ListPanelInfo[i].business.m_claimNum);
                newItem.transform.FindChild("Buy").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.bussiness_money), ListPanelInfo[i].business.m_claimMoney);

                ItemSet.SetTipsItem(newItem.transform.FindChild("item").gameObject, (int)ListPanelInfo[i].business.m_rewardPackageID, 1, false, true, false);
                UIEventListener uiv = UIEventListener.Get(newItem.transform.FindChild("Buy").gameObject);
                // The Business is stored on the listener so the shared OnClick_Buy handler knows
                // which row was clicked.
                uiv.parameter = ListPanelInfo[i].business;
                uiv.onClick += OnClick_Buy;
                newItem.gameObject.AddComponent<UIDragScrollView>().scrollView = ListPanel.GetComponent<UIScrollView>();
                newItem.gameObject.SetActive(true);
                newItem.gameObject.name = ListPanelInfo[i].business.m_id.ToString();

            }
            // Lays out the rows added above in the grid.
            ListPanel.FindChild("List").GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Returns the claim count of the first entry with a matching id, or 0 for a null list or
        /// no match.
        /// </summary>
        int GetPlayNumBylist(List<ActivityNum> list, int id)
        {
            if (list == null) return 0;
            foreach (ActivityNum an in list)
            {
                if (an.m_id == id)
                {
                    return (int)an.m_claimNum;
                }
            }
            return 0;
        }

        /// <summary>
        /// In promotion mode the panel checks every frame and closes itself while a guide action is
        /// running.
        /// </summary>
        void Update()
        {
            if (isfrist && GuideSys.GuideSysManager.GetInstance().IsDoingGuideAction() > 0)
            {
                Close();
            }
        }

        /// <summary>
        /// Asks before closing: the button labeled with the confirm text runs Close, and the one
        /// labeled with the cancel text has no action.
        /// </summary>
        void OnClick_Close(GameObject go)
        {
            ButtonInformation cancel = new ButtonInformation();
            cancel.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            cancel.buttonFunc = Close;
            ButtonInformation confirm = new ButtonInformation();
            confirm.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            confirm.buttonFunc = null;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsgNew, TextManager.GetText_S(Locale.TextDef.bussiness_buy_cancel), cancel, confirm, 0, MsgPriority.Low, true, true);
        }

        /// <summary>
        /// Skips the request when the player's claim for this id already meets the cap. Example:
        /// cap 2 with 2 claimed returns; with 1 claimed the buy request goes out.
        /// </summary>
        void OnClick_Buy(GameObject go)
        {
            Business b = UIEventListener.Get(go).parameter as Business;
            if (b == null)
            {
                return;
            }
            int[] array = new int[] { (int)b.m_id, (int)b.m_claimGold, (int)b.m_claimNum };
            if(PlayerInfo.m_claimNum != null)
            {
                foreach (ActivityNum an in PlayerInfo.m_claimNum)
                {
                    if (an.m_id == array[0] && an.m_claimNum >= array[2])
                    {
                        return;
                    }
                }
            }
            
            Singleton<OperationActivityManager>.Instance.RequstBuy(b);
        }

        /// <summary>
        /// Loads the texture asynchronously, and the callback checks the panel first because it may
        /// have closed meanwhile. A live panel records the texture in m_dynaUsedTextures and puts
        /// it on the target's UITexture; otherwise the texture is unloaded at once.
        /// </summary>
        void AddTextrue(string path, Transform trans)
        {
            trans.gameObject.SetActive(true);
            TextureLoader.AsyncLoadTexture("Textures/Recharge/" + path, delegate(UnityEngine.Object retObject)
            {
                Texture2D nt = retObject as Texture2D;
				if (nt != null)
				{
					if (m_dynaUsedTextures != null && this != null && this.rootTransform != null)
					{
						m_dynaUsedTextures.Add(nt);
						if (trans != null)
						{
							UITexture ui = trans.GetComponent<UITexture>();
							if (ui != null)
							{
								ui.mainTexture = nt;
							}
						}
					}					
					else
					{
						TextureLoader.UnloadTexture(ref nt);
					}
				}
            }, 255);
        }
    }
}
