/*
 * Runs a lottery screen with two pools: a gold pool whose paid single draw is checked against
 * bound diamonds, and a diamond pool checked against diamonds, each with a single draw and a
 * ten-draw and a possible free single draw. On load it binds the UI, reads prices and free counts
 * from the global setup and fills both prize lists and today's specialty icons from the lottery
 * store table. It also asks the server for the lottery state, and that reply sets the free-draw
 * labels, the red points and the gold countdown run by OnUpdate. A confirmed draw records its
 * request type, animates the machine and an egg flight, and sends the request four seconds later.
 * The award reply shows new pets and then opens the reward panel, which can repeat the same draw.
 */
using UnityEngine;
using Network;
using Network.Messages;
using Common;
using Locale;
using System;
using PelroTo;
using Database;
using System.Collections.Generic;
using Welfare;
using MountAndPet;
using GuideSys;

/// <summary>
/// Reached through the static Open and Close helpers; the lifecycle overrides from the base panel
/// drive loading, the per-frame update and teardown.
/// </summary>
public class TreasurehousePanel : MaximizeBasePanel
{
    #region 变量

    private string m_runpointLight = "Frame_Lottery_Light_";                      // 跑点光特效
    private int   m_RunPointCount = 1;                                            // 跑点光计数

    /// <summary>
    /// Filled in OnUIResLoaded with the ItemList children Item1, Item2 and so on, all hidden;
    /// InitSpecialtyList shows at most the first three.
    /// </summary>
    private List<GameObject> m_specialtyList = new List<GameObject>();            // 特产集合
    /// <summary>
    /// One request object is reused for every draw: StartLottery writes m_type into it,
    /// SendLotteryMsg sends it, and the award handler reads m_type back to pick the repeat action.
    /// </summary>
    private U2GS_lottery_start m_lotteryMsg = new U2GS_lottery_start();           // 请求抽奖消息
    /// <summary>
    /// Specialty rows valid today, set by InitSpecialtyList and read by InitListPanel to pin them
    /// to the front of the right prize list, so InitSpecialtyList must run first.
    /// </summary>
    private List<Database.Cfglottery_store> cfgSpecialtyList;                           // 特产列表
    #region UI

    private Transform m_Offset;
    //按钮
    private Transform m_btnOnceTime;                                        // 单次免费抽卡   金币
    private Transform m_btnTen;                                             // 十次抽卡       金币
    private Transform m_btnOnceTime_0;                                      // 单次免费抽卡   钻石
    private Transform m_btnTen_0;                                           // 十次抽卡       钻石
    // 静态UI
    private Transform m_Static;
    // 动态UI
    private Transform m_LeftPool;                                           // 金币池
    private Transform m_RightPool;                                          // 钻石池
    private Transform m_LeftMechine;                                        // 金币机器
    private Transform m_RightMechine;                                       // 钻石机器
    /// <summary>
    /// Landing point of the egg flight in ExitEgg and parent of the draw effect played there.
    /// </summary>
    private Transform m_EggShowposition;                                    // 显示的器皿位置
    /// <summary>
    /// Parent for the egg copies made in ExitEgg; each copy destroys itself after its fade.
    /// </summary>
    private Transform m_Eggperant;                                          // 器皿父对象
    private Transform m_Card;                                               // VIP卡
    private Transform m_LeftListPanel;                                      // 左侧奖品列表
    private Transform m_RightListPanel;                                     // 右侧奖品列表
    /// <summary>
    /// Click-blocking mask, shown or hidden every frame by OnUpdate.
    /// </summary>
    private Transform m_Mesh;                                               // 遮罩
    private Transform m_Title;                                              // 标题

    // 显示UI
    private UILabel m_txtNeedGlod;                                          // 单次，需要的金币数量
    private UILabel m_txtCoundown;                                          // 单次倒计时
    private UILabel m_txtTenNeedGlod;                                       // 十次，需要的金币
    private UILabel m_txtNeedDiamond;                                       // 单次，需要的钻石
    private UILabel m_txtTenLetteryDiamond;                                 // 十次，需要的钻石数量

    private UILabel m_describe_0;                                           // 左界面描述
    private UILabel m_describe_0_1;
    private UILabel m_describe_1;
    private UILabel m_describe_1_1;

    private UILabel m_title_0;                                              // 左界面道具
    private UILabel m_title_1;                                              // 右界面道具
    private UILabel m_vipCard;                                              // VIP卡文本显示

    private GameObject m_diamond;                                           // 钻石Icon
    private GameObject m_gold;                                              // 金币Icon
    private GameObject m_leftfree;                                          // 左侧免费字体
    private GameObject m_rightfree;                                         // 右侧免费字体

    /// <summary>
    /// Draw effect kept between draws so the next AddVFX callback can unload it; the ExitEgg calls
    /// store every effect in onevfx.
    /// </summary>
    VFXBase onevfx;
    VFXBase tenvfx;

    #endregion
    /// <summary>
    /// Seconds left before the next free gold single draw, taken from the server's free cd and
    /// lowered by one per tick in CountDown; forced to 0 when no free draws remain.
    /// </summary>
    private int m_endTime_0;                                                // 剩余冷却时间（结束时刻）
    private int m_endTime_1;
    private int m_lastCount_1;                                              // 剩余免费次数
    private int m_lastCount_0;
    /// <summary>
    /// Hour, minute and second split of m_endTime_0, which CountDown counts down as a clock of its
    /// own.
    /// </summary>
    private ulong m_hours_0;                                                // 小时（剩余免费时间）
    private ulong m_minutes_0;
    private ulong m_seconds_0;

    /// <summary>
    /// Configured maximum free draws, used as the denominator of the remaining/max label; when it
    /// is 0 the free label text is not rewritten.
    /// </summary>
    private int m_goblin_free_counts;                                       // 精灵池的免费次数
    private int m_treasure_free_counts;
    private int m_gobOnce_price;                                            // 精灵池单抽价格
    private int m_gobTen_price;                                             // 十抽价格
    private int m_treasureOnce_price;
    private int m_treasureTen_price;

    /// <summary>
    /// Seconds until the next countdown tick; OnUpdate resets it to 1 after each tick.
    /// </summary>
    private float waitTime;                                                 // 抽取等待时间
    private float m_runPointWaitTime;                                       // 跑点等待时间
    /// <summary>
    /// Whether each prize list panel is slid open; toggled by biv and biw and read by OnUpdate to
    /// show the mask.
    /// </summary>
    bool leftlistpanelshow = false;
    bool rightlistpanelshow = false;

    /// <summary>
    /// Top-bar currency nodes; the labels and add buttons inside them are found in InitTopDiamond.
    /// </summary>
    Transform m_leftDiamond;
    Transform m_rightDiaomd;
    UILabel m_leftDiamondLab;
    UILabel m_rightDiamondLab;

    /// <summary>
    /// Binds both server message types to the OnNetMessage overloads; disposed in OnPreDestroy.
    /// </summary>
    NetMessageReg m_msgReg;
    /// <summary>
    /// Set from the server state and by CountDown; when true the single-draw button sends the free
    /// type without a confirmation dialog.
    /// </summary>
    bool m_isCanFreeGoldLettery;                                            // 是否可以免费金币抽
    bool m_isCanFreeDiamondLettery;                                         // 是否可以免费钻石抽

    /// <summary>
    /// Last server state; the button handlers and CountDown read its free times and cd directly.
    /// </summary>
    GS2U_lottery_sys_info m_lottery_sys_info;                               // 抽奖系统信息
    GS2U_lottery_award_items m_lottery_award_tiems;
    /// <summary>
    /// Snapshot of owned pets and their lit state, taken by ClearUpPetList before each draw and
    /// compared in the award handler to find newly obtained pets.
    /// </summary>
    List<MAPNode> petList = new List<MAPNode>();
    #endregion

    #region 静态方法

    /// <summary>
    /// Open this instance.
    /// </summary>
    public static TreasurehousePanel Open()
    {
        TreasurehousePanel scene = UIManager.Instance.FindUISceneByType<TreasurehousePanel>(true);
        // 找到已UI打开的UI，
        if (scene == null)
        {
            scene = UIManager.Instance.OpenScene<TreasurehousePanel>("UI/Panel/Treasurehouse/TreasurehousePanel", true, false);
        }
        else
        {
            // An existing instance is only reactivated; the prefab path is loaded only when no
            // instance is found.
            scene.rootGameObject.SetActive(true);
        }
        return scene;
    }

    /// <summary>
    /// Close this instance.
    /// </summary>
    public static void Close()
    {
        TreasurehousePanel scene = UIManager.Instance.FindUISceneByType<TreasurehousePanel>(true);
        if (scene != null)
        {
            UIManager.Instance.CloseScene(scene, true);
        }
    }
    /// <summary>
    /// Timer handles from TimerUtil.SetTimeOut in StartLottery and ExitEgg, kept so OnPreDestroy
    /// can cancel pending callbacks; each field holds only the latest handle of its kind.
    /// </summary>
    private int timeID;
    private int timeID2;
    private int timeID3;
    private int timeID4;
    #endregion

    #region 回调函数
    /// <summary>
    /// Resolves every child transform by path, wires the button clicks and then runs the init
    /// steps. The order matters: InitListPanel reads cfgSpecialtyList from InitSpecialtyList, and
    /// the state reply uses the prices and free counts set by InitBasicSetting.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        m_Offset = rootTransform.Find("PanelOffset/Offset");
        m_Static = m_Offset.Find("Static");

        m_Title = m_Static.Find("Title");
        m_Mesh = m_Offset.FindChild("Mesh");

        m_leftDiamond = m_Offset.Find("Top/offset/leftDiamond");
        m_rightDiaomd = m_Offset.Find("Top/offset/rightDiamond");
        // 按钮
        m_txtNeedGlod = m_Offset.Find("InnerPanelBg/Preview_0/txtNeedGlod").GetComponent<UILabel>();
        m_LeftMechine = m_Offset.Find("InnerPanelBg/Preview_0");

        m_RightMechine = m_Offset.Find("InnerPanelBg/Preview_1");

        m_LeftListPanel = m_LeftMechine.FindChild("List1");
        m_RightListPanel = m_RightMechine.FindChild("List2");
        m_Card = m_RightMechine.FindChild("Card");
        m_Card.gameObject.SetActive(false); //暂时屏蔽VIP卡

        m_vipCard = m_Card.Find("2").GetComponent<UILabel>();

        m_txtNeedDiamond = m_Offset.Find("InnerPanelBg/Preview_1/txtNeedGlod").GetComponent<UILabel>();
        m_txtCoundown = m_Offset.Find("InnerPanelBg/Preview_0/txtCoundown").GetComponent<UILabel>();
        // The countdown label starts hidden and empty; OnUpdate and CountDown show it when it is
        // needed.
        m_txtCoundown.gameObject.SetActive(false);//屏蔽倒计时
        m_txtCoundown.text = "";

        //动画
        m_LeftPool = m_Offset.Find("InnerPanelBg/Preview_0/SpriteAnimator");
        m_RightPool = m_Offset.Find("InnerPanelBg/Preview_1/SpriteAnimator");

        m_EggShowposition = m_Offset.Find("InnerPanelBg/EggShowposition");
        m_Eggperant = m_Offset.Find("InnerPanelBg/Eggs");

        m_txtTenNeedGlod = m_Offset.Find("InnerPanelBg/Preview_0/txtTenNeedGlod").GetComponent<UILabel>();
        m_txtTenLetteryDiamond = m_Offset.Find("InnerPanelBg/Preview_1/txtTenNeedGlod").GetComponent<UILabel>();

        m_describe_1 = m_Offset.Find("InnerPanelBg/Preview_1/HintLabel").GetComponent<UILabel>();
        m_describe_1_1 = m_Offset.Find("InnerPanelBg/Preview_1/HintLabel/HintLabel1").GetComponent<UILabel>();
        m_describe_0 = m_Offset.Find("InnerPanelBg/Preview_0/HintLabel").GetComponent<UILabel>();
        m_describe_0_1 = m_Offset.Find("InnerPanelBg/Preview_0/HintLabel/HintLabel1").GetComponent<UILabel>();

        m_title_0 = m_Offset.Find("InnerPanelBg/Preview_0/txtOrdinaryfreeCharge").GetComponent<UILabel>();
        m_title_1 = m_Offset.Find("InnerPanelBg/Preview_1/txtFateFreeCharge").GetComponent<UILabel>();


        m_btnOnceTime = m_Offset.Find("InnerPanelBg/Preview_0/btnOnceTime");
        m_btnTen = m_Offset.Find("InnerPanelBg/Preview_0/btnTen");

        m_btnOnceTime_0 = m_Offset.Find("InnerPanelBg/Preview_1/btnFree");
        m_btnTen_0 = m_Offset.Find("InnerPanelBg/Preview_1/btnTen");

        m_gold = m_Offset.Find("InnerPanelBg/Preview_0/gold_1").gameObject;
        m_diamond = m_Offset.Find("InnerPanelBg/Preview_1/diamond_1").gameObject;
        m_leftfree = m_Offset.Find("InnerPanelBg/Preview_0/free").gameObject;
        m_rightfree = m_Offset.Find("InnerPanelBg/Preview_1/free").gameObject;

        // The lookup relies on children named Item1 up to ItemN matching childCount, so each index
        // has a node.
        Transform list = m_Offset.Find("InnerPanelBg/Preview_1/Frame123/leftBox/ItemList");
        for (int i = 0; i < list.childCount; i++)
        {
            string tempName = "Item" + (i + 1).ToString();
            GameObject temp = list.Find(tempName).gameObject;
            temp.SetActive(false);
            m_specialtyList.Add(temp);
        }
        // Clicks go to each button's Bg child; every handler ignores the click while a draw is in
        // flight.
        UIEventListener.Get(m_btnOnceTime.transform.FindChild("Bg").gameObject).onClick = btnGoldOnceLetteryHandler;
        UIEventListener.Get(m_btnTen.transform.FindChild("Bg").gameObject).onClick = btnGoldTenLetterHandler;
        UIEventListener.Get(m_btnOnceTime_0.transform.FindChild("Bg").gameObject).onClick = btnDiamondOnceLetteryHandler;
        UIEventListener.Get(m_btnTen_0.transform.FindChild("Bg").gameObject).onClick = btnDiamondTenLetterHandler;

        InitSpecialtyList();
        InitBasicSetting();       // 初始化基本信息  免费次数 价格 减少程序耦合性

        InitMeassage();
        InitTopDiamond();
        InitStatic();
        InitListPanel();

        // Keeps the top currency labels current; removed again in OnPreDestroy.
        Game.Sig.property.slot_AttributeChange_int += OnWealthChange;
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Backgrounds load asynchronously after start; AddTextrue drops a texture if the panel is
        // gone by the time it arrives.
        AddTextrue("Textures/LotteryStore/StoreBg_1", "InnerPanelBg/Preview_1/Frame123");
        AddTextrue("Textures/LotteryStore/StoreBg_0", "InnerPanelBg/Preview_0/Frame123");
    }

    void InitListPanel()
    {
        // The BG0 tab of each list toggles its slide-in panel through biv and biw.
        UIEventListener.Get(m_LeftListPanel.FindChild("Static/BG0").gameObject).onClick = biv;

        UIEventListener.Get(m_RightListPanel.FindChild("Static/BG0").gameObject).onClick = biw;


        // An empty click handler lets the mask absorb clicks while OnUpdate shows it.
        UIEventListener.Get(m_Mesh.gameObject).onClick = _go => { };

        // The left list collects store ids 1, 2 and 5 and the right list 3, 4 and 6, each row
        // mapped to its item config through itemID.
        List<Database.Cfglottery_store> tempLeft = Database.Cfglottery_store.GetCfgByStoreId(new List<int>() { 1,2,5});
        List<Database.Cfglottery_store> tempRigth = Database.Cfglottery_store.GetCfgByStoreId(new List<int>() { 3,4,6 });

        List<Database.Cfgitem> paras1 = new List<Cfgitem>();
        List<Database.Cfgitem> paras2 = new List<Cfgitem>();
        for (int i = 0; i < tempLeft.Count; i++)
        {
            paras1.Add(Database.Cfgitem.Get(tempLeft[i].itemID));
        }
        for (int i = 0; i < tempRigth.Count; i++)
        {
            paras2.Add(Database.Cfgitem.Get(tempRigth[i].itemID));
        }

        // Two passes: first by id ascending, then by quality with the highest first.
        paras1.Sort((a, b) => { return a.id > b.id ? 1 : -1; });
        paras1.Sort((a, b) => { return a.quality > b.quality ? -1 : 1; });
        // Items sharing an icon are dropped before the cells are created; each cell is named with
        // its item id.
        RemovePetDebrisItem(ref paras1);
        for (int i = 0; i < paras1.Count; i++)
        {
            ItemSet.SetItem(m_LeftListPanel.FindChild("list/grid").gameObject, paras1[i], 0, true, false, false, false).name = paras1[i].id.ToString();
        }
        // Binds the drag area to the list's scroll view, then repositions the grid so the new
        // cells are laid out.
        m_LeftListPanel.FindChild("drag").GetComponent<UIDragScrollView>().scrollView = m_LeftListPanel.FindChild("list").GetComponent<UIScrollView>();
        m_LeftListPanel.FindChild("list/grid").GetComponent<UIGrid>().Reposition();

        paras2.Sort((a, b) => { return a.id > b.id ? 1 : -1; });
        // Same ordering as the left list, with the highest quality first.
        paras2.Sort((a, b) => { return a.quality <= b.quality ? 1 : -1; });
        // Each specialty item is taken out of the list and reinserted at index 0, so the
        // specialties lead the right list and the last one in cfgSpecialtyList ends up first;
        // specialties A, B, C make the list start C, B, A.
        for (int i = 0; i < cfgSpecialtyList.Count; i++)
        {
            for (int a = 0; a < paras2.Count; a++)
            {
                if (cfgSpecialtyList[i].itemID == paras2[a].id)
                {
                    paras2.Remove(paras2[a]);
                }
            }
            paras2.Insert(0, Database.Cfgitem.Get(cfgSpecialtyList[i].itemID));
        }
        RemovePetDebrisItem(ref paras2);
        for (int i = 0; i < paras2.Count; i++)
        {
            ItemSet.SetItem(m_RightListPanel.FindChild("list/grid").gameObject, paras2[i], 0, true, false, false, false).name = paras2[i].id.ToString();
        }
        m_RightListPanel.FindChild("drag").GetComponent<UIDragScrollView>().scrollView = m_RightListPanel.FindChild("list").GetComponent<UIScrollView>();
        m_RightListPanel.FindChild("list/grid").GetComponent<UIGrid>().Reposition();

        // The VIP card text is set here; UpdateVipCard decides whether the card is shown.
        m_vipCard.text = TextManager.GetText_S(TextDef.vip_tomy_num);
        UpdateVipCard();
    }

    /// <summary>
    /// 剔除宠物碎片ICO相同物品栏
    /// </summary>
    static void RemovePetDebrisItem(ref List<Database.Cfgitem> paras)
    {
        // For every pair with the same iconPath the higher id is queued for removal, so the lowest
        // id of each icon group stays. Example: ids 10, 12 and 15 share an icon; the pairs queue
        // 12, 15 and 15, and removing them leaves 10, because the second removal of 15 finds
        // nothing.
        List<Database.Cfgitem> tempRemove = new List<Cfgitem>();
        for (int i = 0; i < paras.Count; i++)
        {
            for (int j = i + 1; j < paras.Count; j++)
            {
                if (paras[i].iconPath == paras[j].iconPath)
                {
                    tempRemove.Add(paras[i].id > paras[j].id ? paras[i] : paras[j]);
                }
            }
        }
        for (int i = 0; i < tempRemove.Count; i++)
        {
            paras.Remove(tempRemove[i]);
        }
    }

    /// <summary>
    /// 加特效
    /// </summary>
    private void AddVFX(string name, bool OneOrTen, Transform trans, Vector3 pos, Vector3 scale, Vector3 rotation)
    {
        // Loads the effect asynchronously; if the callback arrives after the panel has closed, the
        // effect is unloaded and dropped.
        VFXManager.Instance.LoadVFX<VFXffect>(name, false, (_vfx, arrObj) =>
        {

            if (_vfx == null)
            {
                return;
            }

            if (hasClosed)
            {
                VFXManager.Instance.Unload(_vfx);
                return;
            }

            // Only one effect is kept: when one already exists, both stored effects are unloaded
            // before the new one is assigned.
            if (onevfx != null)
            {
                VFXManager.Instance.Unload(onevfx);
                onevfx = null;
                VFXManager.Instance.Unload(tenvfx);
                tenvfx = null;

            }
            if (OneOrTen)
            {
                onevfx = _vfx;
            }
            else
            {
                tenvfx = _vfx;
            }

            // Parented under trans and moved to the UITop layer so it renders above the panel;
            // pos, scale and rotation are local to trans.
            _vfx.transform.parent = trans;
            UnityUtils.SetLayerRecursively(_vfx.transform, LayerUtils.UITop, true);
            _vfx.transform.localPosition = pos;
            _vfx.transform.localScale = scale;
            _vfx.transform.localEulerAngles = rotation;

        }, trans);

    }
    /// <summary>
    /// 加图片
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="texturePaht">路径 gameobject</param>
    void AddTextrue(string path, string texturePaht)
    {
        // A loaded texture is registered in m_dynaUsedTextures, which ties it to the panel; if the
        // panel or its root is already gone, the texture is unloaded at once.
        TextureLoader.AsyncLoadTexture(path,
           delegate (UnityEngine.Object retObject)
           {
               Texture2D tex = retObject as Texture2D;
               if (tex != null)
               {
                   if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                   {

                       m_dynaUsedTextures.Add(tex);
                       // texturePaht is a path under m_Offset; a missing node or UITexture leaves
                       // the texture registered but not shown.
                       Transform tran = m_Offset.FindChild(texturePaht);
                       if (tran != null)
                       {
                           UITexture uiTexture = tran.GetComponent<UITexture>();
                           if (uiTexture != null)
                           {
                               uiTexture.mainTexture = tex;
                           }
                       }
                   }
                   else
                   {
                       TextureLoader.UnloadTexture(ref tex);
                   }
               }
           });

    }
    /// <summary>
    /// Same as the path overload, but the target UITexture is passed directly.
    /// </summary>
    void AddTextrue(string path, UITexture texturePaht)
    {
        TextureLoader.AsyncLoadTexture(path,
           delegate (UnityEngine.Object retObject)
           {
               Texture2D tex = retObject as Texture2D;
               if (tex != null)
               {
                   if (m_dynaUsedTextures != null && this != null && rootTransform != null)
                   {

                       m_dynaUsedTextures.Add(tex);
                       if (texturePaht != null)
                       {
                           texturePaht.mainTexture = tex;
                       }
                   }
                   else
                   {
                       TextureLoader.UnloadTexture(ref tex);
                   }
               }
           });

    }

    /// <summary>
    /// 初始化 本体
    /// </summary>
    void InitBasicSetting()
    {
        //精灵池基础设定
        m_goblin_free_counts = Cfgglobalsetup.GetInt("goblin_free_counts");
        // Each price array holds the single price at index 0 and the ten-draw price at index 1;
        // without the setting both prices stay 0 and the labels keep their prefab text.
        int[] treasurehousePrices = Cfgglobalsetup.GetIntArray("goblin_onceandten_money");
        if (treasurehousePrices != null)
        {
            m_gobOnce_price = treasurehousePrices[0];
            m_txtNeedGlod.text = m_gobOnce_price.ToString();
            m_gobTen_price = treasurehousePrices[1];
            m_txtTenNeedGlod.text = m_gobTen_price.ToString();
        }

        //宝藏池基础设定
        m_treasure_free_counts = Cfgglobalsetup.GetInt("treasure_free_counts");
        // The diamond single price is not written to a label here; OnNetMessage shows it only when
        // no free diamond draws remain.
        treasurehousePrices = Cfgglobalsetup.GetIntArray("treasure_onceandten_money");
        if (treasurehousePrices != null)
        {
            m_treasureOnce_price = treasurehousePrices[0];
            m_treasureTen_price = treasurehousePrices[1];
            m_txtTenLetteryDiamond.text = m_treasureTen_price.ToString();
        }
    }

    /// <summary>
    /// 右上角货币
    /// </summary>
    void InitTopDiamond()
    {
        // The left label shows bound diamonds and the right label shows diamonds, both printed as
        // uint.
        m_leftDiamondLab = m_leftDiamond.FindChild("Label").GetComponent<UILabel>();
        GameObject leftBtn = m_leftDiamond.FindChild("AddBtn").gameObject;

        m_rightDiamondLab = m_rightDiaomd.FindChild("Label").GetComponent<UILabel>();
        GameObject rightBtn = m_rightDiaomd.FindChild("AddBtn").gameObject;

        UIEventListener.Get(leftBtn).onClick += leftDiamondOnclick;
        UIEventListener.Get(rightBtn).onClick += rightDiamondOnclick;

        // Initial values come from the local player when a scene is active; OnWealthChange keeps
        // them current afterwards.
        PelnoTra.Scene activeScene = WorldState.activeScene;
        if (activeScene != null)
        {
            PelnoTra.Character ch = activeScene.GetLocalPlayer();
            if (ch != null && ch.props != null)
            {
                m_leftDiamondLab.text = ((uint)ch.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond)).ToString();
                m_rightDiamondLab.text = ((uint)ch.props.GetBaseProp<int>(RolebaseAttribute.Diamond)).ToString();
            }

        }
    }
    /// <summary>
    /// 右上角购买钻石按钮点击
    /// </summary>
    void rightDiamondOnclick(GameObject go)
    {
        // Opens the cash recharge purchase.
        RechargeData.RequstBuy("", TRechargeType.cash, true);
    }
    /// <summary>
    /// 左上角绑钻按钮点击
    /// </summary>
    /// <param name="go">Go.</param>
    void leftDiamondOnclick(GameObject go)
    {
        // Jumps to the diamond panel through ItemJumpPanel.
        ItemJumpPanel.ItemJump(3, new UIPanelName[] { UIPanelName.DiamondPanel});
    }

    /// <summary>
    /// 每当货币改变就处罚这里
    /// </summary>
    void OnWealthChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Only changes to the local player's two diamond attributes are shown; value is written to
        // the matching label as given.
        if (character != null && character.IsLocalPlayer())
        {
            if (type == RolebaseAttribute.BindDiamond)
            {
                m_leftDiamondLab.text = ((uint)value).ToString();
            }
            else if (type == RolebaseAttribute.Diamond)
            {
                m_rightDiamondLab.text = ((uint)value).ToString();
            }
        }
    }
    /// <summary>
    /// 取出静态UI上的NGUI控件，便于控制
    /// </summary>
    void InitStatic()
    {
        // The title loops between two sprites at 2 frames per second.
        UISpriteAnimation Left_spriteani = m_Title.GetComponent<UISpriteAnimation>();
        Left_spriteani.enabled = true;
        Left_spriteani.framesPerSecond = 2;
        List<string> leftSprites = new List<string>()
        {
           "BgTitle_0",
           "BgTitle_1"
        };
        Left_spriteani.SetSprites(leftSprites);
        Left_spriteani.isLoop = true;
        Left_spriteani.Play();

        //背景图片
        UITexture bg = m_Static.FindChild("BG").GetComponent<UITexture>();
        // Background texture loaded asynchronously into the static BG node.
        AddTextrue("Textures/LotteryStore/StoreBg", bg);
    }
    /// <summary>
    /// 初始化特产LIST
    /// </summary>
    void InitSpecialtyList()
    {
        // Picks the specialties for today's weekday. Sunday is passed as 7 instead of DayOfWeek's
        // 0, so the week column runs from 1 for Monday to 7 for Sunday.
        cfgSpecialtyList = new List<Database.Cfglottery_store>();
        switch (System.DateTime.Now.DayOfWeek)
        {
            case DayOfWeek.Monday:
                cfgSpecialtyList = GetSpecialtyList((int)DayOfWeek.Monday);
                break;
            case DayOfWeek.Tuesday:
                cfgSpecialtyList = GetSpecialtyList((int)DayOfWeek.Tuesday);
                break;
            case DayOfWeek.Wednesday:
                cfgSpecialtyList = GetSpecialtyList((int)DayOfWeek.Wednesday);
                break;
            case DayOfWeek.Thursday:
                cfgSpecialtyList = GetSpecialtyList((int)DayOfWeek.Thursday);
                break;
            case DayOfWeek.Friday:
                cfgSpecialtyList = GetSpecialtyList((int)DayOfWeek.Friday);
                break;
            case DayOfWeek.Saturday:
                cfgSpecialtyList = GetSpecialtyList((int)DayOfWeek.Saturday);
                break;
            case DayOfWeek.Sunday:
                cfgSpecialtyList = GetSpecialtyList(7);
                break;
            default:
                break;
        }
        if (cfgSpecialtyList == null)
        {
            return;
        }
        // At most three icons are filled, from the front of m_specialtyList; the other slots stay
        // hidden.
        int iTemp = cfgSpecialtyList.Count > 3 ? 3 : cfgSpecialtyList.Count;
        for (int i = 0; i < iTemp; i++)
        {
            Database.Cfgitem cfgitem = Database.Cfgitem.Get(cfgSpecialtyList[i].itemID);
            UISprite icon = m_specialtyList[i].GetComponent<UISprite>();
            UISprite iconBg = m_specialtyList[i].transform.Find("Bg").GetComponent<UISprite>();
            // Icon and quality background both come from the item config of the specialty row.
            UIResourPath.SetAllIcon(ResourceType.Item, icon, cfgitem.iconPath.ToString());
            UIResourPath.SetQualityBgGrid(iconBg, cfgitem.quality);
            m_specialtyList[i].SetActive(true);
        }
    }
    /// <summary>
    /// 返回该星期几的特产配置
    /// </summary>
    /// <param name="week">该星期配置表的字段</param>
    /// <returns></returns>
    List<Database.Cfglottery_store> GetWeekspecialtyList(int week)
    {
        // Returns the specialty rows whose week column equals week, with no date check.
        Database.Cfglottery_store[] cfgstore = Database.Cfglottery_store.GetAll();
        List<Database.Cfglottery_store> temp = new List<Database.Cfglottery_store>();
        for (int i = 0; i < cfgstore.Length; i++)
        {
            if (cfgstore[i].specialty == 1 && cfgstore[i].week == week)
            {
                temp.Add(cfgstore[i]);
            }
        }
        return temp;
    }


    /// <summary>
    /// 返回当下的特产配置（判断基础属性中特产开始结束时间）
    /// </summary>
    /// <param name="week">该星期配置表的字段</param>
    /// <returns></returns>
    List<Database.Cfglottery_store> GetSpecialtyList(int week)
    {
        // A specialty row with an empty startTime or endTime matches by week. Otherwise it matches
        // only when today falls within its start and end dates, whatever its week. Each date array
        // is read as year, month, day.
        Database.Cfglottery_store[] cfgstore = Database.Cfglottery_store.GetAll();
        List<Database.Cfglottery_store> temp = new List<Database.Cfglottery_store>();
        int[] tempstart = new int[3];
        int[] tempend = new int[3];
        int Year = System.DateTime.Now.Year;
        int Month = System.DateTime.Now.Month;
        int Day = System.DateTime.Now.Day;
        for (int i = 0; i < cfgstore.Length; i++)
        {
            if (cfgstore[i].specialty == 1)
            {
                tempstart = cfgstore[i].startTime;
                tempend = cfgstore[i].endTime;
                if (tempstart.Length == 0 || tempend.Length == 0)
                {
                    if (cfgstore[i].week == week)
                    {
                        temp.Add(cfgstore[i]);
                    }
                }
                //在不在时间
                else if (tempstart.Length != 0 && tempend.Length != 0)
                {
                    // The date is compared as a whole against the start and end dates.
                    if (Year * 10000 + Month * 100 + Day >= tempstart[0] * 10000 + tempstart[1] * 100 + tempstart[2] &&
                        Year * 10000 + Month * 100 + Day <= tempend[0] * 10000 + tempend[1] * 100 + tempend[2]
                        )
                    {
                        // Dates pack to year*10000+month*100+day, so integer order follows
                        // calendar order. For example, month 3 day 7 packs to …0307, which lies
                        // between a start of …0228 and an end of …0315 in the same year, so the
                        // row is added.
                        temp.Add(cfgstore[i]);
                    }
                }
            }
        }
        return temp;

    }
    /// <summary>
    /// 初始化接收消息函数
    /// </summary>
    void InitMeassage()
    {
        // Registers the handlers for the state and award messages, then asks the server for the
        // current state; the reply arrives later in OnNetMessage.
        m_msgReg = new NetMessageReg(
        NetMessageReg.Bind<GS2U_lottery_sys_info>(OnNetMessage),
        NetMessageReg.Bind<GS2U_lottery_award_items>(OnNetMessage)
        );

        //发送客户端消息
        U2GS_get_lottery_sys_info info = new U2GS_get_lottery_sys_info();
        Networker.Instance.SendMessage(info);
    }
    /// <summary>
    /// 消息响应函数 / 抽奖系统信息通知
    /// </summary>
    /// <param name="msg">Message.</param>
    void OnNetMessage(GS2U_lottery_sys_info msg)
    {
        // Stores the state for the button handlers, then sets up the gold pool from three cases
        // and the diamond pool from two.
        m_lottery_sys_info = msg;

        m_endTime_0 = (int)m_lottery_sys_info.m_goblin_lottery_free_cd;
        m_endTime_1 = (int)m_lottery_sys_info.m_treasure_lottery_free_cd;
        m_lastCount_1 = (int)m_lottery_sys_info.m_treasure_lottery_last_free_times;
        m_lastCount_0 = m_lottery_sys_info.m_goblin_lottery_last_free_times;
        //金币池
        // 剩余次数<=0 没有免费次数    剩余次数>0  剩余时间>0 有免费次数 免费时间未到   剩余次数>0  剩余时间<=0 有免费次数 免费时间到了
        if (m_lottery_sys_info.m_goblin_lottery_last_free_times <= 0)
        {
            m_isCanFreeGoldLettery = false;
            // With no free gold draws left the cd is zeroed so OnUpdate runs no countdown, and the
            // price is shown.
            m_endTime_0 = 0;
            m_txtNeedGlod.gameObject.SetActive(true);

            m_gold.SetActive(true);
            m_leftfree.SetActive(false);

            AddOrDeletRedPoint(m_btnOnceTime.Find("Bg/Sel"), false);
        }
        else if (m_lottery_sys_info.m_goblin_lottery_last_free_times > 0 && m_endTime_0 <= 0)
        {

            // Free draws remain and the cd has elapsed: the price is hidden and the free label
            // shows remaining/max, such as 2/3.
            m_isCanFreeGoldLettery = true;

            //显示字体
            m_gold.SetActive(false);
            m_txtNeedGlod.gameObject.SetActive(false);

            if (m_goblin_free_counts != 0)
            {
                m_leftfree.GetComponent<UILabel>().text = TextManager.Instance.GetText(TextDef.lottery_button2) + "\n" + string.Format("{0}/{1}", m_lottery_sys_info.m_goblin_lottery_last_free_times, m_goblin_free_counts);
            }
            m_leftfree.SetActive(true);

            AddOrDeletRedPoint(m_btnOnceTime.Find("Bg/Sel"), true);

        }
        else if (m_lottery_sys_info.m_goblin_lottery_last_free_times > 0 && m_endTime_0 > 0)
        {
            // Free draws remain but the cd is running: the price stays shown, and OnUpdate counts
            // m_endTime_0 down until CountDown switches the pool to free.
            m_isCanFreeGoldLettery = false;
            //显示coust
            m_txtNeedGlod.gameObject.SetActive(true);

            //显示字体
            m_gold.SetActive(true);
            m_leftfree.SetActive(false);

            AddOrDeletRedPoint(m_btnOnceTime.Find("Bg/Sel"), false);
        }

        //钻石池
        if (m_lottery_sys_info.m_treasure_lottery_last_free_times <= 0)
        {
            // The diamond pool branches only on remaining free times; with none left its single
            // price is shown.
            m_isCanFreeDiamondLettery = false;

            m_txtNeedDiamond.text = m_treasureOnce_price.ToString();

            //显示字体
            m_diamond.SetActive(true);
            m_rightfree.SetActive(false);
            AddOrDeletRedPoint(m_btnOnceTime_0.Find("Bg/Sel"), false);
        }
        else
        {
            m_isCanFreeDiamondLettery = true;

            m_txtNeedDiamond.text = "";

            //显示字体
            m_diamond.SetActive(false);
            if (m_treasure_free_counts != 0)
            {
                m_rightfree.GetComponent<UILabel>().text = TextManager.Instance.GetText(TextDef.lottery_button2) + "\n" + string.Format("{0}/{1}", m_lottery_sys_info.m_treasure_lottery_last_free_times, m_treasure_free_counts);
            }
            m_rightfree.SetActive(true);
            AddOrDeletRedPoint(m_btnOnceTime_0.Find("Bg/Sel"), true);

        }
        #region 倒计时
        // Splits the cd seconds into a clock: 3725 gives 1 hour, 2 minutes and 5 seconds.
        m_hours_0 = (ulong)m_endTime_0 / 3600;
        m_minutes_0 = (ulong)(m_endTime_0 % 3600 / 60);
        m_seconds_0 = (ulong)(m_endTime_0 % 3600 % 60);

        #endregion
    }

    #region 红点
    /// <summary>
    /// 添加红点
    /// </summary>
    void AddOrDeletRedPoint(Transform btn, bool isAdd)
    {
        // The red point is attached to or removed from the button's Sel sprite; a node without a
        // UISprite is left alone.
        UISprite temp = btn.GetComponent<UISprite>();
        if (temp != null)
        {
            if (isAdd)
            {
                RedPointManager.Instance.AddRedPoint(temp, 100);
            }
            else
            {
                RedPointManager.Instance.DeletRedPoint(temp);
            }

        }
    }

    #endregion

    /// <summary>
    /// 卡片是否开启
    /// </summary>
    public void UpdateVipCard(bool sendMessage = false)
    {
        // With sendMessage set, the handlers are registered again and the state is requested again
        // before the card is updated.
        if (sendMessage)
        {
            InitMeassage();
        }

        int temp = 0;
        // When CheckVipOpen(2, …) returns true the card is hidden; otherwise it is shown, opens
        // the VIP card panel on click and plays its hand animation.
        bool vipOpen = WelfareManager.Instance.CheckVipOpen(2, out temp);

        if (vipOpen)
        {
            m_Card.gameObject.SetActive(false);
            return;
        }
        else
        {
            m_Card.gameObject.SetActive(true);
            Transform VipRole = m_Card.FindChild("hand");
            UIEventListener.Get(m_Card.gameObject).onClick = (_go) =>
            {
                WelfareManager.Instance.OpenVipCardPanel();
            };
            // The animation is configured only when it is not already playing, so repeated calls
            // do not restart it.
            if (!VipRole.GetComponent<UISpriteAnimation>().isPlaying)
            {
                VipRole.GetComponent<UISpriteAnimation>().enabled = true;
                VipRole.GetComponent<UISpriteAnimation>().framesPerSecond = 2;
                List<string> Sprites = new List<string>()
                {
                    "Hand_0",
                    "Hand_1",
                    "Hand_3"
                };
                VipRole.GetComponent<UISpriteAnimation>().SetSprites(Sprites);
                VipRole.GetComponent<UISpriteAnimation>().isLoop = true;
                VipRole.GetComponent<UISpriteAnimation>().Play();
            }
        }
    }
    /// <summary>
    /// 信息反馈/奖品展示
    /// </summary>
    /// <param name="msg"></param>
    private void OnNetMessage(GS2U_lottery_award_items msg)
    {
        // Maps the type of the draw just sent to the method that repeats it: 3 and 4 are the gold
        // single, 5 the gold ten-draw, 6 and 7 the diamond single, and 8 the diamond ten-draw. The
        // reward panel receives it as its repeat action, and any other type leaves it null.
        Action temp = null;

        switch (m_lotteryMsg.m_type)
        {
            case 3:
            case 4:
                temp = btnGoldOnceMessage;
                break;
            case 5:
                temp = btnGoldTenMessage;
                break;
            case 6:
            case 7:
                temp = btnDiamondOnceMessage;
                break;

            case 8:
                temp = btnDiamondTenMessage;
                break;
        }
        // Items of itemType 7 resolve to a pet through useParam1; a pet with showpanel set that
        // was not already lit in the pre-draw snapshot gets its show panel.
        List<Cfgpet> petlist = new List<Cfgpet>();
        for (int i = 0; i < msg.m_award_item_list.Count; i++)
        {
            Database.Cfgitem cfgitem = Database.Cfgitem.Get((int)msg.m_award_item_list[i].m_itemID);

            if (cfgitem.itemType == 7)
            {
                Database.Cfgpet cfgpet = Database.Cfgpet.Get(cfgitem.useParam1);
                if (cfgpet.showpanel != 0)
                {
                    MAPNode temp1 = petList.Find((MountAndPet.MAPNode _a) => { if (_a.ID == cfgpet.PetID && _a.IsLight == true) { return true; } else { return false; } });

                    if (temp1 == null)
                    {
                        petlist.Add(cfgpet);
                        SpicalShowPanel.Show(cfgpet);
                    }
                }

            }
        }

        // The second award list goes through the same pet check but is not collected into the
        // local list.
        for (int i = 0; i < msg.m_award_item_list_sp.Count; i++)
        {
            Database.Cfgitem cfgitem = Database.Cfgitem.Get((int)msg.m_award_item_list_sp[i].m_itemID);

            if (cfgitem.itemType == 7)
            {
                Database.Cfgpet cfgpet = Database.Cfgpet.Get(cfgitem.useParam1);
                if (cfgpet.showpanel != 0)
                {
                    MAPNode temp1 = petList.Find((MountAndPet.MAPNode _a) => { if (_a.ID == cfgpet.PetID && _a.IsLight == true) { return true; } else { return false; } });
                    if (temp1 == null)
                    {
                        SpicalShowPanel.Show(cfgpet);
                    }
                }

            }
        }
        // Once the ordinary item show finishes, the reward panel opens; its close callback brings
        // back both machines that were hidden during the egg flight.
        SpicalShowPanel.ItemShowOrdinary(() => {
            TreasurehouseRewardPanel.Open(msg, m_lotteryMsg, temp, petList, () =>
            {
                m_LeftMechine.gameObject.SetActive(true);
                m_RightMechine.gameObject.SetActive(true);
            });
        });
    }

    /// <summary>
    /// Copies ID and IsLight of every owned pet into new nodes, so the snapshot keeps the pre-draw
    /// values after the manager's list changes.
    /// </summary>
    void ClearUpPetList()
    {
        petList.Clear();
        for (int i = 0; i < MAndPManager.Instance.MAPetList.Count; i++)
        {
            MountAndPet.MAPNode temp = new MountAndPet.MAPNode();
            temp.ID = MAndPManager.Instance.MAPetList[i].ID;
            temp.IsLight = MAndPManager.Instance.MAPetList[i].IsLight;
            petList.Add(temp);
        }
    }

    public override void OnUpdate()
    {
        // The mask is shown while a prize list is open or a draw is in flight, which blocks clicks
        // on the controls beneath it.
        if (leftlistpanelshow || rightlistpanelshow||m_rightClick||m_leftClick)
        {
            m_Mesh.gameObject.SetActive(true);
        }
        else
        {
            m_Mesh.gameObject.SetActive(false);
        }

        //计时开始
        waitTime -= Time.deltaTime;
        m_runPointWaitTime -= Time.deltaTime;
        // While the gold cd runs, CountDown fires about once per second, each time waitTime drops
        // to zero.
        if (m_endTime_0 > 0)
        {
            if (waitTime <= 0)
            {
                waitTime = 1;
                CountDown(ref m_endTime_0, ref m_hours_0, ref m_minutes_0, ref m_seconds_0, m_txtCoundown);
            }
        }
        //两个金额状态
        if (m_endTime_0 <= 0 && m_lastCount_0 <= 0)
        {
            // With no cd and no free draws left, the countdown label shows the no-count text
            // instead; with free draws left it is hidden.
            m_txtCoundown.gameObject.SetActive(true);
            m_txtCoundown.text = TextManager.GetText_S(TextDef.lottery_nocount);
        }
        if (m_endTime_0 <= 0 && m_lastCount_0 > 0)
        {
            m_txtCoundown.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 倒计时方法
    /// </summary>
    /// <param name="time">Time.</param>
    /// <param name="hours">Hours.</param>
    /// <param name="minutes">Minutes.</param>
    /// <param name="seconds">Seconds.</param>
    /// <param name="textCountdown">Text countdown.</param>
    void CountDown(ref int time, ref ulong hours, ref ulong minutes, ref ulong seconds, UILabel textCountdown)
    {
        // The total and the clock fields count down separately. When all three fields are already
        // zero, the system info is requested again and the label is not updated.
        time = time - 1;

        // The clock borrows from the next field up, so 0:05:00 becomes 0:04:59.
        if (seconds == 0)
        {
            if (minutes == 0)
            {
                if (hours == 0)
                {
                    // OUttime to send msg
                    Networker.Instance.SendMessage(new U2GS_get_lottery_sys_info());
                    return;
                }
                else
                {
                    hours = hours - 1;
                    minutes = 59;
                }
            }

            else
            {
                minutes = minutes - 1;
                seconds = 59;
            }
        }
        else
        {
            seconds = seconds - 1;
        }

        // Each part is zero-padded to two digits, and the label shows minutes and seconds: 4 and 9
        // give 04:09.
        string hourstime;
        hourstime = hours >= 10 ? hours.ToString() : "0" + hours;
        string minutestime;
        minutestime = minutes >= 10 ? (minutes.ToString()) : "0" + minutes;
        string secondstime;
        secondstime = seconds >= 10 ? (seconds.ToString()) : "0" + seconds;
        string inittime = "{0}:{1}后免费";
        textCountdown.text = string.Format(inittime, minutestime, secondstime);

        // When the total reaches zero the pool turns free, hiding the price and gold icon and
        // showing the free label and red point; otherwise the paid look stays.
        if (time <= 0)
        {
            m_txtNeedGlod.gameObject.SetActive(false);
            m_gold.SetActive(false);
            m_isCanFreeGoldLettery = true;
            textCountdown.text = "";
            if (m_goblin_free_counts != 0)
            {
                m_leftfree.GetComponent<UILabel>().text = TextManager.Instance.GetText(TextDef.lottery_button2) + "\n" + string.Format("{0}/{1}", m_lottery_sys_info.m_goblin_lottery_last_free_times, m_goblin_free_counts);
            }
            textCountdown.gameObject.SetActive(false);
            m_leftfree.SetActive(true);
            AddOrDeletRedPoint(m_btnOnceTime.Find("Bg/Sel"), true);
        }
        else
        {
            m_txtNeedGlod.gameObject.SetActive(true);

            m_gold.SetActive(true);
            textCountdown.gameObject.SetActive(true);

            m_leftfree.SetActive(false);

        }
    }
    #endregion

    #region 按钮函数
    /// <summary>
    /// 金币池按钮点击事件
    /// </summary>
    /// <param name="go"></param>
    void btnGoldOnceLetteryHandler(GameObject go)
    {
        // The draw buttons do nothing while either pool has a draw in flight.
        if (!m_rightClick && !m_leftClick)
        {
            btnGoldOnceMessage();
        }
    }

    void btnGoldOnceMessage()
    {
        // Snapshots the owned pets before the draw so the award handler can tell which pets are
        // new.
        ClearUpPetList();
        if (!m_isCanFreeGoldLettery)
        {
            // The paid gold single draw is checked against bound diamonds only.
            uint temp1 = (uint)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);

            // A shortage is refused with a prompt, whether no free draws remain or the free cd is
            // still running.
            if (m_lottery_sys_info.m_goblin_lottery_last_free_times <= 0)
            {
                if (temp1 < m_gobOnce_price)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.NotEnough_dimond2), null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
            }
            else if (m_lottery_sys_info.m_goblin_lottery_free_cd > 0)
            {
                if (temp1 < m_gobOnce_price)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.NotEnough_dimond2), null, null, 0, MsgPriority.Low, true, true);
                    return;
                }
            }
            if (temp1 < m_gobOnce_price && m_lottery_sys_info.m_goblin_lottery_last_free_times <= 0)
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.NotEnough_dimond2), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            ButtonInformation button_right = new ButtonInformation();
            button_right.buttonName = TextManager.Instance.GetTextConfirm();
            button_right.buttonFunc = delegate ()
            {
                // Confirming sends paid type 4 and marks the left pool busy.
                StartLottery(4, ref m_leftClick);
            };

            ButtonInformation button_left = new ButtonInformation();
            button_left.buttonName = TextManager.Instance.GetTextCancel();
            button_left.buttonFunc = null;

            string descript = string.Empty;
            descript = TextManager.GetText_S(TextDef.role_diamond);
            //  常规抽卡赠送  获得
            int[][] temp = Database.Cfgglobalsetup.GetIntArray_2d("goblin_once_gift");
            // Row 0 of goblin_once_gift holds an item id and a count; both go into the
            // confirmation text together with the price and a draw count of 1.
            string name = Database.Cfgitem.Get(temp[0][0]).name;
            descript = string.Format(TextManager.GetText_S(TextDef.lottery_confirm1), m_gobOnce_price, descript, temp[0][1], name, 1);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, descript, button_right, button_left, 20, MsgPriority.Low, true, true);
        }
        else
        {
            // A free draw skips the confirmation and sends type 3.
            StartLottery(3, ref m_leftClick);
        }
    }

    void btnGoldTenLetterHandler(GameObject go)
    {
        if (!m_rightClick&& !m_leftClick)
        {
            btnGoldTenMessage();

        }
    }

    void btnGoldTenMessage()
    {
        ClearUpPetList();
        // The gold ten-draw compares the sum of bound diamonds and diamonds with the ten-draw
        // price, and confirming sends type 5.
        if ((uint)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond) + (uint)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_gobTen_price)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.NotEnough_dimond2), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        ButtonInformation button_right = new ButtonInformation();
        button_right.buttonName = TextManager.Instance.GetTextConfirm();
        button_right.buttonFunc = delegate ()
        {
            StartLottery(5, ref m_leftClick);
        };

        ButtonInformation button_left = new ButtonInformation();
        button_left.buttonName = TextManager.Instance.GetTextCancel();
        button_left.buttonFunc = null;

        string descript = string.Empty;
        descript = TextManager.GetText_S(TextDef.role_diamond);
        //  常规抽卡赠送  获得
        int[][] temp = Database.Cfgglobalsetup.GetIntArray_2d("goblin_ten_gift");

        string name = Database.Cfgitem.Get(temp[0][0]).name;

        descript = string.Format(TextManager.GetText_S(TextDef.lottery_confirm1), m_gobTen_price, descript, temp[0][1], name, 10);
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, descript, button_right, button_left, 20, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// 钻石池按钮点击事件
    /// </summary>
    /// <param name="go"></param>
    void btnDiamondTenLetterHandler(GameObject go)
    {
        if (!m_rightClick && !m_leftClick)
        {
            btnDiamondTenMessage();
        }
    }

    void btnDiamondTenMessage()
    {
        ClearUpPetList();

        // The diamond ten-draw checks diamonds alone, and confirming sends type 8 for the right
        // pool.
        if ((uint)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_treasureTen_price)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.NotEnough_dimond2), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        ButtonInformation button_right = new ButtonInformation();
        button_right.buttonName = TextManager.Instance.GetTextConfirm();
        button_right.buttonFunc = delegate ()
        {
            StartLottery(8, ref m_rightClick);
        };

        ButtonInformation button_left = new ButtonInformation();
        button_left.buttonName = TextManager.Instance.GetTextCancel();
        button_left.buttonFunc = null;

        string descript = string.Empty;
        descript = TextManager.GetText_S(TextDef.role_diamond);
        //  常规抽卡赠送  获得
        int[][] temp = Database.Cfgglobalsetup.GetIntArray_2d("treasure_ten_gift");
        // The treasure gift settings hold two rows of item id and count, and both are listed in
        // the confirmation text.
        string name = Database.Cfgitem.Get(temp[0][0]).name;
        string name1 = Database.Cfgitem.Get(temp[1][0]).name;

        descript = string.Format(TextManager.GetText_S(TextDef.lottery_confirm2), m_treasureTen_price, descript, temp[0][1].ToString(), name, temp[1][1].ToString(), name1.ToString(), 10);
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, descript, button_right, button_left, 20, MsgPriority.Low, true, true);
    }

    void btnDiamondOnceLetteryHandler(GameObject go)
    {
        // The guide system is paused on every click, including one that is ignored because a draw
        // is in flight.
        GuideSysManager.GetInstance().Pause(this);
        if (!m_rightClick && !m_leftClick)
        {
            btnDiamondOnceMessage();
        }
    }
    void btnDiamondOnceMessage()
    {
        ClearUpPetList();

        if (!m_isCanFreeDiamondLettery)
        {

            // The draw is blocked only when diamonds are short and no free draws remain;
            // confirming sends type 7.
            if ((uint)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_treasureOnce_price && m_lottery_sys_info.m_treasure_lottery_last_free_times <= 0)
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.NotEnough_dimond2), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            ButtonInformation button_right = new ButtonInformation();
            button_right.buttonName = TextManager.Instance.GetTextConfirm();
            button_right.buttonFunc = delegate ()
            {
                StartLottery(7,ref m_rightClick);
            };

            ButtonInformation button_left = new ButtonInformation();
            button_left.buttonName = TextManager.Instance.GetTextCancel();
            button_left.buttonFunc = null;

            string descript = TextManager.GetText_S(TextDef.role_diamond);
            //  常规抽卡赠送  获得
            int[][] temp = Database.Cfgglobalsetup.GetIntArray_2d("treasure_once_gift");
            string name = Database.Cfgitem.Get(temp[0][0]).name;
            string name1 = Database.Cfgitem.Get(temp[1][0]).name;

            descript = string.Format(TextManager.GetText_S(TextDef.lottery_confirm2), m_treasureOnce_price, descript, temp[0][1].ToString(), name, temp[1][1].ToString(), name1, 1);
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, descript, button_right, button_left, 20, MsgPriority.Low, true, true);
        }
        else
        {
            // A free diamond single draw sends type 6 without confirmation.
            StartLottery(6,ref m_rightClick);
        }
    }

    #endregion

    #region 工具
    /// <summary>
    /// 开始抽奖
    /// </summary>
    /// <param name="type"></param>
    void StartLottery(uint type, ref bool leftOrRight)
    {
        // Closes any open reward panel first, then returns if a draw is already in flight.
        // Otherwise it records the type and sets the flag passed by ref, which is m_leftClick or
        // m_rightClick.
        EventSound.play("other_gashapon01");

        // Only the paid single types 4 and 7 count as single for the effect; every other type, the
        // free singles 3 and 6 included, gets the ten-draw effect in ExitEgg.
        bool isOnce = (type == 4 || type == 7) ? true : false;
        TreasurehouseRewardPanel ExitTreasurehoisePanel = UIManager.Instance.FindUISceneByType<TreasurehouseRewardPanel>(false);
        if (ExitTreasurehoisePanel != null)
        {
            UIManager.Instance.CloseScene(ExitTreasurehoisePanel, true);
        }

        if (m_rightClick || m_leftClick)
            return;
        m_lotteryMsg.m_type = type;
        leftOrRight = true;



        // The flag just set decides which machine is animated.
        if (m_rightClick)
        {
            UISpriteAnimation temp_up = m_RightPool.GetComponent<UISpriteAnimation>();
            List<string> sprites = new List<string>() { "R_2", "R_3", "R_4", "R_5", "R_6", "R_7", "R_8", "R_9" };
            temp_up.SetSprites(sprites);
            temp_up.framesPerSecond = 12;
            temp_up.isLoop = true;
            temp_up.enabled = true;
            temp_up.Play();
            // 8 frames at 12 fps last about 0.67 s, so the timer waits two loops, about 1.33 s,
            // before stopping on the rest frame and releasing an egg.
            float temp1 = sprites.Count * 0.083333336f;
            timeID = TimerUtil.SetTimeOut(temp1 * 2, () =>
            {
                if (this == null) return;
                if (temp_up != null)
                {
                    temp_up.enabled = false;
                }
                if (m_RightPool != null && m_RightPool.parent != null)
                {
                    m_RightPool.GetComponent<UISprite>().spriteName = "R_1";

                    // Passing true selects the _1 egg sprites for the right pool.
                    ExitEgg(m_RightPool.parent.FindChild("egg"), true, isOnce);
                }
               
            });
        }
        else if (m_leftClick)
        {
            UISpriteAnimation temp_up = m_LeftPool.GetComponent<UISpriteAnimation>();
            List<string> sprites = new List<string>() { "L_2", "L_3", "L_4", "L_5", "L_6", "L_7", "L_8", "L_9" };
            temp_up.SetSprites(sprites);
            temp_up.framesPerSecond = 12;
            temp_up.isLoop = true;
            temp_up.enabled = true;
            temp_up.Play();
            float temp1 = sprites.Count * 0.083333336f;
            timeID2 = TimerUtil.SetTimeOut(temp1 * 2, () =>
            {
                if (this == null) return;
                if (temp_up != null)
                {
                    temp_up.enabled = false;
                }
                if (m_LeftPool != null && m_LeftPool.parent != null)
                {
                    m_LeftPool.GetComponent<UISprite>().spriteName = "L_1";

                    ExitEgg(m_LeftPool.parent.FindChild("egg"), false, isOnce);
                }
               
            });
        }

        // The request goes out 4 s after the confirmation, on its own timer apart from the egg
        // animation.
        timeID3 = TimerUtil.SetTimeOut(4f, () =>
        {
            if (this == null) return;
            SendLotteryMsg();
        });
    }

    /// <summary>
    /// 蛋跳出来并滚动翻转的方法
    /// </summary>
    /// <param name="Egg"></param>
    void ExitEgg(Transform Eggprefab, bool Vip, bool Once, Transform EndPosition = null)
    {
        // The landing point defaults to m_EggShowposition.
        if (EndPosition == null)
        {
            EndPosition = m_EggShowposition;
        }
        // The egg child of the pool serves as a template: a copy is added under m_Eggperant at the
        // template's world position.
        GameObject Egg = NGUITools.AddChild(m_Eggperant.gameObject, Eggprefab.gameObject);
        Egg.transform.position = Eggprefab.transform.position;
        Egg.SetActive(true);
        // Random.Range with int bounds excludes the upper one, so the colour is one of three
        // cases.
        switch (UnityEngine.Random.Range(1, 4))
        {
            case 1:
                Egg.transform.GetComponent<UISprite>().spriteName = Vip ? "Yellow_1" : "Yellow_0";
                break;
            case 2:
                Egg.transform.GetComponent<UISprite>().spriteName = Vip ? "Red_1" : "Red_0";
                break;
            case 3:
                Egg.transform.GetComponent<UISprite>().spriteName = Vip ? "Bule_1" : "Bule_0";
                break;
        }
        // The fade and scale-in play first; the rest of the sequence starts when the scale tween
        // finishes.
        Egg.GetComponent<TweenAlpha>().enabled = true;
        Egg.GetComponent<TweenScale>().enabled = true;
        Egg.GetComponent<TweenScale>().onFinished.Add(new EventDelegate(() =>
        {

            EventSound.play("other_gashapon02");
            BethelMove temp = NGUITools.AddMissingComponent<BethelMove>(Egg);
            // Both machines stay hidden from here until the reward panel closes and its callback
            // shows them again.
            m_LeftMechine.gameObject.SetActive(false);
            m_RightMechine.gameObject.SetActive(false);
            // The control points are shifted down near the start and up near the end by random
            // amounts, so each flight arc differs.
            Vector3 StartVector3 = new Vector3(Egg.transform.position.x, Egg.transform.position.y + UnityEngine.Random.Range(-1f, -0.5f), 0);
            Vector3 EndVector3 = new Vector3(EndPosition.position.x, EndPosition.position.y + UnityEngine.Random.Range(0.5f, 1f), 0);
            //BethelMove需要一个起始点位置和一个中间点位置
            temp.InitBethelMove(
                Egg.gameObject,
                Egg.transform.position,
                StartVector3,
                EndVector3,
                EndPosition.position,
                0.4f,
                () =>
                {
                    // On arrival the egg loops its animation and grows from 1 to 1.2 over 1.5 s;
                    // after 1 s the effect plays, then the egg fades over 0.3 s and is destroyed.
                    Egg.GetComponent<Animation>().enabled = true;
                    Egg.GetComponent<Animation>().wrapMode = WrapMode.Loop;

                    Egg.GetComponent<TweenScale>().to = new Vector3(1.2f, 1.2f, 1.2f);
                    Egg.GetComponent<TweenScale>().from = Vector3.one;
                    Egg.GetComponent<TweenScale>().duration = 1.5f;
                    Egg.GetComponent<TweenScale>().PlayForward();
                    timeID4 = TimerUtil.SetTimeOut(1f, () =>
                    {
                        if (this == null) return;
                        if (m_EggShowposition != null)
                        {
                            if (Once)
                            {
                                // Single draws use the smaller effect at scale 500 and the other
                                // draws the larger one at 1500; both are stored as onevfx.
                                AddVFX("VFX/ui/vfx_25_164", true, m_EggShowposition, Vector3.zero, new Vector3(500, 500, 0), Vector3.zero);
                            }
                            else
                            {
                                AddVFX("VFX/ui/vfx_25_165", true, m_EggShowposition, Vector3.zero, new Vector3(1500, 1500, 0), Vector3.zero);
                            }
                        }
                       
                        if (Egg != null)
                        {
                            Egg.GetComponent<Animation>().enabled = false;
                            Egg.GetComponent<TweenAlpha>().from = 1;
                            Egg.GetComponent<TweenAlpha>().to = 0;
                            Egg.GetComponent<TweenAlpha>().duration = 0.3f;

                            Egg.GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(() =>
                            {
                                if (Egg != null)
                                {
                                    Destroy(Egg.gameObject);
                                }
                            }));
                            Egg.GetComponent<TweenAlpha>().PlayForward();
                        }                     
                    });
                }, 1f, false);
        }));
    }
    /// <summary>
    /// 发送抽取消息
    /// </summary>
    void SendLotteryMsg()
    {
        // Skipped once the panel has closed; otherwise both busy flags are cleared before sending,
        // so the buttons respond again.
        if (hasClosed)
            return;

        m_rightClick = false;
        m_leftClick = false;
        Networker.Instance.SendMessage(m_lotteryMsg);
    }
    #endregion

    #region 生命周期

    protected override void OnPreDestroy()
    {
        // Tears down everything that could call back into a destroyed panel: the message handlers,
        // the attribute signal and the four timers.
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        Game.Sig.property.slot_AttributeChange_int -= OnWealthChange;
        TimerUtil.RemoveTimeOut(timeID);
        TimerUtil.RemoveTimeOut(timeID2);
        TimerUtil.RemoveTimeOut(timeID3);
        TimerUtil.RemoveTimeOut(timeID4);

    }

  
    /// <summary>
    /// Set while a draw from the right or left pool is in flight, from StartLottery until
    /// SendLotteryMsg.
    /// </summary>
    bool m_rightClick = false;
    bool m_leftClick = false;
    /// <summary>
    /// The BG0 object of the prize list opened last, or null when none is recorded.
    /// </summary>
    private GameObject upgameobject = null;
    /// <summary>
    /// Toggles the left list. When opening, the list recorded in upgameobject is closed by invoking
    /// its own click handler, which clears the record, and then this tab is recorded. Example: the
    /// right list is open and left BG0 is clicked; the left list slides in, biw runs, finds the
    /// right list open, reverses it and clears the record, and then the left tab is recorded.
    /// </summary>
    void biv(GameObject go)
    {


        if (leftlistpanelshow)
        {
            upgameobject = null;
            m_LeftListPanel.GetComponent<TweenPosition>().PlayReverse();
        }
        else
        {
            m_LeftListPanel.GetComponent<TweenPosition>().PlayForward();
            if (upgameobject != null)
            {
                UIEventListener.Get(upgameobject).onClick(upgameobject);
            }
            upgameobject = go;
        }
        leftlistpanelshow = !leftlistpanelshow;

    }
    /// <summary>
    /// Mirror of biv for the right list; the two share upgameobject, so opening one closes the
    /// other.
    /// </summary>
    void biw(GameObject go)
    {

        if (rightlistpanelshow)
        {
            upgameobject = null;
            m_RightListPanel.GetComponent<TweenPosition>().PlayReverse();
        }
        else
        {
            m_RightListPanel.GetComponent<TweenPosition>().PlayForward();
            if (upgameobject != null)
            {
                UIEventListener.Get(upgameobject).onClick(upgameobject);
            }
            upgameobject = go;
        }
        rightlistpanelshow = !rightlistpanelshow;

    }
    #endregion
}
