using UnityEngine;

namespace UniLuax
{
    /// <summary>
    /// Where Lua's print goes: the engine's log.
    /// </summary>
    public static class UDebug
    {
        public static void Print(string format, params object[] args)
        {
            Debug.Log(args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public static void Print(string s)
        {
            Debug.Log(s);
        }
    }
}
