using Common;
using Database;
using Goods;
using MapElement;
using Common;

namespace TaskSys
{
    /// <summary>
    /// Uses an item at a place: target_conf[0] is the item, target_conf_params[0] the usable
    /// object it is used at. Routes there, offers the item, and sends its use when the player
    /// presses it.
    /// </summary>
    internal class UseItemTaskExecuter : TaskExecuter
    {
        private bool mUsed = false;

        public UseItemTaskExecuter(Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.UseItem, taskInterface)
        {
        }

        public override void Execute()
        {
            base.Execute();
            if (!LegalityCheck(1, 1))
            {
                return;
            }
            int itemId = mCfg.target_conf[0];
            int objId = mCfg.target_conf_params[0];
            mUsed = false;
            mRootActuator.NextActuator = new Actuator(() =>
            {
                MapInfoData.MapBody mapInfo = TaskUtil.Instance.GetBriefMapInfo(objId, eTaskItemType.UseableObj);
                if (mapInfo != null)
                {
                    UseableObjData obj = mapInfo.mapUseableObjs.Find(item => item.m_id == objId);
                    if (obj != null)
                    {
                        MoveToTarget(obj.m_pos, 3);
                    }
                }
                return true;
            });
            if (JudgeHaveTarget(eTaskItemType.UseableObj, objId))
            {
                AddAction_SetArriveTargetAction(false);
            }
            AddAction_SetTaskStory(eTaskStage.ArravalTarget);
            mRootActuator.NextActuator = new Actuator(() =>
            {
                TaskUIModule.Instance().CreateUseItem(itemId, () =>
                {
                    // The item is used from the bag; without one nothing is sent and the button
                    // stays.
                    GoodsInfoBase goods = Singleton<BackpackInfoManager>.Instance.GetGoodsByID(ContainerType.Item_Location_Bag, (uint)itemId);
                    if (goods != null)
                    {
                        BackpackInfoManager.SendPlayerUseItem(goods.m_uid, itemId, 1, false);
                        mUsed = true;
                    }
                });
                return true;
            });
            mRootActuator.NextActuator = new Actuator(() => mUsed);
            AddAction_TaskOver();
        }
    }
}
