/// <summary>
/// Server setting indexes by area.
/// </summary>
public static class SettingDefine
{
    /// <summary>
    /// Indexes of the panels' switch settings (GameSettingData). No message or table here gives
    /// the numbers: the names in plain order.
    /// </summary>
    public enum PanelSettings
    {
        BESHOW_EQUIPSTAR,
    }
}
