/// <summary>
/// 地图缩放改变回调
/// </summary>
public delegate void ScaleChange(float scale);
