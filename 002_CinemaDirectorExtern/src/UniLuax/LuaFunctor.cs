using System;
using UniLua;

namespace UniLuax
{
    /// <summary>
    /// Holds a Lua function in the registry so C# can call it later: taken from a stack slot, or
    /// by name from a signature such as "void OnOk( UnityEngine.GameObject )". Dispose lets the
    /// function go. A call runs protected; a Lua error is reported through LuaTinker.OnError.
    /// </summary>
    public class LuaFunctor : IDisposable
    {
        private ILuaState L;
        private int _ref = LuaDef.LUA_NOREF;

        /// <summary>
        /// The function at the stack slot index; with pop the slot is popped (it must be the top).
        /// </summary>
        public LuaFunctor(ILuaState L, int index, bool pop = false)
        {
            this.L = L;
            L.PushValue(index);
            _ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
            if (pop)
            {
                L.Pop(1);
            }
        }

        /// <summary>
        /// The function that the signature names (the word before the parenthesis): a global, or
        /// a field of a global table for a dotted name such as "DatabaseTool.PrintDataset". A
        /// missing function is reported unless reportMissing is false.
        /// </summary>
        public LuaFunctor(ILuaState L, string signature, bool reportMissing = true)
        {
            this.L = L;
            int open = signature.IndexOf('(');
            string head = (open < 0 ? signature : signature.Substring(0, open)).Trim();
            int space = head.LastIndexOf(' ');
            string name = space < 0 ? head : head.Substring(space + 1);
            string[] path = name.Split('.');
            L.GetGlobal(path[0]);
            for (int i = 1; i < path.Length && L.IsTable(-1); ++i)
            {
                L.GetField(-1, path[i]);
                L.Remove(-2);
            }
            if (L.IsFunction(-1))
            {
                _ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
            }
            else
            {
                L.Pop(1);
                if (reportMissing)
                {
                    LuaTinker.Print("LuaFunctor: no function \"{0}\"", name);
                }
            }
        }

        ~LuaFunctor()
        {
            Dispose();
        }

        public bool IsValid
        {
            get { return L != null && _ref != LuaDef.LUA_NOREF && _ref != LuaDef.LUA_REFNIL; }
        }

        /// <summary>
        /// True while the functor holds a function (so callers can test it as a condition).
        /// </summary>
        public static implicit operator bool(LuaFunctor functor)
        {
            return functor != null && functor.IsValid;
        }

        public void PushToStack()
        {
            if (IsValid)
            {
                L.RawGetI(LuaDef.LUA_REGISTRYINDEX, _ref);
            }
            else
            {
                L.PushNil();
            }
        }

        public void Dispose()
        {
            if (IsValid)
            {
                L.L_Unref(LuaDef.LUA_REGISTRYINDEX, _ref);
            }
            _ref = LuaDef.LUA_NOREF;
            GC.SuppressFinalize(this);
        }

        #region Invoke
        public void Invoke()
        {
            int top = Begin();
            if (top >= 0)
            {
                End(top, 0);
            }
        }

        public void Invoke<T1>(T1 a1)
        {
            int top = Begin();
            if (top >= 0)
            {
                LuaTinker.GPush<T1>.Invoke(L, a1);
                End(top, 1);
            }
        }

        public void Invoke<T1, T2>(T1 a1, T2 a2)
        {
            int top = Begin();
            if (top >= 0)
            {
                LuaTinker.GPush<T1>.Invoke(L, a1);
                LuaTinker.GPush<T2>.Invoke(L, a2);
                End(top, 2);
            }
        }

        public R RInvoke<R, T1>(T1 a1)
        {
            int top = Begin();
            if (top < 0)
            {
                return default(R);
            }
            LuaTinker.GPush<T1>.Invoke(L, a1);
            return REnd<R>(top, 1);
        }

        public R RInvoke<R, T1, T2>(T1 a1, T2 a2)
        {
            int top = Begin();
            if (top < 0)
            {
                return default(R);
            }
            LuaTinker.GPush<T1>.Invoke(L, a1);
            LuaTinker.GPush<T2>.Invoke(L, a2);
            return REnd<R>(top, 2);
        }

        public R RInvoke<R, T1, T2, T3>(T1 a1, T2 a2, T3 a3)
        {
            int top = Begin();
            if (top < 0)
            {
                return default(R);
            }
            LuaTinker.GPush<T1>.Invoke(L, a1);
            LuaTinker.GPush<T2>.Invoke(L, a2);
            LuaTinker.GPush<T3>.Invoke(L, a3);
            return REnd<R>(top, 3);
        }

        /// <summary>
        /// Pushes the error handler and the function; -1 when there is no function.
        /// </summary>
        private int Begin()
        {
            if (!IsValid)
            {
                return -1;
            }
            int top = L.GetTop();
            L.PushCSharpClosure(LuaTinker.OnError, 0);
            PushToStack();
            return top;
        }

        private void End(int top, int argCount)
        {
            L.PCall(argCount, 0, top + 1);
            L.SetTop(top);
        }

        /// <summary>
        /// Calls with one result and reads it as R; default(R) when the call fails.
        /// </summary>
        private R REnd<R>(int top, int argCount)
        {
            R result = default(R);
            if (L.PCall(argCount, 1, top + 1) == ThreadStatus.LUA_OK)
            {
                result = LuaTinker.GRead<R>.Invoke(L, -1);
            }
            L.SetTop(top);
            return result;
        }
        #endregion
    }
}
