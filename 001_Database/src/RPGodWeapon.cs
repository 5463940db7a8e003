/*
 * Builds a view of another player's god weapons. It loads two background textures, lists each
 * weapon with its level, adds up the career-specific attributes of all weapons into one property
 * list, and shows an icon for each weapon skill that has a level. ComponentStart runs everything.
 * InitWeaponInfo collects the properties and skills while it fills the weapon rows, then passes
 * them to InitWeaponProps and InitWeaponSkill. Each list is filled by editing a hidden "Clone"
 * template and copying it with NGUITools.AddChild, so each copy keeps the text or icon set just
 * before it was made.
 */
using Common;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;
using Database;

public class RPGodWeapon : UIScene
{
    const string msr_npcBGTexturePath = "Textures/UI/BG_Diamond";
    public void ComponentStart(List<LookGodWeaponInfo> weaponInfo, int career)
    {
        InitBgPic();
        // A null list still gets both backgrounds, but the weapon, property and skill panels stay
        // unfilled.
        if (weaponInfo != null)
        {
            InitWeaponInfo(weaponInfo, career);
        }
    }
    void InitBgPic()
    {
        // Both loads use the same texture path for two different UITexture targets. Each callback
        // applies the texture and records it in m_dynaUsedTextures only while this scene still
        // exists; otherwise it unloads the texture at once.
        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, (Action<UnityEngine.Object>)delegate(UnityEngine.Object retObject)
        {
            Texture2D retTexture = retObject as Texture2D;
            if (this != null)
            {
                UITexture bgTexture = rootTransform.FindChild("BG").GetComponent<UITexture>();
                if (bgTexture != null && retTexture != null)
                {
                    bgTexture.mainTexture = retTexture;
                }
                m_dynaUsedTextures.Add(retTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref retTexture);
            }
        }, 0);

        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, (Action<UnityEngine.Object>)delegate(UnityEngine.Object retObject)
        {
            Texture2D retTexture = retObject as Texture2D;
            if (this != null)
            {
                UITexture bgTexture = rootTransform.FindChild("WeaponInfo/Bg").GetComponent<UITexture>();
                if (bgTexture != null && retTexture != null)
                {
                    bgTexture.mainTexture = retTexture;
                }
                m_dynaUsedTextures.Add(retTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref retTexture);
            }
        }, 0);
    }

    void InitWeaponInfo(List<LookGodWeaponInfo> weaponInfo, int career)
    {
        List<TProperty> propInfoList = new List<TProperty>();
        List<SkillInfo> skillList = new List<SkillInfo>();
        Transform listTrs = rootTransform.FindChild("WeaponInfo/List");
        GameObject listGo = listTrs.gameObject;
        Transform itemTrs = listTrs.FindChild("Clone");
        GameObject itemGo = itemTrs.gameObject;
        UILabel itemName = itemTrs.FindChild("Label").GetComponent<UILabel>();
        UILabel itemLevel = itemTrs.FindChild("Value").GetComponent<UILabel>();
        // The template is made active so its copies start active, and is switched off again after
        // the loop so only the copies show.
        itemGo.SetActive(true);
        int itemIndex = 0;
        // Sorts the caller's list in place by ascending weapon ID, which sets the row order.
        weaponInfo.Sort((LookGodWeaponInfo a, LookGodWeaponInfo b) => { return a.m_weaponID - b.m_weaponID; });
        for (int i = 0; i < weaponInfo.Count; i++)
        {
            // A weapon with no config row for this ID and level adds no row, no skill and no
            // properties.
            Database.Cfgshenqi dbWeapon = Database.Cfgshenqi.GetByIdAndLevel(weaponInfo[i].m_weaponID, weaponInfo[i].m_weaponLevel);
            if (dbWeapon != null)
            {
                itemName.text = dbWeapon.name;
                itemLevel.text = "Lv:" + dbWeapon.level;
                GameObject newObj = NGUITools.AddChild(listGo, itemGo);
                if (newObj != null)
                {
                    // Rows stack downward 40 units apart, and itemIndex only advances when a copy
                    // was made, so the third row sits at y = -80.
                    newObj.transform.localPosition = new UnityEngine.Vector3(0, (-40 * itemIndex), 0);
                    itemIndex++;
                }
                // The weapon's skill is added only when its skill level is above zero.
                if (weaponInfo[i].m_skillLevel > 0)
                {
                    int skillId = WeaponImproveManager.getSkillIDFromSkillIDs(dbWeapon.skill);
                    skillList.Add(new SkillInfo(skillId, weaponInfo[i].m_skillLevel));
                }
                // The attributes for the given career are merged into one running total across all
                // weapons.
                CombineProps(propInfoList, WeaponImproveManager.GetAttributeByCareer(dbWeapon, (Career)career));
            }
        }
        itemGo.SetActive(false);
        InitWeaponProps(propInfoList);
        InitWeaponSkill(skillList);
    }

    /// <summary>
    /// Merges addProps into props. An entry that matches an existing one on both id and calcType
    /// adds its value to that entry; otherwise it is appended. Example: props holds (id 5, type 0,
    /// 10) and addProps brings (5, 0, 4) and (5, 1, 2); the first becomes 14 and the second is
    /// appended. A null array and null entries are ignored.
    /// </summary>
    void CombineProps(List<TProperty> props, TProperty[] addProps)
    {
        if (addProps == null)
        {
            return;
        }
        for (int i = 0; i < addProps.Length; i++)
        {
            if (addProps[i] != null)
            {
                bool isExist = true;
                for (int j = 0; j < props.Count; j++)
                {
                    if (addProps[i].id == props[j].id && addProps[i].calcType == props[j].calcType)
                    {
                        props[j].value += addProps[i].value;
                        isExist = false;
                        break;
                    }
                }
                if (isExist)
                {
                    props.Add(addProps[i]);
                }
            }
        }
    }

    /// <summary>
    /// Sorts the summed properties by id and looks up each one in CfgbattlePropInfo for its
    /// description and display setting. Rows are listed 40 units apart, and an id with no config
    /// entry gets no row and takes no slot.
    /// </summary>
    void InitWeaponProps(List<TProperty> props)
    {
        GameObject listGo = rootTransform.FindChild("Property/List").gameObject;
        GameObject itemGo = listGo.transform.FindChild("Clone").gameObject;
        UILabel itemName = itemGo.transform.FindChild("Label").GetComponent<UILabel>();
        UILabel itemLevel = itemGo.transform.FindChild("Value").GetComponent<UILabel>();
        itemGo.SetActive(true);
        props.Sort((TProperty a, TProperty b) => { return a.id - b.id; });
        int index = 0;
        for (int i = 0; i < props.Count; i++)
        {
            CfgbattlePropInfo propInfo = Database.CfgbattlePropInfo.Get(props[i].id);
            if (propInfo != null)
            {
                itemName.text = propInfo.desc;
                itemLevel.text = UIData.GetAttributrInfo(propInfo.display, props[i].value, props[i].calcType);
                GameObject newObj = NGUITools.AddChild(listGo, itemGo);
                if (newObj != null)
                {
                    newObj.transform.localPosition = new UnityEngine.Vector3(0, (-40 * index), 0);
                }
                index++;
            }
        }
        itemGo.SetActive(false);
    }

    /// <summary>
    /// Skill icons are laid out left to right, 80 units apart. Each copy keeps its SkillInfo as its
    /// UIEventListener parameter, and the click handler reads it back from the clicked object to
    /// open SkillDetailPanel with that skill's ID and level.
    /// </summary>
    void InitWeaponSkill(List<SkillInfo> skills)
    {
        GameObject listGo = rootTransform.FindChild("Skill/Skill").gameObject;
        GameObject itemGo = listGo.transform.FindChild("Clone").gameObject;
        UISprite itemName = itemGo.GetComponent<UISprite>();
        itemGo.SetActive(true);
        int index = 0;
        for (int i = 0; i < skills.Count; i++)
        {
            Database.Cfgskill skillInfo = Database.Cfgskill.Get(skills[i].id);
            if (skillInfo != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Skill, itemName, skillInfo.SkillIcon.ToString());
                GameObject newObj = NGUITools.AddChild(listGo, itemGo);
                newObj.transform.localPosition = new UnityEngine.Vector3(80 * index, 0, 0);
                UIEventListener eventListener = UIEventListener.Get(newObj);
                eventListener.parameter = skills[i];
                eventListener.onClick = delegate(GameObject go)
                {
                    UIEventListener eventListenerr = go.GetComponent<UIEventListener>();
                    if (eventListenerr != null)
                    {
                        SkillInfo info = eventListenerr.parameter as SkillInfo;
                        if (info != null)
                        {
                            SkillDetailPanel.Open(info.id, "Lv" + info.level, go, info.level);
                        }
                    }
                };
                index++;
            }
        }
        itemGo.SetActive(false);
    }

    /// <summary>
    /// Pairs a skill ID with its level. It is a reference type so the click handler can recover it
    /// from the listener parameter with an as cast.
    /// </summary>
    private class SkillInfo
    {
        public int id;
        public int level;
        public SkillInfo(int id, int level)
        {
            this.id = id;
            this.level = level;
        }
    }
}
