/*
 * Runs a one-to-one friend chat panel with text, item links and voice messages. Each conversation
 * gets its own grid under the scroll view, named by the peer's id. InitChatGrid2 fills a grid from
 * the FriendsManager cache, and FriendsManager.onUpdateChat feeds new text messages to CreatChat2.
 * The input field is mirrored by m_chatContent, a list of ChatNodes that insert callbacks and
 * OnInputChange keep in step; ClickSend sends their transfer text. Holding the voice button
 * records after a short delay, and release compresses the clip, splits it into chunks and sends
 * it. InitObjs must run before anything else, and OnPreDestroy undoes its subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Common;
using Database;
using Friends;
using GameCmd;
using Goods;
using Locale;
using MoPhoGames.USpeak.Core;
using Network.Messages;
using UnityEngine;

public class NewFriendChatPanel : UIScene
{
	/// <summary>
	/// One voice message. SendAudio stores the whole compressed clip in m_data, not a single chunk,
	/// plus the chunk count in m_count, the clamped length in seconds in m_len and the game-time
	/// send time in m_time.
	/// </summary>
	public class NewChatAudio
	{
		public byte[] m_data;

		public byte m_count;

		public byte m_index;

		public byte m_cur;

		public float m_len;

		public ulong senderID;

		public ulong receiverID;

		public uint m_time;
	}

	/// <summary>
	/// Links a sender id to one bubble's transform, so a later head-picture download can update
	/// every bubble from that sender.
	/// </summary>
	public class ChatInfoTrans
	{
		public ulong sendId;

		public Transform trans;

		public ChatInfoTrans(ulong sendId, Transform trans)
		{
			this.sendId = sendId;
			this.trans = trans;
		}
	}

	/// <summary>
	/// Nodes that make up the text being typed. Concatenating their display text must reproduce
	/// m_input.value, and OnInputChange and ResetInputValue both rely on this.
	/// </summary>
	public List<ChatNode> m_chatContent = new List<ChatNode>();

	/// <summary>
	/// ChatInfoTrans does not override Equals, so the Contains check in SetHeadAndLV compares
	/// references and each new bubble adds one entry here.
	/// </summary>
	public List<ChatInfoTrans> m_ChatInfoList = new List<ChatInfoTrans>();

	private Transform mTran;

	private GameObject sendBtn;

	private GameObject insertBtn;

	private GameObject voiceBtn;

	private UIInput uiInput;

	private UIScrollView scrollView;

	private GameObject gridTmp;

	private GameObject otherTmp;

	private GameObject meTmp;

	/// <summary>
	/// Set to the same UIInput as uiInput in InitObjs, so both names refer to one field.
	/// </summary>
	private UIInput m_input;

	/// <summary>
	/// Drag distance beyond which a held recording counts as cancelled. InitObjs replaces it with
	/// 80% of the voice sprite's width, so a 100-wide sprite gives 80.
	/// </summary>
	private float m_voiceIconWidth = 50f;

	/// <summary>
	/// Total drag since recording started. StartRecord resets it, and OnMove and EndAudio compare
	/// its length with m_voiceIconWidth.
	/// </summary>
	private Vector2 m_move = Vector2.zero;

	/// <summary>
	/// Running y offset for the next bubble, decreasing downward. It is one field shared by every
	/// bubble the panel creates, whatever grid the bubble goes in.
	/// </summary>
	private float ChatNodeHeight = 0f;

	private const float ChatNodeInterval = 20f;

	private const float ChatNodeDefault = 80f;

	/// <summary>
	/// Id of the open conversation. Zero means none, and ClickSend and SendAudio refuse to send in
	/// that case.
	/// </summary>
	private ulong currentChatID = 0uL;

	private int maxHistoryCount = 0;

	/// <summary>
	/// Number shown in the cooldown prompt of OnPressVoice.
	/// </summary>
	private int KVoiceInternal = 10;

	private UISprite[] m_voiceCD = new UISprite[4];

	/// <summary>
	/// Sent voice clips waiting to be shown, keyed by own role id, receiver id and send time joined
	/// as decimal strings. CreatMyVoice takes each entry out once.
	/// </summary>
	private Dictionary<string, NewChatAudio> currentSendVoice = new Dictionary<string, NewChatAudio>();

	/// <summary>
	/// While positive, pressing the voice button only shows the cooldown prompt.
	/// </summary>
	private float s_voiceCD;

	private AudioRecordPanel m_arpState;

	private AudioClip m_audioClip;

	private bool m_isRecording;

	/// <summary>
	/// Matches the 12-second limit used as a literal in StartRecord and EndAudio.
	/// </summary>
	private const int KMaxVoiceLen = 12;

	private float m_recordStartTime;

	/// <summary>
	/// Matches the 2-second minimum used as a literal in EndAudio.
	/// </summary>
	private const int KMinVoiceLen = 2;

	/// <summary>
	/// Timer started by OnPressVoice. EndAudio and OnPreDestroy cancel it, so StartRecord does not
	/// run after release or destruction.
	/// </summary>
	private int timerIdStartRecord;

	private float oldBgMusicVolume = 0f;

	private float oldOtherMusicVolume = 0f;

	private bool m_isSoundPaused;

	/// <summary>
	/// Chunk size in bytes used as the literal 10240 in SendAudio.
	/// </summary>
	private const int KMaxLenOfVoiceData = 10240;

	/// <summary>
	/// Time of the last "too long" prompt, used to show that prompt at most once every 3 seconds.
	/// </summary>
	private float m_lastMaxWorldTipsTime = 0f;

	/// <summary>
	/// Maximum number of item, equipment or rune links in one message. InitObjs overwrites the
	/// default from configuration.
	/// </summary>
	private int KMaxInsertItems = 3;

	/// <summary>
	/// Maximum input length in characters. InitObjs overwrites it from configuration.
	/// </summary>
	private int KMaxMsg = 50;

	/// <summary>
	/// After this, send attempts show the friend_13 prompt until a chat is opened again.
	/// </summary>
	public void ClearCurrentChat()
	{
		currentChatID = 0uL;
	}

	/// <summary>
	/// Reads the limits from the first element of each configured int array, finds child objects by
	/// fixed paths and wires the UI callbacks. Every other method relies on these references being
	/// set. The two manager subscriptions made at the end are removed in OnPreDestroy.
	/// </summary>
	public void InitObjs()
	{
		KMaxInsertItems = Cfgglobalsetup.GetIntArray("friend2_ExpressionLimit")[0];
		KMaxMsg = Cfgglobalsetup.GetIntArray("friend2_ChatWordLimit")[0];
		maxHistoryCount = Cfgglobalsetup.GetInt("kmaxhistorymsg");
		mTran = base.transform;
		sendBtn = mTran.Find("Input/Button-Send").gameObject;
		UIEventListener.Get(sendBtn).onClick = ClickSend;
		insertBtn = mTran.Find("Input/Button-Insert").gameObject;
		voiceBtn = mTran.Find("Input/Voice").gameObject;
		UIEventListener voiceListener = UIEventListener.Get(voiceBtn);
		// Delegate.Combine adds to any handlers already on the listener, unlike the onClick
		// assignments, which replace them.
		voiceListener.onPress = (UIEventListener.BoolDelegate)Delegate.Combine(voiceListener.onPress, new UIEventListener.BoolDelegate(OnPressVoice));
		voiceListener.onDrag = (UIEventListener.VectorDelegate)Delegate.Combine(voiceListener.onDrag, new UIEventListener.VectorDelegate(OnMove));
		UISprite voiceSprite = voiceBtn.GetComponent<UISprite>();
		m_voiceIconWidth = ((voiceSprite == null) ? m_voiceIconWidth : ((float)voiceSprite.width * 0.8f));
		uiInput = mTran.Find("Input/Input").GetComponent<UIInput>();
		m_input = uiInput;
		scrollView = mTran.Find("panel").GetComponent<UIScrollView>();
		gridTmp = mTran.Find("panel/grid").gameObject;
		otherTmp = mTran.Find("otherTmp").gameObject;
		meTmp = mTran.Find("meTmp").gameObject;
		UIEventListener.Get(insertBtn).onClick = OnInsertPanel;
		EventDelegate.Add(uiInput.onSubmit, OnEditSubmit);
		EventDelegate.Add(uiInput.onChange, OnInputChange);
		Singleton<FriendsManager>.Instance.onUpdateChat += CreatChat2;
		Singleton<RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
	}

	/// <summary>
	/// Makes the formal friend's grid the only visible one, creating it from gridTmp on first use,
	/// then asks for the friend's charm data. A null chat hides every grid and leaves currentChatID
	/// unchanged.
	/// </summary>
	public void InitChatGrid(Friend2InfoFormal chat)
	{
		scrollView.ResetPosition();
		if (chat != null)
		{
			currentChatID = chat.m_base.m_simple.m_id;
		}
		for (int i = 0; i < scrollView.transform.childCount; i++)
		{
			scrollView.transform.GetChild(i).gameObject.SetActive(value: false);
		}
		if (chat == null)
		{
			return;
		}
		// Grids are named by the peer id, and CreatChat2 and CreatVoice find them by that name.
		Transform chatGrid = scrollView.transform.Find(currentChatID.ToString());
		if ((bool)chatGrid)
		{
			chatGrid.gameObject.SetActive(value: true);
		}
		else
		{
			chatGrid = NGUITools.AddChild(scrollView.gameObject, gridTmp).transform;
			chatGrid.gameObject.SetActive(value: true);
			chatGrid.localPosition = gridTmp.transform.localPosition;
			chatGrid.name = currentChatID.ToString();
		}
		Singleton<FriendsManager>.Instance.ReqestFriendForCharm(currentChatID);
	}

	/// <summary>
	/// Cross-server version of the method above. It uses chat.m_id and makes no charm request.
	/// </summary>
	public void InitChatGrid(Friend2InfoCross chat)
	{
		scrollView.ResetPosition();
		if (chat != null)
		{
			currentChatID = chat.m_id;
		}
		for (int i = 0; i < scrollView.transform.childCount; i++)
		{
			scrollView.transform.GetChild(i).gameObject.SetActive(value: false);
		}
		if (chat == null)
		{
			return;
		}
		Transform chatGrid = scrollView.transform.Find(currentChatID.ToString());
		if ((bool)chatGrid)
		{
			chatGrid.gameObject.SetActive(value: true);
		}
		else
		{
			chatGrid = NGUITools.AddChild(scrollView.gameObject, gridTmp).transform;
			chatGrid.gameObject.SetActive(value: true);
			chatGrid.localPosition = gridTmp.transform.localPosition;
			chatGrid.name = currentChatID.ToString();
		}
	}

	public void UpdateCharm(GS2U_Friend2ForLook_Ack msg)
	{
	}

	/// <summary>
	/// Decides whether message i gets a time stamp and whether that stamp includes the date.
	/// Message 0 is compared with the current game time, and every other message with the one
	/// before it. A gap of 1800 s gives 1800/60 = 30 and shows the time, while 1799 s gives 29 in
	/// integer division and does not. If the earlier entry has neither text nor voice, its time is
	/// taken as 0.
	/// </summary>
	private void CompareTime(int i, uint chatTime, List<NewChatInfo> chats, ref bool isShowTime, ref bool isShowMonth)
	{
		if (i == 0)
		{
			uint getCurTime = (uint)GameTime.GetCurTime;
			// uint subtraction: a chatTime later than the current time wraps to a very large
			// value, so the stamp is shown.
			isShowTime = (getCurTime - chatTime) / 60 >= 30;
			DateTime currentDate = GameTime.beginAt.AddSeconds(getCurTime);
			DateTime chatDate = GameTime.beginAt.AddSeconds(chatTime);
			// Shows the date when the year is later, or the month number is later whatever the
			// year, or the day is later within the same month. For example, a March message read
			// in April shows the date.
			isShowMonth = currentDate.Year > chatDate.Year || currentDate.Month > chatDate.Month || (currentDate.Year == chatDate.Year && currentDate.Month == chatDate.Month && currentDate.Day > chatDate.Day);
			return;
		}
		uint previousTime = 0u;
		if (chats[i - 1].strChat != null)
		{
			previousTime = chats[i - 1].strChat.m_time;
		}
		else if (chats[i - 1].voiceChat != null)
		{
			previousTime = chats[i - 1].voiceChat.m_time;
		}
		isShowTime = (chatTime - previousTime) / 60 >= 30;
		DateTime previousDate = GameTime.beginAt.AddSeconds(previousTime);
		DateTime thisChatDate = GameTime.beginAt.AddSeconds(chatTime);
		isShowMonth = thisChatDate.Year > previousDate.Year || thisChatDate.Month > previousDate.Month || (previousDate.Year == thisChatDate.Year && previousDate.Month == thisChatDate.Month && thisChatDate.Day > previousDate.Day);
	}

	public void HideAllChat()
	{
		for (int i = 0; i < scrollView.transform.childCount; i++)
		{
			scrollView.transform.GetChild(i).gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// chat must not be null, because its id is read on the first line. A grid that already exists
	/// only has its visibility changed and is not reloaded. A new grid is created and filled from
	/// the cache.
	/// </summary>
	public void InitChatGrid2(Friend2InfoFormal chat, bool isShow)
	{
		Transform chatGrid = scrollView.transform.Find(chat.m_base.m_simple.m_id.ToString());
		if (isShow)
		{
			for (int i = 0; i < scrollView.transform.childCount; i++)
			{
				scrollView.transform.GetChild(i).gameObject.SetActive(value: false);
			}
			if (chat != null)
			{
				currentChatID = chat.m_base.m_simple.m_id;
			}
		}
		if (chatGrid != null)
		{
			chatGrid.gameObject.SetActive(isShow);
			return;
		}
		// Only reached when the grid is new, so the scroll position resets only for a first view.
		scrollView.ResetPosition();
		if (chatGrid == null)
		{
			// The grid must exist before the loop below, because CreatChat2 and CreatVoice look it
			// up by id and drop the message if it is missing.
			chatGrid = NGUITools.AddChild(scrollView.gameObject, gridTmp).transform;
			chatGrid.gameObject.SetActive(isShow);
			chatGrid.localPosition = gridTmp.transform.localPosition;
			chatGrid.name = chat.m_base.m_simple.m_id.ToString();
			chatGrid.gameObject.SetActive(isShow);
		}
		// The cache may hold a conversation under either id order. With own id 12 and peer 34, the
		// keys are "1234" and "3412"; the first one found is used.
		string key = PelnoTra.LPersistentData.lpRoleId.ToString() + chat.m_base.m_simple.m_id;
		string reversedKey = chat.m_base.m_simple.m_id.ToString() + PelnoTra.LPersistentData.lpRoleId;
		if (Singleton<FriendsManager>.Instance.cashAllChats.ContainsKey(key))
		{
			List<NewChatInfo> chatInfo = Singleton<FriendsManager>.Instance.cashAllChats[key].ChatInfo;
			// Opening the conversation marks it read.
			Singleton<FriendsManager>.Instance.cashAllChats[key].isRead = true;
			for (int j = 0; j < chatInfo.Count; j++)
			{
				uint chatTime = 0u;
				if (chatInfo[j].strChat != null)
				{
					chatTime = chatInfo[j].strChat.m_time;
				}
				else if (chatInfo[j].voiceChat != null)
				{
					chatTime = chatInfo[j].voiceChat.m_time;
				}
				bool isShowTime = false;
				bool isShowMonth = false;
				// A message with time 0 never gets CompareTime, so it has no stamp.
				if (chatTime > 0)
				{
					CompareTime(j, chatTime, chatInfo, ref isShowTime, ref isShowMonth);
				}
				if (chatInfo[j].strChat != null)
				{
					CreatChat2(chatInfo[j].strChat, isShowTime, isShowMonth);
				}
				else if (chatInfo[j].voiceChat != null)
				{
					CreatVoice(chatInfo[j].voiceChat, isShowTime, isShowMonth);
				}
			}
		}
		else if (Singleton<FriendsManager>.Instance.cashAllChats.ContainsKey(reversedKey))
		{
			List<NewChatInfo> chatInfo = Singleton<FriendsManager>.Instance.cashAllChats[reversedKey].ChatInfo;
			Singleton<FriendsManager>.Instance.cashAllChats[reversedKey].isRead = true;
			for (int k = 0; k < chatInfo.Count; k++)
			{
				uint chatTime = 0u;
				if (chatInfo[k].strChat != null)
				{
					chatTime = chatInfo[k].strChat.m_time;
				}
				else if (chatInfo[k].voiceChat != null)
				{
					chatTime = chatInfo[k].voiceChat.m_time;
				}
				bool isShowTime = false;
				bool isShowMonth = false;
				if (chatTime > 0)
				{
					CompareTime(k, chatTime, chatInfo, ref isShowTime, ref isShowMonth);
				}
				if (chatInfo[k].strChat != null)
				{
					CreatChat2(chatInfo[k].strChat, isShowTime, isShowMonth);
				}
				else if (chatInfo[k].voiceChat != null)
				{
					CreatVoice(chatInfo[k].voiceChat, isShowTime, isShowMonth);
				}
			}
		}
		// Refreshes head pictures on all recorded bubbles, including those just added.
		InitRoleHead();
	}

	/// <summary>
	/// Waits two end-of-frame points so that NGUI has laid out the new bubbles, then sets the drag
	/// amount to (0, 1) to move the view to its end.
	/// </summary>
	private IEnumerator SetScrollAmount(UIScrollView scroll)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (scroll != null)
		{
			if (scroll.isVerticallyFits)
			{
				scroll.SetDragAmount(0f, 1f, updateScrollbars: false);
			}
			else
			{
				scroll.SetDragAmount(0f, 1f, updateScrollbars: false);
			}
		}
		scroll.UpdateScrollbars();
	}

	/// <summary>
	/// Cross-server version of the formal InitChatGrid2 above, with the same rules. It is keyed by
	/// chat.m_id.
	/// </summary>
	public void InitChatGrid2(Friend2InfoCross chat, bool isShow)
	{
		Transform chatGrid = scrollView.transform.Find(chat.m_id.ToString());
		if (isShow)
		{
			for (int i = 0; i < scrollView.transform.childCount; i++)
			{
				scrollView.transform.GetChild(i).gameObject.SetActive(value: false);
			}
			if (chat != null)
			{
				currentChatID = chat.m_id;
			}
		}
		if (chatGrid != null)
		{
			chatGrid.gameObject.SetActive(isShow);
			return;
		}
		scrollView.ResetPosition();
		if (chatGrid == null)
		{
			chatGrid = NGUITools.AddChild(scrollView.gameObject, gridTmp).transform;
			chatGrid.gameObject.SetActive(isShow);
			chatGrid.localPosition = gridTmp.transform.localPosition;
			chatGrid.name = chat.m_id.ToString();
			chatGrid.gameObject.SetActive(isShow);
		}
		string key = PelnoTra.LPersistentData.lpRoleId.ToString() + chat.m_id;
		string reversedKey = chat.m_id.ToString() + PelnoTra.LPersistentData.lpRoleId;
		if (Singleton<FriendsManager>.Instance.cashAllChats.ContainsKey(key))
		{
			List<NewChatInfo> chatInfo = Singleton<FriendsManager>.Instance.cashAllChats[key].ChatInfo;
			Singleton<FriendsManager>.Instance.cashAllChats[key].isRead = true;
			for (int j = 0; j < chatInfo.Count; j++)
			{
				uint chatTime = 0u;
				if (chatInfo[j].strChat != null)
				{
					chatTime = chatInfo[j].strChat.m_time;
				}
				else if (chatInfo[j].voiceChat != null)
				{
					chatTime = chatInfo[j].voiceChat.m_time;
				}
				bool isShowTime = false;
				bool isShowMonth = false;
				if (chatTime > 0)
				{
					CompareTime(j, chatTime, chatInfo, ref isShowTime, ref isShowMonth);
				}
				if (chatInfo[j].strChat != null)
				{
					CreatChat2(chatInfo[j].strChat, isShowTime, isShowMonth);
				}
				else if (chatInfo[j].voiceChat != null)
				{
					CreatVoice(chatInfo[j].voiceChat, isShowTime, isShowMonth);
				}
			}
		}
		else if (Singleton<FriendsManager>.Instance.cashAllChats.ContainsKey(reversedKey))
		{
			List<NewChatInfo> chatInfo = Singleton<FriendsManager>.Instance.cashAllChats[reversedKey].ChatInfo;
			Singleton<FriendsManager>.Instance.cashAllChats[reversedKey].isRead = true;
			for (int k = 0; k < chatInfo.Count; k++)
			{
				uint chatTime = 0u;
				if (chatInfo[k].strChat != null)
				{
					chatTime = chatInfo[k].strChat.m_time;
				}
				else if (chatInfo[k].voiceChat != null)
				{
					chatTime = chatInfo[k].voiceChat.m_time;
				}
				bool isShowTime = false;
				bool isShowMonth = false;
				if (chatTime > 0)
				{
					CompareTime(k, chatTime, chatInfo, ref isShowTime, ref isShowMonth);
				}
				if (chatInfo[k].strChat != null)
				{
					CreatChat2(chatInfo[k].strChat, isShowTime, isShowMonth);
				}
				else if (chatInfo[k].voiceChat != null)
				{
					CreatVoice(chatInfo[k].voiceChat, isShowTime, isShowMonth);
				}
			}
		}
		InitRoleHead();
	}

	/// <summary>
	/// The send order is: an open chat, non-empty input, no sensitive words, then the length check.
	/// What is sent is the nodes' transfer text, not the displayed input. Clearing the input and
	/// the nodes together keeps the two in step.
	/// </summary>
	private void ClickSend(GameObject obj)
	{
		if (currentChatID == 0L)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.friend_13), null, null);
			return;
		}
		string value = uiInput.value;
		if (value == "")
		{
			return;
		}
		if (Cfgoffstringingame.IsContainsSensitiveWord(value))
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_rename_has_invalid_word), null, null);
			return;
		}
		string transferContent = GetTransferContent(m_chatContent);
		if (ValidInputLenght(0))
		{
			Singleton<FriendsManager>.Instance.RequestSendFriendChat(currentChatID, transferContent, (uint)GameTime.GetCurTime);
			uiInput.value = "";
			m_input.value = "";
			m_chatContent.Clear();
		}
	}

	/// <summary>
	/// Opens the insert panel and wires it to this panel. Text, link and history choices come back
	/// through InsertText, InsertNode and OnAddHistory.
	/// </summary>
	private void OnInsertPanel(GameObject obj)
	{
		InsertPanel insertPanel = InsertPanel.Open();
		if (insertPanel != null)
		{
			insertPanel.OnClickText = InsertText;
			insertPanel.OnClickNode = InsertNode;
			insertPanel.SetHistorys(Singleton<FriendsManager>.Instance.historyChat);
			insertPanel.OnClickHistory = OnAddHistory;
			insertPanel.ResetDeleget();
		}
	}

	/// <summary>
	/// Refuses a link once the configured number of item, equipment and rune links is reached, then
	/// checks the length. The node is added before its display text is appended to the input.
	/// </summary>
	private void InsertNode(ChatNode node, string text)
	{
		if (GetObjectCount(m_chatContent) >= KMaxInsertItems)
		{
			InputItemsCountError();
		}
		else if (ValidInputLenght(text.Length))
		{
			m_chatContent.Add(node);
			m_input.value += node.GetDisplayText();
		}
	}

	/// <summary>
	/// A trailing text node (type 0) is reused rather than adding a second one. Its m_param1 is set
	/// to the inserted text, and that text's display form is appended to the input.
	/// </summary>
	private void InsertText(string text)
	{
		if (ValidInputLenght(text.Length))
		{
			ChatNode chatNode = ((m_chatContent.Count == 0) ? null : ((m_chatContent[m_chatContent.Count - 1].m_type != 0) ? null : m_chatContent[m_chatContent.Count - 1]));
			if (chatNode == null)
			{
				chatNode = Singleton<ChatManager>.Instance.GetTextNode("");
				m_chatContent.Add(chatNode);
			}
			chatNode.m_param1 = text;
			m_input.value += chatNode.GetDisplayText();
		}
	}

	/// <summary>
	/// Joins each node's transfer text in order, and returns "" for an empty list.
	/// </summary>
	private string GetTransferContent(List<ChatNode> msg)
	{
		string text = "";
		for (int i = 0; i < msg.Count; i++)
		{
			text += msg[i].GetTransferText();
		}
		return text;
	}

	/// <summary>
	/// On press, records only when the cooldown has ended and audio permission is granted. It mutes
	/// game sound at once and starts recording after 0.5 s. On release, EndAudio cancels that
	/// timer, so a press shorter than 0.5 s never records.
	/// </summary>
	public void OnPressVoice(GameObject go, bool state)
	{
		if (state)
		{
			if (s_voiceCD > 0f)
			{
				string text = TextManager.GetText_S(TextDef.chat_audio_cd);
				text = text + KVoiceInternal + TextManager.GetText_S(TextDef.B_4);
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null);
			}
			else if (PlatformHelper.DeviceSetting.hasAudioRecordPermission(""))
			{
				PauseSound(pause: true);
				timerIdStartRecord = TimerUtil.SetTimeOut(0.5f, StartRecord);
			}
		}
		else
		{
			EndAudio();
		}
	}

	/// <summary>
	/// Starts the default microphone (empty device name) for up to 12 s at 16000 Hz without
	/// looping. It marks the start time, clears the drag total and opens the recording panel with
	/// the same 12-second limit. The device names are only logged.
	/// </summary>
	private void StartRecord()
	{
		m_isRecording = true;
		string[] devices = Microphone.devices;
		foreach (string value in devices)
		{
			ULogFile.sharedInstance.Log(value);
		}
		m_audioClip = null;
		m_audioClip = Microphone.Start("", loop: false, 12, 16000);
		m_recordStartTime = Time.time;
		m_move = Vector2.zero;
		m_arpState = AudioRecordPanel.Open(12f);
	}

	/// <summary>
	/// Adds each non-zero drag delta to the total. Past m_voiceIconWidth, the recording panel
	/// switches to its Option state, and within it, back to Recording.
	/// </summary>
	public void OnMove(GameObject go, Vector2 delta)
	{
		if (Vector2.Distance(delta, Vector2.zero) != 0f)
		{
			m_move += delta;
			if ((bool)m_arpState)
			{
				m_arpState.state = ((!(m_move.magnitude > m_voiceIconWidth)) ? AudioRecordPanel.TState.Recording : AudioRecordPanel.TState.Option);
			}
		}
	}

	/// <summary>
	/// Pausing saves both volumes and sets them to 0. Restoring only runs after a pause, so a
	/// release without a recording does not write back saved volumes that were never taken.
	/// </summary>
	private void PauseSound(bool pause)
	{
		if (pause)
		{
			oldBgMusicVolume = SoundSystem.bgMusicVolume;
			oldOtherMusicVolume = SoundSystem.otherMusicVolume;
			SoundSystem.bgMusicVolume = 0f;
			SoundSystem.otherMusicVolume = 0f;
			m_isSoundPaused = true;
		}
		else if (m_isSoundPaused)
		{
			SoundSystem.bgMusicVolume = oldBgMusicVolume;
			SoundSystem.otherMusicVolume = oldOtherMusicVolume;
			m_isSoundPaused = false;
		}
	}

	/// <summary>
	/// Always cancels the pending start and restores sound, then acts only if a recording is
	/// running. It clamps the length to 12 s and needs more than 2 s. A 1.5 s clip shows the "too
	/// short" prompt formatted with 2 and sets the panel to Failed. If the button was dragged past
	/// the radius, the clip is discarded with a cancel prompt. Otherwise it is compressed in
	/// wide-band mode and sent.
	/// </summary>
	private void EndAudio()
	{
		TimerUtil.RemoveTimeOut(timerIdStartRecord);
		PauseSound(pause: false);
		if (!(m_audioClip != null) || !m_isRecording)
		{
			return;
		}
		Microphone.End("");
		m_isRecording = false;
		float duration = Time.time - m_recordStartTime;
		duration = ((!(duration > 12f)) ? duration : 12f);
		if (duration > 2f)
		{
			if (m_move.magnitude > m_voiceIconWidth)
			{
				string text = TextManager.GetText_S(TextDef.chat_audio_cancel);
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null);
			}
			else
			{
				int samples = 0;
				byte[] data = USpeakAudioClipCompressor.CompressAudioClip(m_audioClip, ref samples, BandMode.Wide);
				SendAudio(ref data, duration);
			}
			// The recording panel is closed only on this path. In the too-short path it is left in
			// its Failed state.
			AudioRecordPanel.Close();
		}
		else
		{
			string text = TextManager.GetText_S(TextDef.chat_audio_record_too_short);
			text = string.Format(text, 2);
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null);
			if ((bool)m_arpState)
			{
				m_arpState.state = AudioRecordPanel.TState.Failed;
			}
		}
		m_audioClip = null;
		m_arpState = null;
	}

	/// <summary>
	/// Splits the clip into 10240-byte chunks and sends each one with the same receiver, time,
	/// count and 1-based index. 25000 bytes gives 25000/10240 = 2 plus a remainder of 4520, so 3
	/// chunks: 0–10239, 10240–20479 and 20480–24999. Each pass rewrites the currentSendVoice entry
	/// with the whole clip, so one entry remains for CreatMyVoice.
	/// </summary>
	private void SendAudio(ref byte[] data, float len)
	{
		if (currentChatID == 0L)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.friend_13), null, null);
			return;
		}
		uint curTime = (uint)GameTime.GetCurTime;
		ulong receiverId = currentChatID;
		List<byte> list = null;
		byte count = 0;
		byte cur = 0;
		byte chunkCount = (byte)(data.Length / 10240);
		if (data.Length % 10240 != 0)
		{
			chunkCount++;
		}
		while (count < chunkCount)
		{
			int offset = count * 10240;
			int chunkSize = 10240;
			if (offset + chunkSize > data.Length)
			{
				chunkSize = data.Length - offset;
			}
			cur = (byte)(count + 1);
			list = new List<byte>(chunkSize);
			for (int i = offset; i < offset + chunkSize; i++)
			{
				list.Add(data[i]);
			}
			if (list != null)
			{
				string key = PelnoTra.LPersistentData.lpRoleId.ToString() + receiverId + curTime;
				NewChatAudio value = new NewChatAudio
				{
					m_count = chunkCount,
					receiverID = receiverId,
					senderID = PelnoTra.LPersistentData.lpRoleId,
					m_time = curTime,
					m_data = data,
					m_len = len
				};
				if (currentSendVoice.ContainsKey(key))
				{
					currentSendVoice[key] = value;
				}
				else
				{
					currentSendVoice.Add(key, value);
				}
				Singleton<FriendsManager>.Instance.RequestSendFriendVoice(receiverId, curTime, chunkCount, cur, list, len);
			}
			count++;
		}
	}

	/// <summary>
	/// Fails when the current input length plus add exceeds KMaxMsg. With a limit of 50, 48
	/// characters plus 3 gives 51, so it returns false and shows the prompt.
	/// </summary>
	public bool ValidInputLenght(int add)
	{
		int maxLength = KMaxMsg;
		if (m_input.value.Length + add > maxLength)
		{
			InputMoreThanValidChar(maxLength);
			return false;
		}
		return true;
	}

	private void InputMoreThanValidChar(int max)
	{
		if (Time.time - m_lastMaxWorldTipsTime > 3f)
		{
			m_lastMaxWorldTipsTime = Time.time;
			string text = Singleton<TextManager>.Instance.GetText(TextDef.B_11);
			text = string.Format(text, max);
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null);
		}
	}

	private int GetObjectCount(List<ChatNode> msgs)
	{
		// 548 sets bits 2, 5 and 9, so only nodes of type 2, 5 or 9 are counted. These are the
		// item, equipment and rune links built in CreatChat2. Bit 0 of 548 is clear, so the
		// textTypeBit test never matches for this mask.
		int mask = 548;
		return GetChatNodeCount(msgs, mask);
	}

	/// <summary>
	/// Counts the nodes whose type bit is set in mask. If bit 0 of mask is set, every node is
	/// counted. C# keeps only the low 5 bits of an int shift count, so type 105 gives 1 &lt;&lt; 9
	/// and counts like type 9.
	/// </summary>
	private int GetChatNodeCount(List<ChatNode> msgs, int mask)
	{
		int count = 0;
		int textTypeBit = 1;
		for (int i = 0; i < msgs.Count; i++)
		{
			int nodeTypeBit = 1 << msgs[i].m_type;
			if ((mask & textTypeBit) != 0 || (mask & nodeTypeBit) != 0)
			{
				count++;
			}
		}
		return count;
	}

	private void InputItemsCountError()
	{
		string text = Singleton<TextManager>.Instance.GetText(TextDef.C_11);
		text = string.Format(text, KMaxInsertItems);
		Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null);
	}

	/// <summary>
	/// Submitting only removes focus from the input. Sending needs the send button.
	/// </summary>
	public void OnEditSubmit()
	{
		m_input.isSelected = false;
	}

	/// <summary>
	/// Brings m_chatContent back in line after the user edits the input. With no nodes, the whole
	/// input becomes one text node; an empty input clears all nodes. If anything throws, the error
	/// is logged and the input is rebuilt from the nodes, which discards the edit.
	/// </summary>
	public void OnInputChange()
	{
		try
		{
			bool nodesChanged = false;
			if (m_chatContent.Count == 0)
			{
				if (m_input.value.Length > 0)
				{
					ChatNode textNode = Singleton<ChatManager>.Instance.GetTextNode(m_input.value);
					m_chatContent.Add(textNode);
				}
			}
			else if (m_input.value.Length == 0)
			{
				m_chatContent.Clear();
			}
			else
			{
				// Re-splits the edited input into nodes. offset is where the current node should
				// start. Link nodes must keep their exact display text, so a partial edit
				// of a link removes the whole link. Any structural change sets nodesChanged, and the input
				// is then rebuilt from the nodes.
				string value = m_input.value;
				int offset = 0;
				int linkStart = 0;
				int nodeEnd = 0;
				for (int i = 0; i < m_chatContent.Count; i++)
				{
					ChatNode chatNode = m_chatContent[i];
					ChatNode nextNode = ((i + 1 < m_chatContent.Count) ? m_chatContent[i + 1] : null);
					string displayText = chatNode.GetDisplayText();
					// A text node (type 0), or a node whose display text no longer sits at offset,
					// ends where the next node's display text is found after offset, or at the end
					// of the input. A node whose display text still matches ends right after it.
					nodeEnd = ((chatNode.m_type == 0 || offset + displayText.Length > value.Length || value.Substring(offset, displayText.Length) != displayText) ? ((nextNode == null || offset + 1 >= value.Length) ? value.Length : value.IndexOf(nextNode.GetDisplayText(), offset + 1)) : (offset + displayText.Length));
					// IndexOf returns -1 when the next node's text is not found. That node is then
					// skipped, and offset still advances by its display length.
					if (nodeEnd >= 0)
					{
						// The node's span no longer matches its display length. Only the first
						// such change is handled, and the loop ends there.
						if (nodeEnd - offset != displayText.Length)
						{
							if (chatNode.m_type == 0)
							{
								// A text node takes its new span, and an emptied text node is
								// removed.
								chatNode.m_param1 = value.Substring(offset, nodeEnd - offset);
								if (chatNode.m_param1.Length == 0)
								{
									m_chatContent.Remove(chatNode);
								}
								offset = nodeEnd;
								nodesChanged = true;
								break;
							}
							// A moved or edited link is searched for after offset. If it is not
							// found, the link is removed. Text found before it becomes a new text
							// node in front, and otherwise text after it, up to nodeEnd, becomes a
							// new text node behind it.
							linkStart = value.IndexOf(displayText, offset);
							if (linkStart < 0)
							{
								m_chatContent.Remove(chatNode);
								nodesChanged = true;
								break;
							}
							ChatNode textNode = Singleton<ChatManager>.Instance.GetTextNode("");
							if (linkStart > offset)
							{
								textNode.m_param1 = value.Substring(offset, linkStart - offset);
								m_chatContent.Insert(i, textNode);
							}
							else if (nodeEnd - linkStart - displayText.Length > 0)
							{
								textNode.m_param1 = value.Substring(linkStart + displayText.Length, nodeEnd - linkStart - displayText.Length);
								m_chatContent.Insert(i + 1, textNode);
							}
							nodesChanged = true;
							break;
						}
						// A text node whose length did not change may still have new characters,
						// for example "ab" edited to "ax", so its text is copied again.
						if (chatNode.m_type == 0)
						{
							chatNode.m_param1 = value.Substring(offset, nodeEnd - offset);
						}
					}
					offset += displayText.Length;
				}
				// Text typed after a trailing link becomes a new text node. A trailing text node
				// already covers up to the end of the input, because its end is value.Length.
				if (!nodesChanged && offset < value.Length)
				{
					int lastIndex = m_chatContent.Count - 1;
					if (m_chatContent[lastIndex].m_type != 0)
					{
						ChatNode textNode = Singleton<ChatManager>.Instance.GetTextNode(value.Substring(offset));
						m_chatContent.Add(textNode);
					}
				}
			}
			if (nodesChanged)
			{
				ResetInputValue();
			}
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			ResetInputValue();
		}
	}

	/// <summary>
	/// Rewrites the input as the nodes' display texts joined in order. This restores the rule that
	/// the input equals the nodes.
	/// </summary>
	public void ResetInputValue()
	{
		StringBuilder newStringBuilder = StringUtils.newStringBuilder;
		for (int i = 0; i < m_chatContent.Count; i++)
		{
			newStringBuilder.Append(m_chatContent[i].GetDisplayText());
		}
		m_input.value = newStringBuilder.ToString();
	}

	/// <summary>
	/// Records the bubble for head-picture updates and applies any picture already downloaded. It
	/// then sets the head icon and level: for the player, from the player's own properties; for
	/// others, from the first match in the formal friend list, then the temporary list, then the
	/// cross-server list. With no match, the template's values stay.
	/// </summary>
	private void SetHeadAndLV(Transform tran, ulong id, bool isMe)
	{
		ChatInfoTrans item = new ChatInfoTrans(id, tran);
		if (!m_ChatInfoList.Contains(item))
		{
			m_ChatInfoList.Add(item);
		}
		OnPicDownloadHandler(id);
		if (isMe)
		{
			int race = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Race);
			int sex = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Sex);
			int career = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career);
			int headId = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BaseHeadID);
			int level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
			PlayerCareer.SetHeadIcon(race, sex, career, headId, tran.Find("headBg/headIcon").GetComponent<UISprite>());
			tran.Find("lv").GetComponent<UILabel>().text = level.ToString();
			return;
		}
		if (Singleton<FriendsManager>.Instance.friendListInfo != null && Singleton<FriendsManager>.Instance.friendListInfo.m_listInfo != null)
		{
			for (int i = 0; i < Singleton<FriendsManager>.Instance.friendListInfo.m_listInfo.Count; i++)
			{
				Friend2InfoSimple friendInfo = Singleton<FriendsManager>.Instance.friendListInfo.m_listInfo[i].m_base.m_simple;
				if (id == friendInfo.m_id)
				{
					PlayerCareer.SetHeadIcon(friendInfo.m_race, friendInfo.m_sex, (int)friendInfo.m_career, friendInfo.m_head, tran.Find("headBg/headIcon").GetComponent<UISprite>());
					tran.Find("lv").GetComponent<UILabel>().text = friendInfo.m_level.ToString();
					return;
				}
			}
		}
		if (Singleton<FriendsManager>.Instance.tempFriendListInfo != null && Singleton<FriendsManager>.Instance.tempFriendListInfo.m_listInfo != null)
		{
			for (int j = 0; j < Singleton<FriendsManager>.Instance.tempFriendListInfo.m_listInfo.Count; j++)
			{
				Friend2InfoSimple friendInfo = Singleton<FriendsManager>.Instance.tempFriendListInfo.m_listInfo[j].m_simple;
				if (id == friendInfo.m_id)
				{
					PlayerCareer.SetHeadIcon(friendInfo.m_race, friendInfo.m_sex, (int)friendInfo.m_career, friendInfo.m_head, tran.Find("headBg/headIcon").GetComponent<UISprite>());
					tran.Find("lv").GetComponent<UILabel>().text = friendInfo.m_level.ToString();
					return;
				}
			}
		}
		if (Singleton<FriendsManager>.Instance.crossFriendListInfo == null)
		{
			return;
		}
		for (int k = 0; k < Singleton<FriendsManager>.Instance.crossFriendListInfo.Count; k++)
		{
			Friend2InfoCross friend2InfoCross = Singleton<FriendsManager>.Instance.crossFriendListInfo[k];
			if (id == friend2InfoCross.m_id)
			{
				PlayerCareer.SetHeadIcon(friend2InfoCross.m_race, friend2InfoCross.m_sex, (int)friend2InfoCross.m_career, friend2InfoCross.m_head, tran.Find("headBg/headIcon").GetComponent<UISprite>());
				tran.Find("lv").GetComponent<UILabel>().text = friend2InfoCross.m_level.ToString();
				break;
			}
		}
	}

	/// <summary>
	/// Adds a voice bubble to the conversation grid. It looks the grid up by receiver id first,
	/// then sender id, so both sent and received messages land in the peer's grid. If neither grid
	/// exists, the message is dropped. A stamp adds a 20 gap above the bubble, and every voice
	/// bubble then takes a fixed 100 of height.
	/// </summary>
	public void CreatVoice(NewChatAudio audio, bool showTime = false, bool showMonth = false)
	{
		bool isMine = audio.senderID == PelnoTra.LPersistentData.lpRoleId;
		GameObject original = (isMine ? meTmp : otherTmp);
		Transform chatGrid = scrollView.transform.Find(audio.receiverID.ToString());
		if (chatGrid == null)
		{
			chatGrid = scrollView.transform.Find(audio.senderID.ToString());
		}
		if (chatGrid == null)
		{
			return;
		}
		GameObject bubble = NGUITools.AddChild(chatGrid.gameObject, original);
		bubble.SetActive(value: true);
		if (showTime)
		{
			ChatNodeHeight -= 20f;
		}
		bubble.transform.localPosition = new Vector3(0f, ChatNodeHeight, 0f);
		ChatNodeHeight -= 100f;
		SetHeadAndLV(bubble.transform, audio.senderID, isMine);
		SetTime(bubble.transform.Find("time").GetComponent<UILabel>(), showTime, showMonth, audio.m_time);
		GameObject voiceButton = bubble.transform.Find("voiceTmp").gameObject;
		voiceButton.SetActive(value: true);
		UIEventListener.Get(voiceButton).onClick = PlayVoice;
		// PlayVoice reads the message back from this holder.
		UICustomDataHolder.Get(voiceButton).data = audio;
		StartCoroutine(SetScrollAmount(scrollView));
	}

	/// <summary>
	/// Does nothing unless the key is waiting in currentSendVoice. The entry is removed after it is
	/// shown, so each sent clip appears once.
	/// </summary>
	public void CreatMyVoice(string key, string chatKey, string reversedKey, bool showTime = false, bool showMonth = false)
	{
		// Shows one of this panel's own sent clips, then files it in the cache. chatKey and
		// reversedKey are the two id orders, and a new list is made under chatKey when neither
		// exists.
		if (!currentSendVoice.ContainsKey(key))
		{
			return;
		}
		NewChatAudio newChatAudio = currentSendVoice[key];
		if (newChatAudio != null)
		{
			CreatVoice(newChatAudio, showTime, showMonth);
			currentSendVoice.Remove(key);
			NewChatInfo newChatInfo = new NewChatInfo();
			newChatInfo.voiceChat = newChatAudio;
			if (Singleton<FriendsManager>.Instance.cashAllChats.ContainsKey(chatKey))
			{
				Singleton<FriendsManager>.Instance.cashAllChats[chatKey].ChatInfo.Add(newChatInfo);
				Singleton<FriendsManager>.Instance.cashAllChats[chatKey].isRead = true;
			}
			else if (Singleton<FriendsManager>.Instance.cashAllChats.ContainsKey(reversedKey))
			{
				Singleton<FriendsManager>.Instance.cashAllChats[reversedKey].ChatInfo.Add(newChatInfo);
				Singleton<FriendsManager>.Instance.cashAllChats[reversedKey].isRead = true;
			}
			else
			{
				Singleton<FriendsManager>.Instance.cashAllChats.Add(chatKey, new NewChatList());
				Singleton<FriendsManager>.Instance.cashAllChats[chatKey].ChatInfo.Add(newChatInfo);
				Singleton<FriendsManager>.Instance.cashAllChats[chatKey].isRead = true;
			}
		}
	}

	/// <summary>
	/// Gets the message stored on the clicked button and does nothing when it has no audio data. It
	/// decompresses the whole clip and opens the play panel under this panel's parent.
	/// </summary>
	private void PlayVoice(GameObject obj)
	{
		NewChatAudio newChatAudio = UICustomDataHolder.Get(obj).data as NewChatAudio;
		Debug.LogError("-------" + newChatAudio.senderID);
		if (newChatAudio.m_data == null)
		{
			return;
		}
		if (newChatAudio.m_data.Length == 0)
		{
			return;
		}
		AudioPlayPanel.Open(clip: USpeakAudioClipCompressor.DecompressAudioClip(newChatAudio.m_data, 0, 1, isAlaw: false, BandMode.Wide), len: newChatAudio.m_len, go: base.transform.parent.gameObject);
	}

	/// <summary>
	/// The date form wins over the time-only form. The label is only ever switched on here, so with
	/// both flags false it keeps the template's state. Minutes are not padded, so 9 h 5 min shows
	/// as "9:5".
	/// </summary>
	private void SetTime(UILabel label, bool showTime, bool showMonth, uint time)
	{
		DateTime dateTime = GameTime.beginAt.AddSeconds(time);
		if (showMonth)
		{
			label.text = string.Format(TextManager.GetText_S(TextDef.friend_14), dateTime.Month, dateTime.Day) + " " + dateTime.Hour + ":" + dateTime.Minute;
			label.gameObject.SetActive(value: true);
		}
		else if (showTime)
		{
			label.text = dateTime.Hour + ":" + dateTime.Minute;
			label.gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// Builds one text bubble. It parses the content into nodes, picks a colour, records the
	/// player's own messages in history and finds the peer's grid the same way CreatVoice does.
	/// Nodes are laid out left to right and wrap when the next one would pass the width of the
	/// template's "chat" label. The background is then sized and the bubble placed at
	/// ChatNodeHeight.
	/// </summary>
	private void CreatChat2(GS2U_Friend2FormalChat_Ack msg, bool showTime = false, bool showMonth = false)
	{
		List<ChatNode> list = HTMLUtilities.ParseContent(msg.m_content);
		string colorName = "000000";
		Singleton<ChatManager>.Instance.CheckTextColor(list, out colorName);
		// If the content names no colour, the chat manager's current colour is used instead.
		if (string.IsNullOrEmpty(colorName))
		{
			colorName = Singleton<ChatManager>.Instance.curColor;
		}
		bool isMine = msg.m_senderID == PelnoTra.LPersistentData.lpRoleId;
		CheckHistory(isMine, list);
		GameObject original = (isMine ? meTmp : otherTmp);
		Transform chatGrid = scrollView.transform.Find(msg.m_receiverID.ToString());
		if (chatGrid == null)
		{
			chatGrid = scrollView.transform.Find(msg.m_senderID.ToString());
		}
		if (chatGrid == null)
		{
			return;
		}
		GameObject bubble = NGUITools.AddChild(chatGrid.gameObject, original);
		bubble.SetActive(value: true);
		SetHeadAndLV(bubble.transform, msg.m_senderID, isMine);
		SetTime(bubble.transform.Find("time").GetComponent<UILabel>(), showTime, showMonth, msg.m_time);
		Transform content = bubble.transform.Find("content").transform;
		GameObject imageTmp = bubble.transform.Find("imageTmp").gameObject;
		GameObject wordTmp = bubble.transform.Find("wordTmp").gameObject;
		GameObject clickWordTmp = bubble.transform.Find("clickWordTmp").gameObject;
		UISprite chatBg = bubble.transform.Find("chatBg").GetComponent<UISprite>();
		// Layout state: lineY is the y of the current line, lineHeight its height, cursorX the x
		// cursor and totalHeight the running total height. The last three grow negative downward.
		float lineY = 0f;
		float lineHeight = 0f;
		float cursorX = 0f;
		int width = bubble.transform.Find("chat").GetComponent<UILabel>().width;
		float totalHeight = 0f;
		List<GameObject> objlist = new List<GameObject>();
		for (int i = 0; i < list.Count; i++)
		{
			// Nodes of type 6 are never drawn.
			if (list[i].m_type == 6)
			{
				continue;
			}
			GameObject nodeObject = null;
			ChatNode chatNode = list[i];
			switch ((TNodeType)chatNode.m_type)
			{
			case TNodeType.Image:
			{
				// An image that does not fit starts a new line, and i-- retries the same node on
				// that line.
				if (cursorX + chatNode.displayWidth > (float)width)
				{
					cursorX = 0f;
					nodeObject = null;
					totalHeight -= lineHeight;
					lineY -= lineHeight;
					lineHeight = 0f;
					i--;
					objlist.Clear();
					break;
				}
				nodeObject = NGUITools.AddChild(content.gameObject, imageTmp);
				nodeObject.SetActive(value: true);
				nodeObject.name = i.ToString();
				UISprite imageSprite = nodeObject.GetComponent<UISprite>();
				imageSprite.atlas = UIResourPath.expression;
				int.TryParse(chatNode.m_param2, out var framesPerSecond);
				int.TryParse(chatNode.m_param3, out var loop);
				// A positive frame rate in m_param2 makes an animated sprite from the prefixSprs
				// frames for m_param1. Otherwise m_param1 is a plain sprite name.
				if (framesPerSecond > 0)
				{
					UISpriteAnimation uISpriteAnimation = imageSprite.gameObject.AddComponent<UISpriteAnimation>();
					uISpriteAnimation.enabled = true;
					uISpriteAnimation.framesPerSecond = framesPerSecond;
					uISpriteAnimation.loop = loop;
					List<string> value = null;
					if (HTMLUtilities.prefixSprs.TryGetValue(chatNode.m_param1, out value))
					{
						uISpriteAnimation.SetSprites(value);
					}
				}
				else
				{
					imageSprite.spriteName = chatNode.m_param1;
				}
				// Widgets are centred, so the position is cursorX plus half the width and lineY
				// minus half the height. z -1 keeps them in front of the background.
				imageSprite.transform.localPosition = new Vector3(cursorX + chatNode.displayWidth / 2f, lineY - chatNode.displayHeight / 2f, -1f);
				cursorX += chatNode.displayWidth;
				lineHeight = chatNode.displayHeight;
				if (lineHeight < (float)imageSprite.height)
				{
					lineHeight = imageSprite.height;
				}
				objlist.Add(nodeObject);
				UpdatePos(ref objlist);
				break;
			}
			case TNodeType.Text:
			{
				int start = 0;
				int end = 1;
				int lineStart = 0;
				float labelWidth = 0f;
				// Splits the text into pieces, each a UILabel. The inner loop grows the piece
				// [start, end) one character at a time until it ends in a newline or no longer
				// fits. A piece fits when cursorX plus its width plus one font size is within
				// width.
				while (start < chatNode.m_param1.Length)
				{
					labelWidth = 0f;
					nodeObject = new GameObject(((TNodeType)chatNode.m_type).ToString(), typeof(UILabel));
					nodeObject.SetActive(value: true);
					UILabel lineLabel = nodeObject.GetComponent<UILabel>();
					lineLabel.bitmapFont = UIResourPath.GetNormalFont();
					lineLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
					lineLabel.keepCrispWhenShrunk = UILabel.Crispness.Never;
					nodeObject.layer = content.gameObject.layer;
					nodeObject.transform.parent = content;
					lineLabel.depth = 40;
					lineLabel.transform.localScale = Vector3.one;
					lineLabel.transform.localRotation = Quaternion.identity;
					objlist.Add(nodeObject);
					string lineText = "";
					int lastIndex = 0;
					while (end <= chatNode.m_param1.Length)
					{
						lineText = chatNode.m_param1.Substring(start, end - start);
						lastIndex = lineText.Length - 1;
						if (lineText[lastIndex] == '\n')
						{
							lineText = lineText.Replace("\n", "");
							// A newline ends the piece unless the line is still empty and the
							// piece has no text. In that case the newline is passed over.
							if (cursorX > 0f || lineText.Length > 0)
							{
								lineLabel.text = lineText;
								labelWidth = ((lineText.Length == 0) ? 0 : lineLabel.width);
								break;
							}
							end++;
						}
						else
						{
							lineText = lineText.Replace("\n", "");
							lineLabel.text = lineText;
							labelWidth = lineLabel.width;
							if (cursorX + labelWidth + (float)lineLabel.fontSize <= (float)width)
							{
								end++;
								continue;
							}
							if (lineText.Length == 0)
							{
								start = end++;
								continue;
							}
							// A piece shorter than the whole text ends here and is placed on this
							// line; the check below then opens a new line. If the whole text is
							// one piece that does not fit, the line breaks first and the piece
							// goes on the new line.
							if (lineText.Length != chatNode.m_param1.Length)
							{
								break;
							}
							cursorX = 0f;
							totalHeight -= lineHeight;
							lineY -= lineHeight;
							lineHeight = 0f;
							objlist.Clear();
							break;
						}
					}
					lineLabel.color = Color.white;
					nodeObject.transform.localPosition = new Vector3(cursorX + labelWidth / 2f, lineY - chatNode.displayHeight / 2f, -1f);
					UpdatePos(ref objlist);
					start = end++;
					if (lineHeight < chatNode.displayHeight)
					{
						lineHeight = chatNode.displayHeight;
					}
					cursorX += labelWidth;
					// Opens a new line when text remains, or when the piece ended in a newline
					// that was not counted in lineText.
					if (start < chatNode.m_param1.Length || (start == chatNode.m_param1.Length && start > lineStart + lineText.Length))
					{
						nodeObject = null;
						cursorX = 0f;
						totalHeight -= lineHeight;
						lineY -= lineHeight;
						lineHeight = 0f;
						lineStart = start;
						UpdatePos(ref objlist);
						objlist.Clear();
					}
				}
				break;
			}
			case TNodeType.Audio:
				break;
			case TNodeType.TextEx:
			case TNodeType.ImageEx:
				break;
			default:
			{
				// Type 105 gets a plain label. Other link types also get a collider, button colour
				// and listener so they can be clicked.
				nodeObject = ((chatNode.m_type != 105) ? new GameObject(((TNodeType)chatNode.m_type).ToString(), typeof(UILabel), typeof(BoxCollider), typeof(UIButtonColor), typeof(UIEventListener)) : new GameObject(((TNodeType)chatNode.m_type).ToString(), typeof(UILabel)));
				UILabel linkLabel = nodeObject.GetComponent<UILabel>();
				linkLabel.bitmapFont = UIResourPath.GetNormalFont();
				linkLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
				linkLabel.keepCrispWhenShrunk = UILabel.Crispness.Never;
				nodeObject.layer = content.gameObject.layer;
				nodeObject.transform.parent = content;
				linkLabel.depth = 40;
				linkLabel.transform.localScale = Vector3.one;
				linkLabel.transform.localRotation = Quaternion.identity;
				int qualityType = 0;
				if (chatNode.m_type == 5)
				{
					// int.Parse throws on text that is not a number. Equipment (5) shows a tip
					// built from m_param2 and the node's owner code, items (2) an item tip and
					// runes (9) a rune tip.
					Cfgequipment cfgequipment = Cfgequipment.Get(int.Parse(chatNode.m_param1));
					if (cfgequipment != null)
					{
						qualityType = cfgequipment.QualityType;
						linkLabel.text = "[" + cfgequipment.Name + "]";
						ulong.TryParse(chatNode.m_param2, out var goodsId);
						UIEventListener.Get(nodeObject).onClick = delegate(GameObject o)
						{
							Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(goodsId, chatNode.m_ownerCode, o);
						};
					}
				}
				else if (chatNode.m_type == 2)
				{
					Cfgitem cfgitem = Cfgitem.Get(int.Parse(chatNode.m_param1));
					if (cfgitem != null)
					{
						qualityType = cfgitem.quality;
						linkLabel.text = "[" + cfgitem.name + "]";
						ulong.TryParse(chatNode.m_param2, out var itemId);
						UIEventListener.Get(nodeObject).onClick = delegate
						{
							Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)itemId, nodeObject);
						};
					}
				}
				else if (chatNode.m_type == 9)
				{
					Cfgitem cfgitem = Cfgitem.Get(int.Parse(chatNode.m_param1));
					if (cfgitem != null)
					{
						qualityType = cfgitem.quality;
						linkLabel.text = "[" + cfgitem.name + "]";
						ulong.TryParse(chatNode.m_param2, out var runeUid);
						UIEventListener.Get(nodeObject).onClick = delegate(GameObject o)
						{
							Singleton<UICommon.BaseTips>.Instance.RuneTipsShow(o, runeUid);
						};
					}
				}
				BoxCollider linkCollider = nodeObject.GetComponent<BoxCollider>();
				if (linkCollider != null)
				{
					// The collider takes the label's size so the whole name can be clicked.
					linkCollider.size = (Vector3)linkLabel.localSize;
				}
				Color color = GoodsValue.GetColor(qualityType);
				linkLabel.color = color;
				UIButtonColor buttonColor = nodeObject.GetComponent<UIButtonColor>();
				if (buttonColor != null)
				{
					buttonColor.tweenTarget = nodeObject;
					buttonColor.hover = Color.red;
					// Pressed colour is the quality colour at 60% brightness, so white (1, 1, 1)
					// becomes (0.6, 0.6, 0.6) with the same alpha.
					buttonColor.pressed = new Color(linkLabel.color.r * 0.6f, linkLabel.color.g * 0.6f, linkLabel.color.b * 0.6f, linkLabel.color.a);
					buttonColor.defaultColor = linkLabel.color;
					buttonColor.duration = 0f;
				}
				int displayTextWidth = chatNode.GetDisplayTextWidth(linkLabel);
				if (cursorX + (float)displayTextWidth > (float)width)
				{
					cursorX = 0f;
					totalHeight -= lineHeight;
					lineY -= lineHeight;
					lineHeight = 0f;
					objlist.Clear();
				}
				objlist.Add(nodeObject);
				linkLabel.transform.localPosition = new Vector3(cursorX + (float)(displayTextWidth / 2), lineY - chatNode.displayHeight / 2f, -1f);
				cursorX += (float)displayTextWidth;
				UpdatePos(ref objlist);
				// The colour tags are added after the width is measured, so they do not change the
				// layout.
				if (chatNode.m_type == 105 && !string.IsNullOrEmpty(colorName))
				{
					linkLabel.text = $"[{colorName}]{linkLabel.text}[-]";
				}
				break;
			}
			}
			UpdatePos(ref objlist);
		}
		// Adds the last line, which no wrap has counted yet.
		totalHeight -= lineHeight;
		chatBg.gameObject.SetActive(value: true);
		// Background grows to the content height plus 8 but never shrinks below the template. Two
		// 30-high lines give totalHeight = -60 and a height of 68.
		chatBg.height = ((-(int)totalHeight > chatBg.height) ? (-(int)totalHeight + 8) : chatBg.height);
		chatBg.width = 390;
		if (showTime)
		{
			ChatNodeHeight -= 20f;
		}
		bubble.transform.localPosition = new Vector3(0f, ChatNodeHeight, 0f);
		ChatNodeHeight -= (float)chatBg.height + 20f;
		StartCoroutine(SetScrollAmount(scrollView));
	}

	/// <summary>
	/// Aligns a line's widgets vertically against the tallest one: y = tallest.y - (maxHeight -
	/// height) / 2. With a 40-high widget at -20, a 20-high label goes to -30. Images from
	/// CreatChat2 are named by index, not "Image", so they are moved too.
	/// </summary>
	private static void UpdatePos(ref List<GameObject> objlist)
	{
		float maxHeight = 0f;
		Transform tallest = null;
		for (int i = 0; i < objlist.Count; i++)
		{
			if (maxHeight < (float)objlist[i].GetComponent<UIWidget>().height)
			{
				tallest = objlist[i].transform;
				maxHeight = objlist[i].GetComponent<UIWidget>().height;
			}
		}
		for (int j = 0; j < objlist.Count; j++)
		{
			if (!(objlist[j].name == "Image") && !(objlist[j].name == "ImageEx"))
			{
				objlist[j].transform.localPosition = new Vector3(objlist[j].transform.localPosition.x, tallest.transform.localPosition.y - (maxHeight - (float)objlist[j].GetComponent<UIWidget>().height) / 2f, objlist[j].transform.localPosition.z);
			}
		}
	}

	/// <summary>
	/// Lays out children named "0", "1", ... in rows up to 404 wide. A lone label is instead pinned
	/// top-left in a 380×80 clamped box. A child that would pass 404, for example 300 + 120 = 420,
	/// starts at row y -32. rowY is never set lower than that.
	/// </summary>
	private void RestChatDetail(Transform contentParent, float labelStartX, float spriteStartX)
	{
		Transform firstChild = contentParent.Find("0");
		UILabel label = firstChild.GetComponent<UILabel>();
		UISprite sprite = firstChild.GetComponent<UISprite>();
		float rowStartX = 0f;
		if ((bool)label)
		{
			if (contentParent.childCount == 1)
			{
				label.pivot = UIWidget.Pivot.TopLeft;
				firstChild.localPosition = new Vector3(0f - labelStartX, firstChild.localPosition.y, firstChild.localPosition.z);
				label.overflowMethod = UILabel.Overflow.ClampContent;
				label.width = 380;
				label.height = 80;
				label.spacingY = 15;
				return;
			}
			label.pivot = UIWidget.Pivot.Left;
			firstChild.localPosition = new Vector3(0f - labelStartX, firstChild.localPosition.y, firstChild.localPosition.z);
			rowStartX = 0f - labelStartX;
		}
		else
		{
			firstChild.localPosition = new Vector3(0f - spriteStartX, firstChild.localPosition.y, firstChild.localPosition.z);
			rowStartX = 0f - spriteStartX;
		}
		int rowWidth = 0;
		if (label != null)
		{
			rowWidth = label.width;
		}
		if (sprite != null)
		{
			rowWidth = sprite.width;
		}
		float rowY = 0f;
		for (int i = 1; i < contentParent.childCount; i++)
		{
			Transform child = contentParent.Find(i.ToString());
			UILabel childLabel = child.GetComponent<UILabel>();
			if ((bool)childLabel)
			{
				childLabel.pivot = UIWidget.Pivot.Left;
			}
			UISprite childSprite = child.GetComponent<UISprite>();
			int widthWithChild = 0;
			if (childLabel != null)
			{
				widthWithChild = rowWidth + childLabel.width;
			}
			else if (childSprite != null)
			{
				widthWithChild = rowWidth + childSprite.width;
			}
			if (widthWithChild > 404)
			{
				rowY = -32f;
				if (childLabel != null)
				{
					rowWidth = childLabel.width;
					rowStartX = 0f - labelStartX;
				}
				if (childSprite != null)
				{
					rowWidth = childSprite.width;
					rowStartX = 0f - spriteStartX;
				}
				child.localPosition = new Vector3(rowStartX, rowY, 0f);
				continue;
			}
			child.localPosition = new Vector3(rowStartX + (float)rowWidth, rowY, 0f);
			if (childLabel != null)
			{
				rowWidth += childLabel.width;
			}
			else if (childSprite != null)
			{
				rowWidth += childSprite.width;
			}
		}
	}

	/// <summary>
	/// Adds a past message to the input when its links plus the current links stay within the limit
	/// and its display content's byte length passes the length check. Text merges into a trailing
	/// text node, and every other node is copied into a new empty node with Set. The input is then
	/// rebuilt from the nodes.
	/// </summary>
	private void OnAddHistory(List<ChatNode> msg)
	{
		if (msg == null)
		{
			return;
		}
		int inputObjectCount = GetObjectCount(m_chatContent);
		int historyObjectCount = GetObjectCount(msg);
		if (inputObjectCount + historyObjectCount > KMaxInsertItems)
		{
			InputItemsCountError();
		}
		else if (ValidInputLenght(StringUtils.ByteLength(Singleton<ChatManager>.Instance.GetDisplayContent(msg))))
		{
			for (int i = 0; i < msg.Count; i++)
			{
				if (msg[i].m_type == 0 && m_chatContent.Count > 0 && m_chatContent[m_chatContent.Count - 1].m_type == 0)
				{
					m_chatContent[m_chatContent.Count - 1].m_param1 += msg[i].m_param1;
					continue;
				}
				ChatNode emptyNode = Singleton<ChatManager>.Instance.GetEmptyNode();
				emptyNode.Set(msg[i]);
				m_chatContent.Add(emptyNode);
			}
			ResetInputValue();
		}
	}

	/// <summary>
	/// Keeps up to 5 of the player's own sent messages for the insert panel. Two messages count as
	/// the same when their nodes' m_param1 values, joined, are equal. When the list is full, the
	/// oldest is dropped to make room.
	/// </summary>
	private void CheckHistory(bool isMe, List<ChatNode> content)
	{
		string contentText = "";
		for (int i = 0; i < content.Count; i++)
		{
			contentText += content[i].m_param1;
		}
		if (!isMe)
		{
			return;
		}
		bool isNew = true;
		for (int j = 0; j < Singleton<FriendsManager>.Instance.historyChat.Count; j++)
		{
			string historyText = "";
			List<ChatNode> list = Singleton<FriendsManager>.Instance.historyChat[j];
			for (int k = 0; k < list.Count; k++)
			{
				historyText += list[k].m_param1;
			}
			if (contentText == historyText)
			{
				isNew = false;
				break;
			}
		}
		if (isNew)
		{
			if (Singleton<FriendsManager>.Instance.historyChat.Count == 5)
			{
				Singleton<FriendsManager>.Instance.historyChat.RemoveAt(0);
				Singleton<FriendsManager>.Instance.historyChat.Add(content);
			}
			else if (Singleton<FriendsManager>.Instance.historyChat.Count < 5)
			{
				Singleton<FriendsManager>.Instance.historyChat.Add(content);
			}
		}
	}

	/// <summary>
	/// For each bubble from that sender, shows the downloaded picture and hides the icon, or shows
	/// the icon when no picture is available yet.
	/// </summary>
	private void OnPicDownloadHandler(ulong id)
	{
		if (m_ChatInfoList.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < m_ChatInfoList.Count; i++)
		{
			if (id != m_ChatInfoList[i].sendId)
			{
				continue;
			}
			Texture2D roleHeadPic = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(m_ChatInfoList[i].sendId);
			UITexture headTexture = m_ChatInfoList[i].trans.FindChild("headBg/HeadTexture").GetComponent<UITexture>();
			GameObject headIcon = m_ChatInfoList[i].trans.FindChild("headBg/headIcon").gameObject;
			if (roleHeadPic != null && headTexture != null)
			{
				headIcon.SetActive(value: false);
				headTexture.gameObject.SetActive(value: true);
				headTexture.mainTexture = roleHeadPic;
			}
			else
			{
				headIcon.SetActive(value: true);
				headTexture.gameObject.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Same update as OnPicDownloadHandler, applied to every recorded bubble whatever the sender.
	/// </summary>
	private void InitRoleHead()
	{
		if (m_ChatInfoList.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < m_ChatInfoList.Count; i++)
		{
			Texture2D roleHeadPic = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(m_ChatInfoList[i].sendId);
			UITexture headTexture = m_ChatInfoList[i].trans.FindChild("headBg/HeadTexture").GetComponent<UITexture>();
			GameObject headIcon = m_ChatInfoList[i].trans.FindChild("headBg/headIcon").gameObject;
			if (roleHeadPic != null && headTexture != null)
			{
				headIcon.SetActive(value: false);
				headTexture.gameObject.SetActive(value: true);
				headTexture.mainTexture = roleHeadPic;
			}
			else
			{
				headIcon.SetActive(value: true);
				headTexture.gameObject.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Removes the handlers added in InitObjs and cancels any pending recording start, so nothing
	/// calls into a destroyed panel.
	/// </summary>
	protected override void OnPreDestroy()
	{
		if (Singleton<FriendsManager>.Instance != null)
		{
			Singleton<FriendsManager>.Instance.onUpdateChat -= CreatChat2;
		}
		if (Singleton<RoleHeadPicManager>.Instance != null)
		{
			Singleton<RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
		}
		TimerUtil.RemoveTimeOut(timerIdStartRecord);
	}
}
