/*
 * Selects an NPC by config id among the world's Npc entities. It writes that NPC's code to
 * AutoMissTarget and the NPC itself to SelectedEntity and ObjectSelected on the backboard. OnBegin
 * returns false when there is no list, the list is empty or no NPC matches.
 */
using Common;
namespace ActionSequence
{
    using PelnoTra;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class AUTalkToNpc : ActionUnit
    {
        private int mNpcID;

        public AUTalkToNpc(int npcID)
        {
            this.mNpcID = npcID;
        }

        public override bool OnBegin()
        {
            List<Npc> npcList = GameUtil.GetEntitiesFromWorldState<Npc>();
            if ((npcList == null) || (npcList.Count == 0))
            {
                return false;
            }
            // If several NPCs share the id, the first one in the list is taken.
            Npc target = npcList.Find(delegate (Npc npc) {
                return npc.id == this.mNpcID;
            });
            if (target == null)
            {
                return false;
            }
            LPersistentData.backboard.Write_AutoMissTarget(target.code);
            LPersistentData.backboard.Write_SelectedEntity(target);
            LPersistentData.backboard.Write_ObjectSelected(target);
            return true;
        }
    }
}
