/*
 * Client-side model of one buff on a character, built from a server buff record and its table
 * config. The constructor copies ids and reads the buff and skill tables to set timing, effect
 * type, icon, visual effect and announcement settings. BuffCache then drives OnBegin, OnTick and
 * OnEnd, which emit add, update and delete signals, play or stop a slot effect, and show
 * announcement panels. Time is kept in milliseconds: m_runTime grows each tick and m_remainTime is
 * derived as m_allTime minus it. Owner is not stored here but read through OwnerCache, so
 * OwnerCache must be set before any hook runs.
 */
using System;
using UnityEngine;
using PelroTo;
using Database;
using Common;
using HUDSys;

namespace PelnoTra
{
	public class Buff
	{
		public ulong m_uid; //BUFF 唯一标示
		public int m_id; //BUFF id,读取表格
		public uint m_skillID; //技能ID
		public uint m_serial;//技能一次操作唯一ID
		public uint m_level;// 技能等级
		public uint m_layerCount;// 叠加层数
		public bool m_isBegined; //BUFF是否已经开启
		public float m_timeCount; //BUFF计时器 -- 每个BUFF都会自动计时，根据计时器时间作为刷新频率调用接口。BUFF时长从开启计算，而非创建
		public BuffShowTime m_showTime; //BUFF触发表现时机
		public double m_remainTime; //BUFF持续时间
		public double m_runTime;    //BUFF实际运行时间
		public double m_allTime;    //BUFF持续时间
		public float[] m_param = new float[4]{0,0,0,0}; //BUFF参数
		public float m_delayTime; //BUFF运行频率
		public bool m_isHole; //BUFF是否永久有效
		public bool m_isRemoveDeadth; //角色死亡时，是否移除buff
		public BuffEffectType m_type; //BUFF类型 对应Buff表 BuffEffect
		public int m_icon; //BUFF图标,通知客户端需要显示该BUFF
		public bool m_durationDisplay; //Buff持续时间显示
		public Character Owner { get { return OwnerCache.Owner; } }
		public float m_scale;
		public string m_sfx;
		public SlotTool.Slot m_slot;
		public uint m_vfxId;//特效id
		/// <summary>
		/// Nonzero only while an async effect load is pending; clearing it on removal makes the
		/// load callback skip playing.
		/// </summary>
		uint m_vfxAsyncGUID;//特效GUID
		public BuffCache OwnerCache;
		public CfgBuffAnnounce m_announceCfg;

		protected Buff(BuffInfo aBuff)
		{
            m_id = aBuff.m_id;
            m_uid = aBuff.m_uid;
            m_skillID = aBuff.m_skillID;
            m_serial = aBuff.m_serial;
			m_level = aBuff.m_level;
			// Every new buff starts at a single layer; the layer count is not read from the
			// record.
			m_layerCount = 1;
			m_vfxAsyncGUID = 0;

            Cfgbuff aConfig = Cfgbuff.Get(m_id);
			if (aConfig != null)
			{
				// Buffs start on creation by default; if the skill has a missile effect name
				// longer than one character, the start waits for the skill hit instead (see
				// BuffCache.TriggerBuff).
				m_showTime = BuffShowTime.OnCreate;
				Cfgskill skillConfig = Cfgskill.Get((int)aBuff.m_skillID);
				if (skillConfig != null && skillConfig.SkillMissileSfx.Length > 1)
				{
					m_showTime = BuffShowTime.OnSkillHit;
				}

                Database.Cfgbuff buffConfig = Database.Cfgbuff.Get(aBuff.m_id);
                m_isHole = buffConfig.ishaloed == 1;
                m_remainTime = aBuff.m_remainTime;

				// Permanent buffs keep zero remaining time, so OnTick never counts them down.
				if (m_isHole)
				{
					m_remainTime = 0;
				}
				else
				{
                    if (buffConfig != null && buffConfig.BuffDuration != null && buffConfig.BuffDuration.Length >= 2)
                    {
                        double constValue = buffConfig.BuffDuration[0];
                        double gainValue = buffConfig.BuffDuration[1];
                        // Total duration grows linearly with level: with BuffDuration {5000, 1000}
                        // and level 3, m_allTime is 5000 + 1000 * 2 = 7000 ms, and a record with
                        // 4000 ms left gives m_runTime 3000.
                        m_allTime = constValue + gainValue * (aBuff.m_level - 1);
                        if (aBuff.m_remainTime > 0)
                        {
                            m_runTime = m_allTime - aBuff.m_remainTime;
                        }
                    }
				}
                m_isRemoveDeadth = (aConfig.BuffDeathdel == 1);
                m_type = (BuffEffectType)aConfig.BuffEffect;
                m_param[0] = aConfig.BuffParam1;
                m_param[1] = aConfig.BuffParam2;
                m_param[2] = aConfig.BuffParam3;
                m_param[3] = aConfig.BuffParam4;
				m_durationDisplay = (aConfig.DurationDisplay == 1);
				m_icon = aConfig.BuffICON;
				m_scale = aConfig.SfxScal;
				m_vfxId = 0;
				m_sfx = aConfig.BuffSfx;
				m_slot = (SlotTool.Slot)aConfig.BuffSfxSlots;
				
				if( buffConfig.Announce != 0 )
				{
					m_announceCfg = CfgBuffAnnounce.Get(buffConfig.Announce);
				}

			    // Divided by 1000 so it can be compared with m_timeCount, which accumulates
			    // seconds.
			    m_delayTime = buffConfig.BuffDelay/1000;
            }
		}

		public virtual void OnBegin()
		{
			m_isBegined = true;
			HandlePlayEffect(true);
            Game.Sig.skill.emit_AddBuff(Owner, m_uid, m_id, (float)m_remainTime, m_durationDisplay);
			
			// Msg_time acts as bit flags: 1 announces on start, 2 announces periodically while
			// running (values 2, 3, 6, 7), and 4 announces on end (values 4 and up); the panel
			// receives state 1, 2 or 3 to tell which.
			if( m_announceCfg != null )
			{
				if( m_announceCfg.Msg_time % 2 == 1 )
				{
					// Announcements show when the owner is the local player, and for other
					// characters only when msg_target is 1.
					if(Owner.IsLocalPlayer())
					{
						ShowBuffAnnounce(1);
					}
					else if(m_announceCfg.msg_target == 1)
					{
						ShowBuffAnnounce(1);
					}
				}
			}
		}
		
		public virtual void OnEnd(bool isNormalOver)
		{
			HandlePlayEffect(false);
			Game.Sig.skill.emit_DeleteBuff(Owner, m_uid);
			
			if( m_announceCfg != null )
			{
				if( m_announceCfg.Msg_time >= 4 )
				{
					if(Owner.IsLocalPlayer())
					{
						ShowBuffAnnounce(3);
					}
					else if(m_announceCfg.msg_target == 1)
					{
						ShowBuffAnnounce(3);
					}
				}
			}
		}

		public virtual void OnTick(float dt)
		{
			if (m_isBegined)
			{
				// dt is in seconds; runtime is kept in milliseconds to match m_allTime.
				m_runTime += dt * 1000;
				if (m_remainTime > 0)
				{
					// Only timed buffs count down, and the result is cut to whole milliseconds;
					// once it reaches zero or below, it stops being updated.
					m_remainTime = (int)(m_allTime - m_runTime);
				}
				m_timeCount += dt;
				// The periodic check fires once per m_delayTime seconds; with a delay of zero it
				// fires every tick.
				if( m_timeCount >= m_delayTime )
				{
					m_timeCount = 0;
					if( m_announceCfg != null )
					{
						//开始后，每隔一段时间发一次报告
						if( m_announceCfg.Msg_time == 2 || 
							m_announceCfg.Msg_time == 3 ||
							m_announceCfg.Msg_time == 6 ||
							m_announceCfg.Msg_time == 7 )
						{
							if(Owner.IsLocalPlayer())
							{
								ShowBuffAnnounce(2);
							}
							else if(m_announceCfg.msg_target == 1)
							{
								ShowBuffAnnounce(2);
							}
						}
					}
				}
			}
		}

		public virtual void UpdateBuff()
		{
			Game.Sig.skill.emit_UpdateBuff(Owner, m_uid, m_id, (float)m_remainTime, m_durationDisplay);
		}

		public void HandelCycleData(BuffHurtData aInfo)
		{
			Owner.OnHandleBuffResult(aInfo);
        }
		
		public void ShowBuffAnnounce( int state )
		{
			// Reuses an open announcement panel or opens one if none is found; a null result from
			// Open skips the update.
			BuffAnnouncePanel panel = UIManager.Instance.FindUISceneByType<BuffAnnouncePanel>(false);
			
			if( panel == null )
			{
				panel = BuffAnnouncePanel.Open();
			}
			
			if( panel != null )
			{
				panel.SetInfo( m_announceCfg, state, Owner.props.GetBaseProp<string>(RolebaseAttribute.Name) );
			}
		}

		public virtual void HandlePlayEffect(bool aIsAdd)
		{
			//非本地玩家不播放限时舞蹈特效
			if (m_type == BuffEffectType.BuffLimitTimeDance && !Owner.IsLocalPlayer())
			{
				return;
			}
			if (aIsAdd)
			{
				// An empty name or "0" means the buff has no effect, so no id is kept.
				if (string.IsNullOrEmpty(m_sfx) || m_sfx == "0")
				{
					m_vfxId = 0;
					return;
				}
				try
				{
					// p is null for owners that are not Player, which skips every player-only
					// check below.
					var p = Owner as Player;
					if (m_slot == SlotTool.Slot.Back && p != null && p.mounted)
						return;
					if (p != null && !p.IsLocalPlayer() && p.pfsm.IsExistState((uint)Player.FunctionState.Waiting))
						return;

					if ((m_slot == SlotTool.Slot.Chest || m_slot == SlotTool.Slot.Head || m_slot == SlotTool.Slot.LHand || m_slot == SlotTool.Slot.RHand) 
						&& p != null && p.inAwaken)
						return;
					else if ((m_slot == SlotTool.Slot.Chest || m_slot == SlotTool.Slot.Head || m_slot == SlotTool.Slot.LHand || m_slot == SlotTool.Slot.RHand)
						&& SlotTool.FindSlotTransform(Owner.transform, m_slot) == null)
						return;

					// Without a body skin there is no model to attach the effect to.
					if (!Owner.skin.HasSkin(SkinComponentsType.Body))
						return;
					ModelLODLevel lodLevel;
					string srcPath;
					// Plays at once when the model's LOD allows it; otherwise, unless the model is
					// hidden, the resource is loaded first and played in the callback.
					if (PelroTo.VFX.VFXHelper.IsEntityReadyToUseVFX(Owner, m_sfx, out srcPath, out lodLevel))
					{
						// LOD is acceptable, play VFX directly.
						PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(Owner, m_sfx, m_slot, out m_vfxId, true, null, 1.0f, m_scale);
					}
					else if (lodLevel != ModelLODLevel.Hide)
					{
						//LOD is not acceptable, but model is not hidden. Possibly corpse. Load sfx async.
						m_vfxAsyncGUID = 1;
						// The callback finishes the loaded instance, which serves only to get the
						// resource loaded, before playing the slot effect.
						Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(srcPath, false, (vfx, arr) =>
						{
							if (vfx != null)
								vfx.Finish(false);
							// The flag is zero if the buff was removed during the load, so the
							// effect is not played on a buff that has ended.
							if (m_vfxAsyncGUID == 0)
								return;
							m_vfxAsyncGUID = 0;
							// Find slot again
							PelroTo.VFX.VFXHelper.PlayEntitySlotVFX(Owner, m_sfx, m_slot, out this.m_vfxId, true, null, 1.0f, m_scale);
						});
					}
				}
				catch (Exception)
				{
					// Any exception while setting up the effect is logged with the effect path,
					// and the buff stays without an effect.
					ULogFile.sharedInstance.LogError("Buff VFX resource path: " + m_sfx + " is error!");
				}
			}
			else
			{
				// Cancels a pending async play.
				if(m_vfxAsyncGUID != 0)
				{
					m_vfxAsyncGUID = 0;
				}
				// The id is cleared only when Stop reports success; otherwise it is kept.
				if (m_vfxId > 0 && Owner != null && Owner.vfxPlayer != null && Owner.vfxPlayer.Stop(m_vfxId))
				{
					m_vfxId = 0;
				}
			}
		}
    }
}
