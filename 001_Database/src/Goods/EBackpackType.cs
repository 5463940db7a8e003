namespace Goods
{
    /// <summary>
    /// What BackpackInfoManager.GetItemNum counts: Main (1) reads money from the role's
    /// properties.
    /// </summary>
    public enum EBackpackType
    {
        Main = 1,
    }
}
