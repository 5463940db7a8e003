/*
 * Shows the first pending invitation in GuildManager.recruitList and lets the player accept or
 * decline it. The invitation is declined automatically when a countdown read from guild_selecttime
 * runs out. Accepting sends an agree message and drops every queued invitation. Declining removes
 * only the first one, sends a refusal, and then shows the next invitation or closes the panel when
 * none remain.
 */
using Common;
using Locale;
using UnityEngine;

namespace Guild
{
	public class GuildInvitationPanel : UIScene
	{
		GuildManager mgr = GuildManager.Instance;

		#region UI定义
		private UISprite icon;
		private UILabel guildName;
		private UILabel desc;
		private UILabel cancelLabel;
		private GameObject okBtn;
		private GameObject cancelBtn;
		#endregion

		#region UI变量
		string cancelStr = "";
		private int cancelTime = 0;
		#endregion

		public static GuildInvitationPanel Open()
		{
			GuildInvitationPanel panel = UIManager.Instance.FindUISceneByType<GuildInvitationPanel>();
			if(null == panel) {
				panel = UIManager.Instance.OpenScene<GuildInvitationPanel>("UI/Panel/Guild/GuildInvitationPanel");
			} else {
				// 强制激活
				panel.gameObject.SetActive(true);
			}
			return panel;
		}

		protected override void OnUIResLoaded()
		{
			// 控件查找
			cancelStr = TextManager.GetText_S(TextDef.D_4);
			icon = rootTransform.Find("Anchor/icon").GetComponent<UISprite>();
			guildName = rootTransform.Find("Anchor/name").GetComponent<UILabel>();
			desc = rootTransform.Find("Anchor/desc").GetComponent<UILabel>();
			cancelLabel = rootTransform.Find("Anchor/cancelBtn/desc").GetComponent<UILabel>();

			okBtn = rootTransform.Find("Anchor/btn").gameObject;
			UIEventListener.Get(okBtn).onClick = ClickOk;
			cancelBtn = rootTransform.Find("Anchor/cancelBtn").gameObject;
			UIEventListener.Get(cancelBtn).onClick = ClickCancel;

			// 填写ui信息
			UpdateUI();

			InvokeRepeating("CountDown", 0.0f, 1.0f);
		}

		/// <summary>
		/// Runs every second from OnUIResLoaded. With cancelTime 3 the label shows (3), (2), (1),
		/// and the next tick declines the invitation.
		/// </summary>
		private void CountDown()
		{
			if(cancelTime <= 0)
			{
				ClickCancel(null);
				return;
			}
			cancelLabel.text = cancelStr + "(" + cancelTime + ")";
			--cancelTime;
		}
		// 填写界面信息
		private void UpdateUI()
		{
			// Each invitation shown restarts the countdown from config.
			cancelTime = Database.Cfgglobalsetup.GetIntArray("guild_selecttime")[0];

			if(null != mgr.recruitList &&
				mgr.recruitList.Count > 0)
			{
				Network.Messages.GS2U_Recruit info = mgr.recruitList[0];

				// Missing guild info falls back to sign 1, an empty name and level 1.
				icon.spriteName = null != info.m_guildInfo ? "ArmySign_" + info.m_guildInfo.m_denoter : "ArmySign_1";
				guildName.text = null != info.m_guildInfo ? info.m_guildInfo.m_guildName : "";
				byte level = null != info.m_guildInfo ? info.m_guildInfo.m_guildLevel : (byte)1;
				desc.text = string.Format(TextManager.GetText_S(TextDef.guild_inviteEX), info.m_roleName, level);
				
			}
		}

		// 按钮点击
		private void ClickOk(GameObject obj)
		{
			// A zero id means the list was empty or the entry had no guild info. In that case
			// nothing is sent, but the list is still cleared.
			ulong guildId = 0;
			ulong roleId = 0;

			if(null != mgr.recruitList &&
				mgr.recruitList.Count > 0)
			{
				guildId = null != mgr.recruitList[0].m_guildInfo ? mgr.recruitList[0].m_guildInfo.m_guildID : 0;
				roleId = mgr.recruitList[0].m_roleID;
			}

			if (guildId != 0 && roleId != 0) {
				Network.Messages.U2GS_AgreeRecruit msg = new Network.Messages.U2GS_AgreeRecruit ();
				msg.m_agree = 1;
				msg.m_guildID = guildId;
				msg.m_roleID = roleId;
                Network.Networker.Instance.SendMessage(msg);
			}

			if(null != mgr.recruitList)
			{
				// Clearing the list discards the invitations queued behind the accepted one.
				mgr.recruitList.Clear();
			}

			UIManager.Instance.CloseScene(this);
		}

		private void ClickCancel(GameObject obj)
		{
			ulong guildId = 0;
			ulong roleId = 0;

			if(null != mgr.recruitList &&
				mgr.recruitList.Count > 0)
			{
				guildId = null != mgr.recruitList[0].m_guildInfo ? mgr.recruitList[0].m_guildInfo.m_guildID : 0;
				roleId = mgr.recruitList[0].m_roleID;
				// The entry is removed before the id check, so an entry without guild info is
				// still dropped from the queue.
				mgr.recruitList.RemoveAt(0);
			}


			if(guildId != 0 && roleId != 0)
			{
				Network.Messages.U2GS_AgreeRecruit msg = new Network.Messages.U2GS_AgreeRecruit ();
				msg.m_agree = 0;
				msg.m_guildID = guildId;
				msg.m_roleID = roleId;
				Network.Networker.Instance.SendMessage(msg);
			}

			// Remaining invitations reuse this panel with a fresh countdown.
			if(null != mgr.recruitList && mgr.recruitList.Count > 0)
			{
				UpdateUI();
			}
			else
			{
				UIManager.Instance.CloseScene(this);
			}
		}

		protected override void OnPreDestroy()
		{
			CancelInvoke("CountDown");
		}
	}
}
