using UnityEngine;

/// <summary>
/// The holder of a drawn chat or mail text: HTMLUtilities.Draw puts the lines under this object,
/// and maxLineWidth is the width a line wraps at, set by the panel from its clip width.
/// </summary>
public class CNGUIHTML : MonoBehaviour
{
    public int maxLineWidth = 1000;
}
