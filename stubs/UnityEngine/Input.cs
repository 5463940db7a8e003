// Stand-in for UnityEngine.Input and KeyCode: there is no input device, so no key is ever down.
// One finger (the mouse's left button) can be put down, moved and lifted by the start's input
// commands (Finger); it is seen from the next frame on, as a touch and as the mouse.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
    }

    public static class Input
    {
        public static bool simulateMouseWithTouches { get; set; }
        public static bool anyKeyDown { get { return false; } }
        public static int touchCount { get { return s_Down ? 1 : 0; } }
        public static Vector3 mousePosition { get { return s_Position; } }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return button == 0 && s_Down; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Down && s_ChangedFrame == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !s_Down && s_ChangedFrame == Time.frameCount; }

        static bool s_Down;
        static Vector3 s_Position;
        static int s_ChangedFrame = -1;

        /// <summary>
        /// Puts the finger down at a screen position (pixels from the bottom left), moves it there
        /// while down, or lifts it (down false); the next frame sees it.
        /// </summary>
        public static void Finger(bool down, Vector2 position)
        {
            if (down != s_Down) s_ChangedFrame = Time.frameCount + 1;
            s_Down = down;
            s_Position = new Vector3(position.x, position.y, 0f);
        }
    }
}
