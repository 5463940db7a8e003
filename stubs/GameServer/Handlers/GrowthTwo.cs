// Game server stand-in: character growth, part two. Wings (raise with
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
        /// <summary>The wing stage shown (0: hidden). The wing's level and exp are closetLevel and
        /// closetScore (Companions.cs): the client reads both the wing's and the wardrobe's from the
        /// same properties (PriProp_ClosetLevel, PriProp_ClosetScore).</summary>
        public int wingShown = 1;
        /// <summary>Achievements by id: the step completed, the step rewarded, the count reached.</summary>
        public Dictionary<int, int[]> achievements = new Dictionary<int, int[]>();
        public int achievePoints;
        /// <summary>Badge items owned, by the badge's map.</summary>
        public Dictionary<int, List<uint>> badges = new Dictionary<int, List<uint>>();
        /// <summary>Titles owned (word and effect titles), time-limited titles with their end (unix seconds).</summary>
        public List<int> titles = new List<int>();
        public Dictionary<int, uint> limitedTitles = new Dictionary<int, uint>();
        /// <summary>The titles worn: three word slots, the colour and the floor slot; the limited one.</summary>
        public int[] titleSlots = new int[5];
        public int limitedTitle;
        /// <summary>Life skills by type (LifeSkillType): level and exp; today's uses, purchases and bought uses.</summary>
        public Dictionary<int, int[]> lifeSkills = new Dictionary<int, int[]>();
        public Dictionary<int, int[]> lifeSkillCounts = new Dictionary<int, int[]>();
        public int spirit;
        /// <summary>Spirit bought today (the daily counter DailyType_SpiritValue).</summary>
        public int spiritBuys;
        /// <summary>Goddess cards by id: level, unlock progress (100: ready, 10000: unlocked), forms unlocked, form shown.</summary>
        public Dictionary<int, int[]> goddesses = new Dictionary<int, int[]>();
        public int goddessFighting;
        /// <summary>The role's liveness property (PriProp_Liveness): the store goddess levels are paid
        /// from (today's activeness counter, GoddessLiveness, is another: Role.liveness).</summary>
        public int livenessStore;
        /// <summary>The VIP level reached and the VIP levels whose reward was claimed.</summary>
        public int vipLevel;
        public List<int> vipRewards = new List<int>();
        /// <summary>The runes held; the rune slots of the role's rune bag.</summary>
        public List<RuneState> runes = new List<RuneState>();
        public int runeSlots;
        /// <summary>The goods of these jobs in the bag, by item id.</summary>
        public Dictionary<int, int> growthGoods = new Dictionary<int, int>();
    }
}

namespace GameServer
{
    /// <summary>A rune the role holds: where it sits (0: the rune bag, 1: the role), its level and exp, its properties.</summary>
    public sealed class RuneState
    {
        public ulong uid;
        public int runeId;
        public int pos;
        public int level = 1;
        public int exp;
        /// <summary>Base properties: property, calculation kind, value.</summary>
        public List<float[]> baseProps = new List<float[]>();
        /// <summary>Random properties: property, calculation kind, value, index.</summary>
        public List<float[]> randProps = new List<float[]>();
    }
}

namespace GameServer.Handlers
{
    public sealed class GrowthTwoJobs : IHandlers
    {
        // The bag's container numbers (Goods.ContainerType) and the money kinds (WealthType).
        const byte Bag = 1;
        const byte Diamond = 2;
        const byte BindDiamond = 5;
        const byte Gold = 0;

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
                // The first wing level (the wardrobe's level is the same property).
                role.closetLevel = Math.Max(role.closetLevel, 1);
                foreach (JsonNode a in settings["achievements"]?.AsArray() ?? new JsonArray())
                    role.achievements[(int)a[0]] = new[] { (int)a[1], (int)a[2], (int)a[3] };
                foreach (JsonNode t in settings["titles"]?.AsArray() ?? new JsonArray()) role.titles.Add((int)t);
                foreach (JsonNode t in settings["limitedTitles"]?.AsArray() ?? new JsonArray())
                    role.limitedTitles[(int)t] = Now() + (uint)Math.Max(1, Cfgtitlesystem.Get((int)t)?.time ?? 1) * 3600;
                foreach (JsonNode b in settings["badges"]?.AsArray() ?? new JsonArray())
                    Badges(role, (int)b[0]).Add((uint)b[1]);
                role.spirit = (int)(settings["spirit"] ?? 0);
                role.livenessStore = (int)(settings["liveness"] ?? 0);
                role.vipLevel = (int)(settings["vipLevel"] ?? 0);
                if (!role.money.ContainsKey(Gold)) role.money[Gold] = (uint)(settings["gold"] ?? 0);
                role.runeSlots = (int)(settings["runeSlots"] ?? 0);
                foreach (JsonNode rune in settings["runes"]?.AsArray() ?? new JsonArray())
                {
                    RuneState r = new RuneState { uid = server.world.NewId(), runeId = (int)rune["id"], level = (int)(rune["level"] ?? 1), exp = (int)(rune["exp"] ?? 0) };
                    foreach (JsonNode p in rune["base"]?.AsArray() ?? new JsonArray()) r.baseProps.Add(new[] { (float)p[0], 0, (float)p[1] });
                    int index = 0;
                    foreach (JsonNode p in rune["random"]?.AsArray() ?? new JsonArray()) r.randProps.Add(new[] { (float)p[0], 0, (float)p[1], ++index });
                    role.runes.Add(r);
                }
                foreach (JsonNode g in settings["goddesses"]?.AsArray() ?? new JsonArray())
                    role.goddesses[(int)g[0]] = new[] { (int)g[1], (int)g[2], (int)g[3], (int)g[4] };
                for (int type = 1; type < (int)LifeSkillType.Count; type++) role.lifeSkills[type] = new[] { 1, 0 };
                JsonObject uses = settings["lifeSkillUses"]?.AsObject();
                if (uses != null)
                    foreach (KeyValuePair<string, JsonNode> u in uses) role.lifeSkillCounts[int.Parse(u.Key)] = new[] { 0, 0, (int)u.Value };
            };
            // The goods go after what every handler file sends at world entry (a file that keeps the
            // bag sends it whole), at the next timer tick.
            List<Session> entered = new List<Session>();
            bool initBag = (bool)(settings["initBag"] ?? false);
            server.Every(dt =>
            {
                foreach (Session s in entered) SendGoods(s);
                entered.Clear();
            });
            server.enteredWorld += s =>
            {
                Role r = s.role;
                // Where no other handler file sends the bag's containers, "initBag" has this one send them.
                if (initBag) SendSlots(s);
                entered.Add(s);
                Props(s, (RolebaseAttribute.PriProp_ClosetLevel, r.closetLevel), (RolebaseAttribute.PriProp_ClosetScore, r.closetScore),
                    (RolebaseAttribute.WingLevel, r.wingShown), (RolebaseAttribute.PriProp_Achieve, r.achievePoints),
                    (RolebaseAttribute.TitleSlot1, r.titleSlots[0]), (RolebaseAttribute.TitleSlot2, r.titleSlots[1]), (RolebaseAttribute.TitleSlot3, r.titleSlots[2]),
                    (RolebaseAttribute.TitleColorSlot, r.titleSlots[3]), (RolebaseAttribute.TitleFloorSlot, r.titleSlots[4]), (RolebaseAttribute.LimiteTitle, r.limitedTitle));
                List<AchieveSchedule> schedules = new List<AchieveSchedule>();
                foreach (KeyValuePair<int, int[]> a in r.achievements) schedules.Add(Schedule(a.Key, a.Value));
                s.Send(new GS2U_AchieveScheduleList { m_scheduleList = schedules });
                List<BadgeInfo> badges = new List<BadgeInfo>();
                foreach (KeyValuePair<int, List<uint>> b in r.badges) badges.Add(new BadgeInfo { m_mapID = (ushort)b.Key, m_itemList = new List<uint>(b.Value) });
                s.Send(new GS2U_BadgeInfoList { m_badgeInfoList = badges });
                List<TitleInfo> titles = new List<TitleInfo>();
                foreach (int t in r.titles) titles.Add(new TitleInfo { m_titleID = (ushort)t });
                foreach (KeyValuePair<int, uint> t in r.limitedTitles) titles.Add(new TitleInfo { m_titleID = (ushort)t.Key, m_endTime = t.Value });
                s.Send(new GS2U_OwnTitleList { m_titleInfoList = titles });
                List<LifeSkillInfo> skills = new List<LifeSkillInfo>();
                foreach (KeyValuePair<int, int[]> l in r.lifeSkills) skills.Add(new LifeSkillInfo { m_type = (short)l.Key, m_level = (short)l.Value[0], m_exp = l.Value[1] });
                s.Send(new GS2U_InitLifeSkillList { m_infos = skills });
                for (int type = 1; type < (int)LifeSkillType.Count; type++) SendUses(s, type);
                Props(s, (RolebaseAttribute.PriProp_SpiritValue, r.spirit), (RolebaseAttribute.PriProp_Liveness, r.livenessStore),
                    (RolebaseAttribute.GoddessId, r.goddessFighting));
                SendSpiritBuys(s);
                List<WakeInfo> cards = new List<WakeInfo>();
                foreach (KeyValuePair<int, int[]> g in r.goddesses) cards.Add(Wake(g.Key, g.Value));
                s.Send(new GS2U_WakeInfoList { m_wakeInfoList = cards });
                s.Send(new GS2U_RuneGrid { m_ownerID = 1, m_cur = (ushort)r.runeSlots, m_max = (ushort)r.runeSlots });
                s.Send(new GS2U_RuneInfoList { m_runeList = r.runes.ConvertAll(Rune) });
            };
            Wings(server);
            Achievements(server);
            Titles(server);
            LifeSkills(server);
            Goddesses(server);
            ClassAndVip(server);
            Runes(server);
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
                Cfgwing wing = Cfgwing.Get(s.role.closetLevel);
                if (wing == null) return;
                foreach (int itemId in wing.use_itemID)
                    if (s.role.closetLevel == wing.level && Count(s.role, itemId) > 0) RaiseWing(s, itemId, Count(s.role, itemId));
            });
            // The wing shown: a stage up to the one reached, 0 hides it.
            server.On<U2GS_ChangeWingLevel>((s, msg) =>
            {
                Cfgwing stage = Cfgwing.GetByStage((int)msg.m_level);
                if (msg.m_level != 0 && (stage == null || stage.level > s.role.closetLevel)) return;
                s.role.wingShown = (int)msg.m_level;
                Props(s, (RolebaseAttribute.WingLevel, s.role.wingShown));
            });
        }

        static void RaiseWing(Session s, int itemId, int count)
        {
            Role r = s.role;
            Cfgwing wing = Cfgwing.Get(r.closetLevel);
            Cfgitem item = Cfgitem.GetFromDict(itemId);
            count = Math.Min(count, Count(r, itemId));
            if (wing == null || wing.exp < 0 || item == null || !wing.ContainUseItem(itemId) || count <= 0) return;
            if (!Spend(s, Diamond, wing.cast_money)) return;
            Take(s, itemId, count);
            int gained = item.useParam1 * count;
            r.closetScore += gained;
            int level = r.closetLevel;
            while (wing != null && wing.exp >= 0 && r.closetScore >= wing.exp)
            {
                r.closetScore -= wing.exp;
                r.closetLevel++;
                wing = Cfgwing.Get(r.closetLevel);
            }
            if (wing == null || wing.exp < 0) r.closetScore = 0;
            // The level goes first: the panel redraws for the new level, then shows the exp.
            if (r.closetLevel != level) Props(s, (RolebaseAttribute.PriProp_ClosetLevel, r.closetLevel));
            Props(s, (RolebaseAttribute.PriProp_ClosetScore, r.closetScore));
            s.Send(new GS2U_WingRise { m_itemID = (uint)itemId, m_expChange = gained });
            if (r.closetLevel != level) Progress(s, WingAchievement, r.closetLevel);
        }
        #endregion

        #region Achievements and badges
        // The achievements that the wing's level and the goddesses' summons count.
        const int WingAchievement = 1901;
        const int GoddessAchievement = 1902;

        static void Achievements(Server server)
        {
            // A claim: the next step rewarded (its points and bound diamonds), and the badge item of
            // the achievement's collection that the role lacks.
            server.On<U2GS_ReceiveAchieveValue>((s, msg) =>
            {
                int[] a;
                Cfgachievement cfg = Cfgachievement.Get(msg.m_achieveID);
                if (cfg == null || !s.role.achievements.TryGetValue(msg.m_achieveID, out a) || a[0] <= a[1]) return;
                List<int> reward = cfg.GetReward(a[1]);
                a[1]++;
                if (reward != null && reward.Count > 2)
                {
                    s.role.achievePoints += reward[1];
                    Props(s, (RolebaseAttribute.PriProp_Achieve, s.role.achievePoints));
                    Earn(s, BindDiamond, reward[2]);
                }
                s.Send(new GS2U_AchieveSchedule { m_achieveID = msg.m_achieveID, m_scheduleCompleteID = (byte)a[0], m_scheduleRewardID = (byte)a[1], m_scheduleCompleteNum = (uint)a[2] });
                foreach (Cfgachievecollection badge in Cfgachievecollection.GetAll())
                {
                    if (badge == null || badge.achieveid != msg.m_achieveID) continue;
                    List<uint> owned = Badges(s.role, badge.map);
                    int item = badge.GetItems().Find(i => !owned.Contains((uint)i));
                    if (item == 0) continue;
                    owned.Add((uint)item);
                    s.Send(new GS2U_BadgeInfo { m_mapID = (ushort)badge.map, m_itemID = (uint)item });
                }
            });
        }

        static AchieveSchedule Schedule(int id, int[] a)
        {
            return new AchieveSchedule { m_achieveID = (ushort)id, m_scheduleCompleteID = (byte)a[0], m_scheduleRewardID = (byte)a[1], m_scheduleCompleteNum = (uint)a[2] };
        }

        /// <summary>An achievement's count reached: each step whose target it meets is completed, and the client told.</summary>
        static void Progress(Session s, int id, int count)
        {
            Cfgachievement cfg = Cfgachievement.Get(id);
            if (cfg == null) return;
            int[] a;
            if (!s.role.achievements.TryGetValue(id, out a)) s.role.achievements[id] = a = new int[3];
            a[2] = count;
            while (a[0] < cfg.GetStepCount() && cfg.GetTargetNum(a[0]) <= count) a[0]++;
            s.Send(new GS2U_AchieveSchedule { m_achieveID = (ushort)id, m_scheduleCompleteID = (byte)a[0], m_scheduleRewardID = (byte)a[1], m_scheduleCompleteNum = (uint)a[2] });
        }

        static List<uint> Badges(Role r, int map)
        {
            List<uint> items;
            if (!r.badges.TryGetValue(map, out items)) r.badges[map] = items = new List<uint>();
            return items;
        }
        #endregion

        #region Titles
        static void Titles(Server server)
        {
            // The titles worn, as the title page sets them when it closes.
            server.On<U2GS_ChangeTitleState>((s, msg) =>
            {
                int[] slots = { msg.m_titleSlot1, msg.m_titleSlot2, msg.m_titleSlot3, msg.m_colorSlot, msg.m_floorSlot };
                for (int i = 0; i < slots.Length; i++)
                    if (slots[i] == 0 || s.role.titles.Contains(slots[i])) s.role.titleSlots[i] = slots[i];
                int[] t = s.role.titleSlots;
                Props(s, (RolebaseAttribute.TitleSlot1, t[0]), (RolebaseAttribute.TitleSlot2, t[1]), (RolebaseAttribute.TitleSlot3, t[2]),
                    (RolebaseAttribute.TitleColorSlot, t[3]), (RolebaseAttribute.TitleFloorSlot, t[4]));
            });
            // The time-limited title worn (0: none), one the role holds and that has not run out.
            server.On<U2GS_ChangeLimiteTitleState>((s, msg) =>
            {
                uint end;
                if (msg.m_titleID != 0 && (!s.role.limitedTitles.TryGetValue(msg.m_titleID, out end) || end < Now())) return;
                s.role.limitedTitle = msg.m_titleID;
                Props(s, (RolebaseAttribute.LimiteTitle, s.role.limitedTitle));
            });
        }

        static uint Now()
        {
            return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        #endregion

        #region Life skills
        static void LifeSkills(Server server)
        {
            // A use: gathering takes one of the day's uses and gives what the place yields; cooking
            // and making take the recipe's materials (times over). Both cost spirit and give exp.
            server.On<U2GS_UseLifeSkill>((s, msg) => UseLifeSkill(s, msg));
            // Gathering stops: the client leaves its gathering state.
            server.On<U2GS_FinishLifeSkill>((s, msg) => GrowthTwoMoreJobs.StopGathering(s, msg.m_type));
            // Uses bought: the skill level's offer of that many uses, at its price, while purchases are left today.
            server.On<U2GS_LifeSkillBuyCount>((s, msg) =>
            {
                Cfglifeskill skill = Cfglifeskill.GetSkillDataByTypeAndLevel(msg.m_type, LifeSkill(s.role, msg.m_type)[0]);
                int[] offer = skill == null ? null : Array.Find(skill.buy_times, o => o.Length > 2 && o[0] == msg.m_count);
                int[] uses = Uses(s.role, msg.m_type);
                if (offer == null || uses[1] >= Cfglifeskill.GetLimitTimes(msg.m_type) || !Spend(s, (byte)RoleDefine.GetWealthTypeOfUseType(offer[1]), offer[2])) return;
                uses[1]++;
                uses[2] += offer[0];
                SendUses(s, msg.m_type);
            });
            // Spirit bought: the settings' price, the level's purchase amount.
            server.On<U2GS_BuySpirit>((s, msg) =>
            {
                int[] price = Cfgglobalsetup.GetIntArray("energy_buy");
                CfgIndexGrowth growth = CfgIndexGrowth.Get(s.role.level);
                if (price.Length < 2 || growth == null || !Spend(s, (byte)RoleDefine.GetWealthTypeOfUseType(price[0]), price[1])) return;
                s.role.spirit += growth.Energy_limit2;
                Props(s, (RolebaseAttribute.PriProp_SpiritValue, s.role.spirit));
                s.role.spiritBuys++;
                SendSpiritBuys(s);
            });
        }

        /// <summary>A use: true when it was made. At a fishing spot (the client names the spot's NPC) the
        /// first catch also starts the gathering (GrowthTwoMore.cs).</summary>
        internal static bool UseLifeSkill(Session s, U2GS_UseLifeSkill msg)
        {
            int type = msg.m_type, times = Math.Max(1, (int)msg.m_times);
            Cfglifeskill skill = Cfglifeskill.GetSkillDataByTypeAndLevel(type, LifeSkill(s.role, type)[0]);
            Cfglifeskill_info info = msg.m_param != 0 ? Cfglifeskill_info.Get((int)msg.m_param)
                : skill != null && skill.product.Length > 0 ? Cfglifeskill_info.Get(skill.product[0]) : null;
            if (info == null || info.level > LifeSkill(s.role, type)[0] || s.role.spirit < info.energy_cost * times) return false;
            bool gathering = type == (int)LifeSkillType.Fishing || type == (int)LifeSkillType.Hunting || type == (int)LifeSkillType.Mining;
            int[] uses = Uses(s.role, type);
            if (gathering && uses[2] - uses[0] < times) return false;
            foreach (int[] stuff in info.stuff)
                if (stuff.Length > 1 && Count(s.role, stuff[0]) < stuff[1] * times) return false;
            foreach (int[] stuff in info.stuff)
                if (stuff.Length > 1) Take(s, stuff[0], stuff[1] * times);
            if (gathering)
            {
                uses[0] += times;
                SendUses(s, type);
            }
            s.role.spirit -= info.energy_cost * times;
            Props(s, (RolebaseAttribute.PriProp_SpiritValue, s.role.spirit));
            int made = (info.get_num.Length > 0 ? info.get_num[0] : 1) * times;
            Give(s, info.item_id, made);
            AddLifeSkillExp(s, type, info.get_exp * times);
            s.Send(new GS2U_GiveRewardAck { m_type = (short)type, m_infos = new List<itemInfo> { new itemInfo { m_itemID = (ushort)info.item_id, m_itemNum = (ushort)made } } });
            if (gathering && msg.m_npcCode != 0) GrowthTwoMoreJobs.StartGathering(s, type);
            return true;
        }

        internal static int[] LifeSkill(Role r, int type)
        {
            int[] l;
            if (!r.lifeSkills.TryGetValue(type, out l)) r.lifeSkills[type] = l = new[] { 1, 0 };
            return l;
        }

        static int[] Uses(Role r, int type)
        {
            int[] u;
            if (!r.lifeSkillCounts.TryGetValue(type, out u)) r.lifeSkillCounts[type] = u = new int[3];
            return u;
        }

        /// <summary>Today's uses, purchases and bought uses of a skill: the client's numbering is (type - 1) * 3 + 1, + 2, + 3.</summary>
        static void SendUses(Session s, int type)
        {
            int[] u = Uses(s.role, type);
            List<lifeSkillCanUseCount> counts = new List<lifeSkillCanUseCount>();
            for (int i = 0; i < 3; i++) counts.Add(new lifeSkillCanUseCount { m_type = (short)((type - 1) * 3 + 1 + i), m_count = (uint)u[i] });
            s.Send(new GS2U_LifeSkillCanUseCount { m_listNew = counts });
        }

        static void SendSpiritBuys(Session s)
        {
            s.Send(new GS2U_SendPlayerDailyCountList { m_playerDailyCountList = new List<PlayerDailyCount> { new PlayerDailyCount { m_dailyType = (uint)Daily.TDailyCounter.DailyType_SpiritValue, m_dailyValue = (uint)s.role.spiritBuys } } });
        }

        /// <summary>Exp to a skill: each level's exp (skill_exp, 0 at the top) raises the level.</summary>
        static void AddLifeSkillExp(Session s, int type, int exp)
        {
            int[] l = LifeSkill(s.role, type);
            l[1] += exp;
            Cfglifeskill skill = Cfglifeskill.GetSkillDataByTypeAndLevel(type, l[0]);
            while (skill != null && skill.skill_exp > 0 && l[1] >= skill.skill_exp && Cfglifeskill.GetSkillDataByTypeAndLevel(type, l[0] + 1) != null)
            {
                l[1] -= skill.skill_exp;
                l[0]++;
                skill = Cfglifeskill.GetSkillDataByTypeAndLevel(type, l[0]);
            }
            s.Send(new GS2U_UpdateLifeSkill { m_info = new LifeSkillInfo { m_type = (short)type, m_level = (short)l[0], m_exp = l[1] } });
        }
        #endregion

        #region Goddesses
        static void Goddesses(Server server)
        {
            // A level up: an unlocked card, a next level in the table, its liveness, not past the role's level.
            server.On<U2GS_OnKeyUpWakeInfo>((s, msg) =>
            {
                int[] g;
                if (!s.role.goddesses.TryGetValue(msg.m_cardID, out g) || g[1] < 10000) return;
                Cfgtransform next = Cfgtransform.Get(BaseCareer(s.role), msg.m_cardID, g[0] + 1);
                int cost = next != null && next.Fragment.Length > 1 ? next.Fragment[1] : int.MaxValue;
                if (next == null || s.role.livenessStore < cost || g[0] + 1 > s.role.level) return;
                s.role.livenessStore -= cost;
                g[0]++;
                Props(s, (RolebaseAttribute.PriProp_Liveness, s.role.livenessStore));
                s.Send(new GS2U_WakeInfo { m_wakeInfo = Wake(msg.m_cardID, g) });
            });
            // A summon: an unlocked card fights, with its active skill; the goddess achievement counts it.
            server.On<U2GS_CallGoddess>((s, msg) =>
            {
                int[] g;
                if (!s.role.goddesses.TryGetValue(msg.m_cardID, out g) || g[1] <= 100) return;
                s.role.goddessFighting = msg.m_cardID;
                Props(s, (RolebaseAttribute.GoddessId, s.role.goddessFighting));
                Cfgtransform card = Cfgtransform.Get(BaseCareer(s.role), msg.m_cardID, g[0]);
                s.Send(new GS2U_GoddessActiveSkill { m_skillID = card != null && card.activeSkills.Length > 0 ? (uint)card.activeSkills[0] : 0 });
                int[] a;
                Progress(s, GoddessAchievement, (s.role.achievements.TryGetValue(GoddessAchievement, out a) ? a[2] : 0) + 1);
            });
            // An unlock: a card whose progress is full (100) becomes unlocked, in its first form.
            server.On<U2GS_UnlockCard>((s, msg) =>
            {
                int[] g;
                if (!s.role.goddesses.TryGetValue(msg.m_cardID, out g) || g[1] != 100) return;
                g[1] = 10000;
                g[2] = Math.Max(g[2], 1);
                g[3] = Math.Max(g[3], 1);
                s.Send(new GS2U_WakeInfo { m_wakeInfo = Wake(msg.m_cardID, g) });
            });
            // A form unlocked: one the table gives at or below the card's level.
            server.On<U2GS_UnlockState>((s, msg) =>
            {
                int[] g;
                Cfgtransform form = Cfgtransform.Get(msg.m_cardID, msg.m_state);
                if (!s.role.goddesses.TryGetValue(msg.m_cardID, out g) || g[1] < 10000 || form == null || form.Level > g[0]) return;
                g[2] = Math.Max(g[2], msg.m_state);
                s.Send(new GS2U_WakeInfo { m_wakeInfo = Wake(msg.m_cardID, g) });
            });
            // A transformation: the form shown, one already unlocked.
            server.On<U2GS_ChangeState>((s, msg) =>
            {
                int[] g;
                if (!s.role.goddesses.TryGetValue(msg.m_cardID, out g) || msg.m_state < 1 || msg.m_state > g[2]) return;
                g[3] = msg.m_state;
                s.Send(new GS2U_WakeInfo { m_wakeInfo = Wake(msg.m_cardID, g) });
            });
        }

        static WakeInfo Wake(int card, int[] g)
        {
            return new WakeInfo { m_cardID = (byte)card, m_level = (byte)g[0], m_activeProgress = (ushort)g[1], m_unlockStateMax = (byte)g[2], m_curState = (byte)g[3] };
        }

        /// <summary>The first career of the role's line (Cfgplayer_desc.GetBaseCareer): the goddess table's Class.</summary>
        static int BaseCareer(Role r)
        {
            return Cfgplayer_desc.GetBaseCareer((int)r.career);
        }
        #endregion

        #region Runes
        // A cast waiting for its affirmation: the rune, the random property's index, its new value, the material.
        sealed class Cast
        {
            public ulong target, material;
            public int index;
            public float value;
        }

        static readonly Dictionary<ulong, Cast> s_Casts = new Dictionary<ulong, Cast>();

        static void Runes(Server server)
        {
            // Embedding: the runes go to the role (target 1); one of the same slot is taken off first by the client.
            server.On<RuneEmbedOn>((s, msg) =>
            {
                List<RuneInfo> moved = new List<RuneInfo>();
                foreach (ulong uid in msg.m_runeUIDs ?? new List<ulong>())
                {
                    RuneState r = s.role.runes.Find(x => x.uid == uid);
                    if (r == null) continue;
                    r.pos = (int)msg.m_targetID;
                    moved.Add(Rune(r));
                }
                s.Send(new GS2U_RuneEmbedOnAck { m_targetID = msg.m_targetID, m_runeList = moved });
            });
            // Taking off: back to the rune bag.
            server.On<U2GS_RuneEmbedOff>((s, msg) =>
            {
                List<RuneInfo> moved = new List<RuneInfo>();
                foreach (ulong uid in msg.m_runeUIDs ?? new List<ulong>())
                {
                    RuneState r = s.role.runes.Find(x => x.uid == uid);
                    if (r == null) continue;
                    r.pos = 0;
                    moved.Add(Rune(r));
                }
                s.Send(new GS2U_RuneEmbedOffAck { m_runeList = moved });
            });
            // A cast: the material's gold (rune_smeltcost), a new value for the chosen random property, waiting to be affirmed.
            server.On<U2GS_RuneCast>((s, msg) =>
            {
                RuneState target = s.role.runes.Find(x => x.uid == msg.m_targetUID);
                RuneState material = s.role.runes.Find(x => x.uid == msg.m_materialUID);
                float[] prop = target?.randProps.Find(p => (uint)p[3] == msg.m_indexNumber);
                if (prop == null || material == null || material == target || !Spend(s, Gold, Cfgrune_smeltcost.GetCost(Cfgrune.Get(material.runeId)))) return;
                ulong flag = s.server.world.NewId();
                s_Casts[flag] = new Cast { target = target.uid, material = material.uid, index = (int)prop[3], value = (float)Math.Round(prop[2] * 1.5f + 1) };
                s.Send(new GS2U_RuneCastProp { m_flagID = flag, m_oldprop = Prop(prop), m_newprop = Prop(new[] { prop[0], prop[1], s_Casts[flag].value }) });
            });
            // The cast affirmed (the new value kept) or not: the material is used up either way.
            server.On<U2GS_RuneCastAffirm>((s, msg) =>
            {
                Cast cast;
                if (!s_Casts.TryGetValue(msg.m_flagID, out cast)) return;
                s_Casts.Remove(msg.m_flagID);
                RuneState target = s.role.runes.Find(x => x.uid == cast.target);
                if (target == null) return;
                float[] prop = target.randProps.Find(p => (int)p[3] == cast.index);
                if (msg.m_isAffirm && prop != null) prop[2] = cast.value;
                s.role.runes.RemoveAll(x => x.uid == cast.material);
                s.Send(new GS2U_RuneCastAck { m_runeInfo = Rune(target), m_runeUIDS = new List<ulong> { cast.material } });
            });
            // Melting: the materials' exp (rune_level: the levels below theirs and their own exp, times the melt ratio)
            // and gold (each one's level cost) go into the target, whose levels rise with it.
            server.On<U2GS_RuneMelt>((s, msg) =>
            {
                RuneState target = s.role.runes.Find(x => x.uid == msg.m_targetRuneUID);
                List<RuneState> materials = s.role.runes.FindAll(x => x != target && (msg.m_materialUIDS ?? new List<ulong>()).Contains(x.uid));
                if (target == null || materials.Count == 0) return;
                int exp = 0, cost = 0;
                foreach (RuneState m in materials)
                {
                    Cfgrune cfg = Cfgrune.Get(m.runeId);
                    exp += Cfgrune_level.GetLevelExp(cfg.exp_group_id, m.level, m.exp);
                    cost += Cfgrune_level.GetByIdAndLevel(cfg.exp_group_id, m.level)?.cost ?? 0;
                }
                if (!Spend(s, Gold, cost)) return;
                int group = Cfgrune.Get(target.runeId).exp_group_id;
                target.exp += exp;
                for (Cfgrune_level level = Cfgrune_level.GetByIdAndLevel(group, target.level);
                     level != null && Cfgrune_level.GetByIdAndLevel(group, target.level + 1) != null && target.exp >= level.exp;
                     level = Cfgrune_level.GetByIdAndLevel(group, target.level))
                {
                    target.exp -= level.exp;
                    target.level++;
                }
                s.role.runes.RemoveAll(materials.Contains);
                s.Send(new GS2U_RuneMeltAck { m_runeInfo = Rune(target), m_runeUIDS = materials.ConvertAll(m => m.uid) });
            });
        }

        static RuneBaseProp Prop(float[] p)
        {
            return new RuneBaseProp { m_prop = (byte)p[0], m_calcType = (byte)p[1], m_value = p[2] };
        }

        static RuneInfo Rune(RuneState r)
        {
            return new RuneInfo
            {
                m_runeUID = r.uid, m_pos = (uint)r.pos, m_runeID = (uint)r.runeId, m_level = (byte)r.level, m_exp = (uint)r.exp, m_isBind = false,
                m_baseProps = r.baseProps.ConvertAll(Prop),
                m_randProps = r.randProps.ConvertAll(p => new RuneRandProp { m_prop = Prop(p), m_indexNumber = (uint)p[3] }),
            };
        }
        #endregion

        #region Class change and VIP
        // The game settings' bit of the VIP level 1 reward (GameSettingData.GameSettingType.PlayerBitVarReadOnly_GetVipRewardByLV1).
        const uint VipRewardBit = 1936096;

        static void ClassAndVip(Server server)
        {
            // A class change: a career of the next stage of the role's line, at the level it needs
            // (below it, error 1901 of ErrorCode.01-growthtwo: transfer_level_unenough); the new class's gift.
            server.On<U2GS_ChangeCarrer>((s, msg) =>
            {
                Cfgplayer_desc next = Cfgplayer_desc.Get((int)msg.m_newCareer);
                bool ok = next != null && Cfgplayer_desc.GetNextStageCareers((int)s.role.career).Contains((int)msg.m_newCareer) && s.role.level >= next.level_limit;
                if (ok) s.role.career = msg.m_newCareer;
                if (ok) foreach (int[] gift in next.gift) Give(s, gift[0], gift[1]);
                else if (next != null && s.role.level < next.level_limit) s.Send(new GS2U_Error { m_errorCode = 1901, m_params = new List<string>() });
                s.Send(new GS2U_ChangeCarrer { m_result = ok, m_newCareer = ok ? msg.m_newCareer : s.role.career });
            });
            // A VIP level's reward: a level reached and not yet claimed gives its items, and its bit is set.
            server.On<U2GS_GetVipReward>((s, msg) =>
            {
                Cfgknighted_level vip = Cfgknighted_level.Get(msg.m_vipLevel);
                if (vip == null || msg.m_vipLevel < 1 || msg.m_vipLevel > s.role.vipLevel || s.role.vipRewards.Contains(msg.m_vipLevel)) return;
                s.role.vipRewards.Add(msg.m_vipLevel);
                foreach (Cfgknighted_level.Reward reward in vip.Rewards)
                    if (reward != null) Give(s, reward.id, reward.number);
                s.Send(new Any_UpdateBitVariant { m_updateVariantList = new List<SwitchVariantInfo> { new SwitchVariantInfo { m_bitIndex = VipRewardBit + (uint)msg.m_vipLevel - 1, m_bitValue = true } } });
            });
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

        /// <summary>The bag's containers (Goods.ContainerType, from the bag on): 100 slots, 30 open.</summary>
        static void SendSlots(Session s)
        {
            List<BagSlot> slots = new List<BagSlot>();
            for (int bag = Bag; bag < (int)Goods.ContainerType.Item_Location_Count; bag++) slots.Add(new BagSlot { m_max = 100, m_used = 30 });
            s.Send(new GS2U_InitSlot { m_slots = slots });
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

        /// <summary>Gives that much of a money kind.</summary>
        public static void Earn(Session s, byte kind, int amount)
        {
            uint have;
            s.role.money.TryGetValue(kind, out have);
            s.role.money[kind] = have + (uint)Math.Max(0, amount);
            s.Send(new GS2U_PlayerChangedWealth { m_type = kind, m_wealth = s.role.money[kind] });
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
