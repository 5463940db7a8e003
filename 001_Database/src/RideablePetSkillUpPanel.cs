/*
 * Lets the player reroll a rideable pet's unlocked skills by spending an item, lock skills to keep
 * them, and then accept the offered replacements. Open reuses or opens the scene and calls
 * SetData, which relies on the widgets cached in OnUIResLoaded. SetData stores the pet id and
 * builds one CSkillUpItem row per skill. Each row reports lock toggles through OnStateChanged, and
 * the panel then recounts locks and recomputes the cost. The cast result comes back through
 * NotifyCast and fills each row's offered replacement. The reply to a replace request comes
 * through NotifyReplace, which reloads the skills from the pet manager.
 */
using Database;
using Locale;
using System;
using System.Collections.Generic;
using Common;
using Network;
using UnityEngine;

//可乘坐的宠物的技能提升界面
class RideablePetSkillUpPanel : UIScene
{
    public static RideablePetSkillUpPanel Open(MountAndPet.MAPNode data)
    {
        RideablePetSkillUpPanel panel = UIManager.Instance.FindUISceneByType<RideablePetSkillUpPanel>(false);
        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<RideablePetSkillUpPanel>("UI/Panel/MountAndPet/RideablePetSkillUpPanel", true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.SetData(data);
        return panel;
    }

    Transform m_replace;
    Transform m_tryUp;
    GoodGrid m_good;
    UILabel m_costNum;
    UISprite m_costItemIcon;
    UISlider m_luckyBar;
    /// <summary>
    /// Number of cost items in the bag. It is refreshed by UpdateCost and compared with m_cost
    /// before a cast is sent.
    /// </summary>
    int m_has;
    /// <summary>
    /// This is replaced in SetupUI by the petskillroll setting.
    /// </summary>
    float m_maxLuck = 500f;
    /// <summary>
    /// Taken from the second entry of the pet_skill setting, then multiplied by a power of two for
    /// each locked skill.
    /// </summary>
    int m_costBase;
    int m_cost;
    int m_itemID;
    /// <summary>
    /// Rows in the same order as the skill list. The list is cleared and refilled on every
    /// UpdateSkills call.
    /// </summary>
    List<CSkillUpItem> m_items = new List<CSkillUpItem>();
    /// <summary>
    /// Number of upable rows that are currently locked, recounted in OnLockStateChanged.
    /// </summary>
    int m_lockNumer;
    ushort m_petID;
    List<Network.Messages.PetSkillBaseInfo> m_skills;

    protected override void OnUIResLoaded()
    {
        // The model camera is closed while this panel is open and reopened in OnPreDestroy.
        UIManager.Instance.CloseCamera(Common.CameraType.Model);

        // Each subscription here is removed in OnPreDestroy. Without that, the signals would keep
        // calling into a destroyed panel.
        Game.Sig.MountAndPet.slot_RecvPetSkillCast += NotifyCast;
        Game.Sig.MountAndPet.slot_RecvPetSkillReplace += NotifyReplace;
        Game.Sig.property.slot_AttributeChange_int += NotifyLucky;

        m_tryUp = rootTransform.FindChild("Anchor/Try");
        m_replace = rootTransform.FindChild("Anchor/Replace");
        m_luckyBar = rootTransform.FindChild("Anchor/Skills/Lucky/Slider").GetComponent<UISlider>();
        m_luckyBar.gameObject.SetActive(false);

        m_costItemIcon = rootTransform.FindChild("Anchor/Cost/Icon").GetComponent<UISprite>();
        m_costNum = rootTransform.FindChild("Anchor/Cost/Num").GetComponent<UILabel>();

        var skillBook = rootTransform.FindChild("Anchor/SkillPool");

        UIEventListener.Get(rootTransform.FindChild("Anchor/Close").gameObject).onClick += OnClose;
        UIEventListener.Get(rootTransform.FindChild("Anchor/Cost/Bg").gameObject).onClick += OnClickItem;
        UIEventListener.Get(skillBook.gameObject).onClick += OnClickSkillPool;
        skillBook.gameObject.SetActive(true);
        rootTransform.FindChild("Anchor/Tip").gameObject.SetActive(false);
        UIEventListener.Get(m_tryUp.gameObject).onClick += OnClickTryUp;
        UIEventListener.Get(m_replace.gameObject).onClick += OnClickReplace;

        // Sets the Replace button's initial state from any cast result the manager already holds,
        // before SetData runs.
        UpdateReplaceState();
    }

    protected override void OnStart()
    {
        base.OnStart();

        if (rootTransform.FindChild("Anchor/Texture"))
        {
            // The load may finish after the panel has closed, so the callback looks the panel up
            // again instead of using this instance. If the panel is found, the texture is added to
            // m_dynaUsedTextures. If it is gone, the texture is unloaded right away.
            TextureLoader.AsyncLoadTexture("Textures/UI/Mount_bak", (o) =>
            {
                var texture = o as Texture2D;
                var panel = UIManager.Instance.FindUISceneByType<RideablePetSkillUpPanel>(false);
                if (panel)
                {
                    panel.m_dynaUsedTextures.Add(texture);
                    var t = panel.rootTransform.FindChild("Anchor/Texture");
                    var uit = t == null ? null : t.GetComponent<UITexture>();
                    if (uit)
                    {
                        uit.mainTexture = texture;
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
            });
        }
    }

    protected override void OnPreDestroy()
    {
        // UIManager.Instance is checked because it may already be gone when the panel is
        // destroyed.
        if (UIManager.Instance != null)
        {
            UIManager.Instance.OpenCamera(Common.CameraType.Model);
        }

        Game.Sig.MountAndPet.slot_RecvPetSkillCast -= NotifyCast;
        Game.Sig.MountAndPet.slot_RecvPetSkillReplace -= NotifyReplace;
        Game.Sig.property.slot_AttributeChange_int -= NotifyLucky;
    }

    void NotifyLucky(PelnoTra.Character owner, RolebaseAttribute attr, int value, bool relativeValue)
    {

    }

    /// <summary>
    /// Shows the new replacements with their effect first, then refreshes the lock count, cost and
    /// Replace button. The loop shows at most one notice: it stops at the first new skill whose
    /// quality reaches the awareofpetskill setting. For example, with a setting of 4 and results of
    /// quality 3 then 5, the notice appears for the second result.
    /// </summary>
    void NotifyCast(Network.Messages.GS2U_PetSkillCastResult msg)
    {
        UpdateReplacement(msg, true);
        OnLockStateChanged(null);
        UpdateReplaceState();

        var limitQuality = Database.Cfgglobalsetup.GetInt("awareofpetskill");
        for (int i = 0; msg != null && msg.m_skillList != null && i < msg.m_skillList.Count; i++)
        {
            var skill_new = CfgpetSkill.Get(msg.m_skillList[i].m_newSkillID);

            if (skill_new != null && skill_new.Quality >= limitQuality)
            {
                ButtonInformation buttonConifrm = new ButtonInformation();
                buttonConifrm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                ButtonInformation buttonConcel = new ButtonInformation();
                buttonConcel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(TextDef.petSillXiNian), buttonConifrm, buttonConcel, 0, MsgPriority.Low, true, true);

                break;
            }
        }

    }

    void NotifyReplace(Network.Messages.PetSkillReplace msg)
    {
        // The list is read back from the manager rather than the message. An unknown pet id leaves
        // the panel with no skills.
        var info = MountAndPet.MAndPManager.Instance.GetInfoByID(m_petID);
        m_skills = info == null ? null : info.SkillList;
        UpdateSkills(m_skills, info == null ? null : info.LockPetSkill); ;
        UpdateReplaceState();
        OnLockStateChanged(null);
    }

    void SetData(MountAndPet.MAPNode data)
    {
        // Null data gives pet id 0 and an empty skill list.
        m_petID = data == null ? (ushort)0 : data.ID;
        this.SetupUI(
            data == null ? null : data.SkillList,
            data == null ? null : data.LockPetSkill
            );
    }

    void SetupUI(
        List<Network.Messages.PetSkillBaseInfo> skills,
        List<ushort> lockAry)
    {
        m_skills = skills;

        // pet_skill holds the cost item id at [0] and the base cost at [1]. If the setting is
        // missing, the previous values are kept.
        var costArray = Cfgglobalsetup.GetIntArray("pet_skill");

        if (costArray != null)
        {
            m_itemID = costArray[0];
            m_costBase = costArray[1];
        }

        m_maxLuck = Cfgglobalsetup.GetFloat("petskillroll");

        var cfgItem = Database.Cfgitem.GetFromDict(m_itemID);

        if (cfgItem != null)
        {
            UIResourPath.SetAllIcon(ResourceType.Item, m_costItemIcon, cfgItem.iconPath.ToString());
        }

        UpdateSkills(m_skills, lockAry);
        // Shows any cast result the manager already holds, without the effect (isFirst is false).
        // This keeps a pending replacement visible when the panel is reopened.
        UpdateReplacement(MountAndPet.MAndPManager.Instance.PetSkillCastResult, false);
        OnLockStateChanged(null);
        UpdateLucky();
    }

    /// <summary>
    /// Rows that are not upable are ignored. Locked upable rows add to m_lockNumer, and the others
    /// add to upable. Try is enabled only when at least one upable row is unlocked. The argument is
    /// not used, so callers pass null.
    /// </summary>
    void OnLockStateChanged(CSkillUpItem item)
    {
        int upable = 0;
        m_lockNumer = 0;

        foreach (var it in m_items)
        {
            if (it.upable)
            {
                if (it.Locked)
                {
                    ++m_lockNumer;
                }
                else
                {
                    ++upable;
                }
            }
        }

        if (m_tryUp)
        {
            var val = upable > 0;

            var spr = m_tryUp.GetComponent<UISprite>();
            if (spr)
            {
                spr.color = val ? Color.white : Color.gray;
            }

            // The button-color component is disabled so its tint does not override the white or
            // gray set here. Turning off the collider is what actually blocks clicks.
            var btnclr = m_tryUp.GetComponent<UIButtonColor>();
            if (btnclr)
            {
                btnclr.enabled = false;
            }
            var bc = m_tryUp.GetComponent<BoxCollider>();

            if (bc)
            {
                bc.enabled = val;
            }
        }

        UpdateCost();
    }

    void UpdateReplaceState()
    {
        if (m_replace)
        {
            var castResult = MountAndPet.MAndPManager.Instance.PetSkillCastResult;
            // Replace becomes clickable only when the stored cast result has at least one entry.
            var canReplace = castResult != null && castResult.m_skillList.Count > 0;

            var spr = m_replace.GetComponent<UISprite>();
            if (spr)
            {
                spr.color = canReplace ? Color.white : Color.gray;
            }

            var btnclr = m_replace.GetComponent<UIButtonColor>();
            if (btnclr)
            {
                btnclr.enabled = false;
            }
            var bc = m_replace.GetComponent<BoxCollider>();

            if (bc)
            {
                bc.enabled = canReplace;
            }
        }
    }
    
    void UpdateCost()
    {
        // With no locks the cost is 1, not the base cost. With n locks it is 2^n times the base.
        // For example, a base of 3 with two locks costs 4 × 3 = 12.
        m_cost = m_lockNumer == 0 ? 1 : (int)Math.Pow(2, m_lockNumer) * m_costBase;

        var item = Goods.BackpackInfoManager.Instance.GetItemCountInBag(m_itemID);

        if (m_costNum)
        {
            UILabelTool.SetMaterial(m_costNum, m_itemID, m_cost);
        }

        m_has = item;
    }

    void UpdateLucky()
    {

    }

    void UpdateSkills(List<Network.Messages.PetSkillBaseInfo> skills,List<ushort> lockAry)
    {
        // Existing grid children are reused as rows, and the first child is the template cloned
        // for any extra skills. Rows left over from a longer list are hidden. Every row shares the
        // same lockAry list, and its Locked setter edits that list in place. Rows start with no
        // replacement shown, and UpdateReplacement fills one in later.
        m_items.Clear();
        var grid = rootTransform.FindChild("Anchor/Skills/List/Grid");
        var table = grid == null ? null : grid.GetComponent<UIGrid>();
        var tempGo = grid == null ? null : grid.GetChild(0);
        var tempGameObj = tempGo == null ? null : tempGo.gameObject;

        if (table != null)
        {
            int j = 0;

            for (int i = 0; skills != null && i < skills.Count; ++i)
            {
                GameObject nextRow = null;

                if (j < grid.childCount)
                {
                    nextRow = grid.GetChild(j).gameObject;
                }
                else
                {
                    nextRow = NGUITools.AddChild(grid.gameObject, tempGameObj);
                }

                nextRow.SetActive(true);
                // The row is named after its unlock flag, not its skill id.
                nextRow.name = skills[i].m_petSkillIsUnlock.ToString();

                var item = nextRow.AddMissingComponent<CSkillUpItem>();

                m_items.Add(item);
                item.LockPetSkill = lockAry;
                item.OnStateChanged = OnLockStateChanged;
                item.Set(skills[i], m_petID);
                item.SetReplacement(null, 0);
                j++;
            }

            for (; j < grid.childCount; ++j)
            {
                grid.GetChild(j).gameObject.SetActive(false);
            }

            var tb = grid.GetComponent<UIGrid>();
            var sv = grid.parent.GetComponent<UIScrollView>();

            // The grid is repositioned and the scroll view reset because the number of active rows
            // may have changed.
            if (tb)
            {
                tb.repositionNow = true;
            }

            if (sv)
            {
                sv.ResetPosition();
            }
        }
    }

    void UpdateReplacement(Network.Messages.GS2U_PetSkillCastResult msg, bool isFirst)
    {
        // A null result leaves the rows as they are. Otherwise every replacement is cleared first,
        // so rows missing from this result show nothing.
        if (msg != null)
        {
            foreach (var it in m_items)
            {
                it.SetReplacement(null, 0);
            }

            for (int i = 0; msg != null && msg.m_skillList != null && i < msg.m_skillList.Count; i++)
            {
                foreach (var it in m_items)
                {
                    // Each entry is matched to the first row whose current skill id equals the old
                    // id. The effect plays only for a fresh server result.
                    if (it.skillID == msg.m_skillList[i].m_oldSkillID)
                    {
                        it.SetReplacement(msg.m_skillList[i].m_newSkillID, msg.m_skillList[i].m_newSkillLevel);
                        if (isFirst)
                        {
                            it.PlayVFX();
                        }
                        break;
                    }
                }
            }
        }
    }

    void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }

    void OnClickSkillPool(GameObject go)
    {
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(TextDef.personality_noPicFunc), null, null, 0, MsgPriority.Low, true, true);
    }

    void OnClickTryUp(GameObject go)
    {
        // If the player has too few items, an item-jump prompt opens (it is given this panel and
        // the pet info panel) and no request is sent.
        if (m_cost > m_has)
        {
            ItemJumpPanel.ItemJump(
                m_itemID,
                new UIPanelName[] { UIPanelName.RideablePetSkillUpPanel, UIPanelName.RidePetInfoPanel }
                );
            return;
        }

        var msg = new Network.Messages.U2GS_PetSkillCast();
        msg.m_petID = m_petID;
        msg.m_skillIDs = new List<ushort>();

        // Only unlocked rows are sent. Rows that are not upable were forced locked in
        // CSkillUpItem.Set, so they are left out as well.
        foreach (var it in m_items)
        {
            if (it.Locked)
            {
                continue;
            }
            msg.m_skillIDs.Add((ushort)it.skillID);
        }

        Networker.Instance.SendMessage(msg);
    }

    void OnClickReplace(GameObject go)
    {
        ReplaceHandle();
    }

    void ReplaceHandle()
    {
        // The replace request carries only the pet id.
        Network.Messages.PetSkillReplace msg = new Network.Messages.PetSkillReplace();
        msg.m_petID = m_petID;
        Networker.Instance.SendMessage(msg);
    }
    void OnClickItem(GameObject go)
    {
        // Shows the item tip for the cost item.
        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(m_itemID, go, false, null, null, null, true);
    }
}

/// <summary>
/// One skill row: the current skill, an optional offered replacement, and a lock toggle that
/// reports back to the panel.
/// </summary>
class CSkillUpItem : MonoBehaviour
{
    #region inner member definition
    public delegate void StateChanged(CSkillUpItem item);
    #endregion

    //ori
    UISprite m_oldIcon;
    UISprite m_oldQuality;
    UILabel m_oldDesc;
    UILabel m_oldLv;
    UILabel m_oldName;
    UILabel m_oldLock;
    UISprite m_lock;
    UISprite m_Mask;

    //new
    Transform m_newTrans;
    UISprite m_newIcon;
    UISprite m_newQuality;
    UILabel m_newDesc;
    UILabel m_newLv;
    UISprite m_newLvSp;
    UILabel m_newName;

    Transform m_replace;
    UISprite m_to;

    /// <summary>
    /// The pet's list of locked skill ids, shared by all rows and changed by the Locked setter.
    /// </summary>
    public List<UInt16> LockPetSkill;
    bool m_blocked;
    /// <summary>
    /// A row counts as upable until Set reads the skill's unlock flag.
    /// </summary>
    bool m_upable = true;

    int m_oriLevel;

    Database.Cfgskill m_ori;
    Database.Cfgskill m_new;

    UInt16 m_petid;
    public StateChanged OnStateChanged;

    PelroTo.VFX.BindVFXContainer m_vfxCont;

    void Awake()
    {
        Transform t;
        t = this.transform.FindChild("Old/Icon/Val");
        m_oldIcon = t == null ? null : t.GetComponent<UISprite>();
        t = this.transform.FindChild("Old/Icon/Quality");
        m_oldQuality = t == null ? null : t.GetComponent<UISprite>();
        t = this.transform.FindChild("Old/Desc");
        m_oldDesc = t == null ? null : t.GetComponent<UILabel>();
        t = this.transform.FindChild("Old/Name");
        m_oldName = t == null ? null : t.GetComponent<UILabel>();
        t = this.transform.FindChild("Old/Lv");
        m_oldLv = t == null ? null : t.GetComponent<UILabel>();
        t = this.transform.FindChild("Old/LockDes");
        m_oldLock = t == null ? null : t.GetComponent<UILabel>();
        m_newTrans = this.transform.FindChild("New");
        t = this.transform.FindChild("New/Icon/Val");
        m_newIcon = t == null ? null : t.GetComponent<UISprite>();
        t = this.transform.FindChild("New/Icon/Quality");
        m_newQuality = t == null ? null : t.GetComponent<UISprite>();
        t = this.transform.FindChild("New/Desc");
        m_newDesc = t == null ? null : t.GetComponent<UILabel>();
        t = this.transform.FindChild("New/Name");
        m_newName = t == null ? null : t.GetComponent<UILabel>();
        t = this.transform.FindChild("New/Lv");
        m_newLv = t == null ? null : t.GetComponent<UILabel>();
        t = this.transform.FindChild("New/Lv/Sprite");
        m_newLvSp = t == null ? null : t.GetComponent<UISprite>();

        t = this.transform.FindChild("To/Lock");
        m_lock = t == null ? null : t.GetComponent<UISprite>();

        if (m_lock)
        {
            UIEventListener.Get(t.gameObject).onClick = OnClickLock;
        }
        // The Mask child must exist, because this lookup has no null check and the Locked setter
        // uses the mask.
        m_Mask = this.transform.FindChild("Mask").GetComponent<UISprite>();

        t = this.transform.FindChild("To/Pic");
        m_to = t == null ? null : t.GetComponent<UISprite>();

        m_replace = this.transform.FindChild("Replace");

        if (m_replace)
        {
            UIEventListener.Get(m_replace.gameObject).onClick = OnClickReplace;
        }

        // Starts with the replacement half hidden.
        SetReplacement(null, 0);
    }

    void OnDestroy()
    {
        if (m_vfxCont != null)
        {
            m_vfxCont.StopAll();
            m_vfxCont = null;
        }
    }

    public bool Locked
    {
        get
        {
            return m_blocked;
        }
        set
        {
            // The setter is ignored unless the row has both a skill config and a lock list, so
            // m_blocked keeps its old value otherwise. The id is removed before it is added back,
            // which keeps a single entry per skill across repeated toggles.
            if (m_ori != null && LockPetSkill != null)
            {
                m_blocked = value;

                if (m_lock)
                {
                    m_lock.spriteName = m_blocked ? "Lock1" : "Arrow_2";
                }

                m_Mask.gameObject.SetActive(m_blocked);
                LockPetSkill.Remove((UInt16)m_ori.SkillID);

                if (m_blocked)
                {
                    LockPetSkill.Add((UInt16)m_ori.SkillID);
                }
            }
        }
    }
    public bool upable { get { return m_upable; } }

    /// <summary>
    /// Returns 0 when the row has no skill config.
    /// </summary>
    public int skillID { get {
        if (m_ori != null)
        {
            return m_ori.SkillID;
        }

        return 0;
    } }

    public void Set(Network.Messages.PetSkillBaseInfo ori, UInt16 petid)
    {
        m_petid = petid;
        // A row is upable only when the server's unlock flag is nonzero.
        m_upable = ori != null && ori.m_petSkillIsUnlock != 0;
        m_ori = ori == null ? null : Database.Cfgskill.Get(ori.m_petSkillId);
        m_oriLevel = ori == null ? 1 : ori.m_petSkillLv;

        //set quality
        if (m_oldQuality)
        {
            int quality = 0;
            // Quality defaults to 0 when the skill has no pet-skill entry.
            var tempskill = Database.CfgpetSkill.Get(skillID);

            if (tempskill != null)
            {
                quality = tempskill.Quality;
            }

            m_oldQuality.color = Goods.GoodsValue.GetColor(quality);
        }

        if (m_oldIcon)
        {
            m_oldIcon.color = m_upable ? Color.white : Color.gray;
            UIResourPath.SetAllIcon(ResourceType.Skill, m_oldIcon, m_ori == null ? "" : m_ori.SkillIcon.ToString());
        }

        if (m_oldDesc)
        {
            if (m_ori != null)
            {
                // ori is not null here, because m_ori is only set from a non-null ori.
                m_oldDesc.text = SkillPanelLogic.NewReplaceString(m_ori.SkillInfo, m_ori.SkillData, ori.m_petSkillLv);
            }
            else
            {
                m_oldDesc.text = "";
            }
        }

        if (m_oldName)
        {
            m_oldName.text = m_ori == null ? "" : m_ori.SkillName;
        }

        if (m_oldLv)
        {
            m_oldLv.color = m_upable ? Color.yellow : Color.gray;
            m_oldLv.text = ori == null ? "1" : ori.m_petSkillLv.ToString();
        }

        if (m_oldLock)
        {
            m_oldLock.gameObject.SetActive(ori != null && ori.m_petSkillIsUnlock == 0);
            // The text first shows the skill index. When the release level is found, it shows
            // starLevel / 2 instead. For example, starLevel 6 displays as 3.
            m_oldLock.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_starLevel_releaseLevel), ori != null ? ori.m_petSkillIndex : 1);
            int starLevel = 0;
            if (ori != null && MountAndPet.MAndPInfoBasePanel.GetPetSkillReleaseLevel(m_petid, ori.m_petSkillIndex, ref starLevel))
                m_oldLock.text=string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_starLevel_releaseLevel), starLevel/2);
        }

        // An upable row is locked only if its skill id is in the lock list. A row that is not
        // upable is always forced locked, which also adds its id to the list and shows the mask.
        if (m_upable)
        {
            var blocked = false;
            if (ori != null && LockPetSkill != null)
            {
                for (int i = 0; i < LockPetSkill.Count; i++)
                {
                    if (LockPetSkill[i] == ori.m_petSkillId)
                    {
                        blocked = true;
                        break;
                    }
                }
            }

            Locked = blocked;
        }
        else
        {
            Locked = true; ;
        }

        if (m_to)
        {
            m_to.color = m_upable ? Color.white : Color.gray;
        }
    }

    public void SetReplacement(int skillID, UInt16 lv)
    {
        SetReplacement(Database.Cfgskill.Get(skillID), lv);
    }

    public void SetReplacement(Database.Cfgskill replace, UInt16 lv)
    {
        // A row that is not upable never shows a replacement, whatever is passed in.
        m_new = m_upable ? replace : null;

        if (m_newTrans)
        {
            m_newTrans.gameObject.SetActive(m_new != null);
        }

        if (m_replace)
        {
            m_replace.gameObject.SetActive(m_new != null);
        }

        // The level label is updated even when the replacement half is hidden.
        if (m_newLv)
        {
            m_newLv.color = Color.yellow;
            m_newLv.text = lv.ToString();
        }

        if (m_new != null)
        {
            if (m_newIcon)
            {
                UIResourPath.SetAllIcon(ResourceType.Skill, m_newIcon, m_new.SkillIcon.ToString());
            }

            if (m_newQuality)
            {
                int quality = 0;
                var tempskill = Database.CfgpetSkill.Get(m_new.SkillID);
                if (tempskill != null)
                {
                    quality = tempskill.Quality;
                }

                m_newQuality.color = Goods.GoodsValue.GetColor(quality);
            }

            if (m_newDesc)
            {
                // A SkillInfo of "0" is treated as empty text.
                m_newDesc.text = SkillPanelLogic.NewReplaceString(m_new.SkillInfo == "0" ? "" : m_new.SkillInfo, m_new.SkillData, lv);
            }

            if (m_newName)
            {
                m_newName.text = m_new.SkillName;
            }
        }
    }

    /// <summary>
    /// The effect container is created once per row. Any running effects are stopped before a new
    /// one is bound to the new-skill icon and played.
    /// </summary>
    public void PlayVFX()
    {
        if (m_vfxCont == null)
        {
            m_vfxCont = new PelroTo.VFX.BindVFXContainer();
        }

        if (m_vfxCont != null)
        {
            m_vfxCont.StopAll();
        }

        m_vfxCont.Bind(this.m_newIcon.transform);

        m_vfxCont.Play(
            MountAndPet.RidePetEquipPanel.EffectPath, true, null,
            layer: PelroTo.LayerUtils.UITop);
    }

    void OnClickLock(GameObject go)
    {
        // Locking is ignored while a replacement is pending or when the row is not upable.
        // Otherwise the lock toggles and the panel is told so it can recount locks and cost.
        if (m_new != null)
        {
            return;
        }

        if (!m_upable)
        {
            return;
        }

        Locked = !Locked;

        if (OnStateChanged != null)
        {
            OnStateChanged(this);
        }
    }
    void OnClickReplace(GameObject go)
    {


    }
}
