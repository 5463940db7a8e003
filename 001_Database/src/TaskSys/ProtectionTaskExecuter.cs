/*
 * Runs a protection task. After base.Execute and a check of its parameters, it adds steps in code
 * order: route toward the NPC, optionally mark arrival, set the story stage, open the protection
 * view, start auto-attack and end the task.
 */
using Database;
using MapElement;

namespace TaskSys
{
    /// <summary>
    /// Protects an NPC: target_conf_params[0] is the NPC. Routes to it, opens the protection view,
    /// switches on auto-combat against what attacks it and closes the view on completion.
    /// </summary>
    internal class ProtectionTaskExecuter : TaskExecuter
    {
        public ProtectionTaskExecuter(Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.Protection, taskInterface)
        {
        }

        public override void Execute()
        {
            base.Execute();
            // Without a first target parameter, or when LegalityCheckPure fails, no steps are
            // added.
            if (mCfg.target_conf_params == null || mCfg.target_conf_params.Length < 1 || !LegalityCheckPure())
            {
                return;
            }
            int npcId = mCfg.target_conf_params[0];
            mRootActuator.NextActuator = new Actuator(() =>
            {
                MapInfoData.MapBody mapInfo = TaskUtil.Instance.GetBriefMapInfo(npcId, eTaskItemType.Npc);
                if (mapInfo != null)
                {
                    NpcStubData npcItem = mapInfo.mapNpcStubs.Find(item => item.m_id == npcId);
                    if (npcItem != null)
                    {
                        MoveToTarget(npcItem.m_pos, 5);
                    }
                }
                // Returns true even when the NPC's map data or stub is missing; in that case the
                // move is just skipped.
                return true;
            });
            if (JudgeHaveTarget(eTaskItemType.Npc, npcId))
            {
                AddAction_SetArriveTargetAction(false);
            }
            AddAction_SetTaskStory(eTaskStage.ArravalTarget);
            mRootActuator.NextActuator = new Actuator(() =>
            {
                TaskUIModule.Instance().OpenProectionUI(true);
                return true;
            });
            AddAction_AutoAttack();
            AddAction_TaskOver();
        }

        public override void ClearRunningData()
        {
            // Closes the view opened by the step above, before the base clears the rest.
            TaskUIModule.Instance().OpenProectionUI(false);
            base.ClearRunningData();
        }
    }
}
