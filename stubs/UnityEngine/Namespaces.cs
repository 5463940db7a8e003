// Stand-in for the engine's small sub-namespaces that the project's files import: UnityEngine.Events (UnityEvent,
// UnityAction with a real invocation list), UnityEngine.Assertions (Assert, throwing as the engine does),
// UnityEngine.Rendering, UnityEngine.UI and UnityEngine.PlayerLoop (their types that exist in the engine).
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction m_Calls;

        public void AddListener(UnityAction call) { m_Calls += call; }
        public void RemoveListener(UnityAction call) { m_Calls -= call; }
        public void RemoveAllListeners() { m_Calls = null; }
        public void Invoke() { m_Calls?.Invoke(); }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage != null ? message + "\n" + userMessage : message) { }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
                throw new AssertionException("Value was False", message);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine.UI
{
    // The engine's layout rebuild request: there is no engine UI layout here, so there is nothing to rebuild.
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine.PlayerLoop
{
    // The engine's marker type for the late update phase of its player loop.
    public struct PostLateUpdate { }
}
