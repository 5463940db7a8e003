/*
 * Writes contont into the caption track's two text targets, Caption and CaptionRt, when the action
 * starts, and blanks them when it ends. Each target is null-checked on its own, so a track with
 * only one of them still works. End only touches the track cached by Trigger.
 */
using UnityEngine;
using CinemaDirector;

namespace CinemaDirectorExtern
{
    [CutsceneItem("Caption", "Caption", CutsceneItemGenre.CaptionItem)]
    public class Caption : CinemaGlobalAction
    {
        private CaptionTrack track;

        public string contont = string.Empty;
        public override void End()
        {
            if (track != null)
            {
                if (track.Caption != null)
                {
                    track.Caption.text = string.Empty;
                }

                if (track.CaptionRt != null)
                {
                    track.CaptionRt.text = string.Empty;
                }
            }
        }

        public override void Trigger()
        {
            if (TimelineTrack != null)
            {
                track = TimelineTrack as CaptionTrack;
                if (track != null)
                {
                    if (track.Caption != null)
                    {
                        track.Caption.text = contont;
                    }

                    if (track.CaptionRt != null)
                    {
                        track.CaptionRt.text = contont;
                    }
                }
            }
        }
    }
}
