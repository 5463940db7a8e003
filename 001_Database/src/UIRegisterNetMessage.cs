/*
 * Routes server-to-client messages to the client's UI logic objects. RegisterNetMessageHandler
 * builds one NetMessageReg that binds each message type to the OnNetMessage overload taking that
 * type, so adding a message means adding both a Bind entry and a matching overload. Most handlers
 * only forward the payload or one of its fields to a panel logic singleton, while the mail
 * handlers first turn server text into localized strings. Registration must happen before messages
 * can reach these handlers, and DisposeMessage releases it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locale;               //读技能和法术服的文字表有用
using Database;
using PelnoTra;
using Network;
using Network.Messages;
using Welfare;

using Common;

public class UIRegisterNetMessage
{
	/// <summary>
	/// Holds the registration built by RegisterNetMessageHandler; it is null before registration
	/// and again after DisposeMessage.
	/// </summary>
	private NetMessageReg m_msgReg = null;

    /// <summary>
    /// These field initializers resolve the singletons once, when this object is constructed, and
    /// the handlers reuse them; other handlers still fetch their logic instance on each call.
    /// </summary>
    private PersonalityPanelLogic personalityPanelLogic = Singleton<PersonalityPanelLogic>.Instance;
    private PartnerPanelLogic partnerLogic = Singleton<PartnerPanelLogic>.Instance;
    private FixedEquipExchangeLogic fixedEquipExchangeLogic = Singleton<FixedEquipExchangeLogic>.Instance;
    private PetRoundBattleResultLogic petRoundBattleResult = Singleton<PetRoundBattleResultLogic>.Instance;
    private DarkLandLogic darkLandLogic = Singleton<DarkLandLogic>.Instance;
    private WingPanelLogic wingLogic = Singleton<WingPanelLogic>.Instance;

    public void RegisterNetMessageHandler()
	{
		// Each Bind pairs a message type with the OnNetMessage overload whose parameter matches
		// its generic argument, chosen at compile time by overload resolution.
		m_msgReg = new NetMessageReg(
			NetMessageReg.Bind<GS2U_ACCityMonsterSurplusTime>(OnNetMessage),
			NetMessageReg.Bind<GS2U_MailInfo>(OnNetMessage),
			NetMessageReg.Bind<GS2U_Mail>(OnNetMessage),
			NetMessageReg.Bind<GS2U_DelMailItem>(OnNetMessage),
			NetMessageReg.Bind<GS2U_DelMailCoin>(OnNetMessage),
			NetMessageReg.Bind<GS2U_LockMail>(OnNetMessage),
			NetMessageReg.Bind<GS2U_UnlockMail>(OnNetMessage),
			NetMessageReg.Bind<GS2U_GetMailItemAll>(OnNetMessage),
			NetMessageReg.Bind<GS2U_SendMailAck>(OnNetMessage),
			NetMessageReg.Bind<GS2U_DeleteMail>(OnNetMessage),

            NetMessageReg.Bind<GS2U_InitGainLuckyCoinInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_GainLuckyCoin>(OnNetMessage),
            NetMessageReg.Bind<GS2U_LuckyDrawResult>(OnNetMessage),

            NetMessageReg.Bind<GS2U_UpLoadingPhotoResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AddTagResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_GainPraise>(OnNetMessage),

            NetMessageReg.Bind<GS2U_PlayerExtenInfo>(OnNetMessage),
            NetMessageReg.Bind<DelTag>(OnNetMessage),
            NetMessageReg.Bind<GS2U_Report_Max>(OnNetMessage),
            NetMessageReg.Bind<UpLoadingPhoto>(OnNetMessage),
            NetMessageReg.Bind<GS2U_Forbidden_Load_Photo>(OnNetMessage),

            // Partner.
            NetMessageReg.Bind<GS2U_RequestCompanion>(OnNetMessage),
            NetMessageReg.Bind<GS2U_RecvInviteFriend>(OnNetMessage),
            NetMessageReg.Bind<GS2U_InviteFriendToMe>(OnNetMessage),
            NetMessageReg.Bind<GS2U_ToTargetFriendAck>(OnNetMessage),
            // Exchange Forever Limited Times
            NetMessageReg.Bind<GS2U_RequestExchangeResourceForeverLimitIDAck>(OnNetMessage),

            // PVE Battle Result.
            NetMessageReg.Bind<GS2U_PVEBattleResult>(OnNetMessage),
            // Darkness;
            NetMessageReg.Bind<GS2U_DarknessInfo>(OnNetMessage),
            NetMessageReg.Bind<GS2U_DarknessState>(OnNetMessage),
            NetMessageReg.Bind<GS2U_EnterDarkness>(OnNetMessage),
            NetMessageReg.Bind<GS2U_DarknessKillOrBeKill>(OnNetMessage),
            NetMessageReg.Bind<GS2U_DarknessQuenenState>(OnNetMessage),
            NetMessageReg.Bind<GS2U_SelfDarkness>(OnNetMessage),
            NetMessageReg.Bind<GS2U_DarknessCamp>(OnNetMessage),
            NetMessageReg.Bind<GS2U_SelectCamp>(OnNetMessage),
            NetMessageReg.Bind<GS2U_DarknessRank>(OnNetMessage),
            NetMessageReg.Bind<GS2U_WingRise>(OnNetMessage)
		);
	}

    private void OnNetMessage(GS2U_ACCityMonsterSurplusTime msg)
    {
        Singleton<GuardSkyCityPanelLogic>.Instance.SetRemainSeconds(msg.m_surplusTime);
    }

	private void OnNetMessage(GS2U_MailInfo msg)
	{
		// Only a non-empty list is processed; a null or empty list leaves the mail panel
		// untouched.
		if (msg.m_mailInfoList != null && msg.m_mailInfoList.Count > 0)
		{
			for (int i = 0; i < msg.m_mailInfoList.Count; ++i)
			{
				MailInfo info = msg.m_mailInfoList[i];
				// The title is parsed first, the parsed result is localized, and the text is
				// written back into the same MailInfo, so the panel receives the list with
				// readable titles.
				info.m_mailTitle = Cfgserverstrings.Localize(Cfgserverstrings.ParseNotice(info.m_mailTitle));
			}
			MailPanelLogic.Instance.GetMaiInfo(msg.m_mailInfoList);
		}
	}

	private void OnNetMessage(GS2U_Mail msg)
	{
		if (msg.m_detail != null)
		{
			// Title and content are both converted before GetMaiContent, so the panel only ever
			// sees localized text.
			msg.m_detail.m_mailTitle = Cfgserverstrings.Localize(Cfgserverstrings.ParseNotice(msg.m_detail.m_mailTitle));
			msg.m_detail.m_mailContent = Cfgserverstrings.Localize(Cfgserverstrings.ParseNotice(msg.m_detail.m_mailContent));
			MailPanelLogic.Instance.GetMaiContent(msg.m_detail);
		}
	}

	private void OnNetMessage(GS2U_DelMailItem msg)
	{
		// A mail ID of zero is treated as no mail and ignored.
		if (msg.m_mailID != 0)
		{
			MailPanelLogic.Instance.GetMailItem(msg.m_mailID, msg.m_itemUID);
		}
	}

	private void OnNetMessage(GS2U_DelMailCoin msg)
	{
		if (msg.m_mailID != 0)
		{
			MailPanelLogic.Instance.GetMailIcon(msg.m_mailID);
        }
    }

    private void OnNetMessage(GS2U_LockMail msg)
	{
		// The lock flag changes only when the server reports success; a failed request leaves the
		// panel's state as it was.
		if (msg.m_ret.m_result == true)
		{
			MailPanelLogic.Instance.ChangeMailLock(msg.m_ret.m_mailID, true);
		}
	}

	private void OnNetMessage(GS2U_UnlockMail msg)
	{
		if (msg.m_ret.m_result == true)
		{
			MailPanelLogic.Instance.ChangeMailLock(msg.m_ret.m_mailID, false);
		}
	}

	private void OnNetMessage(GS2U_GetMailItemAll msg)
	{
		if (msg.m_mailIDs != null)
		{
			MailPanelLogic.Instance.DelMailLock(msg.m_mailIDs);
		}
    }

    private void OnNetMessage(GS2U_SendMailAck msg)
	{
		// Forwarded whatever the outcome, so the panel can report success or failure together with
		// the recipient name.
		MailPanelLogic.Instance.AckForSendMail(msg.m_isOK, msg.m_toRoleName);
	}

	private void OnNetMessage(GS2U_DeleteMail msg)
	{
		if (0 != msg.m_mailID)
		{
			MailPanelLogic.Instance.DeleteMailAck(msg.m_mailID);
		}
    }

    private void OnNetMessage(GS2U_InitGainLuckyCoinInfo msg)
    {
        if (msg != null)
        {
            LuckyCoinLogic.Instance.InitGainLucKyCoin(msg);
        }

        // Checked even when msg is null, so the lottery entry depends on the lucky coin state as
        // it stands after this message.
        if (LuckyCoinLogic.Instance.IsShowLuckDraw)
        {
            WelfareManager.Instance.AddFriendsLottery();
        }
    }


    private void OnNetMessage(GS2U_GainLuckyCoin msg)
    {
        if (msg != null)
        {
            LuckyCoinLogic.Instance.GainLuckyCoin(msg);
        }
        // The lottery's daily welfare info is refreshed after every coin gain, including when msg
        // is null.
        WelfareManager.Instance.ChangeDailyInfo(WelfareType.FriedsLottery, 0);
    }


    private void OnNetMessage(GS2U_LuckyDrawResult msg)
    {
        if (msg != null)
        {
            LuckyCoinLogic.Instance.LuckyDrawResult(msg);
        }
        WelfareManager.Instance.ChangeDailyInfo(WelfareType.FriedsLottery, 0);
    }

    private void OnNetMessage(GS2U_UpLoadingPhotoResult msg)
    {
        if (msg != null)
        {
            personalityPanelLogic.UpLoadingPhotoResult(msg.m_result);
        }
    }

    private void OnNetMessage(GS2U_AddTagResult msg)
    {
        if (msg != null)
        {
            personalityPanelLogic.AddTagResult(msg.m_result);
        }
    }

    private void OnNetMessage(DelTag msg)
    {
        personalityPanelLogic.DeleteTag(msg.m_index);
    }

    private void OnNetMessage(GS2U_GainPraise msg)
    {
        if (msg != null)
        {
            personalityPanelLogic.ChangePraiseNum();
        }
    }

    private void OnNetMessage(GS2U_PlayerExtenInfo msg)
    {
        if (msg != null)
        {
            personalityPanelLogic.BaseInfoChange(msg.m_type);
        }
    }

    private void OnNetMessage(GS2U_Report_Max msg)
    {
    }

    private void OnNetMessage(UpLoadingPhoto msg)
    {
        // Nothing happens until the role properties are loaded.
        if (LPersistentData.props != null && msg != null)
        {
            // Type 1 is handled by looking up the KingAttributePanel scene and stops there; every
            // other type is routed by whose photo it is.
            if (msg.m_type == 1)
            {
                UIManager.Instance.FindUISceneByType<KingAttributePanel>(false);
                return;
            }
            else
            {
                // A photo for the local role goes to the personality panel; a photo for any other
                // role goes to the panel that shows another player's info.
                if (msg.m_roleID == LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                {
                    personalityPanelLogic.InitLoadingPhoto(msg);
                }
                else
                {
                    //他们View发送改刷新
                    Singleton<LookInfoRPAttribute>.Instance.InitLoadingPhoto(msg);
                }
            }
        }
    }

    private void OnNetMessage(GS2U_Forbidden_Load_Photo msg)
    {
        personalityPanelLogic.SetWaitingTime(msg.m_forbiddenTime);
    }

    private void OnNetMessage(GS2U_RequestCompanion msg)
    {
        partnerLogic.OnRecv_TeamMemberInfo(msg);
    }

    private void OnNetMessage(GS2U_RecvInviteFriend msg)
    {
        partnerLogic.OnRecv_MakePartnerRequest(msg);
    }

    private void OnNetMessage(GS2U_InviteFriendToMe msg)
    {
        // Called on the class rather than the cached instance, because this member is static.
        PartnerPanelLogic.OnRecv_PartnerAskForHelp(msg);
    }

    private void OnNetMessage(GS2U_ToTargetFriendAck msg)
    {
        // Moves the player straight to the map and coordinates sent back by the server.
        Scene.Transfer2PosByFly(msg.m_mapID, msg.m_x, msg.m_y);
    }

    private void OnNetMessage(GS2U_RequestExchangeResourceForeverLimitIDAck msg)
    {
        fixedEquipExchangeLogic.OnRecv_ExchangeUsedTimesList(msg.m_iDList);
    }

    private void OnNetMessage(GS2U_PVEBattleResult msg)
    {
        petRoundBattleResult.OnRecv_PVEReslut(msg);
    }
  
    private void OnNetMessage(GS2U_DarknessState msg)
    {

    }

    private void OnNetMessage(GS2U_EnterDarkness msg)
    {
        SelectBtnPanel panel = Singleton<SinglePanelMgr>.Instance.GetSelectBtnPanel();
        // Builds one selectable entry per entrance; with no panel or no entrances the panel is
        // left as it was.
        if (panel != null && msg.m_entrances != null && msg.m_entrances.Count > 0 )
        {
            var name=new List<string>();
            var func = new List<UIEventListener.VoidDelegate>();
            var objlist = new List<object>();
            for (int i = 0; i < msg.m_entrances.Count; i++)
            {
                int gateid = msg.m_entrances[i];

                string strGateName =Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.orphans_strings_10);
                // The label is the localized text with the gate number appended, so entrance 3
                // shows that text followed by "3".
                name.Add(string.Format(strGateName + gateid.ToString()));
                // The gate ID is boxed as the entry's data object, which EnterDarknessCallBack
                // later reads back from the clicked item.
                objlist.Add(gateid);
                // Every entry shares this callback; the chosen entrance is told apart only by the
                // data attached to the clicked GameObject.
                func.Add(EnterDarknessCallBack);
            
            }
            panel.SetSelectItemList(msg.m_entrances.Count,name,func,objlist);
        }
    }

    void EnterDarknessCallBack(GameObject go)
    {
        // The cast must be to int because an int was boxed in OnNetMessage(GS2U_EnterDarkness);
        // the value is then narrowed to a byte, so only IDs from 0 to 255 keep their value, and
        // 256 would be sent as 0.
        int gateid = (int)UICustomDataHolder.Get(go).data;
        Network.Messages.U2GS_RequestEnterDarkness EnterDarkness = new Network.Messages.U2GS_RequestEnterDarkness();
        EnterDarkness.m_entrance = (byte)gateid;
        Network.Networker.Instance.SendMessage(EnterDarkness);
    }

    private void OnNetMessage(GS2U_DarknessInfo msg)
    {

    }

    private void OnNetMessage(GS2U_DarknessKillOrBeKill msg)
    {
        // Only a successful kill adds a crystal entry, holding the target's name and the pebble
        // change.
        if (msg.m_isSuccess)
        {
            MagicCrystalGetInfo minfo = new MagicCrystalGetInfo();
            minfo.name = msg.m_targetName;
            minfo.num = msg.m_changePebble;
            darkLandLogic.AddGetInfoList(minfo);
        }
    }

    private void OnNetMessage(GS2U_DarknessQuenenState msg)
    {
        darkLandLogic.DarknessQuenen(msg);
    }

    private void OnNetMessage(GS2U_SelfDarkness msg)
    {
        // The new state is stored before the callback runs, so the listener reads this message
        // rather than the previous one.
        darkLandLogic.SelfDarkNess = msg;
        if (darkLandLogic.selfDarknessCallBack != null)
        {
            darkLandLogic.selfDarknessCallBack();
        }
    }

    private void OnNetMessage(GS2U_DarknessCamp msg)
    {
        // The camp is always stored, but the info panel opens only when the game clock's day is
        // Tuesday, Thursday or Saturday.
        darkLandLogic.MyDarkCamp = msg;
        DateTime d = GameTime.GetCurDateTime;
        if (d.DayOfWeek == DayOfWeek.Tuesday || d.DayOfWeek == DayOfWeek.Thursday || d.DayOfWeek == DayOfWeek.Saturday)
        {
            DarkLand.DarkLandInfoPanel.Open();
        }
    }

    private void OnNetMessage(GS2U_SelectCamp msg)
    {
        // Stored before the group panel opens, so darkLandLogic already holds the same camp data
        // the panel receives.
        darkLandLogic.campInfo = msg;
        DarkLand.DarkLandGroupPanel.Open(msg);
    }

    private void OnNetMessage(GS2U_DarknessRank msg)
    {
        DarkLand.DarkLandRankPanel.Open(msg);
    }

    private void OnNetMessage(GS2U_WingRise msg)
    {
        wingLogic.WingExpChangeShow(msg.m_expChange);
    }

    public void DisposeMessage()
    {
        // After disposing, the field is cleared, so a second call finds null and does nothing.
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
}
