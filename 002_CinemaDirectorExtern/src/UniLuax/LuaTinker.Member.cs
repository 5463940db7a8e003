/*
 * Defines the helper functions copied onto every class metatable and the accessor objects that
 * MetaGet and MetaSet call. RegField and RegProp store an InstanceField, StaticField,
 * InstanceProperty or StaticProperty as light userdata under a member name. MetaGet then calls
 * Get, which pushes exactly one value, and MetaSet calls Set, which reads the new value from stack
 * slot 3. Instance accessors read the object from slot 1, which must be light userdata.
 */
using System;
using System.Reflection;
using UniLua;
using Common;


namespace UniLuax
{
    public static partial class LuaTinker
    {
        #region MemberInfo
        /// <summary>
        /// Lua-visible names of the registration helpers; AddRegisterHelper copies each pair onto a
        /// new class metatable as a C# closure.
        /// </summary>
        static UniLua.NameFuncPair[] ClassRegisterHelperLib = new UniLua.NameFuncPair[]
		{
            new UniLua.NameFuncPair("ctor",         _RegCtor),
            new UniLua.NameFuncPair("base",         _BaseClass),
            new UniLua.NameFuncPair("field",        _RegField),
            new UniLua.NameFuncPair("prop",         _RegProp),
            new UniLua.NameFuncPair("method",       _RegMethod),

            new UniLua.NameFuncPair("sfield",       _RegSField),
            new UniLua.NameFuncPair("sprop",        _RegSProp),
            new UniLua.NameFuncPair("smethod",      _RegSMethod),

            new UniLua.NameFuncPair("EndDefine",    _UnRegisterHelper),

		};

        /// <summary>
        /// Get must push exactly one value, because MetaGet removes the slot below it and returns
        /// 1. Set pushes nothing, because MetaSet trims the stack back to three slots afterwards.
        /// </summary>
        abstract class MemberBase
        {
            public abstract void Get(ILuaState L);
            public abstract void Set(ILuaState L);
        }
        
        abstract class FieldBase : MemberBase
        {
            protected FieldInfo m_fieldInfo;

            public FieldBase(FieldInfo fi)
            {
                m_fieldInfo = fi;
            }
        }

        class InstanceField : FieldBase
        {
            public InstanceField(FieldInfo fi)
                : base(fi)
            {
            }

            public override void Get(ILuaState L)
            {
                object obj = null;
                // ReadObject raises a Lua error when slot 1 is not light userdata, for example
                // when a field is read through the static-instance table.
                LuaTinker.ReadObject(L, 1, out obj);
                object value = null;
                // An object that is null, or whose Equals reports equality with null, yields nil
                // instead of a reflection call.
                if (obj != null && obj.Equals(null) == false)
                {
                    value = m_fieldInfo.GetValue(obj);
                }
                LuaTinker.PushObject(L, value);
            }

            public override void Set(ILuaState L)
            {
                object obj = null;
                LuaTinker.ReadObject(L, 1, out obj);
                // The Lua value is converted to the field type by ReadObjectAsType before the
                // object check, so a failed conversion hands null to SetValue.
                object value = LuaTinker.ReadObjectAsType(L, m_fieldInfo.FieldType, 3);

                if (obj != null && obj.Equals(null) == false)
                {
                    m_fieldInfo.SetValue(obj, value);
                }
            }
        }

        class StaticField : FieldBase
        {
            public StaticField(FieldInfo fi)
                : base(fi)
            {
            }

            public override void Get(ILuaState L)
            {
                // Slot 1, the static-instance table, is ignored; the field is read with a null
                // target.
                object value = null;
                value = m_fieldInfo.GetValue(null);
                LuaTinker.PushObject(L, value);
            }

            public override void Set(ILuaState L)
            {
                object value = null;
                value = LuaTinker.ReadObjectAsType(L, m_fieldInfo.FieldType, 3);
                m_fieldInfo.SetValue(null, value);
            }
        }

        abstract class PropertyBase : MemberBase
        {
            protected PropertyInfo m_propertyInfo;

            public PropertyBase(PropertyInfo pi)
            {
                m_propertyInfo = pi;
            }
        }

        class InstanceProperty : PropertyBase
        {
            public InstanceProperty(PropertyInfo pi)
                : base(pi)
            {
            }

            public override void Get(ILuaState L)
            {
                object obj = null;
                object ret = null;
                LuaTinker.ReadObject(L, 1, out obj);
                if (obj != null && obj.Equals(null) == false)
                {
                    try
                    {
                        ret = m_propertyInfo.GetValue(obj, null);
                    }
                    catch (Exception e)
                    {
                        // A throwing getter is reported through Log, and nil is pushed in its
                        // place.
                        LuaTinker.Log("property geter: {0}\r\n", e.ToString());
                    }
                }
                LuaTinker.PushObject(L, ret);
            }

            public override void Set(ILuaState L)
            {
                object obj = null;
                object argv = null;
                LuaTinker.ReadObject(L, 1, out obj);
                object p = L.ToObject(2);
                argv = LuaTinker.ReadObjectAsType(L, m_propertyInfo.PropertyType, 3);

                if (obj != null && obj.Equals(null) == false)
                {
                    m_propertyInfo.SetValue(obj, argv, null);
                }
            }
        }

        class StaticProperty : PropertyBase
        {
            public StaticProperty(PropertyInfo pi)
                : base(pi)
            {
            }

            public override void Get(ILuaState L)
            {
                object value = null;
                // A write-only static property reads as nil.
                if (m_propertyInfo.CanRead)
                {
                    value = m_propertyInfo.GetValue(null, null);
                    LuaTinker.PushObject(L, value);
                }
                else
                {
                    L.PushNil();
                }
            }

            public override void Set(ILuaState L)
            {
                // Assigning to a read-only static property is ignored without any error.
                if (m_propertyInfo.CanWrite)
                {
                    object value = LuaTinker.ReadObjectAsType(L, m_propertyInfo.PropertyType, 3);
                    m_propertyInfo.SetValue(null, value, null);
                }
            }
        }
		#endregion
    }
}
