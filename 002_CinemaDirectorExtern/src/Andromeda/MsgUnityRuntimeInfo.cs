/*
 * Declares two field-only message classes whose class names serve as their XML root elements.
 */
namespace Andromeda
{
    public class MsgUnityInfo
    {
        public string version;
    }

    public class MsgUnityRuntimeInfo
    {
        public uint fps;
        public bool isCompiling;
        public bool isPlaying;
        public bool isPaused;
    }
}
