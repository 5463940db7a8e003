/*
 * Lets the player choose which unlocked skill of the current battle pet a skill book item
 * replaces. Open checks that a battle pet exists and has an unlocked skill, reuses or opens the
 * panel, and stores the book's item ID. The rows are drawn when the UI resources load. A row's
 * button shows a confirmation, and confirming sends U2GS_UsePetSkillBook with the pet, the chosen
 * skill and the item, then closes the panel. The selected skill is held in a field between the
 * click and the confirmation.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Locale;
using Common;
using Database;
using Goods;

namespace MountAndPet
{
    public class PetSkillReplacePanel : UIScene
    {
        /// <summary>
        /// Shows a prompt and returns null when there is no battle pet or none of its skills is
        /// unlocked, so callers must handle a null result.
        /// </summary>
        static public PetSkillReplacePanel Open(int itemID)
        {
            MAPNode info = Singleton<MAndPManager>.Instance.CurBattleInfo;
            if(info == null)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.petskillReplaceTip1));
                return null;
            }

            bool hasUnlockSkill = false;
            for (int i = 0; info.SkillList != null && i < info.SkillList.Count; ++i)
            {
                if (info.SkillList[i].m_petSkillIsUnlock != 0)
                {
                    hasUnlockSkill = true;
                    break;
                }
            }
            if (!hasUnlockSkill)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.petskillReplaceTip2));
                return null;
            }

            // An existing instance is only reactivated; otherwise a new scene is opened.
            PetSkillReplacePanel petSkillReplace = UIManager.Instance.FindUISceneByType<PetSkillReplacePanel>(false);
            if (petSkillReplace == null)
            {
                petSkillReplace = UIManager.Instance.OpenScene<PetSkillReplacePanel>("UI/Panel/MountAndPet/PetSkillReplacePanel", true, true);
            }
            else
            {
                petSkillReplace.gameObject.SetActive(true);
            }

            // ItemID is set after opening and is read only when a row button is clicked, so rows
            // drawn during loading do not need it.
            petSkillReplace.ItemID = itemID;
            return petSkillReplace;
        }
        
        protected override void OnUIResLoaded()
        {
            UIEventListener.Get(rootTransform.Find("Offset/ButtonClose").gameObject).onClick = this.OnClose;

            m_list = rootTransform.Find("Offset/List");
            m_node = m_list.Find("0");
            // Template row "0" is hidden; DisplaySkillList finds it by name and reuses it as the
            // first row.
            m_node.gameObject.SetActive(false);

            m_petName = rootTransform.Find("Offset/Name").GetComponent<UILabel>();

            DisplaySkillList();
        }

        protected override void OnPreDestroy()
        {
            // Destroys cloned rows and keeps child 0, the template.
            for (int i = m_list.childCount - 1 ; i > 0; --i)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
        }

        private void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this, true);
        }

        private void OnButtonOP(GameObject go)
        {
            // DisplaySkillList stores the skill on the row, which is the button's parent.
            m_curSelectedSkill = UICustomDataHolder.Get(go.transform.parent.gameObject).data as PetSkillBaseInfo;
            if(m_curSelectedSkill != null && Singleton<MAndPManager>.Instance.CurBattleInfo != null)
            {
                Cfgskill curLearn = Cfgskill.Get(m_curSelectedSkill.m_petSkillId);
                Cfgitem item = Cfgitem.GetFromDict(ItemID);
                if(item != null && curLearn != null)
                {
                    // The book's useParam1 is the skill ID it teaches, and a positive useParam2 is
                    // shown as its level.
                    Cfgskill skill = Cfgskill.Get(item.useParam1);
                    if(skill != null)
                    {
                        ButtonInformation confirmBtn = new ButtonInformation();
                        confirmBtn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                        confirmBtn.buttonFunc = ComfirmOpHandle;

                        ButtonInformation cancelBtn = new ButtonInformation();
                        cancelBtn.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                        cancelBtn.buttonFunc = null;

                        string lvStr = string.Empty;
                        if (item.useParam2 > 0)
                        {
                            lvStr = string.Format("(lv.{0})", item.useParam2);
                        }
                        // Tip arguments are the new skill name, the level text, the pet name, the
                        // replaced skill name and that skill's level.
                        string tip = string.Format(TextManager.GetText_S(TextDef.petskillReplaceComfirm), skill.SkillName, lvStr, Singleton<MAndPManager>.Instance.CurBattleInfo.Name, curLearn.SkillName, m_curSelectedSkill.m_petSkillLv);

                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, tip, confirmBtn, cancelBtn);
                    }
                }
            }
        }

        private void ComfirmOpHandle()
        {
            // The pet and the selection are checked again at confirm time; the panel closes
            // whether or not the message is sent.
            if (m_curSelectedSkill != null && Singleton<MAndPManager>.Instance.CurBattleInfo != null)
            {
                U2GS_UsePetSkillBook msg = new U2GS_UsePetSkillBook();
                msg.m_petID = Singleton<MAndPManager>.Instance.CurBattleInfo.ID;
                msg.m_petSkillId = m_curSelectedSkill.m_petSkillId;
                msg.m_itemid = (ushort)ItemID;
                Networker.Instance.SendMessage(msg);
            }

            OnClose(null);
        }

        private void DisplaySkillList()
        {
            MAPNode info = Singleton<MAndPManager>.Instance.CurBattleInfo;
            if(info == null)
                return;
            
            m_petName.text = string.Format(TextManager.GetText_S(TextDef.petskillReplaceName), info.Name);

            int row = 0;
            float height = m_node.GetComponent<BoxCollider>().size.y;
            // Puts the first row at the top of the clip region: with a clip height of 400 and a
            // row height of 80, firstY is 159 and the next rows sit at 79, -1 and so on.
            float firstY = (m_list.GetComponent<UIPanel>().baseClipRegion.w - height) / 2f - 1;
            for (int i = 0; info != null && i < info.SkillList.Count; ++i)
            {
                PetSkillBaseInfo skill = info.SkillList[i];
                // Locked skills get no row, so row indices stay consecutive.
                if (skill.m_petSkillIsUnlock != 0)
                {
                    Transform node = m_list.Find(row.ToString());
                    if (node == null)
                    {
                        node = Instantiate(m_node.gameObject).transform;
                        node.name = row.ToString();
                        node.parent = m_list;
                        node.localScale = Vector3.one;
                    }
                    node.localPosition = new Vector3(m_node.localPosition.x, firstY - height * row, 0f);
                    node.gameObject.SetActive(true);

                    int quality = 0;
                    // Quality defaults to 0 when the skill has no pet skill entry; it sets the
                    // icon background colour.
                    CfgpetSkill pskill = CfgpetSkill.Get(skill.m_petSkillId);
                    if (pskill != null)
                    {
                        quality = pskill.Quality;
                    }

                    node.Find("Level").GetComponent<UILabel>().text = skill.m_petSkillLv.ToString();
                    node.Find("IconBack").GetComponent<UISprite>().color = GoodsValue.GetColor(quality);
                    Cfgskill horseSkill = Cfgskill.Get(skill.m_petSkillId);
                    if (horseSkill != null)
                    {
                        UIResourPath.SetAllIcon(ResourceType.Skill, node.Find("Icon").GetComponent<UISprite>(), horseSkill.SkillIcon.ToString());
                        node.Find("Name").GetComponent<UILabel>().text = horseSkill.SkillName;
                        // A SkillInfo of "0" is treated as no description.
                        node.Find("Des").GetComponent<UILabel>().text = SkillPanelLogic.NewReplaceString(horseSkill.SkillInfo == "0" ? "" : horseSkill.SkillInfo, horseSkill.SkillData, skill.m_petSkillLv);
                    }
                    UIEventListener.Get(node.Find("ButtonOp").gameObject).onClick = this.OnButtonOP;

                    UICustomDataHolder.Get(node.gameObject).data = skill;

                    ++row;
                }
            }
        }

        private UILabel m_petName;
        private Transform m_list;
        private Transform m_node;
        
        /// <summary>
        /// Item ID of the skill book, set by Open.
        /// </summary>
        public int ItemID;
        /// <summary>
        /// Skill of the row whose button was last clicked, used when the confirmation is accepted.
        /// </summary>
        private PetSkillBaseInfo m_curSelectedSkill;
    }
}
