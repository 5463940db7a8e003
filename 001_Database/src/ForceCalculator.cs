/*
 * Computes an equipment item's combat power as the sum of its property values, each weighted by
 * the local player's career entry in CfgfightForce; the overload first builds the equipment from
 * id, quality and bind flag.
 */
using System.Collections.Generic;

public class ForceCalculator
{
	private const int addPropsBegin = 2;
	private const int addPropsEnd = 4;

	public static float GetEquipForce(Goods.EquipInfo equip)
	{
		float force = 0f;
		if (equip != null)
		{
			Database.CfgfightForce forceCfg = Database.CfgfightForce.GetByCareer(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career));
			if (forceCfg != null)
			{
				List<Goods.Info> infos = equip.info;
				for (int i = 0; i < infos.Count; i++)
				{
					// Example: values 100 and 20 with weights 0.5 and 2 give 90; a null equip or a
					// missing config gives 0.
					force += infos[i].m_propValue * forceCfg.GetAddProps(infos[i].m_propKey);
				}
			}
		}
		return force;
	}

	public static float GetEquipForce(int equipId, int equipQuality, bool isBind)
	{
		return GetEquipForce(UICommon.EquipProduced.ProduceEquip(equipId, equipQuality, isBind));
	}
}
