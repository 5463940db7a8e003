/*
 * Resolves type names written as strings to System.Type and uses that to parse and match method
 * signatures. Every name goes through FindType, which maps C# keywords through the alias table,
 * checks the static type cache, searches the loaded assemblies, and then retries with namespace
 * prefixes. The two generic parsers build TypeHolder trees and close generic definitions with
 * MakeGenericType, and SelectMethod uses their results to pick a MethodInfo. The alias table, type
 * cache, namespace set and m_stringBuilder are static and shared by all instances, while the
 * namespace search list and character table belong to each instance. The constructor marks the
 * whitespace and generic-tag characters that Trim, TrimScan and the signature parsers depend on.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using UnityEngine;
using System.Linq;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

namespace Common
{
    public class TypeHelper
    {
        /// <summary>
        /// Separator used when joining and splitting namespace segments; the prefix loops in
        /// FindType append a literal '.' instead.
        /// </summary>
        public const char NamespaceSeperatorChar = '.';
        /// <summary>
        /// Result of the full-type-name parsers: the resolved type plus, for a constructed generic,
        /// one child holder per type argument in declaration order.
        /// </summary>
        public class TypeHolder
        {
            public Type type;
            public List<TypeHolder> genericTypeInfoList;
            public TypeHolder()
            {
            }
            /// <summary>
            /// Appends this type and then its argument types depth-first, so Dictionary&lt;string,
            /// List&lt;int&gt;&gt; yields the Dictionary type, string, the List&lt;int&gt; type,
            /// then int. A holder with a null type adds nothing, and its children are skipped as
            /// well.
            /// </summary>
            public void FillToList(List<Type> p)
            {
                if (type != null)
                {
                    p.Add(type);
                    if (genericTypeInfoList != null)
                    {
                        for (int i = 0; i < genericTypeInfoList.Count; i++)
                        {
                            genericTypeInfoList[i].FillToList(p);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Namespaces of every type in the assemblies loaded when the class was first used,
        /// including null for the global namespace; assemblies loaded later are not added.
        /// </summary>
        private static HashSet<string> m_namespaces = new HashSet<string>();
        /// <summary>
        /// Maps a C# keyword or an added alias to a full type name, which FindType then looks up.
        /// </summary>
        private static Dictionary<string, string> m_typenameAlias = new Dictionary<string, string>();

        /// <summary>
        /// Scratch buffer shared by most string helpers. Each helper resets Length to 0 first, so
        /// text built in it must be turned into a string before another helper runs.
        /// </summary>
        private static StringBuilder m_stringBuilder = new StringBuilder(100);
        /// <summary>
        /// Process-wide cache keyed by Type.FullName. TryFindType and CatchType(Type) fill it, and
        /// FindType reads it.
        /// </summary>
        private static Dictionary<string, Type> m_typeCache = new Dictionary<string, Type>();
        /// <summary>
        /// Characters that mark generic syntax in either notation. GetNamespaceList stops at the
        /// first one, and ResetKeyChars clears only their statistics.
        /// </summary>
        private static char[] m_genericTagChars = { '<', '`', '[', ']', '>' };

        /// <summary>
        /// Namespaces tried as prefixes, in insertion order, when FindType cannot resolve a bare
        /// name.
        /// </summary>
        private List<string> m_namespaceList = new List<string>();
        private static TypeHelper _sharedInstance = null;

        public List<string> namespaceList
        {
            get
            {
                return m_namespaceList;
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static TypeHelper sharedInstance
        {
            get
            {
                if (_sharedInstance == null)
                {
                    _sharedInstance = new TypeHelper();
                }
                return _sharedInstance;
            }
        }

        /// <summary>
        /// Per-character record: whether the character is whitespace or a generic tag, and, after
        /// TrimScan, how often it occurred and its first and last index.
        /// </summary>
        struct CharStatInfo
        {
            public int firstIndex;
            public int lastIndex;
            public int count;
            public bool isWriteSpaceChar;
            public bool isGenericTagChar;

            public CharStatInfo(int _firstIndex = -1, int _lastIndexd = -1, int _count = 0)
            {
                firstIndex = _firstIndex;
                lastIndex = _lastIndexd;
                count = _count;
                isWriteSpaceChar = false;
                isGenericTagChar = false;
            }

            public void Clear()
            {
                firstIndex = -1;
                lastIndex = -1;
                count = 0;
            }
        }
        /// <summary>
        /// Indexed by character code and covers codes 0 to 255.
        /// </summary>
        private CharStatInfo[] m_charStat = new CharStatInfo[256];

        /// <summary>
        /// Fills the keyword aliases, then records the namespace of every type in each loaded
        /// assembly so that IsNamespaceExists can answer from the set alone.
        /// </summary>
        static TypeHelper()
        {
            m_typenameAlias["void"] = typeof(void).FullName;
            m_typenameAlias["bool"] = typeof(bool).FullName;
            m_typenameAlias["char"] = typeof(char).FullName;
            m_typenameAlias["byte"] = typeof(byte).FullName;
            m_typenameAlias["sbyte"] = typeof(SByte).FullName;
            m_typenameAlias["short"] = typeof(short).FullName;
            m_typenameAlias["ushort"] = typeof(ushort).FullName;
            m_typenameAlias["int"] = typeof(Int32).FullName;
            m_typenameAlias["uint"] = typeof(UInt32).FullName;
            m_typenameAlias["long"] = typeof(Int64).FullName;
            m_typenameAlias["ulong"] = typeof(UInt64).FullName;
            m_typenameAlias["float"] = typeof(float).FullName;
            m_typenameAlias["double"] = typeof(Double).FullName;
            m_typenameAlias["decimal"] = typeof(Decimal).FullName;
            m_typenameAlias["string"] = typeof(string).FullName;
            m_typenameAlias["object"] = typeof(System.Object).FullName;

            Assembly[] ass = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < ass.Length; i++)
            {
                Type[] types = ass[i].GetTypes();
                Array.ForEach(types,
                    (t) =>
                    {
                        m_namespaces.Add(t.Namespace);
                    });
            }
        }
        /// <summary>
        /// SetupKeyChars sets the flags the rest of the instance reads. Array elements start with
        /// firstIndex 0 rather than -1, because the struct constructor does not run for them, so
        /// ResetKeyChars sets the tag characters to their empty values.
        /// </summary>
        public TypeHelper()
        {
            SetupKeyChars();
            ResetKeyChars();
        }

        /// <summary>
        /// Tries Type.GetType first, which finds a namespace-qualified name only in the calling
        /// assembly and the core library unless the name is assembly-qualified. It then asks each
        /// loaded assembly in turn with case-insensitive matching; the first hit wins, and null
        /// means nothing matched.
        /// </summary>
        public static Type GetType(string name)
        {
            Type t = Type.GetType(name);
            if (t == null)
            {
                Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly assembly in assemblies)
                {
                    t = assembly.GetType(name, false, true);
                    if (t != null)
                    {
                        break;
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// Never overwrites: an existing alias, including a built-in keyword, makes it return false
        /// and keep the old mapping.
        /// </summary>
        public static bool AddAlias(string alias, Type type)
        {
            if (!m_typenameAlias.ContainsKey(alias))
            {
                m_typenameAlias[alias] = type.FullName;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null or empty namespace counts as existing and stands for the global namespace.
        /// </summary>
        public static bool IsNamespaceExists(string nameSpace)
        {
            if (string.IsNullOrEmpty(nameSpace))
            {
                return true;
            }
            return m_namespaces.Contains(nameSpace);
        }

        /// <summary>
        /// Matches obj's exact type or any base class; interfaces are not checked.
        /// </summary>
        public static bool IsInstanceOf(System.Object obj, Type superType)
        {
            return IsKindOf(obj.GetType(), superType);
        }

        /// <summary>
        /// Like IsInstanceOf, but only proper base classes count, so an object is never a child of
        /// its own type.
        /// </summary>
        public static bool IsChildOf(System.Object obj, Type superType)
        {
            return IsInheritFrom(obj.GetType(), superType);
        }

        /// <summary>
        /// Walks the BaseType chain. For a MonoBehaviour subclass and Component, the walk passes
        /// MonoBehaviour and Behaviour, stops at Component and returns true.
        /// </summary>
        public static bool IsKindOf(Type type, Type superType)
        {
            if (type == superType) return true;
            do
            {
                type = type.BaseType;
            } while (type != superType && type != null);
            return type != null;
        }

        /// <summary>
        /// Starts from the parent, so type == superType on its own gives false.
        /// </summary>
        public static bool IsInheritFrom(Type type, Type superType)
        {
            type = type.BaseType;
            while (type != null)
            {
                if (type == superType) return true;
                type = type.BaseType;
            }
            return false;
        }

        /// <summary>
        /// Checks only the direct parent, not further ancestors.
        /// </summary>
        public static bool IsBaseOn(Type type, Type parentType)
        {
            return type.BaseType == parentType;
        }

        /// <summary>
        /// Builds a C#-like name from short Type.Name values without namespaces, recursing into the
        /// arguments. For example, Dictionary&lt;string, List&lt;int&gt;&gt; becomes
        /// Dictionary&lt;String,List&lt;Int32&gt;&gt;, with no space after the commas.
        /// </summary>
        public static string ToGenericTypeString(Type t)
        {
            if (!t.IsGenericType)
            {
                return t.Name;
            }

            string genericTypeName = t.GetGenericTypeDefinition().Name;
            int tickIndex = genericTypeName.IndexOf('`');
            if (tickIndex >= 0)
            {
                genericTypeName = genericTypeName.Substring(0, tickIndex);
            }
            string genericArgs = string.Join(",", t.GetGenericArguments().Select(ToGenericTypeString).ToArray());
            return genericTypeName + "<" + genericArgs + ">";
        }


        /// <summary>
        /// Marks the five tag characters and the space, newline, carriage return and tab characters
        /// in m_charStat.
        /// </summary>
        void SetupKeyChars()
        {
            for (int i = 0, max = m_genericTagChars.Length; i < max; ++i)
            {
                m_charStat[(int)m_genericTagChars[i]].isGenericTagChar = true;
            }
            m_charStat[' '].isWriteSpaceChar = true;
            m_charStat['\n'].isWriteSpaceChar = true;
            m_charStat['\r'].isWriteSpaceChar = true;
            m_charStat['\t'].isWriteSpaceChar = true;
        }

        /// <summary>
        /// Clears counters only for the tag characters, so counts for other characters keep growing
        /// across TrimScan calls; ParseFullTypeName reads only the '&lt;' counter.
        /// </summary>
        void ResetKeyChars()
        {
            for (int i = 0, max = m_genericTagChars.Length; i < max; ++i)
            {
                char c = m_genericTagChars[i];
                m_charStat[(int)c].Clear();
            }
        }

        public bool IsGenericTag(char c)
        {
            return m_charStat[c].isGenericTagChar;
        }

        public bool IsWriteSpaceChar(char c)
        {
            return m_charStat[c].isWriteSpaceChar;
        }

        /// <summary>
        /// Resolves the name through TryFindType so that later lookups can hit the cache, and
        /// returns whether it resolved.
        /// </summary>
        public static bool CatchType(string typeName)
        {
            Type type = null;
            return TryFindType(typeName, out type);
        }

        /// <summary>
        /// Registers a type under its FullName; returns false and leaves the cache unchanged when
        /// that name is already present.
        /// </summary>
        public static bool CatchType(Type type)
        {
            if (m_typeCache.ContainsKey(type.FullName))
            {
                return false;
            }
            m_typeCache[type.FullName] = type;
            return true;
        }

        /// <summary>
        /// The cache is read with typeName as given but written under t.FullName. A later lookup
        /// therefore hits the cache only when typeName equals the full name, for example not after
        /// a case-insensitive match.
        /// </summary>
        public static bool TryFindType(string typeName, out Type t)
        {
            if (!m_typeCache.TryGetValue(typeName, out t))
            {
                t = GetType(typeName);
                if (t != null)
                {
                    m_typeCache[t.FullName] = t;
                }
            }
            return t != null;
        }

        /// <summary>
        /// Joins segments with '.', so {"UnityEngine", "UI"} gives "UnityEngine.UI"; null or empty
        /// input gives an empty string.
        /// </summary>
        public static string LinkNamespace(string[] namespaces)
        {
            m_stringBuilder.Length = 0;
            if (namespaces != null && namespaces.Length > 0)
            {
                m_stringBuilder.Append(namespaces[0]);
                for (int i = 1, max = namespaces.Length; i < max; ++i)
                {
                    m_stringBuilder.Append(NamespaceSeperatorChar);
                    m_stringBuilder.Append(namespaces[i]);
                }
                return m_stringBuilder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Same as the array overload, for a list.
        /// </summary>
        public static string LinkNamespace(List<string> namespaces)
        {
            m_stringBuilder.Length = 0;
            if (namespaces != null && namespaces.Count > 0)
            {
                m_stringBuilder.Append(namespaces[0]);
                for (int i = 1, max = namespaces.Count; i < max; ++i)
                {
                    m_stringBuilder.Append(NamespaceSeperatorChar);
                    m_stringBuilder.Append(namespaces[i]);
                }
                return m_stringBuilder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the text after the last dot and puts every segment before it in namespaces, so
        /// "Xft.Effects.Node" gives "Node" with {Xft, Effects}. With no dot, namespaces is null and
        /// the name comes back unchanged.
        /// </summary>
        public static string RemoveNamespace(string name, out List<string> namespaces)
        {
            int dotIndex = name.LastIndexOf('.');
            if (dotIndex == -1)
            {
                namespaces = null;
                return name;
            }
            namespaces = new List<string>();
            m_stringBuilder.Length = 0;
            for (int i = 0, max = name.Length; i < max; ++i)
            {
                char c = name[i];
                if (c == NamespaceSeperatorChar)
                {
                    namespaces.Add(m_stringBuilder.ToString());
                    m_stringBuilder.Length = 0;
                }
                else
                {
                    m_stringBuilder.Append(c);
                }
            }
            return name.Substring(dotIndex + 1);
        }

        /// <summary>
        /// Collects the segments that end in a dot and stops at the first generic tag; the final
        /// segment, the type name itself, is never added.
        /// "System.Collections.Generic.List`1[System.Int32]" gives {System, Collections, Generic},
        /// and a name with no dot before any tag gives null.
        /// </summary>
        public List<string> GetNamespaceList(string name)
        {
            List<string> tokenList = null;
            m_stringBuilder.Length = 0;
            for (int i = 0, max = name.Length; i < max; ++i)
            {
                char c = name[i];
                if (IsGenericTag(c))
                {
                    break;
                }
                if (c == NamespaceSeperatorChar)
                {
                    if (tokenList == null)
                    {
                        tokenList = new List<string>();
                    }
                    tokenList.Add(m_stringBuilder.ToString());
                    m_stringBuilder.Length = 0;
                }
                else
                {
                    m_stringBuilder.Append(c);
                }
            }
            return tokenList;
        }

        /// <summary>
        /// Splits type.Namespace on dots; returns null for the global namespace.
        /// </summary>
        public static string[] GetNamespaceList(Type type)
        {
            string ns = type.Namespace;
            if (!string.IsNullOrEmpty(ns))
            {
                return ns.Split(NamespaceSeperatorChar);
            }
            return null;
        }

        /// <summary>
        /// Clears the static type cache for every instance, but only this instance's namespace
        /// list.
        /// </summary>
        public void ClearCache()
        {
            m_typeCache.Clear();
            m_namespaceList.Clear();
        }

        /// <summary>
        /// Ignores duplicates, so each namespace is tried once, in the order it was first added.
        /// </summary>
        public void AddNamespace(string name)
        {
            int index = m_namespaceList.IndexOf(name);
            if (index != -1)
            {
                return;
            }
            m_namespaceList.Add(name);
        }

        public void ClearNamespace()
        {
            m_namespaceList.Clear();
        }

        /// <summary>
        /// Lookup order: alias table, cache under the aliased name, GetType, each caller namespace
        /// as a prefix, then each instance namespace, stopping at the first hit. "int" becomes
        /// "System.Int32" before any lookup, and "Vector3" with UnityEngine in either list is tried
        /// as "UnityEngine.Vector3". A direct GetType hit is not cached, while prefixed hits are
        /// cached through TryFindType. Null or empty names give null.
        /// </summary>
        public Type FindType(string typeName, List<string> namespaceList = null)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }
            string morphTypeName = string.Empty;
            if (m_typenameAlias.TryGetValue(typeName, out morphTypeName))
            {
                typeName = morphTypeName;
            }
            Type t = null;
            m_typeCache.TryGetValue(typeName, out t);
            if (t != null)
            {
                return t;
            }
            t = GetType(typeName);
            if (t == null)
            {
                if (namespaceList != null)
                {
                    for (int i = 0, max = namespaceList.Count; i < max && t == null; ++i)
                    {
                        m_stringBuilder.Length = 0;
                        m_stringBuilder.Append(namespaceList[i]);
                        m_stringBuilder.Append('.');
                        m_stringBuilder.Append(typeName);
                        TryFindType(m_stringBuilder.ToString(), out t);
                    }
                }
                // The t == null condition also skips this whole loop when the caller's namespaces
                // already found the type.
                for (int i = 0, max = m_namespaceList.Count; t == null && i < max; ++i)
                {
                    m_stringBuilder.Length = 0;
                    m_stringBuilder.Append(m_namespaceList[i]);
                    m_stringBuilder.Append('.');
                    m_stringBuilder.Append(typeName);
                    TryFindType(m_stringBuilder.ToString(), out t);
                }
            }
            return t;
        }

        /// <summary>
        /// Splits text like "void Play&lt;int&gt;(float t, string s)" into returnType "void",
        /// methodName "Play", tArgName {int} and argName {float, string}. Returns false only for a
        /// blank signature; any other text returns true, with missing parts left empty or null.
        /// </summary>
        public bool ParseMethodSignature(string _signature, out string returnType, out string methodName, out List<string> tArgName, out List<string> argName)
        {
            returnType = string.Empty;
            methodName = string.Empty;
            tArgName = null;
            argName = null;
            if (_signature.IsNullOrWhiteSpace())
            {
                return false;
            }
            int i = 0, max = 0;
            int firstTokenIndex = -1;
            int lastTokenIndex = -1;

            // Phase one: when whitespace follows the first token, that token is always taken as
            // the return type, so a signature containing spaces must start with one.
            for (i = 0, max = _signature.Length; i < max; ++i)
            {
                if (firstTokenIndex == -1)
                {
                    if (IsWriteSpaceChar(_signature[i]))
                    {
                        continue;
                    }
                    firstTokenIndex = i;
                }
                else
                {
                    if (!IsWriteSpaceChar(_signature[i]))
                    {
                        continue;
                    }
                    else
                    {
                        lastTokenIndex = i;
                        break;
                    }
                }
            }

            string searchString = string.Empty;
            if (lastTokenIndex > 0)
            {
                searchString = _signature.Substring(firstTokenIndex, lastTokenIndex - firstTokenIndex);
            }
            else
            {
                // No whitespace followed the first token, as in "Play(float)". returnType stays
                // empty, and the i += 1 below lands on index 0, so the whole string is rescanned
                // for the method name.
                i = -1;
            }
            returnType = searchString;
            firstTokenIndex = -1;
            lastTokenIndex = -1;

            // Skips the whitespace character that ended the return type.
            i += 1;
            // Phase two: the method name runs from the next non-whitespace character up to
            // whitespace, '<' or '('.
            for (; i < max; ++i)
            {
                char c = _signature[i];
                if (firstTokenIndex == -1)
                {
                    if (IsWriteSpaceChar(c))
                    {
                        continue;
                    }
                    firstTokenIndex = i;
                }
                else if (IsWriteSpaceChar(c) || c == '<' || c == '(')
                {
                    lastTokenIndex = i;
                    break;
                }
            }
            // With no terminator, the name runs to the end of the string; with no non-whitespace
            // left, firstTokenIndex becomes max and the name is empty.
            if (lastTokenIndex == -1)
            {
                lastTokenIndex = max;
            }
            if (firstTokenIndex == -1)
            {
                firstTokenIndex = max;
            }
            string chunk = _signature.Substring(firstTokenIndex, lastTokenIndex - firstTokenIndex);
            methodName = chunk;

            int genericArgStart = -1;
            int genericArgEnd = -1;
            int tmpIndex = -1;
            m_stringBuilder.Length = 0;
            List<string> genericArgList = null;
            // Phase three: a type-argument list opens at the first '<' before any '(' and closes
            // at the first '>'. Commas split it and whitespace is dropped, so "< int , float >"
            // gives {int, float}.
            for (i = lastTokenIndex; i < max; ++i)
            {
                char c = _signature[i];
                if (c == '(')
                {
                    break;
                }
                if (genericArgStart == -1)
                {
                    if (c == '<')
                    {
                        genericArgStart = i + 1;
                        tmpIndex = genericArgStart;
                        genericArgList = new List<string>();
                    }
                    continue;
                }
                else
                {
                    if (c == '>')
                    {
                        if (m_stringBuilder.Length != 0)
                        {
                            genericArgList.Add(m_stringBuilder.ToString());
                            m_stringBuilder.Length = 0;
                        }
                        genericArgEnd = i;
                        break;
                    }
                    if (genericArgList != null)
                    {
                        if (c == ',')
                        {
                            if (m_stringBuilder.Length != 0)
                            {
                                genericArgList.Add(m_stringBuilder.ToString());
                                m_stringBuilder.Length = 0;
                            }
                        }
                        else if (!IsWriteSpaceChar(c))
                        {
                            m_stringBuilder.Append(c);
                        }
                    }
                }
            }
            // Moves the start of the parameter scan to the closing '>' of the type arguments.
            if (genericArgList != null && genericArgList.Count > 0)
            {
                tArgName = genericArgList;
                lastTokenIndex = i;
            }
            else
            {
                i = lastTokenIndex;
            }

            int funcArgStart = -1;
            int funcArgEnd = -1;
            tmpIndex = -1;
            m_stringBuilder.Length = 0;
            List<string> funcArgList = null;
            // Phase four: parameters sit between the first '(' and the next ')'. Commas split
            // them, and whitespace is kept for the step below.
            for (i = lastTokenIndex; i < max; ++i)
            {
                char c = _signature[i];
                if (funcArgStart == -1)
                {
                    if (c == '(')
                    {
                        funcArgStart = i + 1;
                        tmpIndex = funcArgStart;
                        funcArgList = new List<string>();
                    }
                    continue;
                }
                else
                {
                    if (c == ')')
                    {
                        if (m_stringBuilder.Length != 0)
                        {
                            funcArgList.Add(m_stringBuilder.ToString());
                            m_stringBuilder.Length = 0;
                        }
                        funcArgEnd = i;
                        break;
                    }
                    if (funcArgList != null)
                    {
                        if (c == ',')
                        {
                            if (m_stringBuilder.Length != 0)
                            {
                                funcArgList.Add(m_stringBuilder.ToString());
                                m_stringBuilder.Length = 0;
                            }
                        }
                        else
                        {
                            m_stringBuilder.Append(c);
                        }
                    }
                }
            }
            // Both indices are -1 when there is no '(', so argName stays null; "()" gives end
            // equal to start and an empty argName.
            if (funcArgEnd != -1)
            {
                if (funcArgList.Count > 0)
                {
                    // Keeps only the first word of each parameter, so "float t" and " float" both
                    // give "float" and the parameter name is dropped.
                    List<string> list = new List<string>();
                    for (int j = 0, max2 = funcArgList.Count; j < max2; ++j)
                    {
                        string[] chunks = funcArgList[j].Trim().Split(' ');
                        if (chunks.Length > 0)
                        {
                            list.Add(chunks[0].Trim());
                        }
                    }
                    funcArgList = list;
                }
                argName = funcArgList;
                return true;
            }
            return true;
        }

        /// <summary>
        /// Trims the ends, then splits "Type name" at the first run of whitespace, so "  float
        /// speed " gives typeName "float" and memberName "speed". The member part is everything
        /// after that run, inner spaces included. Returns false, with both outputs empty, when
        /// there is no whitespace or nothing follows it.
        /// </summary>
        public bool ParseMemberSignature(string _signature, out string typeName, out string memberName)
        {
            memberName = string.Empty;
            typeName = string.Empty;
            if (_signature.IsNullOrWhiteSpace())
            {
                return false;
            }
            string sign = _signature;
            if (IsWriteSpaceChar(_signature[0]) || IsWriteSpaceChar(_signature[_signature.Length - 1]))
            {
                sign = _signature.Trim();
            }
            int splitIndex = -1;
            int secondPartIndex = -1;
            for (int i = 0, max = sign.Length; i < max; ++i)
            {
                if (IsWriteSpaceChar(sign[i]))
                {
                    splitIndex = i;
                    for (int j = splitIndex + 1; j < max; ++j)
                    {
                        if (!IsWriteSpaceChar(sign[j]))
                        {
                            secondPartIndex = j;
                            break;
                        }
                    }
                    break;
                }
            }
            if (splitIndex != -1 && secondPartIndex != -1)
            {
                string first = sign.Substring(0, splitIndex);
                if (!string.IsNullOrEmpty(first))
                {
                    string second = sign.Substring(secondPartIndex, sign.Length - secondPartIndex);
                    if (!string.IsNullOrEmpty(second))
                    {
                        typeName = first;
                        memberName = second;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds a signature from the parts ParseMethodSignature returns, resolving each name
        /// through FindType and printing it with ToGenericTypeString. returnType "int", methodName
        /// "Play" and argName {float} give "Int32 Play(Single)". An empty returnType prints "void"
        /// as written, while an explicit "void" resolves to System.Void and prints "Void". Any name
        /// that fails to resolve makes the method return an empty string.
        /// </summary>
        public string GetMethodStandardSignature(string methodName, List<string> argName, string returnType, List<string> tArgName)
        {
            string signature = string.Empty;
            StringBuilder sb = StringUtils.newStringBuilder;
            bool failed = false;
            // do/while(false) forms a block that break can leave early, which skips the assignment
            // to signature.
            do
            {
                if (string.IsNullOrEmpty(returnType))
                {
                    sb.Append("void");
                }
                else
                {
                    Type type = FindType(returnType);
                    if (type == null)
                    {
                        break;
                    }
                    sb.Append(ToGenericTypeString(type));
                }
                sb.Append(' ');
                // Trim removes every whitespace character, not only those at the ends.
                sb.Append(Trim(methodName));
                if (tArgName != null && tArgName.Count > 0)
                {
                    sb.Append('<');
                    for (int i = 0; i < tArgName.Count; ++i)
                    {
                        Type type = FindType(tArgName[i]);
                        if (type == null)
                        {
                            failed = true;
                            break;
                        }
                        sb.Append(ToGenericTypeString(type));
                        if (i < tArgName.Count - 1)
                        {
                            sb.Append(", ");
                        }
                    }
                    if (failed)
                    {
                        break;
                    }
                    sb.Append('>');
                }
                sb.Append('(');
                if (argName != null && argName.Count > 0)
                {
                    for (int i = 0; i < argName.Count; ++i)
                    {
                        Type type = FindType(argName[i]);
                        if (type == null)
                        {
                            failed = true;
                            break;
                        }
                        sb.Append(ToGenericTypeString(type));
                        if (i < argName.Count - 1)
                        {
                            sb.Append(", ");
                        }
                    }
                    if (failed)
                    {
                        break;
                    }
                }
                sb.Append(')');
                signature = sb.ToString();
            } while (false);
            return signature;
        }
     
        /// <summary>
        /// Resolves both strings as types, memberName included, and joins their full names with a
        /// space; returns an empty string if either fails.
        /// </summary>
        public string GetTypeDefSignature(string typeName, string memberName)
        {
            string signature = string.Empty;
            Type type = FindType(typeName);
            Type memberType = FindType(memberName);
            if (type != null && memberType != null)
            {
                return string.Format("{0} {1}", type.FullName, memberType.FullName);
            }
            return signature;
        }

        /// <summary>
        /// Drops every whitespace character anywhere in the string, so "List &lt; int &gt;" becomes
        /// "List&lt;int&gt;". Returns the same instance when nothing was removed, and returns null
        /// or empty input unchanged.
        /// </summary>
        public string Trim(string str)
        {
            m_stringBuilder.Length = 0;
            int trimCount = 0;
            if (!String.IsNullOrEmpty(str))
            {
                for (int j = 0; j < str.Length; ++j)
                {
                    char ch = str[j];
                    if (!IsWriteSpaceChar(ch))
                    {
                        m_stringBuilder.Append(ch);
                    }
                    else
                    {
                        ++trimCount;
                    }
                }
            }
            return trimCount > 0 ? m_stringBuilder.ToString() : str;
        }

        /// <summary>
        /// Gives the same result as Trim, but also counts each character and records its first and
        /// last index in m_charStat, which ParseFullTypeName reads right after.
        /// </summary>
        public string TrimScan(string str)
        {
            ResetKeyChars();
            m_stringBuilder.Length = 0;
            int trimCount = 0;
            if (!String.IsNullOrEmpty(str))
            {
                for (int j = 0; j < str.Length; ++j)
                {
                    char ch = str[j];
                    ++m_charStat[(int)ch].count;
                    m_charStat[(int)ch].lastIndex = j;
                    if (m_charStat[(int)ch].firstIndex == -1)
                    {
                        m_charStat[(int)ch].firstIndex = j;
                    }
                    if (!IsWriteSpaceChar(ch))
                    {
                        m_stringBuilder.Append(ch);
                    }
                    else
                    {
                        ++trimCount;
                    }
                }
            }
            return trimCount > 0 ? m_stringBuilder.ToString() : str;
        }

        /// <summary>
        /// For reflection notation with a backtick and square brackets, such as
        /// "System.Collections.Generic.List`1[System.Int32]".
        /// </summary>
        public TypeHolder ParseCSharpFullTypeName(string typeName)
        {
            string cleanedTypeName = Trim(typeName);
            return ParseCSharpFullTypeName_Impl(cleanedTypeName);
        }

        /// <summary>
        /// For angle-bracket notation such as "List&lt;int&gt;". A bare generic name like List
        /// resolves only if its namespace was registered through AddNamespace.
        /// </summary>
        public TypeHolder ParseDefinedFullTypeName(string typeName)
        {
            string cleanedTypeName = Trim(typeName);
            return ParseDefinedFullTypeName_Impl(cleanedTypeName);
        }

        /// <summary>
        /// Chooses the parser by whether the text contains '&lt;': angle notation if it does,
        /// reflection notation otherwise.
        /// </summary>
        public TypeHolder ParseFullTypeName(string typeName)
        {
            string cleanedTypeName = TrimScan(typeName);
            if (m_charStat['<'].count > 0)
            {
                return ParseDefinedFullTypeName_Impl(cleanedTypeName);
            }
            return ParseCSharpFullTypeName_Impl(cleanedTypeName);
        }

        /// <summary>
        /// Resolves each name with ParseFullTypeName and returns null if any fails. It then returns
        /// the first method, in array order, that matches the name, the return type when given, the
        /// generic arity, and the exact parameter types when argName is given. A null argName skips
        /// the parameter check, while an empty list requires no parameters.
        /// </summary>
        public MethodInfo SelectMethod(MethodInfo[] methods, string methodName, string returnTypeName = null, List<string> argName = null, List<string> tArgName = null)
        {
            if (methods == null || methods.Length == 0 || string.IsNullOrEmpty(methodName))
            {
                return null;
            }
            Type returnType = null;
            if (!string.IsNullOrEmpty(returnTypeName))
            {
                TypeHolder returnTypeHolder = ParseFullTypeName(returnTypeName);
                if (returnTypeHolder == null)
                {
                    return null;
                }
                returnType = returnTypeHolder.type;
            }
            Type[] argsType = null;
            if (argName != null)
            {
                argsType = new Type[argName.Count];
                for (int i = 0, max = argName.Count; i < max; ++i)
                {
                    TypeHolder holder = ParseFullTypeName(argName[i]);
                    if (holder == null)
                    {
                        return null;
                    }
                    argsType[i] = holder.type;
                }
            }
            Type[] genericArgsType = null;
            if (tArgName != null && tArgName.Count > 0)
            {
                genericArgsType = new Type[tArgName.Count];
                for (int i = 0, max = tArgName.Count; i < max; ++i)
                {
                    TypeHolder holder = ParseFullTypeName(tArgName[i]);
                    if (holder == null)
                    {
                        return null;
                    }
                    genericArgsType[i] = holder.type;
                }
            }
            MethodInfo result = null;
            for (int i = 0, max = methods.Length; i < max; ++i)
            {
                MethodInfo method = methods[i];
                if (method.Name != methodName)
                {
                    continue;
                }
                if (returnType != null && method.ReturnType != returnType)
                {
                    continue;
                }
                // A generic definition needs exactly as many type arguments as it declares. It is
                // closed with MakeGenericMethod, which throws if the types break its constraints,
                // and then the closed parameter types are compared.
                if (method.IsGenericMethodDefinition)
                {
                    Type[] generics = method.GetGenericArguments();
                    if (tArgName == null || tArgName.Count == 0 || tArgName.Count != generics.Length)
                    {
                        continue;
                    }
                    MethodInfo generic = method.MakeGenericMethod(genericArgsType);
                    if (generic != null)
                    {
                        result = generic;
                        if (argsType != null)
                        {
                            ParameterInfo[] parameters = generic.GetParameters();
                            if (parameters.Length != argsType.Length)
                            {
                                result = null;
                                continue;
                            }
                            for (int j = 0; j < parameters.Length; ++j)
                            {
                                if (parameters[j].ParameterType != argsType[j])
                                {
                                    result = null;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A non-generic method can match only when no type arguments were asked for.
                    if (tArgName == null || tArgName.Count == 0)
                    {
                        result = method;
                        if (argsType != null)
                        {
                            ParameterInfo[] parameters = method.GetParameters();
                            if (parameters.Length != argsType.Length)
                            {
                                result = null;
                                continue;
                            }
                            for (int j= 0; j < parameters.Length; ++j)
                            {
                                if (parameters[j].ParameterType != argsType[j])
                                {
                                    result = null;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (result != null)
                {
                    break;
                }
            }
            return result;
        }
        #region Private Methods
        /// <summary>
        /// Parses reflection notation: the digits after '`' give the argument count, and the outer
        /// brackets hold the arguments.
        /// "System.Collections.Generic.Dictionary`2[[System.String],[System.Int32]]" splits at the
        /// depth-zero comma into "[System.String]" and "[System.Int32]". Each pair of brackets is
        /// stripped and each argument parsed recursively, then the base name is resolved and closed
        /// with the argument types. Returns null if a bracket or the count is missing, if any
        /// argument fails, or if the result does not resolve.
        /// </summary>
        private TypeHolder ParseCSharpFullTypeName_Impl(string typeName)
        {
            TypeHolder holder = new TypeHolder();
            int genericTagIndex = typeName.IndexOf('`');
            if (genericTagIndex != -1)
            {
                genericTagIndex += 1;
                int genericArgStart = typeName.IndexOf('[');
                int genericArgEnd = typeName.LastIndexOf(']');
                // No '[' or ']', or nothing between '`' and '[', means the text is not a
                // constructed generic, as with an open "List`1".
                if (genericArgStart == -1 || genericArgEnd == -1 || genericTagIndex == genericArgStart)
                {
                    return null;
                }
                int genericArgCount = 0;
                string genericArgCountStr = typeName.Substring(genericTagIndex, genericArgStart - genericTagIndex);
                if (!int.TryParse(genericArgCountStr, out genericArgCount) && genericArgCount <= 0)
                {
                    return null;
                }
                int innerStep = 0;
                if (genericArgCount > 0)
                {
                    List<string> chunks = new List<string>();
                    int chunkStart = genericArgStart + 1;
                    // innerStep tracks bracket depth, so commas inside nested arguments do not
                    // split.
                    for (int i = chunkStart; i < genericArgEnd - 1; ++i)
                    {
                        char c = typeName[i];
                        switch (c)
                        {
                            case '[':
                                innerStep += 1;
                                break;
                            case ']':
                                innerStep -= 1;
                                break;
                            case ',':
                                if (innerStep == 0)
                                {
                                    string chunk = typeName.Substring(chunkStart, i - chunkStart);
                                    chunks.Add(chunk);
                                    chunkStart = i + 1;
                                }
                                break;
                        }
                    }
                    if (chunkStart != genericArgEnd - 1)
                    {
                        string lastChunk = typeName.Substring(chunkStart, genericArgEnd - chunkStart);
                        chunks.Add(lastChunk);
                    }
                    holder.genericTypeInfoList = new List<TypeHolder>();
                    for (int i = 0, max = chunks.Count; i < max; ++i)
                    {
                        string name = chunks[i];
                        if (name[0] == '[' && name[name.Length - 1] == ']')
                        {
                            name = name.Substring(1, name.Length - 2);
                        }
                        TypeHolder _holder = ParseCSharpFullTypeName(name);
                        if (_holder != null)
                        {
                            holder.genericTypeInfoList.Add(_holder);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                string searchName = typeName.Substring(0, genericArgStart);
                Type tType = FindType(searchName);
                // If the base name is not a generic definition, type stays null and the method
                // returns null.
                if (tType != null && tType.IsGenericTypeDefinition && holder.genericTypeInfoList.Count > 0)
                {
                    Type[] genericArgsType = new Type[holder.genericTypeInfoList.Count];
                    for (int i = 0, max = holder.genericTypeInfoList.Count; i < max; ++i)
                    {
                        genericArgsType[i] = holder.genericTypeInfoList[i].type;
                    }
                    holder.type = tType.MakeGenericType(genericArgsType);
                }
            }
            else
            {
                holder.type = FindType(typeName);
            }
            return holder.type != null ? holder : null;
        }

        /// <summary>
        /// Parses angle notation recursively. Top-level commas between the first '&lt;' and the
        /// last '&gt;' separate the arguments, and the base name gets '`' plus the argument count
        /// appended before lookup. "Dictionary&lt;string,List&lt;int&gt;&gt;" splits into "string"
        /// and "List&lt;int&gt;", resolves both, and looks up "Dictionary`2". Arguments are not
        /// trimmed here, so the text must already be cleaned by Trim or TrimScan.
        /// </summary>
        private TypeHolder ParseDefinedFullTypeName_Impl(string typeName)
        {
            TypeHolder holder = new TypeHolder();
            int genericArgStart = typeName.IndexOf('<');
            if (genericArgStart != -1)
            {
                int pstart = typeName.IndexOf('<');
                int pend = typeName.LastIndexOf('>');
                if (pstart == -1 || pend == -1)
                {
                    return null;
                }
                int innerStep = 0;
                List<string> chunks = new List<string>();
                int chunkStart = pstart + 1;
                for (int i = chunkStart; i < pend - 1; ++i)
                {
                    char c = typeName[i];
                    switch (c)
                    {
                        case '<':
                            innerStep += 1;
                            break;
                        case '>':
                            innerStep -= 1;
                            break;
                        case ',':
                            if (innerStep == 0)
                            {
                                string chunk = typeName.Substring(chunkStart, i - chunkStart);
                                chunks.Add(chunk);
                                chunkStart = i + 1;
                            }
                            break;
                    }
                }
                if (chunkStart != pend - 1)
                {
                    string lastChunk = typeName.Substring(chunkStart, pend - chunkStart);
                    chunks.Add(lastChunk);
                }
                holder.genericTypeInfoList = new List<TypeHolder>();
                for (int i = 0, max = chunks.Count; i < max; ++i)
                {
                    TypeHolder _holder = ParseDefinedFullTypeName_Impl(chunks[i]);
                    if (_holder != null)
                    {
                        holder.genericTypeInfoList.Add(_holder);
                    }
                    else
                    {
                        return null;
                    }
                }
                string searchName = typeName.Substring(0, pstart);
                searchName = string.Format("{0}`{1}", searchName, holder.genericTypeInfoList.Count);
                Type tType = FindType(searchName);
                if (tType != null && tType.IsGenericTypeDefinition)
                {
                    Type[] genericArgsType = new Type[holder.genericTypeInfoList.Count];
                    for (int i = 0, max = holder.genericTypeInfoList.Count; i < max; ++i)
                    {
                        genericArgsType[i] = holder.genericTypeInfoList[i].type;
                    }
                    holder.type = tType.MakeGenericType(genericArgsType);
                }
            }
            else
            {
                holder.type = FindType(typeName);
            }
            return holder.type != null ? holder : null;
        }
        #endregion
    }
}
