// Stands in for the NGUI library: UIDragScrollView, which passes press and drag events of an item to its
// scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnEnable()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	void OnPress(bool pressed)
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (enabled && scrollView != null) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && scrollView != null) scrollView.Drag(delta);
	}
}
