namespace HUDSys
{
/// <summary>
/// HUD元素: the pieces inside a HUD unit that a value is written to (a label, a sprite, a bar).
/// </summary>
public enum eHUDElement : int
{
    nameplate = 0,
    title,
    /// <summary>HUDManager.SetTitle's name for the title element (the same element).</summary>
    Title = title,
    guildName,
    bloodBar,
    skinBar,
    HUDPic,
    Combat,
    eHUDElement_Dialogue,
    eHUDElement_Pliz,
}
}
