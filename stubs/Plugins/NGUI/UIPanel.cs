// Stands in for the NGUI library: UIPanel, the container that orders and clips widgets. It keeps depth,
// alpha and clipping and answers the clip-region questions; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public static List<UIPanel> list = new List<UIPanel>();

	[SerializeField] float mAlpha = 1f;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] int mDepth = 0;
	[SerializeField] int mSortingOrder = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public int startingRenderQueue = 3000;
	public bool widgetsAreStatic = false;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
		set { mSortingOrder = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	/// <summary>Clip center (x, y) and size (z, w) before the clip offset.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>The region shown: the base region moved by the clip offset (the view size without clipping).</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (mClipping != UIDrawCall.Clipping.None)
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
			return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
		}
	}

	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	public UIPanel parentPanel
	{
		get
		{
			Transform t = transform.parent;
			return t != null ? NGUITools.FindInParents<UIPanel>(t.gameObject) : null;
		}
	}

	/// <summary>Clip size, or the screen in UI units when the panel does not clip.</summary>
	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		float adjust = UIRoot.GetPixelSizeAdjustment(gameObject);
		return new Vector2(Screen.width * adjust, Screen.height * adjust);
	}

	public void SetRect(float x, float y, float width, float height)
	{
		int finalWidth = Mathf.FloorToInt(width + 0.5f);
		int finalHeight = Mathf.FloorToInt(height + 0.5f);
		finalWidth = ((finalWidth >> 1) << 1);
		finalHeight = ((finalHeight >> 1) << 1);
		Vector4 cr = mClipRange;
		cr.x = Mathf.Round(x);
		cr.y = Mathf.Round(y);
		cr.z = finalWidth;
		cr.w = finalHeight;
		baseClipRegion = cr;
	}

	/// <summary>How far content spanning min..max must move to sit inside the clip region.</summary>
	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float offsetX = cr.z * 0.5f;
		float offsetY = cr.w * 0.5f;
		Vector2 minRect = new Vector2(min.x, min.y);
		Vector2 maxRect = new Vector2(max.x, max.y);
		Vector2 minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
		Vector2 maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);
		if (mClipping == UIDrawCall.Clipping.SoftClip)
		{
			minArea.x += mClipSoftness.x;
			minArea.y += mClipSoftness.y;
			maxArea.x -= mClipSoftness.x;
			maxArea.y -= mClipSoftness.y;
		}
		return NGUIMath.ConstrainRect(minRect, maxRect, minArea, maxArea);
	}

	/// <summary>Corners of the region shown, in the panel's local space.</summary>
	Vector3[] LocalCorners()
	{
		Vector4 cr = finalClipRegion;
		float x0 = cr.x - 0.5f * cr.z;
		float y0 = cr.y - 0.5f * cr.w;
		float x1 = x0 + cr.z;
		float y1 = y0 + cr.w;
		return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
	}

	public override Vector3[] GetSides(Transform relativeTo)
	{
		Vector3[] c = LocalCorners();
		Vector3[] sides = new Vector3[]
		{
			Vector3.Lerp(c[0], c[1], 0.5f),
			Vector3.Lerp(c[1], c[2], 0.5f),
			Vector3.Lerp(c[2], c[3], 0.5f),
			Vector3.Lerp(c[3], c[0], 0.5f),
		};
		return Relative(transform, relativeTo, sides);
	}

	/// <summary>Whether a world point lies in the clip region (always, without clipping).</summary>
	public bool IsVisible(Vector3 worldPos)
	{
		if (mAlpha < 0.001f) return false;
		if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip) return true;
		Vector3 pos = transform.InverseTransformPoint(worldPos);
		Vector4 cr = finalClipRegion;
		return Mathf.Abs(pos.x - cr.x) <= cr.z * 0.5f && Mathf.Abs(pos.y - cr.y) <= cr.w * 0.5f;
	}

	/// <summary>Whether any part of the widget lies in the clip region.</summary>
	public bool IsVisible(UIWidget w)
	{
		if (w == null || !w.isVisible) return false;
		if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip) return true;
		Vector3[] corners = w.worldCorners;
		Vector4 cr = finalClipRegion;
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		for (int i = 0; i < 4; ++i)
		{
			Vector3 p = transform.InverseTransformPoint(corners[i]);
			minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
			minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
		}
		return maxX >= cr.x - cr.z * 0.5f && minX <= cr.x + cr.z * 0.5f && maxY >= cr.y - cr.w * 0.5f && minY <= cr.y + cr.w * 0.5f;
	}

	/// <summary>Marks every widget of the panel as changed so it is rebuilt.</summary>
	public void SetDirty()
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < widgets.Length; ++i) widgets[i].MarkAsChanged();
	}

	public void Refresh() { SetDirty(); }

	public void RebuildAllDrawCalls() { SetDirty(); }

	protected override void OnEnable()
	{
		base.OnEnable();
		if (!list.Contains(this)) list.Add(this);
	}

	protected override void OnDisable()
	{
		list.Remove(this);
		base.OnDisable();
	}
}
