using UnityEngine;

namespace PelroTo
{
    public static class DebugHelper
    {
        /// <summary>
        /// A failed check is logged as an error, with its message.
        /// </summary>
        public static void Assert(bool condition, string message)
        {
            if (!condition)
                Debug.LogError("Assert failed: " + message);
        }
    }
}
