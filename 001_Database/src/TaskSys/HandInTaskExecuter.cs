/*
 * Sets up the steps for a hand-in task after `LegalityCheckPure` passes. If the NPC whose id is in
 * `target_conf_params[0]` is a task target, a step walks toward that NPC's recorded map position,
 * followed by the arrival and story-stage steps. `target_conf` is read as item-id/count pairs.
 * When it is well formed, a later step resolves the NPC's runtime code and checks the bag for each
 * pair. It then either sends the player to a source for the first short item or opens the hand-in
 * panel with every pair. The task-over step is queued last.
 */
using Common;
namespace TaskSys
{
    using System.Collections.Generic;
    using Guild;
    using Goods;
    using MapElement;

    internal class HandInTaskExecuter : TaskExecuter
    {
        public HandInTaskExecuter(Database.Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.HandIn, taskInterface)
        {

        }

        public override void Execute()
        {
            base.Execute();
            if (!LegalityCheckPure())
            {
                return;
            }
            // Both actuator lambdas capture `npcid` and `content` from here, so they read these
            // values when they run, not when they are built.
            int npcid = mCfg.target_conf_params[0];
            int[] content = mCfg.target_conf;
            if (JudgeHaveTarget(eTaskItemType.Npc, npcid))
            {
                // The hand-in step further down, when items are listed, follows this actuator:
                // assigning NextActuator again appends to the end of the chain.
                mRootActuator.NextActuator =
                    new Actuator(() =>
                    {
                        // If the brief map info or the NPC stub with a matching `m_id` is missing,
                        // no move is issued, but the step still returns true.
                        var mapInfo = TaskUtil.Instance.GetBriefMapInfo(npcid, eTaskItemType.Npc);

                        if (mapInfo != null)
                        {
                            var npcInfo = mapInfo.mapNpcStubs.Find(item => item.m_id == npcid);
                            if (npcInfo != null)
                            {
                                MoveToTarget(npcInfo.m_pos, 5f);
                            }
                        }
                        return true;
                    });
                AddAction_SetArriveTargetAction(true);
                AddAction_SetTaskStory(stage: eTaskStage.ArravalTarget);
            }
            //交物品
            if (content.Length != 0 && content.Length % 2 == 0)
            {
                // Reached only for a non-empty, even-length `target_conf`. For example, `{1001, 3,
                // 40001, 1}` becomes `1001→3` and `40001→1`. A repeated item id makes
                // `Dictionary.Add` throw.
                Dictionary<int, int> itemsDic = new Dictionary<int, int>();
                for (int m = 0; m < content.Length; m += 2)
                {
                    itemsDic.Add(content[m], content[m + 1]);
                }
                mRootActuator.NextActuator =
                    new Actuator(() =>
                    {
                        // `o_code` stays 0 when no world-state NPC has a config `id` equal to
                        // `npcid`. That 0 is then passed on to the hand-in panel.
                        ulong o_code = 0;

                        var npcinfo = GameUtil.GetEntitiesFromWorldState<PelnoTra.Npc>();
                        if (npcinfo != null)
                        {
                            var n = npcinfo.Find(item => item.id == npcid);
                            if (n != null)
                            {
                                o_code = n.code;
                            }
                        }

                        foreach (var itemAccount in itemsDic)
                        {
                            // Ids up to and including 30000 are counted and configured as items;
                            // larger ids are treated as equipment. `TaskHandinPanel` splits ids at
                            // the same value when submitting.
                            bool isItem = itemAccount.Key <= 30000;
                            var itemdata = isItem ? Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(itemAccount.Key) : Singleton<BackpackInfoManager>.Instance.GetEquipCountInBag(itemAccount.Key);
                            Database.Cfgitem cfgItem = null;
                            Database.Cfgequipment equipItem = null;
                            if (isItem)
                            {
                                cfgItem = Database.Cfgitem.Get(itemAccount.Key);
                            }
                            else
                            {
                                equipItem = Database.Cfgequipment.Get(itemAccount.Key);
                            }

                            // The first pair whose bag count is below the required count ends the
                            // step with true, without opening the hand-in panel. A guild loop task
                            // opens the donate panel. Otherwise the item or equipment jump is
                            // used, and nothing opens when that config is missing.
                            if (itemdata < itemAccount.Value)//如果物品不足直接跳转
                            {
                                if (Singleton<GuildManager>.Instance.CanLoopTaskGet(mCfg))
                                {
                                    //公会任务支持捐献直接从别人背包获取物品
                                    GuildDonateMsgPanel.Open(mCfg, itemAccount.Key, itemAccount.Value);
                                }
                                else if (isItem)
                                {
                                    if (cfgItem != null)
                                    {
                                        ItemJumpPanel.JumpFunc(cfgItem.ItemJump);
                                    }
                                }
                                else if (equipItem != null)
                                {
                                    ItemJumpPanel.JumpFunc(equipItem.ItemJump);
                                }
                                return true;
                            }
                        }

                        // Reached only when every pair is satisfied. The task id is narrowed to
                        // `ushort` for the panel.
                        TaskUIModule.Instance().OpenHandinPanel(itemsDic, (ushort)mCfg.id, o_code);
                        return true;
                    });
            }


            AddAction_TaskOver();
        }
    }
}
