/*
 * A camera view settings panel that lets the player pick one of three view types and tune sliders
 * and a toggle, storing everything in PlayerPrefs. Slider positions are fractions from 0 to 1.
 * They are mapped to and from real values by the ranges in the Cfgcamera_setting row whose id is
 * the view type's integer value. Start reads the stored type, binds the toggles and fills the
 * controls. ResetData first greys out every 3D+ control with FormatViewSet, then re-enables and
 * fills the controls of the current type. SaveViewSetting writes the controls back and tells the
 * camera control to reload, and does nothing until Start has finished.
 */
using UnityEngine;
using PelnoTra;
using Database;
using Common;

public class ViewSettingPanel : MonoBehaviour
{
    /// <summary>
    /// The integer values 1 to 3 are stored under TypeSetting and also serve as the camera setting
    /// row id.
    /// </summary>
    public enum ViewType : int
    {
        VIEW_2D = 1,
        VIEW_3D,
        VIEW_3D_PLUS,
    }   

    /// <summary>
    /// These are PlayerPrefs keys; the 3D and 3D+ values use separate keys, so each type remembers
    /// its own tuning.
    /// </summary>
    public const string TypeSetting = "ViewType";
    public const string View_3D_Trans_Angle = "3DTransSensitivity";
    public const string View_3D_Follow_Angle = "3DFollowSensitivity";
    public const string View_3D_Plus_Trans_Angle = "3D+TransSensitivity";
    public const string View_3D_Plus_Follow_Angle = "3D+FollowSensitivity";
    public const string View_3D_Plus_Distance = "3D+CameraDistance";
    public const string View_3D_Plus_VerticalView = "VerticalView";
    public const string View_3D_Plus_Pitch = "3D+Pitch";

    /// <summary>
    /// Start overwrites this from PlayerPrefs, where a missing key gives VIEW_3D, not this initial
    /// value.
    /// </summary>
    private ViewType m_curViewType = ViewType.VIEW_2D;

    private UISlider m_3D_Trans_Angle_Slider;
    private UISlider m_3D_Follow_Angle_Slider;
    private UISlider m_3D_Plus_Trans_Angle_Slider;
    private UISlider m_3D_Plus_Follow_Angle_Slider;
    private UISlider m_3D_Plus_Distance_Slider;
    private UIToggle m_3D_Plus_VerticalView;
    private GameObject m_headoffset2;

    /// <summary>
    /// Stays false until the end of Start, when all control fields are set.
    /// </summary>
    private bool hasLoad = false;

    /// <summary>
    /// Writes straight to PlayerPrefs without touching the panel's controls.
    /// </summary>
    public static void SettingData(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static void SettingData(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

	void Start ()
    {
        m_curViewType = (ViewType)PlayerPrefs.GetInt(TypeSetting, (int)ViewType.VIEW_3D);

        Transform viewType = transform.Find("Viewset/ViewToggles");
        // The enum value stored in parameter is read back by OnClick_Table to know which toggle
        // was clicked.
        UIEventListener.Get(viewType.Find("2.5D").gameObject).parameter = ViewType.VIEW_2D;
        UIEventListener.Get(viewType.Find("2.5D").gameObject).onClick += OnClick_Table;
        UIEventListener.Get(viewType.Find("3D").gameObject).parameter = ViewType.VIEW_3D;
        UIEventListener.Get(viewType.Find("3D").gameObject).onClick += OnClick_Table;
        UIEventListener.Get(viewType.Find("3D+").gameObject).parameter = ViewType.VIEW_3D_PLUS;
        UIEventListener.Get(viewType.Find("3D+").gameObject).onClick += OnClick_Table;

        Transform angleSensitivity = transform.Find("View_mune/PointSensitivity/Slider");
        m_3D_Trans_Angle_Slider = angleSensitivity.GetComponent<UISlider>();
        Transform angleLocking = transform.Find("View_mune/FollowSensitivity/Slider");
        m_3D_Follow_Angle_Slider = angleLocking.GetComponent<UISlider>();

        // These lookups use the same paths as the 3D sliders above, so the 3D and 3D+ trans and
        // follow fields refer to the same slider objects.
        angleSensitivity = transform.Find("View_mune/PointSensitivity/Slider");
        m_3D_Plus_Trans_Angle_Slider = angleSensitivity.GetComponent<UISlider>();
        angleLocking = transform.Find("View_mune/FollowSensitivity/Slider");
        m_3D_Plus_Follow_Angle_Slider = angleLocking.GetComponent<UISlider>();
	    angleSensitivity = transform.Find("View_mune/Distance/Slider");
        m_3D_Plus_Distance_Slider = angleSensitivity.GetComponent<UISlider>();
	    m_3D_Plus_VerticalView = transform.Find("View_mune/VerticalView").GetComponent<UIToggle>();

        InitEvent();
        // InitEvent sets the toggle for the stored type before ResetData fills the controls.
        ResetData();

        m_headoffset2 = transform.FindChild ("head").gameObject;
        GameSetting.SetHeadInfo (m_headoffset2);

        hasLoad = true;	
	}

    void Update()
    {
    }

    private void ResetData()
    {
        // Greying everything first means VIEW_2D, which has no case below, is left with all
        // controls disabled. Because the trans and follow sliders are shared, Set3DData re-enables
        // them for VIEW_3D, while distance and vertical view stay grey.
        FormatViewSet();
        switch(m_curViewType)
        {
            case ViewType.VIEW_3D:
                Set3DData();
                break;
            case ViewType.VIEW_3D_PLUS:
                Set3DPlusData();
                break;
        }
    }

    private void FormatViewSet()
    {
        // Disabling the collider stops the control from receiving input; the label color and
        // sprite names only change its look.
        m_3D_Plus_Trans_Angle_Slider.gameObject.GetComponent<BoxCollider>().enabled = false;
        m_3D_Plus_Trans_Angle_Slider.transform.parent.FindChild("Text").GetComponent<UILabel>().color = HexToColor("5E5E5EFF");
        m_3D_Plus_Trans_Angle_Slider.transform.FindChild("Fore").GetComponent<UISprite>().spriteName = "Bar_1_2";
        m_3D_Plus_Trans_Angle_Slider.transform.FindChild("Thumb").GetComponent<UISprite>().spriteName = "Base_Btn_3_1";
        m_3D_Plus_Follow_Angle_Slider.GetComponent<BoxCollider>().enabled = false;
        m_3D_Plus_Follow_Angle_Slider.transform.parent.FindChild("Text").GetComponent<UILabel>().color = HexToColor("5E5E5EFF");
        m_3D_Plus_Follow_Angle_Slider.transform.FindChild("Fore").GetComponent<UISprite>().spriteName = "Bar_1_2";
        m_3D_Plus_Follow_Angle_Slider.transform.FindChild("Thumb").GetComponent<UISprite>().spriteName = "Base_Btn_3_1";
        m_3D_Plus_Distance_Slider.GetComponent<BoxCollider>().enabled = false;
        m_3D_Plus_Distance_Slider.transform.parent.FindChild("Text").GetComponent<UILabel>().color = HexToColor("5E5E5EFF");
        m_3D_Plus_Distance_Slider.transform.FindChild("Fore").GetComponent<UISprite>().spriteName = "Bar_1_2";
        m_3D_Plus_Distance_Slider.transform.FindChild("Thumb").GetComponent<UISprite>().spriteName = "Base_Btn_3_1";
        m_3D_Plus_VerticalView.GetComponent<BoxCollider>().enabled = false;
        m_3D_Plus_VerticalView.transform.FindChild("Text").GetComponent<UILabel>().color = HexToColor("5E5E5EFF");
        m_3D_Plus_VerticalView.transform.FindChild("Check").GetComponent<UISprite>().spriteName = "Select_0_1";
    }

    /// <summary>
    /// Reads four two-digit hex pairs as red, green, blue and alpha; for example, "5E5E5EFF" gives
    /// 94/255 ≈ 0.37 for each color channel and 255/255 = 1 for alpha. A string shorter than eight
    /// characters throws in Substring, and non-hex digits throw in byte.Parse.
    /// </summary>
    private Color HexToColor(string hex)  
    {  
        byte br = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);  
        byte bg = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte bb = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte cc = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

        float r = br / 255f;  
        float g = bg / 255f;  
        float b = bb / 255f;
        float a = cc / 255f;    
        return new Color(r, g, b, a);
    }

    private void Set3DData()
    {
        // A missing row leaves the controls as FormatViewSet set them.
        Cfgcamera_setting cam = Cfgcamera_setting.Get((int)m_curViewType);
        if (cam != null)
        {
            float[] angle = cam.operation_sensitivity;
            // Index 0 is the default used when nothing is stored, and indexes 2 and 1 are the
            // values at slider positions 0 and 1. For example, with [5, 10, 0] and no stored
            // value, InverseLerp(0, 10, 5) puts the slider at 0.5. Stored values outside the range
            // clamp to 0 or 1.
            float value = PlayerPrefs.GetFloat(View_3D_Trans_Angle, angle[0]);
            float percent = Mathf.InverseLerp(angle[2], angle[1], value);
            m_3D_Trans_Angle_Slider.GetComponent<BoxCollider>().enabled = true;
            m_3D_Trans_Angle_Slider.transform.parent.FindChild("Text").GetComponent<UILabel>().color = HexToColor("A6A6A6FF");
            m_3D_Trans_Angle_Slider.transform.FindChild("Fore").GetComponent<UISprite>().spriteName = "Bar_1_0";
            m_3D_Trans_Angle_Slider.transform.FindChild("Thumb").GetComponent<UISprite>().spriteName = "Base_Btn_3_0";
            m_3D_Trans_Angle_Slider.value = percent;

            angle = cam.lens_following_sensitivity;
            value = PlayerPrefs.GetFloat(View_3D_Follow_Angle, angle[0]);
            percent = Mathf.InverseLerp(angle[2], angle[1], value);
            m_3D_Follow_Angle_Slider.GetComponent<BoxCollider>().enabled = true;
            m_3D_Follow_Angle_Slider.transform.parent.FindChild("Text").GetComponent<UILabel>().color = HexToColor("A6A6A6FF");
            m_3D_Follow_Angle_Slider.transform.FindChild("Fore").GetComponent<UISprite>().spriteName = "Bar_1_0";
            m_3D_Follow_Angle_Slider.transform.FindChild("Thumb").GetComponent<UISprite>().spriteName = "Base_Btn_3_0";
            m_3D_Follow_Angle_Slider.value = percent;
        }
    }

    private void Set3DPlusData()
    {
        Cfgcamera_setting cam = Cfgcamera_setting.Get((int)m_curViewType);
        if (cam != null)
        {
            float[] angle = cam.operation_sensitivity;
            float value = PlayerPrefs.GetFloat(View_3D_Plus_Trans_Angle, angle[0]);
            float percent = Mathf.InverseLerp(angle[2], angle[1], value);
            m_3D_Plus_Trans_Angle_Slider.GetComponent<BoxCollider>().enabled = true;
            m_3D_Plus_Trans_Angle_Slider.transform.parent.FindChild("Text").GetComponent<UILabel>().color = HexToColor("A6A6A6FF");
            m_3D_Plus_Trans_Angle_Slider.transform.FindChild("Fore").GetComponent<UISprite>().spriteName = "Bar_1_0";
            m_3D_Plus_Trans_Angle_Slider.transform.FindChild("Thumb").GetComponent<UISprite>().spriteName = "Base_Btn_3_0";
            m_3D_Plus_Trans_Angle_Slider.value = percent;

            angle = cam.lens_following_sensitivity;
            value = PlayerPrefs.GetFloat(View_3D_Plus_Follow_Angle, angle[0]);
            percent = Mathf.InverseLerp(angle[2], angle[1], value);
            m_3D_Plus_Follow_Angle_Slider.GetComponent<BoxCollider>().enabled = true;
            m_3D_Plus_Follow_Angle_Slider.transform.parent.FindChild("Text").GetComponent<UILabel>().color = HexToColor("A6A6A6FF");
            m_3D_Plus_Follow_Angle_Slider.transform.FindChild("Fore").GetComponent<UISprite>().spriteName = "Bar_1_0";
            m_3D_Plus_Follow_Angle_Slider.transform.FindChild("Thumb").GetComponent<UISprite>().spriteName = "Base_Btn_3_0";
            m_3D_Plus_Follow_Angle_Slider.value = percent;

            angle = cam.distance;
            value = PlayerPrefs.GetFloat(View_3D_Plus_Distance, angle[0]);
            percent = Mathf.InverseLerp(angle[2], angle[1], value);
            m_3D_Plus_Distance_Slider.GetComponent<BoxCollider>().enabled = true;
            m_3D_Plus_Distance_Slider.transform.parent.FindChild("Text").GetComponent<UILabel>().color = HexToColor("A6A6A6FF");
            m_3D_Plus_Distance_Slider.transform.FindChild("Fore").GetComponent<UISprite>().spriteName = "Bar_1_0";
            m_3D_Plus_Distance_Slider.transform.FindChild("Thumb").GetComponent<UISprite>().spriteName = "Base_Btn_3_0";
            m_3D_Plus_Distance_Slider.value = percent;

            // A missing key counts as 1, so vertical view starts checked.
            bool t_bResult = PlayerPrefs.GetInt(View_3D_Plus_VerticalView, 1) == 1;
            m_3D_Plus_VerticalView.GetComponent<BoxCollider>().enabled = true;
            m_3D_Plus_VerticalView.transform.FindChild("Text").GetComponent<UILabel>().color = HexToColor("A6A6A6FF");
            m_3D_Plus_VerticalView.transform.FindChild("Check").GetComponent<UISprite>().spriteName = "Select_0";
            m_3D_Plus_VerticalView.value = t_bResult;
        }
    }

    public void SaveViewSetting()
    {
        // Before Start runs the slider fields are still null, so saving is skipped rather than
        // reading them.
        if (hasLoad == false)
        {
            return;
        }

        // The type is saved even for VIEW_2D, which stores no other values.
        PlayerPrefs.SetInt(TypeSetting, (int)m_curViewType);
        switch (m_curViewType)
        {
            case ViewType.VIEW_3D:
                Cfgcamera_setting cam = Cfgcamera_setting.Get((int)m_curViewType);
                float[] angle = cam.operation_sensitivity;
                // This is the inverse of the mapping in Set3DData: with [5, 10, 0], a slider at
                // 0.5 saves Lerp(0, 10, 0.5) = 5.
                float value = Mathf.Lerp(angle[2], angle[1], m_3D_Trans_Angle_Slider.value);
                PlayerPrefs.SetFloat(View_3D_Trans_Angle, value);

                angle = cam.lens_following_sensitivity;
                value = Mathf.Lerp(angle[2], angle[1], m_3D_Follow_Angle_Slider.value);
                PlayerPrefs.SetFloat(View_3D_Follow_Angle, value);
                break;
            case ViewType.VIEW_3D_PLUS:
                cam = Cfgcamera_setting.Get((int)m_curViewType);
                angle = cam.operation_sensitivity;
                value = Mathf.Lerp(angle[2], angle[1], m_3D_Plus_Trans_Angle_Slider.value);
                PlayerPrefs.SetFloat(View_3D_Plus_Trans_Angle, value);

                angle = cam.lens_following_sensitivity;
                value = Mathf.Lerp(angle[2], angle[1], m_3D_Plus_Follow_Angle_Slider.value);
                PlayerPrefs.SetFloat(View_3D_Plus_Follow_Angle, value);

                angle = cam.distance;
                value = Mathf.Lerp(angle[2], angle[1], m_3D_Plus_Distance_Slider.value);
                PlayerPrefs.SetFloat(View_3D_Plus_Distance, value);

                // Stored as 1 or 0, matching the read in Set3DPlusData, which treats only 1 as
                // checked.
                PlayerPrefs.SetInt(View_3D_Plus_VerticalView, m_3D_Plus_VerticalView.value ? 1 : 0);
                break;
            case ViewType.VIEW_2D:
                break;
        }

        // The camera is told to reload only after the values are written, so it picks up what was
        // just saved.
        CameraControl cameraControl = PelnoTra.Scene.GetCameraControl();
        if (cameraControl != null)
        {
            cameraControl.ResetViewSetting(true);
        }
    }

    private void InitEvent()
    {
        Transform viewType = transform.Find("Viewset/ViewToggles");
        UIEventListener.Get(viewType.Find("2.5D").gameObject).onClick += OnClick_Table;
        UIEventListener.Get(viewType.Find("3D").gameObject).onClick += OnClick_Table;
        UIEventListener.Get(viewType.Find("3D+").gameObject).onClick += OnClick_Table;

        // Checks the toggle that matches the stored type; no toggle is set if the stored value is
        // outside 1 to 3.
        if (m_curViewType == ViewSettingPanel.ViewType.VIEW_2D)
        {
            viewType.Find("2.5D").GetComponent<UIToggle>().SetValue(true);
        }
        else if (m_curViewType == ViewSettingPanel.ViewType.VIEW_3D)
        {
            viewType.Find("3D").GetComponent<UIToggle>().SetValue(true);
        }
        else if (m_curViewType == ViewSettingPanel.ViewType.VIEW_3D_PLUS)
        {
            viewType.Find("3D+").GetComponent<UIToggle>().SetValue(true);
        }
    }

    public void ResetDefautSetting()
    {
        // Deletes every key this panel uses, including the 3D+ pitch key it never reads.
        PlayerPrefs.DeleteKey(TypeSetting);
        PlayerPrefs.DeleteKey(View_3D_Trans_Angle);
        PlayerPrefs.DeleteKey(View_3D_Follow_Angle);
        PlayerPrefs.DeleteKey(View_3D_Plus_Trans_Angle);
        PlayerPrefs.DeleteKey(View_3D_Plus_Follow_Angle);
        PlayerPrefs.DeleteKey(View_3D_Plus_Distance);
        PlayerPrefs.DeleteKey(View_3D_Plus_VerticalView);
        PlayerPrefs.DeleteKey(View_3D_Plus_Pitch);
        // m_curViewType is not changed, so the controls are refilled from defaults for the type
        // already in use. The next Start reads the type as VIEW_3D because its key is gone.
        ResetData();
    }

    private void OnClick_Table(GameObject go)
    {
        ViewType type = (ViewType)UIEventListener.Get(go).parameter;
        // Clicking the already active type does nothing, so nothing is saved.
        if (m_curViewType == type)
        {
            return;
        }
        m_curViewType = type;
        // ResetData runs before SaveViewSetting, so the controls first hold the stored or default
        // values of the new type. Saving then writes those values back together with the new type.
        ResetData();
        SaveViewSetting();
    }
}
