/*
 * Caches the collect-words event state and reward configs sent by the server, sends claim
 * requests, and handles claim acknowledgements by showing the rewards and notifying listeners. A
 * red-point check combines those configs with daily claim counters and bag counts. isPanelOpened
 * suppresses that red point: the panel sets it when it closes, and some bag updates clear it.
 */
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;

public class CollectFontManager : Singleton<CollectFontManager>
{
	private collectionWords_State m_state;
	private List<collectionWords_RewardCfg> m_listRewardCfg;
	/// <summary>
	/// While true, the red point stays hidden; CollectFontPanel sets it when destroyed and
	/// OnGoodsUpdateOne clears it.
	/// </summary>
	public bool isPanelOpened;
	/// <summary>
	/// Invoked after a successful claim; CollectFontPanel subscribes SetPanel here to refresh its
	/// rows.
	/// </summary>
	public ExChangeCallBack OnExChangeCallBack;
	protected NetMessageReg m_msgReg;

	public delegate void ExChangeCallBack();

	public collectionWords_State CollectionWords
	{
		get { return m_state; }
	}

	public List<collectionWords_RewardCfg> ListReward
	{
		get { return m_listRewardCfg; }
	}

	public override void Initialize()
	{
		base.Initialize();
		// The null check keeps a repeated Initialize from registering the message handlers twice.
		if (m_msgReg == null)
		{
			m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
			{
				NetMessageReg.Bind<GS2U_CollectionWords_Sync>(Recv_InitCollectFont),
				NetMessageReg.Bind<GS2U_RequestCollectionWordsAwardAck>(OnNetMessage)
			});
		}
		Game.Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
	}

	public override void Uninitialize()
	{
		base.Uninitialize();
		if (m_msgReg != null)
		{
			m_msgReg.Dispose();
			m_msgReg = null;
		}
		Game.Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
	}

	public void EnterToLoginInitData()
	{
	}

	public void BackToLoginClearData()
	{
	}

	/// <summary>
	/// The ack arrives in OnNetMessage, which matches it back to a config by m_requestAwardID.
	/// </summary>
	public void RequstGetReward(int id)
	{
		U2GS_RequestCollectionWordsAward request = new U2GS_RequestCollectionWordsAward();
		request.m_requestAwardID = (uint)id;
		Networker.Instance.SendMessage(request);
	}

	private void Recv_InitCollectFont(GS2U_CollectionWords_Sync msg)
	{
		// A null message leaves the previous state and reward list in place.
		if (msg != null)
		{
			m_state = msg.m_state;
			m_listRewardCfg = msg.m_listRewardCfg;
		}
	}

	private void OnNetMessage(GS2U_RequestCollectionWordsAwardAck msg)
	{
		// Failed acks, an empty cache or an id with no config do nothing; only the first config
		// with a matching id is shown.
		if (msg.m_isSuccess && m_listRewardCfg != null)
		{
			for (int i = 0; i < m_listRewardCfg.Count; i++)
			{
				collectionWords_RewardCfg reward = m_listRewardCfg[i];
				if (reward.m_id == msg.m_requestAwardID)
				{
					List<Goods.ShowItemInfo> items = new List<Goods.ShowItemInfo>();
					for (int j = 0; j < reward.m_listReward.Count; j++)
					{
						Goods.ShowItemInfo item = new Goods.ShowItemInfo();
						item.id = reward.m_listReward[j].m_itemID;
						item.num = reward.m_listReward[j].m_count;
						items.Add(item);
					}
					ItemShowPanel.OpenWithList(items, false, 0f, true);
					if (OnExChangeCallBack != null)
					{
						OnExChangeCallBack();
					}
					Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.CollectFont);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Looks only at the first reward whose daily claim counter is below m_collect_num; later
	/// rewards are not examined. Example: reward A at 3 of 3 is skipped; if B at 0 of 2 needs 2 of
	/// an item and the bag holds 1, the result is false. When all of B's needs are met, the result
	/// is true unless isPanelOpened is set.
	/// </summary>
	public bool CheckRedPointCollectFont()
	{
		if (ListReward == null || ListReward.Count == 0)
		{
			return false;
		}
		for (int i = 0; i < ListReward.Count; i++)
		{
			collectionWords_RewardCfg reward = ListReward[i];
			if (Singleton<Daily.DailyManager>.Instance.GetDailyCounter(Daily.TDailyCounter.DailyType_EveryDay_Get_CollectWordsAward, reward.m_id) < reward.m_collect_num)
			{
				for (int j = 0; j < reward.m_listNeed.Count; j++)
				{
					itemIdAndCount need = reward.m_listNeed[j];
					if (Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag((int)need.m_itemID) < need.m_count)
					{
						return false;
					}
				}
				return !isPanelOpened;
			}
		}
		return false;
	}

	/// <summary>
	/// A bag update on an item whose config itemType is 55 clears isPanelOpened, so the red point
	/// can show again.
	/// </summary>
	private void OnGoodsUpdateOne(byte bagType, byte sortId)
	{
		Goods.GoodsInfoBase goods = null;
		Singleton<Goods.BackpackInfoManager>.Instance.GetBackpackInfoByType((Goods.ContainerType)bagType).m_goodsOfIndex.TryGetValue(sortId, out goods);
		if (goods != null)
		{
			Database.Cfgitem itemCfg = Database.Cfgitem.Get((int)goods.m_id);
			if (itemCfg != null && itemCfg.itemType == 55)
			{
				Singleton<CollectFontManager>.Instance.isPanelOpened = false;
				Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.CollectFont);
			}
		}
	}
}
