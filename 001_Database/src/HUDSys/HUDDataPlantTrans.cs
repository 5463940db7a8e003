/*
 * Overlay data for a PlantTrans using the Plant scheme. Each Update refreshes the object, then
 * places mHUDLocation 20 units above the plant root; it returns false while no plant is set.
 */
using UnityEngine;
using Common;

namespace HUDSys
{
	class HUDDataPlantTrans : HUDData
	{
		public PlantTrans PlantTrans;
		private Vector3 mOffset = new Vector3(0, 20, 0);

		public HUDDataPlantTrans(PlantTrans plant)
			: base(eHUDDataType.Plant)
		{
			PlantTrans = plant;
		}

		public override bool RefrashLocation()
		{
			if (PlantTrans == null)
				return false;

			mHUDLocation = Singleton<HUDBase>.Instance.RefrashHUDPos(PlantTrans.rootPosition + mOffset);
			return true;
		}

		public override void Update()
		{
			base.Update();
			RefrashLocation();
		}
	}
}
