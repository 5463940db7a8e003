// Stand-in for UnityEngine.Screen and Resolution: a screen of a size from a setting (environment variables
// UNITY_SCREEN_WIDTH / UNITY_SCREEN_HEIGHT, default 1280x720) that SetResolution changes.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString() { return string.Format("{0} x {1} @ {2}Hz", width, height, refreshRate); }
    }

    public static class Screen
    {
        static int s_Width = FromEnvironment("UNITY_SCREEN_WIDTH", 1280);
        static int s_Height = FromEnvironment("UNITY_SCREEN_HEIGHT", 720);
        static readonly Resolution s_Native = new Resolution { width = s_Width, height = s_Height, refreshRate = 60 };

        static int FromEnvironment(string name, int fallback)
        {
            int value;
            return int.TryParse(Environment.GetEnvironmentVariable(name), out value) && value > 0 ? value : fallback;
        }

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; } = -2;

        /// <summary>The display's own resolution: the size the screen had at start.</summary>
        public static Resolution currentResolution { get { return s_Native; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }
    }
}
