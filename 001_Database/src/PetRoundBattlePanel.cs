/*
 * Shows a turn-based pet battle as a row of character cards, plus a countdown, a skip button and
 * either a chapter/turn header or an opponent health bar. Static entry points such as
 * OnPetBattleSequence, OnPetMove, OnPetUseSkill and OnPetBeAttack forward battle events to the
 * live panel. The panel keeps one CharaComponent per combatant code in an ordered dictionary, and
 * that order is the on-screen queue. When a combatant acts, the queue is rotated so that combatant
 * is first, the head card is tweened to a move or attack spot, and the other cards are tweened to
 * their grid slots. Cards are only built after OnStart, so queue data that arrives earlier is kept
 * and drawn then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

///Pet组队战相關panel

/// <summary>
/// @brief	Pet round battle panel.
/// @date	2014-3-5 
/// </summary>
public class PetRoundBattlePanel : UIScene {
    #region Variables
    /// <summary>
    /// Root transform of the loaded UI. All the child lookups in InitPanelObjs resolve against it,
    /// so it must be assigned before InitPanelObjs runs.
    /// </summary>
    private Transform tempTran;

    /// <summary>
    /// Set in OnUIResLoaded. The static event handlers do nothing while it is null.
    /// </summary>
    public static PetRoundBattlePanel Instance = null;

    //Panel_Objs
    private UILabel m_countDownTimerLabel = null;
    private UISprite m_localPlayerHeadPicture = null;
    private UILabel m_localPlayerNameLabel = null;
    private UISprite m_opponentlayerHeadPicture = null;
    private UILabel m_opponentlayerNameLabel = null;
    private GameObject m_skipBattleBtn = null;
    private UILabel m_skipBattleBtnLabel = null;
    private GameObject m_battleCardComponentPrefab_enemy = null;
    private GameObject m_battleCardComponentPrefab_friendly = null;
    private GameObject m_opponentNode = null;
    private Transform m_cardGrid = null;
    private Transform m_chapterPoint = null;
    private UILabel m_turnLabel = null;
    private UILabel m_titleLabel = null;
    private Transform m_pvpHeadPoint = null;
    private Transform m_pveHeadPoint = null;
    private UISprite m_pvpBloodChange = null;
    private HeadBloodEff m_pvpBloodEffect = null;
    /// <summary>
    /// Opponent health values for the non-chapter battle mode. SetPlayerHp and PlayerHpChange
    /// divide m_pvpHp by m_pvpMaxHp and clamp the result to a 0..1 fill amount.
    /// </summary>
    private float m_pvpMaxHp = 0;
    private float m_pvpHp = 0;
    private GameObject m_cardAreaPosMark = null;

    //DictOnTop
    private Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, CharaComponent> m_charaComponentList = new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, CharaComponent>();

    //Card_Var
    private const float msr_cardMovingScale = 1.2f;
    /// <summary>
    /// Scale the head card is tweened to in DoMobAttack. DoMobMove uses msr_cardMovingScale
    /// instead.
    /// </summary>
    private const float msr_cardAttackScale = 1.5f;
    /// <summary>
    /// Cell width, cell height and maximum column count for the SimpleGrid. The grid is built once
    /// by AutoInitSimpleGrid.
    /// </summary>
    private const int msr_card_w = 120;
    private const int msr_card_h = 150;
    private const int msr_card_maxCol = 100;
    /// <summary>
    /// Targets for the head card during a move and during an attack. Both stay at zero until
    /// AutoInitSimpleGrid first runs, which happens when the first card is placed.
    /// </summary>
    private Vector2 m_movingPos = Vector2.zero;
    private Vector2 m_attackPos = Vector2.zero;
    /// <summary>
    /// Reads 0 when no head has been set yet, because the backing field is nullable.
    /// </summary>
    public ulong curHeadMobCode { 
        get => m_curHeadMobCode ?? 0;
        set{
            m_curHeadMobCode = value;
        }
    }
    private System.Nullable<ulong> m_curHeadMobCode = null;
    /// <summary>
    /// Code of the combatant that was head before the latest move or attack. The layout callback
    /// gives that card the TAIL tween type.
    /// </summary>
    private ulong m_curTailMobCode = 0;

    //Pet_Var
    private const int msr_defaultCharaIcon = 201;
    /// <summary>
    /// Icon numbers GetPetIcon returns for monsters. The monster's type field selects the entry.
    /// </summary>
    private static Dictionary<MonsterType, int> ms_monsterTypeIconNum = new Dictionary<MonsterType, int>(){
        {MonsterType.Undefine, 432},
        {MonsterType.Others, 433},
        {MonsterType.Boss, 434},
    };
    private List<RoundBattleSequence> m_petDataList = null;    
    private Common.CommonHelper.UIHelps.SimpleGrid myGrid = null;
    
    //Panel_Var
    private static string[] ms_dontHidePanelList = {typeof(PetRoundBattlePanel).Name, typeof(HUDSys.HUDPanel).Name};

    //WaitForStart
    private bool m_doWaitForStart = true;
    #endregion

    #region Prop
    #endregion

    #region UIScene_Life
    /// <summary>
    /// DictForEachFunc must run first, because the delegates it creates are used by every card
    /// layout and removal pass. Instance is set before InitPanelObjs, so static handlers can reach
    /// the panel from then on.
    /// </summary>
    protected override void OnUIResLoaded() {
        this.tempTran = this.rootTransform as Transform;
        DictForEachFunc();
        m_doWaitForStart = true;
        Instance = this;
        this.InitPanelObjs();
        this.InitPanelObjFuncs();
        this.InitFont();
        this.RegNetMsgCallBack();
    }

    /// <summary>
    /// Draws any queue stored by an earlier InitPetBattleQueue call, now that the wait flag is
    /// cleared.
    /// </summary>
    protected override void OnStart() {
        m_doWaitForStart = false;
        ShowBattleCharaCards();
    }

    protected override void OnPreDestroy() {
    }
    #endregion

    #region Panel_Objs_Initiator
    private void InitPanelObjs() {
        //Panel_Objs
        m_countDownTimerLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "CenterAnchor/CountDownNum_Label");

        m_localPlayerHeadPicture = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(tempTran, "TopLeftAnchor/MyHeadOffset/Head");
        m_localPlayerNameLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "TopLeftAnchor/MyHeadOffset/Head/Name");
        m_skipBattleBtn = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "TopRightAnchor/SkipButton");
        m_skipBattleBtnLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "TopRightAnchor/SkipButton/SkipButton_Label");
        m_battleCardComponentPrefab_enemy = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Prefabs/BattleCardComponent_Enemy");
        m_battleCardComponentPrefab_friendly = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "Prefabs/BattleCardComponent_Friendly");
        m_cardGrid = tempTran.FindChild("BottomLeftAnchor/CardGrid");
        m_cardAreaPosMark = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "BottomLeftAnchor/CardAreaPosMark");
        m_opponentNode = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "TopRightAnchor/OppenentHeadOffset");
        m_chapterPoint = tempTran.FindChild("TopCenterAnchor/Chapter");
        m_turnLabel = m_chapterPoint.FindChild("Num").GetComponent<UILabel>();
        
        // The turn and title labels start empty. They are filled later by SetTitle and
        // OnPetBattleRoundTurn, and only in the chapter battle mode.
        m_turnLabel.text = string.Empty;
        m_titleLabel = m_chapterPoint.FindChild("TitleDesc").GetComponent<UILabel>();
        m_titleLabel.text = string.Empty;

        m_pveHeadPoint = tempTran.Find("TopLeftAnchor/MyHeadOffset/Head");

        m_pvpHeadPoint = tempTran.Find("TopCenterAnchor/Head");
        m_pvpBloodChange = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_pvpHeadPoint, "BloodChange/Change");
        m_pvpBloodEffect = Common.UnityUtils.RequireComponent<HeadBloodEff>(Common.CommonHelper.UIHelps.GetGameObject(m_pvpHeadPoint, "BloodChange/Effect"));
        m_opponentlayerHeadPicture = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_pvpHeadPoint, "HeadPic");

        m_opponentlayerNameLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(m_pvpHeadPoint, "Name");

        //创建遮蔽碰撞区
        Common.CommonHelper.UIHelps.CreateMaskCollider(Common.CommonHelper.UIHelps.GetGameObject(tempTran, "CenterAnchor/BG"));

        // BattleType 0 is the chapter mode: it shows the local player's head and the chapter title
        // and hides the top-centre opponent head. Any other value shows the opponent city's head
        // and health bar and hides the local head and the chapter header.
        if (Singleton<MountAndPet.PetActivityManager>.Instance.BattleType == 0) {
            var lp = Common.CommonHelper.EntityHelps.GetLP();
            if (lp != null) {
                SetLPHeadShow(lp.GetProp_Career(), lp.GetProp_Name());
            }
            
            m_pvpHeadPoint.gameObject.SetActive(false);
            SetTitle();
        }
        else {
            var city = Singleton<MountAndPet.PetActivityManager>.Instance.GetCityCurBattle();
            if (city != null) {
                SetPlayerHeadShow(city.RoleCareer, city.RoleName);
            }
            
            m_pveHeadPoint.gameObject.SetActive(false);
            m_chapterPoint.gameObject.SetActive(false);
            // Fills the opponent bar from the city's current and maximum values. For example,
            // CityHp 300 and CityMax 1200 give a fill of 0.25.
            m_pvpMaxHp = city.CityMax;
            m_pvpHp = city.CityHp;
            SetPlayerHp();
        }
    }
    #endregion

    #region Panel_Objs_Funcs
    private void InitPanelObjFuncs() {
        // The last argument is passed as true when registering the click handler on the skip
        // button.
        Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_skipBattleBtn, OnClick_SkipBattle, true);

        if (m_skipBattleBtn != null) {
            m_skipBattleBtn.SetActive(true);
        }
    }
    private void OnClick_SkipBattle(GameObject go) {
        // Skipping starts out allowed on PC. BattleType 1 always allows it. In other modes it is
        // also allowed when the current catalog entry has 3 or more stars or the VIP level is at
        // least 1. For example, a mobile player with 2 stars and VIP 0 gets the prompt message
        // instead.
        var isCanSkip = Common.CommonHelper.UIHelps.isPlatform_PC;
        if (Singleton<MountAndPet.PetActivityManager>.Instance.BattleType == 1) {
            isCanSkip = true;
        }
        else {
            var catalogInfo = Singleton<MountAndPet.PetActivityManager>.Instance.GetCatalogCurBattle();
            if (catalogInfo != null) {
                isCanSkip |= catalogInfo.Star >= 3;
            }

            if (Singleton<Common.VipManager>.Instance.VipLevel >= 1) {
                isCanSkip = true;
            }
        }

        if (isCanSkip) {
            var scene = WorldState.activeScene;
            if (scene != null && scene.turnbasedMultiController != null) {
                // Skipping goes through the active scene's turn-based controller. Nothing happens
                // if there is no scene or no controller.
                scene.turnbasedMultiController.SkipBattle();
            }
        }
        else {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.pet_battle_skip), null, null);
        }
    }
    #endregion

    #region Font_Init
    private void InitFont() {
        var skipBtnStr = Locale.TextManager.GetText_S(Locale.TextDef.task_skip);
        // The skip label text is wrapped in a white colour string by WriteLabel.
        WriteLabel(m_skipBattleBtnLabel, skipBtnStr, Color.white);
    }
    #endregion

    #region NetMsg
    private void RegNetMsgCallBack() {
        
    }
    #endregion

    #region CountDownForResetUILabelData
    /// <summary>
    /// Shows the given second, then restarts the label's position and scale tweens from their
    /// beginning, so each tick plays the same pop animation.
    /// </summary>
    public void SetCountDownUILabelSecond(byte sec) {
        if (m_countDownTimerLabel != null) {
            m_countDownTimerLabel.gameObject.SetActive(true);
            m_countDownTimerLabel.text = string.Format("{0}", sec);
            var tweenPos = m_countDownTimerLabel.GetComponent<TweenPosition>();
            if (tweenPos != null) {
                tweenPos.ResetToBeginning();
                tweenPos.PlayForward();
            }
            var tweenScale = m_countDownTimerLabel.GetComponent<TweenScale>();
            if (tweenScale != null) {
                tweenScale.ResetToBeginning();
                tweenScale.PlayForward();
            }

            // On the last second, the label is hidden 1.1 seconds later by
            // WaitToHideCountDowmLabel.
            if (sec == 1) {
                StartCoroutine(WaitToHideCountDowmLabel());
            }
        }
    }
    private IEnumerator WaitToHideCountDowmLabel() {
        yield return new WaitForSeconds(1.1f);
        if (m_countDownTimerLabel != null) {
            m_countDownTimerLabel.gameObject.SetActive(false);
        }
    }
    #endregion    
    #region Pet_List_Handler
    /// <summary>
    /// Stores the sequence and fills one component per entry that has init data. The entry at index
    /// 0 becomes the head code, but only if it has init data. The queue is then drawn, or kept
    /// until OnStart if the panel has not started.
    /// </summary>
    public void InitPetBattleQueue(List<RoundBattleSequence> petDataList) {
        
        m_petDataList = petDataList;
        if (petDataList != null && petDataList.Count > 0) {
            if (this.m_charaComponentList == null) {
                this.m_charaComponentList = new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NewType<ulong, CharaComponent>();
            }

            for (int i = 0; i < petDataList.Count; i++) {
                var _data = petDataList[i];
                if (null != _data && null != _data.initData) {
                    if(0 == i) {
                        // Only index 0 sets the head, so with several valid entries the first one
                        // wins and later ones never override it.
                        curHeadMobCode = _data.code;
                    }

                    int _index = i;

                    CharaComponent cmp = null;
                    
                    if(this.m_charaComponentList != null)
                    {
                        // Only a non-null component returned by LazyCheckValue for this code is
                        // filled in. The loop index i becomes its queue position, which SetDepth
                        // later turns into a panel depth.
                        this.m_charaComponentList.LazyCheckValue(_data.code, out cmp);
                        if(null != cmp) {
                            cmp.m_charaCode = _data.code;
                            cmp.m_charaQueuePos = _index;
                            cmp.m_fullHP = _data.initData.m_hp;
                            // Current HP starts equal to full HP. For example, an m_hp of 500
                            // gives a full bar until SetHP applies damage.
                            cmp.m_curHP = (int)cmp.m_fullHP;
                            cmp.m_icon = GetPetIcon((int)_data.initData.m_id);
                            // Camp 0 marks an enemy and selects the enemy card prefab. Any other
                            // camp value selects the friendly prefab.
                            if (0 == _data.initData.m_camp) {
                                cmp.m_isEnemy = true;
                            }
                            else {
                                cmp.m_isEnemy = false;
                            }
                        }
                    }
                }
            }

            ShowBattleCharaCards();
        }
    }

    
    //显示战斗角色面板
    private void ShowBattleCharaCards() {
        // Before OnStart this does nothing. OnStart calls it again, so no layout request is lost.
        if(!m_doWaitForStart) {
            ImplementCardComponent();
        } 
    }
    #endregion
    #region Card_Util
    /// <summary>
    /// Builds the grid once, anchored at the card-area marker, and derives the move and attack
    /// spots from that marker. For example, a marker at (200,-300) gives a move spot of (190,-285)
    /// and an attack spot of (165,-265).
    /// </summary>
    private void AutoInitSimpleGrid() {
        if (null == myGrid && null != m_cardAreaPosMark) {
            int x = (int) m_cardAreaPosMark.transform.localPosition.x;
            int y = (int) m_cardAreaPosMark.transform.localPosition.y;
            myGrid = new Common.CommonHelper.UIHelps.SimpleGrid(msr_card_w, msr_card_h, msr_card_maxCol, x, y);
            m_movingPos = m_cardAreaPosMark.transform.localPosition + new Vector3(-10, 15);
            m_attackPos = m_cardAreaPosMark.transform.localPosition + new Vector3(-35, 35);
        }
    }
    /// <summary>
    /// Clones the enemy or friendly prefab under the card grid. It returns null if the grid node or
    /// the needed prefab is missing, and the layout callback then skips that card.
    /// </summary>
    private GameObject InitCardObject(bool isEnemy = false) {
        if(null != m_cardGrid) {
            if(isEnemy && null != m_battleCardComponentPrefab_enemy) {
                return NGUITools.AddChild(m_cardGrid.gameObject, m_battleCardComponentPrefab_enemy);
            }
            else if(!isEnemy && null != m_battleCardComponentPrefab_friendly) {
                return NGUITools.AddChild(m_cardGrid.gameObject, m_battleCardComponentPrefab_friendly);
            }
        }

        return null;
    }
    /// <summary>
    /// Snaps the card straight to its grid slot without tweening. If the grid cannot give a
    /// position for the index, the card stays where it was created.
    /// </summary>
    private void SetPosByIndex(int index, GameObject go) {
        if(null != go) {
            AutoInitSimpleGrid();
            if(null != myGrid) {
                var targetPos = Vector2.zero;
                var isOK = myGrid.GetMyGridPosByIndex(index, ref targetPos);
                if(isOK) {
                    go.transform.localPosition = targetPos;
                }
            }
        }
    }
    private void TweenPositionByIndex(int index, GameObject go) {
        if(null != go) {
            AutoInitSimpleGrid();
        }
    }
    /// <summary>
    /// Visits every component in queue order. The iterator supplies each one's current index, which
    /// the layout callback uses as the slot.
    /// </summary>
    private void ImplementCardComponent() {
        if(null != m_charaComponentList) {
            m_charaComponentList.ForEachIterator(m_charaComponentListForEach_implementCardComponent);
        }
    }
    /// <summary>
    /// Moves the first settingHeadPos entries to the back one by one, keeping their order, then
    /// lays the cards out again. With queue A,B,C,D and settingHeadPos 2, the first pass gives
    /// B,C,D,A and the second gives C,D,A,B. The count check means a position at or beyond the end
    /// changes nothing.
    /// </summary>
    private void SwitchCardPosition(int settingHeadPos) {
        if(null != m_charaComponentList && m_charaComponentList.Count > settingHeadPos) {
            m_charaComponentList.Trim();
            for (int i = 0; i < settingHeadPos; i++) {
                CharaComponent comp = null;
                if(m_charaComponentList.TryGetElement(0, ref comp)) {
                    m_charaComponentList.RemoveAt(0);
                    if(null != comp) {
                        // Re-adding under the same code puts the component at the end of the
                        // dictionary order, which is what makes this a rotation.
                        m_charaComponentList.Add(comp.m_charaCode, comp);
                    }
                }
            }
            
            ShowBattleCharaCards();
        }
    }
    /// <summary>
    /// RemoveFunc fades out and drops every card whose HP is at or below zero. The queue is only
    /// relaid out when the Remove call reports true.
    /// </summary>
    private void CheckCharaDead() {
        //检查不战斗的人
        if (null != m_charaComponentList && m_charaComponentList.Remove(func_RemoveFunc)) {
            //删除成功
            //重新整理站位
            ShowBattleCharaCards();
        }
    }
    #endregion

    #region AnimeFunc
    /// <summary>
    /// The old head is saved as tail before the head changes, so the layout pass can tell the two
    /// apart. The rotation's relayout leaves the new head untouched, and it is then tweened to the
    /// move spot at scale 1.2 with its effect on.
    /// </summary>
    public void DoMobMove(ulong ownerCode) {
        m_curTailMobCode = curHeadMobCode;
        curHeadMobCode = ownerCode;
        SetTargetMobToHeadPos(ownerCode);

        CharaComponent charaCard = null;
        if(null != m_charaComponentList && m_charaComponentList.TryGetValue(ownerCode, out charaCard) && null != charaCard) {
            SetTargetCardSwitchWithType(charaCard, 0, MoveCardTweenType.HEAD, msr_cardMovingScale, m_movingPos);
        }
    }

    /// <summary>
    /// Same sequence as DoMobMove, but the head card goes to the attack spot at scale 1.5.
    /// </summary>
    public void DoMobAttack(ulong ownerCode) {
        m_curTailMobCode = curHeadMobCode;
        curHeadMobCode = ownerCode;
        SetTargetMobToHeadPos(ownerCode);

        CharaComponent charaCard = null;
        if(null != m_charaComponentList && m_charaComponentList.TryGetValue(ownerCode, out charaCard) && null != charaCard) {
            SetTargetCardSwitchWithType(charaCard, 0, MoveCardTweenType.HEAD, msr_cardAttackScale, m_attackPos);
        }
    }
    /// <summary>
    /// Applies each HP change to its card, and for camp-0 actors also to the top health bar. Dead
    /// cards are only removed after the whole list has been applied, so every change in one result
    /// list lands before any relayout.
    /// </summary>
    public void SetTargetHp(List<RoundBattleResultHp> petResultList) {
        if(null != petResultList) {
            var scene = WorldState.activeScene;
            TurnBasedMultiplayerController turnBasedController = null;
            if(null != scene) {
                turnBasedController = scene.turnbasedMultiController;
            }

            CharaComponent charaCard = null;
            for (int i = 0; i < petResultList.Count; i++) {
                RoundBattleResultHp petResult = petResultList[i];
                if(null != petResult) {
                    if(null != m_charaComponentList && m_charaComponentList.TryGetValue(petResult.code, out charaCard) && null != charaCard) {
                        charaCard.SetBeAttacked(petResult.disHp);
                    }

                    FindEnemyHpChange(turnBasedController, petResult);
                }
            }

            CheckCharaDead();
        }
    }
    /// <summary>
    /// Only actors whose Camp property is 0 move the top health bar. Results without a matching
    /// actor are ignored here.
    /// </summary>
    private void FindEnemyHpChange(TurnBasedMultiplayerController c, RoundBattleResultHp data) {
        if(null != c && null != data) {
            var actor = c.GetActor(data.code);
            if(null != actor && actor.props.GetBaseProp<int>(RolebaseAttribute.Camp) == 0) {
                PlayerHpChange(data.disHp);
            }
        }
    }

    //设置被攻击mark
    public void SetBeAttankMark(List<ulong> beAttackCodeList) {
        if (null != beAttackCodeList && beAttackCodeList.Count > 0 && null != m_charaComponentList) {
            m_charaComponentList.ForEach(m_charaComponentListForEach_setForceToStopPlayBeAttackMark);
            for (int i = 0; i < beAttackCodeList.Count; i++) {
                CharaComponent charaCard = null;
                if (m_charaComponentList.TryGetValue(beAttackCodeList[i], out charaCard) && null != charaCard) {
                    charaCard.PlayBeAttackMark(true);
                }
            }
        }
    }
    #endregion
    #region Pet_Util
    /// <summary>
    /// Looks the ID up in the pet table first and uses its head icon. Otherwise it checks the
    /// monster table: type 1 takes the Boss entry, type 0 the Undefine entry, and any other type
    /// the Others entry. An ID found in neither table gets msr_defaultCharaIcon.
    /// </summary>
    private int GetPetIcon(int ID) {
        var _pet = Database.Cfgpet.Get(ID);
        if (null != _pet) {
            return _pet.PetHeadIco;
        }
        else {
            int res = 0;
            var _mon = Database.Cfgmonster.GetFromDict(ID);
            if (null != _mon) {
                if (_mon.MonsterType == 1) {
                    if (null != ms_monsterTypeIconNum && ms_monsterTypeIconNum.TryGetValue(MonsterType.Boss, out res)) {
                        return res;
                    }
                }
                else if (_mon.MonsterType == 0) {
                    if (null != ms_monsterTypeIconNum && ms_monsterTypeIconNum.TryGetValue(MonsterType.Undefine, out res)) {
                        return res;
                    }
                }
                else {
                    if (null != ms_monsterTypeIconNum && ms_monsterTypeIconNum.TryGetValue(MonsterType.Others, out res)) {
                        return res;
                    }
                }
            }
        }
        return msr_defaultCharaIcon;
    }
    #endregion

    #region Util
    static private void WriteLabel(UILabel label, string msg, Color color) {
        if(null != label) {
            label.text = Common.CommonHelper.UIHelps.GetUILabelColorStr(msg, color);
        }
    }
    void HideUI() {
        Common.UIManager.Instance.HideAllExclude(ms_dontHidePanelList);
    }
    void ShowUI() {
        Common.UIManager.Instance.ShowAll();
    }
    /// <summary>
    /// Finds the queue index whose key equals ownerCode and rotates that card to the front. For
    /// example, an owner at index 2 causes two rotations. An owner not in the queue gives a
    /// negative index and leaves the order unchanged.
    /// </summary>
    private void SetTargetMobToHeadPos(ulong ownerCode) {
        if (null != m_charaComponentList && m_charaComponentList.Count > 0) {
            var tarIndex = m_charaComponentList.GetKeyIndex(m_charaComponentListForEach_getKeyIndex, ownerCode);
            if (tarIndex >= 0) {
                SwitchCardPosition(tarIndex);
            }
        }
    }
    private enum CampType {
        ENEMY = 0,
        FRIENDLY = 1,
    }
    /// <summary>
    /// Only HEAD turns on the card's item effect. BODY and TAIL both give scale 1 and no effect, so
    /// they currently lay out the same way.
    /// </summary>
    private enum MoveCardTweenType {
        HEAD,
        BODY,
        TAIL,
    }
    /// <summary>
    /// The final scale is the type's base scale (1 in every case) times adjustedScale. When newPos
    /// is given, the card goes there and cardIndex is ignored. Otherwise it tweens to its grid
    /// slot, if the grid exists and can place that index.
    /// </summary>
    private void SetTargetCardSwitchWithType(CharaComponent targetCard, int cardIndex, MoveCardTweenType moveCardTweenType, float adjustedScale = 1f, System.Nullable<Vector3> newPos = null) {
        if(null != targetCard && null != targetCard.charaCard) {
            Vector2 _pos = Vector2.zero;
            float _scale = 1f;
            bool _effect = false;
            if(MoveCardTweenType.HEAD == moveCardTweenType) {
                _effect = true;
            }
            else if (MoveCardTweenType.BODY == moveCardTweenType) {
                _effect = false;
                _scale = 1f;
            }
            else if (MoveCardTweenType.TAIL == moveCardTweenType) {
                _effect = false;
                _scale = 1f;
            }
            _scale *= adjustedScale;
            if(null != newPos) {
                targetCard.TweenToPosition(newPos.Value);
            }
            else {
                if(myGrid != null) {
                    var isOK = myGrid.GetMyGridPosByIndex(cardIndex, ref _pos);
                    if(isOK) {
                        targetCard.TweenToPosition(_pos);
                    }
                }
                
            }
            
            targetCard.TweenToScale(_scale);
            targetCard.SetItemEffect(_effect);
        }
    }
    #endregion

    #region STATIC_ZONE
    /// <summary>
    /// Used as the removal predicate. Every card at or below zero HP starts its fade-out as it is
    /// selected, so the fade plays even though the entry leaves the queue at once.
    /// </summary>
    static private bool RemoveFunc(ulong code, CharaComponent comp) {
        if(null != comp && comp.m_curHP <= 0) {
            comp.SetCardFadeOut();
            return true;
        }

        return false;
    }
    #endregion
    #region StaticFunc
    /// <summary>
    /// Gets the panel from SinglePanelMgr rather than from Instance. Empty or null lists are
    /// ignored.
    /// </summary>
    public static void OnPetBattleSequence(List<RoundBattleSequence> petDataList) {
        if (null != petDataList && petDataList.Count > 0) {
            var gPet = Singleton<SinglePanelMgr>.Instance.getPetRoundBattlePanel as PetRoundBattlePanel;
            if (null != gPet) {
                gPet.InitPetBattleQueue(petDataList);
            }
        }
    }
    public static void OnPetMove(ulong ownerCode) {
        if (null != Instance) {
            Instance.DoMobMove(ownerCode);
        }
    }
    /// <summary>
    /// Any skill use is shown as an attack move of the owner. The skill ID itself does not affect
    /// the display.
    /// </summary>
    public static void OnPetUseSkill(ulong ownerCode, int skillId) {
        if (null != Instance) {
            Instance.DoMobAttack(ownerCode);
        }
    }
    public static void OnPetBeAttack(List<RoundBattleResultHp> petResultList) {
        if (null != petResultList && null != Instance) {
            Instance.SetTargetHp(petResultList);
        }
    }
    /// <summary>
    /// Closing the panel is left to the shared UI helper, so no card cleanup happens here.
    /// </summary>
    public static void OnPetBattleOver() {
        Common.CommonHelper.UIHelps.CloseOpenedUIPanel<PetRoundBattlePanel>();
    }
    public static void OnBeAttackPets(List<ulong> beAttackCodeList) {
        if (null != beAttackCodeList && beAttackCodeList.Count > 0 && null != Instance) {
            Instance.SetBeAttankMark(beAttackCodeList);
        }
    }
    #endregion

    #region Func_PVP
    /// <summary>
    /// An undefined career falls back to Warrior, so the opponent head always gets a career icon.
    /// </summary>
    public void SetPlayerHeadShow(Career career, string name) {
        if (Career.Undefine == career) career = Career.Warrior;
        UIResourPath.GetHeadByCareer(m_opponentlayerHeadPicture, (int) career);
        WriteLabel(m_opponentlayerNameLabel, name, Color.white);
    }
    /// <summary>
    /// Sets both the fill sprite and the effect to the same clamped ratio. For example, 900 of 1200
    /// gives 0.75, and values above the maximum still show 1.
    /// </summary>
    public void SetPlayerHp() {
        float hpPercent = Mathf.Clamp(m_pvpHp / m_pvpMaxHp, 0, 1);
        m_pvpBloodChange.fillAmount = hpPercent;
        var changeTran = m_pvpBloodEffect.transform.GetComponent<UISprite>();
        m_pvpBloodEffect.SetCurValue = hpPercent;
    }
    /// <summary>
    /// cutHp is added as given, so damage arrives as a negative number. For example, -300 on 1200
    /// of 1200 leaves 900 and a fill of 0.75.
    /// </summary>
    private void PlayerHpChange(int cutHp) {
        m_pvpHp += cutHp;
        float hpPercent = Mathf.Clamp(m_pvpHp / m_pvpMaxHp, 0, 1);
        m_pvpBloodChange.fillAmount = hpPercent;
        m_pvpBloodEffect.SetCurValue = hpPercent;
    }
    public void SetLPHeadShow(Career career, string name) {
        WriteLabel(m_localPlayerNameLabel, name, Color.white);
        UIResourPath.GetHeadByCareer(m_localPlayerHeadPicture, (int) career);
    }
    /// <summary>
    /// Formats the chapter and node of the current catalog entry into the localised progress text.
    /// With no current entry, the title keeps its previous text.
    /// </summary>
    public void SetTitle() {
        var catalogInfo = Singleton<MountAndPet.PetActivityManager>.Instance.GetCatalogCurBattle();
        if (catalogInfo != null) {
            m_titleLabel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.common_PetBattle_ProccessDesc), catalogInfo.Chapter, catalogInfo.Node);
        }
    }
    #endregion

    #region StaticFunc_PVP
    /// <summary>
    /// Only runs in BattleType 0. The turn label gets the turns already played and the round limit.
    /// For example, roundOff 20 with 15 turns left passes 5 and 20 to the localised format.
    /// </summary>
    public static void OnPetBattleRoundTurn(int leftTurn) {
        if (null != Instance && null != Singleton<MountAndPet.PetActivityManager>.Instance && Singleton<MountAndPet.PetActivityManager>.Instance.BattleType == 0) {
            var catalogInfo = Singleton<MountAndPet.PetActivityManager>.Instance.GetCatalogCurBattle();
            if (null != catalogInfo) {
                Instance.m_turnLabel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.common_PetBattle_TurnDesc), catalogInfo.roundOff - leftTurn, catalogInfo.roundOff);
                Instance.SetTitle();
            }
        }
    }
    #endregion

    #region Func_Item_Class
    /// <summary>
    /// Per-combatant card state: code, queue position, icon, HP, and the card GameObject with its
    /// child widgets. It is a plain class, not a MonoBehaviour, so its coroutines run on
    /// Common.Root.coro.
    /// </summary>
    private class CharaComponent {
        private const string msr_beAttackArrowAnimeName = "BeAttackArrow";

        /// <summary>
        /// Cards are drawn at base depth plus queue position. Queue position 3 gives depth 53, so
        /// later cards are drawn over earlier ones.
        /// </summary>
        private const int msr_cardBaseDepth = 50;
        private const float msr_scaleTime = 0.3f;
        private const float msr_posChangeTime = 0.5f;

        public ulong m_charaCode = 0;
        public int m_charaQueuePos;
        private GameObject m_charaCard = null;
        private GameObject m_bg = null;
        private UISprite m_iconSP = null;
        private UISprite m_hpSP = null;
        private UILabel m_dmgLabel = null;
        private GameObject m_itemEffect = null;
        private GameObject m_beAttackAnchor = null;
        private GameObject m_beAttackMark = null;
        public int m_icon;
        public uint m_fullHP = 100;
        public int m_curHP = 100;
        public bool m_isEnemy = false;
        /// <summary>
        /// Counts how many times this card has been marked as a target. The mark is only hidden
        /// once the counter drops back to zero.
        /// </summary>
        private int m_beAttackCount = 0;

        /// <summary>
        /// Assigning a card also caches its child widgets by fixed paths. A path that is not found
        /// leaves that widget null, and every method that uses it checks for that.
        /// </summary>
        public GameObject charaCard {
            get{
                return m_charaCard;
            }
            set{
                m_charaCard = value;
                if(null != m_charaCard) {
                    m_bg = Common.CommonHelper.UIHelps.GetGameObject(m_charaCard.transform, "BG");
                    m_iconSP = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_charaCard, "BG/Head_BG/Head_Sprite");
                    m_hpSP = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(m_charaCard, "BG/Blood_BG/Blood_Sprite");
                    m_dmgLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(m_charaCard, "BG/DmgSample_Label");
                    m_itemEffect = Common.CommonHelper.UIHelps.GetGameObject(m_charaCard.transform, "BG/ItemEffect");
                    m_beAttackAnchor = Common.CommonHelper.UIHelps.GetGameObject(m_charaCard.transform, "BG/BeAttackAnchor");
                    m_beAttackMark = Common.CommonHelper.UIHelps.GetGameObject(m_charaCard.transform, "BG/BeAttackAnchor/BeAttackMark");
                }
            }
        }
        public CharaComponent() {}
        public CharaComponent(uint charaCode, int charaQueuePos, bool isEnemy) {
            this.m_charaCode = charaCode;
            this.m_charaQueuePos = charaQueuePos;
            this.m_isEnemy = isEnemy;
        }
        public void SetDepth() {
            SetDepth(msr_cardBaseDepth + m_charaQueuePos);
        }
        public void SetDepth(int settingDepth) {
            if(null != m_charaCard) {
                UIPanel _panel = m_charaCard.GetComponent<UIPanel>();
                if(null != _panel) {
                    _panel.depth = settingDepth;
                }
            }
        }
        /// <summary>
        /// Adds disHp to current HP and clamps it at zero. A full HP of 0 is bumped to 1 so the
        /// division stays defined. For example, 200 full, 200 current and disHp -50 give 150 and a
        /// fill of 0.75.
        /// </summary>
        private void SetHP(int disHp) {
            if(null != m_hpSP) {
                m_curHP += disHp;
                m_curHP = m_curHP < 0 ? 0 : m_curHP;
                m_fullHP = m_fullHP == 0 ? 1 : m_fullHP;
                m_hpSP.fillAmount = ((float)m_curHP / (float)m_fullHP);
            }
        }
        //设置头像样式
        public void DrawPetIcon() {
            if(null != m_iconSP) {
                UIResourPath.SetAllIcon(ResourceType.Item, m_iconSP, m_icon.ToString());
            }
        }
        
        /// <summary>
        /// Puts the card back to unit scale and redraws the HP bar from the stored values. It runs
        /// after creation and again before a fade-out.
        /// </summary>
        public void Reset() {
            if(null !=m_charaCard) {
                m_charaCard.transform.localScale = Vector2.one;
                if(null != m_hpSP) {
                    m_hpSP.fillAmount = ((float)m_curHP / (float)m_fullHP);
                }
            }
        }

        /// <summary>
        /// Each call restarts a single-play tween from the card's current position, so a new move
        /// replaces any move still in progress.
        /// </summary>
        public void TweenToPosition(Vector3 pos) {
            if(null != m_charaCard) {
                var tweenPosComp = Common.UnityUtils.RequireComponent<TweenPosition>(m_charaCard);
                if(null !=tweenPosComp) {
                    tweenPosComp.style = UITweener.Style.Once;
                    tweenPosComp.duration = msr_posChangeTime;
                    tweenPosComp.from = m_charaCard.transform.localPosition;
                    tweenPosComp.to = pos;
                    tweenPosComp.ResetToBeginning();
                    tweenPosComp.PlayForward();
                }
            }
        }

        public void TweenToScale(float scale) {
            if(null != m_charaCard) {
                var tweenScaleComp = Common.UnityUtils.RequireComponent<TweenScale>(m_charaCard);
                if(null !=tweenScaleComp) {
                    tweenScaleComp.style = UITweener.Style.Once;
                    tweenScaleComp.duration = msr_scaleTime;
                    tweenScaleComp.from = m_charaCard.transform.localScale;
                    tweenScaleComp.to = Vector3.one * scale;
                    tweenScaleComp.ResetToBeginning();
                    tweenScaleComp.PlayForward();
                }
            }
        }

        public void TweenToAlpha(float alpha) {
            if(null != m_charaCard) {
                var tweenAlphaComp = Common.UnityUtils.RequireComponent<TweenAlpha>(m_charaCard);
                if(null !=tweenAlphaComp) {
                    tweenAlphaComp.style = UITweener.Style.Once;
                    tweenAlphaComp.duration = 0.5f;
                    tweenAlphaComp.from = 1;
                    tweenAlphaComp.to = alpha;
                    tweenAlphaComp.ResetToBeginning();
                    tweenAlphaComp.PlayForward();
                }
            }
        }

        /// <summary>
        /// The effect object only shows on the head card. Every other tween type turns it off.
        /// </summary>
        public void SetItemEffect(bool toEffect) {
            if(null != m_itemEffect) {
                m_itemEffect.gameObject.SetActive(toEffect);
            }
        }

        /// <summary>
        /// The HP change is applied before the damage text, so the bar and the number update in the
        /// same call. A non-positive change also takes one step off the target-mark counter.
        /// </summary>
        public void SetBeAttacked(int disHp) {
            SetHP(disHp);

            if(null != m_dmgLabel && null != m_bg) {
                // Clones the hidden damage label under BG, so several damage numbers can be on
                // screen at once without sharing one label.
                GameObject _go = NGUITools.AddChild(m_bg, m_dmgLabel.gameObject);
                if(null != _go) {
                    UILabel _lbCom = _go.GetComponent<UILabel>();
                    if(null != _lbCom) {
                        _lbCom.text = disHp.ToString();
                    }
                    Common.Root.coro.StartCoroutine(PlayDmgLabelAnime(_go));
                }
            }

            if (disHp <= 0) {
                PlayBeAttackMark(false);
            }
        }

        /// <summary>
        /// Shows the clone, floats it 100 units up over half a second, plays its CheckIn animation
        /// if one is not already running, then destroys it after half a second.
        /// </summary>
        private IEnumerator PlayDmgLabelAnime(GameObject go) {
            if(null == go) {
                yield break;
            }
            else {
                go.SetActive(true);
                var _tweenPosCom = Common.UnityUtils.RequireComponent<TweenPosition>(go);
                if(null != _tweenPosCom) {
                    _tweenPosCom.style = UITweener.Style.Once;
                    _tweenPosCom.duration = 0.5f;
                    _tweenPosCom.from = go.transform.localPosition;
                    _tweenPosCom.to = _tweenPosCom.from + Vector3.up * 100;
                    _tweenPosCom.ResetToBeginning();
                    _tweenPosCom.PlayForward();
                }
                var _animeCom = go.GetComponent<Animation>();
                if (null != _animeCom && !_animeCom.isPlaying) {
                    _animeCom.Play("CheckIn");
                }
                yield return new WaitForSeconds(0.5f);
                if (null != go) {
                    GameObject.Destroy(go);
                }
            }
        }
        /// <summary>
        /// Slides the card 100 units down while fading it to zero alpha, then destroys the
        /// GameObject after half a second. That matches both tween durations.
        /// </summary>
        public void SetCardFadeOut() {
            if (null != m_charaCard) {
                Reset();
                TweenToAlpha(0);
                TweenToPosition(m_charaCard.transform.localPosition + Vector3.down * 100);
                Common.Root.coro.StartCoroutine(PlayCardDestroy());
            }
        }
        private IEnumerator PlayCardDestroy() {
            yield return new WaitForSeconds(0.5f);
            if (null != m_charaCard) {
                GameObject.Destroy(m_charaCard);
            }
        }
        /// <summary>
        /// Showing increments the counter and starts both animations if idle. Hiding decrements the
        /// counter and hides the mark only at zero, clamping any negative count back to zero.
        /// </summary>
        public void PlayBeAttackMark(bool toPlay) {
            if (null != m_beAttackMark) {
                if (toPlay) {
                    m_beAttackMark.SetActive(toPlay);
                    m_beAttackCount++;
                    var comp_anchor = m_beAttackAnchor.GetComponent<Animation>();
                    if (null != comp_anchor && !comp_anchor.isPlaying) {
                        comp_anchor.Play();
                    }
                    var comp = m_beAttackMark.GetComponent<Animation>();
                    if (null != comp && !comp.isPlaying) {
                        comp.Play(msr_beAttackArrowAnimeName);
                    }
                }
                else {
                    m_beAttackCount--;
                    if (m_beAttackCount <= 0) {
                        m_beAttackCount = 0;
                        m_beAttackMark.SetActive(toPlay);
                    }
                }
            }
        }
        /// <summary>
        /// Zeroes the counter and then hides. The decrement takes it to -1, which is clamped back
        /// to 0, so the mark is always hidden.
        /// </summary>
        public void SetForceToStopPlayBeAttackMark() {
            m_beAttackCount = 0;
            PlayBeAttackMark(false);
        }
    }
    #endregion

    #region DictListFunc
    /// <summary>
    /// Delegates built once in DictForEachFunc and reused, so the container calls get the same
    /// instances every time.
    /// </summary>
    private Func<ulong, CharaComponent, bool> func_RemoveFunc;
    private static Action<ulong, CharaComponent> m_charaComponentListForEach_setForceToStopPlayBeAttackMark = null;
    private Action<ulong, CharaComponent, int> m_charaComponentListForEach_implementCardComponent;

    private Func<ulong, ulong, bool> m_charaComponentListForEach_getKeyIndex;

    private void DictForEachFunc() {
        if(null == func_RemoveFunc) {
            func_RemoveFunc = RemoveFunc;
        }
        if(null == m_charaComponentListForEach_setForceToStopPlayBeAttackMark) {
            m_charaComponentListForEach_setForceToStopPlayBeAttackMark =
                (_id, _comp) => {
                    if (null != _comp) {
                        _comp.SetForceToStopPlayBeAttackMark();
                    }
                };
        }
        if(null == m_charaComponentListForEach_implementCardComponent) {
            m_charaComponentListForEach_implementCardComponent = 
                (_code, _component, _index)  => {
                    if (null != _component) {
                        // A new card is cloned from the matching prefab, named by its code, given
                        // its icon, snapped to its slot and reset. Its depth uses the queue
                        // position from InitPetBattleQueue, not this iteration's index.
                        if (null == _component.charaCard) {
                            _component.charaCard = InitCardObject(_component.m_isEnemy);
                            if(null != _component.charaCard) {
                                _component.charaCard.name = _code.ToString();
                                _component.DrawPetIcon();
                                SetPosByIndex(_index, _component.charaCard);
                                _component.Reset();
                            }
                        }
                        else if (null != _component.charaCard) {
                            // An existing card takes this pass's index as its queue position, so
                            // its depth follows the rotated order.
                            _component.m_charaQueuePos = _index;
                            // The head card is left alone here because DoMobMove and DoMobAttack
                            // tween it themselves right after the rotation. The previous head is
                            // tweened as TAIL and every other card as BODY.
                            if (_component.m_charaCode != curHeadMobCode) {
                                if (_component.m_charaCode == m_curTailMobCode) {
                                    SetTargetCardSwitchWithType(_component, _index, MoveCardTweenType.TAIL);
                                }
                                else {
                                    SetTargetCardSwitchWithType(_component, _index, MoveCardTweenType.BODY);
                                }
                            }
                        }
                        _component.SetDepth();
                    }
                };
        }
        if(null == m_charaComponentListForEach_getKeyIndex) {
            m_charaComponentListForEach_getKeyIndex = 
                (_curCode, _ownerCode) => {
                    if(_curCode == _ownerCode) {
                        return true;
                    }
                    
                    return false;
                };
        }
    }
    #endregion
}
