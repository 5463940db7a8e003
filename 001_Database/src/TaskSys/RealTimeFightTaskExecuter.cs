using Common;
using Daily;
using Database;
using PelnoTra;
using Common;

namespace TaskSys
{
    /// <summary>
    /// Fights on a map: target_conf[0] is the fight's map. Sends the player there when elsewhere;
    /// on it, plays the doing story, switches on auto-combat and waits for completion.
    /// </summary>
    internal class RealTimeFightTaskExecuter : TaskExecuter
    {
        public RealTimeFightTaskExecuter(Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.RealTimeFight, taskInterface)
        {
        }

        public override void Execute()
        {
            base.Execute();
            if (mCfg.target_conf == null || mCfg.target_conf.Length < 1 || !LegalityCheckPure())
            {
                return;
            }
            int mapId = mCfg.target_conf[0];
            if (WorldState.activeScene != null && WorldState.activeScene.mapId == mapId)
            {
                AddAction_SetTaskDoingStory();
                AddAction_AutoAttack();
                AddAction_TaskOver();
                return;
            }
            mRootActuator.NextActuator = new Actuator(() =>
            {
                Singleton<DailyManager>.Instance.EnterCopy((uint)mapId);
                return true;
            });
        }
    }
}
