/// <summary>
/// Server states 0 to 4: open, close, debug, hide, test.
/// </summary>
public enum TServerState
{
	open,
	close,
	debug,
	hide,
	test
}
