using UniLua;

namespace UniLuax
{
    /// <summary>
    /// Runs the game's own setup of a new Lua state, after the libraries and the global API are
    /// registered.
    /// </summary>
    public static class LuaInitHook
    {
        public static void DoInitialize(ILuaState L)
        {
            LuaInitHookImp.DoLuaInit(L);
        }
    }
}
