// Game server stand-in, the rest of welfare: the growth gifts (the welfare panel's page: the fund is
// bought as the mall's menu-7 good, then each Cfgkoreangift gift of a level reached is claimed
// once for its diamonds) and the cash gift packs (OperationActivity's CashGiftBag and
// OnlinePromotion tiers of the settings' "welfare.business", sent at world entry) and the group
// buy (the settings' "welfare.groupBuy": goods whose price falls as all roles buy more, and score
// rewards); the other players' head pictures of the settings' "welfare.photos" (role name: picture,
// base64), which the inspect panel's card page needs before it offers to report the player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Database;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>The growth gifts as PlayerVarReadOnly_KoreaGift packs them: gifts received, bit (id - 1) each (low 16 bits); the fund bought (bit 16).</summary>
        public uint growGift;
        /// <summary>The group buy: goods bought (by id), the score, the score rewards taken.</summary>
        public Dictionary<int, int> groupBought = new Dictionary<int, int>();
        public ulong groupScore;
        public List<int> groupRewards = new List<int>();
    }
}

namespace GameServer.Handlers
{
    public sealed class WelfareMoreJobs : IHandlers
    {
        /// <summary>GameSettingType.PlayerVarReadOnly_KoreaGift.</summary>
        const ushort KoreaGiftVariant = 25014;
        /// <summary>The switches: GlobalBitVarReadOnly_GrowUp (the growth gifts page), _Business_CashGift (the cash gift menu).</summary>
        static readonly uint[] Switches = { 1673630, 1673658, GroupBuySwitch, InspectCardSwitch };
        /// <summary>GameSetting.kZhanKaiEnable: the inspect panel's card page.</summary>
        const uint InspectCardSwitch = 1673675;
        /// <summary>GlobalBitVarReadOnly_GroupBuy.</summary>
        const uint GroupBuySwitch = 1673673;
        /// <summary>U2GS_RechargeGettingEvent's type for a growth gift (GrowGift).</summary>
        public const uint GrowGiftClaim = 101;
        /// <summary>The mall's menu of the growth fund (GrowGift reads the good of menu 7).</summary>
        const int FundMenu = 7;
        /// <summary>OperationActivityType.CashGiftBag and OnlinePromotion.</summary>
        const byte CashGiftBag = 6, OnlinePromotion = 8;

        public void Register(Server server)
        {
            server.enteredWorld += s =>
            {
                List<SwitchVariantInfo> bits = new List<SwitchVariantInfo>();
                foreach (uint b in Switches) bits.Add(new SwitchVariantInfo { m_bitIndex = b, m_bitValue = true });
                s.Send(new Any_UpdateBitVariant { m_updateVariantList = bits });
                SendGrowGift(s);
                // The cash gift packs, which the client's CashGiftPanel.OpenCashPanel looks for before asking their progress.
                List<Business> packs = WelfareJobs.Businesses(server, CashGiftBag);
                packs.AddRange(WelfareJobs.Businesses(server, OnlinePromotion));
                if (packs.Count > 0) s.Send(new GS2U_BusinessInfo { m_lists = packs });
                // The group buy's times and goods (state 0: no page opens), so its tab shows.
                if (GroupBuy(server) != null) s.Send(GroupBuyInfo(s, 0));
            };

            // The other players' head pictures, once their roles exist (SocialOne makes them).
            server.Every(dt =>
            {
                foreach (KeyValuePair<string, JsonNode> p in server.settings["welfare"]?["photos"]?.AsObject() ?? new JsonObject())
                {
                    Role r = server.world.RoleByName(p.Key);
                    if (r == null || r.card.picture != null) continue;
                    r.card.picture = p.Value.ToString();
                    r.card.face = System.Security.Cryptography.MD5.HashData(Convert.FromBase64String(r.card.picture)).ToList();
                }
            });

            // The group buy's page: the goods, the rewards and the role's own progress.
            server.On<U2GS_GroupBuyWhenOpen>((s, msg) => { if (GroupBuy(server) != null) s.Send(GroupBuyInfo(s, 2)); });
            // Goods bought at the discount of all roles' count so far, within the role's limit.
            server.On<U2GS_GroupBuyGoodsBuyRequest>((s, msg) =>
            {
                JsonNode g = Goods(server).FirstOrDefault(n => (int)n["id"] == msg.m_id);
                int bought;
                s.role.groupBought.TryGetValue(msg.m_id, out bought);
                if (g == null || msg.m_goodsNum == 0 || bought + msg.m_goodsNum > (int)g["limit"]) return;
                int discount = Discount(g, Sold(server, msg.m_id));
                uint price = (uint)Math.Ceiling((int)g["truePrice"] * discount / 100d) * msg.m_goodsNum;
                if (!EconomyJobs.Pay(s, WealthType.Diamond, price)) return;
                ulong score = (ulong)Math.Ceiling((int)g["score"] * discount / 100d) * msg.m_goodsNum;
                s.role.groupBought[msg.m_id] = bought + msg.m_goodsNum;
                s.role.groupScore += score;
                EconomyJobs.Give(s, (uint)(int)g["item"], (uint)((int)g["num"] * msg.m_goodsNum));
                s.Send(new GS2U_GroupBuyGoodsBuyAck
                {
                    m_buyCode = 1, m_id = msg.m_id, m_goodsNum = msg.m_goodsNum, m_scoreAdd = score, m_scoreNew = s.role.groupScore, m_lockDiamond = 0,
                    m_goodsBuyCountListInfo = SoldList(server),
                });
            });
            // A score reward: its score reached, once.
            server.On<U2GS_GroupBuyRewardBuyRequest>((s, msg) =>
            {
                JsonNode r = Rewards(server).FirstOrDefault(n => (int)n["id"] == msg.m_id);
                if (r == null || s.role.groupRewards.Contains(msg.m_id) || s.role.groupScore < (ulong)(int)r["score"]) return;
                s.role.groupRewards.Add(msg.m_id);
                EconomyJobs.Give(s, (uint)(int)r["item"], (uint)(int)r["num"]);
                s.Send(new GS2U_GroupBuyRewardBuyAck { m_buyCode = 1, m_id = msg.m_id, m_goodsBuyCountListInfo = SoldList(server) });
            });
        }

        static JsonObject GroupBuy(Server server)
        {
            return server.settings["welfare"]?["groupBuy"]?.AsObject();
        }

        static IEnumerable<JsonNode> Goods(Server server)
        {
            return (IEnumerable<JsonNode>)GroupBuy(server)?["goods"]?.AsArray() ?? new JsonNode[0];
        }

        static IEnumerable<JsonNode> Rewards(Server server)
        {
            return (IEnumerable<JsonNode>)GroupBuy(server)?["rewards"]?.AsArray() ?? new JsonNode[0];
        }

        /// <summary>All roles' count bought of the goods.</summary>
        static int Sold(Server server, int id)
        {
            int sold = 0;
            foreach (Role r in server.world.accounts.SelectMany(a => a.roles))
            {
                int n;
                if (r.groupBought.TryGetValue(id, out n)) sold += n;
            }
            return sold;
        }

        static List<idAndCount> SoldList(Server server)
        {
            return Goods(server).Select(g => new idAndCount { m_id = (int)g["id"], m_count = Sold(server, (int)g["id"]) }).ToList();
        }

        /// <summary>The goods' discount (percent of the price) at the count sold: the last tier (count, percent) reached.</summary>
        static int Discount(JsonNode g, int sold)
        {
            int discount = 100;
            foreach (JsonNode t in g["rebates"].AsArray())
                if (sold >= (int)t[0]) discount = (int)t[1];
            return discount;
        }

        /// <summary>The group buy as GS2U_GroupBuyWhenOpen tells it: open since an hour ago for the settings' hours, then the reward hours.</summary>
        static GS2U_GroupBuyWhenOpen GroupBuyInfo(Session s, byte state)
        {
            JsonObject gb = GroupBuy(s.server);
            GS2U_GroupBuyWhenOpen msg = new GS2U_GroupBuyWhenOpen
            {
                m_state = state, m_open_time = (uint)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3600), m_image = string.Empty,
                m_limit_time = (ushort)(int)gb["hours"], m_score_add_time = (ushort)(int)gb["awardHours"],
                m_goodsListInfo = new List<GroupBuyGoodsInfo>(), m_rewardListInfo = new List<GroupBuyRewardInfo>(), m_personalScore = s.role.groupScore,
                m_rewardPersonalListInfo = new List<int>(s.role.groupRewards),
                m_goodsPersonalListInfo = s.role.groupBought.Select(b => new idAndCount { m_id = b.Key, m_count = b.Value }).ToList(),
            };
            foreach (JsonNode g in Goods(s.server))
            {
                JsonArray t = g["rebates"].AsArray();
                Func<int, int, ulong> tier = (i, k) => i < t.Count ? (ulong)(int)t[i][k] : 0;
                msg.m_goodsListInfo.Add(new GroupBuyGoodsInfo
                {
                    m_id = (int)g["id"], m_collect_num = (int)g["limit"], m_product_name = g["name"].ToString(), m_product_icon = string.Empty, m_product_quality = 1,
                    m_price = (ulong)(int)g["price"], m_true_price = (ulong)(int)g["truePrice"], m_score = (ulong)(int)g["score"], m_buy_count = (ulong)Sold(s.server, (int)g["id"]),
                    m_rebate1_num = tier(0, 0), m_rebate1_price = tier(0, 1), m_rebate2_num = tier(1, 0), m_rebate2_price = tier(1, 1), m_rebate3_num = tier(2, 0), m_rebate3_price = tier(2, 1),
                    m_rebate4_num = tier(3, 0), m_rebate4_price = tier(3, 1), m_rebate5_num = tier(4, 0), m_rebate5_price = tier(4, 1),
                    m_item1_id = (ushort)(int)g["item"], m_item1_num = (ushort)(int)g["num"],
                });
            }
            foreach (JsonNode r in Rewards(s.server))
                msg.m_rewardListInfo.Add(new GroupBuyRewardInfo { m_id = (int)r["id"], m_score = (ulong)(int)r["score"], m_reward1_id = (ushort)(int)r["item"], m_reward1_num = (ushort)(int)r["num"] });
            return msg;
        }

        static void SendGrowGift(Session s)
        {
            s.Send(new GS2U_VariantInfo { m_variantList = new List<VariantInfo> { new VariantInfo { m_index = KoreaGiftVariant, m_value = s.role.growGift } } });
        }

        /// <summary>Whether the mall good is the growth fund (Economy's answer to U2GS_ItemBuyRequest2 then gives no item).</summary>
        public static bool IsGrowthFund(uint dbId)
        {
            Cfgmall row = Cfgmall.Get((int)dbId);
            return row != null && row.type == FundMenu;
        }

        /// <summary>The growth fund bought (paid already): its gifts can be claimed.</summary>
        public static void FundBought(Session s)
        {
            s.role.growGift |= 1u << 16;
            SendGrowGift(s);
        }

        /// <summary>A growth gift: the fund bought, the gift's level reached, once; its diamonds (bound).</summary>
        public static void ClaimGrowGift(Session s, uint id)
        {
            Cfgkoreangift gift = Cfgkoreangift.Get((int)id);
            Role r = s.role;
            if (gift == null || id == 0 || id > 16 || (r.growGift >> 16) == 0 || r.level < gift.lv || (r.growGift & (1u << ((int)id - 1))) != 0) return;
            r.growGift |= 1u << ((int)id - 1);
            EconomyJobs.AddMoney(s, WealthType.BindDiamond, (uint)gift.diamond);
            SendGrowGift(s);
        }
    }
}
