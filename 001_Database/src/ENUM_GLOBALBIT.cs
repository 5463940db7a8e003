/// <summary>
/// Indexes of the server's global switch bits (GameSettingData). No message or table here gives
/// the numbers: the names in plain order.
/// </summary>
public static class ENUM_GLOBALBIT
{
    public const uint Available_Floating = 0;
}
