// Stand-in for CinemaDirector's TrackGroup and ActorTrackGroup: a group of timeline tracks
// (child objects) under a cutscene; an actor group names the actor its items act on.
using UnityEngine;

namespace CinemaDirector
{
    public class TrackGroup : MonoBehaviour
    {
        [SerializeField]
        private int ordinal = -1;

        public int Ordinal
        {
            get { return ordinal; }
        }

        public Cutscene Cutscene
        {
            get { return GetComponentInParent<Cutscene>(); }
        }

        public TimelineTrack[] GetTracks()
        {
            return GetComponentsInChildren<TimelineTrack>();
        }

        public virtual void Initialize()
        {
            foreach (TimelineTrack track in GetTracks())
            {
                track.Initialize();
            }
        }

        public virtual void UpdateTrackGroup(float time, float deltaTime)
        {
            foreach (TimelineTrack track in GetTracks())
            {
                track.UpdateTrack(time, deltaTime);
            }
        }

        public virtual void Stop()
        {
            foreach (TimelineTrack track in GetTracks())
            {
                track.Stop();
            }
        }
    }

    public class ActorTrackGroup : TrackGroup, IActorTrack
    {
        [SerializeField]
        private Transform actor;

        [SerializeField]
        private eActorType actorType = eActorType.Normal;

        [SerializeField]
        private eActorCareer actorCareer = eActorCareer.None;

        public Transform Actor
        {
            get { return actor; }
            set { actor = value; }
        }

        public eActorType ActorType
        {
            get { return actorType; }
        }

        public eActorCareer ActorCareer
        {
            get { return actorCareer; }
        }
    }
}
