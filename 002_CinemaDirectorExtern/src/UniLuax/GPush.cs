/*
 * Moves C# values onto and off the Lua stack through one static delegate per closed generic type.
 * GPush<T> pushes a T and GRead<T> reads a stack slot as a T. The static constructors fill these
 * delegates for primitives, strings and the Lua wrapper types, and SetInvoker can fill one more
 * type once. When no delegate is set, reference types travel as light userdata carrying their
 * registered class metatable, enums travel as integers, and any other value type throws. Pop,
 * VCall and RCall use these to move arguments and results.
 */
using System;
using UniLua;

namespace UniLuax
{
    public static partial class LuaTinker
    {
        /// <summary>
        /// Each closed type such as GPush&lt;int&gt; has its own static _invoke, so the lookup
        /// costs one field read instead of a dictionary search.
        /// </summary>
        public class GPush<T>
        {
            /// <summary>
            /// Stays null until the static constructor or SetInvoker assigns it; while null, Invoke
            /// takes the reflection-based fallback.
            /// </summary>
            private static Action<ILuaState,T> _invoke = null;
            public static T _value = default(T);
            /// <summary>
            /// Runs once for each closed type on first use and assigns the built-in pushers of
            /// every listed type, not just T. Any of these types therefore already has a delegate
            /// before SetInvoker can run, so SetInvoker throws for them.
            /// </summary>
            static GPush()
            {
                GPush<bool>._invoke = (L, value) => L.PushBoolean(value);
                GPush<char>._invoke = (L, value) => L.PushUnsigned(value);
                GPush<byte>._invoke = (L, value) => L.PushInteger(value);
                GPush<sbyte>._invoke = (L, value) => L.PushInteger(value);
                GPush<short>._invoke = (L, value) => L.PushInteger(value);
                GPush<ushort>._invoke = (L, value) => L.PushUnsigned(value);
                GPush<int>._invoke = (L, value) => L.PushInteger(value);
                GPush<uint>._invoke = (L, value) => L.PushUnsigned(value);
                // A long is reinterpreted as its unsigned bit pattern, so -1 is pushed as
                // 18446744073709551615; GRead<long> casts it back, so a round trip gives -1 again.
                GPush<long>._invoke = (L, value) => L.PushUInt64((ulong)value);
                GPush<ulong>._invoke = (L, value) => L.PushUInt64(value);
                GPush<string>._invoke = (L, value) => L.PushString(value);
                GPush<float>._invoke = (L, value) => L.PushNumber(value);
                GPush<double>._invoke = (L, value) => L.PushNumber(value);
                // Copies the stack slot the Table points at; reading index revalidates that slot
                // first.
                GPush<Table>._invoke = (L, value) => L.PushValue(value.index);
                GPush<CSharpFunctionDelegate>._invoke = (L, value) => L.PushCSharpFunction(value);
                // These wrappers push themselves through their own PushToStack, which takes no
                // state argument.
                GPush<LuaFunctor>._invoke = (L, value) => value.PushToStack();
                GPush<LuaTable>._invoke = (L, value) => value.PushToStack();
            }
            public static void Invoke(ILuaState L, T value=default(T))
            {
                if(_invoke != null)
                {
                    _invoke(L, value);
                }
                else
                {
                    Type valueType = typeof(T);
                    if (valueType.IsValueType == false)
                    {
                        // Casting to object lets an unconstrained T be compared with null.
                        if ((object)value == null)
                        {
                            L.PushNil();
                            return;
                        }
                        LuaTinker.PushObject(L, value);
                        L.PushLightUserData(value);
                        // When PushMeta returns true, the class metatable is on top;
                        // SetMetaTable(-2) pops it and attaches it to the userdata below. When it
                        // returns false, L.Error raises a Lua error instead.
                        if (PushMeta(L, value.GetType()) == false)
                        {
                            L.PushString("Push unknown object to lua: " + value.GetType().Name);
                            L.Error();
                        }
                        L.SetMetaTable(-2);
                        
                    }
                    else if(valueType.IsEnum)
                    {
                        // An enum member with value 3 is pushed as integer 3; Convert.ToInt32
                        // throws if the value does not fit an int.
                        L.PushInteger(Convert.ToInt32(value));
                    }
                    else
                    {
                        // The nil is pushed before the throw, so the stack has grown by one when
                        // the exception leaves.
                        L.PushNil();
                        throw new Exception("Not implement GPush for type: " + valueType.Name);
                    }
                }
            }

            /// <summary>
            /// One-shot registration for a type that has no built-in delegate; a second call for
            /// the same T throws.
            /// </summary>
            public static void SetInvoker(Action<ILuaState,T> f)
            {
                if(_invoke == null)
                {
                    _invoke = f;
                }
                else
                {
                    throw new Exception("Can't init twice");
                }
            }

        }
        public class GRead<T>
        {
            private static Func<ILuaState, int, T> _invoke;

            static GRead()
            {
                GRead<bool>._invoke = (L, index) => L.ToBoolean(index);
                GRead<char>._invoke = (L, index) => (char)L.ToUnsigned(index);
                // Integer narrowing is an unchecked cast, so a Lua value of 300 read as byte gives
                // 44.
                GRead<byte>._invoke = (L, index) => (byte)L.ToUnsigned(index);
                GRead<sbyte>._invoke = (L, index) => (sbyte)L.ToInteger(index);
                GRead<short>._invoke = (L, index) => (short)L.ToInteger(index);
                GRead<ushort>._invoke = (L, index) => (ushort)L.ToUnsigned(index);
                GRead<int>._invoke = (L, index) => L.ToInteger(index);
                GRead<uint>._invoke = (L, index) => L.ToUnsigned(index);
                GRead<long>._invoke = (L, index) => (long)L.ToUInt64(index);
                GRead<ulong>._invoke = (L, index) => L.ToUInt64(index);
                GRead<string>._invoke = (L, index) => L.ToString(index);
                GRead<float>._invoke = (L, index) => (float)L.ToNumber(index);
                GRead<double>._invoke = (L, index) => L.ToNumber(index);
                GRead<Table>._invoke = (L, index) => new Table(L, index);
                GRead<LuaTable>._invoke = (L, index) => new LuaTable(L, index);
                GRead<LuaFunctor>._invoke = (L, index) => new LuaFunctor(L, index, false);
            }

            public static T Invoke(ILuaState L, int index)
            {
                if( _invoke != null )
                {
                    return _invoke(L, index);
                }
                else
                {
                    var valueType = typeof(T);
                    if (valueType.IsValueType == false)
                    {
                        // Without a delegate, a reference type must be light userdata. Slot 1 is
                        // where a ':' call puts self, which is why the error text hints at a
                        // missing ':'.
                        if (L.Type(index) != LuaType.LUA_TLIGHTUSERDATA)
                        {
                            L.PushString("no class at first argument. (forgot ':' expression ?)");
                            L.Error();
                        }
                        return (T)L.ToUserData(index);
                    }
                    else if(valueType.IsEnum)
                    {
                        // Boxing the int and unboxing it as T works when the enum's underlying
                        // type is int; for other underlying types the unboxing cast throws.
                        return (T)(object)L.ToInteger(index);
                    }
                    else
                    {
                        throw new Exception("Not implement GRead for type: " + valueType.Name);
                    }
                }

            }

            public static void SetInvoker(Func<ILuaState, int, T> f)
            {
                if (_invoke == null)
                {
                    _invoke = f;
                }
                else
                {
                    throw new Exception("Can't init twice");
                }
            }
        }
    }
}
