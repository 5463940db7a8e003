// Stand-in for UniLua's public types (the C# Lua 5.2 the game embeds): value kinds, constants,
// statuses, the C# function delegate, the name/function pairs of a library, chunk sources, the
// debug record and log helpers. The state itself (LuaState.cs) hands the work to MoonSharp.
using System;

namespace UniLua
{
    public enum LuaType
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8,
        /// <summary>The game's copy adds an unsigned kind; here numbers are always LUA_TNUMBER.</summary>
        LUA_TUINT = 9,
        /// <summary>Its 64-bit kind likewise; PushUInt64 pushes a LUA_TNUMBER.</summary>
        LUA_TUINT64 = 10,
        // The names the generated NGUI bindings use for the same kinds.
        String = LUA_TSTRING,
        Function = LUA_TFUNCTION,
    }

    public enum ThreadStatus
    {
        LUA_RESUME_ERROR = -1,
        LUA_OK = 0,
        LUA_YIELD = 1,
        LUA_ERRRUN = 2,
        LUA_ERRSYNTAX = 3,
        LUA_ERRMEM = 4,
        LUA_ERRGCMM = 5,
        LUA_ERRERR = 6,
        LUA_ERRFILE = 7,
    }

    public static class LuaDef
    {
        public const int LUA_MULTRET = -1;
        public const int LUA_REGISTRYINDEX = -1001000;
        public const int LUA_RIDX_MAINTHREAD = 1;
        public const int LUA_RIDX_GLOBALS = 2;
        public const int LUA_NOREF = -2;
        public const int LUA_REFNIL = -1;
    }

    public delegate int CSharpFunctionDelegate(ILuaState L);

    public struct NameFuncPair
    {
        public string Name;
        public CSharpFunctionDelegate Func;

        public NameFuncPair(string name, CSharpFunctionDelegate func)
        {
            Name = name;
            Func = func;
        }
    }

    /// <summary>A chunk's bytes, read one at a time; -1 at the end.</summary>
    public interface ILoadInfo
    {
        int ReadByte();
        int PeekByte();
    }

    public class LuaRuntimeException : Exception
    {
        public LuaRuntimeException(string message) : base(message)
        {
        }
    }

    /// <summary>What GetInfo fills in about a running function.</summary>
    public class LuaDebug
    {
        public string Name;
        public string Source;
        public int CurrentLine = -1;
        /// <summary>MoonSharp does not tell where a function's text ends, so this stays -1.</summary>
        public int LastLineDefined = -1;
        internal int Level;
    }

    /// <summary>A C# function pushed with its upvalues (what ToObject gives for such a function).</summary>
    public class LuaCsClosureValue
    {
        public CSharpFunctionDelegate F;
        internal MoonSharp.Interpreter.DynValue[] Upvals;

        internal LuaCsClosureValue(CSharpFunctionDelegate f, MoonSharp.Interpreter.DynValue[] upvals)
        {
            F = f;
            Upvals = upvals;
        }
    }

    /// <summary>A Lua table as ToObject gives it (one object per table, so they compare by identity).</summary>
    public class LuaTable
    {
        internal readonly MoonSharp.Interpreter.Table Table;

        internal LuaTable(MoonSharp.Interpreter.Table table)
        {
            Table = table;
        }

        /// <summary>UniLua shrinks its array and hash parts here; MoonSharp sizes its tables itself, so there is nothing to give back.</summary>
        public void TrimExcess()
        {
        }
    }
}

namespace UniLua.Tools
{
    /// <summary>UniLua's log helpers, written to the console.</summary>
    public static class ULDebug
    {
        public static void Log(string format, params object[] args)
        {
            Console.WriteLine(args.Length == 0 ? format : string.Format(format, args));
        }

        public static void LogX(string format, params object[] args)
        {
            Log(format, args);
        }

        public static void LogWarningX(string format, params object[] args)
        {
            Console.WriteLine("Warning: " + (args.Length == 0 ? format : string.Format(format, args)));
        }

        public static void LogError(string format, params object[] args)
        {
            Console.Error.WriteLine(args.Length == 0 ? format : string.Format(format, args));
        }
    }
}
