/*
 * Runs a reward-draw screen in either gold or diamond mode. Open shows or reuses the panel and
 * sets the mode. OnUIResLoaded caches widgets, wires the buttons and the skip toggle, registers
 * the two network handlers and asks the server for the free-draw reset time; OnStart then calls
 * InitPanel, which reads the cost row and loads the background and preview model. A confirmed draw
 * sends U2GS_RequestLottery, and the GS2U_LotteryResult reply is shown either right away or after
 * a flip effect and a delay. The countdown fields are shared by the reset-time handler, OnUpdate
 * and CountDown, and OnPreDestroy releases everything and notifies the server.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Common;
using Database;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using Res;
using PelroTo;
using PelroTo.VFX;


/// <summary>
/// UI scene for one draw mode; m_isDiamontLettery picks the diamond row of the cost table, the
/// diamond model and the diamond free counters, otherwise the gold ones.
/// </summary>
public class ForServantRewardPanel : UIScene
{
    /// <summary>
    /// 抽奖网络消息.
    /// </summary>
    private NetMessageReg m_msgReg;

    /// <summary>
    /// Offset.
    /// </summary>
    private Transform m_Offset;

    /// <summary>
    /// itemOne.
    /// </summary>
    private Transform m_itemOneList;

    /// <summary>
    /// itemTen.
    /// </summary>
    private Transform m_itemTenList;

    /// <summary>
    /// 翻牌.
    /// </summary>
    private Transform m_playEffect;

    /// <summary>
    /// 跳过.
    /// </summary>
    private GameObject m_SkipAnimation;

    /// <summary>
    /// Currently loaded preview model; UpdateModel replaces it and OnPreDestroy unloads it.
    /// </summary>
    private Transform m_model_0;
    /// <summary>
    /// Model path used in gold mode; InitPanel picks m_path_1 when m_isDiamontLettery is true.
    /// </summary>
    private string m_path_0 = "Prefab/card/sc_object_75";

    private string m_path_1 = "Prefab/card/sc_object_76";

    /// <summary>
    /// Parent of the preview model; it is hidden as soon as a draw result arrives.
    /// </summary>
    private Transform m_modelParent_0;

    /// <summary>
    /// 抽卡倒计时.
    /// </summary>
    private UILabel m_CountDown_0;

    /// <summary>
    /// 需要的钻石数量（单抽）
    /// </summary>
    private UILabel m_needMoney_1;

    /// <summary>
    /// 需要的钻石数量(十抽).
    /// </summary>
    private UILabel m_needMoney_0;

    /// <summary>
    /// tips.
    /// </summary>
    private UILabel m_tips;

    /// <summary>
    /// title_labe.
    /// </summary>
    private UILabel m_title_labe;

    /// <summary>
    /// moneyType.
    /// </summary>
    private int m_moneyType;

    /// <summary>
    /// 一次所需货币.
    /// </summary>
    private int m_neeOnceMoney;

    /// <summary>
    /// 十抽所需货币.
    /// </summary>
    private int m_neeTensMoney;

    /// <summary>
    /// Minimum seconds between two CountDown ticks in OnUpdate.
    /// </summary>
    private float m_waitTime = 1f;

    /// <summary>
    /// effect.
    /// </summary>
    private const string m_effect_0 = "VFX/ui/g_38";

    /// <summary>
    /// effect.
    /// </summary>
    private const string m_effect_1 = "VFX/ui/g_39";

    private int m_itemListlen = 10;

    /// <summary>
    /// Time.time after which OnUpdate may tick the countdown again.
    /// </summary>
    private float m_initTime = 0;
    /// <summary>
    /// Seconds left until the next free draw, from the server; 0 means no countdown runs, and it is
    /// forced to 0 once the daily free limit is reached.
    /// </summary>
    private ulong m_endTime_0 = 0;
    private ulong m_endTime_1 = 0;
    /// <summary>
    /// Hours, minutes and seconds shown on the countdown label, split by GetCountDownTime and
    /// stepped down by CountDown.
    /// </summary>
    private ulong m_hours_0;
    private ulong m_minutes_0;
    private ulong m_seconds_0;
    private ulong m_hours_1;
    private ulong m_minutes_1;
    private ulong m_seconds_1;

    /// <summary>
    /// True when the timer has reached zero and the daily limit is not hit; the single draw then
    /// skips the currency check and the confirm box and sends m_isFree.
    /// </summary>
    private bool m_isCanFreeLettery = false;

    /// <summary>
    /// Set just before a request is sent and read by ShowLetteryResult to pick the one-item or
    /// ten-item list.
    /// </summary>
    private bool m_isTenLettery = false;
    //货币类型
    private bool m_isDiamontLettery = false;

    //是否隐藏不显示动画
    private bool m_isSkipAnimation = false;

    /// <summary>
    /// Single and ten-draw costs taken from the divine_cost row in InitPanel.
    /// </summary>
    private int m_needMoney;
    private int m_needTensMoney;

    /// <summary>
    /// Daily free-draw limits from global setup, compared with the free counters kept on
    /// ForServantsPanel.
    /// </summary>
    private int m_divine_freegoldlimit;
    private int m_divine_freediamondlimit;

    /// <summary>
    /// Currency icons; InitPanel shows the gold pair for money type 1 and the diamond pair for type
    /// 3.
    /// </summary>
    private GameObject m_diamond_1;
    private GameObject m_diamond_10;
    private GameObject m_gold_1;
    private GameObject m_gold_10;


    /// <summary>
    /// 十连奖励物品(物品图,物品数量标签).
    /// </summary>
    private List<GameObject> m_rewardItemList = new List<GameObject>();

    /// <summary>
    /// Last result, kept so ShowLetteryResult can still read it after the effect delay.
    /// </summary>
    private GS2U_LotteryResult m_GS2U_LotteryResult;
    /// <summary>
    /// Local position given to the preview model under its parent.
    /// </summary>
    private Vector3 m_modelPos = new Vector3(50f, -166.7f, 1000f);

    /// <summary>
    /// 翻牌播放特效.
    /// </summary>
    private BindVFXContainer m_vfxCont;

    /// <summary>
    /// 按钮点击间隔.
    /// </summary>
    private float m_initCheckBtnTime = 0;
    /// <summary>
    /// Serves both as the cooldown between draw clicks and as the delay between the flip effect and
    /// the result; 0.5 seconds with skip on, 1 second with it off.
    /// </summary>
    private float m_waitCheckTime = 1f;

    /// <summary>
    /// Id of the second effect played in OnPlayEffect, unloaded by ShowLetteryResult so the next
    /// draw does not show it over the new cards.
    /// </summary>
    private uint vfxId = 0;
    /// <summary>
    /// 打开界面.
    /// </summary>
    /// <param name="letteryTpye">是否钻石抽奖.</param>
    public static ForServantRewardPanel Open(bool letteryTpye)
    {
        // An existing instance is reactivated rather than reopened; in both cases the mode flag is
        // assigned afterwards, and InitPanel reads it from OnStart.
        ForServantRewardPanel uiScene = UIManager.Instance.FindUISceneByType<ForServantRewardPanel>(false);

        if (uiScene == null)
        {
            uiScene = UIManager.Instance.OpenScene<ForServantRewardPanel>("UI/Panel/ForServantsPanel/ForServantRewardPanel", true, true);
        }
        else
        {
            uiScene.rootGameObject.SetActive(true);
        }

        //需要的货币类型
        uiScene.m_isDiamontLettery = letteryTpye;
        return uiScene;
    }

    /// <summary>
    /// Swaps the model held in mode: the old one is detached and unloaded first, and a new one is
    /// loaded only if the prefab asset exists and loading returns a transform.
    /// </summary>
    private void UpdateModel(ref Transform mode,
                             Transform parent,
                             string modelPath)
    {
        if (mode != null)
        {
            // Detached before unloading so the old model no longer sits under the UI parent.
            mode.parent = null;
            GameAssetsLoader.Unload(ref mode);
        }
        if (ResourcesUtils.ExistAsset(modelPath, AssetsUtils.m_extPrefab))
        {
            Transform retTran = GameAssetsLoader.LoadModelFromFile(modelPath);
            if (retTran)
            {
                mode = retTran;
                OnModelLoaded(retTran, parent);
            }
        }
    }

    /// <summary>
    /// Points every Xffect component in the model at the UI 3D camera, then parents the model,
    /// moves it recursively to the UIRole layer and scales it to 0.4 at m_modelPos.
    /// </summary>
    private void OnModelLoaded(Transform trans, Transform parent)
    {
        if (trans != null)
        {
            Camera cameraRender = UIManager.Instance.Camera3D;

            var xffectComponents = trans.GetComponentsInChildren<Xft.XffectComponent>();
            for (int i = 0; i < xffectComponents.Length; ++i)
            {
                var xffectComponent = xffectComponents[i];
                if (xffectComponent != null)
                {
                    xffectComponent.MyCamera = cameraRender;
                }
            }
            // Parented before scale and position are set, so both are local to the model parent.
            trans.parent = parent;
            UnityUtils.SetLayerRecursively(trans, LayerUtils.UIRole, true);
            trans.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            trans.localPosition = m_modelPos;

        }
    }
    /// <summary>
    /// UIs the scene res loaded.
    /// </summary>
    protected override void OnUIResLoaded()
    {

        // Caches every widget under Offset; each path must exist, because Find returning null
        // would throw on the GetComponent or gameObject call.
        m_Offset = rootTransform.Find("Offset");

        m_CountDown_0 = m_Offset.Find("Btns/CountDown_0").GetComponent<UILabel>();
        m_CountDown_0.text = "";

        m_needMoney_0 = m_Offset.Find("Btns/needMoney_0").GetComponent<UILabel>();
        m_needMoney_1 = m_Offset.Find("Btns/needMoney_1").GetComponent<UILabel>();
        m_needMoney_1.text = "98";
        m_title_labe = m_Offset.Find("title_labe").GetComponent<UILabel>();

        m_playEffect = m_Offset.Find("Progressive/playEffect");
        m_itemOneList = m_Offset.Find("Progressive/itemOneList");
        m_itemTenList = m_Offset.Find("Progressive/itemTenList");

        m_diamond_1 = m_Offset.Find("MoneyType/diamond_1").gameObject;
        m_diamond_10 = m_Offset.Find("MoneyType/diamond_10").gameObject;
        m_gold_1 = m_Offset.Find("MoneyType/gold_1").gameObject;
        m_gold_10 = m_Offset.Find("MoneyType/gold_10").gameObject;
        m_tips = m_Offset.Find("Btns/tips").GetComponent<UILabel>();

        // Builds m_rewardItemList from children named item_0 up to item_(childCount-1); with 10
        // children the list holds item_0 to item_9.
        for (int i = 0; i < m_itemTenList.childCount; ++i)
        {
            m_rewardItemList.Add(m_itemTenList.Find("item_" + i).gameObject);
        }

        m_SkipAnimation = m_Offset.Find("SkipAnimation").gameObject;
        m_modelParent_0 = m_Offset.FindChild("Progressive/Preview_0/Model");

        UIEventListener.Get(m_Offset.Find("Btns/onceLetteryBtn/Bg").gameObject).onClick = btnOnceLetteryHandler;
        UIEventListener.Get(m_Offset.Find("Btns/tenLetteryBtn/Bg").gameObject).onClick = btnTensLetteryHandler;
        UIEventListener.Get(rootTransform.Find("Offset/Btns/CloseBtn").gameObject).onClick = btnCloseHandler;


        // The skip toggle starts off, matching the false default of m_isSkipAnimation.
        GameObject btnSwitch = m_SkipAnimation.transform.FindChild("Switch").gameObject;

        // Read before InitMeassage, so the limits are set by the time the reset-time reply is
        // compared against them.
        m_divine_freegoldlimit = Cfgglobalsetup.GetInt("divine_freegoldlimit");
        m_divine_freediamondlimit = Cfgglobalsetup.GetInt("divine_freediamondlimit");

        if ((btnSwitch != null))
        {
            btnSwitch.GetComponent<UIToggle>().value = false;
        }

        if (m_SkipAnimation != null)
        {
            AccessCheckBoxClickFunc(m_SkipAnimation,
                (GameObject _go) =>
                {
                    // Recomputes the skip flag from the toggle on each click and shortens the
                    // delay and cooldown when skipping.
                    m_isSkipAnimation = (this.GetCheckBoxState(m_SkipAnimation) == 1 ? true : false);
                    m_waitCheckTime = m_isSkipAnimation ? 0.5f : 1f;
                });
        }

        // Registers the handlers and requests the reset time; the reply drives the free-draw
        // state.
        this.InitMeassage();

    }
    private void btnCloseHandler(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// Single draw: ignored during the cooldown. A paid draw checks the balance, then asks for
    /// confirmation, and only the confirm action starts the cooldown and sends. A free draw sends
    /// at once.
    /// </summary>
    private void btnOnceLetteryHandler(GameObject go)
    {
        if (Time.time < m_initCheckBtnTime)
            return;
        //判断货币
        if (!m_isCanFreeLettery)
        {
            // Type 1 is checked against gold and type 3 against diamonds; any other type skips the
            // balance check.
            if (m_moneyType == 1)
            {
                if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold) < m_needMoney)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                        TextManager.GetText_S(TextDef.J_2),
                        null,
                        null,
                        0,
                        MsgPriority.Low,
                        true,
                        true);
                    return;
                }

            }
            else if (m_moneyType == 3)
            {
                if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_needMoney)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                    TextManager.GetText_S(TextDef.NotEnough_dimond),
                    null,
                    null,
                    0,
                    MsgPriority.Low,
                    true,
                    true);
                    return;
                }
            }

            ButtonInformation btnConfirm = new ButtonInformation();
            btnConfirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            btnConfirm.buttonFunc = () =>
            {
                RemoveChild();
                m_initCheckBtnTime = m_waitCheckTime + Time.time;
                m_isTenLettery = false;
                this.SendOnceLettery();
            };

            ButtonInformation btnCancel = new ButtonInformation();
            btnCancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            btnCancel.buttonFunc = null;

            // Builds the confirm text: a cost of 20 and the currency name give "20" followed by
            // that name, which is inserted into the single-draw prompt.
            string str = string.Empty;
            if (m_moneyType == 1)
            {
                str = TextManager.GetText_S(TextDef.role_gold);
            }
            else if (m_moneyType == 3)
            {
                str = TextManager.GetText_S(TextDef.role_diamond);
            }

            string descriptionFrom = "{0}{1}";
            descriptionFrom = string.Format(descriptionFrom, m_needMoney, str);
            str = string.Format(TextManager.GetText_S(TextDef.isLetteryOnece),
                                 descriptionFrom);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                        str,
                        btnConfirm,
                        btnCancel,
                        0,
                        MsgPriority.Low,
                        true,
                        true);
        }
        else
        {
            RemoveChild();
            m_initCheckBtnTime = m_waitCheckTime + Time.time;
            m_isTenLettery = false;
            this.SendOnceLettery();
        }

    }

    /// <summary>
    /// Ten draws: the cooldown starts on any accepted click, even when the balance check fails or
    /// the user cancels. This path never checks the free state, and SendTenLettery always sends
    /// m_isFree false.
    /// </summary>
    private void btnTensLetteryHandler(GameObject go)
    {
        if (Time.time < m_initCheckBtnTime)
            return;

        m_initCheckBtnTime = m_waitCheckTime + Time.time;


        //检测货币
        if (m_moneyType == 1)
        {
            if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold) < m_needTensMoney)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                    TextManager.GetText_S(TextDef.J_2),
                    null,
                    null,
                    0,
                    MsgPriority.Low,
                    true,
                    true);
                return;
            }

        }
        else if (m_moneyType == 3)
        {
            if (LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_needTensMoney)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                TextManager.GetText_S(TextDef.NotEnough_dimond),
                null,
                null,
                0,
                MsgPriority.Low,
                true,
                true);
                return;
            }
        }

        ButtonInformation btnConfirm = new ButtonInformation();
        btnConfirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        btnConfirm.buttonFunc = () =>
        {
            // Set before the request so the result is laid out in the ten-item list.
            m_isTenLettery = true;
            RemoveChild();
            this.SendTenLettery();

        };

        ButtonInformation btnCancel = new ButtonInformation();
        btnCancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        btnCancel.buttonFunc = null;


        string str = string.Empty;
        if (m_moneyType == 1)
        {
            str = TextManager.GetText_S(TextDef.role_gold);
        }
        else if (m_moneyType == 3)
        {
            str = TextManager.GetText_S(TextDef.role_diamond);
        }



        string descriptionFrom = "{0}{1}";
        descriptionFrom = string.Format(descriptionFrom, m_needTensMoney, str);
        str = string.Format(TextManager.GetText_S(TextDef.isLetteryTens),
                            descriptionFrom);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                    str,
                    btnConfirm,
                    btnCancel,
                    0,
                    MsgPriority.Low,
                    true,
                    true);


    }

    /// <summary>
    /// 初始化消息监听.
    /// </summary>
    private void InitMeassage()
    {
        // Binds both reply types to the matching OnNetMessage overloads; the registration is kept
        // so OnPreDestroy can dispose it.
        this.m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_LotteryResetTime>(this.OnNetMessage)
            ,
           NetMessageReg.Bind<GS2U_LotteryResult>(this.OnNetMessage)
        );

        // Asks for the free-draw reset times; the reply arrives in
        // OnNetMessage(GS2U_LotteryResetTime).
        var msg = new U2GS_RequestLotteryResetTime();
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 销毁提交网络消息.
    /// </summary>
    protected override void OnPreDestroy()
    {


        // Handlers are removed first so no reply reaches a panel being torn down.
        if (this.m_msgReg != null)
        {
            this.m_msgReg.Dispose();
            this.m_msgReg = null;
        }

        if (m_vfxCont != null)
        {
            m_vfxCont.StopAll();
            m_vfxCont = null;
        }

        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(Common.CameraType.ANIMATION);
        }

        if (m_model_0 != null)
        {
            m_model_0.parent = null;
            GameAssetsLoader.Unload(ref m_model_0);
        }

        // Tells the server the draw form has been left after local cleanup.
        var msg = new U2GS_OpenLotteryForm();
        Networker.Instance.SendMessage(msg);

    }
    /// <summary>
    /// 脚本启用时调用函数.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        this.InitPanel();
    }

    /// <summary>
    /// Ticks the countdown only while seconds remain, at most once per m_waitTime; each tick
    /// subtracts one second however long the frame gap was.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_endTime_0 > 0 && m_initTime < Time.time)
        {
            this.CountDown(ref m_endTime_0,
                            ref m_hours_0,
                            ref m_minutes_0,
                            ref m_seconds_0,
                            m_CountDown_0);

            m_initTime = Time.time + m_waitTime;
        }
    }

    /// <summary>
    /// 初始化相机.
    /// </summary>
    private void InitPanel()
    {

        // Opens the animation camera, which OnPreDestroy closes again.
        UIManager.Instance.OpenCamera(Common.CameraType.ANIMATION);
        //右边显示区的尺寸与背景素材匹配

        TextureLoader.AsyncLoadTexture("Textures/UI/BG_Diamond",
         (retObject) =>
         {
             // The panel is looked up again because it may have closed before the load finished; a
             // texture that arrives too late is unloaded instead of applied.
             ForServantRewardPanel uiPanel = UIManager.Instance.FindUISceneByType<ForServantRewardPanel>(false);
             Texture2D retTex = retObject as Texture2D;
             if (uiPanel != null)
             {
                 UITexture texBg = uiPanel.m_Offset.FindChild("Progressive/FrameBg").GetComponent<UITexture>();

                 if (texBg != null && retTex != null)
                 {
                     texBg.mainTexture = retTex;
                 }

                 m_dynaUsedTextures.Add(retTex);
             }
             else
             {
                 TextureLoader.UnloadTexture(ref retTex);
             }
         }, 0);

        // Each row is money type, single cost and ten-draw cost: row 1 is used in diamond mode and
        // row 0 in gold mode. The row {1, 20, 0} gives gold icons, a single cost of 20 and a
        // ten-draw cost of 0.
        var divine_cost = Cfgglobalsetup.GetIntArray_2d("divine_cost");
        if (divine_cost != null)
        {

            bool ishit = false;
            // Once today's free count reaches the configured limit, the countdown is cleared so
            // OnUpdate stops and the draw is charged.
            if (m_isDiamontLettery && ForServantsPanel.DailySubType_Lottery_DiamondFreeNumber >= m_divine_freediamondlimit)
            {
                ishit = true;
                m_endTime_0 = 0;
            }
            else if (!m_isDiamontLettery && ForServantsPanel.DailySubType_Lottery_GoldFreeNumber >= m_divine_freegoldlimit)
            {
                ishit = true;
                m_endTime_0 = 0;
            }

            //panel上的字样
            m_tips.text = m_isDiamontLettery ? TextManager.GetText_S(TextDef.divine_Specialsting) : TextManager.GetText_S(TextDef.divine_Commonsting);
            m_title_labe.text = m_isDiamontLettery ? TextManager.GetText_S(TextDef.divine_Specialtitle) : TextManager.GetText_S(TextDef.divine_Commontitle);


            //内容配置1 货币（1，20，0）
            var costIndex = m_isDiamontLettery ? 1 : 0;
            int[] divineInfo = divine_cost[costIndex];
            m_moneyType = divineInfo[0];
            m_needMoney = divineInfo[1];
            m_needTensMoney = divineInfo[2];

            // With the limit reached the price is shown; otherwise the price is shown while a
            // countdown runs, and the free text is shown when m_endTime_0 is still 0 here.
            if (ishit)
            {
                m_needMoney_1.text = m_needMoney.ToString();
            }
            else
            {
                //消耗时间0则表示免费抽奖
                m_needMoney_1.text = m_endTime_0 > 0 ? divineInfo[1].ToString() : TextManager.GetText_S(TextDef.lottery_Free);
            }

            // The ten-draw label always shows its price, since ten draws are never free.
            m_needMoney_0.text = m_needTensMoney.ToString();

            //选择界面显示元宝还是钻石
            if (m_moneyType == 1)
            {
                m_gold_10.SetActive(true);
                m_gold_1.SetActive(true);
                m_diamond_10.SetActive(false);
                m_diamond_1.SetActive(false);
            }
            else if (m_moneyType == 3)
            {
                m_gold_10.SetActive(false);
                m_gold_1.SetActive(false);
                m_diamond_10.SetActive(true);
                m_diamond_1.SetActive(true);
            }

        }

        //背景图片和model视实际情况而定
        var modelPath = m_isDiamontLettery ? m_path_1 : m_path_0;
        // Loads the preview model for the current mode under the preview parent.
        this.UpdateModel(ref m_model_0, m_modelParent_0, modelPath);

    }

    /// <summary>
    /// 通过路径加载贴图.
    /// </summary>
    /// <param name="path">贴图路径.</param>
    /// <param name="go">UI texture.</param>
    private void LoadTexture(string path, UITexture go)
    {
        TextureLoader.AsyncLoadTexture(path,
                                (retObject) =>
                                {
                                    ForServantRewardPanel uiPanel = UIManager.Instance.FindUISceneByType<ForServantRewardPanel>(false);
                                    Texture2D retTex = retObject as Texture2D;
                                    if (uiPanel != null && retTex != null)
                                    {
                                        if (go != null)
                                        {
                                            go.mainTexture = retTex;
                                            go.gameObject.SetActive(true);
                                            go.transform.parent.gameObject.SetActive(true);
                                        }


                                        m_dynaUsedTextures.Add(retTex);
                                    }
                                    else
                                    {
                                        TextureLoader.UnloadTexture(ref retTex);
                                    }
                                }, 0);

    }


    /// <summary>
    /// 抽卡时间刷新
    /// </summary>
    /// <param name="msg"></param>
    private void OnNetMessage(GS2U_LotteryResetTime msg)
    {
        // Takes the reset time for the current mode, then splits it and recomputes the free state
        // in GetCountDownTime.
        m_endTime_0 = m_isDiamontLettery ? msg.m_diamondFreeRstTime : msg.m_goldFreeRstTime;
        this.GetCountDownTime(m_endTime_0,
                                ref m_hours_0,
                                ref m_minutes_0,
                                ref m_seconds_0);
    }

    /// <summary>
    /// 返回抽奖结果.
    /// </summary>
    /// <param name="msg">Message.</param>
    private void OnNetMessage(GS2U_LotteryResult msg)
    {
        // Stores the result and hides the model; with skip on the result is shown at once,
        // otherwise the effect plays first and the result follows after m_waitCheckTime.
        if (msg != null)
        {
            m_GS2U_LotteryResult = msg;
            m_modelParent_0.gameObject.SetActive(false);
            if (!m_isSkipAnimation)
            {
                OnPlayEffect();
            }
            else
            {
                ShowLetteryResult();
            }
        }
    }

    /// <summary>
    /// 更新服务器数据.
    /// </summary>
    /// <param name="itemTran">Item tran.</param>
    /// <param name="lotteryItem">Lottery item.</param>
    private void UpdateItemGroodData(Transform itemTran, LotteryItem lotteryItem, bool isReward = false)
    {
        // Fills one slot from a result item. Old children are cleared first; a grid is created
        // only for ids below 30000 that exist in Cfgitem, and any other item leaves the slot
        // empty.
        if (lotteryItem == null)
            return;

        //  奖池物品配置表.
        Cfgitem cfgItem = null;

        //  物品图标.
        GoodGrid goodGrid = null;

        //  奖池配置表.
        Cfgdivine cfgDivine;

        //检测去掉重复图片(图片不是从预设身上公用的，需要从新复制)
        for (int i = 0; i < itemTran.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // the loop and every old child is visited.
            UnityEngine.Object.Destroy(itemTran.GetChild(i).gameObject);
        }

        // Ids of 30000 or more are never looked up, so goodGrid stays null and the method returns
        // below.
        bool isID = lotteryItem.m_itemId < 30000;
        if (isID)
            cfgItem = Cfgitem.GetFromDict((int)lotteryItem.m_itemId);

        if (isID && cfgItem != null)
            goodGrid = GoodGrid.Create(cfgItem, (int)lotteryItem.m_itemNumber);

        if (goodGrid == null)
            return;

        goodGrid.gameObject.name = lotteryItem.m_itemId.ToString();
        goodGrid.gameObject.SetActive(true);

        //icon层级
        var icon = goodGrid.transform.Find("Icon").GetComponent<UISprite>();
        // Depths 11 for background and quality, 12 for the icon and 13 for flash textures stack
        // the effect above the icon.
        icon.depth = 12;
        //quality层级
        var qualityBG = goodGrid.transform.Find("QualityBG").GetComponent<UISprite>();
        qualityBG.depth = 11;
        var bind = goodGrid.transform.Find("Bind").gameObject;
        // A bind value of 0 or below hides the bind marker, and 1 or more shows it.
        if (1 > lotteryItem.m_isBind)
        {
            bind.SetActive(false);
        }
        else
        {
            bind.SetActive(true);
        }
        //bg层级
        var bg = goodGrid.transform.Find("BG").GetComponent<UISprite>();
        bg.depth = 11;

        Transform goTrans = goodGrid.transform;
        goTrans.parent = itemTran;
        goTrans.localPosition = Vector3.zero;
        goTrans.localRotation = Quaternion.identity;
        goTrans.localScale = Vector3.one;
        goodGrid.gameObject.layer = itemTran.gameObject.layer;

        // Looked up by pond id and unique id; when no row is found, visibility and the flash
        // effect are left unchanged.
        cfgDivine = Cfgdivine.GetEx((int)lotteryItem.m_pondID,
                                    (int)lotteryItem.m_onlyID);

        // Outside reward mode, an item carrying a role id gets a copy of the Num label shifted 32
        // units right with the got text, and its icon is grayed.
        if (lotteryItem.m_roleID > 0 && !isReward)
        {
            //宠物替换显示特殊标记
            var oldName = goodGrid.transform.Find("Num").gameObject;
            var go = GameObject.Instantiate(oldName) as GameObject;
            go.name = lotteryItem.m_roleName;
            go.transform.parent = goodGrid.transform;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = new Vector3(32f, 0f, 0f);
            go.transform.localScale = Vector3.one;

            UILabel lab = go.transform.GetComponent<UILabel>();
            if (lab != null)
            {
                lab.text = TextManager.GetText_S(TextDef.checkIn_sevenGot);
            }
            icon.color = Color.gray;
        }

        if (cfgDivine != null)
        {
            if (isReward)
            {
                goodGrid.gameObject.SetActive(isReward);
            }
            else
            {
                // Outside reward mode the grid stays visible only when Need_onboard is above zero.
                var active = ((int)cfgDivine.Need_onboard <= 0) ? false : true;
                goodGrid.gameObject.SetActive(active);
            }


            // A positive Is_flash adds the item effect prefab as a child named effect, with its
            // textures raised to depth 13.
            if (cfgDivine.Is_flash > 0)
            {
                var effectPrefab = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Skin/ItemEffect", null);

                if (effectPrefab != null)
                {
                    var instance = Instantiate(effectPrefab) as GameObject;
                    instance.name = "effect";
                    instance.transform.parent = goodGrid.transform;
                    instance.transform.localPosition = Vector3.zero;
                    instance.transform.localScale = Vector3.one;
                    instance.transform.localRotation = Quaternion.identity;

                    var texs = instance.transform.GetComponentsInChildren<UITexture>(true);

                    foreach (var tex in texs)
                    {
                        tex.depth = 13;
                    }

                }
            }
        }

    }

    /// <summary>
    /// 获取倒计时时间.
    /// </summary>
    /// <param name="time">Time.</param>
    /// <param name="hours">Hours.</param>
    /// <param name="minutes">Minutes.</param>
    /// <param name="seconds">Seconds.</param>
    private void GetCountDownTime(ulong time,
                                    ref ulong hours,
                                    ref ulong minutes,
                                    ref ulong seconds)
    {

        // Splits total seconds, so 3725 gives 1 hour, 2 minutes and 5 seconds (3725/3600 = 1,
        // 125/60 = 2, 125%60 = 5).
        hours = time / 3600;
        minutes = (time % 3600) / 60;
        seconds = (time % 3600) % 60;
        bool ishit = false;

        // Same daily-limit check as InitPanel, repeated because a new reset time can arrive at any
        // point.
        if (m_isDiamontLettery && ForServantsPanel.DailySubType_Lottery_DiamondFreeNumber >= m_divine_freediamondlimit)
        {
            ishit = true;
            m_endTime_0 = 0;
        }
        else if (!m_isDiamontLettery && ForServantsPanel.DailySubType_Lottery_GoldFreeNumber >= m_divine_freegoldlimit)
        {
            ishit = true;
            m_endTime_0 = 0;
        }

        // time is unsigned, so this holds only at exactly 0; the draw becomes free only if the
        // limit is not reached as well.
        if (time <= 0 && !ishit)
        {
            m_isCanFreeLettery = true;
            m_CountDown_0.text = TextManager.GetText_S(TextDef.lottery_Free);
            m_needMoney_1.text = TextManager.GetText_S(TextDef.lottery_Free);

        }
        else
        {
            m_isCanFreeLettery = false;
            m_CountDown_0.text = "";
            // Shows the single-draw price set by InitPanel.
            m_needMoney_1.text = m_needMoney.ToString();

        }

    }

    /// <summary>
    /// 倒计时控制.
    /// </summary>
    /// <param name="time">Time.</param>
    /// <param name="hours">Hours.</param>
    /// <param name="minutes">Minutes.</param>
    /// <param name="seconds">Seconds.</param>
    private void CountDown(ref ulong time,
                            ref ulong hours,
                            ref ulong minutes,
                            ref ulong seconds,
                            UILabel textCountdown)
    {
        // Called only while time is above 0. Each call lowers the total by one and steps the
        // display down with borrowing, so 1:00:00 becomes 0:59:59; when all display parts are
        // already 0 it returns without touching the label.
        --time;
        if (seconds <= 0)
        {
            if (minutes <= 0)
            {
                if (hours <= 0)
                {
                    return;
                }
                else
                {
                    --hours;
                    minutes = 59;
                    seconds = 59;
                }
            }
            else
            {
                --minutes;
                seconds = 59;
            }
        }
        else
        {
            --seconds;
        }

        // Pads single digits, so 5 is shown as 05.
        string strHours = hours < 10 ? ("0" + hours) : hours.ToString();
        string strMinutes = minutes < 10 ? ("0" + minutes) : minutes.ToString();
        string strSeconds = seconds < 10 ? ("0" + seconds) : seconds.ToString();


        string descriptionFrom = "{0}:{1}:{2}{3}";
        textCountdown.text = string.Format(descriptionFrom,
                                            strHours,
                                            strMinutes,
                                            strSeconds,
                                            TextManager.GetText_S(TextDef.lottery_Free));
        // When the total reaches 0, the free state is set and both labels switch to the free text;
        // OnUpdate then stops ticking because m_endTime_0 is 0.
        if (time <= 0)
        {
            m_isCanFreeLettery = true;
            textCountdown.text = TextManager.GetText_S(TextDef.lottery_Free);
            m_needMoney_1.text = TextManager.GetText_S(TextDef.lottery_Free);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// 播放翻牌特效.
    /// </summary>
    private void OnPlayEffect()
    {

        // The container is created once and rebound to the flip anchor on each draw; only the
        // second effect's id is kept for unloading.
        if (m_vfxCont == null)
        {
            m_vfxCont = new BindVFXContainer();
        }

        m_vfxCont.Bind(m_playEffect);

        m_vfxCont.Play("ui/g_39",
                        true,
                        null,
                        null,
                        PelroTo.LayerUtils.UITop,
                        1f,
                        1f,
                        null,
                        true);

        vfxId = m_vfxCont.Play("ui/g_38",
                       true,
                       null,
                       null,
                       PelroTo.LayerUtils.UITop,
                       1f,
                       1f,
                       null,
                       true);

        // Delays the result by the same time used as the button cooldown.
        StartCoroutine(SendMeassage(m_waitCheckTime));
    }

    /// <summary>
    ///  把翻牌奖励呈现出来.
    /// </summary>
    private void ShowLetteryResult()
    {

        //控制不覆盖抽出新的卡
        Singleton<PelroTo.VFXManager>.Instance.Unload(vfxId);

        // Exactly one of the two lists is shown, chosen by the last confirmed draw type.
        m_itemOneList.gameObject.SetActive(!m_isTenLettery);
        m_itemTenList.gameObject.SetActive(m_isTenLettery);

        if (m_isTenLettery)
        {
            // Items beyond the number of prepared slots are dropped.
            for (int i = 0; i < m_GS2U_LotteryResult.m_item.Count; i++)
            {
                if (i >= m_rewardItemList.Count)
                    break;
                this.UpdateItemGroodData(m_rewardItemList[i].transform, m_GS2U_LotteryResult.m_item[i], true);
            }
        }
        else
        {

            // Single mode reads only m_item[0], so the result must hold at least one item.
            this.UpdateItemGroodData(m_itemOneList.Find("item_0"), m_GS2U_LotteryResult.m_item[0], true);
        }
    }

    /// <summary>
    /// 清空奖励列表显示
    /// </summary>
    private void RemoveChild()
    {

        // Clears both lists before a new request so old cards vanish while the reply is pending.
        for (int i = 0; i < m_rewardItemList.Count; i++)
        {
            for (int j = 0; j < m_rewardItemList[i].transform.childCount; j++)
            {
                UnityEngine.Object.Destroy(m_rewardItemList[i].transform.GetChild(j).gameObject);
            }
        }
        var itemGet = m_itemOneList.Find("item_0");
        for (int i = 0; i < itemGet.childCount; i++)
        {
            UnityEngine.Object.Destroy(itemGet.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 协程播放消息.
    /// </summary>
    private IEnumerator SendMeassage(float waitTime)
    {
        // Runs ShowLetteryResult after waitTime seconds.
        yield return new WaitForSeconds(waitTime);
        ShowLetteryResult();
    }

    /// <summary>
    ///  发送协议请求.
    /// </summary>
    private void SendOnceLettery()
    {

        // For both currencies m_isFree ends up equal to m_isCanFreeLettery.
        var msg = new U2GS_RequestLottery();

        if (m_isCanFreeLettery && !m_isDiamontLettery)
        {
            msg.m_isFree = true;
        }
        else if (m_isDiamontLettery && m_isCanFreeLettery)
        {
            msg.m_isFree = true;
        }
        else
        {
            msg.m_isFree = false;
        }
        // m_isGold is the inverse of diamond mode.
        msg.m_isGold = !m_isDiamontLettery;
        msg.m_number = 1;
        Networker.Instance.SendMessage(msg);
    }

    private void SendTenLettery()
    {
        var msg = new U2GS_RequestLottery();

        msg.m_isFree = false;
        msg.m_isGold = !m_isDiamontLettery;
        msg.m_number = 10;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 跳过动画开关点击事件
    /// </summary>
    /// <param name="go"></param>
    private void AccessCheckBoxClickFunc(GameObject go, UIEventListener.VoidDelegate func)
    {
        if (go != null)
        {
            GameObject bgSwitch = go.transform.FindChild("Switch").gameObject;

            if (null != bgSwitch)
            {
                UIEventListener.Get(bgSwitch).onClick = null;
                if (func != null)
                {
                    UIEventListener.Get(bgSwitch).onClick += func;
                }
            }
        }
    }

    /// <summary>
    /// Returns 1 for a checked toggle and 0 for an unchecked one, and also 1 when the object or
    /// toggle is missing, so a missing toggle counts as skip on.
    /// </summary>
    private int GetCheckBoxState(GameObject go)
    {
        if (go != null)
        {
            GameObject bgSwitch = go.transform.FindChild("Switch").gameObject;

            if (null != bgSwitch)
            {
                UIToggle toggle = bgSwitch.GetComponent<UIToggle>();

                if (null != toggle)
                {
                    if (toggle.value)
                    {
                        return 1;
                    }
                    if (!toggle.value)
                    {
                        return 0;
                    }
                }
            }
        }
        return 1;
    }



}
