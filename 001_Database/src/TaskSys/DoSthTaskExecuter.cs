using Database;
using MapElement;

namespace TaskSys
{
    /// <summary>
    /// Does something at an NPC: target_conf[0] is the item the deed is named after,
    /// target_conf_params[0] the NPC. Routes to the NPC, shows the deed's button with a read bar
    /// and waits for completion once the bar is full.
    /// </summary>
    internal class DoSthTaskExecuter : TaskExecuter
    {
        private ReadBarAction mReadBar;

        public DoSthTaskExecuter(Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.DoSth, taskInterface)
        {
        }

        public override void Execute()
        {
            base.Execute();
            if (!LegalityCheck(1, 1))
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
                return true;
            });
            if (JudgeHaveTarget(eTaskItemType.Npc, npcId))
            {
                AddAction_SetArriveTargetAction(true);
            }
            AddAction_SetTaskStory(eTaskStage.ArravalTarget);
            mRootActuator.NextActuator = new Actuator(() =>
            {
                Cfgitem item = Cfgitem.Get(mCfg.target_conf[0]);
                mReadBar = new ReadBarAction();
                mReadBar.SetAnimation(mCfg.playaction);
                return mReadBar.OpenBtn(item == null ? string.Empty : item.name);
            });
            mRootActuator.NextActuator = new Actuator(() => mReadBar.IsOver());
            AddAction_SetTaskDoingStory();
            AddAction_TaskOver();
        }
    }
}
