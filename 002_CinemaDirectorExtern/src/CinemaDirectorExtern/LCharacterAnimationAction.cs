/*
 * Plays a named legacy Animation clip on the character of the owning LCharacterTrackGroup when the
 * action starts. When the action ends it switches back to the "idle" clip. Each Trigger looks up
 * the character again, and End uses the one found there.
 */
using UnityEngine;
using CinemaDirector;

namespace CinemaDirectorExtern
{
    [CutsceneItem("Animation", "Play", CutsceneItemGenre.LCharacterAnimItem)]
    public class LCharacterAnimationAction : CinemaGlobalAction
    {
        private GameObject character;
        private static string standActionName = "idle";

        [SerializeField]
        public string actionName = standActionName;
        [SerializeField]
        public WrapMode wrapNode = WrapMode.Loop;

        public override void Initialize()
        {
            base.Initialize();
            // The item's GameObject takes the clip name at initialization, so a later change to
            // actionName does not rename it until Initialize runs again.
            gameObject.name = actionName;
        }

        public override void Trigger()
        {
            Init();

            if (character == null)
            {
                return;
            }
            Animation anim = character.GetComponent<Animation>();
            anim.Play(actionName);
        }

        public override void End()
        {
            if (character == null)
            {
                return;
            }
            Animation anim = character.GetComponent<Animation>();
            anim.Play(standActionName);
        }

        /// <summary>
        /// Leaves character unchanged when the track has no group or the group is not an
        /// LCharacterTrackGroup.
        /// </summary>
        private void Init()
        {
            TrackGroup trackGroup = TimelineTrack == null ? null : TimelineTrack.TrackGroup;

            if (trackGroup != null)
            {
                LCharacterTrackGroup ltrackGroup = TimelineTrack.TrackGroup as LCharacterTrackGroup;
                if (ltrackGroup != null)
                {
                    character = ltrackGroup.Character;
                }
            }
        }

    }
}
