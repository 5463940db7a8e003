/*
 * Drives the goddess card screen: a list of goddess cards for the player's base career, with the
 * selected card's level, stats, liveness cost, skills, background art and a rotatable 3D model.
 * OnUIResLoaded caches the prefab's widgets and wires the button handlers, then schedules UpdateUI
 * on a 0.1 s timeout; UpdateUI is the single refresh path and is re-run whenever another card is
 * picked. UpdateUI sets currCardId, curCardInfo and curCardCfg (through UpdateSkillData), and the
 * skill tips and fight button read them afterwards. Level-up and fight requests only send network
 * messages. Any later redraw must come from an external UpdateUI call or from reopening the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Database;
using Locale;
using Network.Messages;


/// <summary>
/// UI scene whose widget references are all looked up by fixed child paths, so renaming nodes in
/// the panel prefab breaks the Find calls in OnUIResLoaded.
/// </summary>
public class TransformPanel : UIScene
{
    /// <summary>
    /// Row transforms in the card list, in the same order as the config list built in UpdateUI;
    /// index i of this list shows wakeList[i].
    /// </summary>
    private List<Transform> listTrans;
    private UILabel lblName;
    private UILabel lblDesc;
    private UILabel lblLv;
    private GameObject goNextLv;
    private UILabel lblNextLv;
    /// <summary>
    /// Property rows SpProperty1..4 from the prefab; UpdateUI only drives the first three.
    /// </summary>
    private List<Transform> listTransProperty;
    private UILabel lblTotalPower;
    private UILabel lblCostPower;
    private Transform transModelRoot;
    private Transform transModel;
    /// <summary>
    /// Path of the last background requested by LoadBg (ShowModel also writes it); a repeated
    /// request for the same path is skipped, and OnPreDestroy clears it.
    /// </summary>
    private string lastModelPath;
    private Animation animModel;
    /// <summary>
    /// Time.time of the last level-up effect, used to play the effect at most once every 2 seconds.
    /// </summary>
    private float lastPlayVfxTime;
    private GameObject goGoddessRedPoint;
    private GameObject goGoddessResRedPoint;
    private UITexture texBg;
    private UITexture bg;
    private GameObject Optionsbutn;
    /// <summary>
    /// Config row for the selected card at its current level, set by UpdateSkillData and read by
    /// the skill tips.
    /// </summary>
    private Cfgtransform curCardCfg;
    /// <summary>
    /// Server wake state of the selected card (level, progress, unlocked passive slots, current
    /// shape state).
    /// </summary>
    private WakeInfo curCardInfo;
    /// <summary>
    /// Starting passive skill ids for the selected card's group, shown for passive slots that are
    /// still locked.
    /// </summary>
    private int[] curStartPassiveSkills;
    private int curCareer;
    private GameObject goFightBtn;
    private GameObject goShapeBtn;
    private GameObject activeSkillBtn;
    private GameObject passiveSkill_IBtn;
    private GameObject passiveSkill_IIBtn;
    private GameObject passiveSkill_IIIBtn;
    private GameObject skillTipsPanel;
    private Transform skillTipsPanelOffset;
    private GameObject skillTipsPanelMaskBtn;
    private UISprite skillTips_Bg;
    private GameObject skillTips_Line;
    private UISprite skillTips_skillSlot;
    private UISprite skillTips_skillIcon;
    private UILabel skillTips_skillTitle;
    private UILabel skillTips_skillName;
    private UILabel skillTips_skillDescribe;
    private UILabel skillTips_nextLevelCondition;
    private UILabel skillTips_nextLevelDescribe;
    private GameObject skillTips_NextRoot;
    private UISprite skillTips_nextSkillIcon;
    private UILabel skillTips_nextSkillName;
    private GameObject skillTips_nextSkillRoot;
    private GameObject lookingShapeGo;
    private GameObject lookingTextureGo;
    private GameObject tipRoot;
    private UILabel tipLbl;
    /// <summary>
    /// Set by Open; only consulted on the first refresh, while currCardId is still -1.
    /// </summary>
    private bool openWithGoddess;
    private int openWithGoddessId;
    /// <summary>
    /// Handle of the delayed UpdateUI timeout, removed in OnPreDestroy in case the panel closes
    /// before it fires.
    /// </summary>
    private int timeID;

	/// <summary>
	/// Returns the existing panel re-activated, or opens it from its prefab, and stores the goddess
	/// preselection flags on it.
	/// </summary>
	public static TransformPanel Open(bool _openWithGodess = false,int _goddessId = 0)
	{
        var scene = UIManager.Instance.FindUISceneByType<TransformPanel>();
        if (scene == null)
            scene = UIManager.Instance.OpenScene<TransformPanel>("UI/Panel/Transform/TransformPanel", true);
        else
            scene.gameObject.SetActive(true);
        // Flags are stored after opening; the first UpdateUI runs from a 0.1 s timeout set in
        // OnUIResLoaded and picks them up then. A re-activated panel keeps its current card, so
        // the flags have no effect there.
        scene.openWithGoddess = _openWithGodess;
        scene.openWithGoddessId = _goddessId;
        return scene;
	}

	protected override void OnUIResLoaded()
	{
        // Opens the player-preview camera that renders the model; OnPreDestroy closes it again.
        UIManager.Instance.OpenCamera(Common.CameraType.PlayerPreview);
        // UnityEngine.Random.Range with int arguments excludes the upper bound, so this yields 0,
        // 1 or 2.
        currIdleRestIndex = UnityEngine.Random.Range(0, 3);
        goGoddessRedPoint = rootTransform.Find("Option/1/SpRP").gameObject;
		lblName = rootTransform.Find("PageGoddess/SpBg/SpTitle1/LblName").GetComponent<UILabel>();
		lblDesc = rootTransform.Find("PageGoddess/SpBg/LblDesc").GetComponent<UILabel>();
		lblLv = rootTransform.Find("PageGoddess/SpBg/SpTitle2/LblLv").GetComponent<UILabel>();
		goNextLv = rootTransform.Find("PageGoddess/SpBg/SpTitle2/SpNext").gameObject;
		lblNextLv = rootTransform.Find("PageGoddess/SpBg/SpTitle2/SpNext/LblNextLv").GetComponent<UILabel>();
		texBg = rootTransform.Find("PageGoddess/SpTex/Tex").GetComponent<UITexture>();
        bg = rootTransform.Find("PageGoddess/SpTex/Tex_bg").GetComponent<UITexture>();
        listTransProperty = new List<Transform>();
        lblTotalPower = rootTransform.Find("PageGoddess/SpBg/SpPower/LblValue").GetComponent<UILabel>();
        lblCostPower = rootTransform.Find("PageGoddess/SpBg/SpCostPower/LblValue").GetComponent<UILabel>();
        transModelRoot = rootTransform.Find("PageGoddess/ModelDragArea");

        // Fixed hint text written straight into the label rather than looked up through
        // TextManager.
        var tips = rootTransform.Find("PageGoddess/SpBg/LblTips").GetComponent<UILabel>();
        tips.text = "完成主线任务和女神日常获得好感度";

        goFightBtn = rootTransform.Find("PageGoddess/Btn/GoddessGoFight").gameObject;
        goShapeBtn = rootTransform.Find("PageGoddess/Btn/GoddessShape").gameObject;
        activeSkillBtn = rootTransform.Find("PageGoddess/SpBg/GoddessActiveSkill").gameObject;
        passiveSkill_IBtn = rootTransform.Find("PageGoddess/SpBg/GoddessPassiveSkill_I").gameObject;
        passiveSkill_IIBtn = rootTransform.Find("PageGoddess/SpBg/GoddessPassiveSkill_II").gameObject;
        passiveSkill_IIIBtn = rootTransform.Find("PageGoddess/SpBg/GoddessPassiveSkill_III").gameObject;
        skillTipsPanel = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel").gameObject;
        skillTipsPanelOffset = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset").GetComponent<Transform>();
        skillTipsPanelMaskBtn = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/mask").gameObject;
        skillTips_Bg = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/bg").GetComponent<UISprite>();
        skillTips_Line = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/line").gameObject;
        skillTips_skillSlot = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/skillSlot").GetComponent<UISprite>();
        skillTips_skillIcon = skillTips_skillSlot.transform.Find("skillIcon").GetComponent<UISprite>();
        skillTips_skillName = skillTips_skillSlot.transform.Find("skillName").GetComponent<UILabel>();
        skillTips_skillTitle = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/skillTitle").GetComponent<UILabel>();
        skillTips_skillDescribe = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/skillDescribe").GetComponent<UILabel>();
        skillTips_nextLevelCondition = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/nextSkillLevel/nextSkillCondition").GetComponent<UILabel>();
        skillTips_nextLevelDescribe = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/nextSkillLevel/nextSkillDescribe").GetComponent<UILabel>();
        skillTips_NextRoot = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/nextSkillLevel").gameObject;
        skillTips_nextSkillIcon = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/nextSkillLevel/nextSkillSlot/skillIcon").GetComponent<UISprite>();
        skillTips_nextSkillName = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/nextSkillLevel/nextSkillSlot/skillName").GetComponent<UILabel>();
        skillTips_nextSkillRoot = rootTransform.Find("PageGoddess/SpBg/SkillTipsPanel/Offset/nextSkillLevel/nextSkillSlot").gameObject;
        // Tips start hidden; OpenSkillTipsPanel shows them and a click on the mask hides them.
        CloseSkillTipsPanel();
        lookingShapeGo = goShapeBtn.transform.FindChild("LookingShape").gameObject;
        lookingTextureGo = goShapeBtn.transform.FindChild("LookingTexture").gameObject;
        tipRoot = rootTransform.Find("PageGoddess/TipInfo").gameObject;
        tipLbl = tipRoot.transform.FindChild("Value").GetComponent<UILabel>();
        UIEventListener.Get(goFightBtn).onClick += OnGoFight;
        UIEventListener.Get(goShapeBtn).onClick += OnGoShape;
        UIEventListener.Get(activeSkillBtn).onClick += OnActiveSkill;
        UIEventListener.Get(passiveSkill_IBtn).onClick += OnPassiveSkill_I;
        UIEventListener.Get(passiveSkill_IIBtn).onClick += OnPassiveSkill_II;
        UIEventListener.Get(passiveSkill_IIIBtn).onClick += OnPassiveSkill_III;
        // Assigned with = rather than +=, so this replaces any click handler already on the mask.
        UIEventListener.Get(skillTipsPanelMaskBtn).onClick = go =>
        {
            CloseSkillTipsPanel();
        };


        updateOptins();

		// Collects four property rows SpProperty1 to SpProperty4 in order, so listTransProperty[0]
		// is SpProperty1.
		for (int i = 1; i <= 4; i++)
		{
			listTransProperty.Add(rootTransform.Find("PageGoddess/SpBg/SpProperty" + i));
		}

		// Level-up button: checks each requirement in turn, shows a prompt and returns on the
		// first that fails, and sends the level-up request only when every check passes.
		UIEventListener.Get(rootTransform.Find("PageGoddess/SpBg/BtnLevelUp").gameObject).onClick = (go) =>
		{
            // Career falls back to 101 when persistent props are missing; it is reduced to the
            // base career before the config lookup.
            int career = 101;
            if (PelnoTra.LPersistentData.props != null)
                career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
            WakeInfo curWakeInfo = Singleton<TransformManager>.Instance.GetWakeInfo(currCardId);
            if (curWakeInfo == null)
                return;
            // Level-up needs full activation progress (10000 or more), a stricter threshold than
            // the > 100 that UpdateUI uses to show the card as owned.
            if (curWakeInfo.m_activeProgress < 10000)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.transform_openlimit));
                return;
            }

            // A missing config for level + 1 means the card is already at its top level.
            Database.Cfgtransform nextCfg = Database.Cfgtransform.Get(Cfgplayer_desc.GetBaseCareer(career), currCardId, curWakeInfo.m_level + 1);
            if (nextCfg == null)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_reach_top_level));
                return;
            }

            PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            int playerLiveness = 0;
            if (localPlayer != null && localPlayer.props != null)
                playerLiveness = (int)localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_Liveness);
            // Blocks when the config has no cost entry or the cost exceeds current liveness; e.g.
            // cost 30 with 20 liveness blocks.
            if (nextCfg.Fragment.Length < 2 || nextCfg.Fragment[1] > playerLiveness)  //Fragment： id  ,活力点消耗
            {
                // Players at level 20 or above are sent to item jump 33; lower-level players only
                // get a warning prompt.
                if (localPlayer.GetProp_Level() >= 20)
                    ItemJumpPanel.ItemJump(33);
                else
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.transform_warning));
                return;
            }
            // The card's next level may not exceed the player's level; e.g. card level 19 on a
            // level-19 player is blocked because 20 > 19.
            if (curWakeInfo.m_level + 1 > localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.transform_leveluplimit));
                return;
            }

            U2GS_OnKeyUpWakeInfo sender = new U2GS_OnKeyUpWakeInfo();
            // Card id is narrowed to a byte for the message, so ids above 255 would wrap.
            sender.m_cardID = (byte)currCardId;
            Network.Networker.Instance.SendMessage(sender);
            // Throttles the effect: a request sent within 2 seconds of the last played effect
            // still goes out but plays no effect.
            if (Time.time - lastPlayVfxTime > 2f)
            {
                lastPlayVfxTime = Time.time;
                Singleton<PelroTo.VFXManager>.Instance.PlayAt("ui/vfx_25_82", new Vector3(-0.25f, -0.05f, 0f), PelroTo.LayerUtils.UITop);
            }

            // Registers UpdateRedPoint for both goddess red-point types so they refresh after the
            // request; OnPreDestroy unregisters it.
            Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdateRedPoint, RedPointType.Goddess, RedPointType.GoddessRes);
        };

		// Dragging over the model area spins the model about its Y axis by the horizontal drag
		// delta in degrees, e.g. a 10-unit drag right turns it -10 degrees.
		UIEventListener.Get(transModelRoot.gameObject).onDrag = delegate(GameObject _go, Vector2 delta)
		{
			if (transModel != null)
			{
				transModel.transform.Rotate(0, -delta.x, 0);
			}
		};

		UIEventListener.Get(rootTransform.Find("ButtonClose").gameObject).onClick = (go) =>
		{
			UIManager.Instance.CloseScene(this);
		};

        // The first refresh is deferred 0.1 s instead of being run inline.
        timeID = TimerUtil.SetTimeOut(0.1f, UpdateUI);
	}

    /// <summary>
    /// Empty hook called once during setup.
    /// </summary>
    private void updateOptins()
    {
    }

    /// <summary>
    /// Plays the model's "idle" clip on loop; it does nothing when the loaded model has no
    /// Animation component.
    /// </summary>
    private void PlayModelIdle()
    {
        if (animModel != null)
        {
            animModel.Play("idle");
            animModel["idle"].wrapMode = WrapMode.Loop;
        }
    }

    /// <summary>
    /// Callback for RedPointManager: shows or hides the dot that matches the given type, and skips
    /// it when that dot object is null.
    /// </summary>
    void UpdateRedPoint(RedPointType type)
    {
        switch (type)
        {
            case RedPointType.Goddess:
                {
                    if (goGoddessRedPoint != null)
                    {
                        goGoddessRedPoint.SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(type));
                    }
                }
                break;
            case RedPointType.GoddessRes:
                {
                    if (goGoddessResRedPoint != null)
                    {
                        goGoddessResRedPoint.SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(type));
                    }
                }
                break;
        }
    }

	/// <summary>
	/// Rebuilds every part of the panel for currCardId: card list, level and next-level labels,
	/// liveness cost, properties, red points, art, skills, model and the fight/level-up buttons.
	/// </summary>
	public void UpdateUI()
	{
		// Unity's overloaded == reports a destroyed object as null, so a timeout that fires after
		// the panel is destroyed stops here.
		if(this == null) return;

        // Unlike the level-up handler, career defaults to 0 here when props are missing.
        int career = 0;
        if (PelnoTra.LPersistentData.props != null)
            career = Cfgplayer_desc.GetBaseCareer(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career));
        List<Cfgtransform> wakeList = Cfgtransform.GetCareerCard(career, Singleton<TransformManager>.Instance.listWakeInfo);
        // The row list is rebuilt only when there are more cards than rows; if the list shrinks,
        // the extra rows are left as they were.
        if (listTrans == null || wakeList.Count > listTrans.Count)
            InitListTrans(wakeList.Count);

        int goddessId = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.GoddessId);
        // Initial card choice, in order of precedence: the goddess id passed to Open, then the
        // currently fighting goddess, then the first card in the list.
        if (currCardId == -1)
        {
            currCardId = wakeList[0].CardID;
            foreach (var item in wakeList)
            {
                if (goddessId == item.CardID)
                {
                    currCardId = item.CardID;
                    break;
                }
            }

            if (openWithGoddess)
            {
                foreach (var item in wakeList)
                {
                    if (openWithGoddessId == item.CardID)
                    {
                        currCardId = item.CardID;
                        break;
                    }
                }
            }
        }
        // Refreshed before the loop, because the loop below and the model state further down read
        // it.
        curCardInfo = Singleton<TransformManager>.Instance.GetWakeInfo(currCardId);

        Cfgtransform curCardTable = null;
		for(int i = 0; i < wakeList.Count; i++)
		{
            if (currCardId == wakeList[i].CardID)
                curCardTable = wakeList[i];
			// Row names are set to the card id because OnClickRoleHead parses the clicked row's
			// name back into a card id.
			listTrans[i].gameObject.name = wakeList[i].CardID.ToString();
			listTrans[i].Find("LblName").GetComponent<UILabel>().text = wakeList[i].Name;
			listTrans[i].Find("LblLevel").GetComponent<UILabel>().text = wakeList[i].Level.ToString();
			listTrans[i].Find("SpSelected").gameObject.SetActive(currCardId == wakeList[i].CardID);
			listTrans[i].Find("IsFighting").gameObject.SetActive(goddessId == wakeList[i].CardID);
			UISprite spIcon = listTrans[i].Find("Icon").GetComponent<UISprite>();
			spIcon.spriteName = wakeList[i].Icon;
			// Cards with progress above 100 show a white icon; all others show it greyed out.
			if (Singleton<TransformManager>.Instance.GetWakeInfo(wakeList[i].CardID).m_activeProgress > 100)
                spIcon.color = Color.white;
			else
                spIcon.color = Color.gray;
		}

        // Config for the next level; null means the card is at max level, which drives every
        // max-level branch below.
        Database.Cfgtransform curNextTable = Database.Cfgtransform.Get(career, curCardTable.CardID, curCardTable.Level + 1);
        lblName.text = curCardTable.Name;
        lblDesc.text = curCardTable.Des1;
        // Max-level cards get a max-level suffix, and the label is moved because the next-level
        // arrow is hidden.
        lblLv.text = string.Format(TextManager.GetText_S(TextDef.A_11) + "{0}", curCardTable.Level) + (curNextTable == null ? "(" + TextManager.GetText_S(TextDef.godWeapon_levelmax) + ")" : "");
		lblLv.transform.localPosition = curNextTable == null ? new Vector3(-81,-30,0) : new Vector3(-138, -30, 0);
        goNextLv.SetActive(curNextTable != null);
        lblNextLv.text = curNextTable == null ? "" : string.Format(TextManager.GetText_S(TextDef.A_11) + "{0}", curNextTable.Level.ToString());

        PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
        ulong playerLiveness = 0;
        if (localPlayer != null && localPlayer.props != null)
        {
            playerLiveness = localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_Liveness);
            lblTotalPower.text = playerLiveness.ToString();
        }
        else
            lblTotalPower.text = "0";
        // Cost is 0 when at max level or when the next config has fewer than two Fragment entries;
        // otherwise it is Fragment[1].
        int costLiveness = curNextTable == null ?0 : (curNextTable.Fragment.Length < 2 ?  0 : curNextTable.Fragment[1]);
        // NGUI colour markup: liveness/cost uses the first colour when cost <= liveness and the
        // second otherwise, e.g. liveness 50 and cost 30 gives "50/[4DD621FF]30[-]". At max level
        // the cost is shown as "--".
        if (curNextTable == null)
            lblCostPower.text = string.Concat(playerLiveness, "/[ffffff]--[-]");
        else
            lblCostPower.text = ((ulong)costLiveness <= playerLiveness) ?  
                string.Concat(playerLiveness, @"/[4DD621FF]", costLiveness, @"[-]") : 
                string.Concat(playerLiveness, @"/[D62121FF]", costLiveness, @"[-]") ; 

        // Rows past the card's Property array length are hidden, e.g. two properties show rows 0
        // and 1 and hide row 2.
        for (int i = 0; i < 3; i++)
        {
            if (i >= curCardTable.Property.Length)
            {
                listTransProperty[i].gameObject.SetActive(false);
                continue;
            }
            listTransProperty[i].gameObject.SetActive(true);
            // Each property entry is {prop id, value, data type}; the id is looked up for its
            // display name.
            listTransProperty[i].Find("LblName").GetComponent<UILabel>().text = Database.CfgbattlePropInfo.Get(curCardTable.Property[i][0]).desc;
            listTransProperty[i].Find("LblValue").GetComponent<UILabel>().text = GetValue(curCardTable.Property[i]) + (curNextTable == null ? "(" + TextManager.GetText_S(TextDef.godWeapon_upmax) + ")" : "");
            listTransProperty[i].Find("LblValue").localPosition = curNextTable == null ?new Vector3(144,2,0):new Vector3(47,2,0);
            listTransProperty[i].Find("SpNext").gameObject.SetActive(curNextTable != null);
            listTransProperty[i].Find("SpNext/LblNextValue").GetComponent<UILabel>().text = curNextTable == null ? "" : GetValue(curNextTable.Property[i]);
        }


        UpdateRedPoint(RedPointType.Goddess);
        UpdateRedPoint(RedPointType.GoddessRes);

        // The async callback looks the panel up again and keeps the texture only if the panel
        // still exists; otherwise it unloads the loaded texture straight away.
        TextureLoader.AsyncLoadTexture("Textures/UI/" + GetTexBgRes(), retObject =>
        {
            var TransPanel = UIManager.Instance.FindUISceneByType<TransformPanel>();
            Texture2D tex = retObject as Texture2D;
            if (TransPanel != null && tex != null)
            {
                if (texBg != null)
                    texBg.mainTexture = tex;
                // Loaded textures are recorded in the base class's m_dynaUsedTextures list.
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
        LoadBg();

        // The start-passive map must be built before UpdateSkillData indexes into it.
        Singleton<TransformManager>.Instance.InitGoddessStartPassiveSkillsMap();
        UpdateSkillData();

        // A shape state of 0 is treated as state 1, and the model array is 0-based; e.g. state 0
        // or 1 loads Model[0] and state 2 loads Model[1].
        int goddessState = curCardInfo.m_curState != 0 ? curCardInfo.m_curState : 1;

        var modelPath = "Prefab/role/monster/" + curCardTable.Model[goddessState - 1];
        ShowShapeModel(modelPath);


        // Same four visibility toggles as OnGoShape, so the model view or the texture view matches
        // isLookingShape after a refresh.
        transModelRoot.gameObject.SetActive(isLookingShape);
        texBg.gameObject.SetActive(!isLookingShape);
        lookingShapeGo.SetActive(!isLookingShape);
        lookingTextureGo.SetActive(isLookingShape);

        // Owned cards (progress > 100) show the fight button, labelled as fighting and greyed when
        // this card is already the active goddess; others hide it and show the unlock description.
        if (curCardInfo.m_activeProgress > 100)
        {
            rootTransform.Find("PageGoddess/SpBg/BtnLevelUp").GetComponent<UISprite>().color = Color.white;
            goFightBtn.SetActive(true);
            tipRoot.SetActive(false);
            goFightBtn.GetComponent<UISprite>().color = Color.white;
            var own = TextManager.GetText_S(TextDef.pet_own);
            var fight = TextManager.GetText_S(TextDef.pet_fighting);

            goFightBtn.transform.FindChild("text").GetComponent<UILabel>().text = (goddessId == curCardTable.CardID) ? fight : own;
            if (goddessId == curCardTable.CardID)
                goFightBtn.GetComponent<UISprite>().color = Color.gray;

        }
        else
        {
            tipRoot.SetActive(true);
            tipLbl.text = GetUnlockDescribe(curCardTable);
            rootTransform.Find("PageGoddess/SpBg/BtnLevelUp").GetComponent<UISprite>().color = Color.gray;
            goFightBtn.SetActive(false);

        }

    }

	/// <summary>
	/// Formats a {id, value, type} property entry: Value type prints the integer, Percentage
	/// multiplies it by 100 and prints one decimal place with "%". Entries not of length 3, and
	/// other types, give "".
	/// </summary>
	private string GetValue(int[] property)
	{
	    if (property.Length == 3)
	    {
	        eDataType type = (eDataType) property[2];
	        switch (type)
	        {
	            case eDataType.Value:
	                return property[1] + "";
                case eDataType.Percentage:
                    return (property[1] * 100).ToString("0.0") + "%";
	        }
	    }
	    return "";
	}

    /// <summary>
    /// Maps the card id onto four art groups by id % 4, with 0 treated as 4; e.g. card 6 gives 2
    /// ("Luna_War1", shifted to x = -30) and card 8 gives 4 ("Luna_Night1"). It also resets the
    /// texture position first, as a side effect.
    /// </summary>
    private string GetTexBgRes()
    {
        int index = currCardId % 4;
        index = index == 0 ? 4 : index;

        texBg.transform.localPosition = new Vector3(-60, 0, 0);
        switch (index)
        {
            case 1:
                return "Luna_Kind1";
            case 2:
                texBg.transform.localPosition = new Vector3(-30, 0, 0);
                return "Luna_War1";
            case 3:
                return "Luna_Wisdom1";
        }
        //default case 4:
        return "Luna_Night1";        
    }

    /// <summary>
    /// In texture view the background is always "BG_Luna2"; in model view it uses the same id % 4
    /// grouping as GetTexBgRes.
    /// </summary>
    private string GetBgRes()
    {
        if (!isLookingShape)
            return "BG_Luna2";
        int index = currCardId % 4;
        index = index == 0 ? 4 : index;
        
        switch (index)
        {
            case 1:
                return "BG_LunaKind";
            case 2:
                return "BG_LunaWar";
            case 3:
                return "BG_LunaWisdom";
        }
        //default case 4:
        return "BG_LunaNight";    
    }

    /// <summary>
    /// Fills the unlock text with {0} = the name of the task at activeTaskList[1] and {1} = the
    /// goddess name; both stay empty when cfg is null or the task is not found.
    /// </summary>
    private string GetUnlockDescribe(Cfgtransform cfg)
    {
        int index = currCardId % 4;
        index = index == 0 ? 4 : index;

        string baseStr = TextManager.GetText_S(TextDef.goddess_unlock_string);
        string goddessName = "";
        string taskName = "";
        if (cfg != null)
        {
            goddessName = cfg.Name;
            Cfgtask task = Cfgtask.Get(cfg.activeTaskList[1]);
            if (task != null)
                taskName = task.name;
        }
        return string.Format(baseStr, taskName, goddessName); 
    }

    /// <summary>
    /// Loads the background for the current view unless it is the same path as the last request; it
    /// shares lastModelPath with ShowModel.
    /// </summary>
    private void LoadBg()
    {
        var resPath = "Textures/UI/" + GetBgRes();
        if (resPath.Equals(lastModelPath)) return;
        lastModelPath = resPath;
        TextureLoader.AsyncLoadTexture("Textures/UI/" + GetBgRes(), retObject =>
        {
            var TransPanel = UIManager.Instance.FindUISceneByType<TransformPanel>();
            Texture2D tex = retObject as Texture2D;
            if (TransPanel != null && tex != null)
            {
                if (bg != null)
                    bg.mainTexture = tex;
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
    }


	/// <summary>
	/// Reuses the existing children of the List node and clones child 0 for each missing row at y =
	/// i * -110; e.g. 5 cards with 3 children clone rows at y = -330 and -440.
	/// </summary>
	private void InitListTrans(int count)
	{
		listTrans = new List<Transform>();
		Transform list = rootTransform.Find("PageGoddess/List");
		GameObject child = list.GetChild(0).gameObject;
		Transform trans = null;
		for (int i = 0; i < count; i++)
		{
			if (list.childCount <= i)
			{

				trans = (GameObject.Instantiate(child) as GameObject).transform;
				trans.parent = list;
				trans.localPosition = new Vector3(0, i * -110, 0);
				trans.localScale = Vector3.one;
			}
			else
			{
				trans = list.GetChild(i);
			}
			// Handlers are assigned with =, so calling this again does not stack click handlers on
			// reused rows.
			UIEventListener.Get(trans.gameObject).onClick = OnClickRoleHead;
			listTrans.Add(trans);
		}
	}

	/// <summary>
	/// Switches to the clicked card and refreshes everything; clicking the card already shown does
	/// nothing.
	/// </summary>
	private void OnClickRoleHead(GameObject go)
	{
        int cardID = int.Parse(go.name);
        WakeInfo wakeInfo = Singleton<TransformManager>.Instance.GetWakeInfo(cardID);

        if (currCardId == cardID)
            return;

        currCardId = cardID;
        UpdateUI();
	}

	/// <summary>
	/// Loads a model into the drag area, skipping a path already loaded and unloading the previous
	/// model first.
	/// </summary>
	private void ShowModel(string path)
	{
        if (lastModelPath == path) return;
		lastModelPath = path;
        // Replaces each literal double backslash in the path with "/".
        path = path.Replace("\\\\", "/");
        if (transModel != null)
        {
            PelroTo.GameAssetsLoader.Unload(ref transModel);
            animModel = null;
        }
        PelroTo.GameAssetsLoader.LoadModelFromFileAsync(path, (Transform objHandler) =>
        {
            // Stops when the loader hands back a destroyed or null transform.
            if (!(bool)objHandler) return;
            var localGoddess = UIManager.Instance.FindUISceneByType<TransformPanel>();
			if (localGoddess != null)
			{
                // Goes through the panel found again by type rather than this instance; if no
                // panel remains, the loaded model is unloaded in the else branch.
                localGoddess.transModel = objHandler;
                localGoddess.transModel.parent = transModelRoot;
                UnityUtils.SetLayerRecursively(localGoddess.transModel, PelroTo.LayerUtils.UIRole);
                localGoddess.transModel.localScale = Vector3.one * 40;
                localGoddess.transModel.localPosition = new Vector3(-10f, -180f, 1000f);
                localGoddess.transModel.localRotation = Quaternion.Euler(0, 177, 0);
                localGoddess.animModel = localGoddess.transModel.GetComponent<Animation>();
                localGoddess.PlayModelIdle();
			}
			else
			{
                PelroTo.GameAssetsLoader.Unload(ref objHandler);
			}
        });
	}

    /// <summary>
    /// Always reloads, unlike ShowModel: it unloads the current model and loads the given path
    /// asynchronously at scale 300.
    /// </summary>
    private void ShowShapeModel(string path)
    {
        path = path.Replace("\\\\", "/");
        if (transModel != null)
        {
            PelroTo.GameAssetsLoader.Unload(ref transModel);
        }
        PelroTo.GameAssetsLoader.LoadModelFromFileAsync(path, (Transform objHandler) =>
        {
            if (!(bool)objHandler) return;
            var goddess = UIManager.Instance.FindUISceneByType<TransformPanel>();
            if (goddess != null)
            {
                transModel = objHandler;
                transModel.parent = transModelRoot;
                UnityUtils.SetLayerRecursively(transModel, PelroTo.LayerUtils.UIRole);
                transModel.localScale = Vector3.one * 300;
                transModel.localRotation = Quaternion.Euler(0, 177, 0);
                animModel = transModel.GetComponent<Animation>();

                var adjustDepth = 2.0f;
                // Places the model at the drag area's world position, adjusted by the helper using
                // depth 2.0.
                transModel.position = Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(transModelRoot.position, adjustDepth);

                PlayModelIdle();
            }
            else
            {
                PelroTo.GameAssetsLoader.Unload(ref objHandler);
            }
        });
    }

	/// <summary>
	/// Returns a fixed Chinese label for property types 1 to 4, and "" for any other type.
	/// </summary>
	private string GetProperty2Name(int type)
	{
		switch(type)
		{
			case 1:
				return "经验加成";
			case 2:
				return "药水恢复加成";
			case 3:
				return "伤害加成";
			case 4:
				return "伤害减免";
        }
		return "";
	}

    /// <summary>
    /// Undoes what setup and use acquired: the preview camera, the loaded model, the red-point
    /// callbacks and the pending refresh timeout.
    /// </summary>
    protected override void OnPreDestroy()
    {
        // Clearing the remembered path means a reopened panel loads its background again.
        lastModelPath = "";
        if(UIManager.Instance!= null)
            UIManager.Instance.CloseCamera(Common.CameraType.PlayerPreview);

        if (transModel != null)
        {
            PelroTo.GameAssetsLoader.Unload(ref transModel);
        }
        animModel = null;


        Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdateRedPoint, RedPointType.Goddess, RedPointType.GoddessRes);

        TimerUtil.RemoveTimeOut(timeID);
    }

    /// <summary>
    /// Asks the server to make the selected card the active goddess; if it already is, only a
    /// prompt is shown.
    /// </summary>
    private void OnGoFight(GameObject go)
    {
        if (curCardInfo == null)
            return;
        if ( PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.GoddessId) == curCardInfo.m_cardID)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_isFight));
            return;
        }
        //发送请求
        U2GS_CallGoddess sender = new U2GS_CallGoddess();
        sender.m_cardID = curCardInfo.m_cardID;
        Network.Networker.Instance.SendMessage(sender);
        // Flag on TransformManager set when the call request is sent.
        Singleton<TransformManager>.Instance.needFightTip = true;

    }

    /// <summary>
    /// Toggles between the 3D model view and the texture view, then loads the background for the
    /// new view.
    /// </summary>
    private void OnGoShape(GameObject go)
    {
        isLookingShape = !isLookingShape;
        transModelRoot.gameObject.SetActive(isLookingShape);
        texBg.gameObject.SetActive(!isLookingShape);
        lookingShapeGo.SetActive(!isLookingShape);
        lookingTextureGo.SetActive(isLookingShape);
        LoadBg();
    }

    /// <summary>
    /// Scales the drag root, which also scales the model parented under it.
    /// </summary>
    public void SetModelScale(Vector3 scale)
    {
        transModelRoot.transform.localScale = scale;
    }

    private void OnActiveSkill(GameObject go)
    {
        OpenSkillTipsPanel(activeSkillBtn.transform);
    }

    private void OnPassiveSkill_I(GameObject go)
    {
        // Passive buttons pass their 1-based slot number, which OpenSkillTipsPanel uses for array
        // indexing after subtracting 1.
        OpenSkillTipsPanel(passiveSkill_IBtn.transform, false, 1);
    }

    private void OnPassiveSkill_II(GameObject go)
    {
        OpenSkillTipsPanel(passiveSkill_IIBtn.transform, false, 2);
    }

    private void OnPassiveSkill_III(GameObject go)
    {
        OpenSkillTipsPanel(passiveSkill_IIIBtn.transform, false, 3);
    }

    /// <summary>
    /// Fills and shows the skill tips next to the pressed button; it relies on curCardInfo,
    /// curCardCfg and curStartPassiveSkills set by the last UpdateSkillData.
    /// </summary>
    private void OpenSkillTipsPanel(Transform lookAt, bool isActive = true, int passiveSlot = -1)
    {
        skillTips_skillName.text = "";
        skillTips_skillDescribe.text = "";
        skillTips_nextLevelCondition.text = "";
        skillTips_nextLevelDescribe.text = "";
        // The world position is reset to the button before the offset is added, so repeated opens
        // do not accumulate offsets.
        skillTipsPanelOffset.position = lookAt.position;
        if (!isActive)
        {
            skillTips_skillTitle.text = string.Format(TextManager.GetText_S(TextDef.transform_skill2));
            // Slots above m_unlockStateMax are locked; e.g. with m_unlockStateMax 1, slot 1 shows
            // the current skill while slots 2 and 3 show their starting skills in the short
            // 185-high layout with no next-level section.
            if (passiveSlot > curCardInfo.m_unlockStateMax)
            {
                skillTips_skillName.text = Cfgskill.Get(curStartPassiveSkills[passiveSlot - 1]).SkillName.ToString();
                UIResourPath.SetAllIcon(ResourceType.Skill, skillTips_skillIcon, Cfgskill.Get(curStartPassiveSkills[passiveSlot - 1]).SkillIcon.ToString());
                skillTips_skillDescribe.text = Cfgskill.Get(curStartPassiveSkills[passiveSlot - 1]).SkillInfo.ToString();
                skillTips_nextLevelCondition.text = "";
                skillTips_nextLevelDescribe.text = "";
                skillTipsPanelOffset.localPosition += offSet_Lock;
                skillTips_Bg.height = 185;
                skillTips_Line.SetActive(false);
                skillTips_NextRoot.SetActive(false);
            }
            else
            {
                skillTips_skillName.text = Cfgskill.Get(curCardCfg.passiveSkills[passiveSlot - 1]).SkillName.ToString();
                UIResourPath.SetAllIcon(ResourceType.Skill, skillTips_skillIcon, Cfgskill.Get(curCardCfg.passiveSkills[passiveSlot - 1]).SkillIcon.ToString());
                skillTipsPanelOffset.localPosition += offSet;
                skillTips_Bg.height = 333;
                skillTips_Line.SetActive(true);
                skillTips_NextRoot.SetActive(true);
                Cfgskill curSkillCfg = Cfgskill.Get(curCardCfg.passiveSkills[passiveSlot - 1]);
                skillTips_skillDescribe.text = (curSkillCfg == null) ? "" : curSkillCfg.SkillInfo;
                // Asks for the config where this passive slot next changes; null is taken to mean
                // the skill is at its top level.
                Cfgtransform nextLevelCfg = Cfgtransform.GetNextLevelGoddessCfg(curCardCfg, false, passiveSlot);
                bool isTopLevel = (nextLevelCfg == null);
                if (isTopLevel)
                {
                    skillTips_nextLevelCondition.text = "";
                    skillTips_nextLevelDescribe.text = string.Format(TextManager.GetText_S(TextDef.transform_levelmax));
                    skillTips_nextSkillRoot.SetActive(false);
                }
                else
                    if (nextLevelCfg != null && curSkillCfg != null)
                    {
                        Cfgskill nextSkillCfg = Cfgskill.Get(nextLevelCfg.passiveSkills[passiveSlot - 1]);
                        if (nextSkillCfg == null)
                            return;
                        skillTips_nextLevelCondition.text = string.Format(TextManager.GetText_S(TextDef.transform_levellimit), nextLevelCfg.Level);
                        skillTips_nextSkillRoot.SetActive(true);
                        skillTips_nextLevelDescribe.text = nextSkillCfg.SkillInfo_sp;
                        skillTips_nextSkillName.text = nextSkillCfg.SkillName.ToString();
                        UIResourPath.SetAllIcon(ResourceType.Skill, skillTips_nextSkillIcon, nextSkillCfg.SkillIcon.ToString());
                    }
            }
        }
        else
        {
            skillTipsPanelOffset.localPosition += offSet;
            skillTips_Bg.height = 333;
            skillTips_Line.SetActive(true);
            skillTips_NextRoot.SetActive(true);
            skillTips_skillTitle.text = string.Format(TextManager.GetText_S(TextDef.transform_skill));
            // The active skill always comes from activeSkills[0] of the current level config.
            Cfgskill curSkillCfg = Cfgskill.Get(curCardCfg.activeSkills[0]);
            UIResourPath.SetAllIcon(ResourceType.Skill, skillTips_skillIcon, curSkillCfg.SkillIcon.ToString());
            skillTips_skillName.text = curSkillCfg.SkillName;
            skillTips_skillDescribe.text = (curSkillCfg == null) ? "" : curSkillCfg.SkillInfo;
            Cfgtransform nextLevelCfg = Cfgtransform.GetNextLevelGoddessCfg(curCardCfg, true);
            bool isTopLevel = (nextLevelCfg == null);
            if (isTopLevel)
            {
                skillTips_nextLevelCondition.text = "";
                skillTips_nextLevelDescribe.text = string.Format(TextManager.GetText_S(TextDef.transform_levelmax));
                skillTips_nextSkillRoot.SetActive(false);
            }
            else
                if (nextLevelCfg != null && curSkillCfg != null)
                {
                    Cfgskill nextSkillCfg = Cfgskill.Get(nextLevelCfg.activeSkills[0]);
                    if (nextSkillCfg == null)
                        return;
                    skillTips_nextLevelCondition.text = string.Format(TextManager.GetText_S(TextDef.transform_levellimit), nextLevelCfg.Level);
                    skillTips_nextSkillRoot.SetActive(true);
                    skillTips_nextLevelDescribe.text = nextSkillCfg.SkillInfo_sp;
                    skillTips_nextSkillName.text = nextSkillCfg.SkillName.ToString();
                    UIResourPath.SetAllIcon(ResourceType.Skill, skillTips_nextSkillIcon, nextSkillCfg.SkillIcon.ToString());
                }
        }

        skillTipsPanel.SetActive(true);
    }

    private void CloseSkillTipsPanel()
    {
        skillTipsPanel.SetActive(false);
    }

    /// <summary>
    /// Loads the current-level config and the start-passive list for the selected card, then sets
    /// the icon, lock and name of the active button and all three passive buttons. It returns early
    /// without touching the buttons if wake info or config is missing.
    /// </summary>
    private void UpdateSkillData()
    {
        curCareer = 101;
        if (PelnoTra.LPersistentData.props != null)
            curCareer = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
        curCardInfo = Singleton<TransformManager>.Instance.GetWakeInfo(currCardId);
        if (curCardInfo == null)
            return;
        curCardCfg = Cfgtransform.Get(Cfgplayer_desc.GetBaseCareer(curCareer), currCardId, curCardInfo.m_level);
        if (curCardCfg == null)
            return;
        // Same id % 4 grouping as the art helpers, with 0 mapped to 4, used as the key into
        // goddessStartPassiveSkillsMap.
        int cardIndex = (currCardId % 4 == 0) ? 4 : currCardId % 4;
        curStartPassiveSkills = Singleton<TransformManager>.Instance.goddessStartPassiveSkillsMap[cardIndex];

        UIResourPath.SetAllIcon(ResourceType.Skill, activeSkillBtn.transform.Find("icon").GetComponent<UISprite>(), Cfgskill.Get(curCardCfg.activeSkills[0]).SkillIcon.ToString());
        // Active skill is locked while progress is 100 or less; its label then shows the unlock
        // text with level 1.
        activeSkillBtn.transform.Find("lock").gameObject.SetActive(curCardInfo.m_activeProgress <= 100);
        if (curCardInfo.m_activeProgress > 100)
        {
            activeSkillBtn.transform.Find("icon").GetComponent<UISprite>().color = Color.white;
            activeSkillBtn.transform.Find("name").GetComponent<UILabel>().text = Cfgskill.Get(curCardCfg.activeSkills[0]).SkillName.ToString();
        }
        else
        {
            activeSkillBtn.transform.Find("icon").GetComponent<UISprite>().color = Color.gray;
            activeSkillBtn.transform.Find("name").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.goddess_skill_unlock), 1);
        }

        for (int i = 0; i < 3; i++)
        {
            // Passive slot i + 1 is locked when above m_unlockStateMax; it then shows the starting
            // skill and the unlock level from the config returned by Cfgtransform.Get(m_cardID, i
            // + 1).
            if (i + 1 > curCardInfo.m_unlockStateMax)
            {
                Cfgtransform curSkillCfg = Cfgtransform.Get(curCardInfo.m_cardID, i + 1);
                if (i == 0)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, passiveSkill_IBtn.transform.Find("icon").GetComponent<UISprite>(), Cfgskill.Get(curStartPassiveSkills[i]).SkillIcon.ToString());
                    passiveSkill_IBtn.transform.Find("lock").gameObject.SetActive(true);
                    passiveSkill_IBtn.transform.Find("name").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.goddess_skill_unlock), curSkillCfg.Level);
                    passiveSkill_IBtn.transform.Find("icon").GetComponent<UISprite>().color = Color.gray;
                }
                else if (i == 1)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, passiveSkill_IIBtn.transform.Find("icon").GetComponent<UISprite>(), Cfgskill.Get(curStartPassiveSkills[i]).SkillIcon.ToString());
                    passiveSkill_IIBtn.transform.Find("lock").gameObject.SetActive(true);
                    passiveSkill_IIBtn.transform.Find("name").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.goddess_skill_unlock), curSkillCfg.Level);
                    passiveSkill_IIBtn.transform.Find("icon").GetComponent<UISprite>().color = Color.gray;
                }
                else if (i == 2)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, passiveSkill_IIIBtn.transform.Find("icon").GetComponent<UISprite>(), Cfgskill.Get(curStartPassiveSkills[i]).SkillIcon.ToString());
                    passiveSkill_IIIBtn.transform.Find("lock").gameObject.SetActive(true);
                    passiveSkill_IIIBtn.transform.Find("name").GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.goddess_skill_unlock), curSkillCfg.Level);
                    passiveSkill_IIIBtn.transform.Find("icon").GetComponent<UISprite>().color = Color.gray;
                }
            }
            else
            {
                // Unlocked slots show the current level's passive skill at index i, with the lock
                // hidden and the icon in white.
                if (i == 0)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, passiveSkill_IBtn.transform.Find("icon").GetComponent<UISprite>(), Cfgskill.Get(curCardCfg.passiveSkills[i]).SkillIcon.ToString());
                    passiveSkill_IBtn.transform.Find("lock").gameObject.SetActive(false);
                    passiveSkill_IBtn.transform.Find("name").GetComponent<UILabel>().text = Cfgskill.Get(curCardCfg.passiveSkills[i]).SkillName.ToString();
                    passiveSkill_IBtn.transform.Find("icon").GetComponent<UISprite>().color = Color.white;
                }
                else if (i == 1)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, passiveSkill_IIBtn.transform.Find("icon").GetComponent<UISprite>(), Cfgskill.Get(curCardCfg.passiveSkills[i]).SkillIcon.ToString());
                    passiveSkill_IIBtn.transform.Find("lock").gameObject.SetActive(false);
                    passiveSkill_IIBtn.transform.Find("name").GetComponent<UILabel>().text = Cfgskill.Get(curCardCfg.passiveSkills[i]).SkillName.ToString();
                    passiveSkill_IIBtn.transform.Find("icon").GetComponent<UISprite>().color = Color.white;
                }
                else if (i == 2)
                {
                    UIResourPath.SetAllIcon(ResourceType.Skill, passiveSkill_IIIBtn.transform.Find("icon").GetComponent<UISprite>(), Cfgskill.Get(curCardCfg.passiveSkills[i]).SkillIcon.ToString());
                    passiveSkill_IIIBtn.transform.Find("lock").gameObject.SetActive(false);
                    passiveSkill_IIIBtn.transform.Find("name").GetComponent<UILabel>().text = Cfgskill.Get(curCardCfg.passiveSkills[i]).SkillName.ToString();
                    passiveSkill_IIIBtn.transform.Find("icon").GetComponent<UISprite>().color = Color.white;
                }
            }
        }
    }

	/// <summary>
	/// -1 marks "no card chosen yet" and triggers the initial selection in UpdateUI.
	/// </summary>
	private int currCardId = -1;
    private int currIdleRestIndex = 1;
    /// <summary>
    /// Tip offset for the full layout with the next-level section; offSet_Lock is the smaller
    /// offset used by the short locked-passive layout.
    /// </summary>
    Vector3 offSet = new Vector3(-200, 200, 0);
    Vector3 offSet_Lock = new Vector3(-200, 55, 0);
    /// <summary>
    /// Starts in model view, so the first refresh shows the 3D model and the model-view background.
    /// </summary>
    private bool isLookingShape = true;
    private string lastBgPath = "";

}
