/*
 * Presents a popup for choosing among three camera views and remembers the choice under the
 * PlayerPrefs key "ViewType". On confirm, it writes default sensitivities from the camera config
 * (and, for 3D+, a camera distance), then asks the camera control to reset. The panel grows in
 * with a two-stage TweenScale and shrinks out before closing, at which point the callback passed
 * to Open runs once. Open refuses to run while OpenCount is above zero.
 */
using UnityEngine;
using System;
using Network;
using Common;
using Locale;
using GameLogic;
using Network.Messages;
using PelnoTra;
using Database;

#pragma warning disable 0219

public class SetViewPanel : UIScene
{
    /// <summary>
    /// Counts successful Open calls; while it is above zero, Open returns null without touching the
    /// stored callback.
    /// </summary>
    public static uint OpenCount = 0;
    private ViewType m_CurrentView = ViewType.VIEW_3D;

    private Transform offect;
    private Transform m_ViewGrid;
    private GameObject m_SureBtn;
    private Transform m_View2D;
    private UITexture m_View2DTex;
    private Transform m_View3D;
    private UITexture m_View3DTex;
    private Transform m_View3DX;
    private UITexture m_View3DXTex;
    private TweenScale m_TweenScale;

    private bool isplayed = false;

    /// <summary>
    /// Static so that the instance method Close can reach the callback handed to the static Open;
    /// it is cleared after one call.
    /// </summary>
    private static Action m_CloseAction;

    static public SetViewPanel Open(Action action = null)
    {
        if (OpenCount > 0)
            return null;

        m_CloseAction = action;
        SetViewPanel scene = UIManager.Instance.FindUISceneByType<SetViewPanel>(true);
        if (scene != null)
            scene._rootGameObject.SetActive(true);
        else
            scene = UIManager.Instance.OpenScene<SetViewPanel>("UI/Panel/SetViewPanel/SetViewPanel", true, true);
        OpenCount++;
        return scene;
    }

    private void Close()
    {
        SetViewPanel scene = UIManager.Instance.FindUISceneByType<SetViewPanel>();
        if (scene != null)
            UIManager.Instance.CloseScene(scene);
        if (m_CloseAction != null)
            m_CloseAction();
        m_CloseAction = null;
    }

    public override UISceneType sceneType { get { return UISceneType.PopUp; } }

    protected override void OnUIResLoaded()
    {
        // Reads the saved view, using the stored value 2 when none exists; this replaces the
        // field's initial VIEW_3D.
        m_CurrentView = (ViewType)PlayerPrefs.GetInt("ViewType", 2);

        offect = _rootTransform.FindChild("Anchor/Offect");
        m_TweenScale = offect.GetComponent<TweenScale>();
        m_ViewGrid = offect.FindChild("ViewGrid");
        m_SureBtn = offect.FindChild("SureBtn").gameObject;

        m_View2D = m_ViewGrid.Find("View_0");
        m_View2DTex = m_View2D.FindChild("Texture").GetComponent<UITexture>();
        m_View3D = m_ViewGrid.Find("View_1");
        m_View3DTex = m_View3D.FindChild("Texture").GetComponent<UITexture>();
        m_View3DX = m_ViewGrid.Find("View_2");
        m_View3DXTex = m_View3DX.FindChild("Texture").GetComponent<UITexture>();

        LoadTexture(m_View2DTex, "Textures/UI/Base_Bg_72");
        LoadTexture(m_View3DTex, "Textures/UI/Base_Bg_73");
        LoadTexture(m_View3DXTex, "Textures/UI/Base_Bg_74");

        InitEvent();
    }

    void InitEvent()
    {
        // Each toggle carries its ViewType as parameter, so the single handler OnClickView can
        // record which one was clicked.
        UIEventListener.Get(m_View2D.gameObject).parameter = ViewType.VIEW_2D;
        UIEventListener.Get(m_View2D.gameObject).onClick += OnClickView;

        UIEventListener.Get(m_View3D.gameObject).parameter = ViewType.VIEW_3D;
        UIEventListener.Get(m_View3D.gameObject).onClick += OnClickView;

        UIEventListener.Get(m_View3DX.gameObject).parameter = ViewType.VIEW_3D_PLUS;
        UIEventListener.Get(m_View3DX.gameObject).onClick += OnClickView;

        // Marks the toggle of the saved view as the one initially checked.
        switch (m_CurrentView)
        {
            case ViewType.VIEW_2D:
                m_View2D.GetComponent<UIToggle>().startsActive = true;
                break;
            case ViewType.VIEW_3D:
                m_View3D.GetComponent<UIToggle>().startsActive = true;
                break;
            case ViewType.VIEW_3D_PLUS:
                m_View3DX.GetComponent<UIToggle>().startsActive = true;
                break;
        }

        UIEventListener.Get(m_SureBtn).onClick += OnClickSure;

        // Earlier handlers are cleared so that only the two added here react to the opening tween.
        m_TweenScale.onFinished.Clear();
        EventDelegate.Add(m_TweenScale.onFinished, () =>
        {
            if (m_TweenScale.direction == AnimationOrTween.Direction.Reverse)
                Close();
        });

        // On the first forward finish, the tween continues from where it stopped to full size over
        // 0.13s and replays, and isplayed keeps this from repeating. Later forward finishes only
        // set a 0.8-to-1 scale over 0.15s for the next play.
        EventDelegate.Add(m_TweenScale.onFinished, () =>
        {
            if (m_TweenScale.direction == AnimationOrTween.Direction.Forward && isplayed)
            {
                m_TweenScale.from = new Vector3(0.8f, 0.8f, 0.8f);
                m_TweenScale.to = Vector3.one;
                m_TweenScale.duration = 0.15f;
            }

            if (m_TweenScale.direction == AnimationOrTween.Direction.Forward && !isplayed)
            {
                m_TweenScale.from = m_TweenScale.to; m_TweenScale.to = Vector3.one;
                m_TweenScale.duration = 0.13f;

                m_TweenScale.ResetToBeginning();
                m_TweenScale.PlayForward();

                isplayed = true;
            }
        });

        m_TweenScale.PlayForward();
    }

    void OnClickView(GameObject go)
    {
        // Only records the choice; nothing is saved until the confirm button is pressed.
        m_CurrentView = (ViewType)(UIEventListener.Get(go).parameter);
    }

    void OnClickSure(GameObject go)
    {
        PlayerPrefs.SetInt("ViewType", (int)m_CurrentView);
        float[] defSensitivity, defDistance;
        switch (m_CurrentView)
        {
            case ViewType.VIEW_3D:
                Cfgcamera_setting camerSetting = Cfgcamera_setting.Get((int)m_CurrentView);

                defSensitivity = camerSetting.operation_sensitivity;
                // Lerp between elements 2 and 1 at 0.5 is their midpoint, for example 4 and 2 give
                // 3; the config arrays need at least three entries.
                float _opeSensitivity = Mathf.Lerp(defSensitivity[2], defSensitivity[1], 0.5f);
                PlayerPrefs.SetFloat("3DTransSensitivity", _opeSensitivity);

                defSensitivity = camerSetting.lens_following_sensitivity;
                float _folSensitivity = Mathf.Lerp(defSensitivity[2], defSensitivity[1], 0.5f);
                PlayerPrefs.SetFloat("3DFollowSensitivity", _folSensitivity);
                break;
            case ViewType.VIEW_3D_PLUS:
                Cfgcamera_setting camerSetting1 = Cfgcamera_setting.Get((int)m_CurrentView);
                defSensitivity = camerSetting1.operation_sensitivity;
                float _opeSensitivity1 = Mathf.Lerp(defSensitivity[2], defSensitivity[1], 0.5f);
                PlayerPrefs.SetFloat("3D+TransSensitivity", _opeSensitivity1);

                defSensitivity = camerSetting1.lens_following_sensitivity;
                float _folSensitivity1 = Mathf.Lerp(defSensitivity[2], defSensitivity[1], 0.5f);
                PlayerPrefs.SetFloat("3D+FollowSensitivity", _folSensitivity1);

                defDistance = camerSetting1.distance;
                float cameraDistance = Mathf.Lerp(defDistance[2], defDistance[1], 0.5f);
                PlayerPrefs.SetFloat("3D+CameraDistance", cameraDistance);

                // 3D+ also stores VerticalView as 1, while 2D writes nothing beyond ViewType.
                PlayerPrefs.SetInt("VerticalView", 1);
                break;
            case ViewType.VIEW_2D:
                break;
        }
        
        // After the new values are stored, the current camera control, when one exists, is asked
        // to reset its view settings.
        CameraControl cameraCtrl = PelnoTra.Scene.GetCameraControl();
        if (cameraCtrl != null)
            cameraCtrl.ResetViewSetting(true);

        m_TweenScale.from = Vector3.one;
        m_TweenScale.to = new Vector3(0.5f, 0.5f, 0.5f);
        m_TweenScale.duration = 0.15f;
        // Replaces the opening handlers with one that closes the panel once this 1-to-0.5 shrink
        // finishes forward.
        m_TweenScale.onFinished.Clear();
        EventDelegate.Add(m_TweenScale.onFinished, () => { if (m_TweenScale.direction == AnimationOrTween.Direction.Forward) Close(); });
        m_TweenScale.PlayForward();
    }

    void LoadTexture(UITexture tex, string path)
    {
        TextureLoader.AsyncLoadTexture(path, (retObject) =>
        {
            var png = retObject as Texture2D;

            // The load completes asynchronously; if the panel has been destroyed in the meantime,
            // the texture is unloaded instead of assigned.
            if (this != null)
            {
                UITexture texComponent = tex;
                if (texComponent != null && png != null)
                    texComponent.mainTexture = png;

                AddDynaUsedTextures(png);
                return;
            }

            TextureLoader.UnloadTexture(ref png);
        }, 0);
    }
}
