/*
 * Sets expressionID on the owning HUD track while the action runs and resets it to 0 when the
 * action ends. Trigger caches the track; if the track is not a HUDTrack, both Trigger and End do
 * nothing.
 */
using UnityEngine;
using CinemaDirector;

namespace CinemaDirectorExtern
{
    [CutsceneItem("HUD", "Expression", CutsceneItemGenre.HUDItem)]
    public class Expression : CinemaGlobalAction
    {
        [SerializeField]
        public int expressionID;

        private HUDTrack track;

        public override void Trigger()
        {
            if (TimelineTrack == null)
            {
                return;
            }
            track = TimelineTrack as HUDTrack;
            if (track == null)
            {
                return;
            }
            track.SetExpression(expressionID);
        }

        public override void End()
        {
            if (track == null)
            {
                return;
            }
            track.SetExpression(0);
        }
    }
}
