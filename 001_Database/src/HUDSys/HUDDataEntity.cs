/*
 * Overlay data for a bare entity, built with the Undefine data type. RefrashLocation maps the
 * entity's head position to a HUD position and keeps it in mHUDLocation.
 */
using UnityEngine;
using PelroTo;
using Common;

namespace HUDSys
{
	class HUDDataEntity : HUDData
	{
		private Entity mEntity;
		public HUDDataEntity(Entity entity)
			: base(eHUDDataType.Undefine)
		{
			mEntity = entity;
			mHostCode = mEntity.code;
		}

		public override bool RefrashLocation()
		{
			Vector3 headPos = Singleton<HUDBase>.Instance.GetEntityHeadPos(mEntity);
			mHUDLocation = Singleton<HUDBase>.Instance.RefrashHUDPos(headPos);

			return true;
		}
	}
}
