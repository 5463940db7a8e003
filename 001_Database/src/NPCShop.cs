/*
 * Remembers which NPC's store item list was last requested and sends that request to the server.
 * It also maps a numeric currency type code to a role attribute.
 */
using UnityEngine;
using Common;
using Database;
using PelroTo;
using PelnoTra;

public class NPCShop : Singleton<NPCShop>
{
	public uint m_npcId;

	public ulong m_npcCode;

	public static uint oldBuySortId = 1;

	public override void Initialize()	{}
	public override void Uninitialize()	{}

    /// <summary>
    /// The id and the code are both stored on the singleton before the message is sent, but only
    /// npcCode goes into the request.
    /// </summary>
    public void RequestItemList(uint npcId, ulong npcCode)
    {
        m_npcId = npcId;
        m_npcCode = npcCode;

        Network.Messages.U2GS_LookInfoItemListAtNpcStore req = new Network.Messages.U2GS_LookInfoItemListAtNpcStore();

        req.m_npccode = npcCode;

        Network.Networker.Instance.SendMessage(req);
    }

    /// <summary>
    /// 100 maps to BindGold, 101 to Gold and 102 to Diamond. Both 108 and any other value map to
    /// BindDiamond.
    /// </summary>
    public static RolebaseAttribute GetNpcWealthy(int type)
    {
        switch (type)
        {
            case 100:
                return RolebaseAttribute.BindGold;
            case 101:
                return RolebaseAttribute.Gold;
            case 102:
                return RolebaseAttribute.Diamond;
            case 108:
                return RolebaseAttribute.BindDiamond;
            default:
                return RolebaseAttribute.BindDiamond;
        }
    }
}//end of class
