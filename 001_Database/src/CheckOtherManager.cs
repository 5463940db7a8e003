/*
 * Singleton that requests and caches what the server returns about another player. Initialize
 * registers the reply handlers once, and Uninitialize disposes them. A role reply is stored and
 * opens CheckOtherPanel on its role attribute page. A pet reply is stored and adds the pet page to
 * that panel if it is already open. The panels read the cached fields, and lookup helpers pick one
 * part's item or level out of the reply lists.
 */
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using UnityEngine;

/// <summary>
/// 查看他人属性
/// </summary>
public class CheckOtherManager : Singleton<CheckOtherManager>
{
    /// <summary>
    /// 角色属性信息
    /// </summary>
    public GS2U_LookRPInfo_Result roleInfo;
    /// <summary>
    /// 名片信息
    /// </summary>
    public GS2U_Identity_Ack cardInfo;
    /// <summary>
    /// 时装属性信息
    /// </summary>
    public GS2U_LookRPInfo_Fashion fashionInfo;
    /// <summary>
    /// 宠物属性信息
    /// </summary>
    public GS2U_LookRPInfo_Pet petInfo;
    /// <summary>
    /// 婚姻属性信息
    /// </summary>
    public GS2U_LookRPInfo_Marriage marriageInfo;

    /// <summary>
    /// 网络交互相关
    /// </summary>
    private NetMessageReg m_msgReg;
    /// <summary>
    /// Guards against registering or disposing the handlers twice.
    /// </summary>
    private bool m_isInit = false;

    /// <summary>
    /// Calling this again is a no-op while the handlers are registered.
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


    private void RegistMsg()
    {
        // Binds all four reply types to the matching OnNetMessage overloads.
        m_msgReg = new NetMessageReg(NetMessageReg.Bind<GS2U_LookRPInfo_Result>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LookRPInfo_Fashion>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LookRPInfo_Pet>(OnNetMessage),
                NetMessageReg.Bind<GS2U_LookRPInfo_Marriage>(OnNetMessage));
    }

    /// <summary>
    /// Disposing the registration detaches the handlers; the field is cleared even when it was
    /// already null.
    /// </summary>
    private void UnRegistMsg()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
        }
        m_msgReg = null;
    }

    /// <summary>
    /// Drops all cached replies, so panels opened later see null until new replies arrive.
    /// </summary>
    public void ClearData()
    {
        roleInfo = null;
        cardInfo = null;
        fashionInfo = null;
        petInfo = null;
        marriageInfo = null;
    }

    /// <summary>
    /// The reply is stored before the panel opens, because the panel reads roleInfo from this
    /// manager as it loads.
    /// </summary>
    private void OnNetMessage(GS2U_LookRPInfo_Result msg)
    {
        if (msg == null)
        {
            return;
        }
        roleInfo = msg;
        CheckOtherPanel.Open(CheckOtherPanel.PanelType.RoleAttribute);
    }

    private void OnNetMessage(GS2U_LookRPInfo_Fashion msg)
    {
    }

    /// <summary>
    /// The pet reply does not open a panel; it only adds the pet page to one that is already open.
    /// </summary>
    private void OnNetMessage(GS2U_LookRPInfo_Pet msg)
    {
        if (msg == null)
        {
            return;
        }
        petInfo = msg;
        CheckOtherPanel panel = UIManager.Instance.FindUISceneByType<CheckOtherPanel>(false);
        if (panel != null)
        {
            panel.AddPanelCode(CheckOtherPanel.PanelType.Pet);
        }
    }

    private void OnNetMessage(GS2U_LookRPInfo_Marriage msg)
    {
    }

    /// <summary>
    ///  客户端请求查看属性
    /// </summary>
    public void RequestOther(ulong rID, CheckOtherType type)
    {
        // The view type is sent as a single byte cast from CheckOtherType.
        U2GS_LookRPInfo_Request requset = new U2GS_LookRPInfo_Request();

        requset.m_roleID = rID;
        requset.m_view_type = (byte)type;
        Networker.Instance.SendMessage(requset);
    }



    /// <summary>
    /// Returns the item ID of the first equip whose config Type equals the part. It returns 0 for a
    /// null list, no match, or items missing from the config.
    /// </summary>
    public int GetEquipIDByPart(EquipmentDefine.EquipmentType part, List<EquipItemInfo> equips)
    {
        if (equips == null)
        {
            return 0;
        }
        Database.Cfgequipment equip = null;
        for (int i = 0; i < equips.Count; i++)
        {
            equip = Database.Cfgequipment.Get((int)equips[i].m_itemID);
            if (equip != null && (int)part == equip.Type)
            {
                return (int)equips[i].m_itemID;
            }
        }
        return 0;
    }

    /// <summary>
    /// Same scan as GetEquipIDByPart, but it returns the EquipItemInfo itself, or null.
    /// </summary>
    public EquipItemInfo GetEquipByPart(EquipmentDefine.EquipmentType part, List<EquipItemInfo> equips)
    {
        if (equips == null)
        {
            return null;
        }
        Database.Cfgequipment equip = null;
        for (int i = 0; i < equips.Count; i++)
        {
            equip = Database.Cfgequipment.Get((int)equips[i].m_itemID);
            if (equip != null && (int)part == equip.Type)
            {
                return equips[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the config ID of the first fashion whose SubType equals the part, or 0 when there is
    /// none.
    /// </summary>
    public int GetFashionByPart(EquipmentDefine.FashionEquipType part, List<uint> fashions)
    {
        if (fashions == null)
        {
            return 0;
        }
        Database.Cfgfashion fashion = null;
        for (int i = 0; i < fashions.Count; i++)
        {
            fashion = Database.Cfgfashion.Get((int)fashions[i]);
            if (fashion != null && fashion.SubType == (int)part)
            {
                return fashion.Id;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the level of the first entry whose type matches the part, or 0 when there is none;
    /// GetStarLvByPart does the same for star levels.
    /// </summary>
    public int GetRefiningLvByPart(int part, List<EquipRefineLevel> equips)
    {
        if (equips == null)
        {
            return 0;
        }

        for (int i = 0; i < equips.Count; i++)
        {
            if (equips[i].m_type == part)
            {
                return equips[i].m_level;
            }
        }
        return 0;
    }

    public int GetStarLvByPart(int part, List<EquipStarLevel> equips)
    {
        if (equips == null)
        {
            return 0;
        }

        for (int i = 0; i < equips.Count; i++)
        {
            if (equips[i].m_type == part)
            {
                return equips[i].m_level;
            }
        }
        return 0;
    }
}
