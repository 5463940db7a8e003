/*
 * Fits the Camera on this object to ScreenTool's 16:9 viewport at wake and whenever ScreenTool
 * recomputes the layout, until the object is destroyed.
 */
using UnityEngine;

/// <summary>
/// 刘海屏黑边处理
/// </summary>
public class CameraViewPortRect : MonoBehaviour {
    private void Awake()
    {
        Camera camere = transform.GetComponent<Camera>();
        if (camere != null)
        {
            // The rect is set before subscribing, so an initialization triggered here does not
            // call this component back.
            ScreenTool.SetCameraRect(camere);
            ScreenTool.OnScreenChanged += ChangeCallBack;
        }
    }
    private void ChangeCallBack()
    {
        Camera camere = transform.GetComponent<Camera>();
        if (camere != null)
        {
            ScreenTool.SetCameraRect(camere);
        }
    }
    private void OnDestroy()
    {
        ScreenTool.OnScreenChanged -= ChangeCallBack;
    }
}
