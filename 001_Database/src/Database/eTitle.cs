namespace Database
{
	/// <summary>
	/// Title table types (the titlesystem table's type1): Limite is the time-limited kind, 3, as
	/// TitleSystemPanel keeps it apart (TType.Limite).
	/// </summary>
	public enum eTitle
	{
		Limite = 3,
	}
}
