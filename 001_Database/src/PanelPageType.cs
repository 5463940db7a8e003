/// <summary>
/// 面板页类型
/// </summary>
public enum PanelPageType
{
    /// <summary>
    /// Real page types start above 100.
    /// </summary>
    PanelPageTypeStart = 100,
    DarkLand = 101,
    PetLand = 102,
}
