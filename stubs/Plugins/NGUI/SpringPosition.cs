// Stands in for the NGUI library: SpringPosition, which eases an object to a target position over the
// engine's frames and then calls onFinished.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPosition current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace = false;
	public bool ignoreTimeScale = false;
	public bool updateScrollView = false;
	public OnFinished onFinished;

	void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		Transform t = transform;
		Vector3 before = worldSpace ? t.position : t.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		if (worldSpace) t.position = after;
		else t.localPosition = after;

		if (updateScrollView)
		{
			UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (sv != null) sv.UpdateScrollbars();
		}

		if (!enabled)
		{
			current = this;
			if (onFinished != null) onFinished();
			current = null;
		}
	}

	/// <summary>The object's spring (added if missing), started toward the local position.</summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled) sp.enabled = true;
		return sp;
	}
}
