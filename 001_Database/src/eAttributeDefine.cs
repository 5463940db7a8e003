/// <summary>
/// Special reward kinds of the task table (reward_spcials first value). No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum eAttributeDefine
{
    guildmoney,
}
