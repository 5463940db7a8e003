using System.Collections.Generic;
using Database;
using PelnoTra;

namespace NpcDancer
{
    /// <summary>
    /// The square dance's NPCs. A dance reads the npcdancer table's rows of that dance (type is
    /// the dance id, id the dancing NPC): the scene's NPCs of those rows dance, and the rows'
    /// lines ('$'-separated, each led by its "{speaker}") are played over them one after another,
    /// a step each frame.
    /// </summary>
    class NpcDancerMgr
    {
        private static NpcDancerMgr sInstance;
        private NpcDancerTalk mTalk;

        public static NpcDancerMgr Instance
        {
            get
            {
                if (sInstance == null)
                    sInstance = new NpcDancerMgr();
                return sInstance;
            }
        }

        public void StartDance(int danceID)
        {
            mTalk = null;
            Scene scene = WorldState.activeScene;
            Cfgnpcdancer[] rows = Cfgnpcdancer.GetAll();
            if (scene == null || rows == null) return;

            List<Npc> npcs = scene.FindAll<Npc>();
            List<NpcDancer> dancers = new List<NpcDancer>();
            List<string> lines = new List<string>();
            foreach (Cfgnpcdancer row in rows)
            {
                if (row == null || row.type != danceID) continue;
                if (!string.IsNullOrEmpty(row.dialogue))
                    lines.Add(row.dialogue);
                for (int i = 0; i < npcs.Count; i++)
                {
                    if (npcs[i].entityId == row.id)
                        dancers.Add(new NpcDancer(npcs[i]));
                }
            }
            if (lines.Count > 0 && dancers.Count > 0)
                mTalk = new NpcDancerTalk(string.Join("$", lines.ToArray()), dancers);
        }

        /// <summary>
        /// One step of the lines; the talk is dropped once its last line is over.
        /// </summary>
        public void Refrash()
        {
            if (mTalk == null) return;
            mTalk.Update();
            if (!mTalk.BeginTalk)
                mTalk = null;
        }

        public void Dispose()
        {
            mTalk = null;
            sInstance = null;
        }
    }
}
