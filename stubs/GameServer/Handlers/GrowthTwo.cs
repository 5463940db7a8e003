// Game server stand-in, issue 19: character growth, part two (jobs 22 to 30). Wings (raise with
// feathers, one touch, the wing shown), runes, the goddesses, the class change, titles, achievements
// and badges, life skills and VIP rewards: each request gets the reply the client's handler binds,
// with values from the request, the role's state below and the config tables. The goods these jobs
// spend (feathers, runes, materials) are kept here by item id and sent as bag updates.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Database;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>Wing level (row of the wing table), its exp, and the stage shown (0: hidden).</summary>
        public int wingLevel = 1;
        public int wingExp;
        public int wingShown = 1;
        /// <summary>The goods of these jobs in the bag, by item id.</summary>
        public Dictionary<int, int> growthGoods = new Dictionary<int, int>();
    }
}

namespace GameServer.Handlers
{
    public sealed class GrowthTwoJobs : IHandlers
    {
        // The bag's container numbers (Goods.ContainerType) and the money kinds (WealthType).
        const byte Bag = 1;
        const byte Diamond = 2;

        public void Register(Server server)
        {
            // A new role's goods and diamonds for these jobs: the settings' "growthTwo" section.
            JsonObject settings = server.settings["growthTwo"]?.AsObject() ?? new JsonObject();
            server.world.roleCreated += (role, start) =>
            {
                JsonObject goods = settings["goods"]?.AsObject();
                if (goods != null)
                    foreach (KeyValuePair<string, JsonNode> g in goods) role.growthGoods[int.Parse(g.Key)] = (int)g.Value;
                if (!role.money.ContainsKey(Diamond)) role.money[Diamond] = (uint)(settings["diamonds"] ?? 0);
            };
            server.enteredWorld += s =>
            {
                SendGoods(s);
                Props(s, (RolebaseAttribute.PriProp_ClosetLevel, s.role.wingLevel), (RolebaseAttribute.PriProp_ClosetScore, s.role.wingExp),
                    (RolebaseAttribute.WingLevel, s.role.wingShown));
            };
            Wings(server);
        }

        #region Wings
        static void Wings(Server server)
        {
            // One raise: the feathers named (as many as the bag holds) go into the wing's exp; each
            // full level's exp raises the level.
            server.On<U2GS_WingRise>((s, msg) => RaiseWing(s, (int)msg.m_itemID, (int)msg.m_itemNum));
            // One touch: every feather the level takes, until the level rises or they run out.
            server.On<U2GS_WingRiseOneTouch>((s, msg) =>
            {
                Cfgwing wing = Cfgwing.Get(s.role.wingLevel);
                if (wing == null) return;
                foreach (int itemId in wing.use_itemID)
                    if (s.role.wingLevel == wing.level && Count(s.role, itemId) > 0) RaiseWing(s, itemId, Count(s.role, itemId));
            });
            // The wing shown: a stage up to the one reached, 0 hides it.
            server.On<U2GS_ChangeWingLevel>((s, msg) =>
            {
                Cfgwing stage = Cfgwing.GetByStage((int)msg.m_level);
                if (msg.m_level != 0 && (stage == null || stage.level > s.role.wingLevel)) return;
                s.role.wingShown = (int)msg.m_level;
                Props(s, (RolebaseAttribute.WingLevel, s.role.wingShown));
            });
        }

        static void RaiseWing(Session s, int itemId, int count)
        {
            Role r = s.role;
            Cfgwing wing = Cfgwing.Get(r.wingLevel);
            Cfgitem item = Cfgitem.GetFromDict(itemId);
            count = Math.Min(count, Count(r, itemId));
            if (wing == null || wing.exp < 0 || item == null || !wing.ContainUseItem(itemId) || count <= 0) return;
            if (!Spend(s, Diamond, wing.cast_money)) return;
            Take(s, itemId, count);
            int gained = item.useParam1 * count;
            r.wingExp += gained;
            int level = r.wingLevel;
            while (wing != null && wing.exp >= 0 && r.wingExp >= wing.exp)
            {
                r.wingExp -= wing.exp;
                r.wingLevel++;
                wing = Cfgwing.Get(r.wingLevel);
            }
            if (wing == null || wing.exp < 0) r.wingExp = 0;
            // The level goes first: the panel redraws for the new level, then shows the exp.
            if (r.wingLevel != level) Props(s, (RolebaseAttribute.PriProp_ClosetLevel, r.wingLevel));
            Props(s, (RolebaseAttribute.PriProp_ClosetScore, r.wingExp));
            s.Send(new GS2U_WingRise { m_itemID = (uint)itemId, m_expChange = gained });
        }
        #endregion

        #region The role's goods, money and properties
        static ulong Uid(int itemId)
        {
            return 1900000000UL + (ulong)itemId;
        }

        public static int Count(Role r, int itemId)
        {
            int n;
            return r.growthGoods.TryGetValue(itemId, out n) ? n : 0;
        }

        static NormalItemInfo Info(int itemId, int count)
        {
            return new NormalItemInfo { m_itemID = (uint)itemId, m_itemUID = Uid(itemId), m_itemSum = (ushort)count, m_isBind = true };
        }

        /// <summary>The goods of these jobs, added to the bag the client holds (by uid: added or updated).</summary>
        static void SendGoods(Session s)
        {
            List<NormalItemInfo> items = new List<NormalItemInfo>();
            foreach (KeyValuePair<int, int> g in s.role.growthGoods)
                if (g.Value > 0) items.Add(Info(g.Key, g.Value));
            if (items.Count > 0) s.Send(new GS2U_UpdateNormalItem { m_type = Bag, m_items = items });
        }

        public static void Give(Session s, int itemId, int count)
        {
            s.role.growthGoods[itemId] = Count(s.role, itemId) + count;
            s.Send(new GS2U_UpdateNormalItem { m_type = Bag, m_items = new List<NormalItemInfo> { Info(itemId, Count(s.role, itemId)) } });
        }

        public static void Take(Session s, int itemId, int count)
        {
            int left = Math.Max(0, Count(s.role, itemId) - count);
            s.role.growthGoods[itemId] = left;
            if (left > 0)
                s.Send(new GS2U_UpdateNormalItem { m_type = Bag, m_items = new List<NormalItemInfo> { Info(itemId, left) } });
            else
                s.Send(new GS2U_DeleteGoods { m_type = Bag, m_goodsUIDs = new List<ulong> { Uid(itemId) } });
        }

        /// <summary>Takes that much of a money kind, false when the role has less.</summary>
        public static bool Spend(Session s, byte kind, int amount)
        {
            uint have;
            s.role.money.TryGetValue(kind, out have);
            if (amount <= 0) return true;
            if (have < amount) return false;
            s.role.money[kind] = have - (uint)amount;
            s.Send(new GS2U_PlayerChangedWealth { m_type = kind, m_wealth = s.role.money[kind] });
            return true;
        }

        /// <summary>The local player's properties (RolebaseAttribute numbers), set in this order.</summary>
        public static void Props(Session s, params (RolebaseAttribute attr, int value)[] props)
        {
            PropInt_List ints = new PropInt_List();
            foreach ((RolebaseAttribute attr, int value) p in props) ints.Add(new PropInt { m_index = (ushort)p.attr, m_value = p.value });
            s.Send(new GS2U_PropSync { m_code = s.role.id, m_ints = ints });
        }
        #endregion
    }
}
