using System.Collections.Generic;
using PelroTo;
using Network.Messages;
using PelroTo.VFX;

namespace PelnoTra
{
	public class AnimPlayWithEffect : TransitionState
	{
		private const float m_skillEffectSpeedScale = 1.5f;

		private AnimationDefine m_animDef = null;
		private ulong m_targetcode;
		private uint m_sourcestype;
		private uint m_skillid;
		private Character m_target;
		private Character m_ower;
		private SkillProtoClient m_skillDef;
		private List<uint> m_vfxIds;
		private Scene m_scene;
		private bool m_isPlaydamage;

		Character owner
		{
			get
			{
				if (m_ower == null)
				{
					m_ower = m_host as Character;
				}

				return m_ower;
			}
		}

		private List<RoundBattleResultHp> m_result = new List<RoundBattleResultHp>();
		private string m_skillret = string.Empty;

		public AnimPlayWithEffect() :
			base(EntityState.AnimPlayWithEffect, EntityState._Begin)
		{
			m_vfxIds = new List<uint>();
			// Nothing for now...
		}

		/// <summary>
		/// The command payload is read in this order: caster type, target code, skill id, result
		/// string.
		/// </summary>
		protected override bool OnEnable()
		{
			ClearData();

			if (m_cmd != null)
			{
				using (DataReader r = m_cmd.CreateReader())
				{
					m_sourcestype = r.Read<uint>();
					m_targetcode = r.Read<ulong>();
					m_skillid = r.Read<uint>();
					m_skillret = r.Read<string>();
				}
			}

			if (m_host != null)
				m_scene = m_host.scene as Scene;

			if (m_scene == null)
				return false;

			m_skillDef = Singleton<SkillManager>.Instance.GetSkillProto(m_skillid);
			if (m_skillDef == null)
				return false;

			m_isPlaydamage = false;

			//目前只考虑回合模式
			if (m_sourcestype == (uint)SkillCastEntityType.SKILL_CAST_PLAYER)
			{
				if (m_scene.turnbasedMultiController != null)
					m_target = m_scene.turnbasedMultiController.GetActor(m_targetcode);
			}

			AnalysisSkillRet(m_skillret);
			m_animDef = new AnimationDefine();
			m_animDef.name = m_skillDef.m_baseData.SkillAction;
			m_animDef.wrapMode = UnityEngine.WrapMode.Once;
			m_animDef.speed = m_skillEffectSpeedScale;
			m_animDef.isCrossFade = true;
			m_animDef.crossFadeTime = 0.1f;

			var clipState = m_host.animation.GetAnimationState(m_animDef.name);
			return m_host.skin.Play(m_animDef.name, m_animDef.wrapMode, (m_animDef.isCrossFade || m_host.animation.IsPlaying()), m_animDef.crossFadeTime, m_animDef.speed, 0);
		}

		/// <summary>
		/// 解析技能结果
		/// </summary>
		private void AnalysisSkillRet(string skillRet)
		{
			m_result.Clear();
			if (!string.IsNullOrEmpty(skillRet))
			{
				int index = skillRet.IndexOf(TurnBasedMultiplayerController.inSkillRetMark);
				int index1 = skillRet.IndexOf(TurnBasedMultiplayerController.BetweenSkillRetMark);
				while (index != -1 && index1 != -1)
				{
					string Code = skillRet.Substring(0, index);
					// Assumes the in-mark comes before the between-mark; if it comes after, the
					// length goes negative and Substring throws.
					string disHp = skillRet.Substring(index + 1, index1 - index - 1);
					uint code;
					int hp;
					if (uint.TryParse(Code, out code) && int.TryParse(disHp, out hp))
					{
						RoundBattleResultHp result = new RoundBattleResultHp();
						result.code = code;
						result.disHp = hp;

						m_result.Add(result);
					}
					skillRet = skillRet.Substring(index1 + 1);
					index = skillRet.IndexOf(TurnBasedMultiplayerController.inSkillRetMark);
					index1 = skillRet.IndexOf(TurnBasedMultiplayerController.BetweenSkillRetMark);
				}
			}
		}

		private void BroacastSkillResult()
		{
			Game.Sig.PetRoundBattle.emit_PetBeAttack.Invoke(m_result);
		}

		protected override float GetTransitionTime()
		{
			// The clip plays at m_skillEffectSpeedScale, so the real duration is divided by it.
			// For example, a 1.6s clip gives (1.6-0.1)/1.5 = 1.0s.
			if (m_animDef != null) return ((m_host.skin.GetClipLength(m_animDef.name, SkinComponentsType.Count) - m_animDef.crossFadeTime) / m_skillEffectSpeedScale);

			return 0;
		}

		protected override void OnDisable()
		{
			for (int ix = 0; ix < m_vfxIds.Count; ++ix)
			{
				owner.vfxPlayer.SeparateBindedVFXId(m_vfxIds[ix]);
			}
			m_vfxIds.Clear();
			//保险，如果打击是否播放
			if (!m_isPlaydamage)
			{
				OnHitDisplayWithCheck();
			}
		}

		private void ClearData()
		{
			m_animDef = null;
			m_target = null;
			m_ower = null;
			m_skillDef = null;
			m_scene = null;

			m_result.Clear();
		}

		public override void OnAnimEvent_ActionBegin()
		{
			VFXHelper.PlayEntitySlotsVFX(owner, m_skillDef.m_baseData.SkillAttackSfx, m_skillDef.m_baseData.m_attackSfxSlots,
				ref m_vfxIds, m_skillDef.m_baseData.AttackSfxBind == 0, null, m_skillEffectSpeedScale, m_skillDef.m_baseData.AttackSfxScal);
		}

		public override void OnAnimEvent_ActionEnd()
		{
			// Nothing for now...
		}

		//近战攻击时会调用这个接口
		public override void OnAnimEvent_Hit(int index)
		{
			if (m_skillDef != null)
			{
				if (string.IsNullOrEmpty(m_skillDef.m_baseData.SkillMissileSfx))
					OnHitDisplayWithCheck();
			}
		}

		//远程攻击时会调用这个接口
		public override void OnAnimEvent_Missile(int index)
		{
			if (m_target != null && m_skillDef != null && !string.IsNullOrEmpty(m_skillDef.m_baseData.SkillMissileSfx))
			{
				uint vfxId = 0;
				VFXMissile vfx = VFXHelper.PlayEntitySlotMissile<VFXMissile>(owner, m_skillDef.m_baseData.SkillMissileSfx, m_skillDef.m_baseData.SkillMissileSfxSlot, out vfxId, false, m_skillEffectSpeedScale, m_skillDef.m_baseData.MissileSfxScal);

				if (vfx != null && m_target != null && m_target.transform != null)
				{
					bool useMissile = false;
					owner.scene.turnbasedMultiController.missleEnd = false;
					//在弹道飞行结束时执行OnHitDisplayWithCheck。
					m_isPlaydamage = true;
					vfx.onFinish = MissileHitCallBack;
					if (m_skillDef != null)
					{
						useMissile = vfx.SetVFXMissileInfo(m_skillDef.m_baseData.SkillBeAtkSlots, m_skillDef.m_baseData.SkillMissileSfxSlot, m_skillDef.m_baseData.SkillMissileSfxType, m_skillDef.m_baseData.SkillMissileSpeed, owner.transBodyInfoCacheRoot, m_target.transBodyInfoCacheRoot);
					}
					// If the missile could not be set up, finishing it at once still runs the
					// callback, so damage is applied.
					if (!useMissile && vfx != null)
					{
						vfx.FinishMissile();
					}
					PlayMissileSound(m_skillEffectSpeedScale);
				}
			}
		}

		/// <summary>
		/// Drives the parent FSM synchronously until no goal state is pending, but only when it is
		/// not already updating, which avoids reentrant updates.
		/// </summary>
		public override void FinishTransition()
		{
			m_transTime = 0;

			Common.FSM<uint> parent = GetParent();
			if (!parent.IsUpdating())
			{
				do
				{
					parent.Update(0);
				} while (parent.GetGoalState() != null);
			}

		}

		void MissileHitCallBack(VFXBase sfx)
		{
			owner.scene.turnbasedMultiController.missleEnd = true;
			// Unlike OnHitDisplayWithCheck, this path is not guarded by the flag, so each missile
			// callback applies damage again.
			OnHitDisplays();
		}

		/// <summary>
		/// 伤害表现
		/// </summary>
		void OnHitDisplayWithCheck()
		{
			if (!m_isPlaydamage)
			{
				m_isPlaydamage = true;
				OnHitDisplays();
			}
		}

		void OnHitDisplays()
		{
			if (m_result != null && m_scene != null)
			{
				for (int ix = 0; ix < m_result.Count; ++ix)
				{
					Character target = m_scene.turnbasedMultiController.GetActor(m_result[ix].code);
					if (target != null)
					{
						OnHitEffect(target);
						OnHitAnimation(target);
						OnHitDamage(target, m_result[ix].disHp);
					}
				}
				BroacastSkillResult();
			}
		}

		void OnHitDamage(Character target, int disHp)
		{
			RolePropertyComponent iprops = target.props;
			if (target != null && iprops != null)
			{
				// disHp is added, so negative values are damage. The new value is not clamped.
				int newHp = iprops.GetBaseProp<int>(RolebaseAttribute.Hp) + disHp;
				iprops.SetBaseProp(RolebaseAttribute.Hp, newHp);
				iprops.EmitHpMesg(int.MaxValue);

				EntityFSM fsm = target.fsm;
				//血为0改变状态
				if (newHp <= 0 && fsm != null)
				{
					EntityFState state = fsm.GetCurrentState();
					if ( state == null || state.GetId() != (uint)EntityState.Dead)
					{
						fsm.TransTo((uint)EntityState.Dead);
						fsm.Update(0.0f);
					}
				}
			}
		}

		void OnHitAnimation(Character target)
		{
			if (target != null && target.fsm != null)
				target.fsm.TryTransTo(EntityState.SimpleBeAttacked);
		}

		void OnHitEffect(Character target)
		{
			if (target != null)
			{
				uint vfxId = 0;

				VFXHelper.PlayEntitySlotVFX(target, m_skillDef.m_baseData.SkillBeAtkSfx, m_skillDef.m_baseData.SkillBeAtkSlots, out vfxId, true, null, m_skillEffectSpeedScale, m_skillDef.m_baseData.BeAtkSfxScal);
				m_vfxIds.Add(vfxId);
				PlayBeAtkSound(m_skillEffectSpeedScale);
			}
		}

		/// <summary>
		/// 播放弹道声音
		/// </summary>
		/// <param name="speedScale">音速</param>
		/// <returns>是否播放成功</returns>
		bool PlayMissileSound(float speedScale = 1f)
		{
			if (owner.transform != null && !string.IsNullOrEmpty(m_skillDef.m_baseData.MissileSound))
			{
				if (SoundSystem.Instance.GetTaggedChannelCount(4) < 3 || owner.IsLocal())
				{
					UnityEngine.Vector3 pos = owner.transform.position;
					return SoundSystem.Instance.PlayFight(m_skillDef.m_baseData.MissileSound, pos, m_skillDef.m_baseData.MissileDelay * 0.001f, 4) > 0;
				}
			}
			return false;
		}

		/// <summary>
		/// 播放受击声音
		/// </summary>
		/// <param name="speedScale">音速</param>
		bool PlayBeAtkSound(float speedScale = 1f)
		{
			if (owner.transform != null && !string.IsNullOrEmpty(m_skillDef.m_baseData.BeAtkSound))
			{
				if (SoundSystem.Instance.GetTaggedChannelCount(5) < 3 || owner.IsLocal())
				{
					UnityEngine.Vector3 pos = owner.transform.position;
					return SoundSystem.Instance.PlayFight(m_skillDef.m_baseData.BeAtkSound, pos, m_skillDef.m_baseData.BeAtkDelay * 0.001f, 5) > 0;
				}
			}
			return false;
		}
	}
}
