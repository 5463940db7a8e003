/*
 * Computes equipment prices and material counts from config tables: enhance, decompose and sell
 * prices plus reroll money and materials. Most formulas start from the eq_charge of the
 * equipment's ItemLevel row in Cfgeq_charge and scale it by GoodsValue multipliers, often a power
 * of two driven by the enhancement level. When an equipment id is not in Cfgequipment, the base
 * stays 0.
 */
using System;
using Database;
using Common;
using UnityEngine;
using Goods;


public static class PriceMath
{
	public static float CalculateImproPrice(int improLv, int id)	//计算强化费用
	{
		float itemBase = 0;
		float qualityValue = 0;
		float out1Value = 0;
		float intensify = 0;
		Cfgequipment tableItem = Cfgequipment.GetFromDict(id);
		if(tableItem != null)
		{
			qualityValue = GoodsValue.GetPartValue(tableItem.Type);
			itemBase = Cfgeq_charge.Get(tableItem.ItemLevel).eq_charge;
			out1Value = GoodsValue.GlobalOut();
			intensify = GoodsValue.GetIntensify(improLv+1); 

		}

        // Example: eq_charge 100, part value 1.5, intensify 3 for improLv + 1, global factor 1
        // gives 100 * 1.5 * 8 * 1 = 1200.
        return (float)((itemBase * qualityValue) * Math.Pow(2, intensify) * out1Value);
	}

	public static int GetNeedNum(DataTable table, int quality, int improLv)
	{
		int needNum = 0;
		if(table != null)
		{
			// Row id 1 doubles per level: cost 10, quality 2, improLv 3 gives 10 * 2 * 4 = 80. Row
			// id 2 ignores the level: cost 10, quality 4 gives 20.2, truncated to 20. Other rows
			// or a null table give 0.
			if (table.Get<int>((int)TableItemId.Id) == 1)
			{
				needNum = (int)(table.Get<int>((int)TableItemId.Cost) * (quality * 0.5 + 1) * Math.Pow(2, improLv -1));
			}
			else if (table.Get<int>((int)TableItemId.Id) == 2)
			{
				needNum = (int)(table.Get<int>((int)TableItemId.Cost) * (quality * 0.255 + 1));
			}
		}
		return needNum;
	}

    public static float CalculateResolvePrice(int quality, int id)	//计算分解费用
	{
		float itemBase = 0;
		Cfgequipment tableItem = Cfgequipment.GetFromDict(id);
		if(tableItem != null)
		{
			// Returns the level's eq_charge unchanged; quality does not affect the result.
			itemBase = Cfgeq_charge.Get(tableItem.ItemLevel).eq_charge;
		}
		return itemBase;
	}

	public static int[] CalculateResolveGet(EquipInfo info)
	{
		// rets[0] is the source1 amount, rets[1] a material item id and rets[2] its count; the
		// last two stay 0 for quality 2 or below, or when no smelt cost entry exists.
		int[] rets = new int[3];
		float itemBase = 0;
		Cfgequipment tableItem = Cfgequipment.GetFromDict((int)info.m_id);
		if(tableItem != null)
		{
			itemBase = Cfgeq_charge.Get(tableItem.ItemLevel).source1;
		}
		rets[0] = (int)itemBase;

		if(info.m_quality > 2)
		{
			int equipLevel = Singleton<EquipSmeltManager>.Instance.GetEuipLevel((int)info.m_id);
			int iParePart = Singleton<EquipSmeltManager>.Instance.GetEuipPart((int)info.m_id);
			CfgequipWashEco ecoData = Singleton<EquipSmeltManager>.Instance.GetEquipSmeltCost(equipLevel, info.m_quality, iParePart);
			if(ecoData == null)
				return rets;
				
			int item = ecoData.item;
			float x = 0;
			for(int i = 0;i < info.info.Count;i++)
			{
				if (info.info[i].m_propType == (uint)PropType.PROP_TYPE_WASH)
				{
					CfgequipWash itemDatas =  Singleton<EquipSmeltManager>.Instance.GetEquipPropInfo(equipLevel, info.m_quality, info.info[i].m_propKey);

					// Only the part of each wash value above valueDown counts, scaled by
					// breakUpPara: value 30, valueDown 10, breakUpPara 4 adds 5, while a value
					// below valueDown adds 0. The sum is truncated.
					float temp = (info.info[i].m_propValue - itemDatas.valueDown) / itemDatas.breakUpPara;
					x += temp > 0 ? temp : 0;
				}
			}

			rets[1] = item;
			rets[2] = (int)x;
		}
		return rets;
	}

	public static float CalculateSellPrice(int id, int quality, int improLv = 0)	//计算出售费用
	{
		float itemBase = CalculateBasePrice( id, quality, improLv);
		float out1value = GoodsValue.GlobalIn();
		float out2value = GoodsValue.GetSellOff();
		itemBase = itemBase * out1value * out2value;
		// The price never drops below 1, even for an unknown id whose base is 0.
		itemBase = itemBase < 1 ? 1 : itemBase;
		return itemBase;
	}
	
	static float CalculateBasePrice(int id, int quality, int improLv)			//计算每件装备产生的基础价格
	{
		float itemBase = 0;
		float partBase = 0;
		float qualityValue = GoodsValue.GetQualityValue(quality);
		float intensify = 0;
		Cfgequipment tableItem = Cfgequipment.GetFromDict(id);
		if(tableItem != null)
		{
			partBase = GoodsValue.GetPartValue(tableItem.Type);
			itemBase = Cfgeq_charge.Get(tableItem.ItemLevel).eq_charge;
			intensify = GoodsValue.GetIntensify(improLv);
		}

      // The factor 2^(intensify+1) - 1 is 1 at intensify 0 and 7 at intensify 2.
      return (float)((itemBase * partBase * qualityValue) * (Math.Pow(2, intensify + 1) - 1));
	}

	public static int GetReplaceMoney(int level, int quality, uint replaceTimes)
	{
		return (int)(Cfgeq_charge.Get(level).eq_charge * GoodsValue.GetQualityValue(quality) * GoodsValue.GetInt("equip_enchantmoney", 2));
	}

	public static int GetReplaceMaterial(DataTable table, int quality, uint replaceTimes)
	{
		int materialNum = 0;
		if(table != null)
		{
			if (table.Get<int>((int)TableItemId.Id) == 1)
			{
				// Row id 1: cost 8, quality 2, replaceTimes 4 gives 8 * 2 * 1.5 * 0.75 = 18. Row
				// id 2 gives 0 at quality 0. Other rows or a null table give 0.
				materialNum = (int)(table.Get<int>((int)TableItemId.Cost) * (quality * 0.5 + 1) * (replaceTimes * 0.125 + 1) * 0.75);
			}
			else if (table.Get<int>((int)TableItemId.Id) == 2)
			{
				materialNum = (int)(table.Get<int>((int)TableItemId.Cost) * quality * 0.255);
			}
		}
		return materialNum;
	}

}
