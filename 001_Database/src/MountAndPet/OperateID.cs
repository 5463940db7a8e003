namespace MountAndPet
{
    /// <summary>
    /// Operations with a cool-down (OperateCD takes the byte). No message or table here gives the numbers: the names in plain order.
    /// </summary>
    public static class OperateID
    {
        public const byte PetLevelUp = 0;
        public const byte MainPanelOnClickSystemBtn = 1;
    }
}
