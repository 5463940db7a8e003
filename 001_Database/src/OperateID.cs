/// <summary>
/// Cool-down keys of OperateCD (a byte each). Levelling a pet up is OperateCD.OperateCode's
/// PET_UPGRADE; the keys OperateCode does not name follow after its last (17).
/// </summary>
public static class OperateID
{
    public const byte PetLevelUp = (byte)OperateCD.OperateCode.PET_UPGRADE;
    public const byte MainPanelOnClickSystemBtn = 18;
}
