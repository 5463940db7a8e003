// Stand-in for UnityEngine.AnimationCurve and Keyframe: keys kept, Evaluate does Hermite interpolation between them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Keyframe, this one has no weightedMode or in and out weights, so every
    /// segment that Evaluate builds is an unweighted Hermite cubic.
    /// </summary>
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null)
                foreach (Keyframe k in keys)
                    AddKey(k);
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys.Clear();
                if (value != null)
                    foreach (Keyframe k in value)
                        AddKey(k);
            }
        }

        public int length { get { return m_Keys.Count; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }

        /// <summary>Adds a key in time order; returns its index, or -1 when a key at that time exists.</summary>
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time)
                i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time)
                return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        /// <summary>Adds a key with smooth tangents (the slope between its neighbours).</summary>
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i >= 0)
                for (int j = Math.Max(0, i - 1); j <= Math.Min(m_Keys.Count - 1, i + 1); j++)
                    SmoothTangents(j);
            return i;
        }

        void SmoothTangents(int index)
        {
            if (m_Keys.Count < 2)
                return;
            Keyframe prev = m_Keys[Math.Max(0, index - 1)];
            Keyframe next = m_Keys[Math.Min(m_Keys.Count - 1, index + 1)];
            float slope = next.time == prev.time ? 0f : (next.value - prev.value) / (next.time - prev.time);
            Keyframe k = m_Keys[index];
            k.inTangent = k.outTangent = slope;
            m_Keys[index] = k;
        }

        /// <summary>The curve's value at a time; before the first key and after the last it holds the end value.</summary>
        public float Evaluate(float time)
        {
            // Evaluate has no preWrapMode or postWrapMode to follow. Before the first key and
            // after the last, it always returns the end value, which matches only Unity's default
            // clamping and never loops or ping-pongs.
            if (m_Keys.Count == 0)
                return 0f;
            if (time <= m_Keys[0].time)
                return m_Keys[0].value;
            Keyframe last = m_Keys[m_Keys.Count - 1];
            if (time >= last.time)
                return last.value;
            int i = 1;
            while (m_Keys[i].time < time)
                i++;
            Keyframe a = m_Keys[i - 1], b = m_Keys[i];
            float dt = b.time - a.time;
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2 * t3 - 3 * t2 + 1, h10 = t3 - 2 * t2 + t, h01 = -2 * t3 + 3 * t2, h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }
    }
}
