/*
 * Lists other guilds from GuildManager.listGuildInfo and shows the selected guild's details at the
 * top. UpdateUI draws one row per entry, reuses existing rows or clones new ones through
 * GetListChild, and hides the leftover rows. Selecting a row through OnClickItem records
 * currGuildId and currentClickTran and sends a guild info request. UpdateTopUI fills the top area
 * from a GS2U_OpenGuildForm or from the last one it kept. A drag past the end of the list asks for
 * the next page, and UpdateGuildList changes the apply marks in place without a full redraw.
 */
using System;
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using UnityEngine;

namespace Guild
{
	public class OtherGuildPanel : UIScene
	{
		/// <summary>
		/// Id of the selected guild; 0 means no selection, and UpdateUI then selects the first
		/// listed guild.
		/// </summary>
		private UInt64 currGuildId;

		private UISprite spIcon;

		private UILabel lblName;

		private UILabel lblMoney;

		private UILabel lblLv;

		private UILabel lblLiveness;

		private UILabel lblNum;

		private UILabel lblDesc;

		private GameObject goBtnJoin;

		private GameObject goBtnCreate;

		private GameObject goBtnReturn;

		private Transform transListRoot;

		private UIScrollView scrollView;

		private GameObject noGuildTips;

		private UISprite bgSprite;

		/// <summary>
		/// Row currently highlighted; OnClickItem uses it to skip repeat clicks and to clear the
		/// old highlight.
		/// </summary>
		private Transform currentClickTran;

		/// <summary>
		/// Last guild details passed to UpdateTopUI, reused when it is called again with null while
		/// a row is selected.
		/// </summary>
		private GS2U_OpenGuildForm currentInfo;

		public static OtherGuildPanel Open()
		{
			// An already open panel is reactivated instead of being loaded a second time.
			OtherGuildPanel otherGuildPanel = UIManager.Instance.FindUISceneByType<OtherGuildPanel>(false);
			if (otherGuildPanel == null)
			{
				otherGuildPanel = UIManager.Instance.OpenScene<OtherGuildPanel>("UI/Panel/Guild/OtherGuildPanel", true, true);
			}
			else
			{
				otherGuildPanel.gameObject.SetActive(true);
			}
			return otherGuildPanel;
		}

		protected override void OnUIResLoaded()
		{
			this.spIcon = base.rootTransform.Find("Top/SpLogo").GetComponent<UISprite>();
			this.lblName = base.rootTransform.Find("Top/LblName").GetComponent<UILabel>();
			this.lblMoney = base.rootTransform.Find("Top/LblMoney").GetComponent<UILabel>();
			this.lblLiveness = base.rootTransform.Find("Top/LblLiveness").GetComponent<UILabel>();
			this.lblNum = base.rootTransform.Find("Top/LblNum").GetComponent<UILabel>();
			this.lblLv = base.rootTransform.Find("Top/LblLV").GetComponent<UILabel>();
			this.lblDesc = base.rootTransform.Find("Top/LblDesc").GetComponent<UILabel>();
			this.goBtnJoin = base.rootTransform.Find("BtnJoin").gameObject;
			this.goBtnCreate = base.rootTransform.Find("BtnCreate").gameObject;
			this.goBtnReturn = base.rootTransform.Find("BtnReturn").gameObject;
			this.transListRoot = base.rootTransform.Find("List/List");
			this.scrollView = this.transListRoot.GetComponent<UIScrollView>();
			this.scrollView.onDragFinished = new UIScrollView.OnDragNotification(this.OnDragFinished);
			this.noGuildTips = base.rootTransform.Find("noGuildTips").gameObject;
			// Row 0's bg sprite height sets the spacing between rows that GetListChild clones.
			this.bgSprite = this.transListRoot.GetChild(0).Find("bg").GetComponent<UISprite>();
			UIEventListener.Get(this.goBtnJoin).onClick = delegate(GameObject _go)
			{
				GuildManager instance = Singleton<GuildManager>.Instance;
				// Fast join is requested only while the player has no guild (guildID 0).
				if (instance.guildID == 0UL)
				{
					U2GS_Guild_FastJoin_Request uMessage = new U2GS_Guild_FastJoin_Request();
					Networker.Instance.SendMessage(uMessage);
				}
			};
			UIEventListener.Get(base.rootTransform.Find("BtnEnter").gameObject).onClick = delegate(GameObject _go)
			{
				// Only prompts are shown here: one asks the player to choose a guild, the other
				// shows the diamond_openTip text. No entry request is sent.
				if (this.currGuildId == 0UL)
				{
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.guild_enter_unselected), null, null, 0, MsgPriority.Low, true, true);
				}
				else
				{
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.diamond_openTip), null, null, 0, MsgPriority.Low, true, true);
				}
			};
			UIEventListener.Get(this.goBtnCreate).onClick = delegate(GameObject _go)
			{
				CreateGuildPanel.Open();
			};
			UIEventListener.Get(this.goBtnReturn).onClick = delegate(GameObject _go)
			{
				UIManager.Instance.CloseScene(this, true);
			};
			UIEventListener.Get(base.rootTransform.Find("Static/ButtonClose").gameObject).onClick = delegate(GameObject _go)
			{
				UIManager.Instance.CloseScene(this, true);
			};
			this.UpdateUI();
		}

		public void UpdateUI()
		{
			// The top area shows the stored details only while a row is selected; otherwise it
			// shows placeholders.
			this.UpdateTopUI(null);
			GuildManager instance = Singleton<GuildManager>.Instance;
			UInt64 guildID = instance.guildID;
			// Create and join are shown only to a player with no guild, and return only to a
			// player who has one.
			this.goBtnCreate.SetActive(guildID == 0UL);
			this.goBtnReturn.SetActive(guildID != 0UL);
			this.goBtnJoin.SetActive(guildID == 0UL);
			this.noGuildTips.SetActive(instance.listGuildInfo.Count <= 0);
			if (this.currGuildId == 0UL && instance.listGuildInfo.Count > 0)
			{
				this.currGuildId = instance.listGuildInfo[0].m_guildID;
			}
			// The list holds every loaded page, so rows are drawn from index 0 and row i shows
			// listGuildInfo[i].
			for (int i = 0; i < instance.listGuildInfo.Count; i++)
			{
				Transform listChild = this.GetListChild(i);
				UIEventListener rowListener = UIEventListener.Get(listChild.gameObject);
				rowListener.onClick = new UIEventListener.VoidDelegate(this.OnClickItem);
				rowListener.parameter = instance.listGuildInfo[i];
				listChild.gameObject.SetActive(true);
				listChild.Find("Lbl1").GetComponent<UILabel>().text = instance.listGuildInfo[i].m_guildName;
				listChild.Find("Lbl2").GetComponent<UILabel>().text = instance.listGuildInfo[i].m_leaderName;
				listChild.Find("Lbl3").GetComponent<UILabel>().text = instance.listGuildInfo[i].m_fightForce.ToString();
				listChild.Find("Lbl4").GetComponent<UILabel>().text = instance.listGuildInfo[i].m_guildLevel.ToString();
				listChild.Find("Lbl5").GetComponent<UILabel>().text = instance.listGuildInfo[i].m_memberNumber + "/" + instance.listGuildInfo[i].m_maxMemberNumber;
				GameObject applyButton = listChild.Find("apply").gameObject;
				UICustomDataHolder.Get(applyButton).data = instance.listGuildInfo[i];
				UIEventListener.Get(applyButton).onClick = new UIEventListener.VoidDelegate(this.ClickApply);
				GameObject fullMark = listChild.Find("full").gameObject;
				GameObject appliedMark = listChild.Find("applyed").gameObject;
				// The three marks only apply to a player with no guild; a guild member sees none
				// of them. Example: a guild at 30/30 shows only "full", while one at 12/30 shows
				// "apply" when m_isRequest is 0 and "applyed" when it is 1.
				applyButton.SetActive(instance.guildID == 0UL && instance.listGuildInfo[i].m_maxMemberNumber != instance.listGuildInfo[i].m_memberNumber && instance.listGuildInfo[i].m_isRequest == 0u);
				fullMark.SetActive(instance.guildID == 0UL && instance.listGuildInfo[i].m_maxMemberNumber == instance.listGuildInfo[i].m_memberNumber);
				appliedMark.SetActive(instance.guildID == 0UL && instance.listGuildInfo[i].m_maxMemberNumber != instance.listGuildInfo[i].m_memberNumber && instance.listGuildInfo[i].m_isRequest == 1u);
				// The selected row goes through OnClickItem, which returns early if that row is
				// already highlighted, so a redraw does not send the info request again.
				if (this.currGuildId == instance.listGuildInfo[i].m_guildID)
				{
					this.OnClickItem(listChild.gameObject);
				}
				else
				{
					listChild.Find("select").localScale = Vector3.zero;
				}
			}
			// Example: with 10 rows built and 7 guilds listed, rows 7 to 9 are hidden.
			for (int i = instance.listGuildInfo.Count; i < this.transListRoot.childCount; i++)
			{
				this.transListRoot.GetChild(i).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Marks id as applied and, when rvID is not 0, marks rvID as apply again. The loop stops
		/// once both are found. Row i shows listGuildInfo[i].
		/// </summary>
		public void UpdateGuildList(UInt64 id, UInt64 rvID = 0UL)
		{
			bool idFound = false;
			// rvID 0 means there is nothing to revert, so only id has to be found.
			bool rvIdFound = rvID == 0UL;
			GuildManager instance = Singleton<GuildManager>.Instance;
			for (int i = 0; i < instance.listGuildInfo.Count; i++)
			{
				if (idFound && rvIdFound)
				{
					return;
				}
				Transform listChild = this.GetListChild(i);
				if (instance.listGuildInfo[i].m_guildID == id)
				{
					// m_isRequest is written back to the shared list so that a later UpdateUI
					// draws the same marks.
					instance.listGuildInfo[i].m_isRequest = 1;
					listChild.Find("apply").gameObject.SetActive(false);
					listChild.Find("full").gameObject.SetActive(false);
					listChild.Find("applyed").gameObject.SetActive(true);
					idFound = true;
				}
				if (instance.listGuildInfo[i].m_guildID == rvID)
				{
					instance.listGuildInfo[i].m_isRequest = 0;
					listChild.Find("apply").gameObject.SetActive(true);
					listChild.Find("full").gameObject.SetActive(false);
					listChild.Find("applyed").gameObject.SetActive(false);
					rvIdFound = true;
				}
			}
		}

		/// <summary>
		/// The guild data was attached to the button by UpdateUI; anything that is not a GuildInfo
		/// is ignored.
		/// </summary>
		private void ClickApply(GameObject obj)
		{
			GuildInfo guildInfo = UICustomDataHolder.Get(obj).data as GuildInfo;
			if (guildInfo == null)
			{
				return;
			}
			U2GS_RequestJoinGuild uMessage = new U2GS_RequestJoinGuild
			{
				m_guildID = guildInfo.m_guildID
			};
			Networker.Instance.SendMessage(uMessage);
		}

		/// <summary>
		/// A non-null argument replaces the stored details. With no details, every label shows the
		/// A_4 placeholder text, the icon becomes "ArmySign_0" and the notice is cleared. The
		/// member count shows m_memberNumber alone, without the maximum.
		/// </summary>
		public void UpdateTopUI(GS2U_OpenGuildForm gInfo = null)
		{
			if (gInfo != null)
			{
				this.currentInfo = gInfo;
			}
			if (gInfo == null && this.currentClickTran != null && this.currentInfo != null)
			{
				gInfo = this.currentInfo;
			}
			this.spIcon.spriteName = "ArmySign_" + ((gInfo == null) ? "0" : gInfo.m_denoter.ToString());
			this.lblName.text = ((gInfo == null) ? Locale.TextManager.GetText_S(Locale.TextDef.A_4) : gInfo.m_guildName);
			this.lblMoney.text = ((gInfo == null) ? Locale.TextManager.GetText_S(Locale.TextDef.A_4) : gInfo.m_resource.ToString());
			this.lblLiveness.text = ((gInfo == null) ? Locale.TextManager.GetText_S(Locale.TextDef.A_4) : gInfo.m_liveness.ToString());
			this.lblNum.text = ((gInfo == null) ? Locale.TextManager.GetText_S(Locale.TextDef.A_4) : gInfo.m_memberNumber.ToString());
			this.lblLv.text = ((gInfo == null) ? Locale.TextManager.GetText_S(Locale.TextDef.A_4) : gInfo.m_guildLevel.ToString());
			this.lblDesc.text = ((gInfo == null) ? "" : gInfo.m_notice);
		}

		/// <summary>
		/// Existing children are reused as they are. A missing row is cloned from row 0 and placed
		/// at y = -index × bg height; with a height of 60, index 3 sits at -180. Odd rows show the
		/// bg and white text, and even rows hide it and use grey text.
		/// </summary>
		private Transform GetListChild(int index)
		{
			if (this.transListRoot.childCount > index)
			{
				return this.transListRoot.GetChild(index);
			}
			Transform newRow = UnityEngine.Object.Instantiate<Transform>(this.transListRoot.GetChild(0));
			newRow.parent = this.transListRoot;
			newRow.localScale = Vector3.one;
			newRow.localPosition = new Vector3(0f, (float)(-index * this.bgSprite.height), 0f);
			newRow.Find("bg").gameObject.SetActive(index % 2 != 0);
			newRow.Find("Lbl1").GetComponent<UILabel>().color = ((index % 2 != 0) ? Color.white : new Color(0.65f, 0.65f, 0.65f));
			newRow.Find("Lbl2").GetComponent<UILabel>().color = ((index % 2 != 0) ? Color.white : new Color(0.65f, 0.65f, 0.65f));
			newRow.Find("Lbl3").GetComponent<UILabel>().color = ((index % 2 != 0) ? Color.white : new Color(0.65f, 0.65f, 0.65f));
			newRow.Find("Lbl4").GetComponent<UILabel>().color = ((index % 2 != 0) ? Color.white : new Color(0.65f, 0.65f, 0.65f));
			newRow.Find("Lbl5").GetComponent<UILabel>().color = ((index % 2 != 0) ? Color.white : new Color(0.65f, 0.65f, 0.65f));
			return newRow;
		}

		/// <summary>
		/// Clicking the highlighted row does nothing. Otherwise the old highlight is cleared, the
		/// new row is highlighted and currGuildId is set from the row's GuildInfo, or 0 when there
		/// is none, before the guild info request is sent.
		/// </summary>
		private void OnClickItem(GameObject go)
		{
			if (this.currentClickTran != null && this.currentClickTran.gameObject == go)
			{
				return;
			}
			GuildInfo guildInfo = go.GetComponent<UIEventListener>().parameter as GuildInfo;
			this.currGuildId = ((guildInfo == null) ? 0UL : guildInfo.m_guildID);
			if (this.currentClickTran != null)
			{
				this.currentClickTran.Find("select").localScale = Vector3.zero;
			}
			this.currentClickTran = go.transform;
			this.currentClickTran.Find("select").localScale = Vector3.one;
			U2GS_RequestGuildInfo_Request uMessage = new U2GS_RequestGuildInfo_Request
			{
				m_guildID = guildInfo.m_guildID
			};
			Networker.Instance.SendMessage(uMessage);
		}

		/// <summary>
		/// Asks for the next page only when the constrain offset's y is negative and the current
		/// page is below the max page. The page number is increased before the request, so page 1
		/// of 3 sends a request for page 2.
		/// </summary>
		private void OnDragFinished()
		{
			GuildManager instance = Singleton<GuildManager>.Instance;
			if (this.scrollView.panel.CalculateConstrainOffset(this.scrollView.bounds.min, this.scrollView.bounds.max).y < 0f && instance.listGuildInfoCurrPage < instance.listGuildInfoMaxPage)
			{
				instance.listGuildInfoCurrPage += 1u;
				U2GS_GuildList uMessage = new U2GS_GuildList
				{
					m_requestPageNumber = instance.listGuildInfoCurrPage
				};
				Networker.Instance.SendMessage(uMessage);
			}
		}
	}
}
