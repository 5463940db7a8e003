/*
 * Holds the host in the furniture state until SetOutState is called, then CheckTransImp returns
 * Idle. OnEnable clears the flag, so every entry needs a new call.
 */
using UnityEngine;
using PelroTo;
using Database;
using Common;

namespace PelnoTra
{
	public class UseFurniture : EntityFState
	{
		private bool m_outState;

		public UseFurniture() : base(EntityState.UseFurniture)
		{
		}
		
		public void SetOutState()
		{
			m_outState = true;
		}
		
		protected override bool OnEnable()
		{
			m_outState = false;
			return base.OnEnable();
		}
		
		protected override uint CheckTransImp (float _dt)
		{
			if(m_outState)
			{
				return (uint)EntityState.Idle;
			}
			
			return m_id;
		}
	}
}
