/*
 * A state with no behaviour: entering always succeeds and CheckTransImp always returns its own id,
 * so it never picks another state by itself.
 */
using UnityEngine;
using PelroTo;
using PelroTo.VFX;
using Database;
using Common;

namespace PelnoTra
{
	public class UseItem : EntityFState
	{
		public UseItem() : base(EntityState.UseItem)
		{
		}

		protected override bool OnEnable()
		{
			return true;
		}

		protected override void OnDisable()
		{
		}

		protected override bool OnInit(object param)
		{
			return base.OnInit(param);
		}

		protected override void OnDestroy()
		{
		}

		protected override uint CheckTransImp(float _dt)
		{
			return m_id;
		}
	}
}
