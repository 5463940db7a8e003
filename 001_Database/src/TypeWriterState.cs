/// <summary>
/// Typewriter states 0 to 5: None, Typing, TypeDone, Delaying, DelayDone, DelayClose.
/// </summary>
public enum TypeWriterState
{
	None,
	Typing,
	TypeDone,
	Delaying,
	DelayDone,
	DelayClose
}
