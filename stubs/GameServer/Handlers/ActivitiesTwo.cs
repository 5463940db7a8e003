// Game server stand-in, issue 25: activities part two. The trials tower (floors, progress, a floor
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
        /// <summary>Monster handbook records by monster id (job 70).</summary>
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
            server.world.roleCreated += (role, start) => SeedHandbook(role);
            server.enteredWorld += s =>
            {
                // Job 72: the sky city's guard is under way when the role arrives (its time left).
                OpenSkyCity(s, SkyCitySeconds);
                // Job 73: a special event of the start map's schedule, once the role stands in the world.
                m_EventDue[s] = SpecificEventDelay;
            };
            server.Every(dt =>
            {
                foreach (Session s in new List<Session>(m_EventDue.Keys))
                    if (s.closed) m_EventDue.Remove(s);
                    else if ((m_EventDue[s] -= dt) <= 0)
                    {
                        m_EventDue.Remove(s);
                        StartSpecificEvent(s);
                    }
            });
            RegisterHandbook(server);
        }

        #region Job 70: the monster handbook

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

        #region Job 72: guard the sky city

        const int SkyCitySeconds = 20;

        /// <summary>The sky city's guard has the seconds left (0 ends it): the client's timer message.</summary>
        public static void OpenSkyCity(Session s, int seconds)
        {
            s.Send(new GS2U_ACCityMonsterSurplusTime { m_surplusTime = seconds });
        }

        #endregion

        #region Job 73: special events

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
