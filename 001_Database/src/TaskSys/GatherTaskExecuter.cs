using Database;
using MapElement;
using PelnoTra;
using Common;

namespace TaskSys
{
    /// <summary>
    /// Gathers from a collection point: target_conf[0] is the collection stub and target_conf[1]
    /// the item it gives. Routes to the stub, shows the gather button for the item, and once it
    /// is pressed plays the doing story and waits for completion.
    /// </summary>
    internal class GatherTaskExecuter : TaskExecuter
    {
        private bool mGathered = false;

        public GatherTaskExecuter(Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.Gather, taskInterface)
        {
        }

        public override void Execute()
        {
            base.Execute();
            // Only target_conf is read; target_conf_params may hold anything.
            if (mCfg.target_conf == null || mCfg.target_conf.Length != 2 || !LegalityCheckPure())
            {
                return;
            }
            int collectionId = mCfg.target_conf[0];
            int itemId = mCfg.target_conf[1];
            mGathered = false;
            mRootActuator.NextActuator = new Actuator(() =>
            {
                MapInfoData.MapBody mapInfo = TaskUtil.Instance.GetBriefMapInfo(collectionId, eTaskItemType.Collection);
                if (mapInfo != null)
                {
                    CollectionData collection = mapInfo.mapCollections.Find(item => item.m_id == collectionId);
                    if (collection != null)
                    {
                        MoveToTarget(collection.m_pos, 2);
                        return true;
                    }
                }
                return false;
            });
            if (JudgeHaveTarget(eTaskItemType.Collection, collectionId))
            {
                AddAction_SetArriveTargetAction(false);
            }
            AddAction_SetTaskStory(eTaskStage.ArravalTarget);
            mRootActuator.NextActuator = new Actuator(() =>
            {
                // The button gathers as a tap on the point does: the point becomes the auto target.
                TaskUIModule.Instance().ShowCollectBtn(true, itemId, () =>
                {
                    Collection point = GameUtil.GetEntitiesFromWorldState<Collection>()?.Find(c => c.id == collectionId);
                    if (point != null)
                    {
                        LPersistentData.backboard.Write_AutoMissTarget(point.code);
                        mGathered = true;
                    }
                });
                return true;
            });
            mRootActuator.NextActuator = new Actuator(() =>
            {
                // A tap on the point may have gathered it instead; the button is hidden by CloseReadbar.
                if (!mGathered && mTaskInterface.TaskState() != eTaskState.Completed)
                {
                    return false;
                }
                TaskUIModule.Instance().CloseReadbar();
                return true;
            });
            AddAction_SetTaskDoingStory();
            AddAction_TaskOver();
        }
    }
}
