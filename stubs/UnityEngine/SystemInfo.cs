// Stand-in for UnityEngine.SystemInfo: values read from the runtime where it has them; there is no GPU.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static int processorCount { get { return System.Environment.ProcessorCount; } }
        public static bool supports3DTextures { get { return false; } }
    }
}
