// Stand-in for CinemaDirector's TimelineTrack and ShotTrack: a track of timeline items (child
// objects), run in the order of their fire times.
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
    public class TimelineTrack : MonoBehaviour
    {
        [SerializeField]
        private int ordinal = -1;

        /// <summary>The running time of the last update; below zero before the first.</summary>
        private float elapsedTime = -1f;

        public int Ordinal
        {
            get { return ordinal; }
        }

        public TrackGroup TrackGroup
        {
            get { return GetComponentInParent<TrackGroup>(); }
        }

        public Cutscene Cutscene
        {
            get { return GetComponentInParent<Cutscene>(); }
        }

        /// <summary>The items in the order of the hierarchy.</summary>
        public TimelineItem[] TimelineItems
        {
            get { return GetComponentsInChildren<TimelineItem>(); }
        }

        public virtual void Initialize()
        {
            elapsedTime = -1f;
            foreach (TimelineItem item in TimelineItems)
            {
                item.Initialize();
            }
        }

        /// <summary>Lets each item act on the stretch of time from the last update to this one.</summary>
        public virtual void UpdateTrack(float time, float deltaTime)
        {
            float previous = elapsedTime;
            elapsedTime = time;
            List<TimelineItem> items = new List<TimelineItem>(TimelineItems);
            // A stable sort: items firing at the same time keep their hierarchy order.
            items = SortByFiretime(items);
            foreach (TimelineItem item in items)
            {
                item.Advance(previous, time, deltaTime);
            }
        }

        public virtual void Stop()
        {
            foreach (TimelineItem item in TimelineItems)
            {
                item.Stop();
            }
            elapsedTime = -1f;
        }

        private static List<TimelineItem> SortByFiretime(List<TimelineItem> items)
        {
            List<TimelineItem> sorted = new List<TimelineItem>();
            foreach (TimelineItem item in items)
            {
                int at = sorted.Count;
                while (at > 0 && sorted[at - 1].Firetime > item.Firetime)
                {
                    at--;
                }
                sorted.Insert(at, item);
            }
            return sorted;
        }
    }

    /// <summary>The director group's track of camera shots.</summary>
    public class ShotTrack : TimelineTrack
    {
    }
}
