// Game server stand-in: activities part two. The trials tower (floors, progress, a floor
// begun and won, sweeps, first-kill rewards), the escort convoy, the all-people quiz, the square dance,
// the floating-stone clues, the rift and palace, the monster handbook, treasure maps, the sky city's
// guard timer and the special events. Only the replies the panels need: a floor is won when the
// stand-in says so (no combat), a quiz question is the table's, the events start at world entry.
using System;
using System.Collections.Generic;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>The trials tower: best floor, the floor to fight next, first-kill rewards taken up to, clears today, coins; the day of the year they count for.</summary>
        public ushort trialRecord;
        public ushort trialFloor = 1;
        public ushort trialReward;
        public uint trialClears;
        public uint trialCoins;
        public int trialDay;
        /// <summary>The map the role left for the tower (0: not in the tower; leaving it is ActivitiesOne.cs's U2GS_LeaveCopyMap).</summary>
        public uint trialReturnMap;
        /// <summary>Escorts done today, alone and as a team; the map left for the escort road.</summary>
        public uint escortsSolo;
        public uint escortsTeam;
        public uint escortReturnMap;
        public ushort escortType;
        /// <summary>The floating stones: the clue followed now, the clues done, the pieces' rewards (piece → taken).</summary>
        public uint floatingClue = 201;
        public List<uint> floatingCluesDone = new List<uint> { 101, 102, 201 };
        public Dictionary<uint, bool> floatingRewards = new Dictionary<uint, bool> { { 1, false } };
        /// <summary>The all-people quiz: the question now, the score, right answers.</summary>
        public uint quizQuestion;
        public uint quizScore;
        /// <summary>The square dance: the dance called now (0: not dancing).</summary>
        public uint dance;
        /// <summary>The word collection: the words not yet put in the role's bag, by item id; each reward's exchanges today.</summary>
        public Dictionary<uint, uint> words = new Dictionary<uint, uint>();
        public Dictionary<uint, uint> wordExchanges = new Dictionary<uint, uint>();
        /// <summary>Entries into the rift left today.</summary>
        public uint riftEntries = 3;
        /// <summary>Monster handbook records by monster id.</summary>
        public Dictionary<ushort, HandbookRecord> handbook = new Dictionary<ushort, HandbookRecord>();
    }

    /// <summary>A monster of the handbook as the stand-in keeps it: kills, snapped, unlocked, its reward taken.</summary>
    public sealed class HandbookRecord
    {
        public uint kill;
        public bool snap;
        public bool unlock;
        public bool reward;
    }
}

namespace GameServer.Handlers
{
    public sealed class ActivitiesTwoJobs : IHandlers
    {
        public void Register(Server server)
        {
            server.world.roleCreated += (role, start) =>
            {
                SeedHandbook(role);
                foreach (uint word in Words) role.words[word] = 2;
            };
            server.enteredWorld += s =>
            {
                // The sky city's guard is under way when the role arrives (its time left).
                OpenSkyCity(s, SkyCitySeconds);
                // The all-people quiz is running.
                s.Send(new GS2U_ActivityState { m_activityID = (ushort)Daily.ActivityType.QuastionAndAnswer, m_phase = (short)Daily.ActivityState.underway });
                // The square dance is under way.
                s.Send(new GS2U_ActivityState { m_activityID = (ushort)Daily.ActivityType.SquareDance, m_phase = (short)Daily.ActivityState.underway });
                // The escort agency is open; the escorts done today.
                s.Send(new Any_UpdateBitVariant { m_updateVariantList = new List<SwitchVariantInfo> { new SwitchVariantInfo { m_bitIndex = EscortOpen, m_bitValue = true } } });
                SendEscortCounts(s);
                // Once the role stands in the world (its main panel shows the map): the floating stones, the word collection, a special event.
                m_EventDue[s] = SpecificEventDelay;
            };
            server.Every(dt =>
            {
                foreach (Session s in new List<Session>(m_EventDue.Keys))
                    if (s.closed) m_EventDue.Remove(s);
                    else if ((m_EventDue[s] -= dt) <= 0)
                    {
                        m_EventDue.Remove(s);
                        // The floating stones and the word collection are open (one switch word);
                        // the clues of the piece followed and the pieces' rewards; the words, the rewards and the exchanges.
                        s.Send(new Any_UpdateBitVariant
                        {
                            m_updateVariantList = new List<SwitchVariantInfo>
                            {
                                new SwitchVariantInfo { m_bitIndex = FloatingOpen, m_bitValue = true },
                                new SwitchVariantInfo { m_bitIndex = WordsOpen, m_bitValue = true },
                            },
                        });
                        SendFloating(s, true);
                        SendWords(s);
                        // A special event of the start map's schedule.
                        StartSpecificEvent(s);
                    }
            });
            RegisterHandbook(server);
            RegisterTrials(server);
            RegisterEscort(server);
            RegisterQuiz(server);
            RegisterDance(server);
            RegisterWords(server);
            // The floating stones: a piece's reward, once for a piece whose clues are done.
            server.On<U2GS_RequestFloatingAward>((s, msg) =>
            {
                bool taken;
                bool ok = s.role.floatingRewards.TryGetValue(msg.m_pieceID, out taken) && !taken;
                if (ok) s.role.floatingRewards[msg.m_pieceID] = true;
                s.Send(new GS2U_ReceiveFloatingAward { m_isSuccss = ok, m_reward = new FloatingAward { m_pieceID = msg.m_pieceID, m_isGeted = ok || taken } });
            });
            // The rift keeper's rift (its entries left, the seconds it stays open) and entering it.
            server.On<U2GS_RequestRiftNpcInfo>((s, msg) => s.Send(new GS2U_RequestRiftNpcInfo
            {
                m_npcCode = msg.m_npcCode, m_npcID = RiftKeeper, m_surplusTimes = s.role.riftEntries, m_disappearTime = RiftSeconds,
                m_groupID = msg.m_npcCode, m_bitplaneMapID = RiftMap,
            }));
            server.On<U2GS_RequestEnterRift>((s, msg) =>
            {
                if (s.role.riftEntries == 0 || msg.m_bitplaneMapID != RiftMap) return;
                s.role.riftEntries--;
                EnterMap(s, RiftMap);
            });
            // The treasure map's dig (and every fly to a map of the client's action sequences): the role is taken there.
            server.On<U2GS_DigTransferMap>((s, msg) =>
            {
                if (Database.Cfgmapsetting.Get((int)msg.m_mapId) == null || msg.m_mapId == s.role.mapId) return;
                // The dance square's arrival is its dance area.
                if (msg.m_mapId == DanceMap) ToSquare(s);
                else ChangeMap(s, msg.m_mapId);
            });
            server.Every(dt =>
            {
                foreach (KeyValuePair<Session, Later> due in new List<KeyValuePair<Session, Later>>(m_Later))
                    if (due.Key.closed) m_Later.Remove(due.Key);
                    else if ((due.Value.seconds -= dt) <= 0)
                    {
                        m_Later.Remove(due.Key);
                        due.Value.action(due.Key);
                    }
            });
        }

        /// <summary>What the stand-in does for a session a little later (the next step of its activity), one at a time.</summary>
        sealed class Later
        {
            public float seconds;
            public Action<Session> action;
        }

        readonly Dictionary<Session, Later> m_Later = new Dictionary<Session, Later>();

        void After(Session s, float seconds, Action<Session> action)
        {
            m_Later[s] = new Later { seconds = seconds, action = action };
        }

        /// <summary>Takes the role into an activity's map, from which leaving (U2GS_LeaveCopyMap) brings it back.</summary>
        static void EnterMap(Session s, uint mapId)
        {
            if (s.role.returnMapId == 0) s.role.returnMapId = s.role.mapId;
            ChangeMap(s, mapId);
        }

        /// <summary>Moves the role to a map: the client loads it and stands in it.</summary>
        static void ChangeMap(Session s, uint mapId)
        {
            s.role.mapId = mapId;
            s.Send(new Any_ChangeMap { m_mapId = mapId, m_lineID = (uint)s.line.id, m_x = s.role.x, m_y = s.role.y });
        }

        const uint RiftKeeper = 25401;
        const uint RiftMap = 2521;
        const uint RiftSeconds = 60;

        #region The all-people quiz

        /// <summary>The quiz's other players (their score), who answer before the role.</summary>
        static readonly string[] QuizOthers = { "Lina", "Oskar" };
        const uint QuizSeconds = 30;

        void RegisterQuiz(Server server)
        {
            // Joining the running quiz: its room, the question of the moment and the ranking.
            server.On<U2GS_ApplyAnswer>((s, msg) =>
            {
                if (s.role.quizQuestion == 0 || Database.Cfgallplayerquestion.Get((int)s.role.quizQuestion) == null) s.role.quizQuestion = 1;
                s.Send(new GS2U_ApplyAnswerResult { m_result = 0, m_roomID = 1, m_endTime = 0 });
                SendQuestion(s);
            });
            // An answer (the table says whether it is right); a right one scores by its order, and
            // the next question follows; after the last, the ranking is final.
            server.On<U2GS_PlayerAnswer>((s, msg) =>
            {
                Database.Cfgallplayerquestion q = Database.Cfgallplayerquestion.Get((int)s.role.quizQuestion);
                if (q == null || msg.m_questionID != s.role.quizQuestion) return;
                bool right = Right(q, msg.m_answers);
                uint order = (uint)QuizOthers.Length + 1;
                s.Send(new GS2U_PlayerAnswer
                {
                    m_roleID = s.role.id, m_questionID = msg.m_questionID, m_isright = right, m_answers = msg.m_answers, m_isFirstAnser = right ? order : 0,
                    m_roleName = s.role.name, m_level = (byte)s.role.level, m_career = s.role.career, m_sex = (byte)s.role.sex, m_race = (byte)s.role.race,
                    m_head = s.role.head, m_isVoice = msg.m_isVoice,
                });
                if (!right) return;
                int[][] steps = Database.Cfgglobalsetup.GetIntArray_2d("allplayerquestion_integral");
                s.role.quizScore += (uint)steps[Math.Min(steps.Length - 1, (int)order - 1)][1];
                SendRank(s, false);
                s.role.quizQuestion++;
                bool last = Database.Cfgallplayerquestion.Get((int)s.role.quizQuestion) == null;
                After(s, 3f, last ? (Action<Session>)(x => SendRank(x, true)) : SendQuestion);
            });
        }

        static bool Right(Database.Cfgallplayerquestion q, string answer)
        {
            foreach (string a in new[] { q.answer1, q.answer2, q.answer3, q.answer4 })
                if (!string.IsNullOrEmpty(a) && answer.Contains(a)) return true;
            return false;
        }

        static void SendQuestion(Session s)
        {
            s.Send(new GS2U_AllAnswerQuestion { m_questionID = s.role.quizQuestion, m_startTime = QuizSeconds });
            SendRank(s, false);
        }

        /// <summary>The ranking: the others' scores and the role's; over, it is the quiz's end.</summary>
        static void SendRank(Session s, bool over)
        {
            List<ActivityAnswerRankData> rank = new List<ActivityAnswerRankData>();
            for (int i = 0; i < QuizOthers.Length; i++) rank.Add(new ActivityAnswerRankData { m_name = QuizOthers[i], m_value = (uint)(20 - 5 * i) * s.role.quizQuestion });
            rank.Add(new ActivityAnswerRankData { m_name = s.role.name, m_value = s.role.quizScore });
            rank.Sort((a, b) => b.m_value.CompareTo(a.m_value));
            s.Send(new GS2U_MyAnswerRank { m_ranking = (ushort)(rank.FindIndex(r => r.m_name == s.role.name) + 1), m_value = s.role.quizScore });
            s.Send(new GS2U_AnswerRank { m_data = rank, m_isover = over });
        }

        #endregion

        #region Square dancing

        const uint DanceMap = 2;
        /// <summary>The four dances (BubbleExpression rows, TSDPanel's green, yellow, red and blue).</summary>
        static readonly uint[] Dances = { 2501, 2502, 2503, 2504 };
        /// <summary>Seconds from a dance shown to the next one called (the client counts them down).</summary>
        const byte DanceSeconds = 3;
        /// <summary>Where the square's dance area is (TSDScene's centre).</summary>
        const float DanceX = 114, DanceY = 151;

        void RegisterDance(Server server)
        {
            // Applying: on the square, the four dances and the one called now; from elsewhere the
            // role is taken to the square's dance area first and gets them once it stands there
            // (with the square's dancers, GameServer.json).
            server.On<U2GS_ApplyDance>((s, msg) =>
            {
                if (s.role.dance == 0) s.role.dance = Dances[0];
                if (s.role.mapId == DanceMap) SendDances(s);
                else
                {
                    m_Dancing.Add(s);
                    if (s.role.returnMapId == 0) s.role.returnMapId = s.role.mapId;
                    ToSquare(s);
                }
            });
            server.enteredMap += s =>
            {
                if (s.role.mapId == DanceMap && m_Dancing.Remove(s)) After(s, 0.5f, SendDances);
            };
            // A dance chosen: right if it is the one called. A right one is shown (U2GS_ShowAction):
            // the count to the next dance runs, then the next one is called.
            server.On<U2GS_SelectDanceID>((s, msg) => s.Send(new GS2U_SelectDanceID { m_danceID = msg.m_danceID, m_correct = msg.m_danceID == s.role.dance }));
            server.On<U2GS_ShowAction>((s, msg) =>
            {
                if (msg.m_actionIndex != s.role.dance) return;
                s.role.dance = Dances[(Array.IndexOf(Dances, s.role.dance) + 1) % Dances.Length];
                s.Send(new GS2U_SwitchDance { m_second = DanceSeconds });
                After(s, DanceSeconds, SendDances);
            });
            server.On<U2GS_BreakDance>((s, msg) => s.Send(new GS2U_BreakDance { m_roleID = s.role.id }));
            // Leaving the dance area (2, also the panel's quit) ends the dance: back to where the role came from.
            server.On<U2GS_DanceArea>((s, msg) =>
            {
                if (msg.m_type != 2 || s.role.mapId != DanceMap) return;
                m_Later.Remove(s);
                uint back = s.role.returnMapId != 0 ? s.role.returnMapId : s.role.mapId;
                s.role.returnMapId = 0;
                if (back != DanceMap) ChangeMap(s, back);
            });
        }

        readonly HashSet<Session> m_Dancing = new HashSet<Session>();

        static void SendDances(Session s)
        {
            s.Send(new GS2U_ActionList { m_danceIDs = new List<uint>(Dances), m_correctID = s.role.dance });
        }

        /// <summary>Takes the role to the square, where it arrives in the dance area.</summary>
        static void ToSquare(Session s)
        {
            s.role.mapId = DanceMap;
            s.Send(new Any_ChangeMap { m_mapId = DanceMap, m_lineID = (uint)s.line.id, m_x = DanceX, m_y = DanceY });
        }

        #endregion

        #region The word collection

        /// <summary>The server's switch of the word collection (the function menu's button).</summary>
        const uint WordsOpen = 1673672;
        /// <summary>The words (items of type 55): Sky, City.</summary>
        static readonly uint[] Words = { 25601, 25602 };

        /// <summary>The rewards: words needed, reward, exchanges a day.</summary>
        static List<collectionWords_RewardCfg> WordRewards()
        {
            return new List<collectionWords_RewardCfg>
            {
                new collectionWords_RewardCfg
                {
                    m_id = 1, m_group = 1, m_collect_num = 2,
                    m_listNeed = new List<itemIdAndCount> { new itemIdAndCount { m_itemID = 25601, m_count = 1 }, new itemIdAndCount { m_itemID = 25602, m_count = 1 } },
                    m_listReward = new List<itemIdAndCount> { new itemIdAndCount { m_itemID = 25201, m_count = 5 } },
                },
                new collectionWords_RewardCfg
                {
                    m_id = 2, m_group = 1, m_collect_num = 1,
                    m_listNeed = new List<itemIdAndCount> { new itemIdAndCount { m_itemID = 25601, m_count = 3 } },
                    m_listReward = new List<itemIdAndCount> { new itemIdAndCount { m_itemID = 25202, m_count = 1 } },
                },
            };
        }

        void SendWords(Session s)
        {
            DateTime today = DateTime.Today;
            s.Send(new GS2U_CollectionWords_Sync
            {
                m_state = new collectionWords_State
                {
                    m_group = 1, m_ver = 1, m_info_1 = "Collect words from {0} to {1}.", m_info_2 = "Trade the words you find for rewards.",
                    m_open_y_m_d = new List<uint> { (uint)today.Year, (uint)today.Month, (uint)today.Day }, m_limit_time = 48, m_word_limit = 99,
                },
                m_listRewardCfg = WordRewards(),
            });
            // The words go into the role's one bag (the goods of GrowthOne.cs), so a resent bag keeps them.
            foreach (KeyValuePair<uint, uint> word in new List<KeyValuePair<uint, uint>>(s.role.words))
            {
                if (word.Value == 0) continue;
                GrowthOneJobs.Give(s, word.Key, (int)word.Value);
                s.role.words[word.Key] = 0;
            }
            SendExchanges(s);
        }

        static void SendExchanges(Session s)
        {
            List<PlayerDailyCount> counts = new List<PlayerDailyCount>();
            foreach (collectionWords_RewardCfg reward in WordRewards())
            {
                uint done;
                s.role.wordExchanges.TryGetValue(reward.m_id, out done);
                counts.Add(new PlayerDailyCount { m_dailyType = (uint)Daily.TDailyCounter.DailyType_EveryDay_Get_CollectWordsAward, m_dailyID = reward.m_id, m_dailyValue = done });
            }
            s.Send(new GS2U_SendPlayerDailyCountList { m_playerDailyCountList = counts });
        }

        void RegisterWords(Server server)
        {
            // An exchange: the words go from the bag, the day's count rises; refused without the words or past the day's limit.
            server.On<U2GS_RequestCollectionWordsAward>((s, msg) =>
            {
                collectionWords_RewardCfg reward = WordRewards().Find(r => r.m_id == msg.m_requestAwardID);
                uint done = 0;
                bool ok = reward != null && (!s.role.wordExchanges.TryGetValue(reward.m_id, out done) || done < reward.m_collect_num)
                    && reward.m_listNeed.TrueForAll(n => GrowthOneJobs.Count(s.role, n.m_itemID) >= n.m_count);
                if (ok)
                {
                    foreach (itemIdAndCount need in reward.m_listNeed)
                        GrowthOneJobs.Take(s, need.m_itemID, (int)need.m_count);
                    s.role.wordExchanges[reward.m_id] = done + 1;
                    SendExchanges(s);
                }
                s.Send(new GS2U_RequestCollectionWordsAwardAck { m_requestAwardID = msg.m_requestAwardID, m_isSuccess = ok });
            });
        }

        #endregion

        #region Floating-stone clues

        /// <summary>The server's switch of the floating stones (the main panel's stone button and the stone book).</summary>
        const uint FloatingOpen = 1673670;

        static void SendFloating(Session s, bool init)
        {
            List<Conditions> clues = new List<Conditions>();
            Database.CfgFloatingClue now = Database.CfgFloatingClue.Get((int)s.role.floatingClue);
            foreach (Database.CfgFloatingClue clue in Database.CfgFloatingClue.GetAll())
                if (now != null && clue.pieceid == now.pieceid)
                    clues.Add(new Conditions { m_cluesID = (uint)clue.id, m_condComplete = s.role.floatingCluesDone.Contains((uint)clue.id) });
            s.Send(new GS2U_FloatingSchedule { m_lastcluesID = s.role.floatingClue, m_isInit = init, m_condList = clues });
            List<FloatingAward> rewards = new List<FloatingAward>();
            foreach (KeyValuePair<uint, bool> r in s.role.floatingRewards) rewards.Add(new FloatingAward { m_pieceID = r.Key, m_isGeted = r.Value });
            s.Send(new GS2U_FloatingAward { m_rewardList = rewards });
        }

        #endregion

        #region The escort convoy

        /// <summary>The server's switch of the escort agency (TaskManager opens EscortPanel with it on).</summary>
        const uint EscortOpen = 1673639;
        const uint EscortMap = 6001;
        /// <summary>Seconds on the road until the convoy arrives.</summary>
        const float EscortRoad = 6f;

        static void SendEscortCounts(Session s)
        {
            s.Send(new GS2U_SendPlayerDailyCountList
            {
                m_playerDailyCountList = new List<PlayerDailyCount>
                {
                    new PlayerDailyCount { m_dailyType = (uint)Daily.DailyLogicType.ESCORT_TIME, m_dailyID = 2, m_dailyValue = s.role.escortsSolo },
                    new PlayerDailyCount { m_dailyType = (uint)Daily.DailyLogicType.ESCORT_TIME, m_dailyID = 3, m_dailyValue = s.role.escortsTeam },
                },
            });
        }

        void RegisterEscort(Server server)
        {
            server.On<U2GS_RequestEscortSolo>((s, msg) => StartEscort(s, 1));
            server.On<U2GS_RequestEscortTeam>((s, msg) => StartEscort(s, 2));
            // The Chaos Chamber: the convoys on the road; robbing one takes the role onto the road to
            // it, a convoy robbed as often as it may be is refused.
            server.On<U2GS_RequestEscortList>((s, msg) => s.Send(new GS2U_ReturnEscortList { m_etlist = m_Convoys }));
            server.On<U2GS_RequestEscortRob>((s, msg) =>
            {
                EscortTeam convoy = m_Convoys.Find(c => c.m_sequenceNumber == msg.m_sequenceNumber);
                if (convoy == null) return;
                if (convoy.m_cur_RobNumber >= convoy.m_max_RobNumber)
                {
                    s.Send(new GS2U_Error { m_errorCode = ConvoyRobbedOut, m_params = new List<string>() });
                    return;
                }
                convoy.m_cur_RobNumber++;
                EnterMap(s, EscortMap);
            });
            // On the road: the convoy may be strengthened (the banners), then it arrives.
            server.enteredMap += s =>
            {
                if (s.role.escortReturnMap == 0 || s.role.mapId != EscortMap) return;
                s.Send(new GS2U_CurEscortType { m_escortType = s.role.escortType });
                After(s, EscortRoad, EndEscort);
            };
        }

        /// <summary>Other players' convoys on the road (their robberies so far, of at most three).</summary>
        readonly List<EscortTeam> m_Convoys = new List<EscortTeam>
        {
            new EscortTeam { m_roleID = 9201, m_sequenceNumber = 1, m_cur_RobNumber = 1, m_max_RobNumber = 3, m_roleName = "Lina" },
            new EscortTeam { m_roleID = 9202, m_sequenceNumber = 2, m_cur_RobNumber = 3, m_max_RobNumber = 3, m_roleName = "Oskar" },
        };
        /// <summary>The error of a convoy robbed as often as it may be (ErrorCode.03-activitiestwo.txt).</summary>
        const uint ConvoyRobbedOut = 2521;

        void StartEscort(Session s, ushort type)
        {
            int[][] limit = Database.Cfgglobalsetup.GetIntArray_2d(type == 1 ? "escort_singleplayer_num" : "escort_multiplayer_num");
            uint done = type == 1 ? s.role.escortsSolo : s.role.escortsTeam;
            if (s.role.escortReturnMap != 0 || limit == null || done >= limit[0][1]) return;
            if (type == 1) s.role.escortsSolo++;
            else s.role.escortsTeam++;
            s.role.escortType = type;
            s.role.escortReturnMap = s.role.mapId;
            EnterMap(s, EscortMap);
        }

        /// <summary>The convoy arrived: its reward, and the egg the bandits dropped on the way.</summary>
        static void EndEscort(Session s)
        {
            int[][] reward = Database.Cfgglobalsetup.GetIntArray_2d(s.role.escortType == 1 ? "escort_singleplayer_reward" : "escort_multiplayer_reward");
            s.Send(new GS2U_EscortResult
            {
                m_escortType = s.role.escortType, m_endReason = 0, m_isSuccess = true,
                m_rewards = new List<EscortResultReward> { new EscortResultReward { m_moneyType = 1, m_money = (uint)reward[0][1], m_perValue = 1 } },
                m_plunder = new List<EscortPlunderMoney>(),
            });
            s.Send(new GS2U_TriggerEventResult { m_eventID = 1 });
            s.role.escortReturnMap = 0;
            SendEscortCounts(s);
        }

        #endregion

        #region The trials tower

        const uint TowerMap = 2511;
        /// <summary>Seconds from entering a floor to its boss falling (the stand-in's word for the fight).</summary>
        const float FloorFight = 4f;

        /// <summary>A new day: the floors count again from the first (the tower panel's hint), the clears from none.</summary>
        static void NewTrialDay(Role r)
        {
            if (r.trialDay == DateTime.UtcNow.DayOfYear) return;
            r.trialDay = DateTime.UtcNow.DayOfYear;
            r.trialFloor = 1;
            r.trialClears = 0;
        }

        static void SendTrial(Session s)
        {
            Role r = s.role;
            NewTrialDay(r);
            s.Send(new GS2U_InitWarriorTrialAck
            {
                m_record = r.trialRecord, m_cur = r.trialFloor, m_max = (ushort)Database.Cfgwarriortrial.rowCount,
                m_coin = r.trialCoins, m_maxReward = r.trialReward, m_curCount = r.trialClears,
            });
        }

        void RegisterTrials(Server server)
        {
            server.On<U2GS_WarriorTrialInit>((s, msg) => SendTrial(s));
            // The floor to fight next, in the tower map; its boss falls a few seconds in.
            server.On<U2GS_BeginWarriorTrial>((s, msg) =>
            {
                Database.Cfgwarriortrial floor = Database.Cfgwarriortrial.Get(s.role.trialFloor);
                if (floor == null || s.role.trialReturnMap != 0) return;
                s.role.trialReturnMap = s.role.mapId;
                EnterMap(s, (uint)floor.mapid);
            });
            // In the tower: its floor begins; out of it (left or finished), the trial is over.
            server.enteredMap += s =>
            {
                if (s.role.trialReturnMap != 0 && s.role.mapId == TowerMap) BeginFloor(s);
                else s.role.trialReturnMap = 0;
            };
            // The next floor, in the same tower (after the lift).
            server.On<U2GS_GoonCopyMap>((s, msg) =>
            {
                if (s.role.trialReturnMap != 0 && Database.Cfgwarriortrial.Get(s.role.trialFloor) != null) After(s, 1f, BeginFloor);
            });
            // The last floor done: back to the map the role came from.
            server.On<U2GS_CompleteWarriorTrail>((s, msg) => LeaveTower(s));
            // A sweep: the floors from the next one up to the best floor, their coins at once.
            server.On<U2GS_SweepWarriorTrial>((s, msg) =>
            {
                Role r = s.role;
                NewTrialDay(r);
                for (; r.trialFloor <= r.trialRecord; r.trialFloor++)
                    r.trialCoins += (uint)Database.Cfgwarriortrial.Get(r.trialFloor).coinnum;
                s.Send(new GS2U_SweepWarriorTrialSuccess { m_record = r.trialRecord, m_cur = r.trialFloor, m_coin = r.trialCoins });
            });
            // A first-kill reward is taken in floor order, up to the best floor.
            server.On<U2GS_WarriorFirstKillReward_Request>((s, msg) =>
            {
                Role r = s.role;
                Database.Cfgwarriortrial floor = Database.Cfgwarriortrial.Get(msg.m_id);
                bool ok = floor != null && msg.m_id > r.trialReward && msg.m_id <= r.trialRecord && floor.arrFirstkillaward.Length > 0;
                if (ok) r.trialReward = msg.m_id;
                s.Send(new GS2U_WarriorFirstKillReward_Ack { m_isOK = ok, m_maxReward = r.trialReward });
            });
        }

        void BeginFloor(Session s)
        {
            Database.Cfgwarriortrial floor = Database.Cfgwarriortrial.Get(s.role.trialFloor);
            if (floor == null) return;
            s.Send(new GS2U_InitWarriorTrialMissionInfo { m_missionID = s.role.trialFloor, m_time = (ushort)floor.maxTime });
            After(s, FloorFight, WinFloor);
        }

        static void WinFloor(Session s)
        {
            Role r = s.role;
            Database.Cfgwarriortrial floor = Database.Cfgwarriortrial.Get(r.trialFloor);
            if (floor == null) return;
            if (r.trialFloor > r.trialRecord) r.trialRecord = r.trialFloor;
            r.trialCoins += (uint)floor.coinnum;
            r.trialClears++;
            r.trialFloor++;
            s.Send(new GS2U_WarriorTrialSuccess { m_result = true });
        }

        static void LeaveTower(Session s)
        {
            if (s.role.trialReturnMap == 0) return;
            uint back = s.role.trialReturnMap;
            s.role.trialReturnMap = 0;
            s.role.returnMapId = 0;
            ChangeMap(s, back);
        }

        #endregion

        #region The monster handbook

        /// <summary>The maps whose monsters the handbook lists (the start map and the Sky Woods).</summary>
        static readonly ushort[] HandbookMaps = { 1001, 2501 };

        /// <summary>A new role has killed the Moss Slime (unlocked) and snapped the Thorn Wolf (to unlock).</summary>
        static void SeedHandbook(Role role)
        {
            role.handbook[25001] = new HandbookRecord { kill = 12, unlock = true };
            role.handbook[25002] = new HandbookRecord { kill = 3, snap = true };
        }

        static void RegisterHandbook(Server server)
        {
            server.On<U2GS_MonsterBook_Request>((s, msg) =>
            {
                List<MonsterBook> books = new List<MonsterBook>();
                foreach (KeyValuePair<ushort, HandbookRecord> r in s.role.handbook)
                    books.Add(new MonsterBook { m_id = r.Key, m_kill = r.Value.kill, m_isSnap = r.Value.snap, m_isUnlock = r.Value.unlock, m_isReward = r.Value.reward });
                s.Send(new GS2U_MonsterBook_Ack { m_listMapID = new List<ushort>(HandbookMaps), m_listMonster = books });
            });
            // A snap counts for a monster of the handbook; the client then offers its unlock.
            server.On<U2GS_MonsterBookSnap_Request>((s, msg) =>
            {
                if (Database.Cfgmonster_file.Get(msg.m_id) == null) return;
                HandbookRecord r;
                if (!s.role.handbook.TryGetValue(msg.m_id, out r)) s.role.handbook[msg.m_id] = r = new HandbookRecord();
                r.snap = true;
                s.Send(new GS2U_MonsterBookSnap_Ack { m_id = msg.m_id });
            });
            // Unlocking a collected monster; one whose kills reach its target has its reward waiting.
            server.On<U2GS_MonsterBookUnlock_Request>((s, msg) =>
            {
                HandbookRecord r;
                Database.Cfgmonster_file cfg = Database.Cfgmonster_file.Get(msg.m_id);
                if (cfg == null || !s.role.handbook.TryGetValue(msg.m_id, out r) || r.unlock) return;
                r.unlock = true;
                s.Send(new GS2U_MonsterBookUnlock_Ack { m_id = msg.m_id });
                if (!r.reward && r.kill >= cfg.extra_target)
                    s.Send(new GS2U_MonsterBookNeed_Sync { m_listUnlockID = new List<ushort>(), m_listRewardID = new List<ushort> { msg.m_id } });
            });
            server.On<U2GS_MonsterBookReward_Request>((s, msg) =>
            {
                HandbookRecord r;
                Database.Cfgmonster_file cfg = Database.Cfgmonster_file.Get(msg.m_id);
                if (cfg == null || !s.role.handbook.TryGetValue(msg.m_id, out r) || !r.unlock || r.reward || r.kill < cfg.extra_target) return;
                r.reward = true;
                s.Send(new GS2U_MonsterBookReward_Ack { m_id = msg.m_id });
            });
        }

        #endregion

        #region Guard the sky city

        const int SkyCitySeconds = 20;

        /// <summary>The sky city's guard has the seconds left (0 ends it): the client's timer message.</summary>
        public static void OpenSkyCity(Session s, int seconds)
        {
            s.Send(new GS2U_ACCityMonsterSurplusTime { m_surplusTime = seconds });
        }

        #endregion

        #region Special events

        /// <summary>The schedule of the start map whose event 2 (the goddess's strike) the role may use.</summary>
        const uint SpecificSchedule = 2501;
        const float SpecificEventDelay = 3f;
        readonly Dictionary<Session, float> m_EventDue = new Dictionary<Session, float>();

        public static void StartSpecificEvent(Session s)
        {
            s.Send(new GS2U_SpecificEvent_Sync { m_eventID = 2, m_initOrSettle = true, m_scheduleID = SpecificSchedule });
        }

        #endregion
    }
}
