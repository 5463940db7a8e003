-- Greenfield's own script, run when the local player has loaded on the map.
local Debug = LuaTinker.DefineClass("UnityEngine.Debug")
LuaTinker.RegSMethod(Debug, "void Log(object)")
Debug.Log("Greenfield script: the fields are quiet today.")
