/// <summary>
/// 模型显示回调
/// </summary>
public delegate void ShowIsmodel(bool isshow);
