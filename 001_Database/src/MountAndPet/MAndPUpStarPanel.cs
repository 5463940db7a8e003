/*
 * Shows the result of raising a pet's star level: the star display, each shown attribute's old and
 * new value, and the material needed for the next step. Its Up button sends the next upgrade
 * request, after a confirmation dialog when the reborn config marks a breakthrough. Open stores
 * the pet node and skill id in static fields before the scene loads, and OnUIResLoaded reads them
 * to look up configs, start the async texture loads and the staged reveal, then fill the head and
 * attribute rows. DisplayAttribute builds rows from template row "0" and records them in mCurAry,
 * which UpdateNext later rewrites in the same order. OnPreDestroy resets the statics, removes
 * cloned rows, unloads the model and closes the UI camera.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Common;
using Database;
using Goods;
using Locale;
using PelroTo;
using Object = UnityEngine.Object;

namespace MountAndPet
{
    public class MAndPUpStarPanel : UIScene
    {
        Dictionary<int, UISprite> m_petOrgin = new Dictionary<int, UISprite>();
        Dictionary<int, UISprite> m_petOptimed = new Dictionary<int, UISprite>();

        /// <summary>
        /// Attribute entries that got a row, in row order; filled by DisplayAttribute and read by
        /// UpdateNext, so it is null until DisplayAttribute has run.
        /// </summary>
        List<PropsDefine> mCurAry;
        UILabel m_stuffValue;
        UISprite m_stuffIcon;
        Transform m_model;
        /// <summary>
        /// Static so Open can set it before the scene exists; it is shared by every instance and
        /// reset to null in OnPreDestroy.
        /// </summary>
        public static MAPNode m_data;
        /// <summary>
        /// Skill id whose entry DisplaySkill looks up in m_data.SkillList; reset to 0 in
        /// OnPreDestroy.
        /// </summary>
        static int m_unlockSkill;
        private EntitySkin m_petSkinUi;
        Transform m_list;
        Transform m_node;
        /// <summary>
        /// Y of the template row; row n is placed n collider-heights below it.
        /// </summary>
        float m_firstNodeY;
        UISprite m_back;
        UILabel m_buttonUpdateLabel;
        /// <summary>
        /// Holds the Up button's prefab text so DisplayHead can put it back when the step is not a
        /// breakthrough.
        /// </summary>
        string m_updateStr = string.Empty;

        /// <summary>
        /// Each array is filled with one loaded texture by InitTexture; the sizes match the number
        /// of Find lookups done for each in OnUIResLoaded.
        /// </summary>
        UITexture[] labelBg = new UITexture[1];
        UITexture[] tittleBg = new UITexture[2];
        UITexture[] lightBg = new UITexture[1];
        UITexture[] bg = new UITexture[4];
        string tittleBgPath = "Textures/UI/BaseFrame_TittleBg_1";
        string lightBgPath = "Textures/UI/BaseFrame_BgLight_1";
        string bgPath = "Textures/UI/BaseFrame_getItemBg";

        /// <summary>
        /// Both stay null when m_data is null or has no config, and OnUp then sends nothing once
        /// the cooldown and max-star checks pass.
        /// </summary>
        Database.Cfgpet pet = null;
        Database.Cfgpetreborn petReborn = null;


        GameObject okBtn;
        GameObject propsObj;
        GameObject tittleObj;
        GameObject tipsObj;
        GameObject starObj;
        UILabel tips1;

        /// <summary>
        /// The statics are overwritten before the scene is opened or reactivated, because
        /// OnUIResLoaded reads them rather than taking parameters.
        /// </summary>
        public static MAndPUpStarPanel Open(MAPNode info,int unlockSkill)
        {
            m_data = info;
            m_unlockSkill = unlockSkill;
            MAndPUpStarPanel panel = UIManager.Instance.FindUISceneByType<MAndPUpStarPanel>(false);
            if (panel == null)
            {

                panel = UIManager.Instance.OpenScene<MAndPUpStarPanel>("UI/Panel/MountAndPet/RidePetUpStarPanel", true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        protected override void OnUIResLoaded()
        {
            // The ride pet panel's model is hidden here and again in the InitBgPic load callback.
            RidePetPanel ridePetPanel = Common.UIManager.Instance.FindUISceneByType<RidePetPanel>(false);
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
            InitTexture(tittleBgPath, tittleBg);
           
            InitTexture(lightBgPath, lightBg);
            InitTexture(bgPath, bg);
            
            InitTexture("Textures/UI/PetSign_TuPo",labelBg);
            UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonUp").gameObject).onClick += OnUp;
            UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonClose").gameObject).onClick += OnClose;
            UIEventListener.Get(rootTransform.Find("Anchor/Offset/Preview/Drag").gameObject).onDrag = OnDragWhirl;
            m_model = rootTransform.Find("Anchor/Offset/Preview/Role");
            m_list = rootTransform.Find("Anchor/Offset/List");
            // Row "0" doubles as the template that DisplayAttribute clones and as the first row;
            // OnPreDestroy keeps it.
            m_node = rootTransform.Find("Anchor/Offset/List/0");
            m_firstNodeY = m_node.localPosition.y;
            m_back = rootTransform.Find("Anchor/Offset/Static/BackGround").GetComponent<UISprite>();
            rootTransform.Find("Anchor/Offset/Skill/NoSkillTip").gameObject.SetActive(false);
            // Any click on the root goes to OnScreenClose, which closes only when the touch lies
            // outside m_back.
            UIEventListener.Get(rootGameObject).onClick = OnScreenClose;
            m_buttonUpdateLabel = rootTransform.Find("Anchor/Offset/ButtonUp/Name").GetComponent<UILabel>();
            m_stuffValue = rootTransform.Find("Anchor/Offset/Stuff/Value").GetComponent<UILabel>();
            m_stuffIcon = rootTransform.Find("Anchor/Offset/Stuff/Icon").GetComponent<UISprite>();
            // Captured before DisplayHead can replace the label text.
            m_updateStr = m_buttonUpdateLabel.text;

            okBtn = rootTransform.Find("Anchor/Offset/ok").gameObject;
            UIEventListener.Get(okBtn).onClick = (go) =>
            {
                UIManager.Instance.CloseScene(this, true);
            };

            propsObj = rootTransform.Find("Anchor/Offset/List").gameObject;
            starObj = rootTransform.Find("Anchor/Offset/Star").gameObject;
            tittleObj = rootTransform.Find("Anchor/Offset/tittle").gameObject;
            tipsObj = rootTransform.Find("Anchor/Offset/tips").gameObject;
            tips1 = tipsObj.GetComponent<UILabel>();

            if (m_data != null)
            {
                pet = Cfgpet.Get(m_data.ID);
            }

            if (pet != null)
            {
                // The reborn row depends on the pet's EnhCost group and its current star, and
                // decides whether Up asks for confirmation.
                petReborn = Singleton<MAndPManager>.Instance.GetCfgPetReborn(pet.EnhCost, m_data.Star);
            }

            InitBgPic();

            // Paired with CloseCamera in OnPreDestroy.
            UIManager.Instance.OpenCamera(CameraType.UI_LINPOWU);

            // DisplayHead needs petReborn and DisplayAttribute needs pet and tips1, so these calls
            // must stay after the lookups above.
            ShowPanel();
            DisplayHead();
            DisplayAttribute();
        }

        /// <summary>
        /// Loads the background asynchronously; the texture is added to m_dynaUsedTextures with the
        /// others, or unloaded through the else branch, and the captured panel reference is cleared
        /// once the callback has run.
        /// </summary>
        private void InitBgPic()
        {
            MAndPUpStarPanel tPanel1 = this;
            TextureLoader.AsyncLoadTexture("Textures/UI/BG_Pet", delegate(UnityEngine.Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                if (null != tPanel1)
                {
                    UITexture bgTexture = tPanel1.rootTransform.FindChild("Anchor/Offset/Static/Texture").GetComponent<UITexture>();
                    if (null != bgTexture && null != texture)
                    {
                        bgTexture.mainTexture = texture;
                    }

                    m_dynaUsedTextures.Add(texture);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
                tPanel1 = null;

                RidePetPanel ridePetPanel = Common.UIManager.Instance.FindUISceneByType<RidePetPanel>(false);
                if (ridePetPanel != null)
                {
                    ridePetPanel.ShowModel(false);
                }
            }, 0);
        }

        /// <summary>
        /// Turns the model about its Y axis by the negative horizontal drag delta, e.g. a drag of
        /// 12 to the right turns it by -12 degrees.
        /// </summary>
        void OnDragWhirl(GameObject go, Vector2 m)
        {
            if (null != m_petSkinUi && null != m_petSkinUi.root)
            {
                m_petSkinUi.root.transform.Rotate(0f, -m.x, 0f);
            }
        }

        /// <summary>
        /// Clearing the statics means a later Open starts from the values it passes.
        /// </summary>
        protected override void OnPreDestroy()
        {
            m_data = null;
            m_unlockSkill = 0;
            // Stops at index 1, so the template row at index 0 survives for the next
            // DisplayAttribute.
            for (int i = m_list.childCount - 1; i > 0; --i)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
            if (m_petSkinUi != null)
            {
                EntitySkinManager.Instance.UnLoad(m_petSkinUi);
                m_petSkinUi = null;
            }
            if (UIManager.Instance != null)
                
            {
                UIManager.Instance.CloseCamera(CameraType.UI_LINPOWU);
                
            }
            
        }
        /// <summary>
        /// Closes this panel and opens the info panel for the same pet node.
        /// </summary>
        void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this, true);

            RidePetInfoPanel.Open(m_data);
        }
        void OnScreenClose(GameObject go)
        {
            // Converts the touch into an offset from the centre of m_back in UI units, then closes
            // when it lies outside half the width or height; e.g. with width 600, an x offset of
            // 350 gives 700 > 600 and closes, while 250 gives 500 and stays open.
            Vector3 pos = UICamera.currentTouch.pos;
            pos -= UICamera.currentTouch.pressedCam.WorldToScreenPoint(m_back.transform.position);
            pos *= UIRoot.GetPixelSizeAdjustment(rootGameObject);
            if (System.Math.Abs(pos.x) * 2 > m_back.width || System.Math.Abs(pos.y) * 2 > m_back.height)
            {
                UIManager.Instance.CloseScene(this, true);
            }
        }
        /// <summary>
        /// Throttled by cooldown slot 12 for 1.5 seconds. At the max star it returns to the info
        /// panel; a breakthrough step (star_up 1) asks for confirmation listing the items, and any
        /// other step sends the request at once.
        /// </summary>
        void OnUp(GameObject go)
        {
            if (!OperateCD.OpCdHandle(12, true, 1.5f))
            {
                return;
            }
            
            if (m_data.Star >= Singleton<MAndPManager>.Instance.MaxStarLevel)
            {
                OnClose(null);
                return;
            }
            if (null != petReborn)
            {
                if (1 == petReborn.star_up)
                {
                    ButtonInformation buttonON = new ButtonInformation();
                    buttonON.buttonName = Locale.TextManager.Instance.GetTextConfirm();
                      
                    buttonON.buttonFunc = ComfirmStarUp;
                    ButtonInformation buttonOFF = new ButtonInformation();
                    buttonOFF.buttonName = Locale.TextManager.Instance.GetTextCancel();
                    buttonOFF.buttonFunc = null;
                    string itemStr = string.Empty;
                    // Each usable entry is {itemId, count}; the format prepends a space every
                    // time, so two entries give " NameAX2 NameBX5" (names from the item config).
                    for (int j = 0; null != petReborn.item_star && j < petReborn.item_star.Length; ++j)
                    {
                        int[] itemArr = petReborn.item_star[j];
                        if (null != itemArr && itemArr.Length >= 2)
                        {
                            Database.Cfgitem cfgitem = Database.Cfgitem.GetFromDict(itemArr[0]);
                            if (null != cfgitem)
                            {
                                itemStr = string.Format("{0} {1}X{2}", itemStr, cfgitem.name, itemArr[1]);
                            }
                        }
                    }

                    string str = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.petBreakConfirm),itemStr);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg,str, buttonON, buttonOFF, 0, MsgPriority.Low, true, true);
                }
                else
                {
                    U2GS_UpStartPet msg = new U2GS_UpStartPet();
                    msg.m_petID = m_data.ID;
                    Networker.Instance.SendMessage(msg);
                }
            }
        }
        /// <summary>
        /// Runs from the confirmation dialog. The first item whose bag count is below its required
        /// count opens the item source panel and aborts without sending anything; entries with
        /// fewer than two values are not checked.
        /// </summary>
        void ComfirmStarUp()
        {
            if (null != m_data && null != petReborn)
            {
                for (int j = 0; null != petReborn.item_star && j < petReborn.item_star.Length; ++j)
                {
                    int[] itemArr = petReborn.item_star[j];
                    if (null != itemArr && itemArr.Length >= 2)
                    {
                        int curUpCount = BackpackInfoManager.Instance.GetItemCountInBag(itemArr[0]);
                        if (curUpCount < itemArr[1])
                        {
                            ItemJumpPanel.ItemJump(itemArr[0], UIPanelName.RidePetInfoPanel);
                            return;
                        }
                    }

                }
                U2GS_UpStartPet msg = new U2GS_UpStartPet();
                msg.m_petID = m_data.ID;
                Networker.Instance.SendMessage(msg);
            }
        }
        /// <summary>
        /// Skin callback: once the body is present it is parented under m_model at a fixed -140
        /// degree turn and placed by its body height, with 9 used when there is no body.
        /// </summary>
        void OnSkinChange(int type, object param)
        {
            if (m_petSkinUi != null && m_petSkinUi.root != null)
            {
                m_petSkinUi.root.parent = m_model;
                m_petSkinUi.root.localRotation = Quaternion.Euler(0, -140, 0);
                m_petSkinUi.root.localScale = Vector3.one;
                float height = 9f;
                if (null != m_petSkinUi.body)
                {
                    height = m_petSkinUi.body.height;
                }
                m_petSkinUi.root.position = Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_model.position, height);
                m_petSkinUi.Play("idle", WrapMode.Loop, true, 0.2f, 1.0f, 0);
            }
        }
        /// <summary>
        /// Reloads the model, releasing any previous skin first. The preview root is scaled to 270
        /// times UIModelScale, e.g. 0.5 gives 135; it reads pet.modelPath, so pet must be set.
        /// </summary>
        public void DisplayMode()
        {
            if (m_data != null)
            {
                if (m_petSkinUi != null)
                {
                    EntitySkinManager.Instance.UnLoad(m_petSkinUi);
                    m_petSkinUi = null;
                }
                float size = (float)(270f * m_data.UIModelScale);
                m_model.localScale = size * Vector3.one;

                m_petSkinUi = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>((int)m_data.ID, LayerUtils.UIRole, false);
                m_petSkinUi.SetChangeCallback(OnSkinChange);
                m_petSkinUi.SetSkinPath(SkinComponentsType.Body, pet.modelPath);
            }
        }
        public void DisplayHead()
        {
            MAndPInfoPanel.SetStartUpInfo(m_data.Star, rootTransform.Find("Anchor/Offset/Star"));
            // A breakthrough step relabels the button, and any other step restores the captured
            // default text.
            m_buttonUpdateLabel.text = null != petReborn && 1 == petReborn.star_up ? Locale.TextManager.GetText_S(Locale.TextDef.common_breach) : m_updateStr;
        }
        /// <summary>
        /// Sets the quality frame from info.Quality, and the item icon only when a pet config
        /// exists for info.ID.
        /// </summary>
        void DisplayPet(MAPNode info, Transform node, Dictionary<int, UISprite> pics)
        {
            UIResourPath.SetQualityBgGrid(node.Find("Item/Quality").GetComponent<UISprite>(), info.Quality);
            {
                if (Cfgpet.Get(info.ID) != null)
                    
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, node.Find("Item/Icon").GetComponent<UISprite>(), info.Icon.ToString());
                   
                }
            }
        }
        /// <summary>
        /// Shows the skill block only when m_data.SkillList holds an entry whose id equals
        /// m_unlockSkill; with no match it shows the no-skill tip, but only below star 10.
        /// </summary>
        public void DisplaySkill()
        {
            Transform skill = rootTransform.Find("Anchor/Offset/Skill");
            PetSkillBaseInfo tSkillInfo = null;

            for (int i = 0; null != m_data.SkillList && i < m_data.SkillList.Count; ++i)
            {
                if (m_data.SkillList[i].m_petSkillId == m_unlockSkill)
                {
                    tSkillInfo = m_data.SkillList[i];
                    break;
                }
            }

            skill.Find("Go").gameObject.SetActive(tSkillInfo != null);
            skill.Find("NoSkillTip").gameObject.SetActive(tSkillInfo == null && null != m_data && m_data.Star < 10);
            if (null == tSkillInfo)
            {
                return;
            }
            // QualityName is indexed directly by the pet's quality value.
            skill.Find("Go/IconBack").GetComponent<UISprite>().spriteName = Singleton<MAndPManager>.Instance.QualityName[(int)m_data.Quality];
            Cfgskill cfg = Cfgskill.Get(tSkillInfo.m_petSkillId);
            if (null != cfg)
            {
                UIResourPath.SetAllIcon(ResourceType.Skill, skill.Find("Go/Icon").GetComponent<UISprite>(), cfg.SkillIcon.ToString());
               
                skill.Find("Go/Name").GetComponent<UILabel>().text = cfg.SkillName;
                // A SkillInfo of "0" is treated as an empty description.
                skill.Find("Go/Des").GetComponent<UILabel>().text = SkillPanelLogic.NewReplaceString((cfg.SkillInfo == "0") ? "" : cfg.SkillInfo, cfg.SkillData, tSkillInfo.m_petSkillLv, 0,false);
            }
        }
        /// <summary>
        /// Treats m_data.Star as the star just reached: preAry holds stats at Star - 1 and nextAry
        /// at Star, e.g. star 3 compares 2 with 3. At star 0 the byte cast wraps Star - 1 to 255.
        /// </summary>
        public void DisplayAttribute()
        {
            mCurAry = new List<PropsDefine>();
            List<PropsDefine> preAry = new List<PropsDefine>();
            List<PropsDefine> nextAry = new List<PropsDefine>();
            Singleton<MAndPManager>.Instance.CalcBaseProps(preAry, m_data.ID, m_data.Quality, (byte)(m_data.Star - 1), m_data.reBorn);
            Singleton<MAndPManager>.Instance.CalcBaseProps(nextAry, m_data.ID, m_data.Quality, m_data.Star, m_data.reBorn);
            // Both lists are sorted by key because rows pair preAry[i] with nextAry[i] by index,
            // which relies on both holding the same keys.
            preAry.Sort(SortPros);
            nextAry.Sort(SortPros);

            tips1.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.pet_star_success), ("[" + GoodsValue.GetRGBColor(m_data.Quality) + "]" + m_data.Name + "[-]"));

            int uid = 0;
            int unum = 0;
            if (null != pet)
            {
                // uid and unum come back through ref; when pet is null uid stays 0 and the icon
                // path falls back to empty.
                MAndPAttributePanel.GetStuffIDAndNumber(pet.EnhCost, null, m_data.Star, ref unum, ref uid, 0);
            }
            Database.Cfgitem cfg = Database.Cfgitem.GetFromDict(uid);
            UIResourPath.SetAllIcon(ResourceType.Item, m_stuffIcon, (cfg != null) ? cfg.iconPath.ToString() : string.Empty);
            int itemCount = Goods.BackpackInfoManager.Instance.GetItemCountInBag(uid);
            UILabelTool.SetMaterial(m_stuffValue, uid, unum);
            int count = 0;
            // The template is hidden first; as row "0" it is reactivated only if at least one
            // attribute qualifies.
            m_node.gameObject.SetActive(false);
            BoxCollider nodeCollider = m_node.GetComponent<BoxCollider>();
            for (int i = 0; i < preAry.Count; ++i)
            {
                PropsDefine tPropsDefine = preAry[i];
                // Only keys 135 to 139 are listed, and each also needs a battle prop config and a
                // positive value.
                if (tPropsDefine.key == 135 || tPropsDefine.key == 136 || tPropsDefine.key == 137 || tPropsDefine.key == 138 || tPropsDefine.key == 139)
                {
                    Database.CfgbattlePropInfo info = Database.CfgbattlePropInfo.Get(tPropsDefine.key);
                    if (null != info && tPropsDefine.value > 0)
                    {
                        mCurAry.Add(tPropsDefine);
                        Transform node = m_list.Find(count.ToString());
                        if (node == null)
                        {
                            // Missing rows are cloned from the template and named by their index
                            // so Find(count) finds them here and in UpdateNext.
                            node = Instantiate(m_node.gameObject).transform;
                            node.name = count.ToString();
                            node.parent = m_list;
                            node.localScale = Vector3.one;
                        }
                        // E.g. first row y 100 and collider height 40 put row 2 at 100 - 80 = 20.
                        node.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - nodeCollider.size.y * count, 0);
                        node.gameObject.SetActive(true);
                        int nextValue = (int)nextAry[i].value;
                        node.Find("Label").GetComponent<UILabel>().text = ((tPropsDefine.key == 135) ? TextManager.GetText_S(TextDef.attribute_life_show) : info.desc);
                        node.Find("From").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, (int)tPropsDefine.value,false);
                        node.Find("To").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, (int)nextValue,false);
                        // The gain is the new minus the old value, e.g. 120 to 150 shows "+30".
                        node.Find("Add").GetComponent<UILabel>().text = "+" + UIData.GetAttributrInfo(1, nextValue - (int)tPropsDefine.value,false);
                       
                        count++;
                    }
                }
            }
        }
        public void UpdateNext(MAPNode battlePet)
        {
            // The new attribute list is sorted by key in place. Each shown row then takes the
            // entry whose key matches the mCurAry entry at the same index.
            List<PropsDefine> nextAry = battlePet.AttributeList;
            // Sorting mutates battlePet.AttributeList itself.
            nextAry.Sort(SortPros);
            int count = 0;
            for (int i = 0; i < mCurAry.Count; ++i)
            {
                PropsDefine tPropsDefine = mCurAry[i];
                Database.CfgbattlePropInfo info = Database.CfgbattlePropInfo.Get(tPropsDefine.key);
                // mCurAry holds only entries that passed this same check, so count follows the
                // rows DisplayAttribute laid out.
                if (null != info && tPropsDefine.value > 0)
                {
                    Transform node = m_list.Find(count.ToString());
                    if (node != null)
                    {
                        // If the new list lacks the key, the old value is kept and the row shows
                        // "+0".
                        int nextValue = (int)tPropsDefine.value;
                        for (int k = 0; k < nextAry.Count; ++k)
                        {
                            if (nextAry[k].key == tPropsDefine.key)
                            {
                                nextValue = (int)nextAry[k].value;
                                break;
                            }
                        }
                        node.Find("Label").GetComponent<UILabel>().text = (tPropsDefine.key == 135 ? TextManager.GetText_S(TextDef.attribute_life_show) : info.desc);
                        node.Find("From").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, (int)tPropsDefine.value, false);
                        node.Find("To").GetComponent<UILabel>().text = UIData.GetAttributrInfo(1, (int)nextValue, false);
                        node.Find("Add").GetComponent<UILabel>().text = "+" + UIData.GetAttributrInfo(1, nextValue - (int)tPropsDefine.value, false);
 
                        count++;
                    }
                }
            }
        }
        /// <summary>
        /// Orders attributes by ascending key.
        /// </summary>
        int SortPros(PropsDefine p1, PropsDefine p2)
        {
            return p1.key.CompareTo(p2.key);
        }


        void ShowPanel()
        {
            StartCoroutine(DelayShow());
        }

        /// <summary>
        /// The delays add up, so the title shows at 0.1 s, tips and stars at 0.3 s, the attribute
        /// list at 0.6 s and the OK button at 1.0 s.
        /// </summary>
        System.Collections.IEnumerator DelayShow()
        {
            yield return new WaitForSeconds(0.1f);
            tittleObj.SetActive(true);

            yield return new WaitForSeconds(0.2f);
            tipsObj.SetActive(true);
            starObj.SetActive(true);

            yield return new WaitForSeconds(0.3f);
            propsObj.SetActive(true);

            yield return new WaitForSeconds(0.4f);
            okBtn.SetActive(true);

        }

        /// <summary>
        /// Hides the same five objects DelayShow reveals.
        /// </summary>
        void HideTips()
        {
            tittleObj.SetActive(false);
            tipsObj.SetActive(false);
            starObj.SetActive(false);
            propsObj.SetActive(false);
            okBtn.SetActive(false);
        }

        /// <summary>
        /// Assigns one loaded texture to every entry of texs and records it in m_dynaUsedTextures;
        /// a failed or non-texture load is passed to UnloadTexture instead.
        /// </summary>
        private void InitTexture(string path, UITexture[] texs)
        {
            MAndPUpStarPanel tPanel1 = this;
            TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                if ((null != tPanel1) && (null != texture))
                {
                    for (int i = 0; i < texs.Length; i++)
                    {
                        texs[i].mainTexture = texture;
                    }

                    m_dynaUsedTextures.Add(texture);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
                tPanel1 = null;
            }, 0);
        }


    }
}
