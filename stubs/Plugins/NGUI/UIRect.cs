// Stands in for the NGUI library: UIRect, the base of widgets and panels (alpha, anchor target, sides).
using UnityEngine;

public abstract class UIRect : NGUIMonoBehaviour
{
	protected Transform mAnchorTarget;
	protected bool mStarted;

	public abstract float alpha { get; set; }

	/// <summary>Alpha multiplied by the alpha of every rect above it.</summary>
	public virtual float finalAlpha
	{
		get
		{
			UIRect parent = parentRect;
			return parent != null ? parent.finalAlpha * alpha : alpha;
		}
	}

	/// <summary>The nearest UIRect on a parent object.</summary>
	public UIRect parentRect
	{
		get
		{
			Transform t = transform.parent;
			while (t != null)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
				t = t.parent;
			}
			return null;
		}
	}

	/// <summary>The same as parentRect.</summary>
	public UIRect parent { get { return parentRect; } }

	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }

	/// <summary>The four corners' midpoints (left, top, right, bottom), relative to the given transform.</summary>
	public abstract Vector3[] GetSides(Transform relativeTo);

	public void SetAnchor(GameObject go) { mAnchorTarget = go != null ? go.transform : null; }
	public void SetAnchor(Transform t) { mAnchorTarget = t; }

	public virtual void Invalidate(bool includeChildren) { }

	protected override void OnAwake() { base.OnAwake(); }
	protected virtual void OnEnable() { }
	protected virtual void OnDisable() { }
	protected void Start()
	{
		mStarted = true;
		OnStart();
	}
	public void Update()
	{
		if (!mStarted) { mStarted = true; OnStart(); }
		OnUpdate();
	}
	protected virtual void OnStart() { }
	protected virtual void OnUpdate() { }

	/// <summary>Turns local corners into corners relative to another transform.</summary>
	protected static Vector3[] Relative(Transform self, Transform relativeTo, Vector3[] local)
	{
		if (relativeTo == null || relativeTo == self) return local;
		for (int i = 0; i < local.Length; ++i)
		{
			Vector3 world = self.TransformPoint(local[i]);
			local[i] = relativeTo.InverseTransformPoint(world);
		}
		return local;
	}
}
