/// <summary>
/// Skill icon states: undefine 0, Appear 1, Disappear 2.
/// </summary>
internal enum skillicon
{
	undefine,
	Appear,
	Disappear
}
