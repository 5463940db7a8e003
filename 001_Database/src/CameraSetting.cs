/*
 * Runs a camera settings panel. Three sliders map their 0..1 values onto follow distance, yaw and
 * pitch and write them to CameraControl, while InitSlider performs the inverse mapping to place
 * the handles from the camera's current values. Three switches pick one global load mode, shown by
 * mutually exclusive check sprites, and another toggles the skill-hurt display flag. OnStart finds
 * the children by path, adds the listeners, then runs InitObject, InitPanel, InitSlider and
 * InitBtnCheck. Holding a slider fades the background out and releasing it fades it back in; the
 * fade coroutines share m_canFade to stagger overlapping fades.
 */
using System;
using System.Collections;
using Common;
using Database;
using UnityEngine;

public class CameraSetting : UIScene
{
	private bool m_canFade = false;

	public static bool isBloom;

	public static bool isColorGrading;

	private Camera m_camera;

	private CameraControl m_cameraControl;

	private GameObject m_closeBtn;

	private GameObject m_resetBtn;

	private GameObject m_background;

	private GameObject m_disSlider;

	private GameObject m_yawSlider;

	private GameObject m_pitchSlider;

	private GameObject m_disLabel;

	private GameObject m_yawLabel;

	private GameObject m_pitchLabel;

	private GameObject m_downSwitch;

	private GameObject m_resourcesSwitch;

	private GameObject m_bundleSwitch;

	private GameObject m_skillHurtShowSwitch;

	private GameObject m_downCheck;

	private GameObject m_resourcesCheck;

	private GameObject m_bundleSwitchCheck;

	/// <summary>
	/// The check sprites of the download, resources and bundle switches; SetCheckTrue leaves at
	/// most one of them active.
	/// </summary>
	private GameObject[] m_checks = new GameObject[3];

	private UIScrollBar m_scollBar;

	private float m_lastBaseLength;

	private float m_currentBaseLength;

	private int counter;

	public static bool showStateBar = true;

	/// <summary>
	/// Yaw range defaults to 0..360 until InitSlider replaces it with the map's cam_yaw ±
	/// cam_yawmove.
	/// </summary>
	private float minYaw;

	private float maxYaw = 360f;

	/// <summary>
	/// Scale applied to the follow distance in ChangeScrollVale, adjusted there to keep the scaled
	/// value inside the camera's limits.
	/// </summary>
	private float m_touchScale = 1f;

	private GameObject m_CameraSettingPanel_TestNode_SubmitBtn_GameObject;

	private Transform m_CameraSettingPanel_TestNode_SubmitBtn_Transform;

	private UISprite m_CameraSettingPanel_TestNode_SubmitBtn_UISprite;

	private GameObject m_CameraSettingPanel_TestNode_Input_InputField_GameObject;

	private Transform m_CameraSettingPanel_TestNode_Input_InputField_Transform;

	private UILabel m_CameraSettingPanel_TestNode_Input_InputField_UILabel;

	protected override void OnStart()
	{
		m_camera = WorldState.activeScene.camera;
		m_cameraControl = PelnoTra.Scene.GetCameraControl();
		m_closeBtn = base.rootTransform.FindChild("CenterAnchor/Button_Offset/Close_Btn").gameObject;
		m_resetBtn = base.rootTransform.FindChild("CenterAnchor/Button_Offset/Reset_Btn").gameObject;
		m_disSlider = base.rootTransform.FindChild("CenterAnchor/Slider_Offset/Dis_Slider/Slider").gameObject;
		m_yawSlider = base.rootTransform.FindChild("CenterAnchor/Slider_Offset/Yaw_Slider/Slider").gameObject;
		m_pitchSlider = base.rootTransform.FindChild("CenterAnchor/Slider_Offset/Pitch_Slider/Slider").gameObject;
		m_downSwitch = base.rootTransform.FindChild("CenterAnchor/DownLoadCheck/Switch").gameObject;
		m_resourcesSwitch = base.rootTransform.FindChild("CenterAnchor/ResourcesLoadCheck/Switch").gameObject;
		m_bundleSwitch = base.rootTransform.FindChild("CenterAnchor/BundleLoadCheck/Switch").gameObject;
		m_skillHurtShowSwitch = base.rootTransform.FindChild("CenterAnchor/SkillHurtShowCheck/Switch").gameObject;
		m_downCheck = m_downSwitch.transform.FindChild("Sprite").gameObject;
		m_resourcesCheck = m_resourcesSwitch.transform.FindChild("Sprite").gameObject;
		m_bundleSwitchCheck = m_bundleSwitch.transform.FindChild("Sprite").gameObject;
		m_checks[0] = m_downCheck;
		m_checks[1] = m_resourcesCheck;
		m_checks[2] = m_bundleSwitchCheck;
		m_disLabel = m_disSlider.transform.FindChild("Dis_Label").gameObject;
		m_yawLabel = m_yawSlider.transform.FindChild("Yaw_Label").gameObject;
		m_pitchLabel = m_pitchSlider.transform.FindChild("Pitch_Label").gameObject;
		m_background = base.rootTransform.Find("Background").gameObject;
		m_scollBar = m_disSlider.GetComponent<UIScrollBar>();
		UIEventListener closeListener = UIEventListener.Get(m_closeBtn);
		// Delegate.Combine appends each handler, so handlers already on the listener stay in
		// place.
		closeListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(closeListener.onClick, new UIEventListener.VoidDelegate(OnClick_Close_Btn));
		UIEventListener resetListener = UIEventListener.Get(m_resetBtn);
		resetListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(resetListener.onClick, new UIEventListener.VoidDelegate(OnClick_Reset_Btn));
		UIEventListener disSliderListener = UIEventListener.Get(m_disSlider);
		// Press and release on any slider route to HidePanel.
		disSliderListener.onPress = (UIEventListener.BoolDelegate)Delegate.Combine(disSliderListener.onPress, new UIEventListener.BoolDelegate(HidePanel));
		UIEventListener yawSliderListener = UIEventListener.Get(m_yawSlider);
		yawSliderListener.onPress = (UIEventListener.BoolDelegate)Delegate.Combine(yawSliderListener.onPress, new UIEventListener.BoolDelegate(HidePanel));
		UIEventListener pitchSliderListener = UIEventListener.Get(m_pitchSlider);
		pitchSliderListener.onPress = (UIEventListener.BoolDelegate)Delegate.Combine(pitchSliderListener.onPress, new UIEventListener.BoolDelegate(HidePanel));
		UIEventListener downSwitchListener = UIEventListener.Get(m_downSwitch);
		downSwitchListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(downSwitchListener.onClick, new UIEventListener.VoidDelegate(OnClickDownCheck));
		UIEventListener resourcesSwitchListener = UIEventListener.Get(m_resourcesSwitch);
		resourcesSwitchListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(resourcesSwitchListener.onClick, new UIEventListener.VoidDelegate(OnClickResCheck));
		UIEventListener bundleSwitchListener = UIEventListener.Get(m_bundleSwitch);
		bundleSwitchListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(bundleSwitchListener.onClick, new UIEventListener.VoidDelegate(OnClickBundleCheck));
		UIEventListener skillHurtShowSwitchListener = UIEventListener.Get(m_skillHurtShowSwitch);
		skillHurtShowSwitchListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(skillHurtShowSwitchListener.onClick, new UIEventListener.VoidDelegate(OnClickSkillHurtShowCheck));
		UIScrollBar disScrollBar = m_disSlider.GetComponent<UIScrollBar>();
		if (disScrollBar != null)
		{
			EventDelegate onDisChange = new EventDelegate(delegate
			{
				if (m_disSlider != null)
				{
					UIScrollBar scrollBar = m_disSlider.GetComponent<UIScrollBar>();
					if (scrollBar != null && m_cameraControl != null)
					{
						float minFollowDistance = m_cameraControl.minFollowDistance;
						// Linear map from 0..1 to min..max. Example: min 2, max 12, value 0.5
						// gives 7 and label "dis:7".
						float distance = (m_cameraControl.maxFollowDistance - minFollowDistance) * scrollBar.value + minFollowDistance;
						WriteLabel(m_disLabel, $"dis:{(int)distance}");
						m_cameraControl.followDistance = distance;
					}
				}
			});
			disScrollBar.onChange.Add(onDisChange);
			// The load-mode check display is only initialised when the distance slider has a
			// UIScrollBar.
			SetDefaultCheck();
		}
		UIScrollBar yawScrollBar = m_yawSlider.GetComponent<UIScrollBar>();
		if (yawScrollBar != null)
		{
			// These handlers read minYaw and maxYaw when they run, so they see the range
			// InitSlider sets after registration.
			EventDelegate onYawChange = new EventDelegate(delegate
			{
				if (m_yawSlider != null)
				{
					UIScrollBar scrollBar = m_yawSlider.GetComponent<UIScrollBar>();
					if (scrollBar != null && m_cameraControl != null)
					{
						// Mathf.Lerp clamps the value to 0..1. Example: range 150..210, value 0.25
						// gives 165.
						float yaw = Mathf.Lerp(minYaw, maxYaw, scrollBar.value);
						WriteLabel(m_yawLabel, $"yaw:{(int)yaw}");
						m_cameraControl.yaw = yaw;
						m_cameraControl.ResetDirT2C();
					}
				}
			});
			yawScrollBar.onChange.Add(onYawChange);
		}
		UIScrollBar pitchScrollBar = m_pitchSlider.GetComponent<UIScrollBar>();
		if (pitchScrollBar != null)
		{
			EventDelegate onPitchChange = new EventDelegate(delegate
			{
				if (m_pitchSlider != null)
				{
					UIScrollBar scrollBar = m_pitchSlider.GetComponent<UIScrollBar>();
					if (scrollBar != null && m_cameraControl != null)
					{
						float minPitch = 5f;
						// Pitch maps 0..1 onto 5..80 degrees, the same scale InitSlider uses to
						// place the handle.
						float pitch = (80f - minPitch) * scrollBar.value + minPitch;
						WriteLabel(m_pitchLabel, $"pitch:{(int)pitch}");
						m_cameraControl.pitch = pitch;
						m_cameraControl.ResetDirT2C();
					}
				}
			});
			pitchScrollBar.onChange.Add(onPitchChange);
		}
		InitObject();
		InitPanel();
		InitSlider();
		InitBtnCheck();
	}

	/// <summary>
	/// Shows the check for the current global load mode; any other mode leaves the checks as they
	/// are.
	/// </summary>
	private void SetDefaultCheck()
	{
		if (Global.LoadMode == BrameroResources.GAMELOADMODE.DOWNLOAD)
		{
			SetCheckTrue(m_downSwitch);
		}
		else if (Global.LoadMode == BrameroResources.GAMELOADMODE.RESOURCESLOAD)
		{
			SetCheckTrue(m_resourcesSwitch);
		}
		else if (Global.LoadMode == BrameroResources.GAMELOADMODE.BUNDLELOAD)
		{
			SetCheckTrue(m_bundleSwitch);
		}
	}

	private void SetCheckTrue(GameObject go)
	{
		for (int i = 0; i < m_checks.Length; i++)
		{
			// A check is matched against the "Sprite" child of the clicked switch; if that switch
			// is none of the three, every check is turned off.
			GameObject checkSprite = go.transform.FindChild("Sprite").gameObject;
			if (m_checks[i] == checkSprite)
			{
				m_checks[i].SetActive(true);
			}
			else
			{
				m_checks[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each load-mode switch updates the checks first, then stores the mode in Global.LoadMode.
	/// </summary>
	private void OnClickDownCheck(GameObject go)
	{
		SetCheckTrue(go);
		Global.LoadMode = BrameroResources.GAMELOADMODE.DOWNLOAD;
	}

	private void OnClickResCheck(GameObject go)
	{
		SetCheckTrue(go);
		Global.LoadMode = BrameroResources.GAMELOADMODE.RESOURCESLOAD;
	}

	private void OnClickBundleCheck(GameObject go)
	{
		SetCheckTrue(go);
		Global.LoadMode = BrameroResources.GAMELOADMODE.BUNDLELOAD;
	}

	/// <summary>
	/// Flips the static UIVariableSwitch.SkillHurtShow flag and shows or hides this switch's sprite
	/// to match.
	/// </summary>
	private void OnClickSkillHurtShowCheck(GameObject go)
	{
		if (UIVariableSwitch.SkillHurtShow)
		{
			UIVariableSwitch.SkillHurtShow = false;
			ChangeCheckState(go, isCheck: false);
		}
		else
		{
			UIVariableSwitch.SkillHurtShow = true;
			ChangeCheckState(go, isCheck: true);
		}
	}

	private void ChangeCheckState(GameObject go, bool isCheck)
	{
		GameObject checkSprite = go.transform.FindChild("Sprite").gameObject;
		if (isCheck)
		{
			checkSprite.SetActive(true);
		}
		else
		{
			checkSprite.SetActive(false);
		}
	}

	/// <summary>
	/// Sizes the background collider, centred, to the screen size times the UI active scale so it
	/// covers the whole screen.
	/// </summary>
	private void InitPanel()
	{
		float activeScale = Common.CommonHelper.UIHelps.activeScale;
		BoxCollider backgroundCollider = base.rootGameObject.transform.FindChild("Background").GetComponent<BoxCollider>();
		if (backgroundCollider != null)
		{
			backgroundCollider.center = Vector3.zero;
			backgroundCollider.size = new Vector3((float)ScreenTool.width * activeScale, (float)ScreenTool.height * activeScale, 0f);
		}
		InitSlider();
	}

	private void InitSlider()
	{
		if (m_disSlider != null)
		{
			UIScrollBar disScrollBar = m_disSlider.GetComponent<UIScrollBar>();
			if (disScrollBar != null && m_cameraControl != null)
			{
				float followDistance = m_cameraControl.followDistance;
				float minFollowDistance = m_cameraControl.minFollowDistance;
				float maxFollowDistance = m_cameraControl.maxFollowDistance;
				WriteLabel(m_disLabel, $"dis:{(int)followDistance}");
				// When the range is under 1 unit, dividing by 1 avoids a near-zero divisor.
				// Example: distance 7, min 2, max 12 gives 0.5.
				if (Mathf.Abs(maxFollowDistance - minFollowDistance) < 1f)
				{
					disScrollBar.value = (followDistance - minFollowDistance) / 1f;
				}
				else
				{
					disScrollBar.value = (followDistance - minFollowDistance) / (maxFollowDistance - minFollowDistance);
				}
			}
		}
		if (m_yawSlider != null)
		{
			UIScrollBar yawScrollBar = m_yawSlider.GetComponent<UIScrollBar>();
			if (yawScrollBar != null && m_cameraControl != null)
			{
				Cfgmapsetting currentMapSetting = GameUtil.GetCurrentMapSetting();
				float yaw = m_cameraControl.yaw;
				if (currentMapSetting != null)
				{
					float cam_yawmove = currentMapSetting.cam_yawmove;
					minYaw = currentMapSetting.cam_yaw - cam_yawmove;
					maxYaw = currentMapSetting.cam_yaw + cam_yawmove;
				}
				// Yaw is clamped into the map range before mapping. Example: 165 in 150..210 gives
				// 0.25.
				if (yaw > maxYaw)
				{
					yaw = maxYaw;
				}
				if (yaw < minYaw)
				{
					yaw = minYaw;
				}
				if (Mathf.Abs(maxYaw - minYaw) < 1f)
				{
					yawScrollBar.value = (yaw - minYaw) / 1f;
				}
				else
				{
					yawScrollBar.value = (yaw - minYaw) / (maxYaw - minYaw);
				}
				WriteLabel(m_yawLabel, $"yaw:{(int)yaw}");
			}
		}
		if (m_pitchSlider != null)
		{
			UIScrollBar pitchScrollBar = m_pitchSlider.GetComponent<UIScrollBar>();
			if (pitchScrollBar != null && m_cameraControl != null)
			{
				float pitch = m_cameraControl.pitch;
				float minPitch = 5f;
				float maxPitch = 80f;
				// Out-of-range pitch is folded into 0..90: 100 becomes 100 % 90 = 10, and -20 has
				// 90 added once to become 70, giving a value of (70 - 5) / 75, about 0.87.
				if (pitch > 80f)
				{
					pitch = (float)((int)pitch % 90);
				}
				if (pitch < 5f)
				{
					for (; pitch < 0f; pitch += 90f)
					{
					}
				}
				if (Mathf.Abs(maxPitch - minPitch) < 1f)
				{
					pitchScrollBar.value = (pitch - minPitch) / 1f;
				}
				else
				{
					pitchScrollBar.value = (pitch - minPitch) / (maxPitch - minPitch);
				}
				WriteLabel(m_pitchLabel, $"pitch:{(int)pitch}");
			}
		}
	}

	private void InitBtnCheck()
	{
		if (UIVariableSwitch.SkillHurtShow)
		{
			ChangeCheckState(m_skillHurtShowSwitch, isCheck: true);
		}
		else
		{
			ChangeCheckState(m_skillHurtShowSwitch, isCheck: false);
		}
	}

	private void OnClick_Close_Btn(GameObject go)
	{
		UIManager.Instance.CloseScene(this, true);
	}

	/// <summary>
	/// Fades the background out, hands the map's configured yaw to InitializeFromConfig, and
	/// re-reads the camera into the sliders so the handles match the new values before fading back
	/// in.
	/// </summary>
	private void OnClick_Reset_Btn(GameObject go)
	{
		StartCoroutine(FadeOut(m_background));
		CameraControl cameraControl = PelnoTra.Scene.GetCameraControl();
		if (cameraControl != null)
		{
			Cfgmapsetting currentMapSetting = GameUtil.GetCurrentMapSetting();
			if (currentMapSetting != null)
			{
				float cam_yaw = currentMapSetting.cam_yaw;
				cameraControl.InitializeFromConfig(cam_yaw, false, 0f);
			}
		}
		InitSlider();
		StartCoroutine(FadeIn(m_background));
	}

	private void ChangeScrollVale()
	{
		if (m_scollBar != null && m_cameraControl != null)
		{
			float followDistance = m_cameraControl.followDistance;
			// Adjusts the scale so the scaled distance stays 0.5 inside the limits. Example:
			// distance 10, max 8, scale 1 gives scale 7.5 / 10 = 0.75 and a label of "dis:7".
			if (followDistance * m_touchScale < m_cameraControl.minFollowDistance)
			{
				m_touchScale = (m_cameraControl.minFollowDistance + 0.5f) / followDistance;
			}
			else if (followDistance * m_touchScale > m_cameraControl.maxFollowDistance)
			{
				m_touchScale = (m_cameraControl.maxFollowDistance - 0.5f) / followDistance;
			}
			float scaledDistance = followDistance * m_touchScale;
			m_scollBar.value = (scaledDistance - m_cameraControl.minFollowDistance) / (m_cameraControl.maxFollowDistance - m_cameraControl.minFollowDistance);
			WriteLabel(m_disLabel, $"dis:{(int)scaledDistance}");
		}
	}

	/// <summary>
	/// state is true on press and false on release, so the background is hidden while a slider is
	/// held.
	/// </summary>
	private void HidePanel(GameObject go, bool state)
	{
		if (state && m_background != null)
		{
			StartCoroutine(FadeOut(m_background));
		}
		if (!state && m_background != null)
		{
			StartCoroutine(FadeIn(m_background));
		}
	}

	/// <summary>
	/// When m_canFade is false, the fade waits first. Example with both fades started together:
	/// FadeOut waits 0.125 s and fades over 0.375 s, while FadeIn waits 0.25 s plus 0.25 s, so it
	/// fades in from 0.5 s to 0.75 s.
	/// </summary>
	private IEnumerator FadeIn(GameObject go, float deltatime = 0.25f)
	{
		TweenAlpha myFade = go.GetComponent<TweenAlpha>();
		if (myFade == null)
		{
			myFade = go.AddComponent<TweenAlpha>();
		}
		myFade.from = 0f;
		if (!m_canFade)
		{
			yield return new WaitForSeconds(deltatime);
			m_canFade = true;
		}
		m_canFade = false;
		yield return new WaitForSeconds(deltatime);
		myFade.from = 0f;
		TweenAlpha.Begin(go, deltatime, 1f);
		yield return new WaitForSeconds(deltatime);
		m_canFade = true;
	}

	/// <summary>
	/// Waits half as long as FadeIn before starting, so a fade-out queued alongside a fade-in runs
	/// first.
	/// </summary>
	private IEnumerator FadeOut(GameObject go, float deltatime = 0.25f)
	{
		TweenAlpha myFade = go.GetComponent<TweenAlpha>();
		if (myFade == null)
		{
			myFade = go.AddComponent<TweenAlpha>();
		}
		myFade.from = 1f;
		if (!m_canFade)
		{
			yield return new WaitForSeconds(deltatime / 2f);
			m_canFade = true;
		}
		m_canFade = false;
		TweenAlpha.Begin(go, deltatime, 0f);
		yield return new WaitForSeconds(deltatime);
		m_canFade = true;
	}

	/// <summary>
	/// Does nothing if the object has no UILabel; encoding is enabled before the text is set.
	/// </summary>
	private void WriteLabel(GameObject go, string newMsg)
	{
		UILabel label = go.GetComponent<UILabel>();
		if (!(label == null))
		{
			label.supportEncoding = true;
			label.text = newMsg;
		}
	}

	/// <summary>
	/// The test node is optional; without a submit button no listener is added.
	/// </summary>
	private void InitObject()
	{
		Transform root = base.rootTransform;
		m_CameraSettingPanel_TestNode_SubmitBtn_Transform = root.FindChild("TestNode/SubmitBtn");
		if (m_CameraSettingPanel_TestNode_SubmitBtn_Transform != null)
		{
			m_CameraSettingPanel_TestNode_SubmitBtn_GameObject = m_CameraSettingPanel_TestNode_SubmitBtn_Transform.gameObject;
			m_CameraSettingPanel_TestNode_SubmitBtn_UISprite = m_CameraSettingPanel_TestNode_SubmitBtn_Transform.GetComponent<UISprite>();
		}
		m_CameraSettingPanel_TestNode_Input_InputField_Transform = root.FindChild("TestNode/Input/InputField");
		if (m_CameraSettingPanel_TestNode_Input_InputField_Transform != null)
		{
			m_CameraSettingPanel_TestNode_Input_InputField_GameObject = m_CameraSettingPanel_TestNode_Input_InputField_Transform.gameObject;
			m_CameraSettingPanel_TestNode_Input_InputField_UILabel = m_CameraSettingPanel_TestNode_Input_InputField_Transform.GetComponent<UILabel>();
		}
		if (!(m_CameraSettingPanel_TestNode_SubmitBtn_Transform != null))
		{
			return;
		}
		UIEventListener submitListener = UIEventListener.Get(m_CameraSettingPanel_TestNode_SubmitBtn_Transform.gameObject);
		submitListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(submitListener.onClick, (UIEventListener.VoidDelegate)delegate(GameObject _go)
		{
			// Submitted text is parsed as an integer and passed to UpdateFPSInfo; text that does
			// not parse is ignored.
			if (m_CameraSettingPanel_TestNode_Input_InputField_UILabel != null && int.TryParse(m_CameraSettingPanel_TestNode_Input_InputField_UILabel.text, out int result))
			{
				Singleton<GameSettingData>.Instance.UpdateFPSInfo(result);
			}
		});
	}
}
