using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 场景特效根：the scene's own effects hang under it; it keeps their detail level (1 to 3) and
    /// particle density. Nothing is drawn.
    /// </summary>
    public class SceneVFXRoot : MonoBehaviour
    {
        private int m_lod = 1;
        private float m_particleDensity = 1f;

        public int lod
        {
            get { return m_lod; }
        }

        public float particleDensity
        {
            get { return m_particleDensity; }
            set { m_particleDensity = Mathf.Clamp01(value); }
        }

        public void SetLOD(int lod)
        {
            m_lod = lod;
        }
    }
}
