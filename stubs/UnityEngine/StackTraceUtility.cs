// Stand-in for UnityEngine.StackTraceUtility: stack traces from the .NET runtime.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class StackTraceUtility
    {
        /// <summary>The calling code's stack, one frame a line.</summary>
        public static string ExtractStackTrace() { return new StackTrace(1, true).ToString(); }

        /// <summary>"Type: message" and the stack of the exception and of each inner one.</summary>
        public static string ExtractStringFromException(object exception)
        {
            Exception e = exception as Exception;
            if (e == null)
                return "";
            string text = "";
            for (Exception x = e; x != null; x = x.InnerException)
                text += x.GetType().Name + ": " + x.Message + "\n" + x.StackTrace + "\n";
            return text;
        }
    }
}
