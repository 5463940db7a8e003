// Stand-in for UnityEngine.QualitySettings and ColorSpace: the engine's default quality level names and the
// chosen level, kept; nothing is rendered.
namespace UnityEngine
{
    public enum ColorSpace
    {
        Uninitialized = -1,
        Gamma = 0,
        Linear = 1,
    }

    public static class QualitySettings
    {
        public static string[] names { get; set; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static ColorSpace activeColorSpace { get { return ColorSpace.Gamma; } }

        static int s_Level = 3;

        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index >= 0 && index < names.Length)
                s_Level = index;
        }
    }
}
