/*
 * Kinds of visual effect: Normal (0), Looper, Missile and Laser.
 */
namespace PelroTo
{
	public enum VFXType
	{
        Normal = 0,
		Looper,
		Missile,
		Laser,
	}
}
