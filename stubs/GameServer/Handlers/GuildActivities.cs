// Game server stand-in: the guild's activities from the guild panel, a part of the
// guild's own answers (SocialOne.cs): the guild battle's sign-up, paid from the guild's funds; the
// members' wishes (prayers) and loop task requests (donations), given to from the bag for the giver's
// contribution and the guild's funds; the goddess blessing (a few a day, paid in money, for
// contribution, funds, liveness and the guild's blessing progress, whose rewards each member takes
// once); the guild's upgrade from its funds (the guild rows' costs); the guild shop, paid in
// contribution; and the guild's territory map (the copy map of the guild facilities). The settings'
// "guildActivities" section gives the start guild's funds, a new member's contribution and goods,
// the guilds signed up to the battle, the guild's other members (socialTwo's seeded roles) with their
// wishes and requests, and what a donation earns.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Database;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>The role's contribution to its guild: earned by donations and blessings, spent in the guild shop.</summary>
        public uint guildContribute;
        /// <summary>The goddess blessings done (the day's count), the last one's time, and the blessing rewards taken (guildbless_schedule ids).</summary>
        public int godBlessCount;
        public uint godBlessTime;
        public List<uint> godBlessRewards = new List<uint>();
        /// <summary>The role's wish to its guild: the item, how many were given, and by whom.</summary>
        public ushort wishItem;
        public ushort wishGot;
        public List<ulong> wishGivers = new List<ulong>();
        /// <summary>The role's loop task request to its guild: the task, the item, how many were given of how many, and by whom.</summary>
        public ushort loopAskTask;
        public ushort loopAskItem;
        public ushort loopAskGot;
        public ushort loopAskNeed;
        public List<ulong> loopAskGivers = new List<ulong>();
    }
}

namespace GameServer.Handlers
{
    public sealed partial class SocialOneJobs
    {
        sealed partial class Guild
        {
            public uint resource = 100;
            public uint liveness = 10;
            public bool battleApplied;
            /// <summary>The members' blessings of the goddess (guildbless_schedule's progress).</summary>
            public uint blessSchedule;
        }

        // Refusals (ErrorCode.07-guildactivities): signed up to the battle already, too few guild funds, too little contribution.
        const uint BattleApplied = 3601, ShortOfFunds = 3602, ShortOfContribution = 3603;
        // The client's own refusal of a blessing with none left today (GuildGodPanel).
        const uint NoBlessingLeft = 7133;

        JsonObject m_activities = new JsonObject();
        bool m_activitiesSeeded;

        void RegisterGuildActivities(Server server)
        {
            m_activities = server.settings["guildActivities"]?.AsObject() ?? m_activities;
            server.world.roleCreated += (role, start) =>
            {
                if (m_startGuild == null || role.guildId != m_startGuild.id) return;
                role.guildContribute = (uint)(m_activities["contribution"] ?? 0);
                foreach (KeyValuePair<string, JsonNode> g in m_activities["goods"]?.AsObject() ?? new JsonObject())
                    role.growthGoods[int.Parse(g.Key)] = GrowthTwoJobs.Count(role, int.Parse(g.Key)) + (int)g.Value;
            };
            server.Every(seconds => SeedActivities());
            // The guild battle's switch (GlobalBitVarReadOnly_GuildBattle) and the day's blessings.
            server.enteredWorld += s =>
            {
                s.Send(new Any_UpdateBitVariant { m_updateVariantList = new List<SwitchVariantInfo> { new SwitchVariantInfo { m_bitIndex = 1673652, m_bitValue = true } } });
                s.Send(BlessCount(s.role));
            };

            // The battle: the guilds signed up; a patriarch signs the guild up for its funds. The
            // battle itself is not on (its activity's phase is 0), so a guild signed up is refused.
            server.On<U2GS_GuildBattleApply>((s, msg) => s.Send(BattleList(GuildOf(s.role))));
            server.On<U2GS_EnterGuildBattle>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                if (guild == null) return;
                if (guild.battleApplied)
                {
                    Error(s, BattleApplied);
                    return;
                }
                if (s.role.guildTitle < 3) return;
                uint cost = (uint)Cfgglobalsetup.GetInt("guildbattleapplyres");
                if (guild.resource < cost)
                {
                    Error(s, ShortOfFunds);
                    return;
                }
                guild.resource -= cost;
                guild.battleApplied = true;
                RefreshFunds(guild);
                SendTo(guild.members, BattleList(guild));
            });

            // Prayers: the members' wishes, the role's own once; one of the wished item given from the bag (once a wish).
            server.On<U2GS_Guild_OpenSupplication_Request>((s, msg) => SendWishes(s));
            server.On<U2GS_Guild_Supplicate_Request>((s, msg) =>
            {
                if (GuildOf(s.role) == null || s.role.wishItem != 0 || WishSize(msg.m_itemID) == 0) return;
                s.role.wishItem = msg.m_itemID;
                s.Send(new GS2U_Guild_Supplicate_Ack { m_itemID = msg.m_itemID });
            });
            server.On<U2GS_Guild_SupplicateGive_Request>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                Role target = RoleById(msg.m_roleID);
                if (guild == null || target == null || !guild.members.Contains(target.id) || target.wishItem == 0 || target.wishItem != msg.m_itemID
                    || target.wishGivers.Contains(s.role.id) || target.wishGot >= WishSize(target.wishItem) || !Donate(s, guild, msg.m_itemID)) return;
                target.wishGot++;
                target.wishGivers.Add(s.role.id);
                s.Send(new GS2U_Guild_SupplicateGive_Ack
                {
                    m_history = new SuppHistory2
                    {
                        m_career = s.role.career, m_race = s.role.race, m_sex = s.role.sex, m_head = s.role.head, m_level = s.role.level,
                        m_history = new SuppHistory { m_time = Now(), m_roleID = s.role.id, m_tarRoleID = target.id, m_itemID = msg.m_itemID, m_itemM = target.wishGot },
                    },
                    m_nameTables = new List<NameTable2> { new NameTable2 { m_id = s.role.id, m_name = s.role.name }, new NameTable2 { m_id = target.id, m_name = target.name } },
                });
                SendWishes(s);
            });

            // Donations: the members' loop task requests; one of the asked item given from the bag.
            server.On<U2GS_GuildLoopTask_OpenUI_Request>((s, msg) => s.Send(new GS2U_GuildLoopTask_OpenUI_Ack { m_listData = LoopAsks(s.role) }));
            server.On<U2GS_GuildLoopTask_Give_Request>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                Role target = RoleById(msg.m_roleID);
                if (guild == null || target == null || !guild.members.Contains(target.id) || target.loopAskItem == 0 || target.loopAskItem != msg.m_itemID
                    || target.loopAskGot >= target.loopAskNeed || !Donate(s, guild, msg.m_itemID)) return;
                target.loopAskGot++;
                if (!target.loopAskGivers.Contains(s.role.id)) target.loopAskGivers.Add(s.role.id);
                s.Send(new GS2U_GuildLoopTask_Give_Ack { m_type = 0, m_roleID = target.id, m_taskID = target.loopAskTask, m_listData = LoopAsks(s.role) });
            });

            // The goddess blessing: guildbless row of the kind, its cost paid; the guild's progress.
            server.On<U2GS_Guild_GodBless_Schedule_Request>((s, msg) => SendBlessSchedule(s));
            server.On<U2GS_Guild_GodBless_Request>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                Cfgguildbless row = Cfgguildbless.Get(msg.m_type);
                if (guild == null || row == null) return;
                if (s.role.godBlessCount >= Cfgglobalsetup.GetIntArray("guild_godbless_limit")[0])
                {
                    Error(s, NoBlessingLeft);
                    return;
                }
                // Cost type 103: bound diamonds, made up from diamonds.
                if (!EconomyJobs.Pay(s, row.costtype == 103 ? WealthType.BindDiamond : (WealthType)row.costtype, (uint)row.cost)) return;
                s.role.godBlessCount++;
                s.role.godBlessTime = Now();
                s.role.guildContribute += (uint)row.contribute;
                guild.resource += (uint)row.guildresource;
                guild.liveness += (uint)row.guildliveness;
                guild.blessSchedule++;
                s.Send(new GS2U_Guild_GodBless_Ack { m_time = s.role.godBlessTime, m_count = (byte)s.role.godBlessCount });
                s.Send(BlessCount(s.role));
                RefreshFunds(guild);
                foreach (Session online in guild.members.Select(SessionOf).Where(p => p != null)) SendBlessSchedule(online);
            });
            server.On<U2GS_Guild_GodBless_Schedule_Reward_Request>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                Cfgguildbless_schedule row = Cfgguildbless_schedule.Get((int)msg.m_id);
                if (guild == null || row == null || guild.blessSchedule < row.schedule || s.role.godBlessRewards.Contains(msg.m_id)) return;
                s.role.godBlessRewards.Add(msg.m_id);
                foreach (int[] coin in row.coin ?? new int[0][]) EconomyJobs.AddMoney(s, (WealthType)coin[0], (uint)coin[1]);
                s.Send(new GS2U_Guild_GodBless_Schedule_Reward_Ack { m_id = msg.m_id });
            });

            // The upgrade: the current level's row names the liveness and funds it needs; the funds are spent.
            server.On<U2GS_Upgrade>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                Cfgguild row = guild == null ? null : Cfgguild.Get(guild.level);
                if (row == null || msg.m_guildID != guild.id || s.role.guildTitle < 3 || Cfgguild.Get(guild.level + 1) == null) return;
                if (guild.resource < row.need_res || guild.liveness < row.need_liv)
                {
                    Error(s, ShortOfFunds);
                    return;
                }
                guild.resource -= (uint)row.need_res;
                guild.level++;
                SendTo(guild.members, new GS2U_Upgrade_Ack { m_guildID = guild.id, m_level = guild.level });
                RefreshFunds(guild);
            });

            // The shop: a guildshop row's item for its contribution, from the guild level it needs.
            server.On<U2GS_OpenGuildShop>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                if (guild != null) s.Send(FundsOf(guild, s.role));
            });
            server.On<U2GS_BuyItemAtGuildShopRequest>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                Cfgguildshop row = Cfgguildshop.GetAll()?.FirstOrDefault(r => r != null && r.itemID == msg.m_itemid);
                if (guild == null || row == null || msg.m_number == 0 || guild.level < row.needLevel) return;
                uint cost = (uint)(row.cost * msg.m_number);
                if (s.role.guildContribute < cost)
                {
                    Error(s, ShortOfContribution);
                    return;
                }
                s.role.guildContribute -= cost;
                GrowthTwoJobs.Give(s, row.itemID, msg.m_number);
                s.Send(FundsOf(guild, s.role));
            });

            // The territory: the guild facilities' copy map, left as a copy (U2GS_LeaveCopyMap, ActivitiesOne).
            server.On<U2GS_Guild_FairgroundEnter_Request>((s, msg) =>
            {
                Guild guild = GuildOf(s.role);
                Cfgmapsetting map = Cfgmapsetting.GetAll()?.FirstOrDefault(m => m != null && m.type == (int)TMapType.Copy && m.subtype == (int)TCopyMap.ESCORT_FOLKS);
                if (guild == null || msg.m_targetGuildID != guild.id || map == null || s.role.mapId == map.id) return;
                if (s.role.returnMapId == 0) s.role.returnMapId = s.role.mapId;
                s.role.mapId = (uint)map.id;
                s.Send(new Any_ChangeMap { m_mapId = s.role.mapId, m_lineID = (uint)s.line.id, m_x = s.role.x, m_y = s.role.y });
            });
        }

        /// <summary>
        /// Once the guilds are seeded: the start guild's funds and the guilds signed up to the battle;
        /// the start guild's other members join it as soon as they exist (socialTwo makes them at a
        /// player's first entry), each with its wish and loop task request.
        /// </summary>
        void SeedActivities()
        {
            SeedOthers();
            if (m_startGuild == null) return;
            if (!m_activitiesSeeded)
            {
                m_activitiesSeeded = true;
                m_startGuild.resource = (uint)(m_activities["funds"] ?? m_startGuild.resource);
                m_startGuild.liveness = (uint)(m_activities["liveness"] ?? m_startGuild.liveness);
                foreach (JsonNode name in m_activities["battleApplied"]?.AsArray() ?? new JsonArray())
                    foreach (Guild g in m_guilds.Values.Where(g => g.name == name.ToString())) g.battleApplied = true;
            }
            foreach (JsonNode m in m_activities["members"]?.AsArray() ?? new JsonArray())
            {
                Role member = m_server.world.RoleByName(m["name"].ToString());
                if (member == null || member.guildId != 0) continue;
                AddMember(m_startGuild, member, Member);
                member.wishItem = (ushort)(int)m["wish"];
                member.loopAskTask = (ushort)(int)m["task"];
                member.loopAskItem = (ushort)(int)m["ask"];
                member.loopAskNeed = (ushort)(int)m["need"];
                RefreshGuild(m_startGuild);
            }
        }

        void Error(Session s, uint code)
        {
            s.Send(new GS2U_Error { m_errorCode = code, m_params = new List<string>() });
        }

        static GS2U_RefreshGuildProp FundsOf(Guild g, Role r)
        {
            return new GS2U_RefreshGuildProp { m_guildID = g.id, m_resource = g.resource, m_liveness = g.liveness, m_selfContribute = r.guildContribute };
        }

        /// <summary>The guild's funds and liveness, and each one's own contribution, to its members online.</summary>
        void RefreshFunds(Guild guild)
        {
            foreach (Session online in guild.members.Select(SessionOf).Where(p => p != null)) online.Send(FundsOf(guild, online.role));
        }

        /// <summary>One of the item from the giver's bag to a member: the giver's contribution and the guild's funds rise ("donation").</summary>
        bool Donate(Session s, Guild guild, ushort itemId)
        {
            if (GrowthTwoJobs.Count(s.role, itemId) < 1) return false;
            GrowthTwoJobs.Take(s, itemId, 1);
            s.role.guildContribute += (uint)(m_activities["donation"]?["contribute"] ?? 0);
            guild.resource += (uint)(m_activities["donation"]?["funds"] ?? 0);
            RefreshFunds(guild);
            return true;
        }

        GS2U_GuildBattleApply BattleList(Guild self)
        {
            return new GS2U_GuildBattleApply
            {
                m_list = m_guilds.Values.Where(g => g.battleApplied).Select(g => new GuildBattleInfo
                {
                    m_guildID = g.id, m_guildName = g.name, m_guildLevel = g.level, m_fightForce = (uint)g.members.Count * 1000,
                    m_leaderName = RoleById(g.leader)?.name ?? string.Empty, m_leaderRoleID = g.leader, m_denoter = g.icon,
                }).ToList(),
                m_selfGuildID = self?.id ?? 0, m_targetGuildID = 0,
            };
        }

        /// <summary>How many of an item a wish asks (guild_wish_num by the item's quality), as the wish panel counts it.</summary>
        static int WishSize(ushort itemId)
        {
            Cfgitem item = Cfgitem.Get(itemId);
            int[] sizes = Cfgglobalsetup.GetIntArray("guild_wish_num");
            return item != null && sizes != null && item.quality >= 0 && item.quality < sizes.Length ? sizes[item.quality] : 0;
        }

        void SendWishes(Session s)
        {
            Guild guild = GuildOf(s.role);
            List<Supplication> wishes = guild == null ? new List<Supplication>() : guild.members.Select(RoleById).Where(r => r != null && r.wishItem != 0).Select(r => new Supplication
            {
                m_roleID = r.id, m_roleCode = r.id, m_roleName = r.name, m_roleGuildLevel = r.guildTitle, m_career = r.career, m_race = r.race, m_sex = r.sex,
                m_head = r.head, m_level = r.level, m_itemID = r.wishItem, m_itemM = r.wishGot, m_isGive = r.wishGivers.Contains(s.role.id),
            }).ToList();
            s.Send(new GS2U_Guild_OpenSupplication_Ack { m_listInfo = wishes });
        }

        List<GuildLoopTask_Get> LoopAsks(Role viewer)
        {
            Guild guild = GuildOf(viewer);
            return guild == null ? new List<GuildLoopTask_Get>() : guild.members.Select(RoleById).Where(r => r != null && r.loopAskItem != 0).Select(r => new GuildLoopTask_Get
            {
                m_roleID = r.id, m_roleCode = r.id, m_roleName = r.name, m_roleGuildLevel = r.guildTitle, m_career = r.career, m_race = r.race, m_sex = r.sex,
                m_head = r.head, m_level = r.level, m_taskID = r.loopAskTask, m_itemID = r.loopAskItem, m_itemM = r.loopAskGot, m_itemN = r.loopAskNeed,
                m_isGive = r.loopAskGivers.Contains(viewer.id), m_timeWantGet = Now(),
            }).ToList();
        }

        void SendBlessSchedule(Session s)
        {
            Guild guild = GuildOf(s.role);
            if (guild != null) s.Send(new GS2U_Guild_GodBless_Schedule_Sync { m_schedule = guild.blessSchedule, m_listID = s.role.godBlessRewards.ToList() });
        }

        static GS2U_SendPlayerDailyCountList BlessCount(Role r)
        {
            return new GS2U_SendPlayerDailyCountList
            {
                m_playerDailyCountList = new List<PlayerDailyCount> { new PlayerDailyCount { m_dailyType = (uint)Daily.TDailyCounter.GuildGodBlessCount, m_dailyID = 0, m_dailyValue = (uint)r.godBlessCount } },
            };
        }
    }
}
