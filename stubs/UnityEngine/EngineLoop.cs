// Part of the engine stand-in: the frame loop that the engine itself would run. RunFrame runs one frame
// (Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, pending
// Destroys); Reset clears the scene for tests; DataFolder/ResourcesFolder say where files live.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_RealtimeOffset;
        static float s_LastFrameRealtime;
        static float s_FixedAccumulator;
        static bool s_QuitSent;
        internal static float s_LevelLoadTime;

        static string s_DataFolder;
        static string s_ResourcesFolder;

        // Set by Application.Quit; the host reads it and stops running frames.
        public static bool quitRequested;

        public static string DataFolder
        {
            get
            {
                if (s_DataFolder == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_DATA_DIR");
                    s_DataFolder = !string.IsNullOrEmpty(env) ? env : Path.Combine(Directory.GetCurrentDirectory(), "unity-data");
                }
                return s_DataFolder;
            }
            set { s_DataFolder = value; PlayerPrefs.Forget(); }
        }

        public static string ResourcesFolder
        {
            get
            {
                if (s_ResourcesFolder == null) s_ResourcesFolder = Environment.GetEnvironmentVariable("UNITY_RESOURCES_DIR") ?? "";
                return s_ResourcesFolder;
            }
            set { s_ResourcesFolder = value; Resources.Forget(); }
        }

        // Real time since start, never behind the frame clock (so frames run faster than real time still advance it).
        internal static float Realtime() => (float)(s_Clock.Elapsed.TotalSeconds + s_RealtimeOffset);

        internal static void Register(MonoBehaviour behaviour)
        {
            if (!s_Behaviours.Contains(behaviour)) s_Behaviours.Add(behaviour);
        }

        internal static void Unregister(MonoBehaviour behaviour) => s_Behaviours.RemoveAll(b => ReferenceEquals(b, behaviour));

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_PendingDestroys.Add(new KeyValuePair<Object, float>(obj, delay > 0f ? Time.s_Time + delay : float.NegativeInfinity));
        }

        static bool Runs(MonoBehaviour b) => !b.m_Destroyed && b.m_OnEnableCalled && b.gameObject != null && b.gameObject.activeInHierarchy;

        public static void RunFrame(float deltaTime)
        {
            if (deltaTime < 0f) deltaTime = 0f;
            float realtime = Realtime();
            // In Unity, realtimeSinceStartup is wall-clock time only. Here the offset keeps it at
            // least as far along as the summed deltaTimes: ten RunFrame(0.1f) calls that take 0.01
            // s of wall time still move Realtime() by 1 s.
            if (realtime < s_LastFrameRealtime + deltaTime) s_RealtimeOffset += s_LastFrameRealtime + deltaTime - realtime;
            s_LastFrameRealtime = Realtime();

            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = deltaTime;
            Time.s_UnscaledTime += deltaTime;
            Time.s_DeltaTime = deltaTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            RunStarts();

            // deltaTime is used as given, with no cap like Unity's Time.maximumDeltaTime. So
            // RunFrame(1f) at timeScale 1 with fixedDeltaTime 0.02 runs 50 FixedUpdate steps in
            // that one frame.
            s_FixedAccumulator += Time.s_DeltaTime;
            while (Time.fixedDeltaTime > 0f && s_FixedAccumulator >= Time.fixedDeltaTime)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    foreach (MonoBehaviour b in s_Behaviours.ToArray())
                        if (Runs(b)) Messages.SendEvent(b, "FixedUpdate");
                    ResumeCoroutines(Coroutine.Phase.FixedUpdate);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }

            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (Runs(b) && b.m_Started) Messages.SendEvent(b, "Update");

            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed) b.RunInvokes();
            ResumeCoroutines(Coroutine.Phase.Update);

            RunStarts();
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (Runs(b) && b.m_Started) Messages.SendEvent(b, "LateUpdate");

            ResumeCoroutines(Coroutine.Phase.EndOfFrame);
            // Destroy takes effect here after the end-of-frame coroutines. Unity carries it out
            // after the Update loop and before rendering, so a WaitForEndOfFrame step here can
            // still reach objects destroyed earlier in the same frame.
            RunPendingDestroys();
            SceneManagement.SceneManager.LoadPending();

            if (quitRequested && !s_QuitSent)
            {
                s_QuitSent = true;
                foreach (MonoBehaviour b in s_Behaviours.ToArray())
                    if (!b.m_Destroyed) Messages.SendEvent(b, "OnApplicationQuit");
                PlayerPrefs.Save();
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !Runs(b)) continue;
                b.m_Started = true;
                Messages.SendEvent(b, "Start");
            }
        }

        static void ResumeCoroutines(Coroutine.Phase phase)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Destroyed || b.m_Coroutines.Count == 0) continue;
                foreach (Coroutine c in b.m_Coroutines.ToArray()) c.Resume(phase);
            }
        }

        static void RunPendingDestroys()
        {
            for (int i = 0; i < s_PendingDestroys.Count; i++)
            {
                KeyValuePair<Object, float> entry = s_PendingDestroys[i];
                if (entry.Value > Time.s_Time) continue;
                s_PendingDestroys.RemoveAt(i--);
                Object.DestroyImmediate(entry.Key);
            }
        }

        // Sends OnApplicationPause/OnApplicationFocus to every behaviour (for the host, when the app is paused or resumed).
        public static void SendApplicationPause(bool paused) => SendToAll("OnApplicationPause", paused);
        public static void SendApplicationFocus(bool focused) => SendToAll("OnApplicationFocus", focused);

        static void SendToAll(string message, object value)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, message, value);
        }

        // Destroys every scene object except DontDestroyOnLoad ones (a scene change).
        internal static void ClearScene()
        {
            foreach (GameObject go in GameObject.SceneObjects())
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad) go.DestroyNow();
            s_LevelLoadTime = Time.s_Time;
        }

        // Destroys every object and resets the clock (for tests).
        public static void Reset()
        {
            foreach (GameObject go in GameObject.SceneObjects())
                if (!go.m_Destroyed && go.transform.parent == null) go.DestroyNow();
            s_Behaviours.Clear();
            s_PendingDestroys.Clear();
            Time.Reset();
            s_FixedAccumulator = 0f;
            s_LevelLoadTime = 0f;
            s_LastFrameRealtime = Realtime();
            quitRequested = false;
            s_QuitSent = false;
            Resources.Forget();
            PlayerPrefs.Forget();
            SceneManagement.SceneManager.Reset();
        }
    }
}
