using Database;
using MapElement;

namespace TaskSys
{
    /// <summary>
    /// Collects items from monsters: target_conf is the item id and the count, target_conf_params
    /// the monster that drops it. Routes to the monster's stub, plays the arrival story, switches
    /// on auto-combat and waits for completion.
    /// </summary>
    internal class CollectTaskExecuter : TaskExecuter
    {
        public CollectTaskExecuter(Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.Collect, taskInterface)
        {
        }

        public override void Execute()
        {
            base.Execute();
            if (!LegalityCheck(2, 1))
            {
                return;
            }
            int monsterId = mCfg.target_conf_params[0];
            mRootActuator.NextActuator = new Actuator(() =>
            {
                MapInfoData.MapBody mapInfo = TaskUtil.Instance.GetBriefMapInfo(monsterId, eTaskItemType.Monster);
                if (mapInfo != null)
                {
                    MonsterStubData monsterItem = mapInfo.mapMonsterStubs.Find(item => item.m_id == monsterId);
                    if (monsterItem != null)
                    {
                        MoveToTarget(monsterItem.m_pos, 3);
                        return true;
                    }
                }
                return false;
            });
            AddAction_SetArriveTargetAction();
            AddAction_SetTaskStory(eTaskStage.ArravalTarget);
            AddAction_AutoAttack();
            AddAction_TaskOver();
        }

        /// <summary>
        /// The task's progress changed before it completed: a runner that stopped starts again,
        /// one that is still working goes on.
        /// </summary>
        public void ExecuteDirect()
        {
            if (!IsWorking)
            {
                Execute();
            }
        }
    }
}
