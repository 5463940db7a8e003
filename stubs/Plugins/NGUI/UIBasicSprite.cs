// Stands in for the NGUI library: UIBasicSprite, the fill settings shared by sprites and textures.
using UnityEngine;

/// <summary>
/// These settings are only stored and mark the widget changed. Nothing here builds geometry from
/// them, unlike NGUI's UIBasicSprite, which fills its vertex buffers by type, fill direction, fill
/// amount and flip.
/// </summary>
public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum AdvancedType { Invisible, Sliced, Tiled }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
	[SerializeField] protected float mFillAmount = 1.0f;
	[SerializeField] protected bool mInvert = false;
	[SerializeField] protected Flip mFlip = Flip.Nothing;

	public AdvancedType centerType = AdvancedType.Sliced;
	public AdvancedType leftType = AdvancedType.Sliced;
	public AdvancedType rightType = AdvancedType.Sliced;
	public AdvancedType bottomType = AdvancedType.Sliced;
	public AdvancedType topType = AdvancedType.Sliced;

	public virtual Type type
	{
		get { return mType; }
		set { if (mType != value) { mType = value; MarkAsChanged(); } }
	}

	public Flip flip
	{
		get { return mFlip; }
		set { if (mFlip != value) { mFlip = value; MarkAsChanged(); } }
	}

	public FillDirection fillDirection
	{
		get { return mFillDirection; }
		set { if (mFillDirection != value) { mFillDirection = value; MarkAsChanged(); } }
	}

	/// <summary>How much of a Filled sprite shows, 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mFillAmount != val)
			{
				mFillAmount = val;
				MarkAsChanged();
			}
		}
	}

	public bool invert
	{
		get { return mInvert; }
		set { if (mInvert != value) { mInvert = value; MarkAsChanged(); } }
	}
}
