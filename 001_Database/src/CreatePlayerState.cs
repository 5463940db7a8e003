/*
 * Runs the character-creation stage. Entering opens the creation panel and starts the start-screen
 * music, and leaving closes the panel. Other code sets the public flags and the map ID, and each
 * OnUpdate turns them into one transition: back to login, into scene loading, to player selection,
 * or a fresh entry into this state. Each flag is cleared once it has been acted on.
 */
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using Locale;
using static Common.Global;
using Common;
using GameManager = Common.GameManager;


public class CreatePlayerState : GameStateBase
{
	public CreatePlayerState(Common.GameManager.IGameScene mgr) : base(mgr, GameStateId.CreatePlayer)
    {}
	
	public override void Enter(Common.GameManager.StateCue cue)
    {
        SceneLoadingState.lastMapId  = -1;
		CreatePlayerPanel.Open();
		// Reuses the resume handler, so the start music is tried both on entry and when the app
		// comes back, each time gated by the music setting.
		OnAppResume(0.0f);
	}

	public override void OnAppResume(float dt)
	{
		if(Singleton<GameSettingData>.Instance.GetMusicSwitchData())
		{
			SoundSystem.Instance.PlayBGMusic("start");
		}
	}

	public override void Leave(Common.GameManager.StateCue cue)
    {
        CreatePlayerPanel.Close();
        m_isCreat = false;
	}
	
	/// <summary>
	/// Requests are checked in priority order. The login flag is acted on even without a
	/// connection, while the map ID, select and create requests run only while the networker is
	/// connected, and only the first pending one is handled per update. Example: with m_enterMapID
	/// 5 and m_seletPlayer_state true, this update goes to loading and the select flag stays set.
	/// </summary>
	public override bool OnUpdate(float deltaTime)
	{
		if (!m_isCreat)
		{
			m_isCreat = true;
		}
		if (m_login_state)
		{
			ChangeStateToLogin();
			m_login_state = false;
		}
		else if(Network.Networker.Instance.isConnected)
		{
			if(m_enterMapID!=0)
			{
				ChangeStateToLoading();
			}
			else if (m_seletPlayer_state)
			{
				ChangeStateToSelect();
				m_seletPlayer_state = false;
			}
			else if (m_createPlayer_state)
			{
				ChangeStateToCreate();
				m_createPlayer_state = false;
			}
		}
        return true;
	}
	
	private void ChangeStateToLoading()
	{
		Database.Cfgmapsetting mapsetting = Database.Cfgmapsetting.Get(m_enterMapID);
		// A missing map config returns before m_enterMapID is cleared, so the lookup runs again on
		// each connected update.
		if (mapsetting == null)
		{
			return;
		}
		if (ResourcePatch.CheckSceneAssetFile(mapsetting.id, mapsetting.GetLevelName()))
		{
            Common.Global.OffLineMode = false;

			LoadingArgs loadArgs = new LoadingArgs();
			loadArgs.mapSetting = mapsetting;

			gameScene.ChangeToState<GameStateId>(GameStateId.SceneLoading, loadArgs, Common.GameManager.ReservedAction.ClearAll);
		}
		else
		{
			// When the scene asset check fails, the connection is dropped and the game returns to
			// the start screen instead of loading.
			LoginLogic.DoNetDisconnect ();
			LoginLogic.QuitToStartGame (true, true, true);
		}
		m_enterMapID = 0;
	}
	
	private void ChangeStateToSelect()
	{
		gameScene.ChangeToState<GameStateId>(GameStateId.SelectPlayer, Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList, Common.GameManager.ReservedAction.ClearAll);
	}
	
	private void ChangeStateToCreate()
	{
		gameScene.ChangeToState<GameStateId>(GameStateId.CreatePlayer, Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList, Common.GameManager.ReservedAction.ClearAll);
	}
	
	private void ChangeStateToLogin()
	{
		LoginLogic.QuitToStartGame (null, true, true);
	}
	
    /// <summary>
    /// 是否是第一次创建角色
    /// </summary>
    public static bool firstCreatePlayer = true;
	
	
	public bool login_state
	{
		set{m_login_state = value;}
		get{return m_login_state;}
	}
	
	public bool seletPlayer_state
	{
		set{m_seletPlayer_state = value;}
		get{return m_seletPlayer_state;}
	}
	
	public bool createPlayer_state
	{
		set{m_createPlayer_state = value;}
		get{return m_createPlayer_state;}
	}
	
	public int enterMapID
	{
		set{m_enterMapID = value;}
		get{return m_enterMapID;}
	}	
	
	private bool m_login_state = false;
	private bool m_seletPlayer_state = false;
	private bool m_createPlayer_state = false;
	private int m_enterMapID = 0;
	private bool m_isCreat = false;
}
