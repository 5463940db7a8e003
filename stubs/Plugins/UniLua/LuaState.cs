// Stand-in for UniLua's LuaState (a Lua 5.2 interpreter in C#): the stack API of ILuaState laid
// over MoonSharp, the pure C# Lua 5.2 interpreter from the package registry, which does all the
// real work (parsing, running, tables, coroutines, errors). Each state keeps its own value stack;
// a C# function called from Lua gets a fresh stack holding its arguments and returns its top
// values; a thread is a MoonSharp coroutine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;

namespace UniLua
{
    public class LuaState : ILuaState
    {
        /// <summary>What the main state and its threads share: one interpreter and one registry.</summary>
        private class Shared
        {
            public Script Script;
            public Table Registry;
            public LuaState Main;
            public readonly Dictionary<Coroutine, LuaState> Threads = new Dictionary<Coroutine, LuaState>();
            public readonly ConditionalWeakTable<object, DynValue> UserData = new ConditionalWeakTable<object, DynValue>();
            public readonly ConditionalWeakTable<Table, LuaTable> Tables = new ConditionalWeakTable<Table, LuaTable>();
            public readonly ConditionalWeakTable<object, Table> MetaTables = new ConditionalWeakTable<object, Table>();
            public LightUserDataDescriptor Descriptor;
            /// <summary>The context of the innermost C# function running, on any state.</summary>
            public ScriptExecutionContext CurrentContext;
            public DynValue IndexHelper;
            public DynValue NewIndexHelper;
            public DynValue LenHelper;
            public DynValue YieldHelper;
        }

        /// <summary>
        /// Light userdata: a C# object seen from Lua only through the metatable set on it
        /// (__index, __newindex and the other metamethods), as UniLua lets each object have one.
        /// </summary>
        private class LightUserDataDescriptor : IUserDataDescriptor
        {
            private readonly Shared shared;

            public LightUserDataDescriptor(Shared shared)
            {
                this.shared = shared;
            }

            public string Name { get { return "userdata"; } }
            public Type Type { get { return typeof(object); } }

            private Table MetaOf(object obj)
            {
                Table meta;
                return shared.MetaTables.TryGetValue(obj, out meta) ? meta : null;
            }

            public DynValue Index(Script script, object obj, DynValue index, bool isDirectIndexing)
            {
                Table meta = MetaOf(obj);
                DynValue handler = meta == null ? null : meta.RawGet("__index");
                if (handler == null || handler.IsNil())
                {
                    return null;
                }
                if (handler.Type == DataType.Table)
                {
                    return First(script.Call(shared.IndexHelper, handler, index));
                }
                return First(script.Call(handler, shared.UserData.GetValue(obj, o => null), index));
            }

            public bool SetIndex(Script script, object obj, DynValue index, DynValue value, bool isDirectIndexing)
            {
                Table meta = MetaOf(obj);
                DynValue handler = meta == null ? null : meta.RawGet("__newindex");
                if (handler == null || handler.IsNil())
                {
                    return false;
                }
                if (handler.Type == DataType.Table)
                {
                    script.Call(shared.NewIndexHelper, handler, index, value);
                }
                else
                {
                    script.Call(handler, shared.UserData.GetValue(obj, o => null), index, value);
                }
                return true;
            }

            public string AsString(object obj) { return "userdata: " + obj; }

            public DynValue MetaIndex(Script script, object obj, string metaname)
            {
                Table meta = MetaOf(obj);
                DynValue value = meta == null ? null : meta.RawGet(metaname);
                return value == null || value.IsNil() ? null : value;
            }

            public bool IsTypeCompatible(Type type, object obj) { return type.IsInstanceOfType(obj); }

            private static DynValue First(DynValue result)
            {
                List<DynValue> values = Flatten(result);
                return values.Count > 0 ? values[0] : DynValue.Nil;
            }
        }

        private readonly Shared shared;
        private List<DynValue> stack = new List<DynValue>();
        private LuaCsClosureValue currentClosure;
        private ScriptExecutionContext executionContext;

        // Thread state.
        private Coroutine coroutine;
        private ThreadStatus status = ThreadStatus.LUA_OK;
        private bool yieldRequested;
        private int yieldCount;
        private CSharpFunctionDelegate yieldContinuation;
        private CSharpFunctionDelegate pendingContinuation;
        private CSharpFunctionDelegate finishContinuation;
        private int finishContext;
        private int context;
        /// <summary>How many values the last yield from C# gave (MoonSharp reports none as one nil); -1 when Lua yielded.</summary>
        private int cSharpYieldCount = -1;
        private bool inContinuation;
        private MoonSharp.Interpreter.Debugging.WatchItem currentFrameInfo;

        public LuaState()
        {
            shared = new Shared();
            shared.Main = this;
            shared.Script = new Script(CoreModules.None);
            // print writes to the log, as UniLua's does (MoonSharp's own default goes to the debugger only).
            shared.Script.Options.DebugPrint = text => UniLua.Tools.ULDebug.Log("{0}", text);
            shared.Descriptor = new LightUserDataDescriptor(shared);
            shared.Registry = new Table(shared.Script);
            shared.Registry.Set(LuaDef.LUA_RIDX_MAINTHREAD, UserDataOf(this));
            shared.Registry.Set(LuaDef.LUA_RIDX_GLOBALS, DynValue.NewTable(shared.Script.Globals));
            shared.IndexHelper = shared.Script.LoadString("local t, k = ... return t[k]", null, "=index");
            shared.NewIndexHelper = shared.Script.LoadString("local t, k, v = ... t[k] = v", null, "=newindex");
            shared.LenHelper = shared.Script.LoadString("local t = ... return #t", null, "=len");
            shared.YieldHelper = shared.Script.LoadString("return coroutine.yield(...)", null, "=yield");
        }

        private LuaState(Shared shared)
        {
            this.shared = shared;
        }

        public ThreadStatus Status
        {
            get { return status; }
        }

        #region values

        private DynValue UserDataOf(object o)
        {
            return shared.UserData.GetValue(o, key => MoonSharp.Interpreter.UserData.Create(key, shared.Descriptor));
        }

        private static bool IsPseudo(int index)
        {
            return index <= LuaDef.LUA_REGISTRYINDEX;
        }

        private int AbsIndex(int index)
        {
            return (index > 0 || IsPseudo(index)) ? index : stack.Count + index + 1;
        }

        /// <summary>The value at index, or null for an index with no value.</summary>
        private DynValue Get(int index)
        {
            if (index > 0)
            {
                return index <= stack.Count ? stack[index - 1] : null;
            }
            if (index == LuaDef.LUA_REGISTRYINDEX)
            {
                return DynValue.NewTable(shared.Registry);
            }
            if (IsPseudo(index))
            {
                int up = LuaDef.LUA_REGISTRYINDEX - index;
                if (currentClosure != null && up <= currentClosure.Upvals.Length)
                {
                    return currentClosure.Upvals[up - 1];
                }
                return null;
            }
            int at = stack.Count + index;
            return at >= 0 ? stack[at] : null;
        }

        private void Set(int index, DynValue value)
        {
            if (IsPseudo(index))
            {
                int up = LuaDef.LUA_REGISTRYINDEX - index;
                if (currentClosure != null && up >= 1 && up <= currentClosure.Upvals.Length)
                {
                    currentClosure.Upvals[up - 1] = value;
                }
                return;
            }
            stack[AbsIndex(index) - 1] = value;
        }

        private void Push(DynValue value)
        {
            stack.Add(value == null || value.Type == DataType.Void ? DynValue.Nil : value);
        }

        private DynValue PopValue()
        {
            DynValue value = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            return value;
        }

        private DynValue[] PopValues(int n)
        {
            DynValue[] values = stack.GetRange(stack.Count - n, n).ToArray();
            stack.RemoveRange(stack.Count - n, n);
            return values;
        }

        private static List<DynValue> Flatten(DynValue result)
        {
            List<DynValue> values = new List<DynValue>();
            if (result == null || result.Type == DataType.Void)
            {
                return values;
            }
            if (result.Type != DataType.Tuple)
            {
                values.Add(result);
                return values;
            }
            DynValue[] items = result.Tuple;
            for (int i = 0; i < items.Length; i++)
            {
                if (i == items.Length - 1)
                {
                    values.AddRange(Flatten(items[i]));
                }
                else
                {
                    values.Add(items[i].Type == DataType.Tuple ? (items[i].Tuple.Length > 0 ? items[i].Tuple[0] : DynValue.Nil) : items[i]);
                }
            }
            return values;
        }

        private void PushResults(DynValue result, int numResults)
        {
            List<DynValue> values = Flatten(result);
            if (numResults == LuaDef.LUA_MULTRET)
            {
                foreach (DynValue value in values)
                {
                    Push(value);
                }
                return;
            }
            for (int i = 0; i < numResults; i++)
            {
                Push(i < values.Count ? values[i] : DynValue.Nil);
            }
        }

        private static LuaType TypeOf(DynValue value)
        {
            if (value == null)
            {
                return LuaType.LUA_TNONE;
            }
            switch (value.Type)
            {
                case DataType.Nil:
                case DataType.Void:
                    return LuaType.LUA_TNIL;
                case DataType.Boolean:
                    return LuaType.LUA_TBOOLEAN;
                case DataType.Number:
                    return LuaType.LUA_TNUMBER;
                case DataType.String:
                    return LuaType.LUA_TSTRING;
                case DataType.Table:
                    return LuaType.LUA_TTABLE;
                case DataType.Function:
                case DataType.ClrFunction:
                    return LuaType.LUA_TFUNCTION;
                case DataType.Thread:
                    return LuaType.LUA_TTHREAD;
                case DataType.UserData:
                    return value.UserData.Object is LuaState ? LuaType.LUA_TTHREAD : LuaType.LUA_TLIGHTUSERDATA;
                case DataType.Tuple:
                    return value.Tuple.Length > 0 ? TypeOf(value.Tuple[0]) : LuaType.LUA_TNIL;
                default:
                    return LuaType.LUA_TUSERDATA;
            }
        }

        private Table TableAt(int index)
        {
            DynValue value = Get(index);
            if (value == null || value.Type != DataType.Table)
            {
                throw new ScriptRuntimeException("table expected, got " + TypeName(value));
            }
            return value.Table;
        }

        private static string TypeName(DynValue value)
        {
            LuaType type = TypeOf(value);
            switch (type)
            {
                case LuaType.LUA_TNONE: return "no value";
                case LuaType.LUA_TLIGHTUSERDATA: return "userdata";
                default: return type.ToString().Substring(5).ToLowerInvariant();
            }
        }

        #endregion

        #region calls into MoonSharp

        /// <summary>Calls a Lua value from C#: inside a running C# function through its context, else through the script.</summary>
        private DynValue CallValue(DynValue function, params DynValue[] args)
        {
            ScriptExecutionContext ctx = executionContext ?? shared.CurrentContext;
            if (ctx != null)
            {
                return ctx.Call(function, args);
            }
            return shared.Script.Call(function, args);
        }

        private DynValue Index(DynValue target, DynValue key)
        {
            if (target != null && target.Type == DataType.Table)
            {
                DynValue raw = target.Table.RawGet(key);
                if ((raw != null && !raw.IsNil()) || target.Table.MetaTable == null)
                {
                    return raw ?? DynValue.Nil;
                }
            }
            List<DynValue> result = Flatten(CallValue(shared.IndexHelper, target ?? DynValue.Nil, key));
            return result.Count > 0 ? result[0] : DynValue.Nil;
        }

        private void NewIndex(DynValue target, DynValue key, DynValue value)
        {
            if (target != null && target.Type == DataType.Table)
            {
                DynValue raw = target.Table.RawGet(key);
                if ((raw != null && !raw.IsNil()) || target.Table.MetaTable == null)
                {
                    target.Table.Set(key, value);
                    return;
                }
            }
            CallValue(shared.NewIndexHelper, target ?? DynValue.Nil, key, value);
        }

        /// <summary>Runs a C# function called from Lua, on the state of the coroutine that called it.</summary>
        private DynValue Invoke(LuaCsClosureValue closure, ScriptExecutionContext ctx, CallbackArguments args, bool asContinuation)
        {
            LuaState L = shared.Main;
            Coroutine caller = ctx.GetCallingCoroutine();
            LuaState owner;
            if (caller != null && shared.Threads.TryGetValue(caller, out owner))
            {
                L = owner;
            }
            List<DynValue> savedStack = L.stack;
            LuaCsClosureValue savedClosure = L.currentClosure;
            ScriptExecutionContext savedContext = L.executionContext;
            bool savedInContinuation = L.inContinuation;
            ScriptExecutionContext savedCurrent = shared.CurrentContext;
            shared.CurrentContext = ctx;
            L.stack = new List<DynValue>(args.GetArray());
            L.currentClosure = closure;
            L.executionContext = ctx;
            L.inContinuation = asContinuation;
            try
            {
                int n = closure.F(L);
                if (L.yieldRequested)
                {
                    L.yieldRequested = false;
                    DynValue[] yielded = L.PopValues(Math.Min(L.yieldCount, L.stack.Count));
                    L.cSharpYieldCount = yielded.Length;
                    CSharpFunctionDelegate k = L.yieldContinuation;
                    TailCallData tail = new TailCallData { Function = shared.YieldHelper, Args = yielded };
                    if (k != null)
                    {
                        LuaCsClosureValue continuation = new LuaCsClosureValue(k, closure.Upvals);
                        tail.Continuation = new CallbackFunction((c, a) => Invoke(continuation, c, a, true), "continuation");
                    }
                    return DynValue.NewTailCallReq(tail);
                }
                n = Math.Max(0, Math.Min(n, L.stack.Count));
                return DynValue.NewTuple(L.stack.GetRange(L.stack.Count - n, n).ToArray());
            }
            finally
            {
                L.stack = savedStack;
                L.currentClosure = savedClosure;
                L.executionContext = savedContext;
                L.inContinuation = savedInContinuation;
                shared.CurrentContext = savedCurrent;
            }
        }

        private DynValue MakeFunction(LuaCsClosureValue closure)
        {
            CallbackFunction callback = new CallbackFunction((ctx, args) => Invoke(closure, ctx, args, false), closure.F.Method.Name);
            callback.AdditionalData = closure;
            return DynValue.NewCallback(callback);
        }

        private static string ErrorText(InterpreterException e)
        {
            return e.DecoratedMessage ?? e.Message;
        }

        #endregion

        #region stack

        public int GetTop()
        {
            return stack.Count;
        }

        public void SetTop(int index)
        {
            int count = index >= 0 ? index : stack.Count + index + 1;
            if (count < stack.Count)
            {
                stack.RemoveRange(count, stack.Count - count);
            }
            while (stack.Count < count)
            {
                stack.Add(DynValue.Nil);
            }
        }

        public void Pop(int n)
        {
            SetTop(-n - 1);
        }

        public void PushValue(int index)
        {
            Push(Get(index) ?? DynValue.Nil);
        }

        public void Remove(int index)
        {
            stack.RemoveAt(AbsIndex(index) - 1);
        }

        public void Insert(int index)
        {
            DynValue top = PopValue();
            stack.Insert(AbsIndex(index) - 1, top);
        }

        public void Replace(int index)
        {
            DynValue top = Get(-1);
            int at = AbsIndex(index);
            PopValue();
            Set(at, top);
        }

        #endregion

        #region reading values

        public LuaType Type(int index)
        {
            return TypeOf(Get(index));
        }

        public bool IsNil(int index)
        {
            return Type(index) == LuaType.LUA_TNIL;
        }

        public bool IsTable(int index)
        {
            return Type(index) == LuaType.LUA_TTABLE;
        }

        public bool IsFunction(int index)
        {
            return Type(index) == LuaType.LUA_TFUNCTION;
        }

        public bool IsString(int index)
        {
            LuaType type = Type(index);
            return type == LuaType.LUA_TSTRING || type == LuaType.LUA_TNUMBER;
        }

        public string ToString(int index)
        {
            DynValue value = Get(index);
            if (value == null || (value.Type != DataType.String && value.Type != DataType.Number))
            {
                return null;
            }
            return value.CastToString();
        }

        public double ToNumber(int index)
        {
            DynValue value = Get(index);
            double? number = value == null ? null : value.CastToNumber();
            return number ?? 0;
        }

        public int ToInteger(int index)
        {
            return (int)ToNumber(index);
        }

        public uint ToUnsigned(int index)
        {
            return (uint)(long)ToNumber(index);
        }

        /// <summary>A 64-bit value comes back from its number as its two's-complement bits, as PushUInt64 put it.</summary>
        public ulong ToUInt64(int index)
        {
            return (ulong)(long)ToNumber(index);
        }

        public bool ToBoolean(int index)
        {
            DynValue value = Get(index);
            return value != null && value.CastToBool();
        }

        public object ToUserData(int index)
        {
            DynValue value = Get(index);
            return value != null && value.Type == DataType.UserData ? value.UserData.Object : null;
        }

        /// <summary>The value itself: a table as its LuaTable, a C# function as its LuaCsClosureValue, a thread as its state.</summary>
        public object ToObject(int index)
        {
            DynValue value = Get(index);
            if (value == null)
            {
                return null;
            }
            switch (value.Type)
            {
                case DataType.Boolean: return value.Boolean;
                case DataType.Number: return value.Number;
                case DataType.String: return value.String;
                case DataType.Table: return shared.Tables.GetValue(value.Table, t => new LuaTable(t));
                case DataType.ClrFunction: return value.Callback.AdditionalData ?? value.Callback;
                case DataType.Function: return value.Function;
                case DataType.UserData: return value.UserData.Object;
                case DataType.Thread: return value.Coroutine;
                default: return null;
            }
        }

        #endregion

        #region pushing values

        public void PushNil()
        {
            Push(DynValue.Nil);
        }

        public void PushBoolean(bool b)
        {
            Push(DynValue.NewBoolean(b));
        }

        public void PushInteger(int n)
        {
            Push(DynValue.NewNumber(n));
        }

        public void PushUnsigned(uint n)
        {
            Push(DynValue.NewNumber(n));
        }

        /// <summary>Pushed as the signed number of its bits (as Lua 5.3 keeps 64-bit integers), so a long cast to ulong round-trips through ToUInt64.</summary>
        public void PushUInt64(ulong n)
        {
            Push(DynValue.NewNumber((long)n));
        }

        public void PushNumber(double n)
        {
            Push(DynValue.NewNumber(n));
        }

        public void PushString(string s)
        {
            Push(s == null ? DynValue.Nil : DynValue.NewString(s));
        }

        public void PushLightUserData(object o)
        {
            Push(o == null ? DynValue.Nil : UserDataOf(o));
        }

        public void PushCSharpFunction(CSharpFunctionDelegate f)
        {
            PushCSharpClosure(f, 0);
        }

        public void PushCSharpClosure(CSharpFunctionDelegate f, int n)
        {
            Push(MakeFunction(new LuaCsClosureValue(f, PopValues(n))));
        }

        #endregion

        #region tables

        public void NewTable()
        {
            Push(DynValue.NewTable(shared.Script));
        }

        public void GetTable(int index)
        {
            DynValue target = Get(index);
            DynValue key = PopValue();
            Push(Index(target, key));
        }

        public void SetTable(int index)
        {
            DynValue target = Get(index);
            DynValue value = PopValue();
            DynValue key = PopValue();
            NewIndex(target, key, value);
        }

        public void GetField(int index, string key)
        {
            Push(Index(Get(index), DynValue.NewString(key)));
        }

        public void SetField(int index, string key)
        {
            DynValue target = Get(index);
            NewIndex(target, DynValue.NewString(key), PopValue());
        }

        public void GetGlobal(string name)
        {
            Push(Index(DynValue.NewTable(shared.Script.Globals), DynValue.NewString(name)));
        }

        public void SetGlobal(string name)
        {
            NewIndex(DynValue.NewTable(shared.Script.Globals), DynValue.NewString(name), PopValue());
        }

        public void RawGet(int index)
        {
            Table table = TableAt(index);
            DynValue key = PopValue();
            Push(table.RawGet(key));
        }

        public void RawSet(int index)
        {
            Table table = TableAt(index);
            DynValue value = PopValue();
            DynValue key = PopValue();
            table.Set(key, value);
        }

        public void RawGetI(int index, int n)
        {
            Push(TableAt(index).RawGet(n));
        }

        public void RawSetI(int index, int n)
        {
            Table table = TableAt(index);
            table.Set(n, PopValue());
        }

        public int RawLen(int index)
        {
            DynValue value = Get(index);
            if (value == null)
            {
                return 0;
            }
            if (value.Type == DataType.Table)
            {
                return value.Table.Length;
            }
            if (value.Type == DataType.String)
            {
                return value.String.Length;
            }
            return 0;
        }

        public bool Next(int index)
        {
            Table table = TableAt(index);
            DynValue key = PopValue();
            TablePair? pair = table.NextKey(key);
            if (pair == null || pair.Value.Key.IsNil())
            {
                return false;
            }
            Push(pair.Value.Key);
            Push(pair.Value.Value);
            return true;
        }

        public bool GetMetaTable(int index)
        {
            DynValue value = Get(index);
            Table meta = null;
            if (value != null && value.Type == DataType.Table)
            {
                meta = value.Table.MetaTable;
            }
            else if (value != null && value.Type == DataType.UserData)
            {
                shared.MetaTables.TryGetValue(value.UserData.Object, out meta);
            }
            if (meta == null)
            {
                return false;
            }
            Push(DynValue.NewTable(meta));
            return true;
        }

        public void SetMetaTable(int index)
        {
            DynValue target = Get(index);
            DynValue meta = PopValue();
            if (target != null && target.Type == DataType.Table)
            {
                target.Table.MetaTable = meta.Type == DataType.Table ? meta.Table : null;
            }
            else if (target != null && target.Type == DataType.UserData)
            {
                shared.MetaTables.Remove(target.UserData.Object);
                if (meta.Type == DataType.Table)
                {
                    shared.MetaTables.Add(target.UserData.Object, meta.Table);
                }
            }
        }

        #endregion

        #region upvalues

        public int UpvalueIndex(int i)
        {
            return LuaDef.LUA_REGISTRYINDEX - i;
        }

        /// <summary>Pushes upvalue n of the function at funcIndex; returns its name, or null (pushing nothing) if there is none.</summary>
        public string GetUpvalue(int funcIndex, int n)
        {
            DynValue function = Get(funcIndex);
            if (function != null && function.Type == DataType.ClrFunction)
            {
                LuaCsClosureValue closure = function.Callback.AdditionalData as LuaCsClosureValue;
                if (closure != null && n >= 1 && n <= closure.Upvals.Length)
                {
                    Push(closure.Upvals[n - 1]);
                    return "";
                }
            }
            else if (function != null && function.Type == DataType.Function)
            {
                Closure closure = function.Function;
                if (n >= 1 && n <= closure.GetUpvaluesCount())
                {
                    Push(closure.GetUpvalue(n - 1));
                    return closure.GetUpvalueName(n - 1);
                }
            }
            return null;
        }

        /// <summary>Sets upvalue n of the function at funcIndex to the popped value; returns its name, or null if there is none.</summary>
        public string SetUpvalue(int funcIndex, int n)
        {
            DynValue function = Get(funcIndex);
            DynValue value = PopValue();
            if (function != null && function.Type == DataType.ClrFunction)
            {
                LuaCsClosureValue closure = function.Callback.AdditionalData as LuaCsClosureValue;
                if (closure != null && n >= 1 && n <= closure.Upvals.Length)
                {
                    closure.Upvals[n - 1] = value;
                    return "";
                }
            }
            else if (function != null && function.Type == DataType.Function)
            {
                Closure closure = function.Function;
                if (n >= 1 && n <= closure.GetUpvaluesCount())
                {
                    closure.GetUpvalue(n - 1).Assign(value);
                    return closure.GetUpvalueName(n - 1);
                }
            }
            // Unlike Lua's lua_setupvalue, which pops nothing when the function has no upvalue n,
            // this stub has already popped the value and leaves it popped.
            Push(value);
            Pop(1);
            return null;
        }

        #endregion

        #region calls, errors and threads

        public void Call(int numArgs, int numResults)
        {
            DynValue[] args = PopValues(numArgs);
            DynValue function = PopValue();
            PushResults(CallValue(function, args), numResults);
        }

        public ThreadStatus PCall(int numArgs, int numResults, int errFunc)
        {
            DynValue handler = errFunc != 0 ? Get(errFunc) : null;
            DynValue[] args = PopValues(numArgs);
            DynValue function = PopValue();
            try
            {
                PushResults(CallValue(function, args), numResults);
                return ThreadStatus.LUA_OK;
            }
            catch (InterpreterException e)
            {
                return PushError(e, handler);
            }
        }

        /// <summary>Pushes the error, passed through the message handler when there is one.</summary>
        private ThreadStatus PushError(InterpreterException e, DynValue handler)
        {
            // Unlike Lua, this stub calls the message handler after the exception has unwound, not
            // at the point of the error, and always hands it the error's text as a string. Lua
            // passes the raised value itself, so a non-string error value does not reach the
            // handler here.
            DynValue message = DynValue.NewString(ErrorText(e));
            if (handler != null && !handler.IsNil())
            {
                try
                {
                    List<DynValue> handled = Flatten(CallValue(handler, message));
                    message = handled.Count > 0 ? handled[0] : DynValue.Nil;
                }
                catch (InterpreterException)
                {
                    Push(message);
                    return ThreadStatus.LUA_ERRERR;
                }
            }
            Push(message);
            return e is SyntaxErrorException ? ThreadStatus.LUA_ERRSYNTAX : ThreadStatus.LUA_ERRRUN;
        }

        /// <summary>
        /// On a thread that is not running, starts the function as the thread's body: it may then
        /// yield (Status becomes LUA_YIELD) and continueFunc runs when it finally returns.
        /// Elsewhere it is a protected call.
        /// </summary>
        public ThreadStatus PCallK(int numArgs, int numResults, int errFunc, int context, CSharpFunctionDelegate continueFunc)
        {
            if (this == shared.Main || executionContext != null || coroutine != null)
            {
                return PCall(numArgs, numResults, errFunc);
            }
            DynValue handler = errFunc != 0 ? Get(errFunc) : null;
            finishContext = context;
            finishContinuation = continueFunc;
            ThreadStatus result = Resume(null, numArgs);
            if (result == ThreadStatus.LUA_YIELD || result == ThreadStatus.LUA_OK)
            {
                return ThreadStatus.LUA_OK;
            }
            finishContinuation = null;
            if (handler != null && !handler.IsNil())
            {
                List<DynValue> handled = Flatten(CallValue(handler, PopValue()));
                Push(handled.Count > 0 ? handled[0] : DynValue.Nil);
            }
            return result;
        }

        /// <summary>
        /// Inside a C# function called from Lua: ends it by yielding its top numResults values;
        /// continueFunc runs in its place when the thread is resumed. Outside one: marks the
        /// thread suspended, and the next Resume runs continueFunc.
        /// </summary>
        public int YieldK(int numResults, int context, CSharpFunctionDelegate continueFunc)
        {
            this.context = context;
            if (executionContext != null)
            {
                yieldRequested = true;
                yieldCount = numResults;
                yieldContinuation = continueFunc;
            }
            else
            {
                status = ThreadStatus.LUA_YIELD;
                pendingContinuation = continueFunc;
            }
            return -1;
        }

        public ThreadStatus GetContext(out int context)
        {
            context = this.context;
            return inContinuation ? ThreadStatus.LUA_YIELD : ThreadStatus.LUA_OK;
        }

        public ILuaState NewThread()
        {
            LuaState thread = new LuaState(shared);
            Push(UserDataOf(thread));
            return thread;
        }

        /// <summary>Starts the thread with the function below its numArgs arguments, or resumes it with them.</summary>
        public ThreadStatus Resume(ILuaState from, int numArgs)
        {
            DynValue[] args = PopValues(numArgs);
            if (coroutine == null && pendingContinuation != null)
            {
                CSharpFunctionDelegate k = pendingContinuation;
                pendingContinuation = null;
                status = ThreadStatus.LUA_OK;
                RunContinuation(k, args);
                return status;
            }
            if (coroutine == null)
            {
                DynValue function = PopValue();
                coroutine = shared.Script.CreateCoroutine(function).Coroutine;
                shared.Threads[coroutine] = this;
            }
            DynValue result;
            try
            {
                if (shared.CurrentContext != null)
                {
                    result = coroutine.Resume(shared.CurrentContext, args);
                }
                else
                {
                    result = coroutine.Resume(args);
                }
            }
            catch (InterpreterException e)
            {
                EndCoroutine();
                Push(DynValue.NewString(ErrorText(e)));
                status = ThreadStatus.LUA_ERRRUN;
                return status;
            }
            if (coroutine.State == CoroutineState.Suspended)
            {
                status = ThreadStatus.LUA_YIELD;
                PushResults(result, cSharpYieldCount >= 0 ? cSharpYieldCount : LuaDef.LUA_MULTRET);
                cSharpYieldCount = -1;
                return status;
            }
            EndCoroutine();
            status = ThreadStatus.LUA_OK;
            PushResults(result, LuaDef.LUA_MULTRET);
            // Unlike Lua's lua_pcallk, where the continuation runs only if the callee yielded,
            // this stub runs the pending continuation whenever the thread body finishes, even when
            // it returned on the first Resume without ever yielding.
            if (finishContinuation != null)
            {
                CSharpFunctionDelegate k = finishContinuation;
                finishContinuation = null;
                this.context = finishContext;
                RunContinuation(k, new DynValue[0]);
            }
            return status;
        }

        private void EndCoroutine()
        {
            shared.Threads.Remove(coroutine);
            coroutine = null;
        }

        private void RunContinuation(CSharpFunctionDelegate k, DynValue[] args)
        {
            bool saved = inContinuation;
            inContinuation = true;
            try
            {
                foreach (DynValue arg in args)
                {
                    Push(arg);
                }
                k(this);
            }
            finally
            {
                inContinuation = saved;
            }
        }

        /// <summary>Raises the value on top of the stack as a Lua error.</summary>
        public int Error()
        {
            DynValue value = stack.Count > 0 ? PopValue() : DynValue.Nil;
            // Unlike Lua's lua_error, which raises the value itself, this stub raises only its
            // text. A table or other non-string value becomes its printed form and cannot be
            // caught as the original value.
            throw new ScriptRuntimeException(value.Type == DataType.String ? value.String : value.ToPrintString());
        }

        public int L_Error(string format, params object[] args)
        {
            string where = "";
            if (executionContext != null && executionContext.CallingLocation != null)
            {
                where = shared.Script.GetSourceCode(executionContext.CallingLocation.SourceIdx).Name + ":" + executionContext.CallingLocation.FromLine + ": ";
            }
            PushString(where + (args.Length == 0 ? format : string.Format(format, args)));
            return Error();
        }

        /// <summary>Finds the Lua function running at the level (0 = the one that called the current C# function).</summary>
        public bool GetStack(int level, LuaDebug ar)
        {
            if (executionContext == null)
            {
                return false;
            }
            Coroutine running = executionContext.GetCallingCoroutine();
            MoonSharp.Interpreter.Debugging.WatchItem[] frames = running == null ? null : running.GetStackTrace(0, executionContext.CallingLocation);
            if (frames == null || level < 0 || level >= frames.Length)
            {
                return false;
            }
            ar.Level = level;
            currentFrameInfo = frames[level];
            return true;
        }

        /// <summary>Fills the record GetStack chose: name, source and line.</summary>
        public bool GetInfo(string what, LuaDebug ar)
        {
            // The what argument is ignored: Lua's lua_getinfo fills only the fields its letters
            // ask for, but this stub always fills the name, source and current line.
            if (currentFrameInfo == null)
            {
                return false;
            }
            ar.Name = currentFrameInfo.Name;
            MoonSharp.Interpreter.Debugging.SourceRef location = currentFrameInfo.Location;
            if (location != null)
            {
                ar.Source = shared.Script.GetSourceCode(location.SourceIdx).Name;
                ar.CurrentLine = location.FromLine;
            }
            return true;
        }

        #endregion

        #region auxiliary library

        public ThreadStatus Load(ILoadInfo loadInfo, string name, string mode)
        {
            List<byte> bytes = new List<byte>();
            int b;
            while ((b = loadInfo.ReadByte()) != -1)
            {
                bytes.Add((byte)b);
            }
            string code = Encoding.UTF8.GetString(bytes.ToArray());
            if (code.Length > 0 && code[0] == '\uFEFF')
            {
                code = code.Substring(1);
            }
            // The mode argument is ignored: Lua's lua_load refuses a binary or text chunk that the
            // mode does not allow, but this stub always loads the bytes as UTF-8 source text.
            return LoadChunk(code, name);
        }

        private ThreadStatus LoadChunk(string code, string chunkName)
        {
            try
            {
                Push(shared.Script.LoadString(code, null, chunkName));
                return ThreadStatus.LUA_OK;
            }
            catch (SyntaxErrorException e)
            {
                Push(DynValue.NewString(ErrorText(e)));
                return ThreadStatus.LUA_ERRSYNTAX;
            }
        }

        public ThreadStatus L_LoadString(string s)
        {
            return LoadChunk(s, s);
        }

        public ThreadStatus L_LoadFile(string filename)
        {
            if (!File.Exists(filename))
            {
                PushString("cannot open " + filename);
                return ThreadStatus.LUA_ERRFILE;
            }
            return LoadChunk(File.ReadAllText(filename, Encoding.UTF8), "@" + filename);
        }

        public string L_CheckString(int index)
        {
            if (!IsString(index))
            {
                // The message lacks the function name that Lua's luaL_checkstring puts in, as in
                // "bad argument #n to 'name'".
                L_Error("bad argument #{0} (string expected, got {1})", index, TypeName(Get(index)));
            }
            return ToString(index);
        }

        /// <summary>Any value as text, as Lua's tostring writes it.</summary>
        public string L_ToString(int index)
        {
            DynValue value = Get(index);
            return value == null ? "none" : value.ToPrintString();
        }

        public int L_Len(int index)
        {
            DynValue value = Get(index);
            if (value != null && value.Type == DataType.Table && value.Table.MetaTable == null)
            {
                return value.Table.Length;
            }
            List<DynValue> length = Flatten(CallValue(shared.LenHelper, value ?? DynValue.Nil));
            // Unlike Lua's luaL_len, which raises an error when the length is not a number, this
            // stub returns 0 for such a length.
            return length.Count > 0 ? (int)(length[0].CastToNumber() ?? 0) : 0;
        }

        /// <summary>Unused slot numbers are chained from slot 0, as Lua's auxiliary library does.</summary>
        public int L_Ref(int t)
        {
            Table table = TableAt(t);
            DynValue value = PopValue();
            if (value.IsNil())
            {
                return LuaDef.LUA_REFNIL;
            }
            int reference;
            DynValue free = table.RawGet(0);
            if (free != null && free.Type == DataType.Number && free.Number != 0)
            {
                reference = (int)free.Number;
                table.Set(0, table.RawGet(reference));
            }
            else
            {
                reference = table.Length + 1;
            }
            table.Set(reference, value);
            return reference;
        }

        public void L_Unref(int t, int reference)
        {
            if (reference < 0)
            {
                return;
            }
            Table table = TableAt(t);
            DynValue free = table.RawGet(0);
            table.Set(reference, free == null || free.IsNil() ? DynValue.NewNumber(0) : free);
            table.Set(0, DynValue.NewNumber(reference));
        }

        public bool L_GetSubTable(int index, string fname)
        {
            int at = AbsIndex(index);
            GetField(at, fname);
            if (IsTable(-1))
            {
                return true;
            }
            Pop(1);
            NewTable();
            PushValue(-1);
            SetField(at, fname);
            return false;
        }

        public void L_NewLib(NameFuncPair[] define)
        {
            NewTable();
            foreach (NameFuncPair pair in define)
            {
                PushCSharpFunction(pair.Func);
                SetField(-2, pair.Name);
            }
        }

        /// <summary>Opens a library: calls openFunc with the name, keeps the result in package.loaded (and as a global when asked).</summary>
        public void L_RequireF(string moduleName, CSharpFunctionDelegate openFunc, bool global)
        {
            PushCSharpFunction(openFunc);
            PushString(moduleName);
            Call(1, 1);
            L_GetSubTable(LuaDef.LUA_REGISTRYINDEX, "_LOADED");
            PushValue(-2);
            SetField(-2, moduleName);
            Pop(1);
            if (global)
            {
                PushValue(-1);
                SetGlobal(moduleName);
            }
            Pop(1);
        }

        /// <summary>
        /// Opens MoonSharp's standard libraries and adds what Lua 5.1/5.2 scripts here expect of
        /// package: package.loaded (also the registry's _LOADED), package.preload and
        /// package.loaders, which require walks in order.
        /// </summary>
        public void L_OpenLibs()
        {
            shared.Script.Globals.RegisterCoreModules(CoreModules.Preset_Complete);
            shared.Script.DoString(@"
package = package or {}
package.loaded = package.loaded or {}
package.preload = package.preload or {}
package.loaders = {
    function(name)
        local f = package.preload[name]
        if f then return f end
        return '\n\tno field package.preload[\'' .. name .. '\']'
    end
}
function require(name)
    local loaded = package.loaded[name]
    if loaded ~= nil then return loaded end
    local messages = ''
    for _, loader in ipairs(package.loaders) do
        local f = loader(name)
        if type(f) == 'function' then
            local result = f(name)
            if result ~= nil then package.loaded[name] = result end
            if package.loaded[name] == nil then package.loaded[name] = true end
            return package.loaded[name]
        elseif type(f) == 'string' then
            messages = messages .. f
        end
    end
    error(""module '"" .. name .. ""' not found:"" .. messages, 2)
end
", null, "=openlibs");
            Table package = shared.Script.Globals.Get("package").Table;
            shared.Registry.Set("_LOADED", package.Get("loaded"));
        }

        #endregion
    }
}
