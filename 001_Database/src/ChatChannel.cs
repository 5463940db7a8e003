public enum ChatChannel
{
    /// <summary>
    /// NONE is -1 so it can never match a real channel index.
    /// </summary>
    NONE    = -1,
    ALL     = 0,//全部
    WORLD,//            1 //世界
    PRIVATE,//           2 //私聊
    TEAM,//             3 //组队
    CLIQUE,//           4 //帮会
    LABA,//             5 //大喇叭
    SYSTEM,//           6 //系统
    /// <summary>
    /// END falls at 7, the same value as COUNT; CONSOLE is outside the range.
    /// </summary>
    END,
    COUNT           = 7,
    CONSOLE         = 8,//请帮我打印一下控制台的命令,GM专用
    CURRENT         = 9,
    C_TMP           = 10,
    GM              = 11,
}
