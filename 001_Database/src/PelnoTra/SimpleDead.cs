/*
 * Handles a simple death. Entering plays a fixed effect on one slot; CheckTransImp then counts
 * down 0.8 seconds and calls PostDelete. PostDelete stops the host's effects, removes it from the
 * turn-based controller and uninitializes it. The state always returns its own id, so the host
 * never leaves it by transition.
 */
using UnityEngine;
using System.Collections.Generic;
using PelroTo;
using PelroTo.VFX;
using Locale;
using Database;

namespace PelnoTra
{
	public class SimpleDead : EntityFState
	{
		private const float DeleteObjectDelay = 0.8f;
		
		/// <summary>
		/// Set by PostDelete, so the teardown runs once even though both CheckTransImp and
		/// OnDisable can call it.
		/// </summary>
		private bool m_emitDelete;
		private float m_deleteDelay = SimpleDead.DeleteObjectDelay;
		private const string vfxPath = "eternal/ef_chuansong03";
		private const string slotName = "p_m_origin";
		public SimpleDead() :  base(EntityState.SimpleDead)
		{
			
		}

		protected override bool OnEnable()
		{
			m_deleteDelay = DeleteObjectDelay;
			m_emitDelete = false;
			if (m_host == null || m_host.animation == null || m_host.scene == null)
			{
				return false;
			}

            PlayDeadVfx();
            return true;
		}

        protected void PlayDeadVfx()
        {
            if (m_host == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(vfxPath))
            {
                return;
            }
            List<string> slotNames = new List<string>();
            slotNames.Add(slotName);
            List<uint> outList = new List<uint>();
            float _scaleMotif = 1;
            float _scaleTime = 1;
            VFXHelper.PlayEntitySlotsVFX(m_host, vfxPath, slotNames, ref outList, true, null, _scaleMotif, _scaleTime);
        }


		protected override void OnDisable()
		{
			PostDelete();
		}


		protected override bool OnInit (object param)
		{
			return base.OnInit (param);
		}

		protected override uint CheckTransImp (float _dt)
		{
			// Example: with frames of 0.3 seconds the delay goes 0.8, 0.5, 0.2, -0.1, so
			// PostDelete runs on the fourth check.
			if(m_deleteDelay <= 0f)
			{
				PostDelete();
			}
			else
			{
				m_deleteDelay -= _dt;
			}
			return this.m_id;
		}
		
		protected void PostDelete()
		{
			if (!m_emitDelete)
			{
				m_emitDelete = true;
				if (m_host != null && ((m_host.vfxPlayer != null)))
				{
					m_host.vfxPlayer.StopAll();
				}

				Character character = (m_host as Character);
				if (character != null && character.scene != null)
				{
					TurnBasedMultiplayerController ctr = character.scene.turnbasedMultiController;
					if (ctr != null)
					{
						ctr.RemoveActor(m_host.code);
					}
				}

				m_host.Uninitialize();
			}
		}
	}
}
