/*
 * Pet kinds: UnDefine -1, then SystemPet 0 through Novice 4.
 */
namespace PelnoTra
{
	public enum PetType
	{
		UnDefine = -1,
		SystemPet,
		SkillPet,
		PT_FIGHT,
		PT_WILD,
		Novice,
	}
}
