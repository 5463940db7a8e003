/*
 * Runs a weapon upgrade panel with two swappable content areas: weapon stats and costs on one
 * side, and a rotating 3D weapon model with its transform skill on the other. OnStart finds child
 * controls by path, wires the click and drag handlers, builds six weapon selector buttons, loads
 * the model and background, and registers a red-point callback that OnPreDestroy removes.
 * Selecting a weapon fetches its info from WeaponImproveManager and fills the view from the config
 * rows for its current and next level. The action button sends U2GS_LevelUpGodWeapon. The static
 * UpdateWeaponInfo refreshes the open panel for the weapon it shows. The previous and next buttons
 * step the displayed skill level in steps of four.
 */
using System;
using System.Collections.Generic;
using static Client;
using PelnoTra;
using Common;
using Database;
using UnityEngine;
using Goods;
using Locale;
using Network;
using Network.Messages;
using Res;
using UICommon;
using PelroTo;
using Math = System.Math;
using Common.CommonHelper;

public class WeaponImprovePanel : UIScene
{
    /// <summary>
    /// Background texture that InitModelBg loads asynchronously into m_modelBg2 during OnStart.
    /// </summary>
    private const string modelBgPath = "Textures/UI/BG_Luna";

    /// <summary>
    /// Config row for the selected weapon at its current level, set in UpdateInfo. UpdateWeaponInfo
    /// compares its id with incoming info, and OnClick_ImproveWeapon reads its level to choose
    /// between activating and upgrading.
    /// </summary>
    private Cfgshenqi m_curShenQi;
    /// <summary>
    /// Manager-side info for the selected weapon, stored together with m_curShenQi. Its id goes
    /// into the upgrade message once the weapon already has a level.
    /// </summary>
    private WeaponImproveManager.WeaponInfo m_curWeaponInfo;

    #region 控件
    private Transform offsetTrs;

    /// <summary>
    /// 左25%区域
    /// </summary>
    private GameObject lvUpObj;              //升级按钮的层级，包括费用等
    private GameObject goMaxLevelTip;        //不能再升级的提示
    private GameObject baseDescObj;          //材料提升层级
    private UILabel m_lblCurrLevel;          //当前的技能等级
    private UILabel m_lblNextLevel;          //下级的技能等级
    private GameObject m_goNextLevel;
    private Transform transPropRoot;         //属性Prop根节点
    private UILabel m_lblTitle;              //武器名称
    private UILabel m_skillNameLab;          //兼带的技能名称
    private UISprite m_skillNameIcon;        //兼带技能的图标
    private UILabel m_skillDescLab;          //兼带技能描述
    #endregion

    /// <summary>
    /// 右75%区域
    /// </summary>
    private UITexture m_modelBg;            //模型展示区域 为了加快 加载速度 加载 单独 背景大小  使其 低于 1024
    private Transform m_model;              //模型父节点
    //模型展示区域的按钮控件
    private GameObject m_materialObj;        //提升需要的材料层级
    private UISprite m_materialIcon;         //材料图标
    private UISprite m_materialBg;           //材料边框图标  为了显示 材料 背景 品质  
    private UILabel m_materialNum;           //材料数量
    private GameObject m_bntNext;           //向左方向前进  也就是说前进  到下一个武器
    private GameObject m_bntpre;            //向右方向前进  也就是说前进  到上一个武器
    private GameObject m_weaponImproBtn;     //激活按钮
    private GameObject m_weaponShowBtn;
    private Transform m_contantAinfo;        //第一个界面的父节点
    private Transform m_contantBinfo;        //第二个界面的父节点
    private Transform m_weaponLevel;

    private WIPState m_state;

    private UITexture m_modelBg2;
    private Transform m_model2;              //模型父节点
    private Transform m_modelFX2;
    private Transform m_modelParent2;
    private UISprite m_jxSkillIcon;
    private UILabel m_jxSkillName;
    private UILabel m_Name;

    private UILabel m_jxSkillDesc;

    private UILabel m_jxSkillLevel;
    /// <summary>
    /// Pattern taken from the level label's design-time text in OnStart, then formatted with the
    /// wake skill level in UpdateInfo_jx.
    /// </summary>
    private string m_jxSkillLevelFormat;

    private Transform m_jxSkillBarTF;
    private UISprite m_jxSkillBar;
    /// <summary>
    /// Width of a full progress bar, set to twice the bar sprite's starting width. A sprite 150
    /// wide gives 300, and UpdateInfo_jx scales this value by exp progress.
    /// </summary>
    private float m_jxSkillBarLength;

    private UILabel m_jxSkillProgress;
    /// <summary>
    /// Pattern taken from the progress label's design-time text. UpdateInfo_jx formats it with two
    /// values: current exp and the exp the next level needs.
    /// </summary>
    private string m_jxSkillProgressFormat;


    private UILabel m_tittleshowinfo;

    private Transform m_jxProps;
    /// <summary>
    /// Single-argument pattern read from the Props0/prop label. It formats the weapon stat values
    /// in ShowWeaponProps and the current transform-skill values in UpdateInfo_jx.
    /// </summary>
    private string m_jxPropsFormat;
    /// <summary>
    /// One pattern per Props0–Props4 row in UpdateInfo_jx. Each is filled the first time its row is
    /// drawn.
    /// </summary>
    private string[] m_jxNextPropsFormats = new string[5];
    private GameObject m_whenOpen;

    /// <summary>
    /// Degrees added around the local Z axis every frame in OnUpdate, for both the model and its
    /// effect. The negative sign sets the spin direction, and since it is applied per frame, the
    /// spin speed follows the frame rate.
    /// </summary>
    private float direction = -2f;

    private Vector3 m_modelPos = Vector3.zero;
    private Vector3 m_modelPos2 = Vector3.zero;

    /// <summary>
    /// The three lists below are parallel and built in InitBtns. Index i belongs to the selector
    /// button Clone(i+1), which is weapon id i+1.
    /// </summary>
    private List<GameObject> listGoItemSelected = new List<GameObject>();
    private List<GameObject> listGoItemUnHave = new List<GameObject>();

    private List<GameObject> listGoRedPoint = new List<GameObject>();

    private AnimationPlayer m_weaponAnim;

    #region 控件初始化
    private Transform transCost1;
    private Transform transCost2;

    /// <summary>
    /// Zero means no cost was flagged. Otherwise it holds the item id of the first cost that
    /// UILabelTool.SetMaterial returned true for, and OnClick_ImproveWeapon then opens
    /// ItemJumpPanel for that item instead of sending the upgrade.
    /// </summary>
    private int materialNoEnoughId = 0;
    #endregion

    //使用星级来保留 等级
    private int m_curLevel;

    /// <summary>
    /// Handle of the last upgrade effect played, unloaded before the next one plays so only one is
    /// tracked.
    /// </summary>
    private uint currVFXId = 0;
    #region UIScene


    /// <summary>
    /// Looks up the open panel in the default UI group. Nothing happens if the panel is closed or
    /// is showing another weapon id. On a match it refreshes the texts, reloads the model at the
    /// wake level (argument 0 resets m_curLevel), and recolors the selector buttons.
    /// </summary>
    public static void UpdateWeaponInfo(WeaponImproveManager.WeaponInfo info)
    {
        WeaponImprovePanel panel = Game.GlobalUI.sharedInstance.TryGet<WeaponImprovePanel>
                                        (Game.GlobalUI.GroupId.Default);

        if(null != panel && null != panel.m_curShenQi && panel.m_curShenQi.id == info.id)
        {
            panel.UpdateInfo(info);
            panel.UpdateModel2(0);
            panel.ChangeIshave();
        }
    }

    /// <summary>
    /// Maps a growth column number 1–61 to the matching Index field as float. Null data or any
    /// other number yields 0. UpdateInfo_jx relies on this: at max level it passes a null
    /// next-level row, so every next value becomes just the rounded coefficient.
    /// </summary>
    private static float GetGrowthF(CfgIndexGrowth data, int index)
    {
        if(null != data)
        {
            switch(index)
            {
                case 1: return data.Index1;
                case 2: return data.Index2;
                case 3: return data.Index3;
                case 4: return data.Index4;
                case 5: return data.Index5;
                case 6: return data.Index6;
                case 7: return data.Index7;
                case 8: return data.Index8;
                case 9: return data.Index9;
                case 10: return data.Index10;
                case 11: return data.Index11;
                case 12: return data.Index12;
                case 13: return data.Index13;
                case 14: return data.Index14;
                case 15: return data.Index15;
                case 16: return data.Index16;
                case 17: return data.Index17;

                case 18: return (float) data.Index18;
                case 19: return (float) data.Index19;
                case 20: return (float) data.Index20;
                case 21: return (float) data.Index21;
                case 22: return (float) data.Index22;
                case 23: return (float) data.Index23;
                case 24: return (float) data.Index24;
                case 25: return (float) data.Index25;
                case 26: return (float) data.Index26;
                case 27: return (float) data.Index27;
                case 28: return (float) data.Index28;
                case 29: return (float) data.Index29;
                case 30: return (float) data.Index30;
                case 31: return (float) data.Index31;
                case 32: return (float) data.Index32;
                case 33: return (float) data.Index33;
                case 34: return (float) data.Index34;
                case 35: return (float) data.Index35;
                case 36: return (float) data.Index36;
                case 37: return (float) data.Index37;
                case 38: return (float) data.Index38;
                case 39: return (float) data.Index39;
                case 40: return (float) data.Index40;
                case 41: return (float) data.Index41;
                case 42: return (float) data.Index42;
                case 43: return (float) data.Index43;
                case 44: return (float) data.Index44;
                case 45: return (float) data.Index45;
                case 46: return (float) data.Index46;
                case 47: return (float) data.Index47;
                case 48: return (float) data.Index48;
                case 49: return (float) data.Index49;
                case 50: return (float) data.Index50;
                case 51: return (float) data.Index51;
                case 52: return (float) data.Index52;
                case 53: return (float) data.Index53;
                case 54: return (float) data.Index54;
                case 55: return (float) data.Index55;
                case 56: return (float) data.Index56;
                case 57: return (float) data.Index57;
                case 58: return (float) data.Index58;
                case 59: return (float) data.Index59;
                case 60: return (float) data.Index60;
                case 61: return (float) data.Index61;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Same column mapping as GetGrowthF, returned as int. Null data or a number outside 1–61 gives
    /// 0.
    /// </summary>
    private static int GetGrowthI(CfgIndexGrowth data, int index)
    {
        if(null != data)
        {
            switch(index)
            {
                case 1: return data.Index1;
                case 2: return data.Index2;
                case 3: return data.Index3;
                case 4: return data.Index4;
                case 5: return data.Index5;
                case 6: return data.Index6;
                case 7: return data.Index7;
                case 8: return data.Index8;
                case 9: return data.Index9;
                case 10: return data.Index10;
                case 11: return data.Index11;
                case 12: return data.Index12;
                case 13: return data.Index13;
                case 14: return data.Index14;
                case 15: return data.Index15;
                case 16: return data.Index16;
                case 17: return data.Index17;
                case 18: return (int) data.Index18;
                case 19: return (int) data.Index19;
                case 20: return (int) data.Index20;
                case 21: return (int) data.Index21;
                case 22: return (int) data.Index22;
                case 23: return (int) data.Index23;
                case 24: return (int) data.Index24;
                case 25: return (int) data.Index25;
                case 26: return (int) data.Index26;
                case 27: return (int) data.Index27;
                case 28: return (int) data.Index28;
                case 29: return (int) data.Index29;
                case 30: return (int) data.Index30;
                case 31: return (int) data.Index31;
                case 32: return (int) data.Index32;
                case 33: return (int) data.Index33;
                case 34: return (int) data.Index34;
                case 35: return (int) data.Index35;
                case 36: return (int) data.Index36;
                case 37: return (int) data.Index37;
                case 38: return (int) data.Index38;
                case 39: return (int) data.Index39;
                case 40: return (int) data.Index40;
                case 41: return (int) data.Index41;
                case 42: return (int) data.Index42;
                case 43: return (int) data.Index43;
                case 44: return (int) data.Index44;
                case 45: return (int) data.Index45;
                case 46: return (int) data.Index46;
                case 47: return (int) data.Index47;
                case 48: return (int) data.Index48;
                case 49: return (int) data.Index49;
                case 50: return (int) data.Index50;
                case 51: return (int) data.Index51;
                case 52: return (int) data.Index52;
                case 53: return (int) data.Index53;
                case 54: return (int) data.Index54;
                case 55: return (int) data.Index55;
                case 56: return (int) data.Index56;
                case 57: return (int) data.Index57;
                case 58: return (int) data.Index58;
                case 59: return (int) data.Index59;
                case 60: return (int) data.Index60;
                case 61: return (int) data.Index61;
            }
        }
        return 0;
    }

    protected override void OnStart()
    {
        // Opened here and closed in OnPreDestroy, so both calls bracket the panel's lifetime.
        UIManager.Instance.OpenCamera(Common.CameraType.AVATAR);
        
        offsetTrs = rootTransform.FindChild("Anchor/Offset");

        #region 左25% 按钮的初始化

        m_contantAinfo = offsetTrs.FindChild("Content");

        //左25%区域
        var imgBottomLHS = m_contantAinfo.FindChild("BaseInfo");

        // The level-up block (costs and upgrade button) and the max-level tip share this spot.
        // SetActiveInfo shows one of them, or neither for an unowned weapon.
        lvUpObj = imgBottomLHS.FindChild("LvUp").gameObject;    //开始默认为 升级按钮
        goMaxLevelTip = imgBottomLHS.FindChild("MaxLevelTip").gameObject; //武器等级已达上限
        transCost1 = imgBottomLHS.FindChild("LvUp/Cost1");
        transCost2 = imgBottomLHS.FindChild("LvUp/Cost2");
        m_lblCurrLevel = imgBottomLHS.FindChild("Level").GetComponent<UILabel>();   //初始化当前等级
        m_lblNextLevel = imgBottomLHS.FindChild("NextLevel").GetComponent<UILabel>();//初始化下一个等级
        m_goNextLevel = m_lblNextLevel.gameObject;

        transPropRoot = imgBottomLHS.FindChild("Props");
        m_lblTitle = imgBottomLHS.FindChild("Skill/Title").GetComponent<UILabel>();

        m_skillNameLab = imgBottomLHS.FindChild("Skill/SkillName").GetComponent<UILabel>(); // 兼带技能名称
        m_skillNameIcon = imgBottomLHS.FindChild("Skill/BG2/Icon").GetComponent<UISprite>(); //兼带技能的标
        m_skillDescLab = imgBottomLHS.FindChild("Skill/PropsValue").GetComponent<UILabel>();  //兼带技能的介绍


        var baseDesc = m_contantAinfo.FindChild("BaseDesc");
        baseDescObj = baseDesc.gameObject;
        m_materialObj = baseDesc.FindChild("Material").gameObject;
        m_materialIcon = baseDesc.FindChild("Material/Item/Icon").GetComponent<UISprite>();
        m_materialBg = baseDesc.FindChild("Material/Item/QualityBg").GetComponent<UISprite>(); // 为了显示 材料背景 按品质排序的 按钮 
        m_materialNum = baseDesc.FindChild("Material/Desc").GetComponent<UILabel>();
        m_tittleshowinfo = baseDesc.FindChild("Material/bag/Name").GetComponent<UILabel>();

        // 右上角 关闭界面 按钮
        var closeBtn = offsetTrs.FindChild("CloseButton").gameObject;
        // The activate and upgrade buttons below share one handler. OnClick_ImproveWeapon picks
        // its action from the selected weapon's level, not from which button was clicked.
        UIEventListener.Get(closeBtn).onClick += OnClick_Close;

        // 激活 按钮
        var gw = baseDesc.FindChild("ActiveBtn").gameObject;
        UIEventListener.Get(gw).onClick += OnClick_ImproveWeapon;

        //升级按钮
        m_weaponImproBtn = imgBottomLHS.FindChild("LvUp/Buttons/WeaponImpro").gameObject;
        UIEventListener.Get(m_weaponImproBtn).onClick += OnClick_ImproveWeapon;


        #endregion

        #region 右侧图片

        m_modelBg2 = rootTransform.FindChild("Anchor/Offset/Content2/Model/BG").GetComponent<UITexture>();
        m_modelParent2 = rootTransform.FindChild("Anchor/Offset/Content2/Model/Model");
        // Fixed orientation and scale for the model parent. Loaded models are reparented under it
        // in OnModelLoaded2 and get their own local rotation and scale from config.
        m_modelParent2.localEulerAngles = new Vector3(-90, -180, 0);
        m_modelParent2.localScale = new Vector3(240, 240, 240);

        m_bntNext = rootTransform.FindChild("Anchor/Offset/Content2/Model/bntNext").gameObject;
        m_bntpre = rootTransform.FindChild("Anchor/Offset/Content2/Model/bntpre").gameObject;
        // Plain assignment replaces any earlier handler, so each button keeps exactly one
        // callback.
        UIEventListener.Get(m_bntNext).onClick = btnNextWeaponHandler;
        UIEventListener.Get(m_bntpre).onClick = bntPreWeaponHandler;

        var drag = rootTransform.FindChild("Anchor/Offset/Content2/Model/Drag").gameObject;
        // The drag area rotates the model. Clicking it, like the weapon button below, switches to
        // the skill content area.
        UIEventListener.Get(drag).onDrag += OnDragModel;
        UIEventListener.Get(drag).onClick += OnClick_Drag;

        #endregion

        #region 技能

        //右侧底部职业技能
        m_contantBinfo = rootTransform.FindChild("Anchor/Offset/Content2/BaseInfo");
        m_whenOpen = m_contantBinfo.FindChild("Label").gameObject;

        m_jxSkillIcon = m_contantBinfo.FindChild("Skill/BG2/Icon").GetComponent<UISprite>();
        m_jxSkillName = m_contantBinfo.FindChild("Skill/Name").GetComponent<UILabel>();
        m_jxSkillDesc = m_contantBinfo.FindChild("Skill/Desc").GetComponent<UILabel>();

        m_weaponLevel = rootTransform.FindChild("Anchor/Offset/Content2/Top/Level");
        m_jxSkillLevel = m_weaponLevel.FindChild("Lv").GetComponent<UILabel>();
        m_Name = rootTransform.FindChild("Anchor/Offset/Content2/Name").GetComponent<UILabel>();

        m_weaponShowBtn = rootTransform.FindChild("Anchor/Offset/Content2/Top/WeaponBtn").gameObject;
        UIEventListener.Get(m_weaponShowBtn).onClick += OnClick_Drag;

        // The label's design-time text serves as the template. The null check keeps the first
        // captured template even after the label text is overwritten with formatted values.
        if (null == m_jxSkillLevelFormat)
        {
            m_jxSkillLevelFormat = m_jxSkillLevel.text;
        }

        m_jxSkillBarTF = m_weaponLevel.FindChild("progressbar/bar");
        m_jxSkillBar = m_jxSkillBarTF.GetComponent<UISprite>();
        // Doubling the starting width gives the full-bar length.
        m_jxSkillBarLength = m_jxSkillBar.localSize.x*2;
        m_jxSkillProgress = m_weaponLevel.FindChild("progressbar/progress").GetComponent<UILabel>();

        if (null == m_jxSkillProgressFormat)
        {
            m_jxSkillProgressFormat = m_jxSkillProgress.text;
        }

        m_jxProps = m_contantBinfo.FindChild("Props/Props");

        if (null == m_jxPropsFormat)
        {
            // Taken from the first row's current-value label before UpdateInfo_jx writes over it.
            m_jxPropsFormat = m_jxProps.FindChild("Props0/prop").GetComponent<UILabel>().text;
        }

        #endregion

        // Seeded before InitBtns, because InitBtns selects weapon 1, and that path reaches
        // UpdateInfo_jx, which reads m_curLevel.
        m_curLevel = WeaponImproveManager.Instance.GetWakeSkillLv();

        // Order matters: InitBtns fills the texts for weapon 1, UpdateModel2 starts the model
        // load, and changeInfo(true) leaves the stats area visible on open.
        InitBtns();
        UpdateModel2();

        changeInfo(true);
        InitModelBg(modelBgPath, m_modelBg2);
        RedPointManager.Instance.AddRedPointUpdateUI(UpdateRedPoint, RedPointType.WeaponImprove);

        // Preloads the effect that OnClick_ImproveWeapon plays after sending an upgrade.
        VFXManager.Instance.PreloadPrefab("ui/vfx_25_82", true);//武器强化
    }

    //向你前进
    void bntPreWeaponHandler(GameObject go)
    {
        // Clicks are ignored until m_clickInitTime. The wait is re-armed after every processed
        // click, even one that did not change the level.
        if (Time.time < m_clickInitTime)
        {
            return;
        }

        // Steps down only from a positive level. From 9 it goes to 5 and loads the level-5 row.
        // UpdateModel2 with a non-positive level falls back to the wake level for the row it
        // loads.
        if (m_curLevel > 0)
        {
            m_curLevel -= 4;
            UpdateModel2(m_curLevel);
        }

        m_clickInitTime = Time.time + m_clickWaitTime;
    }
    //向前进
    void btnNextWeaponHandler(GameObject go)
    {
        if (Time.time < m_clickInitTime)
        {
            return;
        }

        // Steps up only if a config row exists four levels higher. From 5 it checks Get(9) and
        // moves to 9 if that row is found.
        if (Database.Cfgtransformspell.Get(m_curLevel + 4) != null)
        {
            m_curLevel += 4;
            UpdateModel2(m_curLevel);
        }

        m_clickInitTime = Time.time + m_clickWaitTime;
    }

    //武器强化小红点
    private void UpdateRedPoint(RedPointType type)
    {
        // A button's red point shows only when the global weapon-improve flag is on and that
        // weapon (id i+1) can level up. With the flag off, all six are hidden.
        bool redPoint = RedPointManager.Instance.GetRedPointState(RedPointType.WeaponImprove);
        for (int i = 0; i < 6; i++)
        {
            listGoRedPoint[i].SetActive(redPoint ? WeaponImproveManager.Instance.WeaponLevelUpAble(i + 1) : false);
        }
    }

    public override void OnUpdate()
    {
        // Spins the model and its effect a fixed amount per frame. The selector button colors are
        // also refreshed every frame through ChangeIshave.
        if (null != m_model2)
        {
            m_model2.transform.Rotate(0f, 0f, direction);
        }

        if (null != m_modelFX2)
        {
            m_modelFX2.transform.Rotate(0f, 0f, direction);
        }

        ChangeIshave();
    }

    protected override void OnPreDestroy()
    {
        // Both singletons are checked for null because this teardown can run when they are already
        // gone.
        if(null!=UIManager.Instance)
        {
            UIManager.Instance.CloseCamera(Common.CameraType.AVATAR);
        }

        if(null!=RedPointManager.Instance)
        {
            RedPointManager.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, RedPointType.WeaponImprove);
        }
    }

    /// <summary>
    /// 初始化几个按钮
    /// </summary>
    private void InitBtns()
    {
        // Builds the button lists only once. A second call returns early, leaving the lists and
        // the current selection untouched.
        if (listGoItemSelected.Count > 0)
        {
            return;
        }
        if (listGoItemUnHave.Count > 0)
        {
            return;
        }
        GameObject btn = offsetTrs.FindChild("ChangeButton").gameObject;
        // The level-1 rows decide how many of the six buttons become clickable. With 4 rows,
        // Clone1–Clone4 get handlers and Clone5–Clone6 stay inert.
        List <Cfgshenqi> list = Cfgshenqi.GetByLevel(1);
        for (int i = 0; i < 6; i++)
        {
            Transform obj = offsetTrs.FindChild("ChangeButton/Clone" + (i + 1));
            listGoItemSelected.Add(obj.FindChild("HighSprite").gameObject);
            listGoRedPoint.Add(obj.FindChild("SpRP").gameObject);
            listGoItemUnHave.Add(obj.FindChild("Background").gameObject);
            if (i < list.Count)//现在要加几个是写死的，以后id有规律之后继续这么写
            {
                // The button's parameter carries weapon id i+1, which OnClick_ChangeBtn reads back
                // with Convert.ToInt32.
                UIEventListener.Get(obj.gameObject).onClick =
                    new UIEventListener.VoidDelegate(OnClick_ChangeBtn);
                UIEventListener.Get(obj.gameObject).parameter = i + 1;
            }
        }
        // Selects weapon 1 through its button: HighSprite's parent is Clone1, whose parameter is
        // 1.
        OnClick_ChangeBtn(listGoItemSelected[0].transform.parent.gameObject);
        ChangeIshave();
    }


    //管理按钮
    private void ChangeIshave()
    {

        // Key 0 is skipped. Key k recolors button k-1: white when that weapon has a level above 0,
        // gray otherwise.
        foreach (int i in WeaponImproveManager.Instance.m_weaponInfo.Keys)
        {
            WeaponImproveManager.WeaponInfo info = WeaponImproveManager.Instance.m_weaponInfo[i];

            if (i != 0)
            {

                if (info.weaponLv > 0)
                {
                    listGoItemUnHave[i - 1].GetComponent<UISprite>().color = Color.white;
                }
                else
                {
                    listGoItemUnHave[i - 1].GetComponent<UISprite>().color = Color.gray;
                }
            }
        }
    }

    void UpdateInfo(WeaponImproveManager.WeaponInfo info)
    {
        if (info == null)
        {
            return;
        }
        // The current-level row is required. db2, the next-level row, is null at max level, and
        // that null decides the max-level display in SetActiveInfo.
        Cfgshenqi db = Cfgshenqi.GetByIdAndLevel(info.id, info.weaponLv);
        if (db == null)
        {
            return;
        }

        Cfgshenqi db2 = Cfgshenqi.GetByIdAndLevel(info.id, info.weaponLv + 1);
        m_curShenQi = db;
        m_curWeaponInfo = info;

        // For an unowned weapon (level 0), the stats come from the level-1 row with no comparison,
        // then SetNoActiveInfo switches to the activation view. For id 3 at level 0, db is the
        // level-0 row and db2 the level-1 row.
        if (info.weaponLv <= 0)
        {
            SetActiveInfo(db2, info, info.skillLv, null, info.weaponLv);
            SetNoActiveInfo(db);
        }
        else
        {
            SetActiveInfo(db, info, info.skillLv, db2, info.weaponLv);
        }

        // Forwards the same info and current row to WeaponUpPanel, then refreshes the skill side
        // and the red points.
        WeaponUpPanel.Update(info, db);
        UpdateInfo_jx(db, info);
        UpdateRedPoint(RedPointType.WeaponImprove);
    }

    private void SetActiveInfo(
        Cfgshenqi info, WeaponImproveManager.WeaponInfo weaponInfo, int skillLv, Cfgshenqi db2, int weaponLv)
    {
        // Shows the level-up area. Callers may hide it again: SetNoActiveInfo does so for unowned
        // weapons, and the null-db2 branch below does so at max level.
        SetObjActive(true);
        m_lblTitle.text = info.name;
        // The max-level suffix in green appears only for an owned weapon with no next-level row.
        m_lblCurrLevel.text = TextManager.GetText_S(TextDef.A_11) + " " + skillLv
            +
            (weaponLv > 0 && null == db2
            ? "[00ff00](" + TextManager.GetText_S(TextDef.got_max_level) + ")[-]"
            : "");//左侧武器强化 等级 后面加 已满级

        m_goNextLevel.SetActive(null != db2);

        if (null == db2)
        {
            // With no next level, the current-level label moves to x 0. Otherwise it moves to x
            // -90 to make room for the next-level label.
            m_lblCurrLevel.transform.localPosition = new Vector3(0, 5, 0);
            lvUpObj.SetActive(false);
            goMaxLevelTip.SetActive(weaponLv > 0);//已满级 提示
        }
        else
        {
            lvUpObj.SetActive(true);
            goMaxLevelTip.SetActive(false);
            m_lblCurrLevel.transform.localPosition = new Vector3(-90, 5, 0);
            m_lblNextLevel.text = TextManager.GetText_S(TextDef.A_11) + " " + (skillLv + 1);
            int count = 0;
            // Reset before the cost checks so a stale shortage id cannot block the upgrade. Item
            // costs are checked before money, so an item shortage is recorded first.
            materialNoEnoughId = 0;


            SetMaterial(transCost2, db2.NeedItem, ref count, false);
            SetMaterial(transCost1, db2.NeedMoney, ref count, true);
        }

        Database.TProperty[] props1 = WeaponImproveManager.GetAttributeByCareer(info, (Career)ItemCheck.GetCareer);
        // Next-level stats are built only when a next-level row exists. ShowWeaponProps then draws
        // a comparison column.
        Database.TProperty[] props2 = (db2 == null ? null : WeaponImproveManager.GetAttributeByCareer(db2, (Career)ItemCheck.GetCareer));
        ShowWeaponProps(props1, props2, weaponLv);
        SkillTipsInfo skillInfo = null;
        int baseSkillId = WeaponImproveManager.getSkillIDFromSkillIDs(info.skill);
        Cfgskill skillDb = Cfgskill.Get(baseSkillId);
        //兼带技能 开始的操作部分
        if (skillDb != null)
        {
            m_skillNameLab.text = skillDb.SkillName;
            m_skillNameIcon.spriteName = "Skill_" + skillDb.SkillIcon;
            m_skillDescLab.text = SkillPanelLogic.NewReplaceString(skillDb.SkillInfo, skillDb.SkillData, skillLv, 0);  //技能描述
        }
        else
        {
            m_skillNameLab.text = string.Empty;
            m_skillNameIcon.spriteName = "";
            m_skillDescLab.text = string.Empty;
        }
        //兼带的技能界面
        GameObject skillIcon = m_skillNameIcon.gameObject;
        // OpenSkilltips reads the tip data from this icon's listener parameter, which is set at
        // the end of this method.
        UIEventListener.Get(skillIcon).onClick += OpenSkilltips;

        // Without a skill config there is no tip data to build.
        if (skillDb == null)
        {
            return;
        }
        string baseskillDesc = SkillPanelLogic.NewReplaceString(skillDb.SkillInfo, skillDb.SkillData, skillLv, 0);
        string currentSkillDesc = null;

        // Next-level text is built only while the skill's MaxLevel allows skillLv + 1. With
        // MaxLevel 10 and skillLv 10, the tip is flagged as maxed and has no next description.
        if (skillDb.MaxLevel >= skillLv + 1)
        {
            currentSkillDesc = SkillPanelLogic.NewReplaceString(skillDb.SkillInfo, skillDb.SkillData, skillLv + 1, 0);
            string levelText = string.Format(TextManager.GetText_S(TextDef.godWeapon_nextlevel), info.name, skillLv + 1);
            skillInfo = new SkillTipsInfo(skillDb, baseskillDesc, currentSkillDesc,levelText, false);
        }
        else
        {
            skillInfo = new SkillTipsInfo(skillDb, baseskillDesc, currentSkillDesc, null, true);
        }
        UIEventListener.Get(skillIcon).parameter = skillInfo; 
    }

    /// <summary>
    /// 用来显示 需要的基本材料 比方说 升级 需要的 材料 显示
    /// </summary>
    /// <param name="trs"></param>
    /// <param name="materials"></param>
    /// <param name="count"></param>
    /// <param name="isMoney"></param>
    private void SetMaterial(Transform trs, Materialcost[] materials, ref int count, bool isMoney)
    {
        // Every entry writes to the same label and Icon child under trs, so with several entries
        // the last one that has an item config is what stays shown. Money ids are mapped through
        // WealthType to an item id for the icon and passed negated to UILabelTool.SetMaterial.
        // Item ids are passed unchanged.
        if (materials == null)
        {
            return;
        }

        for (int i = 0; i < materials.Length; i++)
        {
            Cfgitem itemDb = null;
            //钱
            UILabel goNumLabel = trs.GetComponent<UILabel>();
            if (isMoney)
            {
                itemDb = Cfgitem.GetFromDict(ItemSet.GetWealthyItemId((WealthType)(materials[i].id)));
                // The shortage id is recorded only while still 0, so the first flagged cost wins.
                // A money cost with no item config is never recorded.
                if (UILabelTool.SetMaterial(goNumLabel, -materials[i].id, materials[i].needNum) && materialNoEnoughId == 0)
                {
                    if (itemDb != null)
                    {
                        materialNoEnoughId = itemDb.id;
                    }
                }
            }
            else//材料
            {
                itemDb = Cfgitem.GetFromDict(materials[i].id);
                if (UILabelTool.SetMaterial(goNumLabel, materials[i].id, materials[i].needNum) && materialNoEnoughId == 0)
                {
                    materialNoEnoughId = materials[i].id;
                }
            }
            //图标
            if (itemDb != null)
            {
                UISprite sprite = trs.FindChild("Icon").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, sprite, itemDb.iconPath.ToString());
                // Assignment rather than += keeps a single tip handler on the icon. Each lambda
                // captures the itemDb declared in its own loop pass.
                UIEventListener.Get(sprite.gameObject).onClick = (GameObject _go) =>
                    {
                        Singleton<BaseTips>.Instance.TipsPanelShow(itemDb, _go, true);
                    };
                count++;
            }
        }
    }

    /// <summary>
    /// 武器未激活的情况下
    /// </summary>
    /// <param name="info"></param>
    private void SetNoActiveInfo(Cfgshenqi info)
    {
        // Shows the activation area and fills it from the first NeedItem of the next-level row.
        // The text is the backpack count over the needed count, e.g. 3/10. Without a usable item,
        // the material block is hidden.
        SetObjActive(false);
        bool needItem = false;
        Cfgshenqi db = Cfgshenqi.GetByIdAndLevel(info.id, info.level + 1);

        if (db.NeedItem != null && db.NeedItem.Length > 0)
        {
            Cfgitem item = Cfgitem.GetFromDict(db.NeedItem[0].id);
            if (item != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, m_materialIcon, item.iconPath.ToString());
                int ownedCount = Goods.BackpackInfoManager.GetItemNum(0, db.NeedItem[0].id);
                m_materialNum.text = ownedCount + "/" + db.NeedItem[0].needNum;
                UIResourPath.SetQualityBgGrid(m_materialBg, item.quality);
                UIEventListener.Get(m_materialIcon.gameObject).onClick =
                 (GameObject _go) => { Singleton<BaseTips>.Instance.TipsPanelShow(item.id, _go, true); };
                m_tittleshowinfo.text = item.product;
                needItem = true;
            }
        }

        m_materialObj.SetActive(needItem);
    }

    /// <summary>
    /// 设置激活的层级
    /// </summary>
    /// <param name="isActive"></param>
    private void SetObjActive(bool? isActive)
    {
        // true shows the level-up area and hides the activation area, false does the reverse, and
        // null hides both.
        lvUpObj.SetActive(isActive.HasValue && isActive.Value);       //你懂的 获取激活按钮界面  依赖 lvUpObj
        baseDescObj.SetActive(isActive.HasValue && !isActive.Value);
    }

    /// <summary>
    /// 展示武器属性
    /// </summary>
    /// <param name="props"></param>
    /// <param name="weaponLv"></param>
    private void ShowWeaponProps(Database.TProperty[] props, Database.TProperty[] props2, int weaponLv)
    {
        // Fills four fixed stat rows. A row is hidden when its index is past the end of props or
        // its battle-prop id has no config.
        if (props == null)
        {
            return;
        }

        bool showcompare = false;
        // A comparison column appears only for an owned weapon that has a next level. Value1 then
        // moves to x 25 and Value2 shows the next value. Otherwise Value1 sits at x 165 and Value2
        // is hidden.
        if(props2 != null && weaponLv > 0)
        {
            showcompare = true;
        }

        for (int i = 0; i < 4; i++)
        {
            var prop = transPropRoot.GetChild(i);
            if (i >= props.Length)
            {
                prop.gameObject.SetActive(false);
            }
            else
            {
                Database.CfgbattlePropInfo attriDb = Database.CfgbattlePropInfo.Get(props[i].id);
                if (attriDb == null)
                {
                    prop.gameObject.SetActive(false);
                    continue;
                }
                prop.gameObject.SetActive(true);
                prop.FindChild("Name").GetComponent<UILabel>().text = attriDb.desc;
                var valueTransform = prop.FindChild("Value1");
                valueTransform.localPosition = showcompare ? new Vector3(25, 0, 0) : new Vector3(165, 0, 0);
                valueTransform.GetComponent<UILabel>().text = string.Format(m_jxPropsFormat, (UIData.GetAttributrInfo(attriDb.display, props[i].value, props[i].calcType)));                
                valueTransform = prop.FindChild("Value2");
                if(showcompare)
                {
                    valueTransform.gameObject.SetActive(true);
                    // Next-level values are read from props2 at the same index, so both arrays
                    // must list the stats in the same order.
                    prop.FindChild("Value2").GetComponent<UILabel>().text = UIData.GetAttributrInfo(attriDb.display, props2[i].value, props2[i].calcType);

                }
                else
                {
                    valueTransform.gameObject.SetActive(false);
                }
            }
        }
    }

    private void UpdateInfo_jx(Cfgshenqi info, WeaponImproveManager.WeaponInfo weaponInfo)
    {
        // The Temp object under Content2 is hidden once WeaponImproveManager reports an active god
        // weapon.
        if (WeaponImproveManager.Instance.HasActiveGodWeapon())
        {
            rootTransform.FindChild("Anchor/Offset/Content2/Temp").gameObject.SetActive(false);
            Cfgtransformspell.Get(m_curLevel - 4);
        }

        int wakeSkillLv = WeaponImproveManager.Instance.GetWakeSkillLv();//当前等级

        int careertemp = LPersistentData.props.GetBaseProp< int >(RolebaseAttribute.Career);

        // Rows for the current and next wake level of the player's career. A null next row means
        // max level and changes both the progress bar and the stat rows.
        Cfgtransformspell.DataInfo dbSkill = Cfgtransformspell.GetDataByCareerAndLevel(
            careertemp,
            wakeSkillLv
            );
        Cfgtransformspell.DataInfo dbSkill2 = Cfgtransformspell.GetDataByCareerAndLevel(
            careertemp,
            wakeSkillLv + 1
            );

        SkillTipsInfo skillInfo;

        int exp = WeaponImproveManager.Instance.GetActiveSkill().expLeft;
        float barlength = 0f;
        if(null == dbSkill2)
        {
            // At max level the bar is drawn at full length and the progress label shows the
            // max-level text.
            m_jxSkillBar.SetRect(m_jxSkillBarTF.localPosition.x, m_jxSkillBarTF.localPosition.y, m_jxSkillBarLength, m_jxSkillBar.localSize.y);
            m_jxSkillProgress.text = TextManager.GetText_S(TextDef.godWeapon_levelmax);
        }
        else
        {
            if(dbSkill2.exp > 0)
            {
                // Width is full length × exp / needed exp. With full 300, exp 40 and need 120, the
                // bar is 100 wide. A need of 0 leaves the width at 0, and widths of 1 or less hide
                // the bar.
                barlength = m_jxSkillBarLength * exp / dbSkill2.exp;
            }
            m_jxSkillBar.gameObject.SetActive(barlength > 1);
            m_jxSkillBar.SetRect(m_jxSkillBarTF.localPosition.x, m_jxSkillBarTF.localPosition.y, barlength, m_jxSkillBar.localSize.y);
            m_jxSkillProgress.text = string.Format(m_jxSkillProgressFormat, exp, dbSkill2.exp);
        }
        
        // At wake level 0 the level-1 skill is shown as a preview, the property block is hidden,
        // and the "when open" label is shown instead.
        if(wakeSkillLv == 0)
        {
            dbSkill = Cfgtransformspell.GetDataByCareerAndLevel(
                careertemp,
                1
                );
            m_contantBinfo.FindChild("Props").gameObject.SetActive(false);
            m_whenOpen.SetActive(true);
        }
        else
        {
            m_contantBinfo.FindChild("Props").gameObject.SetActive(true);
            m_whenOpen.SetActive(false);
        }

        // Resolves the skill, then its first effect, then the effect's Param1 as a buff id, then
        // the buff and the growth row. Any missing link ends the refresh, leaving texts already
        // written in place.
        if(dbSkill == null)
        {
            return;
        }
        int skillId = dbSkill.transformId;
        if(skillId == 0)
        {
            return;
        }
        Cfgskill dbBaseSkill = Cfgskill.Get(skillId);
        if(dbBaseSkill == null)
        {
            return;
        }

        m_jxSkillName.text = dbBaseSkill.SkillName;
        m_jxSkillDesc.text = dbBaseSkill.SkillInfo;
        m_jxSkillLevel.text = string.Format(m_jxSkillLevelFormat, wakeSkillLv);

        if(dbBaseSkill.Effects == null)
        {
            return;
        }
        if(dbBaseSkill.Effects.Length==0)
        {
            return;
        }
        int effectId = 0;
        effectId = dbBaseSkill.Effects[0];
        if(effectId == 0)
        {
            return;
        }
        Cfgskill_effect dbEffect = Cfgskill_effect.Get(effectId);
        if(dbEffect == null)
        {
            return;
        }
        int buffId = 0;
        buffId = (int)dbEffect.Param1;
        if(buffId == 0)
        {
            return;
        }
        Cfgbuff dbBuff = Cfgbuff.Get(buffId);
        if(dbBuff == null)
        {
            return;
        }
        // Growth rows are looked up by wake level, so level 0 needs a row keyed 0 for the property
        // values to be drawn.
        CfgIndexGrowth dbGrowth = CfgIndexGrowth.Get(wakeSkillLv);
        if(dbGrowth == null)
        {
            return;
        }
        CfgIndexGrowth dbGrowth2 = null;

        // When a next level exists, its growth row is required. At max level dbGrowth2 stays null
        // and GetGrowthF returns 0 for it.
        if(null != dbSkill2)
        {
            Cfgskill dbBaseSkill2 = Cfgskill.Get(dbSkill2.transformId);
            string levelText = string.Format(TextManager.GetText_S(TextDef.godWeapon_nextlevel), dbBaseSkill.SkillName, wakeSkillLv + 1);
            skillInfo = new SkillTipsInfo(dbBaseSkill, dbBaseSkill.SkillInfo, dbBaseSkill2.SkillInfo,levelText, false);

            dbGrowth2 = CfgIndexGrowth.Get(wakeSkillLv + 1);
            if(dbGrowth2 == null)
            {
                return;
            }
        }
        else
        {
            skillInfo = new SkillTipsInfo(dbBaseSkill, dbBaseSkill.SkillInfo, null, null, true);
        }

        UIResourPath.SetAllIcon(ResourceType.Skill, m_jxSkillIcon, dbBaseSkill.SkillIcon.ToString());
        UIEventListener.Get(m_jxSkillIcon.gameObject).onClick += OpenSkilltips;
        UIEventListener.Get(m_jxSkillIcon.gameObject).parameter = skillInfo;

        // Each buff property row supplies a battle-prop type at index 2, a base coefficient at
        // index 3 and a growth column at index 4.
        List<int> type = new List<int>();
        List<int> type2 = new List<int>();
        List<float> coeff = new List<float>();
        for(int i = 0; i < dbBuff.Property.Length; i++)
        {
            float[]arr = dbBuff.Property[i];
            type.Add((int) arr[2]);
            coeff.Add((float) arr[3]);
            type2.Add((int) arr[4]);
        }

        List<int> values = new List<int>();
        List<int> values2 = new List<int>();
        for(int i = 0; i < type.Count; i++)
        {
            float tempValue = GetGrowthF(dbGrowth, type2[i]);
            // value = Math.Round(growth column + coefficient). With coefficient 50 and a column
            // value of 12.4, the value is 62. Math.Round rounds halves to even, so 62.5 also gives
            // 62.
            values.Add((int) Math.Round(tempValue + coeff[i]));

            tempValue = GetGrowthF(dbGrowth2, type2[i]);
            values2.Add((int) Math.Round(tempValue + coeff[i]));
        }

        for(int i = 0; i < 5; i++)
        {
            Transform prop = m_jxProps.FindChild("Props" + i);
            UILabel name = prop.FindChild("name").GetComponent<UILabel>();
            UILabel curValue = prop.FindChild("prop").GetComponent<UILabel>();
            UILabel nextValue = prop.FindChild("wantprop").GetComponent<UILabel>();
            UISprite spriteJian = prop.FindChild("bg").GetComponent<UISprite>();
            UISprite spriteArrow = prop.FindChild("Sprite").GetComponent<UISprite>();
            // The "wantprop" label's design-time text is used as the format string, so it is read
            // once, before the label is first overwritten, and kept for later refreshes.
            if (null == m_jxNextPropsFormats[i])
            {
                m_jxNextPropsFormats[i] = nextValue.text;
            }
            string str = m_jxNextPropsFormats[i];

            // Every row is reset to hidden (arrow shown) first, so rows beyond the buff's
            // properties, or whose values are both 0, stay blank.
            name.gameObject.SetActive(false);
            curValue.gameObject.SetActive(false);
            spriteJian.gameObject.SetActive(false);
            spriteArrow.gameObject.SetActive(true);
            nextValue.gameObject.SetActive(false);


            if(i >= type.Count)
            {
                continue;
            }
            if(values[i] == values2[i] && values[i] == 0 )
            {
                continue;
            }
            Database.CfgbattlePropInfo propDateBase = Database.CfgbattlePropInfo.Get(type[i]);
            if(null == propDateBase)
            {
                continue;
            }
            name.text = propDateBase.desc;
            // With a next level, the next value is green when it rises, red when it falls and
            // plain when it is unchanged. At max level the current text is blank, the current
            // value moves into the next-value label and the arrow is hidden.
            if(null != dbSkill2)
            {
                if(values2[i] > values[i])
                {
                    curValue.text = string.Format(m_jxPropsFormat, values[i]);
                    nextValue.text = string.Format(str, string.Format("[00ff00]{0}[-]", values2[i]));
                }
                else if(values2[i] < values[i])
                {
                    curValue.text = string.Format(m_jxPropsFormat, values[i]);
                    nextValue.text = string.Format(str, string.Format("[ff0000]{0}[-]", values2[i]));
                }
                else
                {
                    curValue.text = string.Format(m_jxPropsFormat, values[i]);
                    nextValue.text = string.Format(str, values2[i]);
                }
            }
            else
            {
                curValue.text = "";
                nextValue.text = values[i].ToString();
                spriteArrow.gameObject.SetActive(false);
            }

            name.gameObject.SetActive(true);
            curValue.gameObject.SetActive(true);
            spriteJian.gameObject.SetActive(true);
            nextValue.gameObject.SetActive(true);
        }

    }

    private void OpenSkilltips(GameObject go)
    {
        // The tip data comes from the clicked object's listener parameter, set by SetActiveInfo or
        // UpdateInfo_jx. An open SkillTipsPanel is reused; otherwise a new one is opened.
        SkillTipsInfo tip = UIEventListener.Get(go).parameter as SkillTipsInfo;
        var panel = UIManager.Instance.FindUISceneByType< SkillTipsPanel>();
        if(null == panel)
        {
            panel = SkillTipsPanel.Open();
        }

        panel.SetTipsInfo(tip);
    }

    /// <summary>
    /// 直接加载模型
    /// </summary>
    /// <param name="modelBg">背景贴图路径</param>
    /// <param name="UItexture">显示背景的贴图控件</param>
    private void InitModelBg(string modelBg, UITexture UItexture)
    {
        // The panel is captured in a local that the callback clears after use. A loaded texture is
        // assigned and added to m_dynaUsedTextures. If the texture or target is null,
        // UnloadTexture is called instead.
        var tPanel = this;

        TextureLoader.AsyncLoadTexture(modelBg, (UnityEngine.Object retObject) =>
        {
            Texture2D textureBg23 = retObject as Texture2D;
            if(null != tPanel && null != UItexture && null != textureBg23)
            {
                UItexture.mainTexture = textureBg23;
                m_dynaUsedTextures.Add(textureBg23);
            }
            else
            {
                TextureLoader.UnloadTexture(ref textureBg23);
            }
            tPanel = null;
        });
    }

    /// <param name="level">0为默认 最小值的 4倍 其他数据都是 4倍</param>
    private void UpdateModel2(int level = 0)
    {
        int wakeSkillLv = WeaponImproveManager.Instance.GetWakeSkillLv();

        // Level 0 resets the displayed level to the wake level. The row loaded uses a positive
        // level as given, else the wake level raised to at least 1: wake 0 with level 0 loads the
        // level-1 row.
        if (0 == level)
        {
            m_curLevel = wakeSkillLv;
        }

        int career = LPersistentData.props.GetBaseProp< int >(RolebaseAttribute.Career);
        int wakeSkillLv2 = wakeSkillLv <= 0 ? 1 : wakeSkillLv;
        Cfgtransformspell.DataInfo dbSkill = Cfgtransformspell.GetDataByCareerAndLevel(
            career,
            level > 0 ? level : wakeSkillLv2
            );

        Cfgtransformspell.DataInfo dbSkillCurrent = Cfgtransformspell.GetDataByCareerAndLevel(
            career,
            m_curLevel + 1
            );

        Cfgtransformspell curskill = Cfgtransformspell.Get(m_curLevel - 4);

        Cfgtransformspell nextskill = Cfgtransformspell.Get(m_curLevel + 4);

        if(dbSkill == null)
            return;

        // Below the row's startLevel, the level widget is hidden and the name label shows the
        // unlock text formatted with that start level.
        if(wakeSkillLv >= dbSkill.startLevel)
        {
            m_Name.gameObject.SetActive(false);
            m_weaponLevel.gameObject.SetActive(true);
        }
        else
        {
            m_weaponLevel.gameObject.SetActive(false);
            m_Name.gameObject.SetActive(true);
            m_Name.text = string.Format(TextManager.GetText_S(TextDef.transformskill_text1),
                dbSkill.startLevel);
        }
        string prefabName = dbSkill.mainWeapon;

        // The old model is detached and unloaded before the new one is requested. The new model
        // comes from the role pool asynchronously and is stored only in the load callback.
        if(null != m_model2)
        {
            m_model2.parent = null;
            GameAssetsLoader.Unload(ref m_model2);
        }

        if(ResourcesUtils.ExistAsset(prefabName, AssetsUtils.m_extPrefab))
        {
            Res.ResManager.Instance.LoadAssetsFromPool(prefabName, GameObjectPool.rolePool,
                (Transform trans, string retPath, object[] arr) =>
                {
                    if(null != trans)
                    {
                        m_model2 = trans;
                        OnModelLoaded2(m_model2);
                    }
                });
        }

        // The effect prefab path is VFX/ plus the row's vfx name. It is skipped when the name is
        // empty or no asset exists.
        string sfxPath = string.Format("VFX/{0}", dbSkill.vfx);
        if(null != m_modelFX2)
        {
            m_modelFX2.parent = null;
            GameAssetsLoader.Unload(ref m_modelFX2);
        }
        if(!string.IsNullOrEmpty(dbSkill.vfx) && ResourcesUtils.ExistAsset(sfxPath, AssetsUtils.m_extPrefab))
        {
            Res.ResManager.Instance.LoadAssetsFromPool(sfxPath, GameObjectPool.rolePool,
                (Transform trans, string retPath, object[] arr) =>
                {
                    if(null != trans)
                    {
                        m_modelFX2 = trans;
                        OnModelLoaded2(m_modelFX2);
                    }
                });
        }
    }

    private void OnModelLoaded2(Transform trans)
    {
        if(null != trans)
        {
            var pos = offsetTrs.FindChild("Content2/Model/ModelPos");
            // Converts the ModelPos UI anchor's position into 3D camera space, so the model lines
            // up with the UI slot.
            m_modelPos2 = UIHelps.GetPositionFromUICameraTo3DCamera(pos.position);

            var camera = UIManager.Instance.Camera3D;
            Xft.XffectComponent[] xffects = trans.GetComponentsInChildren<Xft.XffectComponent>();
            for(int i = 0; i < xffects.Length; i++)
            {
                if(null != xffects[i])
                {
                    // Xffect components are pointed at the 3D UI camera.
                    xffects[i].MyCamera = camera;
                }
            }

            Cfgtransformspell.WeaponModleAdjustSP data = new Cfgtransformspell.WeaponModleAdjustSP();
            int careertemp = LPersistentData.props.GetBaseProp< int >(RolebaseAttribute.Career);
            int wakeSkillLv = WeaponImproveManager.Instance.GetWakeSkillLv();
            // Scale comes from the config row for the current wake level (at least 1), not from
            // the level being browsed.
            data = Cfgtransformspell.GetDataByCareerAndLevel(
                careertemp,
                wakeSkillLv > 0 ? wakeSkillLv : 1
                ).ASP;

            trans.parent = m_modelParent2;
            // The object is reparented, moved to the UIRole layer with its children, turned -28°
            // on Y and placed at the converted anchor.
            UnityUtils.SetLayerRecursively(trans, LayerUtils.UIRole, true);
            trans.localEulerAngles = new Vector3(0, -28, 0);
            trans.localScale = data.s;
            trans.position = m_modelPos2;
        }
    }
    #endregion

    #region 监听

    private void OnClick_Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    void OnDragModel(GameObject go, Vector2 delta)
    {
        // A drag rotates only the model around Z by the negative horizontal delta; the effect is
        // not turned.
        if(null != m_model2)
        {
            m_model2.transform.Rotate(0f, 0f, -delta.x);
        }
    }

    /// <summary>
    /// 点击 激活  或者 提升界面
    /// </summary>
    /// <param name="go"></param>
    void OnClick_ImproveWeapon(GameObject go)
    {
        if (m_curShenQi == null)
        {
            return;
        }
        // Level 0 or below means activation. The next-level row's first required item fills a
        // confirm dialog with its count, quality color and name, and only the confirm button sends
        // the message.
        if (m_curShenQi.level <= 0)
        {
            Cfgshenqi db = Cfgshenqi.GetByIdAndLevel(m_curShenQi.id, m_curShenQi.level + 1);
            if (db == null)
            {
                return;
            }
            if (db.NeedItem[0] == null)
            {
                return;
            }
            Cfgitem item = Cfgitem.GetFromDict(db.NeedItem[0].id);
            if (item == null)
            {
                return;
            }
            Action action = () =>
            {
                U2GS_LevelUpGodWeapon _msg = new U2GS_LevelUpGodWeapon();
                // The weapon id is cast to byte for the message field.
                _msg.m_weaponID = (byte)m_curShenQi.id;
                Networker.Instance.SendMessage(_msg);
            };
            ButtonInformation info = new ButtonInformation();
            ButtonInformation info2 = new ButtonInformation();
            info.buttonName = TextManager.GetText_S(TextDef.C_4);
            info.buttonFunc = () => { action(); };
            info2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.godWeapon_toActive),
                 db.NeedItem[0].needNum, Goods.GoodsValue.GetRGBColor(item.quality), item.name), info, info2, 0, MsgPriority.Low);
        }
        else
        {
            //materialNoEnoughId为0是材料足够，可以升级
            if (materialNoEnoughId != 0)
            {
                ItemJumpPanel.ItemJump(materialNoEnoughId,
                    new UIPanelName[] { UIPanelName.WeaponUpPanel, UIPanelName.WeaponImprovePanel });
                return;
            }

            U2GS_LevelUpGodWeapon msg = new U2GS_LevelUpGodWeapon();
            msg.m_weaponID = (byte)m_curWeaponInfo.id;
            Networker.Instance.SendMessage(msg);

            // The previous effect is unloaded before the new one plays at a fixed position on the
            // UITop layer.
            VFXManager.Instance.Unload(currVFXId);//先释放 上一次的
            currVFXId = VFXManager.Instance.PlayAt("ui/vfx_25_82", new Vector3(-0.3f, -0.1f, 0), LayerUtils.UITop, null, 1, 0.4f, false, true);//武器强化
        }
    }

    /// <summary>
    /// 武器切换按钮
    /// </summary>
    /// <param name="go"></param>
    void OnClick_ChangeBtn(GameObject go)
    {
        // The parameter holds weapon id 1–6. Only the matching button's highlight stays on, and
        // the stats area is shown.
        m_selectShowIndex = Convert.ToInt32(UIEventListener.Get(go).parameter);
        UpdateInfo(WeaponImproveManager.Instance.GetWeaponInfoById(m_selectShowIndex));
        for (int i = 1; i <= listGoItemSelected.Count; i++)
        {
            listGoItemSelected[i - 1].SetActive(i == m_selectShowIndex);
        }
        changeInfo(true);           //基本信息 跟 模型展示 区域进行替换
    }

    void OnClick_Drag(GameObject go)
    {
        changeInfo(false);
    }

    void changeInfo(bool bol)
    {
        // false shows the skill/model area and hides the stats area; true does the reverse.
        if(bol == false)
        {
            m_contantAinfo.gameObject.SetActive(false);
            m_contantBinfo.gameObject.SetActive(true);
        }
        else
        {
            m_contantAinfo.gameObject.SetActive(true);
            m_contantBinfo.gameObject.SetActive(false);
        }
    }

    #endregion
    #region 武器提升 ShenQi active

    /// <summary>
    /// Throttle for the previous and next buttons: after a processed click, further clicks are
    /// ignored for 0.3 seconds.
    /// </summary>
    float m_clickInitTime = 0f;
    float m_clickWaitTime = 0.3f;
    #endregion
    #region 选择武器


    /// <summary>
    /// Id of the selected weapon, starting at 1 and set from the clicked button's parameter.
    /// </summary>
    protected int m_selectShowIndex = 1;
    #endregion

    #region 弱化没用 代码

    private enum WIPState
    {
        WIPS_QL,
        WIPS_JX,
        WIPX_Count,
    }
    #endregion
}
