// Game server stand-in: the economy jobs. The mall and the mysterious shop (goods from the
// mall and mysterious_shop tables), NPC shops and the carry-store (npcstore), the player market (in
// memory, seeded with the settings' "economy" listings; selling needs the membership card a new role
// starts with), top-up (diamonds only for an order the platform stand-in reports paid), the monthly
// card and charge rewards, the lucky-coin draw, the treasure house and the star-moon box. A new role's
// money, lucky coins and card come from the settings' "economy" section; refusals are error codes of
// Data/Source/ErrorCode.02-economy.txt, which the client shows.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Database;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>Mall goods bought, by the good's id (limited goods count down from their table limit).</summary>
        public Dictionary<uint, int> mallBought = new Dictionary<uint, int>();
        /// <summary>The mysterious shop's current goods (only_id), their stock left, and the refreshes done.</summary>
        public Dictionary<uint, int> mysteriousStock = new Dictionary<uint, int>();
        public int mysteriousRefreshes;
        public int mysteriousMemberRefreshes;
        /// <summary>Top-up: diamonds charged so far, the first-charge gifts taken, the monthly card's days claimed.</summary>
        public uint charged;
        public List<uint> chargeGiftsTaken = new List<uint>();
        public uint chargeRewardLevel;
        public uint monthCardLevel;
        public uint monthCardStart;
        public uint monthCardEnd;
        public uint monthCardClaims;
        public int luckyCoins;
        /// <summary>The treasure house's free draws used: the goblin machine's (left) and the treasure machine's (right).</summary>
        public int goblinFreeUsed;
        public int treasureFreeUsed;
        public List<DealRecord> deals = new List<DealRecord>();
        /// <summary>The end (server time) of the role's membership card 1, whose perk opens the market's selling page.</summary>
        public ulong memberUntil;
    }
}

namespace GameServer.Handlers
{
    public sealed class EconomyJobs : IHandlers
    {
        const uint MysteriousPhase = 1;
        const uint MonthCardCost = 1;
        /// <summary>OperationActivityType.RechargeMoney: the top-up goods as the shop's business entries.</summary>
        const byte RechargeMoney = 9;
        /// <summary>SecretboxPanel's box and key items.</summary>
        const uint StarMoonBox = 23000, StarMoonKey = 23001;

        /// <summary>The market's listings (every seller's), in memory.</summary>
        readonly List<QueryTradeList> m_Market = new List<QueryTradeList>();
        readonly Dictionary<Session, List<QueryTradeList>> m_Shown = new Dictionary<Session, List<QueryTradeList>>();
        ulong m_NextOrder = 1;

        public void Register(Server server)
        {
            JsonObject economy = server.settings["economy"]?.AsObject() ?? new JsonObject();
            server.world.roleCreated += (role, start) =>
            {
                JsonObject money = economy["money"]?.AsObject();
                if (money != null)
                    foreach (KeyValuePair<string, JsonNode> m in money) role.money[byte.Parse(m.Key)] = (uint)m.Value;
                role.luckyCoins = (int)(economy["luckyCoins"] ?? 0);
                role.memberUntil = ServerTime() + (ulong)(int)(economy["memberDays"] ?? 0) * 86400;
            };
            foreach (JsonNode l in economy["market"]?.AsArray() ?? new JsonArray())
                m_Market.Add(new QueryTradeList
                {
                    m_orderID = m_NextOrder++, m_itemUID = 0, m_itemID = (uint)l["itemId"], m_roleName = l["seller"].ToString(),
                    m_sellType = 0, m_diamond = (uint)l["diamond"], m_pileCount = (uint)(l["count"] ?? 1), m_destRoleName = string.Empty,
                    m_putTime = ServerTime(), m_downTime = ServerTime() + 86400,
                });
            server.enteredWorld += s =>
            {
                s.Send(new GS2U_InitGainLuckyCoinInfo { m_gainLuckyCoinInfoList = new List<GainLuckyCoinInfo>(), m_count = s.role.luckyCoins, m_time = Now() });
                s.Send(new GS2U_MysteriousShop { m_lvlPhase = MysteriousPhase, m_residueTime = 3600, m_items = Mysterious(s.role), m_freshMSShopDaimond = RefreshPrice() });
                SendChargeState(s);
                // The mall's top-up switch: its word also holds the activity switches, so it is sent rather than left to the client's default.
                s.Send(new Any_UpdateBitVariant { m_updateVariantList = new List<SwitchVariantInfo> { new SwitchVariantInfo { m_bitIndex = (uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_MallRecharge, m_bitValue = true } } });
                if ((bool)(economy["initBag"] ?? false)) SendSlots(s);
                s.Send(new GS2U_PropSync
                {
                    m_code = s.role.id, m_ints = new PropInt_List(0), m_floats = new PropFloat_List(0), m_strs = new List<PropString>(),
                    m_int64s = new PropInt64_List(1) { new PropInt64 { m_index = (ushort)RolebaseAttribute.PriProp_Vip1, m_value = s.role.memberUntil } },
                });
            };

            RegisterMall(server);
            RegisterNpcShops(server);
            RegisterMarket(server);
            RegisterTopUp(server);
            RegisterLotteries(server);
        }

        #region Mall
        void RegisterMall(Server server)
        {
            server.On<U2GS_MallInfo>((s, msg) => s.Send(new GS2U_MallInfoList { m_seed = 1, m_mallinfolist = Mall(s.role, false) }));
            server.On<U2GS_MallInfo2>((s, msg) => s.Send(new GS2U_MallInfoList2 { m_seed = 1, m_mallinfolist = Mall(s.role, true) }));
            server.On<U2GS_ItemBuyRequest>((s, msg) =>
            {
                uint bought = BuyMall(s, msg.m_db_id, msg.m_itemnum, msg.m_moneytype, msg.m_tarRoleID == 0);
                if (bought > 0) s.Send(new GS2U_MallBuyResult { m_db_id = msg.m_db_id, m_buyCount = bought });
            });
            server.On<U2GS_ItemBuyRequest2>((s, msg) =>
            {
                // The growth fund (WelfareMore.cs) gives no item: its gifts open.
                bool fund = WelfareMoreJobs.IsGrowthFund(msg.m_db_id);
                uint bought = BuyMall(s, msg.m_db_id, msg.m_itemnum, msg.m_moneytype, !fund);
                if (fund && bought > 0) WelfareMoreJobs.FundBought(s);
                s.Send(new GS2U_MallBuyResult2 { m_db_id = msg.m_db_id, m_buyCount = bought });
            });
            // The push offers' limits: the push goods (mall menu 6) bought so far.
            server.On<U2GS_RequesForeverLimitID>((s, msg) =>
            {
                List<ushort> ids = new List<ushort>();
                foreach (KeyValuePair<uint, int> b in s.role.mallBought)
                {
                    Cfgmall row = Cfgmall.Get((int)b.Key);
                    if (row != null && row.type == 6)
                        for (int i = 0; i < b.Value; i++) ids.Add((ushort)b.Key);
                }
                s.Send(new GS2U_RequestForeverLimitIDAck { m_type = msg.m_type, m_iDList = ids });
            });
            server.On<U2GS_RequestMysteriousShop>((s, msg) =>
                s.Send(new GS2U_MysteriousShop { m_lvlPhase = MysteriousPhase, m_residueTime = 3600, m_items = Mysterious(s.role), m_freshMSShopDaimond = RefreshPrice() }));
            server.On<U2GS_FreshMSShop>((s, msg) =>
            {
                // A member's refreshes (the card perk 5's count) are free; then each costs diamonds.
                Cfgvip_card_effect perk = Array.Find(Cfgvip_card_effect.GetAll() ?? new Cfgvip_card_effect[0], e => e != null && e.effect_id == 5);
                bool free = s.role.memberUntil > ServerTime() && perk != null && s.role.mysteriousMemberRefreshes < perk.Param1;
                if (free) s.role.mysteriousMemberRefreshes++;
                else if (!Pay(s, WealthType.Diamond, (uint)RefreshPrice())) return;
                s.role.mysteriousRefreshes++;
                s.role.mysteriousStock.Clear();
                s.Send(new GS2U_MysteriousShop { m_lvlPhase = MysteriousPhase, m_residueTime = 3600, m_items = Mysterious(s.role), m_freshMSShopDaimond = RefreshPrice() });
            });
            server.On<U2GS_BuyMysteriousShopItem>((s, msg) =>
            {
                Cfgmysterious_shop row = Cfgmysterious_shop.GetByLevelAndId((int)msg.m_lvlPhase, (int)msg.m_only_id);
                int left;
                if (row == null || !s.role.mysteriousStock.TryGetValue(msg.m_only_id, out left) || left < msg.m_buynumber) return;
                if (!Pay(s, (WealthType)row.money_type, (uint)row.money * msg.m_buynumber)) return;
                s.role.mysteriousStock[msg.m_only_id] = left - (int)msg.m_buynumber;
                Give(s, (uint)row.itemid, msg.m_buynumber);
                s.Send(new GS2U_MysteriousShop { m_lvlPhase = MysteriousPhase, m_residueTime = 3600, m_items = Mysterious(s.role), m_freshMSShopDaimond = RefreshPrice() });
            });
        }

        /// <summary>The mall table's goods: the push offers (menus 6 and 7) or the shop's.</summary>
        static List<MallInfo> Mall(Role role, bool push)
        {
            List<MallInfo> list = new List<MallInfo>();
            foreach (Cfgmall row in Cfgmall.GetAll() ?? new Cfgmall[0])
            {
                if (row == null || row.ishide != 0 || (row.type == 6 || row.type == 7) != push) continue;
                int bought;
                role.mallBought.TryGetValue((uint)row.item_id, out bought);
                list.Add(new MallInfo
                {
                    m_db_id = (uint)row.item_id, m_itemid = (uint)row.item_id, m_buyNumDefalut = 1, m_mainmenu = (sbyte)row.type, m_submenu = (sbyte)row.type1,
                    m_gold = row.gold, m_bind_gold = row.bind_gold, m_use_integral = row.use_integral, m_get_integral = row.get_integral,
                    m_leftcount = row.limit_type > 0 ? row.limit_buy - bought : 0, m_leftcountMax = row.limit_buy, m_sortNumber = row.sort,
                    m_rebate = 100, m_showtype = (sbyte)row.showtype, m_limitType = (sbyte)row.limit_type, m_present = (byte)row.present,
                });
            }
            return list;
        }

        /// <summary>
        /// Buys a mall good for the role (or, as a present, for a friend: the buyer only pays). The
        /// currency is the one asked for when the good has that price, else the good's own; bound
        /// diamonds that fall short are made up from diamonds, as the client's confirmation says.
        /// </summary>
        static uint BuyMall(Session s, uint dbId, int number, int moneyType, bool toSelf)
        {
            Cfgmall row = Cfgmall.Get((int)dbId);
            if (row == null || number <= 0) return 0;
            int bought;
            s.role.mallBought.TryGetValue(dbId, out bought);
            if (row.limit_type > 0 && bought + number > row.limit_buy) return 0;
            // The currency as WealthType, or as the present's codes (3 diamonds, 6 bound diamonds).
            bool bind = moneyType == (int)WealthType.BindDiamond || moneyType == 6 ? row.bind_gold > 0 : row.gold <= 0;
            uint price = (uint)((bind ? row.bind_gold : row.gold) * number);
            if (!Pay(s, bind ? WealthType.BindDiamond : WealthType.Diamond, price)) return 0;
            s.role.mallBought[dbId] = bought + number;
            if (toSelf) Give(s, dbId, (uint)number);
            return (uint)number;
        }

        static int RefreshPrice()
        {
            int price = Cfgglobalsetup.GetInt("randomshop_price");
            return price > 0 ? price : 10;
        }

        /// <summary>The mysterious shop's rows of the phase, with their stock (the table's limit until bought).</summary>
        static List<MysteriousShopItem> Mysterious(Role role)
        {
            List<MysteriousShopItem> list = new List<MysteriousShopItem>();
            List<Cfgmysterious_shop> rows = Cfgmysterious_shop.GetByLevel((int)MysteriousPhase) ?? new List<Cfgmysterious_shop>();
            // A refresh shows the phase's goods from the next one on, so the page changes.
            int start = rows.Count == 0 ? 0 : role.mysteriousRefreshes % rows.Count;
            for (int i = 0; i < rows.Count; i++)
            {
                Cfgmysterious_shop row = rows[(start + i) % rows.Count];
                int left;
                if (!role.mysteriousStock.TryGetValue((uint)row.only_id, out left)) role.mysteriousStock[(uint)row.only_id] = left = row.limit_number;
                list.Add(new MysteriousShopItem { m_only_id = (uint)row.only_id, m_itemid = (ushort)row.itemid, m_money_type = (byte)row.money_type, m_money = (uint)row.money, m_number = left });
            }
            return list;
        }
        #endregion

        #region NPC shops and the carry-store
        void RegisterNpcShops(Server server)
        {
            // A shop NPC's goods: the npcstore rows of the store the NPC's code names (the NPC's
            // table id, or its code when the client sends the id itself), else the settings' default store.
            server.On<U2GS_LookInfoItemListAtNpcStore>((s, msg) =>
                s.Send(new GS2U_LookInfoItemListAtNpcStore { m_storeType = 0, m_item_list = Store(StoreOf(server, msg.m_npccode)) }));
            server.On<U2GS_LookInfoItemListAtShopID>((s, msg) =>
                s.Send(new GS2U_LookInfoItemListAtNpcStore { m_storeType = 0, m_item_list = Store((int)msg.m_shopID) }));
            server.On<U2GS_BuyItemAtNpcStoreRequest>((s, msg) => BuyAtStore(s, StoreOf(server, msg.m_npccode), msg.m_itemid, msg.m_number));
            server.On<U2GS_BuyItemAtShopIDRequest>((s, msg) => BuyAtStore(s, (int)msg.m_shopID, msg.m_itemid, msg.m_number));
        }

        static int StoreOf(Server server, ulong npcCode)
        {
            JsonNode stores = server.settings["economy"]?["npcStores"];
            JsonNode store = stores?[npcCode.ToString()] ?? stores?["default"];
            return store == null ? 0 : (int)store;
        }

        static List<LookInfoItem> Store(int storeId)
        {
            List<LookInfoItem> list = new List<LookInfoItem>();
            foreach (Cfgnpcstore row in Cfgnpcstore.GetAll() ?? new Cfgnpcstore[0])
                if (row != null && row.storeid == storeId)
                    list.Add(new LookInfoItem
                    {
                        m_itemid = (ushort)row.itemid, m_sortid = (uint)row.id, m_type = (byte)row.pricetype, m_value = (uint)row.itemprice,
                        m_quality = (byte)row.quality, m_useLevel = (ushort)row.level, m_quotaNumber = row.number_d > 0 ? row.number_d : -1,
                    });
            return list;
        }

        static void BuyAtStore(Session s, int storeId, ushort itemId, ushort number)
        {
            foreach (Cfgnpcstore row in Cfgnpcstore.GetAll() ?? new Cfgnpcstore[0])
            {
                if (row == null || row.storeid != storeId || row.itemid != itemId || number == 0) continue;
                if (Pay(s, StoreMoney(row.pricetype), (uint)row.itemprice * number)) Give(s, itemId, number);
                return;
            }
        }

        /// <summary>The store's price types, as NPCShop.GetNpcWealthy reads them.</summary>
        static WealthType StoreMoney(int type)
        {
            switch (type)
            {
                case 100: return WealthType.BindGold;
                case 101: return WealthType.Gold;
                case 102: return WealthType.Diamond;
                default: return WealthType.BindDiamond;
            }
        }
        #endregion

        #region Market
        void RegisterMarket(Server server)
        {
            server.On<U2GS_QueryTrade>((s, msg) =>
            {
                List<QueryTradeList> found = m_Market.FindAll(t => msg.m_tradeClass == 3 ? t.m_roleName == s.role.name : t.m_roleName != s.role.name);
                SendTrades(s, found, msg.m_tradeClass, msg.m_itemClass, msg.m_opCode, 0, 0, 1);
            });
            server.On<U2GS_QuerySelfTrade>((s, msg) =>
                SendTrades(s, m_Market.FindAll(t => t.m_roleName == s.role.name), msg.m_tradeClass, 0, msg.m_opCode, 0, 0, 1));
            server.On<U2GS_ResultSort>((s, msg) =>
            {
                List<QueryTradeList> shown;
                if (!m_Shown.TryGetValue(s, out shown)) return;
                // Index 6 sorts by the unit price, 5 by the total; type 1 up, 2 down.
                Comparison<QueryTradeList> by = msg.m_sortIndex == 6
                    ? (a, b) => (a.m_diamond / Math.Max(a.m_pileCount, 1)).CompareTo(b.m_diamond / Math.Max(b.m_pileCount, 1))
                    : (Comparison<QueryTradeList>)((a, b) => a.m_diamond.CompareTo(b.m_diamond));
                shown.Sort((a, b) => msg.m_sortType == 2 ? by(b, a) : by(a, b));
                SendTrades(s, shown, 0, 0, msg.m_opCode, msg.m_sortType, msg.m_sortIndex, msg.m_pageNumber);
            });
            server.On<U2GS_NextResult>((s, msg) =>
            {
                List<QueryTradeList> shown;
                if (m_Shown.TryGetValue(s, out shown)) SendTrades(s, shown, 0, 0, msg.m_opCode, 0, 0, msg.m_pageNumber);
            });
            server.On<U2GS_PutTrade>((s, msg) =>
            {
                Good good = s.role.goods.Find(g => g.uid == msg.m_itemUID);
                if (msg.m_diamond == 0) Error(s, 2301);
                bool ok = msg.m_diamond > 0 && msg.m_sellNumber > 0 && good != null && good.count >= msg.m_sellNumber;
                ulong order = 0;
                if (ok)
                {
                    Take(s, good, msg.m_sellNumber);
                    order = m_NextOrder++;
                    m_Market.Add(new QueryTradeList
                    {
                        m_orderID = order, m_itemUID = good.uid, m_itemID = good.itemId, m_roleName = s.role.name, m_sellType = msg.m_tradeClass,
                        m_putTime = ServerTime(), m_downTime = ServerTime() + (ulong)Math.Max(1, (int)msg.m_sellTime) * 3600, m_gold = msg.m_gold, m_diamond = msg.m_diamond,
                        m_destRoleName = msg.m_destRoleName ?? string.Empty, m_pileCount = msg.m_sellNumber,
                    });
                }
                s.Send(new GS2U_OpTradeResult { m_tradeClass = msg.m_tradeClass, m_orderID = order, m_result = ok ? (byte)0 : (byte)1, m_opCode = msg.m_opCode });
                SendTrades(s, m_Market.FindAll(t => t.m_roleName == s.role.name), msg.m_tradeClass, 0, 3, 0, 0, 1);
            });
            server.On<U2GS_DownTrade>((s, msg) =>
            {
                QueryTradeList trade = m_Market.Find(t => t.m_orderID == msg.m_orderID && t.m_roleName == s.role.name);
                if (trade != null)
                {
                    m_Market.Remove(trade);
                    Give(s, trade.m_itemID, trade.m_pileCount);
                }
                s.Send(new GS2U_OpTradeResult { m_tradeClass = msg.m_tradeClass, m_orderID = msg.m_orderID, m_result = trade != null ? (byte)0 : (byte)1, m_opCode = msg.m_opCode });
                SendTrades(s, m_Market.FindAll(t => t.m_roleName == s.role.name), msg.m_tradeClass, 0, 3, 0, 0, 1);
            });
            server.On<U2GS_TradeBuy>((s, msg) =>
            {
                QueryTradeList trade = m_Market.Find(t => t.m_orderID == msg.m_orderID && t.m_roleName != s.role.name);
                if (trade == null || !Pay(s, WealthType.Diamond, trade.m_diamond))
                {
                    s.Send(new GS2U_BuyTradeFaild());
                    return;
                }
                m_Market.Remove(trade);
                Give(s, trade.m_itemID, trade.m_pileCount);
                s.role.deals.Insert(0, new DealRecord { m_itemID = trade.m_itemID, m_sellType = trade.m_sellType, m_buyorsell = 2, m_dealTime = ServerTime(), m_diamond = trade.m_diamond });
                s.Send(new GS2U_BuyTradeSuccess());
                s.Send(new GS2U_OpTradeResult { m_tradeClass = msg.m_tradeClass, m_orderID = msg.m_orderID, m_result = 0, m_opCode = msg.m_opCode });
            });
            server.On<U2GS_RequestDealRecord>((s, msg) =>
                s.Send(new GS2U_DealRecord { m_opCode = msg.m_opCode, m_number = (uint)s.role.deals.Count, m_dealRecord = s.role.deals }));
        }

        /// <summary>The count, then the page (of up to 60 listings) of the listings found.</summary>
        void SendTrades(Session s, List<QueryTradeList> found, byte tradeClass, byte itemClass, byte opCode, byte sortType, byte sortIndex, uint page)
        {
            const int PerPage = 60;
            m_Shown[s] = found;
            page = Math.Max(page, 1);
            int from = (int)(page - 1) * PerPage;
            List<QueryTradeList> shown = from < found.Count ? found.GetRange(from, Math.Min(PerPage, found.Count - from)) : new List<QueryTradeList>();
            s.Send(new GS2U_QueryTradeInfo { m_opCode = opCode, m_tradeClass = tradeClass, m_itemClass = itemClass, m_itemSubType = -1, m_allNumber = found.Count });
            s.Send(new GS2U_QueryTrade { m_opCode = opCode, m_sortType = sortType, m_sortIndex = sortIndex, m_pageNumber = page, m_nowTime = ServerTime(), m_queryTradeList = shown });
        }
        #endregion

        #region Top up, monthly card, charge rewards
        void RegisterTopUp(Server server)
        {
            // The platform reports the order: only a paid one adds its diamonds, once.
            server.On<U2GS_RequestRecharge>((s, msg) =>
            {
                int diamonds = PlatformSdk.AndroidPlatformSdk.TakePaidOrder(msg.m_selrifenOrderID);
                if (diamonds <= 0) return;
                bool first = s.role.charged == 0;
                s.role.charged += (uint)diamonds;
                // The first charge of a good (its RechargeFirst row, by the diamonds) also gives the
                // good's bonus diamonds, once.
                uint bonus = 0;
                foreach (CfgRechargeFirst row in CfgRechargeFirst.GetAll() ?? new CfgRechargeFirst[0])
                    if (row != null && row.diamond == diamonds && !s.role.chargeGiftsTaken.Contains((uint)row.id))
                    {
                        s.role.chargeGiftsTaken.Add((uint)row.id);
                        foreach (JsonNode b in server.settings["economy"]?["recharge"]?.AsArray() ?? new JsonArray())
                            if ((int)b["id"] == row.id) bonus = (uint)b["bonus"];
                        break;
                    }
                AddMoney(s, WealthType.Diamond, (uint)diamonds + bonus);
                s.Send(new GS2U_RequestRechargeAck { m_selrifenOrderID = msg.m_selrifenOrderID, m_moneyNun = diamonds });
                if (first) s.Send(new GS2U_IconLight { m_id = 1, m_light = true });
                s.Send(RechargeClaims(server, s.role));
                SendChargeState(s);
            });
            server.On<U2GS_RequestRechargeHasGiftIDList>((s, msg) =>
            {
                List<RechargeDoubleConf> confs = new List<RechargeDoubleConf>();
                foreach (CfgRechargeFirst row in CfgRechargeFirst.GetAll() ?? new CfgRechargeFirst[0])
                    if (row != null) confs.Add(new RechargeDoubleConf { m_id = (uint)row.id, m_payMoney = (uint)row.diamond });
                s.Send(new GS2U_RequestRechargeHasGiftIDListAck { m_confIDList = confs, m_takenIDList = s.role.chargeGiftsTaken });
            });
            server.On<U2GS_RecClientEvent>((s, msg) => { });
            server.On<U2GS_RequestBusinessInfo>((s, msg) =>
            {
                // The top-up goods as the shop's business entries (one per platform item), with the
                // bonus each may still give.
                List<Business> list = new List<Business>();
                if (msg.m_activityType == RechargeMoney)
                    foreach (JsonNode b in server.settings["economy"]?["recharge"]?.AsArray() ?? new JsonArray())
                        list.Add(new Business
                        {
                            m_id = (uint)b["id"], m_platformItemID = "local/" + b["item"] + "/" + b["item"], m_name = b["name"].ToString(), m_des = string.Empty,
                            m_pic = string.Empty, m_activityType = RechargeMoney, m_claimNum = 1, m_rewardCoinType = (byte)WealthType.Diamond, m_rewardCoinNum = (uint)b["bonus"],
                        });
                // The operation activities' tiers (Welfare.cs) beside them.
                list.AddRange(WelfareJobs.Businesses(server, msg.m_activityType));
                s.Send(new GS2U_BusinessInfo { m_lists = list });
                s.Send(msg.m_activityType == RechargeMoney ? RechargeClaims(server, s.role) : WelfareJobs.BusinessPlayerInfo(s, msg.m_activityType));
            });
            // A charge reward (type 2, the accumulated charge's tier): its diamonds reached, above the tier taken.
            server.On<U2GS_RechargeGettingEvent>((s, msg) =>
            {
                if (msg.m_type == WelfareMoreJobs.GrowGiftClaim) { WelfareMoreJobs.ClaimGrowGift(s, msg.m_grade); return; }
                CfgRechargeAccumulation row = CfgRechargeAccumulation.Get((int)msg.m_grade);
                if (msg.m_type != 2 || row == null || s.role.charged < row.diamond || msg.m_grade <= s.role.chargeRewardLevel) return;
                s.role.chargeRewardLevel = msg.m_grade;
                foreach (int[] item in row.item_1 ?? new int[0][])
                    if (item.Length >= 2) Give(s, (uint)item[0], (uint)item[1]);
                SendChargeState(s);
            });
            // Buying with diamonds at a cost row; cost 1 is the monthly card (30 days from now).
            server.On<U2GS_Buy4System>((s, msg) =>
            {
                Cfgcost cost = Cfgcost.Get((int)msg.m_costID);
                if (cost == null || !Pay(s, WealthType.Diamond, (uint)cost.diamond * Math.Max(msg.m_number, 1))) return;
                if (msg.m_costID == MonthCardCost)
                {
                    s.role.monthCardLevel = 1;
                    s.role.monthCardStart = (uint)Now();
                    s.role.monthCardEnd = s.role.monthCardStart + 30 * 86400;
                    s.role.monthCardClaims = 0;
                    SendChargeState(s);
                }
                else if (cost.itemid > 0) Give(s, (uint)cost.itemid, (uint)Math.Max(cost.number, 1) * Math.Max(msg.m_number, 1));
            });
            // The monthly card's reward of the day, while claims and days left stay within the card's days.
            server.On<U2GS_MonthCardGettingEvent>((s, msg) =>
            {
                Role r = s.role;
                CfgMonthCard card = CfgMonthCard.Get((int)Math.Max(r.monthCardLevel, 1));
                uint now = (uint)Now();
                uint days = (r.monthCardEnd - r.monthCardStart) / 86400;
                uint left = now > r.monthCardEnd ? 0 : (r.monthCardEnd - now) / 86400;
                if (card == null || r.monthCardLevel == 0 || r.monthCardClaims + left >= days) return;
                r.monthCardClaims++;
                foreach (CfgMonthCard.Reward reward in card.GetReward((int)r.monthCardClaims) ?? new CfgMonthCard.Reward[0])
                    if (reward != null) Give(s, (uint)reward.id, (uint)Math.Max(reward.param, 1));
                SendChargeState(s);
            });
            server.On<U2GS_QueryAngelInvestment>((s, msg) =>
            {
                List<AngelInvestmentData> list = new List<AngelInvestmentData>();
                foreach (Cfgangel_investment row in Cfgangel_investment.GetAll() ?? new Cfgangel_investment[0])
                    if (row != null) list.Add(new AngelInvestmentData { m_id = (ushort)row.id, m_isCanGet = false, m_leftNumber = (byte)row.num1 });
                s.Send(new GS2U_AngelInvestmentList { m_lists = list });
            });
        }

        /// <summary>The top-up goods' bonuses taken (a good's bonus comes with its first charge).</summary>
        static GS2U_BusinessPlayerInfo RechargeClaims(Server server, Role role)
        {
            List<ActivityNum> claimed = new List<ActivityNum>();
            foreach (JsonNode b in server.settings["economy"]?["recharge"]?.AsArray() ?? new JsonArray())
                claimed.Add(new ActivityNum { m_id = (uint)b["id"], m_claimNum = role.chargeGiftsTaken.Contains((uint)b["id"]) ? 1u : 0u });
            return new GS2U_BusinessPlayerInfo { m_activityType = RechargeMoney, m_claimConsume = new List<CoinConsume>(), m_claimNum = claimed };
        }

        /// <summary>The charge state the top-up pages read from the role's variables: the diamonds charged, the tier taken, the monthly card.</summary>
        static void SendChargeState(Session s)
        {
            Role r = s.role;
            s.Send(new Any_UpdateVariant
            {
                m_updateVariantList = new List<VariantInfo>
                {
                    new VariantInfo { m_index = 25008, m_value = r.charged },
                    new VariantInfo { m_index = 25009, m_value = r.chargeRewardLevel },
                    new VariantInfo { m_index = 25010, m_value = (r.monthCardLevel << 16) | (r.monthCardClaims & 0xffff) },
                    new VariantInfo { m_index = 25011, m_value = r.monthCardStart },
                    new VariantInfo { m_index = 25012, m_value = r.monthCardEnd },
                },
            });
        }
        #endregion

        #region Lotteries
        void RegisterLotteries(Server server)
        {
            // A lucky-coin draw: one coin for one of the Lottery table's items (the stand-in's pick).
            server.On<U2GS_LuckyDraw>((s, msg) =>
            {
                if (s.role.luckyCoins <= 0)
                {
                    Error(s, 2305);
                    return;
                }
                CfgLottery[] rows = CfgLottery.GetAll() ?? new CfgLottery[0];
                List<CfgLottery> pool = new List<CfgLottery>(Array.FindAll(rows, r => r != null));
                if (pool.Count == 0) return;
                s.role.luckyCoins--;
                CfgLottery pick = pool[new Random().Next(pool.Count)];
                int count = Math.Max(pick.Item_numberMix, 1);
                Give(s, (uint)pick.Item_id, (uint)count);
                s.Send(new GS2U_LuckyDrawResult { m_itemID = pick.Item_id, m_count = s.role.luckyCoins, m_time = Now() });
            });
            server.On<U2GS_LuckyDrawEnd>((s, msg) => { });
            // A star-moon box opened from the bag: a box and a key each, for a prize of the starmoonbox pools.
            server.On<U2GS_UseStarMoonBox>((s, msg) =>
            {
                Good box = s.role.goods.Find(g => g.uid == msg.m_itemUID && g.itemId == StarMoonBox);
                Good key = s.role.goods.Find(g => g.itemId == StarMoonKey);
                Cfgstarmoonbox[] pool = Array.FindAll(Cfgstarmoonbox.GetAll() ?? new Cfgstarmoonbox[0], r => r != null);
                if (box == null || key == null || msg.m_useNum == 0 || box.count < msg.m_useNum || key.count < msg.m_useNum || pool.Length == 0) return;
                Take(s, box, msg.m_useNum);
                Take(s, key, msg.m_useNum);
                List<UseItemGainGoodsTips> tips = new List<UseItemGainGoodsTips>();
                Random random = new Random();
                for (int i = 0; i < msg.m_useNum; i++)
                {
                    Cfgstarmoonbox prize = pool[random.Next(pool.Length)];
                    Give(s, (uint)prize.item, 1);
                    Cfgitem item = Cfgitem.GetFromDict(prize.item);
                    tips.Add(new UseItemGainGoodsTips { m_itemID = (uint)prize.item, m_itemNum = 1, m_quality = (byte)(item == null ? 0 : item.quality) });
                }
                s.Send(new GS2U_UseItemGainGoodsTips { m_listTips = tips, m_coinTips = new List<UseItemGainCoinTips>() });
            });
            server.On<U2GS_get_lottery_sys_info>((s, msg) => s.Send(LotteryInfo(s.role)));
            // The treasure house: 3 to 5 the goblin machine (free, once, ten; bound diamonds), 6 to 8
            // the treasure machine (free, once, ten; diamonds); prizes from the machine's lottery_store rows.
            server.On<U2GS_lottery_start>((s, msg) =>
            {
                Role r = s.role;
                bool goblin = msg.m_type >= 3 && msg.m_type <= 5;
                if (!goblin && (msg.m_type < 6 || msg.m_type > 8)) return;
                uint step = goblin ? msg.m_type - 3 : msg.m_type - 6;
                int draws = step == 2 ? 10 : 1;
                if (step == 0)
                {
                    int free = Cfgglobalsetup.GetInt(goblin ? "goblin_free_counts" : "treasure_free_counts");
                    if ((goblin ? r.goblinFreeUsed : r.treasureFreeUsed) >= free) return;
                    if (goblin) r.goblinFreeUsed++; else r.treasureFreeUsed++;
                }
                else
                {
                    int[] prices = Cfgglobalsetup.GetIntArray(goblin ? "goblin_onceandten_money" : "treasure_onceandten_money");
                    if (prices == null || prices.Length < 2 || !Pay(s, goblin ? WealthType.BindDiamond : WealthType.Diamond, (uint)prices[step - 1])) return;
                }
                List<Cfglottery_store> pool = Cfglottery_store.GetCfgByStoreId(goblin ? new List<int> { 1, 2, 5 } : new List<int> { 3, 4, 6 });
                if (pool.Count == 0) return;
                List<lottery_award_item_info> won = new List<lottery_award_item_info>();
                Random random = new Random();
                for (int i = 0; i < draws; i++)
                {
                    Cfglottery_store prize = pool[random.Next(pool.Count)];
                    Give(s, (uint)prize.itemID, (uint)Math.Max(prize.itemNumber, 1));
                    won.Add(new lottery_award_item_info { m_itemID = (uint)prize.itemID, m_itemNumber = (uint)Math.Max(prize.itemNumber, 1) });
                }
                // The draw's gifts as the confirmation names them (globalsetup goblin/treasure_once/ten_gift: [item, count]...).
                List<lottery_award_item_info> gifts = new List<lottery_award_item_info>();
                foreach (int[] gift in Cfgglobalsetup.GetIntArray_2d((goblin ? "goblin" : "treasure") + (draws == 10 ? "_ten_gift" : "_once_gift")) ?? new int[0][])
                    if (gift.Length >= 2)
                    {
                        Give(s, (uint)gift[0], (uint)gift[1]);
                        gifts.Add(new lottery_award_item_info { m_itemID = (uint)gift[0], m_itemNumber = (uint)gift[1] });
                    }
                s.Send(new GS2U_lottery_award_items { m_award_item_list = won, m_award_item_list_sp = gifts });
                s.Send(LotteryInfo(r));
            });
        }

        static GS2U_lottery_sys_info LotteryInfo(Role r)
        {
            return new GS2U_lottery_sys_info
            {
                m_goblin_lottery_last_free_times = (short)Math.Max(0, Cfgglobalsetup.GetInt("goblin_free_counts") - r.goblinFreeUsed),
                m_treasure_lottery_last_free_times = (uint)Math.Max(0, Cfgglobalsetup.GetInt("treasure_free_counts") - r.treasureFreeUsed),
            };
        }
        #endregion

        #region Money and bag
        static ulong Now()
        {
            return (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>The server's clock as the market's times carry it: seconds from the year 0 (GameTime.daysFrom before 1970).</summary>
        static ulong ServerTime()
        {
            return Now() + GameTime.daysFrom;
        }

        static uint Money(Role role, WealthType type)
        {
            uint value;
            return role.money.TryGetValue((byte)type, out value) ? value : 0;
        }

        static void SetMoney(Session s, WealthType type, uint value)
        {
            s.role.money[(byte)type] = value;
            s.Send(new GS2U_PlayerChangedWealth { m_type = (uint)type, m_wealth = value });
        }

        internal static void AddMoney(Session s, WealthType type, uint amount)
        {
            SetMoney(s, type, Money(s.role, type) + amount);
        }

        /// <summary>
        /// Takes the price; bound diamonds (bound gold) that fall short are made up from diamonds
        /// (gold). False (nothing taken) when the role can't pay.
        /// </summary>
        internal static bool Pay(Session s, WealthType type, uint price)
        {
            uint have = Money(s.role, type);
            if (type == WealthType.BindDiamond || type == WealthType.BindGold)
            {
                WealthType other = type == WealthType.BindDiamond ? WealthType.Diamond : WealthType.Gold;
                uint more = Money(s.role, other);
                if (have + more < price) return Short(s, type);
                if (have >= price) SetMoney(s, type, have - price);
                else
                {
                    SetMoney(s, type, 0);
                    SetMoney(s, other, more - (price - have));
                }
                return true;
            }
            if (have < price) return Short(s, type);
            if (price > 0) SetMoney(s, type, have - price);
            return true;
        }

        /// <summary>Tells the client the role has too little of that money (error 2302 to 2304 of ErrorCode.02-economy); false.</summary>
        static bool Short(Session s, WealthType type)
        {
            Error(s, type == WealthType.Diamond ? 2302u : type == WealthType.BindDiamond ? 2303u : 2304u);
            return false;
        }

        static void Error(Session s, uint code)
        {
            s.Send(new GS2U_Error { m_errorCode = code, m_params = new List<string>() });
        }

        /// <summary>The bag's containers as the client starts them, where the settings' "initBag" asks (no other handler file sends them).</summary>
        static void SendSlots(Session s)
        {
            List<BagSlot> slots = new List<BagSlot>();
            for (int bag = (int)Goods.ContainerType.Item_Location_Bag; bag < (int)Goods.ContainerType.Item_Location_Count; bag++)
                slots.Add(new BagSlot { m_max = 120, m_used = 60 });
            s.Send(new GS2U_InitSlot { m_slots = slots });
        }

        /// <summary>Puts the items in the role's one bag (the goods of GrowthOne.cs: on the stack of the same item, if any) and tells the client.</summary>
        internal static void Give(Session s, uint itemId, uint count)
        {
            GrowthOneJobs.Give(s, itemId, (int)count);
        }

        static void Take(Session s, Good good, uint count)
        {
            good.count -= (ushort)Math.Min(count, good.count);
            if (good.count == 0)
            {
                GrowthOneJobs.Remove(s, good);
                return;
            }
            s.Send(new GS2U_UpdateNormalItem { m_type = good.bag, m_items = new List<NormalItemInfo> { GrowthOneJobs.ItemInfoOf(good) } });
        }
        #endregion
    }
}
