namespace GameCmd
{
    /// <summary>
    /// The daily panel's tab indexes (NewDailyPanel.OpenByConfId): YBLD is the regular daily list.
    /// </summary>
    public static class DailyConfIndex
    {
        public const int YBLD = 0;
    }
}
