namespace ImproveFoece
{
    /// <summary>
    /// Pages of the become-stronger panel a menu jump opens: levelling up is the exp page.
    /// </summary>
    public enum ImproveIndex
    {
        Up_Level = ImproveForcePanel.PageType.GetExp,
    }
}
