/*
 * Attaches the main camera to a named child bone so it follows that bone's animation, and creates
 * a camera if none is tagged main. Start attaches to strCameraRoot, and SetCameraRoot can later
 * move the camera to another child by name.
 */
using UnityEngine;

public class OperaAnimationEvent : MonoBehaviour {

    public string strCameraRoot = "camera_01";

    Transform transCamera = null;

    void Start()
    {
        Camera mainCamera = Camera.main;
        if (mainCamera == null)
        {
            GameObject cameraObj = new GameObject("OperaCamera");
            mainCamera = cameraObj.AddComponent<Camera>();
			cameraObj.AddComponent<CameraViewPortRect>();
        }

        transCamera = mainCamera.transform;

        // transform.Find matches a direct child name or a slash-separated path, not deeper
        // descendants by bare name.
        Transform transParent = transform.Find(strCameraRoot);
        if (transParent == null)
        {
            Debug.LogError("设置的摄像机根骨骼未找到：" + strCameraRoot);
            // If the bone is missing, the camera keeps its current parent and pose.
            return;
        }

        // Zeroing the local transform places the camera exactly on the bone with its orientation
        // and unit scale.
        transCamera.parent = transParent;
        transCamera.localPosition = Vector3.zero;
        transCamera.localRotation = Quaternion.identity;
        transCamera.localScale = Vector3.one;
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    void PlayAnimation(string parameter)
    {

    }

    /// <summary>
    /// 播放音乐
    /// </summary>
    void PlayMusic(string parameter)
    {

    }

    /// <summary>
    /// 停止音乐
    /// </summary>
    void StopMusic(string parameter)
    {

    }

    /// <summary>
    /// 屏蔽卷动，恢复卷动
    /// </summary>
    void FadeScreen(int type)
    {

    }

    /// <summary>
    /// 设置摄像机根节点骨骼名称
    /// </summary>
    void SetCameraRoot(string parameter)
    {
        Debug.LogError(111);

        // transCamera is set only in Start, so calls before Start do nothing.
        if (transCamera == null)
        {
            return;
        }
        Transform transParent = transform.Find(parameter);
        if (transParent == null)
        {
            Debug.LogError("SetCameraRoot骨骼未找到：" + parameter);
            return;
        }

        transCamera.parent = transParent;
        transCamera.localPosition = Vector3.zero;
        transCamera.localRotation = Quaternion.identity;
        transCamera.localScale = Vector3.one;
    }
}
