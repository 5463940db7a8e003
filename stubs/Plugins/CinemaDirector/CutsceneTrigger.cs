// Stand-in for CinemaDirector's CutsceneTrigger (the component that starts a cutscene), with the
// start callback (mStartAction) that the game's copy of the package carries.
using System;
using UnityEngine;

namespace CinemaDirector
{
    public class CutsceneTrigger : MonoBehaviour
    {
        public Cutscene Cutscene;

        /// <summary>Told which cutscene began each time TriggerPlay starts one.</summary>
        public Action<Cutscene> mStartAction;

        public void TriggerPlay()
        {
            if (Cutscene == null)
            {
                return;
            }
            Cutscene.Play();
            if (mStartAction != null)
            {
                mStartAction(Cutscene);
            }
        }
    }
}
