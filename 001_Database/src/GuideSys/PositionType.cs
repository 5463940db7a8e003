namespace GuideSys
{
    /// <summary>
    /// Where a guide arrow sits around its target, as the guide config numbers it: centre, the
    /// top row (left, centre, right), the middle row's left and right, the bottom row.
    /// </summary>
    public enum PositionType
    {
        c,
        lt,
        ct,
        rt,
        cl,
        centerRight,
        lb,
        cb,
        rb
    }
}
