/*
 * Plays a random rest idle and owns the effects its animation events spawn. OnEnable tries random
 * idle_rest clips, falls back to plain idle_rest, and uses the clip length as the transition time.
 * It fails when no clip is found, or when the host is a mounted driver without a PlayerSkin.
 * OnAnimEvent_PlayVFX starts each name-and-slot effect once and tracks it in vfxName by effect id;
 * OnDisable unloads them all.
 */
using UnityEngine;
using System.Collections.Generic;
using PelroTo;
using PelroTo.VFX;
using Database;
using Common;
using PelnoTra;

namespace PelnoTra
{
	public class Rest : TransitionState
	{
		private float transitionTime = 0;
		/// <summary>
		/// Maps effect ids from vfxPlayer to name plus slot, so an effect already running on that
		/// slot is not started again.
		/// </summary>
		protected Dictionary<uint, string> vfxName = new Dictionary<uint, string>();

		public Rest() : base( EntityState.Rest, EntityState._Begin)
		{
		}

		protected override float GetTransitionTime()
		{
			return transitionTime;
		}

		protected override bool OnEnable()
		{
			transitionTime = 0;
			int tryCount = 5;
			// Random.Range with int arguments excludes the maximum, so this picks idle_rest1 to
			// idle_rest4.
			string animName = "idle_rest" + Random.Range(1, 5);
			m_host.skin.ResetHudSlot(SkinComponentsType.Body, SlotTool.Slot.Rest);
			while (tryCount > 0)
			{
				--tryCount;
				if (m_host.skin.CheckAnimation(animName))
				{
					break;
				}
				animName = "idle_rest" + Random.Range(1, 5);
			}

			if (tryCount == 0)
			{
				animName = "idle_rest";
				if (m_host.skin.CheckAnimation(animName))
				{
					tryCount = 1;
				}
			}

			if (tryCount > 0)
			{
				transitionTime = m_host.skin.GetClipLength(animName);
				if (((m_host as Player) != null) && ((m_host as Player).mountedAsDriver))
				{
					if (!(m_host.skin is PlayerSkin))
					{
						return false;
					}
				}
				else
				{
					// The clip is not played when the state machine reports a UseLifeSkill state.
					if (!m_host.pfsm.IsExistState((uint)EntityState.UseLifeSkill))
					{
						m_host.Play(animName, WrapMode.Once, true, 0.2f);
					}
				}

				return true;
			}

			return false;
		}

		//播特效
		public override void OnAnimEvent_PlayVFX(string name, string slot)
		{
			base.OnAnimEvent_PlayVFX(name, slot);
			Transform trans = SlotTool.FindSlotTransform(m_host.transModelInfoCacheRoot, slot, null);
			if (trans == null)
			{
				trans = m_host.skin.root;
			}
			string saveName = name + slot;
			bool match = true;
			List<uint> deleteVfx = new List<uint>();
			foreach (uint _vfxUID in vfxName.Keys)
			{
				if (Singleton<VFXManager>.Instance.Get(_vfxUID) == null)
				{
					deleteVfx.Add(_vfxUID);
					continue;
				}
				if (vfxName[_vfxUID] == saveName)
				{
					match = false;
					break;
				}
			}
			// Stale ids are removed after the loop because changing a Dictionary while enumerating
			// its keys throws.
			for (int i = 0; i < deleteVfx.Count; i++)
			{
				vfxName.Remove(deleteVfx[i]);
			}
			if (match)
			{
				Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(name, true, (VFXffect vfx, object[] arrObj) =>
				{
					if (vfx != null)
					{
						Singleton<VFXManager>.Instance.Unload(vfx);
					}
					uint uiVFXID = m_host.vfxPlayer.Play(name, true, trans, null, m_host.skin.root.gameObject.layer, 1, 1, Vector3.zero, true);
					if (uiVFXID != 0)
					{
						vfxName.Add(uiVFXID, saveName);
					}
				}
				);
				
			}
		}

		protected override void OnDisable()
		{
			m_host.skin.ResetHudSlot(SkinComponentsType.Body, SlotTool.Slot.HandR);
			base.OnDisable();
			foreach (uint _vfxUID in vfxName.Keys)
			{
				Singleton<VFXManager>.Instance.Unload(_vfxUID);
			}
			vfxName.Clear();
		}
	}
}
