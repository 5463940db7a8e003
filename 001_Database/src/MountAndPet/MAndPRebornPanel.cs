/*
 * Shows the result of a pet rebirth: a staged reveal of title, tips, before-and-after stat rows
 * and the material for the next rebirth, plus a model the player can rotate. Open stores the pet
 * in the static m_data before the prefab loads, because OnUIResLoaded reads it; ContinuReborn
 * swaps in another pet, refills the rows and replays the reveal. DisplayAttribute builds the rows
 * under List, with row 0 for growth and rows 1..n for stats with a positive value, computing
 * before-values at reBorn - 1 and after-values at reBorn. It keeps that stat set in mCurAry so
 * UpdateNext can rewrite the same rows from server data. OnUp checks cooldown, maximum level,
 * level limit and material, then sends U2GS_RawPet.
 */
using System;
using System.Collections.Generic;
using Database;
using Common;
using UnityEngine;
using System.Collections;
using Network.Messages;

using Network;
using Goods;
using PelroTo;
using MountAndPet;



namespace MountAndPet
{
    public class MAndPRebornPanel : UIScene
    {
        private Dictionary<int, UISprite> m_petOrgin = new Dictionary<int, UISprite>();
        private Dictionary<int, UISprite> m_petOptimed = new Dictionary<int, UISprite>();

        private string m_updateStr = string.Empty;
        /// <summary>
        /// Texture slot arrays filled in OnUIResLoaded; InitTexture applies one loaded texture to
        /// every slot of the array it receives.
        /// </summary>
        private UITexture[] tittleBg = new UITexture[2];
        private UITexture[] lightBg = new UITexture[1];
        private UITexture[] bg = new UITexture[4];
        private UITexture[] labelBg = new UITexture[1];

        string tittleBgPath = "Textures/UI/BaseFrame_TittleBg_1";
        string lightBgPath = "Textures/UI/BaseFrame_BgLight_1";
        string bgPath = "Textures/UI/BaseFrame_getItemBg";

        /// <summary>
        /// Current stats shown in rows 1..n, in row order after sorting by key and dropping unknown
        /// or non-positive entries; UpdateNext walks it to find the rows again.
        /// </summary>
        List<PropsDefine> mCurAry;

        UILabel m_stuffValue;
        UISprite m_stuffIcon;

        Transform m_model;
        /// <summary>
        /// Static so Open can set it before the instance exists; OnPreDestroy resets it to null.
        /// </summary>
        public static MAPNode m_data;
        int m_unlockSkill;

        PelroTo.EntitySkin m_roleSkinUi;

        Transform m_list;
        Transform m_node;
        /// <summary>
        /// Y of the template row; row k is placed at this value minus k times the template's
        /// collider height.
        /// </summary>
        float m_firstNodeY;
        UISprite m_back;
        UILabel m_buttonUpdateLabel;
        UILabel rebornCount;
        int m_stuffNumber; //需要的幻化符
        int m_stuffNumberAll; //背包剩余幻化符
        /// <summary>
        /// Zero means no material is configured for the next rebirth, which hides both the upgrade
        /// button and the material display.
        /// </summary>
        int m_stuffID;
        GameObject okBtn; //确定按钮
        GameObject propsObj;
        GameObject buttonsObj;
        GameObject tittleObj;
        GameObject tipsObj;
        UILabel tips1;
        UILabel tips2;
        GameObject buttonUp;
        GameObject stuff;



        /// <summary>
        /// The pet is stored before OpenScene because OnUIResLoaded on a new instance reads m_data.
        /// </summary>
        public static MAndPRebornPanel Open(MAPNode info)
        {
            m_data = info;
            MAndPRebornPanel scene = UIManager.Instance.FindUISceneByType<MAndPRebornPanel>(false);

            if (scene == null)
            {
                scene = UIManager.Instance.OpenScene<MAndPRebornPanel>("UI/Panel/MountAndPet/RidePetRebornPanel", true, true);
            }
            else
            {
                scene.gameObject.SetActive(true);
            }
            return scene;
        }

        /// <summary>
        /// Reuses the open panel for another pet: the rows are refilled first, then the four
        /// sections are hidden so the coroutine started by ShowPanel reveals them again from the
        /// start.
        /// </summary>
        public void ContinuReborn(MAPNode info)
        {
            m_data = info;
            DisplayAttribute();
            HideTips();
            ShowPanel();
        }

        protected override void OnUIResLoaded()
        {
            // The model is shown on this panel, so the ride-pet panel's model is hidden when this
            // one loads.
            var ridePetPanel = UIManager.Instance.FindUISceneByType<RidePetPanel>(false);
            if (ridePetPanel != null)
            {
                ridePetPanel.ShowModel(false);
            }

            labelBg[0] = rootTransform.Find("Anchor/Offset/tittle/label").GetComponent<UITexture>();
            tittleBg[0] = rootTransform.Find("Anchor/Offset/tittle/tittleBgLeft").GetComponent<UITexture>();
            tittleBg[1] = rootTransform.Find("Anchor/Offset/tittle/tittleBgRight").GetComponent<UITexture>();
            lightBg[0] = rootTransform.Find("Anchor/Offset/tittle/lightBg").GetComponent<UITexture>();
            bg[0] = rootTransform.Find("Anchor/Offset/bg/upBgLeft").GetComponent<UITexture>();
            bg[1] = rootTransform.Find("Anchor/Offset/bg/upBgRight").GetComponent<UITexture>();
            bg[2] = rootTransform.Find("Anchor/Offset/bg/downBgLeft").GetComponent<UITexture>();
            bg[3] = rootTransform.Find("Anchor/Offset/bg/downBgRight").GetComponent<UITexture>();
            // The label art loads asynchronously and is applied in InitTexture's callback.
            InitTexture("Textures/UI/PetSign_ZhuanSheng", labelBg);

            stuff = rootTransform.Find("Anchor/Offset/buttons/Stuff").gameObject;
            buttonUp = rootTransform.Find("Anchor/Offset/buttons/ButtonUp").gameObject;
            // Handlers are assigned with =, which replaces any earlier onClick or onDrag on these
            // objects instead of adding to it.
            UIEventListener.Get(buttonUp).onClick = OnUp;
            UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonClose").gameObject).onClick = OnClose;
            UIEventListener.Get(rootTransform.Find("Anchor/Offset/Preview/Drag").gameObject).onDrag = OnDragWhirl;
            m_model = rootTransform.Find("Anchor/Offset/Preview/Role");
            m_list = rootTransform.Find("Anchor/Offset/List");
            m_node = rootTransform.Find("Anchor/Offset/List/0");
            m_firstNodeY = m_node.localPosition.y;
            m_back = rootTransform.Find("Anchor/Offset/Static/BackGround").GetComponent<UISprite>();
            rootTransform.Find("Anchor/Offset/Skill/NoSkillTip").gameObject.SetActive(false);
            // A click on the panel root goes to OnScreenClose, which closes the panel only when
            // the touch lands outside the background sprite.
            UIEventListener.Get(rootGameObject).onClick = OnScreenClose;
            m_buttonUpdateLabel = rootTransform.Find("Anchor/Offset/buttons/ButtonUp/Name").GetComponent<UILabel>();
            rebornCount = rootTransform.Find("Anchor/Offset/rebornCount").GetComponent<UILabel>();
            m_stuffValue = rootTransform.Find("Anchor/Offset/buttons/Stuff/Value").GetComponent<UILabel>();
            m_stuffIcon = rootTransform.Find("Anchor/Offset/buttons/Stuff/Icon").GetComponent<UISprite>();
            m_updateStr = m_buttonUpdateLabel.text;

            okBtn = rootTransform.Find("Anchor/Offset/buttons/ok").gameObject;
            UIEventListener.Get(okBtn).onClick = gmob =>
            {
                UIManager.Instance.CloseScene(this);
            };

            propsObj = rootTransform.Find("Anchor/Offset/List").gameObject;
            buttonsObj = rootTransform.Find("Anchor/Offset/buttons").gameObject;
            tittleObj = rootTransform.Find("Anchor/Offset/tittle").gameObject;
            tipsObj = rootTransform.Find("Anchor/Offset/tips").gameObject;
            tips1 = rootTransform.Find("Anchor/Offset/tips/label").GetComponent<UILabel>();
            tips2 = rootTransform.Find("Anchor/Offset/tips/label2").GetComponent<UILabel>();
            // ShowPanel only starts the coroutine, and its first activation waits 0.1 s, so
            // DisplayAttribute still fills the rows before any section is switched on.
            InitBgPic();
            ShowPanel();
            DisplayAttribute();

        }

        public void PlayRawPetVfx()
        {
            Transform trans = rootTransform.Find("Anchor/Offset/Preview/Drag");
            // Plays the effect at the world position of the drag area, on the UITop layer.
            Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_65", trans.position, LayerUtils.UITop);
        }

        void InitBgPic()
        {
            MAndPRebornPanel tPanel = this;
            // The callback captures tPanel; when it is set, the texture is applied if both the
            // UITexture and the texture exist and is then added to m_dynaUsedTextures, otherwise
            // the texture is unloaded.
            TextureLoader.AsyncLoadTexture("Textures/UI/BG_Pet", (retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel != null)
                {
                    UITexture trans = rootTransform.FindChild("Anchor/Offset/Static/Texture").GetComponent<UITexture>();
                    if (trans != null && tex != null)
                    {
                        trans.mainTexture = tex;
                    }
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                tPanel = null;
            });
        }

        /// <summary>
        /// The horizontal drag delta turns the model about its Y axis by that many degrees with the
        /// sign reversed, so a 15-pixel drag to the right rotates it by -15 degrees.
        /// </summary>
        void OnDragWhirl(GameObject go, Vector2 m)
        {
            if (m_roleSkinUi != null && m_roleSkinUi.root != null)
            {
                m_roleSkinUi.root.transform.Rotate(0f, -m.x, 0f);
            }
        }

        protected override void OnPreDestroy()
        {
            m_data = null;
            // Counts down and stops before index 0, so every child of List except the first is
            // destroyed.
            for (int i = m_list.childCount - 1; i > 0; --i)
            {
                UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);
            }
            // Unloads the skin through the manager that created it in DisplayMode.
            if (m_roleSkinUi != null)
            {
                PelroTo.EntitySkinManager.Instance.UnLoad(m_roleSkinUi);
                m_roleSkinUi = null;
            }
        }

        void OnClose(GameObject go)
        {
            // The info panel opens first: closing clears m_data (OnPreDestroy).
            RidePetInfoPanel.Open(m_data);
            UIManager.Instance.CloseScene(this);
        }

        void OnScreenClose(GameObject go)
        {
            // Offset of the touch from the background's center in screen pixels, then scaled to UI
            // units by the root's pixel-size adjustment so it can be compared with the sprite's
            // width and height.
            Vector3 touchOffset = UICamera.currentTouch.pos;
            touchOffset -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);

            touchOffset *= UIRoot.GetPixelSizeAdjustment(rootGameObject);
            // Closes only outside the sprite's half extents: with width 400, an x offset of 250
            // gives 500 > 400 and closes, while 150 gives 300 and keeps the panel open.
            if ((Math.Abs(touchOffset.x) * 2 > m_back.width) || (Math.Abs(touchOffset.y) * 2 > m_back.height))
            {
                UIManager.Instance.CloseScene(this);
            }
        }

        void OnUp(GameObject go)
        {
            // Returns early while OpCdHandle reports the RidePet operation as cooling down (1.5
            // s), which throttles repeated rebirth requests.
            if (!OperateCD.OpCdHandle((byte)OpCdType.RidePet, true, 1.5f))
            {
                return;
            }
            // Sounds play only when the clicked object carries UIButtonDefine.
            bool soundFlag = (go.GetComponent<UIButtonDefine>() != null);

            // At the maximum rebirth level the panel closes and the method stops.
            if (m_data.reBorn >= Singleton<MAndPManager>.Instance.MaxRebornLevel)
            { //满级了
                OnClose(null);
                return;
            }

            Cfgpet data = Cfgpet.Get(m_data.ID);
            Cfgpetreborn pre = null;
            if (data != null)
            {
                // Looks up the config for the next rebirth level, reBorn + 1, by the pet's
                // EnhCost; without a pet config pre stays null and the level check below is
                // skipped.
                pre = Singleton<MAndPManager>.Instance.GetCfgPetReborn(data.EnhCost, m_data.reBorn + 1);
            }

            // Stops when the pet's level is below the level the next rebirth requires, and shows
            // that level in the prompt.
            if (pre != null && pre.limit_reborn > m_data.level)
            { //转生等级限制
                if (soundFlag)
                    EventSound.play(14);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_level_limit1), pre.limit_reborn));
                return;
            }

            // The counts come from the last DisplayAttribute call, so they reflect the bag as it
            // was when the rows were last filled.
            if (m_stuffNumberAll >= m_stuffNumber)
            {
                // When IsReplaceItem is true, the request is sent only from the confirm button of
                // a message box that names the material; cancel has no action.
                if (Singleton<MAndPManager>.Instance.IsReplaceItem(m_data, m_stuffID))
                {  //需要确认
                    ButtonInformation confirm = new ButtonInformation();
                    confirm.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                    confirm.buttonFunc = () =>
                    {
                        U2GS_RawPet m_msg = new U2GS_RawPet();
                        m_msg.m_petID = m_data.ID;
                        Networker.Instance.SendMessage(m_msg);
                        if (soundFlag)
                            EventSound.play(31);
                    };
                    ButtonInformation cancel = new ButtonInformation();
                    cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                    cancel.buttonFunc = null;
                    var cfg = Cfgitem.Get(m_stuffID);
                    string itemName = "";
                    if (cfg != null)
                        itemName = cfg.name;
                    string context = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_reborntext), itemName);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, context, confirm, cancel);
                }
                else
                {
                    U2GS_RawPet m_msg = new U2GS_RawPet();
                    m_msg.m_petID = m_data.ID;
                    Networker.Instance.SendMessage(m_msg);
                    if (soundFlag)
                        EventSound.play(31);
                }
            }
            else
            {
                if (soundFlag)
                    EventSound.play(14);
                // Not enough material: opens the item-jump panel for the material ID and passes
                // the three panel names along with it.
                ItemJumpPanel.ItemJump(m_stuffID, UIPanelName.RidePetPanel, UIPanelName.RidePetInfoPanel, UIPanelName.MAndPRebornPanel);
            }
        }

        /// <summary>
        /// Any loaded skin is unloaded first, so only one model is ever held in m_roleSkinUi.
        /// </summary>
        public void DisplayMode()
        {
            if (m_data != null)
            {
                if (m_roleSkinUi != null)
                {
                    PelroTo.EntitySkinManager.Instance.UnLoad(m_roleSkinUi);
                    m_roleSkinUi = null;
                }
                m_roleSkinUi = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PelroTo.EntitySkin>(m_data.ID, LayerUtils.UIRole);

                Cfgpet item = Cfgpet.Get(m_data.ID);

                m_roleSkinUi.SetSkinPath(SkinComponentsType.Body, item.modelPath);

                if (m_roleSkinUi != null && m_roleSkinUi.root != null)
                {
                    // Holder scale is 60 times the pet's UIModelScale, so a factor of 0.5 gives 30
                    // on each axis; the holder is turned to -140 degrees about Y before the skin
                    // root is parented under it.
                    float scale = 60f * m_data.UIModelScale;
                    m_model.localScale = scale * Vector3.one;
                    m_model.localRotation = Quaternion.Euler(0f, -140f, 0f);

                    m_roleSkinUi.root.parent = m_model;
                    Common.UnityUtils.Reset(m_roleSkinUi.root);

                    m_roleSkinUi.Play("idle", WrapMode.Loop, true);
                }
            }
        }

        /// <summary>
        /// Sets the quality frame from info.Quality; the icon is set only when a pet config exists
        /// for info.ID.
        /// </summary>
        private void DisplayPet(MAPNode info, Transform node, Dictionary<int, UISprite> pics)
        {
            UIResourPath.SetQualityBgGrid(node.Find("Item/Quality").GetComponent<UISprite>(), info.Quality);
            if (Cfgpet.Get(info.ID) != null)
                UIResourPath.SetAllIcon(ResourceType.Item, node.Find("Item/Icon").GetComponent<UISprite>(), info.Icon.ToString());

        }

        /// <summary>
        /// Shows the pet's skill whose ID equals m_unlockSkill. When none matches, NoSkillTip shows
        /// only if the pet has fewer than 10 stars.
        /// </summary>
        public void DisplaySkill()
        {
            Transform node = rootTransform.Find("Anchor/Offset/Skill");
            Network.Messages.PetSkillBaseInfo skill = null;
            for (int i = 0; m_data.SkillList != null && i < m_data.SkillList.Count; i++)
            {
                if (m_data.SkillList[i].m_petSkillId == m_unlockSkill)
                {
                    skill = m_data.SkillList[i];
                    break;
                }
            }

            node.Find("Go").gameObject.SetActive(skill != null);
            node.Find("NoSkillTip").gameObject.SetActive((skill == null) && (m_data != null) && (m_data.Star < 10));
            if (skill == null)
                return;
            // The icon frame's sprite name is read from QualityName, using the quality value as
            // the index.
            node.Find("Go/IconBack").GetComponent<UISprite>().spriteName = Singleton<MAndPManager>.Instance.QualityName[(int)m_data.Quality];
            var cfgSkill = Cfgskill.Get(skill.m_petSkillId);
            if (cfgSkill != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Skill, node.Find("Go/Icon").GetComponent<UISprite>(), cfgSkill.SkillIcon.ToString());
                node.Find("Go/Name").GetComponent<UILabel>().text = cfgSkill.SkillName;
                // A SkillInfo of "0" is treated as empty text before the skill data and level are
                // substituted into it.
                node.Find("Go/Des").GetComponent<UILabel>().text = SkillPanelLogic.NewReplaceString(cfgSkill.SkillInfo == "0" ? "" : cfgSkill.SkillInfo, cfgSkill.SkillData, skill.m_petSkillLv, 0, false);
            }
        }

        public void DisplayAttribute()
        {
            rebornCount.text = string.Format("({0})", MAndPInfoPanel.GetRebornDes(m_data.reBorn));
            string color = GoodsValue.GetRGBColor(m_data.Quality);
            string petName = "[" + color + "]" + m_data.Name + "[-]";
            tips1.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_reborn_success), petName);
            tips2.text = MAndPInfoPanel.GetRebornDes(m_data.reBorn) + "." + petName;

            mCurAry = new List<PropsDefine>();

            List<PropsDefine> cur = new List<PropsDefine>();
            List<PropsDefine> next = new List<PropsDefine>();

            // Before-values use reBorn - 1 and after-values use reBorn, because the panel shows a
            // rebirth that has just taken place; both lists are sorted by key so that their
            // entries line up.
            Singleton<MAndPManager>.Instance.CalcBaseProps(cur, m_data.ID, m_data.Quality, m_data.Star, (byte)(m_data.reBorn - 1));
            Singleton<MAndPManager>.Instance.CalcBaseProps(next, m_data.ID, m_data.Quality, m_data.Star, (byte)m_data.reBorn);
            cur.Sort(SortPros);
            next.Sort(SortPros);

            // Material fields are reset so that a pet without an avatar config ends with ID 0 and
            // the upgrade controls are hidden.
            m_stuffID = 0;
            m_stuffNumber = 0;
            m_stuffNumberAll = 0;

            Cfgpet cfg = Cfgpet.Get(m_data.ID);
            if (cfg != null && cfg.avatar != null)
            {
                // Fills in the material ID and the count needed, taken from the pet's avatar
                // config and its current rebirth level.
                MAndPAttributePanel.GetStuffIDAndNumber(0, cfg.avatar, m_data.reBorn, ref m_stuffNumber, ref m_stuffID);
            }

            Cfgitem item = Cfgitem.GetFromDict(m_stuffID);
            UIResourPath.SetAllIcon(ResourceType.Item, m_stuffIcon, item != null ? item.iconPath.ToString() : string.Empty);
            m_stuffNumberAll = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(m_stuffID);

            UILabelTool.SetMaterial(m_stuffValue, m_stuffID, m_stuffNumber);  //消耗突破符数量
            buttonUp.SetActive(m_stuffID != 0);
            stuff.SetActive(m_stuffID != 0);
            int index = 1;
            // m_node is List/0, so CreatGrowTran finds this same object, reuses the template as
            // the growth row and shows it again.
            m_node.gameObject.SetActive(false);
            BoxCollider bc = m_node.GetComponent<BoxCollider>();
            CreatGrowTran(bc);
            // Entries with no battle-prop config or a value of zero or less are skipped without
            // using a row, which keeps row numbers consecutive; next[i] is read at the same index
            // as cur[i], so both sorted lists must hold the same keys.
            for (int i = 0; i < cur.Count; i++)
            {
                PropsDefine info = cur[i];
                CfgbattlePropInfo pInfo = CfgbattlePropInfo.Get(info.key);
                if (pInfo == null || info.value <= 0)
                    continue;
                mCurAry.Add(info);
                // Rows are looked up by name and cloned from the template only when missing, so
                // later calls reuse the existing rows.
                Transform trans = m_list.Find(index.ToString());
                if (trans == null)
                {
                    trans = UnityEngine.Object.Instantiate(m_node.gameObject).transform;
                    trans.name = index.ToString();
                    trans.parent = m_list;
                    trans.localScale = Vector3.one;
                }
                // With a template y of 100 and a collider height of 30, row 2 is placed at 100 -
                // 60 = 40.
                trans.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - (bc.size.y * index), 0f);
                trans.gameObject.SetActive(true);

                int value = (int)next[i].value;
                // Key 135 takes a localized label text instead of the config description.
                trans.Find("Label").GetComponent<UILabel>().text = info.key == 135 ? Locale.TextManager.GetText_S(Locale.TextDef.attribute_life_show) : pInfo.desc;
                trans.Find("From").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, (int)info.value, false);
                trans.Find("To").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, value, false);
                // The increase is taken after both values are truncated to int: from 120.7 to
                // 150.2 the value passed is 150 - 120 = 30.
                trans.Find("Add").GetComponent<UILabel>().text = "+" + UIData.GetAttributrInfo(1, value - (int)info.value, false);
                index++;
            }
        }

        private void CreatGrowTran(BoxCollider bc)
        {
            Transform tran = m_list.Find("0");
            if (tran == null)
            {
                tran = UnityEngine.Object.Instantiate(m_node.gameObject).transform;
                tran.name = "0";
                tran.parent = m_list;
                tran.localScale = Vector3.one;
            }
            tran.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - (bc.size.y * (0)), 0);
            tran.gameObject.SetActive(true);
            tran.Find("Label").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.pet_czzz);
            tran.Find("From").GetComponent<UILabel>().text = CaculateGrowValue(m_data.reBorn - 1, m_data.Quality, m_data.ID);
            tran.Find("To").GetComponent<UILabel>().text = CaculateGrowValue(m_data.reBorn, m_data.Quality, m_data.ID);
        }

        /// <summary>
        /// Growth is GrowLevel from level-property row 2, times the pet's quality_Multi, times (1 +
        /// rebirth growth). Rebirth 0 uses growth 0, and a missing pet config gives a multiplier of
        /// 0 and so "0.0". Example: 10 × 1.5 × 1.2 = 18, returned as "18.0".
        /// </summary>
        private string CaculateGrowValue(int rebirth, int quality, int petID)
        {
            float rebirthQualityGrow = 0f;
            float quelityMulti = 0f;

            if (rebirth != 0)
            {
                rebirthQualityGrow = Cfgpet_rebirth.GetRebirthByRebirthAndQuality(rebirth, quality).RebirthGrow;
            }
            Cfgpet cfg = Cfgpet.Get(petID);
            if (cfg != null)
            {
                quelityMulti = cfg.quality_Multi;
            }

            float s = CfgpetLevelProperty.Get(2).GrowLevel * quelityMulti * (1 + rebirthQualityGrow);
            return s.ToString("0.0");
        }



        /// <summary>
        /// Rewrites the stat rows from the battle pet's attributes and sorts that list in place by
        /// key. Rows are walked in mCurAry order, and each after-value is matched by key rather
        /// than by position.
        /// </summary>
        public void UpdateNext(MAPNode battlePet)
        {
            List<PropsDefine> next = battlePet.AttributeList;
            next.Sort(SortPros);
            int index = 1;
            for (int i = 0; i < mCurAry.Count; i++)
            {
                PropsDefine info = mCurAry[i];
                CfgbattlePropInfo pInfo = CfgbattlePropInfo.Get(info.key);
                if (pInfo == null || info.value <= 0)
                    continue;
                Transform trans = m_list.Find(index.ToString());
                // A row that cannot be found is skipped without advancing index.
                if (trans == null)
                    continue;

                // The matching entry in next is found by stat key.
                int ni = next.FindIndex(p => p.key == info.key);
                // With no matching key, that row's text is left unchanged, but index still moves
                // on to the next row.
                if (ni < 0)
                {
                    index++;
                    continue;
                }
                int value = (int)next[ni].value;
                trans.Find("Label").GetComponent<UILabel>().text = info.key == 135 ? Locale.TextManager.GetText_S(Locale.TextDef.attribute_life_show) : pInfo.desc;
                trans.Find("From").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, (int)info.value, false);
                trans.Find("To").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, value, false);
                trans.Find("Add").GetComponent<UILabel>().text = "+" + UIData.GetAttributrInfo(1, value - (int)info.value, false);
                index++;
            }
        }

        /// <summary>
        /// Orders entries by ascending stat key.
        /// </summary>
        private int SortPros(PropsDefine p1, PropsDefine p2)
        {
            return p1.key.CompareTo(p2.key);
        }

        #region 布局控制
        private void ShowPanel()
        {
            StartCoroutine(DelayShow());
        }

        /// <summary>
        /// Reveals the sections in order at cumulative times of 0.1, 0.3, 0.6 and 1.0 seconds after
        /// the coroutine starts.
        /// </summary>
        private IEnumerator DelayShow()
        {
            yield return new WaitForSeconds(0.1f);
            tittleObj.SetActive(true);

            yield return new WaitForSeconds(0.2f);
            tipsObj.SetActive(true);

            yield return new WaitForSeconds(0.3f);
            propsObj.SetActive(true);

            yield return new WaitForSeconds(0.4f);
            buttonsObj.SetActive(true);
        }

        /// <summary>
        /// Hides the same four sections that DelayShow turns on, so the reveal can play again.
        /// </summary>
        private void HideTips()
        {
            tittleObj.SetActive(false);
            tipsObj.SetActive(false);
            propsObj.SetActive(false);
            buttonsObj.SetActive(false);
        }
        #endregion

        /// <summary>
        /// Applies the same loaded texture to every slot in texs. The texture is added to
        /// m_dynaUsedTextures only when both the panel reference and the texture are present;
        /// otherwise it is unloaded.
        /// </summary>
        private void InitTexture(string path, UITexture[] texs)
        {
            MAndPRebornPanel tPanel = this;
            TextureLoader.AsyncLoadTexture(path, (retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel != null && tex != null)
                {

                    for (int i = 0; i < texs.Length; i++)
                    {
                        texs[i].mainTexture = tex;
                    }
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                // Drops the captured panel reference once the callback has run.
                tPanel = null;
            });
        }
    }
}
