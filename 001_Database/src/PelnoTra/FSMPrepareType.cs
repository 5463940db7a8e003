/*
 * Prepare kinds 0 to 3; COUNT 4 is one past COLLECT.
 */
namespace PelnoTra
{
	public enum FSMPrepareType
	{
		UNKNOW,
		USESKILL,
		USEITEM,
		COLLECT,
		COUNT
	}
}
