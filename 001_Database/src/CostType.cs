/// <summary>
/// Coin kinds of the home costs (coin_cost first value). No message or table here gives the numbers: the names in plain order.
/// </summary>
public enum CostType
{
    CoinType_Gold,
    CoinType_NewGonggao,
    CoinType_Diamond,
}
