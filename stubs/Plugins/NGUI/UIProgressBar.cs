// Stands in for the NGUI library: UIProgressBar, UISlider and UIScrollBar. They keep a value from 0 to 1,
// show it on the foreground widget and call onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	public static UIProgressBar current;

	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected FillDirection mFill = FillDirection.LeftToRight;
	[SerializeField] protected float mValue = 1f;
	public Transform thumb;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public UIWidget foregroundWidget
	{
		get { return mFG; }
		set { if (mFG != value) { mFG = value; ForceUpdate(); } }
	}

	public UIWidget backgroundWidget
	{
		get { return mBG; }
		set { if (mBG != value) { mBG = value; ForceUpdate(); } }
	}

	public FillDirection fillDirection
	{
		get { return mFill; }
		set { if (mFill != value) { mFill = value; ForceUpdate(); } }
	}

	/// <summary>0 to 1 (snapped to steps when there are any); a change calls onChange.</summary>
	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set { Set(value, true); }
	}

	protected void Set(float val, bool notify)
	{
		val = Mathf.Clamp01(val);
		if (mValue == val) return;
		float before = value;
		mValue = val;
		if (notify && before != value && current == null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
		ForceUpdate();
	}

	/// <summary>Shows the value: a filled sprite's fill amount, else the share of the widget drawn.</summary>
	public virtual void ForceUpdate()
	{
		if (mFG == null) return;
		float v = value;
		UIBasicSprite sprite = mFG as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
		{
			sprite.fillAmount = v;
			return;
		}
		if (mFill == FillDirection.LeftToRight) mFG.drawRegion = new Vector4(0f, 0f, v, 1f);
		else if (mFill == FillDirection.RightToLeft) mFG.drawRegion = new Vector4(1f - v, 0f, 1f, 1f);
		else if (mFill == FillDirection.BottomToTop) mFG.drawRegion = new Vector4(0f, 0f, 1f, v);
		else mFG.drawRegion = new Vector4(0f, 1f - v, 1f, 1f);
	}

	protected virtual void Start() { ForceUpdate(); }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	/// <summary>The share of the bar the thumb takes, 0 to 1.</summary>
	public float barSize
	{
		get { return mSize; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mSize != val) { mSize = val; ForceUpdate(); }
		}
	}
}
