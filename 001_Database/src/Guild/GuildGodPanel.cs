/*
 * Runs the guild blessing panel. It reads the use limit, cooldown, experience factors and reward
 * tiers from config tables, shows the three blessing options with their costs and rewards, and
 * tracks guild blessing progress toward tiered gifts. OnUIResLoaded builds every widget, works out
 * the remaining uses and cooldown, asks GuildManager for progress and then calls Init. The public
 * UpdateProcess, UpdateAfterReward and UpdateAfterBless take the reply messages and share
 * scheduleInfo, godInfo and vfxIDs with the click handlers. The one-second CountDown timer and the
 * gift effects are released in OnPreDestroy.
 */
using System.Collections.Generic;
using Network;
using Common;
using PelroTo;
using Locale;
using UnityEngine;
using GameLogic;
using System;
using Database;
using Daily;
using Network.Messages;

namespace Guild
{
	/// <summary>
	/// Remaining blessing uses and cooldown seconds; the panel rebuilds or overwrites it each time
	/// it recalculates them.
	/// </summary>
	public class GuildGodInfo
	{
		public int leftCount;
		public float countDownTime;

		public GuildGodInfo()
		{}

		public GuildGodInfo(int _leftCount, float _countDownTime)
		{
			leftCount = _leftCount;
			countDownTime = _countDownTime;
		}
	}

	#region panel
	public class GuildGodPanel : UIScene
	{
		#region UI Component
		/// <summary>
		/// Four slots, one per progress tier. OnUIResLoaded fills them in cfgSchedule order, so the
		/// schedule table can hold at most four rows.
		/// </summary>
		private UnityEngine.GameObject[] giftBtns = new UnityEngine.GameObject[4];
		private UILabel leftCount;
		private UILabel countDown;
		private UIProgressBar giftProcess;
		private UILabel processLabel;

		//金币祭祀信息
		private UILabel freeExp;
		private UILabel freeContribution;
		private UILabel freeCapital;
		private UILabel freeActive;
		private UnityEngine.GameObject freeGodBtn;
		private UILabel freeCostLabel;

		//钻石祭祀信息
		private UILabel goldExp;
		private UILabel goldContribution;
		private UILabel goldCapital;
		private UILabel goldActive;
		private UnityEngine.GameObject goldGodBtn;
		private UILabel costGoldLabel;

		//绑钻祭祀信息
		private UILabel diamondExp;
		private UILabel diamondContribution;
		private UILabel diamondCapital;
		private UILabel diamondActive;
		private UnityEngine.GameObject diamondGodBtn;
		private UILabel costDiamondLabel;
		#endregion

		private GuildGodInfo godInfo = null;

		private int expParam_1;
		private int expParam_2;

		private Cfgguildbless freeBless = null;
		private Cfgguildbless goldBless = null;
		private Cfgguildbless diamondBless = null;

		//进度相关
		private float CDTime = 7200; // seconds
		/// <summary>
		/// Both defaults are replaced from guild_godbless_limit in OnUIResLoaded before anything
		/// reads them.
		/// </summary>
		private int maxBlessCount = 3; // 最大祭祀次数

		/// <summary>
		/// Reuses and reactivates an instance that UIManager still holds, so only one panel exists;
		/// otherwise it loads the prefab.
		/// </summary>
		public static GuildGodPanel Open()
		{
			GuildGodPanel panel = UIManager.Instance.FindUISceneByType<GuildGodPanel>();
			if(null == panel)
			{
				panel = UIManager.Instance.OpenScene<GuildGodPanel>("UI/Panel/Guild/GuildGodPanel");
			}
			else
			{
				panel.gameObject.SetActive(true);//强制隐藏激活
			}
			return panel;
		}


		/// <summary>
		/// Latest progress sync. It stays null until the first UpdateProcess call, and
		/// UpdateAfterReward edits its m_listID in place to record claims.
		/// </summary>
		Network.Messages.GS2U_Guild_GodBless_Schedule_Sync scheduleInfo;

		private Cfgguildbless_schedule[] cfgSchedule;
		/// <summary>
		/// A value of 0 means no effect is playing for that tier. Dictionary.Add in OnUIResLoaded
		/// throws if two schedule rows share an id.
		/// </summary>
		private Dictionary<int, uint> vfxIDs = new Dictionary<int, uint>(); // <cfg id, vfx uid>
		private int maxSchedule;

		//领取礼包
		private GameObject showAward;
		private GameObject tips;
		private UIGrid awardGrid;
		private GameObject awardTmp;
		private GameObject awardMask;
		private GameObject awardClose;

		private Transform blessRedPoint;

		/// <summary>
		/// The load is asynchronous, so the callback can run after the panel has closed. In that
		/// case Unity's overloaded null check on panelRef reports the destroyed panel, and the
		/// texture is unloaded instead of applied.
		/// </summary>
		private void InitBgPic(string path, UITexture tex)
		{
			var panelRef = this;
			TextureLoader.AsyncLoadTexture(path, (retObject) =>
			{
				var texture = retObject as Texture2D;
				if(panelRef != null)
				{
					if(texture != null)
					{
						tex.mainTexture = texture;
					}

					m_dynaUsedTextures.Add(texture);
				}
				else
				{
					// time qurater may be semms large, had load over, but now already closed.
					TextureLoader.UnloadTexture(ref texture);
				}
				// Clearing the captured reference stops the closure from keeping the panel alive.
				panelRef = null;
			}, 0);
		}

		private UITexture texture;
		private UITexture texture1;

		protected override void OnUIResLoaded()
		{
			texture = rootTransform.Find("texture").GetComponent<UITexture>();
			texture1 = rootTransform.Find("texture1").GetComponent<UITexture>();

			InitBgPic("Textures/UI/Base_Bg_7",texture);
			InitBgPic("Textures/UI/Base_Bg_53",texture1);

			startDt = GameTime.GetCurDateTime;

			cfgSchedule = Cfgguildbless_schedule.GetAll();

			// 推表
			CDTime = Database.Cfgglobalsetup.GetIntArray("guild_godbless_limit")[1];
			// guild_godbless_limit holds [maximum uses, cooldown seconds], and
			// guild_godbless_param holds the two experience factors that Init uses.
			maxBlessCount = Database.Cfgglobalsetup.GetIntArray("guild_godbless_limit")[0];
			expParam_1 = Database.Cfgglobalsetup.GetIntArray("guild_godbless_param")[0];
			expParam_2 = Database.Cfgglobalsetup.GetIntArray("guild_godbless_param")[1];

			freeBless = Database.Cfgguildbless.Get(1);
			goldBless = Database.Cfgguildbless.Get(2);
			diamondBless = Database.Cfgguildbless.Get(3);

			// This is the last blessing time in seconds, and 0 means the player has never blessed,
			// which gives no cooldown. Example: with CDTime 7200, a blessing 1000 seconds ago
			// gives cd 6200, and one 8000 seconds ago gives -800, which is clamped to 0.
			int endTime = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_GuildGodBlessLastTime);
			float cd = endTime == 0 ? 0 : CDTime - ((long)GameTime.GetCurTime - endTime);
			cd = cd < 0 ? 0 : cd;
			// Remaining uses are the configured maximum minus today's daily counter, for example 3
			// - 1 = 2.
			godInfo = new GuildGodInfo(maxBlessCount - DailyManager.Instance.GetDailyCounter(TDailyCounter.GuildGodBlessCount), cd);

			leftCount = rootTransform.Find("leftCount/value").GetComponent<UILabel>();
			countDown = rootTransform.Find("leftCount/countDown").GetComponent<UILabel>();
			giftProcess = rootTransform.Find("processPanel/process").GetComponent<UIProgressBar>();
			// gift btn
			for(int i=0; i<cfgSchedule.Length; ++i)
			{
				// Tier i uses child processPanel/i. Its label shows the tier's progress threshold,
				// and the button carries the config row that ClickGift and RemoveGiftVfx read
				// back.
				giftBtns[i] = rootTransform.Find("processPanel/" + i + "/gift").gameObject;
				UICustomDataHolder.Get(giftBtns[i]).data = cfgSchedule[i];
				UIEventListener.Get(giftBtns[i]).onClick = ClickGift;
				rootTransform.Find("processPanel/" + i).GetComponent<UILabel>().text = cfgSchedule[i].schedule.ToString();
				vfxIDs.Add(cfgSchedule[i].id, 0); // init

				// UpdateProcess divides by this value, so the last row's schedule is what the bar
				// treats as full.
				if(i == cfgSchedule.Length - 1)
				{
					maxSchedule = cfgSchedule[i].schedule;
				}
			}
			processLabel = rootTransform.Find("processPanel/process/value").GetComponent<UILabel>();

			// free info
			freeExp = rootTransform.Find("List/gold/exp/value").GetComponent<UILabel>();
			freeContribution = rootTransform.Find("List/gold/contribution/value").GetComponent<UILabel>();
			freeCapital = rootTransform.Find("List/gold/capital/value").GetComponent<UILabel>();
			freeActive = rootTransform.Find("List/gold/active/value").GetComponent<UILabel>();
			freeGodBtn = rootTransform.Find("List/gold/godBtn").gameObject;
			freeCostLabel = rootTransform.Find("List/gold/godBtn/Label").GetComponent<UILabel>();
			blessRedPoint = rootTransform.Find("List/gold/godBtn/point");

			if(freeGodBtn)
			{
				// The button under List/gold runs the blessing whose numbers come from freeBless.
				UIEventListener.Get(freeGodBtn).onClick = ClickGoldGodBtn;
			}

			// set info
			freeContribution.text = freeBless.contribute.ToString();
			freeCapital.text = freeBless.guildresource.ToString();
			freeActive.text = freeBless.guildliveness.ToString();
			freeCostLabel.text = freeBless.cost.ToString();
			// gold info
			goldExp = rootTransform.Find("List/diamond/exp/value").GetComponent<UILabel>();
			goldContribution = rootTransform.Find("List/diamond/contribution/value").GetComponent<UILabel>();
			goldCapital = rootTransform.Find("List/diamond/capital/value").GetComponent<UILabel>();
			goldActive = rootTransform.Find("List/diamond/active/value").GetComponent<UILabel>();
			goldGodBtn = rootTransform.Find("List/diamond/godBtn").gameObject;
			if(goldGodBtn)
			{
				// The diamond and bound-diamond buttons share ClickDiamondGodBtn, which tells them
				// apart by comparing the sender with diamondGodBtn.
				UIEventListener.Get(goldGodBtn).onClick = ClickDiamondGodBtn;
			}
			costGoldLabel = rootTransform.Find("List/diamond/godBtn/Label").GetComponent<UILabel>();
			costGoldLabel.text = goldBless.cost.ToString();
			goldContribution.text = goldBless.contribute.ToString();
			goldCapital.text = goldBless.guildresource.ToString();
			goldActive.text = goldBless.guildliveness.ToString();
			// diamond info
			diamondExp = rootTransform.Find("List/bindDiamond/exp/value").GetComponent<UILabel>();
			diamondContribution = rootTransform.Find("List/bindDiamond/contribution/value").GetComponent<UILabel>();
			diamondCapital = rootTransform.Find("List/bindDiamond/capital/value").GetComponent<UILabel>();
			diamondActive = rootTransform.Find("List/bindDiamond/active/value").GetComponent<UILabel>();
			diamondGodBtn = rootTransform.Find("List/bindDiamond/godBtn").gameObject;
			if(diamondGodBtn)
			{
				UIEventListener.Get(diamondGodBtn).onClick = ClickDiamondGodBtn;
			}
			costDiamondLabel = rootTransform.Find("List/bindDiamond/godBtn/Label").GetComponent<UILabel>();
			costDiamondLabel.text = diamondBless.cost.ToString();
			diamondContribution.text = diamondBless.contribute.ToString();
			diamondCapital.text = diamondBless.guildresource.ToString();
			diamondActive.text = diamondBless.guildliveness.ToString();

			//领取礼包
			showAward = rootTransform.Find("showAward").gameObject;
			tips = rootTransform.Find("showAward/tips").gameObject;
			awardGrid = rootTransform.Find("showAward/grid").GetComponent<UIGrid>();
			awardTmp = rootTransform.Find("showAward/tmp").gameObject;
			awardMask = rootTransform.Find("showAward/mask").gameObject;
			awardClose = rootTransform.Find("showAward/close").gameObject;
			// The chained assignment gives the close button and the mask the same handler.
			// Emptying the grid keeps the next ShowAwardPanel from stacking new rows on old ones,
			// and because Unity defers Destroy to the end of the frame, childCount stays stable
			// during the loop.
			UIEventListener.Get(awardClose).onClick = UIEventListener.Get(awardMask).onClick = o => 
			{
				for(int i = 0; i < awardGrid.transform.childCount; ++i)
				{
					GameObject.Destroy(awardGrid.transform.GetChild(i).gameObject);
				}
				tips.SetActive(false);
				showAward.SetActive(false);
			};

			UIEventListener.Get(rootTransform.Find("Static/ButtonClose").gameObject).onClick = _go =>
			{
				UIManager.Instance.CloseScene(this);
			};

			// The progress reply arrives later through UpdateProcess; until then scheduleInfo is
			// unset and gift clicks are ignored.
			GuildManager.Instance.RequestGuildGodBlessSchedule();

			Init();

			// CountDown runs every second from here until OnPreDestroy cancels it.
			InvokeRepeating("CountDown", 0, 1);

			UpdateRedPoint();
		}

		private void UpdateRedPoint()
		{
			// Scaling to zero hides the dot without deactivating its object.
			blessRedPoint.localScale = GuildManager.Instance.CheckGodBlessCount() ? Vector3.one : Vector3.zero;
		}

		private DateTime startDt;
		private DateTime mDt;

		/// <summary>
		/// Acts only when the clock reads exactly 04:00:05. It then recomputes uses and cooldown
		/// the same way OnUIResLoaded does and requests progress again.
		/// </summary>
		private void CountDown()
		{
			mDt = GameTime.GetCurDateTime;
			if(mDt.Hour == 4 && mDt.Minute == 0 && mDt.Second == 5)
			{
				int endTime = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_GuildGodBlessLastTime);
				float cd = endTime == 0 ? 0 : CDTime - ((long)GameTime.GetCurTime - endTime);
				cd = cd < 0 ? 0 : cd;
				godInfo = new GuildGodInfo(maxBlessCount - DailyManager.Instance.GetDailyCounter(TDailyCounter.GuildGodBlessCount), cd);

				Init();
				GuildManager.Instance.RequestGuildGodBlessSchedule();
			}

		}

		/// <summary>
		/// Each cfg.coin row is [wealth type, amount], and one active copy of awardTmp is added per
		/// row with its icon and count. showTips is true only for tiers that ClickGift finds
		/// already claimed.
		/// </summary>
		private void ShowAwardPanel(Cfgguildbless_schedule cfg, bool showTips)
		{
			showAward.SetActive(true);

			int[][] coinInfo = cfg.coin;
			Transform obj = null;
			for(int i = 0; i < coinInfo.Length; ++i)
			{
				obj = NGUITools.AddChild(awardGrid.gameObject, awardTmp).transform;
				obj.gameObject.SetActive(true);
				obj.Find("count").GetComponent<UILabel>().text = coinInfo[i][1].ToString();
				UIResourPath.SetMoneyIcon((WealthType)coinInfo[i][0], obj.Find("icon").GetComponent<UISprite>());
			}
			tips.SetActive(showTips);
			awardGrid.Reposition();
		}

		#region distribut click event
		/// <summary>
		/// Classifies the tier the same way UpdateProcess does, and a null m_listID means nothing
		/// has been claimed. A reached, unclaimed tier requests its reward; a claimed tier shows
		/// its rewards with tips; an unreached tier shows them without tips.
		/// </summary>
		void ClickGift(GameObject obj)
		{
			Cfgguildbless_schedule cfg = UICustomDataHolder.Get(obj).data as Cfgguildbless_schedule;
			// Clicks are ignored until the first progress sync arrives.
			if(null == cfg || null == scheduleInfo)
			{
				return;
			}

			bool showReward = false;
			bool hasGot = false;
			if(null == scheduleInfo.m_listID)
			{
				showReward = scheduleInfo.m_schedule >= cfg.schedule;
			}
			else if(scheduleInfo.m_listID.Contains((uint)cfg.id))
			{
				hasGot = true;
			}
			else
			{
				if(scheduleInfo.m_schedule >= cfg.schedule)
				{
					showReward = true;
				}
			}
			// Sounds play only when the button has a UIButtonDefine component.
			bool click = obj.GetComponent<UIButtonDefine>() != null;
			if(showReward)
			{
				if(click)
				{
					EventSound.play(30);
				}
				GuildManager.Instance.RequestGuildGodBlessScheduleReward((uint)cfg.id);
			}
			else if(hasGot)
			{
				if(click)
				{
					EventSound.play(5);
				}
				ShowAwardPanel(cfg, true);
			}
			else
			{
				if(click)
				{
					EventSound.play(5);
				}
				ShowAwardPanel(cfg, false);
			}
		}
		#endregion

		#region ui init

		private void Init()
		{
			// Example: 2 uses left out of 3 shows "2/3".
			leftCount.text = godInfo.leftCount + "/" + maxBlessCount;

			UpdateBlessBtn ();
			// exp show
			int exp = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) * expParam_1 + expParam_2 * GuildManager.Instance.guildLevel;
			freeExp.text = (exp * freeBless.rate).ToString();
			goldExp.text = (exp * goldBless.rate).ToString();
			diamondExp.text = (exp * diamondBless.rate).ToString();

			UpdateRedPoint();
		}

		/// <summary>
		/// Stores the sync for ClickGift and repaints every tier. A reached, unclaimed tier gets
		/// the lit sprite and an effect, and vfxIDs keeps a second effect from starting. A claimed
		/// tier gets the grey sprite with the got mark, and any other tier is grey without the
		/// mark.
		/// </summary>
		public void UpdateProcess(GS2U_Guild_GodBless_Schedule_Sync msg)
		{
			scheduleInfo = msg;
			// set process
			processLabel.text = msg.m_schedule.ToString();
			// Example: progress 60 with maxSchedule 100 fills the bar to 0.6.
			giftProcess.value = (float)msg.m_schedule / maxSchedule;
			for(int i=0; i<cfgSchedule.Length; ++i)
			{
				bool showVfx = false;
				bool hasGot = false;
				if(null == msg.m_listID)
				{
					showVfx = msg.m_schedule >= cfgSchedule[i].schedule;
				}
				else if(msg.m_listID.Contains((uint)cfgSchedule[i].id))
				{
					hasGot = true;
				}
				else
				{
					if(msg.m_schedule >= cfgSchedule[i].schedule)
					{
						showVfx = true;
					}
				}

				// set icon
				if(showVfx)
				{
					if(vfxIDs[cfgSchedule[i].id] == 0)
					{
						vfxIDs[cfgSchedule[i].id] = ShowGiftVfx(giftBtns[i].transform);
					}
					giftBtns[i].GetComponent<UISprite>().spriteName = giftLight;
					giftBtns[i].transform.parent.Find("got").gameObject.SetActive(false);
				}
				else if(hasGot)
				{
					RemoveGiftVfx(cfgSchedule[i].id);
					giftBtns[i].GetComponent<UISprite>().spriteName = giftGrey;
					giftBtns[i].transform.parent.Find("got").gameObject.SetActive(true);
				}
				else
				{
					RemoveGiftVfx(cfgSchedule[i].id);
					giftBtns[i].GetComponent<UISprite>().spriteName = giftGrey;
					giftBtns[i].transform.parent.Find("got").gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Returns the effect handle that is stored in vfxIDs, and turns on the button's Animation
		/// if it is off.
		/// </summary>
		private uint ShowGiftVfx(Transform tran)
		{
			uint vfxID = VFXManager.Instance.PlayAt("ui/vfx_25_83", tran.position, LayerUtils.UITop, null, 1.0f, 0.5f, false, true);
			Animation ani = tran.GetComponent<Animation>();
			if(ani != null && !ani.enabled)
			{
				ani.enabled = true;
			}

			return vfxID;
		}

		/// <summary>
		/// Unloads the tier's effect and sets its entry to 0, then finds the matching button
		/// through its data holder. If a button is found, its Animation is turned off and its
		/// rotation reset, so the icon does not stay at the angle the animation left it.
		/// </summary>
		private void RemoveGiftVfx(int id)
		{
			VFXManager.Instance.Unload(vfxIDs[id]);
			vfxIDs[id] = 0;

			Cfgguildbless_schedule itemCfg = null;
			Transform tran = null;
			for(int i = 0; i < giftBtns.Length; ++i)
			{
				itemCfg = UICustomDataHolder.Get(giftBtns[i]).data as Cfgguildbless_schedule;
				if(itemCfg != null && itemCfg.id == id)
				{
					tran = giftBtns[i].transform;
					break;
				}
			}
			if(tran == null)
			{
				return;
			}
			Animation ani = tran.GetComponent<Animation>();
			if(ani != null && ani.enabled)
			{
				ani.enabled = false;
				tran.localRotation = Quaternion.Euler(Vector3.zero);
			}
		}

		/// <summary>
		/// Records the claim locally, so a later ClickGift treats the tier as claimed without
		/// waiting for another sync.
		/// </summary>
		public void UpdateAfterReward(uint id)
		{
			RemoveGiftVfx((int)id);

			if(null == scheduleInfo.m_listID)
			{
				scheduleInfo.m_listID = new List<uint>();
			}

			if(!scheduleInfo.m_listID.Contains(id))
			{
				scheduleInfo.m_listID.Add(id);
			}

			// Config id n is expected in slot n-1, so id 2 maps to giftBtns[1]. Ids outside 1..4
			// still update the list but change no button.
			int index = (int)id - 1; // conf start with 1
			if(index < 0 || index >= giftBtns.Length)
			{
				return;
			}
			giftBtns[index].GetComponent<UISprite>().spriteName = giftGrey;
			giftBtns[index].transform.parent.Find("got").gameObject.SetActive(true);
		}

		/// <summary>
		/// With no uses left, all three buttons turn grey and their colliders are disabled, so they
		/// stop receiving clicks.
		/// </summary>
		private void UpdateBlessBtn()
		{
			if (godInfo.leftCount <= 0)
			{
				freeGodBtn.GetComponent<UISprite> ().color = Color.grey;
				goldGodBtn.GetComponent<UISprite> ().color = Color.grey;
				diamondGodBtn.GetComponent<UISprite> ().color = Color.grey;

				freeGodBtn.GetComponent<BoxCollider> ().enabled = false;
				goldGodBtn.GetComponent<BoxCollider> ().enabled = false;
				diamondGodBtn.GetComponent<BoxCollider> ().enabled = false;
			}
			else
			{
				freeGodBtn.GetComponent<UISprite> ().color = Color.white;
				goldGodBtn.GetComponent<UISprite> ().color = Color.white;
				diamondGodBtn.GetComponent<UISprite> ().color = Color.white;

				freeGodBtn.GetComponent<BoxCollider> ().enabled = true;
				goldGodBtn.GetComponent<BoxCollider> ().enabled = true;
				diamondGodBtn.GetComponent<BoxCollider> ().enabled = true;
			}
		}

		/// <summary>
		/// Example: with CDTime 7200, m_time 300 seconds ago gives cd 6900, and m_count 2 out of 3
		/// leaves 1 use.
		/// </summary>
		public void UpdateAfterBless(GS2U_Guild_GodBless_Ack msg)
		{
			float cd = CDTime - (GameTime.GetCurTime - msg.m_time);
			cd = cd < 0 ? 0 : cd;
			int left = maxBlessCount - msg.m_count;
			if(null == godInfo)
			{
				godInfo = new GuildGodInfo(left, cd);
			}
			godInfo.leftCount = left;
			godInfo.countDownTime = cd;
			Init();
		}
		#endregion

		#region 祭祀按钮事件
		/// <summary>
		/// Sprite names for the lit and greyed gift icons.
		/// </summary>
		string giftLight = "Gift_0_0";
		string giftGrey = "Gift_0_1";

		/// <summary>
		/// Handles the List/gold button. It shows the prompt for error 7133 when no uses are left,
		/// and compares the Gold balance with freeBless.cost, opening the item-jump panel for gold
		/// when the balance is short.
		/// </summary>
		private void ClickGoldGodBtn(UnityEngine.GameObject obj)
		{
			if(godInfo.leftCount == 0)
			{
				int outParams;
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, PartialErrorDesc.GetErrorFullDesc(7133, null, out outParams));
				return;
			}

			if(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold) < freeBless.cost)
			{
				ItemJumpPanel.ItemJump(ItemSet.GetWealthyItemId(WealthType.Gold), new UIPanelName[] { UIPanelName.MyGuildPanel, UIPanelName.GuildGodPanel });				
				return;
			}


			GuildGodRequest(GuildGodCostType.Free);
		}

		private void ClickDiamondGodBtn(UnityEngine.GameObject obj)
		{
			if(godInfo.leftCount == 0)
			{
				int outParams;
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, PartialErrorDesc.GetErrorFullDesc(7133, null, out outParams));
				return;
			}

			// Starts with the gold option and switches to diamond when the sender is
			// diamondGodBtn.
			GuildGodCostType godType = GuildGodCostType.Gold;
			int cost = goldBless.cost;

			if(obj == diamondGodBtn)
			{
				cost = diamondBless.cost;
				godType = GuildGodCostType.Diamond;
			}

			bool isGuildGodEnouht = false;
			
			// The balance rule comes from diamondBless.costtype for both options: when it is 103,
			// bound and ordinary diamonds are added together; otherwise only ordinary diamonds
			// count.
			if(diamondBless.costtype == 103)
			{
				isGuildGodEnouht = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond) + PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) >= cost;
			}
			else
			{
				isGuildGodEnouht = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) >= cost;
			}
			
			if(isGuildGodEnouht)
			{
				GuildGodRequest(godType);
			}
			else
			{
				// When the balance is short, this panel and any open MyGuildPanel are closed, a
				// recharge request is made, and the prompt for error 7136 is shown.
				UIManager.Instance.CloseScene(this);

				var panel = UIManager.Instance.FindUISceneByType<MyGuildPanel>();
				if (panel != null)
				{
					UIManager.Instance.CloseScene(panel);
				}
				RechargeData.RequstBuy("");

				int outParams;
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, PartialErrorDesc.GetErrorFullDesc(7136, null, out outParams));
			}
		}


		/// <summary>
		/// The enum value is sent as a byte.
		/// </summary>
		void GuildGodRequest(GuildGodCostType costType)
		{
			GuildManager.Instance.RequestGuildGodBless((byte)costType);
		}
		#endregion

		/// <summary>
		/// Stops the timer and unloads every effect handle stored in vfxIDs.
		/// </summary>
		protected override void OnPreDestroy()
		{
			CancelInvoke("CountDown");
			foreach(KeyValuePair<int, uint> item in vfxIDs)
			{
				VFXManager.Instance.Unload(item.Value);
			}
		}
	}
	#endregion
}
