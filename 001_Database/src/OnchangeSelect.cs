/// <summary>
/// 选择改变回调
/// </summary>
public delegate void OnchangeSelect(int Index, UnityEngine.GameObject obj);
