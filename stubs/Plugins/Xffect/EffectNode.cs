// Stand-in for the Xffect effect library: one particle of an EffectLayer. It keeps its age, its
// lifetime and the rotation and UV state the project's affectors change; nothing is drawn.
using UnityEngine;

namespace Xft
{
    public class EffectNode
    {
        public EffectLayer Owner;
        public Transform ClientTransform;
        public float RotateAngle;
        public Vector2 LowerLeftUV;
        public Vector2 UVDimensions = Vector2.one;

        float m_elapsedTime;
        float m_lifeTime;

        public EffectNode(EffectLayer owner)
        {
            Owner = owner;
        }

        public float GetElapsedTime() { return m_elapsedTime; }

        public float GetLifeTime() { return m_lifeTime; }

        internal void Emit(Transform client, float lifeTime)
        {
            ClientTransform = client;
            m_lifeTime = lifeTime;
            m_elapsedTime = 0.0f;
            RotateAngle = 0.0f;
            LowerLeftUV = Vector2.zero;
            UVDimensions = Vector2.one;
        }

        /// <summary>False once its lifetime has passed (a negative lifetime never ends).</summary>
        internal bool Age(float deltaTime)
        {
            m_elapsedTime += deltaTime;
            return m_lifeTime < 0.0f || m_elapsedTime < m_lifeTime;
        }
    }
}
