/*
 * Keeps the client's copy of the mall goods list and carries shop traffic between the UI and the
 * server. Queries and buy requests send messages through Networker and park their callbacks in two
 * dictionaries. The handlers registered in Initialize fill m_goodsList from mall and price lists,
 * sort it, refresh NewShopPanel, then fire and clear every parked query callback, while buy
 * results fire and drop the callbacks for their db id. NPC store lists are sorted and handed to
 * NPCShopContainerPanel, and the mystery shop reply stores a countdown that
 * NeedShowSecretShopRedPoint checks. Replies are only handled while the registration made in
 * Initialize is live.
 */
namespace Shop
{
    using Common;
    using Network;
    using Network.Messages;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ShopManager : Singleton<ShopManager>
    {
        /// <summary>
        /// Orders m_goodsList ascending by m_sortNumber after every mall or price list.
        /// </summary>
        private ShopComparer m_com = new ShopComparer();
        /// <summary>
        /// Query callbacks waiting for goods data, keyed by mall type; several queries of one type
        /// are combined into one delegate. OnTrigerEvent fires and clears all of them whenever any
        /// mall or price list arrives, so the key only groups them and does not choose which reply
        /// answers them.
        /// </summary>
        private Dictionary<TMallType, OnGetMallDataCallback> m_callbacks = new Dictionary<TMallType, OnGetMallDataCallback>();
        /// <summary>
        /// Buy callbacks keyed by the goods' m_db_id. All callbacks combined under one id fire on
        /// the first GS2U_MallBuyResult2 for that id, and the entry is then removed.
        /// </summary>
        private Dictionary<uint, OnBuyMallResponce> m_buyResps = new Dictionary<uint, OnBuyMallResponce>();
        public sbyte BindDiamondType = 3;
        /// <summary>
        /// Countdown from the last mystery shop reply; NeedShowSecretShopRedPoint compares it with
        /// the time elapsed since lastGetResidueTime.
        /// </summary>
        public uint secretShopResidueTime;
        public uint lastGetResidueTime;
        private Network.NetMessageReg m_msgReg;
        private List<MallInfo> m_goodsList;
        /// <summary>
        /// Seed from the last mall list reply, sent back with each query; zero after Initialize or
        /// ResetSeed.
        /// </summary>
        public int Seed;

        /// <summary>
        /// Raised only for store type 0 lists, before the list is sorted.
        /// </summary>
        public LookInfoItemListRecv OnItemListRecv;

        /// <summary>
        /// A request is sent only when buyCount is positive, info is not null and info.m_mainmenu is 6
        /// or 7. The callback is registered whenever info is not null and buyCount is positive, whatever
        /// the menu.
        /// </summary>
        public void BuyRequest(MallInfo info, int buyCount, WealthType costType, OnBuyMallResponce responce)
        {
            if ((info != null) && (buyCount > 0))
            {
                if ((info.m_mainmenu == 6) || (info.m_mainmenu == 7))
                {
                    U2GS_ItemBuyRequest2 request = new U2GS_ItemBuyRequest2();
                    request.m_db_id = info.m_db_id;
                    request.m_itemid = info.m_itemid;
                    request.m_itemnum = buyCount;
                    request.m_moneytype = (sbyte) costType;
                    Networker.Instance.SendMessage(request);
                }
                // A second buy of the same goods before its result arrives adds to the delegate
                // instead of replacing it.
                if (this.m_buyResps.ContainsKey(info.m_db_id))
                {
                    Dictionary<uint, OnBuyMallResponce> buyResps;
                    uint dbId;
                    (buyResps = this.m_buyResps)[dbId = info.m_db_id] = (OnBuyMallResponce) Delegate.Combine(buyResps[dbId], responce);
                }
                else
                {
                    this.m_buyResps.Add(info.m_db_id, responce);
                }
            }
        }

        private void OnNetMessage(GS2U_LookInfoItemListAtNpcStore msg)
        {
            if ((msg != null) && (msg.m_item_list != null))
            {
                // Store type 0 opens the NPC shop UI, type 1 only sorts the list in place without
                // showing anything, and any other type is ignored.
                ushort storeType = msg.m_storeType;
                if (storeType != 0)
                {
                    if (storeType == 1)
                    {
                        List<LookInfoItem> list = msg.m_item_list;
                        if (((NPCShop.Instance.m_npcCode != 0f) && (NPCShop.Instance.m_npcId != 0)) && (list != null))
                        {
                            list.Sort(delegate (LookInfoItem x, LookInfoItem y) {
                                // Ascending by m_sortid through subtraction; sort ids 5 and 2 give
                                // 3, so the item with 2 comes first.
                                return (int) (x.m_sortid - y.m_sortid);
                            });
                        }
                    }
                }
                else
                {
                    // For the escort shop NPC the list is dropped unless the server setting flag
                    // read here is true.
                    if ((NPCShop.Instance.m_npcId == EscortPanel.m_EscortShopNpcId) && !Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(0x1989a7))
                    {
                        return;
                    }
                    NewNpcDialoguePanel newNpcDialoguePanel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
                    if (newNpcDialoguePanel != null)
                    {
                        // Closes any open NPC dialogue before the shop opens.
                        newNpcDialoguePanel.OnClosePanel(null);
                    }
                    List<LookInfoItem> list = msg.m_item_list;
                    if (this.OnItemListRecv != null)
                    {
                        // Subscribers get the same list object that is sorted in place just below,
                        // so a kept reference ends up sorted.
                        this.OnItemListRecv(list);
                    }
                    if (((NPCShop.Instance.m_npcCode != 0f) && (NPCShop.Instance.m_npcId != 0)) && (list != null))
                    {
                        list.Sort(delegate (LookInfoItem x, LookInfoItem y) {
                            return (int) (x.m_sortid - y.m_sortid);
                        });
                        // Opened first so that FindUISceneByType can find the panel and hand it
                        // the npc id, code and sorted list.
                        NPCShopContainerPanel.Open();
                        NPCShopContainerPanel shopPanel = UIManager.Instance.FindUISceneByType<NPCShopContainerPanel>(false);
                        if (shopPanel != null)
                        {
                            shopPanel.SetNpcShopPanelParams(NPCShop.Instance.m_npcId, NPCShop.Instance.m_npcCode, list);
                        }
                    }
                }
            }
        }

        private void OnNetMessage(GS2U_MallBuyResult msg)
        {
            // A zero buy count changes nothing, so the scan is skipped; a null goods list ignores
            // the result.
            if ((this.m_goodsList != null) && (msg.m_buyCount != 0))
            {
                for (int i = 0; i < this.m_goodsList.Count; i++)
                {
                    MallInfo info = this.m_goodsList[i];
                    if (info.m_db_id == msg.m_db_id)
                    {
                        // Goods whose left count is already zero or below are left alone. Example:
                        // left count 5 and buy count 2 give 3, then the open NewShopPanel redraws
                        // its list.
                        if (info.m_leftcount <= 0)
                        {
                            break;
                        }
                        info.m_leftcount -= (int) msg.m_buyCount;
                        NewShopPanel panel = UIManager.Instance.FindUISceneByType<NewShopPanel>(false);
                        if (panel != null)
                        {
                            panel.m_shopPanel.UpdateList(false);
                        }
                        break;
                    }
                }
            }
        }

        private void OnNetMessage(GS2U_MallBuyResult2 msg)
        {
            if (msg != null)
            {
                // Only the entry for the bought id is used, and the loop breaks right after Remove
                // so enumeration never resumes on the changed dictionary. With no waiting callback
                // the result is ignored.
                foreach (KeyValuePair<uint, OnBuyMallResponce> pair in this.m_buyResps)
                {
                    if (pair.Key == msg.m_db_id)
                    {
                        // A throwing callback is logged and reported, and its entry is still
                        // removed below.
                        try
                        {
                            pair.Value(msg.m_db_id, msg.m_buyCount);
                        }
                        catch (Exception exception)
                        {
                            string str = StackTraceUtility.ExtractStringFromException(exception);
                            LogUploader.LogHandler("Exception", str, LogType.Exception);
                            CrashReporter.Report(LogType.Exception, str);
                        }
                        this.m_buyResps.Remove(msg.m_db_id);
                        break;
                    }
                }
            }
        }

        private void OnNetMessage(GS2U_MallInfoList msg)
        {
            // Both mall list variants take the same path.
            this.OnRecvMallList(msg.m_mallinfolist, msg.m_seed);
        }

        private void OnNetMessage(GS2U_MallInfoList2 msg)
        {
            this.OnRecvMallList(msg.m_mallinfolist, msg.m_seed);
        }

        private void OnNetMessage(GS2U_MallPriceList msg)
        {
            this.OnRecvPriceList(msg.m_mallinfolist);
        }

        private void OnNetMessage(GS2U_MallPriceList2 msg)
        {
            this.OnRecvPriceList(msg.m_mallinfolist);
        }

        private void OnNetMessage(GS2U_MysteriousShop msg)
        {
            // Time.time is truncated to whole seconds here.
            this.lastGetResidueTime = (uint) Time.time;
            this.secretShopResidueTime = msg.m_residueTime;
            NewShopPanel panel = UIManager.Instance.FindUISceneByType<NewShopPanel>(false);
            if (panel != null)
            {
                panel.m_SecretShop.UpdatePanel(msg);
            }
        }

        private void OnRecvMallList(List<MallInfo> list, int seed)
        {
            // The new list replaces the stored one outright, even when null; a null list still
            // opens the coin tab and hands null to the waiting callbacks.
            this.Seed = seed;
            this.m_goodsList = list;
            if (this.m_goodsList != null)
            {
                int index = 0;
                while (index < this.m_goodsList.Count)
                {
                    MallInfo info = this.m_goodsList[index];
                    if (info.m_lefttime > 0)
                    {
                        // Turns a relative remaining time into a deadline on the unscaled clock:
                        // m_lefttime 300 received at Time.unscaledTime 12.7 becomes 312. Values of
                        // zero or below stay as they are.
                        info.m_lefttime = ((int) Time.unscaledTime) + info.m_lefttime;
                    }
                    index++;
                }
                this.m_goodsList.Sort(this.m_com);
            }
            NewShopPanel panel = UIManager.Instance.FindUISceneByType<NewShopPanel>(false);
            if (panel != null)
            {
                panel.m_shopPanel.OpenCoinTab();
            }
            // Runs last so callbacks see the converted and sorted list.
            this.OnTrigerEvent();
        }

        /// <summary>
        /// Unlike OnRecvMallList, a price list merges into the stored goods instead of replacing
        /// them, and a null list does nothing at all.
        /// </summary>
        private void OnRecvPriceList(List<MallInfo> list)
        {
            if (list != null)
            {
                int i;
                if (this.m_goodsList == null)
                {
                    // With no stored list, the received list object itself becomes m_goodsList.
                    this.m_goodsList = list;
                    i = 0;
                    while (i < this.m_goodsList.Count)
                    {
                        MallInfo info = this.m_goodsList[i];
                        if (info.m_lefttime > 0)
                        {
                            info.m_lefttime = ((int) Time.unscaledTime) + info.m_lefttime;
                        }
                        i++;
                    }
                }
                else
                {
                    int j;
                    for (i = 0; i < list.Count; i++)
                    {
                        MallInfo item = list[i];
                        // An entry with the same m_db_id is replaced by the received item; with no
                        // match j ends equal to Count and the item is appended. Stored ids 1, 2
                        // and received ids 2, 3 give 1, the new 2, and 3.
                        for (j = 0; j < this.m_goodsList.Count; j++)
                        {
                            if (item.m_db_id == this.m_goodsList[j].m_db_id)
                            {
                                this.m_goodsList[j] = item;
                                break;
                            }
                        }
                        if (j >= this.m_goodsList.Count)
                        {
                            this.m_goodsList.Add(item);
                        }
                        if (item.m_lefttime > 0)
                        {
                            // Converted after insertion; the stored entry is this same object, so
                            // the deadline lands in m_goodsList.
                            item.m_lefttime = ((int) Time.unscaledTime) + item.m_lefttime;
                        }
                    }
                }
                if (this.m_goodsList != null)
                {
                    this.m_goodsList.Sort(this.m_com);
                }
                NewShopPanel panel = UIManager.Instance.FindUISceneByType<NewShopPanel>(false);
                if (panel != null)
                {
                    panel.m_shopPanel.OpenCoinTab();
                }
                this.OnTrigerEvent();
            }
        }

        /// <summary>
        /// Every waiting callback fires once and the dictionary is emptied before they fire. A caller must
        /// query again to be notified again. An exception in one callback does not stop the others.
        /// </summary>
        private void OnTrigerEvent()
        {
            // Copying and clearing before the calls lets a callback call QueryMallData again and
            // wait for the next reply without altering the collection being walked.
            List<OnGetMallDataCallback> waiting = new List<OnGetMallDataCallback>(this.m_callbacks.Values);
            this.m_callbacks.Clear();
            foreach (OnGetMallDataCallback callback in waiting)
            {
                try
                {
                    // Each callback receives the whole goods list, whatever mall type it was
                    // queried for.
                    callback(this.m_goodsList);
                }
                catch (Exception exception)
                {
                    string str = StackTraceUtility.ExtractStringFromException(exception);
                    LogUploader.LogHandler("Exception", str, LogType.Exception);
                    CrashReporter.Report(LogType.Exception, str);
                }
            }
        }

        public void QueryMallData(TMallType type, OnGetMallDataCallback callback)
        {
            // Growth and Push go out as U2GS_MallInfo2, other types as U2GS_MallInfo; both carry
            // the current Seed.
            if ((type == TMallType.Growth) || (type == TMallType.Push))
            {
                U2GS_MallInfo2 message = new U2GS_MallInfo2();
                message.m_seed = this.Seed;
                Networker.Instance.SendMessage(message);
            }
            else
            {
                U2GS_MallInfo message = new U2GS_MallInfo();
                message.m_seed = this.Seed;
                Networker.Instance.SendMessage(message);
            }
            // The callback waits until the next mall or price list reply.
            if (this.m_callbacks.ContainsKey(type))
            {
                Dictionary<TMallType, OnGetMallDataCallback> callbacks;
                (callbacks = this.m_callbacks)[type] = (OnGetMallDataCallback) Delegate.Combine(callbacks[type], callback);
            }
            else
            {
                this.m_callbacks.Add(type, callback);
            }
        }

        public bool NeedShowSecretShopRedPoint()
        {
            // uint minus float is float, so the result can go below zero. Example: countdown 60
            // received at second 100; at Time.time 170 it gives 60 - 70 = -10, so the red point
            // shows.
            return (this.secretShopResidueTime - (Time.time - this.lastGetResidueTime)) < 0f;
        }

        public void ResetSeed()
        {
            // The next query then sends seed 0.
            this.Seed = 0;
        }

        public override void Uninitialize()
        {
            if (this.m_msgReg != null)
            {
                // Disposing drops the handlers; nulling the field lets repeated calls skip this.
                this.m_msgReg.Dispose();
                this.m_msgReg = null;
            }
        }

        public void LookInfoItemListAtShopID(string key)
        {
            U2GS_LookInfoItemListAtShopID message = new U2GS_LookInfoItemListAtShopID();
            // The shop id is read from global setup by key and sent widened to ulong.
            message.m_shopID = (ulong) Database.Cfgglobalsetup.GetInt(key);
            Networker.Instance.SendMessage(message);
        }

        public List<MallInfo> ShopList
        {
            get
            {
                // The live stored list, null until a mall or price list arrives; callers see later
                // in-place changes to it.
                return this.m_goodsList;
            }
        }

        public override void Initialize()
        {
            // Initialized again by PanelLogicManager after Instance made it: the handlers stand once.
            this.Uninitialize();
            this.m_msgReg = new Network.NetMessageReg(new KeyValuePair<MessageType, Network.NetMessageHandler>[] { NetMessageReg.Bind<GS2U_MallPriceList>(new Action<GS2U_MallPriceList>(this.OnNetMessage)), NetMessageReg.Bind<GS2U_MallInfoList>(new Action<GS2U_MallInfoList>(this.OnNetMessage)), NetMessageReg.Bind<GS2U_MallBuyResult>(new Action<GS2U_MallBuyResult>(this.OnNetMessage)), NetMessageReg.Bind<GS2U_MysteriousShop>(new Action<GS2U_MysteriousShop>(this.OnNetMessage)), NetMessageReg.Bind<GS2U_MallPriceList2>(new Action<GS2U_MallPriceList2>(this.OnNetMessage)), NetMessageReg.Bind<GS2U_MallBuyResult2>(new Action<GS2U_MallBuyResult2>(this.OnNetMessage)), NetMessageReg.Bind<GS2U_MallInfoList2>(new Action<GS2U_MallInfoList2>(this.OnNetMessage)), NetMessageReg.Bind<GS2U_LookInfoItemListAtNpcStore>(new Action<GS2U_LookInfoItemListAtNpcStore>(this.OnNetMessage)) });
            this.Seed = 0;
            // Asks for the mystery shop state so the countdown fields get filled.
            U2GS_RequestMysteriousShop message = new U2GS_RequestMysteriousShop();
            Networker.Instance.SendMessage(message);
        }

        public MallInfo GetMallByItemID(int id)
        {
            if (this.m_goodsList != null)
            {
                // First goods with a matching m_itemid, or null when none matches or no list has
                // arrived.
                return this.m_goodsList.Find(a => a.m_itemid == id);
            }
            return null;
        }

        private class ShopComparer : IComparer<MallInfo>
        {
            public int Compare(MallInfo x, MallInfo y)
            {
                // Negative when x sorts first: sort numbers 2 and 7 give -5.
                return (x.m_sortNumber - y.m_sortNumber);
            }
        }

        public delegate void LookInfoItemListRecv(List<LookInfoItem> itemList);

        public delegate void OnBuyMallResponce(uint dbid, uint num);

        public delegate void OnGetMallDataCallback(List<MallInfo> data);
    }
}
