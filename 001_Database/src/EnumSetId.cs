/// <summary>
/// Indexes of the server's switch settings (GameSettingData). No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum EnumSetId
{
    BTN_INFO,
}
