/*
 * Builds the action steps for an activity task once the base setup and `LegalityCheck(2)` pass.
 * When a receiving NPC is configured, it queues a step that finds a live NPC of that config id and
 * writes it as the selected object. Otherwise it opens the daily panel right away, picking the
 * limited-time variant when the daily type in `target_conf[0]` is currently limited. In both cases
 * the task-over step is added at the end.
 */
using Common;
namespace TaskSys
{
    using System.Collections.Generic;
    using Daily;
    using PelnoTra;
    using ImproveFoece;

    internal class ActivityTaskExecuter : TaskExecuter
    {
        public ActivityTaskExecuter(Database.Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.Activity, taskInterface)
        {

        }

        public override void Execute()
        {
            base.Execute();
            if (!LegalityCheck(2))
            {
                return;
            }
            // Only the NPC branch defers its work into an actuator. The daily-panel branch runs
            // immediately inside `Execute`, before `AddAction_TaskOver` is queued.
            if (mHaveReceiveNpc)
            {
                mRootActuator.NextActuator = new Actuator(() =>
                {
                    Npc npc = null;
                    List<Npc> npcFromWorldState = GameUtil.GetNPCsFromWorldState(mCfg.receive_task_npc);
                    if (npcFromWorldState != null && npcFromWorldState.Count > 0)
                    {
                        // `Find` returns the first entry that is non-null and has a nonzero
                        // `code`. Zero-code entries are skipped, and if none qualifies, `npc`
                        // stays null.
                        npc = npcFromWorldState.Find(it =>
                        {
                            if (it != null && it.code != 0)
                            {
                                return true;
                            }
                            return false;
                        });
                    }
                    if (npc == null)
                    {
                        // With no qualifying NPC the step returns false, and nothing is written to
                        // the backboard selection.
                        return false;
                    }
                    LPersistentData.backboard.Write_ObjectSelected(npc);
                    return true;
                });
            }
            else
            {
                // `target_conf[0]` is used both as the `DailyType` for the limit check and as the
                // guide id, so the config must hold at least one element. Otherwise the indexing
                // throws.
                if (Singleton<DailyManager>.Instance.IsLimitActive((DailyType)(mCfg.target_conf[0])))
                {
                    LimitDailyPanel.m_SelectDaily = (DailyType)mCfg.target_conf[0];
                    NewDailyPanel.OpenByConfId(1);
                }
                else
                {
                    DailyListPanel.Guideid = mCfg.target_conf[0];
                    NewDailyPanel.OpenByConfId(0);
                }
            }

            AddAction_TaskOver();
        }

        /// <summary>
        /// Runs the same search as the actuator above, but keyed on `target_conf_params[0]` instead
        /// of `receive_task_npc`. It returns null for a null or empty list, or when every entry is
        /// null or has code 0.
        /// </summary>
        private Npc GetNPC()
        {
            Npc npc = null;
            List<Npc> npcFromWorldState = GameUtil.GetNPCsFromWorldState(mCfg.target_conf_params[0]);
            if (npcFromWorldState != null && npcFromWorldState.Count > 0)
            {
                npc = npcFromWorldState.Find(it =>
                {
                    if (it != null && it.code != 0)
                    {
                        return true;
                    }
                    return false;
                });
            }
            return npc;
        }

    }
}
