/*
 * Drives an NGUI pet skill panel. OnUpdatePet is the entry point: on its first call it subscribes
 * UpdateSkill to MAndPManager's OnUpdatePetSkill event and builds one button per skill, each named
 * by its source index. A skill is selected by clicking its button or by a horizontal drag on the
 * drag area or on a skill button. The selection stores the button and its index, and ShowSkill
 * fills the name, descriptions, conditions, cost and the unlock or upgrade button from the skill
 * and upgrade config tables. CheckConditionLimit and CheckCost both write to the shared labels and
 * buttons and also return whether their requirement is met, and ShowSkill combines the two
 * results. Awake must run before OnUpdatePet, because every other method uses the child references
 * it caches.
 */
using System;
using System.Collections.Generic;

using Common;
using Locale;
using UICommon;
using UnityEngine;
using Network.Messages;
using System.Linq;


namespace MountAndPet
{
    public class MAndPSkillPanel : MonoBehaviour
    {
        /// <summary>
        /// Guards the one-time event subscription and button build in OnUpdatePet.
        /// </summary>
        public bool isAddUpdateSkill = false;
        /// <summary>
        /// Pet currently shown. OnUpdatePet and UpdateSkill replace it, and ShowSkill, the
        /// condition checks and the request handlers read it.
        /// </summary>
        MAPNode m_data = null;
        Transform m_list = null,
                  m_node = null;
        /// <summary>
        /// Local Y of the template row, used as the top of the list layout in OnUpdateListAll.
        /// </summary>
        float m_firstNodeY = 0.0f;
        Transform m_updateButton = null;
        GameObject skillBtnTmp = null;
        UIGrid skillBtns = null;
        UILabel skillName = null, skillName2 = null, skillTip = null , currentDesc = null, nextDesc = null;
        GameObject conditions = null;
        UILabel conditionLabel = null;
        UIGrid conditionGrid = null;
        UILabel lvCondition = null;
        GameObject starCondition = null;
        Transform stars = null;
        UILabel starLabel = null;
        UILabel rebornCondition = null;
        GameObject unlockBtn = null, upgradeBtn = null;
        GameObject cost = null;
        UISprite itemIcon = null;
        GameObject piece = null;
        UISprite moneyIcon = null;
        UILabel itemCount = null;
        UIProgressBar itemProgress = null;
        UILabel moneyCount = null, moneyName = null;
        /// <summary>
        /// Skill button currently highlighted. Its UICustomDataHolder data is the PetSkillBaseInfo
        /// that ShowSkill, UpdateSkill and the unlock and upgrade handlers read.
        /// </summary>
        GameObject currentSelectSkill = null;
        /// <summary>
        /// Index parsed from the selected button's name. BtnOnPress steps one up or down from it.
        /// </summary>
        int skillIndex = 0;

        GameObject dragBtn = null;
        GameObject itemObj = null, moneyObj = null;
        GameObject nextInfoObj = null;
        /// <summary>
        /// Last direction recorded by BtnOnDrag. BtnOnPress consumes it and resets it to none on
        /// release.
        /// </summary>
        DirectionType directType = DirectionType.none;
        enum DirectionType
        {
            none,
            left,
            right,
        }

        /// <summary>
        /// Only the first call builds buttons. Later calls refresh the selected skill through
        /// UpdateSkill and leave the existing button row as it is.
        /// </summary>
        public void OnUpdatePet(MAPNode info)
        {
            m_data = info;
            if (!isAddUpdateSkill)
            {
                isAddUpdateSkill = true;
                Singleton<MAndPManager>.Instance.OnUpdatePetSkill += UpdateSkill;
                InitSkillBtns(m_data);
            }
            else
            {
                UpdateSkill(m_data);
            }
        }

        /// <summary>
        /// Caches child references by hierarchy path, so each Find relies on the prefab having that
        /// path. The listeners wired here stay for the panel's lifetime.
        /// </summary>
        void Awake()
        {
            m_list = transform.Find("List");
            m_node = transform.Find("List/0");
            // m_node serves both as the row template and as the row named "0" in OnUpdateListAll.
            m_firstNodeY = m_node.localPosition.y;

            m_updateButton = transform.Find("Update");
            UIEventListener.Get(m_updateButton.gameObject).onClick += OnButtonUpdate;


            skillBtnTmp = transform.Find("skillBtnTmp").gameObject;
            skillBtns = transform.Find("skillBtns").GetComponent<UIGrid>();
            skillName = transform.Find("infos/name").GetComponent<UILabel>();
            skillName2 = transform.Find("infos/next/name").GetComponent<UILabel>();

            skillTip = transform.Find("infos/tip").GetComponent<UILabel>();
            currentDesc = transform.Find("infos/currentDesc").GetComponent<UILabel>();
            nextDesc = transform.Find("infos/next/nextDesc").GetComponent<UILabel>();
            conditions = transform.Find("conditions").gameObject;
            conditionLabel = transform.Find("conditions/conditionLabel").GetComponent<UILabel>();
            conditionGrid = transform.Find("conditions/grid").GetComponent<UIGrid>();
            lvCondition = transform.Find("conditions/grid/lvCondition").GetComponent<UILabel>();
            starCondition = transform.Find("conditions/grid/starCondition").gameObject;
            starLabel = transform.Find("conditions/grid/starCondition/starLv").GetComponent<UILabel>();
            rebornCondition = transform.Find("conditions/grid/rebornCondition").GetComponent<UILabel>();
            stars = transform.Find("conditions/grid/starCondition/Star");
            unlockBtn = transform.Find("unlockBtn").gameObject;
            upgradeBtn = transform.Find("upgradeBtn").gameObject;
            cost = transform.Find("cost").gameObject;
            itemIcon = transform.Find("cost/item/Icon").GetComponent<UISprite>();
            piece = transform.Find("cost/item/piece").gameObject;
            moneyIcon = transform.Find("cost/money/Icon").GetComponent<UISprite>();
            itemCount = transform.Find("cost/item/count").GetComponent<UILabel>();
            itemProgress = transform.Find("cost/item/process").GetComponent<UIProgressBar>();
            moneyCount = transform.Find("cost/money/count").GetComponent<UILabel>();
            moneyName = transform.Find("cost/money/name").GetComponent<UILabel>();

            dragBtn = transform.Find("dragBtn").gameObject;
            UIEventListener.Get(dragBtn).onDrag = BtnOnDrag;
            UIEventListener.Get(dragBtn).onPress = BtnOnPress;

            itemObj = transform.Find("cost/item").gameObject;
            moneyObj = transform.Find("cost/money").gameObject;

            UIEventListener.Get(upgradeBtn).onClick = ClickUpgradeSkill;
            UIEventListener.Get(unlockBtn).onClick = ClickUnlockSkill;
            nextInfoObj = transform.Find("infos/next").gameObject;
        }

        /// <summary>
        /// Only deltas beyond 0.5 on x set a direction; a smaller delta leaves the previous
        /// direction in place. The value is acted on only when the press is released.
        /// </summary>
        void BtnOnDrag(GameObject obj, Vector2 v)
        {
            if (v.x > 0.5)
            {
                directType = DirectionType.right;
            }
            else if (v.x < -0.5)
            {
                directType = DirectionType.left;
            }
        }

        /// <summary>
        /// On release, a right drag steps to the previous index and a left drag to the next. For
        /// example, with skillIndex 2 a right drag selects button "1"; with skillIndex 0 it returns
        /// without a change.
        /// </summary>
        void BtnOnPress(GameObject obj, bool isPressed)
        {
            if (!isPressed)
            {
                Transform objs = null;
                int nextIndex = 0;
                if (directType == DirectionType.right)
                {
                    directType = DirectionType.none;
                    nextIndex = skillIndex - 1;
                    if (nextIndex < 0)
                    {
                        return;
                    }
                }
                else if (directType == DirectionType.left)
                {
                    directType = DirectionType.none;
                    nextIndex = skillIndex + 1;
                    // The upper bound follows the same source InitSkillBtns used: the server skill
                    // list when present, otherwise the config base skills.
                    int maxLength = m_data.SkillList != null ? m_data.SkillList.Count : Database.Cfgpet.Get(m_data.ID).BaseSkill.Length;
                    if (nextIndex >= maxLength)
                    {
                        return;
                    }
                }
                // Buttons are named by source index, and an index whose skill config was missing
                // has no button. Find can therefore return null, and the step is then dropped.
                objs = skillBtns.transform.Find(nextIndex.ToString());
                if (objs != null)
                {
                    ClickSkillBtn(objs.gameObject);
                }
            }
        }

        /// <summary>
        /// Rebuilds the button row from the pet's server skill list, or from the config BaseSkill
        /// ids when that list is null, then auto-selects index 0. It does nothing when the pet has
        /// no config.
        /// </summary>
        void InitSkillBtns(MAPNode info)
        {
            Database.Cfgpet cfgData = Database.Cfgpet.Get(info.ID);
            if (cfgData == null)
            {
                return;
            }
            // Destroy takes effect at the end of the frame, so childCount and GetChild stay stable
            // while this loop runs.
            for (int i = 0; i < skillBtns.transform.childCount; i++)
            {
                GameObject.Destroy(skillBtns.transform.GetChild(i).gameObject);
            }
            Transform tmp = null;
            Database.Cfgskill cfg = null;
            if (info.SkillList != null)
            {
                for (int i = 0; i < info.SkillList.Count; ++i)
                {
                    cfg = Database.Cfgskill.Get(info.SkillList[i].m_petSkillId);
                    if (cfg != null)
                    {
                        // The button is named by loop index i, not by a running count, so names
                        // keep matching list positions when a config entry is skipped.
                        tmp = NGUITools.AddChild(skillBtns.gameObject, skillBtnTmp).transform;
                        tmp.name = i.ToString();
                        tmp.gameObject.SetActive(true);
                        UICustomDataHolder.Get(tmp.gameObject).data = info.SkillList[i];
                        UIEventListener.Get(tmp.gameObject).onClick = ClickSkillBtn;
                        UIEventListener.Get(tmp.gameObject).onDrag = BtnOnDrag;
                        UIEventListener.Get(tmp.gameObject).onPress = BtnOnPress;
                        UIResourPath.SetAllIcon(ResourceType.Skill, tmp.Find("selected/Icon").GetComponent<UISprite>(), cfg.SkillIcon.ToString());
                        UIResourPath.SetAllIcon(ResourceType.Skill, tmp.Find("normal/Icon").GetComponent<UISprite>(), cfg.SkillIcon.ToString());
                        // Only the entry at index 0 is auto-selected. If that entry's config is
                        // missing, no button starts selected.
                        if (i == 0)
                        {
                            ClickSkillBtn(tmp.gameObject);
                        }

                    }
                }
            }
            else
            {
                int[] skills = cfgData.BaseSkill;
                for (int i = 0; i < skills.Length; ++i)
                {
                    cfg = Database.Cfgskill.Get(skills[i]);
                    if (cfg != null)
                    {
                        tmp = NGUITools.AddChild(skillBtns.gameObject, skillBtnTmp).transform;
                        tmp.name = i.ToString();
                        tmp.gameObject.SetActive(true);
                        // Config-only skills get a fresh info object carrying only the skill id.
                        PetSkillBaseInfo petSkill = new PetSkillBaseInfo();
                        petSkill.m_petSkillId = (ushort)cfg.SkillID;
                        UICustomDataHolder.Get(tmp.gameObject).data = petSkill;
                        UIEventListener.Get(tmp.gameObject).onClick = ClickSkillBtn;
                        UIEventListener.Get(tmp.gameObject).onDrag = BtnOnDrag;
                        UIEventListener.Get(tmp.gameObject).onPress = BtnOnPress;
                        UIResourPath.SetAllIcon(ResourceType.Skill, tmp.Find("selected/Icon").GetComponent<UISprite>(), cfg.SkillIcon.ToString());
                        UIResourPath.SetAllIcon(ResourceType.Skill, tmp.Find("normal/Icon").GetComponent<UISprite>(), cfg.SkillIcon.ToString());
                        if (i == 0)
                        {
                            ClickSkillBtn(tmp.gameObject);
                        }

                    }
                }
            }
            // Asks UIGrid to lay out the new children on its next update.
            skillBtns.repositionNow = true;
        }

        /// <summary>
        /// Re-clicking the selected button is ignored. The highlight moves by toggling the normal
        /// and selected children of the old and new buttons, which stays correct only while each
        /// button has exactly one of the two active.
        /// </summary>
        void ClickSkillBtn(GameObject obj)
        {
            if (currentSelectSkill == obj)
            {
                return;
            }
            skillIndex = int.Parse(obj.name);
            GameObject normalBtn = null;
            if (currentSelectSkill != null)
            {
                normalBtn = currentSelectSkill.transform.Find("normal").gameObject;
                GameObject selectedBtn = currentSelectSkill.transform.Find("selected").gameObject;
                normalBtn.SetActive(!normalBtn.activeSelf);
                selectedBtn.SetActive(!selectedBtn.activeSelf);
            }
            currentSelectSkill = obj;
            normalBtn = currentSelectSkill.transform.Find("normal").gameObject;
            GameObject selectedBtn1 = currentSelectSkill.transform.Find("selected").gameObject;
            normalBtn.SetActive(!normalBtn.activeSelf);
            selectedBtn1.SetActive(!selectedBtn1.activeSelf);

            // The PetSkillBaseInfo in the data holder drives ShowSkill. A button without one
            // changes the highlight but not the details.
            PetSkillBaseInfo skill = UICustomDataHolder.Get(obj).data as PetSkillBaseInfo;
            UICustomDataHolder.Get(currentSelectSkill).data = skill;
            if (skill != null)
            {
                ShowSkill(skill);
            }
        }

        /// <summary>
        /// Subscribed to the manager's skill update event in OnUpdatePet. It finds the entry in the
        /// new list whose id equals the selected skill's id, stores that entry on the selected
        /// button so later clicks and requests see fresh data, and redraws. It does nothing when
        /// the list is null, nothing is selected, or the id is absent.
        /// </summary>
        void UpdateSkill(MAPNode info)
        {
            m_data = info;
            List<PetSkillBaseInfo> skillList = m_data.SkillList;
            if (skillList == null)
            {
                return;
            }
            PetSkillBaseInfo skill = null;
            if (currentSelectSkill != null)
            {
                skill = UICustomDataHolder.Get(currentSelectSkill).data as PetSkillBaseInfo;
            }
            if (skill == null)
            {
                return;
            }
            for (int i = 0; i < skillList.Count; ++i)
            {
                if (skill.m_petSkillId == skillList[i].m_petSkillId)
                {
                    if (currentSelectSkill != null)
                    {
                        UICustomDataHolder.Get(currentSelectSkill).data = skillList[i];
                        // The child scan reaches the selected button itself, so both writes land
                        // on the same data holder, and either path ends in one ShowSkill call.
                        for (int j = 0; j < skillBtns.transform.childCount; j++)
                        {
                            if (skillBtns.transform.GetChild(j).gameObject == currentSelectSkill)
                            {
                                UICustomDataHolder.Get(skillBtns.transform.GetChild(j).gameObject).data = skillList[i];
                                ShowSkill(skillList[i]);
                                return;
                            }
                        }
                        ShowSkill(skillList[i]);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the skill in one of three modes. A pet that is not IsLight gets a read-only view
        /// with costs, conditions and buttons hidden. A locked skill whose config Unnormal is not 1
        /// gets unlock mode, checked against the current level's row. Every other skill gets
        /// upgrade mode, checked against the next level's row.
        /// </summary>
        void ShowSkill(PetSkillBaseInfo skill)
        {
            Database.Cfgskill cfgSkill = Database.Cfgskill.Get(skill.m_petSkillId);
            if (cfgSkill == null)
            {
                return;
            }
            // The lookup level is the stored level when the pet IsLight and that level is nonzero,
            // otherwise 1. For example, level 3 reads upgrade rows 3 and 4.
            int skillLevel = m_data.IsLight && skill.m_petSkillLv != 0 ? skill.m_petSkillLv : 1;
            Database.Cfgpet_skills_upgrading cfgBaseSkill = Database.Cfgpet_skills_upgrading.GetPetSkillGradeByIDAndLv(skill.m_petSkillId, skillLevel);
            //如果没有下个等级的数据，那就是满级的了
            Database.Cfgpet_skills_upgrading cfgNextSkill = Database.Cfgpet_skills_upgrading.GetPetSkillGradeByIDAndLv(skill.m_petSkillId, skillLevel + 1);

            // Without a row for the current level nothing is redrawn, so the labels keep the
            // previous skill's text.
            if (cfgBaseSkill == null)
            {
                return;
            }

            skillName2.text = skillName.text = cfgSkill.SkillName;
            bool isUnlock = skill.m_petSkillIsUnlock == 1;
            bool isFullLevel = cfgNextSkill == null;

            currentDesc.text = cfgBaseSkill.des;
            // Reset here because full-level upgrade mode hides it and no other branch turns it
            // back on.
            nextInfoObj.SetActive(true);
            if (!m_data.IsLight)
            {
                skillTip.text = "";
                nextDesc.text = "";
                cost.SetActive(false);
                conditions.SetActive(false);
                unlockBtn.SetActive(false);
                upgradeBtn.SetActive(false);
            }
            else
            {
                if (!isUnlock && cfgSkill.Unnormal != 1)
                {
                    //解锁
                    upgradeBtn.SetActive(false);
                    unlockBtn.SetActive(true);
                    conditionLabel.text = TextManager.GetText_S(TextDef.pet_skill_1);
                    skillTip.text = TextManager.GetText_S(TextDef.pet_skill_2);
                    nextDesc.text = "";
                    bool conditionMet = CheckConditionLimit(skill, cfgBaseSkill);
                    bool flagCost = CheckCost(cfgBaseSkill);
                    // Conditions and cost are exclusive: the list of unmet conditions shows until
                    // all are met, then the cost replaces it. CheckCost runs before SetBtnState,
                    // so SetBtnState decides the final color and collider of the unlock button.
                    conditions.SetActive(!conditionMet);
                    cost.SetActive(conditionMet);
                    if (conditionMet && flagCost)
                    {
                        SetBtnState(unlockBtn, true, conditionMet);
                    }
                    else
                    {
                        SetBtnState(unlockBtn, false, conditionMet);
                    }

                }
                else
                {
                    //升级
                    upgradeBtn.SetActive(false);
                    unlockBtn.SetActive(false);
                    conditionLabel.text = TextManager.GetText_S(TextDef.pet_skill_3);
                    // Shows the stored level, not the lookup level, so a stored level of 0 prints
                    // as 0.
                    skillTip.text = skill.m_petSkillLv + TextManager.GetText_S(TextDef.level);
                    if (isFullLevel)
                    {
                        nextInfoObj.SetActive(false);
                        nextDesc.text = TextManager.GetText_S(TextDef.pet_skill_4);
                        cost.SetActive(false);
                        conditions.SetActive(false);
                        skillTip.text += TextManager.GetText_S(TextDef.pet_skill_level_full);
                    }
                    else
                    {
                        upgradeBtn.SetActive(true);
                        nextDesc.text = cfgNextSkill.des;
                        if (cfgNextSkill != null)
                        {
                            bool conditionMet = CheckConditionLimit(skill, cfgNextSkill);
                            bool flagCost = CheckCost(cfgNextSkill);
                            conditions.SetActive(!conditionMet);
                            cost.SetActive(conditionMet);
                            // The button is shown only when the conditions are met, and enabled
                            // only when the cost is also covered.
                            SetBtnState(upgradeBtn, conditionMet & flagCost, conditionMet);
                        }

                    }
                }
            }
        }
        #region 条件检测
        /// <summary>
        /// Each configured requirement (value above 0) is shown and adds one to fulfill; each met
        /// requirement subtracts it again and is colored green with an NGUI color tag, while unmet
        /// ones are red. Returns true when every shown requirement is met, including when none is
        /// configured. Example: level limit 30, reborn limit 2, no star limit, player level 35, pet
        /// reborn 1: fulfill goes 1, 0, 1, so the result is false.
        /// </summary>
        bool CheckConditionLimit(PetSkillBaseInfo info, Database.Cfgpet_skills_upgrading upgrade)
        {
            var lvLimit = upgrade.level_limit;
            var starLimit = upgrade.star_limit;
            var rebornLimit = upgrade.reborn_limit;
            var fulfill = 0;
            string str;
            str = string.Empty;
            if (lvLimit > 0)
            {
                ++fulfill;
                str = string.Format(TextManager.GetText_S(TextDef.pet_skill_5), lvLimit);
                lvCondition.gameObject.SetActive(true);
                // The level compared is the player role's base Level, not the pet's.
                if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) >= lvLimit)
                {
                    lvCondition.text = "[00FF02FF]" + str + "[-]";
                    --fulfill;
                }
                else
                {
                    lvCondition.text = "[FF0000FF]" + str + "[-]";
                }
            }
            else
            {
                //此时该条件未激活
                lvCondition.gameObject.SetActive(false);
            }
            if (starLimit > 0)
            {
                ++fulfill;
                str = TextManager.GetText_S(TextDef.pet_skill_6);
                starCondition.SetActive(true);
                // Passes the star limit and the star container to MAndPInfoPanel.SetStartUpInfo.
                MAndPInfoPanel.SetStartUpInfo(starLimit, stars);
                if (m_data.Star >= starLimit)
                {
                    starLabel.text = "[00FF02FF]" + str + "[-]";
                    --fulfill;
                }
                else
                {
                    starLabel.text = "[FF0000FF]" + str + "[-]";
                }
            }
            else
            {
                starCondition.SetActive(false);
            }
            if (rebornLimit > 0)
            {
                ++fulfill;
                str = string.Format(TextManager.GetText_S(TextDef.pet_skill_7), " " + rebornLimit);
                rebornCondition.gameObject.SetActive(true);
                if (m_data.reBorn >= rebornLimit)
                {
                    rebornCondition.text = "[00FF02FF]" + str + "[-]";
                    --fulfill;
                }
                else
                {
                    rebornCondition.text = "[FF0000FF]" + str + "[-]";
                }
            }
            else
            {
                //此时该条件未激活
                rebornCondition.gameObject.SetActive(false);
            }

            // Repositioned now, because rows were just turned on or off.
            conditionGrid.Reposition();

            return fulfill == 0;
        }

        /// <summary>
        /// Opens the item tip for the Goods.GoodsInfoBase that CheckCost stored on the clicked
        /// icon.
        /// </summary>
        void ClickItem(GameObject obj)
        {
            Goods.GoodsInfoBase info = (UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase);
            if (info != null)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow((int)info.m_id, obj);
            }
        }
        /// <summary>
        /// Reads item_cost and coin_cost as id-then-count pairs; an empty array means no
        /// requirement of that kind, with id and need 0. Fills the item row with owned and needed
        /// counts plus a fill ratio (3 owned of 5 needed shows "3/5" and 0.6). Fills the money row,
        /// and hides a row when its item config or money type is absent. Returns true when both
        /// owned counts reach their needs.
        /// </summary>
        bool CheckCost(Database.Cfgpet_skills_upgrading upgrade)
        {
            int itemCost = (upgrade.item_cost.Length == 0 ? 0 : upgrade.item_cost[0]);
            int needItemCount = (upgrade.item_cost.Length == 0 ? 0 : upgrade.item_cost[1]);
            int moneyType = (upgrade.coin_cost.Length == 0 ? 0 : upgrade.coin_cost[0]);
            int needMoneyCount = (upgrade.coin_cost.Length == 0 ? 0 : upgrade.coin_cost[1]);
            int myItemCount = Goods.BackpackInfoManager.GetItemNum(0, itemCost);
            bool isItemCountFulFill = myItemCount >= needItemCount;
            Database.Cfgitem itemData = Database.Cfgitem.Get(itemCost);
            if (itemData != null)
            {
                itemObj.SetActive(true);
                itemCount.text = myItemCount + "/" + needItemCount;
                itemProgress.value = (float)myItemCount / (float)needItemCount;
                UIResourPath.SetAllIcon(ResourceType.Item, itemIcon, itemData.iconPath.ToString());
                piece.SetActive(itemData.itemType == 28);
                Goods.ItemInfo tmpInfo = new Goods.ItemInfo();
                tmpInfo.m_id = (uint)itemData.id;
                tmpInfo.m_count = (uint)needItemCount;
                // Stores the needed item on the icon so ClickItem can show its tip. The click
                // handler is assigned, not added, so repeated calls do not stack handlers.
                UICustomDataHolder.Get(itemIcon.gameObject).data = tmpInfo;
                UIEventListener.Get(itemIcon.gameObject).onClick = ClickItem;
            }
            else
            {
                itemObj.SetActive(false);
            }

            int playerMoneyCount = RoleDefine.GetCoinNumByWealthyUseType(moneyType);
            bool isMoneyCountFulfill = playerMoneyCount >= needMoneyCount;
            if (moneyType != 0)
            {
                moneyObj.SetActive(true);
                // The money label shows the needed amount first, then the owned amount.
                moneyCount.text = needMoneyCount + "/" + playerMoneyCount;
                moneyName.text = RoleDefine.GetNameOfWealthyUseType(moneyType) + ":";
                UIResourPath.SetAllSprite(ResourceType.Public, moneyIcon, UIResourPath.GetMoneyIcon(moneyType));
            }
            else
            {
                moneyObj.SetActive(false);
            }

            // Both buttons are greyed and disabled here from the cost alone. The SetBtnState call
            // that follows in ShowSkill then sets the final state of the button in use.
            unlockBtn.GetComponent<UISprite>().color = isItemCountFulFill && isMoneyCountFulfill ? Color.white : Color.grey;
            unlockBtn.GetComponent<BoxCollider>().enabled = isItemCountFulFill && isMoneyCountFulfill;
            upgradeBtn.GetComponent<UISprite>().color = isItemCountFulFill && isMoneyCountFulfill ? Color.white : Color.grey;
            upgradeBtn.GetComponent<BoxCollider>().enabled = isItemCountFulFill && isMoneyCountFulfill;

            return myItemCount >= needItemCount && playerMoneyCount >= needMoneyCount;
        }

        /// <summary>
        /// condition decides visibility; canClick decides white versus grey and whether the
        /// collider takes clicks, so a grey button ignores taps.
        /// </summary>
        void SetBtnState(GameObject btn, bool canClick, bool condition)
        {
            if (condition)
            {
                btn.SetActive(true);
                btn.GetComponent<UISprite>().color = canClick ? Color.white : Color.grey;
                btn.GetComponent<BoxCollider>().enabled = canClick;
            }
            else
            {
                btn.SetActive(false);
            }
        }
        #endregion
        /// <summary>
        /// Sends the request for the selected skill on the current pet with 2 as the first
        /// argument. Nothing on the panel changes here; the redraw comes through UpdateSkill when
        /// the manager's event fires.
        /// </summary>
        void ClickUpgradeSkill(GameObject obj)
        {
            if (currentSelectSkill == null)
            {
                return;
            }
            PetSkillBaseInfo skill = UICustomDataHolder.Get(currentSelectSkill).data as PetSkillBaseInfo;
            if (skill == null)
            {
                return;
            }
            Singleton<MAndPManager>.Instance.RequestPetSkill(2, m_data.ID, skill.m_petSkillId);
        }

        /// <summary>
        /// Same as the upgrade request, but with 1 as the first argument.
        /// </summary>
        void ClickUnlockSkill(GameObject obj)
        {
            if (currentSelectSkill == null)
            {
                return;
            }
            PetSkillBaseInfo skill = UICustomDataHolder.Get(currentSelectSkill).data as PetSkillBaseInfo;
            if (skill == null)
            {
                return;
            }
            Singleton<MAndPManager>.Instance.RequestPetSkill(1, m_data.ID, skill.m_petSkillId);
        }
        /// <summary>
        /// Unsubscribes only while the manager singleton still exists. It then destroys list rows
        /// from the last one down to index 1, leaving the child at index 0.
        /// </summary>
        void OnDestroy()
        {
            if (Singleton<MAndPManager>.Instance != null)
            {
                Singleton<MAndPManager>.Instance.OnUpdatePetSkill -= UpdateSkill;
            }

            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Lays out one row per entry of data.SkillList under m_list, reusing the child named by
        /// the running index and cloning m_node when that child is missing. A null data leaves no
        /// rows shown.
        /// </summary>
        void OnUpdateListAll(MAPNode data)
        {
            int nListIndex = 0;
            // The template is hidden first. The row named "0" is m_node itself, which the loop
            // turns back on when there is at least one skill.
            m_node.gameObject.SetActive(false);
            BoxCollider collider = m_node.GetComponent<BoxCollider>();
            for (int index = 0; data != null && index < data.SkillList.Count; ++index)
            {
                PetSkillBaseInfo skill = data.SkillList[index];
                Database.Cfgskill baseData = Database.Cfgskill.Get(skill.m_petSkillId);
                Transform node = m_list.Find(nListIndex.ToString());
                if (node == null)
                {
                    node = (Transform)GameObject.Instantiate(m_node.gameObject).transform;
                    node.name = nListIndex.ToString();
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                }
                // Rows stack downward by the template's collider height. With m_firstNodeY 100 and
                // height 80, the row at index 2 sits at y -60.
                node.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - collider.size.y * nListIndex, 0.0f);
                node.gameObject.SetActive(true);

                Transform Lock = node.Find("Lock");
                UILabel LockDes = node.Find("LockDes").GetComponent<UILabel>();
                UISprite mask = node.Find("mask").GetComponent<UISprite>();
                // The lock icon, mask and text appear only for skills that are not unlocked and
                // have an index above 0, so index 0 rows never show as locked.
                Lock.gameObject.SetActive(skill.m_petSkillIsUnlock == 0 && skill.m_petSkillIndex > 0);
                mask.gameObject.SetActive(skill.m_petSkillIsUnlock == 0 && skill.m_petSkillIndex > 0);
                LockDes.text = string.Format(TextManager.GetText_S(TextDef.pet_starLevel_releaseLevel), skill.m_petSkillIndex);
                int value = 0;
                // The text first shows the raw index. When GetPetSkillReleaseLevel reports a
                // value, that value divided by 2 replaces it, using integer division, so 7 shows
                // as 3.
                if (MAndPInfoBasePanel.GetPetSkillReleaseLevel(data.ID, skill.m_petSkillIndex, ref value))
                {
                    LockDes.text = string.Format(TextManager.GetText_S(TextDef.pet_starLevel_releaseLevel), value / 2);
                }
                LockDes.gameObject.SetActive(skill.m_petSkillIsUnlock == 0 && skill.m_petSkillIndex > 0);

                Lock.localPosition = new Vector3(-115.0f, Lock.localPosition.y, 0.0f);

                int quality = 0;
                Database.CfgpetSkill cfgData = Database.CfgpetSkill.Get(skill.m_petSkillId);
                if (cfgData != null)
                {
                    quality = cfgData.Quality;
                }
                // Quality 0 is used when no pet skill config exists.
                node.Find("IconBack").GetComponent<UISprite>().color = Goods.GoodsValue.GetColor(quality);

                UILabel level = node.Find("Level").GetComponent<UILabel>();
                level.text = skill.m_petSkillLv.ToString();
                // The level label is hidden at level 0.
                level.gameObject.SetActive(skill.m_petSkillLv != 0);
                UILabel Type = node.Find("Type").GetComponent<UILabel>();
                Type.gameObject.SetActive(true);
                // Index 0 gets the pet_talent text; any other index gets pet_owerAdd.
                Type.text = skill.m_petSkillIndex == 0 ? TextManager.GetText_S(TextDef.pet_talent) : TextManager.GetText_S(TextDef.pet_owerAdd);

                Database.Cfgskill cfgSkill = Database.Cfgskill.Get(skill.m_petSkillId);
                if (cfgSkill != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, node.Find("Icon").GetComponent<UISprite>(), cfgSkill.SkillIcon.ToString());
                    node.Find("Name").GetComponent<UILabel>().text = cfgSkill.SkillName;
                    // A SkillInfo of "0" is treated as no description.
                    node.Find("Des").GetComponent<UILabel>().text = SkillPanelLogic.NewReplaceString(cfgSkill.SkillInfo == "0" ? "":cfgSkill.SkillInfo, cfgSkill.SkillData, skill.m_petSkillLv, 0, false);
                }

                nListIndex++;
            }
            // Removes surplus rows from the end, always keeping the child at index 0. With 5
            // children and 3 skills, children 4 and 3 are destroyed.
            for (int index = m_list.childCount - 1, count = Math.Max(nListIndex, 1); index >= count; --index)
            {
                GameObject.Destroy(m_list.GetChild(index).gameObject);
            }
            // The scroll view snaps back to its start after the rows change.
            m_list.GetComponent<UIScrollView>().ResetPosition();
        }

        /// <summary>
        /// Opens RideablePetSkillUpPanel for the current pet.
        /// </summary>
        void OnButtonUpdate(GameObject go)
        {
            RideablePetSkillUpPanel.Open(m_data);
        }
    }
}
