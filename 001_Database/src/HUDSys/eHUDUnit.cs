namespace HUDSys
{
/// <summary>
/// HUD单位类型: the kinds of parts a head-up display is made of; a HUDTemplate names the kind
/// it builds.
/// </summary>
public enum eHUDUnit : int
{
    HUD_Unit_NULL = 0,
    Root,
    Name,
    Title,
    Talk,
    DialogBox,
    Combat,
    CombatStreamer,
    AcceptTeamName,
    BossName,
    Hp,
    HpLine,
    Mp,
    MpLine,
    Pliz,
    VFX,
    HUD_Unit_Vfx,
    HUD_Unit_Family,
    WorldWarBuff,
}
}
