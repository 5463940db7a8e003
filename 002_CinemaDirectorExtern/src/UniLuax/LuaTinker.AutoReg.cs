/*
 * Lets Lua scripts describe C# types at run time and builds the Lua tables that expose them.
 * OpenLib publishes Using, DefineEnum, DefineClass, BaseClass and the member registrars.
 * DefineClass resolves a type name and creates a class metatable whose __index and __newindex go
 * through MetaGet and MetaSet. It then places that metatable and a static-instance table in a
 * nested namespace table, and caches the metatable in a registry table keyed by the type's
 * FullName. The metatable also carries helper functions (ctor, field, prop, method and others), so
 * scripts chain registration calls on it; each call stores a light-userdata accessor, or a C#
 * closure over a MethodInfo or ConstructorInfo, under the Lua-side name. At run time MetaGet and
 * MetaSet search the object's metatable and then the __parent chain that BaseClass sets up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UniLua;
using UniLua.Tools;
using Common;

namespace UniLuax
{
    public static partial class LuaTinker
    {
        /// <summary>
        /// An alias wins; otherwise the name is whatever TypeHelper.ToGenericTypeString builds for
        /// the type.
        /// </summary>
        public static string GetNameInLua(Type type, string aliasName = null)
        {
            if (string.IsNullOrEmpty(aliasName))
            {
                return Common.TypeHelper.ToGenericTypeString(type);
            }
            else
            {
                return aliasName;
            }
        }

        /// <summary>
        /// Reads __name and pops it again, so the stack height does not change.
        /// </summary>
        private static void DebugCheckMetaTable(ILuaState L, int metaTable)
        {
            L.GetField(metaTable, LuaTinker.__META_NAMEINLUA_KEY__);
            if (L.IsNil(-1) == false && L.Type(-1) != LuaType.LUA_TSTRING)
            {
            }
            L.Pop(1);
        }

        /// <summary>
        /// metaTable must be an absolute index, because the pushes below would shift a relative one
        /// onto the wrong slot. The registry entry keyed by type.FullName is what PushMeta and
        /// IsTypeCached read later.
        /// </summary>
        private static bool CacheType(ILuaState L, Type type, int metaTable)
        {
            bool ret = false;

            DebugCheckMetaTable(L, metaTable);
            // Restoring the saved top in finally drops the registry table and the pushed pair
            // whatever path is taken.
            var top = L.GetTop();
            try
            {
                L.RawGetI(LuaDef.LUA_REGISTRYINDEX, _ClassTypeLuaTableRef);
                if (L.IsTable(-1))
                {
                    var table_pos = L.GetTop();
                    L.PushString(type.FullName);
                    L.PushValue(metaTable);
                    L.RawSet(table_pos);
                }
            }
            finally
            {
                L.SetTop(top);
            }

            return ret;
        }

        /// <summary>
        /// Returns the cached Type only when the registry entry exists, is a table, and its
        /// __fullname equals type.FullName; otherwise it returns null. The stack is restored in
        /// every case.
        /// </summary>
        public static Type IsTypeCached(ILuaState L, Type type)
        {
            var top = L.GetTop();

            Type retType = null;
            var fn = type.FullName;
            try
            {
                L.RawGetI(LuaDef.LUA_REGISTRYINDEX, _ClassTypeLuaTableRef);
                if (L.IsTable(-1))
                {
                    L.GetField(-1, fn);
                    if (L.IsTable(-1))
                    {
                        L.GetField(-1, __META_FULLNAMEINLUA_KEY__);
                        if (L.IsString(-1))
                        {
                            var findName = L.ToString(-1);
                            if (findName == type.FullName)
                            {
                                // Pops the name string so that slot -1 is again the cached
                                // metatable for the next GetField.
                                L.Pop(1);
                                L.GetField(-1, __META_CSTYPE_KEY__);
                                if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                                {
                                    retType = L.ToUserData(-1) as Type;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                L.SetTop(top);
            }

            return retType;
        }

        /// <summary>
        /// A nil is pushed first so tableIndex names a real slot even on failure. Missing levels
        /// are not created, and on a false return the values already walked stay on the stack for
        /// the caller to clear. For ["A","B"] the stack gains nil, A and A.B, and tableIndex is the
        /// slot of A.B. A null or empty list yields the global table _G.
        /// </summary>
        private static bool TryPushNamespaceTable(ILuaState L, List<string> namespaces, out int tableIndex)
        {
            L.PushNil();
            tableIndex = L.GetTop();

            if(namespaces != null && namespaces.Count > 0)
            {
                L.GetGlobal(namespaces[0]);
                if(L.IsTable(-1)==false)
                {
                    return false;
                }
                int top = L.GetTop();
                for (int i = 1; i < namespaces.Count; ++i)
                {
                    L.GetField(top, namespaces[i]);
                    if(L.IsTable(-1) == false)
                    {
                        return false;
                    }
                    top = L.GetTop();
                }
                tableIndex = top;

                return true;
            }
            else
            {
                L.GetGlobal(LuaTinker.__LUA_GLOBAL_TABLE_NAME__);
                tableIndex = L.GetTop();
                return true;
            }
        }

        private static bool TryPushNamespaceTable(ILuaState L, string typeNameInLua, out int tableIndex)
        {
            var namespaces = _CurrentTypeHelper.GetNamespaceList(typeNameInLua);

            return TryPushNamespaceTable(L, namespaces, out tableIndex);
        }

        /// <summary>
        /// Unlike TryPushNamespaceTable, this creates each missing level. Every level stays on the
        /// stack and the absolute index of the innermost one is returned. For ["A","B"], the global
        /// A and the field A.B become tables if they were not, and A.B records its dotted name
        /// under __NAMESPACE_FULLNAME__ for _Using to check.
        /// </summary>
        private static int PushNamespaceTable(ILuaState L, string[] namespaces)
        {
            if(namespaces != null && namespaces.Length > 0)
            {
                L.GetGlobal(namespaces[0]);
                if (L.IsTable(-1) == false)
                {
                    L.NewTable();
                    // The copy keeps one reference on the stack after SetGlobal pops the other.
                    L.PushValue(-1);
                    L.SetGlobal(namespaces[0]);
                }

                var cur_t = L.GetTop();

                for (int i = 1; i < namespaces.Length; ++i)
                {
                    L.GetField(cur_t, namespaces[i]);
                    if (L.IsTable(-1) == false)
                    {
                        L.NewTable();
                        L.PushString(namespaces[i]);
                        // The stack is now cur_t ... new table, key, copy. SetTable(cur_t) pops
                        // the key and the copy, leaving the new table on top as the next level.
                        L.PushValue(-2);            // table
                        L.SetTable(cur_t);
                    }
                    cur_t = L.GetTop();
                }

                if (L.IsTable(cur_t))
                {
                    L.PushString(Common.TypeHelper.LinkNamespace(namespaces));
                    L.SetField(cur_t, LuaTinker.__NAMESPACE_FULLNAME__);
                }

                return cur_t;
            }
            else
            {
                L.GetGlobal(LuaTinker.__LUA_GLOBAL_TABLE_NAME__);
                L.PushString(LuaTinker.__LUA_GLOBAL_TABLE_NAME__);
                L.SetField(-2, LuaTinker.__NAMESPACE_FULLNAME__);

                return L.GetTop();
            }
        }

        /// <summary>
        /// Same walk as the string[] overload, but the namespaces come from the type, and the
        /// recorded full name is type.Namespace.
        /// </summary>
        private static int PushNamespaceTable(ILuaState L, Type type)
        {
            var namespaces = Common.TypeHelper.GetNamespaceList(type);
        
            if(namespaces != null && namespaces.Length > 0)
            {
                L.GetGlobal(namespaces[0]);
                if (L.IsTable(-1) == false)
                {
                    L.NewTable();
                    L.PushValue(-1);
                    L.SetGlobal(namespaces[0]);
                }

                int cur_t = L.GetTop();

                for (int i = 1; i < namespaces.Length; ++i)
                {
                    L.GetField(cur_t, namespaces[i]);
                    if (L.IsTable(-1) == false)
                    {
                        L.NewTable();
                        L.PushString(namespaces[i]);
                        L.PushValue(-2);            // table
                        L.SetTable(cur_t);
                    }
                    cur_t = L.GetTop();
                }

                if (L.IsTable(cur_t))
                {
                    L.PushString(type.Namespace);
                    L.SetField(cur_t, LuaTinker.__NAMESPACE_FULLNAME__);
                }

                return cur_t;
            }
            else
            {
                L.GetGlobal(LuaTinker.__LUA_GLOBAL_TABLE_NAME__);
                L.PushString(LuaTinker.__LUA_GLOBAL_TABLE_NAME__);
                L.SetField(-2, LuaTinker.__NAMESPACE_FULLNAME__);

                return L.GetTop();
            }

        }

		/// <summary>
		/// On true, exactly one value, the cached class metatable, is left on the stack; on false,
		/// the stack is unchanged. The lookup uses the exact FullName, so a type is found only
		/// after DefineClass has cached that very type, not a base or derived one.
		/// </summary>
		public static bool PushMeta(ILuaState L, Type type)
        {
            L.RawGetI(LuaDef.LUA_REGISTRYINDEX, _ClassTypeLuaTableRef);
            if(L.IsTable(-1))
            {
                L.GetField(-1, type.FullName);
                if(L.IsTable(-1))
                {
                    L.Remove(-2);
                    return L.IsTable(-1);
                }
                else
                {
                    L.Pop(2);
                    return false;
                }
            }
            L.Pop(1);

            return false;
        }

        /// <summary>
        /// Expects a metatable at -1 and the key at slot 2. It follows __parent links, doing a raw
        /// lookup of the key in each parent, until a non-nil value appears or a table has no
        /// parent. The metatable slot ends up holding the last table searched, with the value or
        /// nil pushed above it, so callers drop slot -2 afterwards.
        /// </summary>
        private static void InvokeParent(ILuaState L)
        {
            L.PushString(__LUA_PARENT_KEY__);
            L.RawGet(-2);
            if (L.IsTable(-1))
            {
                L.Remove(-2);
                L.PushValue(2);
                L.RawGet(-2);
                if (L.IsNil(-1))
                {
                    L.Remove(-1);
                    InvokeParent(L);
                }
            }
            else
            {
                L.Remove(-1);
                L.PushNil();
            }
        }

        /// <summary>
        /// __index handler: slot 1 is the object or static-instance table, slot 2 the key. The key
        /// is looked up raw in the object's metatable and then along the parent chain. A MemberBase
        /// entry is an accessor and pushes the current value. Any other entry, such as a method
        /// closure or the raw __name string, is returned as stored.
        /// </summary>
        private static int MetaGet(ILuaState L)
        {
            L.GetMetaTable(1);
            L.PushValue(2);  /* dup methodName. */

            L.RawGet(-2);        // rawget(metatable, methodName)
            if (L.IsNil(-1))
            {
                L.Remove(-1);
                InvokeParent(L);
                if(L.IsNil(-1))
                {
                    // Returning zero results makes the index expression evaluate to nil on the Lua
                    // side.
                    L.Pop(1);
                    LuaTinker.LogError("can't find '{0}' class variable. (forgot registering class variable ?)", L.ToString(2));
                    return 0;
                }
            }

            if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
            {
                var m = L.ToUserData(-1) as MemberBase;
                if(m!=null)
                {
                    m.Get(L);
                    // The stack is now object, key, table, entry, value; removing the entry leaves
                    // the value on top as the single result.
                    L.Remove(-2);
                    return 1;
                }
            }

            // Drops the table the lookup ended in, so the found entry is the top value returned.
            L.Remove(-2);

            return 1;
        }
        
        /// <summary>
        /// __newindex handler: slot 1 is the object, 2 the key, 3 the new value. Only MemberBase
        /// accessors accept assignment. Other entries, such as methods, are left untouched, and
        /// unknown keys are reported, so scripts cannot add new keys to a bound object this way.
        /// </summary>
        static private int MetaSet(ILuaState L)
        {
            L.GetMetaTable(1);
            L.PushValue(2);  /* dup methodName. */

            L.RawGet(-2);        // rawget(metatable, methodName)
            if (L.IsNil(-1))
            {
                L.Remove(-1);
                InvokeParent(L);
                if (L.IsNil(-1))
                {
                    L.Pop(1);
                    LuaTinker.LogError("can't find '{0}' class variable. (forgot registering class variable ?)", L.ToString(2));
                    return 0;
                }
            }
            if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
            {
                var m = L.ToUserData(-1) as MemberBase;
                if (m != null)
                {
                    m.Set(L);
                }
            }
            // Trims the lookup leftovers back to the three arguments; the function returns no
            // results.
            L.SetTop(3);

            return 0;
        }

        /// <summary>
        /// Builds a class metatable and leaves it on the stack, returning its absolute index.
        /// Besides the registration helpers and the name and type keys, it stores an empty
        /// __static_instance table whose metatable is this same metatable. Static access through
        /// that table therefore runs through MetaGet and MetaSet with the table at slot 1.
        /// </summary>
        static int PushClassMetaTable(ILuaState L, Type type, string aliasName)
        {
			// Create MetaTable

			L.NewTable();
            int metatable = L.GetTop();
            // Copies ClassRegisterHelperLib onto the metatable so that Lua can chain calls such as
            // mt:field(...) on the value DefineClass returns.
            AddRegisterHelper(L, metatable);

            L.PushString(LuaTinker.__META_FULLNAMEINLUA_KEY__); 
            L.PushString(type.FullName);
            L.RawSet(-3); 

            L.PushString(LuaTinker.__META_NAMEINLUA_KEY__); 
            L.PushString(GetNameInLua(type, aliasName));
            L.RawSet(-3); 

            L.PushString(LuaTinker.__META_CSTYPE_KEY__); 
            // The Type object itself is stored as light userdata; the registrars and _BaseClass
            // read it back with ToUserData.
            L.PushLightUserData(type);
            L.RawSet(-3);

            L.PushString(LuaTinker.__LUA_META_METHOD_GET__); 
            L.PushCSharpClosure(MetaGet, 0);
            L.RawSet(-3); 

            L.PushString(LuaTinker.__LUA_META_METHOD_SET__); 
            L.PushCSharpClosure(MetaSet, 0);
            L.RawSet(-3);

            L.PushString(LuaTinker.__LUA_META_STATIC_INSTANCE__);
            L.NewTable();
            L.PushValue(metatable);
            L.SetMetaTable(-2);
            L.RawSet(-3);

			return metatable;
        }
        /// <summary>
        /// Called from Lua as mt:prop(signature, luaName). ParseMemberSignature may split a type
        /// and a name out of the signature; if it returns false, the whole trimmed string is the
        /// name and no type check is made. Among public properties with that name, it picks the
        /// first whose PropertyType equals the type FindType resolves, or simply the first when no
        /// type was given. It stores the accessor in the metatable and returns the metatable for
        /// chaining, or returns 0 on failure.
        /// </summary>
        private static int RegProp(ILuaState L, BindingFlags bindFlags)
        {
            int index = 1;
            if (L.IsTable(index))
            {
                string member = L.ToString(2);
                // The optional third argument renames the member on the Lua side; without it, the
                // C# name is used.
                string varName = L.GetTop() > 2 && L.IsString(3) ? L.ToString(3) : string.Empty;

                string retType;
                string memberName;
                bool isAlias = _CurrentTypeHelper.ParseMemberSignature(member, out retType, out memberName);
                if (isAlias == false)
                {
                    memberName = member.Trim();
                    retType = string.Empty;
                }

                if (string.IsNullOrEmpty(memberName) == false)
                {
                    L.GetField(index, __META_CSTYPE_KEY__);
                    Type type = L.ToUserData(-1) as Type;
                    if (type != null)
                    {
                        var list = type.GetMember(memberName, MemberTypes.Property, bindFlags);
                        if (list != null && list.Length > 0)
                        {
                            MemberInfo mi = null;
                            PropertyInfo pi = null;

                            if (string.IsNullOrEmpty(retType) == false)
                            {
                                if (list.Length > 0)
                                {
                                    var propType = _CurrentTypeHelper.FindType(retType);
                                    foreach (var l in list)
                                    {
                                        // pi is cleared after each mismatch, so a search with no
                                        // match leaves both mi and pi null.
                                        pi = l as PropertyInfo;
                                        if (pi.PropertyType == propType)
                                        {
                                            mi = l;
                                            break;
                                        }
                                        else
                                        {
                                            pi = null;
                                        }
                                    }
                                }
                                else
                                {
                                    pi = list[0] as PropertyInfo;
                                    if (pi.PropertyType == _CurrentTypeHelper.FindType(retType))
                                    {
                                        mi = list[0];
                                    }
                                }
                            }
                            else
                            {
                                mi = list[0];
                            }

                            if (mi != null)
                            {
                                if (pi == null)
                                {
                                    pi = mi as PropertyInfo;
                                }

                                if (string.IsNullOrEmpty(varName))
                                {
                                    L.PushString(memberName);
                                }
                                else
                                {
                                    L.PushString(varName);
                                }

                                // The accessor object is kept alive only as light userdata
                                // referenced from the metatable; MetaGet and MetaSet find it there
                                // by name.
                                if ((bindFlags & BindingFlags.Static) != 0)
                                {
                                    L.PushLightUserData(new StaticProperty(pi));
                                }
                                else
                                {
                                    L.PushLightUserData(new InstanceProperty(pi));
                                }

                                // RawSet pops the name and the accessor; pushing the metatable
                                // again gives the single chaining result.
                                L.RawSet(index);
                                L.PushValue(index);

                                return 1;
                            }
                            else
                            {
                                LuaTinker.LogError("There is no such property: {0} with type {1} in {2}", memberName, retType, type.FullName);
                            }
                        }
                        else
                        {
                            LuaTinker.LogError("There is no such property: {0} in {1}", member, type.FullName);
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Field counterpart of RegProp, with the same signature parsing and type matching, storing
        /// InstanceField or StaticField accessors.
        /// </summary>
        private static int RegField(ILuaState L, BindingFlags bindFlags)
        {
            int index = 1;
            if (L.IsTable(index))
            {
                string member = L.ToString(2);
                string varName = (L.GetTop() > 2 && L.IsString(3)) ? L.ToString(3) : string.Empty;

                string fieldType;
                string fieldName;
                bool isAlias = _CurrentTypeHelper.ParseMemberSignature(member, out fieldType, out fieldName);
                if (isAlias == false)
                {
                    fieldName = member.Trim();
                    fieldType = string.Empty;
                }

                if (string.IsNullOrEmpty(fieldName) == false)
                {
                    L.GetField(index, __META_CSTYPE_KEY__);
                    Type t = L.ToUserData(-1) as Type;
                    if (t != null)
                    {
                        var list = t.GetMember(fieldName, MemberTypes.Field, bindFlags);

                        if(list != null && list.Length > 0)
                        {
                            MemberInfo mi = null;
                            FieldInfo fi = null;

                            if(string.IsNullOrEmpty(fieldType) == false)
                            {
                                if (list.Length > 0)
                                {
                                    var _type = _CurrentTypeHelper.FindType(fieldType);
                                    foreach (var l in list)
                                    {
                                        fi = l as FieldInfo;
                                        if (fi.FieldType == _type)
                                        {
                                            mi = l;
                                            break;
                                        }
                                        else
                                        {
                                            fi = null;
                                        }
                                    }
                                }
                                else
                                {
                                    fi = list[0] as FieldInfo;
                                    if(fi.FieldType == _CurrentTypeHelper.FindType(fieldType))
                                    {
                                        mi = list[0];
                                    }
                                }
                            }
                            else
                            {
                                mi = list[0];
                            }

                            if (mi != null)
                            {
                                if (fi == null)
                                {
                                    fi = mi as FieldInfo;
                                }

                                if (string.IsNullOrEmpty(varName))
                                {
                                    L.PushString(fieldName);
                                }
                                else
                                {
                                    L.PushString(varName);
                                }


                                if ((bindFlags & BindingFlags.Static) != 0)
                                {
                                    L.PushLightUserData(new StaticField(fi));
                                }
                                else
                                {
                                    L.PushLightUserData(new InstanceField(fi));
                                }

                                L.RawSet(index);
                                L.PushValue(index);

                                return 1;
                            }
                            else
                            {
                                LuaTinker.LogError("There is no such field: {0} with type {1} in {2}", fieldName, fieldType, t.FullName);
                            }
                        }
                        else
                        {
                            LuaTinker.LogError("There is no such field: {0} in {1}", member, t.FullName);
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Called as mt:method(signature, luaName). ParseMethodSignature yields a return type, a
        /// name, and parameter and generic type lists, and SelectMethod picks one overload from the
        /// public methods with that name. The chosen MethodInfo is bound as upvalue 1 of an invoker
        /// closure stored under the Lua-side name, so overloads can be registered under different
        /// names. If SelectMethod finds nothing, the function returns 0 without logging.
        /// </summary>
        private static int RegMethod(ILuaState L, BindingFlags bindFlags)
        {
            int index = 1;
            if (L.IsTable(index))
            {
                string member = L.ToString(2);
                string varName = (L.GetTop() > 2 && L.IsString(3)) ? L.ToString(3) : string.Empty;

                string retType;
                string methodName;
                List<string> paramTypes;
                List<string> genericTypes;

                bool isAlias = _CurrentTypeHelper.ParseMethodSignature(member, out retType, out methodName, out paramTypes, out genericTypes);

                if (string.IsNullOrEmpty(methodName) == false)
                {
                    L.GetField(index, __META_CSTYPE_KEY__);

                    Type type = L.ToUserData(-1) as Type;

                    if (type != null)
                    {
                        MethodInfo foundMethod = null;
                        var list = type.GetMember(methodName, MemberTypes.Method, bindFlags) as MethodInfo[];
                        if (list != null && list.Length > 0)
                        {
                            foundMethod = _CurrentTypeHelper.SelectMethod(list, methodName, retType, genericTypes, paramTypes);

                            if (foundMethod != null)
                            {
                                if (string.IsNullOrEmpty(varName))
                                {
                                    L.PushString(methodName);
                                }
                                else
                                {
                                    L.PushString(varName);
                                }

                                // The MethodInfo is pushed first so that PushCSharpClosure
                                // captures it as upvalue 1, where the invokers read it.
                                L.PushLightUserData(foundMethod);
                                if ((bindFlags & BindingFlags.Static) != 0)
                                {
                                    L.PushCSharpClosure(InvokeStaticMethod, 1);

                                }
                                else
                                {
                                    L.PushCSharpClosure(InvokeInstanceMethod, 1);
                                }
                                L.RawSet(index);
                                L.PushValue(index);

                                return 1;
                            }
                        }
                        else
                        {
                            LuaTinker.LogError("There is no such method: {0} in {1}", member, type.FullName);
                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Arguments are read from slot 1 upwards and converted to each parameter type with
        /// ReadObjectAsType. A null result returns no values; otherwise the new object is pushed
        /// through PushObject, and so gets its class metatable when one is cached.
        /// </summary>
        private static int InvokeConstructor(ILuaState L)
        {
            ConstructorInfo f = L.ToUserData(L.UpvalueIndex(1)) as ConstructorInfo;
            if (f != null)
            {
                object ret = null;
                var pars = f.GetParameters();
                int paramCount = pars.Length;
                if (paramCount > 0)
                {
                    var paramList = new object[paramCount];
                    // The loop also stops at the stack top, so when Lua passes fewer arguments
                    // than the constructor takes, the missing ones stay null in paramList.
                    for (int i = 0; i < paramCount && i < L.GetTop(); i++)
                    {
                        paramList[i] = LuaTinker.ReadObjectAsType(L, pars[i].ParameterType, i + 1);
                    }

                    ret = f.Invoke(paramList);
                }
                else
                {
                    ret = f.Invoke(null);
                }

                if (ret != null)
                {
                    LuaTinker.PushObject(L, ret);
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Static methods are called with '.', so parameter i comes from slot i+1 with no self
        /// slot. Any exception, including ones thrown by the invoked method, is swallowed, and the
        /// call then returns no values.
        /// </summary>
        private static int InvokeStaticMethod(ILuaState L)
        {
            MethodInfo f = L.ToUserData(L.UpvalueIndex(1)) as MethodInfo;

            try
            {
                if (f != null)
                {
                    object ret = null;
                    var pars = f.GetParameters();
                    int paramCount = pars.Length;
                    if (paramCount > 0)
                    {
                        var paramList = new object[paramCount];
                        for (int i = 0; i < paramCount; i++)
                        {
                            paramList[i] = LuaTinker.ReadObjectAsType(L, pars[i].ParameterType, i + 1);
                        }

                        ret = f.Invoke(null, paramList);
                    }
                    else
                    {
                        ret = f.Invoke(null, null);
                    }

                    PushObject(L, ret);
                }

                // For void methods PushObject has pushed nil; returning 0 keeps it out of the
                // results.
                return f.ReturnType == typeof(void) ? 0 : 1;
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// Instance methods are called with ':', so self is at slot 1 and parameter i comes from
        /// slot i+2. When self is null, or an object whose Equals reports equality with null,
        /// nothing is invoked, and nil is pushed as the result.
        /// </summary>
        private static int InvokeInstanceMethod(ILuaState L)
        {
            MethodInfo f = L.ToUserData(L.UpvalueIndex(1)) as MethodInfo;

            try
            {
                if (f != null)
                {
                    object ret = null;
                    object obj = L.ToUserData(1);
                    var pars = f.GetParameters();
                    int paramCount = pars.Length;


                    if (obj != null && obj.Equals(null) == false)
                    {
                        if (paramCount > 0)
                        {
                            var paramList = new object[paramCount];
                            for (int i = 0; i < paramCount; i++)
                            {
                                paramList[i] = LuaTinker.ReadObjectAsType(L, pars[i].ParameterType, i + 2);
                            }

                            ret = f.Invoke(obj, paramList);
                        }
                        else
                        {
                            ret = f.Invoke(obj, null);
                        }
                    }

                    PushObject(L, ret);
                }

                return f.ReturnType == typeof(void) ? 0 : 1;
            }
            catch (Exception)
            {
            }

            return 0;
        }

        /// <summary>
        /// Always pushes two values, a found flag and the table or nil, and returns 2. A short name
        /// registered as an alias is first resolved through the AliasBank: without a namespace
        /// prefix it searches the current using list, otherwise the given namespace. The type is
        /// then parsed, and when the script gave a namespace of the same depth, each segment must
        /// match the type's namespace. Finally the existing namespace tables are walked without
        /// creating any, and the entry under the short class name must be a table whose __name
        /// equals that short name.
        /// </summary>
        private static int TryGetClassMetaTable(ILuaState L, string className)
        {
            List<string> namespaceList = null;
            var clazz = Common.TypeHelper.RemoveNamespace(className, out namespaceList);

            TypeHelper.TypeHolder holder = null;

            string typeName = className;

            var alias = _CurrentAliasBank;
            if (alias.IsAliasName(clazz) == true)
            {
                string _typeName = null;

                string nameSpace = Common.TypeHelper.LinkNamespace(namespaceList);

                if (string.IsNullOrEmpty(nameSpace))
                {
                    _typeName = alias.Get(clazz, out nameSpace, _CurrentTypeHelper.namespaceList);
                }
                else
                {
                    _typeName = alias.Get(nameSpace, clazz);
                }

                if(string.IsNullOrEmpty(_typeName))
                {
                    L.PushBoolean(false);
                    L.PushNil();

                    return 2;
                }
                else
                {
                    if(string.IsNullOrEmpty(nameSpace) == false)
                    {
                        typeName = Common.StringExtensions.Join(".", nameSpace, _typeName);
                    }
                    else
                    {
                        typeName = _typeName;
                    }
                }
            }

            holder = _CurrentTypeHelper.ParseFullTypeName(typeName);

            if (holder != null)
            {
                Type type = holder.type;
                string fullName = type.FullName;

                string[] ns = Common.TypeHelper.GetNamespaceList(type);

                bool namespaceMatches = true;
                if (namespaceList != null && ns != null && namespaceList.Count == ns.Length)
                {
                    for (int i = 0; i < ns.Length; i++)
                    {
                        if (ns[i] != namespaceList[i])
                        {
                            namespaceMatches = false;
                            break;
                        }
                    }
                }
                else if (namespaceList != null && ns == null)
                {
                    namespaceMatches = false;
                }

                if (namespaceMatches)
                {
                    int nsTable = 0;
                    if (TryPushNamespaceTable(L, ns!=null? ns.ToList(): null, out nsTable))
                    {
                        if (L.IsTable(nsTable))
                        {
                            L.GetField(nsTable, clazz);

                            if (L.IsTable(-1))
                            {
                                var tblIndex = L.GetTop();

                                // On a static-instance table this GetField goes through MetaGet,
                                // which returns the metatable's raw __name string.
                                L.GetField(-1, __META_NAMEINLUA_KEY__);
                                if (L.IsString(-1))
                                {
                                    var nameInLua = L.ToString(-1);
                                    if (string.IsNullOrEmpty(nameInLua) == false && nameInLua == clazz)
                                    {
                                        L.PushBoolean(true);
                                        L.PushValue(tblIndex);
                                        return 2;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            L.PushBoolean(false);
            L.PushNil();

            return 2;
        }

        static int _PrintUsingList(ILuaState L)
        {
            ULDebug.Log("--------------------------------------------------------------------");
            ULDebug.Log(string.Format("Using list: {0}", _CurrentTypeHelper.namespaceList.Count));
            for (int i = 0; i < _CurrentTypeHelper.namespaceList.Count; i++)
            {
                ULDebug.Log(_CurrentTypeHelper.namespaceList[i]);
            }
            ULDebug.Log("--------------------------------------------------------------------");


            return 0;
        }

        /// <summary>
        /// Using(ns) accepts a namespace only when TypeHelper.IsNamespaceExists confirms it. It
        /// creates or reuses the nested tables, checks that their recorded full name matches, adds
        /// ns to the current using list, and returns the innermost table; for "A.B" the result is
        /// table A.B. The function returns nothing when the check fails.
        /// </summary>
        static int _Using(ILuaState L)
        {
            if (L.IsString(1))
            {
                string ns = L.ToString(1);
                if (string.IsNullOrEmpty(ns) == false)
                {
                    if (Common.TypeHelper.IsNamespaceExists(ns))
                    {
                        string[] namespaces = ns.Split('.');
                        LuaTinker.PushNamespaceTable(L, namespaces);
                        if (L.IsTable(-1))
                        {
                            L.GetField(-1, LuaTinker.__NAMESPACE_FULLNAME__);
                            var fullName = L.ToString(-1);
                            if (fullName != null && fullName == ns)
                            {
                                // Pops the name string so that the innermost namespace table is
                                // the top value returned.
                                L.Pop(1);
                                _CurrentTypeHelper.AddNamespace(ns);
                                return 1;
                            }
                        }
                    }
                    else
                    {
                        LuaTinker.LogError("namespace: {0} doesn't exist!" , ns);
                    }
                }
            }

            return 0;
        }
        
        static int _ClearUsing(ILuaState L)
        {
            _CurrentTypeHelper.ClearNamespace();

            return 0;
        }
        
        /// <summary>
        /// For a string argument it returns the two values TryGetClassMetaTable pushes; for
        /// anything else it returns a single false.
        /// </summary>
        static int _IsClassDefined(ILuaState L)
        {
            if (L.IsString(1))
            {
                var className = L.ToString(1);
                return TryGetClassMetaTable(L, className);
            }
            else
            {
                L.PushBoolean(false);
            }
            return 1;
        }

        /// <summary>
        /// Returns only the top value _IsClassDefined pushed: for a string argument, the table
        /// found under the class name or nil; otherwise, false.
        /// </summary>
        static int _GetClassMetaTable(ILuaState L)
        {
            _IsClassDefined(L);
            return 1;
        }

        /// <summary>
        /// DefineClass(className, alias) resolves the type with ParseFullTypeName. If the type is
        /// already cached and the lookup succeeds, it returns the existing metatable so that
        /// another definition block extends it. Otherwise it creates the namespace tables and a new
        /// metatable, records any alias, and stores the metatable under "@" plus the Lua name and
        /// the static instance under the Lua name itself. It then caches the type and returns the
        /// metatable, or returns 0 when the type is not found.
        /// </summary>
        static int _DefineClass(ILuaState L)
        {
            string className = L.ToString(1);
            string aliasName = string.Empty;

            if(L.Type(2) == LuaType.LUA_TSTRING)
            {
                aliasName = L.ToString(2);
            }

            TypeHelper.TypeHolder t = _CurrentTypeHelper.ParseFullTypeName(className);

            if (t == null)
            {
                LuaTinker.LogError("class type not found: {0}", className);
                _PrintUsingList(L);
            }
            else
            {
                var type = t.type;

                Type cachedType = IsTypeCached(L, type);
                if(cachedType != null)
                {
                    LuaTinker.TryGetClassMetaTable(L, className);
                    if(L.ToBoolean(-2))
                    {
                        // The lookup yields the static instance; its metatable is the class
                        // metatable that registration calls expect.
                        L.GetMetaTable(-1);
                        // The stack was flag, static instance, metatable; the two Removes drop the
                        // static instance and then the flag, leaving the metatable as the only new
                        // value.
                        L.Remove(-2);
                        L.Remove(-2);
                        return 1;
                    }
                    else
                    {
                        L.Pop(2);
                    }
                }

                int nsTable = PushNamespaceTable(L, type);

                if (L.IsTable(nsTable))
                {
                    // A placeholder below the metatable, removed at the end; that removal shifts
                    // the metatable down, which is why its index is read again afterwards.
                    L.PushNil();

                    int metatable = PushClassMetaTable(L, type, aliasName);

                    if (L.IsTable(-1))
                    {
                        string nameInLua = GetNameInLua(type, aliasName);

                        // A generic type registered without an alias logs an error and breaks into
                        // the debugger, but registration still continues.
                        if (type.IsGenericType && string.IsNullOrEmpty(aliasName))
                        {
                            ULDebug.LogError(string.Format("class: {0} should use alias in lua!", className));
                            Debugger.Break();
                        }

                        if (!string.IsNullOrEmpty(aliasName))
                        {
                            string genName = Common.TypeHelper.ToGenericTypeString(type);
                            // Records the alias against the generic type string under the type's
                            // namespace, so TryGetClassMetaTable can map the alias back to a real
                            // type name.
                            _CurrentAliasBank.Add(genName, aliasName, type.Namespace);
                        }

                        // For a Lua name N, the namespace table gets "@N" holding the metatable
                        // and N holding the static instance. Scripts reach static members through
                        // N; registration code finds the metatable through "@N".
                        L.PushString(string.Format("@{0}" , nameInLua));
                        L.PushValue(metatable);
                        L.RawSet(nsTable);

                        L.PushString(nameInLua);                     // NS, name
                        L.PushString(LuaTinker.__LUA_META_STATIC_INSTANCE__);      // NS, name, __static_instance
                        L.RawGet(metatable);                // NS, name, sc
                        L.RawSet(nsTable);                 // NS[name] = sc

                        L.Remove(-2);
                        metatable = L.GetTop();
                        
                        CacheType(L, type, metatable);

                        return 1;
                    }
                }      
            }

            return 0;
        }

        /// <summary>
        /// BaseClass(mt, base) links a class metatable to its base so MetaGet and MetaSet can fall
        /// back to inherited members. The base may be a metatable or a class name resolved through
        /// TryGetClassMetaTable. TypeHelper.IsBaseOn must confirm the relation, and mt.__parent is
        /// then set to the base's cached metatable from PushMeta, so the base must itself have been
        /// defined. It returns all of its arguments unchanged, so the first result is mt and calls
        /// can chain.
        /// </summary>
        static int _BaseClass(ILuaState L)
        {
            int top = L.GetTop();
            int metaTable = 1;
            try
            {
                // A single-pass loop: each break abandons the linking, and the finally restores
                // the stack.
                for (; ; )
                {
                    if (L.IsTable(metaTable) == false)
                        break;

                    Type cur_meta = null;
                    L.GetField(metaTable, LuaTinker.__META_CSTYPE_KEY__);
                    if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                    {
                        cur_meta = L.ToUserData(-1) as Type;
                        if (cur_meta == null)
                        {
                            LuaTinker.LogError("Set base class failed! no class's metatable specified!");
                            break;
                        }
                    }
                    L.Pop(1);   // pop current type meta-table

                    if (top > 1)         // more than one table argument ?
                    {
                        if (L.IsTable(2))
                        {
                            Type base_meta = null;
                            L.GetField(2, LuaTinker.__META_CSTYPE_KEY__);
                            if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                            {
                                base_meta = L.ToUserData(-1) as Type;
                                if (base_meta == null)
                                {
                                    break;
                                }
                                if (Common.TypeHelper.IsBaseOn(cur_meta, base_meta) == false)
                                {
                                    LuaTinker.LogError("\"{0}\" is not base on \"{1}\"!", cur_meta.FullName, base_meta.FullName);
                                    break;
                                }
                            }
                            L.Pop(1);   // pop base metatable
                            L.PushString(LuaTinker.__LUA_PARENT_KEY__);   // metatable, __parent
                            PushMeta(L, base_meta);
                            L.RawSet(metaTable);
                        }
                        else if (L.IsString(2))
                        {
                            string baseTypeName = L.ToString(2);
                            if (string.IsNullOrEmpty(baseTypeName))
                                break;

                            TryGetClassMetaTable(L, baseTypeName);
                            if (L.ToBoolean(-2))
                            {
                                if (L.IsTable(-1))
                                {
                                    Type base_meta = null;
                                    // The static-instance table has no __ctype of its own; this
                                    // GetField reaches MetaGet, which returns the metatable's raw
                                    // Type entry unchanged because it is not a MemberBase.
                                    L.GetField(-1, LuaTinker.__META_CSTYPE_KEY__);
                                    if (L.Type(-1) == LuaType.LUA_TLIGHTUSERDATA)
                                    {
                                        base_meta = L.ToUserData(-1) as Type;
                                        if (base_meta == null)
                                        {
                                            break;
                                        }
                                        if (Common.TypeHelper.IsBaseOn(cur_meta, base_meta) == false)
                                        {
                                            LuaTinker.LogError("\"{0}\" is not base on \"{1}\"!", cur_meta.FullName, base_meta.FullName);
                                            break;
                                        }
                                    }
                                    L.Pop(1);   // pop base metatable
                                    L.PushString(LuaTinker.__LUA_PARENT_KEY__);   // metatable, __parent
                                    PushMeta(L, base_meta);
                                    L.RawSet(metaTable);
                                }
                            }
                        }
                        else
                        {
                            LuaTinker.LogError("Invalid Argument: {0} !", L.L_ToString(2));
                            break;
                        }
                    }
                    break;
                }
            }
            finally
            {
                L.SetTop(top);
            }


            return top;
        }

        static int _RegField(ILuaState L)
        {
            // Only public members are searched; the Instance or Static flag also decides which
            // accessor class RegField creates.
            return LuaTinker.RegField(L, BindingFlags.Public | BindingFlags.Instance);
        }

        static int _RegSField(ILuaState L)
        {
            return LuaTinker.RegField(L, BindingFlags.Public | BindingFlags.Static);
        }

        static int _RegProp(ILuaState L)
        {
            return RegProp(L, BindingFlags.Public | BindingFlags.Instance);
        }

        static int _RegSProp(ILuaState L)
        {
            return RegProp(L, BindingFlags.Public | BindingFlags.Static);
        }

        /// <summary>
        /// Called as mt:ctor("T1, T2"). Each comma-separated name must parse with
        /// ParseFullTypeName; if any fails, nothing is registered and false is returned. Without a
        /// type list, the last public parameterless constructor found is used. A parameterless
        /// constructor is bound to both new and __call, so Class() and Class.new() both construct.
        /// A constructor with n parameters is bound as "new_" plus n, for example new_2, so a later
        /// registration with the same count replaces it.
        /// </summary>
        static int _RegCtor(ILuaState L)
        {
            int index = 1;

            if (L.IsTable(index))
            {
                string argsDef = L.GetTop() > 1 ? L.ToString(2) : string.Empty;

                L.GetField(index, __META_CSTYPE_KEY__);
                Type type = L.ToUserData(-1) as Type;
                if (type != null)
                {
                    
                    int argsTypeCount = 0;
                    string[] argsTypes = null;
                    List<Type> argsTypeList = null;
                    if (string.IsNullOrEmpty(argsDef) == false)
                    {
                        argsTypes = argsDef.Split(',');
                        argsTypeList = new List<Type>(argsTypes.Length);
                        for (int i = 0; i < argsTypes.Length; i++)
                        {
                            var argsType = argsTypes[i] = argsTypes[i].Trim();
                            TypeHelper.TypeHolder tHolder = _CurrentTypeHelper.ParseFullTypeName(argsType);
                            if(tHolder == null)
                            {
                                break;
                            }

                            argsTypeList.Add(tHolder.type);
                            argsTypeCount++;
                        }
                    }

                    // True when no list was given or every listed type resolved; the counter stops
                    // at the first unresolved name.
                    if (argsTypes==null || argsTypeCount == argsTypes.Length)
                    {
                        ConstructorInfo foundConstructor = null;
                        if (argsTypeList != null && argsTypeList.Count > 0)
                        {
                            foundConstructor = type.GetConstructor(argsTypeList.ToArray()) as ConstructorInfo;
                        }
                        else
                        {
                            var list = type.GetConstructors(BindingFlags.Public | BindingFlags.Instance) as ConstructorInfo[];
                            if (list != null)
                            {
                                foreach (var l in list)
                                {
                                    ParameterInfo[] pars = l.GetParameters();
                                    if (pars.Length == 0)
                                    {
                                        foundConstructor = l;
                                    }
                                }
                            }
                        }

                        if (foundConstructor != null)
                        {
                            if (argsTypeCount == 0)
                            {
                                L.PushString(__LUA_META_METHOD_NEW__);
                                L.PushLightUserData(foundConstructor);
                                L.PushCSharpClosure(InvokeConstructor, 1);
                                L.RawSet(index);

                                // __call passes the class table as the first argument; that is
                                // harmless here only because a parameterless constructor reads no
                                // arguments.
                                L.PushString(__LUA_META_METHOD_CALL__);
                                L.PushLightUserData(foundConstructor);
                                L.PushCSharpClosure(InvokeConstructor, 1);
                                L.RawSet(index);
                            }
                            else
                            {
                                L.PushString("new_" + argsTypeCount.ToString());

                                L.PushLightUserData(foundConstructor);
                                L.PushCSharpClosure(InvokeConstructor, 1);

                                L.RawSet(index);
                            }

                            L.PushValue(index);

                            return 1;
                        }
                    }
                }
            }

            L.PushBoolean(false);

            return 1;
        }
        
        static int _RegSMethod(ILuaState L)
        {
            return LuaTinker.RegMethod(L, BindingFlags.Public | BindingFlags.Static);
        }

        static int _RegMethod(ILuaState L)
        {
            return LuaTinker.RegMethod(L, BindingFlags.Public | BindingFlags.Instance);
        }

        /// <summary>
        /// DefineEnum(enumName, alias) stores a plain table mapping each member name to its integer
        /// value in the enum's namespace table, under the alias or else the short name. An enum
        /// with Red = 0 and Blue = 2 becomes {Red = 0, Blue = 2}. The entry has no metatable, and
        /// the function returns no values.
        /// </summary>
        static int _DefineEnum(ILuaState L)
        {
            string enumName = L.ToString(1);
            string aliasName = string.Empty;
            if (L.Type(2) == LuaType.LUA_TSTRING)
            {
                aliasName = L.ToString(2);
            }

            Type type = _CurrentTypeHelper.FindType(enumName);
            if (type == null || type.IsEnum == false)
            {
                LuaTinker.LogError("enum type not found: {0}", enumName);
                _PrintUsingList(L);
            }
            else
            {
                int nsTable = PushNamespaceTable(L, type);

                if (L.IsTable(nsTable))
                {
                    // static class name in lua
                    if (string.IsNullOrEmpty(aliasName))
                    {
                        List<string> enumNamespaces = null;
                        // The short name is cut from the name as the script wrote it, not from the
                        // resolved type.
                        L.PushString(Common.TypeHelper.RemoveNamespace(enumName, out enumNamespaces));
                    }
                    else
                    {
                        L.PushString(aliasName);
                    }

                    L.NewTable();
                    int enumTable = L.GetTop();

                    string[] enumNames = Enum.GetNames(type);
                    Array enumValues = Enum.GetValues(type);

                    for (int i = 0; i < enumNames.Length; ++i)
                    {
                        L.PushString(enumNames[i]);
                        // PushObject turns each boxed enum value into its integer.
                        PushObject(L, enumValues.GetValue(i));
                        L.RawSet(enumTable);
                    }

                    L.RawSet(nsTable);

                    if (string.IsNullOrEmpty(aliasName) == false)
                    {
                        // The alias goes to TypeHelper's alias table, not to the AliasBank used
                        // for classes.
                        Common.TypeHelper.AddAlias(aliasName, type);
                    }
                }
            }

            return 0;
        }

        static void AddRegisterHelper(ILuaState L, int table)
        {
            if (L.IsTable(table))
            {
                for (int i = 0; i < ClassRegisterHelperLib.Length; ++i)
                {
                    L.PushString(ClassRegisterHelperLib[i].Name);
                    L.PushCSharpClosure(ClassRegisterHelperLib[i].Func, 0);
                    L.RawSet(table);
                }
            }
        }

        /// <summary>
        /// Registered as EndDefine: it checks that the table carries both __name and __ctype,
        /// logging "Invalid EndDefine call!" otherwise, and prints the C#-to-Lua name mapping. It
        /// returns the top value, which is the metatable when mt:EndDefine() is called without
        /// extra arguments.
        /// </summary>
        static int _UnRegisterHelper(ILuaState L)
        {
            int metaTable = 1;
            DebugCheckMetaTable(L, metaTable);

            if (L.IsTable(metaTable))
            {
                for (; ; )
                {
                    L.GetField(metaTable, __META_NAMEINLUA_KEY__);
                    var nameInLua = L.ToString(-1);
                    L.Pop(1);
                    if (string.IsNullOrEmpty(nameInLua))
                    {
                        LuaTinker.LogError("Invalid EndDefine call!");
                        break;
                    }
                    L.GetField(metaTable, __META_CSTYPE_KEY__);
                    var type = L.ToUserData(-1) as Type;
                    L.Pop(1);
                    if (type == null)
                    {
                        LuaTinker.LogError("Invalid EndDefine call!");
                        break;
                    }

                    Print(string.Format("C#[\"{0}\"] => Lua[{1}]", type.FullName, nameInLua));
                    break;
                }
            }

            return 1;
        }

        /// <summary>
        /// Passes each argument string to TypeHelper.CatchType and returns how many calls
        /// succeeded.
        /// </summary>
        static int _CacheCSharpType(ILuaState L)
        {
            int count = L.GetTop();
            int cachedCount = 0;
            for (int i = 1; i <= count; i++)
            {
                string typeName = L.ToString(i);
                cachedCount += ((!TypeHelper.CatchType(typeName)) ? 0 : 1);
            }

            L.PushInteger(cachedCount);
            return 1;
        }

        #region TypeRegister
        /// <summary>
        /// Builds the library table that Context.Initialize loads under LIB_NAME with the global
        /// flag set, so scripts call these functions as LuaTinker.DefineClass and so on. L_NewLib
        /// leaves the table on the stack as the single result.
        /// </summary>
        static int OpenLib(ILuaState lua)
        {
            var funcs = new[]
            {
                new NameFuncPair("Using"                        , _Using),
                new NameFuncPair("CacheCSharpType"              , _CacheCSharpType),
                new NameFuncPair("ClearUsing"                   , _ClearUsing),
				new NameFuncPair("PrintUsingList"               , _PrintUsingList),

				new NameFuncPair("DefineEnum"                   , _DefineEnum),
				new NameFuncPair("DefineClass"                  , _DefineClass),
                new NameFuncPair("BaseClass"                    , _BaseClass),
				new NameFuncPair("IsClassDefined"               , _IsClassDefined),
				new NameFuncPair("GetClassMetaTable"            , _GetClassMetaTable),

				new NameFuncPair("RegSField"                      , _RegSField),
				new NameFuncPair("RegSProp"                       , _RegSProp),
				new NameFuncPair("RegField"                     , _RegField),
				new NameFuncPair("RegProp"                      , _RegProp),
				new NameFuncPair("RegCtor"                      , _RegCtor),

				new NameFuncPair("RegSMethod"                     , _RegSMethod),
				new NameFuncPair("RegMethod"                    , _RegMethod),
            };

            lua.L_NewLib(funcs);

            return 1;
        }
        #endregion
    }
}
