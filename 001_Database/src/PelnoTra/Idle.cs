/*
 * Runs the idle state for entities. On enable it picks an animation from the FSM state that came
 * before and plays it, or falls back to idle. Each update then handles sitting, a delayed idle
 * fallback check, the end of the battle-ready pose, and a rest call every 30 seconds. Animation
 * culling is set to renderer-based while in this state and back to always-animate when it ends.
 * CheckTransImp never leaves this state by itself.
 */
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
	public class Idle : EntityFState
	{
		protected const string AnimName_BattleReady = "battleready";
		protected const string AnimName_Idle = "idle";
		protected const string AnimName_Sit = "sit";
		private const float BattleIdleTime = 10f;
		private float m_battleIdleTime = 0.0f;
		private float m_animCheckTime = 0.0f;
		private float restCountDown;

		public Idle()
			: base(EntityState._Begin)
		{
		}

				
		/// <summary>
		/// Picks the animation from the previous state. It returns null when there was no previous
		/// state, and an empty string after AnimPlay. Move and any other unlisted state give idle,
		/// and combat states give battleready.
		/// </summary>
		protected virtual string ChooseAnimation()
		{
			EntityState lastState;
			Common.FSMState<uint> prevState = m_parent.GetLastState();
			if (prevState != null)
				lastState = (EntityState)prevState.GetId();
			else
				lastState = EntityState.Undefined;

			string anim = null;
			switch (lastState)
			{
				case EntityState.Move:
					anim = AnimName_Idle;
					break;
				case EntityState.BeAttacked:
				case EntityState.UseSkill:
				case EntityState.ComboCheck:
					anim = AnimName_BattleReady;
					break;
				case EntityState.AnimPlay:
					anim = string.Empty;
					break;
				case EntityState.Undefined:
					break;
				default:
					anim = AnimName_Idle;
					break;
			}

			return anim;
		}

		protected override bool OnEnable()
		{
			restCountDown = 30;
			// If the chosen animation has not started playing after 0.1 seconds, OnUpdate plays
			// idle. float.MaxValue turns this check off once a play has succeeded.
			m_animCheckTime = 0.1f;
			m_battleIdleTime = 0.0f;
			if (m_host != null && m_host.animation != null)
			{
				//取消裁减避免状态出现错误跳变
				m_host.animation.cullingType = AnimationCullingType.BasedOnRenderers;
				string anim = ChooseAnimation();
				if(!string.IsNullOrEmpty(anim))
				{
					string playingAnim = m_host.animation.GetCurrentPlayingAnimation();
					// The battle-ready pose lasts BattleIdleTime, 10 seconds, before OnUpdate
					// switches to idle.
					if(anim == AnimName_BattleReady)
					{
						m_battleIdleTime = BattleIdleTime;
					}
					// An animation that is already playing is not restarted.
					if(anim != playingAnim)
					{
						if (m_host.Play(anim, AnimationManager.WrapMode.Loop, true, 0.2f, 1.0f, 0.0f))
						{
							m_animCheckTime = float.MaxValue;
							return true;
						}
					}
					else
					{
						return true;
					}
				}
				// Falls back to idle when no animation was chosen, or when the chosen one was not
				// idle and failed to play. A failed idle is left for the timed check. The third
				// argument is false only when there was no previous state.
				if (string.IsNullOrEmpty(anim) || (anim!= AnimName_Idle && anim != string.Empty) )
				{
					if (m_host.Play(AnimName_Idle, AnimationManager.WrapMode.Loop, anim != null, 0.2f, 1.0f, 0.0f))
					{
						m_animCheckTime = float.MaxValue;
					}
				}
			}
			return true;
		}
		protected override void OnDisable()
		{
			//取消裁减
			if (m_host != null && m_host.animation != null)
			{
				m_host.animation.cullingType = AnimationCullingType.AlwaysAnimate;
			}
		}

		protected override bool OnInit(object param)
		{
			return base.OnInit(param);
		}

		protected override void OnDestroy()
		{
		}

		protected override bool OnUpdate(float _dt)
		{
			// A player that has RideAway in its pfsm but is not mounted sits. The early return
			// happens only on the update that starts the sit animation, so the timers skip that
			// update.
			var p = m_host as Player;
			if (p != null && m_host != null && m_host.animation != null && m_host.pfsm != null && m_host.pfsm.IsExistState((uint)EntityState.RideAway) && !p.mounted)
			{
				if (!m_host.skin.mainAnimationPlayer.IsPlaying(AnimName_Sit))
				{
					m_host.Play(AnimName_Sit, AnimationManager.WrapMode.Loop, true, 0.2f, 1.0f, 0.0f);
					return true;
				}
				
			}
			// The fallback check counts down and fires once, playing idle only if nothing is
			// playing.
			if (m_animCheckTime != float.MaxValue)
			{
				if (m_animCheckTime <= 0.0f)
				{
					if (m_host != null && m_host.animation != null && !m_host.animation.IsPlaying())
					{
						m_host.Play(AnimName_Idle, AnimationManager.WrapMode.Loop, true, 0.2f, 1.0f, 0.0f);
						m_animCheckTime = float.MaxValue;
					}
				}
				else if (m_animCheckTime > 0.0f)
				{
					m_animCheckTime -= _dt;
				}
			}

			if (m_battleIdleTime > 0.0f)
			{
				m_battleIdleTime -= _dt;
				if (m_battleIdleTime <= 0.0f)
				{
					m_battleIdleTime = 0.0f;
					if (m_host != null)
					{
						m_host.Play(AnimName_Idle, AnimationManager.WrapMode.Loop, true, 0.2f, 1.0f, 0.0f);
						
					}
				}
			}
			// Every 30 seconds in this state, players, pets and NPCs are told to rest, and the
			// countdown starts again.
			if (restCountDown > 0)
			{
				restCountDown -= _dt;
				if (restCountDown <= 0)
				{
					restCountDown = 30;
					if (m_host is Player)
					{
						(m_host as Player).DoRest();
					}
					if (m_host is Pet)
					{
						(m_host as Pet).DoRest();
					}
					if (m_host is Npc)
					{
						(m_host as Npc).DoRest();
					}
				}
			}
			return true;
		}

		protected override uint CheckTransImp(float _dt)
		{
			return m_id;
		}
	}
}
