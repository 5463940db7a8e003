// Stand-in for CinemaDirector's Cutscene (the timeline player of the Cinema Director package).
// Like the package's source in the game, it compiles into the Client assembly, beside the
// project's own CinemaDirector files (enums, delegates, DirectorGroup) that it uses.
using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// Plays its track groups (child objects) over the engine's frames: each Update adds
    /// Time.deltaTime to the running time and lets every track trigger, update and end its items;
    /// at the end of its duration it stops and raises CutsceneFinished.
    /// </summary>
    public class Cutscene : MonoBehaviour
    {
        [SerializeField]
        private float duration = 30f;

        [SerializeField]
        private float playbackSpeed = 1f;

        [SerializeField]
        private bool isLooping = false;

        private float runningTime = 0f;
        private bool playing = false;
        private bool paused = false;
        private bool initialized = false;

        public event CutsceneHandler CutsceneFinished;

        public TrackGroup[] TrackGroups
        {
            get { return GetComponentsInChildren<TrackGroup>(); }
        }

        public TrackGroup[] GetTrackGroups()
        {
            return TrackGroups;
        }

        /// <summary>Starts from the beginning, or resumes where Pause left off.</summary>
        public void Play()
        {
            if (playing)
            {
                paused = false;
                return;
            }
            if (!initialized)
            {
                foreach (TrackGroup group in TrackGroups)
                {
                    group.Initialize();
                }
                initialized = true;
            }
            runningTime = 0f;
            playing = true;
            paused = false;
        }

        public void Pause()
        {
            if (playing)
            {
                paused = true;
            }
        }

        /// <summary>Ends every running action, rewinds, and raises CutsceneFinished.</summary>
        public void Stop()
        {
            foreach (TrackGroup group in TrackGroups)
            {
                group.Stop();
            }
            runningTime = 0f;
            playing = false;
            paused = false;
            if (CutsceneFinished != null)
            {
                CutsceneFinished(this, new CutsceneEventArgs());
            }
        }

        void Update()
        {
            if (playing && !paused)
            {
                UpdateCutscene(Time.deltaTime);
            }
        }

        /// <summary>Advances the timeline by deltaTime (scaled by the playback speed).</summary>
        private void UpdateCutscene(float deltaTime)
        {
            float step = deltaTime * playbackSpeed;
            runningTime = Mathf.Min(runningTime + step, duration);
            foreach (TrackGroup group in TrackGroups)
            {
                group.UpdateTrackGroup(runningTime, step);
            }
            if (playing && runningTime >= duration)
            {
                if (isLooping)
                {
                    foreach (TrackGroup group in TrackGroups)
                    {
                        group.Stop();
                    }
                    runningTime = 0f;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
