// Stands in for the NGUI library: UIAnchor, which keeps an object at a side of its container widget (or of
// the screen, which here is the root's view size) plus a pixel offset.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera = null;
	public GameObject container = null;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;

	protected virtual void Update()
	{
		Vector3 target;
		Vector2 size;
		// Only a UIWidget container is anchored to here, and uiCamera is never read. NGUI's
		// UIAnchor also anchors to a UIPanel's clip region, and uses the camera's view when there
		// is no container.
		UIWidget widget = container != null ? container.GetComponent<UIWidget>() : null;
		Transform parent = transform.parent;
		if (widget != null)
		{
			Vector3[] c = widget.worldCorners;
			Vector3 min = parent != null ? parent.InverseTransformPoint(c[0]) : c[0];
			Vector3 max = parent != null ? parent.InverseTransformPoint(c[2]) : c[2];
			target = (min + max) * 0.5f;
			size = new Vector2(max.x - min.x, max.y - min.y);
		}
		else if (container == null)
		{
			float adjust = UIRoot.GetPixelSizeAdjustment(gameObject);
			target = Vector3.zero;
			size = new Vector2(Screen.width * adjust, Screen.height * adjust);
		}
		else return;

		if (side == Side.Left || side == Side.TopLeft || side == Side.BottomLeft) target.x -= size.x * 0.5f;
		else if (side == Side.Right || side == Side.TopRight || side == Side.BottomRight) target.x += size.x * 0.5f;
		if (side == Side.Top || side == Side.TopLeft || side == Side.TopRight) target.y += size.y * 0.5f;
		else if (side == Side.Bottom || side == Side.BottomLeft || side == Side.BottomRight) target.y -= size.y * 0.5f;

		target.x += pixelOffset.x + relativeOffset.x * size.x;
		target.y += pixelOffset.y + relativeOffset.y * size.y;
		target.z = transform.localPosition.z;
		transform.localPosition = target;
		if (runOnlyOnce) enabled = false;
	}
}
