    /// <summary>
    /// Server states with implicit values 0 (UnCheckPass) through 5 (SpecCanVisable).
    /// </summary>
    public enum GameServer_State
    {
        GameServer_State_UnCheckPass,
        GameServer_State_CheckPass,
        GameServer_State_Running,
        GameServer_State_ForbidLogin,
        GameServer_State_Closed,
        GameServer_State_SpecCanVisable,//仅白名单可见
    }
