/// <summary>
/// Tween paths: Undefine 0, MoveLine 1, MoveArc 2.
/// </summary>
public enum TweenType
{
	Undefine,
	MoveLine,
	MoveArc
}
