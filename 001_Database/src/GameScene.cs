/*
 * Owns the top-level table of game states and the handlers for server messages that apply across
 * all states. OnEnterScene reads network debug settings, installs a default network handler,
 * starts the heartbeater, builds the state table indexed by GameStateId, pushes the default state,
 * and then binds message handlers and signal slots; OnExitScene undoes each of these. OnUpdate
 * only ticks the heartbeater, while state changes go through PushState, which resolves a numeric
 * ID to a loaded state. The message handlers turn server errors, kick-outs, login tips, notices
 * and saved settings into prompts, data updates and analytics calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using Locale;
using static Common.Global;
using Network;
using Network.Messages;
using PelroTo;
using GameLogic;

using Common;
using GameManager = Common.GameManager;


public class GameScene : Common.GameManager.IGameScene
{
	public GameScene () : base (-1) {}

	private Common.GameManager.IGameState[] m_states;
	private NetMessageReg m_msgReg;

	public PelroTo.Messenger msger
	{
		get { return PelroTo.Messenger.sharedInstance; }
	}

	/// <summary>
	/// Indexes the table directly, so it works only between OnEnterScene and OnExitScene, and it
	/// returns null for an empty slot.
	/// </summary>
	public Common.GameManager.IGameState GetLoadedState(GameStateId id)
	{
		return m_states[(int)id];
	}
	
	/// <summary>
	/// Prefers the current state when it is a T. Otherwise it returns the first table entry of type
	/// T, or null when none matches.
	/// </summary>
	public T GetLoadedState<T>() where T : Common.GameManager.IGameState
	{
		T t = GetCurrentState() as T;
		if (t != null)
			return t;
		
		for (int i = 0; i < m_states.Length; i++)
		{
			t = m_states[i] as T;
			if (t != null)
			{
				return t;
			}
		}
		return t;
	}
	
	protected override bool PushState(uint stateId, object arg = null, Common.GameManager.ReservedAction action = Common.GameManager.ReservedAction.InteruptCurrent)
	{
		// The ID indexes the table directly. An empty slot pushes a null state with the last
		// argument true, a loaded slot pushes that state with false, and a rejected push returns
		// false.
		Common.GameManager.IGameState gameState = m_states[stateId];
		bool ret = false;
		if (gameState == null)
		{
			Common.GameManager.IGameState measureState = null;
			var stateIndex = (GameStateId)stateId;
				
			ret = base.PushState(measureState, arg, action, true);
			if (!ret)
				return false;
		}
		else
		{
			ret = base.PushState(gameState, arg, action, false);
			if (!ret)
				return false;
		}
		
		return ret;
	}
	
	public override void OnEnterScene()
	{
        // The config path is pushed before reading and popped in finally, so a read that throws
        // still leaves the global config path as it was.
        if (ConfigManager.@global != null)
        {
            try
            {
                ConfigManager.@global.PushPath("Root.Debug");
                Network.Networker.sharedInstance.logMessageEnable = ConfigManager.@global.GetBool("LogNetMessage", false);
                Network.Networker.sharedInstance.SetTracingMsgs(ConfigManager.@global.GetString("TracingMsgs", false));
            }
            finally
            {
                ConfigManager.@global.PopPath();
            }
        }

        // Any exception in this block is logged, and the setup steps after the failure point are
        // skipped.
        try
        {
			Network.Networker.sharedInstance.defaultHandler = new Network.NetMessageDefaultHandler(NetMessageDefaultHandler);
			
			m_heartbeater.Initialize (true);
			
			// Slot indexes must equal the GameStateId values, because GetLoadedState casts the
			// enum straight to an index. There are eight slots but seven states, so slot 7 stays
			// null. The states must exist before the default push below.
			m_states = new Common.GameManager.IGameState[8];
			m_states[0] = new UpdateState(this);
			m_states[1] = new LoginState(this);
			m_states[2] = new CreatePlayerState(this);
			m_states[3] = new SelectPlayerState(this);
			m_states[4] = new SceneLoadingState(this);
			m_states[5] = new SameResSceneLoadingState(this);
			m_states[6] = new WorldState(this);
			
			// 默认状态
			base.PushState<GameStateId>(GameStateId.Default, null, Common.GameManager.ReservedAction.InteruptCurrent);
			
			// Each Bind selects the OnNetMessage overload by message type. The registration is
			// held in m_msgReg and disposed in OnExitScene.
			m_msgReg = new NetMessageReg(
				NetMessageReg.Bind<GS2U_Error>(OnNetMessage),
				NetMessageReg.Bind<GS2U_TipsError>(OnNetMessage),
				NetMessageReg.Bind<GS2U_KickOutTip>(OnNetMessage),
				NetMessageReg.Bind<GS2U_MsgBoxTips>(OnNetMessage),
				NetMessageReg.Bind<GS2U_NoticeResponse>(OnNetMessage),
				NetMessageReg.Bind<GS2U_NoticeAdd>(OnNetMessage),
				NetMessageReg.Bind<GS2U_NoticeDel>(OnNetMessage),
				NetMessageReg.Bind<GS2U_VariantInfo>(OnNetMessage),
				NetMessageReg.Bind<Any_UpdateVariant>(OnNetMessage),
				NetMessageReg.Bind<Any_UpdateBitVariant>(OnNetMessage),
				NetMessageReg.Bind<GS2U_ReconnectLoginRequestFail> (OnNetMessage)
			);
			
			Game.Sig.scene.slot_QuitToLogin += LoginLogic.NullSceneLoadingTransition;
			Game.Sig.property.slot_AttributeChange_str += GameSettingData.SubmitExtendData_SetGameUnionName;
			Game.Sig.NetCondition.slot_CancelDisconnectedState += LoginLogic.CancelDisconnectedMsgBox;
            Game.Sig.GameAnalysis.slot_DiamondChanged += OnDiamondChanged;
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }
	
	public override void OnExitScene()
	{
		m_heartbeater.Uninitialize ();
		// Walks all eight slots and skips null ones, such as slot 7.
		for (int i = 0; i < 8; i++)
		{
			if (m_states[i] == null) continue;
			m_states[i].ReleaseState();
		}
		m_states = null;
		
		if (m_msgReg != null)
		{
			m_msgReg.Dispose();
			m_msgReg = null;
		}
		Network.Networker.sharedInstance.defaultHandler = null;
		
		// Removes the same four handlers that OnEnterScene added.
		Game.Sig.scene.slot_QuitToLogin -= LoginLogic.NullSceneLoadingTransition;
		Game.Sig.property.slot_AttributeChange_str -= GameSettingData.SubmitExtendData_SetGameUnionName;
		Game.Sig.NetCondition.slot_CancelDisconnectedState -= LoginLogic.CancelDisconnectedMsgBox;
        Game.Sig.GameAnalysis.slot_DiamondChanged -= OnDiamondChanged;
		
	}

	public override void OnUpdate(float deltaTime)
	{
		m_heartbeater.Update ();
	}
	
	private bool NetMessageDefaultHandler(Network.Messages.BaseMessage msg)
	{
		MessageType msgid = msg.GetId();
		return false;
	}

	private bool GameMessageDefaultHandler(Common.BitMsger.BaseMessage _msg)
	{
		PelroTo.Message msg = _msg as PelroTo.Message;
		if (msg != null)
		{
			PelroTo.MessageId msgid = msg.msgId;
			if (msgid != MessageId.PickNPC)
			{
			}
			return true;
		}
		return false;
	}

    private void OnNetMessage(GS2U_NpcList msg)
    {
    }

    private void OnNetMessage(GS2U_Error netError)
    {
        // Server parameters are localized in place before the description is built, so the text
        // and the code-specific cases below both read the localized values.
        if (netError != null)
        {
            if (netError.m_params != null)
            {
				for (int i = 0; i < netError.m_params.Count; i++)
				{
					netError.m_params[i] = Database.Cfgserverstrings.Localize(netError.m_params[i]);
				}
			}
        }
		int type;
		// type is a bit set: bit 2 suppresses all display, 16 sends a chat line, 4 opens a prompt,
		// and 8 opens a message with a confirm button; several bits can combine. Example: type 20
		// is 16|4 and gives both a chat line and a prompt, while type 22 also has bit 2 set and
		// shows nothing.
		string outString = GameLogic.PartialErrorDesc.GetErrorFullDesc((int)netError.m_errorCode, netError.m_params, out type);

		// The sound depends only on the error code, not on whether any text is shown.
		PlayErrorSound(netError);

		if (!String.IsNullOrEmpty(outString) && (type & 2) == 0)
		{
		    // chat msg
		    if ((type & 16) != 0)
			    Singleton<ChatManager>.Instance.SystemMsg(outString);

		    // confirm dialog
		    if ((type & 4) != 0)
		    {
				if (netError.m_errorCode == 2014)
				{
				    // For code 2014, the text after the last ':' is cut off before showing. Text
				    // with no ':' is shown whole.
				    int colonIndex = outString.LastIndexOf(':');
				    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, colonIndex >= 0 ? outString.Substring(0, colonIndex) : outString,null);
				}
				else
				{
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, outString,null);
				}
		    }

			// popup information
			if ((type & 8) != 0)
			{
				ButtonInformation buttonInfo = new ButtonInformation();
				buttonInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
				buttonInfo.buttonFunc = null;
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, outString, buttonInfo);
			}
		}
		
		// These per-code actions run after any displayed text and do not depend on the type bits.
		switch (netError.m_errorCode)
		{
		case 8:		// 找不到User，一般是有其他的会话顶掉了当前会话
			WorldMap.teleportRequestingMark = false;
			break;
		case 2009:
		case 2010:
		case 2012: {
				ulong code;
				// The first parameter must parse as an unsigned code and a world scene must be
				// active; otherwise this case does nothing.
				if (netError.m_params == null || netError.m_params.Count <= 0 ||
					!ulong.TryParse(netError.m_params[0], out code))
					break;
				var scene = WorldState.activeScene;
				if (scene == null)
					break;
				scene.OnNetMessage_ErrorCode_InvalidCode(code);
			}
			break;
		case 14001:
			ActivationCodeInputPanel.ClosePanel();
			break;
		case 2014: {
				ulong code;
				float dx, dy;
				// Needs at least three parameters: a code and two floats. For example,
				// ["123","1.5","-2"] gives code 123, dx 1.5 and dy -2, and the code must belong to
				// a Monster in the active scene.
				if (netError.m_params == null || netError.m_params.Count < 3 ||
					!ulong.TryParse(netError.m_params[0], out code) ||
					!float.TryParse(netError.m_params[1], out dx) ||
					!float.TryParse(netError.m_params[2], out dy))
					break;
				var _scene = WorldState.activeScene;
				if (_scene == null || _scene.Find<PelnoTra.Monster>(code) == null)
					break;
				_scene.SetFarDisCode(code, dx, dy);
			}
			break;
		}
	}

    private void OnNetMessage(GS2U_TipsError msg)
    {
        string msgStr;
		int type;
		// Only codes with a known description produce a prompt.
		if (GameLogic.ErrorCode.GetCodeDesc((int)msg.m_errorCode, out msgStr, out type))
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msgStr,null);
		}
    }

    /// <summary>
    /// Result values that are compared with GS2U_MsgBoxTips.m_code. Only SUCC is handled
    /// separately, and every other value takes the failure path.
    /// </summary>
    private enum GS2U_MsgBoxTips_RESULT
    {
        GS_2_LS_CHECKACCOUNT_RESULT_ONLINEGS	=     -4,
        GS_2_LS_CHECKACCOUNT_RESULT_TIMEOUT		=     -3,
        GS_2_LS_CHECKACCOUNT_RESULT_KEY_INVALID	=     -2,
	    GS_2_LS_CHECKACCOUNT_RESULT_NOTFOUND	=	  -1,
	    GS_2_LS_CHECKACCOUNT_RESULT_SUCC		=		0,
    };

    private void OnNetMessage(GS2U_KickOutTip kickOutTip)
    {
        if (kickOutTip != null)
        {

            // The net state listener is removed before disconnecting, then the login model is
            // interrupted, and only after that is the kick-out box shown.
            Singleton<LoginLogic>.Instance.DeleteNetStateListener ();
            LoginLogic.LogToFile("Server : KickOutTip Msg Received, Disconnected");
			LoginLogic.DoNetDisconnect ();
			LoginModel.model.Interupt ();

            // TimeOutLoadChara reuses the time-out text, and any unlisted type falls back to the
            // generic disconnected text.
            KickOutType type = (KickOutType)kickOutTip.m_type;
            string str = "";
            switch (type)
            {
                case KickOutType.LoginFighting:
                    str = TextManager.GetText_S(TextDef.KickedByServer_LoginFighting);
                    break;
                case KickOutType.Normal:
                    str = TextManager.GetText_S(TextDef.KickedByServer_Normal);
                    break;
                case KickOutType.TimeOut:
                    str = TextManager.GetText_S(TextDef.KickedByServer_TimeOut);
                    break;
                case KickOutType.ServerClosed:
                    str = TextManager.GetText_S(TextDef.KickedByServer_ServerClosed);
                    break;
                case KickOutType.TimeOutLoadChara:
                    str = TextManager.GetText_S(TextDef.KickedByServer_TimeOut);
                    break;
                default:
                    str = TextManager.GetText_S(TextDef.NetDisconnected);
                    break;
            }
            LoginLogic.DisConnectedMessageBox(GameSettingData.MessageBoxLevel.MessageBox_Disconnect, str, null, null);
        }
    }

    private void OnNetMessage(GS2U_MsgBoxTips msg)
    {
        if (msg != null)
        {
			// Ignored while changing game server line or reconnecting, so those flows show neither
			// login progress nor the failure box.
			if (Singleton<LoginLogic>.Instance.loginInfo.isChangeGSLine || Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                return;
            if (msg.m_code == (int)GS2U_MsgBoxTips_RESULT.GS_2_LS_CHECKACCOUNT_RESULT_SUCC)
            {
                LoginLogic.SetShowTips( TextManager.GetText_S( TextDef.login_getPlayerList ) );
            }
            else
            {
                LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.login_authenticateFailed) + "," + TextManager.GetText_S(TextDef.login_getLSOnlineFailedMsg) );
            }
        }
    }

    private void OnNetMessage(GS2U_NoticeResponse msg)
    {
        // Only a result of 1 is accepted. Each notice's content is parsed and then localized in
        // place before the list is stored.
        if (msg != null && msg.m_noticeList != null && msg.m_result == 1)
        {
            for (int i = 0; i < msg.m_noticeList.Count; i++)
            {
                string parsedNotice = Database.Cfgserverstrings.ParseNotice(msg.m_noticeList[i].m_content);
                msg.m_noticeList[i].m_content = Database.Cfgserverstrings.Localize(parsedNotice);
            }
            Singleton<GameNoticeData>.Instance.SetNoticeData(msg.m_noticeList);
        }
    }

    private void OnNetMessage(GS2U_NoticeAdd msg)
    {
        if (msg != null && msg.m_notice != null)
        {
			// Applies the same parse-then-localize pass as the full notice list, but without a
			// result check.
			for (int i = 0; i < msg.m_notice.Count; i++)
			{
				string parsedNotice = Database.Cfgserverstrings.ParseNotice(msg.m_notice[i].m_content);
				msg.m_notice[i].m_content = Database.Cfgserverstrings.Localize(parsedNotice);
			}
            Singleton<GameNoticeData>.Instance.SetNoticeData(msg.m_notice);
        }
    }

    private void OnNetMessage(GS2U_VariantInfo msg)
    {
        if (msg != null)
        {
            Singleton<GameSettingData>.Instance.InitServerSavedGameSettingData(msg.m_variantList);
        }

        // Runs even when msg is null, and after any server-saved settings have been applied.
        GameSetting.SetPlayerAndPetNameShow();
    }

    /// <summary>
    /// Partial variant updates go through the same initializer as the full variant list.
    /// </summary>
    private void OnNetMessage(Any_UpdateVariant msg)
    {
        if (msg != null)
        {
            Singleton<GameSettingData>.Instance.InitServerSavedGameSettingData(msg.m_updateVariantList);
        }
    }

    private void OnNetMessage(Any_UpdateBitVariant msg)
    {
        if (msg != null)
        {
            Singleton<GameSettingData>.Instance.InitServerSavedGameSettingData(msg.m_updateVariantList);
        }
    }

    private void OnNetMessage(GS2U_NoticeDel msg)
    {
        if (msg != null && msg.m_id != null)
        {
            Singleton<GameNoticeData>.Instance.RemoveData_Normal(msg.m_id);
        }
    }
	
    private void PlayErrorSound(GS2U_Error error)
    {
		// Only codes 5004 and 3003 play the error sound.
		if (PromptErrorCod.Contains(error.m_errorCode))
		{
        	EventSound.play(EventSound.TEvent.Error);
		}
    }

    private static List<uint> PromptErrorCod = new List<uint>() {5004, 3003};
	private Heartbeater m_heartbeater = new Heartbeater ();
    /// <summary>
    /// Reports only diamond changes of the local player. Reason 1001 with a gain is sent as a mail
    /// reward, and any loss is sent as a purchase with the reason as the item name, the positive
    /// amount and a count of 1. Example: value -50 with reason 7 calls tdgaOnPurchase("7", 50, 1).
    /// </summary>
    private void OnDiamondChanged(PelnoTra.Character owner, RolebaseAttribute type, int value, ushort reason)
    {
        if (owner != null && owner.IsLocalPlayer() && type == RolebaseAttribute.Diamond)
        {
            if (reason == 1001 && value > 0)
                PlatformHelper.TalkingDataInterface.tdgaOnReward(value, PlatformHelper.TalkingDataInterface.COINREWARD_TYPE.REWARD_CoinSourceMail.ToString());
            if (value < 0)
                PlatformHelper.TalkingDataInterface.tdgaOnPurchase(reason.ToString(), -value, 1);
        }
    }

	private void OnNetMessage(GS2U_ReconnectLoginRequestFail msg)
    {
        // The login ticker is stopped before the failure box is shown.
        Singleton<LoginLogic>.Instance.StopLoginTicker();
        LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.login_reConnectGSFailed),null, true, TextManager.GetText_S(TextDef.C_4));
    }
}
