/// <summary>
/// 游戏状态Id。
/// </summary>
public enum GameStateId : int
{
    /// <summary>
    /// 无游戏状态。
    /// </summary>
    None = -1,

    /// <summary>
    /// 缺省游戏状态，用于防御非法状态设置，如果设置该状态则会产生异常。
    /// </summary>
    Default = 0,

    /// <summary>
    /// 游戏更新状态。
    /// </summary>
    GameUpdate = 0,

    /// <summary>
    /// 登陆
    /// </summary>
    Login = 1,

    /// <summary>
    /// 创建角色。
    /// </summary>
    CreatePlayer = 2,

    /// <summary>
    /// 选择角色。
    /// </summary>
    SelectPlayer = 3,

    /// <summary>
    /// 场景读取。
    /// </summary>
    SceneLoading = 4,

    /// <summary>
    /// 同一个资源Level之间的切换加载。会保留原有的一些数据。
    /// </summary>
    SameResSceneLoading = 5,

    /// <summary>
    /// 在世界（游戏场景）。
    /// </summary>
    World = 6,

    /// <summary>
    /// Count (8) stays one past the last real state, so a new state takes 7 or moves Count up.
    /// </summary>
    Reservered = 7,

    /// <summary>
    /// 最大游戏状态码，用于防御非法状态设置，如果设置该状态则会产生异常。
    /// </summary>
    Count = 8,
};
