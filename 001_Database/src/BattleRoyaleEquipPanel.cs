/*
 * Shows the battle-royale equipment strip and puts battle-royale gear on character models. On
 * resource load it reads two global settings, turns off the main panel's sign-up effect, caches
 * the local role id and wires the hide button to its slide and rotate tweens. InitEquip creates
 * one slot per m_listVE entry, named by index, and UpdateEquip finds slots by those names to
 * refresh their icons, so InitEquip has to run first. UpdatePlayer snapshots a player's normal
 * gear into mgr.preEquipDic once, then equips each slot with that snapshot as fallback.
 */
using System.Collections.Generic;
using UnityEngine;
using Locale;
using Network.Messages;
using Database;
using Common;
using PelnoTra;

public class BattleRoyaleEquipPanel : UIScene
{
    private Transform mTrans;

    /// <summary>
    /// Static flag, set when this panel's resources load and cleared in OnPreDestroy, so other code
    /// can check it without holding a reference to the panel.
    /// </summary>
    public static bool enterBattle;

    /// <summary>
    /// Records which way the tweens last played; it flips after each click so that the next click
    /// plays the other direction.
    /// </summary>
    private bool mIsHide;
    private GameObject equipTmp;
    private UIGrid equipGrid;

    private GameObject hideBtn;
    private TweenPosition tp;
    private TweenRotation tr;

    private ulong mRoleID;
    private string finitStr;
    private string finiStr2;
    private BattleRoyaleManager mgr;

    private Vector3 effectScale;
    private int debuffID;

    public static BattleRoyaleEquipPanel Open()
    {
        var panel = UIManager.Instance.FindUISceneByType<BattleRoyaleEquipPanel>();
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<BattleRoyaleEquipPanel>("UI/Panel/BattleRoyalePanel/BattleRoyaleEquipPanel", false, true);
        }
        else
            panel.gameObject.SetActive(true);
        return panel;
    }

    public static void Close()
    {
        var panel = UIManager.Instance.FindUISceneByType<BattleRoyaleEquipPanel>();
        if (panel != null)
            UIManager.Instance.CloseScene(panel);
    }

    protected override void OnUIResLoaded()
    {
        // Only the first value of each setting is read. The safe range becomes the x and z scale
        // with y kept at 1, e.g. a range of 30 gives (30, 1, 30).
        debuffID = Cfgglobalsetup.GetIntArray("alive_debuff")[0];
        float range = Cfgglobalsetup.GetIntArray("alive_safe_range")[0];
        effectScale = new Vector3(range, 1f, range);

        MainPanel mPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mPanel)
        {
            mPanel.ShowBattleSignUpVfx(false);
        }

        mgr = Singleton<BattleRoyaleManager>.Instance;
        finiStr2 = TextManager.GetText_S(TextDef.needforspeedtext5);
        finitStr = TextManager.GetText_S(TextDef.needforspeedtext4);
        mRoleID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        mTrans = rootTransform;
        equipTmp = mTrans.Find("Anchor/equip/tmp").gameObject;
        equipGrid = mTrans.Find("Anchor/equip/grid").GetComponent<UIGrid>();

        hideBtn = mTrans.Find("Anchor/equip/hide").gameObject; 
        tr = hideBtn.GetComponent<TweenRotation>();
        tp = mTrans.Find("Anchor").GetComponent<TweenPosition>();

        UIEventListener.Get(hideBtn).onClick = delegate(GameObject o) { 
            if (mIsHide)
            {
                tp.PlayReverse();
                tr.PlayReverse();
            }else
            {
                tp.PlayForward();
                tr.PlayForward();
            }
            mIsHide = !mIsHide;
        };

        // Set only after all lookups above have run.
        enterBattle = true;
    }

    /// <summary>
    /// Each slot object is named by its list index, and its ItemBG holder starts with the raw
    /// object id from m_listVE. Casting i to BattleRoyaleEquip ties each list index to the enum
    /// value with the same number.
    /// </summary>
    public void InitEquip()
    {
        for (int i = 0; i < mgr.m_listVE.Count; i++)
        {
            Transform equipTrans = NGUITools.AddChild(equipGrid.gameObject, equipTmp).transform;
            equipTrans.gameObject.SetActive(true);
            equipTrans.name = i.ToString();

            equipTrans.Find("ItemBG/DressBg").GetComponent<UISprite>().spriteName = mgr.GetEquipBackSprite((BattleRoyaleManager.BattleRoyaleEquip)i);
            UICustomDataHolder.Get(equipTrans.Find("ItemBG").gameObject).data = mgr.m_listVE[i].ToString();
        }
        equipGrid.Reposition();
    }
    /// <summary>
    /// A slot's holder data keeps the id it last showed, starting from the raw object id set by
    /// InitEquip. A slot is skipped when it has no config and holds 0, or when the config's id
    /// already matches. Otherwise the id from GetEquipIDCareer is stored and the icon is hidden for
    /// 0 or filled from the equipment config. E.g. holder 0 and a config giving 5001: icons set,
    /// holder becomes 5001.
    /// </summary>
    public void UpdateEquip()
    {
        Transform tempTrans = null;
        int tempID = 0;
        Transform itemTrans = null;
        UISprite tempIcon=null;
        UISprite tempBg=null;
        Cfgalive alive = null;
        int tempEquipID = 0;

        for (int i = 0; i < mgr.m_listVE.Count; i++)
        {
            tempTrans = equipGrid.transform.Find(i.ToString());

            if (tempTrans == null)
                continue;

            alive = Cfgalive.GetCfgaliveByObjectID(mgr.m_listVE[i]);
            tempID = int.Parse(UICustomDataHolder.Get(tempTrans.Find("ItemBG").gameObject).data as string);
            if (alive == null && tempID == 0)
                continue;

            tempEquipID = mgr.GetEquipIDCareer(alive);

            if (alive != null && tempID == tempEquipID)
                continue;
            else
            {
                tempID = tempEquipID;

                UICustomDataHolder.Get(tempTrans.Find("ItemBG").gameObject).data = tempID.ToString();
                itemTrans = tempTrans.Find("Item");
                tempIcon = tempTrans.Find("Item/Icon").GetComponent<UISprite>();
                tempBg = tempTrans.Find("Item/QualityBg").GetComponent<UISprite>();

                if (tempID == 0)
                {
                    itemTrans.gameObject.SetActive(false);
                }
                else
                {
                    Cfgequipment fItem = Cfgequipment.Get(tempID);
                    if (fItem != null)
                    {
                        itemTrans.gameObject.SetActive(true);
                        UIResourPath.SetAllIcon(ResourceType.Equip, tempIcon, fItem.Icon.ToString());
                        UIResourPath.SetQualityBgGrid(tempBg, fItem.QualityType);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The character is the local player when the role id is the cached own id; otherwise the
    /// active scene's remote players are scanned for a matching id. If none matches, nothing
    /// changes.
    /// </summary>
    public void UpdatePlayer(AliveRole role)
    {
        PelnoTra.Character aChar = null;
        ulong roleID = 0;
        if (mRoleID == role.m_role.m_id)
        {
            aChar = GameUtil.GetLocalPlayer();
            roleID = aChar.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        }
        else
        {
            List<RemotePlayer> allPlayers = WorldState.activeScene.FindAll<RemotePlayer>();
            for (int i = 0; i < allPlayers.Count; i++)
            {
                if (allPlayers[i].props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) == role.m_role.m_id)
                {
                    aChar = allPlayers[i];
                    roleID = aChar.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                    break;
                }
            }
        }

        if (aChar == null)
            return;


        if (mgr.preEquipDic == null)
        {
            mgr.preEquipDic = new Dictionary<ulong, List<int>>();
        }

        // The first time a nonzero role id is seen, its current gear ids are stored as
        // __EquipmentIDBegin, Helmet, Breastplate, Boot at indices 0 to 3, the indices later
        // passed to GetRealEquip. Later calls keep that first snapshot.
        if (!mgr.preEquipDic.ContainsKey(roleID)&&roleID>0)
        {
            List<int> listID = new List<int>();
            listID.Add(aChar.props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin));
            listID.Add(aChar.props.GetBaseProp<int>(RolebaseAttribute.Helmet));
            listID.Add(aChar.props.GetBaseProp<int>(RolebaseAttribute.Breastplate));
            listID.Add(aChar.props.GetBaseProp<int>(RolebaseAttribute.Boot));
            mgr.preEquipDic.Add(roleID, listID);
        }

        if (role.m_listVE == null)
            return;

        // Each m_listVE index feeds one slot: 2 breastplate, 0 weapon, 1 helmet, 3 boot, so the
        // list needs at least four entries. When a slot has no config or yields id 0, GetRealEquip
        // supplies the id for the same index instead.
        Cfgalive alive = Cfgalive.GetCfgaliveByObjectID(role.m_listVE[2]);

        int equipID = 0;
        equipID=alive!=null?mgr.GetEquipIDCareer(alive):0;
        if (equipID == 0)
            equipID = mgr.GetRealEquip(roleID, 2);
        aChar.Equip(EquipmentDefine.EquipmentType.Breastplate, equipID);


        alive = Cfgalive.GetCfgaliveByObjectID(role.m_listVE[0]);
        equipID = alive != null ? mgr.GetEquipIDCareer(alive) : 0;
        if (equipID == 0)
            equipID = mgr.GetRealEquip(roleID, 0);
        aChar.Equip(EquipmentDefine.EquipmentType.Weapon, equipID);

        alive = Cfgalive.GetCfgaliveByObjectID(role.m_listVE[1]);
        equipID = alive != null ? mgr.GetEquipIDCareer(alive) : 0;
        if (equipID == 0)
            equipID = mgr.GetRealEquip(roleID, 1);
        aChar.Equip(EquipmentDefine.EquipmentType.Helmet, equipID);

        alive = Cfgalive.GetCfgaliveByObjectID(role.m_listVE[3]);
        equipID = alive != null ? mgr.GetEquipIDCareer(alive) : 0;
        if (equipID == 0)
            equipID = mgr.GetRealEquip(roleID, 3);
        aChar.Equip(EquipmentDefine.EquipmentType.Boot, equipID);
    }
    /// <summary>
    /// Clears the static flag so it stays true only while a panel instance exists.
    /// </summary>
    protected override void OnPreDestroy()
    {
        enterBattle = false;
    }
}
