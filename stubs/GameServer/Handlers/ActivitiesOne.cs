// Game server stand-in: the activities of part one. The daily hub's open
// states, counters, activeness and action points; dungeons, bosses, the ladder arena, duels, the
// cross-server arena, the king war, the battle royale, the bike race, the dark land and the
// disordered world, each answered with the reply its panel binds, from the role's state and the
// config tables.
using System;
using System.Collections.Generic;
using Daily;
using Database;
using Network.Messages;
using ActivityState = Daily.ActivityState;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>Activeness points today (the GoddessLiveness counter).</summary>
        public int liveness;
        /// <summary>Times done today by DailyActive row.</summary>
        public Dictionary<int, int> dailyActive = new Dictionary<int, int>();
        /// <summary>The activeness chests claimed today (their points).</summary>
        public List<ushort> activeChests = new List<ushort>();
        public int actionPoint;
        public int actionPointBuys;
        /// <summary>Entries today and best clear time (seconds) by copy map.</summary>
        public Dictionary<int, int> copyEntries = new Dictionary<int, int>();
        public Dictionary<int, int> copyScores = new Dictionary<int, int>();
        /// <summary>The map an activity map returns to (0: in no activity map).</summary>
        public uint returnMapId;
        /// <summary>Seconds spent in the current copy (the stand-in clears it after a few).</summary>
        public float copyTime = -1f;
        /// <summary>The ladder: the role's rank, challenges today, king worships today (one a day); the fight's clock (-1: none).</summary>
        public uint ladderRank = 50;
        public int ladderChallenges;
        public int kingWorships;
        public float ladderTime = -1f;
        public uint ladderTarget;
        public List<string> battleNotes = new List<string>();
        /// <summary>A duel: the other side's entity code and its clock (-1: none).</summary>
        public ulong duelWith;
        public float duelTime = -1f;
        /// <summary>The role's answers to duel requests (1 accepted, 0 refused).</summary>
        public List<byte> duelAnswers = new List<byte>();
        /// <summary>The cross-server arena: points, wins, losses; the match's clock (-1: none).</summary>
        public uint crossArenaPoints = 1000;
        public uint crossArenaWins;
        public uint crossArenaLosses;
        public float crossArenaTime = -1f;
        /// <summary>The king war: the buffs bought (acKingBattleBuyBuff rows), kills, the battle's clock (-1: none).</summary>
        public int kingAttackBuff = 2501;
        public ushort kingKills;
        public float kingWarTime = -1f;
        public string guardianDeclaration = string.Empty;
        /// <summary>The cross-server battle: its clock (-1: not in it).</summary>
        public float hdBattleTime = -1f;
        /// <summary>The battle royale: signed up (its clock, -1: not), in the safe area.</summary>
        public float royaleTime = -1f;
        public bool royaleSafe;
        public ulong bestForce = 1350;
        /// <summary>The bike race: signed up (its clock, -1: not), the race items held (race_item rows).</summary>
        public float raceTime = -1f;
        public List<byte> raceItems = new List<byte>();
        /// <summary>The dark land: the camp chosen (0: none yet) and its points.</summary>
        public byte darkCamp;
        public uint darkPoints;
        /// <summary>The disordered world: the role's score and the battlefield's clock (-1: not in it).</summary>
        public ushort disorderScore;
        public float disorderTime = -1f;
    }
}

namespace GameServer.Handlers
{
    public sealed class ActivitiesOneJobs : IHandlers
    {
        public void Register(Server server)
        {
            server.world.roleCreated += (role, start) =>
            {
                // Copper coins for the activities' costs (the king war's buffs).
                if (!role.money.ContainsKey((byte)WealthType.Gold)) role.money[(byte)WealthType.Gold] = 5000;
                role.liveness = 60;
                role.dailyActive[241] = 2;
                role.dailyActive[242] = 2;
                role.actionPoint = 100;
            };
            server.enteredWorld += EnterWorld;
            server.Gm("battlefield", (s, words) => s.Send(new GS2U_synch_lsbattlefield_state { m_state = 1 }));
            server.Gm("activities", (s, words) => OpenActivities(s));

            // 53 Daily hub: activeness chests, action points, entering an activity's map.
            server.On<U2GS_ReceiveDailyActiveAward>((s, msg) =>
            {
                // A chest opens once, and only when its points are reached (the client checks too).
                if (msg.m_dailyActivityValue > s.role.liveness || s.role.activeChests.Contains(msg.m_dailyActivityValue)) return;
                s.role.activeChests.Add(msg.m_dailyActivityValue);
                s.Send(new GS2U_ReceiveDailyActiveAwardResult { m_dailyActivityValue = msg.m_dailyActivityValue });
            });
            server.On<U2GS_get_action_point_info>((s, msg) => SendActionPoint(s));
            // Stamina for diamonds (bound ones first): the day's next buy at its action_buy price
            // ([from buy, price] rows), up to action_buytime buys a day.
            server.On<U2GS_buy_action_point>((s, msg) =>
            {
                int price = 0;
                foreach (int[] row in Cfgglobalsetup.GetIntArray_2d("action_buy") ?? new int[0][])
                    if (row.Length >= 2 && row[0] <= s.role.actionPointBuys + 1) price = row[1];
                if (s.role.actionPointBuys >= Cfgglobalsetup.GetInt("action_buytime") || !EconomyJobs.Pay(s, WealthType.BindDiamond, (uint)price)) return;
                s.role.actionPoint += Cfgglobalsetup.GetInt("action_point_buy") > 0 ? Cfgglobalsetup.GetInt("action_point_buy") : 50;
                s.role.actionPointBuys++;
                SendActionPoint(s);
                SendCounters(s);
            });
            server.On<U2GS_EnterActiveMap>((s, msg) =>
            {
                int mapId = MapOf(msg.m_activeID);
                if (mapId > 0) EnterMap(s, (uint)mapId);
            });

            // 54 Dungeons: the best score, the copy's closing time, entering (stamina and an entry
            // are spent), its progress and result a few seconds later, leaving.
            server.On<U2GS_RequestTargetCopyMapScore>((s, msg) =>
            {
                int score;
                s.role.copyScores.TryGetValue((int)msg.m_targetCopyMapID, out score);
                s.Send(new GS2U_RequestTargetCopyMapScore { m_targetCopyMapID = msg.m_targetCopyMapID, m_highestScore = (uint)score });
            });
            server.On<U2GS_get_copy_map_destory_time>((s, msg) =>
            {
                bool inCopy = s.role.copyTime >= 0f;
                s.Send(new GS2U_copy_map_destory_time { m_copyMapID = inCopy ? s.role.mapId : 0 });
            });
            server.On<U2GS_EnterCopyMap>((s, msg) =>
            {
                Cfgmapsetting map = Cfgmapsetting.Get(msg.m_copyMapID);
                int used;
                s.role.copyEntries.TryGetValue(msg.m_copyMapID, out used);
                if (map == null || s.role.actionPoint < map.useVitality || (map.daily_entercount > 0 && map.daily_entercount != 9999 && used >= map.daily_entercount))
                {
                    s.Send(new GS2U_CopymapFailed { m_copyMapID = msg.m_copyMapID });
                    return;
                }
                s.role.actionPoint -= map.useVitality;
                s.role.copyEntries[msg.m_copyMapID] = used + 1;
                SendActionPoint(s);
                SendCounters(s);
                EnterMap(s, msg.m_copyMapID);
                s.role.copyTime = 0f;
                s.Send(new GS2U_CopyMapProcess { m_curSchedule = 1, m_allSchedule = 2, m_scheduleList = new List<CopyObj>() });
            });
            // The goddess a copy guards (CopyProcessPanel follows her life): none in these copies.
            server.On<U2GS_RequestGoddessCode>((s, msg) => s.Send(new GS2U_RequestGoddessCodeAck { m_goddessCode = 0 }));
            // Leaving a copy's map, or a home's (CompanionsJobs).
            server.On<U2GS_LeaveCopyMap>((s, msg) =>
            {
                if (s.role.inHome) CompanionsJobs.LeaveHome(s);
                else LeaveMap(s);
            });

            // 55 Bosses: who owns a wild boss (none yet: the asker's own name when it asks), the
            // world boss battle's map.
            server.On<U2GS_QueryMapBossInfo>((s, msg) =>
            {
                WildBossInfo boss = s_WildBosses[0];
                s.Send(new GS2U_MapBossInfo { m_mapID = boss.m_mapID, m_bossID = boss.m_bossID, m_name = s.role.name, m_isTeam = false, m_refreshTime = 0, m_code = msg.m_targetCode });
            });
            server.On<U2GS_EnterBossBattle>((s, msg) => EnterMap(s, WorldBossMap));
            // The fire drake is killed again whenever it is back, so the list counts down to its return.
            server.Every(dt =>
            {
                if (KillDrake())
                    foreach (Session s in server.Players) s.Send(new GS2U_NoticeWildBossDead { m_info = s_WildBosses[1] });
            });

            // 56 Arena: the ladder's three targets above the role (players of the stand-in's own,
            // LadderRole ids), a challenge (the arena map, its countdown, the fight's end), battle
            // notes, the kings and worshipping one.
            server.On<U2GS_FreshLadderTargetList>((s, msg) => SendLadder(s));
            server.On<U2GS_ChallengeTargetByRank>((s, msg) => Challenge(s, msg.m_ranksort));
            server.On<U2GS_ChallengeTargetByRoleID>((s, msg) =>
            {
                int i = (int)(msg.m_roleID - LadderRole);
                if (i >= 0 && i < s_LadderNames.Length) Challenge(s, LadderRank(s, i));
            });
            server.On<U2GS_GiveUpChallenge>((s, msg) =>
            {
                LadderEnd(s, false);
                LeaveMap(s);
            });
            server.On<U2GS_RequestBattleNotes>((s, msg) =>
            {
                List<LadderMatchInfo> notes = new List<LadderMatchInfo>();
                foreach (string note in s.role.battleNotes)
                {
                    string[] f = note.Split('|');
                    notes.Add(new LadderMatchInfo { m_roleID = s.role.id, m_roleName = s.role.name, m_isChallenge = true, m_isWin = f[0] == "1", m_targetID = 0, m_targetName = f[1], m_rank1 = uint.Parse(f[2]), m_rank2 = uint.Parse(f[3]) });
                }
                s.Send(new GS2U_BattleNotes { m_lsInfo = new List<LadderLS>(), m_selfInfo = notes });
            });
            server.On<U2GS_RequestKingList>((s, msg) =>
            {
                s.Send(new GS2U_ReturnKingList
                {
                    m_kings = new List<KingRole>
                    {
                        new KingRole { m_roleID = LadderRole + 3, m_roleName = "Uther", m_ranksort = 1, m_career = 101, m_worshipTimes = 12 },
                        new KingRole { m_roleID = LadderRole + 4, m_roleName = "Igraine", m_ranksort = 2, m_career = 201, m_worshipTimes = 7 },
                    },
                });
            });
            server.On<U2GS_WorshipTarget>((s, msg) =>
            {
                if (s.role.kingWorships >= 1 || msg.m_roleID == s.role.id) return;
                s.role.kingWorships++;
                SendCounters(s);
            });
            // 57 Duel: an invitation to a role; one of the stand-in's roles answers at once, a friend
            // accepting, another role refusing (a player's session gets the request to answer, and
            // its refusal goes back to the inviter).
            server.On<U2GS_BattleLearn>((s, msg) =>
            {
                Session other = SessionOf(server, msg.m_code);
                if (other != null)
                {
                    other.Send(new GS2U_BattleLearnRequest { m_code = s.role.id, m_name = s.role.name });
                    return;
                }
                Role role = RoleOf(server, msg.m_code);
                if (role != null && !s.role.socialFriends.Contains(role.id))
                {
                    s.Send(new GS2U_BattleLearnResult { m_code = s.role.id, m_targetCode = role.id, m_name = s.role.name, m_targetName = role.name, m_result = 3 });
                    s.Send(new GS2U_Error { m_errorCode = DuelRefused, m_params = new List<string> { role.name } });
                    return;
                }
                StartDuel(s, msg.m_code);
            });
            server.On<U2GS_BattleLearnAck>((s, msg) =>
            {
                s.role.duelAnswers.Add(msg.m_result);
                Session other = SessionOf(server, msg.m_code);
                if (msg.m_result == 1)
                {
                    StartDuel(s, msg.m_code);
                    if (other != null) StartDuel(other, s.role.id);
                }
                else if (other != null)
                    other.Send(new GS2U_BattleLearnResult { m_code = msg.m_code, m_targetCode = s.role.id, m_name = other.role.name, m_targetName = s.role.name, m_result = 3 });
            });
            server.Every(dt =>
            {
                foreach (Session s in server.Players)
                {
                    if (s.closed || s.role.duelTime < 0f) continue;
                    float before = s.role.duelTime;
                    s.role.duelTime += dt;
                    // The countdown's 5 s, then the stand-in's side yields after 3 s: the inviter wins.
                    if (before < 8f && s.role.duelTime >= 8f)
                    {
                        s.role.duelTime = -1f;
                        s.Send(new GS2U_BattleLearnResult { m_code = s.role.id, m_targetCode = s.role.duelWith, m_name = s.role.name, m_targetName = RoleOf(server, s.role.duelWith)?.name ?? DuelName, m_result = 1 });
                    }
                }
            });
            // 58 Cross-server arena: the role ready in its team, matching (a match is found after 3 s:
            // the arena map and its roles), the battle's list at its end, the ranks.
            server.On<U2GS_ReadyArena>((s, msg) => s.Send(new ArenaTeamMemberPrepare { m_id = s.role.id, m_isPrepare = true }));
            server.On<U2GS_StartArena>((s, msg) =>
            {
                s.role.crossArenaTime = 0f;
                s.Send(new CrosArenaMatch { m_isMatch = true });
            });
            server.On<CrosArenaMatch>((s, msg) =>
            {
                if (!msg.m_isMatch && s.role.crossArenaTime >= 0f && s.role.crossArenaTime < 3f) s.role.crossArenaTime = -1f;
                s.Send(new CrosArenaMatch { m_isMatch = s.role.crossArenaTime >= 0f && s.role.crossArenaTime < 3f });
            });
            server.On<U2GS_RequestCrosArenaRanks>((s, msg) =>
            {
                if (msg.m_type == 1)
                {
                    s.Send(new GS2U_CrosArenaBattleHighRanks
                    {
                        m_ranks = new List<CrosArenaBattleHighRank>
                        {
                            new CrosArenaBattleHighRank { m_career = 1, m_roleID = 2471, m_name = "Morgana", m_servername = "Line 2", m_force = 9800, m_arenaVal = 2400, m_win = 40, m_fail = 3, m_time = 1700000000 },
                            new CrosArenaBattleHighRank { m_career = 2, m_roleID = 2472, m_name = "Tristan", m_servername = "Line 1", m_force = 9100, m_arenaVal = 2210, m_win = 35, m_fail = 6, m_time = 1700000000 },
                        },
                    });
                    return;
                }
                s.Send(new GS2U_CrosArenaBattleRanks
                {
                    m_ranks = new List<CrosArenaBattleRank>
                    {
                        new CrosArenaBattleRank { m_rankID = 1, m_career = 1, m_roleID = 2471, m_name = "Morgana", m_servername = "Line 2", m_force = 9800, m_arenaVal = 1800, m_win = 20, m_fail = 1 },
                        new CrosArenaBattleRank { m_rankID = 2, m_career = 2, m_roleID = 2472, m_name = "Tristan", m_servername = "Line 1", m_force = 9100, m_arenaVal = 1650, m_win = 17, m_fail = 4 },
                        new CrosArenaBattleRank { m_rankID = 3, m_career = s.role.career, m_roleID = s.role.id, m_name = s.role.name, m_servername = s.line.name, m_force = 1200, m_arenaVal = s.role.crossArenaPoints, m_win = s.role.crossArenaWins, m_fail = s.role.crossArenaLosses },
                    },
                });
            });
            server.Every(dt =>
            {
                foreach (Session s in server.Players)
                {
                    if (s.closed || s.role.crossArenaTime < 0f) continue;
                    float before = s.role.crossArenaTime;
                    s.role.crossArenaTime += dt;
                    if (before < 3f && s.role.crossArenaTime >= 3f)
                    {
                        s.Send(new CrosArenaMatch { m_isMatch = false });
                        EnterMap(s, CrossArenaMap);
                        s.Send(new GS2U_ArenaRoleList
                        {
                            m_time = 300,
                            m_roleList = new List<ArenaRole>
                            {
                                new ArenaRole { m_id = s.role.id, m_name = s.role.name, m_servername = s.line.name, m_camp = 1 },
                                new ArenaRole { m_id = 2471, m_name = "Morgana", m_servername = "Line 2", m_camp = 2 },
                            },
                        });
                    }
                    // The stand-in's side yields 5 s into the battle.
                    if (before < 8f && s.role.crossArenaTime >= 8f)
                    {
                        s.role.crossArenaTime = -1f;
                        s.role.crossArenaPoints += 25;
                        s.role.crossArenaWins++;
                        s.Send(new GS2U_ArenaBattleList
                        {
                            m_res = 1,
                            m_bList = new List<ArenaBattle>
                            {
                                new ArenaBattle { m_id = s.role.id, m_camp = 1, m_name = s.role.name, m_servername = s.line.name, m_killnum = 1, m_force = 1200, m_hurt = 5400, m_arenaVal = s.role.crossArenaPoints },
                                new ArenaBattle { m_id = 2471, m_camp = 2, m_name = "Morgana", m_servername = "Line 2", m_killnum = 0, m_force = 9800, m_hurt = 800, m_arenaVal = 1775 },
                            },
                        });
                    }
                }
            });
            // 59 King war: entering the temple map, its buffs (one, or up to the top at once, paid
            // in copper), the guardian's declaration; a death 6 s in, the revival 12 s in, the
            // kill ranks and the result 20 s in.
            server.On<U2GS_RequestInActivity>((s, msg) =>
            {
                if (msg.m_activityID != (ushort)ActivityType.KingWarWorld) return;
                EnterMap(s, msg.m_mapID);
                s.role.kingWarTime = 0f;
                s.role.kingKills = 0;
            });
            server.On<U2GS_KingBattleGetBuffInfo>((s, msg) => SendKingBuffs(s));
            server.On<U2GS_KingBattleBuyAttackerBuff>((s, msg) => BuyKingBuff(s, false));
            server.On<U2GS_KingBattleBuyAttackerBuffOneKey>((s, msg) => BuyKingBuff(s, true));
            // The war's kill ranking (the rank panel asks for type 5 every second while it is open).
            server.On<U2GS_RequestActivityMapRank>((s, msg) => SendKingRanks(s, msg.m_type));
            server.On<U2GS_GuardianDeclaration>((s, msg) =>
            {
                s.role.guardianDeclaration = msg.m_declaration;
                s.Send(new GS2U_ChangeGuardianDeclaration { m_isChange = true });
            });
            server.Every(dt =>
            {
                foreach (Session s in server.Players)
                {
                    if (s.closed || s.role.kingWarTime < 0f) continue;
                    float before = s.role.kingWarTime;
                    s.role.kingWarTime += dt;
                    if (before < 6f && s.role.kingWarTime >= 6f)
                        s.Send(new GS2U_ForceDeadNow { m_deadActorCode = s.role.id, m_killerCode = 2481, m_killerName = "Temple guard" });
                    if (before < 12f && s.role.kingWarTime >= 12f)
                        s.Send(new GS2U_PlayerRevive { m_mapId = (ushort)s.role.mapId, m_x = s.role.x, m_y = s.role.y, m_curHp = 100, m_maxHp = 100, m_curPower = 100, m_curPhys = 100 });
                    if (before < 20f && s.role.kingWarTime >= 20f)
                    {
                        s.role.kingWarTime = -1f;
                        s.role.kingKills = 3;
                        s.Send(new GS2U_MyKillNumber { m_type = 0, m_killNumber = s.role.kingKills });
                        SendKingRanks(s, 0);
                        s.Send(new GS2U_KingBattleResult
                        {
                            m_isKing = false, m_isNewKing = true, m_killNumOrHurt = s.role.kingKills, m_days = 1, m_declaration = "The temple is mine.",
                            m_name = "Gawain", m_roleID = 2482, m_career = 1, m_race = 1, m_sex = 0, m_head = 1,
                            m_fashionIDs = new List<int>(), m_equipIDList = new List<PlayerKingBattleEquip>(), m_equipLevelList = new List<PlayerKingBattleEquipLevel>(),
                        });
                    }
                }
            });
            // The cross-server battle (with the king war in the limited list): its field, where the
            // phase and the top ten before it begins show; the time left and the exploits on
            // request; 20 s in it ends with our side's exploits and the servers' ranking.
            server.On<U2GS_RequestHDBattle>((s, msg) =>
            {
                EnterMap(s, CrossBattleMap);
                s.role.hdBattleTime = 0f;
            });
            server.enteredMap += s =>
            {
                if (s.role.mapId != CrossBattleMap || s.role.hdBattleTime < 0f) return;
                s.Send(new GS2U_HDBattlePhase { m_phase = 1, m_param1 = 0, m_param2 = 3 });
                SendHDExploits(s, 0);
            };
            server.On<U2GS_RequestHDBattleCD>((s, msg) => s.Send(new GS2U_HDBattleCD { m_time = (ushort)Math.Max(0f, CrossBattleSeconds - s.role.hdBattleTime) }));
            server.On<U2GS_RequestHDBattleExploits>((s, msg) => SendHDExploits(s, (byte)(s.role.hdBattleTime < 0f ? 1 : 0)));
            server.Every(dt =>
            {
                foreach (Session s in server.Players)
                {
                    if (s.closed || s.role.hdBattleTime < 0f) continue;
                    // A role that left the field has left the battle: it ends nothing for it.
                    if (s.role.mapId != CrossBattleMap)
                    {
                        s.role.hdBattleTime = -1f;
                        continue;
                    }
                    float before = s.role.hdBattleTime;
                    s.role.hdBattleTime += dt;
                    if (before < CrossBattleSeconds && s.role.hdBattleTime >= CrossBattleSeconds)
                    {
                        s.role.hdBattleTime = -1f;
                        s.Send(new GS2U_HDBattlePhase { m_phase = 2, m_param1 = 3, m_param2 = 3 });
                        SendHDExploits(s, 1);
                        s.Send(new GS2U_CrosBattleExploits
                        {
                            m_ranks = new List<CrosBattleExploit>
                            {
                                new CrosBattleExploit { m_rankID = 1, m_career = 1, m_roleID = 2471, m_name = "Morgana", m_servername = "Line 2", m_force = 9800, m_exploit = 420 },
                                new CrosBattleExploit { m_rankID = 2, m_career = s.role.career, m_roleID = s.role.id, m_name = s.role.name, m_servername = s.line.name, m_force = 1200, m_exploit = 60 },
                            },
                        });
                    }
                }
            });
            // 60 Battle royale: signing up and cancelling, the best power, the match 5 s after
            // signing up (its map, its preparation with the equipment panel), the safe area.
            server.On<U2GS_HisoryForce_Request>((s, msg) => s.Send(new GS2U_HisoryForce_Ack { m_maxAll = s.role.bestForce, m_maxNotPet = s.role.bestForce }));
            server.On<U2GS_AliveApply_Request>((s, msg) =>
            {
                if (s.role.royaleTime >= 0f) return;
                s.role.royaleTime = 0f;
                s.Send(new GS2U_AliveApply_Ack { m_applyID = s.role.id, m_leaderID = s.role.id, m_members = new List<CrossRoleBase> { CrossRole(s) } });
            });
            server.On<U2GS_AliveCancel_Request>((s, msg) =>
            {
                if (s.role.royaleTime < 0f || s.role.royaleTime >= 5f) return;
                s.role.royaleTime = -1f;
                s.Send(new GS2U_AliveCancel_Ack { m_role = CrossRole(s) });
            });
            server.On<U2GS_AliveEnterSafeArea_Request>((s, msg) =>
            {
                s.role.royaleSafe = true;
                s.Send(new GS2U_AliveEnterSafeArea_Ack());
            });
            server.Every(dt =>
            {
                foreach (Session s in server.Players)
                {
                    if (s.closed || s.role.royaleTime < 0f) continue;
                    float before = s.role.royaleTime;
                    s.role.royaleTime += dt;
                    if (before < 5f && s.role.royaleTime >= 5f)
                    {
                        s.role.royaleSafe = false;
                        EnterMap(s, RoyaleMap);
                        s.Send(new GS2U_AliveMapState_Sync
                        {
                            m_state = 1, m_sec = 30, m_isInvalid = false,
                            m_listRole = new List<AliveRole>
                            {
                                new AliveRole { m_roleID = s.role.id, m_role = CrossRole(s), m_listVE = new List<ushort>() },
                                new AliveRole { m_roleID = 2491, m_role = new CrossRoleBase { m_name = "Percival", m_server = "Line 2", m_id = 2491, m_level = 20, m_career = 1, m_race = 1, m_maxForce = 1800, m_maxForceNoPet = 1700 }, m_listVE = new List<ushort>() },
                            },
                        });
                        s.role.royaleTime = -1f;
                    }
                }
            });
            // 61 Bike race: signing up and cancelling; 5 s later the race map, its countdown, the
            // start with two items picked up, using one; the result 25 s after signing up.
            server.On<U2GS_RaceApply_Request>((s, msg) =>
            {
                if (s.role.raceTime >= 0f) return;
                s.role.raceTime = 0f;
                s.Send(new GS2U_RaceApply_Ack { m_info = RaceTeam(s) });
            });
            server.On<U2GS_RaceCancel_Request>((s, msg) =>
            {
                if (s.role.raceTime < 0f || s.role.raceTime >= 5f) return;
                s.role.raceTime = -1f;
                s.Send(new GS2U_RaceCancel_Ack { m_role = CrossRole(s) });
            });
            server.On<U2GS_RaceMapItem_Request>((s, msg) =>
            {
                if (!s.role.raceItems.Remove(msg.m_itemID)) return;
                s.Send(new GS2U_RaceMapItem_Sync { m_applyID = s.role.id, m_roleID = s.role.id, m_getOrUse = false, m_itemID = msg.m_itemID, m_item = RaceItems(s) });
            });
            server.Every(dt =>
            {
                foreach (Session s in server.Players)
                {
                    if (s.closed || s.role.raceTime < 0f) continue;
                    float before = s.role.raceTime;
                    s.role.raceTime += dt;
                    if (before < 5f && s.role.raceTime >= 5f) EnterMap(s, RaceMap);
                    if (before < 10f && s.role.raceTime >= 10f)
                    {
                        s.Send(new GS2U_RaceMapState_Sync { m_type = 0, m_state = (byte)RaceMapState.RACE_STATE_BEGIN, m_sec = 0, m_timeBegin = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), m_info = RaceRanks(s) });
                        s.role.raceItems = new List<byte>();
                        foreach (byte item in new byte[] { 1, 2 })
                        {
                            s.role.raceItems.Add(item);
                            s.Send(new GS2U_RaceMapItem_Sync { m_applyID = s.role.id, m_roleID = s.role.id, m_getOrUse = true, m_itemID = item, m_item = RaceItems(s) });
                        }
                    }
                    if (before < 25f && s.role.raceTime >= 25f)
                    {
                        // The role is over the line (all its laps, 15 s after the start); the stand-in's rider is not.
                        s.role.raceTime = -1f;
                        uint begin = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 15;
                        List<RaceTeamEx> ranks = RaceRanks(s);
                        ranks[0].m_sort = new RaceTeamSort { m_laps = (byte)Cfgglobalsetup.GetIntArray("race_laps")[0], m_milestone = 0, m_time = begin * 1000UL + 15000 };
                        s.Send(new GS2U_RaceMapState_Sync { m_type = 0, m_state = (byte)RaceMapState.RACE_STATE_END, m_sec = 0, m_timeBegin = begin, m_info = ranks });
                    }
                }
            });
            // The race's countdown once the client has loaded its map (the loading closes the panels open before).
            server.enteredMap += s =>
            {
                if (s.role.mapId != RaceMap || s.role.raceTime < 0f) return;
                s.Send(new GS2U_RaceType_Sync { m_type = 0 });
                s.Send(new GS2U_RaceMapState_Sync { m_type = 0, m_state = (byte)RaceMapState.RACE_STATE_READY, m_sec = 5, m_info = RaceRanks(s) });
            };
            // 62 Dark land: the role's own standing, the two camps to choose from, choosing one,
            // the gates of the land, entering by one, the camps' ranks.
            server.On<U2GS_SelfDarkness>((s, msg) => SendSelfDarkness(s));
            server.On<U2GS_OpenSelectCamp>((s, msg) =>
            {
                List<DarknessPlayerRank> one = DarkCamp(s, 1), two = DarkCamp(s, 2);
                s.Send(new GS2U_SelectCamp { m_camp1 = one, m_cam1Num = (uint)one.Count + 10, m_camp2 = two, m_cam2Num = (uint)two.Count + 12 });
            });
            server.On<U2GS_SelectCamp>((s, msg) =>
            {
                if (s.role.darkCamp != 0 || (msg.m_camp != 1 && msg.m_camp != 2)) return;
                s.role.darkCamp = msg.m_camp;
                s.Send(new GS2U_DarknessCamp { m_camp = s.role.darkCamp, m_integral = s.role.darkPoints });
                SendSelfDarkness(s);
            });
            server.On<U2GS_RequestEnterDarkness>((s, msg) =>
            {
                if (s.role.darkCamp == 0) return;
                EnterMap(s, DarkMap);
                s.Send(new GS2U_DarknessCamp { m_camp = s.role.darkCamp, m_integral = s.role.darkPoints });
            });
            server.On<U2GS_DarknessRank>((s, msg) => s.Send(new GS2U_DarknessRank { m_camp1 = DarkCamp(s, 1), m_camp2 = DarkCamp(s, 2) }));
            // 63 Disordered world: joining the battlefield (its map and scores), a death 5 s in and
            // the revival 10 s in, the end 16 s in (the leaving countdown and the rewards).
            server.On<U2GS_Join_lsbattlefield>((s, msg) =>
            {
                EnterMap(s, DisorderMap);
                s.role.disorderTime = 0f;
                s.role.disorderScore = 0;
                SendDisorderRanks(s);
            });
            server.Every(dt =>
            {
                foreach (Session s in server.Players)
                {
                    if (s.closed || s.role.disorderTime < 0f) continue;
                    float before = s.role.disorderTime;
                    s.role.disorderTime += dt;
                    if (before < 3f && s.role.disorderTime >= 3f)
                    {
                        s.role.disorderScore = 40;
                        SendDisorderRanks(s);
                    }
                    if (before < 5f && s.role.disorderTime >= 5f)
                        s.Send(new GS2U_ForceDeadNow { m_deadActorCode = s.role.id, m_killerCode = 2493, m_killerName = "Kay" });
                    if (before < 10f && s.role.disorderTime >= 10f)
                        s.Send(new GS2U_PlayerRevive { m_mapId = (ushort)s.role.mapId, m_x = s.role.x, m_y = s.role.y, m_curHp = 100, m_maxHp = 100, m_curPower = 100, m_curPhys = 100 });
                    if (before < 16f && s.role.disorderTime >= 16f)
                    {
                        s.role.disorderTime = -1f;
                        s.Send(new GS2U_synch_lsbattlefield_state { m_state = 4 });
                        s.Send(new GS2U_lsbattlefield_award_list
                        {
                            m_index = 2, m_coinType = 1, m_coinValue = 300,
                            m_award_list = new List<lsbattlefield_award> { new lsbattlefield_award { m_itemid = 24004, m_number = 2, m_isBind = 1 } },
                        });
                    }
                }
            });
            server.Every(dt =>
            {
                foreach (Session s in server.Players)
                {
                    if (s.closed || s.role.ladderTime < 0f) continue;
                    float before = s.role.ladderTime;
                    s.role.ladderTime += dt;
                    // The countdown's 3 s, then a fight of 60 s that the stand-in ends after 4 s with a win.
                    if (before < 3f && s.role.ladderTime >= 3f) s.Send(new GS2U_BattleStartSec { m_second = 60 });
                    if (before < 7f && s.role.ladderTime >= 7f) LadderEnd(s, true);
                }
            });
            server.Every(dt =>
            {
                foreach (Session s in server.Players)
                {
                    if (s.closed || s.role.copyTime < 0f) continue;
                    float before = s.role.copyTime;
                    s.role.copyTime += dt;
                    // Cleared: the last stage after 5 s, the result after 6 s (its time is the best score if better).
                    if (before < 5f && s.role.copyTime >= 5f)
                        s.Send(new GS2U_CopyMapProcess { m_curSchedule = 2, m_allSchedule = 2, m_scheduleList = new List<CopyObj>() });
                    if (before < 6f && s.role.copyTime >= 6f)
                    {
                        int id = (int)s.role.mapId, best;
                        ushort seconds = 6;
                        if (!s.role.copyScores.TryGetValue(id, out best) || best == 0 || seconds < best) s.role.copyScores[id] = seconds;
                        // The drops: one of each item the copy's map shows as its drops.
                        List<CopyMapDropItem> drops = new List<CopyMapDropItem>();
                        foreach (int[] row in Cfgmapsetting.Get(id)?.drop_show ?? new int[0][])
                            foreach (int item in row)
                                drops.Add(new CopyMapDropItem { m_itemUID = server.world.NewId(), m_itemID = (ushort)item, m_number = 1, m_quality = (byte)(Cfgitem.GetFromDict(item)?.quality ?? 0), m_isBind = true });
                        s.Send(new GS2U_CopyMapResult { m_copyMapID = (ushort)id, m_second = seconds, m_goldReward = 500, m_expReward = 200, m_dropItems = drops });
                        s.role.copyTime = -1f;
                    }
                }
            });
        }

        /// <summary>The wild bosses (wildboss rows) and the world boss battle's map.</summary>
        static readonly WildBossInfo[] s_WildBosses =
        {
            new WildBossInfo { m_bossID = 2451, m_mapID = 1001, m_refreshTime = 0 },
            new WildBossInfo { m_bossID = 2452, m_mapID = 1001, m_refreshTime = 0 },
        };
        const uint WorldBossMap = 22;

        /// <summary>The fire drake, back (its time passed), is killed again: it comes back in ten minutes (the
        /// server's clock: seconds from the year 0, as GameTime.GetCurServeTime counts).</summary>
        static bool KillDrake()
        {
            ulong now = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + GameTime.daysFrom;
            if (s_WildBosses[1].m_refreshTime > now) return false;
            s_WildBosses[1].m_refreshTime = now + 600;
            return true;
        }
        /// <summary>The ladder's arena map (ArenaPanel.msr_arenaMapID) and challenges a day.</summary>
        const uint ArenaMap = 184;
        const int LadderChallenges = 10;
        /// <summary>The cross-server arena's map (DailyManager: maps 6018 to 6020).</summary>
        const uint CrossArenaMap = 6018;
        static readonly string[] s_LadderNames = { "Arthur", "Brenna", "Cedric" };
        /// <summary>The ids of the stand-in's ladder players (above 100000000: the client takes them for players, not robots).</summary>
        const ulong LadderRole = 100002461;

        /// <summary>The rank of the i-th target: the ranks just above the role's.</summary>
        static uint LadderRank(Session s, int i)
        {
            return s.role.ladderRank > (uint)(i + 1) ? s.role.ladderRank - (uint)(i + 1) : (uint)(i + 1);
        }

        static void SendLadder(Session s)
        {
            List<LadderTargetInfo> targets = new List<LadderTargetInfo>();
            for (int i = 0; i < 3; i++)
                targets.Add(new LadderTargetInfo { m_roleID = LadderRole + (ulong)i, m_name = s_LadderNames[i], m_level = 20, m_career = 101, m_ranksort = LadderRank(s, i), m_fightingCapacity = (uint)(1500 + 100 * i), m_sex = 1, m_race = 1 });
            s.Send(new GS2U_LadderTargetList
            {
                m_targets = targets,
                m_selfInfo = new SelfBattleInfo
                {
                    m_ranksort = s.role.ladderRank, m_fightingCapacity = 1200, m_cur_ChallengeTimes = (ushort)s.role.ladderChallenges,
                    m_max_ChallengeTimes = LadderChallenges, m_max_win = 10, m_surplusSec = 3600,
                },
            });
        }

        /// <summary>The stand-in's role that duels (its entity code is any the client names that no session has).</summary>
        const string DuelName = "Sparring partner";

        /// <summary>A duel refused by one of the stand-in's roles (ErrorCode.08-duel).</summary>
        const uint DuelRefused = 3701;

        /// <summary>A role of the stand-in's world by its id (a player's entity code on the map), or null.</summary>
        static Role RoleOf(Server server, ulong code)
        {
            foreach (Account a in server.world.accounts)
                foreach (Role r in a.roles)
                    if (r.id == code) return r;
            return null;
        }

        static Session SessionOf(Server server, ulong code)
        {
            foreach (Session p in server.Players)
                if (!p.closed && p.role.id == code) return p;
            return null;
        }

        /// <summary>Both sides agreed: the duel's countdown starts.</summary>
        static void StartDuel(Session s, ulong with)
        {
            s.role.duelWith = with;
            s.role.duelTime = 0f;
            s.Send(new GS2U_IsTriggerCountDown { m_flag = (byte)DuelCountDownState.Start, m_isTrigger = 1 });
        }

        /// <summary>The king war's buffs: the role attacks; the defenders' and the mirror's are fixed rows.</summary>
        static void SendKingBuffs(Session s)
        {
            s.Send(new GS2U_KingBattleBuffInfo { m_attackerBuffcfgID = (ulong)s.role.kingAttackBuff, m_defenderBuffcfgID = 2511, m_mirrorBuffcfgID = 2521 });
        }

        /// <summary>The king war's kills by role: the stand-in's Gawain and the role, and the role's own place.</summary>
        static void SendKingRanks(Session s, byte type)
        {
            s.Send(new GS2U_ActivityMapRankData
            {
                m_type = type,
                m_data = new List<ActivityMapRankData>
                {
                    new ActivityMapRankData { m_name = "Gawain", m_value = 5 },
                    new ActivityMapRankData { m_name = s.role.name, m_value = s.role.kingKills },
                },
            });
            s.Send(new GS2U_MyRankingAndDamage { m_type = type, m_ranking = (ushort)(s.role.kingKills > 5 ? 1 : 2), m_damage = s.role.kingKills });
        }

        /// <summary>One more stack of the attacker's buff, or all up to the top (oneKeyBuyCfgID), paid in copper.</summary>
        static void BuyKingBuff(Session s, bool oneKey)
        {
            CfgacKingBattleBuyBuff cfg = CfgacKingBattleBuyBuff.Get(s.role.kingAttackBuff);
            if (cfg == null || cfg.nextCfgID == -1) return;
            int next = oneKey ? cfg.oneKeyBuyCfgID : cfg.nextCfgID;
            uint cost = (uint)(oneKey ? cfg.oneKeyBuyCoin : cfg.coin);
            byte money = (byte)RoleDefine.GetWealthTypeOfUseType(oneKey ? cfg.oneKeyBuyCoinType : cfg.coinType);
            uint have;
            s.role.money.TryGetValue(money, out have);
            if (have < cost) return;
            s.role.money[money] = have - cost;
            s.role.kingAttackBuff = next;
            SendMoney(s, money);
            SendKingBuffs(s);
        }

        /// <summary>The role's money of that type, as it changed.</summary>
        static void SendMoney(Session s, byte type)
        {
            uint value;
            s.role.money.TryGetValue(type, out value);
            s.Send(new GS2U_MoneyChanges
            {
                m_changes = new List<MoneyChanges> { new MoneyChanges { m_code = s.role.id, m_moneys = new List<MoneyInit> { new MoneyInit { m_moneyType = type, m_value = value } } } },
            });
        }

        /// <summary>The cross-server battle's map (DailyManager.m_crossServerMapId) and its length.</summary>
        const uint CrossBattleMap = 6016;
        const float CrossBattleSeconds = 20f;

        /// <summary>The cross-server battle's exploits: before it, the top ten (the stand-in's two); after it, our side's (the role's).</summary>
        static void SendHDExploits(Session s, byte type)
        {
            List<HDBattleExploit> list = type == 0
                ? new List<HDBattleExploit>
                {
                    new HDBattleExploit { m_rankID = 1, m_camp = 2, m_roleID = 2471, m_name = "Morgana", m_servername = "Line 2", m_killNum = 12, m_asKillNum = 1, m_exploit = 420 },
                    new HDBattleExploit { m_rankID = 2, m_camp = 1, m_roleID = 2472, m_name = "Tristan", m_servername = "Line 1", m_killNum = 9, m_asKillNum = 2, m_exploit = 310 },
                }
                : new List<HDBattleExploit> { new HDBattleExploit { m_rankID = 1, m_camp = 1, m_roleID = s.role.id, m_name = s.role.name, m_servername = s.line.name, m_killNum = 2, m_asKillNum = 1, m_exploit = 60 } };
            s.Send(new GS2U_HDBattleExploits { m_type = type, m_exploits = list });
        }

        /// <summary>The battle royale's map.</summary>
        const uint RoyaleMap = 2431;

        static CrossRoleBase CrossRole(Session s)
        {
            return new CrossRoleBase
            {
                m_name = s.role.name, m_server = s.line.name, m_id = s.role.id, m_level = (ushort)s.role.level, m_career = s.role.career,
                m_race = (byte)s.role.race, m_sex = (byte)s.role.sex, m_head = s.role.head, m_face = new List<byte>(), m_maxForce = s.role.bestForce, m_maxForceNoPet = s.role.bestForce,
            };
        }

        /// <summary>The bike race's map.</summary>
        const uint RaceMap = 2441;

        static RaceTeamBase RaceTeam(Session s)
        {
            return new RaceTeamBase { m_applyID = s.role.id, m_leaderID = s.role.id, m_members = new List<CrossRoleBase> { CrossRole(s) }, m_petID = 0 };
        }

        static RaceTeamItem RaceItems(Session s)
        {
            return new RaceTeamItem { m_listItemIDA = new List<byte>(s.role.raceItems), m_listItemIDB = new List<byte>() };
        }

        /// <summary>The riders: the role first, the stand-in's rider second.</summary>
        static List<RaceTeamEx> RaceRanks(Session s)
        {
            RaceTeamBase other = new RaceTeamBase
            {
                m_applyID = 2492, m_leaderID = 2492, m_petID = 0,
                m_members = new List<CrossRoleBase> { new CrossRoleBase { m_name = "Lancelot", m_server = "Line 2", m_id = 2492, m_level = 20, m_career = 2, m_race = 1, m_face = new List<byte>(), m_maxForce = 1600, m_maxForceNoPet = 1500 } },
            };
            return new List<RaceTeamEx>
            {
                new RaceTeamEx { m_applyID = s.role.id, m_base = RaceTeam(s), m_item = RaceItems(s), m_sort = new RaceTeamSort { m_laps = 1, m_milestone = 3 } },
                new RaceTeamEx { m_applyID = 2492, m_base = other, m_item = new RaceTeamItem { m_listItemIDA = new List<byte>(), m_listItemIDB = new List<byte>() }, m_sort = new RaceTeamSort { m_laps = 1, m_milestone = 2 } },
            };
        }

        /// <summary>The dark land's map and its boss.</summary>
        const uint DarkMap = 2421;
        const uint DarkBoss = 2452;

        static void SendSelfDarkness(Session s)
        {
            DarknessPlayerRank self = new DarknessPlayerRank { m_rank = 3, m_camp = s.role.darkCamp, m_roleID = s.role.id, m_roleName = s.role.name, m_roleLevel = (uint)s.role.level, m_integral = s.role.darkPoints };
            s.Send(new GS2U_SelfDarkness { m_self = self, m_isNeedSelectCamp = s.role.darkCamp == 0, m_bossID = DarkBoss, m_syFreshTime = 900 });
        }

        /// <summary>A camp's ranking: two of the stand-in's roles, and the role in its own camp.</summary>
        static List<DarknessPlayerRank> DarkCamp(Session s, byte camp)
        {
            List<DarknessPlayerRank> list = new List<DarknessPlayerRank>
            {
                new DarknessPlayerRank { m_rank = 1, m_camp = camp, m_roleID = 2495u + camp, m_roleName = camp == 1 ? "Elaine" : "Mordred", m_roleLevel = 30, m_integral = 880 },
                new DarknessPlayerRank { m_rank = 2, m_camp = camp, m_roleID = 2497u + camp, m_roleName = camp == 1 ? "Bedivere" : "Agravain", m_roleLevel = 28, m_integral = 640 },
            };
            if (s.role.darkCamp == camp)
                list.Add(new DarknessPlayerRank { m_rank = 3, m_camp = camp, m_roleID = s.role.id, m_roleName = s.role.name, m_roleLevel = (uint)s.role.level, m_integral = s.role.darkPoints });
            return list;
        }

        /// <summary>The disordered world's map (DisorderedWorldManager.mapID).</summary>
        const uint DisorderMap = 8000;

        static void SendDisorderRanks(Session s)
        {
            List<lsbattlefield_rank> ranks = new List<lsbattlefield_rank>
            {
                new lsbattlefield_rank { m_index = 1, m_score = 120, m_roleName = "Galahad" },
                new lsbattlefield_rank { m_index = 2, m_score = 90, m_roleName = "Kay" },
                new lsbattlefield_rank { m_index = 3, m_score = 60, m_roleName = "Gareth" },
                new lsbattlefield_rank { m_index = 4, m_score = s.role.disorderScore, m_roleName = s.role.name },
            };
            s.Send(new GS2U_lsbattlefield_rank_list { m_rank_list = ranks });
        }

        /// <summary>A challenge of a rank above the role's: the arena map and its countdown.</summary>
        static void Challenge(Session s, uint rank)
        {
            if (s.role.ladderChallenges >= LadderChallenges || rank >= s.role.ladderRank) return;
            s.role.ladderChallenges++;
            s.role.ladderTarget = rank;
            EnterMap(s, ArenaMap);
            s.Send(new GS2U_PrepareSec { m_second = 3 });
            s.role.ladderTime = 0f;
        }

        /// <summary>The ladder fight ends: a win takes the target's rank; the note is kept.</summary>
        static void LadderEnd(Session s, bool win)
        {
            if (s.role.ladderTime < 0f) return;
            s.role.ladderTime = -1f;
            uint old = s.role.ladderRank;
            if (win && s.role.ladderTarget < old) s.role.ladderRank = s.role.ladderTarget;
            s.role.battleNotes.Add((win ? "1" : "0") + "|" + s_LadderNames[(int)Math.Min(2, Math.Max(0, old - s.role.ladderTarget - 1))] + "|" + old + "|" + s.role.ladderRank);
            s.Send(new GS2U_Ladder1v1BattleEnd { m_result = (byte)(win ? 1 : 0), m_exploit = win ? 20u : 5u, m_rank = s.role.ladderRank });
        }

        /// <summary>What the daily panels read at the start: the counters, activeness, open states and server switches.</summary>
        static void EnterWorld(Session s)
        {
            SendCounters(s);
            List<DailyActiveInfo> active = new List<DailyActiveInfo>();
            foreach (KeyValuePair<int, int> a in s.role.dailyActive) active.Add(new DailyActiveInfo { m_dailyID = (byte)a.Key, m_curTimes = (byte)a.Value });
            s.Send(new GS2U_InitDailyActiveInfo { m_dailyActiveInfoList = active, m_receivedAwardList = new List<ushort>(s.role.activeChests) });
            SendActionPoint(s);
            s.Send(new Any_UpdateBitVariant
            {
                m_updateVariantList = new List<SwitchVariantInfo>
                {
                    new SwitchVariantInfo { m_bitIndex = (uint)GameSettingData.ServerEnumIndex.WORLDBOSSOPEN, m_bitValue = true },
                    new SwitchVariantInfo { m_bitIndex = (uint)GameSettingData.ServerEnumIndex.FIGHTOPEN, m_bitValue = true },
                    new SwitchVariantInfo { m_bitIndex = (uint)GameSettingData.ServerEnumIndex.CROSSSERVERARENAOPEN, m_bitValue = true },
                },
            });
            SendState(s, ActivityType.DarkLand, 0, ActivityState.normal);

            // The bosses: the first is up, the second was killed and comes back at its time.
            KillDrake();
            s.Send(new GS2U_InitWildBossInfo { m_infos = new List<WildBossInfo>(s_WildBosses) });
            s.Send(new GS2U_BossBattleState { m_flag = (byte)BossTimeState.NEW_BATTLE, m_mapID = WorldBossMap });
        }

        /// <summary>
        /// The limited activities of the day open (the GM command "&amp;activities"): the king war and
        /// the cross-server battle are under way, the battle royale and the bike race take sign-ups.
        /// The disordered world opens on "&amp;battlefield".
        /// </summary>
        public static void OpenActivities(Session s)
        {
            SendState(s, ActivityType.KingWarWorld, 8001, ActivityState.underway);
            s.Send(new Any_UpdateBitVariant { m_updateVariantList = new List<SwitchVariantInfo> { new SwitchVariantInfo { m_bitIndex = (uint)GameSettingData.ServerEnumIndex.CROSSSERVERBATTLEOPEN, m_bitValue = true } } });
            SendState(s, ActivityType.Race, 0, ActivityState.starting);
            SendState(s, ActivityType.BattleRoyale, 0, ActivityState.starting);
        }

        static void SendState(Session s, ActivityType type, uint mapId, ActivityState phase)
        {
            s.Send(new GS2U_ActivityState { m_activityID = (ushort)type, m_mapID = mapId, m_phase = (short)phase });
        }

        static void SendCounters(Session s)
        {
            List<PlayerDailyCount> counts = new List<PlayerDailyCount>
            {
                new PlayerDailyCount { m_dailyType = (uint)TDailyCounter.GoddessLiveness, m_dailyID = 0, m_dailyValue = (uint)s.role.liveness },
                // The stamina bought today, the count the client's Copy.buyTimes takes.
                new PlayerDailyCount { m_dailyType = (uint)DailyLogicType.COPY_BUYTIMES, m_dailyID = 0, m_dailyValue = (uint)s.role.actionPointBuys },
                new PlayerDailyCount { m_dailyType = (uint)DailyLogicType.TOP_RANK_CHEER_REQ, m_dailyID = 1, m_dailyValue = (uint)s.role.kingWorships },
            };
            foreach (KeyValuePair<int, int> e in s.role.copyEntries)
                counts.Add(new PlayerDailyCount { m_dailyType = (uint)TDailyCounter.EnterCopyMap, m_dailyID = (uint)e.Key, m_dailyValue = (uint)e.Value });
            s.Send(new GS2U_SendPlayerDailyCountList { m_playerDailyCountList = counts });
        }

        static void SendActionPoint(Session s)
        {
            s.Send(new GS2U_action_point_info { m_value = (uint)s.role.actionPoint, m_lastUpdateUtcTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
        }

        /// <summary>The map of a daily activity for the role (DailyInterface mapid: [level, map] rows, -1 for any level).</summary>
        static int MapOf(int dailyId)
        {
            CfgDailyInterface cfg = CfgDailyInterface.Get(dailyId);
            int map = -1;
            if (cfg != null && cfg.mapid != null)
                foreach (int[] row in cfg.mapid)
                    if (row != null && row.Length >= 2) map = row[1];
            return map;
        }

        /// <summary>Takes the role into an activity map, remembering where it came from.</summary>
        static void EnterMap(Session s, uint mapId)
        {
            if (s.role.returnMapId == 0) s.role.returnMapId = s.role.mapId;
            ChangeMap(s, mapId);
        }

        /// <summary>Takes the role back out of an activity map.</summary>
        static void LeaveMap(Session s)
        {
            s.role.copyTime = -1f;
            if (s.role.returnMapId == 0) return;
            uint back = s.role.returnMapId;
            s.role.returnMapId = 0;
            ChangeMap(s, back);
        }

        /// <summary>Moves the role to a map: the client loads it and answers U2GS_EnteredMap.</summary>
        static void ChangeMap(Session s, uint mapId)
        {
            s.role.mapId = mapId;
            s.Send(new Any_ChangeMap { m_mapId = mapId, m_lineID = (uint)s.line.id, m_x = s.role.x, m_y = s.role.y });
        }
    }
}
