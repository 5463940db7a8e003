/// <summary>
/// 剧情播放回调
/// </summary>
public delegate void CinemaPlay(int cinemaid, bool startOrOver);
