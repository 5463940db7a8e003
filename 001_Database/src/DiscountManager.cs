/*
 * Holds the client-side state of a group-buy discount activity: goods with tiered discounts,
 * score-based rewards, the player's score and the activity's time window. Server messages
 * registered in Initialize fill and update these lists. Each handler then refreshes the
 * OperationActivityPanel's discount view if it is open, and the buy and reward handlers pop up an
 * AwardPanel. The Request methods send the matching client messages, and the replies come back
 * through the same handlers. The UI reads the lists directly and through lookup helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using Network;
using Network.Messages;
using Locale;
using OperationActivity;
using Common;
using PelnoTra;

/// <summary>
/// 运营活动-折扣管理类
/// </summary>
public class DiscountManager : Singleton<DiscountManager>
{
	/// <summary>
	/// Rebuilt from each open message and sorted by id, so the UI lists goods in id order.
	/// </summary>
	public List<GroupBuyInfo> groupBuyInfos = new List<GroupBuyInfo>();
	/// <summary>
	/// Kept sorted by SortScoreAward after every change of score or state, so claimable rewards
	/// come first.
	/// </summary>
	public List<ScoreAward> scoreAwards = new List<ScoreAward>();
	public string texturePath = "";
	public ulong tottalScore;
	/// <summary>
	/// The three times are on the same scale as GameTime.GetCurServeTime; hour counts from the
	/// server are multiplied by 3600 to build them.
	/// </summary>
	public ulong activityStartTime;
	public ulong activityEndTime;
	public ulong getAwardEndTime;
	/// <summary>
	/// Cached result, written by the open-message handler and by the ActivityValid getter; the
	/// state-1 branch of the open handler reads it.
	/// </summary>
	private bool activityValid = false;
	public bool ActivityValid
	{
		get
		{
			// A zero time means no open message has arrived or ClearData ran, so the activity
			// counts as inactive.
			if (activityStartTime <= 0 || activityEndTime <= 0 || getAwardEndTime <= 0)
			{
				return false;
			}

			// Valid from the start time until the reward-claim deadline, not just until the buying
			// end time.
			activityValid = activityStartTime <= GameTime.GetCurServeTime && getAwardEndTime >= GameTime.GetCurServeTime;

			return activityValid;
		}
	}

	#region override

	NetMessageReg m_msgReg;
	bool m_isInit = false;

	/// <summary>
	/// The flag keeps repeated calls from registering the handlers twice.
	/// </summary>
	public override void Initialize()
	{
		if (!m_isInit)
		{
			RegistMsg();
			m_isInit = true;
		}

	}

	public override void Uninitialize()
	{
		if (m_isInit)
		{
			UnRegistMsg();
			m_isInit = false;
		}
	}

	/// <summary>
	/// Resets only the activity data; message registration stays as it is.
	/// </summary>
	public void ClearData()
	{
		groupBuyInfos.Clear();
		tottalScore = 0;
		texturePath = "";
		getAwardEndTime = 0;
		activityEndTime = 0;
		scoreAwards.Clear();
		activityValid = false;
		activityStartTime = 0;
	}

	void RegistMsg()
	{
		// The three Bind calls route each server message type to the OnNetMessage overload taking
		// that type.
		m_msgReg = new NetMessageReg(
			NetMessageReg.Bind<GS2U_GroupBuyWhenOpen>(OnNetMessage),
			NetMessageReg.Bind<GS2U_GroupBuyRewardBuyAck>(OnNetMessage),
			NetMessageReg.Bind<GS2U_GroupBuyGoodsBuyAck>(OnNetMessage)
            );
	}

	void UnRegistMsg()
	{
		if (m_msgReg != null)
		{

			m_msgReg.Dispose();
		}
		m_msgReg = null;
	}
	#endregion

	/// <summary>
	/// Rebuilds goods and rewards, applies the player's claimed rewards and purchase counts, then
	/// acts on m_state: 2 opens the activity panel on the group-buy tab, 1 refreshes or removes it.
	/// </summary>
	void OnNetMessage(GS2U_GroupBuyWhenOpen msg)
	{
		if (msg == null)
		{
			return;
		}

		texturePath = msg.m_image;
		//开始时间
		activityStartTime = 62167219200ul + msg.m_open_time;
		//结束时间
		activityEndTime = activityStartTime + msg.m_limit_time * 3600ul;
		//领奖时间
		getAwardEndTime = activityEndTime + msg.m_score_add_time * 3600ul;
		activityValid = activityStartTime <= GameTime.GetCurServeTime && !(getAwardEndTime < GameTime.GetCurServeTime);
		// A null list keeps the previous goods; only a present list replaces them.
		if (msg.m_goodsListInfo != null)
		{
			groupBuyInfos.Clear();
			GroupBuyInfo info = null;
			for (int i = 0; i < msg.m_goodsListInfo.Count; ++i)
			{
				info = new GroupBuyInfo();
				info.id = msg.m_goodsListInfo[i].m_id;
				info.goodsInfo = msg.m_goodsListInfo[i];
				// Each good always carries five item slots and five discount tiers, copied field
				// by field from the message.
				info.items = new List<ItemInfo>();
				info.items.Add(new ItemInfo((int)msg.m_goodsListInfo[i].m_item1_id, (int)msg.m_goodsListInfo[i].m_item1_num));
				info.items.Add(new ItemInfo((int)msg.m_goodsListInfo[i].m_item2_id, (int)msg.m_goodsListInfo[i].m_item2_num));
				info.items.Add(new ItemInfo((int)msg.m_goodsListInfo[i].m_item3_id, (int)msg.m_goodsListInfo[i].m_item3_num));
				info.items.Add(new ItemInfo((int)msg.m_goodsListInfo[i].m_item4_id, (int)msg.m_goodsListInfo[i].m_item4_num));
				info.items.Add(new ItemInfo((int)msg.m_goodsListInfo[i].m_item5_id, (int)msg.m_goodsListInfo[i].m_item5_num));

				info.discounts = new List<DiscountInfo>();
				info.discounts.Add(new DiscountInfo((int)msg.m_goodsListInfo[i].m_rebate1_price, msg.m_goodsListInfo[i].m_rebate1_num));
				info.discounts.Add(new DiscountInfo((int)msg.m_goodsListInfo[i].m_rebate2_price, msg.m_goodsListInfo[i].m_rebate2_num));
				info.discounts.Add(new DiscountInfo((int)msg.m_goodsListInfo[i].m_rebate3_price, msg.m_goodsListInfo[i].m_rebate3_num));
				info.discounts.Add(new DiscountInfo((int)msg.m_goodsListInfo[i].m_rebate4_price, msg.m_goodsListInfo[i].m_rebate4_num));
				info.discounts.Add(new DiscountInfo((int)msg.m_goodsListInfo[i].m_rebate5_price, msg.m_goodsListInfo[i].m_rebate5_num));

				info.tottleBuyCount = msg.m_goodsListInfo[i].m_buy_count;
				// Starts at the full allowance; the personal purchase list below reduces it.
				info.leftBuyCount = info.goodsInfo.m_collect_num;
				groupBuyInfos.Add(info);
			}
			groupBuyInfos.Sort(SortGoodsByID);
		}
		if (msg.m_rewardListInfo != null)
		{
			scoreAwards.Clear();
			ScoreAward temp = null;
			for (int i = 0; i < msg.m_rewardListInfo.Count; ++i)
			{
				temp = new ScoreAward();
				temp.id = msg.m_rewardListInfo[i].m_id;
				temp.score = msg.m_rewardListInfo[i].m_score;
				temp.awards = new List<ItemInfo>();
				temp.awards.Add(new ItemInfo((int)msg.m_rewardListInfo[i].m_reward1_id, (int)msg.m_rewardListInfo[i].m_reward1_num));
				temp.awards.Add(new ItemInfo((int)msg.m_rewardListInfo[i].m_reward2_id, (int)msg.m_rewardListInfo[i].m_reward2_num));
				temp.awards.Add(new ItemInfo((int)msg.m_rewardListInfo[i].m_reward3_id, (int)msg.m_rewardListInfo[i].m_reward3_num));
				temp.awards.Add(new ItemInfo((int)msg.m_rewardListInfo[i].m_reward4_id, (int)msg.m_rewardListInfo[i].m_reward4_num));
				temp.awards.Add(new ItemInfo((int)msg.m_rewardListInfo[i].m_reward5_id, (int)msg.m_rewardListInfo[i].m_reward5_num));
				scoreAwards.Add(temp);
			}
		}
		tottalScore = msg.m_personalScore;
		// Claimed ids become state 2 first, so the following loop leaves them alone and sets the
		// rest to 0 or 1 by score.
		if (scoreAwards != null)
		{
			if (msg.m_rewardPersonalListInfo != null)
			{
				for (int i = 0; i < msg.m_rewardPersonalListInfo.Count; ++i)
				{
					for (int j = 0; j < scoreAwards.Count; ++j)
					{
						if (msg.m_rewardPersonalListInfo[i] == scoreAwards[j].id)
						{
							scoreAwards[j].state = 2;
						}
					}
				}
			}
			for (int i = 0; i < scoreAwards.Count; ++i)
			{
				if (scoreAwards[i].state < 2)
				{
					scoreAwards[i].state = msg.m_personalScore >= scoreAwards[i].score ? 0 : 1;
				}
			}
			scoreAwards.Sort(SortScoreAward);
		}
		if (groupBuyInfos != null && msg.m_goodsPersonalListInfo != null)
		{
			for (int i = 0; i < msg.m_goodsPersonalListInfo.Count; ++i)
			{
				for (int j = 0; j < groupBuyInfos.Count; ++j)
				{
					if (groupBuyInfos[j].id == msg.m_goodsPersonalListInfo[i].m_id)
					{
						// Clamped at zero. For example, with m_collect_num 5, a count of 3 gives
						// 2, and a count of 7 gives 0.
						groupBuyInfos[j].leftBuyCount = groupBuyInfos[j].goodsInfo.m_collect_num > msg.m_goodsPersonalListInfo[i].m_count ?
							groupBuyInfos[j].goodsInfo.m_collect_num - msg.m_goodsPersonalListInfo[i].m_count : 0;
					}
				}
			}
		}
		if (msg.m_state == 2)
		{
			OperationActivityPanel o = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();
			if (o)
			{
				o.OpenPanel(OperationActivityType.GroupBuy);
			}
		}
		else if (msg.m_state == 1)
		{
			OperationActivityPanel panel = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();
			// An inactive activity removes the group-buy tab; otherwise the discount panel is
			// refreshed only if it is showing.
			if (!activityValid && panel)
			{
				panel.DestroyToggle(OperationActivityType.GroupBuy);
			}
			else if (panel && panel.m_discountPanel && panel.m_discountPanel.gameObject.activeSelf)
			{
				panel.m_discountPanel.UpdatePanel();
			}
		}
	}

	/// <summary>
	/// Marks the claimed reward as state 2, gathers its five items for the pop-up, copies server
	/// buy counts and refreshes the reward view if it is open.
	/// </summary>
	void OnNetMessage(GS2U_GroupBuyRewardBuyAck msg)
	{
		if (msg == null)
		{
			return;
		}

		List<AwardPanel.Award> awards = new List<AwardPanel.Award>();
		AwardPanel.Award award = null;
		if (scoreAwards != null)
		{
			for (int i = 0; i < scoreAwards.Count; ++i)
			{
				if (scoreAwards[i].id == msg.m_id)
				{
					scoreAwards[i].state = 2;
					for (int j = 0; j < scoreAwards[i].awards.Count; ++j)
					{
						award = new AwardPanel.Award(scoreAwards[i].awards[j].id, scoreAwards[i].awards[j].num);
						awards.Add(award);
					}
					// Re-sorting moves the claimed entry to the end of the list.
					scoreAwards.Sort(SortScoreAward);
					break;
				}
			}
		}
		if (groupBuyInfos != null && msg.m_goodsBuyCountListInfo != null)
		{
			for (int i = 0; i < msg.m_goodsBuyCountListInfo.Count; ++i)
			{
				for (int j = 0; j < groupBuyInfos.Count; ++j)
				{
					if (groupBuyInfos[j].id == msg.m_goodsBuyCountListInfo[i].m_id)
					{
						groupBuyInfos[j].tottleBuyCount = (ulong)msg.m_goodsBuyCountListInfo[i].m_count;
					}
				}
			}
		}
		OperationActivityPanel panel = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();
		if (panel && panel.m_discountPanel != null && panel.m_discountPanel.gameObject.activeSelf &&
			panel.m_discountPanel.ScrAwardPanel.activeSelf)
		{
			panel.m_discountPanel.UpdateScrAwardPanel(msg.m_id);
			panel.m_discountPanel.UpdateAwardRedPoint();
		}

		if (awards != null && awards.Count > 0)
		{
			AwardPanel.Open(awards);
		}
	}

	/// <summary>
	/// Applies a purchase result: deducts diamonds, updates the score and reward states, copies buy
	/// counts and, on success, lowers the remaining count and shows the bought items.
	/// </summary>
	void OnNetMessage(GS2U_GroupBuyGoodsBuyAck msg)
	{
		if (msg == null)
		{
			return;
		}
		RolePropertyComponent props = LPersistentData.props;
		// The local diamond value is clamped at zero. For example, 100 − 30 gives 70, while 20 −
		// 30 gives 0.
		int temp = props.GetBaseProp<int>(RolebaseAttribute.Diamond) - (int)msg.m_lockDiamond;
		props.SetBaseProp<int>(RolebaseAttribute.Diamond, temp < 0 ? 0 : temp);
		tottalScore = msg.m_scoreNew;
		// Reward states are recomputed from the new score, as in the open handler; claimed rewards
		// keep state 2.
		for (int i = 0; i < scoreAwards.Count; ++i)
		{
			if (scoreAwards[i].state < 2)
			{
				scoreAwards[i].state = tottalScore >= scoreAwards[i].score ? 0 : 1;
			}
		}
		scoreAwards.Sort(SortScoreAward);

		if (groupBuyInfos != null && msg.m_goodsBuyCountListInfo != null)
		{
			for (int i = 0; i < msg.m_goodsBuyCountListInfo.Count; ++i)
			{
				for (int j = 0; j < groupBuyInfos.Count; ++j)
				{
					if (groupBuyInfos[j].id == msg.m_goodsBuyCountListInfo[i].m_id)
					{
						groupBuyInfos[j].tottleBuyCount = (ulong)msg.m_goodsBuyCountListInfo[i].m_count;
					}
				}
			}
		}

		List<AwardPanel.Award> awards = new List<AwardPanel.Award>();
		AwardPanel.Award award = null;
		if (groupBuyInfos != null && msg.m_buyCode != 0)
		{
			for (int i = 0; i < groupBuyInfos.Count; ++i)
			{
				if (groupBuyInfos[i].id == msg.m_id)
				{
					// Clamped subtraction. For example, leftBuyCount 2 with m_goodsNum 3 gives 0.
					groupBuyInfos[i].leftBuyCount = groupBuyInfos[i].leftBuyCount >= msg.m_goodsNum ? groupBuyInfos[i].leftBuyCount - msg.m_goodsNum : 0;
					for (int j = 0; j < groupBuyInfos[i].items.Count; ++j)
					{
						award = new AwardPanel.Award(groupBuyInfos[i].items[j].id, groupBuyInfos[i].items[j].num);
						awards.Add(award);
					}
					break;
				}
			}
		}

		OperationActivityPanel panel = null;
		// Buy code 0 is shown as a failure; the remaining count and item pop-up are applied only
		// on success.
		if (msg.m_buyCode == 0)
		{
			EventSound.play(22);
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.group_buy_fail));
		}
		else
		{
			EventSound.play(10);
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guild_shop_buy));
			panel = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();
			if (panel && panel.m_discountPanel && panel.m_discountPanel.gameObject.activeSelf)
			{
				panel.m_discountPanel.CloseNoticePanel();
			}
		}
		// On failure the panel is looked up here, so the discount view is refreshed in both cases.
		if (panel == null)
		{
			panel = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();
		}

		if (panel && panel.m_discountPanel && panel.m_discountPanel.gameObject.activeSelf)
		{
			panel.m_discountPanel.UpdatePanel();
		}

		if (awards != null && awards.Count > 0)
		{
			AwardPanel.Open(awards);
		}
	}

	/// <summary>
	/// The server answers with GS2U_GroupBuyWhenOpen, handled above.
	/// </summary>
	public void RequestOpen()
	{
		U2GS_GroupBuyWhenOpen msg = new U2GS_GroupBuyWhenOpen();
		Networker.Instance.SendMessage(msg);
	}

	public void RequestBuy(int id, int num)
	{
		U2GS_GroupBuyGoodsBuyRequest msg = new U2GS_GroupBuyGoodsBuyRequest();
		msg.m_id = id;
		// The count is sent as a ushort.
		msg.m_goodsNum = (ushort)num;
		Networker.Instance.SendMessage(msg);
	}

	public void RequestGetAward(int id)
	{
		U2GS_GroupBuyRewardBuyRequest msg = new U2GS_GroupBuyRewardBuyRequest();
		msg.m_id = id;
		Networker.Instance.SendMessage(msg);
	}

	/// <summary>
	/// Tiers are scanned from the last one down, and the first tier whose needCount the count
	/// reaches wins. For example, with needCounts 0, 10, 20, 50, 100 and count 25, index is 2. If
	/// no tier matches or the id is unknown, the result is 100 and index is −1.
	/// </summary>
	public int GetDiscountByCount(int id, ulong count, out int index)
	{
		index = -1;
		GroupBuyInfo info = null;
		for (int i = 0; i < groupBuyInfos.Count; ++i)
		{
			info = groupBuyInfos[i];
			if (info.id == id && info.discounts != null)
			{
				for (int j = info.discounts.Count - 1; j >= 0; --j)
				{
					if (count >= info.discounts[j].needCount)
					{
						index = j;
						return info.discounts[j].discount;
					}
				}
				return 100;
			}
		}
		return 100;
	}

	public string GetDiscountStr(int discount)
	{
		// Divides by ten with one decimal, using the invariant culture so the separator is always
		// a dot for the Split below.
		string str = (discount / 10f).ToString("0.0", CultureInfo.InvariantCulture);
		string[] temps = str.Split('.');
		// A zero decimal is dropped. For example, 85 gives "8.5" and 80 gives "8".
		str = temps[1] == "0" ? temps[0] : str;
		return str;
	}

	/// <summary>
	/// Linear search by id; returns null when the id is absent.
	/// </summary>
	public GroupBuyInfo GetGroupBuyItem(int id)
	{
		GroupBuyInfo info = null;
		for (int i = 0; i < groupBuyInfos.Count; ++i)
		{
			info = groupBuyInfos[i];
			if (info.id == id)
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Linear search by id; returns null when the list is null or the id is absent.
	/// </summary>
	public ScoreAward GetScoreAwardByID(int id)
	{
		if (scoreAwards == null)
		{
			return null;
		}
		ScoreAward award = null;
		for (int i = 0; i < scoreAwards.Count; ++i)
		{
			award = scoreAwards[i];
			if (award.id == id)
			{
				return award;
			}
		}
		return null;
	}

	/// <summary>
	/// Orders goods by ascending id.
	/// </summary>
	int SortGoodsByID(GroupBuyInfo info1, GroupBuyInfo info2)
	{
		return info1.id.CompareTo(info2.id);
	}

	/// <summary>
	/// Orders rewards by state, then by ascending score within the same state.
	/// </summary>
	int SortScoreAward(ScoreAward s1, ScoreAward s2)
	{
		//状态：0-可领取  1-进行中  2-已领取
		int state = s1.state.CompareTo(s2.state);
		if (state == 0)
		{
			state = s1.score.CompareTo(s2.score);
		}
		return state;
	}

	//检查是否有积分奖励可领取
	public bool CheckCanGetAward()
	{
		// True as soon as any reward has state 0.
		if (scoreAwards == null)
		{
			return false;
		}
		for (int i = 0; i < scoreAwards.Count; ++i)
		{
			if (scoreAwards[i].state == 0)
			{
				return true;
			}
		}
		return false;
	}

	#region subclass
	/// <summary>
	/// One item entry: an item id and its quantity.
	/// </summary>
	public class ItemInfo
	{
		public int id;
		public int num;

		public ItemInfo()
		{
		}

		public ItemInfo(int _id, int _num)
		{
			id = _id;
			num = _num;
		}
	}

	/// <summary>
	/// One discount tier: the discount value that applies once the total purchase count reaches
	/// needCount.
	/// </summary>
	public class DiscountInfo
	{
		public int discount;
		public ulong needCount;

		public DiscountInfo()
		{
		}

		public DiscountInfo(int _discount, ulong _needCount)
		{
			discount = _discount;
			needCount = _needCount;
		}
	}

	/// <summary>
	/// One group-buy good, built from a GroupBuyGoodsInfo in the open handler.
	/// </summary>
	public class GroupBuyInfo
	{
		public int id;                          //id
        public List<ItemInfo> items;			//道具列表
		public List<DiscountInfo> discounts;	//折扣
		public GroupBuyGoodsInfo goodsInfo;		//此物品信息
        /// <summary>
        /// Never below zero; both handlers clamp their updates.
        /// </summary>
        public int leftBuyCount;				//剩余购买次数

        /// <summary>
        /// Overwritten from the server's count list after each buy or reward reply;
        /// GetDiscountByCount can be called with it to pick a tier.
        /// </summary>
        public ulong tottleBuyCount;			//历史购买次数
	}

	/// <summary>
	/// One score reward: it is unlocked when the player's score reaches score, and state follows
	/// the 0/1/2 scheme noted in SortScoreAward.
	/// </summary>
	public class ScoreAward
	{
		public int id;
		public ulong score;
		public List<ItemInfo> awards;
		public int state;
	}
	#endregion
}
