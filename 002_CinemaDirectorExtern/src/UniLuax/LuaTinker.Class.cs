/*
 * Holds the per-state registration context and the alias registry that the registration code
 * reaches through static properties. _CurrentTypeHelper, _CurrentAliasBank and
 * _ClassTypeLuaTableRef each read whichever Context LuaTasker.GetTinkerContext() returns at the
 * moment of the call. Context.Initialize creates the registry table that caches class metatables
 * and loads the LuaTinker library; Close releases that reference. AliasBank maps alias names to
 * real type names within each namespace, and keeps a reverse index from each alias to the
 * namespaces that define it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UniLua;
using UniLua.Tools;
using Common;

namespace UniLuax
{
    public static partial class LuaTinker
    {
        private static TypeHelper _CurrentTypeHelper
        {
            get
            {
                return LuaTasker.GetTinkerContext()._typeHelper;
            }
        }

        private static AliasBank _CurrentAliasBank
        {
            get
            {
                return LuaTasker.GetTinkerContext()._aliasBank;
            }
        }

        private static int _ClassTypeLuaTableRef
        {
            get
            {
                return LuaTasker.GetTinkerContext()._classTypeLuaTableRef;
            }
            set
            {
                LuaTasker.GetTinkerContext()._classTypeLuaTableRef = value;
            }
        }

        #region AliasBank

        /// <summary>
        /// m_bank maps a namespace to an index into m_nlist, which holds that namespace's
        /// alias-to-name map; m_aliasCache maps each alias to the namespaces where it is defined.
        /// </summary>
        public class AliasBank
        {
            private class AliasToRealName : Dictionary<string, string>
            {
                public AliasToRealName() { }
            }

            Dictionary<string, int> m_bank = new Dictionary<string, int>();
            List<AliasToRealName> m_nlist = new List<AliasToRealName>();

            Dictionary<string, List<string>> m_aliasCache = new Dictionary<string, List<string>>();

            public AliasBank()
            {

            }

            public void Clear()
            {
                m_bank.Clear();
                m_nlist.Clear();
                m_aliasCache.Clear();
            }

            public bool IsAliasName(string name)
            {
                List<string> a = null;
                return m_aliasCache.TryGetValue(name, out a);
            }

            /// <summary>
            /// An empty namespace is stored as "_G". Adding the same alias for the same name again
            /// returns true and changes nothing, so m_aliasCache gets no duplicate entry. Reusing
            /// an alias for a different name in the same namespace logs an error and returns false.
            /// </summary>
            public bool Add(string name, string alias, string nameSpace)
            {
                if(string.IsNullOrEmpty(nameSpace))
                {
                    nameSpace = LuaTinker.__LUA_GLOBAL_TABLE_NAME__;
                }

                AliasToRealName list = null;
                int index = 0;
                if(this.m_bank.TryGetValue(nameSpace , out index))
                {
                    list = this.m_nlist[index];
                }
                else
                {
                    this.m_bank[nameSpace] = this.m_nlist.Count;
                    list = new AliasToRealName();
                    this.m_nlist.Add(list);
                }

                string typeName = null;
                if (list.TryGetValue(alias, out typeName))
                {
                    if (typeName == name)
                        return true;
                    ULDebug.LogError(string.Format("add alias \"{0}\" for \"{1}\" under namespace \"{2}\" failed!", alias, name, nameSpace));
                    return false;
                }

                list[alias] = name;

                List<string> aliasList = null;
                if(this.m_aliasCache.TryGetValue(alias, out aliasList) == false)
                {
                    aliasList = new List<string>();
                    m_aliasCache.Add(alias, aliasList);
                }
                
                aliasList.Add(nameSpace);


                return true;
            }

            public string Get(string nameSpace, string alias)
            {
                if (string.IsNullOrEmpty(nameSpace))
                    nameSpace = LuaTinker.__LUA_GLOBAL_TABLE_NAME__;

                int listIndex = 0;
                if (m_bank.TryGetValue(nameSpace, out listIndex))
                {
                    AliasToRealName list = m_nlist[listIndex];
                    string realName = null;
                    if (list.TryGetValue(alias, out realName))
                        return realName;
                }
                return null;
            }

            /// <summary>
            /// Resolves an alias written without a namespace. A non-null namespaceList replaces the
            /// cached namespaces as the search list, so only the caller's using list is searched.
            /// The first namespace that defines the alias wins. For example, alias V defined in
            /// both A and B with the list [A, B] returns A's name and sets nameSpace to A, but also
            /// logs the ambiguity and breaks into the debugger.
            /// </summary>
            public string Get(string alias, out string nameSpace, List<string> namespaceList)
            {
                nameSpace = string.Empty;
                List<string> nsCacheList = null;
                if(m_aliasCache.TryGetValue(alias, out nsCacheList) == false)
                {
                    return null;
                }

                int index = -1;
                int found = 0;
                string alisName = null;
                
                if(namespaceList != null)
                {
                    nsCacheList = namespaceList;
                }

                for (int i = 0; i < nsCacheList.Count; i++ )
                {
                    var _name = Get(nsCacheList[i], alias);

                    if (string.IsNullOrEmpty(_name)==false)
                    {
                        if(index == -1)
                        {
                            index = i;
                            alisName = _name;
                            nameSpace = nsCacheList[i];
                        }
                        found++;
                    }
                }

                if(found > 1)
                {
                    ULDebug.LogError(string.Format("alias: \"{0}\" is ambiguous, multi-alias found!", alias));
                    Debugger.Break();
                }

                return alisName;
            }
        }
        #endregion


        #region LuaTasker

        public class Context
        {
            internal bool _isInited = false;

            internal TypeHelper _typeHelper = new TypeHelper();
            internal AliasBank _aliasBank = new AliasBank();
            /// <summary>
            /// Holds LUA_NOREF until Initialize stores a real registry reference.
            /// </summary>
            internal int _classTypeLuaTableRef = LuaDef.LUA_NOREF;
            
            public Context()
            {
                
            }

            /// <summary>
            /// Releases the registry table of cached metatables, so later PushMeta and IsTypeCached
            /// lookups find nothing until Initialize runs again.
            /// </summary>
            public void Close(ILuaState L)
            {
                if(L != null)
                {
                    L.L_Unref(LuaDef.LUA_REGISTRYINDEX, this._classTypeLuaTableRef);
                    this._classTypeLuaTableRef = LuaDef.LUA_NOREF;
                }
                this._isInited = false;
            }

            public void Initialize(ILuaState L)
            {
                try
                {
                    L.NewTable();

                    // L_Ref pops the new table and returns its registry key; CacheType,
                    // IsTypeCached and PushMeta fetch the table through this key.
                    this._classTypeLuaTableRef = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);

                    L.L_RequireF(LuaTinker.LIB_NAME, OpenLib, true);

                    _isInited = true;
                }
                catch (Exception ex)
                {
                    Common.ULogFile.sharedInstance.Log(ex.ToString());
                }
            }

            public bool isInitialized { get { return _isInited; } }

            static int counter = 3;

        }
        #endregion

    }
}
