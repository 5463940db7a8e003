// Stand-in for UniLua's ILuaState: the Lua C API in C# form (a value stack and functions that
// act on it), with only the members the project's files call. LuaState implements it.
namespace UniLua
{
    public interface ILuaState
    {
        ThreadStatus Status { get; }

        int GetTop();
        void SetTop(int index);
        void Pop(int n);
        void PushValue(int index);
        void Remove(int index);
        void Insert(int index);
        void Replace(int index);

        LuaType Type(int index);
        bool IsNil(int index);
        bool IsTable(int index);
        bool IsFunction(int index);
        bool IsString(int index);

        string ToString(int index);
        double ToNumber(int index);
        int ToInteger(int index);
        uint ToUnsigned(int index);
        ulong ToUInt64(int index);
        bool ToBoolean(int index);
        object ToUserData(int index);
        object ToObject(int index);

        void PushNil();
        void PushBoolean(bool b);
        void PushInteger(int n);
        void PushUnsigned(uint n);
        void PushUInt64(ulong n);
        void PushNumber(double n);
        void PushString(string s);
        void PushLightUserData(object o);
        void PushCSharpFunction(CSharpFunctionDelegate f);
        void PushCSharpClosure(CSharpFunctionDelegate f, int n);

        void NewTable();
        void GetTable(int index);
        void SetTable(int index);
        void GetField(int index, string key);
        void SetField(int index, string key);
        void GetGlobal(string name);
        void SetGlobal(string name);
        void RawGet(int index);
        void RawSet(int index);
        void RawGetI(int index, int n);
        void RawSetI(int index, int n);
        int RawLen(int index);
        bool Next(int index);
        bool GetMetaTable(int index);
        void SetMetaTable(int index);

        int UpvalueIndex(int i);
        string GetUpvalue(int funcIndex, int n);
        string SetUpvalue(int funcIndex, int n);

        void Call(int numArgs, int numResults);
        ThreadStatus PCall(int numArgs, int numResults, int errFunc);
        ThreadStatus PCallK(int numArgs, int numResults, int errFunc, int context, CSharpFunctionDelegate continueFunc);
        int YieldK(int numResults, int context, CSharpFunctionDelegate continueFunc);
        ThreadStatus GetContext(out int context);
        ILuaState NewThread();
        ThreadStatus Resume(ILuaState from, int numArgs);
        int Error();
        bool GetStack(int level, LuaDebug ar);

        ThreadStatus Load(ILoadInfo loadInfo, string name, string mode);
        ThreadStatus L_LoadString(string s);
        ThreadStatus L_LoadFile(string filename);
        int L_Error(string format, params object[] args);
        string L_CheckString(int index);
        string L_ToString(int index);
        int L_Len(int index);
        int L_Ref(int t);
        void L_Unref(int t, int reference);
        bool L_GetSubTable(int index, string fname);
        void L_NewLib(NameFuncPair[] define);
        void L_RequireF(string moduleName, CSharpFunctionDelegate openFunc, bool global);
        void L_OpenLibs();
    }

    public static class LuaAPI
    {
        public static ILuaState NewState()
        {
            return new LuaState();
        }
    }
}
