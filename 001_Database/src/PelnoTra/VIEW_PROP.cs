namespace PelnoTra
{
    /// <summary>
    /// 视角设置：the names of the view settings kept in PlayerPrefs.
    /// </summary>
    public enum VIEW_PROP
    {
        VerticalView,
    }
}
