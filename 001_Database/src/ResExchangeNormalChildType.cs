/// <summary>
/// Sub-type of a normal exchange; None (-1) means no sub-type.
/// </summary>
public enum ResExchangeNormalChildType
{
    None = -1,
    Normal = 0,
    Chip = 1,
    Coin = 2,
}
