// Stand-in for CinemaDirector's timeline items: TimelineItem (fires at a time), TimelineAction
// (lasts a duration), and the global and actor kinds of events and actions that the project's
// items derive from (CinemaGlobalEvent/Action, CinemaActorEvent/Action).
using UnityEngine;

namespace CinemaDirector
{
    public abstract class TimelineItem : MonoBehaviour
    {
        [SerializeField]
        protected float firetime = 0f;

        public float Firetime
        {
            get { return firetime; }
        }

        public TimelineTrack TimelineTrack
        {
            get { return GetComponentInParent<TimelineTrack>(); }
        }

        public Cutscene Cutscene
        {
            get { return GetComponentInParent<Cutscene>(); }
        }

        public virtual void Initialize()
        {
        }

        /// <summary>Acts on the running time moving from previous to time (previous is below zero on the first update).</summary>
        internal abstract void Advance(float previous, float time, float deltaTime);

        internal virtual void Stop()
        {
        }

        /// <summary>The actor of the actor group this item's track belongs to, if any.</summary>
        internal GameObject TrackActor()
        {
            TimelineTrack track = TimelineTrack;
            ActorTrackGroup group = track == null ? null : track.TrackGroup as ActorTrackGroup;
            return group == null || group.Actor == null ? null : group.Actor.gameObject;
        }
    }

    /// <summary>An item that fires once, when the running time reaches its fire time.</summary>
    public abstract class TimelineEvent : TimelineItem
    {
        internal override void Advance(float previous, float time, float deltaTime)
        {
            if (previous < firetime && time >= firetime)
            {
                Fire();
            }
        }

        internal abstract void Fire();
    }

    /// <summary>An item that triggers at its fire time, updates while it runs and ends after its duration.</summary>
    public abstract class TimelineAction : TimelineItem
    {
        [SerializeField]
        protected float duration = 0f;

        private bool running = false;

        public float Duration
        {
            get { return duration; }
        }

        private float EndTime
        {
            get { return firetime + duration; }
        }

        internal override void Advance(float previous, float time, float deltaTime)
        {
            if (!running && previous < firetime && time >= firetime)
            {
                running = true;
                OnTrigger();
            }
            if (!running)
            {
                return;
            }
            if (time < EndTime)
            {
                OnUpdate(time - firetime, deltaTime);
            }
            else
            {
                OnUpdate(duration, deltaTime);
                running = false;
                OnEnd();
            }
        }

        internal override void Stop()
        {
            if (running)
            {
                running = false;
                OnEnd();
            }
        }

        internal abstract void OnTrigger();
        internal abstract void OnUpdate(float time, float deltaTime);
        internal abstract void OnEnd();
    }

    public abstract class CinemaGlobalEvent : TimelineEvent
    {
        public abstract void Trigger();

        internal override void Fire()
        {
            Trigger();
        }
    }

    public abstract class CinemaGlobalAction : TimelineAction
    {
        public abstract void Trigger();

        public virtual void UpdateTime(float time, float deltaTime)
        {
        }

        public abstract void End();

        internal override void OnTrigger()
        {
            Trigger();
        }

        internal override void OnUpdate(float time, float deltaTime)
        {
            UpdateTime(time, deltaTime);
        }

        internal override void OnEnd()
        {
            End();
        }
    }

    /// <summary>An event on an actor track: it acts on its actor group's actor.</summary>
    public abstract class CinemaActorEvent : TimelineEvent
    {
        public ActorTrackGroup ActorTrackGroup
        {
            get { return TimelineTrack == null ? null : TimelineTrack.TrackGroup as ActorTrackGroup; }
        }

        public abstract void Trigger(GameObject Actor);

        internal override void Fire()
        {
            GameObject actor = TrackActor();
            if (actor != null)
            {
                Trigger(actor);
            }
        }
    }

    public abstract class CinemaActorAction : TimelineAction
    {
        public abstract void Trigger(GameObject Actor);

        public virtual void UpdateTime(GameObject Actor, float time, float deltaTime)
        {
        }

        public abstract void End(GameObject Actor);

        internal override void OnTrigger()
        {
            Trigger(TrackActor());
        }

        internal override void OnUpdate(float time, float deltaTime)
        {
            UpdateTime(TrackActor(), time, deltaTime);
        }

        internal override void OnEnd()
        {
            End(TrackActor());
        }
    }
}
