/*
 * Pop-up that shows one knighted level: its name, the vip powers it grants, and its reward items.
 * Open reuses an existing scene or loads the prefab, and in both cases fills it through OnOpen;
 * Close, the close button and a click on the background all hand the scene back to UIManager. The
 * power list and the reward list each reuse existing grid children, add new ones when there are
 * more entries, and hide the extras, then ask the grid to reposition and reset its scroll view.
 */
using Common;
using UnityEngine;
using Database;
	class KnightRewardPanel : UIScene
	{
		#region Open 打开界面
		public static KnightRewardPanel Open(int id)
		{
			KnightRewardPanel scene = UIManager.Instance.FindUISceneByType<KnightRewardPanel>();
			if (scene == null)
			{
				scene = UIManager.Instance.OpenScene<KnightRewardPanel>("UI/Panel/RechargeActivity/KnightRewardPanel", false);
			}
			else
			{
				scene.gameObject.SetActive(true);
			}
			// OnOpen runs on both paths, so opening again with another id redraws the scene that
			// is already there.
			scene.OnOpen(id);

			return scene;
		}
		#endregion

		#region Close 关闭界面
		public static void Close()
		{
			KnightRewardPanel scene = UIManager.Instance.FindUISceneByType<KnightRewardPanel>();
			if (scene != null)
				scene.OnClose(null);
		}
		#endregion

		protected override void OnUIResLoaded()
		{
			NGUITools.AddMissingComponent<UIEventListener>(rootTransform.FindChild("Anchor/Close").gameObject).onClick = OnClose;
			NGUITools.AddMissingComponent<UIEventListener>(rootTransform.FindChild("Anchor/Bg").gameObject).onClick = OnClose;
		}

		int m_level = 0;

		void OnOpen(int level)
		{
			m_level = level;

			// An id with no config skips all drawing, so the panel keeps whatever the previous
			// open showed.
			Cfgknighted_level cfgKnight = Cfgknighted_level.Get(m_level);
			if (cfgKnight != null)
			{
				UILabel lbl = rootTransform.FindChild("Anchor/Name").GetComponent<UILabel>();
				if (lbl) lbl.text = cfgKnight.txt;

				// power
				System.Collections.Generic.Dictionary<int, int> dict = Singleton<VipManager>.Instance.GetPowerLevel(m_level);
				// Each power pair is looked up in Cfgvip_power and pairs without a config are
				// skipped, so numbering counts only the rows that are shown.
				Transform powerGridTran = rootTransform.FindChild("Anchor/Power/List/Grid");
				Transform powerPrefab = powerGridTran.FindChild("Item");
				int powerCount = 0;
				foreach (System.Collections.Generic.KeyValuePair<int, int> pair in dict)
				{
					Cfgvip_power cfgPower = Cfgvip_power.Get(pair.Key, pair.Value);
					if (cfgPower != null)
					{
						Transform powerTran = null;
						// Existing rows are reused before new ones are cloned from the "Item"
						// prefab; rows beyond this level's count are hidden.
						if (powerCount < powerGridTran.childCount)
						{
							powerTran = powerGridTran.GetChild(powerCount);
						}
						else
						{
							powerTran = NGUITools.AddChild(powerGridTran.gameObject, powerPrefab.gameObject).transform;
						}
						powerTran.gameObject.SetActive(true);
						// Rows are numbered from 1; the third shown power reads "3." followed by
						// its text.
						powerTran.FindChild("Desc").GetComponent<UILabel>().text = (powerCount + 1) + "." + cfgPower.txt;
						++powerCount;
					}
				}
				for (int i = powerCount; i < powerGridTran.childCount; ++i)
					powerGridTran.GetChild(i).gameObject.SetActive(false);
				UIGrid powerGrid = powerGridTran.GetComponent<UIGrid>();
				if (powerGrid) powerGrid.repositionNow = true;
				UIScrollView powerScroll = powerGridTran.parent.GetComponent<UIScrollView>();
				if (powerScroll) powerScroll.ResetPosition();

				// reward
				Transform rewardGridTran = rootTransform.FindChild("Anchor/Reward/List/Grid");
				// Rewards may be null; then none are set and earlier reward slots are hidden.
				int rewardCount = cfgKnight.Rewards == null ? 0 : cfgKnight.Rewards.Length;
				for (int i = 0; i < rewardCount; ++i)
				{
					Cfgitem dbItem = Cfgitem.GetFromDict(cfgKnight.Rewards[i].id);
					if (i < rewardGridTran.childCount)
					{
						rewardGridTran.GetChild(i).gameObject.SetActive(true);
						rewardGridTran.GetChild(i).GetComponent<GoodGrid>().Set(dbItem, cfgKnight.Rewards[i].number);
					}
					else
					{
						// New reward cells get their transform reset so they sit under the grid
						// like the reused ones.
						GoodGrid grid = GoodGrid.Create(dbItem, cfgKnight.Rewards[i].number);
						grid.transform.parent = rewardGridTran;
						grid.transform.localPosition = Vector3.zero;
						grid.transform.localScale = Vector3.one;
						grid.transform.localRotation = Quaternion.identity;
					}
				}

				for (int i = rewardCount; i < rewardGridTran.childCount; ++i)
					rewardGridTran.GetChild(i).gameObject.SetActive(false);

				// The power grid and scroll variables are reused here for the reward list.
				powerGrid = rewardGridTran.GetComponent<UIGrid>();
				if (powerGrid) powerGrid.repositionNow = true;
				powerScroll = rewardGridTran.parent.GetComponent<UIScrollView>();
				if (powerScroll) powerScroll.ResetPosition();
			}
		}

		void OnClose(GameObject go)
		{
			UIManager.Instance.CloseScene(this);
		}
	}
