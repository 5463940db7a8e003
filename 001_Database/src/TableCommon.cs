/// <summary>
/// Indexes shared by the tables and the server settings.
/// </summary>
public static class TableCommon
{
    /// <summary>
    /// Indexes of the server's switch settings (GameSettingData). No message or table here gives
    /// the numbers: the names in plain order.
    /// </summary>
    public enum EGameSetting
    {
        ForbidExchangeCode,
    }
}
