/// <summary>
/// 点击选择回调
/// </summary>
public delegate void OnClickSelect(int Index, UnityEngine.GameObject obj);
