/// <summary>
/// Cool-down keys of UI buttons for OperateCD.
/// </summary>
public class UIOpCdLogAssist
{
    public enum ButtonOpType
    {
        Role
    }
}
