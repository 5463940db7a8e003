/*
 * Builds a popup of actions aimed at another player: view their info, add them as a friend, invite
 * them to a team, recruit them to the guild, ask for a duel, invite them onto a double mount, or
 * send a gift. OnUIResLoaded finds the buttons under Offset/BtnInfo and wires click handlers. Each
 * handler reads the stored RemotePlayer, sends a request or network message, then closes the
 * scene. SetRoleInfo is called afterwards with the target; it stores the target, notes whether the
 * local player is cross-server, and has SetButton hide buttons that don't apply and size the
 * background.
 */
using UnityEngine;
using System;
using PelnoTra;
using Game;
using Common;
using Math = System.Math;
using Network;
using Network.Messages;
using Database;
using Common.CommonHelper;
using MountAndPet;

public class RoleLookInfo : UIScene
{
    const int posy = -70;
    const int posx = 0;
    Transform offsetTrs;
    Transform m_btnInfoTrs;
    RemotePlayer remotePlayer;
    UIGrid m_grid;
    GameObject friend;
    GameObject m_lookInfo;
    GameObject team;
    GameObject fight;
    GameObject inviteMount;
    GameObject inviteGift;
    UISprite m_BgSpr;
    
    UILabel m_nameLab;
    Transform inviteLegTrs;
    /// <summary>
    /// Set in SetRoleInfo from the local player's CrossFlaging value being 1; when true, the gift,
    /// duel and mount invite buttons are hidden.
    /// </summary>
    bool m_isOtherServer = false;
    

    protected override void OnUIResLoaded()
    {
        offsetTrs = rootTransform.FindChild("Offset");
        m_btnInfoTrs = offsetTrs.FindChild("BtnInfo");
        m_grid = m_btnInfoTrs.GetComponent<UIGrid>();
        m_BgSpr = offsetTrs.FindChild("BG").GetComponent<UISprite>();
        m_nameLab = offsetTrs.FindChild("lab").GetComponent<UILabel>();
        m_lookInfo = m_btnInfoTrs.FindChild("LookInfo").gameObject;
        // The view-info button's visibility starts from a server setting read at load; SetButton
        // can still hide it afterwards.
        bool isOpenLook = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)EnumSetId.BTN_INFO);
        m_lookInfo.SetActive(isOpenLook);
        UIEventListener.Get(m_lookInfo).onClick = (GameObject _go) =>
        {
            if (remotePlayer != null)
            {
                Singleton<CheckOtherManager>.Instance.RequestOther(remotePlayer.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID), CheckOtherType.Role);
            }

            Close(); 
        };
        friend = m_btnInfoTrs.FindChild("InviteFriend").gameObject;
        UIEventListener.Get(friend).onClick = (GameObject _go) =>
        {
            if (remotePlayer != null)
            {
                Singleton<FriendsManager>.Instance.RequestAddFriend(remotePlayer.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID));
            }

            Close(); 
        };
        team = m_btnInfoTrs.FindChild("InviteTeam").gameObject;
        UIEventListener.Get(team).onClick = (GameObject _go) =>
        {
            // The team operation code depends on whether the local player already has team info;
            // the target's role ID is sent in both cases.
            if (Singleton<NewTeamManager>.Instance.myTeamInfo != null)
            {
                Singleton<NewTeamManager>.Instance.RequestTeamOp(2, remotePlayer.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID), 0);
            }
            else
            {
                Singleton<NewTeamManager>.Instance.RequestTeamOp(15, remotePlayer.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID), 0);
            }

            Close(); 
        };
        inviteLegTrs = m_btnInfoTrs.FindChild("Invitelegion");

        // The guild title is read once at load, so only a chairman or admin gets a visible, wired
        // recruit button; the recruit message carries the target's code, not its role ID.
        int guildTitle = Singleton<Guild.GuildManager>.Instance.guildTitle;
        if (guildTitle == (int)Guild.GuildMemberTitle.CHAIRMAN   ||  guildTitle == (int)Guild.GuildMemberTitle.ADMIN )
         {
            inviteLegTrs.gameObject.SetActive(true);
            UIEventListener.Get(inviteLegTrs.gameObject ).onClick = (GameObject _go) =>
            {
                if(remotePlayer !=null)
                {
                   U2GS_Recruit msg = new U2GS_Recruit();
                    msg.m_targetCode=remotePlayer.code;
                    Networker.Instance.SendMessage(msg);
                }

                Close(); 
            }; 
        }
        else 
        {
            inviteLegTrs.gameObject.SetActive(false);
        }

        fight = m_btnInfoTrs.FindChild("InviteDuel").gameObject;
        UIEventListener.Get(fight).onClick = (GameObject _go) =>
        {
            // The duel request goes out only when a local player exists and CombatUtil allows the
            // duel; the local player is then flagged as in the request interval.
            if (remotePlayer != null && remotePlayer.scene != null)
            {
                LocalPlayer player = remotePlayer.scene.GetLocalPlayer();
                if (player != null && CombatUtil.IsCanDuel(player, remotePlayer))
                {
                    var msg = new U2GS_BattleLearn();
                    msg.m_code = remotePlayer.code;
                    Networker.Instance.SendMessage(msg);
                    player.props.IsInRequestDuelInterval = true;
                }
            }
            Close(); 
        };
        inviteMount = m_btnInfoTrs.FindChild("InviteMount").gameObject;
        UIEventListener.Get(inviteMount).onClick = (GameObject _go) =>
        {
            if (remotePlayer != null)
            {
                // While the local player is in the TransformTo state, different logicScale values
                // block the invite with a prompt; that return skips Close, so the popup stays
                // open.
                if (WorldState.activeScene.GetLocalPlayer().pfsm.IsExistState((uint)RoleState.TransformTo))
                {
                    if (WorldState.activeScene.GetLocalPlayer().logicScale != remotePlayer.logicScale)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.distortion_pet_togeter_text1));
                        return;
                    }
                }
                U2GS_DoublePetMountInvite msg = new U2GS_DoublePetMountInvite();
                        msg.m_tarRoleID = remotePlayer.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);
                        Networker.Instance.SendMessage(msg);
                    
            }
            Close(); 
        };
        inviteGift = m_btnInfoTrs.FindChild("InviteGift").gameObject;
	     UIEventListener.Get(inviteGift).onClick = (GameObject _go) =>
        {
            if (remotePlayer != null)
            {
                Singleton<FriendsManager>.Instance.OpenGift(Convert.ToUInt64(remotePlayer.GetProp_RoleID()));
            }

            Close(); 
        };
        // A click on the scene's own game object also closes the popup.
        UIEventListener.Get(gameObject).onClick = (GameObject _go) => { Close(); };
    }

    /// <summary>
    /// SetButton uses the button fields found in OnUIResLoaded, so this runs after the UI has
    /// loaded; only m_nameLab is checked for null here.
    /// </summary>
    public void SetRoleInfo(GameObject obj, RemotePlayer player)
    {
        this.remotePlayer = player;
        m_isOtherServer = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.CrossFlaging) == 1;
        if (m_nameLab != null)
        {
            m_nameLab.text = remotePlayer.props.GetBaseProp<string>(RolebaseAttribute.Name).ToString();
        } 
        SetButton();

    }

    /// <summary>
    /// Starts from BtnInfo's child count and subtracts one for each button hidden here, so the
    /// count matches the buttons the grid lays out.
    /// </summary>
    void SetButton()
    {
        LocalPlayer pl = WorldState.activeScene.GetLocalPlayer();
        int showCount = m_btnInfoTrs.childCount;
        int grivelvl = Cfgglobalsetup.GetInt("giveGiftLevel");
        int kLvl = Cfgglobalsetup.GetInt("wildpk_openlevel");
        if (!MainMenuPanel.IsMenuActive (TMenuType.Friend))
        {
            friend.SetActive(false);
            showCount--;
        }

        // A gift needs the friend menu to be open, a level of at least giveGiftLevel, and a
        // same-server session.
        if(!MainMenuPanel.IsMenuActive (TMenuType.Friend) || pl.GetProp_Level() < grivelvl ||m_isOtherServer)
        {
            inviteGift.SetActive(false);
            showCount--;
        }
        // The team button is also hidden when the target is on the local player's blacklist.
        if (!MainMenuPanel.IsMenuActive (TMenuType.Team) || Singleton<FriendsManager>.Instance.IsInBlack(remotePlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID)))
        {
            team.SetActive(false);
            showCount--;
        }
        if (pl.GetProp_Level() < kLvl||m_isOtherServer)
        {
            fight.SetActive(false);
            showCount--;
        }
        if (pl == null || !pl.mounted || !pl.doubleMounted||m_isOtherServer)
        {
            inviteMount.SetActive(false);
            showCount--;
        }
        // The guild button was already shown or hidden at load, so here only the count is
        // adjusted.
        if (inviteLegTrs.gameObject.activeSelf == false)
        {
            showCount--;
        }
        // View-info is hidden when the two players report different MyServerName values.
        if(pl.props.GetBaseProp<string>(RolebaseAttribute.MyServerName)!= remotePlayer.props.GetBaseProp<string>(RolebaseAttribute.MyServerName))
        {
            m_lookInfo.SetActive(false);
            showCount--;
        }
        m_grid.Reposition();
        // Two buttons per row at 80 each, plus 72 of padding. For example, 7 children with 2
        // hidden gives 5, CeilToInt(2.5) = 3 rows, and a height of 3*80+72 = 312.
        m_BgSpr.height = Mathf.CeilToInt(showCount / 2f) * 80+72;
    }

    public void Close()
    {
        Common.UIManager.Instance.CloseScene(this, true);
    }

}
