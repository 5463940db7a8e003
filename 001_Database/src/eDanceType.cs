/// <summary>
/// Dance colours 0 to 3, with Undefine set apart at 10.
/// </summary>
public enum eDanceType
{
	Green,
	Yellow,
	Red,
	Blue,
	Undefine = 10
}
