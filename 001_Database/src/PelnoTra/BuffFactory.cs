/*
 * Maps each buff effect type to a constructor, so BuffCache can build the right buff subclass from
 * a record. The static constructor fills the table once before first use, and Register wraps each
 * typed constructor into a CreateFunc. Create looks up the type and returns null when none is
 * registered. Many effect types share BuffGeneral, which has only the base behavior, and the task
 * transform type reuses BuffDeform.
 */
using System;
using System.Collections.Generic;

namespace PelnoTra
{
	public static class BuffFactory
	{
		/// <summary>
		/// Uniform signature stored in the table, returning the base type.
		/// </summary>
		public delegate Buff CreateFunc(BuffInfo aBuff);

		/// <summary>
		/// Filled only through Register, with one entry per effect type.
		/// </summary>
		static Dictionary<BuffEffectType, CreateFunc> m_createFuncs;


		/// <summary>
		/// Runs once before the first use of the class, so Create always sees the full table.
		/// </summary>
		static BuffFactory()
		{
			m_createFuncs = new Dictionary<BuffEffectType, CreateFunc>();
			// Effect types with no special client behavior use BuffGeneral.
			Register(BuffEffectType.BuffEffectCommon,     i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectInvincible, i => new BuffInvincible(i));
			Register(BuffEffectType.BuffEffectDizzy,      i => new BuffDizzy(i));
			Register(BuffEffectType.BuffEffectFreeze,     i => new BuffFreeze(i));
			Register(BuffEffectType.BuffEffectDeform,     i => new BuffDeform(i));
			Register(BuffEffectType.BuffEffectSilence,    i => new BuffSilence(i));
			Register(BuffEffectType.BuffEffectDisarm,     i => new BuffDisarm(i));
			Register(BuffEffectType.BuffEffectSlowdown,   i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectPKProtect,  i => new BuffPKProtect(i));
			Register(BuffEffectType.BuffEffectTriggeSkill,i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectHurtToHp,   i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectRedName,    i => new BuffRedName(i));
			Register(BuffEffectType.BuffEffectChangeHp,   i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectChangeMp,   i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectBlur,       i => new BuffBlur(i));
			Register(BuffEffectType.BuffEffectAbsorb,     i => new BuffAbsorbHurt(i));
			Register(BuffEffectType.BuffEffectTransform,  i => new BuffTransform(i));
			Register(BuffEffectType.BuffEffectTransSkill, i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectModifyPower,i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectImmunity,   i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectImmunityPos,i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectNoControl,  i => new BuffNoControl(i));
			Register(BuffEffectType.BuffEffectCallSkill,  i => new BuffCallSkill(i));
			Register(BuffEffectType.BuffEffectNoMove,     i => new BuffNoMove(i));
			Register(BuffEffectType.BuffEffectSneer,      i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectGuildGrab,  i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffecSuperArmor,  i => new BuffSuperArmor(i));
			Register(BuffEffectType.BuffEffecMeditation,  i => new BuffGeneral(i));
			Register(BuffEffectType.BuffEffectGoddessBuff,i => new BuffGoddess(i)); // 场景掉落表中的女神祝福
			Register(BuffEffectType.BuffEffectScale,      i => new BuffScale(i));
			// Shares BuffDeform with the plain deform effect.
			Register(BuffEffectType.BuffEffectTaskTransform,   i => new BuffDeform(i));   // 任务 + 变身
			Register(BuffEffectType.BuffEffectSpecialTask,     i => new BuffSpecailTask(i));  // 特殊任务相关
			Register(BuffEffectType.BuffEffectUnAttack,        i => new BuffUnAttack(i));    // 无敌技能判定
			Register(BuffEffectType.BuffHaloEffect, i => new BuffGeneral(i));  // 光环技能效果表现
			Register(BuffEffectType.BuffFanShang,      i => new BuffGeneral(i));  // 返伤buff
			Register(BuffEffectType.BuffOppositeDirection, i => new BuffOppositeDirection(i));  // 方向控制表现
			Register(BuffEffectType.BuffExperience, i => new BuffExperience(i));  // 服务体验卡HUD显示
			Register(BuffEffectType.BuffInvisible, i => new BuffInvisible(i));  // 隐身处理
			Register(BuffEffectType.BuffLifeSkill, i => new BuffLifeSkill(i));
			Register(BuffEffectType.BuffOneBlood, i => new BuffGeneral(i));  // 一刀毙命
			Register(BuffEffectType.BuffLimitTimeDance, i => new BuffGeneral(i));  // 限时舞蹈炎
		}

		public static void Register<T>(BuffEffectType aType, Func<BuffInfo, T> func) where T : Buff
		{
			// Dictionary.Add throws if a type is registered twice, so each type can be registered
			// only once; the lambda widens the result from T to Buff.
			m_createFuncs.Add(aType, aBuff => func(aBuff));
		}

		public static Buff Create(BuffEffectType aType, BuffInfo aBuff)
		{
			CreateFunc func;
			// Unknown types yield null rather than an exception.
			if (m_createFuncs.TryGetValue(aType, out func))
			{
				return func(aBuff);
			}
			return null;
		}
	}
}
