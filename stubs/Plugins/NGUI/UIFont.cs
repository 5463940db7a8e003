// Stands in for the NGUI library: UIFont, a font asset that is either a bitmap font or wraps a dynamic font.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[SerializeField] Font mDynamicFont;
	[SerializeField] int mDynamicFontSize = 16;
	[SerializeField] FontStyle mDynamicFontStyle = FontStyle.Normal;

	public Font dynamicFont
	{
		get { return mDynamicFont; }
		set { mDynamicFont = value; }
	}

	public bool isDynamic { get { return mDynamicFont != null; } }

	public int defaultSize
	{
		get { return mDynamicFontSize; }
		set { mDynamicFontSize = value; }
	}

	public FontStyle dynamicFontStyle
	{
		get { return mDynamicFontStyle; }
		set { mDynamicFontStyle = value; }
	}
}
