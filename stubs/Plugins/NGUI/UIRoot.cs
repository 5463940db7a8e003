// Stands in for the NGUI library: UIRoot, the top of a UI tree, which turns screen pixels into UI units.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.Constrained;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;

	/// <summary>Height of the screen in UI units.</summary>
	public int activeHeight
	{
		get
		{
			int screenHeight = Mathf.Max(2, Screen.height);
			if (scalingStyle == Scaling.Flexible) return Mathf.Clamp(screenHeight, minimumHeight, maximumHeight);
			float aspect = Screen.width / (float)screenHeight;
			float initialAspect = manualWidth / (float)manualHeight;
			if (fitWidth && fitHeight)
				return aspect < initialAspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
			if (fitWidth) return Mathf.RoundToInt(manualWidth / aspect);
			return manualHeight;
		}
	}

	/// <summary>UI units per screen pixel.</summary>
	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }

	public float GetPixelSizeAdjustment(int height)
	{
		height = Mathf.Max(2, height);
		if (scalingStyle != Scaling.Flexible) return (float)activeHeight / height;
		if (height < minimumHeight) return (float)minimumHeight / height;
		if (height > maximumHeight) return (float)maximumHeight / height;
		return 1f;
	}

	/// <summary>The adjustment of the root above the object (1 without a root).</summary>
	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	protected virtual void OnEnable() { list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
}
