// Stand-in for the Xffect effect library: the effect object that runs the EffectLayers under it.
// Nothing is drawn; the effect keeps its layers' nodes and its lifetime. It plays from Start or
// Reset until its LifeTime has passed (a negative LifeTime never ends it) and while a layer still
// emits or has live nodes. m_vfxScale speeds it up or slows it down.
using System.Collections.Generic;
using UnityEngine;

namespace Xft
{
    public class XffectComponent : MonoBehaviour
    {
        public float LifeTime = -1.0f;
        public Camera MyCamera;
        public float m_vfxScale = 1.0f;
        /// <summary>The renderers of its meshes: none, since nothing is drawn.</summary>
        public List<MeshRenderer> MeshList = new List<MeshRenderer>();

        EffectLayer[] m_layers;
        float m_elapsedTime;
        bool m_finished;

        public bool IsPlaying { get { return enabled && m_layers != null && !m_finished; } }

        void Start()
        {
            if (m_layers == null)
                Reset();
        }

        public void Reset()
        {
            m_layers = GetComponentsInChildren<EffectLayer>(true);
            m_elapsedTime = 0.0f;
            m_finished = false;
            for (int i = 0; i < m_layers.Length; i++)
                m_layers[i].Init();
        }

        void Update()
        {
            if (m_layers == null || m_finished)
                return;
            float deltaTime = Time.deltaTime * m_vfxScale;
            m_elapsedTime += deltaTime;
            bool alive = false;
            for (int i = 0; i < m_layers.Length; i++)
            {
                if (m_layers[i] != null && m_layers[i].gameObject.activeInHierarchy)
                    alive |= m_layers[i].Advance(deltaTime);
            }
            m_finished = (LifeTime >= 0.0f && m_elapsedTime >= LifeTime) || !alive;
        }
    }
}
