/*
 * Shows the details of a single mount/pet. Awake finds the child widgets and subscribes to pet,
 * goods and attribute signals. UpdataUI(info) is the main refresh: it fills level, experience,
 * battle value, stars, the countdown and the buttons, and it rebuilds the 3D preview when the pet
 * ID changes. The preview parts load asynchronously, so OnSkinChange and PlayerSkinChanged place
 * them as they arrive and choose between the bare pet and the player riding it, based on
 * isSelectRidePet and mountLoaded. Experience items, reborn and recycle send messages or open
 * other panels instead of changing the pet data here, and the display refreshes when the
 * subscribed signals fire.
 */
using System;
using GameCmd;
using UnityEngine;
using PelnoTra;
using PelroTo;
using static PelroTo.SlotTool;
using Network;
using Network.Messages;
using UICommon;
using Common;
using System.Collections.Generic;
using Database;
using Common.CommonHelper;

namespace MountAndPet
{
    /// <summary>
    /// MonoBehaviour on the panel root. It expects every child path looked up in Awake (Info,
    /// Preview, BtnRecycle, MAndPInfoBasePanel) to exist, because the lookups dereference the Find
    /// results directly.
    /// </summary>
    public class MAndPInfoPanel : MonoBehaviour
    {
        /// <summary>
        /// Public and static. NoticeReborn reads it each time a reborn notice arrives for the pet
        /// being shown.
        /// </summary>
        public static string RebornEffectPath = "eternal/ns_4";

        #region 成员变量声明部分

        /// <summary>
        /// Previous/next arrows. UpdataUI hides preBtn at index 0 and nextBtn at the last index of
        /// MAndPManager.MAPetList.
        /// </summary>
        private GameObject preBtn;
        private GameObject nextBtn;

        //升级的时候，特效
        uint vfxID = 0;

        /// <summary>
        /// 点击两次出现两个item 只加载一个
        /// </summary>
        int itemIndex = -1;

        // 用于UI显示的模型挂点预设
        Transform m_model = null;
        // 等级文本和底层的图片
        UILabel m_level = null;
        /// <summary>
        /// Experience bar. Its value is exp divided by the level's required exp, pinned to 1 once
        /// exp reaches the requirement.
        /// </summary>
        UIProgressBar m_levelSpr = null;
        UILabel m_levelSprLabel = null;
        UILabel m_name = null;
        UILabel m_born = null;
        /// <summary>
        /// Draws the battle value as digit textures. An owned pet shows its own BattleValue; an
        /// unowned one shows a value computed by MAndPManager.
        /// </summary>
        UIArrayTexture m_battleValue = null;
        UILabel m_convertDes = null;
        UILabel m_convertDes_1 = null;
        // 限时宠物的倒计时
        UILabel m_restrictTime = null;
        /// <summary>
        /// Prefix placed before the formatted remaining time in the limited-time countdown label;
        /// UpdataUI only reads it.
        /// </summary>
        string m_restrictTimeStr = null;
        // 使用的星级
        Transform m_starBar = null;
        // 选中
        GameObject m_selectedRidePet = null;

        // 经验按钮
        GameObject m_expBtn = null;
        /// <summary>
        /// m_expListShow is the popup toggled by OpenExpList, and m_expList is its child holding
        /// one generated entry per experience item. UpdataPetExp walks m_expList to refresh the
        /// counts.
        /// </summary>
        Transform m_expListShow = null;
        Transform m_expList = null;
        GameObject clone = null;
        /// <summary>
        /// Floating "+N" label shown after each experience item is sent. SenduseExp resets and
        /// replays its alpha and position tweens.
        /// </summary>
        UILabel m_LevelQF = null;
        TweenAlpha m_LevelQFTweenA = null;
        TweenPosition m_LevelQFTweenP = null;

        // 育养材料
        UILabel m_stuffValue = null;
        /// <summary>
        /// Reborn material widgets. DisplayStuffUI returns before touching the icon, count or
        /// button when any of them is null.
        /// </summary>
        UISprite m_stuffIcon = null;
        // 材料数量(玩家拥有的数量)
        int m_stuffNumberAll = 0;
        // 材料数量（育养需要的数量）
        int m_stuffNumber = 0;
        /// <summary>
        /// Material item ID, needed count and owned count. DisplayStuffUI recomputes them;
        /// OnButtonReborn and OnButtonStuff read them.
        /// </summary>
        int m_stuffID = 0;
        // 育养按钮
        Transform m_buttonReborn = null;
        UILabel m_buttonRebornLabel = null;
        // 改名按钮
        Transform m_buttonRename = null;

        /// <summary>
        /// Attribute/skill sub-panel component. UpdataUI forwards each pet to it, and the arrow
        /// handlers also refresh its skill panel.
        /// </summary>
        MAndPInfoBasePanel m_baseInfoPanel = null;

        Transform m_btnBattle = null;

        /// <summary>
        /// Pet currently displayed. UpdataUI and the arrow handlers set it; the click, send and
        /// signal callbacks read it.
        /// </summary>
        MAPNode m_data = null;
        /// <summary>
        /// ID and reborn level of the last pet UpdataUI rendered. m_postID decides whether the
        /// preview model must be rebuilt.
        /// </summary>
        byte m_postReBorn = 0;
        ushort m_postID = 0;

        /// <summary>
        /// Preview model of the bare pet. It is loaded through EntitySkinManager and released with
        /// UnLoad when the pet changes or the panel is destroyed.
        /// </summary>
        EntitySkin m_petSkinUi = null;

        /// <summary>
        /// Player model riding the pet, created on demand by initRoleMolde. mountLoaded stays false
        /// until PlayerSkinChanged sees the mount part ready, and OnSkinChange keeps the rider
        /// hidden until then.
        /// </summary>
        PlayerSkinUI m_roleSkinUi = null;
        bool mountLoaded = false;

        /// <summary>
        /// Position of the shown pet in the list the arrows walk. The next/previous handlers
        /// bounds-check it against GetSortPet.
        /// </summary>
        int m_index = 0;
        /// <summary>
        /// True while the ride view (player on the pet) is selected instead of the bare pet.
        /// </summary>
        bool isSelectRidePet = false;

        /// <summary>
        /// Local player's appearance, read once in Awake and reused every time initRoleMolde builds
        /// the rider model.
        /// </summary>
        ShowOneData.m_playerInfo m_tmpInfo = new ShowOneData.m_playerInfo();

        /// <summary>
        /// Status button. UpdataUI stores the pet's status in its listener parameter and picks its
        /// sprite by that status.
        /// </summary>
        GameObject btnState = null;

        /// <summary>
        /// One-shot flag set through IsShowStarAnima. The next UpdataUI plays the star animation
        /// and clears it.
        /// </summary>
        bool isShowStarAnima = false;

        /// <summary>
        /// 材料回收 按钮
        /// </summary>
        GameObject btnRecycle;

        /// <summary>
        ///  属性 按钮
        /// </summary>
        GameObject btnAttribute;

        /// <summary>
        /// 技能 按钮
        /// </summary>
        GameObject btnSkill;


        /// <summary>
        /// 材料回收 UI 
        /// </summary>
        UnityEngine.Object recycleObj;
        /// <summary>
        /// 材料回收界面 Panel
        /// </summary>
        Transform m_recycleTran = null;

        /// <summary>
        /// The open recycle sub-panel, or null. ClickBtnReturn creates at most one;
        /// ClickAttriOrSkill destroys it and resets this field to null.
        /// </summary>
        public RidePetRecyclePanel recyclePanel = null;

        #endregion

        #region 结点检查方法

        /// <summary>
        /// 检查一只宠物知否已经养成
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool CheckGrowUp(MAPNode info)
        {
            if (info == null)
            {
                return false;
            }

            if (info.IsLight == false)
            {
                return false;
            }

            // Any one of these marks an owned pet as grown. For example, an owned pet with Star 1,
            // reBorn 0 and updatePropCount 0 falls through to false, and an unowned pet is already
            // rejected above. UpdataUI combines this with a player level threshold to show the
            // recycle button.
            if (info.Star > 1 || info.reBorn > 0 || info.updatePropCount != 0)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region UI信息点击回调方法

        /// <summary>
        /// 点击材料回收按钮，打开育养材料回收界面
        /// </summary>
        /// <param name="obj"></param>
        void ClickBtnReturn(GameObject obj)
        {
            // Only one recycle panel can exist at a time: a second click while it is open does
            // nothing, and nothing opens while no pet is displayed.
            if (recyclePanel != null)
            {
                return;
            }
            if (m_data == null)
            {
                return;
            }
            // The prefab is loaded synchronously once and cached in recycleObj; later opens only
            // instantiate it again.
            if (recycleObj == null)
            {
                recycleObj = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/MountAndPet/RidePetRecyclePanel");
            }
            GameObject recycleGo = GameObject.Instantiate(recycleObj) as GameObject;
            // Parenting under the recycle anchor and then resetting scale and position puts the
            // instance at the anchor's origin at unit scale.
            recycleGo.transform.parent = m_recycleTran;
            recycleGo.transform.localScale = Vector3.one;
            recycleGo.transform.localPosition = Vector3.zero;

            // Open receives the displayed pet. The arrow handlers call Open and Init again on this
            // same instance when the pet changes.
            recyclePanel = recycleGo.RequireComponent<RidePetRecyclePanel>();
            recyclePanel.Open(m_data);
        }

        #endregion

        #region 更新UI信息方法

        /// <summary>
        /// 更新宠物经验信息
        /// </summary>
        /// <param name="info"></param>
        public void UpdataPetExp(MAPNode info)
        {
            // Repeats only the level and bar part of UpdataUI. It runs when MAndPManager raises
            // OnUpdatePetSkill and on every goods update through UpdateItem.
            m_level.text = info.level.ToString();
            Database.Cfgpet data = Database.Cfgpet.Get(info.ID);
            Database.CfgpetLevelProperty levelData = Database.CfgpetLevelProperty.Get((int)info.level);
            bool isMaxLv = info.exp >= levelData.exp;
            // With exp 30 and a level requirement of 120, the bar is 0.25 and the label reads
            // 30/120. At 120 or above, the bar is full and the label shows 120/120.
            m_levelSpr.value = isMaxLv ? 1f : (float)info.exp / levelData.exp;
            m_levelSprLabel.text = isMaxLv ? levelData.exp + "/" + levelData.exp : info.exp + "/" + levelData.exp;
            if (m_expList != null)
            {
                for (int i = 0; i < m_expList.childCount; i++)
                {
                    Transform trans = m_expList.GetChild(i);
                    if (trans != null)
                    {
                        // Each entry carries its Cfgitem in UIEventListener.parameter, set by
                        // OpenExpList, so the bag count can be reread by item ID.
                        Database.Cfgitem itemCfg = UIEventListener.Get(m_expList.GetChild(i).gameObject).parameter as Database.Cfgitem;
                        var count = Goods.BackpackInfoManager.Instance.GetItemCountInBag(itemCfg.id);
                        // A zero count hides the number label rather than showing 0.
                        if (count > 0)
                        {
                            trans.transform.FindChild("Num").GetComponent<UILabel>().enabled = true;
                            trans.transform.FindChild("Num").GetComponent<UILabel>().text = count.ToString();
                        }
                        else
                        {
                            trans.transform.FindChild("Num").GetComponent<UILabel>().enabled = false;
                        }
                    }
                }

            }

        }

        /// <summary>
        /// 播放升级特效
        /// </summary>
        public void ShowLevelUpVfx()
        {
            // The previous effect is unloaded first, so only the latest level-up effect is
            // tracked. A vfxID of 0 means none has been played.
            if (vfxID != 0)
            {
                Singleton<VFXManager>.Instance.Unload(vfxID);
            }
            vfxID = Singleton<VFXManager>.Instance.PlayAt("ui/vfx_25_166", m_model.position, LayerUtils.UITop, null, 1f, 1f, false, true);
        }


        /// <summary>
        /// 更新UI显示
        /// </summary>
        /// <param name="info"></param>
        public void UpdataUI(MAPNode info)
        {
            // m_data and m_index are overwritten from the argument first, so the arrows and later
            // callbacks follow the pet passed in.
            m_data = info;
            m_index = m_data.Index;
            if (info != null)
            {
                // The recycle button is hidden by zero scale rather than deactivated. It appears
                // only when the player's level reaches the pet_recycle_open setting and
                // CheckGrowUp passes.
                if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) >= Cfgglobalsetup.GetInt("pet_recycle_open")
                   && CheckGrowUp(m_data))
                {
                    btnRecycle.transform.localScale = Vector3.one;
                }
                else
                {
                    btnRecycle.transform.localScale = Vector3.zero;
                }


                // Arrow visibility: index 0 hides previous, the last index of MAPetList hides
                // next, and any index in between shows both.
                if (m_index == 0)
                {
                    preBtn.SetActive(false);
                    nextBtn.SetActive(true);
                }
                else if (m_index == MAndPManager.Instance.MAPetList.Count - 1)
                {

                    preBtn.SetActive(true);
                    nextBtn.SetActive(false);
                }
                else
                {
                    preBtn.SetActive(true);
                    nextBtn.SetActive(true);
                }

                m_level.text = info.level.ToString();
                Database.Cfgpet data = Database.Cfgpet.Get(info.ID);
                Database.CfgpetLevelProperty levelData = Database.CfgpetLevelProperty.Get((int)info.level);
                bool isMaxLv = info.exp >= levelData.exp;
                m_levelSpr.value = isMaxLv ? 1f : (float)info.exp / levelData.exp;
                m_levelSprLabel.text = isMaxLv ? levelData.exp + "/" + levelData.exp : info.exp + "/" + levelData.exp;
                m_name.text = info.Name;
                m_born.text = string.Format("({0})", GetRebornDes(info.reBorn));
                // Owned pets show their stored battle value and get a working experience button.
                if (info.IsLight)
                {
                    m_battleValue.SetStrContent(UIResourPath.GetNumberStr((uint)info.BattleValue), Color.white, '1');
                    m_expBtn.GetComponent<UISprite>().color = UnityEngine.Color.white;
                    m_expBtn.GetComponent<BoxCollider>().enabled = enabled;
                }
                else
                {
                    // For a pet not yet owned, the value comes from MAndPManager using ID,
                    // quality, star and reborn. The experience button is greyed and its collider
                    // disabled so it cannot be clicked.
                    var battleValue = MAndPManager.Instance.GetCalcPetBattle(info.ID, info.Quality, info.Star, info.reBorn);
                    m_battleValue.SetStrContent(UIResourPath.GetNumberStr((uint)battleValue), Color.white, '1');
                    m_expBtn.GetComponent<UISprite>().color = UnityEngine.Color.gray;
                    m_expBtn.GetComponent<BoxCollider>().enabled = false;
                }

                // Both descriptions format a localized template with attribute text from UIData.
                // The first uses the global petleader_for_lord setting, the second this pet's
                // MasterAdd. The second keeps its previous text when the pet has no config.
                m_convertDes.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.petConvertDes), UIData.GetAttributrInfo(2, Cfgglobalsetup.GetFloat("petleader_for_lord"), false));
                Database.Cfgpet pet = Database.Cfgpet.Get(info.ID);
                if (pet != null)
                {
                    m_convertDes_1.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.petConvertDes2), UIData.GetAttributrInfo(2, pet.MasterAdd, false));
                }

                // 检查是否为限时坐骑
                m_restrictTime.gameObject.SetActive(info.IsSpecial);
                // Remaining time is expiry minus current server time, clamped at zero. For
                // example, expiry 1000 and server time 1200 give -200, which is shown as 0.
                if (info.IsSpecial)
                {
                    long leftTime = (long)(info.Time - GameTime.GetCurServeTime);
                    if (leftTime < 0)
                    {
                        leftTime = 0;
                    }
                    m_restrictTime.text = string.Format("{0}{1}", m_restrictTimeStr, GameTime.GetTimeDescrip((ulong)leftTime));
                }

                Database.Cfgpet petdata = Database.Cfgpet.Get(info.ID);


                // The preview is rebuilt only when the pet ID differs from the last one rendered.
                // A data refresh for the same pet keeps the loaded model.
                if (m_data == null || m_postID != info.ID)
                {
                    // 旧的移除
                    if (m_petSkinUi != null)
                    {
                        // Both old models are released before new ones are created, so only one
                        // pet and at most one rider sit under m_model.
                        EntitySkinManager.Instance.UnLoad(m_petSkinUi);
                        m_petSkinUi = null;
                    }

                    if (m_roleSkinUi != null)
                    {
                        m_roleSkinUi.Destroy();
                        m_roleSkinUi = null;
                    }

                    // The anchor is scaled to 270 times the pet's UIModelScale; a UIModelScale of
                    // 0.5 gives 135 on every axis.
                    float scale = 270.0f * info.UIModelScale;
                    m_model.localScale = scale * Vector3.one;

                    // 新的加载
                    m_petSkinUi = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(0, LayerUtils.UIRole, false);
                    // OnSkinChange places the model once its parts finish loading. The body path
                    // is set only when the pet has config.
                    m_petSkinUi.SetChangeCallback(OnSkinChange);
                    if (petdata != null)
                    {
                        m_petSkinUi.SetSkinPath(SkinComponentsType.Body, petdata.modelPath);
                    }
                    // In ride view a new rider is built immediately, so switching pets stays in
                    // ride mode.
                    if (isSelectRidePet)
                    {
                        initRoleMolde();
                    }
                }
                if (petdata != null)
                {
                    if (m_petSkinUi != null)
                    {
                        // The reborn effect is reassigned on every refresh, even when the model is
                        // kept. The slot comes from reborn_effect_bone, and the path ends with the
                        // reborn level, so reBorn 2 gives a path ending in _2.
                        m_petSkinUi.SetSkinPath(
                        m_petSkinUi.GetSkinComponentsTypeBySlot((SlotTool.Slot)petdata.reborn_effect_bone),
                        "VFX/" + petdata.reborn_effect + "_" + info.reBorn);
                    }
                }
            }

            var titleName = m_btnBattle.transform.Find("Name").GetComponent<UILabel>();
            // Battle button states. An owned pet while another pet is fighting gets a clickable
            // button with pet_own text. The fighting pet itself is greyed with pet_fighting, and
            // an unowned pet is greyed with pet_unown. When there is no battle pet and this pet is
            // owned, none of the branches run, so the button keeps its previous state.
            if (MAndPManager.Instance.CurBattleInfo != null
                && MAndPManager.Instance.CurBattleInfo.ID != info.ID
                && info.IsLight)
            {
                m_btnBattle.GetComponent<UISprite>().color = UnityEngine.Color.white;
                m_btnBattle.GetComponent<BoxCollider>().enabled = true;
                titleName.text = Locale.TextManager.GetText_S(Locale.TextDef.pet_own);
            }
            else if (MAndPManager.Instance.CurBattleInfo != null
                    && MAndPManager.Instance.CurBattleInfo.ID == info.ID)
            {
                m_btnBattle.GetComponent<UISprite>().color = UnityEngine.Color.gray;
                m_btnBattle.GetComponent<BoxCollider>().enabled = false;
                titleName.text = Locale.TextManager.GetText_S(Locale.TextDef.pet_fighting);
            }
            else if (!info.IsLight)
            {
                m_btnBattle.GetComponent<UISprite>().color = UnityEngine.Color.gray;
                m_btnBattle.GetComponent<BoxCollider>().enabled = false;
                titleName.text = Locale.TextManager.GetText_S(Locale.TextDef.pet_unown);
            }


            // Recorded after the model step, so the next call compares against this pet.
            m_postReBorn = info.reBorn;
            m_postID = info.ID;
            // normal means owned and not limited-time. Only such pets show the star bar and the
            // reborn label.
            bool normal = info.IsLight && !info.IsSpecial;

            // 星级
            SetStartUpInfo(info == null ? 0 : info.Star, m_starBar);
            // 播放星级动画
            if (isShowStarAnima)
            {
                // Cleared before playing, so the animation runs once per request.
                isShowStarAnima = false;
                ShowStarAnimation(info.Star);
            }

            m_starBar.localScale = normal ? Vector3.one : Vector3.zero;

            // 育养和改名的按钮，材料显示
            m_born.gameObject.SetActive(normal);
            m_baseInfoPanel.UpdataUI(info, false);

            // The status value travels in the button's listener parameter. The button shows only
            // for owned pets, and MAndPManager picks its sprite by status.
            UIEventListener.Get(btnState).parameter = (ushort)info.Status;
            btnState.SetActive(info.IsLight);
            btnState.GetComponent<UISprite>().spriteName = MAndPManager.Instance.GetBtnStateIconByStatus(info.Status);

        }


        #endregion

        /// <summary>
        /// Called by the pet skin whenever one of its parts changes. It reparents the root under
        /// m_model, turns it -140 degrees around Y, and positions it by the body height (9 when
        /// there is no body yet) so the model centers on the UI anchor. It also restarts the
        /// looping idle animation.
        /// </summary>
        private void OnSkinChange(int type, object param)
        {
            //This is the parent where we place our role and fashions UI
            if (m_petSkinUi != null && m_petSkinUi.root != null)
            {
                m_petSkinUi.root.parent = m_model;
                m_petSkinUi.root.localRotation = Quaternion.Euler(0, -140, 0);
                m_petSkinUi.root.localScale = Vector3.one;

                // 调整模型中心点到父节点中心
                float height = 9f;

                if (m_petSkinUi.body != null)
                {
                    height = m_petSkinUi.body.height;
                }
                m_petSkinUi.root.position = Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(
                                            m_model.position, height);
                m_petSkinUi.Play("idle", WrapMode.Loop, true, 0.2f, 1f, 0f);

                // Only when the changed part is the reborn hit effect, and type is not 4, is that
                // effect scaled for this pet's ID and reborn level.
                if (type != 4 
                    && (SkinComponentsType)param == SkinComponentsType.VFXPetRebornHit)
                {
                    MAndPManager.Instance.SetPetRebornEffectScale(m_data.ID, m_data.reBorn,m_petSkinUi);
                }

            }

            // Visibility is reapplied after every part load. In ride view the bare pet is hidden,
            // and the rider shows only once mountLoaded is true; otherwise the rider is hidden and
            // the pet shown.
            if (isSelectRidePet)
            {
                if (m_roleSkinUi != null)
                {
                    m_roleSkinUi.skin.root.localScale = mountLoaded ? Vector3.one : Vector3.zero;
                }
                m_petSkinUi.root.localScale = Vector3.zero;
            }
            else
            {
                if (m_roleSkinUi != null)
                {
                    m_roleSkinUi.skin.root.localScale = Vector3.zero;
                }
                m_petSkinUi.root.localScale = Vector3.one;
            }

        }

        /// <summary>
        /// Part-loaded callback for the rider model; type 4 returns before the parameter is cast.
        /// The body part is unhidden once its path and animation player exist. The mount part also
        /// moves the rider under m_model at the pet's position, resets scales and rotation, plays
        /// idle, and sets mountLoaded so OnSkinChange stops hiding it.
        /// </summary>
        void PlayerSkinChanged(int type, object parm)
        {
            if (type == 4) return;
            SkinComponentsType sct = (SkinComponentsType)parm;
            switch (sct)
            {
                case SkinComponentsType.Body:
                    if (m_roleSkinUi.skin.HasSkinPath(sct) && m_roleSkinUi.skin.HasAnimationPlayer(sct))
                    {
                        m_roleSkinUi.skin.GetSkin(SkinComponentsType.Body).localScale = Vector3.one;
                    }
                    break;
                case SkinComponentsType.Mount:
                    if (m_roleSkinUi.skin.HasSkinPath(sct) && m_roleSkinUi.skin.HasAnimationPlayer(sct))
                    {
                        Transform root = m_roleSkinUi.skin.root;
                        root.parent = m_model;
                        root.position = m_petSkinUi.root.position;
                        root.localScale = Vector3.one;
                        m_roleSkinUi.skin.body.transform.localScale = Vector3.one;

                        m_roleSkinUi.skin.GetSkin(SkinComponentsType.Mount).localScale = Vector3.one;
                        m_roleSkinUi.skin.GetSkin(SkinComponentsType.Body).localScale = Vector3.one;
                        root.localRotation = Quaternion.Euler(0, -140, 0);
                        m_roleSkinUi.Play("idle", WrapMode.Loop);
                        mountLoaded = true;
                    }
                    break;
            }
        }

        #region 显示和隐藏属性方法
        /// <summary>
        /// 点击属性或技能按钮，关闭材料回收界面
        /// </summary>
        /// <param name="obj"></param>
        public void ClickAttriOrSkill(GameObject obj)
        {
            // Destroys the anchor's first child, the recycle panel instance, and clears the
            // reference so ClickBtnReturn can create a new one.
            if (m_recycleTran.childCount > 0)
            {
                Destroy(m_recycleTran.GetChild(0).gameObject);
            }
            recyclePanel = null;
        }

        /// <summary>
        /// Returns the sub-panel to the attribute tab: closes the recycle panel and sets the
        /// toggles so recycle is off and attribute is on.
        /// </summary>
        public void ReShowAttri()
        {
            ClickAttriOrSkill(btnAttribute);
            btnRecycle.GetComponent<UIToggle>().value = false;
            btnAttribute.GetComponent<UIToggle>().value = true;
        }

        #endregion

        #region 注册相关回调

        /// <summary>
        /// Subscribes first, then caches child widgets by path. These subscriptions last for the
        /// object's lifetime and are removed in OnDestroy. The reborn signal is handled separately
        /// in OnEnable/OnDisable.
        /// </summary>
        void Awake()
        {
            Game.Sig.MountAndPet.slot_OnUpdateOne += NoticeUpdateOne;
            MAndPManager.Instance.OnUpdatePetSkill += UpdataPetExp;
            Game.Sig.property.slot_AttributeChange_UInt64 += NoticeBattleValue;

            Game.Sig.goods.slot_GoodsUpdateOne += UpdateItem;

            #region 添加 材料回收 按钮，初始化回收材料界面
            btnRecycle = transform.Find("BtnRecycle").gameObject;
            UIEventListener.Get(btnRecycle).onClick = ClickBtnReturn;

            m_recycleTran = transform.Find("MAndPInfoBasePanel/Content/recycle");
            #endregion

            btnAttribute = transform.Find("MAndPInfoBasePanel/Option/Attribute").gameObject;
            btnSkill = transform.Find("MAndPInfoBasePanel/Option/Skill").gameObject;


            // Both tabs share one handler, so switching to either tab closes the recycle panel.
            UIEventListener.Get(btnAttribute).onClick = UIEventListener.Get(btnSkill).onClick = ClickAttriOrSkill;

            m_model = transform.Find("Preview/Role");
            m_level = transform.Find("Info/Level/Value").GetComponent<UILabel>();
            m_levelSpr = transform.Find("Info/Bar").GetComponent<UIProgressBar>();
            m_levelSprLabel = transform.Find("Info/Bar/value").GetComponent<UILabel>();
            m_name = transform.Find("Info/ButtonName/Name").GetComponent<UILabel>();
            m_born = transform.Find("Info/born").GetComponent<UILabel>();
            m_LevelQF = transform.Find("Info/Bar/LevelQF").GetComponent<UILabel>();
            // The tweens are enabled here; SenduseExp restarts them from the beginning on each
            // send.
            m_LevelQFTweenA = m_LevelQF.gameObject.GetComponent<TweenAlpha>(); m_LevelQFTweenA.enabled = true;
            m_LevelQFTweenP = m_LevelQF.gameObject.GetComponent<TweenPosition>(); m_LevelQFTweenP.enabled = true;
            m_convertDes = transform.Find("Info/ConvertDes").GetComponent<UILabel>();
            m_convertDes_1 = transform.Find("Info/ConvertDes_1").GetComponent<UILabel>();
            m_restrictTime = transform.Find("Info/TimeRestrict").GetComponent<UILabel>();
            m_battleValue = transform.Find("Info/BattleValue").GetComponent<UIArrayTexture>();
            // The base info panel component is added here rather than looked up, and UpdataUI
            // feeds it every pet.
            m_baseInfoPanel = transform.Find("MAndPInfoBasePanel").gameObject.AddComponent<MAndPInfoBasePanel>();
            m_starBar = transform.Find("Info/Star");
            m_selectedRidePet = transform.Find("Info/ridePet_Performance/Switch/selected").gameObject;
            // Ride view starts off, matching isSelectRidePet being false.
            m_selectedRidePet.SetActive(false);

            isSelectRidePet = false;
            m_btnBattle = transform.Find("Info/btnBattle");

            UIEventListener.Get(m_selectedRidePet.transform.parent.gameObject).onClick = btnChangeShowPetStateHandler;
            UIEventListener.Get(m_btnBattle.gameObject).onClick = btnChangePetHandler;

            // Appearance values are read only here, and initRoleMolde reuses them each time it
            // builds the rider.
            m_tmpInfo.career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
            m_tmpInfo.race = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Race);
            m_tmpInfo.sex = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
            m_tmpInfo.head = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
            m_tmpInfo.body = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Breastplate);
            m_tmpInfo.weapon = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.__EquipmentIDBegin);
            m_tmpInfo.wing = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.WingLevel);
            m_tmpInfo.fashionList = LPersistentData.localPlayer.GetProp_FashionList();

            UIEventListener.Get(transform.Find("Preview/Drag").gameObject).onDrag = OnDragWhirl;

            nextBtn = transform.Find("Info/bntNext").gameObject;
            preBtn = transform.Find("Info/bntpre").gameObject;
            // The arrows use += while the other buttons use =, so any click delegates already on
            // the arrows are kept.
            UIEventListener.Get(nextBtn).onClick += btnNextPetHandler;
            UIEventListener.Get(preBtn).onClick += btnPrePetHandler;

            btnState = transform.Find("Info/BtnState").gameObject;
            UIEventListener.Get(btnState).onClick = (go) =>
            {
                RidePetAttributePanel.Open();
            };

            m_expBtn = transform.Find("Info/LevelBtn").gameObject;
            m_expListShow = transform.Find("Info/LevelBtn/Show").transform;
            m_expList = transform.Find("Info/LevelBtn/Show/List").transform;
            clone = transform.FindChild("Info/LevelBtn/Clone").gameObject;

            // Clicking either the level button or the open popup calls OpenExpList, which toggles
            // the popup.
            UIEventListener.Get(m_expBtn).onClick = (go) =>
            {
                OpenExpList();
            };

            UIEventListener.Get(m_expListShow.gameObject).onClick = (go) =>
            {
                OpenExpList();
            };

        }

        /// <summary>
        /// Toggles the experience item popup. Only on an opening where the list is still empty does
        /// it build one entry per item config whose itemType is 35.
        /// </summary>
        private void OpenExpList()
        {
            if (m_expListShow.gameObject.activeSelf)
            {
                m_expListShow.gameObject.SetActive(false);
            }
            else
            {
                m_expListShow.gameObject.SetActive(true);
                if (m_expList.childCount == 0)
                {
                    Database.Cfgitem[] ary = Database.Cfgitem.GetAll();
                    List<Database.Cfgitem> list = new List<Database.Cfgitem>();
                    for (int i = 0; i < ary.Length; i++)
                    {
                        if (ary[i].itemType == 35)
                        {
                            list.Add(ary[i]);
                        }
                    }

                    // If no such item exists, the popup stays open but empty, and the next opening
                    // tries again because the list is still empty.
                    if (list.Count == 0)
                    {
                        return;
                    }

                    for (int i = 0; i < list.Count; i++)
                    {
                        var count = Goods.BackpackInfoManager.Instance.GetItemCountInBag(list[i].id);
                        GameObject itemGo = ItemSet.SetTipsItem(m_expList.gameObject, list[i].id, (uint)count, false, true, false);

                        if (count > 0)
                        {
                            itemGo.transform.FindChild("Num").GetComponent<UILabel>().enabled = true;
                            itemGo.transform.FindChild("Num").GetComponent<UILabel>().text = count.ToString();
                        }
                        else
                        {
                            itemGo.transform.FindChild("Num").GetComponent<UILabel>().enabled = false;
                        }

                        // Entries are stacked 80 units apart upward; the third entry (i = 2) sits
                        // at y = 160.
                        itemGo.transform.localPosition = new Vector3(0, i * 80, 0);
                        UIEventListener.Get(itemGo.gameObject).parameter = list[i];
                        // Press-and-hold: pressing schedules one send after 0.2 seconds, and
                        // releasing removes the pending timer, so a quick tap cancels it before it
                        // fires. itemIndex holds only the latest timer ID.
                        UIEventListener.Get(itemGo.gameObject).onPress += (_go, bol) =>
                        {
                            if (bol)
                            {
                                Database.Cfgitem itemId = UIEventListener.Get(_go).parameter as Database.Cfgitem;
                                itemIndex = TimerUtil.SetTimeOut(0.2f, () =>
                                {
                                    // Unity's overloaded null check detects that the panel was
                                    // destroyed before the timer fired.
                                    if (this == null)
                                    {
                                        return;
                                    }
                                    if ((itemId != null) && (m_data != null))
                                    {
                                        SenduseExp(itemId, m_data.ID);
                                    }
                                });
                            }
                            else
                            {
                                TimerUtil.RemoveTimeOut(itemIndex);
                            }
                        };

                        UIEventListener.Get(itemGo.gameObject).onClick = (_go) =>
                        {
                            Database.Cfgitem itemId = UIEventListener.Get(_go).parameter as Database.Cfgitem;
                            SenduseExp(itemId, m_data.ID);
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Sends a one-item level-up request. It stops early when the pet's level has reached the
        /// player's level, showing the pet_level_1 prompt. It also stops when the bag holds none of
        /// the item, opening the item source panel unless one is already open. Both early exits
        /// play a sound.
        /// </summary>
        private void SenduseExp(Database.Cfgitem itemId, int petId)
        {
            var count = Goods.BackpackInfoManager.Instance.GetItemCountInBag(itemId.id);
            int roleLv = WorldState.activeScene.GetLocalPlayer().GetProp_Level();
            if (m_data.level >= roleLv)
            {
                EventSound.play(22);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.pet_level_1), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            if (count <= 0)
            {
                EventSound.play(22);
                if (UIManager.Instance.FindUISceneByType<ItemJumpPanel>(false) == null)
                {
                    ItemJumpPanel.ItemJump(itemId.id);
                }
                return;
            }

            // The item config ID is sent as m_itemUID, and the pet ID is narrowed to ushort; each
            // request uses exactly one item.
            U2GS_PetLevelUp petLevelUp = new U2GS_PetLevelUp();
            petLevelUp.m_itemUID = (ulong)itemId.id;
            petLevelUp.m_petID = (ushort)petId;
            petLevelUp.m_useNum = 1;
            Networker.Instance.SendMessage(petLevelUp);
            EventSound.play(31);

            // The "+useParam1" float plays right after sending, before any reply, by resetting
            // both tweens and playing them forward.
            m_LevelQF.text = "+" + itemId.useParam1.ToString();
            m_LevelQFTweenP.ResetToBeginning();
            m_LevelQFTweenA.ResetToBeginning();
            m_LevelQFTweenP.PlayForward();
            m_LevelQFTweenA.PlayForward();
        }

        /// <summary>
        /// Builds the rider from the cached appearance, mounts the displayed pet on it, and hides
        /// the bare pet at once. mountLoaded is reset before MountPet, so OnSkinChange keeps the
        /// rider hidden until PlayerSkinChanged reports the mount part loaded.
        /// </summary>
        private void initRoleMolde()
        {
            Database.Cfgpet pcg = Database.Cfgpet.Get(m_data.ID);
            m_petSkinUi.root.localScale = Vector3.zero;
            m_roleSkinUi = new PlayerSkinUI(m_tmpInfo.race, m_tmpInfo.sex, m_tmpInfo.career,
                                            m_tmpInfo.head, m_tmpInfo.weapon, m_tmpInfo.body, m_tmpInfo.wing, 15, "");
            m_roleSkinUi.SetSkinChanged(PlayerSkinChanged);
            m_roleSkinUi.SetFashion(m_tmpInfo.fashionList);
            mountLoaded = false;
            m_roleSkinUi.MountPet(m_data.ID);


            // The initial placement mirrors the mount branch of PlayerSkinChanged: same parent,
            // the pet's position, and the same rotation.
            if (pcg != null)
            {
                Transform root = m_roleSkinUi.skin.root;
                root.parent = m_model;
                root.position = m_petSkinUi.root.position;
                m_roleSkinUi.skin.body.transform.localScale = Vector3.one;
                root.localRotation = Quaternion.Euler(0, -140, 0);
                m_roleSkinUi.Play("idle", WrapMode.Loop);
            }

        }

        /// <summary>
        /// Does nothing for pets without config. When no rider exists, the toggle builds one, which
        /// hides the pet itself, and returns. Otherwise the toggle only swaps the two models'
        /// scales.
        /// </summary>
        void btnChangeShowPetStateHandler(GameObject go)
        {
            if (Database.Cfgpet.Get(m_data.ID) == null)
            {
                return;
            }

            isSelectRidePet = !isSelectRidePet;
            m_selectedRidePet.SetActive(isSelectRidePet);

            if (m_roleSkinUi == null)
            {
                initRoleMolde();
                return;
            }

            if (isSelectRidePet)
            {
                m_roleSkinUi.skin.root.localScale = Vector3.one;
                m_petSkinUi.root.localScale = Vector3.zero;
            }
            else
            {
                m_roleSkinUi.skin.root.localScale = Vector3.zero;
                m_petSkinUi.root.localScale = Vector3.one;
            }
        }
        // 上阵的按钮回调
        void btnChangePetHandler(GameObject go)
        {
            // Asks MAndPManager to make the displayed pet the battle pet. UpdataUI greys this
            // button when the pet already is the battle pet.
            if (m_data != null)
            {
                MAndPManager.Instance.SwitchPet(m_data.ID);
            }
        }

        /// <summary>
        /// Moves to the next pet in MAndPManager's sorted list and does nothing at the last index.
        /// An open recycle panel is reopened and reinitialized for the new pet before UpdataUI. The
        /// skill panel is then refreshed with isAddUpdateSkill cleared.
        /// </summary>
        void btnNextPetHandler(GameObject go)
        {
            List<MAPNode> mapList = MAndPManager.Instance.GetSortPet();
            if (m_index < mapList.Count - 1)
            {
                m_index++;
                m_data = mapList[m_index];
                if (m_data != null)
                {
                    if (recyclePanel != null)
                    {
                        recyclePanel.Open(m_data);
                        recyclePanel.Init();
                    }
                    UpdataUI(m_data);


                    if (m_baseInfoPanel != null && m_baseInfoPanel.m_skillPanel != null)
                    {
                        m_baseInfoPanel.m_skillPanel.isAddUpdateSkill = false;
                        m_baseInfoPanel.m_skillPanel.OnUpdatePet(m_data);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of btnNextPetHandler, with index 0 as the lower bound.
        /// </summary>
        void btnPrePetHandler(GameObject go)
        {
            if (m_index > 0)
            {
                m_index--;
                List<MAPNode> mapList = MAndPManager.Instance.GetSortPet();
                m_data = mapList[m_index];
                if (m_data != null)
                {
                    if (recyclePanel != null)
                    {
                        recyclePanel.Open(m_data);
                        recyclePanel.Init();
                    }
                    UpdataUI(m_data);

                    if (m_baseInfoPanel != null && m_baseInfoPanel.m_skillPanel != null)
                    {
                        m_baseInfoPanel.m_skillPanel.isAddUpdateSkill = false;
                        m_baseInfoPanel.m_skillPanel.OnUpdatePet(m_data);
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the Awake subscriptions, releases both preview models, stops the reborn effects,
        /// and removes any pending experience send timer. The skill handler is removed only when
        /// the MAndPManager instance is non-null.
        /// </summary>
        void OnDestroy()
        {
            Game.Sig.MountAndPet.slot_OnUpdateOne -= NoticeUpdateOne;
            Game.Sig.property.slot_AttributeChange_UInt64 -= NoticeBattleValue;
            Game.Sig.goods.slot_GoodsUpdateOne -= UpdateItem;
            if (MAndPManager.Instance != null)
            {
                MAndPManager.Instance.OnUpdatePetSkill -= UpdataPetExp;
            }
            if (m_petSkinUi != null)
            {
                EntitySkinManager.Instance.UnLoad(m_petSkinUi);
                m_petSkinUi = null;
            }
            if (m_vfxCont != null)
            {
                m_vfxCont.StopAll();
            }
            if (m_roleSkinUi != null)
            {
                m_roleSkinUi.Destroy();
                m_roleSkinUi = null;
            }
            TimerUtil.RemoveTimeOut(itemIndex);
        }

        void Start()
        {

        }

        /// <summary>
        /// Each activation restarts the pet's looping idle on its legacy Animation, refreshes the
        /// reborn material display, and subscribes to the reborn signal. OnDisable removes that
        /// subscription, so reborn notices are handled only while the panel is enabled.
        /// </summary>
        void OnEnable()
        {
            if (m_petSkinUi != null && m_petSkinUi.root != null)
            {
                Animation anim = m_petSkinUi.root.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;
                    anim.Play("idle");
                    anim.cullingType = AnimationCullingType.BasedOnRenderers;
                }
            }
            if (m_data != null)
            {
                DisplayStuffUI(m_data);
            }
            Game.Sig.MountAndPet.slot_PetReborn += NoticeReborn;
        }

        void OnDisable()
        {
            Game.Sig.MountAndPet.slot_PetReborn -= NoticeReborn;
            if (m_vfxCont != null)
            {
                m_vfxCont.StopAll();
            }
        }

        /// <summary>
        /// A horizontal drag turns both models around Y by the negative drag delta in degrees; a
        /// drag of 10 to the right turns them by -10.
        /// </summary>
        void OnDragWhirl(GameObject go, Vector2 m)
        {
            if (m_petSkinUi != null && m_petSkinUi.root != null)
            {
                m_petSkinUi.root.transform.Rotate(0f, -m.x, 0f);
            }

            if (m_roleSkinUi != null && m_roleSkinUi.skin.root != null)
            {
                m_roleSkinUi.skin.root.transform.Rotate(0f, -m.x, 0f);
            }

        }

        #endregion

        #region 监听相关回调
        /// <summary>
        /// Refreshes only when the update concerns the displayed pet and a battle pet exists.
        /// </summary>
        private void NoticeUpdateOne(MAPNode info)
        {
            if (m_data != null && m_data.ID == info.ID && MAndPManager.Instance.CurBattleInfo != null)
            {
                UpdataUI(info);
            }
        }

        /// <summary>
        /// The defaults let this match the goods signal. Bag type and sort ID are ignored, and the
        /// experience counts are refreshed for the shown pet.
        /// </summary>
        private void UpdateItem(byte bagType = 0, byte sortId = 0)
        {
            UpdataPetExp(m_data);
        }

        /// <summary>
        /// 战斗属性更新
        /// </summary>    
        void NoticeBattleValue(PelnoTra.Character character, RolebaseAttribute type, ulong value)
        {
            if (character == null)
                return;
            if (character.IsLocal() == false)
                return;
        }
        /// <summary>
        ///
        ///  培养
        /// </summary>
        /// <param name="info"></param>
        void NoticeReborn(MAPNode info)
        {
            if (m_data != null && m_data.ID == info.ID)
            {
                if (m_vfxCont != null)
                {
                    m_vfxCont.StopAll();
                }

                m_vfxCont.Bind(m_model);
                m_vfxCont.Play(RebornEffectPath, true, m_model, null, LayerUtils.UIRole, 1f, 0.6f, new Vector3(0f, -3f, 0f), true);
            }
        }
        /// <summary>
        /// 更改宠物的名字
        /// </summary>
        /// <param name="go"></param>
        void OnButtonRename(GameObject go)
        {
            MAPNode data = MAndPManager.Instance.CurBattleInfo;
            if (data != null)
            {
                MAndPReNamePanel.Open(data);
            }
        }

        /// <summary>
        /// Shows the tip for the material ID last set by DisplayStuffUI.
        /// </summary>
        void OnButtonStuff(GameObject go)
        {
            Singleton<global::UICommon.BaseTips>.Instance.TipsPanelShow(m_stuffID, go, true, null, null, null, true);
        }

        /// <summary>
        /// Returns at once when OperateCD.OpCdHandle rejects the call. With enough material, the
        /// reborn request is sent for the shown pet; otherwise the item source panel opens for the
        /// material with RidePetInfoPanel as its origin. When no material is required, both counts
        /// are 0 and the request is sent.
        /// </summary>
        void OnButtonReborn(GameObject go)
        {
            if (!OperateCD.OpCdHandle(12, true, 1.5f))
            {
                return;
            }
            if (m_stuffNumberAll >= m_stuffNumber)
            {
                if (m_data != null)
                {
                    U2GS_RawPet protocol = new U2GS_RawPet();
                    protocol.m_petID = m_data.ID;
                    Networker.Instance.SendMessage(protocol);
                }
            }
            else
            {
                ItemJumpPanel.ItemJump(m_stuffID,  UIPanelName.RidePetInfoPanel);
            }
        }
        //显示培养需要消耗的材料的id和数量。
        void DisplayStuffUI(MAPNode info)
        {
            // All three values are reset, so a pet without config or avatar leaves ID 0 and needed
            // count 0. GetStuffIDAndNumber fills the ID and needed count from the avatar and
            // reborn level.
            m_stuffID = 0;
            m_stuffNumber = 0;
            m_stuffNumberAll = 0;
            Database.Cfgpet data = Database.Cfgpet.Get(info.ID);
            if (data != null)
            {
                if (data.avatar != null)
                {
                    MAndPAttributePanel.GetStuffIDAndNumber(0, data.avatar, info.reBorn, ref m_stuffNumber, ref m_stuffID, 1);
                }
            }
            Database.Cfgitem itemCfg = Database.Cfgitem.GetFromDict(m_stuffID);
            if (m_stuffIcon == null || m_stuffValue == null || m_buttonReborn == null)
            {
                return;
            }
            UIResourPath.SetAllIcon(ResourceType.Item, m_stuffIcon, itemCfg != null ? itemCfg.iconPath.ToString() : string.Empty);
            m_stuffNumberAll = Goods.BackpackInfoManager.Instance.GetItemCountInBag(m_stuffID);
            UILabelTool.SetMaterial(m_stuffValue, m_stuffID, m_stuffNumber, 0);
            // Only owned, non-limited pets below MaxRebornLevel can be reborn. Otherwise the count
            // reads -/- and the button is greyed with its collider off.
            bool isMax = !info.IsLight || info.reBorn >= MAndPManager.Instance.MaxRebornLevel || info.IsSpecial;
            if (isMax)
            {
                m_stuffValue.text = "-/-";
            }
            m_buttonReborn.GetComponent<UISprite>().color = isMax ? UnityEngine.Color.gray : UnityEngine.Color.white;
            m_buttonReborn.GetComponent<BoxCollider>().enabled = !isMax;
        }

        #endregion
        #region public 方法

        /// <summary>
        /// Formats the localized reborn-count template with the given count; UpdataUI wraps the
        /// result in parentheses.
        /// </summary>
        public static string GetRebornDes(int reborn)
        {
            return string.Format(Locale.TextManager.GetText_S(Locale.TextDef.mount_bornTimes), reborn);

        }
        /// <summary>
        /// 设置升星的对象
        /// </summary>
        /// <param name="start">星级</param>
        /// <param name="trans">父物体</param>
        public static void SetStartUpInfo(int start, Transform trans)
        {

            // Stars are grouped by five. starNum fills the slots within a group, lvl cycles 1 to 5
            // every five stars, and type advances every 25. Star 7 gives lvl 2, type 0, starNum 2,
            // so slots 0 and 1 get Gem_0_2. Star 25 gives lvl 5, type 0, starNum 5. Star 26 gives
            // lvl 1, type 1, starNum 1. Star 0 gives lvl 1, type 0, starNum 0, so every slot is
            // emptied.
            int lvl = ((start - 1) / 5) % 5 + 1;
            int type = ((start - 1) / 5 / 5) % 5;
            int starNum = 0;
            if (start % 5 == 0 && start != 0)
            {
                starNum = 5;
            }
            else
            {
                starNum = start % 5;
            }
            if (trans != null)
            {
                var bigIconPath = "Gem_" + type + "_" + lvl;
                var backPath = "Gem_" + type + "_Bg";
                // Expects children back0 to back4 and 0 to 4 under trans. Each back gets
                // Gem_{type}_Bg; slots below starNum get the gem sprite, and the rest get an empty
                // sprite name.
                for (int i = 0; i < 5; i++)
                {
                    UISprite back = trans.Find(string.Format("back{0}", i)).GetComponent<UISprite>();
                    if (back != null)
                    {
                        UIResourPath.SetAllSprite(ResourceType.Public, back, backPath);
                        back.color = UnityEngine.Color.white;
                    }

                    UISprite s = trans.Find(i.ToString()).GetComponent<UISprite>();
                    if (s != null)
                    {
                        if (i < starNum)
                        {
                            UIResourPath.SetAllSprite(ResourceType.Public, s, bigIconPath);
                        }
                        else
                        {
                            s.spriteName = string.Empty;
                        }
                    }

                }
            }

        }
        /// <summary>
        /// 显示升星动画
        /// </summary>
        /// <param name="star"></param>
        private void ShowStarAnimation(int star)
        {
            // Animates the slot of the newest star: star 7 maps to slot 1 and star 5 to slot 4.
            // Deactivating and reactivating the object restarts its animation.
            star--;
            var starIndex = star % 5;
            var anima = m_starBar.Find(starIndex.ToString()).GetComponent<Animation>();
            if (anima != null)
            {
                anima.enabled = true;
                anima.gameObject.SetActive(false);
                anima.gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// 播放星级动画
        /// </summary>
        public bool IsShowStarAnima
        {
            set { isShowStarAnima = value; }
        }

        #endregion

        string m_rebornStr = string.Empty;
        /// <summary>
        /// Container for the reborn effect. OnDisable and OnDestroy stop it, and NoticeReborn stops
        /// it before playing again.
        /// </summary>
        private PelroTo.VFX.BindVFXContainer m_vfxCont = new PelroTo.VFX.BindVFXContainer();
    }
}
