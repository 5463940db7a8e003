/// <summary>
/// 图集配置文件数据
/// </summary>
public enum ImageConfigData
{
    /// <summary>
    /// Count is 3 and gives the number of fields.
    /// </summary>
    OriginFile,//原图片的相对路径
    Width,//宽度
    Height,//高度
    Count
}
