using Common;
using Daily;
using Database;
using PelnoTra;
using Common;

namespace TaskSys
{
    /// <summary>
    /// Clears a level: target_conf[0] is the level's copy map. Enters it when the player is
    /// elsewhere; on it, switches on auto-combat and waits for completion.
    /// </summary>
    internal class GameLevelTaskExecuter : TaskExecuter
    {
        public GameLevelTaskExecuter(Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.GameLevel, taskInterface)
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
                AddAction_SetTaskStory(eTaskStage.ArravalTarget);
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
