/*
 * Shows one cloned row per appointment config entry, with its remaining daily entries, required
 * level, open weekdays and picture. A WildBossSelectEd on the list reports the chosen row through
 * SelectBoss to btnSelectMap, which stores it in m_selectOne, toggles the enter/invite/prompt
 * buttons by weekday, rebuilds the reward grid and loads that map's purchase-cost tiers. The
 * enter, invite, prompt and add handlers all read the Cfgappointment attached to m_selectOne, so
 * they do nothing until a row has been selected. Buying an extra entry prices the next purchase
 * from the tier map and, once confirmed, registers this panel on DailyManager and sends a network
 * request; OnDisable clears that registration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locale;
using Database;
using Daily;
using Network;
using Network.Messages;
using Common;



public class DateUndergroundCity : MaximizeBasePanel
{
	/// <summary>
	/// Maps a purchase number to its diamond cost for the currently selected map; it is cleared and
	/// refilled on every selection.
	/// </summary>
	public Dictionary<int, int> curMapBuyTimesCostMap = new Dictionary<int, int>();
	public static int m_SurplusTimes;
	/// <summary>
	/// Index into the config array of the last entry open today; it becomes the carousel's starting
	/// index.
	/// </summary>
	private int m_openIndex = 0;
	private Transform m_Example;
	private Transform m_InvitationBtn;
	private Transform m_enterBtn;
	private Transform m_promptBtn;
	private Transform m_parentList;
	private Transform m_rewardItemGr;
	private UILabel m_txtdis;
	private GameObject m_selectOne;
	private WildBossSelectEd m_editor;

	/// <summary>
	/// Reuses an existing instance of the scene and reactivates its root, or loads the prefab when
	/// none exists.
	/// </summary>
	public static DateUndergroundCity Open()
	{
		DateUndergroundCity p = Common.UIManager.Instance.FindUISceneByType<DateUndergroundCity>(true);
		if(p == null)
		{
			p = Common.UIManager.Instance.OpenScene<DateUndergroundCity>("UI/Panel/DateUndergroundCity/DateUndergroundCity", true, true);
		}
		else
		{
			p.rootGameObject.SetActive(true);
		}
		return p;
	}

	public override UISceneType sceneType
	{
		get
		{
			return UISceneType.AutoClosePush;
		}
	}

	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();
		Transform offset = m_panelOffset.transform.Find("Anchor/Offset");
		m_Example = offset.Find("Example");
		// The example row is only a template for cloning, so it stays hidden.
		m_Example.gameObject.SetActive(false);
		m_InvitationBtn = offset.Find("InvitationBtn");
		m_enterBtn = offset.Find("enterBtn");
		m_promptBtn = offset.Find("PromptBtn");
		m_parentList = offset.Find("List/DragPanel");
		m_rewardItemGr = offset.Find("rewardGr/rewardItem");
		m_txtdis = offset.Find("rewardGr/txtdis_0").GetComponent<UILabel>();
		
		// The close button appends its handler, while the other buttons replace any handler
		// already set.
		UIEventListener.Get(offset.Find("CloseButton").gameObject).onClick += OnClose;
		UIEventListener.Get(m_InvitationBtn.gameObject).onClick = btnInvitationHandler;
		UIEventListener.Get(m_enterBtn.gameObject).onClick = btnEnterHandler;
		UIEventListener.Get(m_promptBtn.gameObject).onClick = btnPromptHandler;
		LoadBgTextrue();
		updatePanel();
	}

    /// <summary>
    /// Rewrites the selected row's count label as daily allowance plus bought entries minus entries
    /// used; unlike updatePanel, it adds no colour tags and does not clamp at zero.
    /// </summary>
    public void UpdateCount()
    {
        if (m_selectOne != null)
        {
            Cfgappointment info = Common.UICustomDataHolder.Get(m_selectOne).data as Cfgappointment;

            UILabel TxtSurplusCount = m_selectOne.transform.Find("dailycount").GetComponent<UILabel>();
            uint systemcount = Singleton<DailyManager>.Instance.GetValue((DailyType)(info.daily_type));
            int buyCount = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(info.mapid, 106);
            TxtSurplusCount.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.date_link_dailycount), (int)(info.daily_count + buyCount - systemcount), info.daily_count);
        }
    }

    void ClickAdd(GameObject obj)
    {
        if (m_selectOne == null)
        {
            return;
        }
        Cfgappointment optinfo = Common.UICustomDataHolder.Get(m_selectOne).data as Cfgappointment;
        if (optinfo == null)
        {
            return;
        }

        Cfgmapsetting minfo = Cfgmapsetting.Get(optinfo.mapid);
        if (minfo == null)
        {
            return;
        }
        int buyEnterTimeMax = minfo.buytime;
        int buyEnterTimeCur = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(minfo.id, 106);

        // The cap comes from the map's buytime, and the current count is read from DailyManager,
        // so the dialog refuses once the cap is reached.
        if (buyEnterTimeCur >= buyEnterTimeMax)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.UI_copy_times_buymax));
            return;
        }

        PelnoTra.LocalPlayer _localPlayer = WorldState.activeScene.GetLocalPlayer();
        // The next purchase is number cur+1. For example, with 2 entries already bought, the cost
        // tier for purchase 3 applies.
        int needDiamond = GetBuyTimesCostByTimes(buyEnterTimeCur+1);
        int currDiamond = (int)_localPlayer.props.GetBaseProp<Int32>(RolebaseAttribute.Diamond);
        int currBindDiamond = (int)_localPlayer.props.GetBaseProp<Int32>(RolebaseAttribute.BindDiamond);

        ButtonInformation doButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

        string showMsg = "";
        // Either currency alone must cover the full cost; the two balances are not added together.
        if (needDiamond <= currBindDiamond || needDiamond <= currDiamond)
        {
            // Example: buytime 5 and 2 already bought shows 3 purchases left.
            int restBuyNum = buyEnterTimeMax - buyEnterTimeCur;
            doButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            doButton.buttonDelegate = delegate(GameObject o)
            {
                // The panel is registered on DailyManager before the request is sent, so it is
                // reachable while the purchase is pending.
                Singleton<Daily.DailyManager>.Instance.currentDateUndergroundCity = this;

                Network.Messages.U2GS_buy_action_count packet = new Network.Messages.U2GS_buy_action_count();
                packet.m_copyMapID = (ushort)minfo.id;
                Network.Networker.Instance.SendMessage(packet);
            };
            showMsg = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.daily_timesbuy), needDiamond, restBuyNum);
        }
        else
        {
            doButton.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.recharge);
            doButton.buttonDelegate = delegate(GameObject o)
            {
                RechargeData.RequstBuy("", TRechargeType.cash, true);
            };
            showMsg = Locale.TextManager.GetText_S(Locale.TextDef.recharge_monthcard_buy_diamond_not_enought);
            showMsg = string.Format(showMsg, needDiamond);
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showMsg, doButton, cancelButton, 40);
    }
    /// <summary>
    /// Returns the cost of the last key in enumeration order that is not above times. With tiers
    /// {1:10, 3:20, 5:50} and times 4, tempTimes becomes 1 and then 3, so the result is 20. This
    /// gives the largest qualifying key only when rows were added in ascending order. If no key
    /// qualifies, the result is map[0] when a 0 key exists, and 0 otherwise.
    /// </summary>
    public int GetBuyTimesCostByTimes(int times)
    {
        int tempTimes = 0;
        foreach (var kvp in curMapBuyTimesCostMap)
        {
            if (kvp.Key <= times)
                tempTimes = kvp.Key;
        }
        if (curMapBuyTimesCostMap.ContainsKey(tempTimes))
            return curMapBuyTimesCostMap[tempTimes];
        return 0;
    }

    /// <summary>
    /// Each buycost row is a [purchase number, cost] pair. Dictionary.Add throws if two rows share
    /// a purchase number.
    /// </summary>
    void InitBuyCopyEnterTimesData(Cfgmapsetting map)
    {
        curMapBuyTimesCostMap.Clear();
        int[][] buyCost = map.buycost;
        // A single row starting with 0 means the map has no tiers, so the map stays empty and
        // every purchase prices at 0.
        if (buyCost.Length == 1 && buyCost[0][0] == 0)
            return;

        for (int i = 0; i < buyCost.Length; i++)
        {
            curMapBuyTimesCostMap.Add(buyCost[i][0], buyCost[i][1]);
        }
    }
	private void OnDisable()
	{
		// 当界面关闭时，清除掉标记
		if(Singleton<Daily.DailyManager>.Instance != null)
			Singleton<Daily.DailyManager>.Instance.currentDateUndergroundCity = null;

	}
	
	/// <summary>
	/// Builds every row once, when the resources load; rows are not rebuilt when the panel is
	/// reopened through Open.
	/// </summary>
	void updatePanel()
	{
		int i = 0;
		Database.Cfgappointment[] cfg = Database.Cfgappointment.GetAll();
		// Null config entries are skipped, but i still counts them, so m_openIndex is a
		// config-array index.
		for(i = 0; i < cfg.Length; i++)
		{
			if(cfg[i] != null)
			{
				GameObject copy = GameObject.Instantiate(m_Example.gameObject) as GameObject;
				copy.transform.parent = m_parentList;
				copy.SetActive(true);
				copy.name = cfg[i].id.ToString();
				copy.transform.localScale = Vector3.one;
				Database.Cfgappointment info = cfg[i];
				Common.UICustomDataHolder.Get(copy).data = info;
				// 增加次数
                GameObject addB = copy.transform.Find("dailycount/add").gameObject;
                Cfgmapsetting minfo = Cfgmapsetting.Get(info.mapid);
                if (minfo != null)
                {
                    int buyEnterTimeCur = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(minfo.id, 106);
                    // The add button shows only while bought entries are below the map's buytime;
                    // rows whose map setting is missing never show it.
                    addB.SetActive(buyEnterTimeCur < minfo.buytime);
                }
                else
                {
                    addB.SetActive(false);
                }
                UIEventListener.Get(addB).onClick = ClickAdd;
				// 显示可以进入的次数
				UILabel dailycount = copy.transform.Find("dailycount").GetComponent<UILabel>();
				uint systemcount = Singleton<DailyManager>.Instance.GetValue((DailyType)(info.daily_type));
                int buyCount = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(info.mapid, 106);
                // Any remaining count of zero or below is displayed as 0 in the first colour tag.
                // Example: allowance 2, 1 bought and 3 used gives 0.
                string remainingTimes = (info.daily_count + buyCount - systemcount) <= 0 ? "[ff0000]" + 0 + "[-]" : "[6cd9d0]" + (int)(info.daily_count + buyCount - systemcount) + "[-]";
				dailycount.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.date_link_dailycount), remainingTimes, "[6cd9d0]" + info.daily_count);

				UILabel name = copy.transform.Find("name").GetComponent<UILabel>();
				name.text = info.name;

				UILabel neetLevel = copy.transform.Find("neetLevel").GetComponent<UILabel>();
				neetLevel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.date_link_level), info.level);

			
				// 显示背景图片
				addTextrue(info.picture, copy.transform.Find("bgTextrue"));
				addTextrue(info.picture, copy.transform.Find("Select/Select"));


				UILabel startDay = copy.transform.Find("startDay").GetComponent<UILabel>();

				UISprite mask = copy.transform.Find("mask").GetComponent<UISprite>();

				// Type 1 entries have no weekday restriction: the start-day text is blank and the
				// mask keeps its prefab state.
				if(info.type == 1)
				{
					startDay.text = "";
					
				}
				else
				{
					// Sunday is remapped from 0 to 7, so weekdays run Monday=1 to Sunday=7 to
					// match the values in param.
					int week = GameTime.GetCurDateTime.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)GameTime.GetCurDateTime.DayOfWeek;
					for(int dayIndex = 0; dayIndex < info.param.Length; dayIndex ++)
					{
						// A match clears the text, hides the mask and stops the loop; each earlier
						// non-matching day had shown the mask and schedule text, and the match
						// undoes that.
						if(week == info.param[dayIndex])
						{
							startDay.text = "";
							mask.gameObject.SetActive(false);
							m_openIndex = i;
							break;
						}
						else
						{
							// The schedule text shows only the first one or two days of param,
							// whichever format fits its length.
							if(info.param.Length == 1)
								startDay.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.date_link_time), info.param[0]);
							else startDay.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.date_link_time2), info.param[0], info.param[1]);
							mask.gameObject.SetActive(true);
						}
					}
				}

			}
		}
		m_editor = Common.UnityUtils.RequireComponent<WildBossSelectEd>(m_parentList.gameObject);
		m_editor.spaceH = 80f;
		m_editor.spaceW = 700f;
		m_editor.Scale = 5f;
		// The carousel starts on the last entry found open today, or on entry 0 if none is open.
		m_editor.Index = m_openIndex;
		m_editor.OnAction = SelectBoss;
	}

	void SelectBoss(int Index, GameObject Obj)
	{
		// Only objects that carry a UIEventListener, such as the cloned rows, are treated as a
		// selection.
		if (Obj.GetComponent<UIEventListener>() != null)
		{
			btnSelectMap(Obj);
		}
	}


	void addTextrue(string pt, Transform trans)
	{
		// The callback may run after the panel is gone. this != null and rootTransform are checked
		// so a late texture is unloaded instead of being assigned; kept textures go into
		// m_dynaUsedTextures.
		TextureLoader.AsyncLoadTexture("Textures/DailyPanelImage/" + pt, delegate(UnityEngine.Object retObject) 
		{
			Texture2D t = retObject as Texture2D;
			if (t != null)
			{
				if (m_dynaUsedTextures != null && this != null && rootTransform != null)
				{
					m_dynaUsedTextures.Add(t);
					
					if (trans != null)
					{
						UITexture ut = trans.GetComponent<UITexture>();
						if (ut != null)
						{
							ut.mainTexture = t;
						}
					}
				}
				else
				{
					TextureLoader.UnloadTexture(ref t);
				}
			}
		}, 0);
		
	}

	void LoadBgTextrue()
	{
		// Same late-load guard as addTextrue, applied to the shared background texture.
		TextureLoader.AsyncLoadTexture ("Textures/UI/BG_Luna", delegate(UnityEngine.Object retObject) {
			Texture2D t = retObject as Texture2D;
			if (t != null) {
				if (m_dynaUsedTextures != null && this != null && rootTransform != null) {
					m_dynaUsedTextures.Add (t);
					
					Transform BigTexture = m_panelOffset.transform.Find ("Anchor/Offset/BGTexture");
					if (BigTexture != null) {
						UITexture ut = BigTexture.GetComponent<UITexture> ();
						if (ut != null) {
							ut.mainTexture = t;
						}
					}
				} else {
					TextureLoader.UnloadTexture (ref t);
				}				
			}
		}, 0);
	}
	void btnSelectMap(GameObject go)
	{
		// Clears the highlight on the previous row before highlighting the new one, so only one
		// row appears selected.
		if(m_selectOne != null)
			m_selectOne.transform.Find("Select").gameObject.SetActive(false);
		go.transform.Find("Select").gameObject.SetActive(true);

		Cfgappointment point = Common.UICustomDataHolder.Get(go).data as Cfgappointment;
		Cfgmapsetting minfo = Cfgmapsetting.Get(point.mapid);
		int mWeek = GameTime.GetCurDateTime.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)GameTime.GetCurDateTime.DayOfWeek;
		bool isSelect = false;
		// A matching weekday shows invite and enter and hides the prompt. isSelect stops any later
		// non-matching day from undoing that. When param is empty, the buttons keep their previous
		// state.
		for(int dayIndex = 0; dayIndex < point.param.Length; dayIndex ++)
		{
			if(mWeek == point.param[dayIndex])
			{
				m_InvitationBtn.gameObject.SetActive(true);
				m_enterBtn.gameObject.SetActive(true);
				m_promptBtn.gameObject.SetActive(false);
				isSelect = true;
			}
			else if(!isSelect)
			{
				m_InvitationBtn.gameObject.SetActive(false);
				m_enterBtn.gameObject.SetActive(false);
				m_promptBtn.gameObject.SetActive(true);
			}
		}
		if (minfo != null)
		{
			// Tiers are reloaded per selection, so ClickAdd always prices against the map of the
			// selected row.
			InitBuyCopyEnterTimesData(minfo);
		}
		if (point != null)
		{
			m_txtdis.text = point.txt;

			int i = 0;
				// 清理奖励物品
			for (i = 0; i<m_rewardItemGr.childCount; i++)
			{
				// Destroy only takes effect at the end of the frame, so childCount stays constant
				// while this loop runs.
				GameObject.Destroy(m_rewardItemGr.GetChild(i).gameObject);
			}

			for (i = 0; i<point.reward_show.Length; i++)
			{
				showRewardItemList(m_rewardItemGr, point.reward_show[i]);
			}
			// The grid is flagged to lay out the new reward items again.
			m_rewardItemGr.GetComponent<UIGrid>().repositionNow = true;
		}
		m_selectOne = go;
	}

	void btnEnterHandler(GameObject go)
	{

		if(m_selectOne != null)
		{
			// The panel closes first; the selection is then read to start team matching for the
			// map.
			OnClose(go);
			Cfgappointment point = Common.UICustomDataHolder.Get(m_selectOne).data as Cfgappointment;
			Singleton<NewTeamManager>.Instance.ToTeam(point.mapid);
		}
	}

	void btnPromptHandler(GameObject go)
	{

		if(m_selectOne != null)
		{
			TheTutorialPanel.Open(Common.UICustomDataHolder.Get(m_selectOne).data as Cfgappointment);
		}
	}

	void btnInvitationHandler(GameObject go)
	{
		if(m_selectOne != null)
		{
			Cfgappointment info = Common.UICustomDataHolder.Get(m_selectOne).data as Cfgappointment;
			// The invite flow first checks that the team menu is enabled, then branches on team
			// state: no team opens the team panel and sends team op 1 with the map id, a leader
			// opens it in the other mode, and a non-leader member gets an error prompt.
			if(!MainMenuPanel.IsMenuActive(TMenuType.Team))
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.team_string_28));
				return;
			}
			if(Singleton<NewTeamManager>.Instance.myTeamInfo == null)
			{
				NewTeamPanel.Open(false,info.mapid);
				Singleton<NewTeamManager>.Instance.RequestTeamOp(1,(ulong)info.mapid,0);
				return;
			}else if(Singleton<NewTeamManager>.Instance.myTeamInfo != null &&  Singleton<NewTeamManager>.Instance.IsLeader())
			{
				NewTeamPanel.Open(true,info.mapid);
				return;
			}else if(Singleton<NewTeamManager>.Instance.myTeamInfo != null && !Singleton<NewTeamManager>.Instance.IsLeader())
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.team_datefrienderror));
                return;
            }

		}
	}
	void showRewardItemList(Transform parent, int itemID)
	{
		Cfgitem item = null;
		GoodGrid good = null;
		// Only item ids below 30000 are looked up; any other id leaves item null and adds nothing.
		bool hasItem = itemID < 30000;
		if (hasItem)
		{
			item = Cfgitem.GetFromDict(itemID);
		}

		if(item == null)
			return;
		if (hasItem && item != null)
		{
			good = GoodGrid.Create(item, 0);
		}

		good.transform.parent = parent;
		good.transform.localScale = Vector3.one;
		good.gameObject.name = itemID.ToString();

		// The icon gets depth 22, one above the quality background, frame and count at 21, so it
		// draws on top of them.
		good.transform.Find("Icon").GetComponent<UISprite>().depth = 22;
		good.transform.Find("QualityBG").GetComponent<UISprite>().depth = 21;
		good.transform.Find("Bind").gameObject.SetActive(true);
		good.transform.Find("Num").GetComponent<UILabel>().depth = 21;
		good.transform.Find("BG").GetComponent<UISprite>().depth = 21;
	}

	void OnClose(GameObject go)
	{
		Common.UIManager.Instance.CloseScene(this, true);
	}
}
