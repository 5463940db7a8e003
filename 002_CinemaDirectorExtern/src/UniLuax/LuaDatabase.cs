using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UniLua;
using UniLua.Tools;
using Common;
using System.Linq;
using ULTinker = UniLuax.LuaTinker;

namespace UniLuax
{
    public class LuaDatabase
    {
        #region Dataset Miscs
        public const string LIB_NAME = "DBLib";
        public const string ROOT_NAME = "Database";
        public const string CACHE_NAME = "loaded";
        public const string DATASET_KEY_NAME = "__name";
        #endregion

        public static string ROOT { get { return FileUtils.GetAssetRoot() + FileUtils.DataBaseFolder; } }

        private static LuaDatabase _sharedInstance = null;


        private ILuaState L = null;

        private LuaFunctor __PrintDataset = null;
        private LuaFunctor __WalkDataset_Default = null;
        private LuaFunctor __WalkDataset = null;
        private LuaFunctor __SerializeTable = null;
        private LuaFunctor __SerializeTableToPythonDict = null;
        private LuaFunctor __DeserializeTable = null;
        private LuaFunctor __SetNumberSerializedFormat = null;
        private LuaFunctor _PrintDataset
        {
            get
            {
                if (__PrintDataset == null)
                {
                    const string decl = "void DatabaseTool.PrintDataset(\r\n" +
                                              "                                            UniLuax.LuaTinker+Table,\r\n" +
                                              "                                            string )";
                    __PrintDataset = new LuaFunctor(L, decl, false);
                }
                return __PrintDataset;
            }
        }
        private LuaFunctor _WalkDataset_Default
        {
            get
            {
                if (__WalkDataset_Default == null)
                {
                    const string decl = "bool DatabaseTool.WalkDataset_Default(\r\n" +
                                              "                                            UniLuax.LuaTinker+Table,\r\n" +
                                              "                                            UniLuax.LuaTinker+Table )";
                    __WalkDataset_Default = new LuaFunctor(L, decl, false);
                }
                return __WalkDataset_Default;
            }
        }
        private LuaFunctor _WalkDataset
        {
            get
            {
                if (__WalkDataset == null)
                {
                    const string decl = "bool DatabaseTool.WalkDataset(\r\n" +
                                              "                                            UniLuax.LuaTinker+Table,\r\n" +
                                              "                                            UniLuax.LuaTinker+Table )";
                    __WalkDataset = new LuaFunctor(L, decl, false);
                }
                return __WalkDataset;
            }
        }
        private LuaFunctor _SerializeTable
        {
            get
            {
                if (__SerializeTable == null)
                {
                    const string decl = "string DatabaseTool.SerializeTable(\r\n" +
                                              "                                            UniLuax.LuaTinker+Table table,\r\n" +
                                              "                                            bool skipnewlines, bool campact )";
                    __SerializeTable = new LuaFunctor(L, decl, false);
                }
                return __SerializeTable;
            }
        }
        private LuaFunctor _SerializeTableToPythonDict
        {
            get
            {
                if (__SerializeTableToPythonDict == null)
                {
                    const string decl = "string DatabaseTool.SerializeTableToPythonDict(\r\n" +
                                              "                                            UniLuax.LuaTinker+Table table,\r\n" +
                                              "                                            bool skipnewlines, bool campact )";
                    __SerializeTableToPythonDict = new LuaFunctor(L, decl, false);
                }
                return __SerializeTableToPythonDict;
            }
        }
        private LuaFunctor _DeserializeTable
        {
            get
            {
                if (__DeserializeTable == null)
                {
                    const string decl = "UniLuax.LuaTable DatabaseTool.DeserializeTable( string table )";
                    __DeserializeTable = new LuaFunctor(L, decl, false);
                }
                return __DeserializeTable;
            }
        }
        private LuaFunctor _SetNumberSerializedFormat
        {
            get
            {
                if (__SetNumberSerializedFormat == null)
                {
                    const string decl = "void DatabaseTool.SetNumberSerializedFormat( string format )";
                    __SetNumberSerializedFormat = new LuaFunctor(L, decl, false);
                }
                return __SetNumberSerializedFormat;
            }
        }

        public LuaDatabase(ILuaState _L)
        {
            L = _L;
#if UNITY_EDITOR
            L.SetLuaTablePrintAction((LuaTable t) => { ULDebug.LogX("{0}", t.ToExpressiveString()); });
#endif

            L.L_RequireF(LIB_NAME, OpenLib, true);

            Initialize();

        }

        #region Common Functions
        public ILuaState GetLuaState()
        {
            return L;
        }

        public int GetLuaTop()
        {
            return L.GetTop();
        }

        public void SetLuaTop(int top)
        {
            L.SetTop(top);
        }
        #endregion

        #region static lib funcs
        private void Initialize()
        {
            L.NewTable();
            L.SetGlobal(ROOT_NAME);
            L.GetGlobal(ROOT_NAME);
            L.PushString(ROOT_NAME);
            L.SetField(-2, DATASET_KEY_NAME);
            L.NewTable();
            L.SetField(-2, CACHE_NAME);
            L.Pop(1);
            L.SetTop(0);

        }

        private void Dispose()
        {
            if (LuaDatabase._sharedInstance != null)
            {
                _sharedInstance.__PrintDataset = null;
                _sharedInstance.__WalkDataset_Default = null;
                _sharedInstance.__WalkDataset = null;
                _sharedInstance.__SerializeTable = null;
                _sharedInstance.__DeserializeTable = null;
                _sharedInstance.__SetNumberSerializedFormat = null;
                _sharedInstance = null;
            }
        }
        #endregion

        public static LuaDatabase sharedInstance
        {
            get
            {
                return LuaDatabase._sharedInstance;
            }
        }

        public static void Open()
        {
            if (LuaDatabase._sharedInstance != null)
                return;

            LuaDatabase._sharedInstance = new LuaDatabase(LuaTasker.GetLuaMainThread());
        }

        public static void Close()
        {
            if (LuaDatabase._sharedInstance != null)
            {
                LuaDatabase._sharedInstance.Dispose();
                LuaDatabase._sharedInstance = null;
            }
        }

        #region Query functions

        public class Query : IDisposable
        {
            private int _ref = 0;
            private int _stackSize = 0;
            private int _tableIndex = 0;
            private object _tableObject = null;
            private bool _disposed = false;

            protected ILuaState L;

            public Query(ILuaState _L, int tableIndex)
            {
                if (tableIndex < 0)
                {
                    tableIndex = _L.GetTop() + tableIndex + 1;
                }

                if (tableIndex > 0)
                {
                    L = _L;
                    Int32 top = L.GetTop();
                    _stackSize = top;
                    if (L.IsTable(tableIndex))
                    {
                        L.PushValue(tableIndex);
                        _ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
                        L.Remove(tableIndex);
                        _stackSize = L.GetTop();

                        Validate();

                    }
                    else
                    {
                        L.Remove(tableIndex);
                        _stackSize = L.GetTop();
                    }
                }
            }

            public Query(ILuaState _L, string cmd, int envTableIndex = 0)
            {
                L = _L;

                Int32 top = L.GetTop();
                _stackSize = top;

                try
                {
                    string code = string.Format("return {0}.{1}", ROOT_NAME, cmd);

                    L.PushCSharpClosure(LuaTinker.OnError, 0);
                    int errfunc = L.GetTop();

                    L.L_LoadString(code);

                    if (envTableIndex != 0)
                    {
                        _stackSize -= 1;
                        L.PushValue(envTableIndex);
                        L.SetUpvalue(-2, 1);		// 'loadstring' function
                    }


                    if (L.IsFunction(-1) && L.PCall(0, 1, errfunc) == ThreadStatus.LUA_OK)
                    {
                        if (L.IsTable(-1))
                        {
                            _ref = L.L_Ref(LuaDef.LUA_REGISTRYINDEX);
                        }
                    }

                    L.Remove(errfunc);
                }
                finally
                {
                    L.SetTop(top);
                }

                Validate();

            }

            public ILuaState LuaState { get { return L; } }

            ~Query()
            {
                Dispose(false);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (_disposed)
                    return;

                if (disposing)
                {
                    _tableObject = null;
                }

                if (L != null)
                {
                    if (_ref != 0)
                    {
                        L.L_Unref(LuaDef.LUA_REGISTRYINDEX, _ref);
                        _tableObject = null;
                        _ref = 0;
                    }
                }

                if (L != null)
                {
                    L.SetTop(_stackSize);
                    L = null;
                    _stackSize = 0;
                }

                _disposed = true;
            }

            public void Dispose()
            {
                if (!_disposed)
                {
                    Dispose(true);
                    GC.SuppressFinalize(this);
                }
            }

            public bool IsTable()
            {
                return Validate();
            }

            public LuaTinker.Table ToTable()
            {
                if (Validate())
                {
                    return new LuaTinker.Table(L, _tableIndex);
                }

                return null;
            }


            //Dataset validate flag, make sure there is a dataset in table
            public bool Validate()
            {
                if (_tableObject != null)
                {

                    if (_tableObject == L.ToObject(_tableIndex))
                    {
                        return true;
                    }

                    Int32 top = L.GetTop();
                    for (Int32 i = 1; i <= top; ++i)
                    {
                        if (_tableObject == L.ToObject(i))
                        {
                            _tableIndex = i;
                            return true;
                        }
                    }

                    _tableObject = null;
                    return false;
                }
                else if (_ref != 0)
                {
                    L.RawGetI(LuaDef.LUA_REGISTRYINDEX, _ref);
                    _tableIndex = L.GetTop();
                    _tableObject = L.ToObject(_tableIndex);

                    return L.IsTable(_tableIndex);
                }

                return false;
            }

            public Int32 RawGetInt(string key)
            {
                Validate();

                L.PushString(key);
                L.RawGet(_tableIndex);

                Int32 res = 0;

                if (!L.IsNil(-1))
                {
                    res = L.ToInteger(-1);
                }

                L.Pop(1);

                return res;
            }

            public Int32 GetInt(string key)
            {
                Validate();

                L.GetField(_tableIndex, key);

                Int32 res = 0;

                if (!L.IsNil(-1))
                {
                    res = L.ToInteger(-1);
                }

                L.Pop(1);

                return res;
            }


            public void RawGetField(String key)
            {
                L.PushString(key);
                L.RawGet(_tableIndex);
            }

            public void GetField(String key)
            {
                L.GetField(_tableIndex, key);
            }


            public string RawGetString(string key)
            {
                Validate();

                L.PushString(key);
                L.RawGet(_tableIndex);

                string res = string.Empty;

                if (!L.IsNil(-1))
                {
                    res = L.ToString(-1);
                }

                L.Pop(1);

                return res;
            }

            public string GetString(string key)
            {
                Validate();

                L.GetField(_tableIndex, key);

                string res = string.Empty;

                if (!L.IsNil(-1))
                {
                    res = L.ToString(-1);
                }

                L.Pop(1);

                return res;
            }

            public float RawGetFloat(string key)
            {
                Validate();

                L.PushString(key);
                L.RawGet(_tableIndex);

                float res = (float) L.ToNumber(-1);

                L.Pop(1);

                return res;
            }

            public float GetFloat(string key)
            {
                Validate();

                L.GetField(_tableIndex, key);

                float res = (float) L.ToNumber(-1);

                L.Pop(1);

                return res;
            }

            public double RawGetNumber(String key)
            {
                Validate();

                L.PushString(key);
                L.RawGet(_tableIndex);

                double d = L.ToNumber(-1);
                L.Pop(1);

                return d;
            }

            public double GetNumber(String key)
            {
                Validate();

                L.GetField(_tableIndex, key);

                double d = L.ToNumber(-1);
                L.Pop(1);

                return d;
            }


            public bool RawGetBoolean(String key)
            {
                Validate();

                L.PushString(key);
                L.RawGet(_tableIndex);

                bool result = L.ToBoolean(-1);
                L.Pop(1);

                return result;
            }

            public bool GetBoolean(String key)
            {
                Validate();

                L.GetField(_tableIndex, key);

                bool result = L.ToBoolean(-1);
                L.Pop(1);

                return result;
            }
        }

        public Query CreateQuery(Int32 tableIndex)
        {
            return new Query(L, tableIndex);
        }

        public Query CreateQuery(string cmd)
        {
            Int32 top = L.GetTop();

            CreateEnvTable(L);
            Int32 tableIndex = L.GetTop();

            try
            {
                Query res = new Query(L, cmd, tableIndex);
                return res;
            }
            catch (Exception e)
            {
                L.SetTop(top);
                ULDebug.Log(e.ToString());
            }

            return null;
        }


        public List<T> GetTableIValues<T>(string cmd)
        {
            List<T> res = new List<T>();

            using (Query q = CreateQuery(cmd))
            {
                if (q != null)
                {
                    if (L.IsTable(-1))
                    {


                        var n = L.RawLen(-1);
                        for (var i = 1; i <= n; ++i)
                        {
                            L.RawGetI(-1 , i);
                            res.Add(ULTinker.Pop<T>(L));
                        }
                    }
                    else
                    {
#if UNITY_EDITOR
                        ULDebug.LogWarningX(string.Format(">>LuaDatabase: \"{0}\"结果不是table", cmd));
#endif
                    }
                }
            }

            return res;
        }

        private List<string> _GetTableSKeys(Query q, bool sort = false, Comparison<string> pred = null, bool skipMetaKey = true)
        {
            List<string> res = new List<string>();
            if (q != null)
            {
                using (q)
                {
                    if (L.IsTable(-1))
                    {
                        L.PushNil();
                        while (L.Next(-2))
                        {
                            if (L.Type(-2) == LuaType.LUA_TSTRING)
                            {
                                string key = L.ToString(-2);
                                if ((!skipMetaKey) || key != LuaDatabase.DATASET_KEY_NAME)
                                    res.Add(key);
                            }
                            L.Pop(1);
                        }
                        L.Pop(1);

                    }
                    else
                    {
#if UNITY_EDITOR
                        ULDebug.LogWarningX(">>LuaDatabase: 结果不是table!");
#endif
                    }
                }
            }

            if (sort)
            {
                if (pred == null)
                    res.Sort();
                else
                    res.Sort(pred);
            }

            return res;

        }

        public List<string> GetTableSKeys(string cmd, bool sort = false, Comparison<string> pred = null, bool skipMetaKey = true)
        {
            Query q = CreateQuery(cmd);
            return _GetTableSKeys(q, sort, pred, skipMetaKey);
        }

        public List<string> GetDatasetSKeys(string name, bool sort = false, Comparison<string> pred = null, bool skipMetaKey = true)
        {
            Query q = CreateQuery(PushDataset(name));
            return _GetTableSKeys(q, sort, pred, skipMetaKey);
        }

        private List<double> _GetTableNKeys(Query q, bool sort = false, Comparison<double> pred = null)
        {
            List<double> res = new List<double>();

            if (q != null)
            {
                using (q)
                {
                    if (L.IsTable(-1))
                    {
                        L.PushNil();
                        while (L.Next(-2))
                        {
                            if (L.Type(-2) == LuaType.LUA_TNUMBER)
                            {
                                double key = L.ToNumber(-2);

                                res.Add(key);
                            }
                            L.Pop(1);
                        }
                        L.Pop(1);

                    }
                    else
                    {
#if UNITY_EDITOR
                        ULDebug.LogWarningX(">>LuaDatabase: 结果不是table!");
#endif
                    }
                }
            }

            if (sort)
            {
                if (pred == null)
                    res.Sort();
                else
                    res.Sort(pred);
            }

            return res;

        }

        public List<double> GetTableNKeys(string cmd, bool sort = false, Comparison<double> pred = null)
        {
            int top = L.GetTop();

            try
            {
                List<double> list = new List<double>();
                Query q = CreateQuery(cmd);
                return _GetTableNKeys(q, sort, pred);
            }
            finally
            {
                L.SetTop(top);
            }
        }

        public List<double> GetDatasetNKeys(string name, bool sort = false, Comparison<double> pred = null)
        {

            int top = L.GetTop();

            try
            {
                Query q = CreateQuery(PushDataset(name));
                return _GetTableNKeys(q, sort, pred);
            }
            finally
            {
                L.SetTop(top);
            }

        }

        public List<int> _GetTableIKeys(Query q, bool sort = false, Comparison<int> pred = null)
        {
            List<int> res = new List<int>();

            if (q != null)
            {
                using (q)
                {
                    if (L.IsTable(-1))
                    {
                        L.PushNil();
                        while (L.Next(-2))
                        {
                            if (L.Type(-2) == LuaType.LUA_TNUMBER)
                            {
                                double d = L.ToNumber(-2);
                                double f = Math.Floor(d);
                                if (d - f == 0)
                                {
                                    int key = (int) f;
                                    res.Add(key);
                                }
                            }
                            L.Pop(1);
                        }
                        L.Pop(1);

                    }
                    else{
#if UNITY_EDITOR
                        ULDebug.LogWarningX(">>LuaDatabase: 结果不是table!");
#endif
                    }
                }
            }

            if (sort)
            {
                if (pred == null)
                    res.Sort();
                else
                    res.Sort(pred);
            }

            return res;
        }

        public List<int> GetTableIKeys(string cmd, bool sort = false, Comparison<int> pred = null)
        {
            Query q = CreateQuery(cmd);
            return _GetTableIKeys(q, sort, pred);
        }

        public List<int> GetDatasetIKeys(string name, bool sort = false, Comparison<int> pred = null)
        {
            int top = L.GetTop();

            try
            {
                Query q = CreateQuery(PushDataset(name));
                return _GetTableIKeys(q, sort, pred);
            }
            finally
            {
                L.SetTop(top);
            }
        }


        /**
		* Equivalent to lua code for k, v in pairs(table) do ... end
		*/
        public static bool LuaTable_sForEach(ILuaState L, Action<ILuaState, string> loopBody)
        {
            if (L.IsTable(-1))
            {
                L.PushNil();
                while (L.Next(-2))
                {
                    if (L.Type(-2) == LuaType.LUA_TSTRING)
                    {
                        string key = L.ToString(-2);
                        if (key != DATASET_KEY_NAME)
                        {
                            Int32 top = L.GetTop();
                            try
                            {
                                loopBody(L, key);
                            }
                            finally
                            {
                                L.SetTop(top);
                            }
                        }
                    }
                    L.Pop(1);
                }
                L.Pop(1);

                return true;
            }

            return false;
        }

        public static bool LuaTable_iForEach(ILuaState L, Action<ILuaState, Int32> loopBody)
        {
            if (L.IsTable(-1))
            {
                L.PushNil();
                while (L.Next(-2))
                {

                    if (L.Type(-2) == LuaType.LUA_TNUMBER)
                    {
                        double d = L.ToNumber(-2);
                        double f = Math.Floor(d);
                        if (d - f == 0)
                        {
                            Int32 key = (Int32) f;

                            Int32 top = L.GetTop();
                            try
                            {
                                loopBody(L, key);
                            }
                            finally
                            {
                                L.SetTop(top);
                            }
                        }
                    }
                    L.Pop(1);
                }
                L.Pop(1);

                return true;
            }

            return false;
        }

        public static bool LuaTable_dForEach(ILuaState L, Action<ILuaState, double> loopBody)
        {
            if (L.IsTable(-1))
            {
                L.PushNil();
                while (L.Next(-2))
                {

                    if (L.Type(-2) == LuaType.LUA_TNUMBER)
                    {
                        double key = L.ToNumber(-2);

                        Int32 top = L.GetTop();
                        try
                        {
                            loopBody(L, key);
                        }
                        finally
                        {
                            L.SetTop(top);
                        }
                    }
                    L.Pop(1);
                }
                L.Pop(1);

                return true;
            }

            return false;
        }
        #endregion



        #region Loader/_G functions
        public bool IsLoaded(string name)
        {
            return IsLoaded(L, name);
        }

        private void _GetTableValue(int key, int top, ref bool tableFound)
        {
            L.PushInteger(key);
            L.GetTable(-2);
            if (!L.IsNil(-1))  // found?
            {
                L.Remove(-2);
                tableFound = true;
            }
        }

        private void _GetTableValue(string key, int top, ref bool tableFound)
        {
            L.PushString(key);
            L.GetTable(-2);
            if (!L.IsNil(-1))  // found?
            {
                L.Remove(-2);
                tableFound = true;
            }
        }


        public int PushDatasetValue(string name, int key)
        {
            return _PushDatasetValue(name, key);
        }

        public int PushDatasetValue(string name, string key)
        {
            if (string.IsNullOrEmpty(key))
                return 0;

            return _PushDatasetValue(name, 0, key);
        }

        public int PushDataset(string name)
        {
            bool tableFound = false;

            int top = L.GetTop();
            try
            {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1))
                {
                    L.GetField(-1, CACHE_NAME);

                    if (L.IsTable(-1))
                    {
                        L.Remove(-2);
                        L.GetField(-1, name);
                        {
                            if (L.IsTable(-1))
                            {
                                L.Remove(-2);

                                L.GetField(-1, DATASET_KEY_NAME);
                                string datasetName = L.ToString(-1);

                                if (datasetName == name)
                                {
                                    L.Remove(-1);
                                    tableFound = true;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                tableFound = tableFound && (L.GetTop() == (top + 1));
                if (!tableFound)
                {
                    L.SetTop(top);
                    L.PushNil();
                }
            }

            return (top + 1);
        }

        private int _PushDatasetValueXPath(string name, object[] path)
        {
            bool tableFound = false;

            int top = L.GetTop();
            try
            {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1))
                {
                    L.GetField(-1, CACHE_NAME);

                    if (L.IsTable(-1))
                    {
                        L.Remove(-2);
                        L.GetField(-1, name);
                        {
                            if (L.IsTable(-1))
                            {
                                L.Remove(-2);

                                L.GetField(-1, DATASET_KEY_NAME);
                                string datasetName = L.ToString(-1);

                                if (datasetName == name)
                                {
                                    L.Remove(-1);

                                    if (path != null)
                                    {
                                        for (int i = 0; i < path.Length; i++)
                                        {
                                            object element = path[i];
                                            if (element == null)
                                                break;

                                            string skey = null;
                                            int nkey = 0;
                                            try {
                                                if (element is string)
                                                    skey = (string)element;
                                                else
                                                {
                                                    nkey = (int)element;
                                                }

                                                if (string.IsNullOrEmpty(skey))
                                                {
                                                    _GetTableValue(nkey, top, ref tableFound);
                                                }
                                                else
                                                {
                                                    _GetTableValue(skey, top, ref tableFound);
                                                }
                                            }
                                            catch (Exception)
                                            {
                                            }

                                            if (!tableFound)
                                                break;

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                tableFound = tableFound && (L.GetTop() == (top + 1));
                if (!tableFound)
                {
                    L.SetTop(top);
                    L.PushNil();
                }
            }

            return (top + 1);
        }

        private int _PushDatasetValue(string name, int key, string skey = null)
        {
            bool tableFound = false;

            int top = L.GetTop();
            try
            {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1))
                {
                    L.GetField(-1, CACHE_NAME);

                    if (L.IsTable(-1))
                    {
                        L.Remove(-2);
                        L.GetField(-1, name);
                        {
                            if (L.IsTable(-1))
                            {
                                L.Remove(-2);

                                L.GetField(-1, DATASET_KEY_NAME);
                                string datasetName = L.ToString(-1);

                                if (datasetName == name)
                                {
                                    L.Remove(-1);

                                    if (string.IsNullOrEmpty(skey))
                                    {
                                        _GetTableValue(key, top, ref tableFound);
                                    }
                                    else
                                    {
                                        _GetTableValue(skey, top, ref tableFound);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                tableFound = tableFound && (L.GetTop() == (top + 1));
                if (!tableFound)
                {
                    L.SetTop(top);
                    L.PushNil();
                }
            }

            return (top + 1);
        }


        public List<string> GetAllLoadedDatasetNames()
        {
            return GetAllLoadedDatasetNames(L);
        }

        public bool Load(string name)
        {
            if (IsLoaded(name))
                return true;

            int top = L.GetTop();

            try
            {
                L.PushCSharpClosure(LuaTinker.OnError, 0);

                int errIndex = L.GetTop();
                LoadDataset(L, name);
                if (L.IsFunction(-1) && L.PCall(0, 1, errIndex) == ThreadStatus.LUA_OK)
                {

                    if (L.IsTable(-1))
                    {


                        int valueIndex = L.GetTop();
                        string[] namespaces = GetDatasetTableList(name);

                        PushNamespaceTable(L, namespaces, namespaces.Length - 1);
                        if (L.IsTable(-1))
                        {
                            L.PushValue(valueIndex);
                            L.SetField(-2, namespaces[namespaces.Length - 1]);
                        }

                        CacheLoadedDataset(L, name, valueIndex);

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LuaTinker.LogError("Database: load dataset failed: \"{0}:{1}\"", name, e.ToString());
            }
            finally
            {
                L.SetTop(top);
            }

            return false;
        }

        public bool Reload(string name)
        {
            Unload(name);
            return Load(name);
        }

        public bool Unload(string name)
        {
            return Unload(L, name);
        }

        public bool UnloadAll()
        { 
            return UnloadAll(L);
        }




        #endregion

        #region Database query/functions
        public T QueryValue<T>(string dataset, params object[] xpath)
        {
            _PushDatasetValueXPath(dataset, xpath);
            return LuaTinker.Pop<T>(L);
        }

        public T QueryValue<T>(string cmd)
        {
            Int32 top = L.GetTop();
            try
            {
                string code = string.Format("return {0}", cmd);
                int count = DoString(code, 1);
                if (count > 0)
                {
                    return LuaTinker.Pop<T>(L);
                }

                return default(T);
            }
            finally
            {
                L.SetTop(top);
            }
        }

        public T QueryStringValue<T>(string code)
        {
            Int32 top = L.GetTop();
            try
            {
                int count = DoString(code, 1);
                if (count > 0)
                {
                    return LuaTinker.Pop<T>(L);
                }

                return default(T);
            }
            finally
            {
                L.SetTop(top);
            }
        }

        public bool TryGetValue<T>(string cmd, out T value)
        {
            try
            {
                string code = string.Format("return {0}", cmd);

                int count = DoString(code, 1);
                if (count > 0)
                {
                    value = LuaTinker.Pop<T>(L);
                    return true;
                }

                value = default(T);
            }
            catch (Exception)
            {
                value = default(T);
            }

            return false;
        }

        public void PrintDataset(LuaTinker.Table table)
        {
            if (_PrintDataset)
            {
                _PrintDataset.Invoke<LuaTinker.Table>(table);
            } 
        }

        public bool WalkDataset_Default(LuaTinker.Table table, LuaTinker.Table visitor = null)
        {
            if (_WalkDataset_Default && table != null)
            {
                return _WalkDataset_Default.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table , visitor);
            }
            return false;
        }

        private static int _DoVisit(ILuaState L)
        {
            Delegate visitor = L.ToUserData(L.UpvalueIndex(1)) as Delegate;
            if (visitor != null)
            {
                System.Reflection.ParameterInfo[] parameters = visitor.Method.GetParameters();
                object ret = null;
                if (parameters.Length == 2)
                {
                    ret = visitor.DynamicInvoke(
                        LuaTinker.ReadObjectAsType(L, parameters[0].ParameterType, 1), 
                        LuaTinker.ReadObjectAsType(L, parameters[1].ParameterType, 2));
                }

                L.PushBoolean((ret != null && ret.GetType() == typeof(Boolean)) ? (Boolean)ret : false);
            }
            else{
                L.PushBoolean(false);
            }

            return 1;
        }

        public bool WalkDataset(LuaTinker.Table table, LuaTinker.Table visitor)
        {
            if (_WalkDataset && table != null && visitor != null)
            {
                return _WalkDataset.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor);
            }
            return false;
        }

        public bool WalkDataset(LuaTinker.Table table
            , CSharpFunctionDelegate _iVisit = null
            , CSharpFunctionDelegate _nVisit = null
            , CSharpFunctionDelegate _sVisit = null
            , CSharpFunctionDelegate _xVisit = null
            , bool recursive = true )
        {
            if (_WalkDataset && table != null)
            {

                LuaTinker.Table visitor = new LuaTinker.Table(L);
                visitor.Set("recursive", recursive);
                int visitorIndex = visitor.index;

                if (_iVisit != null)
                {
                    L.PushCSharpClosure(_iVisit, 0);
                    L.SetField(visitorIndex, "iVisit");
                }

                if (_nVisit != null)
                {
                    L.PushCSharpClosure(_nVisit, 0);
                    L.SetField(visitorIndex, "nVisit");
                }
                if (_sVisit != null)
                {
                    L.PushCSharpClosure(_sVisit, 0);
                    L.SetField(visitorIndex, "sVisit");
                }

                if (_xVisit != null)
                {
                    L.PushCSharpClosure(_xVisit, 0);
                    L.SetField(visitorIndex, "xVisit");
                }

                return _WalkDataset.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor);
            }
            return false;
        }

        public bool VisitDataset(LuaTinker.Table table
                                , Delegate _iVisit = null
                                , Delegate _nVisit = null
                                , Delegate _sVisit = null
                                , Delegate _xVisit = null
                                , bool recursive = true)
        {
            if (_WalkDataset && table != null)
            {

                LuaTinker.Table visitor = new LuaTinker.Table(L);
                visitor.Set("recursive", recursive);
                int visitorIndex = visitor.index;

                if (_iVisit != null)
                {
                    L.PushLightUserData(_iVisit);
                    L.PushCSharpClosure(_DoVisit, 1);
                    L.SetField(visitorIndex, "iVisit");
                }

                if (_nVisit != null)
                {
                    L.PushLightUserData(_nVisit);
                    L.PushCSharpClosure(_DoVisit, 1);
                    L.SetField(visitorIndex, "nVisit");
                }
                if (_sVisit != null)
                {
                    L.PushLightUserData(_sVisit);
                    L.PushCSharpClosure(_DoVisit, 1);
                    L.SetField(visitorIndex, "sVisit");
                }

                if (_xVisit != null)
                {
                    L.PushLightUserData(_xVisit);
                    L.PushCSharpClosure(_DoVisit, 1);
                    L.SetField(visitorIndex, "xVisit");
                }

                return _WalkDataset.RInvoke<bool, LuaTinker.Table, LuaTinker.Table>(table, visitor);
            }
            return false;
        }

        public string SerializeTable(LuaTinker.Table table, bool skipnewlines = false, bool campact = false)
        {
            LuaFunctor functor = _SerializeTable;
            string ret = string.Empty;
            if (functor != null && table != null)
            {
                ret = functor.RInvoke<string, LuaTinker.Table, bool, bool>(table,skipnewlines, campact);
            }
            
            ret = ret ?? string.Empty;
            return ret;

        }

        public LuaTable DeserializeTable(string table)
        {
            LuaFunctor functor = _DeserializeTable;
            LuaTable ret = null;
            if (functor != null && table != null)
            {
                ret = functor.RInvoke<LuaTable, string>(table);
            }

            return ret;

        }

        public void SetNumberSerializedFormat(string format)
        {
            LuaFunctor functor = _SetNumberSerializedFormat;

            if (functor != null && format != null)
            {
                functor.Invoke<string>(format);
            }
        }

        public int DoString(string cmd, Int32 rvalNum = -1, bool newEnv = true)
        {
            int top = L.GetTop();
            int n = 0;
            try
            {
                L.PushCSharpClosure(LuaTinker.OnError, 0);

                int errFunc = L.GetTop();

                if (L.L_LoadString(cmd) == ThreadStatus.LUA_OK)
                {
                    LuaType type = L.Type(-1);
                    if (L.IsFunction(-1))
                    {
                        int envTableIndex = 0;
                        if (newEnv)
                        {
                            CreateEnvTable(L);
                            envTableIndex = L.GetTop();
                            L.SetUpvalue(-2, 1);		// 'loadstring' function
                        }

                        int curTop = L.GetTop();
                        if (L.PCall(0, -1, errFunc) == ThreadStatus.LUA_OK)
                        {
                            int newTop = L.GetTop();
                            int pushTop = newTop - curTop + 1;
                            for (int i = top + 1; i <= newTop - pushTop; ++i)
                            {
                                L.Remove(top + 1);
                            }
                            top += pushTop;

                            if (rvalNum < 0)
                            {
                                n = pushTop;
                            }
                            else
                            {
                                n = rvalNum;
                            }
                            return pushTop;
                        }
                    }
                }
            }
            finally
            {
                L.SetTop(top);
            }

            return n;
        }
        #endregion




        #region static datatable functions

        #region library functions
        public static string FixSourceFileName(string fileName, out bool fromBin)
        {
            int idx = fileName.LastIndexOf('.');
            if (idx != -1)
            {
                string ext = fileName.Substring(idx + 1);
                if (ext.Equals("luac", StringComparison.CurrentCultureIgnoreCase))
                {
                    fromBin = true;
                    return fileName;
                }
            }

            StringBuilder sb = StringUtils.newStringBuilder;

            #region try binary lua file
            sb.Append(fileName);
            fromBin = true;
            sb.Append(".luac");
            string myName = sb.ToString();
            if (!DataBaseFile.Readable(myName))
            {
                #region try text lua file
                sb.Length = 0;
                sb.Append(fileName);
                fromBin = false;
                sb.Append(".lua");
                myName = sb.ToString();
                if (!DataBaseFile.Readable(myName))
                {
                    return string.Empty;
                }
                #endregion
            }
            #endregion
            return myName;
        }

        private static Int32 LoadDataset(ILuaState L, string filename)
        {
            filename = filename.Replace('.', Path.DirectorySeparatorChar);

            bool fromBin;
            string myName = FixSourceFileName(filename, out fromBin);

            ThreadStatus loadResult = fromBin ? LoadBinDBFileX(L, myName, null) : LoadDBFileX(L, myName, null);
            if (loadResult != ThreadStatus.LUA_OK)
                L.L_Error("error loading module {0} from file {1} :\n\t{2}", L.ToString(1), filename, L.ToString(-1));

            return 1;
        }

        private static bool CacheLoadedDataset(ILuaState L, string name, int datasetIndex)
        {
            if (!L.IsTable(datasetIndex))
                return false;
            L.GetGlobal(ROOT_NAME);
            if (!L.IsTable(-1))
            {
                L.Pop(1);
                return false;
            }
            L.L_GetSubTable(-1, CACHE_NAME);
            L.GetField(-1, name);
            if (L.IsNil(-1))
            {
                L.Pop(1);
                L.PushValue(datasetIndex);
                L.SetField(-2, name);                      // loaded[name] = dataset

                L.PushString(name);
                L.SetField(datasetIndex, DATASET_KEY_NAME);
                UniLua.LuaTable tbl = L.ToObject(datasetIndex) as UniLua.LuaTable;
                if (tbl != null)
                {
                    tbl.TrimExcess();
                }
            }
            else
            {
                L.Pop(1);
            }
            L.Pop(2);
            return true;
        }

        private static int MetaGet(ILuaState L)
        {
            string key = L.ToString(2);
            L.RawGet(1);
            if (L.IsNil(-1))
            {
                L.Pop(1);
                L.GetGlobal(key);
                if (L.IsNil(-1))
                {
                    LuaTinker.LogError("Get _G[\"{0}\"] value failed!", key);
                }
            }

            return 1;
        }

        private static int MetaSet(ILuaState L)
        {
            string key = L.ToString(2);
            string value = L.ToString(3);

            L.RawSet(-3);
            return 0;
        }

        private static void CreateEnvTable(ILuaState L)
        {
            L.NewTable();
            L.NewTable();
            L.PushCSharpClosure(MetaGet, 0);
            L.SetField(-2, "__index");
            L.PushCSharpClosure(MetaSet, 0);
            L.SetField(-2, "__newindex");
            L.SetMetaTable(-2);
        }
        #endregion


        #region Library helper functions
        private static string[] GetDatasetTableList(string name)
        {
            return name.Split(new char[1] { '.' });
        }

        private static bool TryPushNamespaceTable(ILuaState L, string[] namespaces, out Int32 tableIndex)
        {
            tableIndex = 0;
            Int32 top = L.GetTop();
            L.GetGlobal(ROOT_NAME);

            if (!L.IsTable(-1))
            {
                L.Pop(1);
                return false;
            }

            Int32 lastIndex = L.GetTop();

            for (int i = 1; i < namespaces.Length; ++i)
            {
                L.GetField(lastIndex, namespaces[i]);
                if (!L.IsTable(-1))
                {
                    lastIndex = 0;
                    break;
                }

                lastIndex = L.GetTop();
            }

            tableIndex = lastIndex;
            if (lastIndex != 0)
            {
                return true;
            }
            L.SetTop(top);
            return false;

        }

        private static Int32 PushNamespaceTable(ILuaState L, string[] namespaces, Int32 count = -1)
        {
            L.GetGlobal(ROOT_NAME);

            if (!L.IsTable(-1))
            {
                L.Pop(1);
                return 0;
            }

            Int32 lastIndex = L.GetTop();
            for (int i = 0; (i < namespaces.Length && (i < count || count < 0)); ++i)
            {
                L.GetField(lastIndex, namespaces[i]);
                if (!L.IsTable(-1))
                {
                    L.NewTable();
                    L.PushString(namespaces[i]);
                    L.PushValue(-2);
                    L.SetTable(lastIndex);
                }

                lastIndex = L.GetTop();
            }

            return lastIndex;
        }

        private static ThreadStatus LoadBinDBFileX(ILuaState L, string filename, string mode)
        {
            ThreadStatus status = ThreadStatus.LUA_OK;
            if (String.IsNullOrEmpty(filename))
            {
                return ThreadStatus.LUA_ERRFILE;
            }
            int top = L.GetTop() + 1;

            L.PushString("@" + filename);
            try
            {
                var loadInfo = DataBaseFile.OpenBinFile(filename);
                status = L.Load(loadInfo, L.ToString(-1), mode);
            }
            catch (LuaRuntimeException e)
            {
                L.PushString(String.Format("cannot open {0}: {1}", filename, e.Message));
                return ThreadStatus.LUA_ERRFILE;
            }

            L.Remove(top);

            return status;
        }

        private static ThreadStatus LoadDBFileX(ILuaState L, string filename, string mode)
        {
            ThreadStatus status = ThreadStatus.LUA_OK;
            if (String.IsNullOrEmpty(filename))
            {
                return ThreadStatus.LUA_ERRFILE;
            }

            int top = L.GetTop() + 1;

            L.PushString("@" + filename);

            try
            {
                using (var loadInfo = DataBaseFile.OpenFile(filename))
                {
                    status = L.Load(loadInfo, L.ToString(-1), mode);
                }
            }
            catch (LuaRuntimeException e)
            {
                L.PushString(String.Format("cannot open {0}: {1}", filename, e.Message));
                return ThreadStatus.LUA_ERRFILE;
            }
            L.Remove(top);

            return status;
        }


        private static bool Unload(ILuaState L, string name)
        {
            int top = 0;
            try
            {
                top = L.GetTop();
                if (!IsLoaded(L, name))
                {
                    return false;
                }

                L.GetGlobal(ROOT_NAME);

                if (!L.IsTable(-1))
                {
                    L.Pop(1);
                    return false;
                }

                L.L_GetSubTable(-1, CACHE_NAME);
                L.PushNil();
                L.SetField(-2, name);

                L.Pop(1);

                Int32 cachedTop = L.GetTop();

                Int32 tableIndex = L.GetTop();
                string[] namespaces = GetDatasetTableList(name);
                for (int i = 0; i < namespaces.Length; ++i)
                {
                    L.GetField(tableIndex, namespaces[i]);
                    if (L.IsTable(-1))
                    {
                        if (i == namespaces.Length - 1)
                        {
                            L.GetField(-1, DATASET_KEY_NAME);
                            string datasetName = L.ToString(-1);
                            L.Pop(1);

                            if (datasetName != name)
                                return false;
                        }

                        tableIndex = L.GetTop();
                    }
                    else{
                        L.Pop(1);
                    }
                }

                int chainLen = L.GetTop() - cachedTop;
                int namespaceTop = L.GetTop();

                if (chainLen > 0 && chainLen == namespaces.Length)
                {
                    int n = namespaces.Length - 1;
                    L.Pop(1);

                    for (int i = 0; i < 1; ++i)
                    {
                        string curName = namespaces[n--];
                        L.PushNil();
                        L.SetField(-2, curName);

                        if (i != chainLen - 1)
                            L.Pop(1);
                    }

                    return true;
                }
            }
            finally
            {
                L.SetTop(top);
            }
            return false;
        }

        private static bool UnloadAll(ILuaState L)
        {
            if (L != null)
            {
                List<string> loadedDatasets = GetAllLoadedDatasetNames(L);
                for (int i = 0; i < loadedDatasets.Count; ++i)
                {
                    Unload(L, loadedDatasets[i]);
                }

                return true;
            }

            return false;

        }

        private static bool IsLoaded(ILuaState L, string name)
        {
            int top = L.GetTop();
            try
            {
                L.GetGlobal(ROOT_NAME);
                if (L.IsTable(-1))
                {
                    L.L_GetSubTable(-1, CACHE_NAME);

                    if (L.IsTable(-1))
                    {
                        L.GetField(-1, name);
                        if (L.IsTable(-1))
                        {
                            return true;
                        }
                    }
                }
            }
            finally
            {
                L.SetTop(top);
            }
            return false;
        }

        private static List<string> GetAllLoadedDatasetNames(ILuaState L)
        {
            int top = L.GetTop();
            try
            {
                List<string> names = new List<string>();

                L.GetGlobal(ROOT_NAME);
                L.L_GetSubTable(-1, CACHE_NAME);
                L.PushNil();
                while (L.Next(-2))
                {
                    L.PushValue(-2);
                    string key = L.ToString(-1);
                    if (L.IsTable(-2) && L.IsString(-1))
                    {
                        names.Add(key);
                    }
                    L.Pop(2);
                }

                L.Pop(1);

                return names;
            }
            finally
            {
                L.SetTop(top);
            }

        }
        #endregion

        #region Library Functions
        private static int _Load(ILuaState L)
        {
            string name = L.L_CheckString(1);

            ULDebug.Log(string.Format("DatasetTool: load dataset: {0}", name));

            L.GetGlobal(ROOT_NAME);
            if (L.IsTable(-1))
            {
                L.L_GetSubTable(-1, CACHE_NAME);
                if (L.IsTable(-1))
                {
                    L.GetField(-1 , name);
                    if (L.IsTable(-1)){
                        return 1;
                    }
                }

            }


            try
            {
                L.PushCSharpClosure(LuaTinker.OnError, 0);
                int errIndex = L.GetTop();
                LoadDataset(L, name);

                if (L.IsFunction(-1) && L.PCall(0, 1, errIndex) == ThreadStatus.LUA_OK)
                {
                    if (L.IsTable(-1))
                    {
                        int valueIndex = L.GetTop();
                        string[] namespaces = GetDatasetTableList(name);

                        PushNamespaceTable(L, namespaces, namespaces.Length - 1);

                        if (L.IsTable(-1))
                        {
                            L.PushValue(valueIndex);
                            L.SetField(-2, namespaces[namespaces.Length - 1]);
                        }

                        CacheLoadedDataset(L, name, valueIndex);

                        ULDebug.Log(string.Format(">>DatasetTool: load dataset: {0} succeeded!", name));
                        L.PushValue(valueIndex);
                        return 1;
                    }
                }

            }
            catch (Exception e)
            {
                LuaTinker.LogError("Database: load dataset failed: \"{0}\", exception: {1}", name, e.ToString());
            }

            return 0;
        }

        private static int _Unload(ILuaState L)
        {
            string name = L.L_CheckString(1);

            bool result = Unload(L, name);
            L.PushBoolean(result);

            return 1;

        }

        private static int _UnloadAll(ILuaState L)
        {
            bool result = UnloadAll(L);
            L.PushBoolean(result);

            return 1;
        }

        private static Int32 OpenLib(ILuaState lua)
        {
            NameFuncPair[] libFuncs = new NameFuncPair[]
            {
                new NameFuncPair("Load", _Load)
                , new NameFuncPair("Unload", _Unload)
                , new NameFuncPair("UnloadAll", _UnloadAll)
            };

            lua.L_NewLib(libFuncs);
            return 1;
        }
        #endregion

        #endregion
    }

}
