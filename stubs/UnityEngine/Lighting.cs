// Stand-in for the Unity engine's baked lighting (LightmapSettings, LightmapData, LightProbes, SphericalHarmonicsL2):
// the scene's lightmaps and probes are kept as set and a probe is read back from the nearest one; nothing is lit.
namespace UnityEngine
{
    public class LightmapData
    {
        public Texture2D lightmapLight;
        public Texture2D lightmapDir;
    }

    public class LightProbes : Object
    {
        public Vector3[] positions = new Vector3[0];
        public Rendering.SphericalHarmonicsL2[] bakedProbes = new Rendering.SphericalHarmonicsL2[0];

        /// <summary>
        /// The probe of the scene's light probes (LightmapSettings.lightProbes) nearest to the
        /// position; a zero probe (no light) when the scene has none.
        /// </summary>
        public static void GetInterpolatedProbe(Vector3 position, Renderer renderer, out Rendering.SphericalHarmonicsL2 probe)
        {
            probe = new Rendering.SphericalHarmonicsL2();
            LightProbes probes = LightmapSettings.lightProbes;
            if (probes == null)
                return;
            float best = float.MaxValue;
            for (int i = 0; i < probes.positions.Length && i < probes.bakedProbes.Length; i++)
            {
                float distance = (probes.positions[i] - position).sqrMagnitude;
                if (distance < best)
                {
                    best = distance;
                    probe = probes.bakedProbes[i];
                }
            }
        }
    }

    public static class LightmapSettings
    {
        static LightmapData[] s_Lightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return s_Lightmaps; }
            set { s_Lightmaps = value ?? new LightmapData[0]; }
        }

        public static LightProbes lightProbes { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Third-order spherical harmonics of one probe: 9 coefficients for each of red, green and blue.
    /// </summary>
    public struct SphericalHarmonicsL2
    {
        private float[] m_coefficients;

        public float this[int rgb, int coefficient]
        {
            get { return m_coefficients == null ? 0f : m_coefficients[rgb * 9 + coefficient]; }
            set
            {
                if (m_coefficients == null)
                    m_coefficients = new float[27];
                m_coefficients[rgb * 9 + coefficient] = value;
            }
        }

        /// <summary>
        /// The light arriving from each direction: the real spherical harmonics basis weighted by the coefficients.
        /// </summary>
        public void Evaluate(Vector3[] directions, Color[] results)
        {
            for (int i = 0; i < directions.Length && i < results.Length; i++)
            {
                Vector3 d = directions[i];
                float[] basis =
                {
                    0.282095f,
                    0.488603f * d.y, 0.488603f * d.z, 0.488603f * d.x,
                    1.092548f * d.x * d.y, 1.092548f * d.y * d.z, 0.315392f * (3f * d.z * d.z - 1f),
                    1.092548f * d.x * d.z, 0.546274f * (d.x * d.x - d.y * d.y),
                };
                float[] rgb = new float[3];
                for (int c = 0; c < 3; c++)
                    for (int k = 0; k < 9; k++)
                        rgb[c] += this[c, k] * basis[k];
                results[i] = new Color(rgb[0], rgb[1], rgb[2], 1f);
            }
        }
    }
}
