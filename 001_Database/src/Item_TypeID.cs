/// <summary>
/// Item kinds as the item table's itemType column carries them.
/// </summary>
public enum Item_TypeID
{
	Item_Convertible = 30,
	Item_GuildTransport = 31,
	Item_Pet = 32,
}
