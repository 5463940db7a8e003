using UnityEngine;

/// <summary>
/// A camera path of MoveCameraByPath: an iTween path with the time the camera takes along it and
/// whether the camera faces its travel on it.
/// </summary>
public class iTweenPathEX : iTweenPath
{
    /// <summary>
    /// Seconds to travel the whole path.
    /// </summary>
    public float totalePlayTime = 1f;
    public bool adjustViewDirAuto = false;
}
