/*
 * Drives the marriage screen, which has three tabs. The first shows the player alone or as a
 * couple. The second upgrades the couple's shared skills with closeness. The third raises the
 * wedding ring's stars and stages with closeness or bag items. OnUIResLoaded looks up every widget
 * by path, reads the ring and skill state from NewMarriageManager and builds the tabs. It then
 * subscribes to three manager events that redraw parts of the screen when the server replies.
 * Button handlers check costs locally and send requests through the manager. OnPreDestroy drops
 * the ring model, the role camera and every subscription made at load time.
 */
using Common;
using Common.CommonHelper;
using Database;
using Game;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using Res;
using System;
using System.Collections.Generic;
using UICommon;
using UnityEngine;
using PelroTo;

/// <summary>
/// Screen for marriage status, marriage skills and ring upgrades. Widget fields are filled in
/// OnUIResLoaded and stay null until then, so no other method may run before it.
/// </summary>
public class NewMarriagePanel : UIScene
{
    /// <summary>
    /// World position for the ring model. InitRingPos converts it from the UI anchor, and the
    /// model's load callback places the model there.
    /// </summary>
    private Vector3 ringPos = Vector3.zero;
    /// <summary>
    /// Texture path for the couple tab's background, loaded through InitBgTexture.
    /// </summary>
    private string bgPath = "Textures/UI/Base_Bg_15";
    private string maleTexture = "Textures/UI/Base_Bg_22";
    private string femaleTexture = "Textures/UI/Base_Bg_21";
    /// <summary>
    /// Texture path shared by the skill tab background and the ring tab background.
    /// </summary>
    private string skillTexture = "Textures/UI/Base_Bg_14";
    /// <summary>
    /// Sprite name for an unlit star in the ring star row. UpdateRingStar first sets every star to
    /// this value, then lights the earned stars with haveStar.
    /// </summary>
    private string noStar = "Heart_Bg";
    private string haveStar = "Heart";

    /// <summary>
    /// Reuses an existing instance by reactivating its GameObject; otherwise it opens the prefab
    /// through UIManager. Either way the caller receives the panel.
    /// </summary>
    public static NewMarriagePanel Open()
    {
        NewMarriagePanel panel = UIManager.Instance.FindUISceneByType<NewMarriagePanel>(false);
        if (null == panel)
        {
            panel = UIManager.Instance.OpenScene<NewMarriagePanel>("UI/Panel/NewMarriagePanel/NewMarriagePanel", true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    /// <summary>
    /// Does nothing when no instance is found, so it can be called whether or not the screen is
    /// open.
    /// </summary>
    public static void Close()
    {
        NewMarriagePanel panel = UIManager.Instance.FindUISceneByType<NewMarriagePanel>(false);
        if (null != panel)
        {
            UIManager.Instance.CloseScene(panel, true);
        }
    }

    /// <summary>
    /// Binds all widgets by fixed hierarchy paths, so a renamed node in the prefab makes the
    /// matching lookup return null. It then wires the click handlers, subscribes to the manager
    /// events and builds the tabs that match the marriage state.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        mTrans = this.rootTransform.Find("Anchor");
        this.close = this.mTrans.Find("couplePanel/ButtonClose").gameObject;
        this.close2 = this.mTrans.Find("ringPanel/ButtonClose").gameObject;
        this.close3 = this.mTrans.Find("skillPanel/ButtonClose").gameObject;
        // All three tabs' close buttons share one delegate that closes the whole scene.
        UIEventListener.Get(this.close).onClick = UIEventListener.Get(this.close2).onClick = UIEventListener.Get(this.close3).onClick = new UIEventListener.VoidDelegate(this.CloseScene);
        this.singlePanel = this.mTrans.Find("couplePanel/right/single").gameObject;
        this.requestMarriageBtn = this.mTrans.Find("couplePanel/right/single/proposeBtn").gameObject;
        UIEventListener.Get(this.requestMarriageBtn).onClick = new UIEventListener.VoidDelegate(this.ClickRequestMarriage);
        this.couplePanel = this.mTrans.Find("couplePanel/right/couple").gameObject;
        this.bgTexture = this.mTrans.Find("couplePanel/background").GetComponent<UITexture>();
        this.singleName = this.mTrans.Find("couplePanel/right/single/name").GetComponent<UILabel>();
        this.singleSex = this.mTrans.Find("couplePanel/right/single/sex").GetComponent<UISprite>();
        this.wifeName = this.mTrans.Find("couplePanel/right/couple/wife/name").GetComponent<UILabel>();
        this.husbandName = this.mTrans.Find("couplePanel/right/couple/husband/name").GetComponent<UILabel>();
        this.sexSprite1 = this.mTrans.Find("couplePanel/right/couple/wife/sex").GetComponent<UISprite>();
        this.sexSprite2 = this.mTrans.Find("couplePanel/right/couple/husband/sex").GetComponent<UISprite>();
        this.marriageTime = this.mTrans.Find("couplePanel/right/couple/proposeTime/value").GetComponent<UILabel>();
        this.handInHandTime = this.mTrans.Find("couplePanel/right/couple/togetherTime/value").GetComponent<UILabel>();
        this.ringToggle = this.mTrans.Find("Option/ring").GetComponent<UIToggle>();
        this.skillToggle = this.mTrans.Find("Option/skill").GetComponent<UIToggle>();
        // The ring and skill toggles share a handler that only prompts the player when they are
        // unmarried; switching between tabs is left to the toggles themselves.
        UIEventListener.Get(this.ringToggle.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickRingAndSkill);
        UIEventListener.Get(this.skillToggle.gameObject).onClick = new UIEventListener.VoidDelegate(this.ClickRingAndSkill);
        this.singleTip = this.mTrans.Find("couplePanel/right/single/tips/tip").GetComponent<UILabel>();
        this.coupleTip = this.mTrans.Find("couplePanel/right/couple/tips/tip").GetComponent<UILabel>();
        this.bgTexture2 = this.mTrans.Find("skillPanel/background").GetComponent<UITexture>();
        this.currentSkillIcon = this.mTrans.Find("skillPanel/right/info/skill/icon").GetComponent<UISprite>();
        this.currentSkillLevel = this.mTrans.Find("skillPanel/right/info/skill/currentLv").GetComponent<UILabel>();
        this.currentSkillName = this.mTrans.Find("skillPanel/right/info/skill/name").GetComponent<UILabel>();
        this.currentSkillMaxLevel = this.mTrans.Find("skillPanel/right/info/skill/maxLv").GetComponent<UILabel>();
        this.currentProgress = this.mTrans.Find("skillPanel/right/info/skill/progress").GetComponent<UIProgressBar>();
        this.currentProgressValue = this.mTrans.Find("skillPanel/right/info/skill/progress/value").GetComponent<UILabel>();
        this.skillBtnTmp = this.mTrans.Find("skillPanel/left/tmp").gameObject;
        this.skillGrid = this.mTrans.Find("skillPanel/left/panel/grid").GetComponent<UIGrid>();
        this.currentSkillEffectGrid = this.mTrans.Find("skillPanel/right/info/desc/effect/panel/grid").GetComponent<UIGrid>();
        this.currentSkillEffectTmp = this.mTrans.Find("skillPanel/right/info/desc/effect/tmp").gameObject;
        this.currentSkillNextLimit = this.mTrans.Find("skillPanel/right/info/desc/levelLimit/desc").GetComponent<UILabel>();
        this.skillUpOneTimeCost = this.mTrans.Find("skillPanel/right/cost/oneTime/count").GetComponent<UILabel>();
        this.allCountInSkillPanel = this.mTrans.Find("skillPanel/right/cost/allCount/count").GetComponent<UILabel>();
        this.skillUpOneTimeBtn = this.mTrans.Find("skillPanel/right/updateBtn").gameObject;
        this.skillUpOneKeyBtn = this.mTrans.Find("skillPanel/right/onekeyUpdateBtn").gameObject;
        // The single-upgrade and one-key-upgrade buttons share ClickSkillUp, which tells them
        // apart by comparing the clicked object with skillUpOneTimeBtn.
        UIEventListener.Get(this.skillUpOneTimeBtn).onClick = new UIEventListener.VoidDelegate(this.ClickSkillUp);
        UIEventListener.Get(this.skillUpOneKeyBtn).onClick = new UIEventListener.VoidDelegate(this.ClickSkillUp);
        this.bgTexture3 = this.mTrans.Find("ringPanel/background").GetComponent<UITexture>();
        this.ringStage = this.mTrans.Find("ringPanel/left/stage/stageValue").GetComponent<UILabel>();
        this.ringStar = this.mTrans.Find("ringPanel/left/stage/star/starValue").GetComponent<UILabel>();
        this.ringName = this.mTrans.Find("ringPanel/left/ringName").GetComponent<UILabel>();
        this.starParent = this.mTrans.Find("ringPanel/left/currentStar/stars");
        // The star row is sized from the number of children under the stars node. The children are
        // expected to be named "0", "1", … in order. With five children, starArr holds five
        // sprites, looked up as "0" through "4".
        this.starArr = new UISprite[this.starParent.childCount];
        for (int jjj = 0; jjj < this.starArr.Length; ++jjj)
        {
            this.starArr[jjj] = starParent.Find(jjj.ToString()).GetComponent<UISprite>();
        }
        this.ringProgress = this.mTrans.Find("ringPanel/left/currentStar/progress").GetComponent<UIProgressBar>();
        this.ringProgressValue = this.mTrans.Find("ringPanel/left/currentStar/progress/value").GetComponent<UILabel>();
        this.ringOneTimeCost = this.mTrans.Find("ringPanel/right/upStar/cost/oneTime/count").GetComponent<UILabel>();
        this.allCountInRingPanel = this.mTrans.Find("ringPanel/right/upStar/cost/allCount/count").GetComponent<UILabel>();
        this.ringOneTimeBtn = this.mTrans.Find("ringPanel/right/upStar/updateBtn").gameObject;
        UIEventListener.Get(this.ringOneTimeBtn).onClick = new UIEventListener.VoidDelegate(this.ClickRingUpStar);
        this.ringOneKeyBtn = this.mTrans.Find("ringPanel/right/upStar/onekeyUpdateBtn").gameObject;
        UIEventListener.Get(this.ringOneKeyBtn).onClick = new UIEventListener.VoidDelegate(this.ClickRingUpStar);
        this.ringUpStarObj = this.mTrans.Find("ringPanel/right/upStar").gameObject;
        this.ringUpStageObj = this.mTrans.Find("ringPanel/right/upStage").gameObject;
        this.ringUpStageBtn = this.mTrans.Find("ringPanel/right/upStage/upStageBtn").gameObject;
        UIEventListener.Get(this.ringUpStageBtn).onClick = new UIEventListener.VoidDelegate(this.ClickRingUpStage);
        this.ringCostTmp = this.mTrans.Find("ringPanel/right/upStage/itemTmp").gameObject;
        this.ringCostGrid = this.mTrans.Find("ringPanel/right/upStage/cost/grid").GetComponent<UIGrid>();
        this.ringPropTmp = this.mTrans.Find("ringPanel/right/props/tmp").gameObject;
        this.ringPropGrid = this.mTrans.Find("ringPanel/right/props/panel/grid").GetComponent<UIGrid>();
        this.leftDesc = this.mTrans.Find("ringPanel/left/des").GetComponent<UILabel>();
        this.rightDesc = this.mTrans.Find("ringPanel/right/props/des").GetComponent<UILabel>();
        this.ringStageLimitLV = this.mTrans.Find("ringPanel/right/upStage/desc").GetComponent<UILabel>();

        this.ringPoint = this.mTrans.Find("ringPanel/left/model/pos");

        this.femaleAndFemale = this.mTrans.Find("couplePanel/left/femaleAndFemale").gameObject;
        this.maleAndMale = this.mTrans.Find("couplePanel/left/maleAndMale").gameObject;
        this.maleAndFemale = this.mTrans.Find("couplePanel/left/maleAndFemale").gameObject;
        this.femaleAndFemale_left = this.mTrans.Find("couplePanel/left/femaleAndFemale/left").GetComponent<UITexture>();
        this.femaleAndFemale_right = this.mTrans.Find("couplePanel/left/femaleAndFemale/right").GetComponent<UITexture>();
        this.maleAndMale_left = this.mTrans.Find("couplePanel/left/maleAndMale/left").GetComponent<UITexture>();
        this.maleAndMale_right = this.mTrans.Find("couplePanel/left/maleAndMale/right").GetComponent<UITexture>();
        this.maleAndFemale_left = this.mTrans.Find("couplePanel/left/maleAndFemale/left").GetComponent<UITexture>();
        this.maleAndFemale_right = this.mTrans.Find("couplePanel/left/maleAndFemale/right").GetComponent<UITexture>();
        this.singleMaleTexture = this.mTrans.Find("couplePanel/left/singleMale").GetComponent<UITexture>();
        this.singleFemaleTexture = this.mTrans.Find("couplePanel/left/singleFemale").GetComponent<UITexture>();
        this.singlePhoto = this.mTrans.Find("couplePanel/right/single/photo").GetComponent<UISprite>();
        this.coupleMyPhoto = this.mTrans.Find("couplePanel/right/couple/husband/photo").GetComponent<UISprite>();
        this.coupleOtherPhoto = this.mTrans.Find("couplePanel/right/couple/wife/photo").GetComponent<UISprite>();

        this.ringRedPoint = this.mTrans.Find("Option/ring/point");
        this.ringUpgradeRedPoint = this.mTrans.Find("ringPanel/right/upStar/updateBtn/point");
        this.ringUpStageRedPoint = this.mTrans.Find("ringPanel/right/upStage/upStageBtn/point");
        this.skillRedPoint = this.mTrans.Find("Option/skill/point");
        this.skillUpgradeRedPoint = this.mTrans.Find("skillPanel/right/updateBtn/point");

        // These three subscriptions are removed in OnPreDestroy. Without that removal, the manager
        // would keep calling into a destroyed panel.
        NewMarriageManager.Instance.onUpdateCloseness += UpdateCloseness;
        NewMarriageManager.Instance.onUpdateCurrentSkill += UpdateCurrentSkill;
        NewMarriageManager.Instance.onUpateRing += UpdateRingPanel;
        // Keeps the panel's own references to the manager's ring and skill state. UpdateRingPanel
        // later refreshes ringInfo from the manager, but skillInfo is read only here.
        this.ringInfo = NewMarriageManager.Instance.ringInfo;
        this.skillInfo = NewMarriageManager.Instance.skillInfo;
        // An empty sync message stands in when no marriage info has arrived yet. Every later m_id
        // and m_closeness read can then go through without a null check, and such an empty message
        // is treated as unmarried.
        if (null == NewMarriageManager.Instance.marrigaeInfo)
        {
            NewMarriageManager.Instance.marrigaeInfo = new GS2U_MarriageBaseInfo_Sync();
        }

        // An m_id of 0 means the player is unmarried. In that case both tab toggles are disabled,
        // and only the couple tab is filled.
        this.ringToggle.enabled = skillToggle.enabled = NewMarriageManager.Instance.marrigaeInfo.m_id != 0;
        InitBgTexture(this.bgPath, this.bgTexture);
        InitBgTexture(this.skillTexture, this.bgTexture2);
        InitBgTexture(this.skillTexture, this.bgTexture3);
        // Turns on the role camera while the panel is open; OnPreDestroy turns it off again.
        UIManager.Instance.OpenCamera(Common.CameraType.RoleCamera);
        InitMarriagePanel();
        // The skill list and ring data only make sense for a married player, so both tabs are
        // built only when m_id is non-zero.
        if (NewMarriageManager.Instance.marrigaeInfo.m_id != 0)
        {
            InitSkillPanel();
            InitRingPanel();
        }

        // Registers for red-point changes, then pulls both current states once so the dots are
        // right from the first frame rather than only after the next change.
        RedPointManager.Instance.AddRedPointUpdateUI(UpdateRedPoint, RedPointType.MarriageRingUpgrade, RedPointType.MarriageSkillUpgrade);
        UpdateRedPoint(RedPointType.MarriageRingUpgrade);
        UpdateRedPoint(RedPointType.MarriageSkillUpgrade);
    }

    /// <summary>
    /// Shows or hides the red dots by scaling them to one or to zero rather than deactivating them.
    /// A ring change drives three dots: the tab, the star button and the stage button. A skill
    /// change drives two dots: the tab and the upgrade button.
    /// </summary>
    private void UpdateRedPoint(RedPointType type)
    {
        switch (type)
        {
            case RedPointType.MarriageRingUpgrade:
                this.ringUpStageRedPoint.localScale = this.ringUpgradeRedPoint.localScale = 
                    this.ringRedPoint.localScale = 
                    RedPointManager.Instance.GetRedPointState(type)? Vector3.one : Vector3.zero;
                break;
            case RedPointType.MarriageSkillUpgrade:
                this.skillRedPoint.localScale = 
                    this.skillUpgradeRedPoint.localScale = RedPointManager.Instance.GetRedPointState(type) ? Vector3.one : Vector3.zero;
                break;           
        }
    }

    /// <summary>
    /// Requests a skill upgrade for the selected skill. It first checks that the current level's
    /// intimacy cost does not exceed the couple's closeness. If it does, the failure sound plays
    /// and a prompt is shown.
    /// </summary>
    private void ClickSkillUp(GameObject obj)
    {
        if (null == this.currentSelectSkill)
        {
            return;
        }
        // The button sounds are played here only when the clicked object carries a UIButtonDefine
        // component.
        bool effectSoundBefore = null != obj.GetComponent<UIButtonDefine>();
        float tmp = 0f;
        // Resolves the skill's current level config from its group id and total exp. The float
        // passed by reference is not used in this method.
        Cfgspouseskill cfgSkill = NewMarriageManager.Instance.GetSkillByGroupIDAndExp((int)this.currentSelectSkill.m_id, ((int)this.currentSelectSkill.m_exp), ref tmp);
        if (cfgSkill.intimacy > NewMarriageManager.Instance.marrigaeInfo.m_closeness)
        {
            if (effectSoundBefore)
            {
                EventSound.play(14);
            }
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.marriage_nointimacy));
            return;
        }

        // The single-upgrade button spends exactly one level's intimacy cost. The one-key button
        // offers all current closeness and leaves it to the server to decide how far to upgrade.
        if (obj == this.skillUpOneTimeBtn)
        {
            NewMarriageManager.Instance.RequestSkillUp((uint)cfgSkill.intimacy, (uint)cfgSkill.group);
        }
        else
        {
            NewMarriageManager.Instance.RequestSkillUp(NewMarriageManager.Instance.marrigaeInfo.m_closeness, (uint)cfgSkill.group);
        }
        if (effectSoundBefore)
        {
            EventSound.play(31);
        }
    }

    /// <summary>
    /// Acts only for an unmarried player, telling them what it takes to open the ring and skill
    /// tabs. For a married player it does nothing.
    /// </summary>
    private void ClickRingAndSkill(GameObject obj)
    {
        if (null == NewMarriageManager.Instance.marrigaeInfo)
        {
            return;
        }

        if (0 == NewMarriageManager.Instance.marrigaeInfo.m_id)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.marriage_opencondition));
            return;
        }
    }
    /// <summary>
    /// Adds one grid button per skill whose config resolves, and skips entries whose config lookup
    /// returns null.
    /// </summary>
    private void InitSkillPanel()
    {
        if (null == this.skillInfo)
        {
            return;
        }
        SkillInfoForMarraige info = null;
        Cfgskill cfgSkillCommon = null;
        Cfgspouseskill cfgSpouseSkill = null;
        for (int i = 0; i < skillInfo.Count; ++i)
        {
            info = this.skillInfo[i];
            float tmp = 0f;
            cfgSpouseSkill = NewMarriageManager.Instance.GetSkillByGroupIDAndExp((int)info.m_id, (int)info.m_exp, ref tmp);
            if (null != cfgSpouseSkill)
            {
                cfgSkillCommon = Cfgskill.Get(cfgSpouseSkill.skillid);
                GameObject skillIcon = NGUITools.AddChild(this.skillGrid.gameObject, this.skillBtnTmp);
                skillIcon.SetActive(true);
                Transform trans = skillIcon.transform;
                // Each button is named by the skill's group id so that UpdateSkillBtn can find it
                // again by name after an upgrade.
                trans.name = info.m_id.ToString();
                trans.Find("icon").GetComponent<UISprite>().spriteName = "Skill_" + cfgSkillCommon.SkillIcon;
                trans.Find("name").GetComponent<UILabel>().text = cfgSpouseSkill.name;
                trans.Find("lv").GetComponent<UILabel>().text = cfgSpouseSkill.skilllevel + TextManager.GetText_S(TextDef.level);
                GameObject btn = trans.Find("Background").gameObject;
                UIEventListener.Get(btn).onClick = new UIEventListener.VoidDelegate(this.ClickSkillBtn);
                // The skill info is stored on the clickable background. ClickSkillBtn and
                // UpdateCurrentSkill read it from, or write it to, that object.
                UICustomDataHolder.Get(btn).data = info;
                // The first entry in the list is selected automatically, which fills the
                // right-hand detail area. If that entry's config fails to resolve, nothing is
                // selected.
                if (0 == i)
                {
                    this.ClickSkillBtn(btn);
                }
            }            
        }
        // Sets repositionNow so the grid lays out the new children itself rather than being
        // repositioned immediately.
        this.skillGrid.repositionNow = true;
        this.allCountInSkillPanel.text = NewMarriageManager.Instance.marrigaeInfo.m_closeness.ToString();
    }

    /// <summary>
    /// Refreshes one grid button in place after an upgrade. The button is found by the name
    /// InitSkillPanel gave it, and if none matches, nothing changes. The stored data is replaced so
    /// that later clicks see the new exp.
    /// </summary>
    private void UpdateSkillBtn(SkillInfoForMarraige skill)
    {
        float tmp = 0f;
        Cfgspouseskill cfgSpouseSkill = NewMarriageManager.Instance.GetSkillByGroupIDAndExp((int)skill.m_id, (int)skill.m_exp, ref tmp);
        Cfgskill cfgSkillCommon = Cfgskill.Get(cfgSpouseSkill.skillid);
        Transform skillIcon = skillGrid.transform.Find(skill.m_id.ToString());
        if (null != skillIcon)
        {
            skillIcon.Find("icon").GetComponent<UISprite>().spriteName = "Skill_" + cfgSkillCommon.SkillIcon;
            UICustomDataHolder.Get(skillIcon.Find("Background").gameObject).data = skill;
            skillIcon.Find("name").GetComponent<UILabel>().text = cfgSpouseSkill.name;
            skillIcon.Find("lv").GetComponent<UILabel>().text = cfgSpouseSkill.skilllevel + TextManager.GetText_S(TextDef.level);
        }
    }

    /// <summary>
    /// Moves the highlight from the old selection to the clicked button. The highlight is the
    /// "select" node under the button's parent. Clicking the already-selected button is ignored.
    /// </summary>
    private void ClickSkillBtn(GameObject obj)
    {
        if (obj == this.currentSelectSkillBtn)
        {
            return;
        }
        if (null != this.currentSelectSkillBtn)
        {
            this.currentSelectSkillBtn.transform.parent.Find("select").gameObject.SetActive(false);
        }
        this.currentSelectSkillBtn = obj;
        this.currentSelectSkillBtn.transform.parent.Find("select").gameObject.SetActive(true);
        this.currentSelectSkill = UICustomDataHolder.Get(obj).data as SkillInfoForMarraige;
        this.UpdateCurrentSelectSkill(this.currentSelectSkill);
    }
    

    /// <summary>
    /// Redraws only the exp bar. UpdateCurrentSkill calls it when exp changed but the level did
    /// not.
    /// </summary>
    private void UpdateExpProgress(SkillInfoForMarraige skill)
    {
        if (skill == null)
        {
            return;
        }
        float tmp = 0f;
        Cfgspouseskill cfgSpouseSkill = NewMarriageManager.Instance.GetSkillByGroupIDAndExp((int)skill.m_id, (int)skill.m_exp, ref tmp);
        Cfgskill cfgSkillCommon = Cfgskill.Get(cfgSpouseSkill.skillid);
        Cfgspouseskill nextSpouseSkill = null;
        // At the group's max level the bar is drawn full and both labels show the E_9 text.
        // Otherwise the bar is the float filled by the lookup divided by the next level's exp. For
        // example, a value of 30 against a next-level exp of 120 gives a bar of 0.25 and the text
        // "30/120".
        if (cfgSpouseSkill.skilllevel == NewMarriageManager.Instance.GetSkillMaxLevel(cfgSpouseSkill.group))
        {
            this.currentProgress.value = 1f;
            this.currentSkillNextLimit.text = this.currentProgressValue.text = TextManager.GetText_S(TextDef.E_9);
        }
        else
        {
            nextSpouseSkill = NewMarriageManager.Instance.GetSkillByGroupIDAndLevel((int)(cfgSpouseSkill.group), cfgSpouseSkill.skilllevel + 1);
            this.currentProgress.value = tmp / nextSpouseSkill.exp;
            this.currentProgressValue.text = tmp + "/" + nextSpouseSkill.exp;
        }
    }

    /// <summary>
    /// Fills the whole right-hand detail area for a skill: icon, level, name, the max-level label,
    /// exp progress, the next level's role-level requirement, effect rows and the cost line.
    /// </summary>
    private void UpdateCurrentSelectSkill(SkillInfoForMarraige skill)
    {
        if (skill == null)
        {
            return;
        }
        float tmp = 0f;
        Cfgspouseskill cfgSpouseSkill = NewMarriageManager.Instance.GetSkillByGroupIDAndExp((int)skill.m_id, (int)skill.m_exp, ref tmp);
        Cfgskill cfgSkillCommon = Cfgskill.Get(cfgSpouseSkill.skillid);
        this.currentSkillIcon.spriteName = "Skill_" + cfgSkillCommon.SkillIcon;
        this.currentSkillLevel.text = cfgSpouseSkill.skilllevel + TextManager.GetText_S(TextDef.level);
        this.currentSkillName.text = cfgSpouseSkill.name; 
        // The max-level label is taken from the manager's ring total level, not from the skill
        // config. UpdateRingPanel writes the same label after each ring change.
        this.currentSkillMaxLevel.text = NewMarriageManager.Instance.GetRingTotalLevel() + TextManager.GetText_S(TextDef.level);
        Cfgspouseskill nextSpouseSkill = null;
        if (cfgSpouseSkill.skilllevel == NewMarriageManager.Instance.GetSkillMaxLevel(cfgSpouseSkill.group))
        {
            this.currentProgress.value = 1f;
            this.currentSkillNextLimit.text = this.currentProgressValue.text = TextManager.GetText_S(TextDef.E_9);
        }
        else
        {
            nextSpouseSkill = NewMarriageManager.Instance.GetSkillByGroupIDAndLevel((int)(cfgSpouseSkill.group), cfgSpouseSkill.skilllevel + 1);
            this.currentProgress.value = tmp / nextSpouseSkill.exp;
            this.currentProgressValue.text = tmp + "/" + nextSpouseSkill.exp;
            string color = null;
            // The next level's role-level requirement is shown in NGUI colour markup. It is red
            // while the player's level is below the requirement and green once it is met. For
            // example, a requirement of 60 at role level 55 shows "[FF0000]60[-]".
            if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) < nextSpouseSkill.level)
            {
                color = "[FF0000]" + nextSpouseSkill.level + "[-]";
            }
            else
            {
                color = "[00FF00]" + nextSpouseSkill.level + "[-]";
            }
            this.currentSkillNextLimit.text = string.Format(TextManager.GetText_S(TextDef.marriage_level), color);
        }
        this.UpdateSkillEffect(cfgSpouseSkill, nextSpouseSkill);
        // Written in the form "cost/closeness". UpdateCloseness later splits this text at '/' and
        // replaces only the part after it.
        this.skillUpOneTimeCost.text = cfgSpouseSkill.intimacy + "/" + NewMarriageManager.Instance.marrigaeInfo.m_closeness;
    }

    /// <summary>
    /// Rebuilds the effect rows for a skill level, one row per property key in the current level's
    /// props for the player's career. When there is a next level, each row also shows that level's
    /// value in green with an arrow. The next level's dictionary is expected to hold every key of
    /// the current one.
    /// </summary>
    private void UpdateSkillEffect(Cfgspouseskill cur, Cfgspouseskill next)
    {
        RolePropertyComponent props = LPersistentData.props;
        int career = props.GetBaseProp<int>(RolebaseAttribute.Career);
        // Unity's Object.Destroy takes effect at the end of the frame. The loop therefore sees a
        // stable child count while the new rows are added in the same frame.
        for (int jjj = 0; jjj < this.currentSkillEffectGrid.transform.childCount; ++jjj)
        {
            UnityEngine.Object.Destroy(this.currentSkillEffectGrid.transform.GetChild(jjj).gameObject);
        }
        Dictionary<int, float[]> curCountDic = cur.GetPropsByCareer();
        Dictionary<int, float[]> nextCountDic = null;
        if (null != next)
        {
            nextCountDic = next.GetPropsByCareer();
        }
        CfgbattlePropInfo info = null;
        UILabel desc = null;            
        UILabel curCount = null;
        UILabel nextCount = null;
        bool hideArrow = false;
        float attributeValue = 0f;       
        foreach (int key in curCountDic.Keys)
        {
            Transform child = NGUITools.AddChild(currentSkillEffectGrid.gameObject, this.currentSkillEffectTmp).transform;
            child.gameObject.SetActive(true);

            desc = child.Find("label").GetComponent<UILabel>();
            curCount = child.Find("cur").GetComponent<UILabel>();
            nextCount = child.Find("next").GetComponent<UILabel>();
            GameObject arrow = child.Find("arrow").gameObject;

            info = (CfgbattlePropInfo.Get(key));
            // The arrow and the green next value appear only when a next level exists, which is
            // not the case at max level.
            hideArrow = null == next;
            arrow.SetActive(!hideArrow);

            desc.text = info.desc + TextManager.GetText_S(TextDef.equip_refining_increase) + ":";
            float.TryParse(this.CalculationBattleValue(info, props.GetBattleProp((AllBattleProp)info.propertyId), props), out attributeValue);
            // The current column shows the first element of the property's value array for this
            // career.
            curCount.text = curCountDic[key][0].ToString();
            
            nextCount.text = "";
            if (null != next)
            {
                // The "0" format drops the decimal part of the next level's value, so 12.6 is
                // shown as "13".
                nextCount.text = "[00FF00]" + nextCountDic[key][0].ToString("0") + "[-]";
            }
        }
        this.currentSkillEffectGrid.repositionNow = true;
    }

    /// <summary>
    /// Handler for the manager's skill event. It stores the new skill state on the selected button
    /// and in currentSelectSkill, so the event's skill is assumed to be the one currently selected.
    /// On a level change, the detail area and the grid button are redrawn; otherwise only the exp
    /// bar is redrawn.
    /// </summary>
    private void UpdateCurrentSkill(bool isUpgradeSkill, SkillInfoForMarraige skill)
    {
        UICustomDataHolder.Get(this.currentSelectSkillBtn).data = skill;
        this.currentSelectSkill = skill;
        if (isUpgradeSkill)
        {
            this.UpdateCurrentSelectSkill(skill);
            this.UpdateSkillBtn(skill);
        }
        else
        {
            this.UpdateExpProgress(skill);
        }
    }

    /// <summary>
    /// Handler for the manager's closeness event. It keeps the cost part of both cost labels and
    /// swaps in the new closeness. For example, "30/120" with a closeness of 150 becomes "30/150".
    /// </summary>
    private void UpdateCloseness(uint closeness)
    {
        this.skillUpOneTimeCost.text = this.skillUpOneTimeCost.text.Split('/')[0] + "/" + closeness;
        this.ringOneTimeCost.text = this.ringOneTimeCost.text.Split('/')[0] + "/" + closeness;
    }

    /// <summary>
    /// Formats a battle property value for display. For the property whose id is 147, the passed
    /// value is ignored and the text comes from CalculationLifeRecovery. A null info yields an
    /// empty string.
    /// </summary>
    private string CalculationBattleValue(CfgbattlePropInfo info, float value, RolePropertyComponent props)
    {
        string str = string.Empty;
        if (null != info)
        {
            if (147 == info.propertyId)
            {
                str = CalculationLifeRecovery(props);
            }
            else
            {
                str = UIData.GetAttributrInfo(info.display, value);
            }
        }
        return str;
    }

    /// <summary>
    /// The value combines three role battle props: HPRecover plus Hppersec multiplied by
    /// PriProp_HP. For example, 10 + 0.01 × 5000 gives 60. It returns an empty string when props is
    /// null.
    /// </summary>
    private string CalculationLifeRecovery(RolePropertyComponent props)
    {
        if (null != props)
        {
            return UIData.GetAttributrInfo(0, props.GetBattleProp(AllBattleProp.PriProp_HPRecover) + props.GetBattleProp(AllBattleProp.Hppersec) * props.GetBattleProp(AllBattleProp.PriProp_HP), false);
        }
        return string.Empty;
    }
    /// <summary>
    /// Builds the ring tab from the stored ring state. The model position is computed first,
    /// because the model's load callback reads ringPos. If no ring info or config is available, the
    /// method stops after that step.
    /// </summary>
    private void InitRingPanel()
    {
        this.InitRingPos();
        if (null == this.ringInfo)
        {
            return;
        }
        Cfgweddingring cfgRing = NewMarriageManager.Instance.GetRingCfg(this.ringInfo.m_topNew, this.ringInfo.m_lvNew);
        if (null == cfgRing)
        {
            return;
        }
        // Both descriptions format the global setup value marriage_ferescale as a percentage. For
        // example, 0.3 is shown as 30.
        this.leftDesc.text = string.Format(TextManager.GetText_S(TextDef.marriage_fereringscale), Cfgglobalsetup.GetFloat("marriage_ferescale") * 100);
        this.rightDesc.text = string.Format(TextManager.GetText_S(TextDef.common_FashionPanel_Message2), Cfgglobalsetup.GetFloat("marriage_ferescale") * 100);
        this.allCountInRingPanel.text = NewMarriageManager.Instance.marrigaeInfo.m_closeness.ToString();


        // Same refresh order as in UpdateRingPanel. UpdateRingCost sets the stage or star
        // section's visibility before UpdateRingProgress, which may hide both sections at the
        // final level.
        this.UpdateRingStar(cfgRing.level, cfgRing.stage);
        this.UpdateRingProps(cfgRing);
        this.UpdateRingCost(cfgRing);
        this.UpdateRingModel(cfgRing);
        this.UpdateRingProgress((int)this.ringInfo.m_expNew, cfgRing);
    }

    /// <summary>
    /// Converts the UI anchor's position into the 3D camera's space. This keeps the ring model,
    /// drawn by another camera, on top of the anchor on screen.
    /// </summary>
    private void InitRingPos()
    {
        ringPos = UIHelps.GetPositionFromUICameraTo3DCamera(ringPoint.position);
    }

    /// <summary>
    /// Unloads the current ring model before starting an asynchronous load of the config's prefab.
    /// If the prefab asset does not exist, the panel is left with no model.
    /// </summary>
    private void UpdateRingModel(Cfgweddingring cfgRing)
    {
        if (null != this.ringModel)
        {
            this.ringModel.parent = null;
            GameAssetsLoader.Unload(ref ringModel);     
        }
        string modelPath = cfgRing.model;
        if (ResourcesUtils.ExistAsset(modelPath, AssetsUtils.m_extPrefab))
        {
            // The load finishes asynchronously; a model that arrives after the panel is gone is
            // released, and one that arrives after another replaces and unloads it.
            ResManager.Instance.LoadAssetsFromPool(modelPath, GameObjectPool.rolePool, (Transform trans, string retPath, object[] arr) =>
            {
                if (trans != null)
                {
                    // Unity's overloaded equality makes a destroyed panel compare equal to null,
                    // so a model that finishes loading after the panel is gone is unloaded and not
                    // kept.
                    if (this == null)
                    {
                        GameAssetsLoader.Unload(trans);
                        return;
                    }
                    if (null != this.ringModel)
                    {
                        this.ringModel.parent = null;
                        GameAssetsLoader.Unload(ref ringModel);
                    }
                    // Parents the model beside the anchor and places it at ringPos. The scale,
                    // rotation and UIRole layer are applied to the model and all its children.
                    trans.parent = this.ringPoint.parent;
                    trans.localScale = new Vector3(100f, 100f, 100f);
                    trans.position = this.ringPos;
                    trans.localRotation = Quaternion.Euler(new Vector3(60f, -170f, -10f));
                    NGUITools.SetLayer(trans.gameObject, LayerUtils.UIRole);
                    this.ringModel = trans;
                }
            });
        }
    }

    /// <summary>
    /// Handler for the manager's ring event. The config is looked up from the message's stage and
    /// level, but exp is read from the manager's refreshed ringInfo. The method also updates the
    /// skill tab's max-level label, which depends on the ring's total level.
    /// </summary>
    private void UpdateRingPanel(GS2U_MarriageRingUp_Sync msg)
    {
        if (null == msg)
        {
            return;
        }
        this.ringInfo = NewMarriageManager.Instance.ringInfo;
        Cfgweddingring cfgRing = NewMarriageManager.Instance.GetRingCfg(msg.m_topNew, msg.m_lvNew);
        if (null == cfgRing)
        {
            return;
        }
        this.UpdateRingStar(cfgRing.level, cfgRing.stage);
        this.UpdateRingProps(cfgRing);
        this.UpdateRingCost(cfgRing);
        this.UpdateRingModel(cfgRing);
        this.UpdateRingProgress((int)this.ringInfo.m_expNew, cfgRing);
        this.currentSkillMaxLevel.text = NewMarriageManager.Instance.GetRingTotalLevel() + TextManager.GetText_S(TextDef.level);
    }

    /// <summary>
    /// Sets the star and stage labels, resets every star to unlit and then lights the first star
    /// sprites. star must not exceed starArr.Length, because each lit star is indexed directly.
    /// </summary>
    private void UpdateRingStar(int star, int stage)
    {
        this.ringStar.text = star.ToString();
        this.ringStage.text = stage.ToString();

        for (int jjj = 0; jjj < this.starArr.Length; ++jjj)
        {
            this.starArr[jjj].spriteName = this.noStar;
        }
        for (int jjj = 0; jjj < star; ++jjj)
        {
            this.starArr[jjj].spriteName = this.haveStar;
        }
    }

    /// <summary>
    /// At the last ring config row, once exp reaches the total exp from the manager, the bar is
    /// full, the E_9 text is shown and both upgrade sections are hidden. Otherwise, the exp of
    /// levels 1 through the current level in this stage is subtracted from the total for as long as
    /// enough exp remains.
    /// </summary>
    private void UpdateRingProgress(int exp, Cfgweddingring cfgRing)
    {
        this.ringName.text = cfgRing.name;
        uint curTotalExp = NewMarriageManager.Instance.GetCurrentTotalExp(cfgRing.stage, cfgRing.level);
        if (cfgRing.id == Cfgweddingring.rowCount && exp >= curTotalExp)
        {
            this.ringProgress.value = 1f;
            this.ringProgressValue.text = TextManager.GetText_S(TextDef.E_9);
            this.ringUpStarObj.SetActive(false);
            this.ringUpStageObj.SetActive(false);
        }
        else
        {
            float leftExp = exp;
            // For example, with a total exp of 250 and levels 1 to 3 each needing 100 at level 3,
            // the loop leaves 150, then 50, and stops at level 3. The bar then reads 50 divided by
            // the current level's exp.
            for (int i = 1; i <= cfgRing.level; i++)
            {
                Cfgweddingring cfgRing2 = NewMarriageManager.Instance.GetRingCfg((uint)cfgRing.stage, (uint)i);
                if (leftExp - cfgRing2.exp < 0)
                {
                    break;
                }
                leftExp -= cfgRing2.exp;
            }
            this.ringProgress.value = leftExp / cfgRing.exp;
            this.ringProgressValue.text = leftExp + "/" + cfgRing.exp;
        }
    }

    /// <summary>
    /// Draws the ring's property rows, and the gain to the next config when the ring is not yet at
    /// the final level. The next config is the first level of the next stage when a stage-up is
    /// due, and otherwise the next level in the same stage.
    /// </summary>
    private void UpdateRingProps(Cfgweddingring cfgRing)
    {
        bool isMax = cfgRing.id == Cfgweddingring.rowCount && this.ringInfo.m_expNew >= cfgRing.exp;
        int[][] propArr = cfgRing.Property;
        int count = 0;
        Transform trans = null;
        CfgbattlePropInfo info = null;
        Cfgweddingring nextCfgRing = null;
        if (!isMax)
        {
            if (NewMarriageManager.Instance.IsRingUpStage((uint)cfgRing.stage, (uint)cfgRing.level, this.ringInfo.m_expNew))
            {
                nextCfgRing = NewMarriageManager.Instance.GetRingCfg((uint)cfgRing.stage + 1, 1);
            }
            else
            {
                nextCfgRing = NewMarriageManager.Instance.GetRingCfg((uint)cfgRing.stage, (uint)cfgRing.level + 1);
            }            
        }

        // Row objects are named by index and reused across refreshes. A missing row is created
        // from the template; an existing one is only reactivated.
        for (int jjj = 0; jjj < propArr.Length; ++jjj)
        {
            int id = propArr[jjj][0];
            count = propArr[jjj][1];
            trans = this.ringPropGrid.transform.Find(jjj.ToString());
            if (null == trans)
            {
                trans = NGUITools.AddChild(this.ringPropGrid.gameObject, this.ringPropTmp).transform;
                trans.name = jjj.ToString();
            }
            trans.gameObject.SetActive(true);
            info = CfgbattlePropInfo.Get(id);
            trans.Find("label").GetComponent<UILabel>().text = info.desc + " " + count;
            Transform nextTrans = trans.Find("next");
            if (!isMax)
            {
                if (null != nextCfgRing)
                {
                    nextTrans.gameObject.SetActive(true);
                    // The gain is the next config's value at the same array position minus the
                    // current value. This expects both configs to list shared properties in the
                    // same order.
                    nextTrans.Find("label").GetComponent<UILabel>().text = (nextCfgRing.Property[jjj][1] - count).ToString();
                }
            }
        }
        int childCount = propArr.Length;
        if (!isMax && null != nextCfgRing)
        {
            int[][] nextPropArr = nextCfgRing.Property;
            int index = 0;
            // Finds properties in the next config whose id matches none in the current list. index
            // only reaches propArr.Length when every comparison missed. Such a property gets a row
            // showing 0 now and its full next value as the gain.
            for (int jjj = 0; jjj < nextPropArr.Length; ++jjj)
            {
                index = 0;
                for (int kkk = 0; kkk < propArr.Length; ++kkk)
                {
                    if (nextPropArr[jjj][0] == propArr[kkk][0])
                    {
                        break;
                    }
                    else if (nextPropArr[jjj][0] != propArr[kkk][0])
                    {
                        index++;
                    }
                }
                if (index == propArr.Length)
                {
                    int id = nextPropArr[jjj][0];
                    count = 0;
                    trans = this.ringPropGrid.transform.Find(index.ToString());
                    if (null == trans)
                    {
                        trans = NGUITools.AddChild(this.ringPropGrid.gameObject, this.ringPropTmp).transform;
                        trans.name = index.ToString();
                    }
                    trans.gameObject.SetActive(true);
                    info = CfgbattlePropInfo.Get(id);
                    trans.Find("label").GetComponent<UILabel>().text = info.desc + " " + count;
                    Transform nextTrans = trans.Find("next");
                    nextTrans.gameObject.SetActive(true);
                    nextTrans.Find("label").GetComponent<UILabel>().text = nextPropArr[jjj][1].ToString();
                    childCount += 1;
                }
            }
        }
        // Hides rows left over from an earlier refresh that had more properties. For example, with
        // four rows in the grid and three to show, row "3" is deactivated.
        if (childCount < this.ringPropGrid.transform.childCount)
        {
            for (int jjj = childCount; jjj < this.ringPropGrid.transform.childCount; ++jjj)
            {
                trans = this.ringPropGrid.transform.Find(jjj.ToString());
                if (null != trans)
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }
        this.ringPropGrid.Reposition();
    }

    /// <summary>
    /// When a stage-up is due, the star section is swapped for the stage section. That section
    /// shows the role-level limit in green when met and red when not, and lists the item cost.
    /// Otherwise the star section shows the intimacy cost in the "cost/closeness" format that
    /// UpdateCloseness relies on.
    /// </summary>
    private void UpdateRingCost(Cfgweddingring cfgRing)
    {

        if (NewMarriageManager.Instance.IsRingUpStage((uint)cfgRing.stage, (uint)cfgRing.level, this.ringInfo.m_expNew))
        {
            this.ringUpStarObj.SetActive(false);
            this.ringUpStageObj.SetActive(true);
            string lv = null;
            if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) >= cfgRing.levelLimit)
            {
                lv = "[00FF00]" + cfgRing.levelLimit + "[-]";
            }
            else
            {
                lv = "[FF0000]" + cfgRing.levelLimit + "[-]";
            }
            this.ringStageLimitLV.text = lv;
            this.UpdateRingUpStageCost(cfgRing);
        }
        else
        {
            this.ringUpStarObj.SetActive(true);
            this.ringUpStageObj.SetActive(false);
            this.ringOneTimeCost.text = cfgRing.intimacy + "/" + NewMarriageManager.Instance.marrigaeInfo.m_closeness;
        }
    }
    

    /// <summary>
    /// Rebuilds the item cost list. Each entry of break_itemID is an [item id, count] pair. The bag
    /// count is shown green when it covers the need, as in "5/3", and red otherwise. Items without
    /// a config still get an empty row.
    /// </summary>
    private void UpdateRingUpStageCost(Cfgweddingring cfgRing)
    {        
        for (int i = 0; i < this.ringCostGrid.transform.childCount; ++i)
        {
            UnityEngine.Object.Destroy(this.ringCostGrid.transform.GetChild(i).gameObject);
        }

        if (null != cfgRing.break_itemID)
        {
            Transform trans = null;
            int id = 0;
            int count = 0;
            int bagCount = 0;
            Cfgitem cfgItem = null;
            for (int i = 0; i < cfgRing.break_itemID.Length; ++i)
            {
                id = cfgRing.break_itemID[i][0];
                count = cfgRing.break_itemID[i][1];
                trans = NGUITools.AddChild(this.ringCostGrid.gameObject, this.ringCostTmp).transform;
                trans.gameObject.SetActive(true);
                cfgItem = Cfgitem.Get(id);
                if (null != cfgItem)
                {
                    bagCount = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(id, Goods.ContainerType.Item_Location_Bag);
                    trans.Find("Num").GetComponent<UILabel>().text = bagCount >= count ? ("[00FF00]" + bagCount + "/" + count + "[-]") : ("[FF0000]" + bagCount + "/" + count + "[-]");

                    UIResourPath.SetAllIcon(ResourceType.Item, trans.Find("Icon").GetComponent<UISprite>(), cfgItem.iconPath.ToString());
                    // The quality background is set only for qualities 0 through 5; any other
                    // value leaves the template's background as it is.
                    if (cfgItem.quality >= 0 && cfgItem.quality <= 5)
                    {
                        UIResourPath.SetQualityBgGrid(trans.Find("QualityBg").GetComponent<UISprite>(), cfgItem.quality);
                    }

                    // The item config is stored on the row so that ClickItem can open its tips
                    // panel.
                    UICustomDataHolder.Get(trans.gameObject).data = cfgItem;
                    UIEventListener.Get(trans.gameObject).onClick = new UIEventListener.VoidDelegate(ClickItem);
                }
            }
            this.ringCostGrid.repositionNow = true;
        }
    }

    private void ClickItem(GameObject obj)
    {
        Cfgitem cfgItem = UICustomDataHolder.Get(obj).data as Cfgitem;
        if (null != cfgItem)
        {
            Singleton<BaseTips>.Instance.TipsPanelShow(cfgItem.id, obj);
        }
    }

    /// <summary>
    /// Requests a star upgrade after checking that closeness covers one level's intimacy cost. The
    /// single button sends exactly that cost; the one-key button offers all current closeness.
    /// </summary>
    private void ClickRingUpStar(GameObject obj)
    {
        if (null == this.ringInfo)
        {
            return;
        }
        bool effectSoundBefore = null != obj.GetComponent<UIButtonDefine>();
        Cfgweddingring cfgRing = NewMarriageManager.Instance.GetRingCfg(this.ringInfo.m_topNew, this.ringInfo.m_lvNew);
        if (null == cfgRing)
        {
            return;
        }
        if (NewMarriageManager.Instance.marrigaeInfo.m_closeness < cfgRing.intimacy)
        {
            if (effectSoundBefore)
            {
                EventSound.play(14);
            }
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.marriage_nointimacy));
            return;
        }

        if (obj == this.ringOneTimeBtn)
        {
            NewMarriageManager.Instance.RequestRingUp((uint)cfgRing.intimacy);
        }
        else
        {
            NewMarriageManager.Instance.RequestRingUp(NewMarriageManager.Instance.marrigaeInfo.m_closeness);
        }
        if (effectSoundBefore)
        {
            EventSound.play(31);
        }
    }

    /// <summary>
    /// Checks every required item against the bag. The first shortfall jumps to that item's source
    /// panel and stops without sending anything. The stage-up request is sent only when every item
    /// is covered, and it passes 0 as the closeness amount.
    /// </summary>
    private void ClickRingUpStage(GameObject obj)
    {
        if (null == this.ringInfo)
        {
            return;
        }
        bool effectSoundBefore = null != obj.GetComponent<UIButtonDefine>();
        Cfgweddingring cfgRing = NewMarriageManager.Instance.GetRingCfg(this.ringInfo.m_topNew, this.ringInfo.m_lvNew);
        if (null == cfgRing)
        {
            return;
        }
        if (null == cfgRing.break_itemID)
        {
            return;
        }

        int id = 0;
        int count = 0;
        for (int i = 0; i < cfgRing.break_itemID.Length; ++i)
        {
            id = cfgRing.break_itemID[i][0];
            count = cfgRing.break_itemID[i][1];
            if (Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(id, Goods.ContainerType.Item_Location_Bag) < count)
            {
                if (effectSoundBefore)
                {
                    EventSound.play(14);
                }
                ItemJumpPanel.ItemJump(id, Common.UIPanelName.NewMarriagePanel);
                return;
            }
        }
        NewMarriageManager.Instance.RequestRingUp(0);
        if (effectSoundBefore)
        {
            EventSound.play(31);
        }
    }

    /// <summary>
    /// Chooses the single layout for an unmarried player, where m_id is 0, and the couple layout
    /// otherwise.
    /// </summary>
    private void InitMarriagePanel()
    {
        if (NewMarriageManager.Instance.marrigaeInfo.m_id == 0)
        {
            this.InitSinglePanel();
        }
        else
        {
            this.InitCouplePanel();
        }
    }

    /// <summary>
    /// Fills the single layout with the player's own name, sex icon and portrait. It hides the
    /// couple part and shows the player's own full-body texture.
    /// </summary>
    private void InitSinglePanel()
    {
        int sex = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
        this.singleTip.text = TextManager.GetText_S(TextDef.marriage_single);
        this.singleName.text = LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);
        this.singleSex.spriteName = PlayerCareer.GetSexIcon(sex);
        this.singlePhoto.spriteName = GetPhotoSpriteName(sex);
        this.singlePhoto.MakePixelPerfect();
        this.couplePanel.SetActive(false);
        this.singlePanel.SetActive(true);
        this.InitSingleTexture();
    }

    /// <summary>
    /// Sex 0 selects the female portrait, and any other value selects the male one.
    /// </summary>
    private string GetPhotoSpriteName(int sex)
    {
        if (sex == 0)
        {
            return "Female_Head";
        }
        return "Male_Head";
    }

    /// <summary>
    /// The local player always goes in the husband slot and the partner in the wife slot, whatever
    /// their sexes. The wedding date is m_weddingDay seconds after GameTime.beginAt. The together
    /// time is the current game time minus m_weddingDay.
    /// </summary>
    private void InitCouplePanel()
    {
        this.coupleTip.text = TextManager.GetText_S(TextDef.characters_countdown1);
        int sex = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
        this.husbandName.text = LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);
        this.wifeName.text = NewMarriageManager.Instance.marrigaeInfo.m_name;
        this.sexSprite2.spriteName = PlayerCareer.GetSexIcon(sex);
        this.sexSprite1.spriteName = PlayerCareer.GetSexIcon(NewMarriageManager.Instance.marrigaeInfo.m_sex);
        this.coupleMyPhoto.spriteName = GetPhotoSpriteName(sex);
        this.coupleMyPhoto.MakePixelPerfect();
        this.coupleOtherPhoto.spriteName = GetPhotoSpriteName(NewMarriageManager.Instance.marrigaeInfo.m_sex);
        this.coupleOtherPhoto.MakePixelPerfect();
        DateTime marriageTime = GameTime.beginAt.AddSeconds(NewMarriageManager.Instance.marrigaeInfo.m_weddingDay);
        uint time = (uint)GameTime.GetCurTime - NewMarriageManager.Instance.marrigaeInfo.m_weddingDay;
        this.handInHandTime.text = GetTogtherTime(time);
        this.marriageTime.text = string.Format(TextManager.GetText_S(TextDef.marriage_marrytime), marriageTime.Year, marriageTime.Month,marriageTime.Day);
        this.couplePanel.SetActive(true);
        this.singlePanel.SetActive(false);
        this.InitCoupleTexture();
    }

    /// <summary>
    /// Partners of different sexes use the mixed pair, with the male texture on the left and the
    /// female texture on the right. Same-sex pairs use the female pair for sex 0 or the male pair
    /// for sex 1. Any other value activates neither pair but still loads the male textures.
    /// </summary>
    private void InitCoupleTexture()
    {
        this.singleMaleTexture.gameObject.SetActive(false);
        this.singleFemaleTexture.gameObject.SetActive(false);
        int sex = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
        if (NewMarriageManager.Instance.marrigaeInfo.m_sex != sex)
        {
            this.maleAndFemale.SetActive(true);
            this.femaleAndFemale.SetActive(false);
            this.maleAndMale.SetActive(false);

            this.InitBgTexture(maleTexture, this.maleAndFemale_left);
            this.InitBgTexture(femaleTexture, this.maleAndFemale_right);
        }
        else
        {
            this.maleAndFemale.SetActive(false);
            this.femaleAndFemale.SetActive(0 == sex);
            this.maleAndMale.SetActive(1 == sex);
            if (0 == sex)
            {
                this.InitBgTexture(femaleTexture, this.femaleAndFemale_left);
                this.InitBgTexture(femaleTexture, this.femaleAndFemale_right);
            }
            else
            {
                this.InitBgTexture(maleTexture, this.maleAndMale_left);
                this.InitBgTexture(maleTexture, this.maleAndMale_right);
            }
        }        
    }

    /// <summary>
    /// Hides all three pair layouts and shows only the single texture that matches the player's
    /// sex, with 0 meaning female.
    /// </summary>
    private void InitSingleTexture()
    {
        this.maleAndFemale.SetActive(false);
        this.femaleAndFemale.SetActive(false);
        this.maleAndMale.SetActive(false);
        if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex) == 0)
        {
            this.singleMaleTexture.gameObject.SetActive(false);
            this.singleFemaleTexture.gameObject.SetActive(true);
            this.InitBgTexture(femaleTexture, this.singleFemaleTexture);
        }
        else
        {
            this.singleMaleTexture.gameObject.SetActive(true);
            this.singleFemaleTexture.gameObject.SetActive(false);
            this.InitBgTexture(maleTexture, this.singleMaleTexture);
        }
    }

    /// <summary>
    /// Splits a span in seconds into whole days, hours and minutes, dropping the leftover seconds.
    /// For example, 90061 seconds gives 1 day, a remainder of 3661, which gives 1 hour, then a
    /// remainder of 61, which gives 1 minute.
    /// </summary>
    private string GetTogtherTime(uint time)
    {
        uint day = time / (60 * 60 * 24);
        time = time % (60 * 60 * 24);
        uint hour = time / (60 * 60);
        time = time % (60 * 60);
        uint min = time / 60;
        return string.Format(TextManager.GetText_S(TextDef.marriage_handtime), day, hour, min);
    }

    /// <summary>
    /// Opens the proposal panel without a preselected ring type.
    /// </summary>
    private void ClickRequestMarriage(GameObject obj)
    {
        ProposePanel.Open(NewMarriageManager.RingType.None);
    }

    /// <summary>
    /// Closing goes through UIManager, which leads to OnPreDestroy for cleanup.
    /// </summary>
    private void CloseScene(GameObject obj)
    {
        UIManager.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// Undoes what OnUIResLoaded and UpdateRingModel set up. It detaches and unloads the ring
    /// model, closes the role camera, and removes the manager and red-point subscriptions. Each
    /// singleton is checked for null first, since the singletons may already be gone.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (null != this.ringModel)
        {
            this.ringModel.parent = null;
            GameAssetsLoader.Unload(ref ringModel);
        }
        if (null != UIManager.Instance)
        {
            UIManager.Instance.CloseCamera(Common.CameraType.RoleCamera);
        }
        if (null != NewMarriageManager.Instance)
        {
            NewMarriageManager.Instance.onUpdateCloseness -= UpdateCloseness;
            NewMarriageManager.Instance.onUpdateCurrentSkill -= UpdateCurrentSkill;
            NewMarriageManager.Instance.onUpateRing -= UpdateRingPanel;
        }

        if (null != RedPointManager.Instance)
        {
            RedPointManager.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, RedPointType.MarriageRingUpgrade, RedPointType.MarriageSkillUpgrade);
        }
    }

    /// <summary>
    /// Loads a texture asynchronously and assigns it when both the widget and the texture exist.
    /// The texture is recorded in m_dynaUsedTextures while the panel is alive. If the panel was
    /// destroyed before the load finished, the texture is unloaded instead.
    /// </summary>
    private void InitBgTexture(string bgPath, UITexture uiTexture)
    {
        NewMarriagePanel tPanel = this;
        TextureLoader.AsyncLoadTexture(bgPath, (UnityEngine.Object retObject) =>
        {
            Texture2D tTexture = retObject as Texture2D;
            if (tPanel != null)
            {               
                if (uiTexture != null && tTexture != null)
                {
                    uiTexture.mainTexture = tTexture;
                }
                m_dynaUsedTextures.Add(tTexture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tTexture);
            }
            // Clears the captured panel reference after the callback has run.
            tPanel = null;
        });
    }

    /// <summary>
    /// The "Anchor" child of the root transform; every widget lookup starts from it.
    /// </summary>
    private Transform mTrans;
    private GameObject close;
    private GameObject close2;
    private GameObject close3;

    /////////marriage setup///////////
    private UIToggle ringToggle;
    private UIToggle skillToggle;
    private GameObject singlePanel;
    private GameObject couplePanel;
    private UITexture bgTexture;
    private UILabel singleName;
    private UISprite singleSex;
    private GameObject requestMarriageBtn;
    private UILabel wifeName;
    private UILabel husbandName;
    private UILabel marriageTime;
    private UILabel handInHandTime;
    private UILabel singleTip;
    private UILabel coupleTip;
    private UISprite sexSprite1;
    private UISprite sexSprite2;
    /////////marriage setup///////////

    /////////skill up///////////
    private UITexture bgTexture2;
    private UISprite currentSkillIcon;
    private UILabel currentSkillLevel;
    private UILabel currentSkillName;
    private UILabel currentSkillMaxLevel;
    private UIProgressBar currentProgress;
    private UILabel currentProgressValue;
    private GameObject skillBtnTmp;
    private UIGrid skillGrid;
    private UIGrid currentSkillEffectGrid;
    private GameObject currentSkillEffectTmp;
    private UILabel currentSkillNextLimit;
    private UILabel skillUpOneTimeCost;
    private UILabel allCountInSkillPanel;
    private GameObject skillUpOneTimeBtn;
    private GameObject skillUpOneKeyBtn;
    /////////skill up///////////

    ////////ring up////////////
    private UITexture bgTexture3;
    private UILabel ringStage;
    private UILabel ringStar;
    private UILabel ringName;
    /// <summary>
    /// Star sprites in child-name order, filled once in OnUIResLoaded; UpdateRingStar relies on
    /// this order.
    /// </summary>
    private UISprite[] starArr;
    private Transform starParent;
    
    private UIProgressBar ringProgress;
    private UILabel ringProgressValue;
    private UILabel ringOneTimeCost;
    private UILabel allCountInRingPanel;
    private GameObject ringOneTimeBtn;
    private GameObject ringOneKeyBtn;
    private GameObject ringUpStarObj;
    private GameObject ringUpStageObj;
    private GameObject ringUpStageBtn;
    private GameObject ringCostTmp;
    private UIGrid ringCostGrid;
    private GameObject ringPropTmp;
    private UIGrid ringPropGrid;
    private UILabel leftDesc;
    private UILabel rightDesc;
    private UILabel ringStageLimitLV;
    /// <summary>
    /// The ring model currently shown, or null. UpdateRingModel replaces it and OnPreDestroy
    /// unloads it.
    /// </summary>
    private Transform ringModel;

    /// <summary>
    /// Anchor node for the ring model. Its world position gives ringPos, and its parent becomes the
    /// model's parent.
    /// </summary>
    private Transform ringPoint;

    /////////single or couple ////////
    private GameObject femaleAndFemale;
    private GameObject maleAndMale;
    private GameObject maleAndFemale;
    private UITexture femaleAndFemale_left;
    private UITexture femaleAndFemale_right;
    private UITexture maleAndMale_left;
    private UITexture maleAndMale_right;
    private UITexture maleAndFemale_left;
    private UITexture maleAndFemale_right;
    private UITexture singleMaleTexture;
    private UITexture singleFemaleTexture;
    private UISprite singlePhoto;
    private UISprite coupleMyPhoto;
    private UISprite coupleOtherPhoto;

    ///////red point/////
    private Transform ringRedPoint;
    private Transform ringUpgradeRedPoint;
    private Transform ringUpStageRedPoint;
    private Transform skillRedPoint;
    private Transform skillUpgradeRedPoint;
    
    /// <summary>
    /// Ring state taken from the manager. Upgrade clicks use m_topNew and m_lvNew to find the
    /// current config, and m_expNew drives progress and the stage-up test.
    /// </summary>
    private GS2U_MarriageRingUp_Sync ringInfo;
    /// <summary>
    /// Skill states taken from the manager when the panel loads; each becomes one button in
    /// skillGrid.
    /// </summary>
    private List<SkillInfoForMarraige> skillInfo;

    /// <summary>
    /// The background object of the selected skill button. ClickSkillBtn uses it to move the
    /// highlight, and UpdateCurrentSkill writes the new skill data to it.
    /// </summary>
    private GameObject currentSelectSkillBtn;
    /// <summary>
    /// The skill shown in the detail area. ClickSkillUp sends upgrades for it and does nothing
    /// while it is null.
    /// </summary>
    private SkillInfoForMarraige currentSelectSkill;
}
