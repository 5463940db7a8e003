/*
 * Runs the in-game settings panel. OnStart finds each widget by a fixed path, wires the click and
 * slider handlers, and fills the widgets from GameSettingData, the local player's controller
 * blackboard and PlayerPrefs. Checkbox, volume and quality changes are written through to
 * GameSettingData as they happen. The same-screen player count, the auto-use item and its percent
 * stay in the panel until SaveSameScreenCount and SaveAutoUseItem write them, which happens from
 * the back-to-login button or from OnPreDestroy. OnUIResLoaded subscribes to the attribute and
 * setting signals and the rename message, and OnPreDestroy removes them, so the two must stay
 * paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelnoTra;
using Goods;
using Network.Messages;
using Network;
using Locale;
using UnityEngine;
using Res;
using Common;
using Database;
using HUDSys;
using Common.CommonHelper;
using Friends;
using UICommon;
using Daily;

public class GameSetting : MaximizeBasePanel
{	
	/// <summary>
	/// Root for most lookups in OnStart, set to the PanelOffset child; the head block, switches,
	/// sliders and hang options are all found beneath it.
	/// </summary>
	private Transform m_Panelroot;
    /// <summary>
    /// Registration for the rename result message, created in RegisterMessage and disposed and
    /// cleared in OnPreDestroy.
    /// </summary>
    NetMessageReg m_msgReg;

	private GameObject m_closeBtn;
	
	/// <summary>
	/// Save button; ShowLogout and ShowUserCenter also clone it as the template for their extra
	/// buttons, then relabel and move each clone.
	/// </summary>
	private GameObject m_saveBtn;
	
	private GameObject m_resetBtn;
	
	private Transform m_manualUpdateBtn;
	
	private Transform m_lookUpdateBtn;
	
	private GameObject m_resetLPPosBtn;	

	private GameObject m_backLogin;
	
    private GameObject m_selRole;

    private GameObject m_notice;

    private GameObject m_feedback;

    private GameObject m_headoffset1;

    /// <summary>
    /// Collider size that SetComponentCollider restores when a switch is turned on; turning a
    /// switch off shrinks its collider to zero so it can no longer be clicked.
    /// </summary>
    private Vector2 m_btnSize = new Vector2(280,50);

    private GameObject m_music_Component;

    /// <summary>
    /// Settings store used by the auto-use item code and the view-effect code; the rest of the
    /// panel goes through Singleton&lt;GameSettingData&gt;.Instance.
    /// </summary>
    private GameSettingData gameSet = GameSettingData.Instance;
	private Transform m_music_Slider;
	
	private GameObject m_sound_Component;
	private Transform m_sound_Slider;
	
	private GameObject m_otherPlayerAll_Component;
    
    private GameObject m_onlyFriendMail_Component;
	
    private GameObject m_mainStyle_Component;

    private GameObject m_powerSavingMode_Component;
    private GameObject m_playerEffectLOD_Component;


    private UIScrollView m_contents_UIScrollView;

    /// <summary>
    /// Current and maximum values that the two progress-bar text helpers read; both start at zero
    /// and are public instance fields.
    /// </summary>
    public int ms_progressBar_curVal = 0;
    public int ms_progressBar_maxVal = 0;
    /// <summary>
    /// Localized low, normal and high labels, built once on the first OnStart and then shared by
    /// every instance because the field is static.
    /// </summary>
    private static List<string> ms_levelStr_lowToHigh;
    private static bool ms_showUpdateBtn = false;
	/// <summary>
	/// //挂机
	/// </summary>
    private GameObject skillButton;
    private GameObject attackButton; 
    private GameObject targetButton; 
    private GameObject lockPosButton;
    private GameObject skillBtnSelect; 
    private GameObject attacBtnSelect; 
    private GameObject targetBtnSelect;
    private GameObject lockPosBtnSelect;
    private UILabel skillBtnLabel;
    private UILabel attkBtnLabel; 
    private UILabel targetBtnLabel;
    private UILabel lockPosBtnLabel;
    /// <summary>
    /// Auto-use item shown in selectItem; it stays null until ShowItem runs, and SaveAutoUseItem
    /// writes an item id only when it is set.
    /// </summary>
    private ItemInfo curSelectItem = null;
    private GameObject defaultItem;
    private UISlider autoUseSlider;
    private GameObject selectItem;
    /// <summary>
    /// Highlight of the last clicked entry in the auto-use list; Onclick_Item hides it before
    /// showing the highlight of the new entry.
    /// </summary>
    private GameObject select;
    private GameObject autoUseItemList;
    private UIGrid autoUseItemGrid;
    private GameObject autoUseListMask;
    /// <summary>
    /// Auto-use slider value, kept in 0 to 0.99 by SetSliderValue; 0.5 holds only until
    /// InitAutoUseItem loads the stored percent.
    /// </summary>
    private float curPercent = 0.5f;
    private UISlider sameScreenSlider;
    /// <summary>
    /// Chosen picture-quality level as an int; InitViewEffect shows the low, mid and high marks for
    /// 1, 2 and 3 and defaults to 1.
    /// </summary>
    private int viewEffect = 1;
    private GameObject lowSelect;
    private GameObject midSelect;
    private GameObject highSelect;
    private GameObject lowBtn;
    private GameObject midBtn;
    private GameObject highBtn;
    private GameObject noShowPetNameBtn;
    private GameObject noShowPlayerNameBtn;
    private UIToggle noShowPetNameToggle;
    private UIToggle noShowPlayerNameToggle;
    /// <summary>
    /// PlayerPrefs key prefixes; the role id is appended to each, so every role on the device keeps
    /// its own pet-name and player-name flags.
    /// </summary>
    public const string NoShowPetNameFlag = "NoShowPet_";
	public const string NoShowPlayerNameFlag = "NoShowPlayer_";
    /// <summary>
    /// The server switch (GameSettingData global bit) that opens the card tab of another player's
    /// view. No message or table here gives its number: the first bit after the last one
    /// GameSettingData.GameSettingType names (1673674).
    /// </summary>
    public const uint kZhanKaiEnable = 1673675;


    /// <summary>
    /// 利用缓存机制的FindChildGameObject (path 为相对路径)
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private Transform cachedTransform = null;//缓存转换，避免反复的搜索时消耗

    /// <summary>
    /// Set by OnClick_BackLogin, which saves at once; OnPreDestroy checks it to skip a second save
    /// of the same data.
    /// </summary>
    private bool m_isClickBackToLogin;

    /// <summary>
    /// Component added to the view-setting prefab instance in OnStart; the save button and
    /// OnPreDestroy both call its SaveViewSetting.
    /// </summary>
    private ViewSettingPanel m_viewSetting;
    
	/// <summary>
	/// Builds the panel in a fixed order: widget lookups first, then the hang, name, quality and
	/// checkbox init steps, which read those widgets, then the sliders. Each slider gets its stored
	/// value so that the first assignment does not write the value straight back.
	/// </summary>
	protected override void OnStart ()
	{
		base.OnStart ();

        //头像信息内容
        m_Panelroot = FindChildGameObject("PanelOffset").transform;

        m_headoffset1 = m_Panelroot.FindChild("Contents/head").gameObject;
        // Fills the name, short UID, server name and head icon, and binds the rename button.
        SetHeadInfo(m_headoffset1);

        //关闭面板按键
        m_saveBtn = FindChildGameObject("Anchor/Offset/1_Save_Btn");
        //重置位置
        m_resetLPPosBtn = m_Panelroot.FindChild("Other_Btn/ResetLPPos").gameObject;
		//退回登录界面
		m_backLogin = m_Panelroot.FindChild("Other_Btn/BackLogin").gameObject;
        //切换角色
        m_selRole = m_Panelroot.FindChild("Other_Btn/SelRole").gameObject;
        // The role-switch button is hidden here, although InitPanelFunc still gives it
        // OnClick_SelRole.
        m_selRole.SetActive(false);
        //反馈
        m_feedback = m_Panelroot.FindChild("Contents/head/CallBack").gameObject;
        //公告
        m_notice = m_Panelroot.FindChild("Contents/head/NoticeBth").gameObject;

        /// 滚动窗体
        GameObject gameObjPets = m_Panelroot.FindChild("Contents").gameObject;
        if (gameObjPets != null)
        {
            // Kept so AccessCheckBoxClickFunc can hand it to each switch, which lets a drag that
            // starts on a switch scroll this list.
            m_contents_UIScrollView = gameObjPets.GetComponent<UIScrollView>();
        }

		//非挂机设置面板内容
		//音效音乐设置
		m_music_Component = m_Panelroot.FindChild("Contents/Music_Sound/music_Component").gameObject;
		// The Slider children hold volume values, while each component's Switch toggle turns music
		// or sound on and off; both are found under the same component.
		m_music_Slider = m_music_Component.transform.FindChild("Slider");
		m_sound_Component = m_Panelroot.FindChild("Contents/Music_Sound/sound_Component").gameObject;
		m_sound_Slider = m_sound_Component.transform.FindChild("Slider");

        //只接收好友邮件
        m_onlyFriendMail_Component = m_Panelroot.FindChild("hangContents/OtherSetting/mailOnlyFriend_Component").gameObject;
		
        //其他设置
        //省电模式
        m_powerSavingMode_Component = m_Panelroot.FindChild("Contents/sameScreenCount/powerSavingMode_Component").gameObject;

		//挂机设置面板内容
        skillButton = m_Panelroot.FindChild("hangContents/ConfigureOption/SkillButton").gameObject;

        if (skillButton != null)
        {
			// Each of the four hang buttons flips one flag on the local player's controller
			// blackboard and mirrors it in its Check child.
			UIEventListener.Get (skillButton).onClick = ClickSkillBtn;
        }
		
        attackButton = m_Panelroot.FindChild("hangContents/ConfigureOption/AttackButton").gameObject;
        
		if (attackButton != null)
		{
			UIEventListener.Get (attackButton).onClick = ClickAttkBtn;
        }
		
        targetButton = m_Panelroot.FindChild("hangContents/ConfigureOption/TargetButton").gameObject;
        
		if (targetButton != null)
		{
			UIEventListener.Get (targetButton).onClick = ClickTargetBtn;
        }
        
        lockPosButton = m_Panelroot.FindChild ("hangContents/ConfigureOption/LockPos").gameObject;
        if (lockPosButton != null)
        {
            UIEventListener.Get(lockPosButton).onClick = ClickLockPosBtn;
        }
        
		// Check children show the state of each flag; the click handlers and InitHangPanel set
		// them from the blackboard.
		skillBtnSelect = m_Panelroot.FindChild("hangContents/ConfigureOption/SkillButton/Check").gameObject;
		attacBtnSelect = m_Panelroot.FindChild("hangContents/ConfigureOption/AttackButton/Check").gameObject;
		targetBtnSelect = m_Panelroot.FindChild("hangContents/ConfigureOption/TargetButton/Check").gameObject;
        lockPosBtnSelect = m_Panelroot.FindChild("hangContents/ConfigureOption/LockPos/Check").gameObject;
		// The 24_n_1 labels get their localized texts in InitHangPanel.
		skillBtnLabel = m_Panelroot.FindChild("hangContents/ConfigureOption/SkillButton/24_n_1").gameObject.GetComponent<UILabel>();
		attkBtnLabel = m_Panelroot.FindChild("hangContents/ConfigureOption/AttackButton/24_n_1").gameObject.GetComponent<UILabel>();
		targetBtnLabel = m_Panelroot.FindChild("hangContents/ConfigureOption/TargetButton/24_n_1").gameObject.GetComponent<UILabel>();
        lockPosBtnLabel = m_Panelroot.FindChild("hangContents/ConfigureOption/LockPos/24_n_1").gameObject.GetComponent<UILabel>();

        defaultItem = m_Panelroot.FindChild("hangContents/autoUseItem/defaultItem").gameObject;
        if (defaultItem != null)
        {
            autoUseSlider = m_Panelroot.FindChild("hangContents/autoUseItem/Slider").gameObject.GetComponent<UISlider>();
        }

        if(autoUseSlider!=null)
        {
            // The slider's change handler copies the value into curPercent and clamps it through
            // SetSliderValue.
            autoUseSlider.onChange.Add(new EventDelegate(ChangeCallback));
        }      
        // Shows the starting 0.5 as "50%"; InitHangPanel replaces it with the stored percent a few
        // steps later.
        autoUseSlider.transform.FindChild("Count").GetComponent<UILabel>().text = ((int)(curPercent * 100)).ToString() + "%";

        selectItem = m_Panelroot.FindChild("hangContents/autoUseItem/SelectItem").gameObject;

        if (selectItem != null)
        {
            // Clicking the chosen item opens the list of usable items; ClickSelectItem ignores the
            // click while the list is already open.
            UIEventListener.Get(selectItem).onClick = ClickSelectItem;
        }
        autoUseItemList = m_Panelroot.FindChild("hangContents/autoUseItem/autoUseItemObj").gameObject;
        autoUseItemGrid = m_Panelroot.FindChild("hangContents/autoUseItem/autoUseItemObj/autoUseItemPanel/grid").gameObject.GetComponent<UIGrid>();
        autoUseListMask = m_Panelroot.FindChild("hangContents/autoUseItem/autoUseItemObj/mask").gameObject;
        if (autoUseListMask != null)
        {
            // The mask behind the list popup closes the popup and destroys its entries.
            UIEventListener.Get(autoUseListMask).onClick = ClickAutoUseListMask;
        }

		
        //只有在线玩家数量调节
        sameScreenSlider = m_Panelroot.FindChild("Contents/sameScreenCount/Slider").gameObject.GetComponent<UISlider>();

        // Exactly one of these marks is active at a time, chosen by InitViewEffect and then by
        // SelectViewEffect.
        lowSelect = m_Panelroot.FindChild("Contents/ImageQuality/viewEffect/low/selected").gameObject;
        midSelect = m_Panelroot.FindChild("Contents/ImageQuality/viewEffect/mid/selected").gameObject;
        highSelect = m_Panelroot.FindChild("Contents/ImageQuality/viewEffect/high/selected").gameObject;

        lowBtn = m_Panelroot.FindChild("Contents/ImageQuality/viewEffect/low").gameObject;
        if (lowBtn != null)
        {
            // All three quality buttons share SelectViewEffect, which tells them apart by
            // comparing the clicked object with lowBtn, midBtn and highBtn.
            UIEventListener.Get(lowBtn).onClick = SelectViewEffect;
        }
        midBtn = m_Panelroot.FindChild("Contents/ImageQuality/viewEffect/mid").gameObject;
        if (midBtn != null)
        {
            UIEventListener.Get(midBtn).onClick = SelectViewEffect;
        }
        highBtn = m_Panelroot.FindChild("Contents/ImageQuality/viewEffect/high").gameObject;
        if (highBtn != null)
        {
            UIEventListener.Get(highBtn).onClick = SelectViewEffect;
        }

        // The texts are fetched only when the static list is still empty, so later openings reuse
        // the strings from the first one.
        if (ms_levelStr_lowToHigh == null)
        {
            ms_levelStr_lowToHigh = new List<string>(); 
            ms_levelStr_lowToHigh.Add(TextManager.GetText_S(TextDef.gameSetting_levelStr_low));
            ms_levelStr_lowToHigh.Add(TextManager.GetText_S(TextDef.gameSetting_levelStr_normal));
            ms_levelStr_lowToHigh.Add(TextManager.GetText_S(TextDef.gameSetting_levelStr_high));
        }

        // The feedback button is hidden, but it still receives its click handler in InitPanelFunc.
        m_feedback.SetActive(false);
        // 增加公告开关
        m_notice.SetActive(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_Notice));


        noShowPetNameBtn = m_Panelroot.FindChild("hangContents/OtherSetting/noShowOtherPetName_Component/Switch").gameObject;
        noShowPlayerNameBtn = m_Panelroot.FindChild("hangContents/OtherSetting/noShowOtherPlayerName_Component/Switch").gameObject;

        // Each UIToggle means "don't show", so a checked toggle hides the names.
        noShowPetNameToggle = noShowPetNameBtn.GetComponent<UIToggle>();
        noShowPlayerNameToggle = noShowPlayerNameBtn.GetComponent<UIToggle>();

        // These clicks flip the stored flag and apply it at once; the toggle's own state is not
        // read.
        UIEventListener.Get(noShowPetNameBtn).onClick = ClickNoShowPetName;
        UIEventListener.Get(noShowPlayerNameBtn).onClick = ClickNoShowPlayerName;

        //挂机设置面板内容初始化
        InitHangPanel();

        InitNoshowPetAndPlayerName();

        InitViewEffect();

        // InitPanelObj loads toggle states before InitPanelFunc attaches the click handlers, so
        // loading the states never triggers a save.
        InitPanelObj();//初始化面板物体
		InitPanelFunc();//面板显示ui初始化
		InitPanelObjFont();
		
        // Finds and hides the two regulation buttons, then gives them click handlers.
        InitInitPanelObj_Korean();
        InitPanelFunc_Korean();
        InitPanelObjFont_Korean();



        //在线玩家(同屏幕)人数滑动条 添加事件器为改变显示数值
        uint maxPlayerPlayerCount = Singleton<GameSettingData>.Instance.GetPlayerShowMaximum();

        // The label shows (int)(value*49+1.5), which rounds value*49+1 to the nearest whole
        // number: value 0 gives 1, value 1 gives 50, and value 0.5 gives 26.
        sameScreenSlider.GetComponent<UISlider>().onChange.Add(new EventDelegate(delegate()
        {
			//改变滑动条显示数值
			sameScreenSlider.transform.FindChild("Count").GetComponent<UILabel>().text = ((int)(sameScreenSlider.value * 49 + 1.5f)).ToString();
			
			//滑动条变动类型为从1到50
        }));
		
		// Inverse of the label formula: a stored count of 10 gives 9/49, about 0.184, and
		// 0.184*49+1.5 is about 10.5, which truncates back to 10. The listener is already
		// attached, so this also updates the label.
		sameScreenSlider.value = (maxPlayerPlayerCount - 1.0f) / 49.0f;
		
		// Writes the stored count directly; SaveSameScreenCount later parses this text with
		// Convert.ToInt32, so it must stay a plain integer.
		sameScreenSlider.transform.FindChild("Count").GetComponent<UILabel>().text = maxPlayerPlayerCount.ToString();
		
        bool bLogout = false;
        bool bUser = false;
        string platform = LocalVersion.Instance.platformName;
        // The platform name is matched by substring; any of the three markers adds both the logout
        // button and, through ShowUserCenter, a chance of a user-center button.
        if (platform.Contains("kuaiyong") || platform.Contains("uc") || platform.Contains("yybao"))
        {
            bLogout = true;
            bUser = true;
        }

        if (bLogout)
        {
            ShowLogout();
        }

        if (bUser)
        {
            ShowUserCenter();
        }

        GameObject panelRoot1 = m_Panelroot.FindChild("ViewSetting").gameObject;
        // Loads the prefab synchronously and instantiates it; after parenting, the local position
        // and scale are reset so it sits exactly on the ViewSetting node.
        GameObject Ui1 = Instantiate(ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/GameSettingPanel/ViewSettingPanel")) as GameObject;
        Ui1.transform.parent = panelRoot1.transform;
        Ui1.transform.localPosition = Vector3.zero;
        Ui1.transform.localScale = Vector3.one;
        m_viewSetting = Ui1.AddComponent<ViewSettingPanel>();
        // The stored value is set before the listener is added, so this first assignment does not
        // call SetGameMusicVol.
        float pv = GetGameMusicVol();
        //音乐
        m_music_Slider.GetComponent<UISlider>().value = pv;        
        m_music_Slider.GetComponent<UISlider>().onChange.Add(new EventDelegate(delegate()
        {
            // Each move stores the value times 100, truncated: 0.738 becomes 73.
            SetGameMusicVol(m_music_Slider.GetComponent<UISlider>().value);
        }));
        
        float sv = GetGameSoundVol();
        //声音
        m_sound_Slider.GetComponent<UISlider>().value = sv;        
        m_sound_Slider.GetComponent<UISlider>().onChange.Add(new EventDelegate(delegate()
        {
            SetGameSoundVol(m_sound_Slider.GetComponent<UISlider>().value);
        }));
    }

	//UI资源加载成功回调
	protected override void OnUIResLoaded()
	{
        base.OnUIResLoaded();

        //使用委托注册
        Game.Sig.property.slot_AttributeChange_int += AttributeChange;
        Game.Sig.Setting.slot_RecvSettingInfoEX += GameEventListener;

        // Only the rename result message is registered; see OnPS2U_ReceiveRenameMsg.
        RegisterMessage();
    }

    /// <summary>
    /// Flips the pet flag between 0 and 1. A missing key counts as 1, so pet names start hidden and
    /// the first click sets 0 to show them.
    /// </summary>
    private void ClickNoShowPetName(GameObject obj)
    {
        if (PlayerPrefs.GetInt(NoShowPetNameFlag + LPersistentData.lpRoleId,1) == 0)
        {
            PlayerPrefs.SetInt(NoShowPetNameFlag + LPersistentData.lpRoleId, 1);
        }
        else
        {
            PlayerPrefs.SetInt(NoShowPetNameFlag + LPersistentData.lpRoleId, 0);
        }
        SetPlayerAndPetNameShow();
    }

	private void ClickNoShowPlayerName(GameObject obj)
	{
        // A missing player flag counts as 0, so player names start visible and the first click
        // stores 1.
        if (PlayerPrefs.GetInt(NoShowPlayerNameFlag + LPersistentData.lpRoleId,0) == 0)
		{
			PlayerPrefs.SetInt(NoShowPlayerNameFlag + LPersistentData.lpRoleId, 1);
		}
		else
		{
            PlayerPrefs.SetInt(NoShowPlayerNameFlag + LPersistentData.lpRoleId, 0);
		}
		SetPlayerAndPetNameShow();
	}

	/// <summary>
	/// Static so that other code can apply both flags without this panel. A nonzero flag adds the
	/// five HUD kinds for that side to the hidden set, and zero cancels them. Attack, crit, magic,
	/// message and name are the player kinds; their Pet counterparts are the pet kinds.
	/// </summary>
	public static void SetPlayerAndPetNameShow()
	{
        int noShowPetState = PlayerPrefs.GetInt(NoShowPetNameFlag + LPersistentData.lpRoleId,1);
        int noShowPlayerState = PlayerPrefs.GetInt(NoShowPlayerNameFlag + LPersistentData.lpRoleId,0);
        if (noShowPlayerState != 0)
        {
            HUDManager.GetInstance.AddHideType(eHUDDataType.Attack, eHUDDataType.Crit, eHUDDataType.Magic, eHUDDataType.Message, eHUDDataType.Name);
        }
        else
        {
            HUDManager.GetInstance.CancelHideType(eHUDDataType.Attack, eHUDDataType.Crit, eHUDDataType.Magic, eHUDDataType.Message, eHUDDataType.Name);
        }
        if (noShowPetState != 0)
        {
            HUDManager.GetInstance.AddHideType(eHUDDataType.PetAttack, eHUDDataType.PetCrit, eHUDDataType.PetMagic, eHUDDataType.PetMessage, eHUDDataType.PetName);
        }
        else
        {
            HUDManager.GetInstance.CancelHideType(eHUDDataType.PetAttack, eHUDDataType.PetCrit, eHUDDataType.PetMagic, eHUDDataType.PetMessage, eHUDDataType.PetName);
        }
	}

    private void InitNoshowPetAndPlayerName ()
    {
        // Uses the same defaults as the click handlers, 1 for pets and 0 for players, so the
        // toggles agree with what SetPlayerAndPetNameShow applies.
        int noShowPetState = PlayerPrefs.GetInt(NoShowPetNameFlag + LPersistentData.lpRoleId,1);
        noShowPetNameToggle.value = noShowPetState > 0 ? true : false;
        // The same local variable is reused for the player flag.
        noShowPetState = PlayerPrefs.GetInt(NoShowPlayerNameFlag + LPersistentData.lpRoleId,0);
        noShowPlayerNameToggle.value = noShowPetState > 0 ? true : false;
    }

	private void ShowLogout()
	{
		// Clones the save button under Other_Btn, relabels it as the account switch and places it
		// at (360, -250); its click goes to the platform logout.
		GameObject saveBtn0 = NGUITools.AddChild(FindChildGameObject("Anchor/Offset/Other_Btn"), m_saveBtn);
		if (saveBtn0 != null)
		{
			saveBtn0.transform.FindChild("msg_Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.exchange_account);
			saveBtn0.transform.localPosition = new Vector3 (360, -250, 0);
			UIEventListener.Get(saveBtn0).onClick = (_go) => { PlatformInterface.Logout(); };
		}
	}

	private void ShowUserCenter()
	{
		// Added only for one of the three platform markers, and only when the platform reports
		// user-center support; the result is logged first.
		if (Singleton<LocalVersion>.Instance.platformName.Contains("kuaiyong"))
		{
			bool isSupportUserCenter = PlatformInterface.IsSupportUserCenter();
            ULogFile.sharedInstance.Log("IsSupportUserCenter " + isSupportUserCenter.ToString());
            
			if (isSupportUserCenter)
			{
				GameObject saveBtn1 = NGUITools.AddChild(FindChildGameObject("Anchor/Offset/Other_Btn"), m_saveBtn);
				if (saveBtn1 != null)
				{
					saveBtn1.transform.FindChild("msg_Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.user_center);
					
					// Placed at (180, -250), to the left of the logout clone.
					saveBtn1.transform.localPosition = new Vector3 (180, -250, 0);
					
					UIEventListener.Get(saveBtn1).onClick = (_go) => { OnClick_SaveSettings(saveBtn1); };
				}
			}
		}
	}
	

    /// <summary>
    /// Only loads the toggle states; it wires no handlers.
    /// </summary>
    private void InitPanelObj()
    {		
		//加载面板状态
		SetPanelObjStates();
    }
	
	//面板显示ui初始化
	private void InitPanelFunc()
	{
        //保存按钮
        if (m_saveBtn != null)
        {
            // Uses += so the handler is added to any listener the save button already has, unlike
            // the = used for most other buttons.
            UIEventListener.Get(m_saveBtn).onClick +=
            OnClick_SaveSettings;
        }


        
		//把内容添加交互类内
		//音乐
		if(m_music_Component != null)
		{
            // Each checkbox handler reads the toggle after the click and stores 1 or 0; music,
            // sound and power saving go to local data through ImplementLocalDataFunc.
            AccessCheckBoxClickFunc(m_music_Component, (_go) =>
            {
                int temp = GetCheckBoxState(m_music_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_Music, temp);
                
            });
        }
		//声效
		if(m_sound_Component != null)
		{
			AccessCheckBoxClickFunc(m_sound_Component, (_go) => 
			{   
				int temp = GetCheckBoxState(m_sound_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_SoundEffect, temp);
			});
		}
        
		//只允许接受好友邮件
		if(m_onlyFriendMail_Component != null)
		{
			AccessCheckBoxClickFunc(m_onlyFriendMail_Component, (_go) => 
			{   
				int temp = GetCheckBoxState(m_onlyFriendMail_Component);
				// Friend-only mail is a server-side player bit, so it goes through
				// ImplementServerData rather than the local store.
				Singleton<GameSettingData>.Instance.ImplementServerData(GameSettingData.GameSettingType.PlayerBitVar_OnlyReceiveFriendMail, (uint)temp);
			});
		}

        //省电模式
        if (m_powerSavingMode_Component != null)
        {
            AccessCheckBoxClickFunc(m_powerSavingMode_Component, (_go) =>
            {
                int temp = GetCheckBoxState(m_powerSavingMode_Component);
                Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_PowerSavingMode, temp);
            });
        }

        //重置主角位置
        if (m_resetLPPosBtn != null)
        {
            // Asks for confirmation, then asks the local player to escape from the dead zone.
            UIEventListener.Get(m_resetLPPosBtn).onClick = OnClick_EscapeFromDeadZone;
        }

		//退回登录界面
		if(m_backLogin != null)
		{
			UIEventListener.Get(m_backLogin).onClick = OnClick_BackLogin;
		}
		
        //切换角色
        if (m_selRole != null)
        {
            UIEventListener.Get(m_selRole).onClick = OnClick_SelRole;
        }

        //反馈
        if(m_feedback != null)
        {
            UIEventListener.Get(m_feedback).onClick = OnClick_FeedBack;
        }
        //公告
        if (m_notice != null)
        {
            UIEventListener.Get(m_notice).onClick = OnClick_Notice;
        }

        
	}
	
	
	/// <summary>
	/// 初始化面板内物体文字
	/// </summary>
	private void InitPanelObjFont()
	{
		//音乐
		InitObjFont(m_music_Component,	        TextManager.GetText_S(TextDef.gameSetting_music));
		InitObjFont(m_sound_Component,	        TextManager.GetText_S(TextDef.gameSetting_sound));
		InitObjFont(m_onlyFriendMail_Component, TextManager.GetText_S(TextDef.gameSetting_mailOnlyFriend));
		InitObjFont(m_powerSavingMode_Component, TextManager.GetText_S(TextDef.gameSetting_powerSavingMode));

		ButtonFont(m_resetLPPosBtn,	            TextManager.GetText_S(TextDef.map_escape_from_deadzone));

	}
    /// <summary>
    /// 确认提示
    /// </summary>
    private void Check(string message, Action yesfunc, Action noFunc = null)
    {
        // Builds a two-button system message. Confirm runs yesfunc and cancel runs noFunc; a null
        // callback does nothing. buttonFunc stays null, so only buttonDelegate acts.
        ButtonInformation btn1 = new ButtonInformation();
        btn1.buttonName = TextManager.GetText_S(TextDef.C_4);
        btn1.buttonFunc = null;
        btn1.buttonDelegate = (_go) => { if (yesfunc != null) yesfunc(); };
        ButtonInformation btn2 = new ButtonInformation();
        btn2.buttonName = TextManager.GetText_S(TextDef.D_4);
        btn2.buttonFunc = null;
        btn2.buttonDelegate = (_go) =>
        {
            if (noFunc != null)
            {
                noFunc();
            }
        };

        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, message, btn1, btn2);
    }

    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="go">物体</param>
    private void OnClick_SaveSettings(GameObject go)
    {
        // Nothing is saved until the player confirms; then the settings data and the view setting
        // are saved, and the panel itself stays open.
        Check(TextManager.GetText_S(TextDef.gameSetting_saveAndClose), delegate()
        {
            // 保存设置信息
            GameSettingData.Instance.SaveData();

            if (m_viewSetting != null)
            {
                m_viewSetting.SaveViewSetting();
            }
        }, null);
    }


    private void OnClick_EscapeFromDeadZone(GameObject go)
    {
        Check(TextManager.GetText_S(TextDef.map_escape_from_deadzone), delegate()
        {
            // If there is no active scene or local player, the confirmed request does nothing.
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                LocalPlayer lPlayer = scene.GetLocalPlayer();
                if (lPlayer != null)
                {
                    lPlayer.QueryEscapeFromDeadZone();
                }
            }
        }, null);

    }


	/// <summary>
	/// 公告
	/// </summary>
	/// <param name="obj">对象</param>
	private void OnClick_Notice(GameObject obj)
	{
		NoticePanel.OpenPanel();
	}
	

	private void OnClick_FeedBack(GameObject obj)
	{
		FeedbackPanel.Open();	
	}

    // 切换角色 需要重启程序
    private void OnClick_SelRole(GameObject obj)
    {
        // Both buttons are built, but only the confirm button gets an action; cancel has only a
        // label.
        ButtonInformation btn1 = new ButtonInformation();
        ButtonInformation btn2 = new ButtonInformation();

        btn1.buttonName = TextManager.GetText_S(TextDef.C_4);
        // On confirm: leave voice, close all UI scenes, clear the per-session counters, set the
        // login flags, then quit to the start screen.
        btn1.buttonFunc = () =>
        {
            //常规易盟频道语音退出
            if (YMTalkManager.Instance.CurChannel != YMTalkManager.TalkChannel.Mute_Channel)
            {
                if (!YMTalkManager.Instance.firstComeIn)
                {
                    GameSettingData.Instance.ForceRePlayMusic();
                    SoundSystem.bgMusicVolume = 0.5f;
                    SoundSystem.otherMusicVolume = 1;
                }
                else
                {
                    YMTalkManager.Instance.firstComeIn = false;
                }

                if (YMTalkManager.Instance.CurRoomId != "")
                {
                    string text = Locale.TextManager.GetText_S(Locale.TextDef.voice_esc);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, text);
                    PlatformInterface.LeaveTalkRoom();
                    YMTalkManager.Instance.CurRoomId = "";
                }
            }

            // Closes every UI scene, this panel included.
            Common.UIManager.Instance.CloseAllScene(true);
            
            // Counters held in singletons and static fields survive the role change, so they are
            // reset here; the new-year mission count goes back to 1, not 0.
            TaskManager.Instance.CycleMissisonCount = 0;            
            DailyManager.Instance.m_escort_multiplayer_num = 0;
            DailyManager.Instance.m_escort_singleplayer_num = 0;
            DailyManager.Instance.m_newYearMissionCount = 1;
            DailyManager.Instance.secretShopManualRefreshTime = 0;
            SlaveDrawPanel.m_Lottery_AllNumber = 0;
            SlaveDrawPanel.m_Lottery_MainProcess = 0;            
            ForServantsPanel.DailySubType_Lottery_DiamondFreeNumber = 0;
            ForServantsPanel.DailySubType_Lottery_GoldFreeNumber = 0;

            // These login flags are set before the quit call so they are in place when the return
            // to the start screen runs.
            Singleton<LoginLogic>.Instance.loginInfo.isSelRole = true;
            Singleton<LoginLogic>.Instance.loginInfo.useDefaultServer = true;
            Singleton<LoginLogic>.Instance.loginInfo.autoLogin = true;
            LoginLogic.QuitToStartGame_NoticeServer(LogoutReason.Logout_MainPanel);
        };

        btn2.buttonName = TextManager.Instance.GetTextCancel();
        
  
        // 提示玩家现在的状态是不是要退出游戏 如果点击是的话就退出
        string message = TextManager.GetText_S(TextDef.login_choosePlayer);
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, message, btn1, btn2);


    }
	
	private void OnClick_BackLogin(GameObject obj)
	{
        // Settings, screen count and auto-use item are saved before the confirmation, so they stay
        // saved even if the player cancels; the flag stops OnPreDestroy from saving again.
        m_isClickBackToLogin = true;

        if (GameSettingData.Instance != null)
        {
            GameSettingData.Instance.SaveData();
        }
        SaveSameScreenCount();
        SaveAutoUseItem();


        ButtonInformation btn1 = new ButtonInformation();
        ButtonInformation btn2 = new ButtonInformation();

        btn1.buttonName = TextManager.GetText_S(TextDef.C_4);
        // The same cleanup as OnClick_SelRole, without setting the role-selection login flags.
        btn1.buttonFunc = () =>
        {
            //常规易盟频道语音退出
            if (YMTalkManager.Instance.CurChannel != YMTalkManager.TalkChannel.Mute_Channel)
            {
                if (!YMTalkManager.Instance.firstComeIn)
                {
                    GameSettingData.Instance.ForceRePlayMusic();
                    SoundSystem.bgMusicVolume = 0.5f;
                    SoundSystem.otherMusicVolume = 1;
                }
                else
                {
                    YMTalkManager.Instance.firstComeIn = false;
                }

                if (YMTalkManager.Instance.CurRoomId != "")
                {
                    string text = Locale.TextManager.GetText_S(Locale.TextDef.voice_esc);
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, text);
                    PlatformInterface.LeaveTalkRoom();
                    YMTalkManager.Instance.CurRoomId = "";
                }
            }
            

            Common.UIManager.Instance.CloseAllScene(true);
            //用户退出角色选择，清除是否可连续完成的环标志位            
            TaskManager.Instance.CycleMissisonCount = 0;
            DailyManager.Instance.m_escort_multiplayer_num = 0;
            DailyManager.Instance.m_escort_singleplayer_num = 0;
            DailyManager.Instance.m_newYearMissionCount = 1;
            DailyManager.Instance.secretShopManualRefreshTime = 0;
            SlaveDrawPanel.m_Lottery_AllNumber = 0;
            SlaveDrawPanel.m_Lottery_MainProcess = 0;
            ForServantsPanel.DailySubType_Lottery_DiamondFreeNumber = 0;
            ForServantsPanel.DailySubType_Lottery_GoldFreeNumber = 0;

            // 发送QuitGame消息
            LoginLogic.QuitToStartGame_NoticeServer(LogoutReason.Logout_MainPanel);
        };

        btn2.buttonName = TextManager.Instance.GetTextCancel();

        // 提示玩家现在的状态是不是要退出游戏 如果点击是的话就退出
        string message = TextManager.GetText_S(TextDef.login_gameLogout);
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, message, btn1, btn2);
	}
	
	/// <summary>
	/// 按钮字体
	/// </summary>
	/// <param name="go">按钮gameObject</param>
	/// <param name="btnStr">按钮名</param>
	private void ButtonFont(GameObject go, string btnStr)
	{
		if(go != null)
		{
			// Forwards to the Transform overload; a null object is ignored.
			ButtonFont(go.transform, btnStr);
		}
	}
	
	/// <summary>
	/// 按钮字体
	/// </summary>
	/// <param name="btn">按钮transform</param>
	/// <param name="btnStr">按钮名</param>
	private void ButtonFont(Transform btn, string btnStr)
	{
		if(btn != null)
		{
			// Writes to the msg_Label child's UILabel; a missing child or label leaves the button
			// unchanged.
			Transform msg_Label = btn.FindChild("msg_Label");
			if(msg_Label != null)
			{
				UILabel com = msg_Label.GetComponent<UILabel>();
				if(com != null)
				{
					com.text = btnStr;
				}
			}
		}
	}



    /// <summary>
    /// Looks up a path under rootTransform, which is stored in cachedTransform on the first call
    /// and reused afterwards. Returns null when the root or the path is missing.
    /// </summary>
    private GameObject FindChildGameObject(string path)
    {
        if (cachedTransform == null)
        {
            cachedTransform = rootTransform;
        }
        if (cachedTransform != null)
        {
            Transform tf = cachedTransform.FindChild(path);
            if (tf != null)
            {
                return tf.gameObject;
            }
        }
        return null;
    }

	
	/// <summary>
	/// 初始化面板内物体文字
	/// </summary>
	/// <param name="go">物体</param>
	/// <param name="txt">描述</param>
	private void InitObjFont(GameObject go, string txt)
	{
		if(go != null)
		{						
			// The caption label sits at Detail/Label_Font under each setting component and is
			// written through UIHelps.
			GameObject imgObj1 = go.transform.FindChild("Detail/Label_Font").gameObject;
			if (imgObj1 != null)
			{
				Common.CommonHelper.UIHelps.WriteLabelUIFont(imgObj1, null, txt);
			}
			
		}
	}
	
	
	/// <summary>
	/// 用来初始化CheckBox的,类型为UIToggle
	/// </summary>
	/// <param name="go">物体</param>
	/// <param name="selected">状态</param>
	private void InitCheckBoxState(GameObject go, int selected)
    {
        if (go != null)
        {
            // Every checkbox component keeps its toggle on a child named Switch; the stored int
            // becomes a bool through GameSettingData.GetBoolValue.
            GameObject switch_GameObject = go.transform.FindChild("Switch").gameObject;
            if (switch_GameObject != null)
            {
                UIToggle com = switch_GameObject.GetComponent<UIToggle>();
				if (com != null)
				{
					com.value = GameSettingData.GetBoolValue(selected);
				}
            }
        }
    }
	
	
	/// <summary>
	/// 用来得到指定物体的CheckBox状态,类型为UIToggle
	/// </summary>
	private int GetCheckBoxState(GameObject go)
	{
		// Returns 1 for a checked toggle and 0 for an unchecked one; when the Switch child or the
		// toggle is missing it returns 1.
		if(go != null)
		{
			GameObject switch_GameObject = go.transform.FindChild("Switch").gameObject;
			if (switch_GameObject != null)
			{
				
				UIToggle com = switch_GameObject.GetComponent<UIToggle>();
				if (com != null)
				{
					if (com.value)
					{
						return 1;
					}
					else if (!com.value)
					{
						return 0;
					}
				}
			}
		}
		return 1;
	}
	
	/// <summary>
	/// 允许CheckBox使用点击方法
	/// </summary>
	/// <param name="go">物体</param>
	/// <param name="func">函数</param>
	private void AccessCheckBoxClickFunc(GameObject go, UIEventListener.VoidDelegate func)
	{	
		if(go != null)
		{
			GameObject switch_GameObject = go.transform.FindChild("Switch").gameObject;
			if (switch_GameObject != null)
			{
                // Adds a drag-scroll component to the switch and points it at the contents scroll
                // view, so dragging on a switch scrolls the list instead of being lost.
                UIDragScrollView scrollView = switch_GameObject.AddComponent<UIDragScrollView>();
                if (m_contents_UIScrollView != null)
                {
                    scrollView.scrollView = m_contents_UIScrollView;
                }


                // Clears any earlier click handlers so that func is the only one.
                UIEventListener.Get(switch_GameObject).onClick =
                null;
				
				if(func != null)
				{
                    UIEventListener.Get(switch_GameObject).onClick +=
                        func;
				}
			}
		}
	}
	
	/// <summary>
	/// 基于本地数据设定界面
	/// </summary>
    private void SetPanelObjState_LocalData()
    {
        // Walks the ordered key list; the dictionary holds the values. Keys in the list that are
        // absent from the dictionary are skipped, which leaves their toggles as they are.
        Dictionary<GameSettingData.GameSettingLocalSave, int> gameSettingLocalSave = Singleton<GameSettingData>.Instance.gameSettingLocalSave;
        List<GameSettingData.GameSettingLocalSave> gameSettingLocalEnum = Singleton<GameSettingData>.Instance.gameSettingLocalEnum;

        if (gameSettingLocalSave != null && gameSettingLocalEnum != null)
        {
            for (int i = 0; i < gameSettingLocalEnum.Count; i++)
            {

                GameSettingData.GameSettingLocalSave key = gameSettingLocalEnum[i];

                int selected = 0;
                if (!gameSettingLocalSave.TryGetValue(key, out selected))
                {                   
                    continue;
                }

                // Only music, sound effect and power saving have checkboxes here; any other local
                // key is ignored.
                switch (key)
                {
			        case GameSettingData.GameSettingLocalSave.Player_Music:
			        {
				        InitCheckBoxState(m_music_Component, selected);
						break;
					}
			        case GameSettingData.GameSettingLocalSave.Player_SoundEffect:
			        {
				        InitCheckBoxState(m_sound_Component, selected);
						break;
					}
                    case GameSettingData.GameSettingLocalSave.Player_PowerSavingMode:
                    {
                        InitCheckBoxState(m_powerSavingMode_Component, selected);
                        break;
                    }

                }
            }
        }
    }
	
	/// <summary>
	/// 基于服务器数据设定界面
	/// </summary>
    public void SetPanelObjState_ServerData()
    {	        
		if(m_onlyFriendMail_Component != null)
		{
			// Public so that SetPanelObjState_ServerDatas can call it when server data arrives
			// after the panel is open.
			bool selected = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_OnlyReceiveFriendMail);
			InitCheckBoxState(m_onlyFriendMail_Component, (selected ? 1 : 0));
		}			
    }
	
	private void SetPanelObjStates()
	{
        //SetPanelObjState_LocalData和SetPanelObjState_ServerData分开调用，可避免服务器数据接收延时导致的问题
        SetPanelObjState_LocalData();
        SetPanelObjState_ServerData();
	}
	
	//设置状态为关闭的组件内碰撞器
	private void SetComponentCollider(GameObject go, Vector2 size)
	{
		if(go != null) 
		{
			// Sets the collider size of the Switch child; Vector2.zero makes it impossible to
			// click.
			GameObject imgObj = go.transform.FindChild("Switch").gameObject;
			if (imgObj != null)
			{
				BoxCollider bCollider = imgObj.GetComponent<BoxCollider>();
				if (bCollider != null)
				{
					bCollider.size = size;
				}
			}
		}
	}
    //设置状态为关闭的组件内碰撞器
    private void SetComponentCollider(GameObject go, bool switchOn)
    {
        // Makes a switch fully on or off: sets the toggle, tints the Detail sprite white or gray,
        // and sets the collider to m_btnSize (280x50) or to zero.
        if (go != null)
        {
            GameObject imgObj = go.transform.FindChild("Switch").gameObject;
            if (imgObj != null)
            {
                UIToggle uiToggle = imgObj.GetComponent<UIToggle>();
                if (uiToggle != null)
                {
                    uiToggle.value = switchOn;
                }

                UISprite detailSprite = go.transform.FindChild("Detail").GetComponent<UISprite>();
                if (detailSprite != null)
                {
                    if (switchOn)
                    {
                        detailSprite.color = Color.white;
                    }
                    else
                    {
                        detailSprite.color = Color.gray;
                    }
                }

                BoxCollider bCollider = imgObj.GetComponent<BoxCollider>();
                if (bCollider != null)
                {
                    if (switchOn == true)
                    {
                        bCollider.size = m_btnSize;
                    }
                    else if (switchOn == false)
                    {
                        bCollider.size = Vector2.zero;
                    }
                }

            }
        }
    }


    //设置自定义标签的进度条上的文字
    private void SetCommonProgressBar_ProgressText_Str(UILabel myLabel, List<string> progressBarMsgs, int progressBarMinVal)
    {
        if (myLabel != null && progressBarMsgs != null)
        {
            // Picks a caption by offset from the minimum and clamps it at the last entry: with
            // three captions and minimum 3, a current value of 5 gives the entry at index 2, and 7
            // also gives the last entry.
            int istr = ms_progressBar_curVal - progressBarMinVal;

            int iMax = progressBarMsgs.Count;
            myLabel.text = (iMax > istr) ? progressBarMsgs[istr] : progressBarMsgs[iMax - 1];
        }
    }

    //设置自定义标签的进度条上的文字
    private void SetCommonProgressBar_ProgressText_Val(UILabel myLabel)
    {
        if (myLabel != null)
        {
            // Formats as "current / max", for example "3 / 10".
            myLabel.text = ms_progressBar_curVal.ToString() + " / " + ms_progressBar_maxVal.ToString();
        }
    }


    /// <summary>
    /// 重置游戏设置
    /// </summary>
    private void ResetGameSettingServerDatas()
    {
        //只允许接受好友邮件
        if (m_onlyFriendMail_Component != null)
        {
            // Turns the only-friend-mail server bit off; the two trailing flags are passed as
            // false and true.
            Singleton<GameSettingData>.Instance.SwitchServerData(
                GameSettingData.GameSettingType.PlayerBitVar_OnlyReceiveFriendMail
                , false
                , true
                );
        }
	}

    //切换语言
    private void OnClick_XMT_ChangeLanguage(GameObject btn)
    {
    }

	public static void SetPanelObjState_ServerDatas()
	{
		// Static entry point for refreshing the server-backed checkboxes; when no GameSetting
		// scene is open, it does nothing.
		GameSetting gameSettingScene = UIManager.Instance.FindUISceneByType<GameSetting>();

		if (gameSettingScene != null)
		{
			gameSettingScene.SetPanelObjState_ServerData();
		}
	}

	public static bool GetBool(uint value)
	{
		// Only exactly 1 is true; 0, 2 and any other value are false.
		return value == 1;
	}

    private Transform m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_Transform = null;
    private GameObject m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject = null;
    private UISprite m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_UISprite = null;

    private Transform m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_Transform = null;
    private GameObject m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject = null;
    private UISprite m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_UISprite = null;

    private Transform m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_Transform = null;
    private GameObject m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_GameObject = null;
    private UILabel m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_UILabel = null;

    private Transform m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_Transform = null;
    private GameObject m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_GameObject = null;
    private UILabel m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_UILabel = null;

    private void InitInitPanelObj_Korean()
    {
        // Finds the two regulation buttons and their labels by fixed paths under the panel root,
        // then hides both buttons.
        Transform rootTransformTemp = rootTransform;

        m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_Transform = rootTransformTemp.FindChild("Anchor/Offset/Other_Btn/6_PersonalUseRegulations_Btn");
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_Transform != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject = m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_Transform.gameObject;
            m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_UISprite = m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_Transform.GetComponent<UISprite>();
        }

        m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_Transform = rootTransformTemp.FindChild("Anchor/Offset/Other_Btn/7_UseRegulations_Btn");
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_Transform != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject = m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_Transform.gameObject;
            m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_UISprite = m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_Transform.GetComponent<UISprite>();
        }

        m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_Transform = rootTransformTemp.FindChild("Anchor/Offset/Other_Btn/6_PersonalUseRegulations_Btn/msg_Label");
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_Transform != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_GameObject = m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_Transform.gameObject;
            m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_UILabel = m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_msg_Label_Transform.GetComponent<UILabel>();
        }

        m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_Transform = rootTransformTemp.FindChild("Anchor/Offset/Other_Btn/7_UseRegulations_Btn/msg_Label");
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_Transform != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_GameObject = m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_Transform.gameObject;
            m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_UILabel = m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_msg_Label_Transform.GetComponent<UILabel>();
        }

        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject.SetActive(false);
        }

        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject != null)
        {
            m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject.SetActive(false);
        }
    }

    private void InitPanelFunc_Korean()
    {
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject != null)
        {
            // Both regulation buttons get handlers with empty bodies; the trailing true is passed
            // to UIHelps.SetUIEventVoidDelegate.
            Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(
                m_GameSettingPanel_Anchor_Offset_Other_Btn_PersonalUseRegulations_Btn_GameObject,
                (_go) =>
                {
                }
                ,true
                );
        }
        if (m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject != null)
        {
            Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(
                m_GameSettingPanel_Anchor_Offset_Other_Btn_UseRegulations_Btn_GameObject,
                (_go) =>
                {
                }
                , true
                );
        }
    }

    private void InitPanelObjFont_Korean()
    {

    }





    #region 挂机设置面板内容初始化

    /// <summary>
    /// Puts the hang options back to their defaults: double-hit skill and target lock on, attack
    /// priority and position lock off. Each click toggles, so only options in the wrong state are
    /// clicked; the slider then goes to 60%.
    /// </summary>
    void ResetHang()
    {
        if (!skillButton.transform.Find("Check").gameObject.activeSelf)
        {
            ClickSkillBtn(skillButton);
        }
        if (attackButton.transform.Find("Check").gameObject.activeSelf) 
        {
            ClickAttkBtn(attackButton);
        }
        if (!targetButton.transform.Find("Check").gameObject.activeSelf) 
        {
            ClickTargetBtn(targetButton);
        }
        if (lockPosButton.transform.Find("Check").gameObject.activeSelf) 
        {
            ClickLockPosBtn(lockPosButton);
        }

        // 60 * 1.0f / 100 is 0.6; ChangeCallback then copies it, clamps it and updates the "60%"
        // label.
        autoUseSlider.value = 60 * 1.0f / 100;
        ChangeCallback();
    }

	/// <summary>
	/// Static so that other code can fill any head block with the same child layout: Name, UID,
	/// Server, icon, HeadTexture and ChangeName.
	/// </summary>
	public static void SetHeadInfo(GameObject m_headoffset)
	{
		UILabel lbl_Name = m_headoffset.transform.FindChild("Name/Label").GetComponent<UILabel>();
        UILabel lbl_UID = m_headoffset.transform.FindChild("UID/Label").GetComponent<UILabel>();
		UILabel lbl_Server = m_headoffset.transform.FindChild("Server/Label").GetComponent<UILabel>();
		
		PelnoTra.RolePropertyComponent getProps =
			PelnoTra.LPersistentData.props;
		
		// The server label shows the name of the login server chosen at login.
		lbl_Server.text = LoginLogic.Instance.loginInfo.selectedLSInfo.name;
        // The UID label shows the short form of the role id, made by FriendsManager.getShortUID.
        lbl_UID.text = FriendsManager.getShortUID(
            getProps.GetBaseProp<uint>(RolebaseAttribute.RoleID)
            ).ToString();
		lbl_Name.text = getProps.GetBaseProp<string>(RolebaseAttribute.Name);

        int raceType = getProps.GetBaseProp<int>(RolebaseAttribute.Race);
        int sexType = getProps.GetBaseProp<int>(RolebaseAttribute.Sex);
        int career = (int)getProps.GetBaseProp<int>(RolebaseAttribute.Career);
        int headID = (int)getProps.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
        // The career sprite is set first; OnPicDownloadHandler then swaps in a downloaded picture
        // when one is available.
        UISprite headTexture = m_headoffset.transform.FindChild("icon").GetComponent<UISprite>();

        //头像设置
        PlayerCareer.SetHeadIcon(raceType, sexType, career, headID, headTexture);

        // The role id is read here as a string and converted to UInt64; the handler compares it
        // with the id read as ulong.
        OnPicDownloadHandler(
        Convert.ToUInt64(
            getProps.GetBaseProp<string>(RolebaseAttribute.RoleID)
            ), getProps, m_headoffset);

        //昵称更改绑定
        UIEventListener.Get(m_headoffset.transform.FindChild("ChangeName").gameObject).onClick += (_go) => 
        {
            // Opens the rename panel for the current role id; the result comes back through
            // OnPS2U_ReceiveRenameMsg.
            ReNamePanel.Open(getProps.GetBaseProp<ulong>(RolebaseAttribute.RoleID));    
        };
        
	}
    /// <summary>
    /// Acts only when the properties exist and their role id matches id. With a texture from
    /// RoleHeadPicManager, the picture replaces the icon; without one, the icon stays and the
    /// texture is hidden.
    /// </summary>
    private static void OnPicDownloadHandler(UInt64 id, RolePropertyComponent getProps, GameObject m_headoffset)
    {
        RolePropertyComponent thisProp = getProps;
        if (thisProp != null
            &&
            thisProp.GetBaseProp<ulong>(RolebaseAttribute.RoleID) == id
            )
        {
            Texture2D getTexture =  RoleHeadPicManager.Instance.GetRoleHeadPic(id, true,true);
            if (getTexture != null)
            {
                m_headoffset.transform.FindChild("icon").gameObject.SetActive(false);
                m_headoffset.transform.FindChild("HeadTexture").gameObject.SetActive(true);
                m_headoffset.transform.FindChild("HeadTexture").GetComponent<UITexture>().mainTexture = getTexture;
            }
            else
            {
                m_headoffset.transform.FindChild("icon").gameObject.SetActive(true);
                m_headoffset.transform.FindChild("HeadTexture").gameObject.SetActive(false);
            }

        }
    }

    #region 技能设置 单击设置

    /// <summary>
    /// Writes the negation of the blackboard flag, then reads it back for the check mark, so the
    /// mark always shows what the blackboard holds. Nothing happens without a scene, a local player
    /// or a PlayerController.
    /// </summary>
    void ClickSkillBtn(GameObject obj)
    {
        if (WorldState.activeScene != null)
        {
            LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                PlayerController pc = lp.actionCmdController as PlayerController;
                if (pc != null && pc.blackboard != null)
                {
                    pc.blackboard.Write_AutoUseUniqueSkillFlag(pc.blackboard.autoUseUniqueFlag == false);
                    skillBtnSelect.SetActive(pc.blackboard.autoUseUniqueFlag);
                }
            }

            
        }
    }

    #endregion
    void ClickAttkBtn(GameObject obj)
    {
        if (WorldState.activeScene != null)
        {
            LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                PlayerController pc = lp.actionCmdController as PlayerController;
                if (pc != null && pc.blackboard != null)
                {
                    // Same toggle as the skill button, applied to the attack-player priority flag.
                    pc.blackboard.Write_AttackPlayerPriority(pc.blackboard.attackPlayerPriority == false);
                    attacBtnSelect.SetActive(pc.blackboard.attackPlayerPriority);
                }
            }


        }
    }
    void ClickTargetBtn(GameObject obj)
    {
        if (WorldState.activeScene != null)
        {
            LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                PlayerController pc = lp.actionCmdController as PlayerController;
                if (pc != null && pc.blackboard != null)
                {
                    // Same toggle, applied to the locked-attack flag.
                    pc.blackboard.Write_LockedAttackFlag(pc.blackboard.lockedAttackFlag == false);
                    targetBtnSelect.SetActive(pc.blackboard.lockedAttackFlag);
                }
            }


        }
    }


    void ClickLockPosBtn(GameObject obj)
    {
        if (WorldState.activeScene != null)
        {
            LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
            if (lp != null)
            {
                PlayerController pc = lp.actionCmdController as PlayerController;
                if (pc != null && pc.blackboard != null)
                {
                    // The new state is computed once and used for the mark, the blackboard and the
                    // stored setting, so all three agree.
                    bool newState = (pc.blackboard.lockedPostionFlag == false);
                    lockPosBtnSelect.SetActive(newState);

                    pc.blackboard.Write_LockedPositionFlag(newState);

                    //写数据
                    GameSettingData.Instance.SetLockPositionFlag(newState);

                    if (pc.blackboard.autoAttack == true)
                    {
                        // While auto-attack is running, the lock anchor moves to where the player
                        // stands now.
                        pc.blackboard.lockedPostion = lp.position;
                    }
                }
            }            
        }
    }

    /// <summary>
    /// Loads the auto-use item first, then sets the four labels, then copies the marks from the
    /// blackboard. The position-lock mark comes from the stored setting. Without a
    /// PlayerController, the marks stay as the prefab left them.
    /// </summary>
    void InitHangPanel()
    {
        InitAutoUseItem();

        skillBtnLabel.text = TextManager.GetText_S(TextDef.skill_doubleHit); 
        attkBtnLabel.text = TextManager.GetText_S(TextDef.skill_attackPriority_show); 
        targetBtnLabel.text = TextManager.GetText_S(TextDef.skill_lockTarget_show);
        lockPosBtnLabel.text = TextManager.GetText_S(TextDef.hangup_lock_position);

        Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            LocalPlayer lp = scene.GetLocalPlayer();
            if (lp != null)
            {
                PlayerController pc = lp.actionCmdController as PlayerController;
                if (pc != null && pc.blackboard != null)
                {
                    targetBtnSelect.SetActive(pc.blackboard.lockedAttackFlag);
                    attacBtnSelect.SetActive(pc.blackboard.attackPlayerPriority);
                    skillBtnSelect.SetActive(pc.blackboard.autoUseUniqueFlag);
                    lockPosBtnSelect.SetActive(GameSettingData.Instance.GetLockPositionFlag());
                    Scene.GetCameraControl();
                }
            }
            
        }
    }

    /// <summary>
    /// 设置背包怪物经验药水自动使用
    /// </summary>
    void ClickDefaultItem(GameObject obj)
    {
        // Closes this panel before opening the store panel.
        UIManager.Instance.CloseScene(this);
        CarryStorePanel.Open();
    }

    void ClickSelectItem(GameObject obj)
    {
        // Ignores the click while the list is open, so the list is never rebuilt over itself.
        if (autoUseItemList.activeSelf)
            return;

        AddAutoUseItem();
    }
    void ChangeCallback()
    {
        // Called on each slider change and from ResetHang; the clamped value is written back to
        // the slider.
        curPercent = autoUseSlider.value;
        SetSliderValue();
    }
    void SetSliderValue()
    {
        // Keeps curPercent in 0 to 0.99, so a full slider shows "99%". The label truncates: 0.567
        // shows as "56%".
        if (curPercent > 0.99f)
        {
            curPercent = 0.99f;
        }
        else if (curPercent < 0.0f)
        {
            curPercent = 0.0f;
        }
        autoUseSlider.value = curPercent;

        autoUseSlider.transform.FindChild("Count").GetComponent<UILabel>().text = ((int)(curPercent * 100)).ToString() + "%";
    }

    void InitAutoUseItem()
    {
        uint percent = 0;        
        // The stored percent is read from server key 35003, with 60 when absent, so a missing
        // value gives 0.6.
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)35003, ref percent, 60);
        curPercent = (float)percent / 100;
        SetSliderValue();

        uint itemId = 0;               
        // The stored item id is read from server key 35002, also with 60 as the fallback.
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)35002, ref itemId, 60);

        List<ItemInfo> itemList = BackpackInfoManager.Instance.GetItemList(3, (int)ITEMACTION.AA_USE, ItemCheck.GetLevel);
        // With no usable items, any icon left in selectItem is removed and the default placeholder
        // is shown instead.
        if (itemList.Count <= 0)
        {
            //重置默认时显示不对解决
            if (selectItem.transform.childCount > 0)
            {
                Destroy(selectItem.transform.GetChild(0).gameObject);
            }
            selectItem.SetActive(false);
            defaultItem.SetActive(true);
            return;
        }

        // The stored item wins if it is still in the backpack; otherwise SetShowItem falls back to
        // the backpack's current use item.
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemId == itemList[i].m_id)
            {
                ShowItem(itemList[i]);
                return;
            }
        }

        SetShowItem(itemList);
    }
    
    void SetShowItem(List<ItemInfo> itemList)
    {
        // If the backpack has no use item, or that item is not in the list, nothing is shown and
        // curSelectItem is unchanged.
        GoodsInfoBase itemInfo = BackpackInfoManager.Instance.GetUseItemInfo();
        if (itemInfo == null)
        {
            return;
        }
        long useItemId = itemInfo.m_id;
        for (int i=0;i<itemList.Count;i++)
        {
            if (itemList[i].m_id == useItemId)
            {
                ShowItem(itemList[i]);
            }
        }
    }
    
    void ShowItem(ItemInfo selectItemInfo)
    {
        // Selecting the item already shown does nothing.
        if (curSelectItem != null && curSelectItem.m_id == selectItemInfo.m_id)
        {
            return;
        }

        if (curSelectItem!=null&&curSelectItem.m_id != selectItemInfo.m_id)
        {
            if (selectItem.transform.childCount > 0)
            {
                // The previous icon is found by name, which is the id string that the SetItem call
                // below gives it.
                Destroy(selectItem.transform.Find(curSelectItem.m_id.ToString()).gameObject);
            }
        }

        Cfgitem id = Cfgitem.GetFromDict((int)selectItemInfo.m_id);
        // The icon object is named after the config entry's id so that the next ShowItem can find
        // and destroy it.
        ItemSet.SetItem(selectItem, id, selectItemInfo.m_count).name = id.id.ToString();
        
        curSelectItem = selectItemInfo;

        selectItem.SetActive(true);
        defaultItem.SetActive(false);
    }

    void ClickAutoUseListMask(GameObject obj)
    {
        // Hides the popup and destroys its entries; AddAutoUseItem builds them again the next time
        // the list opens.
        autoUseItemList.SetActive(false);
        for (int i = 0; i < autoUseItemGrid.transform.childCount; i++)
        {            
            Destroy(autoUseItemGrid.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Rebuilds the popup: destroys old entries, fetches usable items, sorts them by ascending
    /// config level, then adds one entry per item, named by its id and wired to Onclick_Item.
    /// </summary>
    void AddAutoUseItem()
    {
        //清理
        for (int i = 0; i < autoUseItemGrid.transform.childCount; i++)
        {
            // Object.Destroy is deferred to the end of the frame, so childCount stays fixed while
            // this loop runs and every old child is reached.
            Destroy(autoUseItemGrid.transform.GetChild(i).gameObject);
        }
        List<ItemInfo> itemList = BackpackInfoManager.Instance.GetItemList(3, (int)ITEMACTION.AA_USE, ItemCheck.GetLevel);
        itemList.Sort(SortLevel);
        for (int i = 0; i < itemList.Count; i++)
        {
            GameObject itemObj = ItemSet.SetItemBg(autoUseItemGrid.gameObject, -1, 0, 0);
            if (itemObj != null)
            {
                Cfgitem id = Cfgitem.GetFromDict((int)itemList[i].m_id);
                ItemSet.SetItem(itemObj, id, itemList[i].m_count);
                itemObj.name = itemList[i].m_id.ToString();
                UIEventListener.Get(itemObj).onClick = Onclick_Item;
            }
            // Asks the grid to lay out its children again after the entries are added.
            autoUseItemGrid.repositionNow = true;
        }
        autoUseItemList.SetActive(true);
    }
    //按等级排序
    int SortLevel(ItemInfo a, ItemInfo b)
    {
        // Ascending by the level of each item's config entry: levels 5 and 10 compare negative, so
        // the level-5 item comes first.
        Cfgitem itemInfo_a = Cfgitem.GetFromDict((int)a.m_id);
        Cfgitem itemInfo_b = Cfgitem.GetFromDict((int)b.m_id);
        return itemInfo_a.level.CompareTo(itemInfo_b.level);
    }

    void Onclick_Item(GameObject obj)
    {
        // Entry names are the item ids set in AddAutoUseItem, so parsing the name gives the id
        // back.
        int id = Convert.ToInt32(obj.name);
        Cfgitem itemInfo = Cfgitem.GetFromDict(id);

        if (select != null)
        {
            select.SetActive(false);
        }
        select = ItemManagement.GetSelectObj(obj.transform);

        if (select != null)
        {
            select.SetActive(true);
        }
        // Clicking the item already chosen shows its tip. Any other entry is looked up in the bag
        // by id and shown, and the popup stays open.
        if (curSelectItem != null && curSelectItem.m_id == id)
        {
            BaseTips.Instance.TipsPanelShow(itemInfo, obj, false, null, null, null);
        }
        else
        {
            ItemInfo itemData = null;
            BackpackInfo backpackInfo = BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Bag);
            if (backpackInfo != null&&backpackInfo.m_goodsOfUid!=null)
            {
                foreach (GoodsInfoBase goodInfo in backpackInfo.m_goodsOfUid.Values)
                {
                    ItemInfo item = goodInfo as ItemInfo;
                    if (item != null && item.m_id == id)
                    {
                        itemData = item;
                        ShowItem(itemData);
                        return;
                    }
                }
            }
            
        }
    }

    void SaveAutoUseItem()
    {       
        // Rounds to the nearest percent: 0.567 gives 56.7 + 0.5, which truncates to 57, although
        // the label showed "56%".
        int percent = (int)(curPercent * 100+0.5f);
        uint old_percent = 0;
        gameSet.TryGetServerDataFromDict((ushort)35003, ref old_percent, 60);
        // The server value is written only when it differs from the stored one, so an unchanged
        // slider sends nothing.
        if (percent != (int)old_percent)
        {
            gameSet.SwitchServerData((ushort)35003, (uint)percent);
        }

        uint itemId = 0;
        // Read without a default here, unlike InitAutoUseItem.
        gameSet.TryGetServerDataFromDict((ushort)35002, out itemId);
        if (curSelectItem != null && curSelectItem.m_id != itemId)
        {
            // A new selection is stored on the server, set as the backpack's current item, and the
            // main panel's item-use widget is refreshed when it exists.
            gameSet.SwitchServerData((ushort)35002, curSelectItem.m_id);
            BackpackInfoManager.Instance.curItemId = (int)curSelectItem.m_id;
            MainPanel mainPanel = SinglePanelMgr.Instance.TryGetMainPanel();
            if(mainPanel != null && mainPanel.m_itemUse != null)
            {
                mainPanel.m_itemUse.InitItemUse();
            }

        }
       
    }
   
    /// <summary>
    /// 存储同屏幕人数
    /// </summary>
    void SaveSameScreenCount()
    {
        if (Singleton<GameSettingData>.Instance != null)
        {
			// The count comes from the label text, which the slider keeps in 1 to 50, so the saved
			// value is what the player last saw.
			int count = Convert.ToInt32(sameScreenSlider.transform.FindChild("Count").GetComponent<UILabel>().text);
			Singleton<GameSettingData>.Instance.SetPlayerShowMaximum(count);
        }
    }
    #endregion

    #region 音乐音效设置调节

	/// <summary>  
	/// 设置游戏音乐音量大小  
	/// </summary>  
	public static void SetGameMusicVol(float vol)
	{
        // Stores the volume as a whole percent, truncated: 0.738 gives 73.
        int v = (int)(vol * 100);
        Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_Music_vol, v);
	}

    /// <summary>  
    /// 获取游戏音乐音量大小  
    /// </summary>  
    /// <returns></returns>  
    public float GetGameMusicVol()
    {
        // Turns the stored percent back into a slider value: 73 gives 0.73.
        return (float)(Singleton<GameSettingData>.Instance.GetMusicVol() / 100.0f);
    }

    //--------------------------
    /// <summary>  
    /// 设置游戏音效音量大小  
    /// </summary>  
    public static void SetGameSoundVol(float vol)
    {
        // Stores the volume as a whole percent, truncated, in the sound-volume key.
        int v = (int)(vol * 100);
        Singleton<GameSettingData>.Instance.ImplementLocalDataFunc(GameSettingData.GameSettingLocalSave.Player_Sound_vol, v);
    }

    /// <summary>  
    /// 获取游戏音效音量大小  
    /// </summary>  
    /// <returns></returns>  
    public float GetGameSoundVol()
    {
        return (float)(Singleton<GameSettingData>.Instance.GetSoundVol() / 100.0f);
    }

    #endregion

    #region 画质设置

    void InitViewEffect()
    {
        // Reads the stored skill-effect level, defaulting to 1 so the low mark shows on first use.
        viewEffect = gameSet.GetLocalData(GameSettingData.GameSettingLocalSave.GameSetting_EffectLOD_Skill, 1);
        lowSelect.SetActive(viewEffect == 1);
        midSelect.SetActive(viewEffect == 2);
        highSelect.SetActive(viewEffect == 3);
    }

    void SaveViewEffect()
    {
        // The one level drives both the resolution and the skill effect detail.
        Singleton<GameSettingData>.Instance.SetResolutionWithLevel(viewEffect);
        Singleton<GameSettingData>.Instance.SaveEffectLODSetting_Skill(viewEffect);
    }

    void SelectViewEffect(GameObject obj)
    {
        lowSelect.SetActive(obj == lowBtn);
        midSelect.SetActive(obj == midBtn);
        highSelect.SetActive(obj == highBtn);

        // Low is kept when the clicked object matches none of the three buttons.
        GameSettingData.MobileDetailSettingLevelPermits level = GameSettingData.MobileDetailSettingLevelPermits.Low;

        if (obj == lowBtn)
        {
            level = GameSettingData.MobileDetailSettingLevelPermits.Low;
        }
        else if (obj == midBtn)
        {
            level = GameSettingData.MobileDetailSettingLevelPermits.Normal;
        }
        else if (obj == highBtn)
        {
            level = GameSettingData.MobileDetailSettingLevelPermits.High;
        }
        // Clicking the level already active saves nothing; otherwise the int of the chosen level
        // is stored and saved.
        if (viewEffect == (int)level)
            return;
        viewEffect = (int)level;
        SaveViewEffect();
    }

    #endregion

    //更改属性
    public void AttributeChange(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        // Only a name change of the local player refreshes the head block; other attributes and
        // characters are ignored.
        if (character != null && character.IsLocalPlayer() == true)
        {
            if (type == RolebaseAttribute.Name)
            {
                SetHeadInfo(m_headoffset1);
            }
        }
    }
    private void GameEventListener(GameSettingData.GameSettingType type)
    {
        // Only the read-only notice setting is handled; any other setting type is ignored.
        if (type == GameSettingData.GameSettingType.GlobalBitVarReadOnly_Notice)
        {
            if (this.m_notice != null)
            {
                this.m_notice.SetActive(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_Notice));
            }
        }
    }

    /// <summary>
    /// 预析构
    /// </summary>
    protected override void OnPreDestroy()
    {
        // Saves unless back-to-login already did. The view setting is saved either way. Then the
        // signal handlers and the message registration are removed, and m_msgReg is cleared.
        base.OnPreDestroy();

        if (!m_isClickBackToLogin)
        {
            if (Singleton<GameSettingData>.Instance != null)
            {
                Singleton<GameSettingData>.Instance.SaveData();
            }
            SaveSameScreenCount();
            SaveAutoUseItem();
        }

        if (m_viewSetting != null)
        {
            m_viewSetting.SaveViewSetting();
        }
        
        //用解注册取消委托
        Game.Sig.property.slot_AttributeChange_int -= AttributeChange;
        Game.Sig.Setting.slot_RecvSettingInfoEX -= GameEventListener;
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
    private void RegisterMessage()
    {
        // Registers one pair: the rename result message type and its handler.
        m_msgReg = new NetMessageReg(
            NetMessageReg.MakePair(MessageType.MSG_GS2U_ChangeNameResult,
                    this.OnPS2U_ReceiveRenameMsg
                )
            );
    }

    private void OnPS2U_ReceiveRenameMsg(BaseMessage baseMsg)
    {
        GS2U_ChangeNameResult msg = baseMsg as GS2U_ChangeNameResult;
        // Only results with role id 0 are handled. A known error code is shown with a single
        // confirm button; an unknown one is logged as an error.
        if (msg != null && msg.m_roleID == 0)
        {
            string errorContent;
            int logLevel;
            if (GameLogic.ErrorCode.GetCodeDesc((int)msg.m_errorCode, out errorContent, out logLevel))
            {
                ButtonInformation btn1 = new ButtonInformation();
                btn1.buttonName = TextManager.Instance.GetTextConfirm();
                btn1.buttonFunc = null;
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, errorContent, btn1);
            }
            else
            {
                ULogFile.sharedInstance.LogErrorEx("{0} is not exist in ErrorCode!", msg.m_errorCode);
            }
        }
    }
}
