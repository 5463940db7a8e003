/*
 * Runs the on-screen side of a bike race: a pre-start countdown, a live ranking with time left, a
 * result list, and a 3D arrow that points the player toward the next configured waypoint. Open
 * finds or loads the panel, and OnUIResLoaded caches its widgets, starts the asynchronous arrow
 * prefab load and shows the countdown. Each race sync calls UpdateInfoPanel, which switches to the
 * info view, creates the arrow once the prefab is there, keeps a one-second timer running and
 * rebuilds the rows from BikeRaceManager.rankInfo. OnUpdate calls CheckWayPoint every frame; it
 * shares playerTran, arrowTran and checkIndex with CreatArrow. UpdateResultInfo shows the final
 * standings, and OnPreDestroy stops the timers, removes the scene objects and clears the manager's
 * race data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Res;
using Common;
using PelnoTra;
using Friends;
using Locale;
using Common.CommonHelper;
using Network;
using Network.Messages;
using Database;
using PelroTo;

public class BikeRacePanel : UIScene
{
	private UnityEngine.Transform mTrans;

	private GameObject arrowObjTmp;

	private Transform arrowTran;

	private List<ushort> colliderBoxIDList = new List<ushort>();

	private string arriveStr = "";

	private string noCompleteStr = "";

	private string countDownStr = "";

	/// <summary>
	/// Search radius around a waypoint, read from config on the first CheckWayPoint call; 0 means
	/// not loaded yet.
	/// </summary>
	private float checkWayPointDistance;

	private GameObject lookAtTarget;

	private GameObject disconnectBtn;

	private GameObject connectBtn;

	private GameObject lookAtBtn;

	private GameObject countDownPanel;

	private UILabel countDownLabel;

	private GameObject infoPanel;

	private GameObject infoTmp;

	private UIScrollView infoScroll;

	private UIGrid infoGrid;

	private UILabel infoLeftTime;

	private UILabel infoMyRank;

	private UILabel infoMyProcess;

	private UILabel infoMyName;

	private Vector3 infoBgPos;

	private GameObject resultPanel;

	private GameObject closeResult;

	private GameObject finishiBtn;

	private UILabel finishBtnLabel;

	private UILabel resultMyName;

	private UISprite resultMyRankIcon;

	private GameObject resultMyRank;

	private GameObject resultMyNoRank;

	private UILabel resultMyRankValue;

	private UILabel resultMyTime;

	private UISprite resultMyHeadIcon;

	private UITexture resultMyHeadTexture;

	private GameObject resultRankTmp;

	private UIGrid resultRankGrid;

	/// <summary>
	/// Timer IDs from TimerUtil; -1 means no timer is held, and UpdateInfoPanel only starts a new
	/// left-time timer in that state.
	/// </summary>
	private int leftReadyTimeCountDownID = -1;

	private int leftTimeCountDownID = -1;

	/// <summary>
	/// Lap count that counts as finished. It is taken from the race_laps config, using the second
	/// entry when raceType is 3 and the first otherwise.
	/// </summary>
	private int tottalLap;

	private ulong mRoleID;

	private int getReadyCount;

	/// <summary>
	/// When set, each left-time tick also shows the remaining seconds with the countdown text in
	/// the floating countdown.
	/// </summary>
	private bool isFirstComplete;

	/// <summary>
	/// Seconds left in the race. It is reset from each sync message and lowered by one on each
	/// timer tick.
	/// </summary>
	private int leftTimeCount;

	private int finishCountDown;

	private List<CfgneedForSpeedCollideRoadBox> boxList;

	private CfgneedForSpeedScoreLine[] lineList;

	/// <summary>
	/// Transform the arrow follows. This is the local player when they lead the team, otherwise the
	/// leader's remote player; it stays null until one is found.
	/// </summary>
	private Transform playerTran;

	private Cfgrace_waypoint currentPoint;

	private Cfgrace_waypoint targetPoint;

	/// <summary>
	/// Waypoint state. 0 means aim at waypoint 1 first; otherwise it holds the waypoint ID being
	/// approached.
	/// </summary>
	private int checkIndex;

	private int lookAtIndex;

	public Transform testArrow;

	public Transform testLookAtTarget;

	/// <summary>
	/// Vertical offset added to the look-at target's height, so LookAt tilts the arrow rather than
	/// keeping it level.
	/// </summary>
	public float hightttt = -180f;

	public static BikeRacePanel Open()
	{
		// Reuses an existing instance of the panel and reactivates it; the prefab is only loaded
		// when none exists.
		BikeRacePanel bikeRacePanel = Common.UIManager.Instance.FindUISceneByType<BikeRacePanel>(false);
		if (bikeRacePanel == null)
		{
			bikeRacePanel = Common.UIManager.Instance.OpenScene<BikeRacePanel>("UI/Panel/BikeRacePanel/BikeRacePanel", false, true);
		}
		else
		{
			bikeRacePanel.gameObject.SetActive(true);
		}
		return bikeRacePanel;
	}

	public static void Close()
	{
		BikeRacePanel bikeRacePanel = Common.UIManager.Instance.FindUISceneByType<BikeRacePanel>(false);
		if (bikeRacePanel != null)
		{
			Common.UIManager.Instance.CloseScene(bikeRacePanel, true);
		}
	}

	protected override void OnUIResLoaded()
	{
		this.countDownStr = TextManager.GetText_S(TextDef.race_countdown);
		this.noCompleteStr = TextManager.GetText_S(TextDef.common_UnfinishedStr);
		this.arriveStr = TextManager.GetText_S(TextDef.race_arrive);
		this.mRoleID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
		// raceType 3 selects the second race_laps entry; every other race type uses the first.
		this.tottalLap = ((BikeRaceManager.Instance.raceType != 3) ? Cfgglobalsetup.GetIntArray("race_laps")[0] : Cfgglobalsetup.GetIntArray("race_laps")[1]);
		MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
		if (mainPanel)
		{
			mainPanel.ShowRaceSignUpVfx(false);
		}
		// The load finishes in a callback, so arrowObjTmp may still be null for a while;
		// CreatArrow checks it and is retried from later UpdateInfoPanel calls.
		Res.ResManager.Instance.LoadAssetsFromPool("Prefab/object/sc_451_jiantou_0100", GameObjectPool.rolePool, delegate(Transform trans, string retPath, object[] arr)
		{
			if (trans != null)
			{
				this.arrowObjTmp = trans.gameObject;
				this.arrowObjTmp.transform.parent = base.transform;
				this.arrowObjTmp.transform.localPosition = Vector3.zero;
				this.arrowObjTmp.transform.localScale = Vector3.one;
			}
		}, 0, new object[0]);
		this.mTrans = base.rootTransform;
		this.countDownPanel = this.mTrans.Find("Anchor/countDown").gameObject;
		this.countDownLabel = this.mTrans.Find("Anchor/countDown/time").GetComponent<UILabel>();
		this.infoBgPos = this.mTrans.Find("Anchor/info/bg").position;
		this.infoPanel = this.mTrans.Find("Anchor/info").gameObject;
		this.infoTmp = this.mTrans.Find("Anchor/info/tmp").gameObject;
		this.infoScroll = this.mTrans.Find("Anchor/info/rank").GetComponent<UIScrollView>();
		this.infoGrid = this.mTrans.Find("Anchor/info/rank/grid").GetComponent<UIGrid>();
		this.infoLeftTime = this.mTrans.Find("Anchor/info/leftTime/time").GetComponent<UILabel>();
		this.infoMyRank = this.mTrans.Find("Anchor/info/myself/rank").GetComponent<UILabel>();
		this.infoMyProcess = this.mTrans.Find("Anchor/info/myself/process").GetComponent<UILabel>();
		this.infoMyName = this.mTrans.Find("Anchor/info/myself/name").GetComponent<UILabel>();
		this.resultPanel = this.mTrans.Find("Anchor/result").gameObject;
		this.finishiBtn = this.mTrans.Find("Anchor/result/close").gameObject;
		// Both the close and close2 buttons route to ClickFinish, which leaves the map.
		if (this.finishiBtn)
		{
			UIEventListener.Get(this.finishiBtn).onClick = new UIEventListener.VoidDelegate(this.ClickFinish);
		}
		this.finishBtnLabel = this.mTrans.Find("Anchor/result/close/desc").GetComponent<UILabel>();
		this.closeResult = this.mTrans.Find("Anchor/result/close2").gameObject;
		UIEventListener.Get(this.closeResult).onClick = new UIEventListener.VoidDelegate(this.ClickFinish);
		this.resultMyName = this.mTrans.Find("Anchor/result/myself/name").GetComponent<UILabel>();
		this.resultMyRankIcon = this.mTrans.Find("Anchor/result/myself/icon").GetComponent<UISprite>();
		this.resultMyNoRank = this.mTrans.Find("Anchor/result/myself/noRank").gameObject;
		this.resultMyRank = this.mTrans.Find("Anchor/result/myself/rank").gameObject;
		this.resultMyRankValue = this.mTrans.Find("Anchor/result/myself/rank/value").GetComponent<UILabel>();
		this.resultMyTime = this.mTrans.Find("Anchor/result/myself/time").GetComponent<UILabel>();
		this.resultMyHeadIcon = this.mTrans.Find("Anchor/result/myself/Head/Sprite").GetComponent<UISprite>();
		this.resultMyHeadTexture = this.mTrans.Find("Anchor/result/myself/Head/HeadTexture").GetComponent<UITexture>();
		this.resultRankTmp = this.mTrans.Find("Anchor/result/tmp").gameObject;
		this.resultRankGrid = this.mTrans.Find("Anchor/result/panel/grid").GetComponent<UIGrid>();
		this.disconnectBtn = this.mTrans.Find("Anchor/test/disconnect/Bg").gameObject;
		UIEventListener.Get(this.disconnectBtn).onClick = new UIEventListener.VoidDelegate(this.Disconnect);
		this.connectBtn = this.mTrans.Find("Anchor/test/connect/Bg").gameObject;
		UIEventListener.Get(this.connectBtn).onClick = new UIEventListener.VoidDelegate(this.Connect);
		this.lookAtBtn = this.mTrans.Find("Anchor/test/lookAt/Bg").gameObject;
		UIEventListener.Get(this.lookAtBtn).onClick = new UIEventListener.VoidDelegate(this.LookAtTest);
		// Lets result rows swap in head pictures that finish downloading later; OnPreDestroy
		// removes the handler.
		RoleHeadPicManager.Instance.onPicDownload += this.OnPicDownloadHandler;
		BikeRaceSkillPanel.Open();
		// Starts in the countdown view with the manager's remaining prepare time.
		this.UpdateCountDownPanel(BikeRaceManager.Instance.prepareCountTime);
	}

	private void CreatArrow()
	{
		// Leader resolution matches CheckWayPoint: the local player if this role leads, otherwise
		// the leader found among remote players.
		if (this.playerTran == null)
		{
			if (BikeRaceManager.Instance.IsLeader(this.mRoleID))
			{
				if (EntityHelps.GetLP() != null)
				{
					this.playerTran = EntityHelps.GetLP().transform;
				}
			}
			else
			{
				this.playerTran = this.GetLeader();
			}
		}
		// The arrow is a sibling of the player named "arrow". The lookup by that name blocks
		// duplicates, and CheckWayPoint finds the arrow by the same name.
		if (this.playerTran != null && this.arrowObjTmp != null && this.playerTran.parent.Find("arrow") == null)
		{
			GameObject arrow = UnityEngine.Object.Instantiate<GameObject>(this.arrowObjTmp);
			arrow.SetActive(true);
			arrow.transform.name = "arrow";
			arrow.transform.parent = this.playerTran.parent;
			// Places the arrow 8 units above and 10 units behind the player in local space, the
			// same offset CheckWayPoint applies every frame.
			arrow.transform.localPosition = new Vector3(this.playerTran.localPosition.x, this.playerTran.localPosition.y + 8f, this.playerTran.localPosition.z - 10f);
			arrow.transform.localScale = Vector3.one * 3f;
			arrow.transform.localRotation = Quaternion.Euler(new Vector3(-20f, 0f, 0f));
			this.arrowTran = arrow.transform;
			if (this.arrowObjTmp != null)
			{
				// After the single copy is made, the template is handed back to the asset loader.
				GameAssetsLoader.Unload(this.arrowObjTmp.transform);
			}
		}
	}

	private Transform GetLeader()
	{
		// Returns null if there is no scene, no remote player list, no team data, or no player
		// whose RoleID matches the team's leader ID. Callers keep playerTran null and try again
		// later.
		if (WorldState.activeScene == null)
		{
			return null;
		}
		List<RemotePlayer> list = WorldState.activeScene.FindAll<RemotePlayer>();
		if (list == null)
		{
			return null;
		}
		if (BikeRaceManager.Instance.raceTeamBase == null)
		{
			return null;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) == BikeRaceManager.Instance.raceTeamBase.m_leaderID)
			{
				return list[i].transform;
			}
		}
		return null;
	}

	/// <summary>
	/// Switches to the countdown view and shows the seconds as 00:ss. From 5 seconds down, it also
	/// drives the floating start countdown.
	/// </summary>
	public void UpdateCountDownPanel(int time)
	{
		if (this.infoPanel == null || this.countDownPanel == null || this.countDownLabel == null)
		{
			return;
		}
		if (this.infoPanel.activeSelf)
		{
			this.infoPanel.SetActive(false);
		}
		if (!this.countDownPanel.activeSelf)
		{
			this.countDownPanel.SetActive(true);
		}
		this.getReadyCount = time;
		this.countDownLabel.text = this.GetTimeFormat(this.getReadyCount);
		if (this.getReadyCount <= 5)
		{
			FloatCountdown.FloatCountdown.Instance.SetStartCountdown((byte)this.getReadyCount);
		}
	}

	public void ShowGo()
	{
		// Zero is the value handed to the floating countdown for the start moment.
		FloatCountdown.FloatCountdown.Instance.SetStartCountdown(0);
	}

	private void CountDown()
	{
		// Once the count reaches zero, the timer is removed, its ID is reset to -1 and the display
		// stays at 00:00.
		if (this.getReadyCount <= 0)
		{
			TimerUtil.RemoveTimeOut(this.leftReadyTimeCountDownID);
			this.leftReadyTimeCountDownID = -1;
			this.getReadyCount = 0;
			FloatCountdown.FloatCountdown.Instance.SetStartCountdown((byte)this.getReadyCount);
			this.countDownLabel.text = this.GetTimeFormat(this.getReadyCount);
			return;
		}
		if (this.getReadyCount <= 5)
		{
			FloatCountdown.FloatCountdown.Instance.SetStartCountdown((byte)this.getReadyCount);
		}
		this.countDownLabel.text = this.GetTimeFormat(this.getReadyCount);
		// Each tick shows the current value and then lowers it; for example, 3 shows "00:03" and
		// the next tick shows "00:02".
		this.getReadyCount--;
	}

	/// <summary>
	/// Formats seconds only, with a fixed "00:" prefix and a zero pad below ten: 7 gives "00:07"
	/// and 42 gives "00:42".
	/// </summary>
	private string GetTimeFormat(int time)
	{
		string text = "";
		if (time >= 10)
		{
			text = "00:" + time;
		}
		else
		{
			text = "00:0" + time;
		}
		return text;
	}

	/// <summary>
	/// Pads hours, minutes and seconds to two digits each. If TransSecondsToTime yields 0 h, 2 m, 5
	/// s, the result is "02:05", or "00:02:05" when isShowHour is true.
	/// </summary>
	private string GetTimeFormat2(int time, bool isShowHour = false)
	{
		int hours = 0;
		int minutes = 0;
		int seconds = 0;
		GameTime.TransSecondsToTime(time, out hours, out minutes, out seconds);
		string hoursText = (hours >= 10) ? hours.ToString() : ("0" + hours);
		string minutesText = (minutes >= 10) ? minutes.ToString() : ("0" + minutes);
		string secondsText = (seconds >= 10) ? seconds.ToString() : ("0" + seconds);
		if (!isShowHour)
		{
			return minutesText + ":" + secondsText;
		}
		return hoursText + ":" + minutesText + ":" + secondsText;
	}

	public void UpdateInfoPanel(GS2U_RaceMapState_Sync msg, bool _isFirstComplete = false)
	{
		this.isFirstComplete = _isFirstComplete;
		// The arrow is created here, not on load, because the prefab arrives asynchronously; later
		// syncs retry until arrowTran is set.
		if (this.arrowTran == null)
		{
			this.CreatArrow();
		}
		if (this.countDownPanel.activeSelf)
		{
			this.countDownPanel.SetActive(false);
		}
		if (!this.infoPanel.activeSelf)
		{
			this.infoPanel.SetActive(true);
		}
		// The view switch happens even for a null message; only the time and ranking updates need
		// msg.
		if (msg == null)
		{
			return;
		}
		// The server's seconds replace the local count on each sync. The timer is only started
		// when no ID is held, so repeated syncs just reset the count.
		this.leftTimeCount = msg.m_sec;
		this.infoLeftTime.text = this.GetTimeFormat2(this.leftTimeCount, false);
		if (this.leftTimeCountDownID == -1)
		{
			this.leftTimeCountDownID = TimerUtil.SetTimeOut(1f, new TimerUtil.Callback(this.LeftTimeCountDown), -1, null);
		}
		this.UpdateRank();
	}

	public void UpdateRank()
	{
		// Rank only advances for teams with m_giveUpID 0, so teams that gave up take no position
		// and leave no gap in the numbering.
		int rank = 1;
		if (BikeRaceManager.Instance.rankInfo == null)
		{
			return;
		}
		// Every row is hidden first, and only rows for the current teams are shown again, so rows
		// from an earlier sync do not linger.
		this.infoScroll.ResetPosition();
		for (int k = 0; k < this.infoGrid.transform.childCount; k++)
		{
			this.infoGrid.transform.GetChild(k).gameObject.SetActive(false);
		}
		List<RaceTeamEx> rankInfo = BikeRaceManager.Instance.rankInfo;
		RaceTeamEx raceTeamEx = null;
		UnityEngine.Transform row = null;
		string rowName = "";
		for (int i = 1; i <= rankInfo.Count; i++)
		{
			raceTeamEx = rankInfo[i - 1];
			if (raceTeamEx.m_giveUpID <= 0uL)
			{
				for (int j = 0; j < raceTeamEx.m_base.m_members.Count; j++)
				{
					// Rows are keyed by rank followed by member index; for example, the second
					// member of the team ranked 2 is "21". An existing row with that name is
					// reused instead of a new child being added.
					rowName = rank.ToString() + j;
					row = this.infoGrid.transform.Find(rowName);
					if (row == null)
					{
						row = NGUITools.AddChild(this.infoGrid.gameObject, this.infoTmp).transform;
						row.name = rowName;
					}
					row.gameObject.SetActive(true);
					row.Find("rank").GetComponent<UILabel>().text = rank.ToString();
					row.Find("name").GetComponent<UILabel>().text = raceTeamEx.m_base.m_members[j].m_name;
					// Shows laps done over total laps, such as "2/3", and the arrive text once the
					// laps equal tottalLap.
					row.Find("process").GetComponent<UILabel>().text = ((raceTeamEx.m_sort.m_laps != this.tottalLap) ? string.Concat(new object[]
					{
						raceTeamEx.m_sort.m_laps,
						"/",
						this.tottalLap
					}) : this.arriveStr);
					// The player's own row also fills the fixed "myself" labels with the same
					// name, progress and rank.
					if (raceTeamEx.m_base.m_members[j].m_id == this.mRoleID)
					{
						this.infoMyName.text = raceTeamEx.m_base.m_members[j].m_name;
						this.infoMyProcess.text = ((raceTeamEx.m_sort.m_laps != this.tottalLap) ? string.Concat(new object[]
						{
							raceTeamEx.m_sort.m_laps,
							"/",
							this.tottalLap
						}) : this.arriveStr);
						this.infoMyRank.text = rank.ToString();
					}
				}
				// Hides the row just past this team's last member, e.g. "23" for a three-member
				// team, so a row left from an earlier, larger roster is not shown.
				rowName = rank + raceTeamEx.m_base.m_members.Count.ToString();
				row = this.infoGrid.transform.Find(rowName);
				if (row != null)
				{
					row.gameObject.SetActive(false);
				}
				rank++;
			}
		}
		this.infoGrid.Reposition();
	}

	private void LeftTimeCountDown()
	{
		// Unity's overloaded == makes a destroyed component compare equal to null, so a tick
		// arriving after destruction returns here.
		if (this == null)
		{
			return;
		}
		if (this.leftTimeCount > 0)
		{
			if (this.infoLeftTime != null)
			{
				this.infoLeftTime.text = this.GetTimeFormat2(this.leftTimeCount, false);
			}
			if (this.isFirstComplete)
			{
				FloatCountdown.FloatCountdown.Instance.SetTimeNoLimit(this.countDownStr, (uint)this.leftTimeCount, false);
			}
			this.leftTimeCount--;
		}
		else
		{
			// At zero the timer is removed and its ID reset, so the next UpdateInfoPanel can start
			// a new one, and isFirstComplete is cleared.
			TimerUtil.RemoveTimeOut(this.leftTimeCountDownID);
			this.leftTimeCountDownID = -1;
			this.leftTimeCount = 0;
			this.isFirstComplete = false;
		}
	}

	public void UpdateResultInfo(GS2U_RaceMapState_Sync msg)
	{
		// The close button counts down from a configured number of seconds. InvokeRepeating with
		// zero delay runs FinishCountDown immediately and then once per second.
		this.finishCountDown = Cfgglobalsetup.GetInt("needForSpeedCompetitionReadyEndCountDownSec");
		this.finishBtnLabel.text = this.GetFinishTimeStr(this.finishCountDown);
		base.InvokeRepeating("FinishCountDown", 0f, 1f);
		if (!this.resultPanel.activeSelf)
		{
			this.resultPanel.SetActive(true);
		}
		if (this.infoPanel.activeSelf)
		{
			this.infoPanel.SetActive(false);
		}
		List<RaceTeamEx> rankInfo = BikeRaceManager.Instance.rankInfo;
		RaceTeamEx raceTeamEx = null;
		UnityEngine.Transform row = null;
		CrossRoleBase crossRoleBase = null;
		// Unlike UpdateRank, i counts every team, including teams that gave up, so it is the list
		// position used for icons and numbers.
		for (int i = 1; i <= rankInfo.Count; i++)
		{
			raceTeamEx = rankInfo[i - 1];
			for (int j = 0; j < raceTeamEx.m_base.m_members.Count; j++)
			{
				crossRoleBase = raceTeamEx.m_base.m_members[j];
				row = NGUITools.AddChild(this.resultRankGrid.gameObject, this.resultRankTmp).transform;
				row.gameObject.SetActive(true);
				// The member's role ID is stored on the row's listener so OnPicDownloadHandler can
				// find the row when a head picture arrives.
				UIEventListener.Get(row.gameObject).parameter = crossRoleBase.m_id;
				UISprite rankIcon = row.Find("icon").GetComponent<UISprite>();
				GameObject rankObj = row.Find("rank").gameObject;
				UILabel rankLabel = row.Find("rank/value").GetComponent<UILabel>();
				// Exactly one marker shows per row: the no-rank mark for a team that gave up, the
				// medal icon for places 1 to 3, or the number label for lower places.
				row.Find("noRank").gameObject.SetActive(raceTeamEx.m_giveUpID != 0uL);
				rankIcon.gameObject.SetActive(raceTeamEx.m_giveUpID == 0uL && i <= 3);
				rankObj.SetActive(raceTeamEx.m_giveUpID == 0uL && i > 3);
				// The sprite name is built from the zero-based place, so first place gets
				// "Rank_0_0". It is set even when the icon is hidden.
				rankIcon.spriteName = "Rank_0_" + (i - 1);
				rankLabel.text = i.ToString();
				row.Find("name").GetComponent<UILabel>().text = crossRoleBase.m_name;
				if (raceTeamEx.m_giveUpID > 0uL)
				{
					row.Find("time").GetComponent<UILabel>().text = this.noCompleteStr;
				}
				else
				{
					// m_timeBegin is scaled by 1000 to match m_time before subtracting, and the
					// result is divided back to whole seconds. For example, m_time 1,095,500 and
					// m_timeBegin 1,000 give 95 seconds.
					int time = (int)((raceTeamEx.m_sort.m_time - msg.m_timeBegin * 1000uL) / 1000uL);
					// A team below the full lap count shows the unfinished text instead of a time.
					row.Find("time").GetComponent<UILabel>().text = ((raceTeamEx.m_sort.m_laps < this.tottalLap) ? this.noCompleteStr : this.GetTimeFormat2(time, false));
				}
				this.InitHead((int)crossRoleBase.m_race, (int)crossRoleBase.m_sex, (int)crossRoleBase.m_career, (int)crossRoleBase.m_head, crossRoleBase.m_id, row.Find("Head/Sprite").GetComponent<UISprite>(), row.Find("Head/HeadTexture").GetComponent<UITexture>());
				// The player's own entry also fills the fixed "myself" area, using the same rules
				// as the list row.
				if (crossRoleBase.m_id == this.mRoleID)
				{
					this.resultMyName.text = crossRoleBase.m_name;
					if (raceTeamEx.m_giveUpID > 0uL)
					{
						this.resultMyTime.text = this.noCompleteStr;
					}
					else
					{
						int myTime = (int)((raceTeamEx.m_sort.m_time - msg.m_timeBegin * 1000uL) / 1000uL);
						this.resultMyTime.text = ((raceTeamEx.m_sort.m_laps < this.tottalLap) ? this.noCompleteStr : this.GetTimeFormat2(myTime, false));
					}
					this.resultMyNoRank.SetActive(raceTeamEx.m_giveUpID != 0uL);
					this.resultMyRankIcon.gameObject.SetActive(raceTeamEx.m_giveUpID == 0uL && i <= 3);
					this.resultMyRank.SetActive(raceTeamEx.m_giveUpID == 0uL && i > 3);
					this.resultMyRankIcon.spriteName = "Rank_0_" + (i - 1);
					this.resultMyRankValue.text = i.ToString();
					this.InitHead((int)crossRoleBase.m_race, (int)crossRoleBase.m_sex, (int)crossRoleBase.m_career, (int)crossRoleBase.m_head, crossRoleBase.m_id, this.resultMyHeadIcon, this.resultMyHeadTexture);
				}
			}
		}
		this.resultRankGrid.Reposition();
	}

	private void FinishCountDown()
	{
		// At zero the label shows only the base text and the repeating invoke is cancelled. Before
		// that, it shows the seconds and counts down.
		if (this.finishCountDown <= 0)
		{
			this.finishBtnLabel.text = this.GetFinishTimeStr(this.finishCountDown);
			base.CancelInvoke("FinishCountDown");
		}
		else
		{
			this.finishBtnLabel.text = this.GetFinishTimeStr(this.finishCountDown);
			this.finishCountDown--;
		}
	}

	private string GetFinishTimeStr(int time)
	{
		string text = TextManager.GetText_S(TextDef.needforspeedtext4);
		if (time > 0)
		{
			// The seconds are only appended while positive, through the format text, so the label
			// ends up with no number at zero.
			text += string.Format(TextManager.GetText_S(TextDef.needforspeedtext5), time);
		}
		return text;
	}

	private void ClickFinish(GameObject obj)
	{
		// Only asks the manager to leave; the panel's own cleanup happens in OnPreDestroy.
		BikeRaceManager.Instance.LeaveMap();
	}

	public override void OnUpdate()
	{
		this.CheckWayPoint();
	}

	private void CheckWayPoint()
	{
		if (this.playerTran == null)
		{
			if (BikeRaceManager.Instance.IsLeader(this.mRoleID))
			{
				if (EntityHelps.GetLP() != null)
				{
					this.playerTran = EntityHelps.GetLP().transform;
				}
			}
			else
			{
				this.playerTran = this.GetLeader();
			}
		}
		// The arrow lives under the player's parent, so nothing can be placed without that parent.
		if (this.playerTran == null || !(this.playerTran.parent != null))
		{
			return;
		}
		if (this.arrowTran == null)
		{
			// Recovers an arrow created earlier by finding the child named "arrow".
			this.arrowTran = this.playerTran.parent.Find("arrow");
		}
		if (this.arrowTran != null)
		{
			// Keeps the arrow at the same 8 up and 10 back offset as the player moves.
			this.arrowTran.localPosition = new Vector3(this.playerTran.localPosition.x, this.playerTran.localPosition.y + 8f, this.playerTran.localPosition.z - 10f);
		}
		if (this.checkWayPointDistance == 0f)
		{
			this.checkWayPointDistance = (float)Cfgglobalsetup.GetInt("race_checkwaypointradius");
		}
		// Initial state: aim at waypoint 1. checkIndex only moves to 1 once an arrow exists to
		// rotate, so without an arrow this branch repeats every frame.
		if (this.checkIndex == 0)
		{
			this.targetPoint = Cfgrace_waypoint.Get(1);
			if (this.targetPoint == null)
			{
				return;
			}
			if (this.lookAtTarget == null)
			{
				this.lookAtTarget = new GameObject();
				this.lookAtTarget.name = "target";
			}
			// The x and z come from the waypoint's two values. The height is the arrow's y plus
			// hightttt; for example, an arrow at y 10 with the default -180 gives a target at y
			// -170.
			this.lookAtTarget.transform.localPosition = new Vector3((float)this.targetPoint.waypoint[0], (this.arrowTran != null) ? (this.arrowTran.localPosition.y + this.hightttt) : (this.playerTran.localPosition.y + 8f + this.hightttt), (float)this.targetPoint.waypoint[1]);
			if (this.arrowTran)
			{
				this.arrowTran.LookAt(this.lookAtTarget.transform);
				this.checkIndex++;
			}
		}
		else
		{
			this.currentPoint = Cfgrace_waypoint.Get(this.checkIndex);
			if (this.currentPoint == null)
			{
				return;
			}
			// The aim only moves on when the player's x/z position is within checkWayPointDistance
			// of the current waypoint.
			if (BikeRaceManager.Instance.CheckPointDistance((float)this.currentPoint.waypoint[0], (float)this.currentPoint.waypoint[1], this.playerTran.localPosition.x, this.playerTran.localPosition.z, this.checkWayPointDistance))
			{
				// The next waypoint wraps around: with rowCount 5, reaching waypoint 5 aims at
				// waypoint 1.
				this.lookAtIndex = ((this.checkIndex != Cfgrace_waypoint.rowCount) ? (this.checkIndex + 1) : 1);
				this.targetPoint = Cfgrace_waypoint.Get(this.lookAtIndex);
				if (this.targetPoint == null)
				{
					return;
				}
				if (this.lookAtTarget == null)
				{
					this.lookAtTarget = new GameObject();
					this.lookAtTarget.name = "target";
				}
				this.lookAtTarget.transform.localPosition = new Vector3((float)this.targetPoint.waypoint[0], (this.arrowTran != null) ? (this.arrowTran.localPosition.y + this.hightttt) : (this.playerTran.localPosition.y + 8f + this.hightttt), (float)this.targetPoint.waypoint[1]);
				if (this.arrowTran)
				{
					this.arrowTran.LookAt(this.lookAtTarget.transform);
					// After the last waypoint, checkIndex becomes 0. The next frame goes through
					// the initial branch, which aims at 1 again and sets checkIndex to 1.
					this.checkIndex = ((this.checkIndex != Cfgrace_waypoint.rowCount) ? (this.checkIndex + 1) : 0);
				}
			}
		}
	}

	protected override void OnPreDestroy()
	{
		// The arrow and the look-at target live outside the panel's hierarchy, under the player's
		// parent and at the scene root, so they are destroyed here explicitly.
		if (this.arrowObjTmp != null)
		{
			GameAssetsLoader.Unload(this.arrowObjTmp.transform);
		}
		if (this.lookAtTarget)
		{
			UnityEngine.Object.Destroy(this.lookAtTarget);
		}
		if (this.arrowTran)
		{
			UnityEngine.Object.Destroy(this.arrowTran.gameObject);
		}
		// Stops all three countdowns so no callback runs after the panel is gone.
		base.CancelInvoke("FinishCountDown");
		TimerUtil.RemoveTimeOut(this.leftTimeCountDownID);
		TimerUtil.RemoveTimeOut(this.leftReadyTimeCountDownID);
		if (BikeRaceManager.Instance != null)
		{
			// Clears the manager's race data and closes the companion skill panel opened in
			// OnUIResLoaded.
			BikeRaceManager.Instance.ClearData();
		}
		if (RoleHeadPicManager.Instance != null)
		{
			RoleHeadPicManager.Instance.onPicDownload -= this.OnPicDownloadHandler;
		}
		BikeRaceSkillPanel.Close();
	}

	private void Disconnect(GameObject obj)
	{
		// Handler for the button under Anchor/test/disconnect; it shuts down the shared networker.
		Network.Networker.Instance.Uninitialize();
	}

	private void Connect(GameObject obj)
	{
		// Opens a new socket client to the networker's stored IP address and port.
		SocketClient socketClient = new SocketClient();
		socketClient.Connect(Network.Networker.Instance.m_ip, Network.Networker.Instance.m_port);
	}

	private void LookAtTest(GameObject obj)
	{
		// Only acts when both test transforms are assigned.
		if (this.testArrow != null && this.testLookAtTarget != null)
		{
			this.testArrow.LookAt(this.testLookAtTarget);
		}
	}

	private void InitHead(int race, int sex, int career, int head, ulong roleID, UISprite icon, UITexture headTex)
	{
		// The class-based icon is set first as the fallback. If a downloaded head picture is
		// already available, the texture is shown instead.
		PlayerCareer.SetHeadIcon(race, sex, career, head, icon);
		Texture2D roleHeadPic = RoleHeadPicManager.Instance.GetRoleHeadPic(roleID, true, true);
		if (roleHeadPic != null)
		{
			icon.gameObject.SetActive(false);
			headTex.gameObject.SetActive(true);
			headTex.mainTexture = roleHeadPic;
		}
		else
		{
			// Without a picture, the icon shows; OnPicDownloadHandler can swap the texture in once
			// the download finishes.
			icon.gameObject.SetActive(true);
			headTex.gameObject.SetActive(false);
		}
	}

	private void OnPicDownloadHandler(ulong id)
	{
		UnityEngine.Transform row = null;
		// Searches only the rows under the result grid, matching each row's stored role ID, and
		// stops at the first match.
		for (int i = 0; i < this.resultRankGrid.transform.childCount; i++)
		{
			row = this.resultRankGrid.transform.GetChild(i);
			if (!(row == null))
			{
				ulong roleId = (ulong)UIEventListener.Get(row.gameObject).parameter;
				if (id == roleId)
				{
					Texture2D roleHeadPic = RoleHeadPicManager.Instance.GetRoleHeadPic(id, true, true);
					UITexture headTexture = row.Find("Head/HeadTexture").GetComponent<UITexture>();
					GameObject headIcon = row.FindChild("Head/Sprite").gameObject;
					if (roleHeadPic != null && headTexture != null)
					{
						headIcon.SetActive(false);
						headTexture.gameObject.SetActive(true);
						headTexture.mainTexture = roleHeadPic;
					}
					else
					{
						// This branch also runs when headTexture is null, in which case the next
						// line would throw.
						headIcon.SetActive(true);
						headTexture.gameObject.SetActive(false);
					}
					break;
				}
			}
		}
	}
}
