/*
 * Runs the warrior trial screen. On load it binds the panel's widgets, registers handlers for
 * three server replies and sends an init request. Each reply is merged into the stored init-ack
 * message, and UpdateWarriortrialData then redraws labels, hints, reward grids and the boss model
 * from the config row for the current checkpoint. A sweep reply overwrites record, current floor
 * and coin in that stored message, and a first-kill reward ack overwrites its claimed index, so
 * later redraws use the server's latest values. The checkpoint and sweep buttons do nothing until
 * the init ack has arrived. Closing unhooks those buttons and unloads the boss model, while
 * destruction disposes the message registration and closes the trial camera.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using Common;
using Network;
using Network.Messages;
using Msg = Network.Messages;
using Locale;
using PelroTo;
using Database;
using Game;

public class BraveTrialsPanel : MaximizeBasePanel
{
	public static int WarriorTrialId = 394;
	public static int WarriorTrialMapId = 506;

	private UILabel m_Checkpoint;

	private GameObject m_FirstKillReward;
	private EntitySkin m_monsterSkinUI;

	Transform m_model;

	private UILabel m_highestCheckpoint;
	private UILabel m_IronCoinsNum;
	private UILabel m_TimeLimite;
	private UILabel m_PassCount;

	private UIArrayTexture m_curCheckPoint;
	private UIArrayTexture m_Attack;
    private UIArrayTexture m_force;
    private Transform Hint;
    private Transform FirstAward;
    private GameObject FirstBtn;
    private GameObject m_btnSweepCheckpoint;
	private GameObject m_btnCheckPoint;
	private Transform m_newch;
	private GameObject m_btnTheCharts;

	private int m_BossId;
	/// <summary>
	/// Last sweep reply; SweepUpdateData copies only its record, current floor and coin into
	/// m_WarriorMsg.
	/// </summary>
	private GS2U_SweepWarriorTrialSuccess m_SweepMsg;
	/// <summary>
	/// Server trial state that every redraw reads; null until the init ack arrives and again after
	/// ClosePanel, which is what the button handlers test before acting.
	/// </summary>
	private GS2U_InitWarriorTrialAck m_WarriorMsg;
	private Cfgwarriortrial m_warriortrial;
	private GameObject m_ButtonClose;
    UITexture t_BG;
    UITexture t_New;
    private UILabel m_BOSSname;
    private NetMessageReg m_msgReg;
    /// <summary>
    /// Row count of the trial config, used as the ceiling for the current checkpoint; set at the
    /// end of OnUIResLoaded.
    /// </summary>
    private int m_WarriortrialCount;
	/// <summary>
	/// Reuses a live instance by reactivating its root, otherwise loads the prefab; either way the
	/// panel object is returned.
	/// </summary>
	public static BraveTrialsPanel Open()
	{
		BraveTrialsPanel browser = UIManager.Instance.FindUISceneByType<BraveTrialsPanel>(true);

		if (browser == null)
			browser = UIManager.Instance.OpenScene<BraveTrialsPanel>("UI/Panel/BraveTrialsPanel/BraveTrialsPanel", true, true);
		else
			browser.rootGameObject.SetActive(true);

		return browser;
	}

    public override UISceneType sceneType
    {
        get { return UISceneType.TopLayer; }
    }

	/// <summary>
	/// Every widget is looked up by its path under the root, so a renamed node in the prefab makes
	/// the matching Find return null and the chained GetComponent call throw.
	/// </summary>
	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();

        t_BG = rootTransform.Find("PanelOffset/Offset/Static/BackGround").GetComponent<UITexture>();
		Transform rightPanelTrans = rootTransform.Find("PanelOffset/Offset/RightPanel");

		m_btnTheCharts = rightPanelTrans.Find("btnTheCharts").gameObject;
		UIEventListener.Get(m_btnTheCharts).onClick = btnTheChartsHandler;

		m_btnSweepCheckpoint = rightPanelTrans.Find("Atrribute/btnSweepCheckPoint").gameObject;
		m_btnCheckPoint = rightPanelTrans.Find("Atrribute/btnCheckPoint").gameObject;
		m_FirstKillReward = rightPanelTrans.Find("Reward").gameObject;

		m_TimeLimite = rightPanelTrans.FindChild("time/value").GetComponent<UILabel>();
		m_PassCount = rightPanelTrans.FindChild("passcount/value").GetComponent<UILabel>();

		// These two handlers are added with += so that ClosePanel can remove exactly them with -=.
		UIEventListener.Get(m_btnSweepCheckpoint).onClick += btnSweepCheckPointHandler;
		UIEventListener.Get(m_btnCheckPoint).onClick += btnCheckPointHandler;

		Transform leftPanelTrans = rootTransform.Find("PanelOffset/Offset/LeftPanel");
		m_highestCheckpoint = leftPanelTrans.Find("Atrribute/List/0/Value").GetComponent<UILabel>();
		m_IronCoinsNum = leftPanelTrans.Find("Atrribute/List/1/Value").GetComponent<UILabel>();
		m_curCheckPoint = leftPanelTrans.Find("Atrribute/List/2/Value").GetComponent<UIArrayTexture>();
        FirstBtn = leftPanelTrans.FindChild("Frist/sprite").gameObject;
		m_Attack = leftPanelTrans.Find("Text/bt").GetComponent<UIArrayTexture>();
        Hint = leftPanelTrans.Find("Hint");
        m_force = leftPanelTrans.Find("Text1/bt").GetComponent<UIArrayTexture>();
        m_BOSSname= leftPanelTrans.Find("BOSSname").GetComponent<UILabel>();
		Transform middlePanelTrans = rootTransform.Find("PanelOffset/Offset/MAPInfoBasePanel");
        _LoadTexture(middlePanelTrans.Find("frame").GetComponent<UITexture>(), "Textures/UI/playerback");
        m_model = middlePanelTrans.Find("Info/Preview/Role");
		m_Checkpoint = middlePanelTrans.Find("Info/Checkpoint").GetComponent<UILabel>();
        FirstAward = middlePanelTrans.FindChild("FirstAward");
        m_newch= middlePanelTrans.FindChild("new");
        t_New = m_newch.GetComponent<UITexture>();
        _LoadTexture(t_BG, "Textures/UI/Base_Bg_81");
        _LoadTexture(t_New, "Textures/UI/Base_Bg_82");
        UIEventListener.Get(middlePanelTrans.Find("Info/Preview/Drag").gameObject).onDrag = OnDragModel;
        // Claims the first-kill reward for curawardid, the floor chosen by the last redraw; the id
        // is narrowed to ushort for the request, and the reply arrives as
        // GS2U_WarriorFirstKillReward_Ack.
        UIEventListener.Get(FirstAward.FindChild("Get").gameObject).onClick += (GameObject _go) =>
        {
            U2GS_WarriorFirstKillReward_Request msg = new U2GS_WarriorFirstKillReward_Request();
            msg.m_id = (ushort)curawardid;
            Networker.Instance.SendMessage(msg);
        };
        // Opens the first-kill popup for curawardid and fills its grid with that floor's awards;
        // the popup stays visible but empty if the floor has no config row or no award array.
        UIEventListener.Get(FirstBtn).onClick += (GameObject _go) =>
        {
            FirstAward.gameObject.SetActive(true);
            FirstAward.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_rewardtips), curawardid);
            Cfgwarriortrial cfg = Cfgwarriortrial.Get(curawardid);
            if (cfg == null) return;
            if (cfg.arrFirstkillaward == null) return;
            GameObject go = FirstAward.transform.FindChild("Award").gameObject;
            for (int i = 0; i < cfg.arrFirstkillaward.Length; i++)
            {
                int itemid = cfg.arrFirstkillaward[i].m_id;
                int count = cfg.arrFirstkillaward[i].m_num;
                GoodGrid good = null;
                Cfgitem ia = null;
                Cfgequipment ie = null;
                // Ids below 30000 are looked up as items and the rest as equipment, e.g. 29999
                // goes to Cfgitem and 30000 to Cfgequipment.
                bool isItem = itemid < 30000;
                if (itemid < 30000)
                {
                    ia = Database.Cfgitem.GetFromDict(itemid);
                }
                else
                {
                    ie = Database.Cfgequipment.GetFromDict(itemid);
                }
                if (isItem)
                    good = GoodGrid.Create(ia, count);
                else
                    good = GoodGrid.Create(ie, count);

                // High depths (109 to 120) layer background, icon and count in that order inside
                // the popup.
                good.transform.Find("Icon").GetComponent<UISprite>().depth = 110;
                good.transform.Find("BG").GetComponent<UISprite>().depth = 109;
                good.transform.Find("QualityBG").GetComponent<UISprite>().depth = 109;
                good.transform.Find("Num").GetComponent<UILabel>().depth = 120;
                Transform tf = good.transform;
                tf.parent = go.transform;
                tf.localPosition = Vector3.zero;
                tf.localRotation = Quaternion.identity;
                tf.localScale = Vector3.one;
                good.gameObject.layer = go.layer;
            }
            // Asks the grid to lay out the new children on its next update rather than at once.
            go.transform.GetComponent<UIGrid>().repositionNow = true;
        };
        // Hides the popup and empties its award grid so the next open starts clean;
        // DestroyImmediate is needed here because the loop tests childCount, which a deferred
        // Destroy would not lower, so the loop would never end.
        UIEventListener.Get(FirstAward.FindChild("Close").gameObject).onClick += (GameObject _go) =>
        {
            FirstAward.gameObject.SetActive(false);
            while (FirstAward.transform.FindChild("Award").childCount > 0)
            {
                GameObject.DestroyImmediate(FirstAward.transform.FindChild("Award").GetChild(0).gameObject);
            }
        };
		m_ButtonClose = rootTransform.Find("PanelOffset/Offset/ButtonClose").gameObject;
		UIEventListener.Get(m_ButtonClose).onClick += ClosePanel;

		// Binds one OnNetMessage overload per reply type; the registration lives until
		// OnPreDestroy disposes it.
		m_msgReg = new NetMessageReg(new[]
		{
			NetMessageReg.Bind<GS2U_SweepWarriorTrialSuccess>(OnNetMessage),
			NetMessageReg.Bind<GS2U_InitWarriorTrialAck>(OnNetMessage),
			NetMessageReg.Bind<GS2U_WarriorFirstKillReward_Ack>(OnNetMessage)
		});
		// The init ack to this request triggers the first full redraw through _InitData.
		WarriorTrialInit();
		UIManager.Instance.OpenCamera(Common.CameraType.BraveTrialCamera);
		m_WarriortrialCount = Cfgwarriortrial.rowCount;
	}
    /// <summary>
    /// Loads a texture asynchronously and, once it arrives as a Texture2D, assigns it, resizes the
    /// widget to it and adds it to m_dynaUsedTextures, even if the widget has gone by then.
    /// </summary>
    void _LoadTexture(UITexture uiTexture,string name= "Textures/UI/playerback")
    {
        TextureLoader.AsyncLoadTexture(name, delegate (UnityEngine.Object retObject)
        {
            Texture2D t = retObject as Texture2D;
            if (t != null)
            {
                if (uiTexture != null)
                {
                    uiTexture.mainTexture = t;
                    TextureLoader.ResizeUIByObj(uiTexture, retObject);
                }
                m_dynaUsedTextures.Add(t);
            }
            else
            {
                TextureLoader.UnloadTexture(ref t);
            }
        }, 0);
    }
    /// <summary>
    /// Asks the server for the trial state; the reply is handled by
    /// OnNetMessage(GS2U_InitWarriorTrialAck).
    /// </summary>
    void WarriorTrialInit()
	{
        U2GS_WarriorTrialInit stMsg = new U2GS_WarriorTrialInit();
        Networker.Instance.SendMessage(stMsg);
    }
    /// <summary>
    /// Sweep reply: kept, then merged into the stored state and redrawn.
    /// </summary>
    void OnNetMessage(GS2U_SweepWarriorTrialSuccess msg)
    {
        m_SweepMsg = msg;
        SweepUpdateData();
    }

    /// <summary>
    /// Init ack replaces the stored state as a whole, then triggers a full redraw.
    /// </summary>
    void OnNetMessage(GS2U_InitWarriorTrialAck msg)
    {
        m_WarriorMsg = msg;
        _InitData();
    }

    /// <summary>
    /// On success, lists the award items of the floor just claimed (m_maxReward), shows them in the
    /// item panel and closes the popup; in every case the new claimed index is stored and the panel
    /// redrawn, which moves curawardid on to the next floor with awards.
    /// </summary>
    void OnNetMessage(GS2U_WarriorFirstKillReward_Ack msg)
    {
        if (msg.m_isOK == true)
        {
            List<Goods.ShowItemInfo> PropList = new List<Goods.ShowItemInfo>();
            for (int i = 0; i < Database.Cfgwarriortrial.Get(msg.m_maxReward).arrFirstkillaward.Length; i++)
            {
                Goods.ShowItemInfo info = new Goods.ShowItemInfo();
                info.id = (uint)Database.Cfgwarriortrial.Get(msg.m_maxReward).arrFirstkillaward[i].m_id;
                info.num = (uint)Database.Cfgwarriortrial.Get(msg.m_maxReward).arrFirstkillaward[i].m_num;
                PropList.Add(info);
            }
            ItemShowPanel.OpenWithList(PropList, false, 0, true);
            // Invokes the Close button's own click delegate so the popup is hidden and its grid
            // emptied by the same code as a manual close.
            UIEventListener.Get(FirstAward.FindChild("Close").gameObject).onClick(FirstAward.FindChild("Close").gameObject);
        }
        m_WarriorMsg.m_maxReward = msg.m_maxReward;
        _InitData();
    }

    /// <summary>
    /// Central redraw: reads m_WarriorMsg and the config row for its current floor, refreshes every
    /// label, picks the next claimable first-kill floor, rebuilds the daily reward grid and reloads
    /// the boss model.
    /// </summary>
    void UpdateWarriortrialData()
    {
        // Clamps the current floor to the last config row, e.g. 120 rows and m_cur 121 gives 120;
        // the clamped value is written back into the stored message.
        if (m_WarriorMsg.m_cur >= m_WarriortrialCount)
        {
            m_WarriorMsg.m_cur = (ushort)m_WarriortrialCount;
        }
		m_curCheckPoint.SetFontScale(1.5f);
		m_curCheckPoint.SetStrContent(m_WarriorMsg.m_cur.ToString(), Color.white, '0');
        // Shows best record over the maximum floor, e.g. "35/120".
        m_highestCheckpoint.text = m_WarriorMsg.m_record + "/" + m_WarriorMsg.m_max;
		m_warriortrial = Cfgwarriortrial.Get(m_WarriorMsg.m_cur);

        // Combat power is the player's force plus the current mount and pet battle value; it is
        // compared with the floor's required attack to pick the hint.
        ulong force = WorldState.activeScene.GetLocalPlayer().GetForce() + (ulong)MountAndPet.MAndPManager.Instance.GetCurBattleValue();
        m_Attack.GetComponent<UIArrayTexture>().SetStrContent(m_warriortrial.attack.ToString(), Color.white, '1');
        if (force >= (ulong)m_warriortrial.attack)
        {
            Hint.FindChild("sprite").GetComponent<UISprite>().spriteName = "Select_0";
            Hint.FindChild("text0").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_aboveattack);
        }
        else
        {
            Hint.FindChild("sprite").GetComponent<UISprite>().spriteName = "Icon_0";
            Hint.FindChild("text0").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_belowattack);
        }
        Hint.FindChild("text1").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_freshtips);
        // maxTime is in seconds and is shown as minutes:seconds, e.g. 150 gives "02:30".
        m_TimeLimite.text = string.Format("{0}:{1}", (m_warriortrial.maxTime / 60).ToString("00"), (m_warriortrial.maxTime % 60).ToString("00"));
        m_PassCount.text = m_WarriorMsg.m_curCount.ToString();
        m_force.GetComponent<UIArrayTexture>().SetStrContent(force.ToString(), Color.white, '1');
        // Floors that carry first-kill awards show the boss name wrapped in the warriortrial_name
        // format; others show the plain name.
        m_BOSSname.text = (m_warriortrial.arrFirstkillaward.Length == 0) ? Database.Cfgmonster.Get(m_warriortrial.bossid).ShowName : string.Format(Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_name), Database.Cfgmonster.Get(m_warriortrial.bossid).ShowName);
        // Next first-kill floor: the first floor after the last claimed one, up to m_max, with a
        // non-empty award list, e.g. claimed 10 with awards first on 15 gives 15; if none is found
        // it stays at claimed + 1.
        curawardid = m_WarriorMsg.m_maxReward + 1;
        for (int i = curawardid; i <= m_WarriorMsg.m_max; i++)
        {
            Cfgwarriortrial.Firstkillaward[] temp = Cfgwarriortrial.Get(i).arrFirstkillaward;
            if (temp!=null&& temp.Length != 0)
            {
                curawardid = i;
                break;
            }
        }
        FirstBtn.transform.parent.FindChild("count").GetComponent<UIArrayTexture>().SetFontScale(0.7f);
        FirstBtn.transform.parent.FindChild("count").GetComponent<UIArrayTexture>().SetStrContent("_"+curawardid.ToString()+"`", Color.white, '1');
        FirstAward.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_rewardtips), curawardid);

        // Claimable once the record has reached that floor: record 20 with curawardid 15 lights
        // the red dot and enables the Get collider, while curawardid 25 greys the button and
        // disables its collider so clicks are ignored.
        if (curawardid <= m_WarriorMsg.m_record)
        {
            FirstBtn.transform.FindChild("red").gameObject.SetActive(true);
            FirstAward.FindChild("Get").GetComponent<UISprite>().color = Color.white;
            FirstAward.FindChild("Get").GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            FirstBtn.transform.FindChild("red").gameObject.SetActive(false);
            FirstAward.FindChild("Get").GetComponent<UISprite>().color = Color.gray;
            FirstAward.FindChild("Get").GetComponent<BoxCollider>().enabled = false;
        }

        // The "new" badge is hidden only while the best record is above the current floor.
        if (m_WarriorMsg.m_record > m_WarriorMsg.m_cur)
        {
            m_newch.gameObject.SetActive(false);
        }
        else
        {
            m_newch.gameObject.SetActive(true);
        }
        {
            int count = m_FirstKillReward.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObject.Destroy(m_FirstKillReward.transform.GetChild(i).gameObject);
            }
        }
        // Emptied synchronously so that Reposition below lays out only the rewards created next.
        while (m_FirstKillReward.transform.childCount > 0)
        {
            GameObject.DestroyImmediate(m_FirstKillReward.transform.GetChild(0).gameObject);
        }

        // Each row of dailykillaward is read as an [item id, count] pair.
        int[][] cfg = m_warriortrial.dailykillaward;
        if (cfg.Length != 0)
        {
            for (int i = 0; i < cfg.Length; i++)
            {
                CreateReward(cfg[i][0], cfg[i][1]);
            }
        }
        m_FirstKillReward.GetComponent<UIGrid>().Reposition();
		// Loaded last because it reads m_warriortrial, which was set for the clamped current floor
		// above.
		PreviewModel();
    }
    /// <summary>
    /// Floor whose first-kill reward the popup shows and the Get button claims; 0 until the first
    /// redraw.
    /// </summary>
    int curawardid = 0;
    /// <summary>
    /// Builds one reward icon in the daily reward grid, using the same 30000 split between items
    /// and equipment as the popup but with lower depths (9 and 10); the caller repositions the
    /// grid.
    /// </summary>
    GameObject CreateReward(int itemid, int count)
    {
        GoodGrid good = null;
        Cfgitem ia = null; Cfgequipment ie = null;
        bool isItem = itemid < 30000;
        if (itemid < 30000)
        {
            ia = Cfgitem.GetFromDict(itemid);
        }
        else
        {
            ie = Cfgequipment.GetFromDict(itemid);
        }
        if (isItem)
            good = GoodGrid.Create(ia, count);
        else
            good = GoodGrid.Create(ie, count);

        good.transform.Find("Icon").GetComponent<UISprite>().depth = 10;
        good.transform.Find("BG").GetComponent<UISprite>().depth = 9;
        good.transform.Find("QualityBG").GetComponent<UISprite>().depth = 9;
        Transform tf = good.transform;
        tf.parent = m_FirstKillReward.transform;
        tf.localPosition = Vector3.zero;
        tf.localRotation = Quaternion.identity;
        tf.localScale = Vector3.one;
        good.gameObject.layer = m_FirstKillReward.layer;

        return good.gameObject;
    }

	/// <summary>
	/// InitData runs first, then the panel is redrawn from m_WarriorMsg.
	/// </summary>
	void _InitData()
	{
		InitData();
		// update data
        UpdateWarriortrialData();
	}

    /// <summary>
    /// Only record, current floor and coin change; pass count, maximum floor and claimed index keep
    /// their last values, and m_WarriorMsg must already be set.
    /// </summary>
    void SweepUpdateData()
    {
        m_WarriorMsg.m_record = m_SweepMsg.m_record;
        m_WarriorMsg.m_cur = m_SweepMsg.m_cur;
        m_WarriorMsg.m_coin = m_SweepMsg.m_coin;
        UpdateWarriortrialData();
    }

	void btnTheChartsHandler(GameObject go)
	{
		RankPanel.Open(RankPanel.TRankType.WarriorTrial);
	}
	/// <summary>
	/// Does nothing before the init ack or past the last config row; otherwise opens the clear
	/// panel for the floor's map, and the sweep request is sent only from that panel's confirm
	/// callback, with the map id narrowed to a byte.
	/// </summary>
	void btnSweepCheckPointHandler(GameObject go)
	{
		if (m_WarriorMsg == null || m_WarriorMsg.m_cur > (ushort)m_WarriortrialCount)
		{
			return;
		}
		Cfgwarriortrial point = Database.Cfgwarriortrial.Get(m_WarriorMsg.m_cur);
		Cfgmapsetting cfg = point == null ? null : Database.Cfgmapsetting.Get(point.mapid);
        
		if (cfg != null)
		{
            Game.GlobalUI.sharedInstance.Get<CopyClearPanel>(Game.GlobalUI.GroupId.Default).OpenCopyClearPanel(cfg, () =>
            {
				// send sweep msg
				U2GS_SweepWarriorTrial stMsg = new U2GS_SweepWarriorTrial();
				stMsg.m_mapID = (byte)point.mapid;
				Networker.Instance.SendMessage(stMsg);
			});

            // The current floor and best record are handed to the clear panel after it opens.
            Game.GlobalUI.sharedInstance.Get<CopyClearPanel>(Game.GlobalUI.GroupId.Default).m_curPoint = m_WarriorMsg.m_cur;
            Game.GlobalUI.sharedInstance.Get<CopyClearPanel>(Game.GlobalUI.GroupId.Default).m_historyMaxFloor = m_WarriorMsg.m_record;
        }
	}
	/// <summary>
	/// Team-type maps go to team matching; a player already in a team is asked to leave first; a
	/// solo player with enough power starts at once, one without it gets a warning with the choice
	/// to improve power or start anyway; without a map config the start request is sent directly.
	/// </summary>
	void btnCheckPointHandler(GameObject go)
	{
        if (m_WarriorMsg == null || m_WarriorMsg.m_cur > (ushort)m_WarriortrialCount) return;
        // Uses m_warriortrial from the last redraw, so the init ack must have been drawn before
        // this compare.
        bool bForceEnough = (WorldState.activeScene.GetLocalPlayer().GetForce() + (ulong)MountAndPet.MAndPManager.Instance.GetCurBattleValue()) >= (ulong)m_warriortrial.attack;
        NewTeamManager nm = NewTeamManager.Instance;
        Cfgwarriortrial point = Cfgwarriortrial.Get(m_WarriorMsg.m_cur);
        Cfgmapsetting mapCfg = point == null ? null : Cfgmapsetting.Get(point.mapid);
        if (mapCfg != null)
        {
            if (mapCfg.teamtype > 0)
            {
                nm.ToTeam(mapCfg.id);
                return;
            }
            else
            {
                if (nm.myTeamInfo != null)//若队伍中存在，询问是否离队继续
                {
                    AskLeaveTeamToCopy((ulong)mapCfg.id, bForceEnough);
                    return;
                }
                else
                {
                    if (bForceEnough)
                    {
                        // send continue msg
                        U2GS_BeginWarriorTrial stMsg = new U2GS_BeginWarriorTrial();
                        Networker.Instance.SendMessage(stMsg);
                    }
                    //战力不足
                    else
                    {                        
                            ButtonInformation improveForceButtonInfo = new ButtonInformation();
                            improveForceButtonInfo.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_btn2);
                            improveForceButtonInfo.buttonFunc = delegate { MainMenuPanel.MainMenuFunc(TMenuType.ImproveForcePanel); };


                            ButtonInformation buttonInfo = new ButtonInformation();
                            buttonInfo.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_btn1);
                            buttonInfo.buttonFunc = delegate 
                            {
                                U2GS_BeginWarriorTrial stMsg = new U2GS_BeginWarriorTrial();
                                Networker.Instance.SendMessage(stMsg);
                            };

                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsgNew, Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_belowwarn), improveForceButtonInfo, buttonInfo);
                    }
                }
            }
        }
        else
        {
            // send continue msg
            U2GS_BeginWarriorTrial stMsg = new U2GS_BeginWarriorTrial();
            Networker.Instance.SendMessage(stMsg);
        }
	}
    /// <summary>
    /// 询问是否离队继续战斗
    /// </summary>
    /// <param name="mapID"></param>
    /// <param name="forceEnough"></param>
    private void AskLeaveTeamToCopy(ulong mapID, bool forceEnough)
    {
        // On confirm, starts the trial as a team operation on mapID, after the same low-power
        // warning when forceEnough is false; the cancel button has no delegate here.
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.C_4);
        cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        confirmButton.buttonDelegate = delegate(UnityEngine.GameObject o)
        {
            //是
            if (forceEnough)
            {
                NewTeamManager.Instance.RequestTeamOp((int)OP_TEAM_ACTION.TA_CHALLENGE_WARRIORTRIAL, mapID, 0);
            }
            //战力不足
            else
            {
                    ButtonInformation improveForceButtonInfo = new ButtonInformation();
                    improveForceButtonInfo.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_btn2);
                    improveForceButtonInfo.buttonFunc = delegate { MainMenuPanel.MainMenuFunc(TMenuType.ImproveForcePanel); };


                    ButtonInformation buttonInfo = new ButtonInformation();
                    buttonInfo.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_btn1);
                    buttonInfo.buttonFunc = delegate { NewTeamManager.Instance.RequestTeamOp((int)OP_TEAM_ACTION.TA_CHALLENGE_WARRIORTRIAL, mapID, 0); };

                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsgNew, Locale.TextManager.GetText_S(Locale.TextDef.warriortrial_belowwarn), improveForceButtonInfo, buttonInfo);
            }
        };
        string msg = Locale.TextManager.GetText_S(Locale.TextDef.team_string_09);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, confirmButton, cancelButton);
    }

	/// <summary>
	/// Spins the boss model about its vertical axis by half the horizontal drag, e.g. 40 pixels to
	/// the right turns it -20 degrees.
	/// </summary>
	private void OnDragModel(GameObject go, Vector2 delta)
	{
        if (m_monsterSkinUI != null && m_monsterSkinUI.root != null)
        {
            m_monsterSkinUI.root.Rotate(0, -delta.x / 2, 0);
        }
	}

	/// <summary>
	/// Runs when the skin has loaded: puts it under the preview node turned 180 degrees, raises it
	/// by the body's CharacterController height adjusted for UI size, and loops the idle animation.
	/// </summary>
	void OnSkinChange(int type, object param)
	{
		if (m_monsterSkinUI != null)
		{
			m_monsterSkinUI.root.parent = m_model;
			m_monsterSkinUI.root.localScale = Vector3.one;
			m_monsterSkinUI.root.localRotation = Quaternion.Euler(0, 180, 0);
			float h = m_monsterSkinUI.body.gameObject.GetComponent<CharacterController>().height;
			m_monsterSkinUI.root.position = Common.CommonHelper.UIHelps.GetTargetObjectWorldPosAdjustedByUISize(m_model.position, h);
			m_monsterSkinUI.Play("idle", WrapMode.Loop, true, 0.2f, 1f);
			if (m_monsterSkinUI.mainAnimationPlayer != null)
				m_monsterSkinUI.mainAnimationPlayer.cullingType = AnimationCullingType.BasedOnRenderers;
		}
	}
	/// <summary>
	/// Unloads any previous boss skin first so only one model exists, scales the preview node by
	/// 100 times UIScale (1.5 gives 150), then creates a new skin on the UI role layer; placement
	/// waits for OnSkinChange.
	/// </summary>
	void PreviewModel()
	{
		if (m_monsterSkinUI != null)
		{
			EntitySkinManager.Instance.UnLoad(m_monsterSkinUI);
			m_monsterSkinUI = null;
		}
        Cfgmonster cfg = Cfgmonster.GetFromDict(m_warriortrial.bossid);
        float scale = 100.0f * cfg.UIScale;
        m_model.localScale = Vector3.one * scale;
		m_monsterSkinUI = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(0, LayerUtils.UIRole, false);
		m_monsterSkinUI.SetChangeCallback(OnSkinChange);
		if (cfg != null)
		{
			string path = cfg.modelPath;
			m_monsterSkinUI.SetSkinPath(SkinComponentsType.Body, path);
		}
	}

	/// <summary>
	/// Unhooks the buttons, clears the stored messages so the handlers' null checks stop them, and
	/// unloads the boss skin before closing the scene; the message registration is left for
	/// OnPreDestroy.
	/// </summary>
	void ClosePanel(GameObject go = null)
	{
		UIEventListener.Get(m_btnSweepCheckpoint).onClick -= btnSweepCheckPointHandler;
		UIEventListener.Get(m_btnCheckPoint).onClick -= btnCheckPointHandler;
		m_SweepMsg = null;
		m_WarriorMsg = null;
		m_warriortrial = null;
		if (m_monsterSkinUI != null)
		{
			EntitySkinManager.Instance.UnLoad(m_monsterSkinUI);
			m_monsterSkinUI = null;
		}
		UIManager.Instance.CloseScene(this, true);
	}

	/// <summary>
	/// Disposes the reply bindings and closes the trial camera opened in OnUIResLoaded.
	/// </summary>
	protected override void OnPreDestroy()
	{
		if (m_msgReg != null)
		{
			m_msgReg.Dispose();
			m_msgReg = null;
		}
		if (UIManager.Instance != null)
		{
			UIManager.Instance.CloseCamera(Common.CameraType.BraveTrialCamera);
		}
	}

	public override void OnUpdate()
	{
	}
}
