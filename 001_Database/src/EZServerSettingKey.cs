/// <summary>
/// Keys of the server settings (GameSettingData); the login days are PlayerVarReadOnly_AccLoginDayAll, the key ThirtyDaysLandingManager reads.
/// </summary>
public enum EZServerSettingKey
{
    TOTAL_LOGIN_DAYS = 25021,
}
