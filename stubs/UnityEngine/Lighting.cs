// Stand-in for the Unity engine's baked lighting (LightmapSettings, LightmapData, LightProbes, SphericalHarmonicsL2): the scene's
// lightmaps and probes are kept as set; nothing is lit.
namespace UnityEngine
{
    public class LightmapData
    {
        public Texture2D lightmapLight;
        public Texture2D lightmapDir;
    }

    public class LightProbes : Object
    {
        /// <summary>The probe light at a position: no probes are ever baked here, so it is no light (all coefficients zero).</summary>
        public static void GetInterpolatedProbe(Vector3 position, Renderer renderer, out Rendering.SphericalHarmonicsL2 probe)
        {
            probe = new Rendering.SphericalHarmonicsL2();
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
    /// <summary>Light from all directions as order-2 spherical harmonics: 9 coefficients for each of red, green and blue.</summary>
    public struct SphericalHarmonicsL2
    {
        // Red, green and blue, 9 each; null is all zero.
        float[] m_Coefficients;

        /// <summary>The light coming from each (unit) direction, as the engine evaluates it.</summary>
        public void Evaluate(Vector3[] directions, Color[] results)
        {
            for (int i = 0; i < directions.Length && i < results.Length; i++)
            {
                Vector3 d = directions[i];
                float[] basis =
                {
                    0.282095f, 0.488603f * d.y, 0.488603f * d.z, 0.488603f * d.x,
                    1.092548f * d.x * d.y, 1.092548f * d.y * d.z, 0.315392f * (3f * d.z * d.z - 1f),
                    1.092548f * d.x * d.z, 0.546274f * (d.x * d.x - d.y * d.y),
                };
                float[] rgb = new float[3];
                for (int c = 0; c < 3; c++)
                    for (int k = 0; k < 9; k++)
                        rgb[c] += (m_Coefficients == null ? 0f : m_Coefficients[c * 9 + k]) * basis[k];
                results[i] = new Color(rgb[0], rgb[1], rgb[2], 1f);
            }
        }
    }
}
