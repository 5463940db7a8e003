/*
 * Facility operations from 1: On 1, Off 2, Upgrade 3.
 */
namespace Guild
{
	public enum FacilitiesOpType
	{
		On = 1,
		Off,
		Upgrade
	}
}
