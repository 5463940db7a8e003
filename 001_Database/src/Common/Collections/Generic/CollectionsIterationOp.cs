namespace Common.Collections.Generic
{
	/// <summary>
	/// What an iteration callback asks for next: go on to the following element (the default) or
	/// stop here.
	/// </summary>
	public enum CollectionsIterationOp
	{
		Continue = 0,
		Break,
	}
}
