// Game server stand-in: social part two. Rankings and the roles they list, red envelopes,
// marriage (the proposal answered as the friend would), inspecting another role, the dating games of
// the underground city and the guild boss. The other players are roles the stand-in keeps in its world
// under an account of its own, seeded from the settings' "socialTwo" section; they never act by
// themselves: the stand-in answers for them where a reply is theirs to give.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>Roles this one has as friends (the seeded roles marked friend).</summary>
        public List<ulong> socialFriends = new List<ulong>();
        public ulong spouse;
        public uint weddingDay;
        public uint closeness;
        public uint ringStage = 1;
        public uint ringLevel = 1;
        public uint ringExp;
        /// <summary>Couple skills: spouse skill group → exp.</summary>
        public Dictionary<uint, uint> coupleSkills = new Dictionary<uint, uint>();
        public List<RedEnvelope> redEnvelopes = new List<RedEnvelope>();
        /// <summary>World red envelopes sent and grabbed: count and diamonds (the history page's totals).</summary>
        public ulong worldRedSent, worldRedSentMoney, worldRedGot, worldRedGotMoney;
        public Dictionary<ushort, uint> boughtActionCounts = new Dictionary<ushort, uint>();
        public byte guildBossLevel;
        public byte guildBossBuff;
    }

    /// <summary>A red envelope as the stand-in keeps it: what was put in and who took how much.</summary>
    public sealed class RedEnvelope
    {
        public ulong id;
        public ulong creator;
        public string creatorName;
        public ulong target;
        public byte targetType;
        public string luck;
        public uint allMoney;
        public uint allNumber;
        public uint createTime;
        public List<ulong> takers = new List<ulong>();
        public List<string> takerNames = new List<string>();
        public List<uint> takes = new List<uint>();
    }
}

namespace GameServer.Handlers
{
    public sealed class SocialTwoJobs : IHandlers
    {
        const byte Diamond = 2;
        const byte FriendEnvelope = 5;
        const byte WorldEnvelope = 1;
        const uint RPView = 1673650;
        static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        Server m_Server;
        JsonObject m_Settings;

        public void Register(Server server)
        {
            m_Server = server;
            m_Settings = server.settings["socialTwo"]?.AsObject() ?? new JsonObject();
            server.world.roleCreated += (role, start) =>
            {
                if (!role.money.ContainsKey(Diamond)) role.money[Diamond] = (uint)(m_Settings["diamond"] ?? 0);
                role.closeness = (uint)(m_Settings["closeness"] ?? 0);
            };
            server.enteredWorld += EnteredWorld;
            server.enteredMap += ShowOthers;

            RegisterRanks(server);
            RegisterRedEnvelopes(server);
            RegisterMarriage(server);
            RegisterInspect(server);
            RegisterDates(server);
            RegisterGuildBoss(server);
        }

        static uint Now()
        {
            return (uint)(DateTime.UtcNow - Epoch).TotalSeconds;
        }

        #region Other roles
        /// <summary>The seeded roles (created once, under the stand-in's own account), in settings order.</summary>
        List<Role> Others(Role like)
        {
            List<Role> others = new List<Role>();
            JsonArray seeds = m_Settings["others"]?.AsArray();
            if (seeds == null) return others;
            Account account = m_Server.world.AccountOf("stand-in");
            foreach (JsonNode seed in seeds)
            {
                string name = seed["name"].ToString();
                Role role = account.roles.Find(r => r.name == name);
                if (role == null)
                {
                    role = new Role
                    {
                        id = m_Server.world.NewId(), name = name, level = (short)(int)(seed["level"] ?? 1), sex = (sbyte)(int)(seed["sex"] ?? 0),
                        race = like.race, career = like.career, head = like.head, mapId = like.mapId, x = like.x + 6 + 2 * others.Count, y = like.y,
                    };
                    account.roles.Add(role);
                }
                others.Add(role);
            }
            return others;
        }

        Role RoleById(ulong id)
        {
            foreach (Account a in m_Server.world.accounts)
                foreach (Role r in a.roles)
                    if (r.id == id) return r;
            return null;
        }

        void EnteredWorld(Session s)
        {
            List<Role> others = Others(s.role);
            JsonArray seeds = m_Settings["others"]?.AsArray();
            for (int i = 0; i < others.Count; i++)
                if ((bool)(seeds[i]["friend"] ?? false) && !s.role.socialFriends.Contains(others[i].id)) s.role.socialFriends.Add(others[i].id);

            // Other roles' sheets may be viewed (the server's switch GlobalBitVarReadOnly_RPView).
            s.Send(new Any_UpdateBitVariant { m_updateVariantList = new List<SwitchVariantInfo> { new SwitchVariantInfo { m_bitIndex = RPView, m_bitValue = true } } });

            ShowOthers(s);

            // The server's clock (seconds from 1970), which the wedding day is counted against.
            s.Send(new GS2U_SyncServerTime { m_time = Now() });
            s.Send(MarriageInfo(s.role));
            if (s.role.spouse != 0)
            {
                s.Send(Ring(s.role, s.role.ringStage, s.role.ringLevel, s.role.ringExp));
                s.Send(new GS2U_MarriageSkill_Sync { m_listSkill = CoupleSkills(s.role) });
            }

            // A friend's red envelope waits for the role (the main panel shows it).
            SendRedTotals(s);
            Role friend = others.Find(o => s.role.socialFriends.Contains(o.id));
            if (friend != null)
            {
                RedEnvelope red = friend.redEnvelopes.Find(e => e.target == s.role.id && e.takes.Count == 0)
                    ?? NewEnvelope(friend, FriendEnvelope, s.role.id, (uint)(m_Settings["friendEnvelope"] ?? 188), 1, "Good luck!");
                s.Send(new GS2U_RedEnvelopeQuery { m_redEnvelopeList = new List<redEnvelopeBaseInfo> { EnvelopeBase(red) } });
            }

            // The rings a proposal needs, once the bag has been sent. Where no other handler file
            // sends the bag's containers, "initBag" has this one send them (empty).
            JsonArray rings = m_Settings["rings"]?.AsArray();
            if ((bool)(m_Settings["initBag"] ?? false))
            {
                List<BagSlot> slots = new List<BagSlot>();
                for (int bag = (int)Goods.ContainerType.Item_Location_Bag; bag < (int)Goods.ContainerType.Item_Location_Count; bag++)
                    slots.Add(new BagSlot { m_max = 100, m_used = 30 });
                s.Send(new GS2U_InitSlot { m_slots = slots });
            }
            if (rings != null)
            {
                float wait = 1f;
                bool sent = false;
                m_Server.Every(dt =>
                {
                    if (sent || (wait -= dt) > 0) return;
                    sent = true;
                    List<NormalItemInfo> items = new List<NormalItemInfo>();
                    foreach (JsonNode ring in rings)
                        items.Add(new NormalItemInfo { m_itemID = (uint)ring, m_itemUID = m_Server.world.NewId(), m_itemSum = 1, m_isBind = true });
                    s.Send(new GS2U_AddNormalItemToBag { m_type = 1, m_code = 0, m_addNum = (uint)items.Count, m_items = items });
                });
            }
        }

        /// <summary>The seeded roles stand on their map (the one the player first entered), where it can click them.</summary>
        void ShowOthers(Session s)
        {
            if (!(bool)(m_Settings["onMap"] ?? false)) return;
            foreach (Role o in Others(s.role))
                if (o.mapId == s.role.mapId)
                    s.Send(new GS2U_LookInfoPlayer
                    {
                        m_code = o.id, m_roleID = o.id, m_name = o.name, m_x = o.x, m_y = o.y, m_race = o.race, m_career = o.career, m_sex = o.sex,
                        m_camp = o.camp, m_head = o.head, m_move_speed = 5, m_level = o.level, m_hp_per = 100,
                        m_servername = s.line.name, m_myServerName = s.line.name,
                    });
        }

        static void SendMoney(Session s, byte type)
        {
            s.Send(new GS2U_MoneyChanges
            {
                m_changes = new List<MoneyChanges>
                {
                    new MoneyChanges { m_code = s.role.id, m_moneys = new List<MoneyInit> { new MoneyInit { m_moneyType = type, m_value = s.role.money[type] } } },
                },
            });
        }

        static void SendRedTotals(Session s)
        {
            Role r = s.role;
            PropInt64_List totals = new PropInt64_List
            {
                new PropInt64 { m_index = (ushort)RolebaseAttribute.PriProp_RedEnvelopeSendNum, m_value = r.worldRedSent },
                new PropInt64 { m_index = (ushort)RolebaseAttribute.PriProp_RedEnvelopeSendMoney, m_value = r.worldRedSentMoney },
                new PropInt64 { m_index = (ushort)RolebaseAttribute.PriProp_RedEnvelopeRecvNum, m_value = r.worldRedGot },
                new PropInt64 { m_index = (ushort)RolebaseAttribute.PriProp_RedEnvelopeRecvMoney, m_value = r.worldRedGotMoney },
            };
            s.Send(new GS2U_PropSync { m_code = r.id, m_ints = new PropInt_List(), m_int64s = totals, m_floats = new PropFloat_List(), m_strs = new List<PropString>() });
        }

        static void Tip(Session s, string text)
        {
            s.Send(new GS2U_TipsString { m_type = 0, m_tips = text });
        }
        #endregion

        #region Rankings
        void RegisterRanks(Server server)
        {
            server.On<U2GS_RequestRank>((s, msg) =>
            {
                // The role and the seeded roles, ordered by the value the ranking counts.
                List<Role> roles = Others(s.role);
                roles.Add(s.role);
                Func<Role, long> value = r => msg.m_type == 2 ? (long)(r.money.ContainsKey(1) ? r.money[1] : 0) : r.level * 1000L + r.name.Length;
                roles.Sort((a, b) => value(b).CompareTo(value(a)));
                List<RankInfo> datas = new List<RankInfo>();
                for (int i = 0; i < roles.Count; i++)
                {
                    Role r = roles[i];
                    datas.Add(new RankInfo
                    {
                        m_name = r.name, m_rankSort = (byte)(i + 1), m_roleID = r.id, m_rankValue1 = msg.m_type == 1 ? r.level : value(r),
                        m_career = r.career, m_race = r.race, m_sex = r.sex, m_head = r.head, m_level = r.level, m_title = new TitleData(),
                    });
                }
                s.Send(new GS2U_SendRank { m_type = msg.m_type, m_datas = datas });
            });
            server.On<U2GS_RequestPropList>((s, msg) =>
            {
                Role r = RoleById(msg.m_roleID);
                if (r == null) return;
                s.Send(new GS2U_SendPropList { m_roleID = r.id, m_playerCode = r.id, m_career = r.career, m_race = r.race, m_sex = r.sex, m_head = r.head });
            });
            server.On<U2GS_KillRank>((s, msg) =>
            {
                List<KillRank> ranks = new List<KillRank>();
                List<Role> roles = Others(s.role);
                for (int i = 0; i < roles.Count; i++)
                    ranks.Add(new KillRank { m_sortNumber = (uint)(i + 1), m_killNumber = (uint)(10 - i * 3), m_playerName = roles[i].name });
                s.Send(new GS2U_KillRank { m_rank = ranks });
            });
        }
        #endregion

        #region Red envelopes
        RedEnvelope NewEnvelope(Role creator, byte targetType, ulong target, uint money, uint number, string luck)
        {
            RedEnvelope red = new RedEnvelope
            {
                id = m_Server.world.NewId(), creator = creator.id, creatorName = creator.name, target = target, targetType = targetType,
                luck = luck ?? string.Empty, allMoney = money, allNumber = Math.Max(1u, number), createTime = Now(),
            };
            creator.redEnvelopes.Add(red);
            return red;
        }

        RedEnvelope FindEnvelope(ulong id)
        {
            foreach (Account a in m_Server.world.accounts)
                foreach (Role r in a.roles)
                {
                    RedEnvelope red = r.redEnvelopes.Find(e => e.id == id);
                    if (red != null) return red;
                }
            return null;
        }

        redEnvelopeBaseInfo EnvelopeBase(RedEnvelope red)
        {
            Role creator = RoleById(red.creator);
            uint taken = 0;
            foreach (uint t in red.takes) taken += t;
            return new redEnvelopeBaseInfo
            {
                m_redUID = red.id, m_creatorRoleID = red.creator, m_targetUID = red.target, m_luckContent = red.luck, m_creatorName = red.creatorName,
                m_creatorLevel = creator == null ? 1u : (uint)creator.level, m_type = 0, m_targetType = red.targetType,
                m_creatorCareer = creator == null ? 0 : creator.career, m_creatorRace = creator == null ? (byte)0 : (byte)creator.race,
                m_creatorSex = creator == null ? (byte)0 : (byte)creator.sex, m_creatorHead = creator == null ? 0 : creator.head,
                m_allMoney = red.allMoney, m_allNumber = red.allNumber, m_takenMoney = taken, m_takenNumber = (uint)red.takes.Count,
            };
        }

        redEnvelopeInfo EnvelopeInfo(RedEnvelope red)
        {
            List<takeHistory> takes = new List<takeHistory>();
            for (int i = 0; i < red.takes.Count; i++)
                takes.Add(new takeHistory { m_takeName = red.takerNames[i], m_takeRoleID = red.takers[i], m_takeTime = red.createTime, m_takeMoney = red.takes[i] });
            return new redEnvelopeInfo { m_baseInfo = EnvelopeBase(red), m_takenList = takes };
        }

        /// <summary>The role takes its share: all that is left for the last packet, else an even part.</summary>
        static uint Take(RedEnvelope red, Role taker)
        {
            uint taken = 0;
            foreach (uint t in red.takes) taken += t;
            uint left = red.allMoney - taken;
            uint packets = red.allNumber - (uint)red.takes.Count;
            uint share = packets <= 1 ? left : left / packets;
            red.takers.Add(taker.id);
            red.takerNames.Add(taker.name);
            red.takes.Add(share);
            return share;
        }

        void RegisterRedEnvelopes(Server server)
        {
            server.On<U2GS_SendRedEnvelope>((s, msg) =>
            {
                uint have = s.role.money.ContainsKey(Diamond) ? s.role.money[Diamond] : 0;
                if (msg.m_allMoney == 0 || msg.m_allMoney > have)
                {
                    Tip(s, "Not enough diamonds.");
                    return;
                }
                s.role.money[Diamond] = have - msg.m_allMoney;
                SendMoney(s, Diamond);
                RedEnvelope red = NewEnvelope(s.role, msg.m_targetType, msg.m_targetUID, msg.m_allMoney, msg.m_allNumber, msg.m_luckContent);
                if (msg.m_targetType == WorldEnvelope)
                {
                    s.role.worldRedSent++;
                    s.role.worldRedSentMoney += msg.m_allMoney;
                    SendRedTotals(s);
                }
                // The seeded roles near the player grab a share of a world envelope at once.
                if (msg.m_targetType != FriendEnvelope)
                    foreach (Role other in Others(s.role))
                        if (red.takes.Count < red.allNumber) Take(red, other);
                Session target = null;
                foreach (Session p in s.server.Players) if (p.role.id == msg.m_targetUID) target = p;
                if (target != null) target.Send(new GS2U_RedEnvelopeQuery { m_redEnvelopeList = new List<redEnvelopeBaseInfo> { EnvelopeBase(red) } });
            });
            server.On<U2GS_RedEnvelopeQuery>((s, msg) =>
            {
                List<redEnvelopeBaseInfo> list = new List<redEnvelopeBaseInfo>();
                foreach (Account a in s.server.world.accounts)
                    foreach (Role r in a.roles)
                        foreach (RedEnvelope red in r.redEnvelopes)
                            if (red.targetType == msg.m_targetType && red.takes.Count < red.allNumber && !red.takers.Contains(s.role.id))
                                list.Add(EnvelopeBase(red));
                s.Send(new GS2U_RedEnvelopeQuery { m_redEnvelopeList = list });
            });
            server.On<U2GS_RobRedEnvelope>((s, msg) =>
            {
                RedEnvelope red = FindEnvelope(msg.m_redUID);
                if (red == null || red.takers.Contains(s.role.id) || red.takes.Count >= red.allNumber)
                {
                    Tip(s, "This red envelope is empty.");
                    return;
                }
                uint share = Take(red, s.role);
                s.role.money[Diamond] = (s.role.money.ContainsKey(Diamond) ? s.role.money[Diamond] : 0) + share;
                SendMoney(s, Diamond);
                if (red.targetType == WorldEnvelope)
                {
                    s.role.worldRedGot++;
                    s.role.worldRedGotMoney += share;
                    SendRedTotals(s);
                }
                s.Send(new GS2U_RobRedEnvelopeAck { m_robAmount = share, m_red = EnvelopeInfo(red) });
            });
            server.On<U2GS_RedEnvelopeHistory>((s, msg) =>
            {
                // What the role sent (negative) and what it took (positive), oldest first.
                List<redEnvelopeHistory> list = new List<redEnvelopeHistory>();
                foreach (Account a in s.server.world.accounts)
                    foreach (Role r in a.roles)
                        foreach (RedEnvelope red in r.redEnvelopes)
                        {
                            int took = red.takers.IndexOf(s.role.id);
                            if (red.creator == s.role.id)
                                list.Add(new redEnvelopeHistory { m_redUID = red.id, m_creatorRoleID = red.creator, m_creatorName = red.creatorName, m_createTime = red.createTime, m_targetType = red.targetType, m_moneyNumber = -(int)red.allMoney });
                            else if (took >= 0)
                                list.Add(new redEnvelopeHistory { m_redUID = red.id, m_creatorRoleID = red.creator, m_creatorName = red.creatorName, m_createTime = red.createTime, m_targetType = red.targetType, m_moneyNumber = (int)red.takes[took] });
                        }
                list.Sort((a, b) => a.m_createTime.CompareTo(b.m_createTime));
                s.Send(new GS2U_RedEnvelopeHistoryAck { m_historyList = list });
            });
            server.On<U2GS_RedEnvelopeInfo>((s, msg) =>
            {
                RedEnvelope red = FindEnvelope(msg.m_redUID);
                if (red != null) s.Send(new GS2U_RedEnvelopeInfoAck { m_red = EnvelopeInfo(red) });
            });
            server.On<U2GS_GiveUpRedEnvelope>((s, msg) => { });
        }
        #endregion

        #region Marriage
        GS2U_MarriageBaseInfo_Sync MarriageInfo(Role role)
        {
            Role spouse = role.spouse == 0 ? null : RoleById(role.spouse);
            return new GS2U_MarriageBaseInfo_Sync
            {
                m_id = spouse == null ? 0 : spouse.id, m_name = spouse == null ? string.Empty : spouse.name,
                m_sex = spouse == null ? (byte)0 : (byte)spouse.sex, m_weddingDay = role.weddingDay, m_closeness = role.closeness,
            };
        }

        static GS2U_MarriageRingUp_Sync Ring(Role role, uint topOld, uint lvOld, uint expOld)
        {
            return new GS2U_MarriageRingUp_Sync { m_topOld = topOld, m_lvOld = lvOld, m_expOld = expOld, m_topNew = role.ringStage, m_lvNew = role.ringLevel, m_expNew = role.ringExp };
        }

        static List<SkillInfoForMarraige> CoupleSkills(Role role)
        {
            List<SkillInfoForMarraige> list = new List<SkillInfoForMarraige>();
            foreach (KeyValuePair<uint, uint> skill in role.coupleSkills) list.Add(new SkillInfoForMarraige { m_id = skill.Key, m_exp = skill.Value });
            return list;
        }

        static Friend2InfoFormal Formal(Role r, bool online)
        {
            return new Friend2InfoFormal
            {
                m_base = new Friend2InfoBase
                {
                    m_simple = new Friend2InfoSimple { m_id = r.id, m_name = r.name, m_level = (ushort)r.level, m_career = r.career, m_race = (byte)r.race, m_sex = (byte)r.sex, m_head = r.head },
                    m_code = online ? r.id : 0, m_familyName = string.Empty,
                },
                m_closeness = r.closeness,
            };
        }

        void RegisterMarriage(Server server)
        {
            server.On<U2GS_Friend2FormalForMarriage_Request>((s, msg) =>
            {
                // The roles near the player that the proposal could go to: its friends first.
                List<Role> others = Others(s.role);
                others.Sort((a, b) => s.role.socialFriends.Contains(b.id).CompareTo(s.role.socialFriends.Contains(a.id)));
                List<Friend2InfoFormal> list = new List<Friend2InfoFormal>();
                foreach (Role r in others) list.Add(Formal(r, true));
                s.Send(new GS2U_Friend2FormalForMarriage_Sync { m_count = (ushort)list.Count, m_page = msg.m_page, m_listInfo = list });
            });
            server.On<U2GS_MarriagePropose_Request>((s, msg) =>
            {
                Role target = RoleById(msg.m_id);
                if (target == null || !s.role.socialFriends.Contains(target.id))
                {
                    Tip(s, (target == null ? "That role" : target.name) + " is not your friend: you can only propose to a friend.");
                    s.Send(new GS2U_MarriagePropose_Ack { m_id = msg.m_id, m_name = target == null ? string.Empty : target.name, m_item = msg.m_item, m_isS = false });
                    return;
                }
                if (s.role.spouse != 0)
                {
                    Tip(s, "You are married already.");
                    return;
                }
                // The friend says yes.
                s.role.spouse = target.id;
                target.spouse = s.role.id;
                s.role.weddingDay = target.weddingDay = Now();
                s.role.ringStage = 1;
                s.role.ringLevel = 1;
                s.role.ringExp = 0;
                s.role.coupleSkills.Clear();
                JsonArray groups = m_Settings["coupleSkills"]?.AsArray();
                if (groups != null) foreach (JsonNode g in groups) s.role.coupleSkills[(uint)g] = 0;
                s.Send(new GS2U_MarriagePropose_Ack { m_id = target.id, m_name = target.name, m_item = msg.m_item, m_isS = true });
                Tip(s, target.name + " said yes to your proposal.");
                s.Send(MarriageInfo(s.role));
                s.Send(Ring(s.role, 1, 1, 0));
                s.Send(new GS2U_MarriageSkill_Sync { m_listSkill = CoupleSkills(s.role) });
            });
            server.On<U2GS_MarriagePropose_Reply>((s, msg) => { });
            server.On<U2GS_MarriageRingUp_Request>((s, msg) =>
            {
                if (s.role.spouse == 0) return;
                uint cost = Math.Min(msg.m_cost, s.role.closeness);
                uint topOld = s.role.ringStage, lvOld = s.role.ringLevel, expOld = s.role.ringExp;
                s.role.closeness -= cost;
                s.role.ringExp += cost;
                // The exp a ring level needs: its weddingring row's exp (summed over the stage).
                uint need = 0;
                foreach (Database.Cfgweddingring row in Database.Cfgweddingring.GetAll() ?? new Database.Cfgweddingring[0])
                    if (row.stage == s.role.ringStage && row.level <= s.role.ringLevel) need += (uint)row.exp;
                if (need > 0 && s.role.ringExp >= need && Database.Cfgweddingring.GetAll() is Database.Cfgweddingring[] rows
                    && Array.Exists(rows, r => r.stage == s.role.ringStage && r.level == s.role.ringLevel + 1))
                    s.role.ringLevel++;
                s.Send(MarriageInfo(s.role));
                s.Send(Ring(s.role, topOld, lvOld, expOld));
            });
            server.On<U2GS_MarriageSkillUp_Request>((s, msg) =>
            {
                uint exp;
                if (!s.role.coupleSkills.TryGetValue(msg.m_id, out exp)) return;
                uint cost = Math.Min(msg.m_cost, s.role.closeness);
                s.role.closeness -= cost;
                s.role.coupleSkills[msg.m_id] = exp + cost;
                uint lvOld = SkillLevel(msg.m_id, exp), lvNew = SkillLevel(msg.m_id, exp + cost);
                s.Send(MarriageInfo(s.role));
                s.Send(new GS2U_MarriageSkillUp_Ack { m_skill = new SkillInfoForMarraige { m_id = msg.m_id, m_exp = exp + cost }, m_lvOld = lvOld, m_lvNew = lvNew, m_expOld = exp });
            });
            server.On<U2GS_MarriageBreak_Request>((s, msg) =>
            {
                Role spouse = s.role.spouse == 0 ? null : RoleById(s.role.spouse);
                if (spouse == null) return;
                spouse.spouse = 0;
                s.role.spouse = 0;
                s.Send(new GS2U_MarriageBreak_Ack { m_id = spouse.id, m_name = spouse.name });
                s.Send(MarriageInfo(s.role));
            });
        }

        /// <summary>The spouse skill level that the exp reaches (the group's rows in level order).</summary>
        static uint SkillLevel(uint group, uint exp)
        {
            uint level = 0;
            long left = exp;
            foreach (Database.Cfgspouseskill row in Database.Cfgspouseskill.GetAll() ?? new Database.Cfgspouseskill[0])
            {
                if (row.group != group) continue;
                left -= row.exp;
                if (left < 0) break;
                level = (uint)row.skilllevel;
            }
            return level;
        }
        #endregion

        #region Inspect
        void RegisterInspect(Server server)
        {
            server.On<U2GS_LookRPInfo_Request>((s, msg) =>
            {
                Role r = RoleById(msg.m_roleID);
                if (r == null) return;
                // The card page: the role's ID card (its report button: Welfare.cs).
                if (msg.m_view_type == (byte)CheckOtherType.Card)
                {
                    s.Send(SocialOneJobs.CardOf(r));
                    return;
                }
                if (msg.m_view_type == (byte)CheckOtherType.Pet)
                {
                    // The seeded pets: one fighting (status 2), the others assisting in their slots.
                    List<RPView_PetBaseInfo> pets = new List<RPView_PetBaseInfo>();
                    List<RPView_AssistBattleInfo> assists = new List<RPView_AssistBattleInfo>();
                    foreach (JsonNode pet in m_Settings["pets"]?.AsArray() ?? new JsonArray())
                    {
                        ushort id = (ushort)(int)pet["id"];
                        pets.Add(new RPView_PetBaseInfo
                        {
                            m_petID = id, m_petStar = 1, m_status = (byte)(int)(pet["status"] ?? 0), m_petName = pet["name"].ToString(),
                            m_petLevel = (uint)r.level, m_petForce = (ulong)(r.level * 50), m_petProps = new List<RPView_AddProp>(),
                        });
                        if (pet["slot"] != null) assists.Add(new RPView_AssistBattleInfo { m_petID = id, m_slot = (byte)(int)pet["slot"] });
                    }
                    s.Send(new GS2U_LookRPInfo_Pet { m_roleID = r.id, m_petInfoList = pets, m_infoList = assists });
                    return;
                }
                Role spouse = r.spouse == 0 ? null : RoleById(r.spouse);
                List<EquipItemInfo> equips = new List<EquipItemInfo>();
                JsonArray equipIds = m_Settings["equips"]?.AsArray();
                if (equipIds != null)
                    foreach (JsonNode id in equipIds) equips.Add(new EquipItemInfo { m_itemID = (uint)id, m_itemUID = s.server.world.NewId(), m_quality = 2, m_isBind = true });
                s.Send(new GS2U_LookRPInfo_Result
                {
                    m_roleID = r.id, m_roleName = r.name, m_career = r.career, m_race = r.race, m_sex = r.sex, m_head = (uint)r.head,
                    m_level = (byte)r.level, m_roleForce = (uint)(r.level * 100), m_guildName = string.Empty, m_equips = equips,
                });
                s.Send(new GS2U_LookRPInfo_Marriage { m_roleID = r.id, m_id = spouse == null ? 0 : spouse.id, m_name = spouse == null ? string.Empty : spouse.name, m_weddingDay = r.weddingDay, m_closeness = r.closeness });
            });
        }
        #endregion

        #region Dating games
        const byte GemLink = 1, PushBox = 2, PoolParty = 3;
        const ulong BoxCode = 9220001, ShooterCode = 9221001;
        const uint BoxNpc = 22301;
        const uint CopyBuyTimes = 106;

        /// <summary>The date a role is in (appointment id) and its score; the stand-in's dates last one round.</summary>
        readonly Dictionary<Session, byte> m_Dates = new Dictionary<Session, byte>();
        readonly Dictionary<Session, ushort> m_DateScores = new Dictionary<Session, ushort>();
        /// <summary>The pieces put out so far: each date's pieces are new NPCs.</summary>
        ulong m_Pieces;

        static List<byte> Board(byte value)
        {
            List<byte> board = new List<byte>();
            for (int i = 0; i < 36; i++) board.Add(value);
            return board;
        }

        void EndDate(Session s, byte id, ushort score)
        {
            m_Dates.Remove(s);
            s.Send(new GS2U_DateLink_GameEnd_Sync { m_reason = 0, m_time = 5, m_score = score, m_id = id });
        }

        void RegisterDates(Server server)
        {
            server.On<U2GS_DateEnter_Request>((s, msg) =>
            {
                // The date starts where the couple stands: the game's pieces are put beside the player.
                m_Dates[s] = msg.m_id;
                m_DateScores[s] = 0;
                if (msg.m_id == GemLink)
                    s.Send(new GS2U_DateLink_Welcome_Sync
                    {
                        m_timeForBegin = 0, m_timeForEnd = 180, m_listGem = new List<ushort> { 1, 2, 3 }, m_resetCount = 3, m_resetCD = 0,
                        m_listGemMatrix = Board(1),
                    });
                else if (msg.m_id == PushBox)
                {
                    s.Send(new GS2U_DatePushBox_Welcome_Sync { m_timeForBegin = 0, m_timeForEnd = 180, m_score = 0, m_listGemMatrix = new List<byte>() });
                    s.Send(new GS2U_NpcList { m_npc_list = new List<LookInfoNpc> { new LookInfoNpc { m_code = BoxCode + m_Pieces++, m_id = BoxNpc, m_x = s.role.x + 0.8f, m_y = s.role.y } } });
                }
                else if (msg.m_id == PoolParty)
                {
                    s.Send(new GS2U_DatePoolShooting_Welcome_Sync { m_timeForBegin = 0, m_timeForEnd = 180, m_score = 0 });
                    s.Send(new GS2U_NpcList
                    {
                        m_npc_list = new List<LookInfoNpc>
                        {
                            new LookInfoNpc { m_code = ShooterCode + m_Pieces++, m_id = BoxNpc, m_x = s.role.x + 3, m_y = s.role.y },
                            new LookInfoNpc { m_code = ShooterCode + m_Pieces++, m_id = BoxNpc, m_x = s.role.x - 3, m_y = s.role.y },
                        },
                    });
                    s.Send(new GS2U_Date_ResetPoolShooting_Sync { m_listPoolShootingPosIndex = new List<byte> { 1, 2 } });
                }
            });
            server.On<U2GS_DatePushBox_Request>((s, msg) =>
            {
                // A box pushed onto the mark scores; the last box (the only one) ends the date.
                ushort score = m_DateScores.ContainsKey(s) ? m_DateScores[s] : (ushort)0;
                if (msg.m_isDelete) m_DateScores[s] = score = (ushort)(score + 30);
                s.Send(new GS2U_DatePushBox_Succeed_Sync { m_isSucceed = true, m_isDelete = msg.m_isDelete, m_code = msg.m_code, m_x = msg.m_x, m_z = msg.m_z, m_score = score });
                if (msg.m_isDelete) EndDate(s, PushBox, score);
            });
            server.On<U2GS_DateLink_Select_Request>((s, msg) =>
            {
                // The partner stands on a gem of the same colour: the two link, which ends the date.
                List<byte> board = Board(1);
                s.Send(new GS2U_DateLink_Select_Ack { m_roleID = s.role.id, m_index = msg.m_index, m_x = msg.m_x, m_y = msg.m_y, m_isSelect = msg.m_isSelect, m_listGemMatrix = board });
                if (!msg.m_isSelect || !m_Dates.ContainsKey(s)) return;
                byte partner = (byte)(msg.m_index == 36 ? 35 : msg.m_index + 1);
                board[msg.m_index - 1] = 0;
                board[partner - 1] = 0;
                ushort score = (ushort)(m_DateScores[s] + 100);
                m_DateScores[s] = score;
                s.Send(new GS2U_DateLink_Link_Sync
                {
                    m_indexA = msg.m_index, m_xA = msg.m_x, m_yA = msg.m_y, m_indexB = partner, m_xB = msg.m_x + 2, m_yB = msg.m_y, m_combo = 0, m_comboMax = 0,
                    m_score = 100, m_scoreAll = score, m_listGemMatrix = board,
                });
                EndDate(s, GemLink, score);
            });
            server.On<U2GS_DateLink_ResetGem_Request>((s, msg) =>
            {
                s.Send(new GS2U_DateLink_ResetGem_Sync { m_listGem = new List<ushort> { 3, 2, 1 }, m_resetCount = 2, m_resetCD = 5, m_listGemMatrix = Board(1) });
            });
            server.On<U2GS_DateShooting_Over>((s, msg) =>
            {
                // Both shots hit: the round's score, and the date ends.
                ushort score = (ushort)((m_DateScores.ContainsKey(s) ? m_DateScores[s] : 0) + 40);
                m_DateScores[s] = score;
                s.Send(new GS2U_Date_RefreshSocre_Sync { m_score = score, m_hitA = true, m_hitB = true });
                EndDate(s, PoolParty, score);
            });
            server.On<U2GS_buy_action_count>((s, msg) =>
            {
                // One more entry to the map for the price its row asks (the diamonds the role has).
                Database.Cfgmapsetting map = Database.Cfgmapsetting.Get(msg.m_copyMapID);
                uint bought;
                s.role.boughtActionCounts.TryGetValue(msg.m_copyMapID, out bought);
                uint cost = 0;
                if (map != null && map.buycost != null)
                    foreach (int[] step in map.buycost)
                        if (step.Length > 1 && step[0] <= bought + 1) cost = (uint)step[1];
                uint have = s.role.money.ContainsKey(Diamond) ? s.role.money[Diamond] : 0;
                if (map == null || bought >= map.buytime || cost > have) return;
                s.role.money[Diamond] = have - cost;
                s.role.boughtActionCounts[msg.m_copyMapID] = bought + 1;
                SendMoney(s, Diamond);
                s.Send(new GS2U_SendPlayerDailyCountList
                {
                    m_playerDailyCountList = new List<PlayerDailyCount> { new PlayerDailyCount { m_dailyType = CopyBuyTimes, m_dailyID = msg.m_copyMapID, m_dailyValue = bought + 1 } },
                });
            });
        }
        #endregion

        #region Guild boss
        /// <summary>The guild the role is seeded into, where no other handler file gives it one (setting "guild").</summary>
        void SendGuild(Session s)
        {
            JsonNode guild = m_Settings["guild"];
            if (guild == null || s.role.guildId != 0) return;
            s.Send(new GS2U_OpenGuildForm
            {
                m_guildID = (ulong)guild["id"], m_guildName = guild["name"].ToString(), m_guildLevel = (byte)(int)(guild["level"] ?? 1),
                m_memberNumber = (uint)(Others(s.role).Count + 1), m_maxMemberNumber = 30, m_notice = string.Empty, m_selfGuildLevel = (byte)(int)(guild["title"] ?? 1),
            });
        }

        void RegisterGuildBoss(Server server)
        {
            server.enteredWorld += SendGuild;
            // The boss of the guild's next level; the seeded roles have already hurt the first. The
            // stand-in keeps no timetable: the guild boss activity is under way whenever it is asked
            // for (GuildBossPanel lets the challenge through only then).
            server.On<U2GS_RequestGuildBossInfo>((s, msg) =>
            {
                s.Send(new GS2U_ActivityState { m_activityID = (ushort)Daily.ActivityType.GuildBoss, m_phase = (short)Daily.ActivityState.underway });
                s.Send(new GS2U_RequestGuildBossInfo_Sync
                {
                    m_guildBosslevel = s.role.guildBossLevel, m_hurtBosslevel = (byte)(s.role.guildBossLevel + 1), m_curGuilBosslevel = 0,
                    m_listHurtList = Hurts(s.role), m_listFastrecord = new List<GuildFastrecord>(),
                });
            });
            server.On<U2GS_MyGuildKllBossRank>((s, msg) =>
            {
                // The guilds that beat the level: the role's guild beat the first.
                JsonNode guild = m_Settings["guild"];
                List<GuildFastrecord> guilds = new List<GuildFastrecord>();
                if (guild != null && msg.m_guildLevel == 1) guilds.Add(new GuildFastrecord { m_guildname = guild["name"].ToString(), m_useTime = 754 });
                s.Send(new GS2U_MyGuildKillBossRank { m_rank = (ushort)guilds.Count, m_ustime = (ushort)(guilds.Count > 0 ? 754 : 0), m_listTopTenGuildList = guilds });
            });
            server.On<U2GS_RequestEnterGuildBoss>((s, msg) =>
            {
                s.Send(new GS2U_GuildBossRank { m_buffLevel = s.role.guildBossBuff, m_listHurtList = Hurts(s.role) });
                s.Send(new GS2U_MyGuildBossRank { m_rank = (ushort)(Others(s.role).Count + 1), m_myhurt = 0 });
            });
            server.On<U2GS_RequestGuildRank>((s, msg) =>
            {
                s.Send(new GS2U_GuildBossRank { m_buffLevel = s.role.guildBossBuff, m_listHurtList = Hurts(s.role) });
            });
            server.On<U2GS_GuildBossBuyBuff>((s, msg) =>
            {
                // The next level's price in diamonds (the price table).
                Database.Cfgprice price = Database.Cfgprice.Get(s.role.guildBossBuff + 1);
                uint cost = price == null ? 0 : (uint)price.guild_boss_buffprice;
                uint have = s.role.money.ContainsKey(Diamond) ? s.role.money[Diamond] : 0;
                if (price == null || cost > have)
                {
                    Tip(s, "Not enough diamonds.");
                    return;
                }
                s.role.money[Diamond] = have - cost;
                s.role.guildBossBuff++;
                SendMoney(s, Diamond);
                s.Send(new GS2U_GuildBossRank { m_buffLevel = s.role.guildBossBuff, m_listHurtList = Hurts(s.role) });
            });
        }

        List<GuildHurtList> Hurts(Role role)
        {
            List<GuildHurtList> hurts = new List<GuildHurtList>();
            List<Role> others = Others(role);
            for (int i = 0; i < others.Count; i++) hurts.Add(new GuildHurtList { m_name = others[i].name, m_hurt = (ulong)(52000 - i * 15000) });
            return hurts;
        }
        #endregion
    }
}
