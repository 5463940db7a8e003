/*
 * When a buff shows: OnCreate 0 or OnSkillHit 1.
 */
namespace PelnoTra
{
	public enum BuffShowTime
	{
		OnCreate,
		OnSkillHit
	}
}
