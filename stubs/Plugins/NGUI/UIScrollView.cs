// Stands in for the NGUI library: UIScrollView, which moves a clipped panel's content. Moving shifts the
// panel's transform one way and its clip offset the other; drag amounts are 0..1 across the content.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public delegate void OnDragNotification();

	public static List<UIScrollView> list = new List<UIScrollView>();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public bool smoothDragStart = true;
	public float scrollWheelFactor = 0.25f;
	public float momentumAmount = 35f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public Vector2 customMovement = new Vector2(1f, 0f);

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;
	public OnDragNotification onStoppedMoving;

	[SerializeField] UIWidget.Pivot mContentPivot = UIWidget.Pivot.TopLeft;
	/// <summary>Drag amount that ResetPosition goes to.</summary>
	Vector2 mResetAmount = Vector2.zero;
	protected Vector3 mMomentum = Vector3.zero;
	protected bool mPressed = false;
	protected bool mDragStarted = false;
	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public UIWidget.Pivot contentPivot
	{
		get { return mContentPivot; }
		set
		{
			mContentPivot = value;
			Vector2 pv = NGUIMath.GetPivotOffset(value);
			mResetAmount = new Vector2(pv.x, 1f - pv.y);
		}
	}

	/// <summary>Older form of contentPivot: the drag amount to reset to.</summary>
	public Vector2 relativePositionOnReset
	{
		get { return mResetAmount; }
		set { mResetAmount = value; }
	}

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set { mMomentum = value; }
	}

	public bool isDragging { get { return mPressed && mDragStarted; } }

	/// <summary>Bounds of the content, in the scroll view's space.</summary>
	public virtual Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	Vector2 ViewSize()
	{
		Vector4 clip = panel.finalClipRegion;
		Vector2 size = new Vector2(clip.z, clip.w);
		if (panel.clipping == UIDrawCall.Clipping.SoftClip) size -= panel.clipSoftness * 2f;
		return size;
	}

	public virtual bool shouldMoveHorizontally
	{
		get
		{
			float size = bounds.size.x;
			return canMoveHorizontally && size > ViewSize().x;
		}
	}

	public virtual bool shouldMoveVertically
	{
		get
		{
			float size = bounds.size.y;
			return canMoveVertically && size > ViewSize().y;
		}
	}

	/// <summary>Whether the content is no taller than the view.</summary>
	public bool isVerticallyFits { get { return bounds.size.y <= ViewSize().y; } }

	/// <summary>Where the view is across the content horizontally: 0 at the left end, 1 at the right.</summary>
	public float curDragAmountX
	{
		get
		{
			Bounds b = bounds;
			Vector4 clip = panel.finalClipRegion;
			float hx = clip.z * 0.5f;
			float left = b.min.x + hx;
			float right = b.max.x - hx;
			if (panel.clipping == UIDrawCall.Clipping.SoftClip)
			{
				left -= panel.clipSoftness.x;
				right += panel.clipSoftness.x;
			}
			if (right - left == 0f) return 0f;
			return Mathf.Clamp01((clip.x - left) / (right - left));
		}
	}

	/// <summary>Where the view is across the content vertically: 0 at the top, 1 at the bottom.</summary>
	public float curDragAmountY
	{
		get
		{
			Bounds b = bounds;
			Vector4 clip = panel.finalClipRegion;
			float hy = clip.w * 0.5f;
			float bottom = b.min.y + hy;
			float top = b.max.y - hy;
			if (panel.clipping == UIDrawCall.Clipping.SoftClip)
			{
				bottom -= panel.clipSoftness.y;
				top += panel.clipSoftness.y;
			}
			if (bottom - top == 0f) return 0f;
			return Mathf.Clamp01((clip.y - top) / (bottom - top));
		}
	}

	/// <summary>Moves the view to the drag amounts (0..1 across the content, y from the top).</summary>
	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		DisableSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;

		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;

		if (panel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= panel.clipSoftness.x;
			right += panel.clipSoftness.x;
			bottom -= panel.clipSoftness.y;
			top += panel.clipSoftness.y;
		}

		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);

		if (!updateScrollbars)
		{
			Vector3 pos = transform.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - ox;
			if (canMoveVertically) pos.y += clip.y - oy;
			transform.localPosition = pos;
		}

		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;

		Vector4 cr = panel.baseClipRegion;
		panel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);

		if (updateScrollbars) UpdateScrollbars();
	}

	/// <summary>Back to the reset drag amount (the top-left of the content by default).</summary>
	public void ResetPosition()
	{
		if (!NGUITools.GetActive(gameObject)) return;
		SetDragAmount(mResetAmount.x, mResetAmount.y, false);
		SetDragAmount(mResetAmount.x, mResetAmount.y, true);
	}

	/// <summary>Follows the scroll bars' values.</summary>
	public void UpdatePosition()
	{
		// Nothing here hooks this method to the bars' onChange, and nothing stops it from being
		// called again while it runs. NGUI's UIScrollView subscribes it on start and blocks its
		// own bar updates from calling back in.
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : mResetAmount.x;
		float y = verticalScrollBar != null ? verticalScrollBar.value : mResetAmount.y;
		SetDragAmount(x, y, false);
		UpdateScrollbars();
	}

	/// <summary>Sets the scroll bars to the current drag amounts.</summary>
	public void UpdateScrollbars()
	{
		// Only the bar values are set here. NGUI's UIScrollView also sizes a UIScrollBar's handle
		// to the part of the content in view. Bounds are measured again on every read, so the
		// overload below ignores its recalculateBounds flag.
		if (horizontalScrollBar != null) horizontalScrollBar.value = curDragAmountX;
		if (verticalScrollBar != null) verticalScrollBar.value = curDragAmountY;
	}

	public void UpdateScrollbars(bool recalculateBounds) { UpdateScrollbars(); }

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	public virtual void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
		UpdateScrollbars();
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = transform.InverseTransformPoint(absolute);
		Vector3 b = transform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

	/// <summary>Brings content that was dragged past its ends back inside the view.</summary>
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		Bounds b = bounds;
		Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
		if (!horizontal) constraint.x = 0f;
		if (!vertical) constraint.y = 0f;
		if (constraint.sqrMagnitude > 0.1f)
		{
			if (!instant && dragEffect == DragEffect.MomentumAndSpring)
			{
				SpringPanel.Begin(panel.gameObject, transform.localPosition + constraint, 8f);
			}
			else
			{
				MoveRelative(constraint);
				if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0;
				if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0;
				if (Mathf.Abs(constraint.z) > 0.01f) mMomentum.z = 0;
			}
			return true;
		}
		return false;
	}

	/// <summary>A press on the content starts or ends a drag.</summary>
	public void Press(bool pressed)
	{
		if (!enabled || !NGUITools.GetActive(gameObject)) return;
		if (pressed)
		{
			if (disableDragIfFits && !shouldMoveHorizontally && !shouldMoveVertically) return;
			mMomentum = Vector3.zero;
			mPressed = true;
			mDragStarted = false;
			DisableSpring();
		}
		else if (mPressed)
		{
			mPressed = false;
			if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None) RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
			if (mDragStarted && onDragFinished != null) onDragFinished();
			mDragStarted = false;
		}
	}

	/// <summary>Moves the content by a drag delta (screen pixels) along the allowed axes.</summary>
	public void Drag(Vector2 delta)
	{
		if (!mPressed || !enabled || !NGUITools.GetActive(gameObject)) return;
		// smoothDragStart is never read, so the first delta moves the content at once. NGUI's
		// UIScrollView with smoothDragStart on leaves out the motion made before the drag began,
		// so the content does not jump.
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		float adjust = UIRoot.GetPixelSizeAdjustment(gameObject);
		Vector3 offset = new Vector3(delta.x * adjust, delta.y * adjust, 0f);
		if (movement == Movement.Horizontal) offset.y = 0f;
		else if (movement == Movement.Vertical) offset.x = 0f;
		else if (movement == Movement.Custom)
		{
			offset.x *= customMovement.x;
			offset.y *= customMovement.y;
		}
		// mMomentum only records the last delta here, and nothing moves the content after release.
		// As a result momentumAmount, onStoppedMoving and the momentum drag effects do nothing.
		// NGUI's UIScrollView keeps moving the content by the accumulated momentum each frame
		// after release, then calls onStoppedMoving.
		mMomentum = offset;
		MoveRelative(offset);
		if (onMomentumMove != null) onMomentumMove();
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
}
