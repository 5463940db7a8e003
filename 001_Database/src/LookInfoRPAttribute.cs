/*
 * Requests a remote player's attribute info by role id and sends the server's replies to the
 * remote player attribute panel. Initialize binds handlers for the lookup result, the impression
 * reply and the praise reply, and Uninitialize disposes them. Impression and praise successes
 * reach the panel only while rpPanel holds a reference, which SetRPInfoPanel or InitLoadingPhoto
 * sets.
 */
using UnityEngine;
using System.Collections.Generic;
using PelnoTra;
using Common;
using Network;
using Network.Messages;
using Game;

public class LookInfoRPAttribute : Singleton<LookInfoRPAttribute>
{
    /// <summary>
    /// Cached panel; null until found or opened, and reset by InitLoadingPhoto.
    /// </summary>
    private RPAttribute rpPanel = null;
    private NetMessageReg msgReg;  // 网络消息 
    private ulong roleId;
    private string roleName;
    private string m_readingImpression;

    public  void LookRPInfoByCode(ulong roleId,string name)
    {
        this.roleId = roleId;
        roleName = name;
        SendLookMsg(roleId);
    }

    public void LookRPInfoByCharacter(Character character)
    {
        // Without a character or its props nothing is sent, and the stored id and name stay
        // unchanged.
        if (character != null && character.props != null)
        {
            roleId = character.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            roleName = character.props.GetBaseProp<string>(RolebaseAttribute.Name);
            SendLookMsg(roleId);
        } 
    }

    private void SendLookMsg(ulong roleId)
    {
        U2GS_LookRPInfo_Request msg = new U2GS_LookRPInfo_Request();
        msg.m_roleID = roleId;
        Networker.Instance.SendMessage(msg);
    }

    private void OnNetMessage(GS2U_LookRPInfo_Result msg)
    {
    }

    private void OnNetMessage(GS2U_AddImpressionResult msg)
    {
        if (rpPanel != null)
        {
            rpPanel.AddImpressionSucc();
        }
    }

    private void OnNetMessage(GS2U_AddPraise msg)
    {
        if (rpPanel != null)
        {
            rpPanel.PraiseSucc();
        }
    }

    /// <summary>
    /// Finds or opens the panel when no reference is cached, then applies the data to it.
    /// </summary>
    private void SetRPInfoPanel(GS2U_LookRPInfo_Result info,string name)
    {
        if (rpPanel == null)//找打开的面板
        {
            rpPanel = UIManager.Instance.FindUISceneByType<RPAttribute>(false);
            if (rpPanel == null)//面板没打开则打开
            {
                rpPanel = UIManager.Instance.OpenScene<RPAttribute>("UI/Panel/CharacterAttributePanel/RemotePlayerAttribute", true, true);
            }
        }
        // If the panel can be neither found nor opened, the info is dropped.
        if (rpPanel != null)
        {
            rpPanel.SetAttribute(info, name);
        }
    }

    public void InitLoadingPhoto(UpLoadingPhoto msg)
    {
        // This lookup overwrites the cache, so rpPanel becomes null when the panel is not open and
        // later success replies are ignored.
        rpPanel = GlobalUI.sharedInstance.TryGet<RPAttribute>(GlobalUI.GroupId.Default, 0); // 查找该面板是否打开
        if (rpPanel != null)
        {
            rpPanel.InitLoadingPhoto(msg);
        }
    }

    public override void Initialize()
    {
        msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[] {
            NetMessageReg.Bind<GS2U_LookRPInfo_Result>(OnNetMessage),  // 查看远程玩家信息的返回
            NetMessageReg.Bind<GS2U_AddImpressionResult>(OnNetMessage), // 添加印象的返回
			NetMessageReg.Bind<GS2U_AddPraise>(OnNetMessage), // 给某个玩家点赞成功的返回
        });
    }

    public override void Uninitialize()
    {
        // A second call finds msgReg null and does nothing.
        if (msgReg != null)
        {
            msgReg.Dispose();
            msgReg = null;
        }
    }

    public void SetLookRoleID(ulong ID)
    {
        // Stores the id without sending a request.
        roleId = ID;
    }
}
