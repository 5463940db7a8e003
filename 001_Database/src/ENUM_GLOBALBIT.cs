/// <summary>
/// Indexes of the server's global switch bits (GameSettingData), as GameSettingData.GameSettingType
/// numbers them.
/// </summary>
public static class ENUM_GLOBALBIT
{
    public const uint Available_Floating = (uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_Floating;
}
