/*
 * Core marshalling and call helpers between C# and a UniLua state. The constants name the keys the
 * registration tables use. TableObject and Table wrap a Lua table that lives on the stack and find
 * it again by identity when slots shift. The Push and Read overloads, PushObject, ReadObjectAsType
 * and Pop convert values by their static or runtime type. VCall and RCall call global Lua
 * functions under the OnError handler and restore the stack afterwards, and the remaining helpers
 * resolve module files, add loaders and print stacks and call chains.
 */
#define LUA_5_3
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Diagnostics;

using UniLua;
using UniLua.Tools;
using Common;

namespace UniLuax
{
	public static partial class LuaTinker
    {
        public const string LIB_NAME                    = "LuaTinker";

        public const string __SourceFileExt__           = ".lua";
        public const string __BinFileExt__              = ".luac";

        public const string __CLASS_TYPE_TABLE_NAME__   = "__CLASS_TYPE_TABLE__";
        public const string __NAMESPACE_TABLE_NAME__    = "__NAMESPACE_TABLE__";

        public const string __NAMESPACE_FULLNAME__      = "__NAMESPACE_FULLNAME__";
		public const string __META_NAMEINLUA_KEY__      = "__name";
        public const string __META_FULLNAMEINLUA_KEY__  = "__fullname";
        public const string __META_CSTYPE_KEY__         = "__ctype";
        public const string __LUA_PARENT_KEY__          = "__parent";
        public const string __LUA_GLOBAL_TABLE_NAME__   = "_G";
        public const string __LUA_META_METHOD_GET__     = "__index";
        public const string __LUA_META_METHOD_SET__     = "__newindex";
        public const string __LUA_META_STATIC_INSTANCE__= "__static_instance";
		public const string __LUA_META_METHOD_CALL__	= "__call";
		public const string __LUA_META_METHOD_NEW__		= "new";

        public enum LUA_GC
        {
            Stop,
            Restart,
            Collect,
            Count,
            Countb,
            Step,
            Setpause,
            Setstepmul,
            Setmajorinc,
            IsRunning,
            Gen,
            Inc,
        }

        /// <summary>
        /// Remembers both a stack slot and the table object found there. When pushes or removals
        /// move the table, Validate finds it again by reference.
        /// </summary>
        private class TableObject
        {
            ILuaState m_L;
            int m_index;
			object m_pointer;

            public TableObject(ILuaState L, int index)
            {
                if(L.IsTable(index))
                {
                    m_L = L;
                    m_index = index;
					m_pointer = m_L.ToObject(index);
                }
            }

            public int index									{ get { Validate(); return m_index; } }
            public ILuaState L 								    { get { return m_L; } }

			/// <summary>
			/// If the remembered slot still holds the same table, it succeeds at once. Otherwise it
			/// scans slots 1 to top for that table and adopts the new slot. If the table is gone,
			/// the wrapper becomes invalid for good, and it is invalid from the start when the
			/// constructor's slot held no table.
			/// </summary>
			public bool Validate()
            {
				if(m_pointer != null)
				{
					if(m_pointer == m_L.ToObject(m_index))
						return true;

                    int top = m_L.GetTop();
					for(int i=1; i<=top; i++)
					{
						if(m_pointer == m_L.ToObject(i))
						{
							m_index = i;
							return true;
						}
					}

					m_pointer = null;
					return false;
				}

				return false;
			}

            public void Set<T>(string name, T value)
            {
				if(Validate())
				{
					GPush<T>.Invoke(m_L, value);
					// SetField can trigger a __newindex metamethod, unlike the RawSetI used for
					// integer keys.
					m_L.SetField(m_index, name);
				}
            }

            public void Set<T>(int key, T value)
            {
                if (Validate())
                {
                    GPush<T>.Invoke(m_L, value);
                    m_L.RawSetI(m_index, key);
                }
            }

            /// <summary>
            /// Converts a zero-based C# index to Lua's one-based keys: index 0 is stored at key 1.
            /// </summary>
            public void ArraySet<T>(int index, T value)
            {
                if(Validate())
                {
                    GPush<T>.Invoke(m_L, value);
                    m_L.RawSetI(m_index, index+1);
                }
            }

            public LuaTinker.Table GetSubTable(int index)
            {
				if(Validate())
				{
					// On success the subtable stays on the stack and the returned Table points at
					// its slot.
					m_L.RawGetI(m_index, index);
					if(m_L.IsTable(-1))
						return new LuaTinker.Table(m_L, m_L.GetTop());
				}
				else
				{
					LogError("invalid table!");
				}

                return null;
            }

            public LuaTinker.Table GetSubTable(string name)
            {
				if(Validate())
				{
					m_L.GetField(m_index, name);
					if(m_L.IsTable(-1))
						return new LuaTinker.Table(m_L, m_L.GetTop());
				}
				else
				{
					LogError("invalid table!");
				}

                return null;
            }

			public bool TryGet(string name, out string value, string defaultVal = null) 
			{
				if(Validate())
				{
					m_L.GetField(m_index, name);
					if(m_L.IsNil(-1))
					{
						m_L.Pop(1);
						value = defaultVal;
						return false;
					}
				}
				else
				{
					LogError("invalid table!");
					value = defaultVal;
					return false;
				}

				// Pop reads the value with GRead and removes it, so the stack is back to its
				// earlier height.
				value = LuaTinker.Pop(m_L, defaultVal);
				return true;
			}

			public bool TryGet<T>(string name, out T value, T defaultVal = default(T)) where T: struct
			{
				if(Validate())
				{
					m_L.GetField(m_index, name);
					if(m_L.IsNil(-1))
					{
						m_L.Pop(1);
						value = defaultVal;
						return false;
					}
				}
				else
				{
					LogError("invalid table!");
					value = defaultVal;
					return false;
				}

				value = LuaTinker.Pop(m_L, defaultVal);
				return true;
			}

            public T Get<T>(string name, T defaultVal = default(T))
            {
				if(Validate())
				{
					m_L.GetField(m_index, name);
					if(m_L.IsNil(-1))
					{
						m_L.Pop(1);
						return defaultVal;
					}
                }
                else
                {
					LogError("invalid table!");
					return defaultVal;
				}

				return LuaTinker.Pop(m_L, defaultVal);
            }

            public T Get<T>(int key, T defaultVal = default(T))
            {
				if(Validate())
				{
                    // RawGetI bypasses any __index metamethod, unlike the string-keyed Get.
                    m_L.RawGetI(m_index, key);
					if(m_L.IsNil(-1))
					{
						m_L.Pop(1);
						return defaultVal;
					}
                }
                else
                {
                   	LogError("invalid table!");
					return defaultVal;
                }

				return LuaTinker.Pop(m_L, defaultVal);
            }

            public T ArrayGet<T>(int index, T defaultVal = default(T))
            {
                if (Validate())
                {
                    m_L.RawGetI(m_index, index+1);
                    if (m_L.IsNil(-1))
                    {
                        m_L.Pop(1);
                        return defaultVal;
                    }
                }
                else
                {
                    LogError("invalid table!");
                    return defaultVal;
                }

                return LuaTinker.Pop(m_L, defaultVal);
            }

			/// <summary>
			/// Removing the slot shifts every value above it down by one; other wrappers see the
			/// change through Validate and re-find their tables.
			/// </summary>
			public bool Remove() 
			{
				if(Validate())
				{
					m_L.Remove(m_index);
					m_pointer = null;
					m_index = 0;
					return true;
				}
				return false;
			}

			/// <summary>
			/// Raw length of the table, with no __len metamethod; 0 when the wrapper is invalid.
			/// </summary>
			public int Length { get { return Validate() ? m_L.RawLen(m_index) : 0; } }
		}
		
		#region LuaTinker.Table

		/// <summary>
		/// Public wrapper over TableObject. A Table stays valid only while its table remains
		/// somewhere on the stack, so callers must not clear the stack below it while still using
		/// it.
		/// </summary>
		public class Table
		{
			TableObject m_obj;

			/// <summary>
			/// Creates a new empty table and keeps it on the stack.
			/// </summary>
			public Table(ILuaState L)
			{
				L.NewTable();
				m_obj = new TableObject(L, L.GetTop());
			}

			public Table(ILuaState L, int index)
			{
				// A relative index is made absolute so later pushes do not change its meaning:
				// with top 5, index -1 becomes 5.
				if(index < 0)
				{
					index = L.GetTop() + index + 1;
                }

				m_obj = new TableObject(L, index);
			}

            /// <summary>
            /// Fetches the named global table, creating and publishing an empty one when the global
            /// is not a table; the table stays on the stack.
            /// </summary>
            public Table(ILuaState L, string name)
            {
                L.GetGlobal(name);
                if (L.IsTable(-1) == false)
                {
                    L.Pop(1);
                    L.NewTable();
                    L.PushValue(-1);
                    L.SetGlobal(name);
                }

                m_obj = new TableObject(L, L.GetTop());
            }

			public void Set<T>(string key, T value)
			{
				m_obj.Set<T>(key, value);
			}

            public void Set<T>(int key, T value)
            {
                m_obj.Set<T>(key, value);
            }

            public void ArraySet<T>(int key, T value)
            {
                m_obj.ArraySet<T>(key, value);
            }

            public string Get(string key, string defaultVal = null)
            {
				// A null default becomes the empty string, so a missing key yields "" rather than
				// null.
				return m_obj.Get<string>(key, defaultVal ?? string.Empty);
            }

			public T Get<T>(string key, T defaultVal = default(T))
			{
				return m_obj.Get<T>(key, defaultVal);
            }

            public string Get(int key, string defaultVal = null)
            {
                return m_obj.Get<string>(key, defaultVal ?? string.Empty);
            }

            public T Get<T>(int key, T defaultVal = default(T))
            {
                return m_obj.Get<T>(key, defaultVal);
            }

            public string ArrayGet(int index, string defaultVal = null)
            {
                return m_obj.ArrayGet<string>(index, defaultVal ?? string.Empty);
            }

            public T ArrayGet<T>(int index, T defaultVal = default(T))
            {
                return m_obj.ArrayGet<T>(index, defaultVal);
            }

            public bool TryGet(string key, out string value, string defaultVal=null)
			{
				return m_obj.TryGet(key, out value, defaultVal ?? string.Empty);
            }

			public bool TryGet<T>(string key, out T value, T defaultVal = default(T)) where T: struct
			{
				return m_obj.TryGet<T>(key, out value, defaultVal);
            }

            public LuaTinker.Table GetSubTable(string key)
            {
                return m_obj.GetSubTable(key);
            }

			public bool Remove()
			{
				return m_obj.Remove();
			}

            public int Length { get { return m_obj.Length; } }
            /// <summary>
            /// 0 stands for "no table" and is what PushObject checks before pushing a Table.
            /// </summary>
            public int index							        { get { return m_obj != null ? m_obj.index : 0; } }
            public ILuaState L 								    { get { return m_obj.L; } }


            private TableObject obj							    { get { return m_obj; } }
		}

		#endregion

        public static void Push(ILuaState L, bool value)
        {
            L.PushBoolean(value);
        }

        public static void Push(ILuaState L, char value)
        {
            L.PushUnsigned(value);
        }

        public static void Push(ILuaState L, byte value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, sbyte value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, short value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, ushort value)
        {
            L.PushUnsigned(value);
        }

        public static void Push(ILuaState L, int value)
        {
            L.PushInteger(value);
        }

        public static void Push(ILuaState L, uint value)
        {
            L.PushUnsigned(value);
        }

        /// <summary>
        /// Same unsigned reinterpretation as GPush&lt;long&gt;, so -1 is stored as
        /// 18446744073709551615.
        /// </summary>
        public static void Push(ILuaState L, long value)
        {
            L.PushUInt64((ulong)value);
        }

        public static void Push(ILuaState L, ulong value)
        {
            L.PushUInt64(value);
        }

        public static void Push(ILuaState L, string value)
        {
            L.PushString(value);
        }

        public static void Push(ILuaState L, float value)
        {
            L.PushNumber(value);
        }

        public static void Push(ILuaState L, double value)
        {
            L.PushNumber(value);
        }

        public static void Push(ILuaState L, LuaTinker.Table value)
        {
            L.PushValue(value.index);
        }

        public static void Push(ILuaState L, LuaTable value)
        {
            // Pushes only when the LuaTable belongs to this very state and its own push succeeds;
            // otherwise nil.
            if (object.ReferenceEquals(value.L, L) && value.PushToStack())
            {
                return;
            }
            L.PushNil();
        }

        /// <summary>
        /// Sends an IConvertible struct, typically an enum, as its Int32 value.
        /// </summary>
        public static void PushGenericType<T>(ILuaState L, T value) where T : struct, IConvertible
        {
            L.PushInteger(Convert.ToInt32(value));
        }

        /// <summary>
        /// Dispatches on the exact runtime type. Integral, boolean, string and floating types map
        /// to Lua values, and enums map to their int value. The Lua wrapper types push their table
        /// or nil. Boxed types not listed, such as byte or char, fall through to the light-userdata
        /// branch.
        /// </summary>
        public static void PushObject(ILuaState L, object value)
        {
            if (value == null)
            {
                L.PushNil();
                return;
            }

            Type valueType = value.GetType();
            if (valueType == typeof(int))
            {
                L.PushInteger((int)value);
            }
            else if (valueType == typeof(bool))
            {
                L.PushBoolean((bool)value);
            }
            else if (valueType == typeof(string))
            {
                L.PushString((string)value);
            }
            else if (valueType == typeof(float))
            {
                L.PushNumber((float)value);
            }
            else if (valueType == typeof(uint))
            {
                L.PushUnsigned((uint)value);
            }
            else if (valueType == typeof(double))
            {
                L.PushNumber((double)value);
            }
            else if (valueType.IsEnum)
            {
                L.PushInteger((int)Convert.ChangeType(value, typeof(int)));
            }
            else if (valueType == typeof(short))
            {
                L.PushInteger((short)value);
            }
            else if (valueType == typeof(ushort))
            {
                L.PushInteger((ushort)value);
            }
            else if (valueType == typeof(long))
            {
                L.PushUInt64((ulong)(long)value);
            }
            else if (valueType == typeof(ulong))
            {
                L.PushUInt64((ulong)value);
            }
            else if (valueType == typeof(LuaTinker.Table))
            {
                var table = value as LuaTinker.Table;
                if (table != null && table.index != 0)
                {
                    L.PushValue(table.index);
                }
                else
                {
                    L.PushNil();
                }
            }
            else if (valueType == typeof(LuaTable))
            {
                var luaTable = value as LuaTable;
                if (luaTable == null || luaTable.PushToStack(L) == false)
                {
                    L.PushNil();
                }
            }
            else if (value.Equals(null))
            {
                L.PushNil();
            }
            else
            {
                // Any other object travels as light userdata. It gets its class metatable only
                // when DefineClass cached one for its exact runtime type; otherwise it is pushed
                // with no metatable.
                L.PushLightUserData(value);
                if (PushMeta(L, value.GetType()))
                {
                    L.SetMetaTable(-2);
                }
            }
        }

        public static void Read(ILuaState L, int index, out bool value)
        {
            value = L.ToBoolean(index);
        }

        public static void Read(ILuaState L, int index, out string value)
        {
            value = L.ToString(index);
        }

        public static void Read(ILuaState L, int index, out char value)
        {
            value = (char)L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out sbyte value)
        {
            value = (sbyte)L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out byte value)
        {
            value = (byte)L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out short value)
        {
            value = (short)L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out ushort value)
        {
            value = (ushort)L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out int value)
        {
            value = L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out uint value)
        {
            value = L.ToUnsigned(index);
        }

        public static void Read(ILuaState L, int index, out ulong value)
        {
            value = L.ToUInt64(index);
        }

        public static void Read(ILuaState L, int index, out long value)
        {
            // Reverses the unsigned reinterpretation used when pushing a long.
            value = (long)L.ToUInt64(index);
        }

        public static void Read(ILuaState L, int index, out float value)
        {
            value = (float)L.ToNumber(index);
        }

        public static void Read(ILuaState L, int index, out double value)
        {
            value = L.ToNumber(index);
        }

        public static void ReadGenericType<T>(ILuaState L, int index, out T value) where T : struct, IConvertible
        {
            // Unboxing the int as T works for enums whose underlying type is int.
            value = (T)(object)L.ToInteger(index);
        }

        public static void Read(ILuaState L, int index, out LuaTinker.Table value)
        {
            value = new LuaTinker.Table(L, index);
        }

        public static void Read(ILuaState L, int index, out LuaTable value)
        {
            value = new LuaTable(L, index);
        }

        /// <summary>
        /// Raises a Lua error when the slot is not light userdata; slot 1 is usually self in a ':'
        /// call.
        /// </summary>
        public static void ReadObject(ILuaState L, int index, out object value)
        {
            if (L.Type(index) != LuaType.LUA_TLIGHTUSERDATA)
            {
                L.PushString("no class at first argument. (forgot ':' expression ?)");
                L.Error();
            }
            value = L.ToUserData(index);
        }

        public static string ToNative_UTF8(string unicode)
        {
            return unicode;
        }

        /// <summary>
        /// Converts by the Lua type first and then toward the requested type. Numbers are cast
        /// directly, so 2.7 requested as int gives 2, and an enum gets Enum.ToObject of the
        /// truncated int. A number requested as a type not listed, such as long, or a string or
        /// boolean that Convert.ChangeType rejects, gives null and logs "ReadObjectAsType failed".
        /// A table requested as anything other than Table or LuaTable gives null without that log,
        /// a function always becomes a LuaFunctor, and nil matches no case and gives null.
        /// </summary>
        public static object ReadObjectAsType(ILuaState L, Type type, int index)
        {
            object result = null;
            bool failed = false;
            try
            {
                switch (L.Type(index))
                {
                    case LuaType.LUA_TBOOLEAN:
                        result = L.ToBoolean(index);
                        if (type != typeof(bool))
                        {
                            result = Convert.ChangeType(result, type);
                        }
                        break;
                    case LuaType.LUA_TNUMBER:
                        {
                            double number = L.ToNumber(index);
                            if (type.IsEnum)
                            {
                                result = Enum.ToObject(type, (int)number);
                            }
                            else if (type == typeof(int))
                            {
                                result = (int)number;
                            }
                            else if (type == typeof(float))
                            {
                                result = (float)number;
                            }
                            else if (type == typeof(uint))
                            {
                                result = (uint)number;
                            }
                            else if (type == typeof(short))
                            {
                                result = (short)number;
                            }
                            else if (type == typeof(ushort))
                            {
                                result = (ushort)number;
                            }
                            else if (type == typeof(char))
                            {
                                result = (char)(ushort)number;
                            }
                            else if (type == typeof(byte))
                            {
                                result = (byte)number;
                            }
                            else if (type == typeof(sbyte))
                            {
                                result = (sbyte)number;
                            }
                            else if (type == typeof(double))
                            {
                                result = number;
                            }
                            else if (type == typeof(bool))
                            {
                                result = number != 0d;
                            }
                            else if (type == typeof(string))
                            {
                                result = number.ToString();
                            }
                            else
                            {
                                failed = true;
                            }
                        }
                        break;
                    case LuaType.LUA_TSTRING:
                        result = L.ToString(index);
                        if (type != typeof(string))
                        {
                            result = Convert.ChangeType(result, type);
                        }
                        break;
                    case LuaType.LUA_TUINT64:
                        result = L.ToUInt64(index);
                        if (type != typeof(ulong))
                        {
                            result = Convert.ChangeType(result, type);
                        }
                        break;
                    case LuaType.LUA_TLIGHTUSERDATA:
                    case LuaType.LUA_TUSERDATA:
                        result = L.ToUserData(index);
                        if (result.Equals(null))
                        {
                            result = null;
                        }
                        break;
                    case LuaType.LUA_TTABLE:
                        if (type == typeof(LuaTinker.Table))
                        {
                            result = new LuaTinker.Table(L, index);
                        }
                        else if (type == typeof(LuaTable))
                        {
                            result = new LuaTable(L, index);
                        }
                        else
                        {
                            result = null;
                        }
                        break;
                    case LuaType.LUA_TFUNCTION:
                        result = new LuaFunctor(L, index, false);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ReadObjectAsType failed: " + e.ToString());
                failed = true;
                result = null;
            }

            if (failed)
            {
                ULDebug.LogError("ReadObjectAsType failed");
            }

            return result;
        }

        /// <summary>
        /// Chooses the C# type from the Lua value alone. Whole numbers within int range become int,
        /// so 3.0 gives 3, while 3.5 or 1e10 stay double. Tables become LuaTinker.Table and
        /// functions become LuaFunctor.
        /// </summary>
        public static object ReadObjectAsLuaType(ILuaState L, int index)
        {
            object result = null;
            bool failed = false;
            try
            {
                switch (L.Type(index))
                {
                    case LuaType.LUA_TBOOLEAN:
                        result = L.ToBoolean(index);
                        break;
                    case LuaType.LUA_TNUMBER:
                        {
                            double number = L.ToNumber(index);
                            if (number >= int.MinValue && number <= int.MaxValue && number == Math.Round(number))
                            {
                                result = (int)number;
                            }
                            else
                            {
                                result = number;
                            }
                        }
                        break;
                    case LuaType.LUA_TSTRING:
                        result = L.ToString(index);
                        break;
                    case LuaType.LUA_TUINT64:
                        result = L.ToUInt64(index);
                        break;
                    case LuaType.LUA_TLIGHTUSERDATA:
                    case LuaType.LUA_TUSERDATA:
                        result = L.ToUserData(index);
                        if (result.Equals(null))
                        {
                            result = null;
                        }
                        break;
                    case LuaType.LUA_TTABLE:
                        result = new LuaTinker.Table(L, index);
                        break;
                    case LuaType.LUA_TFUNCTION:
                        result = new LuaFunctor(L, index, false);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ReadObjectAsType failed: " + e.ToString());
                failed = true;
                result = null;
            }

            if (failed)
            {
                ULDebug.LogError("ReadObjectAsType failed");
            }

            return result;
        }

        public static int GC(ILuaState L, LUA_GC type, int arg)
        {
            return 0;
        }

        /// <summary>
        /// Reads the top slot as T and pops it; the finally pops it even when GRead throws. An
        /// empty stack returns defaultVal without reading.
        /// </summary>
        public static T Pop<T>(ILuaState L, T defaultVal = default(T))
        {
            if (L.GetTop() > 0)
            {
                try
                {
                    return GRead<T>.Invoke(L, -1);
                }
                finally
                {
                    L.Pop(1);
                }
            }
            return defaultVal;
        }

        public static int PushObject<T>(ILuaState L, object obj) where T : class
        {
            // An object that is not a T is pushed as nil because of the as-cast.
            PushObject(L, obj as T);
            return 1;
        }

        public static int PopObject<T>(ILuaState L, object obj) where T : class
        {
            Pop<T>(L, null);
            return 1;
        }

        /// <summary>
        /// Looks the name up in the table at -1. A function is moved into the registry, and the
        /// reference returned must later be released with L_Unref. On failure it returns 0 and
        /// leaves the looked-up value on the stack.
        /// </summary>
        public static int GetGlobalMethod(ILuaState L, string name)
        {
            L.GetField(-1, name);
            if (L.IsFunction(-1) == false)
            {
                ULDebug.LogError(string.Format("method {0} not found!", name));
                return 0;
            }
            return L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
        }

        public static int GetTableMethod(ILuaState L, string name, string tableName = null)
        {
            // With a table name, the global table is pushed and stays below the function after it
            // is referenced; without one, the table must already be at -1.
            if (tableName != null)
            {
                L.GetGlobal(tableName);
                if (L.IsTable(-1) == false)
                {
                    ULDebug.LogError(string.Format("table {0} not found!", tableName));
                    return 0;
                }
            }

            L.GetField(-1, name);
            if (L.IsFunction(-1) == false)
            {
                ULDebug.LogError(string.Format("method {0} not found!", name));
                return 0;
            }
            return L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
        }

        /// <summary>
        /// All VCall overloads follow the same pattern: push OnError as the message handler and
        /// note its slot, fetch the global, push arguments through GPush, and PCall with no
        /// results. SetTop(errFunc - 1) then removes the handler and any error message, so with top
        /// 4 before the call the handler sits at 5 and the stack returns to 4.
        /// </summary>
        public static void VCall(ILuaState L, string name)
        {
            L.PushCSharpClosure(OnError, 0);
            int errFunc = L.GetTop();
            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                if (L.PCall(0, 0, errFunc) != ThreadStatus.LUA_OK)
                {
                    // A failed PCall leaves its error value above the handler; it is popped here,
                    // and SetTop would drop it anyway.
                    L.Pop(1);
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.SetTop(errFunc - 1);
        }

        public static void VCall<TArg>(ILuaState L, string name, TArg arg)
        {
            L.PushCSharpClosure(OnError, 0);
            int errFunc = L.GetTop();
            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                GPush<TArg>.Invoke(L, arg);
                if (L.PCall(1, 0, errFunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.SetTop(errFunc - 1);
        }

        public static void VCall<TArg1, TArg2>(ILuaState L, string name, TArg1 arg1, TArg2 arg2)
        {
            L.PushCSharpClosure(OnError, 0);
            int errFunc = L.GetTop();
            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);
                if (L.PCall(2, 0, errFunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.SetTop(errFunc - 1);
        }

        public static void VCall<TArg1, TArg2, TArg3>(ILuaState L, string name, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            L.PushCSharpClosure(OnError, 0);
            int errFunc = L.GetTop();
            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);
                GPush<TArg3>.Invoke(L, arg3);
                if (L.PCall(3, 0, errFunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.SetTop(errFunc - 1);
        }

        /// <summary>
        /// Same pattern as VCall with one result. A failed call replaces the error value with nil,
        /// so Pop returns default(RVal).
        /// </summary>
        public static RVal RCall<RVal>(ILuaState L, string name)
        {
            L.PushCSharpClosure(OnError, 0);
            int errFunc = L.GetTop();
            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                if (L.PCall(0, 1, errFunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                    L.PushNil();
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            // Drops the handler so that only the result is left for Pop. If the global was not a
            // function, that global's own value is what Pop reads.
            L.Remove(-2);
            return Pop<RVal>(L, default(RVal));
        }

        public static RVal RCall<RVal, TArg>(ILuaState L, string name, TArg arg)
        {
            L.PushCSharpClosure(OnError, 0);
            int errFunc = L.GetTop();
            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                GPush<TArg>.Invoke(L, arg);
                if (L.PCall(1, 1, errFunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                    L.PushNil();
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.Remove(-2);
            return Pop<RVal>(L, default(RVal));
        }

        public static RVal RCall<RVal, TArg1, TArg2>(ILuaState L, string name, TArg1 arg1, TArg2 arg2)
        {
            L.PushCSharpClosure(OnError, 0);
            int errFunc = L.GetTop();
            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);
                if (L.PCall(2, 1, errFunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                    L.PushNil();
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.Remove(-2);
            return Pop<RVal>(L, default(RVal));
        }

        public static RVal RCall<RVal, TArg1, TArg2, TArg3>(ILuaState L, string name, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            L.PushCSharpClosure(OnError, 0);
            int errFunc = L.GetTop();
            L.GetGlobal(name);
            if (L.IsFunction(-1))
            {
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);
                GPush<TArg3>.Invoke(L, arg3);
                if (L.PCall(3, 1, errFunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                    L.PushNil();
                }
            }
            else
            {
                LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.Remove(-2);
            return Pop<RVal>(L, default(RVal));
        }

        /// <summary>
        /// Default root directory for GetFullPath when no root is given.
        /// </summary>
        public static string ROOT
        {
            get
            {
                return Common.FileUtils.LUAFILE_LUA_ROOT;
            }
        }

		public static void Print(string format, params object[] obj)
		{
			UDebug.Print(format, obj);
		}

		public static void Print(string s)
		{
			UDebug.Print(s);
		}

        /// <summary>
        /// With [Conditional], calls to this method are removed at compile time unless DEBUG or
        /// UNITY_EDITOR is defined where the call is compiled.
        /// </summary>
        [Conditional("DEBUG"),Conditional("UNITY_EDITOR")]
        static public void Assert(bool cond, string msg=null)
        {
        }


        [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
        static public void Log(object o)
        {
        }

        static public void LogError(object o)
        {
        }

        [Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
        static public void Log(string format, params object[] args)
        {
        }

        static public void LogError(string format, params object[] args)
        {
        }

        /// <summary>
        /// Reads the error message from the top of the stack and does not pop it.
        /// </summary>
        public static int ReportCompileError(ILuaState state)
        {
            string errmsg = state.ToString(-1);
            if (string.IsNullOrEmpty(errmsg) == false)
            {
                LogError("Compile error: {0}\n", errmsg);
            }
            return 0;
        }

		/// <summary>
		/// Reports the message at the top and walks the Lua call chain from level 0 with CallStack.
		/// </summary>
		public static int
		ReportRunTimeError(ILuaState state)
		{
			string errmsg = state.ToString(-1);
			if (errmsg != null)
			{
                string trace = string.Format("Running error: {0}\n", errmsg);
				CallStack(state, 0);
				LogError(trace);
			}
			return 0;
		}

		/// <summary>
		/// A string error at slot 1 is returned unchanged. Otherwise, when the global
		/// debug.traceback exists, it is called with that value and level 2, and its result is
		/// returned. If debug or debug.traceback is missing, the lookups are popped and the value
		/// at slot 1 is returned as it was.
		/// </summary>
		static int traceback(ILuaState L)
        {
		    if (L.IsString(1)) {
                return 1;  /* keep it intact */
            }

            L.GetGlobal("debug");
            if (L.IsTable(-1) == false)
            {
                L.Pop(1);
                return 1;
            }
            
            L.GetField(-1, "traceback");
            if (L.IsFunction(-1) == false)
            {
                L.Pop(2);
                return 1;
            }

            L.PushValue(1);  /* pass error message */
            L.PushInteger(2);  /* skip this function and traceback */
            L.Call(2, 1);  /* call debug.traceback */
            return 1;
        }

        /// <summary>
        /// Module loader: turns the module name into a file name with FixSourceFileName and returns
        /// the compiled chunk. A load error raises a Lua error that carries the loader's message.
        /// Returning 0 when no file exists lets the next loader try.
        /// </summary>
        public static int loader_Luac(ILuaState L)
        {
            string name = L.L_CheckString(1);

            bool fromBin = false;
            string fileName = FixSourceFileName(name, out fromBin);
            if (string.IsNullOrEmpty(fileName) == false)
            {
                ThreadStatus status = L.L_LoadFile(fileName);
                if (status != ThreadStatus.LUA_OK)
                {
                    L.L_Error("error loading module {0} from file {1} :\n\t{2}", L.ToString(1), fileName, L.ToString(-1));
                }
                return 1;
            }

            return 0;
        }

		public static void PrintLuaStackTop(ILuaState L)
		{
			int top = L.GetTop();
			if(top > 0)
			{
				LuaType type = L.Type(-1);
				string str = L.L_ToString(-1);
				L.SetTop(top);
			}
		}

        /// <summary>
        /// Uses LuaTasker's main thread when no state is given.
        /// </summary>
        public static void SetStackTop(int top, ILuaState L=null)
        {
            if (L == null)
                L = LuaTasker.GetLuaMainThread();
            L.SetTop(top);
        }

        public static int GetStackTop(ILuaState L = null)
        {
            if (L == null)
                L = LuaTasker.GetLuaMainThread();
            return L.GetTop();
        }

        /// <summary>
        /// Message handler passed to PCall by VCall and RCall; prints the error value at the top
        /// and the Lua call chain.
        /// </summary>
        public static int OnError(ILuaState L)
		{
            Print(L.ToString(-1));
            CallStack(L, 0);

            return 0;
        }

        /// <summary>
        /// Prints stack level n and then recurses to n + 1 until GetStack finds no more levels. The
        /// cast to LuaState gives access to GetInfo, which fills name, source and line fields.
        /// Level 0 gets the arrow prefix and the header line.
        /// </summary>
        public static void CallStack(ILuaState _L, int n)
		{
			LuaDebug debug = new LuaDebug();
			if(_L.GetStack(n, debug))
			{
                LuaState state = _L as LuaState;

                state.GetInfo("nSlu", debug);

                string preFix = string.Empty;
                if(n == 0)
                {
                    preFix = "->\t";
                    LogError("\t<call stack>");
                }
                else
                {
                    preFix = "\t";
                }

                if(debug.Name!=null && debug.Name.Length > 0)
                {
                    LogError("{0}{1}() : line {2} [{3} : line {4}]"
                        , preFix, debug.Name, debug.CurrentLine, debug.Source, debug.LastLineDefined);
                }
                else
                {
                    LogError("{0}unknown : line {1} [{2} : line {3}]", preFix, debug.CurrentLine, debug.Source, debug.LastLineDefined);
                }

                CallStack(state, n + 1);
			}
		}

        /// <summary>
        /// Calls traceback directly on the current stack, so slot 1 is whatever the caller has
        /// there, and returns the string left on top without popping it.
        /// </summary>
        public static string GetCallStackInfo(ILuaState L, int n = 0)
        {
            LuaTinker.traceback(L);
            return L.ToString(-1);
        }

        /// <summary>
        /// Appends a C# loader to package.loaders unless a closure with the same delegate is
        /// already there. A duplicate, or loaders not being a table, raises a Lua error. The stack
        /// is restored in finally, and true is returned only when the loader was appended.
        /// </summary>
        public static bool AddLoader(ILuaState L, CSharpFunctionDelegate loader)
        {
            bool ret = false;

            int top = L.GetTop();
            try
            {
                L.GetGlobal("package");
                if (L.IsTable(-1))
                {
                    L.GetField(-1, "loaders");
                    if (L.IsTable(-1) == false)
                    {
                        L.L_Error("package.loaders must be a table");
                    }
                    else
                    {
                        // L_Len can invoke a __len metamethod. The new loader goes at count + 1,
                        // so it runs after all the existing loaders.
                        int loaderCount = L.L_Len(-1);
                        for (int i = 1; i <= loaderCount; i++)
                        {
                            L.RawGetI(-1, i);
                            if (L.IsFunction(-1))
                            {
                                var csfunc = L.ToObject(-1) as LuaCsClosureValue;
                                if (csfunc != null && csfunc.F == loader)
                                {
                                    L.L_Error("loader has been alreadly loaded!");
                                    return ret;
                                }
                            }
                            L.Pop(1);
                        }

                        L.PushCSharpFunction(loader);
                        L.RawSetI(-2, loaderCount + 1);
                        L.Pop(1);
                        ret = true;
                    }

                    L.Pop(1);
                }
            }
            finally
            {
                L.SetTop(top);
            }

            return ret;
        }

        /// <summary>
        /// Joins the name to root, or to ROOT when root is empty, and turns backslashes into '/':
        /// "a\\b.lua" under root "r" becomes "r/a/b.lua".
        /// </summary>
        public static string GetFullPath(string filename, string root = null)
        {
            if(string.IsNullOrEmpty(root))
            {
                filename = Path.Combine(ROOT, filename);
            }
            else
            {
                filename = Path.Combine(root, filename);
            }

            filename = filename.Replace('\\', '/');
            return filename;
        }
        
		public static bool FileReadable(string filename, string root = null)
        {
            filename = GetFullPath(filename, root);
            return File.Exists(filename);
        }

        /// <summary>
        /// A name ending in .luac, in any case, is returned as is with no existence check.
        /// Otherwise the text after the last '.' is dropped, then name.luac and name.lua are tried
        /// in that order, with fromBin telling which one exists; if neither exists the result is
        /// "". Because only the last '.' counts, "ui.main" is tried as "ui.luac" and then "ui.lua".
        /// The returned name is not joined with root; only the existence checks use root.
        /// </summary>
        public static string FixSourceFileName(string fileName, out bool fromBin, string root=null)
        {
            var extPos = fileName.LastIndexOf('.');

            if (extPos != -1)
            {
                string ext = fileName.Substring(extPos + 1);
                if (ext.Equals("luac", StringComparison.CurrentCultureIgnoreCase))
                {
                    fromBin = true;
                    return fileName;
                }

                fileName = fileName.Substring(0, extPos);
            }

            StringBuilder builder = new StringBuilder(fileName.Length + 5);

            builder.Append(fileName);
            fromBin = true;
            builder.Append(__BinFileExt__);

            var binName = builder.ToString();
            if (FileReadable(binName, root) == false)
            {
                builder.Length = 0;

                builder.Append(fileName);

                fromBin = false;
                builder.Append(__SourceFileExt__);

                binName = builder.ToString();
                if (FileReadable(binName, root) == false)
                {
                    return string.Empty;
                }
            }

            return binName;
        }

		/// <summary>
		/// Prints each slot from top to bottom with its Lua type and value; the finally restores
		/// the stack top.
		/// </summary>
		public static void DumpStack(ILuaState L)
		{
			int top = L.GetTop();
			try
			{
				Print("LuaDumpStack: size = {0}", top);

				var builder = new StringBuilder();

				for (int i = top; i >= 1; i--)
				{
					switch (L.Type(i))
					{
						case LuaType.LUA_TBOOLEAN:
							builder.AppendFormat("[{0}] = Boolean: {1}\n", i, L.ToBoolean(i));
							break;
						case LuaType.LUA_TLIGHTUSERDATA:
							builder.AppendFormat("[{0}] = LightUserData: {1}\n", i, L.ToUserData(i));
							break;
						case LuaType.LUA_TNUMBER:
							builder.AppendFormat("[{0}] = Number: {1}\n", i, L.ToNumber(i));
							break;
						case LuaType.LUA_TSTRING:
							builder.AppendFormat("[{0}] = String, {1}\n", i, L.ToString(i));
							break;
						case LuaType.LUA_TTABLE:
							builder.AppendFormat("[{0}] = Table: {1}\n", i, L.ToObject(i));
							break;
						case LuaType.LUA_TFUNCTION:
							builder.AppendFormat("[{0}] = Function: {1}\n", i, L.ToObject(i));
							break;
						case LuaType.LUA_TUSERDATA:
							builder.AppendFormat("[{0}] = UserData: {1}\n", i, L.ToObject(i));
							break;
						case LuaType.LUA_TTHREAD:
							builder.AppendFormat("[{0}] = Thread: {1}\n", i, L.ToObject(i));
							break;
						case LuaType.LUA_TNIL:
							builder.AppendFormat("[{0}] = nil\n", i);
							break;
					}
				}

				string dump = builder.ToString();
				Print(dump);
			}
			finally
			{
				L.SetTop(top);
			}
		}
    }
}
