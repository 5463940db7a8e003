/*
 * Handles career-change results from the server and keeps the character's look in step with their
 * career. A successful result stores the new career and tells an open TransferPanel. If the local
 * player's weapon check returns 0, it asks the server to move the equipped weapon, then emits a
 * transform-info signal. Separately, any Career attribute change on a character with a PlayerSkin
 * rebuilds the skin from race, sex and career.
 */
using Common;
using Goods;
using Network;
using Network.Messages;
using PelnoTra;
using Game;
using UnityEngine;

public class TransferManager : Singleton<TransferManager>
{
    protected NetMessageReg m_msgReg;

    public override void Initialize()
    {
        base.Initialize();

        // The guard keeps the message handler from being registered twice if Initialize runs
        // again.
        if (m_msgReg == null)
        {
            m_msgReg = new NetMessageReg(NetMessageReg.Bind<GS2U_ChangeCarrer>(Recv_ChangeCareer));
        }

        Sig.property.slot_AttributeChange_int += CareerChanged;
    }

    public void Recv_ChangeCareer(GS2U_ChangeCarrer msg)
    {
        // A failed result changes nothing.
        if (msg.m_result)
        {
            LPersistentData.props.SetBaseProp(RolebaseAttribute.Career, (int)msg.m_newCareer);
            TransferPanel panel = UIManager.Instance.FindUISceneByType<TransferPanel>(); //说明按钮不为空，打开了界面
            if (panel != null)
            {
                panel.ShowSucceed();
            }

            if (WorldState.activeScene.GetLocalPlayer().CheckWeaponType() == 0)
            {
                // Reads the item in the dress container's weapon slot; if the slot is empty, no
                // move request is sent.
                GoodsInfoBase weapon = BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, PagePosType.Recharge_EquipPart.WEAPON);

                if (weapon != null)
                {
                    MoveGoods msg_back = new MoveGoods();
                    msg_back.m_itemUID = weapon.m_uid;
                    msg_back.m_source = 6;
                    msg_back.m_target = 3;

                    Networker.Instance.SendMessage(msg_back);
                }
            }

            Sig.player.emit_TransformInfoChanged();
        }
    }

    public override void Uninitialize()
    {
        base.Uninitialize();

        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        Sig.property.slot_AttributeChange_int -= CareerChanged;
    }

    private void CareerChanged(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character != null && character.props != null)
        {
            if (character.skin != null)
            {
                // Other attributes are ignored, and so are characters without props or skin.
                if (type == RolebaseAttribute.Career)
                {
                    PlayerSkin psc = character.skin as PlayerSkin;
                    if (psc != null)
                    {
                        var rpc = character.props;
                        psc.SetBaseInfo((Race)rpc.GetBaseProp<int>(RolebaseAttribute.Race),
                            (Sex)rpc.GetBaseProp<int>(RolebaseAttribute.Sex),
                            (Career)rpc.GetBaseProp<int>(RolebaseAttribute.Career));
                    }

                    // Runs for any Career change on a character with a skin, even when the skin is
                    // not a PlayerSkin.
                    ItemCheck.UnInitialize();
                }
            }
        }
    }
}
