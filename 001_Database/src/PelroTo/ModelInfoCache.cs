using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 模型信息缓存：a model's renderers, particle systems and sub-skin slots, collected once so
    /// they need not be searched for again. The effect detail settings are kept here for all models.
    /// </summary>
    public class ModelInfoCache : MonoBehaviour
    {
        public static int modelVfxLOD = 0;
        public static float particleDensity = 1f;

        public Renderer[] m_mainRenderers;
        public ParticleSystem[] m_particleSystems;
        public Transform[] m_subSlots;

        void Awake()
        {
            if (m_mainRenderers == null)
                Reset();
        }

        /// <summary>
        /// Collects the model's parts again.
        /// </summary>
        public void Reset()
        {
            m_mainRenderers = GetComponentsInChildren<Renderer>(true);
            m_particleSystems = GetComponentsInChildren<ParticleSystem>(true);
            List<Transform> slots = new List<Transform>();
            foreach (Transform t in GetComponentsInChildren<Transform>(true)) {
                if (t != transform && t.name.StartsWith(SlotTool.SlotPrefix))
                    slots.Add(t);
            }
            m_subSlots = slots.ToArray();
        }
    }
}
