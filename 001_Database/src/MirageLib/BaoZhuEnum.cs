namespace MirageLib
{
    /// <summary>
    /// Drop effect kinds of the item and equipment tables' baozhu column; 0 is an item without one.
    /// </summary>
    public enum BaoZhuEnum
    {
        BZ_Null = 0,
    }
}
