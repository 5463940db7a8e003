/*
 * Keeps the list of buffs on one character and applies server buff messages to it. EnCache
 * validates a record, creates a buff through BuffFactory, and starts it either now or after its
 * skill hits. DeCache, UpdateBuff and EnCycleCache find a buff by unique id and then end it,
 * refresh it or forward data to it, while Tick drives every buff each frame. Owner must be set
 * before buffs are added, since each buff reads its owner through this cache. BuffCycle, a buff
 * subclass, queues hurt data and applies it on the next tick.
 */
using System.Collections.Generic;
using Network;
using Network.Messages;
using Database;
using HUDSys;
using UnityEngine;
using Common;

namespace PelnoTra
{
	public class BuffCache
	{
        public static Handle_BuffInfo delegate_BuffInfo;

		List<Buff> m_buffCache = new List<Buff>();
		Character m_owner;

		public void EnCache(BuffInfo aBuff)
		{
            Cfgbuff config = Cfgbuff.Get(aBuff.m_id);
            // Rejects a missing config and effect values of 44 or more, logging and adding
            // nothing.
            if (config == null || config.BuffEffect >= 44)
            {
                Debug.LogError("Buff配置表数据错误!");
                ULogFile.sharedInstance.LogWarningEx("BuffBug", "Buff配置表数据错误!");
                return;
            }

			var func = BuffFactory.Create((BuffEffectType)config.BuffEffect, aBuff);
			// A null result means the effect type has no registered factory; the buff is then
			// dropped without a log.
			if (func != null)
			{
				// Set before OnBegin, which reaches Owner through this cache.
				func.OwnerCache = this;
				m_buffCache.Add(func);
				if (func.m_showTime == BuffShowTime.OnCreate)
				{
					func.OnBegin();
				}
				else
				{
					// A hit-timed buff waits only when its skill is found by serial and has not
					// hit yet, and TriggerBuff starts it later; a missing skill cache or skill
					// starts it now.
					if (Owner.skillCache != null)
					{
						Skill skill = Owner.skillCache.FindSkillBySerial(aBuff.m_serial);
						//没有命中
						if (skill != null && !skill.isAlreadyOnHit)
						{
							// Returning here also skips the HUD state message for that buff.
							return;
						}
					}
					func.OnBegin();
				}
				if( config.isdisplay == 1 )
				{
					Singleton<HUDSys.HUDManager>.Instance.BuffStateMsg( func.m_type, Owner );
				}
			}
		}

		public void DeCache(GS2U_BuffInfo info)
		{
			for (int i = 0; i < m_buffCache.Count; i++)
			{
				Buff t = m_buffCache[i];
				if (t.m_uid == info.m_buffUID)
				{
					// Normal end; only the first buff with the matching unique id is removed.
					t.OnEnd(true);
					m_buffCache.Remove(t);
                    return;
				}
			}
		}

		public void UpdateBuff(GS2U_BuffInfo info)
		{
			for (int i = 0; i < m_buffCache.Count; i++)
			{
				Buff t = m_buffCache[i];
				if (t.m_uid == info.m_buffUID)
				{
					t.m_skillID = info.m_skillID;
					t.m_level = info.m_level;
					t.m_serial = info.m_serial;
					// The server end time is taken as the remaining time, and runtime is rebuilt
					// from it so OnTick continues from the server's value.
					t.m_remainTime = info.m_endTime;
					// Update BuffRuntime 
					if (t.m_remainTime > 0)
					{
						t.m_runTime = t.m_allTime - t.m_remainTime;
					}
					t.UpdateBuff();
                    return;
				}
			}
		}

		public void EnCycleCache(BuffHurtData aInfo)
		{
			for (int i = 0; i < m_buffCache.Count; i++)
			{
				Buff t = m_buffCache[i];
				if (t.m_uid == aInfo.m_buffUID)
				{
					t.HandelCycleData(aInfo);
                    return;
				}
			}
		}

		public void TriggerBuff(BuffShowTime aTime, uint aSkillID)
		{
			for (int i = 0; i < m_buffCache.Count; i++)
			{
				Buff t = m_buffCache[i];
				// Starts every not-yet-begun buff of that skill and timing, not just the first.
				if (aSkillID == t.m_skillID && !t.m_isBegined && t.m_showTime == aTime)
				{
					t.OnBegin();
				}
			}
		}

		public Buff FindBuffByID(int id)
		{
			for (int i = 0; i < m_buffCache.Count; i++)
			{
				Buff t = m_buffCache[i];
				if (t.m_id == id)
				{
					return t;
				}
			}
			return null;
		}

		public Buff FindBuffByType(BuffEffectType t)
		{
			for (int i = 0; i < m_buffCache.Count; i++)
			{
				Buff buff = m_buffCache[i];
				if (buff.m_type == t)
				{
					return buff;
				}
			}
			return null;
		}

		public void DeleteBuff(uint aSkillID)
		{
			for (int i = 0; i < m_buffCache.Count; i++)
			{
				Buff t = m_buffCache[i];
				if (t.m_skillID == aSkillID)
				{
					// Asks the server to remove the first buff from that skill; the local list is
					// not changed here.
					U2GS_DelBuff hitInfo = new U2GS_DelBuff();
					hitInfo.m_buffID = (uint)t.m_id;
					hitInfo.m_code = t.Owner.code;
                    Networker.Instance.SendMessage(hitInfo);
					break;
				}
			}
		}

		public void Clear()
		{
			if (m_buffCache != null)
			{
				// Ends each buff in reverse order with a non-normal end, then empties the list.
				for (int i = m_buffCache.Count - 1; i >= 0; i--)
				{
					m_buffCache[i].OnEnd(false);
				}
				m_buffCache.Clear();
			}
		}

		public void ClearDeadEffect()
		{
			for (int i = m_buffCache.Count - 1; i >= 0; i--)
			{
				Buff t = m_buffCache[i];
				// Only stops effects; buffs flagged for removal on death stay in the list.
				if (t.m_isRemoveDeadth)
				{
					t.HandlePlayEffect(false);
				}
			}
		}

		public void HandleDisplay(bool isOpen)
		{
			for (int i = 0; i < m_buffCache.Count; i++)
			{
				m_buffCache[i].HandlePlayEffect(isOpen);
				m_buffCache[i].UpdateBuff();
			}
		}

		public void ReflushBuffs(Character ower)
		{
			for (int i = 0; i < m_buffCache.Count; i++)
			{
				// Effects are stopped while Owner still points to the old character, whose effect
				// player holds the ids, and are then replayed on the new one.
				m_buffCache[i].HandlePlayEffect(false);
			}
            Owner = ower;
			for (int i = 0; i < m_buffCache.Count; i++)
			{
				m_buffCache[i].HandlePlayEffect(true);
			}
		}

		public void InitCharacteBuffs(BuffBaseInfo_List ary)
		{
			if (ary != null)
			{
				// Replaces all current buffs; skill id 0 and level 1 are used because the list
				// carries only ids and times.
				Clear();
				for (int i = 0; i < ary.Count; i++)
				{
					BuffInfo info = new BuffInfo();
					info.m_uid = ary[i].m_buffUID;
					info.m_id = (int)ary[i].m_buffID;
					info.m_skillID = 0;
					info.m_level = 1;
					info.m_remainTime = (int)ary[i].m_time;
					EnCache(info);
				}
			}
		}

		public void Tick(float deltaTime)
		{
			// The count is read on each pass, so buffs added during a tick are also ticked.
			for (int i = 0; m_buffCache != null && i < m_buffCache.Count; i++)
			{
				if (m_buffCache[i] != null)
				{
					m_buffCache[i].OnTick(deltaTime);
				}
			}
		}

		public string Dump()
		{
			var sb = StringUtils.newStringBuilder;
			sb.AppendLine("BufferCache.Dump");
			if (this.m_buffCache.Count > 0)
			{
				for (int i = 0; i < this.m_buffCache.Count; i++)
				{
					var buff = this.m_buffCache[i];
					var buffConfig = Cfgbuff.Get((int) buff.m_id);
					var name = buffConfig != null ? buffConfig.BuffName : "<Unknown>";
					sb.AppendFormat("{0}: bufName = {1}, effect = {2}\n", i, name, buff.m_type);
				}
			}
			else
			{
				sb.AppendLine("\tno any buffers.");
			}
			return sb.ToString();
		}
        
		public List<Buff> BuffAry
		{
			get
			{
				// Returns the live list, not a copy.
				return m_buffCache;
			}
		}
		public Character Owner
		{
			get
			{
				return m_owner;
			}
			set
			{
				m_owner = value;
			}
		}

	}


	public class BuffCycle : Buff
	{
		List<BuffHurtData> m_hurtDataCache = new List<BuffHurtData>();

		public BuffCycle(BuffInfo aBuff)
			: base(aBuff)
		{
		}

		public void AddCycleData(BuffHurtData aInfo)
		{
			m_hurtDataCache.Add(aInfo);
		}

		public override void OnEnd(bool isNormalOver)
		{
			// Flushes any queued hurt data before the normal end.
			OnTick(0);
			base.OnEnd(isNormalOver);
		}

		public override void OnTick(float dt)
		{
			// Queued data is held until the buff has begun, then applied in order and cleared;
			// this override does not run the base timing or announcements.
			if (m_isBegined)
			{
				for (int i = 0; i < m_hurtDataCache.Count; i++)
				{
					BuffHurtData info = m_hurtDataCache[i];
					Owner.OnHandleBuffResult(info);
				}
				m_hurtDataCache.Clear();
			}
		}
	}
}
