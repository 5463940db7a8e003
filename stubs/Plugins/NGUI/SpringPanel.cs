// Stands in for the NGUI library: SpringPanel, which eases a clipped panel to a target position over the
// engine's frames (moving its clip offset the other way) and then calls onFinished.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		float delta = Time.deltaTime;
		UIPanel panel = GetComponent<UIPanel>();
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			current = this;
			if (onFinished != null) onFinished();
			current = null;
		}
		t.localPosition = after;
		Vector3 offset = after - before;
		if (panel != null)
		{
			Vector2 cr = panel.clipOffset;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipOffset = cr;
		}
		UIScrollView sv = GetComponent<UIScrollView>();
		if (sv != null) sv.UpdateScrollbars();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
