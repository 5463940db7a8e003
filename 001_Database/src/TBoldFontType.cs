/// <summary>
/// Bold font styles 0 to 5, None -1; Count 6 is one past Default.
/// </summary>
public enum TBoldFontType
{
	None = -1,
	Button,
	Corner,
	Icon,
	Title,
	Yellow,
	Default,
	Count
}
