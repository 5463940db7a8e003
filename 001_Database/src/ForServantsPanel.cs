/*
 * Drives the main lottery screen, where two rotating card models open the gold or diamond draw and
 * two buttons open the prize preview and the pool record panels. OnUIResLoaded caches widgets,
 * wires clicks, opens the Scene_Ability camera, fills the free-draw labels from static counters
 * and loads both models; OnUpdate then spins the models every frame. The Set methods store server
 * messages so the preview and record panels get the latest GS2U_DestinyStar and GS2U_LotteryNote,
 * and SetLotteryMoney writes the pool totals into labels. ClosePanel closes the camera along with
 * the scene, and OnPreDestroy unloads both models.
 */
using UnityEngine;
using static Common.Utils;
using Common;
using Database;
using Network;
using Network.Messages;
using Locale;

/// <summary>抽卡界面</summary>
public class ForServantsPanel : UIScene
{
    Transform m_Offset = null;                  //左右区

    Transform m_CloseBtn = null;                //x按钮 关闭菜单

    Transform m_btnPreview = null;              //召唤历史（预览
    Transform m_btnSituation = null;            //奖池记录

    UILabel m_txtOrdinaryfreeCharge = null;     //金币随机抽免费奖励，有次数
    UILabel m_txtFateFreeCharge = null;         //钻石随机抽免费奖励，有次数
    string m_path_0 = "Prefab/card/sc_object_75";
    string m_path_1 = "Prefab/card/sc_object_76";
    Vector3 m_modelPos_0 = new Vector3(-80f, -166.7f, 1000f);
    Vector3 m_modelPos_1 = new Vector3(125, -166.7f, 1000f);

    UILabel m_txtProgressive_1 = null;          //钻石奖池，会一直增加
    UILabel m_txtProgressive_0 = null;          //金币奖池，会一直增加

    Transform m_model_0 = null;                 //抽卡2D模型-左
    Transform m_model_1 = null;                 //抽卡2D模型-右
    Transform m_modelParent_0 = null;           //抽卡2D模型父节点-左
    Transform m_modelParent_1 = null;           //抽卡2D模型父节点-右
    /// <summary>
    /// Degrees applied around the Y axis on each OnUpdate call, so a value of -1 turns both models
    /// one degree per frame.
    /// </summary>
    float direction = -1.0f;                    //模型旋转方向

    Network.Messages.GS2U_LotteryMoney m_LotteryMoney = null;
    Network.Messages.GS2U_LotteryNote m_LotteryNote = null;
    Network.Messages.GS2U_DestinyStar m_G2U_destiny = null;

    /// <summary>
    /// These public static counters are not assigned in this class and are read only in
    /// OnUIResLoaded, so changes made after the panel loads do not reach the labels.
    /// </summary>
    public static int DailySubType_Lottery_GoldFreeNumber;
    public static int DailySubType_Lottery_DiamondFreeNumber;
    public static int DailySubType_Lottery_GoldTotalNumber;
    public static int DailySubType_Lottery_DiamondTotalNumber;
    #region 控件绘制
    protected override void OnUIResLoaded()
    {
        m_Offset = rootTransform.Find("Offset");
        m_CloseBtn = m_Offset.Find("Btns/CloseBtn");

        m_txtOrdinaryfreeCharge = m_Offset.Find("InnerPanelBg/txtOrdinaryfreeCharge").GetComponent<UILabel>();
        m_txtFateFreeCharge = m_Offset.Find("InnerPanelBg/txtFateFreeCharge").GetComponent<UILabel>();

        m_txtProgressive_0 = m_Offset.Find("Progressive/txtProgressive_0").GetComponent<UILabel>();
        m_txtProgressive_1 = m_Offset.Find("Progressive/txtProgressive_1").GetComponent<UILabel>();

        m_btnPreview = m_Offset.Find("Btns/btnPreview/Bg");
        m_btnSituation = m_Offset.Find("Btns/btnSituation/Bg");

        m_modelParent_0 = m_Offset.FindChild("InnerPanelBg/Preview_0/Model");
        m_modelParent_1 = m_Offset.FindChild("InnerPanelBg/Preview_1/Model");

        UIEventListener.Get(m_Offset.Find("InnerPanelBg/Preview_0/Drag").gameObject).onClick = btnOpenGoldLetteryHandler;
        UIEventListener.Get(m_Offset.Find("InnerPanelBg/Preview_1/Drag").gameObject).onClick = btnOpenDiamondLetteryHandler;
        UIEventListener.Get(m_btnPreview.gameObject).onClick = btnOpenPreviewHandler;
        UIEventListener.Get(m_btnSituation.gameObject).onClick = btnOpenSituationHandler;
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = btnOnCloseHandler;

        UIManager.Instance.OpenCamera(Common.CameraType.Scene_Ability);
        // The label's prefab text serves as the format string, with the total counter filling {0}
        // and the Cfgglobalsetup limit filling {1}. For example, "{0}/{1}" with a counter of 2 and
        // a limit of 5 becomes "2/5". A limit of 0 leaves the prefab text untouched.
        var str = m_txtOrdinaryfreeCharge.text;
        var nIntValue = Cfgglobalsetup.GetInt("divine_goldlimit");
        if (nIntValue != 0)
        {
            m_txtOrdinaryfreeCharge.text = string.Format(str, DailySubType_Lottery_GoldTotalNumber, nIntValue);
        }
        str = m_txtFateFreeCharge.text;
        nIntValue = Cfgglobalsetup.GetInt("divine_diamondlimit");
        if (nIntValue != 0)
        {
            m_txtFateFreeCharge.text = string.Format(str, DailySubType_Lottery_DiamondTotalNumber, nIntValue);
        }

        // The fields are passed by ref so UpdateModel can unload the previous model and store the
        // new one in the same field.
        UpdateModel(ref m_model_0, m_modelParent_0, m_path_0, m_modelPos_0);
        UpdateModel(ref m_model_1, m_modelParent_1, m_path_1, m_modelPos_1);
    }

    protected override void OnStart()
    {
        base.OnStart();

        TextureLoader.AsyncLoadTexture("Textures/UI/BG_Diamond", (retObject) =>
        {
            var gui = UIManager.Instance.FindUISceneByType<ForServantsPanel>();
            Texture2D tex = retObject as Texture2D;
            if (gui != null)
            {
                UITexture uiTexture_bg = gui.rootTransform.FindChild("Offset/FrameBg").GetComponent<UITexture>();
                if (uiTexture_bg != null && tex != null)
                {
                    uiTexture_bg.mainTexture = tex;
                }
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
    }

    public override void OnUpdate()
    {
        if (m_model_0 != null)
            m_model_0.transform.Rotate(0, direction, 0);
        if (m_model_1 != null)
            m_model_1.transform.Rotate(0, direction, 0);
    }

    void UpdateModel(ref Transform mode, Transform parent, string modelPath, Vector3 pos)
    {
        // The old model is detached before it is unloaded. If the asset does not exist or fails to
        // load, no new model is stored in the field.
        if (mode != null) { mode.parent = null; PelroTo.GameAssetsLoader.Unload(ref mode); }
        if (ResourcesUtils.ExistAsset(modelPath, AssetsUtils.m_extPrefab))
        {
            Transform trans = PelroTo.GameAssetsLoader.LoadModelFromFile(modelPath);
            if (trans)
            {
                mode = trans;
                OnModelLoaded(trans, parent, pos);
            }
        }
    }

    void OnModelLoaded(Transform trans, Transform parent, Vector3 pos)
    {
        if (trans != null)
        {
            UnityEngine.Camera hudCam = UIManager.Instance.Camera3D;

            // Xffect effects are pointed at the UI 3D camera so they render with the model. The
            // model is then moved to the UIRole layer, scaled to 0.4 and placed at pos under its
            // parent.
            Xft.XffectComponent[] xffects = trans.GetComponentsInChildren<Xft.XffectComponent>();
            for (int i = 0; i < xffects.Length; i++)
            {
                if (xffects[i] != null)
                    xffects[i].MyCamera = hudCam;
            }
            trans.parent = parent;
            Common.UnityUtils.SetLayerRecursively(trans, PelroTo.LayerUtils.UIRole);

            trans.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            trans.localPosition = pos;
        }
    }
    #endregion

    #region 按钮事件
    void btnOpenGoldLetteryHandler(GameObject go)
    {
        // This panel and its camera close before the reward panel opens; false opens the gold draw
        // and true the diamond draw.
        ClosePanel();
        ForServantRewardPanel.Open(false);
    }

    void btnOpenDiamondLetteryHandler(GameObject go)
    {
        ClosePanel();
        ForServantRewardPanel.Open(true);
    }

    void btnOpenPreviewHandler(GameObject go)
    {
        // Passes the stored message, which stays null until SetDestinyStar is called.
        ForServantsItemsPanel.Open(m_G2U_destiny);
    }

    void btnOpenSituationHandler(GameObject go)
    {
        ForServantsSituationPanel.Open(m_LotteryNote);
    }

    #endregion
    /// <summary>
    /// 获得抽奖信息
    /// </summary>
    /// <param name="msg"></param>
    public void SetLotteryResult(Network.Messages.GS2U_LotteryResult msg)
    {
    }

    public void SetLotteryNote(GS2U_LotteryNote msg)
    {
        // Messages without a notes list are ignored, and the previous record is kept.
        if (msg != null && msg.m_notes != null)
        {
            m_LotteryNote = msg;
        }
    }

    public void SetLotteryMoney(GS2U_LotteryMoney msg)
    {
        if (msg == null)
        {
            return;
        }
        m_LotteryMoney = msg;
        // The localized currency name is appended to each pool amount. The labels are cached in
        // OnUIResLoaded, so that must run before this method.
        m_txtProgressive_0.text = m_LotteryMoney.m_pondGold.ToString() + Locale.TextManager.GetText_S(Locale.TextDef.role_gold);
        m_txtProgressive_1.text = m_LotteryMoney.m_pondDiamond.ToString() + Locale.TextManager.GetText_S(Locale.TextDef.role_diamond);
    }

    public void SetDestinyStar(GS2U_DestinyStar msg)
    {
        m_G2U_destiny = msg;
    }

    protected override void OnPreDestroy()
    {
        // Each model is detached before unloading, the same way UpdateModel does it.
        if (m_model_0 != null)
        {
            m_model_0.parent = null;
            PelroTo.GameAssetsLoader.Unload(ref m_model_0);
        }
        if (m_model_1 != null)
        {
            m_model_1.parent = null;
            PelroTo.GameAssetsLoader.Unload(ref m_model_1);
        }
    }
    #region 点击事件
    void btnOnCloseHandler(GameObject go)
    {
        ClosePanel();
    }
    /// <summary>
    /// Shared by the close button and both draw buttons, so the Scene_Ability camera opened in
    /// OnUIResLoaded is closed whenever the panel closes through them.
    /// </summary>
    void ClosePanel()
    {
        if (UIManager.Instance != null)
            UIManager.Instance.CloseCamera(Common.CameraType.Scene_Ability);
        UIManager.Instance.CloseScene(this);
    }
    #endregion
}
