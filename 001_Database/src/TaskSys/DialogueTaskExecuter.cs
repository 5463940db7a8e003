/*
 * Runs a dialogue task as a chain of root-actuator steps. After the shared start steps queued by
 * LegalityCheck, it walks the player to the NPC whose id is the first target parameter and turns
 * that NPC toward the player. It then opens the dialogue panel with the first target_conf value
 * and waits until the panel is over. Next it sends a talk message for the NPC and waits for the
 * task to complete. mNpc caches the NPC found in the world state, and later steps look it up again
 * through GetNPC.
 */
using System.Collections.Generic;
using Database;
using MapElement;
using PelnoTra;
using Network.Messages;
using Network;
using Common;

namespace TaskSys
{
    internal class DialogueTaskExecuter : TaskExecuter
    {
        private PelnoTra.Npc mNpc;

        /// <summary>
        /// The cfg argument is not stored here; the base constructor reads the config from
        /// taskInterface.
        /// </summary>
        public DialogueTaskExecuter(Cfgtask cfg, ITask taskInterface)
            : base(eTaskSubType.Dialogue, taskInterface)
        {
        }

        public override void Execute()
        {
            base.Execute();
            // This requires one target_conf entry and two target_conf_params entries. On success
            // it also queues the start-of-task steps, so every step below runs after them.
            if (!LegalityCheck(1, 2))
            {
                return;
            }
            
          
            // Finds the map entry and NPC stub for the NPC id and starts path-finding with a
            // 5-unit radius. It returns true even when no stub is found, so the chain goes on
            // without a move.
            mRootActuator.NextActuator = new Actuator(() =>
                {
                    MapInfoData.MapBody mapInfo = TaskUtil.Instance.GetBriefMapInfo(mCfg.target_conf_params[0], eTaskItemType.Npc);
                    if (mapInfo != null)
                    {
                        NpcStubData npcItem = mapInfo.mapNpcStubs.Find(item => item.m_id == mCfg.target_conf_params[0]);
                        if (npcItem != null)
                        {
                            MoveToTarget(npcItem.m_pos, 5.0f);
                        }
                    }
                    return true;
                });
            // The arrival wait is only queued when the NPC stub is known on some map. With isTalk
            // true, it first waits for IsStartMove.
            if (JudgeHaveTarget(eTaskItemType.Npc, mCfg.target_conf_params[0]))
            {
                AddAction_SetArriveTargetAction(true);
            }


            mRootActuator.NextActuator = new Actuator(() => 
            {
                if (mNpc == null)
                {
                    mNpc = GetNPC();
                }

                if (mNpc != null)
                {
                    // The NPC is turned toward the player only when GuildManager does not report
                    // it as set.
                    if (!Guild.GuildManager.Instance.NpcIsSet(mNpc.id))
                    {
                        if (mNpc != null)
                        {
                            mNpc.LookAt(GameUtil.GetLocalPlayer().position);
                        }
                    }
                }

                return true;
            });
            mRootActuator.NextActuator = new Actuator(() =>
            {
                NpcDialoguePanel.Open(mCfg.target_conf[0],mNpc, mTaskInterface);
                return true;
            });
            mRootActuator.NextActuator = new Actuator(() =>
            {
                return NpcDialoguePanel.IsOver();
            });           
            mRootActuator.NextActuator = new Actuator(() =>
            {//通知对话的npc
                // The NPC is fetched again rather than taken from the cache. When none is found,
                // no talk message is sent.
                mNpc = GetNPC();
                if (mNpc == null)
                {
                    return true;
                }
                U2GS_TalkToNpc talkMsg = new U2GS_TalkToNpc();
                talkMsg.m_code = mNpc.code;
                Networker.Instance.SendMessage(talkMsg);
                TaskManager.GetInstance().IsSendTalkToNpcMsg = true;
                return true;
            });

            mRootActuator.NextActuator = new Actuator(() =>
            {// 发协议时屏蔽了npc信息
                // If the NPC can still be found, nothing is done. Otherwise progress is recorded
                // locally by setting m_curNumber to 1 and pushing the info back through
                // RefrashNetInfo.
                mNpc = GetNPC();
                if (mNpc != null)
                {
                    return true;
                }
                Network.Messages.taskInfo ti = mTaskInterface.TaskNetInfo();
                ti.m_curNumber = 1;
                mTaskInterface.RefrashNetInfo(ti);
                return true;
            });
            // needTalk false means no Over story on the root chain. The chain only waits for
            // Completed and then clears the net info.
            AddAction_TaskOver(false);       
        }
        /// <summary>
        /// Returns the first non-null NPC with a nonzero code among the world-state NPCs for the
        /// configured id. It returns null when the list is null or empty, or when none qualifies.
        /// </summary>
        PelnoTra.Npc GetNPC()
        {
            PelnoTra.Npc npc = null;
            List<PelnoTra.Npc> nodes = GameUtil.GetNPCsFromWorldState(mCfg.target_conf_params[0]);
            if (nodes != null && nodes.Count > 0)
            {
                npc = nodes.Find(npc_ =>
                {
                    if (npc_ != null && npc_.code != 0)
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
