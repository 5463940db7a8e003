/// <summary>
/// Keys of the server settings (GameSettingData). No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum EZServerSettingKey
{
    TOTAL_LOGIN_DAYS,
}
