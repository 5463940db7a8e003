namespace MountAndPet
{
    /// <summary>
    /// Where BackpackInfoManager.GetItemNum counts.
    /// </summary>
    public static class Pkg
    {
        /// <summary>
        /// Type 1 is the currencies; any other type counts the items in the bags.
        /// </summary>
        public static class EPackageType
        {
            public const int Main = 0;
            public const int Currency = 1;
        }
    }
}
