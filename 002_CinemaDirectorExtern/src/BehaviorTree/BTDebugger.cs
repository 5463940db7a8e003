/*
 * Collects behavior-tree trace text for one frame in a shared StringBuilder that nodes append to
 * while enabled is true. BeginSample clears the buffer and EndSample hands it back.
 */
using UnityEngine;
using System.Text;

namespace BehaviorTree
{
    public static class BTDebugger
    {
        public static bool enabled = false;
        public static StringBuilder frameRecord = new StringBuilder();

        public static void BeginSample()
        {
            frameRecord.Length = 0;
        }

        /// <summary>
        /// When disabled, the buffer is left untouched and an empty string is returned.
        /// </summary>
        public static string EndSample()
        {
            if (enabled)
            {
                string rst = frameRecord.ToString();
                frameRecord.Length = 0;
                return rst;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
