/*
 * Moves the owning group's character in local space over the action's duration. It starts from
 * wherever the character stands when the action begins and ends at target. Trigger records that
 * start point, and UpdateTime interpolates from it on every tick, so UpdateTime relies on a prior
 * Trigger.
 */
using UnityEngine;
using CinemaDirector;

namespace CinemaDirectorExtern
{
    [CutsceneItem("Transform", "MoveTo", CutsceneItemGenre.LCharacterTranItem)]
    public class LCharacterMoveToAction : CinemaGlobalAction
    {
        private Vector3 startPoint;

        [SerializeField]
        public Vector3 target;

        private GameObject character;


        public override void Trigger()
        {
            Init();
            if (character == null)
            {
                return;
            }
            startPoint = character.transform.localPosition;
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
            // Vector3.Lerp clamps its fraction to 0..1. With duration 4 and time 1 the character
            // is a quarter of the way there, and times past the end hold it at target.
            character.transform.localPosition = Vector3.Lerp(startPoint, target, time / duration);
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
