/*
 * Guild facility rides numbered 1 to 6, Merry_go_round through IceCream.
 */
namespace Guild
{
	public enum FacilitiesType
	{
		Merry_go_round = 1,
		FlyingChair,
		FerrisWheel,
		PirateBoat,
		Train,
		IceCream
	}
}
