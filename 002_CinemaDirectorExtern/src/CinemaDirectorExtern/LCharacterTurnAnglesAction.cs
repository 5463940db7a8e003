/*
 * Rotates the group's character by turnAngles over the action, adding to the world Euler angles it
 * had when the action started. Trigger captures those start angles. UpdateTime applies the share
 * of the turn that matches the elapsed time.
 */
using UnityEngine;
using CinemaDirector;

namespace CinemaDirectorExtern
{
    [CutsceneItem("Transform", "TurnAngles", CutsceneItemGenre.LCharacterTranItem)]
    public class LCharacterTurnAnglesAction : CinemaGlobalAction
    {
        private Vector3 startAngles;

        [SerializeField]
        public Vector3 turnAngles;

        private GameObject character;

        public override void Trigger()
        {
            Init();
            if (character == null)
            {
                return;
            }
            startAngles = character.transform.eulerAngles;
        }

        public override void End()
        {

        }

        public override void UpdateTime(float time, float deltaTime)
        {
            base.UpdateTime(time, deltaTime);
            if (character == null)
            {
                return;
            }
            // With turnAngles (0, 90, 0), duration 2 and time 1, this adds 45 degrees of yaw.
            // Adding Euler angles instead of blending rotations keeps a turn of 360 as a full
            // spin. The fraction is not clamped, so the turn scales linearly with time.
            character.transform.eulerAngles = startAngles + turnAngles * (time / duration);
        }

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
