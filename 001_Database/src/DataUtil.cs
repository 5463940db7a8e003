/*
 * Static helpers that read equipment, backpack and pet data from singleton managers and reduce it
 * to a maximum level or a count. The two *DataFunc methods run a caller's action over every refine
 * or star entry. The max-level methods close over a local and keep the largest m_level seen, while
 * the quality methods count entries that pass a filter.
 */
using System;
using System.Collections.Generic;
using Goods;
using Network.Messages;
using MountAndPet;
using Common;

public class DataUtil
{
	/// <summary>
	/// 将装备进阶数据循环处理
	/// 比如求出装备最大精炼等级，或者是要所有大于某品质的装备等
	/// 直接调用 EquipRefineDataFunc 即可，只需要写action的具体内容即可
	/// </summary>
	public static void EquipRefineDataFunc(Action<EquipRefineLevel> action)
	{
		// The list is fetched even when action is null; a null action does nothing. Null entries
		// are passed through, and callers must skip them.
		List<EquipRefineLevel> levels = Singleton<EquipRefiningManager>.Instance.equipRefines;
		if (action != null) {
			levels.ForEach(action);
		}
	}

	/// <summary>
	/// 求精炼的最大等级
	/// </summary>
	/// <returns>The refine max level.</returns>
	public static int EquipRefineMaxLevel()
	{
		int level = 0;

		// Returns 0 for an empty table. Because it starts at 0, the result is never negative.
		// Example: levels 3, 7, 5 give 7.
		EquipRefineDataFunc((EquipRefineLevel data) => {
			if (data != null) {
				level = data.m_level > level ? data.m_level : level;
			}
		});
		return level;
	}

	/// <summary>
	/// 将装备进阶数据循环处理
	/// 比如求出装备最大精炼等级，或者是要所有大于某品质的装备等
	/// 直接调用 EquipStarDataFunc 即可，只需要写action的具体内容即可
	/// </summary>
	public static void EquipStarDataFunc(Action<EquipUpStarInfo> action)
	{
		// Same pattern as the refine version, but over an array. The star max-level method below
		// relies on it the same way.
		EquipUpStarInfo[] equipStarLevels = Singleton<EquipUpStarManager>.Instance.equipStarInfos;
		if (action != null) {
			foreach(var level in equipStarLevels) {
				action(level);
			}
		}
	}

	/// <summary>
	/// 求装备进阶最大等级
	/// </summary>
	/// <returns>The equip star max level.</returns>
	public static int EquipStarMaxLevel()
	{
		int level = 0;

		EquipStarDataFunc((data) => {
			if (data != null) {
				level = data.m_level > level ? data.m_level : level;
			}
		});
		return level;
	}

	/// <summary>
	/// 符合装备精炼条件的个数
	/// </summary>
	/// <returns>The count.</returns>
	/// <param name="quliaty">Quliaty.</param>
	public static int EquipQuliaty(int quliaty)
	{
		// Worn items count only if they are EquipInfo, at least the given quality, and not locked.
		// The result adds the count from GetEquipList, whose filter lies in BackpackInfoManager.
		// Example: 2 listed plus 1 qualifying worn item gives 3.
		List<EquipInfo> infosInDressBag = new List<EquipInfo>();
		BackpackInfo dressInfo = Singleton<BackpackInfoManager>.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Dress);
		if (dressInfo != null && dressInfo.m_goodsOfUid != null) {
			foreach (var info in dressInfo.m_goodsOfUid.Values) {
				EquipInfo equipInfo = info as EquipInfo;
				if (equipInfo != null && equipInfo.m_quality >= quliaty && !equipInfo.isLock) {
					infosInDressBag.Add(equipInfo);
				}
			}
		}

		return Singleton<BackpackInfoManager>.Instance.GetEquipList(quliaty).Count + infosInDressBag.Count;
	}

	/// <summary>
	/// 符合洗练条件的宠物
	/// </summary>
	/// <returns>The count.</returns>
	/// <param name="quliaty">Quliaty.</param>
	public static int PetQuliaty(int quliaty)
	{
		// Counts pets whose Quality is at least the argument and whose IsLight is true. Each node
		// is read directly, so the list must hold no nulls.
		List<MAPNode> petList = Singleton<MAndPManager>.Instance.MAPetList;
		int count = 0;
		petList.ForEach((MAPNode node) => {
			if (node.Quality >= quliaty && node.IsLight) {
				count++;
			}
		});
		return count;
	}
}
