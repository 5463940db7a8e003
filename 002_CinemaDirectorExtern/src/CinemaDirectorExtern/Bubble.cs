/*
 * Shows content as a bubble on the owning HUD track when the action starts and clears it with an
 * empty string when the action ends. End does nothing unless Trigger found a HUDTrack, because
 * track is only set there.
 */
using UnityEngine;
using CinemaDirector;

namespace CinemaDirectorExtern
{
    [CutsceneItem("HUD", "Bubble", CutsceneItemGenre.HUDItem)]
    public class Bubble : CinemaGlobalAction
    {
        [SerializeField]
        public string content;

        private HUDTrack track;

        public override void End()
        {
            if (track == null)
            {
                return;
            }
            track.SetBubble(string.Empty);
        }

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
            track.SetBubble(content);
        }
    }
}
