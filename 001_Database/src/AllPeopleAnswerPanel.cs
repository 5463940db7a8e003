/*
 * Runs the client view of a quiz event in which all players answer questions in a shared chat. The
 * PeopleAnswerManager singleton holds the shared state: the active state, the remaining seconds,
 * the current question id, the rank lists and the answer list. OnUIResLoaded builds the view once
 * from that state and then subscribes to the manager's events so that question, rank and chat
 * views are rebuilt as they fire. Typed or spoken answers are checked locally against the
 * configured answers and sent to the server as U2GS_PlayerAnswer. Voice input first goes through a
 * record-audio permission request. Update ticks the countdowns, and OnPreDestroy undoes the
 * subscriptions and the voice-channel join.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Database;
using Friends;
using Goods;
using PelnoTra;
using JsonFx.Json;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

/// <summary>
/// Pop-up panel built on MaximizeBasePanel; every UI reference below is looked up by path in
/// OnUIResLoaded, so the panel does nothing useful before that call.
/// </summary>
public class AllPeopleAnswerPanel : MaximizeBasePanel
{
	private GameObject m_closeBtn;

	private GameObject m_sendBtn;

	private GameObject m_VioceBtn;

	private GameObject m_insertBtn;

	private UIInput m_input;

	private GameObject m_waitObj;

	private UILabel m_waitLab;

	private GameObject m_answerObj;

	private UILabel m_questionLab;

	private UILabel m_questionIndexLab;

	private UISprite m_questionSpr;

	private UILabel m_questionWaitLab;

	private UILabel m_questionAwardLab;

	private UISprite m_questionAwardSpr;

	private GameObject m_meTmp;

	private GameObject m_otherTmp;

	private UIPanel m_talkPanel;

	private Transform m_talkGrid;

	private UIPanel m_rankPanel;

	private Transform m_rankGrid;

	private GameObject m_rankTmp;

	private GameObject m_rankmyTmp;

	private UIDragScrollView m_dragScrollView;

	private GameObject m_meRankTmp;

	private UILabel m_meRankTmpName;

	private UILabel m_meRankTmpRank;

	private UISprite m_meRankTmpRankSpr;

	private UILabel m_meRankTmpScore;

	private GameObject m_rewardPanelObj;

	private UIGrid m_rewardListGrid;

	private GameObject m_rewardTmp;

	private GameObject m_rewardMeTmp;

	private GameObject m_CloseBtn;

	private AudioRecordPanel m_audioRecordPanel;

	private bool m_needUpdateScroll;

	/// <summary>
	/// Chat rows in creation order, each paired with its sender's role id; capped at 50 rows and
	/// used both for layout and for swapping in downloaded head pictures.
	/// </summary>
	private List<NewFriendChatPanel.ChatInfoTrans> m_addFriendsList = new List<NewFriendChatPanel.ChatInfoTrans>();

	private Cfgallplayerquestion m_cfgQuestion;

	private int[][] m_cfgGlobal;

	/// <summary>
	/// Rows of [from, to, ratio] matched against a correct answer's finishing order to pick the
	/// reward multiplier shown in the chat row.
	/// </summary>
	private float[][] m_cfgGlobalTiem;

	/// <summary>
	/// Rows of [first rank, end rank, item id]; the reward panel consults only the first three
	/// rows.
	/// </summary>
	private int[][] m_cfgGlobalAward;

	private LocalPlayer m_localPlayer;

	private string m_roleName;

	private int m_chatIndex;

	private float m_updateTime = 1f;

	/// <summary>
	/// Time.time of the last countdown tick; Update ticks once at least one second has passed since
	/// this value.
	/// </summary>
	private float m_curTime;

	/// <summary>
	/// Hours, minutes and seconds of the wait countdown; ChangeState splits them from the manager's
	/// total, and CountDown decrements them in step with it.
	/// </summary>
	private ulong m_hours_0;

	private ulong m_minutes_0;

	private ulong m_seconds_0;

	/// <summary>
	/// Same split for the open-question countdown, set in UpdateQuestion.
	/// </summary>
	private ulong m_hours_1;

	private ulong m_minutes_1;

	private ulong m_seconds_1;

	/// <summary>
	/// Drag distance, in the units of the voice button's drag deltas, at or beyond which the
	/// recording overlay switches to its release-to-cancel state.
	/// </summary>
	private float m_voiceIconWidth = 400f;

	/// <summary>
	/// Drag accumulated since the voice button was pressed; reset after release.
	/// </summary>
	private Vector2 m_move = Vector2.zero;

	/// <summary>
	/// Tag placed in permission requests so OnPressVoiceCore can ignore permission results meant
	/// for other panels.
	/// </summary>
	private readonly string MARK_ALLPEOPLEANSWERPANEL = "allpeopleanswerpanel";

	private float m_recordStartTime;

	/// <summary>
	/// Rank rows created by UpdateRank, kept so the next update can destroy them before rebuilding.
	/// </summary>
	private List<GameObject> m_rankTransList = new List<GameObject>();

	public override UISceneType sceneType
	{
		get
		{
			return UISceneType.PopUp;
		}
	}

	/// <summary>
	/// Reuses a panel instance the UI manager already has and reactivates its root; otherwise loads
	/// the prefab. Either way the returned panel is the single instance.
	/// </summary>
	public static AllPeopleAnswerPanel Open()
	{
		AllPeopleAnswerPanel uIActiveScene = UIManager.Instance.FindUISceneByType<AllPeopleAnswerPanel>(true);
		if (null == uIActiveScene)
		{
			uIActiveScene = UIManager.Instance.OpenScene<AllPeopleAnswerPanel>("UI/Panel/AllPeopleAnswerPanel/AllPeopleAnswerPanel", true, true);
		}
		else
		{
			uIActiveScene.rootGameObject.SetActive(true);
		}
		return uIActiveScene;
	}

	/// <summary>
	/// Closing goes through the UI manager, which leads to OnPreDestroy's unsubscribing.
	/// </summary>
	public static void Close()
	{
		AllPeopleAnswerPanel uIActiveScene = UIManager.Instance.FindUISceneByType<AllPeopleAnswerPanel>(false);
		if (null != uIActiveScene)
		{
			UIManager.Instance.CloseScene(uIActiveScene, true);
		}
	}

	/// <summary>
	/// Resolves every child by fixed path, loads the event config, wires input and then builds the
	/// view. Init reads m_localPlayer and the config arrays, so those assignments must stay ahead
	/// of it.
	/// </summary>
	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();
		this.m_sendBtn = this.m_panelOffset.FindChild("rightBottom/Input/ButtonSend").gameObject;
		this.m_VioceBtn = this.m_panelOffset.FindChild("rightBottom/Input/Voice").gameObject;
		this.m_input = this.m_panelOffset.FindChild("rightBottom/Input/Input").GetComponent<UIInput>();
		this.m_waitObj = this.m_panelOffset.FindChild("top/Wait").gameObject;
		this.m_waitLab = this.m_panelOffset.FindChild("top/Wait/Scend").GetComponent<UILabel>();
		this.m_answerObj = this.m_panelOffset.FindChild("center").gameObject;
		this.m_questionLab = this.m_panelOffset.FindChild("center/Question").GetComponent<UILabel>();
		this.m_questionIndexLab = this.m_panelOffset.FindChild("center/Question/QuestionIndex").GetComponent<UILabel>();
		this.m_questionSpr = this.m_panelOffset.FindChild("center/Question/IsRight").GetComponent<UISprite>();
		this.m_questionWaitLab = this.m_panelOffset.FindChild("center/Time").GetComponent<UILabel>();
		this.m_questionAwardLab = this.m_panelOffset.FindChild("center/Award").GetComponent<UILabel>();
		this.m_questionAwardSpr = this.m_panelOffset.FindChild("center/Award/Sprite").GetComponent<UISprite>();
		this.m_meTmp = this.m_panelOffset.FindChild("right/meTmp").gameObject;
		this.m_otherTmp = this.m_panelOffset.FindChild("right/otherTmp").gameObject;
		this.m_talkPanel = this.m_panelOffset.FindChild("right/panel").GetComponent<UIPanel>();
		this.m_talkGrid = this.m_panelOffset.FindChild("right/panel/grid");
		this.m_rankPanel = this.m_panelOffset.FindChild("left/copy/panel").GetComponent<UIPanel>();
		this.m_rankGrid = this.m_panelOffset.FindChild("left/copy/panel/grid");
		this.m_rankTmp = this.m_panelOffset.FindChild("left/copy/copyTmp").gameObject;
		this.m_rankmyTmp = this.m_panelOffset.FindChild("left/copy/myTmp").gameObject;
		this.m_meRankTmp = this.m_panelOffset.FindChild("left/meTmp").gameObject;
		this.m_meRankTmpName = this.m_panelOffset.FindChild("left/meTmp/Name").GetComponent<UILabel>();
		this.m_meRankTmpRank = this.m_panelOffset.FindChild("left/meTmp/Rank").GetComponent<UILabel>();
		this.m_meRankTmpRankSpr = this.m_panelOffset.FindChild("left/meTmp/RankSprite").GetComponent<UISprite>();
		this.m_meRankTmpScore = this.m_panelOffset.FindChild("left/meTmp/Score").GetComponent<UILabel>();
		this.m_rewardPanelObj = this.m_panelOffset.FindChild("Award").gameObject;
		this.m_rewardListGrid = this.m_panelOffset.FindChild("Award/AwardList").GetComponent<UIGrid>();
		this.m_rewardTmp = this.m_panelOffset.FindChild("Award/copyTmp").gameObject;
		this.m_rewardMeTmp = this.m_panelOffset.FindChild("Award/meTmp").gameObject;
		this.m_CloseBtn = this.m_panelOffset.FindChild("Award/Close").gameObject;
		// All three config arrays are read later by index; UpdateTalkPanel and InitRewardPanel
		// assume at least three rows each.
		this.m_cfgGlobal = Cfgglobalsetup.GetIntArray_2d("allplayerquestion_integral");
		this.m_cfgGlobalTiem = Cfgglobalsetup.GetFloatArray_2d("allplayerquestion_ratio");
		this.m_cfgGlobalAward = Cfgglobalsetup.GetIntArray_2d("allplayerquestion_reward");
		this.m_localPlayer = WorldState.activeScene.GetLocalPlayer();
		Transform scrollBg = this.m_panelOffset.FindChild("top/bg/bg3").transform;
		if (null != scrollBg)
		{
			this.m_dragScrollView = scrollBg.GetComponent<UIDragScrollView>();
			UIScrollView scrollView = this.m_dragScrollView.scrollView;
			// Recomputes whether the chat should keep following new messages whenever the scroll
			// view coasts after a drag.
			scrollView.onMomentumMove = (UIScrollView.OnDragNotification)Delegate.Combine(scrollView.onMomentumMove, new UIScrollView.OnDragNotification(this.OnDrag));
		}
		this.AddTextrue("Textures/UI/Base_Bg_36", this.m_panelOffset.FindChild("top/Bg"));
		UIEventListener.Get(this.m_CloseBtn).onClick += delegate(GameObject _go)
		{
			AllPeopleAnswerPanel.Close();
		};
		UIEventListener voiceListener = UIEventListener.Get(this.m_VioceBtn);
		// A press starts or stops recording through the permission flow, and a drag on the same
		// button tracks the cancel gesture.
		voiceListener.onPress = (UIEventListener.BoolDelegate)Delegate.Combine(voiceListener.onPress, new UIEventListener.BoolDelegate(this.OnPressVoice));
		voiceListener.onDrag = (UIEventListener.VectorDelegate)Delegate.Combine(voiceListener.onDrag, new UIEventListener.VectorDelegate(this.OnMove));
		// Init builds everything from the manager's current state before AddHandle subscribes, so
		// later events only add to an already built view.
		this.Init();
		this.AddHandle();
		UIEventListener.Get(this.m_sendBtn).onClick += new UIEventListener.VoidDelegate(this.SendBtnClick);
		AllPeopleAnswerPanel.Log("申请加入语音频道 " + Singleton<PeopleAnswerManager>.Instance.m_roomID);
		// Joins the voice channel named after the event room id; OnPreDestroy leaves the same
		// channel.
		VoicePlugin.Interface.JoinChatChannel(Singleton<PeopleAnswerManager>.Instance.m_roomID.ToString(), delegate(string roomId, bool bol)
		{
			AllPeopleAnswerPanel.Log("成功加入了语音频道 " + roomId + "  " + bol.ToString());
		});
		this.m_roleName = WorldState.activeScene.GetLocalPlayer().GetProp_Name();
		// Permission results arrive through this app-wide event, which is why OnPressVoiceCore
		// filters by permission and mark.
		PlatformInterface.AddRequestPermissionEvent(new PlatformInterface.BoolCallback(this.OnPressVoiceCore));
	}

	/// <summary>
	/// Decrements the total seconds by one and borrows through seconds, minutes and hours. For
	/// example, 1:00:00 becomes hours 0, minutes 59, seconds 59 and the label "00:59:59". When all
	/// three parts are already zero the label is left unchanged. The label is cleared once the
	/// total reaches zero after the decrement.
	/// </summary>
	private void CountDown(ref ulong time, ref ulong hours, ref ulong minutes, ref ulong seconds, UILabel textCountdown, string titleName = "")
	{
		time -= 1uL;
		if (seconds <= 0uL)
		{
			if (minutes <= 0uL)
			{
				if (hours <= 0uL)
				{
					return;
				}
				hours -= 1uL;
				minutes = 59uL;
				seconds = 59uL;
			}
			else
			{
				minutes -= 1uL;
				seconds = 59uL;
			}
		}
		else
		{
			seconds -= 1uL;
		}
		// Pads each part to two digits; for example, 5 becomes "05" and 12 stays "12".
		string hoursText = (hours >= 10uL) ? hours.ToString() : ("0" + hours);
		string minutesText = (minutes >= 10uL) ? minutes.ToString() : ("0" + minutes);
		string secondsText = (seconds >= 10uL) ? seconds.ToString() : ("0" + seconds);
		textCountdown.text = titleName + string.Format("{0}:{1}:{2}", hoursText, minutesText, secondsText);
		if (time <= 0uL)
		{
			textCountdown.text = "";
		}
	}

	private void Update()
	{
		if (!base.hasLoaded)
		{
			return;
		}
		// The manager's own field is passed by ref, so this panel's tick is what counts down the
		// shared remaining seconds. Only the OpenWait and Opening states tick.
		if (Time.time - this.m_curTime >= 1f)
		{
			switch (Singleton<PeopleAnswerManager>.Instance.m_activeState)
			{
			case AnswerState.OpenWait:
				this.CountDown(ref Singleton<PeopleAnswerManager>.Instance.m_waitTimeSecond, ref this.m_hours_0, ref this.m_minutes_0, ref this.m_seconds_0, this.m_waitLab, "");
				break;
			case AnswerState.Opening:
				this.CountDown(ref Singleton<PeopleAnswerManager>.Instance.m_QuestionOpenSecond, ref this.m_hours_1, ref this.m_minutes_1, ref this.m_seconds_1, this.m_questionWaitLab, "");
				break;
			}
			this.m_curTime = Time.time;
		}
	}

	private void AddHandle()
	{
		Singleton<PeopleAnswerManager>.Instance.playerAnswerHandle += new PeopleAnswerManager.PlayerAnswerHandle(this.UpdateTalk);
		Singleton<PeopleAnswerManager>.Instance.updateQuestionHandle += new PeopleAnswerManager.UpdateQuestionHandle(this.UpdateQuestion);
		Singleton<PeopleAnswerManager>.Instance.updateRankListHandle += new PeopleAnswerManager.UpdateRankHandle(this.UpdateRank);
		Singleton<RoleHeadPicManager>.Instance.onPicDownload += new RoleHeadPicManager.OnPicDownload(this.OnPicDownloadHandler);
	}

	/// <summary>
	/// Shows the wait block or the question block for the current state and hides both on Close.
	/// Only OpenWait re-seeds its countdown parts here.
	/// </summary>
	public void ChangeState()
	{
		switch (Singleton<PeopleAnswerManager>.Instance.m_activeState)
		{
		case AnswerState.OpenWait:
			this.m_answerObj.SetActive(false);
			this.m_waitObj.SetActive(true);
			if (Singleton<PeopleAnswerManager>.Instance.m_waitTimeSecond > 0uL)
			{
				// Splits the total into parts; for example, 3725 s gives 3725/3600 = 1 h, 125/60 =
				// 2 min and 125%60 = 5 s.
				this.m_hours_0 = Singleton<PeopleAnswerManager>.Instance.m_waitTimeSecond / 3600uL;
				this.m_minutes_0 = Singleton<PeopleAnswerManager>.Instance.m_waitTimeSecond % 3600uL / 60uL;
				this.m_seconds_0 = Singleton<PeopleAnswerManager>.Instance.m_waitTimeSecond % 3600uL % 60uL;
			}
			else
			{
				this.m_hours_0 = 0uL;
				this.m_minutes_0 = 0uL;
				this.m_seconds_0 = 0uL;
			}
			break;
		case AnswerState.Opening:
			this.m_answerObj.SetActive(true);
			this.m_waitObj.SetActive(false);
			break;
		case AnswerState.Close:
			this.m_answerObj.SetActive(false);
			this.m_waitObj.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Validates in order: an empty input, 50 or more characters (so at most 49 are sent), then any
	/// blocked word. A blocked word is detected because ReplaceKeyWords returns a different string.
	/// </summary>
	private void SendBtnClick(GameObject go)
	{
		if (string.IsNullOrEmpty(this.m_input.value))
		{
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.personality_noEmpty), null, null, 0, MsgPriority.Low, true, true);
			return;
		}
		if (this.m_input.value.Length >= 50)
		{
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.B_11), "50"), null, null, 0, MsgPriority.Low, true, true);
			return;
		}
		if (string.Compare(Cfgoffstringingame.ReplaceKeyWords(this.m_input.value), this.m_input.value) != 0)
		{
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_rename_has_invalid_word), null, null, 0, MsgPriority.Low, true, true);
			return;
		}
		// The input is cleared only after a message passes every check and has been sent.
		this.CheckMsg(this.m_input.value, false);
		this.m_input.value = "";
	}

	/// <summary>
	/// Decides correctness on the client. The answer counts as right if it contains any non-empty
	/// configured answer as a substring; for example, answer1 "42" matches "it is 42!". An unknown
	/// question id always sends false. The question id is read from the manager at send time.
	/// </summary>
	private void CheckMsg(string answer, bool isVoice)
	{
		bool isRight = false;
		this.m_cfgQuestion = Cfgallplayerquestion.Get((int)Singleton<PeopleAnswerManager>.Instance.m_questionID);
		if (this.m_cfgQuestion != null)
		{
			if ((!string.IsNullOrEmpty(this.m_cfgQuestion.answer1) && answer.Contains(this.m_cfgQuestion.answer1)) || (!string.IsNullOrEmpty(this.m_cfgQuestion.answer2) && answer.Contains(this.m_cfgQuestion.answer2)) || (!string.IsNullOrEmpty(this.m_cfgQuestion.answer3) && answer.Contains(this.m_cfgQuestion.answer3)) || (!string.IsNullOrEmpty(this.m_cfgQuestion.answer4) && answer.Contains(this.m_cfgQuestion.answer4)))
			{
				isRight = true;
			}
		}
		else
		{
			isRight = false;
		}
		U2GS_PlayerAnswer u2GS_PlayerAnswer = new U2GS_PlayerAnswer();
		u2GS_PlayerAnswer.m_answers = answer;
		u2GS_PlayerAnswer.m_isright = isRight;
		u2GS_PlayerAnswer.m_isVoice = isVoice;
		u2GS_PlayerAnswer.m_questionID = Singleton<PeopleAnswerManager>.Instance.m_questionID;
		Networker.Instance.SendMessage(u2GS_PlayerAnswer);
		AllPeopleAnswerPanel.Log("发给本地服务器的数据！" + answer);
	}

	/// <summary>
	/// Sets whether new chat rows should scroll the view to the end, using the vertical drag amount
	/// after a drag or momentum move.
	/// </summary>
	private void OnDrag()
	{
		if (null != this.m_dragScrollView)
		{
			// Below 0.8 of the vertical range auto-scrolling is suspended. At or above it, rows
			// keep scrolling toward the end that SetScrollAmount moves to with 1.
			if (this.m_dragScrollView.scrollView.curDragAmountY < 0.8f)
			{
				this.m_needUpdateScroll = false;
			}
			else
			{
				this.m_needUpdateScroll = true;
			}
			this.m_dragScrollView.scrollView.UpdatePosition();
		}
	}

	/// <summary>
	/// Does not record directly. It asks for the record-audio permission with a mark such as
	/// "allpeopleanswerpanel/true" on press or ".../false" on release, and the result comes back to
	/// OnPressVoiceCore.
	/// </summary>
	private void OnPressVoice(GameObject go, bool isPress)
	{
		PlatformInterface.RequestPermission(PlatformInterface.AndroidPermission_RecordAudio, this.MARK_ALLPEOPLEANSWERPANEL + "/" + (isPress ? "true" : "false"));
	}

	/// <summary>
	/// Handles only record-audio results carrying this panel's mark. A refusal shows a prompt. A
	/// grant decodes the press flag from the mark: true starts speaking in the room channel and
	/// opens a 60-second recording overlay, and false finishes the recording.
	/// </summary>
	private void OnPressVoiceCore(bool value, string permission, string mark)
	{
		if (permission != PlatformInterface.AndroidPermission_RecordAudio)
		{
			return;
		}
		if (!mark.Contains(this.MARK_ALLPEOPLEANSWERPANEL))
		{
			return;
		}
		if (!value)
		{
			SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, Singleton<TextManager>.Instance.GetText(TextDef.unauthorized_mic), null, null, 0, MsgPriority.Low, true, true);
		}
		else
		{
			// The mark must split on '/' into exactly two parts, the tag and "true" or "false";
			// anything else is ignored.
			string[] parts = mark.Split(new char[]
			{
				'/'
			}, StringSplitOptions.RemoveEmptyEntries);
			if (parts == null)
			{
				return;
			}
			if (parts.Length != 2)
			{
				return;
			}
			string a = parts[1];
			if (a == "true")
			{
				VoicePlugin.Interface.StartSpeak_ChatChannel(Singleton<PeopleAnswerManager>.Instance.m_roomID.ToString());
				this.m_audioRecordPanel = AudioRecordPanel.Open(60f);
				AllPeopleAnswerPanel.Log(string.Concat(new object[]
				{
					"界面是否为空！",
					this.m_audioRecordPanel,
					" ",
					60f
				}));
			}
			else
			{
				this.EndAudio();
				this.m_move = Vector2.zero;
			}
		}
	}

	/// <summary>
	/// Adds each drag delta to the running total. A total length at or beyond m_voiceIconWidth
	/// switches the overlay to Option (cancel on release); otherwise it stays Recording. For
	/// example, deltas (250,0) and (200,0) give 450, which selects Option.
	/// </summary>
	public void OnMove(GameObject go, Vector2 delta)
	{
		this.m_move += delta;
		if (this.m_audioRecordPanel != null)
		{
			this.m_audioRecordPanel.state = ((this.m_move.magnitude >= this.m_voiceIconWidth) ? AudioRecordPanel.TState.Option : AudioRecordPanel.TState.Recording);
		}
	}

	/// <summary>
	/// On release the overlay's state decides the outcome: Recording sends the clip, and Option
	/// cancels it. The overlay is closed in either case, and the send result arrives later in the
	/// callback.
	/// </summary>
	private void EndAudio()
	{
		AllPeopleAnswerPanel.Log("这里判断state来是否发送！" + this.m_audioRecordPanel.state);
		if (this.m_audioRecordPanel.state == AudioRecordPanel.TState.Recording)
		{
			AllPeopleAnswerPanel.Log("调用VoicePlugin发送！下文应有 发成功失败log！！！！");
			VoicePlugin.Interface.EndSpeak_ChatChannel(delegate(string audio, string str, int time, bool bol)
			{
				AllPeopleAnswerPanel.Log(string.Concat(new object[]
				{
					"EndSpeak_ChatChannel中str，time，bol：",
					str,
					",",
					time,
					",",
					bol.ToString()
				}));
				// On success the text str that comes back with the clip is checked and sent as a
				// voice answer, and the clip is stored in the manager under the local role id so
				// the chat row can find and play it.
				if (bol)
				{
					AllPeopleAnswerPanel.Log("语音发送成功!" + audio);
					this.CheckMsg(str, true);
					Singleton<PeopleAnswerManager>.Instance.AddMeVocieAnstwer(audio, str, time, LPersistentData.lpRoleId.ToString());
				}
				else
				{
					// Marks the recording as failed on the overlay when the send reports failure.
					this.m_audioRecordPanel.state = AudioRecordPanel.TState.Failed;
					AllPeopleAnswerPanel.Log("语音发送失败!");
				}
			});
		}
		else if (this.m_audioRecordPanel.state == AudioRecordPanel.TState.Option)
		{
			VoicePlugin.Interface.CancelSpeak();
		}
		AudioRecordPanel.Close();
	}

	/// <summary>
	/// Writes a sound-play flag to GameSettingData, then mutes SoundSystem when pause is true and
	/// unmutes it otherwise.
	/// </summary>
	private void PauseSound(bool pause)
	{
		bool soundOn = false;
		if (pause)
		{
			soundOn = Singleton<GameSettingData>.Instance.GetSoundSwitchData();
		}
		int play = (pause ? 0 : (soundOn ? 1 : 0));
		Singleton<GameSettingData>.Instance.SetSoundPlay(play);
		if (pause)
		{
			SoundSystem.Instance.Mute(true);
		}
		else
		{
			SoundSystem.Instance.Mute(false);
		}
	}

	/// <summary>
	/// Builds the view from the manager's current state. UpdateQuestion seeds the question
	/// countdown, and ChangeState runs last so it sets the wait countdown and which block is
	/// visible.
	/// </summary>
	private void Init()
	{
		this.UpdatemeRank();
		this.UpdateQuestion((int)Singleton<PeopleAnswerManager>.Instance.m_questionID);
		this.UpdateRank(Singleton<PeopleAnswerManager>.Instance.m_playerRankList);
		this.InitTalkPanel();
		this.ChangeState();
	}

	/// <summary>
	/// Rebuilds the chat from scratch. Destroy is deferred until the end of the frame, so looping
	/// over childCount with GetChild stays valid.
	/// </summary>
	private void InitTalkPanel()
	{
		List<AnswerOhter> playerAnswerList = Singleton<PeopleAnswerManager>.Instance.m_playerAnswerList;
		if (playerAnswerList == null)
		{
			return;
		}
		for (int i = 0; i < this.m_talkGrid.transform.childCount; i++)
		{
			UnityEngine.Object.Destroy(this.m_talkGrid.GetChild(i).gameObject);
		}
		// Walks the answer list from its last element to its first, so the element at index 0
		// becomes the last row added and the lowest on screen.
		for (int j = 0; j < playerAnswerList.Count; j++)
		{
			this.UpdateTalkPanel(playerAnswerList[playerAnswerList.Count - j - 1]);
		}
	}

	/// <summary>
	/// Shows the end-of-event reward table. The top three list entries get the sprites Rank_0_0 to
	/// Rank_0_2, and the rest show their 1-based rank as text.
	/// </summary>
	public void InitRewardPanel(List<ActivityAnswerRankData> list)
	{
		this.m_rewardPanelObj.gameObject.SetActive(true);
		for (int i = 0; i < this.m_rewardListGrid.transform.childCount; i++)
		{
			UnityEngine.Object.Destroy(this.m_rewardListGrid.transform.GetChild(i).gameObject);
		}
		for (int j = 0; j < list.Count; j++)
		{
			GameObject rewardItem = NGUITools.AddChild(this.m_rewardListGrid.gameObject, this.m_rewardTmp);
			rewardItem.gameObject.SetActive(true);
			UILabel rankLabel = rewardItem.transform.FindChild("Rank").GetComponent<UILabel>();
			UISprite rankSprite = rewardItem.transform.FindChild("RankSprite").GetComponent<UISprite>();
			UILabel nameLabel = rewardItem.transform.FindChild("Name").GetComponent<UILabel>();
			UILabel scoreLabel = rewardItem.transform.FindChild("Score").GetComponent<UILabel>();
			UILabel itemLabel = rewardItem.transform.FindChild("Item").GetComponent<UILabel>();
			nameLabel.text = list[j].m_name.ToString();
			scoreLabel.text = list[j].m_value.ToString();
			if (j < 3)
			{
				rankSprite.gameObject.SetActive(true);
				rankLabel.gameObject.SetActive(false);
				rankSprite.spriteName = "Rank_0_" + j.ToString();
			}
			else
			{
				rankSprite.gameObject.SetActive(false);
				rankLabel.gameObject.SetActive(true);
				rankLabel.text = (j + 1).ToString();
			}
			Cfgitem cfgitem;
			// Each award row covers 1-based ranks in [first, end); list index j is shifted by one
			// to match. For example, row {1, 4, item} covers j = 0..2, that is, ranks 1 to 3.
			// Ranks outside all three rows hide the item label.
			if (j >= this.m_cfgGlobalAward[0][0] - 1 && j < this.m_cfgGlobalAward[0][1] - 1)
			{
				cfgitem = Cfgitem.Get(this.m_cfgGlobalAward[0][2]);
				itemLabel.text = cfgitem.name;
				itemLabel.color = GoodsValue.GetTipsNameColor(cfgitem.quality);
			}
			else if (j >= this.m_cfgGlobalAward[1][0] - 1 && j < this.m_cfgGlobalAward[1][1] - 1)
			{
				cfgitem = Cfgitem.Get(this.m_cfgGlobalAward[1][2]);
				itemLabel.text = cfgitem.name;
				itemLabel.color = GoodsValue.GetTipsNameColor(cfgitem.quality);
			}
			else if (j >= this.m_cfgGlobalAward[2][0] - 1 && j < this.m_cfgGlobalAward[2][1] - 1)
			{
				cfgitem = Cfgitem.Get(this.m_cfgGlobalAward[2][2]);
				itemLabel.text = cfgitem.name;
				itemLabel.color = GoodsValue.GetTipsNameColor(cfgitem.quality);
			}
			else
			{
				itemLabel.gameObject.SetActive(false);
			}
		}
		this.m_rewardListGrid.Reposition();
		this.m_rewardMeTmp.transform.FindChild("Name").GetComponent<UILabel>().text = this.m_localPlayer.props.GetBaseProp<string>(RolebaseAttribute.Name);
		this.m_rewardMeTmp.transform.FindChild("Score").GetComponent<UILabel>().text = Singleton<PeopleAnswerManager>.Instance.m_meRank.m_scroe.ToString();
		UILabel myRankLabel = this.m_rewardMeTmp.transform.FindChild("Rank").GetComponent<UILabel>();
		UILabel myItemLabel = this.m_rewardMeTmp.transform.FindChild("Item").GetComponent<UILabel>();
		UISprite myRankSprite = this.m_rewardMeTmp.transform.FindChild("RankSprite").GetComponent<UISprite>();
		// The local player's rank is already 1-based, so it is compared with the award rows
		// unshifted, and ranks up to 3 pick the sprite for rank minus one.
		if (Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank <= 3)
		{
			myRankSprite.gameObject.SetActive(true);
			myRankLabel.gameObject.SetActive(false);
			myRankSprite.spriteName = "Rank_0_" + (Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank - 1).ToString();
		}
		else
		{
			myRankSprite.gameObject.SetActive(false);
			myRankLabel.gameObject.SetActive(true);
			myRankLabel.text = Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank.ToString();
		}
		if (Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank >= this.m_cfgGlobalAward[0][0] && Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank < this.m_cfgGlobalAward[0][1])
		{
			Cfgitem myAwardItem = Cfgitem.Get(this.m_cfgGlobalAward[0][2]);
			myItemLabel.text = myAwardItem.name;
			myItemLabel.color = GoodsValue.GetTipsNameColor(myAwardItem.quality);
		}
		else if (Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank >= this.m_cfgGlobalAward[1][0] && Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank < this.m_cfgGlobalAward[1][1])
		{
			Cfgitem myAwardItem = Cfgitem.Get(this.m_cfgGlobalAward[1][2]);
			myItemLabel.text = myAwardItem.name;
			myItemLabel.color = GoodsValue.GetTipsNameColor(myAwardItem.quality);
		}
		else if (Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank >= this.m_cfgGlobalAward[2][0] && Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank < this.m_cfgGlobalAward[2][1])
		{
			Cfgitem myAwardItem = Cfgitem.Get(this.m_cfgGlobalAward[2][2]);
			myItemLabel.text = myAwardItem.name;
			myItemLabel.color = GoodsValue.GetTipsNameColor(myAwardItem.quality);
		}
		else
		{
			myItemLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Event handler for new answers. Only unread entries get rows, and UpdateTalkPanel marks them
	/// read, so repeated events do not duplicate rows. A voice entry whose clip is not yet known
	/// stays unread and is retried on the next event.
	/// </summary>
	private void UpdateTalk()
	{
		List<AnswerOhter> playerAnswerList = Singleton<PeopleAnswerManager>.Instance.m_playerAnswerList;
		if (playerAnswerList == null)
		{
			return;
		}
		for (int i = 0; i < playerAnswerList.Count; i++)
		{
			if (!playerAnswerList[playerAnswerList.Count - i - 1].isRead)
			{
				this.UpdateTalkPanel(playerAnswerList[playerAnswerList.Count - i - 1]);
			}
		}
	}

	/// <summary>
	/// Adds one chat row for an answer, lays out all rows and requests a scroll. A voice answer
	/// whose clip has not arrived yet returns before any row is created.
	/// </summary>
	private void UpdateTalkPanel(AnswerOhter answer)
	{
		VocieAnswer voiceAnswer = Singleton<PeopleAnswerManager>.Instance.GetVoiceAnswer(answer.m_answer.m_answers, answer.m_answer.m_roleID.ToString());
		if (!answer.m_answer.m_isVoice)
		{
			answer.isRead = true;
		}
		else if (answer.m_answer.m_isVoice)
		{
			if (voiceAnswer == null)
			{
				AllPeopleAnswerPanel.Log("vadio 是空的 ");
				return;
			}
			voiceAnswer.isRead = true;
			answer.isRead = true;
		}
		Transform talkItem = null;
		int height = this.m_talkGrid.gameObject.GetComponent<UIWidget>().height;
		int width = this.m_talkGrid.gameObject.GetComponent<UIWidget>().width;
		// Own answers use the "me" template and are placed on the opposite side from other
		// players' answers during layout.
		bool isme = answer.m_answer.m_roleID == this.m_localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
		if (isme)
		{
			talkItem = NGUITools.AddChild(this.m_talkGrid.gameObject, this.m_meTmp).transform;
		}
		else
		{
			talkItem = NGUITools.AddChild(this.m_talkGrid.gameObject, this.m_otherTmp).transform;
		}
		PlayerCareer.SetHeadIcon(answer.m_answer.m_race, answer.m_answer.m_sex, (int)answer.m_answer.m_career, answer.m_answer.m_head, talkItem.Find("headIcon").GetComponent<UISprite>());
		talkItem.Find("lv").GetComponent<UILabel>().text = answer.m_answer.m_level.ToString();
		UILabel chatLabel = talkItem.Find("chat").GetComponent<UILabel>();
		GameObject awardObj = talkItem.Find("Award").gameObject;
		UILabel nameLabel = talkItem.Find("name").GetComponent<UILabel>();
		GameObject headBgObj = talkItem.Find("headBg").gameObject;
		UILabel timeLabel = talkItem.Find("time").GetComponent<UILabel>();
		GameObject voiceObj = talkItem.Find("Voice").gameObject;
		// Clicking the head of another player's row requests that player's info for viewing, and
		// clicking one's own head only shows a prompt.
		UIEventListener.Get(headBgObj).onClick += delegate(GameObject go)
		{
			if (isme)
			{
				SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.chat_can_not_opt_lp_self), null, null, 0, MsgPriority.Low, true, true);
				return;
			}
			Singleton<FriendsManager>.Instance.ReqestFriendForLook(answer.m_answer.m_roleID);
		};
		// The voice button carries its clip as the listener parameter for OnClickVioceBtn.
		UIEventListener.Get(voiceObj).parameter = voiceAnswer;
		UIEventListener.Get(voiceObj).onClick += new UIEventListener.VoidDelegate(this.OnClickVioceBtn);
		timeLabel.text = answer.m_time.ToString("HH:mm:ss");
		nameLabel.text = answer.m_answer.m_roleName;
		chatLabel.text = answer.m_answer.m_answers;
		if (answer.m_answer.m_isVoice)
		{
			chatLabel.gameObject.SetActive(false);
			voiceObj.gameObject.SetActive(true);
		}
		else
		{
			chatLabel.gameObject.SetActive(true);
			voiceObj.gameObject.SetActive(false);
		}
		awardObj.SetActive(answer.m_answer.m_isright);
		if (answer.m_answer.m_isright)
		{
			UILabel answerRankLabel = talkItem.Find("Award/Answer").GetComponent<UILabel>();
			UILabel awardLabel = talkItem.Find("Award/Award").GetComponent<UILabel>();
			UISprite answerBg = talkItem.Find("Award/AnswerBg").GetComponent<UISprite>();
			// A correct answer's finishing order picks the first m_cfgGlobalTiem row whose [from,
			// to) contains it. For example, row {1, 4, 2} and a 3rd correct answer give ratio 2,
			// so a base reward of 100 shows as 200. If no row matches, the ratio stays 0 and the
			// background sprite is left as in the template.
			answerRankLabel.text = string.Format(TextManager.GetText_S(TextDef.common_Arena_RankShow), answer.m_answer.m_isFirstAnser);
			float rewardRatio = 0f;
			if (answer.m_answer.m_isFirstAnser >= this.m_cfgGlobalTiem[0][0] && answer.m_answer.m_isFirstAnser < this.m_cfgGlobalTiem[0][1])
			{
				rewardRatio = this.m_cfgGlobalTiem[0][2];
				answerBg.spriteName = "Bg_Answer_0";
			}
			else if (answer.m_answer.m_isFirstAnser >= this.m_cfgGlobalTiem[1][0] && answer.m_answer.m_isFirstAnser < this.m_cfgGlobalTiem[1][1])
			{
				rewardRatio = this.m_cfgGlobalTiem[1][2];
				answerBg.spriteName = "Bg_Answer_1";
			}
			else if (answer.m_answer.m_isFirstAnser >= this.m_cfgGlobalTiem[2][0] && answer.m_answer.m_isFirstAnser < this.m_cfgGlobalTiem[2][1])
			{
				rewardRatio = this.m_cfgGlobalTiem[2][2];
				answerBg.spriteName = "Bg_Answer_2";
			}
			Cfgallplayerquestion cfgallplayerquestion = Cfgallplayerquestion.Get((int)Singleton<PeopleAnswerManager>.Instance.m_questionID);
			awardLabel.text = string.Format("{0}倍:{1}", rewardRatio, cfgallplayerquestion.reward_client[0][1] * rewardRatio);
		}
		// Shows the tick on the question when the local player's answer is right; UpdateQuestion
		// hides it again for the next question.
		if (isme && answer.m_answer.m_isright)
		{
			this.m_questionSpr.gameObject.SetActive(true);
		}
		NewFriendChatPanel.ChatInfoTrans chatInfoTrans = new NewFriendChatPanel.ChatInfoTrans(answer.m_answer.m_roleID, talkItem);
		if (!this.m_addFriendsList.Contains(chatInfoTrans))
		{
			this.m_addFriendsList.Add(chatInfoTrans);
			this.OnPicDownloadHandler(answer.m_answer.m_roleID);
		}
		// Keeps at most 50 rows. The oldest is destroyed immediately, not deferred, so the layout
		// loop below never touches it.
		if (this.m_addFriendsList.Count > 50)
		{
			NewFriendChatPanel.ChatInfoTrans oldestTrans = this.m_addFriendsList[0];
			UnityEngine.Object.DestroyImmediate(oldestTrans.trans.gameObject);
			this.m_addFriendsList.Remove(oldestTrans);
		}
		for (int i = 0; i < this.m_addFriendsList.Count; i++)
		{
			NewFriendChatPanel.ChatInfoTrans chatTrans = this.m_addFriendsList[i];
			bool sentByMe = chatTrans.sendId == this.m_localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
			// Rows are stacked 120 units apart in list order, with own rows shifted right by half
			// the grid width and other rows shifted left by the same amount.
			chatTrans.trans.localPosition = new Vector3(((!sentByMe) ? -((float)width) : ((float)width)) / 2f, (float)(-i * 120), 0f);
		}
		// A new row always forces a scroll to the end, overriding any suspension set by OnDrag.
		this.m_needUpdateScroll = true;
		base.StartCoroutine(this.SetScrollAmount(this.m_dragScrollView.scrollView));
	}

	/// <summary>
	/// Plays the row's clip for its duration plus 2.5 s. Without a clip it falls back to the first
	/// clip in the manager's voice list with a fixed 10 s.
	/// </summary>
	private void OnClickVioceBtn(GameObject go)
	{
		UnityEngine.Debug.LogError("点击了语音按钮");
		VocieAnswer vocieAnswer = UIEventListener.Get(go).parameter as VocieAnswer;
		if (vocieAnswer != null)
		{
			AudioPlayPanel.Open(vocieAnswer.audio, vocieAnswer.duration + 2.5f, go);
			return;
		}
		AllPeopleAnswerPanel.Log("语音消息为空");
		if (Singleton<PeopleAnswerManager>.Instance.m_PlayerVoiceList != null && Singleton<PeopleAnswerManager>.Instance.m_PlayerVoiceList.Count > 0)
		{
			vocieAnswer = Singleton<PeopleAnswerManager>.Instance.m_PlayerVoiceList[0];
		}
		if (vocieAnswer != null && !string.IsNullOrEmpty(vocieAnswer.audio))
		{
			AudioPlayPanel.Open(vocieAnswer.audio, 10f, go);
		}
	}

	/// <summary>
	/// Shows the question text, its index and the reward from reward_client[0], read as [item id,
	/// count], and hides the tick. A missing question leaves the text unchanged but still re-seeds
	/// the countdown.
	/// </summary>
	private void UpdateQuestion(int id)
	{
		Cfgallplayerquestion cfgallplayerquestion = Cfgallplayerquestion.Get(id);
		if (cfgallplayerquestion != null)
		{
			this.m_questionLab.text = cfgallplayerquestion.question;
			this.m_questionIndexLab.text = string.Format(TextManager.GetText_S(TextDef.allplayerquestion_strings_10), Singleton<PeopleAnswerManager>.Instance.m_currtQuestionIndex);
			string text = "";
			if (cfgallplayerquestion.reward_client.Length > 0)
			{
				Cfgitem cfgitem = Cfgitem.Get(cfgallplayerquestion.reward_client[0][0]);
				UIResourPath.SetAllIcon(ResourceType.Item, this.m_questionAwardSpr, cfgitem.iconPath.ToString());
				text = cfgallplayerquestion.reward_client[0][1].ToString();
			}
			this.m_questionAwardLab.text = text;
			this.m_questionSpr.gameObject.SetActive(false);
		}
		if (Singleton<PeopleAnswerManager>.Instance.m_QuestionOpenSecond > 0uL)
		{
			// Splits the open time for the Opening countdown; for example, 90 s gives 0 h, 1 min
			// and 30 s.
			this.m_hours_1 = Singleton<PeopleAnswerManager>.Instance.m_QuestionOpenSecond / 3600uL;
			this.m_minutes_1 = Singleton<PeopleAnswerManager>.Instance.m_QuestionOpenSecond % 3600uL / 60uL;
			this.m_seconds_1 = Singleton<PeopleAnswerManager>.Instance.m_QuestionOpenSecond % 3600uL % 60uL;
		}
		else
		{
			this.m_hours_1 = 0uL;
			this.m_minutes_1 = 0uL;
			this.m_seconds_1 = 0uL;
		}
	}

	/// <summary>
	/// Rebuilds the rank list. The local player's row is matched by name, so another player with
	/// the same name would also get the highlighted template.
	/// </summary>
	private void UpdateRank(List<ActivityAnswerRankData> list)
	{
		for (int i = 0; i < this.m_rankTransList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.m_rankTransList[i]);
		}
		this.m_rankTransList.Clear();
		for (int j = 0; j < list.Count; j++)
		{
			GameObject rankItem;
			if (list[j].m_name == this.m_localPlayer.props.GetBaseProp<string>(RolebaseAttribute.Name))
			{
				rankItem = NGUITools.AddChild(this.m_rankGrid.gameObject, this.m_rankmyTmp);
			}
			else
			{
				rankItem = NGUITools.AddChild(this.m_rankGrid.gameObject, this.m_rankTmp);
			}
			rankItem.gameObject.SetActive(true);
			this.m_rankTransList.Add(rankItem);
			UILabel rankLabel = rankItem.transform.FindChild("Rank").GetComponent<UILabel>();
			UISprite rankSprite = rankItem.transform.FindChild("RankSprite").GetComponent<UISprite>();
			UILabel nameLabel = rankItem.transform.FindChild("Name").GetComponent<UILabel>();
			UILabel scoreLabel = rankItem.transform.FindChild("Score").GetComponent<UILabel>();
			if (j < 3)
			{
				rankSprite.gameObject.SetActive(true);
				rankLabel.gameObject.SetActive(false);
				rankSprite.spriteName = "Rank_0_" + j.ToString();
			}
			else
			{
				rankSprite.gameObject.SetActive(false);
				rankLabel.gameObject.SetActive(true);
				rankLabel.text = (j + 1).ToString();
			}
			nameLabel.text = list[j].m_name.ToString();
			scoreLabel.text = list[j].m_value.ToString();
			// Rows are positioned by hand, 70 units apart, instead of through a grid reposition.
			rankItem.transform.localPosition = new Vector3(0f, (float)(-70 * j), 0f);
		}
	}

	/// <summary>
	/// Shows the local player's rank and score in the fixed row. Ranks up to 3 use the sprite for
	/// rank minus one, and other ranks are shown as text.
	/// </summary>
	public void UpdatemeRank()
	{
		this.m_meRankTmpName.text = this.m_localPlayer.props.GetBaseProp<string>(RolebaseAttribute.Name);
		if (Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank <= 3)
		{
			this.m_meRankTmpRankSpr.gameObject.SetActive(true);
			this.m_meRankTmpRank.gameObject.SetActive(false);
			this.m_meRankTmpRankSpr.spriteName = "Rank_0_" + (Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank - 1).ToString();
		}
		else
		{
			this.m_meRankTmpRankSpr.gameObject.SetActive(false);
			this.m_meRankTmpRank.gameObject.SetActive(true);
			this.m_meRankTmpRank.text = Singleton<PeopleAnswerManager>.Instance.m_meRank.m_rank.ToString();
		}
		this.m_meRankTmpScore.text = Singleton<PeopleAnswerManager>.Instance.m_meRank.m_scroe.ToString();
	}

	/// <summary>
	/// Waits two end-of-frame points so the newly added rows are laid out before the scroll moves.
	/// It then moves to drag amount 1 on the vertical axis, unless a drag in between has suspended
	/// auto-scrolling.
	/// </summary>
	private IEnumerator SetScrollAmount(UIScrollView scroll)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (this.m_needUpdateScroll && null != scroll)
		{
			if (scroll.isVerticallyFits)
			{
				scroll.SetDragAmount(0f, 1f, false);
			}
			else
			{
				scroll.SetDragAmount(0f, 1f, false);
			}
		}
		yield break;
	}

	/// <summary>
	/// Loads a texture asynchronously. If the panel still exists when it arrives, the texture is
	/// recorded in the base panel's m_dynaUsedTextures and assigned to the target UITexture.
	/// Otherwise it is unloaded at once so nothing holds it.
	/// </summary>
	private void AddTextrue(string path, Transform trans)
	{
		TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
		{
			Texture2D texture2D = retObject as Texture2D;
			if (texture2D != null)
			{
				if (this.m_dynaUsedTextures != null && this != null && this.rootTransform != null)
				{
					this.m_dynaUsedTextures.Add(texture2D);
					if (trans != null)
					{
						UITexture uiTexture = trans.GetComponent<UITexture>();
						if (uiTexture != null)
						{
							uiTexture.mainTexture = texture2D;
						}
					}
				}
				else
				{
					TextureLoader.UnloadTexture(ref texture2D);
				}
			}
		}, 0);
	}

	/// <summary>
	/// Called by RoleHeadPicManager when a picture downloads, and directly when a sender's first
	/// row is added. Every row of that sender shows the downloaded picture, or falls back to the
	/// sprite head icon when none is available.
	/// </summary>
	private void OnPicDownloadHandler(ulong id)
	{
		if (this.m_addFriendsList.Count > 0)
		{
			for (int i = 0; i < this.m_addFriendsList.Count; i++)
			{
				if (id == this.m_addFriendsList[i].sendId)
				{
					// Skips rows whose objects were destroyed by the 50-row cap or a rebuild;
					// Unity's null check is true for destroyed objects.
					if (this.m_addFriendsList[i].trans == null)
					{
						continue;
					}
					Texture2D roleHeadPic = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(this.m_addFriendsList[i].sendId, true, true);
					UITexture headTexture = this.m_addFriendsList[i].trans.FindChild("HeadTexture").GetComponent<UITexture>();
					GameObject headIcon = this.m_addFriendsList[i].trans.FindChild("headIcon").gameObject;
					if (roleHeadPic != null && headTexture != null)
					{
						headIcon.SetActive(false);
						headTexture.gameObject.SetActive(true);
						headTexture.mainTexture = roleHeadPic;
					}
					else
					{
						headIcon.SetActive(true);
						headTexture.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Undoes everything OnUIResLoaded registered. Removing with a new delegate instance works
	/// because delegates with the same target and method compare equal.
	/// </summary>
	protected override void OnPreDestroy()
	{
		if (Singleton<PeopleAnswerManager>.Instance != null)
		{
			Singleton<PeopleAnswerManager>.Instance.playerAnswerHandle -= new PeopleAnswerManager.PlayerAnswerHandle(this.UpdateTalk);
			Singleton<PeopleAnswerManager>.Instance.updateQuestionHandle -= new PeopleAnswerManager.UpdateQuestionHandle(this.UpdateQuestion);
			Singleton<PeopleAnswerManager>.Instance.updateRankListHandle -= new PeopleAnswerManager.UpdateRankHandle(this.UpdateRank);
		}
		if (Singleton<RoleHeadPicManager>.Instance != null)
		{
			Singleton<RoleHeadPicManager>.Instance.onPicDownload -= new RoleHeadPicManager.OnPicDownload(this.OnPicDownloadHandler);
		}
		// Leaves the room channel joined at load; the result callback is ignored.
		VoicePlugin.Interface.LeaveChatChannel(Singleton<PeopleAnswerManager>.Instance.m_roomID.ToString(), delegate(string roomId, bool bol)
		{
		});
		PlatformInterface.RemoveRequestPermissionEvent(new PlatformInterface.BoolCallback(this.OnPressVoiceCore));
	}

	/// <summary>
	/// Sends each message both to the "PeopleAnswer" file log and to the Unity console.
	/// </summary>
	public static void Log(string str)
	{
		ULogFile.sharedInstance.LogEx("PeopleAnswer", str);
		UnityEngine.Debug.Log(str);
	}
}
