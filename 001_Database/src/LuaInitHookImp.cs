/*
 * Lua start-up hook; it only initialises the NGUI Lua bindings and ignores the state argument.
 */
using Common.GameManager;
using PelnoTra;
using Network;
using Network.Messages;
using PelroTo;

using JsonFx;
using JsonFx.Json;

public class LuaInitHookImp
{
  public static void DoLuaInit(UniLua.ILuaState L)
  {
    NGUIExt.NGUIForLua.Initialize();
  }
}
