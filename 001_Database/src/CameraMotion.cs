/*
 * Plays a short camera push-in effect on the scene camera. It pulls the CameraControl follow
 * distance in toward its minimum, holds it there, then eases it back out to where it started,
 * raising the MotionBlurd blur amount at each phase change. Start records the camera's distance,
 * offsetY and angleLerp, then points the camera at a temporary look-at transform near the local
 * player's head. Update feeds frame time into OnUpdate, which steps the phases while a 3.2 s clock
 * runs and handles the return after it ends. Callbacks set through Get/SetCallBack fire as phases
 * end. DestroyMe fires any callbacks still pending, restores the camera and removes the helper
 * object and this component.
 */
using Common;
using Database;
using UnityEngine;

public class CameraMotion : MonoBehaviour
{
	/// <summary>
	/// Phases run Forward, Hold, Back in that order; DEFAULT is the resting value, and the setter
	/// binds no callback to it or to Forward.
	/// </summary>
	private enum MotionType
	{
		DEFAULT = -1,
		Forward,
		Hold,
		Back
	}

	private MotionType m_motionType = MotionType.DEFAULT;

	/// <summary>
	/// Fired when Hold ends, or by DestroyMe if Hold never ended.
	/// </summary>
	private System.Action<MotionBlurd> preEndFunc;

	/// <summary>
	/// Fired when the return in Back finishes, or by DestroyMe if it never did.
	/// </summary>
	private System.Action<MotionBlurd> endFunc;

	/// <summary>
	/// The callback to fire when the current phase ends; the motionType setter rebinds it on every
	/// phase change.
	/// </summary>
	private System.Action<MotionBlurd> switchedFunc;

	private Common.CommonHelper.Clocks m_camClock;

	private float m_elapsedTime_cam = 0f;

	private float m_movedDis_cam = 0f;

	/// <summary>
	/// Total timing base: 3 * 0.3 gives a 0.9 s forward budget and 3 * 0.45 gives a 1.35 s hold.
	/// </summary>
	private const float msr_camTime = 3f;

	private const float m_forwardMovePer = 0.3f;

	private const float m_holdingPer = 0.45f;

	private float m_startPointDis = 10f;

	private float m_startOffsetY;

	private float m_startAngleLerp = 0f;

	private float m_backSpeed = 0f;

	private float m_forwardTime;

	private float m_holdingTime;

	private Transform m_lookSlot = null;

	private Transform m_followSlot = null;

	private CameraControl m_cameraControl = null;

	private MotionBlurd m_motionBlurd;

	/// <summary>
	/// Setting a phase clears the old binding first, so a phase left behind can never fire its
	/// callback again.
	/// </summary>
	private MotionType motionType
	{
		set
		{
			if (switchedFunc != null)
			{
				switchedFunc = null;
			}
			m_motionType = value;
			switch (m_motionType)
			{
			case MotionType.Back:
				switchedFunc = endFunc;
				break;
			case MotionType.Hold:
				switchedFunc = preEndFunc;
				break;
			}
		}
	}

	private void Awake()
	{
	}

	private void Start()
	{
		// The 3.2 s clock bounds Forward and Hold; the Back return only runs after the clock has
		// been ended.
		SetClock(ref m_camClock, 3.2f);
		m_motionBlurd = base.transform.GetComponent<MotionBlurd>();
		m_cameraControl = PelnoTra.Scene.GetCameraControl();
		if (m_cameraControl != null)
		{
			m_startPointDis = m_cameraControl.followDistance;
			m_startOffsetY = m_cameraControl.offsetY;
			PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
			m_lookSlot = new GameObject().transform;
			m_lookSlot.name = "MotionLookAt";
			m_lookSlot.transform.parent = null;
			m_lookSlot.position = localPlayer.skin.GetSlot(PelroTo.SkinComponentsType.Body, PelroTo.SlotTool.Slot.head).position;
			m_followSlot = localPlayer.skin.GetSlot(PelroTo.SkinComponentsType.Body, PelroTo.SlotTool.Slot.eye);
			// The look-at point keeps the head's x and z but takes the eye's height.
			m_lookSlot.position = new Vector3(m_lookSlot.position.x, m_followSlot.position.y, m_lookSlot.position.z);
			m_startAngleLerp = m_cameraControl.angleLerp;
			// angleLerp is zeroed during the move and restored from m_startAngleLerp when the
			// camera is handed back.
			m_cameraControl.angleLerp = 0f;
			m_cameraControl.targetTransform = m_lookSlot;
			m_cameraControl.offsetY = 0f;
		}
		motionType = MotionType.Forward;
		m_backSpeed = 0f;
		m_forwardTime = msr_camTime * m_forwardMovePer;
		m_holdingTime = msr_camTime * m_holdingPer;
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		OnUpdate(deltaTime);
	}

	private void Destroy()
	{
		if (m_lookSlot != null)
		{
			UnityEngine.Object.Destroy(m_lookSlot.gameObject);
		}
	}

	/// <summary>
	/// Callbacks are read when Hold and Back are entered, so this must be called before Forward
	/// ends; Get calls it right after attaching the component.
	/// </summary>
	public void SetCallBack(System.Action<MotionBlurd> preCallBackFunc, System.Action<MotionBlurd> callBackFunc)
	{
		endFunc = callBackFunc;
		preEndFunc = preCallBackFunc;
	}

	private void OnUpdate(float deltaTime)
	{
		if (m_camClock != null && !m_camClock.TimesUp(deltaTime) && m_cameraControl != null)
		{
			switch (m_motionType)
			{
			case MotionType.Forward:
			{
				float step = deltaTime * 10f;
				// Each frame moves in 10 units per second until min + 0.1 would be crossed or 0.9
				// s are used. Example: distance 10, min 2, at 60 fps it stops near 2.1 after about
				// 48 frames.
				if (m_cameraControl.followDistance - step > m_cameraControl.minFollowDistance + 0.1f && m_forwardTime - deltaTime > 0f)
				{
					m_forwardTime -= deltaTime;
					float followDistance = Mathf.Clamp(m_cameraControl.followDistance - step, m_cameraControl.minFollowDistance + 0.1f, m_cameraControl.maxFollowDistance);
					m_cameraControl.followDistance = followDistance;
				}
				else
				{
					if (m_motionBlurd != null)
					{
						m_motionBlurd.blurAmount = 0.7f;
					}
					if (switchedFunc != null)
					{
						switchedFunc(m_motionBlurd);
					}
					motionType = MotionType.Hold;
				}
				break;
			}
			case MotionType.Hold:
				if (m_holdingTime - deltaTime > 0f)
				{
					m_holdingTime -= deltaTime;
					break;
				}
				if (m_motionBlurd != null)
				{
					m_motionBlurd.blurAmount = 0.6f;
				}
				if (switchedFunc != null)
				{
					switchedFunc(m_motionBlurd);
				}
				// Cleared after firing so DestroyMe does not fire it a second time.
				preEndFunc = null;
				motionType = MotionType.Back;
				break;
			case MotionType.Back:
				// Entering Back only ends the clock; from the next frame the else-if branch below
				// performs the return.
				m_camClock.SetToEnd();
				m_camClock = null;
				break;
			}
			m_elapsedTime_cam += deltaTime;
			m_lookSlot.position = new Vector3(m_lookSlot.position.x, m_followSlot.position.y, m_lookSlot.position.z);
		}
		else if (m_motionType == MotionType.Back)
		{
			// The speed grows by deltaTime every frame and is added to the distance every frame,
			// so the return accelerates. At 60 fps, after 30 frames it adds 0.5 units per frame.
			m_backSpeed += deltaTime * 1f;
			// m_elapsedTime_cam only grows in the clock branch, so this cap compares against the
			// time spent in Forward and Hold.
			if (m_cameraControl.followDistance + m_backSpeed < m_startPointDis && m_elapsedTime_cam <= 3f)
			{
				m_cameraControl.followDistance = Mathf.Clamp(m_cameraControl.followDistance + m_backSpeed, m_cameraControl.minFollowDistance + 0.1f, m_cameraControl.maxFollowDistance);
				m_lookSlot.position = new Vector3(m_lookSlot.position.x, m_followSlot.position.y, m_lookSlot.position.z);
			}
			else
			{
				m_cameraControl.followDistance = m_startPointDis;
				PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
				m_cameraControl.offsetY = m_startOffsetY;
				if (m_lookSlot != null)
				{
					UnityUtils.Reset(m_lookSlot);
				}
				m_cameraControl.targetTransform = localPlayer.skin.root;
				m_cameraControl.angleLerp = m_startAngleLerp;
				if (switchedFunc != null)
				{
					switchedFunc(m_motionBlurd);
				}
				// Cleared after firing so DestroyMe does not repeat it.
				endFunc = null;
				motionType = MotionType.DEFAULT;
				DestroyMe();
			}
		}
		else
		{
			// Reached when the clock is gone or expired, or when CameraControl is missing, outside
			// Back; for example, without CameraControl the first frame ends the effect.
			DestroyMe();
		}
	}

	private void SetClock(ref Common.CommonHelper.Clocks clocks, float time, System.Action callBack = null)
	{
		if (clocks == null)
		{
			clocks = new Common.CommonHelper.Clocks(time, true, null, callBack);
		}
		if (clocks != null)
		{
			clocks.SetAlarm();
		}
	}

	/// <summary>
	/// Restores the camera only if it still targets the helper transform, so a return already
	/// finished in Back is not redone.
	/// </summary>
	private void DestroyMe()
	{
		if (m_motionBlurd != null)
		{
			m_motionBlurd.blurAmount = 0.8f;
		}
		if (preEndFunc != null)
		{
			preEndFunc(m_motionBlurd);
			preEndFunc = null;
		}
		if (endFunc != null)
		{
			endFunc(m_motionBlurd);
			endFunc = null;
		}
		if (m_cameraControl != null && m_lookSlot != null && m_cameraControl.targetTransform == m_lookSlot)
		{
			m_cameraControl.followDistance = m_startPointDis;
			m_cameraControl.offsetY = m_startOffsetY;
			m_cameraControl.angleLerp = m_startAngleLerp;
			m_cameraControl.targetTransform = WorldState.activeScene.GetLocalPlayer().skin.root;
		}
		if (m_lookSlot != null)
		{
			UnityEngine.Object.Destroy(m_lookSlot.gameObject);
		}
		UnityEngine.Object.Destroy(this);
	}

	public static void Delete()
	{
		CameraControl cameraControl = PelnoTra.Scene.GetCameraControl();
		if (cameraControl != null)
		{
			Camera sceneCamera = cameraControl.GetComponentInChildren<Camera>();
			if (sceneCamera != null)
			{
				CameraMotion cameraMotion = UnityUtils.RequireComponent<CameraMotion>(sceneCamera.gameObject);
				if (cameraMotion != null)
				{
					cameraMotion.DestroyMe();
				}
			}
		}
	}

	/// <summary>
	/// Attaches the component and MotionBlurd to the scene camera if absent, enables the blur, and
	/// sets the callbacks.
	/// </summary>
	public static CameraMotion Get(float offsetY, System.Action<MotionBlurd> preCallBackFunc = null, System.Action<MotionBlurd> callBackFunc = null)
	{
		CameraControl cameraControl = PelnoTra.Scene.GetCameraControl();
		if (cameraControl != null)
		{
			Camera sceneCamera = cameraControl.GetComponentInChildren<Camera>();
			if (sceneCamera != null)
			{
				CameraMotion cameraMotion = UnityUtils.RequireComponent<CameraMotion>(sceneCamera.gameObject);
				if (cameraMotion != null)
				{
					MotionBlurd motionBlurd = UnityUtils.RequireComponent<MotionBlurd>(sceneCamera.gameObject);
					if (motionBlurd != null)
					{
						motionBlurd.enabled = true;
					}
					cameraMotion.SetCallBack(preCallBackFunc, callBackFunc);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The pre-end callback turns the blur component off when Hold ends.
	/// </summary>
	public static void DoMotionMove(float offsetY)
	{
		Get(offsetY, delegate(MotionBlurd _blurCtrl1)
		{
			if (_blurCtrl1 != null)
			{
				_blurCtrl1.enabled = false;
			}
		}, null);
	}
}
