/*
 * Shows the confirmation panel for raising a god weapon's level or its skill level, comparing the
 * current level with the next and listing the cost. Open and Update look up the single instance,
 * and SetPanelInfo dispatches on the type to SetWeaponInfo or SetSkillInfo. Those two read the
 * next-level config rows, fill the labels, property rows and description, and close the panel when
 * no next level exists. The material setup records the first material flagged by
 * UILabelTool.SetMaterial; the improve button then opens ItemJumpPanel for that item instead of
 * sending the level-up request. OnUIResLoaded caches the labels, property rows and material slots
 * these steps write to.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Goods;
using Locale;
using Database;

public class WeaponUpPanel : UIScene
{
    /// <summary>
    /// None marks no mode, and Open refuses it.
    /// </summary>
    public enum WeaponUpType
    {
        None = 0,
        Weapon,
        Skill,
    }

    private class PropsInfo
    {
        public GameObject parent;
        public UILabel nameLab;
        public UILabel beforValueLab;
        public UILabel afterValueLab;
        public GameObject arrow;
        public PropsInfo(Transform trs)
        {
            parent = trs.gameObject;
            nameLab = trs.FindChild("Name").GetComponent<UILabel>();
            arrow = trs.FindChild("Arrow").gameObject;
            beforValueLab = trs.FindChild("BeforeValue").GetComponent<UILabel>();
            afterValueLab = trs.FindChild("AfterValue").GetComponent<UILabel>();
        }
        /// <summary>
        /// Shows the row; when the property id has a display config, formats both values with its
        /// display and calc type, and otherwise leaves the old text in place.
        /// </summary>
        public void SetInfo(TProperty info, float beforValue)
        {
            if (info == null)
                return;
            parent.SetActive(true);
            CfgbattlePropInfo propInfo = CfgbattlePropInfo.Get(info.id);
            if (propInfo != null)
            {
                nameLab.text = propInfo.desc;
                beforValueLab.text = UIData.GetAttributrInfo(propInfo.display, beforValue, info.calcType);
                afterValueLab.text = UIData.GetAttributrInfo(propInfo.display, info.value, info.calcType);
            }
        }
    }


    /// <summary>
    /// Rows found under List/Props in child-name order 0, 1, 2 and so on.
    /// </summary>
    private List<PropsInfo> propsList = new List<PropsInfo>();
    private WeaponUpType curType = WeaponUpType.None;
    /// <summary>
    /// The weapon the panel shows; Update refreshes only when new info has the same id.
    /// </summary>
    private WeaponImproveManager.WeaponInfo curInfo = null;

    /// <summary>
    /// Returns null and opens nothing if any argument is missing or the type is None; otherwise
    /// reuses the open instance and fills it.
    /// </summary>
    public static WeaponUpPanel Open(WeaponImproveManager.WeaponInfo info, Cfgshenqi infoDb, WeaponUpType type)
    {
        if (info == null || infoDb == null || type == WeaponUpType.None)
            return null;
        WeaponUpPanel scene = UIManager.Instance.FindUISceneByType<WeaponUpPanel>();
        if (scene == null)
        {
            scene = UIManager.Instance.OpenScene<WeaponUpPanel>("UI/Panel/WeaponImprovePanel/WeaponUpPanel");
        }
        else
        {
            scene.rootGameObject.SetActive(true);
        }
        scene.SetPanelInfo(info, infoDb, type);
        return scene;
    }

    /// <summary>
    /// Refreshes an open panel in its current mode, and does nothing when no panel is open.
    /// </summary>
    public static void Update(WeaponImproveManager.WeaponInfo info, Cfgshenqi infoDb)
    {
        if (info == null || infoDb == null)
            return;

        WeaponUpPanel scene = UIManager.Instance.FindUISceneByType<WeaponUpPanel>();
        if (scene != null)
        {
            scene.UpdateInfo(info, infoDb);
        }
    }

    protected override void OnUIResLoaded()
    {
        Transform offset = rootTransform.FindChild("Anchor/Offset");

        m_titleLab = offset.FindChild("Tittle").GetComponent<UILabel>();
        m_nameLab =  offset.FindChild("UpInfo/Name").GetComponent<UILabel>();
        m_beforValueLab = offset.FindChild("UpInfo/BeforLv").GetComponent<UILabel>();
        m_afterValueLab = offset.FindChild("UpInfo/AfterLv").GetComponent<UILabel>();

        Transform list = offset.FindChild("List");
        m_descLab = list.FindChild("Desc").GetComponent<UILabel>();
        Transform propsTrs = list.FindChild("Props");
        m_propsParent = propsTrs.gameObject;
        // Stops at the first missing index, so rows must be named consecutively from 0.
        for(int i = 0; ; i++)
        {
            Transform trs = propsTrs.FindChild(i.ToString());
            if (!trs)
                break;
            propsList.Add(new PropsInfo(trs));
        }

        m_materialTrs = offset.FindChild("Material");
        // With a recorded material id, the button opens ItemJumpPanel for that id, passing this
        // panel and WeaponImprovePanel. Otherwise it sends the weapon or skill level-up request,
        // with the weapon id truncated to a byte.
        UIEventListener.Get(offset.FindChild("ImproveBtn").gameObject).onClick = (GameObject _go) =>
        {
            if (curInfo != null)
            {
                if(materialNoEnoughId != 0)
                {
                    ItemJumpPanel.ItemJump(materialNoEnoughId, new UIPanelName[]{ UIPanelName.WeaponUpPanel, UIPanelName.WeaponImprovePanel });
                    return;
                }
                switch (curType)
                {
                    case WeaponUpType.Weapon:
                        Network.Messages.U2GS_LevelUpGodWeapon msg = new Network.Messages.U2GS_LevelUpGodWeapon();
                        msg.m_weaponID = (byte)curInfo.id;
                        Network.Networker.Instance.SendMessage(msg);
                        break;
                    case WeaponUpType.Skill:
                        Network.Messages.U2GS_LevelUpGodWeaponSkill skillMsg = new Network.Messages.U2GS_LevelUpGodWeaponSkill();
                        skillMsg.m_weaponID = (byte)curInfo.id;
                        Network.Networker.Instance.SendMessage(skillMsg);
                        break;
                }
            }
        };

        UIEventListener.Get(offset.FindChild("ButtonClose").gameObject).onClick = (GameObject _go) =>
        {
            UIManager.Instance.CloseScene(this);
        };
    }

    private void SetPanelInfo(WeaponImproveManager.WeaponInfo info, Cfgshenqi infoDb, WeaponUpType type)
    {
        // Stores the mode and weapon before filling, so that the button and Update act on them.
        curType = type;
        curInfo = info;
        switch (type)
        {
            case WeaponUpType.Weapon:
                SetWeaponInfo(info, infoDb);
                break;
            case WeaponUpType.Skill:
                SetSkillInfo(info, infoDb);
                break;
        }
    }

    private void UpdateInfo(WeaponImproveManager.WeaponInfo info, Cfgshenqi infoDb)
    {
        // Ignores info for a different weapon, so a refresh for another weapon cannot replace the
        // one shown.
        if(curInfo != null)
        {
            if(curInfo.id == info.id)
            {
                SetPanelInfo(info, infoDb, curType);
            }
        }
    }

    private void SetWeaponInfo(WeaponImproveManager.WeaponInfo info, Cfgshenqi infoDb)
    {
        if (infoDb == null)
            return;
        Cfgshenqi infoNextDb = Cfgshenqi.GetByIdAndLevel(infoDb.id, infoDb.level + 1);
        // Closes the panel at max weapon level, when the next level row is missing.
        if(infoNextDb == null)
        {
            UIManager.Instance.CloseScene(this);
            return;
        }
        TProperty[] propsInfoDb = WeaponImproveManager.GetAttributeByCareer(infoDb, (Career)ItemCheck.GetCareer);
        TProperty[] propsInfoNextDb = WeaponImproveManager.GetAttributeByCareer(infoNextDb, (Career)ItemCheck.GetCareer);
        if (propsInfoDb == null || propsInfoNextDb == null)
            return;

        int skillId = WeaponImproveManager.getSkillIDFromSkillIDs(infoDb.skill);

        // Reaching max skill level also closes the panel, even in weapon mode.
        if (Cfgskill_up.GetByIdAndLevel(skillId, info.skillLv + 1) == null)
        {
            UIManager.Instance.CloseScene(this);
            return;
        }
        Cfgskill_up skillUpDb = Cfgskill_up.GetByIdAndLevel(skillId, info.skillLv);
        Cfgskill skillDb = Cfgskill.Get(skillId);

        if (skillUpDb == null || skillDb == null)
            return;

        m_titleLab.text = TextManager.GetText_S(TextDef.godWeapon_upWeapon);
        m_nameLab.text = infoDb.name;
        m_beforValueLab.text = infoDb.level.ToString();
        m_afterValueLab.text = infoNextDb.level.ToString();

        if (propsInfoDb != null)
        {
            SetProps(propsInfoDb, propsInfoNextDb, infoDb.exp, infoNextDb.exp);
            // Pads the description with one line per next-level property plus one for the exp row,
            // so that the text starts below those rows.
            SetDesc(SkillPanelLogic.NewReplaceString(skillDb.SkillInfo, skillDb.SkillData, info.skillLv, info.skillLv + 1, false), propsInfoNextDb.Length + 1);
        }

        // The cost of reaching the next level is read from the next level's row.
        SetMaterial(infoNextDb.NeedItem, infoNextDb.NeedMoney);
    }
    /// <summary>
    /// Shows only the skill level change: it closes the panel at max skill level and uses no
    /// description padding.
    /// </summary>
    private void SetSkillInfo(WeaponImproveManager.WeaponInfo info, Cfgshenqi infoDb)
    {
        int skillId = WeaponImproveManager.getSkillIDFromSkillIDs(infoDb.skill);

        Cfgskill_up skillUpNextDb = Cfgskill_up.GetByIdAndLevel(skillId, info.skillLv + 1);
        if(skillUpNextDb == null)
        {
            UIManager.Instance.CloseScene(this);
            return;
        }
        Cfgskill_up skillUpDb = Cfgskill_up.GetByIdAndLevel(skillId, info.skillLv);
        Cfgskill skillDb = Cfgskill.Get(skillId);

        if (skillUpDb == null || skillDb == null)
            return;

        m_titleLab.text = TextManager.GetText_S(TextDef.godWeapon_upSkill);
        m_nameLab.text = skillDb.SkillName;
        m_beforValueLab.text = skillUpDb.level.ToString();
        m_afterValueLab.text = skillUpNextDb.level.ToString();

        SetDesc(SkillPanelLogic.NewReplaceString(skillDb.SkillInfo, skillDb.SkillData, info.skillLv, info.skillLv + 1, false), 0);
        SetMaterial(skillUpNextDb.NeedItem, skillUpNextDb.NeedMoney);
    }

    /// <summary>
    /// With iLengthProps 3, the text is prefixed by three newlines.
    /// </summary>
    private void SetDesc(string str, int iLengthProps)
    {
        string tmp = "";
        for(int i = 0; i < iLengthProps; i++)
        {
            tmp += "\n";
        }
        m_descLab.text = tmp + str;
        m_descLab.enabled = true;
    }

    /// <summary>
    /// Each next-level property takes the row with its index, paired with the current value of the
    /// same id, or 0 when the current level lacks that property. Properties beyond the row count
    /// are dropped.
    /// </summary>
    private void SetProps(TProperty[] curProps, TProperty[] nextProps, int exp, int nextExp)
    {
        if (curProps == null || nextProps == null)
            return;
        m_propsParent.SetActive(true);



        int iProp = 0;
        for (int i = 0; i < nextProps.Length; i++)
        {
            if (i < propsList.Count && propsList[i] != null)
            {
                float curValue = 0;
                for (int j = 0; j < curProps.Length; j++)
                {
                    if (curProps[j].id == nextProps[i].id)
                    {
                        curValue = curProps[j].value;
                        break;
                    }
                }
                iProp = i;
                propsList[i].SetInfo(nextProps[i], curValue);
                propsList[i].arrow.SetActive(true);
            }
        }
        // The row after the last filled property becomes the exp row, shown only when the wake
        // skill level and the next one both exist in the transform-spell config. For example, 3
        // properties and 5 rows fill rows 0 to 2, use row 3 for exp, and hide row 4.
        iProp++;
        if(iProp < propsList.Count)
        {
            propsList[iProp].parent.SetActive(false);
            int iSkillLv = Singleton<WeaponImproveManager>.Instance.GetWakeSkillLv();
            if (Cfgtransformspell.Get(iSkillLv) != null && Cfgtransformspell.Get(iSkillLv + 1) != null)
            {
                propsList[iProp].parent.SetActive(true);
                propsList[iProp].nameLab.text = TextManager.GetText_S(TextDef.godWeapon_exp);
                // The exp row shows only the gain, prefixed with a plus sign, and no arrow.
                propsList[iProp].beforValueLab.text = "";
                propsList[iProp].afterValueLab.text = "+" + nextExp.ToString();
                propsList[iProp].arrow.SetActive(false);
            }
            
        }
        for (int i = nextProps.Length + 1; i < propsList.Count; i++)
        {
            if (propsList[i] != null)
            {
                propsList[i].parent.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Item costs and then money costs fill material slots in sequence through the shared count,
    /// and any slots left over are hidden. materialNoEnoughId is reset first, so only this cost can
    /// set it.
    /// </summary>
    private void SetMaterial(Materialcost[] item, Materialcost[] money)
    {
        int count = 0;
        materialNoEnoughId = 0;
        SetMaterial(m_materialTrs, item, ref count, false);
        SetMaterial(m_materialTrs, money, ref count, true);
        NeedHideMaterial(m_materialTrs, count);
    }

    private void SetMaterial(Transform trs, Materialcost[] materials, ref int count, bool isMoney)
    {
        if (materials == null)
            return;
        for (int i = 0; i < materials.Length; i++)
        {
            // The slot lookup uses the running count, so a slot is consumed only when its material
            // is found in the item table.
            Transform matTrs = trs.FindChild(count.ToString());
            if (matTrs != null)
            {
                Cfgitem itemDb = null;
                UILabel numLab = matTrs.FindChild("Num").GetComponent<UILabel>();

                if (isMoney)
                {
                    // Money ids are wealth types, mapped to their item id for the icon and tips;
                    // the label helper receives the negated id.
                    itemDb = Cfgitem.GetFromDict(ItemSet.GetWealthyItemId((WealthType)materials[i].id));
                    // Only the first material for which the helper returns true is recorded, and a
                    // money entry is recorded only when its item row exists.
                    if(UILabelTool.SetMaterial(numLab, -materials[i].id, materials[i].needNum, 0) && materialNoEnoughId == 0 && itemDb != null)
                    {
                        materialNoEnoughId = itemDb.id;
                    }
                }
                else
                {
                    itemDb = Cfgitem.GetFromDict(materials[i].id);
                    if(UILabelTool.SetMaterial(numLab, materials[i].id, materials[i].needNum, 0) && materialNoEnoughId == 0)
                    {
                        materialNoEnoughId = materials[i].id;
                    }
                }

                if (itemDb != null)
                {
                    matTrs.gameObject.SetActive(true);
                    UISprite iconSpr = matTrs.FindChild("Icon").GetComponent<UISprite>();
                    UIResourPath.SetAllIcon(ResourceType.Item, iconSpr, itemDb.iconPath.ToString());
                    // itemDb is declared inside the loop body, so each click handler captures its
                    // own row.
                    UIEventListener.Get(matTrs.gameObject).onClick = (GameObject _go) =>
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemDb, _go);
                    };
                    count++;
                }
            }
        }
    }
    /// <summary>
    /// Only slots 0 and 1 are hidden here; with one item and no money, count is 1 and slot 1 is
    /// hidden.
    /// </summary>
    private void NeedHideMaterial(Transform trs, int count)
    {
        for (int i = count; i < 2; i++)
        {
            Transform matTrs = trs.FindChild(i.ToString());
            if (matTrs != null)
            {
                matTrs.gameObject.SetActive(false);
            }
        }
    }

    UILabel m_titleLab;
    UILabel m_nameLab;
    UILabel m_beforValueLab;
    UILabel m_afterValueLab;
    UILabel m_descLab;
    GameObject m_propsParent;
    Transform m_materialTrs;

    /// <summary>
    /// Id of the first material flagged by UILabelTool.SetMaterial, or 0 when none is flagged; the
    /// improve button checks it.
    /// </summary>
    int materialNoEnoughId = 0;
}
