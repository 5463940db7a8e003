/*
 * Runs the pool shooting mini-game panel. Open reuses or creates the scene, stores the welcome
 * message and calls InitPanel, which starts the begin and end countdowns and builds the score bar
 * with its reward rows. Update ticks the begin countdown down once per second. A reset message
 * places each listed NPC at a configured pair of points, tweens it up and plays a shooting effect
 * at the end of the tween; a score message updates the bar and opens a result popup. HideNpc
 * coroutines share m_IndexCount and m_EffectIDlist to decide when to tell the server shooting is
 * over and when to hide the NPCs and unload the effects.
 */
using PelnoTra;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.CommonHelper;
using Network.Messages;
using Network;
using FloatCountdown;
using PelroTo;
using PelroTo.VFX;
using System;
using Common;
using Database;

/// <summary>
/// 情人泳池
/// </summary>
public class DatePoolParty : UIScene
{
	/// <summary>
	/// 射击特效
	/// </summary>
	private const string VFX_Shooting = "other/vfx_26_102";
	/// <summary>
	/// 射击特效挂点
	/// </summary>
	private const string ChargeEffectSlot = "p_m_origin";

	/// <summary>
	/// 购买道具倒计时
	/// </summary>
	private ulong m_endWaitTime = 1;
	/// <summary>
	/// Seconds between ticks of the begin countdown in Update.
	/// </summary>
	private float m_beginWaitTime = 1f;

	/// <summary>
	/// True when the score panel is slid in at x = 0; OnButtonExpandInfo flips it.
	/// </summary>
	private bool m_isExpandPebble = true;
	/// <summary>
	/// Keys are score thresholds from the reward config and values are the "vfx" child of each
	/// reward row; setScore turns a value on once the score reaches its key.
	/// </summary>
	Dictionary<int, GameObject> m_DicSocreItem = new Dictionary<int, GameObject>();//根据奖励存游戏物体

	private Countdown m_Countdown;
	private UILabel m_timeLabel;

	private UILabel m_curIntegral;
	private UIProgressBar m_pressbar;

	private Transform m_beginTime;
	private UISprite m_beginCountdownSp;
	/// <summary>
	/// Seconds left before the round starts, taken from the welcome message.
	/// </summary>
	private int m_beginCountDown;
	/// <summary>
	/// Begin plus end time, so the main panel's countdown spans both phases, e.g. 5 + 60 = 65.
	/// </summary>
	private int m_endCountDown;

	private bool m_isBegin;

	private ulong m_endInitTime;
	/// <summary>
	/// Time.time at which Update may tick again; it starts at 0, so the first tick comes on the
	/// first frame.
	/// </summary>
	private float m_beginInitTime;
	private ulong m_hours_0;
    private ulong m_minutes_0;
    private ulong m_seconds_0;
    private ulong m_hours_1;
    private ulong m_minutes_1;
    private ulong m_seconds_1;

	/// <summary>
	/// Divisor for the progress bar: the first value of the global "date_nbox_scoreMax" setting.
	/// </summary>
	private int m_scoreMax;
	private Transform m_pebbleBar;
	private Transform m_pebbleButton;
	private float m_targetY = 13f;
	private Transform m_nodePebble;
	private Transform m_ItemVrlist;

	private Transform m_comboGr;
	private UISprite m_combofilled;

	private UILabel m_txtNoReward;
    /// <summary>
    /// Today's entry count; once it is above m_MaxNum the reward rows are not built or lit, and the
    /// no-reward label shows.
    /// </summary>
    private int m_EnterCount;
    private int m_MaxNum;
	private int m_curScore;
	private int m_level;
	private int m_curViewType;

    System.Random m_rand = new System.Random();

	//数量 增加物品
	private Transform m_socreItem;

	private GS2U_DatePoolShooting_Welcome_Sync m_welcome;

	/// <summary>
	/// m_welcome must be set before InitPanel runs, because InitPanel reads the countdowns and the
	/// score from it.
	/// </summary>
	public static DatePoolParty Open(GS2U_DatePoolShooting_Welcome_Sync msg)
	{
		var scene = UIManager.Instance.FindUISceneByType<DatePoolParty>();

		if (scene == null) {
			scene = UIManager.Instance.OpenScene<DatePoolParty>("UI/Panel/DateUndergroundCity/DatePushBoxPanel");
		} else {
			scene.gameObject.SetActive(true);
		}

		scene.m_welcome = msg;
		scene.InitPanel();
		return scene;
	}

	protected override void OnUIResLoaded ()
	{
		// Starts empty; each reset message replaces it with the server's position indices.
		m_NpcIndexList = new List<byte> ();

		m_curIntegral = rootTransform.Find("Anchor/missTextInfo/Offset/0/curIntegral").GetComponent<UILabel>();
		m_pressbar = rootTransform.Find("Anchor/missTextInfo/Offset/0/pressbar").GetComponent<UIProgressBar>();

		m_timeLabel = rootTransform.Find("Anchor/Time/countDown/txt").GetComponent<UILabel>();
		m_Countdown = m_timeLabel.gameObject.AddComponent<Countdown>();
		
		UIEventListener.Get(rootTransform.Find("Anchor/Time/LeaveCopyMap").gameObject).onClick = ActivityPanel.OnClickLeaveCopyMap;	//退出按钮

		rootTransform.Find("Anchor/BattleInfo").GetComponent<UIAnchor>().uiCamera = UIManager.Instance.camera;

		m_pebbleBar = rootTransform.Find ("Anchor/missTextInfo/Offset");
		rootTransform.Find ("Anchor/missTextInfo").GetComponent<UIAnchor> ().uiCamera = UIManager.Instance.camera;
		rootTransform.Find ("Anchor/Time").GetComponent<UIAnchor> ().uiCamera = UIManager.Instance.camera;
		
		m_beginTime = rootTransform.Find("Anchor/beginTime");
		m_beginTime.gameObject.SetActive(false);
		m_beginCountdownSp = m_beginTime.Find("beginCountdown").GetComponent<UISprite>();
		BoxCollider bc = Common.CommonHelper.UIHelps.CreateMaskCollider(Common.CommonHelper.UIHelps.GetGameObject(m_beginTime, "Bg"));
		if (bc != null) {
			bc.enabled = true;
		}

		m_pebbleButton = rootTransform.Find("Anchor/missTextInfo/Offset/Button");
		m_pebbleButton.gameObject.SetActive(true);
		UIEventListener.Get(m_pebbleButton.gameObject).onClick += OnButtonExpandInfo;

		m_ItemVrlist  = rootTransform.Find("Anchor/missTextInfo/Offset/0/ItemVrlist");
		m_socreItem  =   rootTransform.Find("Anchor/missTextInfo/Offset/0/Item");
		m_socreItem.gameObject.SetActive(false);
		//Combo
		m_comboGr = rootTransform.Find("Anchor/BattleInfo/comboGr/");
		m_combofilled = m_comboGr.FindChild("combofilled").GetComponent<UISprite>();
		m_comboGr.gameObject.SetActive(false);
		m_txtNoReward  = rootTransform.Find ("Anchor/missTextInfo/Offset/txtNoReward").GetComponent<UILabel>();
		// A count equal to the limit still earns rewards; the label only shows when the count is
		// above it, e.g. 4 entries against a limit of 3.
		m_EnterCount   =  Daily.DailyManager.Instance.GetDailyCounter(Daily.TDailyCounter.DailyType_Date_PoolParty);
		Cfgappointment cfgappointment =  Cfgappointment.Get(3);
		if(cfgappointment!=null){
			m_MaxNum =  cfgappointment.daily_count;
		}
		m_txtNoReward.gameObject.SetActive(m_EnterCount>m_MaxNum?true:false);

		if (LPersistentData.props != null) {
            m_level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
		}
		//预加载射击特效
		Singleton<VFXManager>.Instance.PreloadPrefab(VFX_Shooting);
		UIEventListener.Get(rootTransform.Find("Anchor/Time/TutorialBtn").gameObject).onClick += OnOpenTutorialPanel;
		int roleId = 0;
		if (LPersistentData.props != null) {
			roleId = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.RoleID);
		}
		// The key is the role ID followed by "DatePoolParty", and a missing key reads as 0, so the
		// tutorial opens by itself only the first time each role enters on this device.
		if (PlayerPrefs.GetInt(roleId + "DatePoolParty") == 0) {
			//默认没打开过
			PlayerPrefs.SetInt(roleId + "DatePoolParty", 1);
			//步骤打开
			TheTutorialPanel.Open(cfgappointment);
		}
		// The camera is switched to the date pool view here; OnPreDestroy resets it.
		m_curViewType = PlayerPrefs.GetInt("ViewType", 2);
		//切换视角
		var cc = Scene.GetCameraControl(); //得到相机的控制器
		if(cc!=null){
			cc.curViewType = ViewType.VIEW_DATE_POOL;  //设置情人泳池视野
			cc.ResetViewSetting(false);//重置视野
		}
	}
	
	private void OnOpenTutorialPanel(GameObject go){
		Cfgappointment cfgappointment =  Cfgappointment.Get(3);
		if(cfgappointment!=null){
			TheTutorialPanel.Open(cfgappointment);			
		}
	}
	
	/// <summary>
	/// 显示或隐藏按钮点击
	/// </summary>
	/// <param name="go">Go.</param>
	void OnButtonExpandInfo(GameObject go)
	{
		// The panel slides left by the width of its "Back" sprite, e.g. to x = -300 for a width of
		// 300, and the button is rotated to the opposite z angle.
		m_isExpandPebble = !m_isExpandPebble;

		Vector3 targetPos = m_pebbleBar.transform.localPosition;
		float maxWidth = m_pebbleBar.Find ("Back").GetComponent<UISprite> ().width;
		targetPos.x = m_isExpandPebble ? 0 : -maxWidth;

		TweenPosition.Begin (m_pebbleBar.gameObject, 0.8f, targetPos);
		m_pebbleButton.localRotation = new Quaternion(0f, 0f, m_isExpandPebble ? -1 : 1, 1);
	}
	
	private void Update()
	{
		// Each tick decrements first, so a value of 3 shows 2, 1 and 0 roughly one second apart;
		// at 0 the round is marked begun and the overlay hides.
		if (m_beginCountDown > 0 && m_beginInitTime < Time.time)
		{
			m_beginInitTime = Time.time + m_beginWaitTime;
			
			m_beginCountDown--;
			FloatCountdown.FloatCountdown.Instance.SetStartCountdown((byte)m_beginCountDown);

			m_beginCountdownSp.spriteName = "";

			if (m_beginCountDown <= 0)
			{
				m_isBegin = true;
				m_beginTime.gameObject.SetActive (false);
			}
		}
		  
	}
	
	private void InitPanel()
	{
        // Each row holds two points as x1, z1, x2, z2; ShowNpcAndPlayShooting indexes the rows
        // with the server's 1-based position index.
        m_NpcPosList = Cfgglobalsetup.GetIntArray_2d("date_swimmingparty_pointgroup");
        //计算得分需求的最大值
        m_scoreMax = Cfgglobalsetup.GetIntArray("date_nbox_scoreMax")[0];
        //开始倒计时  
        
		m_beginCountDown = m_welcome.m_timeForBegin;
        //结束倒计时
        m_beginTime.gameObject.SetActive(m_beginCountDown > 0);
		// With no begin countdown, the round counts as begun straight away.
		m_isBegin = m_beginCountDown > 0 ? false : true;
		m_endCountDown = m_welcome.m_timeForEnd + m_welcome.m_timeForBegin ;
		if (m_endCountDown > 0)
		{
            MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (main)
            {
                main.SetMainPanelCountDown(true, WeaponMaterialManager.Instance.TransTimeFormat((uint)m_endCountDown), (uint)m_endCountDown, true);//倒计时显示
            }
		}
		else
		{
			m_hours_0 = 0;
			m_minutes_0 = 0;
			m_seconds_0 = 0;
		}

		// setScore updates the label and the bar; updateIntegralPanel rebuilds the reward rows and
		// the threshold dictionary.
		setScore (m_welcome.m_score);
		updateIntegralPanel ();
	}

	private void setScore(int score)
	{
		m_curScore = score;
		//积分条
		m_curIntegral.text = score.ToString();
		// The bar fills by score over maximum, e.g. 30 / 120 = 0.25.
		m_pressbar.value = (float)score / (float)m_scoreMax;
		if(m_EnterCount>m_MaxNum){
			return;
		}
		GameObject gameObj = null;
		// Every threshold at or below the score is lit, and nothing here turns a row off, so the
		// highlights only reset when the rows are rebuilt.
		foreach(int i in m_DicSocreItem.Keys){
			if (score >= i){
				gameObj = m_DicSocreItem[i] as GameObject;
				if(gameObj!=null){
					gameObj.SetActive(true);
				}
			}
		}
	}
    private void updateIntegralPanel()
    {
		if(m_EnterCount>m_MaxNum){
			return;
		}
		// Keeps the last entry in array order with id 3 whose level is at or below the player's;
		// e.g. entries for levels 10, 30 and 50 and a level-35 player give the level-30 entry.
		Cfgappointment_reward[] rewards = Cfgappointment_reward.GetAll();
        if (rewards != null)
        {
			Cfgappointment_reward cfgappointment_reward = null;
            for (int j = 0; j < rewards.Length; j++)
            {
				if(rewards[j].id==3 && m_level>=rewards[j].level){
					cfgappointment_reward = rewards[j];
				}
            }
			
			// The "Item" child is the hidden template. Other children are removed back to front
			// and detached before Destroy, since Unity destroys them only at the end of the frame
			// and the grid would still count them.
			Transform item   = m_ItemVrlist.Find ("Item");
            item.gameObject.SetActive(false);
            for (int k = m_ItemVrlist.childCount - 1; k >= 0; k--)
            {
                Transform child = m_ItemVrlist.GetChild(k);
                if (child != item)
                {
                    child.parent = null;
                    GameObject.Destroy(child.gameObject);
                }
            }
            m_DicSocreItem.Clear();
            // Each reward row is [score threshold, item ID]. A threshold of 0 is skipped, and a
            // repeated threshold keeps the first row's vfx in the dictionary.
            for (int i = 0; i < cfgappointment_reward.reward.Length; i++)
            {
				if (cfgappointment_reward.reward[i][0] != 0)
                {
                    GameObject itemAward = GameObject.Instantiate(item.gameObject) as GameObject;
					
                    itemAward.transform.parent = m_ItemVrlist;
                    itemAward.transform.localScale = Vector3.one;
                    itemAward.transform.localPosition = Vector3.zero;
                    itemAward.SetActive(true);
					itemAward.transform.Find("Score").GetComponent<UILabel>().text = cfgappointment_reward.reward[i][0].ToString();
					showRewardItemList(itemAward.transform,cfgappointment_reward.reward[i][1]);
					if(!m_DicSocreItem.ContainsKey(cfgappointment_reward.reward[i][0])){
						m_DicSocreItem.Add(cfgappointment_reward.reward[i][0],itemAward.transform.Find("vfx").gameObject);
					}
                }
            }

			m_ItemVrlist.GetComponent<UIGrid>().repositionNow = true;
		}

    }
	//设置角色奖励 武器奖励
	private void showRewardItemList(Transform parent , int itemID){
		Database.Cfgitem  itemCfg = null;
		GoodGrid goodGrid = null;

		bool isRole = false;
		// Only IDs below 30000 are looked up; any other ID returns early and leaves the row
		// without an icon.
		if( itemID<30000){
			itemCfg = Database.Cfgitem.GetFromDict(itemID);
		}
		
		if( isRole==false && itemCfg != null)
		{
			goodGrid = GoodGrid.Create (itemCfg, 0);
		}
		
		if (itemCfg == null)
		{
			return;
		}
		
		goodGrid.transform.parent = parent;	
		goodGrid.gameObject.name = itemID.ToString();
		// The icon is shrunk to 0.6 and its sprite depths are raised so it draws above the row.
		goodGrid.transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
		goodGrid.transform.localPosition = Vector3.zero;
		//道具图标
		goodGrid.transform.Find ("Icon").GetComponent<UISprite> ().depth = 22;
		//底图
		goodGrid.transform.Find ("QualityBG").GetComponent<UISprite> ().depth = 21;
		//绑定状态
		goodGrid.transform.Find("Bind").gameObject.SetActive(true);
		//右上角小标签
		goodGrid.transform.Find ("Num").GetComponent<UILabel> ().depth = 21;
		//背景光效
		goodGrid.transform.Find ("BG").GetComponent<UISprite> ().depth = 21;
	}
	
	/// <summary>
	/// Steps time and the h:m:s fields back one second with borrowing; e.g. 00:05:00 becomes
	/// 00:04:59, and 01:00:00 becomes 00:59:00 because an hour borrow leaves seconds at 0. At
	/// 00:00:00 it returns before touching the label, and once time reaches 0 the label is cleared.
	/// </summary>
	private void CountDown(ref int time, ref ulong hours, ref ulong minutes, ref ulong seconds,UILabel textCountdown, string titleName = "")
	{
		time = time - 1;
		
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
					hours--;
					minutes = 59;
				}
			}
			else
			{
				minutes--;
				seconds = 59;
			}
		}
		else
		{
			seconds--;
		}
		
		string texthours = hours < 10 ? "0" + hours : hours.ToString();
		string textMin = minutes < 10 ? "0" + minutes : minutes.ToString();
		string textSec = seconds < 10 ? "0" + seconds : seconds.ToString();
		string format = "{0}:{1}:{2}";
		textCountdown.text = titleName + string.Format(format, texthours, textMin, textSec);
		if (time <= 0)
		{
            textCountdown.text = "";
			return;
		}
	}
	///重置射击位置 
	public void ResetShooting(GS2U_Date_ResetPoolShooting_Sync msg){
		
		// Caches the active scene's NPC list on first use.
		if (m_lstNpcs == null)
		{
			m_lstNpcs = WorldState.activeScene.entities.listNpc;
		}
		m_NpcIndexList = msg.m_listPoolShootingPosIndex;
		
		ShowNpcAndPlayShooting ();
	}

	public void RefreshSocre(GS2U_Date_RefreshSocre_Sync msg){
		// The gain is taken before setScore overwrites m_curScore; the popup is shown with 2, 1 or
		// 0 hits and that gain.
		int curSocre = msg.m_score - m_curScore;
		setScore (msg.m_score);
		if (msg.m_hitA && msg.m_hitB)
		{
			//全中
			EggRewardPanel.Open(string.Format(Locale.TextManager.GetText_S(Locale.TextDef.date_swimmingparty_connect), 2, curSocre));
		}
		else if (!msg.m_hitA && !msg.m_hitB)
		{
			//全空
			EggRewardPanel.Open(string.Format(Locale.TextManager.GetText_S(Locale.TextDef.date_swimmingparty_connect), 0, curSocre));
		}
		else
		{
			//一个个中一个
			EggRewardPanel.Open(string.Format(Locale.TextManager.GetText_S(Locale.TextDef.date_swimmingparty_connect), 1, curSocre));
		}
	}
	
	List<byte> m_NpcIndexList;
	int[][] m_NpcPosList;
	List<PelnoTra.Npc> m_lstNpcs;
	/// <summary>
	/// 显示并射击
	/// </summary>
	private void ShowNpcAndPlayShooting()
	{
		if (m_lstNpcs == null)
		{
			m_lstNpcs = WorldState.activeScene.entities.listNpc;
		}

		// Resets the counter shared by the HideNpc coroutines.
		m_IndexCount = 0;

        //先全部隐藏
        for (int i = 0; i < m_lstNpcs.Count; i++)
        {
			// Hiding everything first keeps NPCs that are not in the index list out of view.
			m_lstNpcs[i].gameObject.SetActive(false);
		}
		
		if (m_NpcIndexList.Count > 0)
		{
			m_EffectIDlist = new List<uint> ();
            for (int i = 0; i < m_NpcIndexList.Count; i++)
            {
				int posIndex = m_NpcIndexList[i];
				// NPC i takes the i-th position index, so the scene needs at least as many NPCs as
				// there are indices.
				PelnoTra.Npc item = m_lstNpcs[i];


				// An even draw from 0–9 stands the NPC on the first point facing the second; an
				// odd draw swaps them.
				int rand = m_rand.Next(0,10);
				// The NPC is placed at y = -6, and its skin root tweens to y = 0, so it rises out
				// of the water over one second.
				Vector3 parentPos = new Vector3((float)m_NpcPosList[posIndex - 1][0], -6, (float)m_NpcPosList[posIndex - 1][1]);
				Vector3 objPos = new Vector3((float)m_NpcPosList[posIndex - 1][2], -6, (float)m_NpcPosList[posIndex - 1][3]);
				Vector3 standPos = (rand % 2 == 0) ? parentPos : objPos;
				Vector3 facePos = (rand % 2 == 0) ? objPos : parentPos;

				item.gameObject.SetActive(true);
               
				item.SetPosition(standPos);

				Vector3 moveToPos = new Vector3(standPos.x, 0, standPos.z);
				Vector3 lookatPos = new Vector3(facePos.x, 0, facePos.z);
                item.skin.root.transform.LookAt(lookatPos);

				UITweener ut = TweenPosition.Begin(item.skin.root.gameObject, 1f, moveToPos, false);
				// Clearing first stops callbacks left on a reused tweener from firing, so each
				// tween ends in one MoveOver.
				ut.onFinished.Clear();
				EventDelegate.Add(ut.onFinished, delegate()
				                  {
					MoveOver(item, lookatPos);
				});	
            }
          
        }
	}

	int m_IndexCount = 0;
	List<uint> m_EffectIDlist;

	/// <summary>
	/// 播放射击特效
	/// </summary>
	/// <param name="go">Go.</param>
	private void MoveOver(PelroTo.Entity go, Vector3 lookatPos) 
	{
		uint id;
		// Only effects that actually started are recorded, and HideNpc compares its counter with
		// this count.
		if (VFXHelper.PlayEntitySlotVFX(go, VFX_Shooting, ChargeEffectSlot, out id))
		{
			m_EffectIDlist.Add  ( id);
			//特效朝向摄像机位置
			VFXManager.Instance.Get (id).SetLookAt (lookatPos);
		}
		// One coroutine runs per NPC, and each one raises the shared counter twice.
		Root.coro.StartCoroutine(HideNpc());
	}
	
	/// <summary>
	/// 1.5
	/// </summary>
	/// <returns>The npc.</returns>
	private IEnumerator HideNpc()
	{
		yield return new WaitForSeconds(1.5f);
		int i = 0;
		m_IndexCount++;
		// Counter checks come 1.5 s and 3.5 s after each tween ends. With two effects, the second
		// coroutine's first increment reaches 2 and sends the over message; a later increment
		// hides the NPCs and unloads and clears the effects.
		if(m_IndexCount >= m_EffectIDlist.Count)
		{
			//射击完毕
			U2GS_DateShooting_Over over = new U2GS_DateShooting_Over();
			
			Network.Networker.Instance.SendMessage(over);
		}
		
		yield return new WaitForSeconds(2f);
		
		m_IndexCount++;
		if (m_IndexCount >= m_EffectIDlist.Count)
		{
			//隐藏npc
			for (i = 0; i < m_lstNpcs.Count; i++)
			{
				m_lstNpcs[i].gameObject.SetActive(false);
			}
			//回收特效
			for (i = 0; i < m_EffectIDlist.Count; i++)
			{
				VFXManager.Instance.Unload(m_EffectIDlist[i]);
			}
			m_EffectIDlist.Clear();
		}
		
	}
	
	protected override void OnPreDestroy ()
	{
		// Unloads any effects still recorded when the panel is destroyed.
		if(m_EffectIDlist!=null){
			for (int i = 0; i < m_EffectIDlist.Count; i++) {
				VFXManager.Instance.Unload(m_EffectIDlist[i]);
			}
		}
		//切换视角
		m_curViewType = PlayerPrefs.GetInt("ViewType", 2);
		var cc = Scene.GetCameraControl();
		if(cc!=null){
			// Passing true to ResetViewSetting here, against false when the panel loads, moves the
			// camera off the date pool view.
			cc.ResetViewSetting(true);
		}
	}
	
	
	
}
