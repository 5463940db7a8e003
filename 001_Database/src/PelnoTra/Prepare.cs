/*
 * Enters the skill-preparation state. It reads a skill id, level, caster id and target codes from
 * the pending command, picks the main target (from the local controller's or pet's blackboard when
 * the host is local), turns the host toward it, creates the skill and enqueues it in the
 * character's skill cache. While the state is active, CheckTransImp chooses Casting or UseSkill
 * from the skill's spell flags. For UseSkill it hands the skill and the command to the parent
 * machine as user data.
 */
using UnityEngine;
using System.Collections.Generic;
using PelroTo;
using Common;
using PelnoTra;

namespace PelnoTra
{
	public class Prepare : TransitionState
	{
		FSMPrepareType m_type;
		Skill m_skill;
		Character m_character;

		public FSMPrepareType type
		{
			get { return m_type; }
		}

		/// <summary>
		/// Casts m_host once and caches the result; it stays null when the host is not a Character.
		/// </summary>
		private Character character
		{
			get
			{
				if (m_character == null)
				{
					m_character = m_host as Character;
				}
				return m_character;
			}
		}

		/// <summary>
		/// Returns 0 when no skill has been created, for example after OnEnable failed.
		/// </summary>
		public uint skillInstanceId
		{
			get
			{
				if (m_skill != null)
				{
					return m_skill.instId;
				}
				return 0;
			}
		}

		public SkillProtoClient skillProto
		{
			get
			{
				if (m_skill != null)
				{
					return m_skill.skillDef;
				}
				return null;
			}
		}

		public Prepare() : base( EntityState.Prepare, EntityState.UseSkill)
		{
			m_type = FSMPrepareType.USESKILL;
		}



		protected override bool OnEnable()
		{
			uint skillId = 0;
			uint skillLevel = 0;
			ulong targetCode = 0;
			uint casterPlayerid = 0;
			List<ulong> targets = new List<ulong>();
			if(m_host == null || m_host.transform == null || m_host.scene == null)
			{
				return false;
			}

			if(m_cmd != null)
			{
				using(var reader = m_cmd.CreateReader())
				{
					if(reader == null)
					{
						return false;
					}
					// The command's fields come in a fixed order: skill id, skill level, caster
					// player id, then an int count followed by that many ulong target codes.
					skillId = reader.Read<uint>();
					skillLevel = reader.Read<uint>();
					casterPlayerid = reader.Read<uint>();
					int length = reader.Read<int>();
					for(int i = 0; i < length; i++)
					{
						targetCode = reader.Read<ulong>();
						targets.Add(targetCode);
					}
				}
			}

			Character trueTarget = null;

			// Only the first target code is resolved to the main target; a code that is not found,
			// or is not a Character, gives null.
			trueTarget = targets.Count > 0 ? m_host.scene.FindEntity(targets[0]) as Character: null;

			// For a local host, the command's targets are replaced by the blackboard's targets and
			// main target. These come from the PlayerController if there is one, otherwise from
			// the Pet.
			if(m_host.IsLocal())
			{
				targets.Clear();
				PlayerController pController = character.actionCmdController as PlayerController;
				if(pController != null)
				{
					trueTarget = pController.blackboard.skillMainlyTarget;
					List<Character> chars = pController.blackboard.skillTargets;
					for(int i = 0; i < chars.Count; i++)
					{
						targets.Add(chars[i].code);
					}
				}
				else
				{
					Pet pet = m_host as Pet;
					if(pet != null)
					{
						trueTarget = pet.blackboard.skillMainlyTarget;
						List<Character> chars = pet.blackboard.skillTargets;
						for(int i = 0; i < chars.Count; i++)
						{
							targets.Add(chars[i].code);
						}
					}
				}
			}


			// Skipped when the positions are equal, since their difference would be a zero
			// direction vector.
			if(trueTarget != null && trueTarget.position2d != m_host.position2d)
			{
				m_host.SetDirection2d(trueTarget.position2d - m_host.position2d, false, false);
			}
			
			m_skill = SkillFactory.Create(skillId, skillLevel);

			if(m_skill != null)
			{
				// A nonzero result keeps the skill: it is bound to the character and target,
				// created, and its request is sent. A zero result drops the skill.
				uint errorCode = character.skillCache.EnCache(m_skill, targets, casterPlayerid);
				if(errorCode != 0)
				{
					m_skill.BindObject(character, trueTarget, true);
					m_skill.OnCreate();
					m_skill.SendRequest();
				}
				else
				{
					m_skill = null;
				}
			}

			// Without a skill, the transition is finished at once and the enable fails.
			if(m_skill == null)
			{
				FinishTransition();
	    		return false;
			}
           
			return true;
		}

		protected override void OnDisable()
		{
			if(m_skill != null)
			{
				m_skill = null;
			}
		}

		/// <summary>
		/// A spell returns float.MaxValue, so the state waits on CheckTransImp instead of a timer;
		/// any other skill returns 0.
		/// </summary>
		protected override float GetTransitionTime()
		{
			if(m_skill.IsSpell() == true){
                return float.MaxValue;
            }
			return 0f;
		}
			
		const int BossMonsterType = 1;
		protected override uint CheckTransImp(float dt)
		{
			uint dest = (uint)EntityState.Idle;
			
			if(m_skill == null || m_skill.linkToAction == false)
			{
				return dest;
			}
		
			// A non-spell skill goes to UseSkill. A spell whose currState is null or in its spell
			// state goes to Casting, and a spell past that state goes to UseSkill.
			if(m_skill.IsSpell() == false)
			{

				dest = (uint)EntityState.UseSkill;
			}
			else if(m_skill.currState == null || m_skill.IsSpellState() == true)
			{
				dest = (uint)EntityState.Casting;
			}
			else
			{
				dest = (uint)EntityState.UseSkill;
			}

			// m_cmd is cleared after being packed, so the command now belongs to the parent's user
			// data and is not reused here.
			if(dest == (uint)EntityState.UseSkill)
			{
				SKillCmdData cmdData = new SKillCmdData();
				cmdData.m_skill = m_skill;
				cmdData.m_cmd = m_cmd;

				m_cmd = null;

				GetParent().SetUserData(cmdData);
			}

			return dest;
		}
		protected override bool OnInit (object param)
		{
			return base.OnInit (param);
		}

		protected override void OnDestroy ()
		{
			m_skill = null;
		}
	}
}
