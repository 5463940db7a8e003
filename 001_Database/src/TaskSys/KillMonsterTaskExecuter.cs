/*
 * Runs a kill-monster task and needs two target_conf and two target_conf_params entries. After the
 * start steps, it moves the player to within 3 units of the monster stub matching the first
 * target_conf id and waits for arrival. It then queues the arrival story and buff trigger, waits
 * one second and switches auto attack on. Finally it waits for completion and the Over story.
 */
using Database;
using MapElement;
using PelnoTra;

namespace TaskSys
{
    internal class KillMonsterTaskExecuter : TaskExecuter
    {
        public KillMonsterTaskExecuter(Cfgtask  cfg, ITask taskInterface)
            : base(eTaskSubType.KillMonster, taskInterface)
        {
            

        }

        public override void Execute()
        {
            base.Execute();
            if (!LegalityCheck(2, 2))
            {
                return;
            }
            // This returns false when no map entry or monster stub is found, so the step does not
            // report itself done in that case. The dialogue executer's move step returns true
            // regardless.
            mRootActuator.NextActuator = new Actuator(() =>
            {
                MapInfoData.MapBody mapInfo = TaskUtil.Instance.GetBriefMapInfo(mCfg.target_conf[0], eTaskItemType.Monster);
                if (mapInfo != null)
                {
                    MonsterStubData monsterItem = mapInfo.mapMonsterStubs.Find(item =>item.m_id == mCfg.target_conf[0]);
                    if (monsterItem != null)
                    {
                        MoveToTarget(monsterItem.m_pos, 3);
                        return true;
                    }
                }
                return false;
            });
            // Uses the default isTalk true, so the chain first waits for IsStartMove and then for
            // arrival within the radius.
            AddAction_SetArriveTargetAction();
            AddAction_SetTaskStory(eTaskStage.ArravalTarget);            
            AddAction_DelayTime(1.0f);
            AddAction_AutoAttack();            
            
            AddAction_TaskOver();            
        }
      
    }
}
