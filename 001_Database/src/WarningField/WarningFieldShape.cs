namespace WarningField
{
    /// <summary>
    /// 预警区域的形状类型
    /// </summary>
    public enum WarningFieldShape
    {
        /// <summary>
        /// None is zero and therefore the default shape.
        /// </summary>
        None,//无
        CircleFrame,//空心圆
        CenterCircleFrame,//有中心点的空心圆
        RectangleFrame,//矩形框(用于做为线的形状, 线的宽度以线的长度为基础减少十分之一)
        SectorFrame,//扇形
        CrossRect,//十字形
    }
}
