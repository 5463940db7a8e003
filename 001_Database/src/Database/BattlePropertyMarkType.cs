namespace Database
{
	/// <summary>
	/// Battle property table Propclass: 0 is common to every career, else a career code.
	/// </summary>
	public enum BattlePropertyMarkType
	{
		Common,
	}
}
