/*
 * Shows another player's pet: background, name, level, collection count, rebirth text, fighting
 * force, star rank, stats with rune bonuses, a draggable 3D model, skill icons and equipped items.
 * Data can arrive through SetInfo before the UI resources exist; OnUIResLoaded then replays
 * ComponentStart once they load. ComponentStart fills the pet details only when isActive is true
 * and info is not null. OnUpdate keeps the model visible and looping its idle animation, and
 * Destroy releases the model through EntitySkinManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Locale;
using Network.Messages;
using Database;
using PelroTo;
using Common.CommonHelper;
using MountAndPet;
using Rune;

public class RPPet : UIScene
{

    const string msr_npcBGTexturePath = "Textures/UI/rank_panel";
    private int spacing = 350;
    private int padding = 90;

    #region 是否激活数据
    bool mIsActive;
    LookPetInfo mLookPetInfo;
    int mLevel;
    /// <summary>
    /// Only stores the arguments; nothing is drawn until OnUIResLoaded runs.
    /// </summary>
    public void SetInfo(bool isActive, LookPetInfo info, int level)
    {
        mIsActive = isActive;
        mLookPetInfo = info;
        mLevel = level;
    }

    Transform m_modelParent;
    EntitySkin roleSkinUi;

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        // Skipped while no info has been stored, so a scene opened without SetInfo stays empty.
        if (mLookPetInfo != null)
        {
            ComponentStart(mIsActive, mLookPetInfo, mLevel);
        }
    }

    #endregion
    public void ComponentStart(bool isActive, LookPetInfo info, int level)
    {
        // Star is hidden first and shown again only by AddStarts, which runs only for an active
        // pet with info.
        rootTransform.FindChild("Star").gameObject.SetActive(false);
        InitBgPic();
        if (isActive)
        {
            if (info == null)
            {
                return;
            }
            InitPetInfo(info, level);
        }
    }

    /// <summary>
    /// Parallel arrays indexed by a stat's position in the property list. infoAttType picks the
    /// rune bonus looked up for that stat, and infoShowType is passed to UIData.GetAttributrInfo to
    /// format it.
    /// </summary>
    private int[] infoAttType = new int[] { 18, 35, 31, 33, 26, 28, 40 };
    private int[] infoShowType = new int[] { 0, 3, 0, 0, 0, 0, 1 };

    private Vector3 m_modelPos = Vector3.zero;

    /// <summary>
    /// Runs each frame: it re-activates the model and restarts the idle clip in loop mode whenever
    /// that clip is not playing.
    /// </summary>
    public override void OnUpdate()
    {
        if (roleSkinUi != null && roleSkinUi.root != null)
        {
            roleSkinUi.root.gameObject.SetActive(true);
            Animation anim = roleSkinUi.root.GetComponent<Animation>();
            if (anim != null && !anim.IsPlaying("idle"))
            {
                anim.Play("idle");
                anim.GetComponent<Animation>()["idle"].wrapMode = WrapMode.Loop;
            }
        }
    }


    void InitBgPic()
    {
        // The texture is applied and recorded in m_dynaUsedTextures only while the scene still
        // exists; otherwise it is unloaded at once.
        TextureLoader.AsyncLoadTexture(msr_npcBGTexturePath, (Action<UnityEngine.Object>)delegate(UnityEngine.Object retObject)
        {
            Texture2D retTexture = retObject as Texture2D;
            if (this != null)
            {
                UITexture bgTexture = rootTransform.FindChild("RoleEquipment/BG").GetComponent<UITexture>();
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

    void InitPetInfo(LookPetInfo info, int level)
    {
        Database.Cfgpet petInfo = Database.Cfgpet.Get(info.m_petID);
        // A missing pet config leaves the name blank and skips props, model and skills. Level,
        // collection count, rebirth text, force, stars and equipment are still filled.
        rootTransform.FindChild("RoleName/Name").GetComponent<UILabel>().text = petInfo == null ? "" : petInfo.PetName;
        rootTransform.FindChild("RoleName/Level").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(Locale.TextDef.equip_refining_level), level.ToString());
        rootTransform.FindChild("HaveInfo/HaveNum").GetComponent<UILabel>().text = info.m_petColNum.ToString();
        rootTransform.FindChild("BornTimes").GetComponent<UILabel>().text = MountAndPet.MAndPInfoPanel.GetRebornDes(info.m_petRaw);
        rootTransform.FindChild("BattleValue").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(Locale.TextDef.common_FightingForce) + "：{0}", info.m_petForce);
        // The rune button carries the pet ID as its parameter, and petRaw is kept in a field;
        // OnClickRune uses both.
        UIEventListener evlt = UIEventListener.Get(rootTransform.FindChild("Rune").gameObject);
        evlt.onClick = OnClickRune;
        evlt.parameter = info.m_petID;
        petRaw = info.m_petRaw;
        AddStarts(info.m_petStar);
        if (petInfo != null)
        {
            InitPetProps(info.m_petID, info.m_petPropValues, petInfo.MountSpeed);
            AddModel(petInfo, info.m_petRaw);
            AddTalentSkill(petInfo, info.m_petSkill);
            InitSkll(info.m_petSkill);
        }
        AddEquipment(info.m_equalInfo);
    }

    byte petRaw = 0;

    /// <summary>
    /// 打开或更新符文镶嵌预览面板
    /// </summary>
    private void OnClickRune(GameObject go)
    {
        UIEventListener evlt = UIEventListener.Get(go);
        // If this pet has no runes, a low-priority prompt is shown and nothing else opens.
        if (!Rune.RuneManager.Instance.HasRPRune((ushort)evlt.parameter))
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.rune_noequip), null, null, 0
                                                    , MsgPriority.Low, true, true);
            return;
        }
        // The RPAttribute scene is closed before the rune panel opens with the pet ID and the
        // stored petRaw.
        RPAttribute rpAttr = Common.UIManager.Instance.FindUISceneByType<RPAttribute>(false);
        Common.UIManager.Instance.CloseScene(rpAttr);
        RemotePlayerRunePanel.OpenWithPet((ushort)evlt.parameter,petRaw);
    }

    /// <summary>
    /// Appends mountSpeed to the caller's list, so it becomes the last stat. Entry i goes to the
    /// label child named i under BaseAttribute/Offset, plus the rune bonus for infoAttType[i].
    /// Indexes past the seven entries of infoShowType, or with no such child, are skipped. Example:
    /// with six server values, mountSpeed becomes entry 6 and uses infoAttType[6] and
    /// infoShowType[6].
    /// </summary>
    void InitPetProps(int petId, List<float> props, float mountSpeed)
    {
        if (props != null)
        {
            props.Add(mountSpeed);
            Transform listTrs = rootTransform.FindChild("BaseAttribute/Offset");
            for (int i = 0; i < props.Count; i++)
            {
                Transform tran = listTrs.FindChild(i.ToString());
                if (tran != null && i < infoShowType.Length)
                {
                    float RPPetRuneAtt = RuneManager.Instance.GetRPPetRuneAtt(petId, infoAttType[i]);
                    float value = props[i] + RPPetRuneAtt;
                    string textStr = UIData.GetAttributrInfo(infoShowType[i], value);
                    tran.GetComponent<UILabel>().text = textStr;
                }
            }
        }
    }

    /// <summary>
    /// Each item goes into the slot child named by its config Parts value, with its icon, quality
    /// frame and level text. Items with no config or no matching slot are skipped.
    /// </summary>
    void AddEquipment(List<LookPetEquipInfo> info)
    {
        if (info != null)
        {
            Transform listTrs = rootTransform.FindChild("RoleEquipment/Equipment");
            for (int i = 0; i < info.Count; i++)
            {
                CfgpetEquipment dbInfo = Database.CfgpetEquipment.Get(info[i].m_equipID);
                if (dbInfo != null)
                {
                    Transform tran = listTrs.FindChild(dbInfo.Parts.ToString());
                    if (tran != null)
                    {
                        UIEventListener.Get(tran.gameObject).onClick += OnClick_Cur;
                        //获得icon地址
                        UISprite sprite = tran.FindChild("Icon").GetComponent<UISprite>();
                        UIResourPath.SetAllIcon(ResourceType.Item, sprite, dbInfo.Icon.ToString());
                        UIResourPath.SetQualityBgGrid(tran.FindChild("Quality").GetComponent<UISprite>(), dbInfo.quality);
                        tran.FindChild("Level/Label").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(Locale.TextDef.equip_refining_level), info[i].m_equipLv.ToString());
                    }
                }
            }
        }
    }

    void AddModel(Database.Cfgpet petDb, int reBorn)
    {
        Transform pos = rootTransform.FindChild("RoleEquipment/RolePos");
        // Converts the UI anchor's position into the 3D camera's space so the model lines up with
        // the anchor.
        m_modelPos = Common.CommonHelper.UIHelps.GetPositionFromUICameraTo3DCamera(pos.position);
        m_modelParent = rootTransform.FindChild("RoleEquipment/Role");
        roleSkinUi = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(petDb.PetID, LayerUtils.UIRole);
        Database.Cfgpet dbAvatar = Database.Cfgpet.Get(petDb.PetID);
        // The body model path comes from a second Cfgpet lookup of the same pet ID.
        roleSkinUi.SetSkinPath(SkinComponentsType.Body, dbAvatar.modelPath);

        if (roleSkinUi != null && roleSkinUi.root != null)
        {
            Transform trs = roleSkinUi.root;
            trs.parent = m_modelParent;
            trs.position = m_modelPos;
            // Uniform scale comes from the pet's UIModelScale; the model is turned -140 degrees
            // about Y and moved to the UIRole layer.
            trs.localScale = new Vector3(petDb.UIModelScale, petDb.UIModelScale, petDb.UIModelScale);
            trs.localRotation = Quaternion.Euler(0, -140, 0);

            NGUITools.SetLayer(trs.gameObject, LayerUtils.UIRole);

            MAndPInfoBasePanel.ResetMaterials(trs);
        }

        //模型旋转
        UIEventListener eve = UIEventListener.Get(rootTransform.FindChild("RoleEquipment/Whirl").gameObject);
        // Dragging over Whirl spins the model about Y against the horizontal drag; a 10-unit drag
        // to the right turns it by -10 degrees.
        eve.onDrag = delegate(GameObject go, Vector2 m)
        {
            if (roleSkinUi != null && roleSkinUi.root != null)
            {
                roleSkinUi.root.Rotate(0, -m.x, 0);
            }
        };

    }

    /// <summary>
    /// Adds one entry per positive ID in TalentSkill2, with type 0 and level 1, to the given list,
    /// which InitPetInfo then passes to InitSkll.
    /// </summary>
    void AddTalentSkill(Database.Cfgpet petInfo, List<LookPetSkill> skills)
    {
        if (skills == null)
        {
            skills = new List<LookPetSkill>();
        }
        if (petInfo != null && petInfo.TalentSkill2 != null)
        {
            for (int i = 0, max = petInfo.TalentSkill2.Length; i < max; ++i)
            {
                ushort skillId = (ushort)petInfo.TalentSkill2[i];
                if (skillId > 0)
                {
                    LookPetSkill skill = new LookPetSkill();
                    skill.m_petSkillId = skillId;
                    skill.m_petSkillType = 0;
                    skill.m_petSkillLv = 1;
                    skills.Add(skill);
                }
            }
        }
    }

    void InitSkll(List<LookPetSkill> skills)
    {
        if (skills != null)
        {
            GameObject listGo = rootTransform.FindChild("Skill/Skills").gameObject;
            GameObject itemGo = rootTransform.FindChild("Skill/Clone").gameObject;
            UISprite itemName = itemGo.GetComponent<UISprite>();
            itemGo.SetActive(true);
            int index = 0;
            //先排下序
            skills.Sort((LookPetSkill a, LookPetSkill b) => { return a.m_petSkillType - b.m_petSkillType; });
            for (int i = 0; i < skills.Count; i++)
            {
                Database.Cfgskill skillInfo = Database.Cfgskill.Get(skills[i].m_petSkillId);
                if (skillInfo != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, itemName, skillInfo.SkillIcon.ToString());
                    GameObject newObj = NGUITools.AddChild(listGo, itemGo);
                    // Icons run left to right, 80 units apart, so the third sits at x = 160. Each
                    // copy's listener parameter holds its LookPetSkill, which the click handler
                    // reads back to open SkillDetailPanel.
                    newObj.transform.localPosition = new Vector3(80 * index, 0, 0);
                    UIEventListener listener = UIEventListener.Get(newObj);
                    listener.parameter = skills[i];
                    listener.onClick = delegate(GameObject go)
                    {
                        UIEventListener eventListenerr = go.GetComponent<UIEventListener>();
                        LookPetSkill skillInfoo = eventListenerr.parameter as LookPetSkill;
                        if (eventListenerr != null && skillInfoo != null)
                        {
                            SkillDetailPanel.Open(skillInfoo.m_petSkillId, string.Format(TextManager.GetText_S(Locale.TextDef.equip_refining_level), skillInfoo.m_petSkillLv), go, (int)skillInfoo.m_petSkillLv);
                        }
                    };
                    index++;
                }
            }
            // Resets the scroll view once the icons are added, so it starts at the first icon.
            listGo.GetComponent<UIScrollView>().ResetPosition();
            itemGo.SetActive(false);
        }
    }

    void AddStarts(int num)
    {
        rootTransform.FindChild("Star").gameObject.SetActive(true);
        Transform starRank = rootTransform.FindChild("Star");
        // The star display for num is drawn by MAndPInfoPanel.SetStartUpInfo into the Star
        // transform.
        MAndPInfoPanel.SetStartUpInfo(num, starRank);
    }

    void OnClick_Cur(GameObject go)
    {

    }

    /// <summary>
    /// Needs AddModel to have run, since m_modelParent is set only there.
    /// </summary>
    public void SetModelActive(bool isActive)
    {
        m_modelParent.gameObject.SetActive(isActive);
    }

    public void Destroy()
    {
        // Clearing the field also stops OnUpdate and the drag handler from touching the released
        // model.
        if (roleSkinUi != null)
        {
            EntitySkinManager.Instance.UnLoad(roleSkinUi);
            roleSkinUi = null;
        }
    }
}
