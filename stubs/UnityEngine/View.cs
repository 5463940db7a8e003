// Part of the engine stand-in: stands in for prefabs. ViewLoader reads a view (a JSON text file, see
// BRIEF) into an inactive template GameObject; ViewCloner makes the deep copy that Instantiate returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file)))
            {
                List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root;
                bool creating = GameObject.s_CreatingTemplate;
                GameObject.s_CreatingTemplate = true;
                try
                {
                    root = Build(document.RootElement, null, fields, file);
                }
                finally
                {
                    GameObject.s_CreatingTemplate = creating;
                }
                foreach (KeyValuePair<Component, JsonElement> pair in fields)
                    foreach (JsonProperty field in pair.Value.EnumerateObject())
                        SetMember(pair.Key, field.Name, field.Value, root);
                return root;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> fields, string file)
        {
            JsonElement v;
            GameObject go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("active", out v)) go.SetActiveSelfQuietly(v.GetBoolean());
            if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
            if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
            Transform t = go.transform;
            if (e.TryGetProperty("position", out v)) t.m_LocalPosition = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out v)) t.m_LocalRotation = (Quaternion)Convert(v, typeof(Quaternion), null);
            if (e.TryGetProperty("scale", out v)) t.m_LocalScale = (Vector3)Convert(v, typeof(Vector3), null);
            if (e.TryGetProperty("components", out v))
            {
                foreach (JsonElement c in v.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError("View " + file + ": no component type " + typeName);
                        continue;
                    }
                    Component component = type == typeof(Transform) ? t : go.GetComponent(type) ?? go.AddComponent(type);
                    JsonElement f;
                    if (c.TryGetProperty("fields", out f)) fields.Add(new KeyValuePair<Component, JsonElement>(component, f));
                }
            }
            if (e.TryGetProperty("children", out v))
                foreach (JsonElement child in v.EnumerateArray()) Build(child, t, fields, file);
            return go;
        }

        // A component type by full or simple name, in the loaded assemblies.
        internal static Type FindType(string name)
        {
            lock (s_Types)
            {
                Type found;
                if (s_Types.TryGetValue(name, out found) && found != null) return found;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = assembly.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { types = ex.Types; }
                    foreach (Type type in types)
                    {
                        if (type == null || (type.FullName != name && type.Name != name)) continue;
                        if (found == null || (typeof(Component).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(found))) found = type;
                    }
                }
                s_Types[name] = found;
                return found;
            }
        }

        static void SetMember(Component target, string name, JsonElement value, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, Convert(value, field.FieldType, root));
                    target.AddViewMember(field);
                    return;
                }
                PropertyInfo property = t.GetProperty(name, Members | BindingFlags.DeclaredOnly);
                if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, Convert(value, property.PropertyType, root));
                    target.AddViewMember(property);
                    return;
                }
            }
            Debug.LogError("View: " + target.GetType().Name + " has no field or property " + name);
        }

        static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString(), true) : Enum.ToObject(type, v.GetInt64());
            if (type.IsPrimitive || type == typeof(decimal))
            {
                string text = v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
                if (type == typeof(bool)) return bool.Parse(text);
                return System.Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (v.ValueKind == JsonValueKind.Array && IsVectorLike(type))
            {
                float[] n = new float[4];
                int count = 0;
                foreach (JsonElement item in v.EnumerateArray()) if (count < 4) n[count++] = item.GetSingle();
                if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
                if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
                if (type == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
                if (type == typeof(Quaternion)) return count == 4 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(n[0], n[1], n[2]);
                if (type == typeof(Color)) return new Color(n[0], n[1], n[2], count == 4 ? n[3] : 1f);
                return new Color32((byte)n[0], (byte)n[1], (byte)n[2], count == 4 ? (byte)n[3] : (byte)255);
            }
            if (typeof(Object).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.String)
            {
                string text = v.GetString();
                if (!text.StartsWith("@")) return Resources.Load(text, type);
                Transform target = root == null ? null : root.transform.Find(text.Substring(1));
                if (target == null) { Debug.LogError("View: no object at " + text); return null; }
                if (type == typeof(GameObject) || type == typeof(Object)) return target.gameObject;
                return target.gameObject.GetComponent(type);
            }
            if (v.ValueKind == JsonValueKind.Array)
            {
                Type element = type.IsArray ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (element != null)
                {
                    List<object> items = new List<object>();
                    foreach (JsonElement item in v.EnumerateArray()) items.Add(Convert(item, element, root));
                    if (type.IsArray)
                    {
                        Array array = Array.CreateInstance(element, items.Count);
                        for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                        return array;
                    }
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (object item in items) list.Add(item);
                    return list;
                }
            }
            if (v.ValueKind == JsonValueKind.Object && !typeof(Object).IsAssignableFrom(type))
            {
                object instance = type.GetConstructor(Type.EmptyTypes) != null || type.IsValueType
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                foreach (JsonProperty p in v.EnumerateObject())
                {
                    FieldInfo field = type.GetField(p.Name, Members);
                    if (field != null) field.SetValue(instance, Convert(p.Value, field.FieldType, root));
                    else type.GetProperty(p.Name, Members)?.SetValue(instance, Convert(p.Value, type.GetProperty(p.Name, Members).PropertyType, root));
                }
                return instance;
            }
            return JsonSerializer.Deserialize(v.GetRawText(), type);
        }

        static bool IsVectorLike(Type t)
            => t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Color32);
    }

    internal static class ViewCloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly FieldInfo s_EnabledField = typeof(Behaviour).GetField("m_Enabled", Declared);

        internal static GameObject Clone(GameObject source, Transform parent, bool worldPositionStays)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject copy = CopyHierarchy(source, map, sources);
            copy.name = source.name + "(Clone)";
            foreach (Component from in sources)
                CopyFields(from, (Component)map[from], map);
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (parent == null || worldPositionStays)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            copy.RefreshHierarchy();
            return copy;
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActiveSelfQuietly(source.activeSelf);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.isStatic = source.isStatic;
            copy.hideFlags = source.hideFlags;
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            map[from] = to;
            foreach (Component c in source.ComponentList)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component made = Component.Create(c.GetType(), copy);
                copy.ComponentList.Add(made);
                map[c] = made;
                sources.Add(c);
            }
            foreach (Transform child in from.ChildList)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map, sources);
                childCopy.transform.SetParent(to, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour) s_EnabledField.SetValue(to, s_EnabledField.GetValue(from));
            to.m_ViewMembers = from.m_ViewMembers;
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    if (field.IsLiteral) continue;
                    bool copy = t.Assembly == engine
                        || (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                            && IsSerializable(field.FieldType));
                    if (copy) field.SetValue(to, CopyValue(field.GetValue(from), map, 0));
                }
            }
            if (from.m_ViewMembers == null) return;
            // Members that the view set are recorded in m_ViewMembers, and they are copied here
            // whatever their access or attributes, properties included. Unity's serializer copies
            // fields only, so a property's value would not carry over to a clone there.
            foreach (MemberInfo member in from.m_ViewMembers)
            {
                if (member is FieldInfo field) field.SetValue(to, CopyValue(field.GetValue(from), map, 0));
                else if (member is PropertyInfo property && property.CanRead) property.SetValue(to, CopyValue(property.GetValue(from), map, 0));
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // An int[][] or a List<List<int>> passes this check, because the recursion reaches
            // int, so the field is copied. Unity's serializer skips nested containers like these.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            // Any type marked [Serializable] passes here, so framework structs such as DateTime
            // are copied, though Unity's serializer leaves them out.
            return (t.IsValueType && t.Assembly == typeof(Object).Assembly) || t.IsSerializable;
        }

        // A copy as the engine's serializer makes it: references into the copied hierarchy point at the copy.
        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null in the copy. Unity's serializer instead gives a null plain
            // serialized field of a serializable class, array or list type a new empty instance in
            // the clone.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType || depth > 7) return value;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (!type.IsSerializable || typeof(Delegate).IsAssignableFrom(type) || type.Assembly == typeof(object).Assembly) return value;
            // The copy keeps the value's runtime type. Unity's serializer, for a field without
            // [SerializeReference], rebuilds the object as the field's declared type.
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(Declared))
                    field.SetValue(copy, CopyValue(field.GetValue(value), map, depth + 1));
            return copy;
        }
    }
}
