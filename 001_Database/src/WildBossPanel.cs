/*
 * Shows the wild boss selection screen. InitBossList turns the boss list held by DailyManager into
 * sorted, cloned cards. WildBossSelectEd arranges those cards as a carousel scaled by depth and
 * reports the centred card through OnAction. SelectBoss then fills the detail area with the
 * attempts left, the monster name, a model the player can rotate, and the reward items. Each
 * frame, Update counts down the respawn timer of every boss in the static m_bossInfos list, which
 * the static UpdateBossInfo overload refreshes from newer server data. The challenge button queues
 * actions that move the player toward the selected boss's map and position, and asks for
 * confirmation when no attempts remain.
 */
using System;
using System.Collections.Generic;
using Common;
using Daily;
using ActionSequence;
using Database;
using Locale;
using Network.Messages;
using PelroTo;
using UnityEngine;

public class WildBossPanel : MaximizeBasePanel
{
    private float m_cardInnerSize = 250;

    private bool isInit = false;

    private GameObject m_challengeBtn;
    private GameObject m_rewardParent;
    private GameObject m_curBoss;

    private UILabel m_bossNamaLab;
    private UILabel m_getAwardLab;
    private UILabel m_KillBossLab;
    /// <summary>
    /// Last card passed to SelectBoss or clicked; it is static, so every panel instance shares it.
    /// </summary>
    private static GameObject m_clickObj = null;

    private List<GameObject> m_goodsObj = new List<GameObject>();
    private BossInfo m_curWildBoss;
    private EntitySkin m_monsterSkinUI;
    private Transform m_modelParent;
    private WildBossSelectEd editor;
    private const string modelBgPath = "Textures/UI/Base_Bg_24";
    private const string bossIconPath = "Textures/Image_npc/NpcShow_";

    /// <summary>
    /// Static, so the static UpdateBossInfo overload can reach it without a panel reference.
    /// InitBossList clears and refills it with one entry per created card, sorted by BossID.
    /// </summary>
    public static List<BossInfo> m_bossInfos = new List<BossInfo>();

    /// <summary>
    /// Per-card state: the config row, the respawn countdown, and the card's child widgets (State
    /// label, Dead marker, Icon and Select highlight), which the constructor finds by name.
    /// </summary>
    public class BossInfo
    {
        public int mapId;
        /// <summary>
        /// Seconds left until respawn, counted down each frame by the instance UpdateBossInfo; 0 or
        /// below means the boss is up.
        /// </summary>
        public float remaindTime;
        /// <summary>
        /// Server time at which the boss respawns, kept so OnEnable and the static update can
        /// recompute remaindTime.
        /// </summary>
        public ulong refreshTime;
        public GameObject normalIcon;
        public UILabel stateLab;
        public GameObject deadObj;
        public GameObject selectObj;

        public Cfgwildboss wildBossDb;
        public BossInfo(Cfgwildboss wildBossDb, ulong refreshTime, Transform trs)
        {
            this.mapId = wildBossDb.mapID;
            this.wildBossDb = wildBossDb;
            // refreshTime is unsigned, so this branch is the zero case: the boss counts as already
            // up, remaindTime keeps its default of 0 and the stored time becomes now.
            if (refreshTime <= 0)
            {
                this.refreshTime = GameTime.GetCurServeTime;
            }
            else
            {
                this.remaindTime = UlongCalc(refreshTime, GameTime.GetCurServeTime);
                this.refreshTime = refreshTime;
            }
            this.stateLab = trs.FindChild("State").GetComponent<UILabel>();
            this.deadObj = trs.FindChild("Dead").gameObject;
            this.normalIcon = trs.FindChild("Icon").gameObject;
            selectObj = trs.FindChild("Select").gameObject;
        }
    }
    /// <summary>
    /// Intermediate record used only to sort the server list by BossID before the cards are built.
    /// </summary>
    struct WildBossInfoEx
    {
        public Cfgwildboss bossInfo;
        public uint mapID;
        public ulong refreshTime;
    }

    /// <summary>
    /// Reuses an open panel of this type if one is found; otherwise opens the prefab.
    /// </summary>
    public static WildBossPanel Open()
    {
        WildBossPanel panel = UIManager.Instance.FindUISceneByType<WildBossPanel>(true);
        if(panel == null)
        		panel = UIManager.Instance.OpenScene<WildBossPanel>("UI/Panel/DailyPanel/WildBossPanel", true, true);
       return panel;
    }
    /// <summary>
    /// Returns the unsigned difference a - b as a float, clamped to 0 when b is not smaller,
    /// because ulong subtraction would wrap instead of going negative; e.g. 100 and 40 give 60,
    /// while 40 and 100 give 0.
    /// </summary>
    private static float UlongCalc(ulong a, ulong b)
    {
        if (a > b)
            return (float)(a - b);
        return 0.0f;
    }
    void Start()
    {
        // isInit keeps the lookups, boss cards and listeners from being set up twice.
        if (!isInit)
        {
            UIManager.Instance.OpenCamera(CameraType.E_CT_UICAMERA);
            m_challengeBtn = m_panelOffset.FindChild("ButtonChallenge").gameObject;
            m_rewardParent = m_panelOffset.FindChild("Reward/List").gameObject;
            m_curBoss = m_panelOffset.FindChild("CurBoss").gameObject;
            m_bossNamaLab = m_panelOffset.FindChild("CurBoss/BossName/Label").GetComponent<UILabel>();
            m_modelParent = m_panelOffset.FindChild("CurBoss/Model");
            m_getAwardLab = m_panelOffset.FindChild("getAwardCount/Name").GetComponent<UILabel>();
            m_KillBossLab = m_panelOffset.FindChild("KillBossCount/Name").GetComponent<UILabel>();
            InitBossList();
            AddTextrue(modelBgPath, m_panelOffset.FindChild("Texture"));
            UIEventListener.Get(m_challengeBtn).onClick = delegate(GameObject _go)
            {
                // Each daily counter becomes attempts left, and a counter of 0 means the full cap
                // is available; e.g. a cap of 3 and a counter of 1 leave 2. The player enters at
                // once if either the required count or the ordinary count has attempts left.
                // Otherwise a message box appears, and its confirm button enters all the same.
                int curtimes = DailyManager.Instance.GetDailyCounter(TDailyCounter.DailyType_WildBossEveryDayMust, 0);
                int totaltimes = Cfgglobalsetup.GetInt("wildboss_times_must");
                int MustLeftTimes = (curtimes <= totaltimes && curtimes != 0) ? totaltimes - curtimes : totaltimes;

                int curtimes1 = DailyManager.Instance.GetDailyCounter(TDailyCounter.DailyType_WildBossEveryDay, 1);
                int totaltimes1 = Cfgglobalsetup.GetInt("wildboss_times");
                int LeftTimes = (curtimes1 <= totaltimes1 && curtimes1 != 0) ? totaltimes1 - curtimes1 : totaltimes1;
                if (LeftTimes > 0 || MustLeftTimes > 0)
                {
                    SendEnterMsg();
                    // After the move is queued, this panel and the daily panel behind it close.
                    UIManager.Instance.CloseScene(this);
                    NewDailyPanel.Close();
                    return;
                }
                else
                {
                    ButtonInformation _btn = new ButtonInformation();
                    ButtonInformation _btnCancel = new ButtonInformation();
                    _btnCancel.buttonName = TextManager.GetText_S(TextDef.D_4);
                    Common.CommonHelper.UIHelps.ShowConfirmMessageBox(ref _btn, TextManager.GetText_S(TextDef.C_4), delegate(GameObject _goto)
                    {
                        SendEnterMsg();
                        UIManager.Instance.CloseScene(this);
                        NewDailyPanel.Close();

                    });
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.wildBoss_none), _btn, _btnCancel);
                }

            };
            // A horizontal drag over the model spins it around its vertical axis by the drag delta
            // in degrees; it does nothing until a model exists.
            UIEventListener.Get(m_panelOffset.FindChild("CurBoss/Drag").gameObject).onDrag = (GameObject go, Vector2 m) =>
            {
                if (m_monsterSkinUI != null && m_monsterSkinUI.root != null)
                {

                    m_monsterSkinUI.root.transform.Rotate(0, -m.x, 0);
                }

            };
            isInit = true;
        }

    }
    /// <summary>
    /// Moves only if the selected boss is still among the listed bosses, matched by BossID.
    /// </summary>
    void SendEnterMsg()
    {
        if (m_curWildBoss != null)
        {
            for (int i = 0; i < m_bossInfos.Count; i++)
            {
                if (m_bossInfos[i].wildBossDb.BossID == m_curWildBoss.wildBossDb.BossID)
                {
                    MoveToBossPos(m_curWildBoss.wildBossDb);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Update does not run while the panel is disabled, so the countdowns stall. On re-enable, each
    /// one is recomputed from its stored refreshTime and the current server time.
    /// </summary>
    void OnEnable()
    {
        if (isInit)
        {
            ulong ctime = GameTime.GetCurServeTime;
            for (int i = 0; i < m_bossInfos.Count; i++)
            {
                m_bossInfos[i].remaindTime = WildBossPanel.UlongCalc(m_bossInfos[i].refreshTime, ctime);
            }
        }
    }

    /// <summary>
    /// Ticks every card's countdown; this calls the BossInfo overload, not the static one.
    /// </summary>
    public void Update()
    {
        if (isInit)
        {
            for (int i = 0; i < m_bossInfos.Count; i++)
            {
                UpdateBossInfo(m_bossInfos[i]);
            }
        }
    }

    /// <summary>
    /// Applies a newer respawn time from the server to every listed boss with the same BossID and
    /// recomputes its countdown. This also restarts the per-frame update if that update had stopped
    /// below zero.
    /// </summary>
    public static void UpdateBossInfo(WildBossInfo info)
    {
        for (int i = 0; i < m_bossInfos.Count; i++)
        {
            if (m_bossInfos[i] != null)
            {
                if (m_bossInfos[i].wildBossDb.BossID == info.m_bossID)
                {
                    m_bossInfos[i].refreshTime = info.m_refreshTime;
                    m_bossInfos[i].remaindTime = WildBossPanel.UlongCalc(info.m_refreshTime, GameTime.GetCurServeTime);
                }
            }

        }

    }

    /// <summary>
    /// Ignores null and the boss already selected. It moves the Select highlight and shows attempts
    /// left as left/cap for both daily counters. It shows the monster name and model only when the
    /// monster config exists, and always shows the reward list.
    /// </summary>
    void SetCurBossInfo(BossInfo wildBoss)
    {
        if (wildBoss != null && wildBoss != m_curWildBoss)
        {
            if (m_curWildBoss != null)
            {
                m_curWildBoss.selectObj.SetActive(false);
            }
            m_curWildBoss = wildBoss;
            m_curWildBoss.selectObj.SetActive(true);

            int curtimes = DailyManager.Instance.GetDailyCounter(TDailyCounter.DailyType_WildBossEveryDayMust, 0);
            int totaltimes = Cfgglobalsetup.GetInt("wildboss_times_must");
            int LeftTimes = (curtimes <= totaltimes && curtimes != 0) ? totaltimes - curtimes : totaltimes;
            m_getAwardLab.text = string.Format("{0}/{1}", LeftTimes.ToString(), totaltimes.ToString());

            int curtimes1 = DailyManager.Instance.GetDailyCounter(TDailyCounter.DailyType_WildBossEveryDay, 1);
            int totaltimes1 = Cfgglobalsetup.GetInt("wildboss_times");
            int LeftTimes1 = (curtimes1 <= totaltimes1 && curtimes1 != 0) ? totaltimes1 - curtimes1 : totaltimes1;
            m_KillBossLab.text = string.Format("{0}/{1}", LeftTimes1.ToString(), totaltimes1.ToString());

            Cfgmonster _bossM = Cfgmonster.GetFromDict(wildBoss.wildBossDb.BossID);
            if (_bossM != null)
            {
                m_bossNamaLab.text = _bossM.ShowName;
                LoadModel(_bossM.ID);
            }
            SetGoodList(wildBoss.wildBossDb.item);
        }
    }
    /// <summary>
    /// Orders bosses by BossID, ascending.
    /// </summary>
    int Sort(WildBossInfoEx a, WildBossInfoEx b)
    {
        if (a.bossInfo.BossID == b.bossInfo.BossID)
            return 0;
        else if (a.bossInfo.BossID > b.bossInfo.BossID)
            return 1;
        else
            return -1;
    }
    /// <summary>
    /// Builds nothing when DailyManager has no list. Entries without a wild boss config are dropped
    /// here, and entries without a monster config are dropped below.
    /// </summary>
    void InitBossList()
    {
        List<WildBossInfo> wildBossMap = DailyManager.Instance.m_wildBossInfo;
        if (wildBossMap == null)
            return;
        Transform boss = m_panelOffset.FindChild("BossList/List/Offset");
        GameObject bossparent = boss.gameObject;
        Transform bosstrans = boss.FindChild("Item");
        GameObject bossobj = bosstrans.gameObject;
        UILabel bossname = bosstrans.FindChild("Name").GetComponent<UILabel>();

        int index = 0;
        List<WildBossInfoEx> wildBossList = new List<WildBossInfoEx>();
        foreach (WildBossInfo vo in wildBossMap)
        {
            Cfgwildboss db = Cfgwildboss.Get((int)vo.m_bossID);
            if (db != null)
            {
                WildBossInfoEx infEx = new WildBossInfoEx();
                infEx.mapID = vo.m_mapID;
                infEx.refreshTime = vo.m_refreshTime;
                infEx.bossInfo = db;
                wildBossList.Add(infEx);
            }
        }

        m_bossInfos.Clear();

        wildBossList.Sort(Sort);
        for (int i = 0; i < wildBossList.Count; i++)
        {
            Cfgwildboss db = wildBossList[i].bossInfo;
            if (db != null)
            {
                Cfgmonster m_bossMonster = Cfgmonster.GetFromDict(db.BossID);
                if (m_bossMonster != null)
                {
                    // The name is written on the hidden template before cloning, so each clone
                    // carries its own boss's name.
                    bossname.text = m_bossMonster.ShowName;
                    GameObject zuobiao = NGUITools.AddChild(bossparent, bossobj);
                    if (zuobiao)
                    {
                        Transform bossRoot = zuobiao.transform;
                        // Cards start 215 apart in creation order; WildBossSelectEd.Start sets its
                        // own positions for them.
                        bossRoot.localPosition = new Vector3(index * 215, -17, 0);
                        BossInfo wildBoss = new BossInfo(db, wildBossList[i].refreshTime, bossRoot);
                        m_bossInfos.Add(wildBoss);
                        AddTextrue(bossIconPath + db.bust.ToString(), bossRoot.FindChild("Icon"));
                        AddTextrue(bossIconPath + db.bust.ToString(), bossRoot.FindChild("Select/Select"));

                        // Fills the State label and Dead marker at once instead of waiting for the
                        // first Update.
                        UpdateBossInfo(wildBoss);
                        UIEventListener uil = UIEventListener.Get(zuobiao);
                        // The BossInfo rides on the listener so SelectBoss can recover it from the
                        // card.
                        uil.parameter = wildBoss;
                        uil.onClick += OnClick_Boss;
                        index++;
                    }
                }
            }
        }
        // Carousel settings: the slot formula treats cards as 700 wide and 140 high, and Scale 4
        // shrinks each further slot by 0.2. Index 0 centres the first card, which has the lowest
        // BossID. SelectBoss is called for each card that becomes centred.
        editor = Common.UnityUtils.RequireComponent<WildBossSelectEd>(bossparent);
        editor.spaceH = 140f;
        editor.spaceW = 700f;
        editor.Scale = 4f;
        editor.Index = 0;
        editor.OnAction = SelectBoss;
        // Hides the template so only the clones show.
        bossobj.SetActive(false);
    }
    /// <summary>
    /// Carousel callback for the card that became centred; the card's listener parameter carries
    /// the BossInfo set in InitBossList.
    /// </summary>
    void SelectBoss(int Index, GameObject Obj)
    {
        UIEventListener cwse = Obj.GetComponent<UIEventListener>();
        if (cwse != null)
        {
            SetCurBossInfo((BossInfo)cwse.parameter);
        }

        m_clickObj = Obj;
    }

    /// <summary>
    /// Replaces the reward cards with one card per item id, placed 100 apart; a card that fails to
    /// create leaves no gap. A null array leaves the current rewards in place.
    /// </summary>
    void SetGoodList(int[] goodsId)
    {
        int index = 0;
        if (goodsId != null)
        {
            for (int i = 0; i < m_goodsObj.Count; i++)
            {
                DestroyImmediate(m_goodsObj[i]);
            }

            for (int i = 0; i < goodsId.Length; i++)
            {
                GameObject card = ItemSet.SetTipsItem(m_rewardParent, goodsId[i], 1, false, true, false);
                if (card)
                {
                    m_goodsObj.Add(card);
                    card.transform.localPosition = new Vector3(index * 100, 0, 0);
                    index++;
                }
            }
        }

    }

    void OnClick_Boss(GameObject go)
    {
        m_clickObj = go;
    }
    /// <summary>
    /// Runs when the skin reports a change. It parents the model under the model anchor, scales it
    /// by 300 and turns it -150 degrees around Y. A helper then places it, taking the body height
    /// into account.
    /// </summary>
    void OnSkinChange(int type, object param)
    {
        m_monsterSkinUI.root.parent = m_modelParent;
        m_monsterSkinUI.root.localScale = Vector3.one * 300;
        m_monsterSkinUI.root.localRotation = Quaternion.Euler(0, -150, 0);
        float bodyHeight = m_monsterSkinUI.body.height;
        m_monsterSkinUI.root.position = Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_modelParent.position, bodyHeight);
    }
    /// <summary>
    /// Unloads the previous model before creating the new skin, so only one boss model is held at a
    /// time; the body path comes from the monster config.
    /// </summary>
    void LoadModel(int monsterID)
    {

        if (m_monsterSkinUI != null)
        {
            EntitySkinManager.Instance.UnLoad(m_monsterSkinUI);
            m_monsterSkinUI = null;
        }
        m_monsterSkinUI = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(0, LayerUtils.UIRole, false);
        m_monsterSkinUI.SetChangeCallback(OnSkinChange);
        Cfgmonster _monster = Cfgmonster.GetFromDict(monsterID);
        if (_monster != null)
        {
            m_monsterSkinUI.SetSkinPath(SkinComponentsType.Body, _monster.modelPath);
        }
    }



    /// <summary>
    /// Loads a texture asynchronously and puts it on the UITexture of trans. The panel may be gone
    /// by the time the load finishes, so the texture is kept in m_dynaUsedTextures only if the
    /// panel still exists; otherwise it is unloaded at once.
    /// </summary>
    void AddTextrue(string path, Transform trans)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            if (retObject is Texture2D)
            {
                Texture2D texture2d = ((Texture2D)retObject) as Texture2D;
                if (texture2d != null)
                {
                    if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                    {
                        m_dynaUsedTextures.Add(texture2d);
                        if (trans != null)
                        {
                            UITexture curTexture = trans.GetComponent<UITexture>();
                            if (curTexture != null) curTexture.mainTexture = texture2d;
                        }
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref texture2d);
                    }
                }
            }
        });
    }


    /// <summary>
    /// Positive seconds become TimeSpan text, e.g. 3725 gives 01:02:05; zero or less gives the
    /// refresh text.
    /// </summary>
    string GetStateDesc(float remaindTime)
    {
        string desc = string.Empty;
        if (remaindTime > 0)
        {
            desc = TimeSpan.FromSeconds(remaindTime).ToString();
        }
        else
        {
            desc = TextManager.GetText_S(TextDef.wildBoss_Refresh);
        }
        return desc;

    }
    /// <summary>
    /// Subtracts the frame time and redraws the card. The remaindTime &gt;= 0 guard lets one last
    /// tick take the value below zero, which shows the refresh text and hides Dead. Updates then
    /// stop until the static overload or OnEnable sets a new time. The int cast drops fractions, so
    /// under one second left the label already shows the refresh text.
    /// </summary>
    void UpdateBossInfo(BossInfo info)
    {
        if (info != null && info.remaindTime >= 0)
        {
            info.remaindTime -= Time.deltaTime;
            info.stateLab.text = GetStateDesc((int)info.remaindTime);
            info.deadObj.SetActive(info.remaindTime > 0);
        }
    }
    /// <summary>
    /// Refuses with a prompt unless the current map's type is 0. If the target scene's assets are
    /// present, it queues a flight when the player is on another map, then a walk to the boss
    /// position taken from pos[0] and pos[1] on the ground plane. If the assets are absent, a
    /// prompt appears only when a server setting flag is on.
    /// </summary>
    void MoveToBossPos(Cfgwildboss wildBoss)
    {
        if (wildBoss != null)
        {
            var curScene = WorldState.activeScene;
            if (curScene == null) return;
            var curMapSetting = Cfgmapsetting.Get(curScene.mapId);
            if (curMapSetting == null) return;
            if (curMapSetting.type != 0) //当前不在野外
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.guildGrabNoJump));
                return;
            }
            Cfgmapsetting msc = Cfgmapsetting.Get(wildBoss.mapID);
            if (msc == null)
            {
                return;
            }
            if (ResourcePatch.CheckSceneAssetFile(msc.id,msc.GetLevelName()))
            {

                if (WorldState.activeScene.mapId != wildBoss.mapID)
                {
                    ActionSequenceMaster.Instance.AddAction("WildBossPanel", new AUDFlyToTreasureMap((uint)wildBoss.mapID));
                }
                ActionSequenceMaster.Instance.AddAction("WildBossPanel", new AUMoveToPosition(new Vector3(wildBoss.pos[0], 0, wildBoss.pos[1]), 5.0f));
            }
            else
            {
                if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673611))
                {
                    string title = TextManager.GetText_S(TextDef.personality_noPicFunc);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, title);
                }
            }
        }
    }
    /// <summary>
    /// Closes the UI camera opened in Start.
    /// </summary>
    void Destroy()
    {
        //移除摄像机
        if (UIManager.Instance != null)
            UIManager.Instance.CloseCamera(CameraType.E_CT_UICAMERA);
    }
}
/// <summary>
/// Carousel of the active children. The card at Index sits centred at full size, and each card k
/// slots away is pushed outward and upward and shrunk and faded by the same factor. Dragging or
/// clicking animates steps of one slot in FixedUpdate, and OnAction reports each newly centred
/// card.
/// </summary>
public class WildBossSelectEd : MonoBehaviour
{
    public float Scale = 1f;
    GameObject rootObj;
    List<GameObject> StripList;
    /// <summary>
    /// Holds per slot distance the x and y offsets and a factor used as both scale and alpha; slot
    /// 0 is the centre.
    /// </summary>
    List<Vector3> StripVecAndScale = new List<Vector3>();
    public float spaceH = 0;
    public float spaceW = 0;
    public int Index = 0;
    int m_MaxLayer = 0;
    bool isDrag = false;
    bool isRect = false;
    bool isOnClick = false;
    /// <summary>
    /// Progress of the current one-slot step: 0 to 1 when moving right, 0 to -1 when moving left.
    /// </summary>
    float m_DragDir = 0f;
    /// <summary>
    /// Card targeted by a click, reached through several one-slot steps.
    /// </summary>
    int ClickIndex = 0;
    enum TransDir
    {
        None = 0,
        Left = 1,
        Right = 2
    }
    TransDir m_selectDir = TransDir.None;
    public OnchangeSelect OnAction = null;
    void OnAwake()
    {

    }
    // Use this for initialization
    void Start()
    {
        rootObj = transform.gameObject;
        int vecCount = transform.childCount;
        if (vecCount == 0) return;
        // Index is checked against all children, including the inactive ones that the loop below
        // skips.
        if (Index >= vecCount)
        {
            Debug.LogError("Index超出了列表长度");
            return;
        }
        StripList = new List<GameObject>();
        int i = 0;
        Vector3 v_Offset = new Vector4(0, 0, 1);
        for (; i < vecCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                StripList.Add(transform.GetChild(i).gameObject);
                FindChildLayer(transform.GetChild(i));
            }
        }
        // When unset, the spacing falls back to the first card's BoxCollider size.
        if (spaceW == 0)
        {
            spaceW = Common.UnityUtils.RequireComponent<BoxCollider>(StripList[0]).size.x;
        }
        if (spaceH == 0)
        {
            spaceH = Common.UnityUtils.RequireComponent<BoxCollider>(StripList[0]).size.y; ;
        }
        // Builds the slot offsets cumulatively: slot 0 is (0,0,1), and the factor of slot k+1 is 1
        // - 0.05*(k+1)*Scale. With the panel's 700, 140 and Scale 4, slot 1 is (280,56,0.8), slot
        // 2 is (490,98,0.6) and slot 3 is (630,126,0.4).
        i = 0;
        StripVecAndScale = new List<Vector3>();
        for (; i < StripList.Count; i++)
        {
            StripVecAndScale.Add(v_Offset);
            float dircoe = 1f - (0.05f * (i + 1) * Scale);
            v_Offset = new Vector3(v_Offset.x + (spaceW / 2f * dircoe), v_Offset.y + (spaceH / 2f * dircoe), dircoe);
        }
        i = 0;
        for (; i < StripList.Count; i++)
        {
            // Cards left of Index get negative x and cards right of it positive x; the centred
            // card sits at x 0 either way.
            int dirOffset = Mathf.Abs(i - Index);
            StripList[i].transform.localPosition = new Vector3(StripVecAndScale[dirOffset].x * (i - Index > 0 ? 1 : -1), StripVecAndScale[dirOffset].y, 0);
            StripList[i].transform.localScale = Vector3.one * StripVecAndScale[dirOffset].z;
            Common.UnityUtils.RequireComponent<UIWidget>(StripList[i]).alpha = StripVecAndScale[dirOffset].z;
            Common.UnityUtils.RequireComponent<BoxCollider>(StripList[0]);
            UIEventListener.Get(StripList[i]).onDrag += this.OnDragSelect;
            UIEventListener.Get(StripList[i]).onClick += this.OnClickSelect;
            UIEventListener.Get(StripList[i]).onPress += this.OnPressSelect;
            if (OnAction != null && Index == i)
            {
                OnAction(Index, StripList[Index]);
            }
        }
        // The root also takes drags and presses, so dragging the space between cards turns the
        // carousel too.
        UIEventListener.Get(gameObject).onDrag += this.OnDragSelect;
        UIEventListener.Get(gameObject).onPress += this.OnPressSelect;

    }
    /// <summary>
    /// Animates only while the finger is down, or while a step started by a release or a click is
    /// still finishing.
    /// </summary>
    void FixedUpdate()
    {
        if (isDrag || isRect)
        {
            UpdatePosition();
        }
    }
    // Update is called once per frame
    void Update()
    {


    }
    /// <summary>
    /// Right moves every card one slot rightward, so the card before Index becomes centred. Cards
    /// left of Index lerp toward the next slot inward and the rest lerp outward, clamped to the
    /// last slot. Nothing moves when Index is already 0. Left mirrors this toward the last card.
    /// </summary>
    void UpdatePosition()
    {
        if (m_selectDir == TransDir.Right)
        {
            for (int i = 0; i < StripList.Count; i++)
            {
                int index = Mathf.Abs(i - Index);
                int index1 = index;
                if (Index != 0)
                {
                    if (i - Index < 0)
                    {
                        index1 = index - 1;
                        if (index1 < 0) index1 = 0;
                    }
                    else
                    {
                        index1 = index + 1;
                        if (index1 >= StripList.Count)
                        {
                            index1 = StripList.Count - 1;
                        }


                    }

                    float Selectindex = Mathf.Lerp(StripVecAndScale[index].x, StripVecAndScale[index1].x, m_DragDir) * (i - Index < 0 ? -1 : 1);
                    float Selectindex1 = Mathf.Lerp(StripVecAndScale[index].y, StripVecAndScale[index1].y, m_DragDir);
                    float Selectindex2 = Mathf.Lerp(StripVecAndScale[index].z, StripVecAndScale[index1].z, m_DragDir);
                    StripList[i].transform.localPosition = new Vector3(Selectindex, Selectindex1, 0);
                    StripList[i].transform.localScale = Vector3.one * Selectindex2;
                    Common.UnityUtils.RequireComponent<UIWidget>(StripList[i]).alpha = Selectindex2;
                }
            }
            // A full step has finished. After a drag, the step ends and the new centre is
            // reported. During a click animation, the step restarts from 0 until Index reaches
            // ClickIndex, and only then is the centre reported.
            if (m_DragDir >= 1f)
            {
                if (!isOnClick)
                {
                    m_selectDir = TransDir.None;
                    Index--;
                    if (Index < 0) Index = 0;
                    isRect = false;
                    m_DragDir = 0;
                    if (OnAction != null)
                    {
                        OnAction(Index, StripList[Index]);
                    }
                }
                else
                {
                    m_DragDir = 0;
                    Index--;
                    if (Index < 0) Index = 0;
                    if (ClickIndex == Index)
                    {
                        m_selectDir = TransDir.None;
                        isRect = false;
                        isOnClick = false;
                        if (OnAction != null)
                        {
                            OnAction(Index, StripList[Index]);
                        }
                    }
                }
            }
        }
        else if (m_selectDir == TransDir.Left)
        {
            for (int i = 0; i < StripList.Count; i++)
            {
                int index = Mathf.Abs(i - Index);
                int index1 = index;
                if (Index != (StripList.Count - 1))
                {
                    if (i - Index <= 0)
                    {
                        index1 = index + 1;
                        if (index1 >= StripList.Count) index1 = StripList.Count - 1;
                    }
                    else
                    {
                        index1 = index - 1;
                        if (index1 < 0) index1 = 0;
                    }
                    float Selectindex = Mathf.Lerp(StripVecAndScale[index].x, StripVecAndScale[index1].x, Mathf.Abs(m_DragDir)) * (i - Index <= 0 ? -1 : 1);
                    float Selectindex1 = Mathf.Lerp(StripVecAndScale[index].y, StripVecAndScale[index1].y, Mathf.Abs(m_DragDir));
                    float Selectindex2 = Mathf.Lerp(StripVecAndScale[index].z, StripVecAndScale[index1].z, Mathf.Abs(m_DragDir));
                    StripList[i].transform.localPosition = new Vector3(Selectindex, Selectindex1, 0);
                    StripList[i].transform.localScale = Vector3.one * Selectindex2;
                    Common.UnityUtils.RequireComponent<UIWidget>(StripList[i]).alpha = Selectindex2;
                }
            }
            // Same completion rules as the Right branch, except that Index steps up and the new
            // centre's alpha is set back to 1.
            if (m_DragDir <= -1f)
            {
                if (!isOnClick)
                {
                    m_selectDir = TransDir.None;
                    Index++;
                    if (Index >= StripList.Count) Index = StripList.Count - 1;
                    m_DragDir = 0;
                    isRect = false;

                    if (OnAction != null)
                    {
                        OnAction(Index, StripList[Index]);
                    }
                    Common.UnityUtils.RequireComponent<UIWidget>(StripList[Index]).alpha = 1;

                }
                else
                {
                    m_DragDir = 0;
                    Index++;
                    if (Index >= StripList.Count) Index = StripList.Count - 1;
                    if (ClickIndex == Index)
                    {
                        m_selectDir = TransDir.None;
                        isRect = false;
                        isOnClick = false;
                        if (OnAction != null)
                        {
                            OnAction(Index, StripList[Index]);
                        }
                        Common.UnityUtils.RequireComponent<UIWidget>(StripList[Index]).alpha = 1;
                    }
                }
            }

        }
        // Advances 0.08 per fixed step, so one slot takes 13 steps (0.08 x 13 = 1.04).
        if (isRect || m_selectDir != TransDir.None)
        {
            if (m_selectDir == TransDir.Right)
            {
                m_DragDir += 0.08f;
            }
            else if (m_selectDir == TransDir.Left)
            {
                m_DragDir -= 0.08f;
            }
        }
    }
    /// <summary>
    /// Only the sign of the horizontal delta matters; reversing direction restarts the step from 0.
    /// </summary>
    private void OnDragSelect(GameObject go, Vector2 vc)
    {
        if (vc.x > 0)
        {
            m_selectDir = TransDir.Right;
            if (m_DragDir < 0) m_DragDir = 0;
        }
        else if (vc.x < 0)
        {
            m_selectDir = TransDir.Left;
            if (m_DragDir > 0) m_DragDir = 0;
        }
    }
    /// <summary>
    /// A press sets isDrag, and a release switches to isRect so the step finishes on its own; both
    /// are ignored during a click animation.
    /// </summary>
    private void OnPressSelect(GameObject go, bool bol)
    {
        if (!isOnClick)
        {
            isDrag = bol;
            isRect = !bol;
        }
    }
    /// <summary>
    /// Clicking a card other than the centred one starts a multi-step animation toward it; clicks
    /// on the centred card or on non-cards do nothing.
    /// </summary>
    public void OnClickSelect(GameObject go)
    {
        if (!StripList.Contains(go))
            return;

        ClickIndex = StripList.IndexOf(go);
        if (ClickIndex > Index)
        {
            isRect = true;
            isOnClick = true;
            m_selectDir = TransDir.Left;
        }
        else if (ClickIndex < Index)
        {
            isRect = true;
            isOnClick = true;
            m_selectDir = TransDir.Right;
        }
    }

    /// <summary>
    /// Records the highest UIWidget depth found in this subtree into m_MaxLayer.
    /// </summary>
    void FindChildLayer(Transform trans)
    {
        UIWidget gameWidget = trans.GetComponent<UIWidget>();
        if (gameWidget != null)
        {
            m_MaxLayer = gameWidget.depth > m_MaxLayer ? gameWidget.depth : m_MaxLayer;
        }
        if (trans.childCount == 0) return;
        for (int i = 0; i < trans.childCount; i++)
        {
            FindChildLayer(trans.GetChild(i));
        }
    }
}
