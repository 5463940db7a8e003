// Stand-in for the Unity engine's animation (Animation, AnimationState, AnimationClip, Animator, AnimatorStateInfo,
// WrapMode and the animation enums): clips and states are kept, Play/Stop set which state plays; nothing animates.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public class AnimationClip : Object
    {
        public float length;
        public float frameRate = 60f;
        public WrapMode wrapMode;
        public bool legacy = true;

        /// <summary>Poses nothing: there is no skeleton to pose.</summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public bool enabled;
        public float weight;
        public int layer;
        public float speed = 1f;
        public float time;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;

        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? speed / length : 0f; }
            set { speed = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip;
        public bool playAutomatically = true;
        public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;

        WrapMode m_WrapMode;
        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; foreach (AnimationState s in m_States) s.wrapMode = value; }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.name == name)
                        return s;
                return null;
            }
        }

        public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States)
                    if (s.enabled)
                        return true;
                return false;
            }
        }

        public int GetClipCount() { return m_States.Count; }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s != null ? s.clip : null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
                return;
            RemoveClip(newName);
            m_States.Add(new AnimationState { name = newName, clip = clip, wrapMode = m_WrapMode != WrapMode.Default ? m_WrapMode : clip.wrapMode });
        }

        public void RemoveClip(string clipName) { m_States.RemoveAll(s => s.name == clipName); }
        public void RemoveClip(AnimationClip clip) { m_States.RemoveAll(s => s.clip == clip); }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled;
        }

        /// <summary>Plays the default clip; false when there is none.</summary>
        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        /// <summary>Makes that state the playing one from its start; false when no clip has that name.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState target = this[animation];
            if (target == null)
                return false;
            foreach (AnimationState s in m_States)
                if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer))
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            target.enabled = true;
            target.weight = 1f;
            target.time = 0f;
            return true;
        }

        /// <summary>
        /// The fadeLength argument is ignored here and the state switches at once, unlike Unity,
        /// which blends the weights over fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        /// <summary>Plays the state at once (QueueMode.PlayNow) and returns it; null when no clip has that name.</summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            // The queue and fadeLength arguments are ignored and the named state itself is
            // returned, unlike Unity, which with CompleteOthers waits for other states to finish
            // and returns a new queued copy.
            return Play(animation, mode) ? this[animation] : null;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        /// <summary>Poses nothing: there is no skeleton.</summary>
        public void Sample() { }
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
        /// <summary>
        /// This gives the same value as nameHash, unlike Unity, where nameHash hashes the full
        /// layer-qualified path and shortNameHash hashes only the state name.
        /// </summary>
        public int shortNameHash { get { return nameHash; } }
        public float normalizedTime { get; internal set; }
        /// <summary>Whether the state's motion loops: no controller motion is known here, so false.</summary>
        public bool loop { get; internal set; }
    }

    public class Animator : Behaviour
    {
        int m_State;

        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        public static int StringToHash(string name)
        {
            // A stable hash of the name (the engine uses CRC32 of the name).
            uint crc = 0xFFFFFFFF;
            foreach (char ch in name ?? "")
            {
                crc ^= (byte)ch;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return (int)(crc ^ 0xFFFFFFFF);
        }

        public void Play(string stateName) { m_State = StringToHash(stateName); }
        public void Play(int stateNameHash) { m_State = stateNameHash; }
        /// <summary>
        /// The layer and normalizedTime arguments are ignored in this stub, unlike Unity, which
        /// starts the state on that layer at that point.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { m_State = stateNameHash; }
        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The layerIndex argument is ignored and normalizedTime stays 0, unlike Unity, where
            // normalizedTime advances as the state plays.
            return new AnimatorStateInfo { nameHash = m_State };
        }
    }
}
