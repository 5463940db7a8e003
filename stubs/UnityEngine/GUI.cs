// Stand-in for the Unity engine's immediate-mode GUI (GUI), Font and FontStyle: nothing is drawn and no button is
// ever pressed.
namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class Font : Object { }

    public static class GUI
    {
        /// <summary>False: there is no input, so the button is never clicked.</summary>
        public static bool Button(Rect position, string text) { return false; }
    }
}
