using System;
using UniLua;

namespace UniLuax
{
    /// <summary>
    /// Holds a Lua table in the registry so C# can keep it past the call that gave it: taken from
    /// a stack slot of the state L. Dispose lets the table go.
    /// </summary>
    public class LuaTable : IDisposable
    {
        private int _ref = LuaDef.LUA_NOREF;

        public ILuaState L { get; private set; }

        /// <summary>
        /// The table at the stack slot index; the slot is left as it is. Anything but a table
        /// gives an invalid LuaTable.
        /// </summary>
        public LuaTable(ILuaState L, int index)
        {
            this.L = L;
            if (L.IsTable(index))
            {
                L.PushValue(index);
                _ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
            }
        }

        ~LuaTable()
        {
            Dispose();
        }

        public bool IsValid
        {
            get { return L != null && _ref != LuaDef.LUA_NOREF && _ref != LuaDef.LUA_REFNIL; }
        }

        /// <summary>
        /// Pushes the table onto target (its own state when none is given; a thread of the same
        /// state shares the registry); false (and nothing pushed) when the table was let go.
        /// </summary>
        public bool PushToStack(ILuaState target = null)
        {
            if (!IsValid)
            {
                return false;
            }
            (target ?? L).RawGetI(LuaDef.LUA_REGISTRYINDEX, _ref);
            return true;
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
    }
}
