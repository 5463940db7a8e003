// Stands in for the NGUI library: UILabel, a text widget. It keeps its text and style; its printed size is
// estimated by NGUIText, and a label that resizes to its text takes that size.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Crispness { Never, OnDesktop, Always }

	static List<UILabel> mList = new List<UILabel>();

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] FontStyle mFontStyle = FontStyle.Normal;
	[SerializeField] UIFont mFont;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] bool mEncoding = true;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] bool mApplyGradient = false;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	[SerializeField] int mSpacingX = 0;
	[SerializeField] int mSpacingY = 0;

	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

	Vector2 mPrintedSize = Vector2.zero;
	bool mTextChanged = true;

	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value) return;
			mText = value ?? "";
			MarkAsChanged();
			ProcessText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			value = Mathf.Clamp(value, 0, 256);
			if (mFontSize != value)
			{
				mFontSize = value;
				MarkAsChanged();
				ProcessText();
			}
		}
	}

	public FontStyle fontStyle
	{
		get { return mFontStyle; }
		set { if (mFontStyle != value) { mFontStyle = value; MarkAsChanged(); } }
	}

	public UIFont bitmapFont
	{
		get { return mFont; }
		set
		{
			if (mFont != value)
			{
				mFont = value;
				if (value != null) mTrueTypeFont = null;
				MarkAsChanged();
			}
		}
	}

	/// <summary>Older name of bitmapFont.</summary>
	public UIFont font
	{
		get { return bitmapFont; }
		set { bitmapFont = value; }
	}

	public Font trueTypeFont
	{
		get { return mTrueTypeFont != null ? mTrueTypeFont : (mFont != null ? mFont.dynamicFont : null); }
		set
		{
			if (mTrueTypeFont != value)
			{
				mTrueTypeFont = value;
				if (value != null) mFont = null;
				MarkAsChanged();
			}
		}
	}

	public bool supportEncoding
	{
		get { return mEncoding; }
		set { if (mEncoding != value) { mEncoding = value; MarkAsChanged(); ProcessText(); } }
	}

	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { if (mMaxLineCount != value) { mMaxLineCount = Mathf.Max(value, 0); MarkAsChanged(); ProcessText(); } }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { if (mEffectStyle != value) { mEffectStyle = value; MarkAsChanged(); } }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { if (mEffectColor != value) { mEffectColor = value; MarkAsChanged(); } }
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set { if (mEffectDistance != value) { mEffectDistance = value; MarkAsChanged(); } }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { if (mOverflow != value) { mOverflow = value; MarkAsChanged(); ProcessText(); } }
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set { if (mApplyGradient != value) { mApplyGradient = value; MarkAsChanged(); } }
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set { if (mGradientTop != value) { mGradientTop = value; MarkAsChanged(); } }
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set { if (mGradientBottom != value) { mGradientBottom = value; MarkAsChanged(); } }
	}

	public int spacingX
	{
		get { return mSpacingX; }
		set { if (mSpacingX != value) { mSpacingX = value; MarkAsChanged(); ProcessText(); } }
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set { if (mSpacingY != value) { mSpacingY = value; MarkAsChanged(); ProcessText(); } }
	}

	/// <summary>The estimated size of the text as printed.</summary>
	public Vector2 printedSize
	{
		get
		{
			if (mTextChanged) ProcessText();
			return mPrintedSize;
		}
	}

	/// <summary>Hands this label's settings to NGUIText for measuring.</summary>
	public void UpdateNGUIText()
	{
		// No font, region size or alignment is handed to NGUIText here, and fontScale is fixed at
		// 1. NGUI's UILabel passes all of these, so its measure follows the label's font and
		// wrapping width.
		NGUIText.fontSize = mFontSize;
		NGUIText.fontScale = 1f;
		NGUIText.spacingX = mSpacingX;
		NGUIText.spacingY = mSpacingY;
		NGUIText.encoding = mEncoding;
		NGUIText.maxLines = mMaxLineCount;
	}

	/// <summary>Measures the text; labels that resize to their text take the measured size.</summary>
	public void ProcessText()
	{
		mTextChanged = false;
		UpdateNGUIText();
		mPrintedSize = NGUIText.CalculatePrintedSize(mText);
		int w = Mathf.Max(minWidth, Mathf.CeilToInt(mPrintedSize.x));
		int h = Mathf.Max(minHeight, Mathf.CeilToInt(mPrintedSize.y));
		// ShrinkContent and ClampContent only measure here. NGUI's UILabel shrinks the font to fit
		// for the first and cuts the text at the widget's edge for the second.
		if (mOverflow == Overflow.ResizeFreely)
		{
			if (w != mWidth || h != mHeight) { mWidth = w; mHeight = h; if (autoResizeBoxCollider) ResizeCollider(); }
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			if (h != mHeight) { mHeight = h; if (autoResizeBoxCollider) ResizeCollider(); }
		}
	}

	public override void MarkAsChanged()
	{
		mTextChanged = true;
		base.MarkAsChanged();
	}

	/// <summary>Takes the size of the printed text.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		ProcessText();
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight)
		{
			mWidth = Mathf.Max(minWidth, Mathf.CeilToInt(mPrintedSize.x));
			mHeight = Mathf.Max(minHeight, Mathf.CeilToInt(mPrintedSize.y));
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		mList.Add(this);
	}

	protected override void OnDisable()
	{
		mList.Remove(this);
		base.OnDisable();
	}

	/// <summary>Dynamic fonts lost their glyphs: every enabled label is rebuilt.</summary>
	public static void ResetDynamicFonts()
	{
		for (int i = 0; i < mList.Count; ++i)
		{
			UILabel lbl = mList[i];
			if (lbl != null) lbl.MarkAsChanged();
		}
	}
}
