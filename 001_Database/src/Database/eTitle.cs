namespace Database
{
	/// <summary>
	/// Title table types. No message or table here gives the numbers: the names in plain order.
	/// </summary>
	public enum eTitle
	{
		Limite,
	}
}
