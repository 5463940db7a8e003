/*
 * Plays a two-sided dialogue from a ShowTwoModel, whose list holds lines tied to a left or right
 * speaker. Each speaker is either a player look or an NPC model. Draw shows one line: it loads
 * that speaker's 3D skin on its side, fills the name and content labels, and attaches a
 * typewriter. OnUpdate then steps a state machine from typing, to done, to a two second delay, and
 * on to the next line, while clicking the background skips the typing or the delay. After the last
 * line, the panel reverses its alpha tweens, waits, restores the other UI, runs the model's
 * callback, closes itself and invokes OverAction. Drawing starts only when Model is set after the
 * UI resources have loaded.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using PelroTo;
using PelnoTra;
using UnityEngine;
using Database;
using System;

public   class NpcShowTwoPanel : UIScene
{
	#region Fields
	
	private float m_delayBeginTime;
    /// <summary>
    /// Index into m_model.LstData of the line currently shown. Reaching the list's count ends the
    /// dialogue.
    /// </summary>
    private int m_contentIndex = 0;

	private const float tweenDuritionTime = 0.2f;
	private const float tweenOrgAlpha = 0;
	/// <summary>
	/// The time in seconds that a fully typed line stays on screen before the next one, unless a
	/// click skips it.
	/// </summary>
	private const float MaxDelayTime = 2.0f;

    /// <summary>
    /// The model is static, so it is shared by every instance. ClosePanel sets it to null.
    /// </summary>
    private static ShowTwoModel m_model;
	
	private GameObject m_npcLeftName;
	private GameObject m_npcRightName;

	private GameObject m_npcLeftContent;
    private UILabel m_npcLeftContentLab;
	private GameObject m_npcRightContent;
    private UILabel m_npcRightContentLab;

    private UILabel m_npcLeftNameLab;
    private UILabel m_npcRightNameLab;

    private GameObject m_content;
    private UISprite m_contentSp;

	private GameObject m_bg;
	private Transform m_newNpcPanel;

	private int m_panelLayer;
	
    private float m_screenScaleSize;

	private int m_screenWidth;

    /// <summary>
    /// Once this is true, OnUpdate stops advancing, so the dialogue cannot move on while the
    /// closing tweens play.
    /// </summary>
    private bool isClosing;

    private Vector3 contentBgFromPos = new Vector3(0, -30f, 0);
    private Vector3 contentBgToPos = new Vector3(0, 0, 0);

    private int m_leftImageWidth = 300;
    private int m_RightImageWidth = 300;

    private Vector3 m_leftPos = new Vector3(0, -350f, 800f);
    private Vector3 m_rightPos = new Vector3(0, -350f, 800f);

    private Quaternion m_leftRotation = Quaternion.Euler(0f, 150f, 0f);
    private Quaternion m_rightRotation = Quaternion.Euler(0f, -150f, 0f);

    private Vector3 m_scale = new Vector3(100f, 100f, 100f);

    /// <summary>
    /// The pause is static and settable only through Paused. While it is set, OnUpdate does
    /// nothing, and that includes the delay countdown.
    /// </summary>
    private static bool isPaused = false;

    private bool hasInitialize = false;

    private ShowTwoModelData.NpcSide m_currentSide;

    private TypeWriterState m_typeWriterState;

    private int m_npcLeftModelID;
    private int m_npcRightModelID;
	
	#endregion

	#region basic function

    public ShowTwoModel Model
    {
        get { return m_model; }
        // Setting the model tries to draw the first line at once. InvinitializePanel ignores the
        // call until the resources have loaded, and it ignores any later call after one draw.
        set 
        { 
            m_model = value;
            InvinitializePanel();
        }
    }

    public static bool Paused
    {
        set { isPaused = value; }
    }

	protected override void OnUIResLoaded()
	{
        isClosing = false;
		// The scale is the screen height divided by the UIRoot manual height, and the width is
		// then the screen width in UI units. For example, a 1920 by 1080 screen with a manual
		// height of 720 gives a scale of 1.5 and a width of 1280.
		m_screenScaleSize = (float)ScreenTool.height / Common.UIManager.Instance.root.transform.GetComponent<UIRoot>().manualHeight;
		m_screenWidth  = (int)(ScreenTool.width / m_screenScaleSize);
		
		m_newNpcPanel = rootGameObject.transform.FindChild("Anchor/Offset/NewNpcPanel");

        m_content = m_newNpcPanel.FindChild("Content").gameObject;
        m_contentSp = m_content.transform.FindChild("ContentBg").GetComponent<UISprite>();
		
		m_npcLeftName = m_content.transform.FindChild("LeftContent/LeftNpcName").gameObject;
		m_npcRightName = m_content.transform.FindChild("RightContent/RightNpcName").gameObject;
        m_npcLeftNameLab = m_npcLeftName.GetComponent<UILabel>();
        m_npcRightNameLab = m_npcRightName.GetComponent<UILabel>();
        

        m_npcLeftContent = m_content.transform.FindChild("LeftContent/LeftContentLabel").gameObject;
        m_npcLeftContentLab = m_npcLeftContent.GetComponent<UILabel>();
        m_npcRightContent = m_content.transform.FindChild("RightContent/RightContentLabel").gameObject;
        m_npcRightContentLab = m_npcRightContent.GetComponent<UILabel>();

		m_bg = m_newNpcPanel.FindChild("Bg").gameObject;
		UIEventListener.Get(m_bg).onClick += OnClickMask;
		
		UIPanel panel = rootTransform.GetComponent<UIPanel>();
		m_panelLayer = panel.gameObject.layer;

        var mainPanel = SinglePanelMgr.Instance.TryGetMainPanel();
        if (mainPanel != null && mainPanel.m_controlSkill != null)
        {
            // Covers the main panel's skill buttons while the dialogue is shown.
            mainPanel.m_controlSkill.CoverSkillButton();
        }

        m_leftModelTran = m_content.transform.FindChild("LeftModel");
        m_rightModelTran = m_content.transform.FindChild("RightModel");

        // The Show2 camera stays open for the panel's lifetime and is closed in OnPreDestroy.
        UIManager.Instance.OpenCamera(Common.CameraType.Show2Camera);
	}

    protected override void OnStart()
	{
	}

	public override void OnUpdate()
	{
        if (isClosing)
        {
            return;
        }

        if (isPaused)
        {
            return;
        }

        switch (m_typeWriterState)
        {
            // The state leaves Typing only when the current side's UITypeWriter component is gone,
            // for example after RemoveTypeWriter destroys it on a click.
            case TypeWriterState.Typing:    // It is typing
                UITypeWriter typeWriter;
                if (m_currentSide == ShowTwoModelData.NpcSide.Left)
                {
                    typeWriter = m_npcLeftContent.GetComponent<UITypeWriter>();
                }
                else
                {
                    typeWriter = m_npcRightContent.GetComponent<UITypeWriter>();
                }
                
                if (typeWriter == null)
                {
                    m_typeWriterState = TypeWriterState.TypeDone;
                }
                break;
            case TypeWriterState.TypeDone:      // Type done
                // Resets the delay counter before entering Delaying, so each line gets a full
                // wait.
                SetDelayBeginTime();
                m_typeWriterState = TypeWriterState.Delaying;
                break;
            case TypeWriterState.Delaying:     // It is delaying 
                {
                    // The delay counter is built up from scaled frame time. At 60 frames per
                    // second, about 120 frames reach the 2.0 second limit.
                    m_delayBeginTime += Time.deltaTime;
                    if (m_delayBeginTime >= MaxDelayTime)
                    {
                        m_typeWriterState = TypeWriterState.DelayDone;
                    }
                }
                break;
            case TypeWriterState.DelayDone:    // Delay end
                {
                    // The index advances before SetNextContent runs. Past the last line this leads
                    // to QuitPanel, which sets isClosing, so the increment is not repeated.
                    m_contentIndex++;
                    SetNextContent(m_contentIndex);
                }
                break;
            default:
                break;
        }
	}

    private void SetNextContent(int contentIndex)
    {
        // The bounds check reads the field while the indexing uses the argument. Both hold the
        // same value here.
        if (m_contentIndex >= m_model.LstData.Count)
        {
            QuitPanel();
            return;
        }

        Draw(m_model.LstData[contentIndex]);
    }

    private void QuitPanel()
    {
        isClosing = true;

        // Each of the three parts plays its TweenAlpha in reverse to fade out. A missing transform
        // is only logged, and closing still goes ahead.
        if (m_leftModelTran != null)
        {
            TweenAlpha tweenA = m_leftModelTran.GetComponentInChildren<TweenAlpha>();
            if (tweenA != null)
            {
                tweenA.PlayReverse();
            }
        }
        else
        {
            ULogFile.sharedInstance.LogError("npcImageLeft is null~!");
        }

        if (m_rightModelTran != null)
        {
            TweenAlpha tweenA = m_rightModelTran.GetComponentInChildren<TweenAlpha>();
            if (tweenA != null)
            {
                tweenA.PlayReverse();
            }
        }
        else
        {
            ULogFile.sharedInstance.LogError("npcImageRight is null~!");
        }

        if (m_content != null)
        {
            TweenAlpha tweenA = m_content.GetComponentInChildren<TweenAlpha>();
            if (tweenA != null)
            {
                tweenA.PlayReverse();
            }
        }
        else
        {
            ULogFile.sharedInstance.LogError("m_content is null~!");
        }

        StartCoroutine(ClosePanel());
        
    }

    private IEnumerator ClosePanel()
    {
        // Waits the 0.2 second tween duration so that the fades finish before the scene closes.
        yield return new WaitForSeconds(tweenDuritionTime);

        Common.UIManager.Instance.ShowAll();

        // The callback runs before the static model is cleared, and OverAction runs only after the
        // scene has been closed.
        if (m_model.ActAfterContentDone != null)
        {
            m_model.ActAfterContentDone();
        }

        m_model = null;
        Common.UIManager.Instance.CloseScene(this);

        if (OverAction != null)
        {
            OverAction();
        }
    }
    
    private void SetPositionOfNameAndContent()
    {
    }

    private void SetSizeOfContent()
    {
    }

    private void SetBackground()
    {
        UISprite bgSprite = m_bg.GetComponent<UISprite>();
        // Both sides are 1.5 times the screen width in UI units. A 1280 unit wide UI therefore
        // gives a 1920 by 1920 background.
        bgSprite.width = (int)(m_screenWidth * 1.5f);
        bgSprite.height = (int)(ScreenTool.width / m_screenScaleSize * 1.5f);
    }

    private void InvinitializePanel()
    {
        if (!hasLoaded)
        {
            return;
        }

        if (hasInitialize)
        {
            return;
        }

        if (m_model == null)
        {
            return;
        }

        // The flag is set before drawing, so a later Model assignment on this instance does not
        // restart the dialogue.
        hasInitialize = true;

        SetBackground();
        
        // An empty or null list draws nothing, so the state stays at its default and no line ever
        // advances.
        if (m_model != null && m_model.LstData != null && m_model.LstData.Count > 0)
        {
            ShowTwoModelData model = m_model.LstData[0];
            Draw(model);
        }
    }

    private Transform m_leftModelTran;
    private Transform m_rightModelTran;

    private void SetImagesShowState(ShowTwoModelData.NpcSide side)
    {
        // Any previous skins are unloaded first, so only the current speaker's model exists and
        // only one side is shown.
        if (m_playerSkin != null)
        {
            PelroTo.EntitySkinManager.Instance.UnLoad(m_playerSkin);
            m_playerSkin = null;
        }
        if (m_NpcSkin != null)
        {
            PelroTo.EntitySkinManager.Instance.UnLoad(m_NpcSkin);
            m_NpcSkin = null;
        }

        if (side == ShowTwoModelData.NpcSide.Left)
        {
            Transform root = null;
            if (m_leftIsPlayer)
            {
                // The player look is rebuilt from the stored race, sex and career. The equipment
                // list is passed in the order weapon, body, head, and the skin path is derived
                // from it.
                m_playerSkin = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PlayerSkin>(0, PelroTo.LayerUtils.UIRole, false);
                m_playerSkin.SetBaseInfo((Race)m_leftPlayerModel.race, (Sex)m_leftPlayerModel.sex, (Career)m_leftPlayerModel.career);
                m_playerSkin.equipDataForEntity.SetNormalEquip(new List<int>(){m_leftPlayerModel.weapon, m_leftPlayerModel.body, m_leftPlayerModel.head});
                m_playerSkin.SetSkinPath(EntitySkinUtils.GetSkinPath(m_playerSkin.equipDataForEntity), true);

                root = m_playerSkin.root;
            }
            else
            {
                m_NpcSkin = PelroTo.EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(m_npcLeftModelID, PelroTo.LayerUtils.UIRole, false);

                Cfgnpc cfg = Cfgnpc.Get(m_npcLeftModelID);
                if (cfg != null)
                {
                    m_NpcSkin.SetSkinPath(SkinComponentsType.Body, cfg.modelPath);
                }
                root = m_NpcSkin.root;

                // A missing config or root is logged, the skin is unloaded, and the method returns
                // before either side's active state is changed.
                if (cfg == null || root == null)
                {
                    Debug.LogError(string.Format("Current show2 Table NpcID = {0} Con't Found in NPC Table!", m_npcLeftModelID));
                    PelroTo.EntitySkinManager.Instance.UnLoad(m_NpcSkin);
                    m_NpcSkin = null;
                    return;
                }

                // m_leftPos is overwritten in place. A three-value offset therefore stays in
                // effect for later left-side models, including player ones.
                if (cfg != null && cfg.offset.Length == 3)
                {
                    m_leftPos.Set(cfg.offset[0], cfg.offset[1], cfg.offset[2]);
                }
            }

            // The model is attached under its side's transform, turned 150 degrees about Y on the
            // left and -150 degrees on the right, and scaled by 100.
            root.parent = m_leftModelTran;
            root.localPosition = m_leftPos;
            root.localRotation = m_leftRotation;
            root.localScale = m_scale;

            m_leftModelTran.gameObject.SetActive(true);
            m_rightModelTran.gameObject.SetActive(false);
        }
        else if (side == ShowTwoModelData.NpcSide.Right)
        {
            Transform root = null;
            if (m_rightIsPlayer)
            {
                m_playerSkin = PelroTo.EntitySkinManager.Instance.NewEntitySkin<PlayerSkin>(0, PelroTo.LayerUtils.UIRole, false);
                m_playerSkin.SetBaseInfo((Race)m_rightPlayerModel.race, (Sex)m_rightPlayerModel.sex, (Career)m_rightPlayerModel.career);
                m_playerSkin.equipDataForEntity.SetNormalEquip(new List<int>() { m_rightPlayerModel.weapon, m_rightPlayerModel.body, m_rightPlayerModel.head });
                m_playerSkin.SetSkinPath(EntitySkinUtils.GetSkinPath(m_playerSkin.equipDataForEntity), true);
                root = m_playerSkin.root;
            }
            else
            {
                m_NpcSkin = PelroTo.EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(m_npcRightModelID, PelroTo.LayerUtils.UIRole, false);

                Cfgnpc cfg = Cfgnpc.Get(m_npcRightModelID);
                if (cfg != null)
                {
                    m_NpcSkin.SetSkinPath(SkinComponentsType.Body, cfg.modelPath);
                }
                root = m_NpcSkin.root;

                if (cfg == null || root == null)
                {
                    Debug.LogError(string.Format("Current show2 Table NpcID = {0} Con't Found in NPC Table!", m_npcRightModelID));
                    PelroTo.EntitySkinManager.Instance.UnLoad(m_NpcSkin);
                    m_NpcSkin = null;
                    return;
                }
            }

            root.parent = m_rightModelTran;
            root.localPosition = m_rightPos;
            root.localRotation = m_rightRotation;
            root.localScale = m_scale;

            m_leftModelTran.gameObject.SetActive(false);
            m_rightModelTran.gameObject.SetActive(true);
        }
    }

    private void SetDispName(ShowTwoModelData model)
    {
        if (model.m_npcSide == ShowTwoModelData.NpcSide.Left)
        {
            // A colon is added after the speaker name, and only that side's name label stays
            // active.
            m_npcLeftNameLab.text = model.m_name + ":";
            m_npcLeftName.SetActive(true);
            m_npcRightName.SetActive(false);

        }
        else if (model.m_npcSide == ShowTwoModelData.NpcSide.Right)
        {
            m_npcRightNameLab.text = model.m_name + ":";
            m_npcRightName.SetActive(true);
            m_npcLeftName.SetActive(false);
        }
    }

    private ShowTwoModelData.m_playerInfo m_leftPlayerModel = null;
    private ShowTwoModelData.m_playerInfo m_rightPlayerModel = null;

    private bool m_leftIsPlayer = false;
    private bool m_rightIsPlayer = false;

    /// <summary>
    /// Records, for this line's side, whether the speaker is a player and which player info or
    /// model id to use. These fields persist until a later line on the same side replaces them.
    /// </summary>
    private void SetImagePath(ShowTwoModelData model)
    {
        if (model.m_npcSide == ShowTwoModelData.NpcSide.Left)
        {
            m_leftIsPlayer = model.isPlayer;
            if (m_leftIsPlayer)
            {
                m_leftPlayerModel = model.m_info;
            }
            else
            {
                m_npcLeftModelID = model.m_modeID;
            }
        }
        else if (model.m_npcSide == ShowTwoModelData.NpcSide.Right)
        {
            m_rightIsPlayer = model.isPlayer;
            if (m_rightIsPlayer)
            {
                m_rightPlayerModel = model.m_info;
            }
            else
            {
                m_npcRightModelID = model.m_modeID;
            }
        }
    }

    private void SetContent(ShowTwoModelData model)
    {
        if (model.m_npcSide == ShowTwoModelData.NpcSide.Left)
        {
            m_npcLeftContent.SetActive(true);
            m_npcRightContent.SetActive(false);

            // The content is word-wrapped into the label. A UITypeWriter is added only if none is
            // present, and its Update is called once right away instead of waiting for the next
            // frame.
            WordwrapUtil.WrappedUILabel(m_npcLeftContentLab, model.m_content);
            if (m_npcLeftContent.GetComponent<UITypeWriter>() == null)
            {
                m_npcLeftContent.AddComponent<UITypeWriter>().Update();
            }

        }
        else
        {
            m_npcRightContent.SetActive(true);
            m_npcLeftContent.SetActive(false);
            
            WordwrapUtil.WrappedUILabel(m_npcRightContentLab, model.m_content);
            
            
            if (m_npcRightContent.GetComponent<UITypeWriter>() == null)
            {
                m_npcRightContent.AddComponent<UITypeWriter>().Update();
            }
        }
    }

    private void Draw(ShowTwoModelData model)
    {
        m_currentSide = model.m_npcSide;

        // SetImagePath has to run before SetImagesShowState, which reads the side, player and
        // model fields it sets. The state is reset to Typing here so that OnUpdate starts waiting
        // on the new typewriter.
        SetImagePath(model);
        
        m_typeWriterState = TypeWriterState.Typing;

        SetImagesShowState(model.m_npcSide);
        SetSizeOfContent();
        SetPositionOfNameAndContent();
        SetDispName(model);
        SetContent(model);
    }

    private void SetTweenComponent(GameObject obj, Vector3 fromPos, Vector3 toPos)
    {
        TweenAlpha tweenAlpha = obj.AddComponent<TweenAlpha>();
        tweenAlpha.duration = tweenDuritionTime;
        tweenAlpha.from = tweenOrgAlpha;

        TweenPosition tweenPos = obj.AddComponent<TweenPosition>();
        tweenPos.duration = tweenDuritionTime;
        tweenPos.from = fromPos;
        tweenPos.to = toPos;

    }

    private void SetDelayBeginTime()
    {
        m_delayBeginTime = 0.0f;
    }
    
    /// <summary>
    /// Checks the left side first and then the right. The current line's full text is written
    /// directly into whichever label had a typewriter.
    /// </summary>
    private void RemoveTypeWriter()
    {
        UITypeWriter typeWriter = m_npcLeftContent.GetComponent<UITypeWriter>();
        if (typeWriter != null)
        {
            GameObject.Destroy(typeWriter);
            m_npcLeftContentLab.text = m_model.LstData[m_contentIndex].m_content;
        }
        else
        {
            typeWriter = m_npcRightContent.GetComponent<UITypeWriter>();
            if (typeWriter != null)
            {
                GameObject.Destroy(typeWriter);
                m_npcRightContentLab.text = m_model.LstData[m_contentIndex].m_content;
            }
        }
    }
    
    #endregion

    #region OnClick

    void OnClickMask(GameObject go)
    {
        // During Typing, a click jumps to the full text and to TypeDone, and the next update then
        // starts the delay. During Delaying, a click ends the wait. Clicks in any other state are
        // ignored.
        switch (m_typeWriterState)
        {
            case TypeWriterState.Typing:
                RemoveTypeWriter();
                m_typeWriterState = TypeWriterState.TypeDone;
                break;
            case TypeWriterState.Delaying:
                m_typeWriterState = TypeWriterState.DelayDone;
                break;
        }
    }

	#endregion

    /// <summary>
    /// Releases any loaded skins and closes the Show2 camera opened in OnUIResLoaded.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (m_playerSkin != null)
        {
            PelroTo.EntitySkinManager.Instance.UnLoad(m_playerSkin);
            m_playerSkin = null;
        }
        if (m_NpcSkin != null)
        {
            PelroTo.EntitySkinManager.Instance.UnLoad(m_NpcSkin);
            m_NpcSkin = null;
        }

        Common.UIManager.Instance.CloseCamera(Common.CameraType.Show2Camera);
    }

    private PelroTo.EntitySkin m_NpcSkin;
    private PelnoTra.PlayerSkin m_playerSkin;
    public System.Action OverAction;
}
