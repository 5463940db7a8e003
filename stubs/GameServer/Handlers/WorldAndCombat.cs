// Game server stand-in: the world and combat jobs. Moving (the position the client reports
// is kept), teleporting to another map (its minimum level checked), the world's objects near the
// player at world entry (a monster, the start map's NPCs, a collection object), skills hitting the
// monster with the damage of the skill's row (a killed one gives its drop rows), the player killed
// by the GM command "&die" and revived, the PK mode, talking to NPCs, the role's tasks (accept, hand
// in, submit, drop), the level-up that unlocks functions ("&level N") and gathering the collection
// object into the bag. The ids of the objects and tasks come from GameServer.json's "worldJobs" section.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Database;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        public uint hp = 100;
        public int pkMode;
        public bool dead;
        /// <summary>The accepted tasks: id, progress, goal.</summary>
        public List<RoleTask> tasks = new List<RoleTask>();
        /// <summary>The submitted tasks' ids.</summary>
        public List<int> doneTasks = new List<int>();
        /// <summary>The collection objects gathered (their ids) that don't stand again yet (a new start of the stand-in places them all).</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public List<uint> gathered = new List<uint>();
    }

    public sealed class RoleTask
    {
        public int id;
        public int cur;
        public int max;
    }
}

namespace GameServer.Handlers
{
    public sealed class WorldAndCombatJobs : IHandlers
    {
        /// <summary>A monster or collection object the stand-in placed near a player.</summary>
        sealed class Thing
        {
            public ulong code;
            public uint id;
            public float x;
            public float y;
            public uint hp;
            public uint maxHp;
            /// <summary>A gathered object: the seconds until it stands again.</summary>
            public float back;
        }

        const ulong MonsterCodeBase = 0x40000000UL;
        const ulong NpcCodeBase = 0x50000000UL;
        const ulong ObjectCodeBase = 0x60000000UL;

        readonly Dictionary<Session, List<Thing>> m_Monsters = new Dictionary<Session, List<Thing>>();
        readonly Dictionary<Session, List<Thing>> m_Objects = new Dictionary<Session, List<Thing>>();
        readonly Dictionary<Session, List<Thing>> m_Npcs = new Dictionary<Session, List<Thing>>();
        /// <summary>The gathered objects, with their role and map, until they stand again.</summary>
        readonly List<Tuple<Thing, Role, uint>> m_Gone = new List<Tuple<Thing, Role, uint>>();
        /// <summary>A gathered object of the map stands again after this while, so a task that needs it can always be done.</summary>
        const float StandAgainSeconds = 10f;
        JsonObject m_Settings = new JsonObject();

        public void Register(Server server)
        {
            m_Settings = server.settings["worldJobs"]?.AsObject() ?? new JsonObject();
            server.world.roleCreated += (role, start) =>
            {
                int first = (int)(m_Settings["firstTask"] ?? 0);
                if (first != 0) role.tasks.Add(NewTask(first));
            };
            server.enteredWorld += EnterWorld;
            // Every later map the role enters (by any handler's map change) gets its objects again.
            server.enteredMap += SpawnNear;

            // Moving: the client walks by itself and reports where it goes; the stand-in keeps it.
            server.On<U2GS_MoveTo>((s, msg) =>
            {
                if (s.role == null) return;
                PosInfo last = msg.m_posInfos != null && msg.m_posInfos.Count > 0 ? msg.m_posInfos[msg.m_posInfos.Count - 1] : null;
                s.role.x = last != null ? last.m_x : msg.m_posX;
                s.role.y = last != null ? last.m_y : msg.m_posY;
            });
            server.On<U2GS_StopMove>((s, msg) =>
            {
                if (s.role == null) return;
                s.role.x = msg.m_posX;
                s.role.y = msg.m_posY;
                s.Send(new GS2U_StopMove { m_code = s.role.id, m_posX = msg.m_posX, m_posY = msg.m_posY });
            });
            server.On<U2GS_DashTo>((s, msg) =>
            {
                if (s.role == null) return;
                s.role.x = msg.m_posX;
                s.role.y = msg.m_posY;
            });
            // A transfer point of the same map, and the world map's teleport to another map.
            server.On<U2GS_Telesport>((s, msg) =>
            {
                if (s.role == null) return;
                s.role.x = msg.m_x;
                s.role.y = msg.m_y;
                s.Send(new GS2U_TransferNewPos { m_code = s.role.id, m_pos = new PosInfo { m_x = msg.m_x, m_y = msg.m_y } });
            });
            server.On<U2GS_Transfer2NewPos>((s, msg) =>
            {
                if (s.role == null) return;
                s.role.x = msg.m_x;
                s.role.y = msg.m_y;
                s.Send(new GS2U_TransferNewPos { m_code = s.role.id, m_pos = new PosInfo { m_x = msg.m_x, m_y = msg.m_y } });
            });
            server.On<U2GS_TransferMap>((s, msg) => ChangeMap(s, msg.m_mapId));
            server.On<C2S_ChangeMap>((s, msg) => ChangeMap(s, msg.m_mapId));

            // Fighting: each skill hits its targets with the damage of its row; the monster dies at 0.
            server.On<C2S_PlayerUseSkill>((s, msg) => UseSkill(s, msg));
            server.On<U2GS_SelectTarget>((s, msg) => { });
            server.On<U2GS_QueryTargetObject>((s, msg) => { });
            server.On<U2GS_RequestChangePKMode>((s, msg) =>
            {
                if (s.role == null) return;
                s.role.pkMode = msg.m_pkMode;
                s.Send(new GS2U_ResponseChangePKMode { m_code = s.role.id, m_pkMode = msg.m_pkMode });
            });
            // Revive: type 2 in place (paid), 1 and 3 at the map's revive point.
            server.On<U2GS_RequestRevive>((s, msg) => Revive(s, msg.m_reviveType == 2));
            server.On<U2GS_ResetPosToRevivePt>((s, msg) => Revive(s, false));
            server.Gm("die", (s, words) => Kill(s));
            server.Gm("level", (s, words) => LevelUp(s, words.Length > 1 ? short.Parse(words[1]) : (short)(s.role.level + 1)));

            // NPCs and tasks.
            // Talking to an NPC counts for the tasks that name it and hands out the tasks it gives.
            server.On<U2GS_TalkToNpc>((s, msg) =>
            {
                List<Thing> npcs;
                Thing npc = m_Npcs.TryGetValue(s, out npcs) ? npcs.Find(t => t.code == msg.m_code) : null;
                s.Send(new GS2U_TalkToNpcResult { m_result = npc != null ? 0 : 1, m_code = msg.m_code });
                if (npc == null) return;
                Progress(s, Cfgtask_SubType_Dialogue, (int)npc.id);
                foreach (Cfgtask row in Cfgtask.GetAll())
                    if (row != null && row.receive_task_npc == (int)npc.id && !s.role.doneTasks.Contains(row.id)) AcceptTask(s, row.id);
            });
            // The plot of the seer's plane is over: her task is done and handed in, the role goes back (PlotDialogue).
            server.On<U2GS_PlotDialogueEnd>((s, msg) =>
            {
                RoleTask task = s.role?.mapId == PlotDialogue.Plane ? s.role.tasks.Find(t => t.id == PlotDialogue.Task) : null;
                if (task == null) return;
                task.cur = task.max;
                s.Send(new GS2U_UpdateTask { m_info = Info(task) });
                SubmitTask(s, task.id);
                PlotDialogue.Back(s);
            });
            // The arrival at a task's target asks for the task's buff; the task rows give none.
            server.On<U2GS_TriggerTaskBuff>((s, msg) => { });
            server.On<U2GS_SumbitTask>((s, msg) => SubmitTask(s, msg.m_taskID));
            server.On<U2GS_RequestHandIn>((s, msg) => SubmitTask(s, msg.m_taskID));
            server.On<U2GS_DropTask>((s, msg) =>
            {
                RoleTask task = s.role?.tasks.Find(t => t.id == msg.m_taskID);
                if (task == null) return;
                s.role.tasks.Remove(task);
                s.Send(new GS2U_DeleteAcceptTask { m_taskID = msg.m_taskID, m_result = 0 });
            });
            server.Gm("task", (s, words) => AcceptTask(s, int.Parse(words[1])));

            // Gathering: the object goes, its item enters the bag; after a while it stands again where it stood.
            server.On<U2GS_CollectObj>((s, msg) => Collect(s, msg.m_code));
            server.Every(dt =>
            {
                foreach (Tuple<Thing, Role, uint> gone in m_Gone.ToArray())
                {
                    if ((gone.Item1.back -= dt) > 0) continue;
                    m_Gone.Remove(gone);
                    gone.Item2.gathered.Remove(gone.Item1.id);
                    // A new entity: a client still aiming at the gathered one's code doesn't gather it again by itself.
                    gone.Item1.code = ObjectCodeBase + server.world.NewId();
                    foreach (Session s in server.Players)
                        if (s.role == gone.Item2 && s.role.mapId == gone.Item3 && m_Objects.ContainsKey(s))
                        {
                            m_Objects[s].Add(gone.Item1);
                            s.Send(new GS2U_MissionObjectList { m_missionObj_list = new List<MissionObjectInfo> { new MissionObjectInfo { m_code = gone.Item1.code, m_id = gone.Item1.id, m_x = gone.Item1.x, m_y = gone.Item1.y } } });
                        }
                }
            });
        }

        void EnterWorld(Session s)
        {
            Role role = s.role;
            // Tasks: the submitted ones as the client's bitset (slot = id / 64), then the accepted ones.
            Dictionary<ushort, ulong> slots = new Dictionary<ushort, ulong>();
            slots[0] = 0;
            foreach (int id in role.doneTasks)
            {
                ulong bits;
                slots.TryGetValue((ushort)(id / 64), out bits);
                slots[(ushort)(id / 64)] = bits | (1UL << (id % 64));
            }
            List<SubmittedTaskInfo> done = new List<SubmittedTaskInfo>();
            foreach (KeyValuePair<ushort, ulong> slot in slots) done.Add(new SubmittedTaskInfo { m_slot = slot.Key, m_value = slot.Value });
            s.Send(new GS2U_CompleteTaskList { m_list = done });
            s.Send(new GS2U_TaskList { m_list = role.tasks.ConvertAll(Info) });
            SendSkills(s);
            SpawnNear(s);
        }

        /// <summary>The world's objects of the role's map near the role: monsters, NPCs, collection objects.</summary>
        void SpawnNear(Session s)
        {
            Role role = s.role;
            JsonObject map = MapSettings(role.mapId);
            List<Thing> monsters = new List<Thing>();
            List<LookInfoMonster> monsterInfos = new List<LookInfoMonster>();
            ulong n = 0;
            foreach (JsonNode node in map?["monsters"]?.AsArray() ?? new JsonArray())
            {
                uint id = (uint)node["id"];
                Cfgmonster row = Cfgmonster.Get((int)id);
                uint maxHp = row != null && row.MaxHP > 0 ? (uint)row.MaxHP : 100u;
                Thing m = new Thing { code = MonsterCodeBase + (++n), id = id, x = role.x + (float)node["dx"], y = role.y + (float)node["dy"], hp = maxHp, maxHp = maxHp };
                monsters.Add(m);
                monsterInfos.Add(new LookInfoMonster
                {
                    m_code = m.code, m_id = id, m_name = string.Empty, m_x = m.x, m_y = m.y, m_targetX = m.x, m_targetY = m.y,
                    m_move_speed = 0, m_attack_speed = 1, m_hp_per = 100, m_camp = 5 /* Camp.CampMonsterEnemies: hostile */, m_level = (short)(row != null ? row.Level : 1),
                });
            }
            m_Monsters[s] = monsters;
            if (monsterInfos.Count > 0) s.Send(new GS2U_MonsterList { m_monster_list = monsterInfos });

            List<Thing> npcs = new List<Thing>();
            List<LookInfoNpc> npcInfos = new List<LookInfoNpc>();
            n = 0;
            foreach (JsonNode node in map?["npcs"]?.AsArray() ?? new JsonArray())
            {
                Thing npc = new Thing { code = NpcCodeBase + (++n), id = (uint)node["id"], x = (float)node["x"], y = (float)node["y"] };
                npcs.Add(npc);
                npcInfos.Add(new LookInfoNpc { m_code = npc.code, m_id = npc.id, m_x = npc.x, m_y = npc.y, m_name = string.Empty, m_title = string.Empty });
            }
            m_Npcs[s] = npcs;
            if (npcInfos.Count > 0) s.Send(new GS2U_NpcList { m_npc_list = npcInfos });

            List<Thing> objects = new List<Thing>();
            List<MissionObjectInfo> objectInfos = new List<MissionObjectInfo>();
            n = 0;
            foreach (JsonNode node in map?["objects"]?.AsArray() ?? new JsonArray())
            {
                uint id = (uint)node["id"];
                ++n;
                if (role.gathered.Contains(id)) continue;
                Thing o = new Thing { code = ObjectCodeBase + n, id = id, x = role.x + (float)node["dx"], y = role.y + (float)node["dy"] };
                objects.Add(o);
                objectInfos.Add(new MissionObjectInfo { m_code = o.code, m_id = id, m_x = o.x, m_y = o.y });
            }
            m_Objects[s] = objects;
            if (objectInfos.Count > 0) s.Send(new GS2U_MissionObjectList { m_missionObj_list = objectInfos });
        }

        JsonObject MapSettings(uint mapId)
        {
            return m_Settings["maps"]?[mapId.ToString()]?.AsObject();
        }

        /// <summary>The skills in the role's slots (the settings' list), each at level 1.</summary>
        void SendSkills(Session s)
        {
            List<SkillSlotInfo> slots = new List<SkillSlotInfo>();
            uint index = 0;
            foreach (JsonNode node in m_Settings["skills"]?.AsArray() ?? new JsonArray())
            {
                uint id = (uint)node;
                s.Send(new GS2U_SkillInfo { m_id = id, m_level = 1 });
                slots.Add(new SkillSlotInfo { m_index = ++index, m_skillID = id });
            }
            if (slots.Count > 0) s.Send(new GS2U_InitiativeSkillSlotInfoList { m_skillSlotList = slots });
        }

        void ChangeMap(Session s, uint mapId)
        {
            if (s.role == null) return;
            Cfgmapsetting map = Cfgmapsetting.Get((int)mapId);
            // The client checks the level before it asks; the stand-in refuses the same way.
            if (map == null || s.role.level < map.playerEnter_MinLevel) return;
            JsonObject settings = MapSettings(mapId);
            s.role.mapId = mapId;
            s.role.x = (float)(settings?["x"] ?? 0);
            s.role.y = (float)(settings?["y"] ?? 0);
            s.Send(new Any_ChangeMap { m_mapId = mapId, m_lineID = (uint)s.line.id, m_x = s.role.x, m_y = s.role.y });
        }

        void UseSkill(Session s, C2S_PlayerUseSkill msg)
        {
            if (s.role == null || s.role.dead) return;
            List<ulong> targets = msg.m_targetCodeList ?? new List<ulong>();
            s.Send(new GS2U_UseSkillToObject { m_userCode = msg.m_code, m_skillId = (uint)msg.m_skillId, m_serial = msg.m_serial, m_targetCodeList = targets, m_time = 0 });
            Cfgskill skill = Cfgskill.Get((int)msg.m_skillId);
            int damage = skill != null && skill.DamagePlus != null && skill.DamagePlus.Length > 0 && skill.DamagePlus[0].Length > 0 ? skill.DamagePlus[0][0] : 10;
            List<Thing> monsters;
            m_Monsters.TryGetValue(s, out monsters);
            foreach (ulong code in targets)
            {
                Thing m = monsters?.Find(t => t.code == code);
                if (m == null || m.hp == 0) continue;
                byte before = (byte)(m.hp * 100 / m.maxHp);
                uint hit = (uint)Math.Min(damage, (int)m.hp);
                m.hp -= hit;
                byte after = (byte)(m.hp * 100 / m.maxHp);
                s.Send(new GS2U_AttackResult
                {
                    m_userCode = msg.m_code, m_targetCode = code, m_skillId = (uint)msg.m_skillId, m_serial = msg.m_serial,
                    m_result = new List<uint> { 0 }, m_bhp_per = after, m_ahp_per = 100, m_diffHp = -(int)hit,
                    m_damageHp = new List<int> { -(int)hit }, m_arList = new List<AttackResultList>(),
                });
                if (m.hp == 0)
                {
                    Progress(s, Cfgtask_SubType_KillMonster, (int)m.id);
                    Loot(s, m);
                    s.Send(new GS2U_Dead { m_deadActorCode = code, m_killerCode = msg.m_code, m_killerName = s.role.name, m_skillID = (uint)msg.m_skillId });
                    monsters.Remove(m);
                }
            }
        }

        /// <summary>The killed monster's drop: the item rows of its DropList in the drop table, each at its least count, sent as from the monster (its code).</summary>
        void Loot(Session s, Thing m)
        {
            Cfgmonster row = Cfgmonster.Get((int)m.id);
            if (row == null || row.DropList == 0) return;
            foreach (Cfgdrop drop in Cfgdrop.GetAll())
                if (drop.dropId == row.DropList && drop.dropType == 1)
                    GrowthOneJobs.Give(s, (uint)drop.dataId, drop.min, m.code);
        }

        /// <summary>The first monster near the player strikes it down (the GM command "&amp;die").</summary>
        void Kill(Session s)
        {
            if (s.role == null || s.role.dead) return;
            List<Thing> monsters;
            m_Monsters.TryGetValue(s, out monsters);
            Thing killer = monsters != null && monsters.Count > 0 ? monsters[0] : null;
            ulong killerCode = killer != null ? killer.code : 0;
            s.role.dead = true;
            s.role.hp = 0;
            if (killer != null)
                s.Send(new GS2U_AttackResult
                {
                    m_userCode = killerCode, m_targetCode = s.role.id, m_skillId = 0, m_serial = 0, m_result = new List<uint> { 0 },
                    m_bhp_per = 0, m_ahp_per = 100, m_diffHp = -(int)SessionJobs.MaxHp(s.role), m_damageHp = new List<int> { -(int)SessionJobs.MaxHp(s.role) },
                    m_arList = new List<AttackResultList>(),
                });
            s.Send(new GS2U_PlayerDead
            {
                m_deadTime = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), m_code = s.role.id, m_normalReviveCDTime = 10,
                m_reviveCost = new MoneyInit { m_moneyType = 100, m_value = 10 }, m_attackCode = killerCode, m_attackName = string.Empty,
                m_lostMoney = new List<MoneyInit>(), m_reviveType = 7, m_reviveCount = 0,
            });
            s.Send(new GS2U_Dead
            {
                m_deadActorCode = s.role.id, m_killerCode = killerCode, m_killerName = string.Empty, m_skillID = 0,
                m_monsterID = (ushort)(killer != null ? killer.id : 0),
            });
        }

        void Revive(Session s, bool inPlace)
        {
            if (s.role == null || !s.role.dead) return;
            s.role.dead = false;
            s.role.hp = SessionJobs.MaxHp(s.role);
            if (!inPlace)
            {
                JsonObject settings = MapSettings(s.role.mapId);
                s.role.x = (float)(settings?["x"] ?? s.role.x);
                s.role.y = (float)(settings?["y"] ?? s.role.y);
            }
            s.Send(new GS2U_PlayerRevive { m_mapId = (ushort)s.role.mapId, m_x = s.role.x, m_y = s.role.y, m_curHp = s.role.hp, m_maxHp = SessionJobs.MaxHp(s.role), m_curPower = 100, m_curPhys = 100 });
        }

        void LevelUp(Session s, short level)
        {
            if (s.role == null) return;
            s.role.level = level;
            s.Send(new GS2U_PlayerLevelUp { m_code = s.role.id, m_curExp = 0, m_maxExp = 100, m_addExp = 0, m_addPercent = 0, m_level = (byte)level });
        }

        // Task kinds (the client's eTaskSubType) whose goal the stand-in counts, and where their rows name the target.
        const int Cfgtask_SubType_KillMonster = 1;
        const int Cfgtask_SubType_Dialogue = 2;
        const int Cfgtask_SubType_Gather = 4;

        /// <summary>The id a task's goal names: the NPC of a dialogue, the monster or the collection object.</summary>
        static int TargetOf(Cfgtask row)
        {
            int[] ids = row.sub_type == Cfgtask_SubType_Dialogue ? row.target_conf_params : row.target_conf;
            return ids != null && ids.Length > 0 ? ids[0] : 0;
        }

        /// <summary>A new task: its goal is 1, or the count its row gives a kill (target_conf[1]).</summary>
        static RoleTask NewTask(int id)
        {
            Cfgtask row = Cfgtask.Get(id);
            int max = row != null && row.sub_type == Cfgtask_SubType_KillMonster && row.target_conf != null && row.target_conf.Length > 1 ? row.target_conf[1] : 1;
            return new RoleTask { id = id, cur = 0, max = Math.Max(max, 1) };
        }

        static taskInfo Info(RoleTask t)
        {
            return new taskInfo { m_taskID = t.id, m_target = 0, m_curNumber = t.cur, m_maxNumber = t.max };
        }

        void AcceptTask(Session s, int id)
        {
            if (s.role == null || s.role.tasks.Exists(t => t.id == id) || Cfgtask.Get(id) == null) return;
            RoleTask task = NewTask(id);
            s.role.tasks.Add(task);
            s.Send(new GS2U_AcceptTask { m_info = Info(task) });
            s.Send(new GS2U_AddNewAcceptTask { m_taskID = id, m_result = 0 });
        }

        /// <summary>Hands a task in: its goal met, it goes to the submitted ones and the next of its row is accepted.</summary>
        void SubmitTask(Session s, int id)
        {
            RoleTask task = s.role?.tasks.Find(t => t.id == id);
            if (task == null || task.cur < task.max) return;
            s.role.tasks.Remove(task);
            s.role.doneTasks.Add(id);
            s.Send(new GS2U_DeleteAcceptTask { m_taskID = id, m_result = 0 });
            s.Send(new GS2U_AddNewCompleteTask { m_result = 0, m_taskID = id });
            Cfgtask row = Cfgtask.Get(id);
            if (row != null && row.auto_next != null)
                foreach (int next in row.auto_next)
                    if (next != 0) AcceptTask(s, next);
        }

        /// <summary>Counts a step of each task of that kind whose goal names this target (an NPC talked to, a monster killed, an object gathered).</summary>
        void Progress(Session s, int subType, int target)
        {
            foreach (RoleTask task in s.role.tasks.ToArray())
            {
                Cfgtask row = Cfgtask.Get(task.id);
                if (row == null || row.sub_type != subType || TargetOf(row) != target) continue;
                if (task.cur >= task.max) continue;
                task.cur++;
                s.Send(new GS2U_UpdateTask { m_info = Info(task) });
            }
        }

        void Collect(Session s, ulong code)
        {
            List<Thing> objects;
            Thing o = m_Objects.TryGetValue(s, out objects) ? objects.Find(t => t.code == code) : null;
            if (o == null)
            {
                s.Send(new GS2U_CollectObj_Failed { m_code = code });
                return;
            }
            objects.Remove(o);
            s.role.gathered.Add(o.id);
            o.back = StandAgainSeconds;
            m_Gone.Add(Tuple.Create(o, s.role, s.role.mapId));
            s.Send(new GS2U_BroadcastDisapear { m_code = new List<ulong> { code } });
            JsonObject map = MapSettings(s.role.mapId);
            uint item = 0;
            foreach (JsonNode node in map?["objects"]?.AsArray() ?? new JsonArray())
                if ((uint)node["id"] == o.id) item = (uint)(node["item"] ?? 0);
            // Kept in the role's goods as a monster's drop is, so the bag has it after a new login.
            if (item != 0) GrowthOneJobs.Give(s, item, 1);
            Progress(s, Cfgtask_SubType_Gather, (int)o.id);
        }
    }
}
