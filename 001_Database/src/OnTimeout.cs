/// <summary>
/// 超时回调
/// </summary>
public delegate void OnTimeout();
