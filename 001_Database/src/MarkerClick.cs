/// <summary>
/// 地图角色标记点击回调
/// </summary>
public delegate void MarkerClick(string name);
