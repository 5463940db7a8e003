namespace MountAndPet
{
    /// <summary>
    /// Cool-down keys (OperateCD) of the pet panels. They follow after OperateCD.OperateCode's
    /// keys and OperateID's, so no two operations share a cool-down.
    /// </summary>
    public enum OpCdType
    {
        RidePet = 19,
    }
}
