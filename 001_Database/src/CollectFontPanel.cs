using System.Collections.Generic;
using Network.Messages;
using UnityEngine;

/// <summary>
/// Full-screen panel listing the exchange rewards. Rows are built once, then refreshed after each
/// successful exchange.
/// </summary>
public class CollectFontPanel : MaximizeBasePanel
{
	private bool EndInti;
	private Transform Title;
	private Transform AwardList;
	private Transform Prefab;

	public static CollectFontPanel Open()
	{
		CollectFontPanel panel = Common.UIManager.Instance.FindUISceneByType<CollectFontPanel>(true);
		if (panel == null)
		{
			panel = Common.UIManager.Instance.OpenScene<CollectFontPanel>("UI/Panel/CollectFontPanel/CollectFontPanel", true, true);
		}
		else
		{
			// Reuses a hidden instance instead of loading the prefab again.
			panel.rootGameObject.SetActive(true);
		}
		return panel;
	}

	public override UISceneType sceneType
	{
		get { return UISceneType.Maximize; }
	}

	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();
		Title = rootTransform.FindChild("PanelOffset/Title");
		Transform awardPanel = rootTransform.FindChild("PanelOffset/AwardPanel");
		AwardList = awardPanel.FindChild("list");
		Prefab = awardPanel.FindChild("item");
		SetPanel();
		// Subscribed after the first build, so the callback only ever runs UpdatePanel.
		// OnPreDestroy unsubscribes.
		Singleton<CollectFontManager>.Instance.OnExChangeCallBack += SetPanel;
	}

	protected override void OnPreDestroy()
	{
		if (Singleton<CollectFontManager>.Instance != null)
		{
			// Closing the panel counts as having seen it, which hides the red point until a
			// type-55 item changes.
			Singleton<CollectFontManager>.Instance.isPanelOpened = true;
			Singleton<CollectFontManager>.Instance.OnExChangeCallBack -= SetPanel;
		}
	}

	/// <summary>
	/// The first call builds the rows; later calls only refresh them in place.
	/// </summary>
	private void SetPanel()
	{
		if (hasLoaded)
		{
			if (!EndInti)
			{
				SetBG();
				SetAward();
				EndInti = true;
				return;
			}
			UpdatePanel();
		}
	}

	private void UpdatePanel()
	{
		List<collectionWords_RewardCfg> rewards = Singleton<CollectFontManager>.Instance.ListReward;
		if (rewards == null)
		{
			return;
		}
		for (int i = 0; i < rewards.Count; i++)
		{
			collectionWords_RewardCfg reward = rewards[i];
			// Rows are found by reward id as named in SetAward, so the reward list must keep the
			// same ids it had when the rows were built.
			Transform item = AwardList.FindChild(reward.m_id.ToString());
			int collected = Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.DailyType_EveryDay_Get_CollectWordsAward, reward.m_id);
			item.FindChild("count").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.collect_word_num), collected, reward.m_collect_num);
			for (int j = 0; j < reward.m_listNeed.Count; j++)
			{
				GameObject needItem = item.FindChild("m_list/" + reward.m_listNeed[j].m_itemID.ToString()).gameObject;
				int count = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag((int)reward.m_listNeed[j].m_itemID);
				needItem.transform.FindChild("item/Item(Clone)/Num").GetComponent<UILabel>().text = count.ToString();
				// Red shows the owned count while it is short, and green shows the required count
				// once it is met. For example, 2 owned of 5 shows "2/5" with the 2 in red.
				needItem.transform.FindChild("count").GetComponent<UILabel>().text = string.Format(count < reward.m_listNeed[j].m_count ? "[FF0000]{0}[-][4C4C4C]/{1}[-]" : "[4C4C4C]{0}/[-][00FF00]{1}[-]", (uint)count, reward.m_listNeed[j].m_count);
			}
			// Once the daily limit is reached the button is greyed and its collider disabled so it
			// can't be clicked again.
			if (collected >= reward.m_collect_num)
			{
				item.FindChild("GetBtn").GetComponent<UISprite>().color = Color.gray;
				item.FindChild("GetBtn").GetComponent<BoxCollider>().enabled = false;
			}
		}
	}

	private void SetBG()
	{
		collectionWords_State state = Singleton<CollectFontManager>.Instance.CollectionWords;
		if (state == null)
		{
			return;
		}
		_LoadTexture(Title.FindChild("BG").GetComponent<UITexture>(), state.m_image);
		if (state.m_open_y_m_d.Count == 3)
		{
			// The event opens at 04:00 on the given date and lasts m_limit_time hours; 48 gives an
			// end two days later at 04:00. This needs exactly three date parts.
			System.DateTime openTime = new System.DateTime((int)state.m_open_y_m_d[0], (int)state.m_open_y_m_d[1], (int)state.m_open_y_m_d[2], 4, 0, 0);
			System.DateTime closeTime = openTime.AddHours(state.m_limit_time);
			string text = string.Format(state.m_info_1, openTime.ToString("MM/dd HH:mm"), closeTime.ToString("MM/dd HH:mm"));
			Title.FindChild("Text0").GetComponent<UILabel>().text = text;
		}
		Title.FindChild("Text1").GetComponent<UILabel>().text = state.m_info_2;
	}

	private void SetAward()
	{
		List<collectionWords_RewardCfg> rewards = Singleton<CollectFontManager>.Instance.ListReward;
		if (rewards == null)
		{
			return;
		}
		for (int i = 0; i < rewards.Count; i++)
		{
			collectionWords_RewardCfg reward = rewards[i];
			GameObject item = NGUITools.AddChild(AwardList.gameObject, Prefab.gameObject);
			item.name = reward.m_id.ToString();
			int collected = Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.DailyType_EveryDay_Get_CollectWordsAward, reward.m_id);
			for (int j = 0; j < reward.m_listNeed.Count; j++)
			{
				// Need entries are cloned from the template child "m_list/0" and named by item id
				// so UpdatePanel can find them.
				GameObject needItem = NGUITools.AddChild(item.transform.FindChild("m_list").gameObject, item.transform.FindChild("m_list/0").gameObject);
				needItem.name = reward.m_listNeed[j].m_itemID.ToString();
				int count = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag((int)reward.m_listNeed[j].m_itemID);
				// The icon's own Num label is hidden here; UpdatePanel later writes into
				// "item/Item(Clone)/Num".
				ItemSet.SetTipsItem(needItem.transform.FindChild("item").gameObject, reward.m_listNeed[j].m_itemID, (uint)count, false, true, false).transform.FindChild("Num").gameObject.SetActive(false);
				needItem.transform.FindChild("count").GetComponent<UILabel>().text = string.Format(count < reward.m_listNeed[j].m_count ? "[FF0000]{0}[-][4C4C4C]/{1}[-]" : "[4C4C4C]{0}/[-][00FF00]{1}[-]", (uint)count, reward.m_listNeed[j].m_count);
			}
			item.transform.FindChild("m_list").GetComponent<UIGrid>().repositionNow = true;
			// One plus sign between each pair of needed items, so one fewer than the item count.
			for (int j = 0; j < reward.m_listNeed.Count - 1; j++)
			{
				NGUITools.AddChild(item.transform.FindChild("add_list").gameObject, item.transform.FindChild("add_list/0").gameObject).SetActive(true);
			}
			item.transform.FindChild("add_list").GetComponent<UIGrid>().repositionNow = true;
			for (int j = 0; j < reward.m_listReward.Count; j++)
			{
				ItemSet.SetTipsItem(item.transform.FindChild("award_list").gameObject, reward.m_listReward[j].m_itemID, reward.m_listReward[j].m_count, false, true, false);
			}
			item.transform.FindChild("award_list").GetComponent<UIGrid>().repositionNow = true;
			if (collected >= reward.m_collect_num)
			{
				item.transform.FindChild("GetBtn").GetComponent<UISprite>().color = Color.gray;
				item.transform.FindChild("GetBtn").GetComponent<BoxCollider>().enabled = false;
			}
			else
			{
				UIEventListener listener = UIEventListener.Get(item.transform.FindChild("GetBtn").gameObject);
				// The reward id is stored on the listener and read back on click, instead of being
				// captured by the closure.
				listener.parameter = (int)reward.m_id;
				listener.onClick += (GameObject go) =>
				{
					Singleton<CollectFontManager>.Instance.RequstGetReward((int)UIEventListener.Get(go).parameter);
				};
			}
			item.transform.FindChild("count").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.collect_word_num), collected, reward.m_collect_num);
			item.SetActive(true);
		}
		AwardList.GetComponent<UIGrid>().repositionNow = true;
	}

	private void _LoadTexture(UITexture uiTexture, string name)
	{
		TextureLoader.AsyncLoadTexture(name, (Object retObject) =>
		{
			Texture2D texture = retObject as Texture2D;
			if (texture != null)
			{
				if (uiTexture != null)
				{
					uiTexture.mainTexture = texture;
					TextureLoader.ResizeUIByObj(uiTexture, retObject);
				}
				// The texture is kept in m_dynaUsedTextures for later release.
				m_dynaUsedTextures.Add(texture);
				return;
			}
			TextureLoader.UnloadTexture(ref texture);
		}, 0);
	}
}
