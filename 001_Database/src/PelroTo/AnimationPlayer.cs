/*
 * Drives a Unity legacy Animation component: it plays, cross-fades, samples and queries named
 * clips, and it tracks the current clip's AnimationState plus the parameters of the last Play.
 * Playback speed is the product of three factors: the per-clip speed recorded in
 * m_playingAnimationDefine, the base factor m_animSpeed, and a multiplier stack held in
 * ModSpeedStack, in which a freeze is a pushed zero. The constructor only creates the define, so
 * Initialize(Animation) must supply a component before any method that dereferences m_animation
 * without a null check. GetAllStates and ApplyAllStates let a set of states be captured and
 * reapplied by name, and CopyAnimationSpeedInfo carries the speed factors across.
 */
using UnityEngine;
using System.Collections.Generic;


namespace PelroTo
{
    /// <summary>
    /// Holds up to four speed multipliers and caches their product; a null list stands for "no
    /// modifiers" and gives a product of 1.0.
    /// </summary>
    internal class ModSpeedStack
    {
        /// <summary>
        /// Created lazily by Add and set back to null by Remove once it empties.
        /// </summary>
        private List<float> m_valueStack;
        /// <summary>
        /// Cached product read by value; Reset can set it to any number, which stays in place until
        /// the next Add or Remove recomputes it.
        /// </summary>
        private float m_curValue = 1.0f;
        public float value { get { return m_curValue; } }
        /// <summary>
        /// Builds a new list instead of sharing the other's, so later Add or Remove calls on either
        /// stack do not affect the other.
        /// </summary>
        public void CopyFrom(ModSpeedStack other)
        {
            m_curValue = other.m_curValue;
            m_valueStack = null;
            if (other.m_valueStack != null)
            {
                m_valueStack = new List<float>(other.m_valueStack.Count);
                for (int i = 0; i < other.m_valueStack.Count; ++i)
                {
                    m_valueStack.Add(other.m_valueStack[i]);
                }
            }
        }
        /// <summary>
        /// Recomputes the product from scratch each time. For example, [0.5, 2, 0] gives 0, and
        /// after the 0 is removed [0.5, 2] gives 1.0.
        /// </summary>
        public float UpdateValue()
        {
            m_curValue = 1.0f;
            if (m_valueStack != null)
            {
                for (int i = 0; i < m_valueStack.Count; ++i)
                {
                    m_curValue *= m_valueStack[i];
                }
            }
            return m_curValue;
        }
        public float Add(float speed)
        {
            if (m_valueStack == null)
            {
                m_valueStack = new List<float>();
            }
            // A fifth push is dropped without error, and the caller gets back the unchanged
            // product.
            if (m_valueStack.Count < 4) m_valueStack.Add(speed);
            return UpdateValue();
        }
        public float Remove(float speed)
        {
            if (m_valueStack != null)
            {
                // List.Remove takes out only the first equal entry, so two pushed zeros need two
                // removes; removing a value that is not present leaves the list as it was.
                m_valueStack.Remove(speed);
                if (m_valueStack.Count == 0)
                {
                    m_valueStack = null;
                }
            }
            return UpdateValue();
        }
        public void Reset(float value)
        {
            // Drops every modifier but keeps the given value as the cached product.
            m_curValue = value;
            m_valueStack = null;
        }
    }
    public class AnimationPlayer
    {
        public const float DefaultCrossFadeTime = 0.1f;
        public const float DefaultPlayingSpeed = 1.0f;
        /// <summary>
        /// Base factor set by SetAnimationSpeed; it is multiplied with the modifier product and the
        /// per-clip speed.
        /// </summary>
        private float m_animSpeed = 1.0f;
        private ModSpeedStack m_modSpeed = new ModSpeedStack();
        public UnityEngine.Animation m_animation;
        /// <summary>
        /// State of the clip started by the last Play; several methods fill it lazily from
        /// m_playingAnimationDefine.name when it is null.
        /// </summary>
        private AnimationState m_animationState;
        /// <summary>
        /// Parameters of the last Play; its speed is the per-clip factor before base and modifiers
        /// are applied.
        /// </summary>
        private AnimationDefine m_playingAnimationDefine;
        /// <summary>
        /// Leaves out the per-clip speed, so it equals the clip's speed only when that factor is
        /// 1.0.
        /// </summary>
        public float baseSpeed { get { return m_animSpeed * m_modSpeed.value; } }
        private float ApplyModSpeed(float speed)
        {
            return m_modSpeed.Add(speed);
        }
        private float RemoveModSpeed(float speed)
        {
            return m_modSpeed.Remove(speed);
        }
        public void CopyAnimationSpeedInfo(AnimationPlayer other)
        {
            m_animSpeed = other.m_animSpeed;
            m_modSpeed.CopyFrom(other.m_modSpeed);
        }
        public bool SetAnimationSpeed(float speed)
        {
            // Clears all modifiers, including an active freeze, and sets the modifier value back to
            // 1.0.
            m_modSpeed.Reset(1.0f);
            if (m_animSpeed != speed)
            {
                m_animSpeed = speed;
                if (m_animationState != null)
                {
                    // The modifier is 1.0 here after the reset, so a define speed of 1.5 and a new
                    // speed of 2 put 3.0 on the state.
                    m_animationState.speed = m_playingAnimationDefine.speed * m_animSpeed * m_modSpeed.value;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Pushes or removes a zero multiplier, then writes the recomputed speed onto the tracked
        /// state and onto every enabled state of the component.
        /// </summary>
        public bool Freeze(bool enable)
        {
            if (m_animationState != null)
            {
                if (enable)
                {
                    // Each enable pushes another zero, so nested freezes need the same number of
                    // disables; once four entries are held, further pushes are dropped.
                    ApplyModSpeed(0f);
                }
                else
                {
                    RemoveModSpeed(0f);
                }

                // With a zero in the stack the product is 0 and the clips stop advancing; a NaN or
                // infinite result falls back to 1.0.
                float speed = m_playingAnimationDefine.speed * m_animSpeed * m_modSpeed.value;
                if (float.IsNaN(speed) || float.IsInfinity(speed))
                {
                    speed = 1.0f;
                }
                m_animationState.speed = speed;

                // Enumerating the Animation yields its states; disabled states keep whatever speed
                // they had before.
                foreach (AnimationState state in m_animation)
                {
                    if (state != null && state.enabled)
                    {
                        state.speed = speed;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Reports AlwaysAnimate and ignores writes while no component is attached.
        /// </summary>
        public AnimationCullingType cullingType
        {
            get
            {
                if (m_animation != null)
                {
                    return m_animation.cullingType;
                }
                return AnimationCullingType.AlwaysAnimate;
            }
            set
            {
                if (m_animation != null)
                {
                    m_animation.cullingType = value;
                }
            }
        }
        public AnimationPlayer()
        {
            Initialize();
        }

        /// <summary>
        /// Reset runs first, so a state or clip name left over from an earlier component is not
        /// used with the new one.
        /// </summary>
        public void Initialize(UnityEngine.Animation animationComponent)
        {
            Reset();
            m_animation = animationComponent;
            if (m_animation != null)
            {
                m_animation.enabled = true;
            }
        }

        /// <summary>
        /// Creates the define that Reset and the playing methods depend on; the constructor calls
        /// this overload.
        /// </summary>
        public void Initialize()
        {
            m_playingAnimationDefine = new AnimationDefine();
            m_playingAnimationDefine.Reset();
        }

        public void Reset()
        {
            m_animation = null;
            m_animationState = null;
            m_playingAnimationDefine.Reset();
        }

        /// <summary>
        /// Scales the raw length by the base factor and modifiers, but not by the per-clip speed. A
        /// 2 s clip with base 1 and modifier 0.5 reports 4 s; while frozen the factor is 0 and the
        /// raw length comes back. A missing component or clip gives 0.
        /// </summary>
        public float GetClipLength(string name)
        {
            if (m_animation != null)
            {
                AnimationClip clip = m_animation.GetClip(name);
                if (clip != null)
                {
                    float baseSpeed = m_animSpeed * m_modSpeed.value;
                    if (baseSpeed != 0)
                    {
                        return clip.length / baseSpeed;
                    }
                    return clip.length;
                }
            }
            return 0.0f;
        }

        /// <summary>
        /// Looks for a registered clip; CheckAnimation looks for a state by that name instead.
        /// </summary>
        public bool HasClip(string name)
        {
            if (m_animation == null)
            {
                return false;
            }
            var state = m_animation.GetClip(name);
            if (state == null)
            {
                return false;
            }
            return true;
        }
        public bool AddClip(AnimationClip clip, string animationName)
        {
            // Rejects a missing component, a null clip, or an empty name before registering.
            if (m_animation == null || clip == null || string.IsNullOrEmpty(animationName)) return false;
            m_animation.AddClip(clip, animationName);
            return true;
        }
        /// <summary>
        /// Treats a missing state as finished. Because normalizedTime keeps rising on looping
        /// clips, this is true once the first cycle completes.
        /// </summary>
        public bool IsAnimationEnd()
        {
            if (m_animationState == null)
            {
                m_animationState = m_animation[m_playingAnimationDefine.name];
            }
            if (m_animationState == null)
            {
                return true;
            }

            return m_animationState.normalizedTime >= 1.0f;
        }
        public WrapMode AnimationWrapMode()
        {
            if (m_animationState != null)
            {
                return m_animationState.wrapMode;
            }
            return WrapMode.Default;
        }

        public bool ChangeCurrentAnimationWrapMode(WrapMode wrapMode)
        {
            if (m_animationState != null)
            {
                m_animationState.wrapMode = wrapMode;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Play relies on this check as its guard, which also covers a missing component.
        /// </summary>
        public bool CheckAnimation(string name)
        {
            if (m_animation == null)
            {
                return false;
            }
            if (m_animation[name] == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A tracked state counts only while enabled; the name lookup for a queued play runs only
        /// when no state is tracked.
        /// </summary>
        public AnimationState GetCurrentPlayingAnimationState()
        {
            if (m_animationState != null)
            {
                if (m_animationState.enabled)
                {
                    return m_animationState;
                }
            }
            else if (m_playingAnimationDefine.queueMode && m_animation != null)
            {
                var state = m_animation[m_playingAnimationDefine.name];
                if (state != null && state.enabled)
                {
                    return state;
                }
            }
            return null;
        }

        public string GetCurrentPlayingAnimation()
        {
            var state = GetCurrentPlayingAnimationState();
            if (state != null)
            {
                // Returns the clip's name, which can differ from the state's name when a clip was
                // added under another name.
                return state.clip.name;
            }
            return string.Empty;
        }

        public AnimationState GetAnimationState(string name)
        {
            if (m_animation != null)
                return m_animation[name];
            return null;
        }

        public bool IsPlaying()
        {
            // Without a component or a tracked state there is nothing to report as playing.
            if (m_animation == null || m_animationState == null)
            {
                return false;
            }
            else
            {
                // 动画时间为0并且还没有开始播放，说明这个动画还没有驱动过
                if (m_animationState.time == 0 && !m_animation.isPlaying)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsPlaying(string animName)
        {
            if (m_animation == null)
            {
                return false;
            }
            return m_animation.IsPlaying(animName);
        }

        public bool IsReady()
        {
            return m_animation != null;
        }

        /// <summary>
        /// Sets Once on the whole component and stops every state; it needs a component and returns
        /// true in every case.
        /// </summary>
        public bool ForceAnimationEnd()
        {
            m_animation.wrapMode = WrapMode.Once;
            m_animation.Stop();
            return true;
        }


        /// <summary>
        /// Lists every state currently on the component, in enumeration order; it needs a
        /// component.
        /// </summary>
        public List<AnimationState> GetAllStates()
        {
            List<AnimationState> states = new List<AnimationState>();
            foreach (AnimationState state in m_animation)
            {
                states.Add(state);
            }
            return states;
        }

        /// <summary>
        /// Copies each listed state's settings onto the state of the same name here, then repeats
        /// the copy for states whose name differs from their clip's name, this time onto the state
        /// named after the clip. Looping states other than curPlaying become Once, so they stop at
        /// the end of their current cycle instead of looping in the background.
        /// </summary>
        public void ApplyAllStates(List<AnimationState> states, string curPlaying)
        {
            List<AnimationState> group = null;
            for (int i = 0; i < states.Count; ++i)
            {
                AnimationState state = states[i];
                // A state whose name differs from its clip's name is saved for the second pass,
                // which targets the state named after the clip.
                if (state.name != state.clip.name)
                {
                    if (group == null)
                    {
                        group = new List<AnimationState>();
                    }
                    group.Add(state);
                }
                AnimationState newState = m_animation[state.name];
                if (newState != null)
                {
                    newState.blendMode = state.blendMode;
                    newState.enabled = state.enabled;
                    newState.layer = state.layer;
                    newState.normalizedSpeed = state.normalizedSpeed;
                    // Only the fraction within one cycle is kept; 2.25 becomes 0.25.
                    newState.normalizedTime = state.normalizedTime % 1.0f;
                    newState.weight = state.weight;
                    newState.wrapMode = state.wrapMode;
                    if (float.IsNaN(state.speed) || float.IsInfinity(state.speed))
                    {
                        // The guard also writes 1.0 back into the source state before copying it.
                        state.speed = 1.0f;
                    }
                    newState.speed = state.speed;
                    if (!string.IsNullOrEmpty(curPlaying) && curPlaying != state.name)
                    {
                        if (newState.wrapMode == WrapMode.Loop)
                        {
                            newState.wrapMode = WrapMode.Once;
                        }
                    }
                }
            }
            // Second pass over the saved states, keyed by clip name instead of state name.
            if (group != null)
            {
                states = group;
                for (int i = 0; i < states.Count; ++i)
                {
                    AnimationState state = states[i];
                    AnimationState newState = m_animation[state.clip.name];
                    if (newState != null)
                    {
                        newState.blendMode = state.blendMode;
                        newState.enabled = state.enabled;
                        newState.layer = state.layer;
                        newState.wrapMode = state.wrapMode;
                        newState.normalizedSpeed = state.normalizedSpeed;
                        newState.normalizedTime = state.normalizedTime % 1.0f;
                        newState.weight = state.weight;
                        if (float.IsNaN(state.speed) || float.IsInfinity(state.speed))
                        {
                            state.speed = 1.0f;
                        }
                        newState.speed = state.speed;
                        if (!string.IsNullOrEmpty(curPlaying) && curPlaying != state.clip.name)
                        {
                            if (newState.wrapMode == WrapMode.Loop)
                            {
                                newState.wrapMode = WrapMode.Once;
                            }
                        }
                    }
                }
            }
            // Records curPlaying, with null stored as empty; m_animationState is not changed, so
            // lazy lookups by this name run only while it is null.
            m_playingAnimationDefine.name = curPlaying ?? string.Empty;
        }
        /// <summary>
        /// Poses the component's GameObject at a fraction of the clip length without advancing the
        /// state; 0.5 on a 3 s clip samples at 1.5 s.
        /// </summary>
        public void SampleAnimation(float percent)
        {
            if (m_animationState == null)
            {
                m_animationState = m_animation[m_playingAnimationDefine.name];
            }
            if (m_animationState != null)
            {
                m_animationState.clip.SampleAnimation(m_animation.gameObject, m_animationState.length * percent);
            }
        }

        /// <summary>
        /// Moving time to the full length brings normalizedTime to 1, so IsAnimationEnd then
        /// reports true.
        /// </summary>
        public bool PlayToEnd()
        {
            if (m_animationState == null)
            {
                m_animationState = m_animation[m_playingAnimationDefine.name];
            }

            if (m_animationState != null)
            {
                m_animationState.time = m_animationState.length;
            }
            return true;
        }


        /// <summary>
        /// Starts the define's clip from the beginning, using its wrap mode, fade and speed.
        /// </summary>
        public void Play(AnimationDefine animationDefine)
        {
            Play(animationDefine.name, animationDefine.wrapMode, animationDefine.isCrossFade, animationDefine.crossFadeTime,
                animationDefine.speed, 0);
        }

        /// <summary>
        /// Takes a per-clip factor but does not store it in the define, so Freeze and
        /// SetAnimationSpeed later recompute from the define's older speed.
        /// </summary>
        public bool SetCurrentSpeed(float speed)
        {
            if (m_animationState != null)
            {
                m_animationState.speed = speed * m_animSpeed * m_modSpeed.value;
                return true;
            }
            return false;
        }

        //重算动画帧。编辑器运行时，修改了模型的资源后，需要重新调用Sample来重新计算动画的播放帧
        public void Sample()
        {
            m_animation.Sample();
        }

        public bool Play(string animationName, WrapMode wrapMode = WrapMode.Default, bool isCrossFade = true,
            float crossFadeTime = 0.2f, float speed = 1.0f, float normalizedTime = 0.0f)
        {
            if (!CheckAnimation(animationName))
            {
                return false;
            }
            // Bad input speed falls back to 1.0 before it is combined with the other factors.
            if (float.IsNaN(speed) || float.IsInfinity(speed))
            {
                speed = 1.0f;
            }

            // A speed of 1.5 with base 2 and modifier 1 gives 3.0; while frozen the product is 0.
            float playSpeed = speed * m_animSpeed * m_modSpeed.value;
            if (float.IsNaN(playSpeed) || float.IsInfinity(playSpeed))
            {
                playSpeed = 1.0f;
            }
            AnimationState oldState = m_animationState;
            if (!isCrossFade)
            {
                m_playingAnimationDefine.queueMode = false;
                m_animation.Play(animationName);
                m_animationState = m_animation[animationName];
            }
            else
            {
                // Replaying the clip that is already running goes through CrossFadeQueued with
                // PlayNow, which returns a separate state for the new playback; the old one is set
                // to Once so it ends instead of looping.
                if (oldState != null && oldState.enabled && oldState.clip.name == animationName)
                {
                    oldState.speed = playSpeed;
                    oldState.wrapMode = WrapMode.Once;
                    m_animationState = m_animation.CrossFadeQueued(animationName, crossFadeTime, QueueMode.PlayNow,
                        PlayMode.StopSameLayer);
                    m_playingAnimationDefine.queueMode = true;
                }
                else
                {
                    // A different clip that is fading out is given the new speed as well.
                    if (oldState != null && oldState.enabled)
                    {
                        oldState.speed = playSpeed;
                    }
                    m_playingAnimationDefine.queueMode = false;
                    m_animation.CrossFade(animationName, crossFadeTime, PlayMode.StopSameLayer);
                    m_animationState = m_animation[animationName];
                }
            }

            // Written after the play call, so these values override what Play or CrossFade left on
            // the state.
            m_animationState.speed = playSpeed;
            m_animationState.normalizedTime = normalizedTime;
            m_animationState.wrapMode = wrapMode;

            m_playingAnimationDefine.name = animationName;
            m_playingAnimationDefine.wrapMode = wrapMode;
            m_playingAnimationDefine.isCrossFade = isCrossFade;
            m_playingAnimationDefine.normalizedTime = normalizedTime;
            // Stores the sanitized per-clip factor rather than playSpeed, so later recomputation
            // multiplies by base and modifiers only once.
            m_playingAnimationDefine.speed = speed;

            return true;
        }
    }
}
