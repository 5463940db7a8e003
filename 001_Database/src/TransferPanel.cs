/*
 * Builds the career-advancement screen, in which the player picks a next-stage career, previews
 * its model and skills, and asks the server to switch careers. OnUIResLoaded reads the current
 * career and fetches its next-stage careers, closing at once if there are none. Otherwise it takes
 * over the 3D camera, builds the career and skill turntables, fills the info page and wires the
 * input handlers. Drag and press handlers only set flags and accumulate angles; OnUpdate reads
 * them each frame to snap the career turntable, scroll the skill turntable's circular list and
 * count down model animations. A change of the selected career is passed through
 * m_curSelectCareerID and the m_careerChanged flag, which OnUpdate turns into a refresh by
 * SetCareeInfo. Camera, HUD, sound and effect state taken over during loading is given back in
 * OnPreDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using PelnoTra;
using Database;
using Locale;
using Network;
using PelroTo;
using Network.Messages;

public class TransferPanel : UIScene
{
    /// <summary>
    /// Appended to the numeric career ID to name the model's entry clip; career 201 plays
    /// "201born".
    /// </summary>
    private const string PlayerInAnim = "born";
    private const string PlayerOutAnim = "run";
    private const string PlayerIdleAnim = "idle";
    /// <summary>
    /// The skill turntable can only spin when a career has more than this many skills; it is also
    /// the starting gap between the head and tail indexes of the circular list.
    /// </summary>
    private const int Skill_Table_Size = 4;
    /// <summary>
    /// Angular gap between neighbouring skill slots; nine slots times 40 degrees covers the full
    /// circle.
    /// </summary>
    private const int Skill_Item_Angle = 40;
    /// <summary>
    /// Records which phase the preview model is in; m_curAnimTime holds the time left in that
    /// phase.
    /// </summary>
    private AnimState m_animState = AnimState.Idle;
    private float m_curAnimTime;
    private float m_careerTableOffsetAngle_Z = 16; //职业转盘初始偏移量的角度
    /// <summary>
    /// Angular gap between neighbouring careers on the career turntable; career i sits at i times
    /// this angle, so with -36 the third career (i = 2) sits at -72 degrees.
    /// </summary>
    private float m_angel = -36f;
    /// <summary>
    /// Channel of the transfer speech now playing, or -1 when none; it is stopped before a new one
    /// starts and again on destroy.
    /// </summary>
    private int m_soundId = -1;
    private Transform m_cameraTrans;
    private Transform m_Transfer;
    private Transform m_succeed;
    /// <summary>
    /// Drag band (-1, 0 or 1) from the previous UpdateSkillData call, compared against the new band
    /// to count how many slots to scroll.
    /// </summary>
    private int prestate;

    private enum AnimState
    {
        In,
        Idle,
        Skill,
        Out,
    }

    /// <summary>
    /// Reuses an existing TransferPanel if the UI manager still holds one and just reactivates it;
    /// otherwise it opens a new scene from the prefab path.
    /// </summary>
    public static TransferPanel Open()
    {
        TransferPanel sceneClient =
            UIManager.Instance.FindUISceneByType<TransferPanel>(false);
        if (sceneClient == null)
        {
            sceneClient = UIManager.Instance.OpenScene<TransferPanel>(
                "UI/Panel/TransferPanel/TransferPanel", true, true);
        }
        else
        {
            sceneClient.gameObject.SetActive(true);
        }

        return sceneClient;
    }

    /// <summary>
    /// Does nothing if no TransferPanel is open.
    /// </summary>
    public static void Close()
    {
        TransferPanel character =
            UIManager.Instance.FindUISceneByType<TransferPanel>(false);
        if (character != null)
        {
            UIManager.Instance.CloseScene(character, true);
        }
    }


    public override UISceneType sceneType
    {
        get { return UISceneType.MainMenu; }
    }

    /// <summary>
    /// Position, rotation and scale of the UI 3D camera, saved by InitCameraSet and written back by
    /// ResetSceneAnd3DCamera.
    /// </summary>
    private Vector3 prePos = Vector3.zero;
    private Vector3 preRotation = Vector3.zero;
    private Vector3 preScale = Vector3.one;

    /// <summary>
    /// Scene camera poses indexed by the value of Cfgplayer_desc.CalculateFirstCareer; index 0
    /// gives the origin, so only indexes 0 to 3 are valid here.
    /// </summary>
    private Vector3[] cameraPos = new Vector3[]
    {
        Vector3.zero,
        new Vector3(189619.9f, 14211.09f, 118003.2f),
        new Vector3(190376.4f, 12963.09f, 115488f),
        new Vector3(190556.9f, 13669.65f, 120579.8f),
    };

    private Vector3[] cameraAngle = new Vector3[]
    {
        Vector3.zero,
        new Vector3(15f, 90, 0),
        new Vector3(2.7f, 0f, 0f),
        new Vector3(6.6f, 180f, 2.56f),
    };

    /// <summary>
    /// The mask hide flag and the full camera are set before the base load; OnPreDestroy clears and
    /// closes them again.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        UIMask.forceHide = true;
        UIManager.Instance.OpenCamera(Common.CameraType.FullCamera);
        base.OnUIResLoaded();

        // The current career decides which next-stage careers are offered and which camera pose is
        // used.
        int curCareerId = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);

        List<int> nextCareerIds = Cfgplayer_desc.GetNextStageCareers(curCareerId);
        // With no next stage, a prompt is shown and the panel closes before any turntable or
        // camera is set up.
        if (nextCareerIds == null || nextCareerIds.Count == 0)
        {
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, "已经最高阶了，敬请期待下一职阶开放", null, null);
            Close();
            return;
        }

        // Each candidate career's transfer music is prepared now, so LoadModle can play it later
        // with PlaySpeech.
        nextCareerIds.ForEach((id) =>
        {
            Cfgplayer_desc data = Cfgplayer_desc.Get(id);
            SoundSystem.Instance.PrepareSound(data.transfer_music);
        });

        // The selection view starts visible and the success view hidden; ShowSucceed swaps them
        // later.
        m_Transfer = rootTransform.Find("Trans");
        m_succeed = rootTransform.Find("Succeed");
        m_Transfer.gameObject.SetActive(true);
        m_succeed.gameObject.SetActive(false);

        m_modelParent = rootTransform.Find("Model").gameObject;

        m_careerDesc = m_Transfer.Find("CareerDesc");
        m_showSkill = m_Transfer.Find("ShowSkill");
        m_skillDesc = m_Transfer.Find("ShowSkill/SkillDesc");
        m_pageState = PageState.ShowCareerInfo;
        m_careerDesc.gameObject.SetActive(true);
        m_showSkill.gameObject.SetActive(false);
        m_curShowSkillVFXIDs = new List<uint>();

        // The camera is only taken over when the base scene is not hidden; OnRemoveFormList sets
        // it up later if it was skipped here.
        if (!hasHide)
        {
            InitCameraSet(Cfgplayer_desc.CalculateFirstCareer(curCareerId));
        }

        // InitCareerTurnTable must run before SetCareeInfo, because it picks the first career into
        // m_curSelectCareerID; InitEvent must come after both turntables, because it hooks
        // listeners onto m_careerList and m_skillList.
        InitCareerTurnTable(nextCareerIds);
        InitSkillTurntable();
        SetCareeInfo();
        InitEvent();

        // The HUD stays shut down while this panel exists; OnPreDestroy calls ShutDown(false).
        Singleton<HUDSys.HUDManager>.Instance.ShutDown(true);
    }

    /// <summary>
    /// If this panel still holds the camera, the main scene camera and the saved UI camera pose are
    /// restored here.
    /// </summary>
    public override void OnInsertToList()
    {
        base.OnInsertToList();

        if (m_cameraHasSet)
        {
            ResetSceneAnd3DCamera();
        }
    }

    /// <summary>
    /// If the camera was given back earlier, it is taken over again and the model of the selected
    /// career is reloaded.
    /// </summary>
    public override void OnRemoveFormList()
    {
        base.OnRemoveFormList();
        if (!m_cameraHasSet)
        {
            PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;
            int curCareerId = props.GetBaseProp<int>(RolebaseAttribute.Career);
            InitCameraSet(Cfgplayer_desc.CalculateFirstCareer(curCareerId));
            Cfgplayer_desc cfg = Cfgplayer_desc.Get(m_curSelectCareerID);
            StartCoroutine(LoadModle(cfg));
        }
    }


    Transform m_careerList;			     //职业转盘
    Transform m_careerToggleClone;       //职业转盘副本
    List<Transform> m_careers;           //所有可选职业
    float m_normalDistance;              //拉动转盘到顶部图标距离正负中心点的距离
    float m_maxAngle;                    //职业转盘拉动到最大的角度

    /// <summary>
    /// Places one copy of the hidden "Career" template per candidate, all at the template's
    /// distance from the centre and spaced by m_angel. Each copy is named by its career ID so
    /// GetCareerToggle and CalculatePosition can map a transform back to its career.
    /// </summary>
    private void InitCareerTurnTable(List<int> careerIDs)
    {
        Transform offset = m_Transfer.Find("CareerTurntable/offset");
        m_careerList = offset.Find("CareerList");
        _LoadTexture(offset.Find("BG").GetComponent<UITexture>(), "Textures/UI/Base_Bg_44");
        Transform rune = m_careerList.Find("Rune");
        _LoadTexture(rune.GetComponent<UITexture>(), "Textures/UI/Base_Bg_45");
        m_careerToggleClone = m_careerList.Find("Career");
        // The template's distance from the turntable centre becomes the radius used for every
        // career icon.
        m_normalDistance = m_careerToggleClone.localPosition.magnitude;
        m_careers = new List<Transform>();

        // Every icon starts from this point on the positive x axis and is rotated about z into
        // place.
        Vector3 direction = new Vector3(1, 0, 0) * m_normalDistance;
        for (int i = 0; i < careerIDs.Count; i++)
        {
            GameObject career = UnityEngine.Object.Instantiate(m_careerToggleClone.gameObject);
            career.SetActive(true);
            career.transform.name = careerIDs[i].ToString();

            // Career i is rotated by m_angel times i; with -36 the second icon (i = 1) sits at -36
            // degrees.
            Quaternion quaternion = Quaternion.Euler(0, 0, m_angel * i);
            var matrix = Matrix4x4.TRS(Vector3.zero, quaternion, Vector3.one);
            career.transform.parent = m_careerList;
            Common.UnityUtils.Reset(career.transform);
            career.transform.localPosition = matrix.MultiplyPoint(direction);
            career.transform.Find("Icon").GetComponent<UISprite>().spriteName = PlayerCareer.GetCareerIcon(careerIDs[i], true);

            // Each icon handles clicks itself and also passes drag and press on to the turntable,
            // so dragging that starts on an icon still turns the wheel.
            UIEventListener listener = UIEventListener.Get(career);
            listener.onClick = OnClick_ChangeCareer;
            listener.onDrag += OnDragCareerTurntable;
            listener.onPress += OnCareerTurntablePress;

            m_careers.Add(career.transform);
        }
        m_maxAngle = Mathf.Abs(m_angel * m_careers.Count);
        // The whole wheel is turned by the start offset, which is the snap angle that
        // CalculatePosition later restores.
        m_careerList.Rotate(0, 0, m_careerTableOffsetAngle_Z);

        m_careers[0].localPosition = m_careers[0].localPosition.normalized * m_careers[0].localPosition.magnitude;
        m_careers[0].localScale = Vector3.one;
        // The first candidate is the initial selection; SetCareeInfo then shows it.
        m_curSelectCareerID = int.Parse(m_careers[0].name);
        m_careerChanged = true;
    }

    /// <summary>
    /// Fills the skill wheel with nine slots, the template "Skill" named "0" plus eight copies,
    /// each 40 degrees further round. Slot transforms are reused for every career; SetSkillInfo and
    /// SetSkillIcon only swap their icons and click parameters.
    /// </summary>
    private void InitSkillTurntable()
    {
        _LoadTexture(m_Transfer.Find("ShowSkill/SkillTurntable/BG").GetComponent<UITexture>(), "Textures/UI/Base_Bg_46");
        m_skillList = m_Transfer.Find("ShowSkill/SkillTurntable/SkillList");
        _LoadTexture(m_skillList.GetComponent<UITexture>(), "Textures/UI/Transfer_skill_turntable_1");
        GameObject skill = m_skillList.Find("Skill").gameObject;
        skill.transform.name = "0";
        m_skills = new List<Transform>();
        m_skills.Add(skill.transform);

        // The template's local position is rotated to place each copy, so every slot keeps the
        // template's radius.
        Vector3 position = skill.transform.localPosition;
        for (int i = 1; i < 9; i++)
        {
            GameObject item = UnityEngine.Object.Instantiate(skill);
            item.transform.parent = m_skillList;
            Common.UnityUtils.Reset(item.transform);
            var matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, Skill_Item_Angle * i), Vector3.one);
            item.transform.localPosition = matrix.MultiplyPoint(position);
            // A world rotation of zero keeps each icon upright whatever the wheel's angle.
            item.transform.eulerAngles = Vector3.zero;
            m_skills.Add(item.transform);
        }
    }

    /// <summary>
    /// Listeners are added with +=, so calling this a second time would register every handler
    /// twice.
    /// </summary>
    private void InitEvent()
    {
        UIEventListener.Get(m_Transfer.Find("TopLeft/Back").gameObject).onClick += OnClick_Back;

        UIEventListener careerListener = UIEventListener.Get(m_careerList.gameObject);
        careerListener.onDrag += OnDragCareerTurntable;
        careerListener.onPress += OnCareerTurntablePress;

        UIEventListener skillListener = UIEventListener.Get(m_skillList.gameObject);
        skillListener.onDrag += OnDragSkillTurntable;
        skillListener.onPress += OnSkillTurntablePress;

        UIEventListener.Get(m_careerDesc.Find("Right/ShowSkill").gameObject).onClick += OnClick_ShowSkillInfo;
        UIEventListener.Get(m_careerDesc.Find("Right/Transfer").gameObject).onClick += OnClick_Transfer;
        UIEventListener.Get(m_skillDesc.Find("Transfer").gameObject).onClick += OnClick_Transfer;
    }

    int m_curSelectCareerID;                                                            //当前选择的职业
    public int curSelectedCareer { get { return m_curSelectCareerID; } }

    bool m_careerChanged;                                                               //职业是否改变  
    /// <summary>
    /// Finds the child of the career list whose name is the career ID, as set in
    /// InitCareerTurnTable; it returns null when no child has that name.
    /// </summary>
    UIToggle GetCareerToggle(int career)                                                //根据职业ID获取职业toggle
    {
        string careerWithString = career.ToString();
        Transform temp = null;
        for (int i = 0; i < m_careerList.childCount; i++)
        {
            temp = m_careerList.GetChild(i);
            if (temp.name.Equals(careerWithString))
            {
                return temp.GetComponent<UIToggle>();
            }
        }
        return null;
    }

    Transform m_showSkill;                                                              //技能界面        
    Transform m_skillDesc;                                                              //技能描述界面
    Transform m_skillList;                                                              //技能列表
    List<Transform> m_skills;                                                           //技能
    List<SkillProtoShow> m_skillData;                                                   //技能数据           

    bool isSkillTableCanTurn;                                                           //技能转盘是否可旋转
    int m_curClickSkillIndex;                                                           //点击的技能ID，只有在技能不可拖动状态才会用到
    bool isSkillDrag;                                                                   //技能转盘是否被拖动
    float m_skillDragDir;                                                               //技能转盘拖动方向
    int m_skillTableHeadIndex;															//技能转盘采用循环列表机制，此变量记录列表表头索引
    int m_skillTableEndIndex;                                                           //技能转盘采用循环列表机制，此变量记录列表表尾索引
    int m_skillDataHeadIndex;                                                           //技能数据列表表头索引
    int m_skillDataEndIndex;                                                            //技能数据列表表尾索引

    private GameObject m_modelParent;                                                   //实例化的模型根结点
    private PlayerSkinUI m_showModel;                                                   //实例化的模型
    List<uint> m_curShowSkillVFXIDs;

    #region 切换职业
    Transform m_careerDesc;
    /// <summary>
    /// 设置职业信息
    /// </summary>
    private void SetCareeInfo()
    {
        // Clearing the flag first stops OnUpdate from calling this again next frame. It then
        // refreshes whichever page is showing, stops the previous career's speech and reloads the
        // preview model.
        m_careerChanged = false;
        UIToggle toggle = GetCareerToggle(m_curSelectCareerID);
        if (toggle != null)
        {
            toggle.SetValue(true);
        }
        Cfgplayer_desc cfg = Cfgplayer_desc.Get(m_curSelectCareerID);
        // Only the visible page is filled; the other is filled when the player switches to it.
        if (m_pageState == PageState.ShowCareerInfo)
        {
            SetDescInfo(cfg);
        }
        else if (m_pageState == PageState.ShowSkillInfo)
        {
            SetSkillInfo(cfg);
        }

        // The old speech channel must be stopped before LoadModle starts the new career's speech
        // and stores its channel.
        if (m_soundId != -1)
        {
            SoundSystem.Instance.StopChannel(m_soundId);
            m_soundId = -1;
        }

        StartCoroutine(LoadModle(cfg));
    }

    /// <summary>
    /// Fills the career page. Each requirement is coloured green when met and red when not, using
    /// NGUI colour tags closed by "[-]".
    /// </summary>
    private void SetDescInfo(Cfgplayer_desc pData)
    {
        string green = "[6bca4e]";
        string red = "[db543b]";

        //职业名
        m_careerDesc.Find("Bottom/CareerName").GetComponent<UILabel>().text = pData.name;
        //描述
        RolePropertyComponent props = PelnoTra.LPersistentData.props;
        int race = props.GetBaseProp<int>(RolebaseAttribute.Race);
        m_careerDesc.Find("Right/DescBG/Desc").GetComponent<UILabel>().text = pData.GetCareerDesc(race);
        //武器图标
        m_careerDesc.Find("Right/Title/Text").GetComponent<UILabel>().text = Singleton<TextManager>.Instance.GetWeaponTextByType(pData.weapon);
        //条件
        Transform cur = m_careerDesc.Find("Right/Condition/List");
        string str = string.Empty;

        int curLevel = props.GetBaseProp<int>(RolebaseAttribute.Level);
        // A level limit of 30 with the player at level 25 gives the red-tagged text for 30.
        string level = (pData.level_limit <= curLevel) ? green : red;
        level += pData.level_limit + "[-]";
        cur.Find("Power").gameObject.SetActive(false);
        cur.Find("Task").gameObject.SetActive(false);
        ulong curZhanLi = props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce);
        string zhanli = ((ulong)pData.zhanli_limit <= curZhanLi) ? green : red;
        zhanli += pData.zhanli_limit + "[-]";
        str = string.Format(TextManager.GetText_S(TextDef.transfer_limit), level, zhanli);
        // The formatted requirement text is split on either an ASCII or a full-width comma; piece
        // 0 is the level line and piece 1 the force line.
        string[] limits = str.Split(new char[] { ',', '，' });
        cur.Find("Level").GetComponent<UILabel>().text = limits[0];

        // The force row is only shown when the career has a force limit, and the task row only
        // when it names a task whose config exists.
        if (pData.zhanli_limit > 0)
        {
            cur.Find("Power").gameObject.SetActive(true);
            cur.Find("Power").GetComponent<UILabel>().text = limits[1];
        }
        if (pData.task_need > 0)
        {
            Cfgtask task = Cfgtask.Get(pData.task_need);
            if (task != null)
            {
                string name = Singleton<TaskManager>.Instance.QueryTaskState(pData.task_need) == TaskSys.eTaskState.Completed ? green : red;
                name += task.name + "[-]";
                
                str = string.Format(TextManager.GetText_S(TextDef.transfer_task_limit), name);
                
                cur.Find("Task").gameObject.SetActive(true);
                cur.Find("Task").GetComponent<UILabel>().text = str;
            }
        }
        // The grid is repositioned after the rows are switched on or off, so hidden rows leave no
        // gaps.
        UIGrid grid = cur.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
        //信息
        cur = m_careerDesc.Find("Right/Info");
        string label = "Item{0}/Progress";
        // One progress bar per show_para entry, found by path "Item0/Progress", "Item1/Progress"
        // and so on.
        for (int i = 0; i < pData.show_para.Length; i++)
        {
            string path = string.Format(label, i);
            cur.Find(path).GetComponent<UIProgressBar>().value = pData.show_para[i];
        }
        //按钮
        m_careerDesc.Find("Right/Transfer/Text").GetComponent<UILabel>().text =
            TextManager.GetText_S(TextDef.transfer_To) + pData.name;
        m_skillDesc.Find("Transfer/Text").GetComponent<UILabel>().text =
            TextManager.GetText_S(TextDef.transfer_To) + pData.name;
        
        // Each refresh fades the career page in from 0.1 alpha to full.
        TweenAlpha alpha = m_careerDesc.GetComponent<TweenAlpha>();
        alpha.from = 0.1f;
        alpha.to = 1;
        alpha.Play(true);
    }

    /// <summary>
    /// 加载转职模型
    /// </summary>
    /// <param name="pData"></param>
    /// <returns></returns>
    private IEnumerator LoadModle(Cfgplayer_desc pData)
    {
        // Runs as a coroutine; any previous model is destroyed only after the coroutine has
        // yielded once, and m_showModel is cleared either way.
        if (m_showModel != null)
        {
            yield return new WaitForSeconds(0.0f); // important!
            m_showModel.Destroy();
        }
        m_showModel = null;
        RolePropertyComponent props = PelnoTra.LPersistentData.props;

        int roleRace = props.GetBaseProp<int>(RolebaseAttribute.Race);
        int roleCareer = pData.id;
        int roleSex = props.GetBaseProp<int>(RolebaseAttribute.Sex);
        int roleHead = props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
        int armorID = 0;
        int weaponID = 0;
        // A Breastplate entry picks the armour and a Weapon entry the weapon; a later entry of the
        // same type replaces an earlier one, IDs with no equipment config are skipped, and a
        // missing type stays 0.
        for (int i = 0; i < pData.showEquips.Length; i++)
        {
            int equipID = pData.showEquips[i];
            Database.Cfgequipment cfg = Database.Cfgequipment.GetFromDict(equipID);
            if (cfg == null)
            {
                continue;
            }
            switch ((EquipmentDefine.EquipmentType)cfg.Type)
            {
                case EquipmentDefine.EquipmentType.Breastplate:
                    armorID = equipID;
                    break;
                case EquipmentDefine.EquipmentType.Weapon:
                    weaponID = equipID;
                    break;
            }
        }

        // The entry clip is the career ID followed by "born".
        string act = roleCareer.ToString() + PlayerInAnim;

        m_showModel = new PlayerSkinUI(roleRace, roleSex, roleCareer, roleHead, weaponID, armorID, pData.WingLevel, LayerUtils.UIRole, act);
        m_showModel.SetModelParent(m_modelParent, m_modelParent, new Vector3(0, 180, 0), 300);
        m_showModel.canDrag = false;

        m_animState = AnimState.In;
        // The timer is set to the entry clip's length; OnUpdate counts it down and then switches
        // the model to idle.
        m_curAnimTime = m_showModel.skin.GetClipLength(act, SkinComponentsType.Count);

        // The speech channel is kept so SetCareeInfo and OnPreDestroy can stop it.
        m_soundId = SoundSystem.Instance.PlaySpeech(pData.transfer_music);
    }
    #endregion

    #region 技能描述
    //技能界面的职业信息不用重新显示，因此在切换职业时会强制传入为空
    private void SetSkillInfo(Cfgplayer_desc pData = null)
    {
        // When this is called from OnClick_ShowSkillInfo no config is passed, so the button label
        // keeps what SetDescInfo wrote.
        if (pData != null)
        {
            m_skillDesc.Find("Transfer/Text").GetComponent<UILabel>().text =
                TextManager.GetText_S(TextDef.transfer_To) + pData.name;
        }
        ///获取数据的先后顺序不能变：1、先获取数据看是否满足转盘条件；2、设置技能转盘的角度；3、设置转盘数据
        m_skillData = Singleton<SkillPanelLogic>.Instance.GetSkillProtoShowByCareer(m_curSelectCareerID);

        // A career with no skill data closes the whole panel.
        if (m_skillData == null)
        {
            Close();
            return;
        }

        // The wheel starts from zero rotation for every career, so an old scroll position does not
        // carry over.
        m_skillList.eulerAngles = new Vector3(0, 0, 0);
        // Up to four skills are shown still, with the wheel turned 20 degrees; with five or more
        // it can be dragged.
        isSkillTableCanTurn = m_skillData.Count > Skill_Table_Size;
        if (!isSkillTableCanTurn)
        {
            m_skillList.Rotate(0, 0, 20);
        }

        // At most nine slots are filled; with more skills the rest appear through scrolling.
        int fillCount = m_skillData.Count < m_skills.Count ? m_skillData.Count : m_skills.Count;
        for (int i = 0; i < fillCount; i++)
        {
            UISprite sprite = m_skills[i].Find("Icon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Skill, sprite, m_skillData[i].m_skillIcon.ToString());
            UIEventListener listener = UIEventListener.Get(m_skills[i].gameObject);
            m_skills[i].eulerAngles = Vector3.zero;
            // Removing the handler before adding it keeps exactly one OnClick_PlaySkill per slot,
            // however often the slot is refilled.
            listener.onClick = (UIEventListener.VoidDelegate)Delegate.Remove(listener.onClick, new UIEventListener.VoidDelegate(OnClick_PlaySkill));
            listener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(OnClick_PlaySkill));
            listener.parameter = i;
        }

        // For a scrolling wheel both circular lists start at head 0 and tail 4, the same slot and
        // data positions.
        if (isSkillTableCanTurn)
        {
            for (int i = 0; i < m_skills.Count; i++)
            {
                if (i >= m_skillData.Count)
                {
                    break;
                }
                SetSkillIcon(i, i);
            }
            m_skillDataHeadIndex = 0;
            m_skillTableHeadIndex = 0;
            m_skillDataEndIndex = Skill_Table_Size;
            m_skillTableEndIndex = Skill_Table_Size;
        }

        // The first skill is selected and its text shown only when the skill page is visible.
        m_curClickSkillIndex = 0;
        if (m_pageState == PageState.ShowSkillInfo)
        {
            m_skills[m_curClickSkillIndex].GetComponent<UIToggle>().SetValue(true);
            UpdateSkillInfo(m_skillData[m_curClickSkillIndex]);
        }
    }

    //setSKillIcon的额外增加函数，减少转动时重复创建临时变量带来的不稳定性
    private void SetSkillIcon(int tableIndex,int dataIndex)
    {
        // Points slot tableIndex at skill dataIndex: its icon, a single click handler, and a click
        // parameter holding the data index that OnClick_PlaySkill reads.
        UISprite sprite = m_skills[tableIndex].Find("Icon").GetComponent<UISprite>();
        UIResourPath.SetAllIcon(ResourceType.Skill, sprite, m_skillData[dataIndex].m_skillIcon);
        UIEventListener listener = UIEventListener.Get(m_skills[tableIndex].gameObject);
        listener.onClick = (UIEventListener.VoidDelegate)Delegate.Remove(listener.onClick, new UIEventListener.VoidDelegate(OnClick_PlaySkill));
        listener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(OnClick_PlaySkill));
        listener.parameter = dataIndex;
    }
    #endregion

    #region 工具函数
    /// <summary>
    /// True while this panel holds the scene camera and has changed the UI 3D camera; it decides
    /// whether the insert, remove and destroy hooks need to restore or take over.
    /// </summary>
    private bool m_cameraHasSet = false;

    /// <summary>
    /// Copies the main camera's settings onto the panel's own camera but keeps its own culling
    /// mask. It then closes the main scene camera, moves the panel camera to the pose for
    /// careerFirst and saves the UI 3D camera's pose before moving it.
    /// </summary>
    private void InitCameraSet(int careerFirst)
    {
        var mainScenePtr = WorldState.activeScene;
        var bpScene = CameraControl.Instance;
        m_cameraTrans = rootTransform.Find("OwnerCamera");
        var curCamera = m_cameraTrans.GetComponent<Camera>();
        // The mask is saved because CopyFrom overwrites it with the main camera's mask.
        int curMask = curCamera.cullingMask;
        curCamera.CopyFrom(bpScene.transMainCamera.GetComponent<Camera>());
        mainScenePtr.CloseMainCanera();
        Common.UnityUtils.Reset(m_cameraTrans);
        m_cameraTrans.localPosition = cameraPos[careerFirst];
        m_cameraTrans.eulerAngles = cameraAngle[careerFirst];
        curCamera.cullingMask = curMask;

        // The pose is saved before SetCameraPRS changes it, so ResetSceneAnd3DCamera can restore
        // it.
        Transform t = UIManager.Instance.Camera3D.transform;
        prePos = t.localPosition;
        preRotation = t.localEulerAngles;
        preScale = t.localScale;

        UIManager.Instance.SetCameraPRS(
            Common.CameraType.FullCamera,
            new Vector3(0, 512f, -3000f),
            new Vector3(10f, 0f, 0f),
            Vector3.one);

        m_cameraHasSet = true;            
    }

    /// <summary>
    /// Undoes InitCameraSet by reopening the main scene camera and writing the saved pose back.
    /// Both managers are null-checked, since this can also run during teardown.
    /// </summary>
    private void ResetSceneAnd3DCamera()
    {
        var mainScenePtr = WorldState.activeScene;
        if (mainScenePtr != null)
        {
            mainScenePtr.OpenMainCanera();
        }

        if(UIManager.Instance != null)
            UIManager.Instance.SetCameraPRS(
                Common.CameraType.FullCamera, 
                prePos,
                preRotation,
                preScale);

        m_cameraHasSet = false;
    }

    /// <summary>
    /// 加载纹理
    /// </summary>
    /// <param name="bgTexture"></param>
    /// <param name="path"></param>
    private void _LoadTexture(UITexture bgTexture, string path)
    {
        // The callback runs when loading finishes. A widget destroyed in the meantime compares
        // equal to null under Unity's rules, so the texture is unloaded instead of assigned.
        TextureLoader.AsyncLoadTexture(path, (retObject) =>
        {
            Texture2D texture = retObject as Texture2D;
            // Assigned textures are added to m_dynaUsedTextures.
            if (bgTexture != null && texture != null)
            {
                bgTexture.mainTexture = texture;
                m_dynaUsedTextures.Add(texture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        }, 0);
    }

    private void UpdateSkillInfo(SkillProtoShow data)
    {
        m_skillDesc.Find("SkillName").GetComponent<UILabel>().text = data.m_skillName;
        m_skillDesc.Find("Type/Value").GetComponent<UILabel>().text = data.m_skillShortDesc;
        m_skillDesc.Find("Desc/Value").GetComponent<UILabel>().text = data.m_skillDesc;
    }

    /// <summary>
    /// Runs every frame. A positive m_curAnimTime means an entry or skill clip is playing; when it
    /// reaches zero the model turns to 150 degrees and can be dragged, and after that the model
    /// gets its own Update each frame.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_curAnimTime >= 0)
        {
            m_curAnimTime -= Time.deltaTime;
            if (m_curAnimTime <= 0)
            {
                m_animState = AnimState.Idle;
                m_showModel.skin.root.localEulerAngles = new Vector3(0, 150, 0);
                m_showModel.canDrag = true;
            }
        }
        else if(m_showModel != null)
        {
            m_showModel.Update();
        }
        if (m_showModel != null)
        {
            m_showModel.UpdateSkinAnimEvent();
        }

        // A selection made in CalculatePosition in one frame is shown on the next one.
        if (m_careerChanged)
        {
            SetCareeInfo();
        }

        // The career wheel is recomputed while it is held and after release until it snaps.
        if (isCareerDrag || isCareerReset)
        {
            CalculatePosition();
        }

        // The skill list only scrolls while the wheel is pressed.
        if (isSkillDrag)
        {
            UpdateSkillData();
            UpdateSkillIconAngle();
        }
    }
    #endregion

    #region 职业的拖动
    /// <summary>
    /// Set by press and release; the reset flag stays on after release until CalculatePosition
    /// snaps the wheel.
    /// </summary>
    bool isCareerDrag;
    bool isCareerReset;
    /// <summary>
    /// Sign of the accumulated drag, used only to choose which way an overturned wheel rolls back.
    /// </summary>
    float m_careerDragDir;

    /// <summary>
    /// Works out which career faces the pointer from the wheel's z angle and, once the wheel is
    /// released, snaps it to that career and selects it.
    /// </summary>
    private void CalculatePosition()
    {
        // Whole steps of 36 degrees give the index; a wheel turned to 88 degrees gives 88 / -36 =
        // -2, so index 2. The remainder, 88 % -36, is 16, the start offset.
        int index = Mathf.Abs((int)m_careerList.localEulerAngles.z / (int)m_angel);
        float curAngle = (int)m_careerList.localEulerAngles.z % m_angel;
        //限制继续往正上方转动
        if (index >= m_careers.Count)
        {
            // A wheel turned past the last career does nothing while still held. After release it
            // rolls back 5 degrees per frame against the drag direction, and the reset flag stays
            // on until the index is back in range.
            if (!isCareerReset)
            {
                return;
            }
            if (m_careerDragDir > 0)
            {
                m_careerList.Rotate(0, 0, -5);
            }
            else if (m_careerDragDir < 0)
            {
                m_careerList.Rotate(0, 0, 5);
            }
            return;
        }
        //手松开的瞬间回转至标准位置
        if (!isCareerDrag)
        {
            // On release the wheel jumps to the exact angle for index; index 2 gives 36 * 2 + 16 =
            // 88 degrees.
            m_careerList.localEulerAngles = new Vector3(0, 0, -m_angel * index + m_careerTableOffsetAngle_Z);
            curAngle = m_careerTableOffsetAngle_Z;
            isCareerReset = false;
            m_careerDragDir = 0;
        }

        // The chosen icon is set to unit scale and pulled back onto the wheel's radius.
        if (curAngle <= m_careerTableOffsetAngle_Z)
        {
            m_careers[index].localScale = Vector3.one;
            m_careers[index].localPosition = m_careers[index].localPosition.normalized * m_normalDistance;
        }
        else if (curAngle <= (m_careerTableOffsetAngle_Z * 2))
        {
            m_careers[index].localScale = Vector3.one;
            m_careers[index].localPosition = m_careers[index].localPosition.normalized * m_normalDistance;
        }
        //当转盘已经回转完成时，对职业状态进行设置【缩放、顺序、转换为相对位置】
        if (!isCareerDrag)
        {
            // After snapping, every other icon is also reset to unit scale on the standard radius.
            for (int i = 0; i < m_careers.Count; i++)
            {
                if (i != index)
                {
                    m_careers[i].localScale = Vector3.one;
                    m_careers[i].localPosition = m_careers[i].localPosition.normalized * m_normalDistance;
                }
            }
            // Icon names are career IDs; a different career only raises m_careerChanged, and
            // OnUpdate then calls SetCareeInfo.
            int temp = int.Parse(m_careers[index].name);
            if (temp != m_curSelectCareerID)
            {
                m_curSelectCareerID = temp;
                m_careerChanged = true;
            }
        }
    }
#endregion

    #region 技能的拖动

    /// <summary>
    /// Turns accumulated drag degrees into scroll steps for the circular list of nine slots over
    /// m_skillData. Moving forward advances all four head and tail indexes, wrapping data indexes
    /// at the skill count and slot indexes at nine, and refills the new tail slot. Moving back
    /// walks them the other way and refills the new head slot.
    /// </summary>
    private void UpdateSkillData()
    {
        int dragState = 0;  //1:左  -1:右 0:不变
        int stepCount = 0;//拖动了几格
        // m_skillDragDir builds up drag degrees. Whole 40° steps past -60 or past +40 are turned
        // into extra steps in stepCount. The remainder is kept in (-60,-20] or [0,40]. Example: -105
        // gives (-85)/40, so stepCount = 2, and (-85 % 40) - 20 = -25.
        if (m_skillDragDir < -(Skill_Item_Angle+20))
        {
            stepCount = (int)-((m_skillDragDir + 20) / Skill_Item_Angle);
            m_skillDragDir = ((m_skillDragDir + 20) % Skill_Item_Angle) - 20f;
        }
        else if (m_skillDragDir > Skill_Item_Angle)
        {
            stepCount = (int)((m_skillDragDir) / Skill_Item_Angle);
            m_skillDragDir %= Skill_Item_Angle;
        }
        // The remainder falls into one of three bands: below -20 is -1, -20 to 0 is 0, above 0 is
        // 1.
        if (m_skillDragDir < -20f)
        {
            dragState = -1;
        }
        else if (m_skillDragDir <= 0)
        {
            dragState = 0;
        }
        else
        {
            dragState = 1;
        }
        // Example: prestate 0 and a remainder of -25 give band -1, so one step forward. Data head
        // 0 becomes 1 and tail 4 becomes 5, slot head 0 becomes 1 and tail 4 becomes 5, and slot 5
        // gets skill 5's icon. With six skills a data tail of 5 wraps to 0.
        if (dragState < prestate|| dragState==-1 )
        {
            stepCount += prestate - dragState;
            for (int i = 0; i < stepCount; i++)
            {
                m_skillDataHeadIndex++;
                if (m_skillDataHeadIndex >= m_skillData.Count)
                {
                    m_skillDataHeadIndex = 0;
                }

                m_skillDataEndIndex++;
                if (m_skillDataEndIndex >= m_skillData.Count)
                {
                    m_skillDataEndIndex = 0;
                }

                m_skillTableHeadIndex++;
                if (m_skillTableHeadIndex >= m_skills.Count)
                {
                    m_skillTableHeadIndex = 0;
                }

                m_skillTableEndIndex++;
                if (m_skillTableEndIndex >= m_skills.Count)
                {
                    m_skillTableEndIndex = 0;
                }
                SetSkillIcon(m_skillTableEndIndex, m_skillDataEndIndex);
            }
        }
        else if (dragState > prestate|| dragState==1 )
        {
            // Mirrors the forward case; here the newly exposed head slot gets the head skill.
            stepCount += dragState-prestate;
            
            for (int i = 0; i < stepCount; i++)
            {
                m_skillDataHeadIndex--;
                if (m_skillDataHeadIndex < 0)
                {
                    m_skillDataHeadIndex = m_skillData.Count - 1;
                }

                m_skillDataEndIndex--;
                if (m_skillDataEndIndex < 0)
                {
                    m_skillDataEndIndex = m_skillData.Count - 1;
                }

                m_skillTableHeadIndex--;
                if (m_skillTableHeadIndex < 0)
                {
                    m_skillTableHeadIndex = m_skills.Count - 1;
                }

                m_skillTableEndIndex--;
                if (m_skillTableEndIndex < 0)
                {
                    m_skillTableEndIndex = m_skills.Count - 1;
                }
                SetSkillIcon(m_skillTableHeadIndex, m_skillDataHeadIndex);
            }
        }

        // The band is stored so the next call counts only the change from here.
        prestate = dragState;
    }

    /// <summary>
    /// Slots turn with the wheel, so their world rotation is zeroed each frame to keep the icons
    /// upright.
    /// </summary>
    private void UpdateSkillIconAngle()
    {
        for (int i = 0; i < m_skills.Count; i++)
        {
            m_skills[i].eulerAngles = Vector3.zero;
        }
    }
    #endregion

    #region 界面切换
    /// <summary>
    /// Gives back what OnUIResLoaded and InitCameraSet took over: the camera, the HUD and the mask
    /// hide flag. It also unloads the skill effects it started, destroys the preview model and
    /// stops the speech.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (m_cameraHasSet)
            ResetSceneAnd3DCamera();
		UIManager.Instance.CloseCamera(Common.CameraType.FullCamera);
        if (m_curShowSkillVFXIDs != null && Singleton<VFXManager>.Instance != null)
        { 
            for (int i = 0; i < m_curShowSkillVFXIDs.Count; i++)
            {
                Singleton<VFXManager>.Instance.Unload(m_curShowSkillVFXIDs[i]);
            }
        }
        if (m_curShowSkillVFXIDs != null)
            m_curShowSkillVFXIDs.Clear();
        if (m_showModel != null)
        {
            m_showModel.Destroy();
        }

        if (m_soundId != -1)
        {
            SoundSystem.Instance.StopChannel(m_soundId);
            m_soundId = -1;
        }
        Singleton<HUDSys.HUDManager>.Instance.ShutDown(false);
        UIMask.forceHide = false;
	}

	/// <summary>
	/// Which page is showing; SetCareeInfo and SetSkillInfo fill only the page set here.
	/// </summary>
	private enum PageState		//页面状态
	{
		ShowCareerInfo,
		ShowSkillInfo,
	}

	private PageState m_pageState;
    #endregion

    #region 事件
    /// <summary>
    /// On the career page Back closes the panel; on the skill page it returns to the career page
    /// and refreshes it.
    /// </summary>
    private void OnClick_Back(GameObject go)
	{
        if (m_pageState == PageState.ShowCareerInfo)
        {
            Close();
        }
        else if (m_pageState == PageState.ShowSkillInfo)
        {
            m_pageState = PageState.ShowCareerInfo;
            m_careerDesc.gameObject.SetActive(true);
            m_showSkill.gameObject.SetActive(false);
            SetCareeInfo();
        }
	}

	private void OnClick_ChangeCareer(GameObject go)
	{
        // Turning the wheel straight to the clicked icon's angle leaves the selection to
        // CalculatePosition, which runs on release through the icon's press handler.
        int index = m_careers.IndexOf(go.transform);
        m_careerList.localEulerAngles = new Vector3(0, 0, m_careerTableOffsetAngle_Z - m_angel * index);
	}

    private void OnDragCareerTurntable(GameObject go, Vector2 vec)
    {
        if (m_careerList != null)
        {
            // The wheel turns 0.1 degree per unit of vertical drag; the direction sum grows at a
            // tenth of that and only its sign is used.
            m_careerList.Rotate(0, 0, vec.y * 0.1f);
            m_careerDragDir += vec.y * 0.01f;
        }
    }

    /// <summary>
    /// Pressing starts a drag; releasing asks CalculatePosition to snap the wheel.
    /// </summary>
    private void OnCareerTurntablePress(GameObject go, bool ispress)
    {
        isCareerDrag = ispress;
        isCareerReset = !ispress;
    }

    /// <summary>
    /// Drag is ignored when the wheel is too short to scroll. The wheel's rotation and
    /// m_skillDragDir change by the same amount, so the degrees turned match the steps counted in
    /// UpdateSkillData.
    /// </summary>
    private void OnDragSkillTurntable(GameObject go, Vector2 vec)
    {
        if (isSkillTableCanTurn && m_skillList != null)
        {
            m_skillList.Rotate(0, 0, -vec.y * 0.5f);
            m_skillDragDir -= vec.y * 0.5f;
        }
    }

    /// <summary>
    /// While this flag is set, OnUpdate calls UpdateSkillData each frame.
    /// </summary>
    private void OnSkillTurntablePress(GameObject go, bool ispress)
    {
        isSkillDrag = ispress;
    }

    /// <summary>
    /// Looks up the selected career's config and does nothing if it is missing.
    /// </summary>
    private void OnClick_Transfer(GameObject go)
    {
        Cfgplayer_desc data = Cfgplayer_desc.Get(m_curSelectCareerID);
		if(null == data)
			return;

        bool ret = false;   
        // Only the eTaskState.Flying state of the career's required task opens the confirmation;
        // every other state does nothing.
        switch (TaskManager.GetInstance().QueryTaskState(data.task_need))
        {
            case TaskSys.eTaskState.Flying:
                ret = true;
                break;
            default: break;
        }
        if (ret)
            DoTransfer(data);		
	}

    /// <summary>
    /// No config is passed, so SetSkillInfo keeps the button label and only rebuilds the wheel and
    /// shows the first skill.
    /// </summary>
    private void OnClick_ShowSkillInfo(GameObject go)
    {
        m_careerDesc.gameObject.SetActive(false);
        m_showSkill.gameObject.SetActive(true);
        m_pageState = PageState.ShowSkillInfo;
        SetSkillInfo();
    }

    private void OnClick_PlaySkill(GameObject go)
    {
        // The parameter is the data index stored by SetSkillInfo or SetSkillIcon, not the slot
        // index.
        m_curClickSkillIndex = (int)UIEventListener.Get(go).parameter;
        SkillProtoShow cfg = m_skillData[m_curClickSkillIndex];
        if (m_showModel == null)
        {
            return;
        }
        SkillProtoClient proto = Singleton<SkillManager>.Instance.GetSkillProto(cfg.m_skillID);
        if (proto == null)
        {
            return;
        }
        // The skill clip plays once, and the timer is set to its length so OnUpdate returns the
        // model to idle afterwards.
        m_showModel.Play(proto.m_baseData.SkillAction, WrapMode.Once);
        m_animState = AnimState.Skill;
        m_curAnimTime = m_showModel.skin.GetClipLength(proto.m_baseData.SkillAction, SkinComponentsType.Count);
        // Effects from the previous skill are unloaded before new ones start, so only the latest
        // skill's effects remain.
        for (int i = 0; i < m_curShowSkillVFXIDs.Count; i++)
        {
            Singleton<VFXManager>.Instance.Unload(m_curShowSkillVFXIDs[i]);
        }
        m_curShowSkillVFXIDs.Clear();
        for (int i = 0; i < proto.m_baseData.m_attackSfxSlots.Count; i++)
        {
            // Each attack effect is attached to its named slot on the model, or to the skin root
            // when no slot is found; it is scaled by that transform's world z scale.
            var tf = SlotTool.FindSlotTransform(m_showModel.skin.root.transform, proto.m_baseData.m_attackSfxSlots[i]);
            if (tf == null)
                tf = m_showModel.skin.root;
            // The returned IDs are kept so a later click or OnPreDestroy can unload them.
            m_curShowSkillVFXIDs.Add(m_showModel.skin.vfxPlayer.Play(
                proto.m_baseData.SkillAttackSfx,
                true,
                tf,
                null,
                m_showModel.skin.root.gameObject.layer,
                1f,
                tf.lossyScale.z,
                Vector3.zero,
                true
            ));
        }
        UpdateSkillInfo(cfg);
    }

    /// <summary>
    /// 转职
    /// </summary>
    private void DoTransfer(Cfgplayer_desc pData)
    {
        // Only the confirm button sends U2GS_ChangeCarrer with the chosen career ID; the cancel
        // button has no callback and only closes the dialog.
        ButtonInformation btnInfo = new ButtonInformation();
        btnInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        btnInfo.buttonFunc = () =>
        {
            U2GS_ChangeCarrer msg = new U2GS_ChangeCarrer();
            msg.m_newCareer = (uint)pData.id;
            Networker.Instance.SendMessage(msg);
        };

        ButtonInformation cancelBtnInfo = new ButtonInformation();
        cancelBtnInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        cancelBtnInfo.buttonFunc = null;

		string contents = string.Empty;
		contents = string.Format(TextManager.GetText_S(TextDef.transfer_two_step_verification),pData.name);
		
        // The dialog text is the two-step verification string with the career name filled in.
        Singleton<SinglePanelMgr>.Instance.MessagePanel(
            MsgType.SystemMsg,
            contents,
            btnInfo,
            cancelBtnInfo);
    }

	/// <summary>
	/// Swaps the selection view for the success view and makes its button close the panel; it
	/// returns early if the panel's resources have not loaded.
	/// </summary>
	public void ShowSucceed()
	{
        if (!base.hasLoaded)
        {
            return;
        }
		m_Transfer.gameObject.SetActive(false);
		m_succeed.gameObject.SetActive(true);
		// A TransferSucceedPanel component is added to the success view.
		m_succeed.gameObject.AddComponent<TransferSucceedPanel>();		
		UIEventListener.Get(m_succeed.Find("BottomRight/Button/BG").gameObject).onClick += delegate(GameObject o) {	Close();	};
    }
    #endregion
}
