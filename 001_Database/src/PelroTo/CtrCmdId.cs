namespace PelroTo
{
    /// <summary>
    /// Control command ids that are not action ids of their own; they share ActionCmdId's numbers.
    /// </summary>
    public enum CtrCmdId
    {
        UnDefine = (int)ActionCmdId.UnDefine,
        Stop = (int)ActionCmdId.MoveStop,
    }
}
