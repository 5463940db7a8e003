// Stand-in for the Unity engine's baked lighting (LightmapSettings, LightmapData, LightProbes): the scene's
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
