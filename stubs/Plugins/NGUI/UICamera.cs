// Stands in for the NGUI library: UICamera, the event system. There is no pointer here: it keeps the
// current touch, camera and objects that callers read, and Notify sends an event to an object as a message.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }
	public enum ClickNotification { None, Always, BasedOnDelta }

	/// <summary>One pointer's state.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public Camera pressedCam;
		public GameObject last;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float clickTime = 0f;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool touchBegan = true;
		public bool pressStarted = false;
		public bool dragStarted = false;
	}

	public static List<UICamera> list = new List<UICamera>();

	public static UICamera current;
	public static Camera currentCamera;
	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static int currentTouchID = -100;
	public static MouseOrTouch currentTouch;
	public static Vector3 lastWorldPosition = Vector3.zero;
	public static RaycastHit lastHit;
	public static GameObject hoveredObject;
	public static GameObject fallThrough;
	/// <summary>A finger the UI ignores (one that already drives the character); -1 for none.</summary>
	public static int ignoreFingerId = -1;

	static GameObject mSelected;

	public bool useMouse = true;
	public bool useTouch = true;
	public float dragThreshold = 4f;

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			if (mSelected != null) Notify(mSelected, "OnSelect", false);
			mSelected = value;
			if (mSelected != null) Notify(mSelected, "OnSelect", true);
		}
	}

	/// <summary>The first enabled UICamera.</summary>
	public static UICamera eventHandler
	{
		get
		{
			for (int i = 0; i < list.Count; ++i)
				if (list[i] != null && list[i].enabled && list[i].gameObject.activeInHierarchy) return list[i];
			return null;
		}
	}

	public static Camera mainCamera
	{
		get
		{
			UICamera handler = eventHandler;
			return handler != null ? handler.cachedCamera : null;
		}
	}

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	/// <summary>Sends the event to the object as an engine message (what a touch on it would do).</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Whether a point on the object is inside the clip regions of all panels above it.</summary>
	public static bool IsVisible(Vector3 worldPoint, GameObject go)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(go);
		while (panel != null)
		{
			if (!panel.IsVisible(worldPoint)) return false;
			panel = panel.parentPanel;
		}
		return true;
	}

	/// <summary>The first UI camera is the one that handles the touches here (currentCamera, which popups place themselves by).</summary>
	protected virtual void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
		if (currentCamera == null) currentCamera = cachedCamera;
	}
	protected virtual void OnDisable() { list.Remove(this); }
}
