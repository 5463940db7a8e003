// Stands in for the NGUI library: UIDrawCall, the batch a widget is drawn in (here it only carries the render queue).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }

	public int renderQueue = 3000;
}
