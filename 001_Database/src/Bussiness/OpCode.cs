/*
 * Four search operations numbered 0 to 3: gold, diamond, specify, sell.
 */
namespace Bussiness
{
	public enum OpCode
	{
		OpCodeGoldSearch,
		OpCodeDiamondSearch,
		OpCodeSpecifySearch,
		OpCodeSellSearch
	}
}
