namespace Common.Collections.Generic.Lit
{
	/// <summary>
	/// The plain dictionary, for callers that need none of the iteration helpers of
	/// Common.Collections.Generic.Dictionary.
	/// </summary>
	public class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
	{
	}
}
