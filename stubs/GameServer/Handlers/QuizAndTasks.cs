// Game server stand-in, the leftovers of activities part two and of the world jobs: the chaos field (the herald NPC's daily
// enter sends the battle request; the role is taken into the field's map, left as ActivitiesOne.cs's
// copies are left), and the guild's loop task (guild affairs).
// Accepting it hands out a loop task of the table (another one after a task given up) and opens
// its state; giving it up drops it and marks it given up. The loop tasks are the task rows of
// type 3 (everyday).
using System.Collections.Generic;
using Database;
using Network.Messages;

namespace GameServer
{
    public sealed partial class Role
    {
        /// <summary>The loop task of the day: its id (0: none yet), and whether it was given up.</summary>
        public int loopTask;
        public bool loopTaskGivenUp;
        /// <summary>Whether the loop task was handed in by the one-key raise.</summary>
        public bool loopTaskDone;
    }
}

namespace GameServer.Handlers
{
    public sealed class QuizAndTasksJobs : IHandlers
    {
        const int EverydayTask = 3;
        const byte LoopDoing = 0, LoopGivenUp = 2;
        const byte SyncStartOneKey = 2, SyncOneKeyHandInAll = 3;
        const byte OneKeyLevelUp = 4, LoopDone = 1;

        const uint ChaosField = 2595;

        public void Register(Server server)
        {
            server.On<U2GS_RequestJoinHDBattle>((s, msg) =>
            {
                if (s.role == null || s.role.mapId == ChaosField) return;
                if (s.role.returnMapId == 0) s.role.returnMapId = s.role.mapId;
                s.role.mapId = ChaosField;
                s.Send(new Any_ChangeMap { m_mapId = ChaosField, m_lineID = (uint)s.line.id, m_x = s.role.x, m_y = s.role.y });
            });
            server.On<U2GS_RequestAcceptLoopTask>((s, msg) =>
            {
                if (s.role == null) return;
                if (s.role.loopTask == 0 || s.role.loopTaskGivenUp || s.role.loopTaskDone)
                {
                    Cfgtask row = null;
                    foreach (Cfgtask r in Cfgtask.GetAll())
                        if (r != null && r.type == EverydayTask && r.id != s.role.loopTask) { row = r; break; }
                    if (row == null) return;
                    s.role.loopTask = row.id;
                    s.role.loopTaskGivenUp = false;
                    s.role.loopTaskDone = false;
                    RoleTask task = new RoleTask { id = row.id, cur = 0, max = row.target_conf != null && row.target_conf.Length > 1 ? row.target_conf[1] : 1 };
                    s.role.tasks.RemoveAll(t => t.id == row.id);
                    s.role.tasks.Add(task);
                    s.Send(new GS2U_AcceptTask { m_info = Info(task) });
                    s.Send(new GS2U_AddNewAcceptTask { m_taskID = task.id, m_result = 0 });
                }
                SyncLoopTask(s, SyncStartOneKey);
            });
            // Operation 0 gives the loop task up; operation 4 (the one-key raise to five stars) completes
            // the loop's tasks and hands them all in (the client's reward panel); the others
            // (refreshes, stars) are not asked for by the jobs.
            server.On<U2GS_RequestOperateLoopTask>((s, msg) =>
            {
                if (s.role != null && msg.m_opType == OneKeyLevelUp && msg.m_taskID == s.role.loopTask && !s.role.loopTaskGivenUp)
                {
                    s.role.tasks.RemoveAll(t => t.id == msg.m_taskID);
                    s.role.loopTaskDone = true;
                    SyncLoopTask(s, SyncOneKeyHandInAll);
                    s.Send(new GS2U_DeleteAcceptTask { m_taskID = msg.m_taskID, m_result = 0 });
                    return;
                }
                if (s.role == null || msg.m_opType != 0 || msg.m_taskID != s.role.loopTask || s.role.loopTaskGivenUp) return;
                s.role.tasks.RemoveAll(t => t.id == msg.m_taskID);
                s.role.loopTaskGivenUp = true;
                // The loop state first: the task's removal then refreshes the task panel with it.
                SyncLoopTask(s, 0);
                s.Send(new GS2U_DeleteAcceptTask { m_taskID = msg.m_taskID, m_result = 0 });
            });
            server.enteredWorld += s => { if (s.role != null && s.role.loopTask != 0) SyncLoopTask(s, 0); };
        }

        static void SyncLoopTask(Session s, byte state)
        {
            RoleTask task = s.role.tasks.Find(t => t.id == s.role.loopTask) ?? new RoleTask { id = s.role.loopTask, cur = 0, max = 1 };
            List<LoopTaskState> list = new List<LoopTaskState>
            {
                new LoopTaskState { m_taskID = (ushort)task.id, m_state = s.role.loopTaskGivenUp ? LoopGivenUp : s.role.loopTaskDone ? LoopDone : LoopDoing, m_task = Info(task) },
            };
            s.Send(new GS2U_SyncStateLoopTask { m_list = list, m_state = state, m_allFive = 0 });
        }

        static taskInfo Info(RoleTask t)
        {
            return new taskInfo { m_taskID = t.id, m_target = 0, m_curNumber = t.cur, m_maxNumber = t.max };
        }
    }
}
