/// <summary>
/// How a transform property is shown: a plain value or a percentage.
/// </summary>
public enum eDataType
{
	Value,
	Percentage,
}
