/// <summary>
/// Server labels: censor -1, general 0 to full 2, New 6, recommend 7.
/// </summary>
public enum TServerLabel
{
	censor = -1,
	general,
	hot,
	full,
	New = 6,
	recommend = 7
}
