/*
 * Trade kinds numbered from 1: gold 1, diamond 2, specify 3.
 */
namespace Bussiness
{
	public enum TradeType
	{
		TradeTypeGold = 1,
		TradeTypeDiamond,
		TradeTypeSpecify
	}
}
