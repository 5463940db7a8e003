/*
 * Saves a GameObject hierarchy to an XML file and rebuilds it from one, using SecurityElement
 * nodes and reflection. SerializeGameObject walks objects that carry an ObjectSerializer. It packs
 * Transform and BoxCollider into one comma-separated attribute and turns other components into
 * nested nodes of their public fields, each tagged by a "type" attribute naming a DataType.
 * DeserializeTree parses the file, and DeserializeGameObject dispatches on that attribute: it
 * recreates objects, adds components found by their "valueType" name, and fills fields through
 * Deserialize. Both halves share the tag names "component", "item", "key" and "value" and the
 * attribute names, so a format change must be made on both sides.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Common;
using Mono.Xml;
using UnityEngine;

namespace MapElement
{
    [ExecuteInEditMode]
    public class ObjectSerializer : MonoBehaviour
    {
        /// <summary>
        /// Members are written by name into the "type" attribute and read back with a
        /// case-insensitive Enum.Parse, so renaming a member makes existing files unreadable.
        /// Object marks a GameObject, Component a top-level component, and NonAton a nested struct
        /// or class value.
        /// </summary>
        enum DataType
        {
            Object,
            Component,
            Transform,
            BoxCollider,
            Atom,
            Enum,
            String,
            DateTime,
            Decimal,
            NonAton,
            Array,
            List,
            Dictionary,
            LinkedList,
        }

        /// <summary>
        /// With a null root or an empty path, this logs an error and writes nothing.
        /// </summary>
        public static void SerializeTree(GameObject aRoot, string aPath)
        {
            if (aRoot == null)
            {
                ULogFile.sharedInstance.LogError("Serializer GameObject is Null!");
                return;
            }

            if (aPath == null || aPath.Length == 0)
            {
                ULogFile.sharedInstance.LogError("Serializer save path is error!");
                return;
            }

            // Create xml tree
            SecurityElement se = SerializeGameObject(aRoot);

            // Save xml file
            MonoXmlUtils.SaveXml(aPath, se);
        }

        /// <summary>
        /// Returns null for a null or empty path or when the parse yields no root. Any exception
        /// raised while parsing or rebuilding is logged and also gives null. The root is rebuilt
        /// with no parent, so it becomes a new scene-level object.
        /// </summary>
        public static GameObject DeserializeTree(string aPath)
        {
            if (string.IsNullOrEmpty(aPath))
                return null;

            try
            {
                SecurityParser parser = MonoXmlUtils.LoadXml(aPath);
                if (null != parser && null != parser.ToXml())
                {
                    return DeserializeGameObject(parser.ToXml(), null);
                }
            }
            catch (Exception e)
            {
                ULogFile.sharedInstance.LogError("Deserialize file: " + aPath + " failed!" + e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Builds an "Object" node named after the GameObject, with one child per component
        /// followed by one per serialized child object. The ObjectSerializer check comes before the
        /// child loop, so an object without one drops its whole subtree, including descendants that
        /// do carry a serializer.
        /// </summary>
        private static SecurityElement SerializeGameObject(GameObject aObj)
        {
            // only objects carrying a serializer are saved
            if (null == aObj.GetComponent<ObjectSerializer>())
            {
                return null;
            }

            SecurityElement se = new SecurityElement(DataType.Object.ToString());
            se.SetAttribute("type", DataType.Object.ToString());
            se.SetAttribute("name", aObj.name);

            Component[] cms = aObj.GetComponents<Component>();
            for (int i = 0; i < cms.Length; ++i)
            {
                SecurityElement cmSe = null;
                // The serializer component itself is not written; in edit mode the loader adds it
                // back on each rebuilt object.
                if (null != cms[i] as ObjectSerializer)
                {
                    cmSe = null;
                }
                else if (null != cms[i] as Transform)
                {
                    // Only Transform and BoxCollider get packed forms. Any other component,
                    // including other collider kinds, goes through reflection with an empty field
                    // name, which tags its node "component" and marks it Component.
                    cmSe = SerializeTransform(cms[i] as Transform);
                }
                else if (null != cms[i] as BoxCollider)
                {
                    cmSe = SerializeBoxCollider(cms[i] as BoxCollider);
                }
                else
                {
                    cmSe = Serialize(cms[i], "");
                }

                if (null != cmSe)
                {
                    se.AddChild(cmSe);
                }
            }

            // serialize children
            for (int i = 0; i < aObj.transform.childCount; ++i)
            {
                // Child objects are written after the components, in sibling order, and the loader
                // processes nodes in that same order.
                SecurityElement sub = SerializeGameObject(aObj.transform.GetChild(i).gameObject);
                if (null != sub)
                {
                    se.AddChild(sub);
                }
            }

            return se;
        }

        /// <summary>
        /// A null value yields null, and every caller drops null nodes, so null fields, items and
        /// dictionary entries are left out of the file. The "unknown" type and the FullName
        /// valueType set here are defaults that the helpers overwrite for each recognised kind.
        /// </summary>
        private static SecurityElement Serialize(object aObj, string aFieldName)
        {
            if (null == aObj)
            {
                return null;
            }

            Type t = aObj.GetType();
            // Collections are detected through the non-generic ICollection interface, which
            // arrays, List<T>, Dictionary<K,V> and LinkedList<T> all implement; string does not,
            // so strings reach the non-collection path.
            Type collectionType = t.GetInterface("ICollection");
            SecurityElement se = new SecurityElement(aFieldName.Length == 0 ? "component" : aFieldName);
            se.SetAttribute("type", "unknown");
            se.SetAttribute("valueType", t.FullName);

            if (null != collectionType)
            {
                SerializeCollection(aObj, aFieldName, se);
            }
            else
            {
                SerializeNonCollection(aObj, aFieldName, se);
            }

            return se;
        }

        // not collection
        private static void SerializeNonCollection(object aObj, string aFieldName, SecurityElement aCurNode)
        {
            // Primitive, enum, decimal, string and DateTime values become leaf nodes with a single
            // "value" attribute, and their valueType stays the FullName. For example, an int 5
            // becomes type="Atom" valueType="System.Int32" value="5".
            Type t = aObj.GetType();

            // atom
            if (t.IsPrimitive)
            {
                aCurNode.SetAttribute("type", DataType.Atom.ToString());
                aCurNode.SetAttribute("value", Convert.ToString(aObj));
                return;
            }
            else if (t.IsEnum)
            {
                aCurNode.SetAttribute("type", DataType.Enum.ToString());
                aCurNode.SetAttribute("value", Convert.ToString(aObj));
                return;
            }
            else if (t == typeof(decimal))
            {
                aCurNode.SetAttribute("type", DataType.Decimal.ToString());
                aCurNode.SetAttribute("value", Convert.ToString(aObj));
                return;
            }
            else if (t == typeof(string))
            {
                aCurNode.SetAttribute("type", DataType.String.ToString());
                aCurNode.SetAttribute("value", Convert.ToString(aObj));
                return;
            }
            else if (t == typeof(DateTime))
            {
                // The default DateTime.ToString format is written here and read back by
                // DateTime.Parse, so both sides use the current culture's format.
                aCurNode.SetAttribute("type", DataType.DateTime.ToString());
                DateTime dt = (DateTime)aObj;
                aCurNode.SetAttribute("value", dt.ToString());
                return;
            }

            // With no field name this is a top-level component, so it is marked Component;
            // otherwise it is a nested NonAton value. valueType is raised to the
            // AssemblyQualifiedName so that Type.GetType can find types outside mscorlib when
            // loading.
            aCurNode.SetAttribute("type", aFieldName.Length == 0 ? DataType.Component.ToString() : DataType.NonAton.ToString());
            aCurNode.SetAttribute("valueType", t.AssemblyQualifiedName);

            // struct/class
            {
                // Only public instance fields are written; properties and non-public fields are
                // skipped, and so are fields marked [NonSerialized], through IsNotSerialized. Each
                // field becomes a child tagged with the field's name, which is how the loader
                // matches it back with GetField.
                FieldInfo[] fis = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField | BindingFlags.SetField);
                for (int i = 0; i < fis.Length; ++i)
                {
                    if (!fis[i].IsNotSerialized)
                    {
                        SecurityElement se = Serialize(fis[i].GetValue(aObj), fis[i].Name);
                        if (null != se)
                        {
                            aCurNode.AddChild(se);
                        }
                    }
                }
            }
        }

        // collection
        private static void SerializeCollection(object aObj, string aFieldName, SecurityElement aCurNode)
        {
            // IDictionary is tested first, so a dictionary is never written as an IList. A
            // dictionary node keeps the FullName valueType from Serialize, which
            // DeserializeDictionary passes to Activator.CreateInstance.
            Type t = aObj.GetType();
            Type listType = t.GetInterface("IList");
            Type dictType = t.GetInterface("IDictionary");

            int count = 0;
            if (null != dictType)
            {
                // is Dictionary<K, V>
                aCurNode.SetAttribute("type", DataType.Dictionary.ToString());

                Type type1 = dictType.GetInterface("IEnumerable");
                IEnumerable continer = aObj as IEnumerable;

                foreach (object item in continer)
                {
                    //  idictionary is KeyValuePair define
                    object key = item.GetType().GetProperty("Key").GetValue(item, null);
                    object value = item.GetType().GetProperty("Value").GetValue(item, null);
                    // Each entry is written as an adjacent "key" child followed by a "value"
                    // child. An entry is written only when both sides serialize to non-null, which
                    // keeps the strict key-then-value pairing that DeserializeDictionary relies
                    // on.
                    SecurityElement keySe = Serialize(key, "key");
                    SecurityElement valueSe = Serialize(value, "value");
                    if (null != keySe && null != valueSe)
                    {
                        aCurNode.AddChild(keySe);
                        aCurNode.AddChild(valueSe);
                        ++count;
                    }
                }
            }
            else
            {
                // is array
                Type type1 = t.GetInterface("IEnumerable");
                IEnumerable continer = aObj as IEnumerable;
                int itemCount = 0;
                // Null items are dropped and not counted, so "count" always equals the number of
                // item children written.
                foreach (object item in continer)
                {
                    SecurityElement se = Serialize(item, "item");
                    if (null != se)
                    {
                        aCurNode.AddChild(se);
                        ++itemCount;
                    }
                }

                // Arrays and List<T> both implement IList, and BaseType == System.Array tells an
                // array apart. For example, int[] {1, 2} gives type="Array" count="2"
                // valueType="System.Int32[]" with two Atom "item" children.
                if (null != listType)
                {
                    aCurNode.SetAttribute("type", t.BaseType == typeof(System.Array)
                        ? DataType.Array.ToString()
                        : DataType.List.ToString());
                    aCurNode.SetAttribute("count", itemCount.ToString());
                }

                // LinkedList<T> is not an IList, so it is recognised by name. It gets an
                // AssemblyQualifiedName so that Activator can create it on load.
                if (t.FullName.Contains("LinkedList"))
                {
                    aCurNode.SetAttribute("valueType", t.AssemblyQualifiedName);
                    aCurNode.SetAttribute("type", DataType.LinkedList.ToString());
                }
            }
        }

        /// <summary>
        /// Stores the world position and then the world rotation quaternion as seven
        /// invariant-culture numbers, for example "1,2.5,0,0,0,0,1". Scale and local values are not
        /// saved, and DeserializeTransform reads these seven by index.
        /// </summary>
        private static SecurityElement SerializeTransform(Transform aTrans)
        {
            SecurityElement se = new SecurityElement("component");
            se.SetAttribute("type", DataType.Transform.ToString());
            se.SetAttribute("valueType", typeof(Transform).FullName);
            string str = aTrans.position.x.ToString(CultureInfo.InvariantCulture) + ',' +
                          aTrans.position.y.ToString(CultureInfo.InvariantCulture) + ',' +
                          aTrans.position.z.ToString(CultureInfo.InvariantCulture) + ',' +
                          aTrans.rotation.x.ToString(CultureInfo.InvariantCulture) + ',' +
                          aTrans.rotation.y.ToString(CultureInfo.InvariantCulture) + ',' +
                          aTrans.rotation.z.ToString(CultureInfo.InvariantCulture) + ',' +
                          aTrans.rotation.w.ToString(CultureInfo.InvariantCulture);
            se.SetAttribute("value", str);

            return se;
        }

        /// <summary>
        /// Writes isTrigger ("True" or "False") and then the collider's local center and size, for
        /// example "False,0,0.5,0,1,1,1". DeserializeBoxCollider reads them back in this order.
        /// </summary>
        private static SecurityElement SerializeBoxCollider(BoxCollider aCollider)
        {
            SecurityElement se = new SecurityElement("component");
            se.SetAttribute("type", DataType.BoxCollider.ToString());
            se.SetAttribute("valueType", aCollider.GetType().FullName);
            string str = aCollider.isTrigger.ToString() + ',' +
                          aCollider.center.x.ToString(CultureInfo.InvariantCulture) + ',' +
                          aCollider.center.y.ToString(CultureInfo.InvariantCulture) + ',' +
                          aCollider.center.z.ToString(CultureInfo.InvariantCulture) + ',' +
                          aCollider.size.x.ToString(CultureInfo.InvariantCulture) + ',' +
                          aCollider.size.y.ToString(CultureInfo.InvariantCulture) + ',' +
                          aCollider.size.z.ToString(CultureInfo.InvariantCulture);
            se.SetAttribute("value", str);

            return se;
        }

        /// <summary>
        /// Transform, BoxCollider and Component nodes apply to aCurObject and return null; only an
        /// Object node returns a new GameObject, which its parent's loop ignores.
        /// </summary>
        private static GameObject DeserializeGameObject(SecurityElement se, GameObject aCurObject)
        {
            if (null == se)
                return null;

            // A "type" value that is not a DataType name makes Enum.Parse throw, and the exception
            // reaches DeserializeTree's catch.
            DataType type = (DataType)Enum.Parse(typeof(DataType), se.Attribute("type"), true);
            switch (type)
            {
                case DataType.Transform:
                    DeserializeTransform(se, aCurObject);
                    break;
                case DataType.BoxCollider:
                    DeserializeBoxCollider(se, aCurObject);
                    break;
                case DataType.Component:
                    {
                        System.Type componentType = GetComponentType(se.Attribute("valueType"));
                        // Unity runs the component's Awake and OnEnable inside AddComponent, so
                        // they see field defaults; the saved values are assigned only afterwards.
                        Component obj = aCurObject.AddComponent(componentType);
                        if (se.Children != null && obj != null)
                        {
                            for (int i = 0; i < se.Children.Count; ++i)
                            {
                                SecurityElement node = se.Children[i] as SecurityElement;
                                if (null != node)
                                {
                                    object child = Deserialize(node);
                                    // Children whose tag matches no public field are deserialized
                                    // and then discarded, so removing a field from a class does
                                    // not break loading older files.
                                    FieldInfo field = obj.GetType().GetField(node.Tag);
                                    if (field != null)
                                    {
                                        field.SetValue(obj, child);
                                    }
                                }
                            }
                        }
                        break;
                    }

                case DataType.Object:
                    {
                        // Children are handled in file order, components first and then child
                        // objects. The parent is assigned before the Transform node's world
                        // position and rotation are applied, so those world values hold under the
                        // new parent.
                        GameObject newObj = new GameObject();
                        newObj.name = se.Attribute("name");
                        newObj.transform.parent = aCurObject == null ? null : aCurObject.transform;
                        // The serializer is added back only in edit mode, so a tree rebuilt in the
                        // editor can be saved again, while runtime copies lack it.
                        if (!Application.isPlaying)
                        {
                            newObj.AddComponent<ObjectSerializer>();
                        }

                        if (se.Children != null)
                        {
                            for (int i = 0; i < se.Children.Count; ++i)
                            {
                                SecurityElement node = se.Children[i] as SecurityElement;
                                if (null != node)
                                {
                                    DeserializeGameObject(node, newObj);
                                }
                            }
                        }

                        return newObj;
                    }

                default:
                    break;
            }
            return null;
        }

        // use own conver to improve load performance
        private static float ToSingle_Unsafe(string str)
        {
            // Numbers in exponent form go to float.TryParse with the invariant culture; if that
            // parse fails, they fall through to the manual loop below.
            if (str.IndexOf('E') >= 0 || str.IndexOf('e') >= 0)
            {
                float parsed;
                if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
                    return parsed;
            }

            float result = 0;
            float point = 0;
            bool isReserve = false; // false --- positive, true --- reserve .

            // Digits build up the integer part until a '.' appears. After it, each digit is
            // weighted 0.1, 0.01 and so on, and a '-' anywhere marks the value negative. For
            // "-12.5": 1, then 12, then 12 + 5*0.1 = 12.5, which is negated to -12.5.
            for (int i = 0; i < str.Length; i++)
            {
                char saveChar = str[i];
                if (saveChar == '-')
                {
                    isReserve = true;
                }
                else
                {
                    float tmp = (int)(str[i] - 48);
                    if (saveChar == '.')
                    {
                        point = .1f;
                    }
                    else
                    {
                        if (point == 0)
                        {
                            result = result * 10 + tmp;
                        }
                        else
                        {
                            result += tmp * point;
                            point *= 0.1f;
                        }
                    }
                }
            }

            if (isReserve)
                result *= -1;

            return result;
        }


        private static void DeserializeTransform(SecurityElement se, GameObject aCurObject)
        {
            string[] values = se.Attribute("value").Split(',');
            // With any count other than seven parts, the transform is left unchanged and nothing
            // is logged.
            if (values.Length == 7)
            {
                aCurObject.transform.position = new Vector3(ToSingle_Unsafe(values[0]), ToSingle_Unsafe(values[1]), ToSingle_Unsafe(values[2]));
                aCurObject.transform.rotation = new Quaternion(ToSingle_Unsafe(values[3]), ToSingle_Unsafe(values[4]), ToSingle_Unsafe(values[5]), ToSingle_Unsafe(values[6]));
            }
        }

        private static void DeserializeBoxCollider(SecurityElement se, GameObject aCurObject)
        {
            // An existing BoxCollider is reused, so at most one is restored per object. If the
            // value does not have seven parts, a newly added collider keeps Unity's defaults.
            BoxCollider bc = aCurObject.GetComponent<BoxCollider>();
            if (bc == null)
            {
                bc = aCurObject.AddComponent<BoxCollider>();
            }
            string[] values = se.Attribute("value").Split(',');
            if (values.Length == 7)
            {
                // Convert.ToBoolean accepts the "True" and "False" strings that bool.ToString
                // writes, in any letter case.
                bc.isTrigger = System.Convert.ToBoolean(System.Convert.ToBoolean(values[0]));
                bc.center = new Vector3(ToSingle_Unsafe(values[1]), ToSingle_Unsafe(values[2]), ToSingle_Unsafe(values[3]));
                bc.size = new Vector3(ToSingle_Unsafe(values[4]), ToSingle_Unsafe(values[5]), ToSingle_Unsafe(values[6]));
            }
        }

        /// <summary>
        /// Turns a field-value node back into an object, mirroring Serialize. Object, Component and
        /// the other packed kinds are not handled here and return null.
        /// </summary>
        private static object Deserialize(SecurityElement se)
        {
            DataType type = (DataType)Enum.Parse(typeof(DataType), se.Attribute("type"), true);
            switch (type)
            {
                case DataType.Atom:
                    // The stored FullName resolves through Type.GetType for mscorlib primitives;
                    // for example, "5" with "System.Int32" becomes the int 5.
                    return Convert.ChangeType(se.Attribute("value"), Type.GetType(se.Attribute("valueType")));
                case DataType.Enum:
                    // Enum nodes carry only a FullName, so GetEnumType resolves the enum type, and
                    // the value name is parsed case-insensitively.
                    return Enum.Parse(GetEnumType(se.Attribute("valueType")), se.Attribute("value"), true);
                case DataType.Decimal:
                    return Convert.ChangeType(se.Attribute("value"), Type.GetType(se.Attribute("valueType")));
                case DataType.String:
                    return se.Attribute("value");
                case DataType.DateTime:
                    return DateTime.Parse(se.Attribute("value"));
                case DataType.NonAton:
                    {
                        // Activator.CreateInstance needs a public parameterless constructor on the
                        // saved type; fields are then filled by tag name, as in the Component
                        // case.
                        object obj = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
                        for (int i = 0; null != se.Children && i < se.Children.Count; ++i)
                        {
                            SecurityElement node = se.Children[i] as SecurityElement;
                            if (null != node)
                            {
                                object child = Deserialize(node);
                                FieldInfo field = obj.GetType().GetField(node.Tag);
                                if (field != null)
                                {
                                    field.SetValue(obj, child);
                                }
                            }
                        }
                        return obj;
                    }

                // Container
                case DataType.Array:
                    return DeserializeArray(se);
                case DataType.List:
                    return DeserializeList(se);
                case DataType.LinkedList:
                    return DeserializeLinkList(se);
                case DataType.Dictionary:
                    return DeserializeDictionary(se);

                default:
                    break;
            }
            return null;
        }

        private static object DeserializeArray(SecurityElement se)
        {
            string valueType = se.Attribute("valueType");
            // Cuts the element type name at the first '[', so "System.Int32[]" becomes
            // "System.Int32". The element type is resolved by full name only, and the saved
            // "count" sets the array length.
            valueType = valueType.Substring(0, valueType.IndexOf('['));
            string count = se.Attribute("count");

            Array array = Array.CreateInstance(Type.GetType(valueType), Convert.ToInt32(count));
            int index = 0;
            if (se.Children != null)
            {
                for (int i = 0; i < se.Children.Count; ++i)
                {
                    SecurityElement node = se.Children[i] as SecurityElement;
                    if (null != node)
                    {
                        object child = Deserialize(node);
                        array.SetValue(child, index);
                        ++index;
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// The list type is created from valueType, and its Add method is called once for each
        /// child, in file order.
        /// </summary>
        private static object DeserializeList(SecurityElement se)
        {
            object obj = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
            MethodInfo method = obj.GetType().GetMethod("Add");
            if (se.Children != null)
            {
                for (int i = 0; i < se.Children.Count; ++i)
                {
                    SecurityElement node = se.Children[i] as SecurityElement;
                    if (null != node)
                    {
                        object child = Deserialize(node);
                        method.Invoke(obj, new object[] { child });
                    }
                }
            }
            return obj;
        }

        private static object DeserializeLinkList(SecurityElement se)
        {
            se.Attribute("valueType");
            object obj = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
            if (se.Children != null)
            {
                for (int i = 0; i < se.Children.Count; ++i)
                {
                    SecurityElement node = se.Children[i] as SecurityElement;
                    if (null != node)
                    {
                        object child = Deserialize(node);
                        // The first method named AddLast is looked up for each child and invoked,
                        // rebuilding the list from front to back.
                        MethodInfo method = Array.Find(obj.GetType().GetMethods(), (mi) => { return mi.Name == "AddLast"; });
                        method.Invoke(obj, new object[] { child });
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Relies on nodes alternating "key" then "value": a key node is held as pending, and any
        /// other tag deserializes a value and adds it under the most recent key. For
        /// Dictionary&lt;K,V&gt;, a repeated key makes Add throw, which aborts the whole load
        /// through DeserializeTree's catch.
        /// </summary>
        private static object DeserializeDictionary(SecurityElement se)
        {
            object obj = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
            object key = null;
            object value = null;
            MethodInfo method = obj.GetType().GetMethod("Add");
            if (se.Children != null)
            {
                for (int i = 0; i < se.Children.Count; ++i)
                {
                    SecurityElement node = se.Children[i] as SecurityElement;
                    if (null != node)
                    {
                        if (node.Tag == "key")
                        {
                            key = Deserialize(node);
                        }
                        else
                        {
                            value = Deserialize(node);
                            method.Invoke(obj, new object[] { key, value });
                        }
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Component names are saved as AssemblyQualifiedName strings. Matching the listed
        /// MapElement types by prefix ignores the assembly part and returns the types compiled with
        /// this code. Any other name goes to Type.GetType, and an unresolved name is logged and
        /// returned as null.
        /// </summary>
        private static System.Type GetComponentType(string strType)
        {
            if (strType.StartsWith("MapElement.CollectionStub"))
            {
                return typeof(CollectionStub);
            }
            else if (strType.StartsWith("MapElement.DynamicBlocker"))
            {
                return typeof(DynamicBlocker);
            }
            else if (strType.StartsWith("MapElement.MonsterStub"))
            {
                return typeof(MonsterStub);
            }
            else if (strType.StartsWith("MapElement.NpcStub"))
            {
                return typeof(NpcStub);
            }
            else if (strType.StartsWith("MapElement.SpawnPoint"))
            {
                return typeof(SpawnPoint);
            }
            else if (strType.StartsWith("MapElement.TransferTrigger"))
            {
                return typeof(TransferTrigger);
            }
            else if (strType.StartsWith("MapElement.Trigger"))
            {
                return typeof(Trigger);
            }
            else if (strType.StartsWith("MapElement.UseableObjStub"))
            {
                return typeof(UseableObjStub);
            }
            else
            {
                System.Type type = System.Type.GetType(strType);
                if (type == null)
                {
                    Debug.LogError("GetComponentType is null:" + strType);
                }

                return type;
            }
        }

        /// <summary>
        /// Enum nodes keep only the FullName, with '+' separating nested types such as
        /// "MapElement.TransferTrigger+TransferType", so the listed enums are mapped directly. Any
        /// other name falls back to Type.GetType, and an unresolved name is logged and returned as
        /// null.
        /// </summary>
        private static System.Type GetEnumType(string strType)
        {
            if (strType.StartsWith("MapElement.TriggerVolume+VolumeType"))
            {
                return typeof(MapElement.TriggerVolume.VolumeType);
            }
            else if (strType.StartsWith("MapElement.TriggerType"))
            {
                return typeof(MapElement.TriggerType);
            }
            else if (strType.StartsWith("MapElement.TransferTrigger+TransferType"))
            {
                return typeof(MapElement.TransferTrigger.TransferType);
            }
            else if (strType.StartsWith("MapElement.DynamicBlocker+ModelType"))
            {
                return typeof(MapElement.DynamicBlocker.ModelType);
            }
            else if (strType.StartsWith("PelroTo.DyBlockType"))
            {
                return typeof(PelroTo.DyBlockType);
            }
            else if (strType.StartsWith("MapElement.TransferTrigger+TransferSubType"))
            {
                return typeof(MapElement.TransferTrigger.TransferSubType);
            }
            else
            {
                System.Type type = System.Type.GetType(strType);
                if (type == null)
                {
                    Debug.LogError("GetEnumType is null:" + strType);
                }

                return type;
            }
        }
    }
}
