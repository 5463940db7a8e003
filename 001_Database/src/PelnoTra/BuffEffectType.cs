/*
 * Buff effect ids 0 to 43 with gaps at 10, 29 and 31; BuffEffectCount is 44, one past
 * BuffLimitTimeDance, so it exceeds the 41 named effects.
 */
namespace PelnoTra
{
	public enum BuffEffectType
	{
		BuffEffectCommon,
		BuffEffectInvincible,
		BuffEffectDizzy,
		BuffEffectFreeze,
		BuffEffectDeform,
		BuffEffectSilence,
		BuffEffectDisarm,
		BuffEffectSlowdown,
		BuffEffectPKProtect,
		BuffEffectTriggeSkill,
		/// <summary>
		/// Explicit 11 leaves 10 without a member.
		/// </summary>
		BuffEffectRedName = 11,
		BuffEffectHurtToHp,
		BuffEffectChangeHp,
		BuffEffectChangeMp,
		BuffEffectBlur,
		BuffEffectAbsorb,
		BuffEffectTransform,
		BuffEffectTransSkill,
		BuffEffectModifyPower,
		BuffEffectImmunity,
		BuffEffectImmunityPos,
		BuffEffectNoControl,
		BuffEffectCallSkill,
		BuffEffectNoMove,
		BuffEffectSneer,
		BuffEffectGuildGrab,
		BuffEffecSuperArmor,
		BuffEffecMeditation,
		/// <summary>
		/// Explicit 30 skips 29 after BuffEffecMeditation at 28.
		/// </summary>
		BuffEffectGoddessBuff = 30,
		/// <summary>
		/// Explicit 32 skips 31 after BuffEffectGoddessBuff at 30.
		/// </summary>
		BuffEffectScale = 32,
		BuffEffectTaskTransform,
		BuffEffectSpecialTask,
		BuffEffectUnAttack,
		BuffHaloEffect,
		BuffFanShang,
		BuffOppositeDirection,
		BuffExperience,
		BuffInvisible,
		BuffLifeSkill,
		BuffOneBlood,
		BuffLimitTimeDance,
		BuffEffectCount
	}
}
