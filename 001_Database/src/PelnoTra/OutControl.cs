/*
 * An out-of-control state with no behaviour of its own. It never leaves by itself and refuses
 * every transition while pfsm holds Move, UseSkill, Point or MovePoint.
 */
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
	public class OutControl : EntityFState
	{

		public OutControl()
			: base(EntityState.OutControl)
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

		public override bool IsTransAble(uint dest)
		{
			if (m_host.pfsm.IsExistState((uint)EntityState.Move, 
				(uint)EntityState.UseSkill,
				(uint)EntityState.Point,
				(uint)EntityState.MovePoint

				))
			{
				return false;
			}
			return true;
		}
	}
}
