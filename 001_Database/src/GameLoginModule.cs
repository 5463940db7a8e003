/*
 * Drives the login flow as a set of step queues, one for each LoginStates value, held in allQueue
 * and advanced each frame by OnUpdateModule. InitModule builds the queues and tries to start the
 * third-party SDK until one call succeeds. It then either resumes a game-server reconnect or loads
 * the UI bundles and enters STARTGAME through StartShowStartGamePanel. Buttons and platform
 * callbacks move between states through the static Do* methods, which find the login module of the
 * current scene and call ChangeState. The notice and server-list retry loops share one counter,
 * ms_connCount, and each loop resets it when it starts.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using Locale;
using UnityEngine;
using System.Collections.Generic;
using Common.CommonHelper;
using Selrifen.Code.Logic;

public class GameLoginModule : LoginModule
{
	/// <summary>
	/// Maps each LoginStates value to its step queue. InitLoginQueueSystem builds it once,
	/// ChangeState switches it and OnUpdateModule ticks it. It is null until InitModule has run,
	/// which is why every caller checks for null first.
	/// </summary>
	public QueueDataSystem<GameLoginModule.LoginStates, QueueDelegateSystem> allQueue;

	/// <summary>
	/// Timer handle and download polled by the two Check...Timer methods; those methods act only
	/// once www is set and has finished.
	/// </summary>
	private int timerId;
	private WWW www;

	/// <summary>
	/// Attempt counter shared by the STARTGAME notice retries and the LoadLoginServerList download
	/// retries; the first step of each of those states sets it back to 0. Because it is static, it
	/// is one counter across all module instances.
	/// </summary>
	private static int ms_connCount = 0;
	/// <summary>
	/// Retry ceiling for both loops. With a value of 5, the notice is requested again at most four
	/// times, and the server list request step runs again at most five times after its first
	/// attempt.
	/// </summary>
	private static int ms_connCountMax = 5;
	/// <summary>
	/// Set only after initThirdSdk returns without throwing, so a failed init is tried again on the
	/// next InitModule.
	/// </summary>
	private static bool ms_initThirdSdk = false;

	public enum LoginStates
	{
		STARTGAME,
		PlatFormLogin,
		LoadLoginServerList,
		ShowServerList,
		ChangeToPlayerState
	}

	public override void InitModule(Common.GameManager.IGameScene gamescene, object arg)
	{
		base.InitModule(gamescene, arg);
		// The queues must exist before anything below calls ChangeState, because ChangeState does
		// nothing while allQueue is null.
		InitLoginQueueSystem();
		if (!ms_initThirdSdk)
		{
			try
			{
				PlatformInterface.initThirdSdk();
				ms_initThirdSdk = true;
			}
			catch (Exception e)
			{
				GameLoginModule.LogErrorToFile("PlatformInterface.initThirdSdk Exception : " + e);
			}
		}
		if (m_mainCamera != null && m_uiCamer != null)
		{
			m_mainCamera.SetActive(true);
			m_uiCamer.enabled = true;
		}
		// A reconnect to a known login server skips the start screen and the bundle loading, and
		// logs straight into that server.
		if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS && Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo != null)
		{
			Singleton<LoginLogic>.Instance.LoginLS();
			Singleton<LoginLogic>.Instance.MaskConstReconnectTipsPanel();
			return;
		}
		// Outside RESOURCESLOAD mode the atlas bundle is loaded first. LoadAtlasAndFont chains to
		// LoadUISkin and then to StartShowStartGamePanel, so every path that does not return above
		// ends at the start panel.
		if (Common.Global.LoadMode != BrameroResources.GAMELOADMODE.RESOURCESLOAD && UIScene.atlasAndFontBundle == null)
		{
			this.LoadAtlasAndFont();
			return;
		}
		this.StartShowStartGamePanel();
	}

	/// <summary>
	/// Loads the bundle synchronously from persistentDataPath, then goes straight on to the skin
	/// bundle.
	/// </summary>
	private void LoadAtlasAndFont()
	{
		UIScene.atlasAndFontBundle = AssetBundle.LoadFromFile(Application.persistentDataPath + "/StreamingAssets/ab/resources/ui/atlasandfont.upg");
		this.LoadUISkin();
	}

	private void CheckLoadAtlasAndFontTimer()
	{
		if (this.www != null && this.www.isDone)
		{
			TimerUtil.RemoveTimeOut(this.timerId);
			if (!string.IsNullOrEmpty(this.www.error))
			{
				ScreenLog.LogError(this.www.error, new object[0]);
				LogToFile("CheckLoadAtlasAndFont:" + www.error);
				this.StartShowStartGamePanel();
				this.www = null;
				return;
			}
			UIScene.atlasAndFontBundle = this.www.assetBundle;
			this.LoadUISkin();
		}
	}

	/// <summary>
	/// Same synchronous load for the skin bundle; this is the last asset step before the start
	/// panel.
	/// </summary>
	private void LoadUISkin()
	{
		UIScene.uiSkin = AssetBundle.LoadFromFile(Application.persistentDataPath + "/StreamingAssets/ab/resources/ui/uiskin.upg");
		this.StartShowStartGamePanel();
	}

	/// <summary>
	/// Polled by a timer like the atlas check, but the start panel is shown whether or not the skin
	/// download failed. The bundle is stored only when the download succeeds.
	/// </summary>
	private void CheckLoadUISkinTimer()
	{
		if (this.www != null && this.www.isDone)
		{
			TimerUtil.RemoveTimeOut(this.timerId);
			if (!string.IsNullOrEmpty(this.www.error))
			{
				Debug.LogError(this.www.error);
				LogToFile("CheckLoadUISkin:" + www.error);
			}
			else
			{
				UIScene.uiSkin = this.www.assetBundle;
			}
			Debug.LogError("加载skin完成：" + this.www.error);
			this.StartShowStartGamePanel();
		}
	}


	/// <summary>
	/// Ends the current queue, closes the login panels, hides the main camera and unloads the
	/// server list.
	/// </summary>
	public override void UnLoadModule()
	{
		base.UnLoadModule();
		StopQueue();
		UnLoadStatedUIPanel();
		if (m_mainCamera != null)
		{
			m_mainCamera.SetActive(false);
		}
		Singleton<GameLauncher>.Instance.serverListLauncher.UnLoadServerList();
	}

	/// <summary>
	/// Gives the current state's queue its per-frame tick; this is the only place in this class
	/// where queues advance.
	/// </summary>
	public override void OnUpdateModule(float deltaTime)
	{
		base.OnUpdateModule(deltaTime);
		if (this.allQueue != null)
		{
			this.allQueue.TickCurrentQueue();
		}
	}

	/// <summary>
	/// Returns early if the queues already exist, so a second InitModule keeps them. Each block
	/// below builds one QueueDelegateSystem of steps and pushes it under its state key.
	/// </summary>
	private void InitLoginQueueSystem()
	{
		if (this.allQueue != null)
		{
			return;
		}
		this.allQueue = new QueueDataSystem<GameLoginModule.LoginStates, QueueDelegateSystem>();
		{
			// The first step resets the retry counter and forces a fresh notice request, because
			// clearData true ignores any cached message. Its zero-second clock callback logs mark
			// 15 and shows the start panel with DONEXT, and its condition always returns false.
			GameLoginModule.LoginStates key = GameLoginModule.LoginStates.STARTGAME;
			QueueDelegateSystem queueSystemLogic = new QueueDelegateSystem();
			queueSystemLogic.AddFuncToLoop(delegate
			{
				ms_connCount = 0;
				DownLoadLoginNotice(true);
			}, new QueueDelegateSystem.TimeOveredClock(new Common.CommonHelper.Clocks(0f, true, null, delegate
			{
				PlatformInterface.LogMark(15);
				ShowStartGamePanel();
			}), QueueDelegateSystem.TimeOverCallBack.DONEXT), delegate
			{
				return false;
			});
			// The second step ends the queue as soon as AddNoticePanel reports a notice panel or a
			// notice message. Its one-second clock callback counts attempts: on callbacks one to
			// four the count goes from 1 to 4, stays under 5 and the notice is requested again; on
			// the fifth callback it reaches 5 and the queue ends with no notice.
			queueSystemLogic.AddFuncToLoop(delegate
			{
				if (AddNoticePanel())
				{
					queueSystemLogic.EndTickQueueDelegateSystem();
				}
			}, new QueueDelegateSystem.TimeOveredClock(new Common.CommonHelper.Clocks(1f, true, null, delegate
			{
				ms_connCount++;
				if (AddNoticePanel())
				{
					queueSystemLogic.EndTickQueueDelegateSystem();
					return;
				}
				if (ms_connCount < ms_connCountMax)
				{
					DownLoadLoginNotice();
					return;
				}
				queueSystemLogic.EndTickQueueDelegateSystem();
			}), QueueDelegateSystem.TimeOverCallBack.DOTIMER), delegate
			{
				return false;
			});
			if (this.allQueue != null)
			{
				this.allQueue.PushQueue(key, queueSystemLogic);
			}
		}
		{
			// A single step that opens the platform login panel. An exception is logged and shown
			// through the message box helper rather than escaping the queue tick.
			GameLoginModule.LoginStates key = GameLoginModule.LoginStates.PlatFormLogin;
			QueueDelegateSystem queueSystemLogic = new QueueDelegateSystem();
			queueSystemLogic.AddFuncToLoop(delegate
			{
				try
				{
					Singleton<LoginLogic>.Instance.PlatformLoginPanel();
				}
				catch (Exception e)
				{
					GameLoginModule.LogErrorToFile("GameLoginModule PlatformLogin Exception : " + e);
				}
			}, null, null);
			if (this.allQueue != null)
			{
				this.allQueue.PushQueue(key, queueSystemLogic);
			}
		}
		{
			// Resets the retry counter and closes the start and notice panels before the download
			// begins.
			GameLoginModule.LoginStates key = GameLoginModule.LoginStates.LoadLoginServerList;
			QueueDelegateSystem queueSystemLogic = new QueueDelegateSystem();
			queueSystemLogic.AddFuncToLoop(delegate
			{
				ms_connCount = 0;
				this.DeleteStartGameAndNoticePanel();
			}, null, null);
			// Clears any step box and then shows the fetching tip. It also drops the previous
			// list, requests a fresh server list with an empty user id and logs mark 16.
			queueSystemLogic.AddFuncToLoop(delegate
			{
				Root.coro.StartCoroutine(UIHelps.DoFuncAfterFunc(new Action(LoginLogic.ClearStopLoginStepBox), 2, delegate
				{
					LoginLogic.SetShowTips(TextManager.GetText_S(TextDef.login_getLSOnline));
				}));
				Singleton<GameLauncher>.Instance.serverListLauncher.UnLoadServerList();
				string userId = string.Empty;
				PlatformInterface.GetServerList(userId);
				PlatformInterface.LogMark(16);
			}, new QueueDelegateSystem.TimeOveredClock(new Common.CommonHelper.Clocks(5f, true, null, delegate
			{
				// Five-second timeout handler. If the text has arrived it moves on; otherwise it
				// runs the request step again while ms_connCount is under 5. The check comes
				// before the increment, so the step runs again five times (count 0 to 4) before
				// giving up.
				if (Singleton<GameLauncher>.Instance.serverListLauncher.downloadServerListTextSuccessed)
				{
					Debug.LogError("queueSystemLogic.DoNextFunc(); 377");
					queueSystemLogic.DoNextFunc();
					return;
				}
				if (ms_connCount < ms_connCountMax)
				{
					ms_connCount++;
					queueSystemLogic.DoFuncAgain();
					return;
				}
				// Once the retries are used up, it logs a warning, adds the alternate test address
				// to the log in developer builds, and offers retry or quit.
				GameLoginModule.LogWarningToFile("Server List DownLoad Over Time!");
				if (Singleton<LocalVersion>.Instance.developer)
				{
					GameLoginModule.LogWarningToFile(string.Format("Server List DownLoad Over Time, Alternate Address Info [{0}?{1}={2}]", 
					                                               GameLauncher.ServerListLauncher.gameServerListURL_Test, 
					                                               GameLauncher.ServerListLauncher.serverListPostKey, 
					                                               GameLauncher.getClientId_PC));
				}
				// The retry target is fixed here, at two steps before nextLoopExecutedPosition as
				// it stands when the timeout fires. The parse step's retry, by contrast, reads the
				// position only when the button is clicked.
				int targetIndex = queueSystemLogic.nextLoopExecutedPosition - 2;
				LoginLogic.TwoWaySelectBox(TextManager.GetText_S(TextDef.login_serverListLSDownLoadFailedMsg), TextManager.GetText_S(TextDef.login_getLSOnlineFailedMsg), delegate(GameObject retryButton)
				{
					queueSystemLogic.DoTargetFunc(targetIndex);
				}, TextManager.GetText_S(TextDef.D_4), delegate(GameObject quitButton)
				{
					LoginLogic.QuitToStartGame(null, true, true);
				});
				// Ends the queue so that nothing advances until the player chooses retry or quit.
				queueSystemLogic.EndTickQueueDelegateSystem();
			}), QueueDelegateSystem.TimeOverCallBack.DEFAULT), delegate
			{
				// The condition marks this step finished once the server list text has been
				// downloaded.
				return Singleton<GameLauncher>.Instance.serverListLauncher.downloadServerListTextSuccessed;
			});
			queueSystemLogic.AddFuncToLoop(delegate
			{
				// Parses the main list, and the test list only when its text is non-empty. A parse
				// exception shows a stop box and ends the queue.
				try
				{
					Singleton<GameLauncher>.Instance.serverListLauncher.ReadDownLoadedServerListText(Singleton<GameLauncher>.Instance.serverListLauncher.serverListText);
					if (!string.IsNullOrEmpty(Singleton<GameLauncher>.Instance.serverListLauncher.serverListText_Test))
					{
						Singleton<GameLauncher>.Instance.serverListLauncher.ReadDownLoadedServerListText_Test(Singleton<GameLauncher>.Instance.serverListLauncher.serverListText_Test);
					}
				}
				catch (Exception e)
				{
					GameLoginModule.LogErrorToFile("Server List Parse Failed, Exception : " + e);
					LoginModule.StopStepTipsMsgBox(TextManager.GetText_S(TextDef.C_4), TextManager.GetText_S(TextDef.login_getLSOnlineFailed));
					queueSystemLogic.EndTickQueueDelegateSystem();
				}
			}, new QueueDelegateSystem.TimeOveredClock(new Common.CommonHelper.Clocks(20f, true, null, delegate
			{
				// A twenty-second parse timeout offers the same retry-or-quit box. Here the retry
				// index is read only when the button is clicked, as three steps before
				// nextLoopExecutedPosition.
				LoginLogic.TwoWaySelectBox(TextManager.GetText_S(TextDef.login_serverListLSDownLoadFailedMsg), TextManager.GetText_S(TextDef.login_getLSOnlineFailedMsg), delegate(GameObject retryButton)
				{
					queueSystemLogic.DoTargetFunc(queueSystemLogic.nextLoopExecutedPosition - 3);
				}, TextManager.GetText_S(TextDef.D_4), delegate(GameObject quitButton)
				{
					LoginLogic.QuitToStartGame(null, true, true);
				});
			}), QueueDelegateSystem.TimeOverCallBack.DEFAULT), delegate
			{
				// The step counts as done once the downloaded list has been read.
				return Singleton<GameLauncher>.Instance.serverListLauncher.serverListReaded;
			});
			queueSystemLogic.AddFuncToLoop(delegate
			{
				// The final step clears the step tips box and hands off to ShowServerList.
				LoginLogic.ClearStopLoginStepBox();
				this.ChangeState(GameLoginModule.LoginStates.ShowServerList);
			}, null, null);
			if (this.allQueue != null)
			{
				this.allQueue.PushQueue(key, queueSystemLogic);
			}
		}
		{
			GameLoginModule.LoginStates key = GameLoginModule.LoginStates.ShowServerList;
			QueueDelegateSystem qds = new QueueDelegateSystem();
			// An empty first step; the server choice runs as the second step.
			qds.AddFuncToLoop(delegate
			{
			}, null, null);
			qds.AddFuncToLoop(delegate
			{
				//auto login choose server
				List<GameLauncher.ServerListLauncher.LSInfo> lsInfos = Singleton<GameLauncher>.Instance.serverListLauncher.GetLSInfos();
				// A missing or empty list shows a failure message after 0.1 seconds, and that
				// message's button handler returns to the start game screen.
				if (lsInfos == null || lsInfos.Count == 0)
				{
					LogWarningToFile("Server List is NULL!!!");
					Root.coro.StartCoroutine(UIHelps.ShowMessageAfterSeconds(0.1f, 
					                                                         TextManager.GetText_S(TextDef.login_getLSOnlineFailedMsg), 
					                                                         TextManager.GetText_S(TextDef.login_getLSOnlineFailed),delegate
					                                                         {
						LoginLogic.QuitToStartGame(null, true, true);
					}));
				}
				else
				{
					// useFallback stays true unless the auto-login pass below logs in.
					// defaultServerId is the server id saved from the last login.
					bool useFallback = true;
					string defaultServerId = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID);
					// Auto-login is tried only when autoLogin and isSelRole are both set and both
					// the saved IP and the saved id exist. An entry must match both values, and an
					// unavailable match stops the search without logging in.
					if (Singleton<LoginLogic>.Instance.loginInfo.autoLogin && Singleton<LoginLogic>.Instance.loginInfo.isSelRole)
					{
						string s_ip = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSIP);
						if (!string.IsNullOrEmpty(s_ip) && !string.IsNullOrEmpty(defaultServerId))
						{
							for (int i = 0; i < lsInfos.Count; i++)
							{
								GameLauncher.ServerListLauncher.LSInfo lsinfo = lsInfos[i];
								if (lsinfo != null && lsinfo.ip == s_ip && lsinfo.serverid == defaultServerId)
								{
									// Passing tips false keeps the maintenance message from
									// showing while the server is chosen automatically.
									if (!GameLoginModule.TargetServerAvailable(lsinfo, false))
									{
										break;
									}
									Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo = lsinfo;
									Singleton<LoginLogic>.Instance.LoginLS();
									useFallback = false;
									break;
								}
							}
						}
					}
					// With useDefaultServer set, the fallback matches by id alone and takes the
					// first entry with that id. For example, take entries A (id 7, IP x) and B (id
					// 7, IP y) with a saved id of 7 and a saved IP of y: auto-login picks B. If B
					// is closed, the fallback reaches A first and logs in there when A is
					// available; otherwise the server list panel opens.
					if (useFallback)
					{
						GameLauncher.ServerListLauncher.LSInfo targetLSInfo = null;
						if (Singleton<LoginLogic>.Instance.loginInfo.useDefaultServer && !string.IsNullOrEmpty(defaultServerId))
						{
							for (int j = 0; j < lsInfos.Count; j++)
							{
								if (lsInfos[j].serverid == defaultServerId)
								{
									if (!GameLoginModule.TargetServerAvailable(lsInfos[j], false))
									{
										break;
									}
									targetLSInfo = lsInfos[j];
									break;
								}
							}
						}
						if (targetLSInfo != null)
						{
							Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo = targetLSInfo;
							Singleton<LoginLogic>.Instance.LoginLS();
						}
						else
						{
							// With no usable default, it clears the tip text and lets the player
							// choose from the panel.
							LoginLogic.SetShowTips(string.Empty);
							ServerListPanel.Open(LoginModuleEx.servers);
						}
					}
				}
			}, null, null);
			if (this.allQueue != null)
			{
				this.allQueue.PushQueue(key, qds);
			}
		}
		{
			GameLoginModule.LoginStates key = GameLoginModule.LoginStates.ChangeToPlayerState;
			QueueDelegateSystem queueSystemLogic = new QueueDelegateSystem();
			// The first step does nothing, and its condition always returns true.
			queueSystemLogic.AddFuncToLoop(delegate
			{
			}, null, delegate
			{
				return true;
			});
			queueSystemLogic.AddFuncToLoop(delegate
			{
				// Walks from the current scene to its state's game scene. An empty or missing temp
				// player list sends the player to character creation; otherwise the list is passed
				// to character selection.
				var scene = GameSceneManager.sharedInstance.GetCurrentTickScene ();
				if ( scene != null )
				{
					var state = scene.GetCurrentState () as GameStateBase;
					if (state != null)
					{
						var gameScene = state.gameScene;
						if ( gameScene != null )
						{
							var userList = Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList;
							if ( userList == null || userList.m_info == null || userList.m_info.Count == 0 )
							{
								gameScene.ChangeToState<GameStateId>( GameStateId.CreatePlayer );
							}
							else
							{
								gameScene.ChangeToState<GameStateId>( GameStateId.SelectPlayer, userList.m_info );
							}
						}
						// Runs whenever the state is a GameStateBase, even when gameScene is null,
						// and expects selectedLSInfo to have been set by the server choice.
						PlatformInterface.LoginEvent(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid);
					}
				}
			}, null, null);
			if (this.allQueue != null)
			{
				this.allQueue.PushQueue(key, queueSystemLogic);
			}
		}
	}

	/// <summary>
	/// Entry point to the start screen. It closes the login and mask panels, switches the queue to
	/// STARTGAME, opens the background and start panels and begins background downloads.
	/// InitModule, LoadUISkin and both bundle checks call it.
	/// </summary>
	public void StartShowStartGamePanel()
	{
		UnLoadStatedUIPanel();
		CloseMaskPanel();
		ChangeState(GameLoginModule.LoginStates.STARTGAME);
		StartBgPanel.Open();
		if (StartGamePanel.Open() == null)
		{
			Debug.LogError("Start game panel not opened");
		}
		Selrifen.Code.Logic.UpdateSystem.Instance.InitialBackDownload ();
	}

	/// <summary>
	/// The four static routes below serve buttons and platform callbacks; the GameObject argument
	/// here is ignored.
	/// </summary>
	public static void DoPlatFormLogin(GameObject go = null)
	{
		GameLoginModule.ChangeToTargetLoginState(GameLoginModule.LoginStates.PlatFormLogin);
	}

	public static void DoLoadLoginServerList()
	{
		GameLoginModule.ChangeToTargetLoginState(GameLoginModule.LoginStates.LoadLoginServerList);
	}

	public static void DoShowServerList()
	{
		GameLoginModule.ChangeToTargetLoginState(GameLoginModule.LoginStates.ShowServerList);
	}

	public static void ChangeCharacterSelectList()
	{
		GameLoginModule.ChangeToTargetLoginState(GameLoginModule.LoginStates.ChangeToPlayerState);
	}

	/// <summary>
	/// Looks up the module of the current tick scene's state and switches it only if it is a
	/// GameLoginModule. Otherwise the failed target is logged as a warning, which also raises a
	/// message box.
	/// </summary>
	private static void ChangeToTargetLoginState(GameLoginModule.LoginStates targetState)
	{
		bool changed = false;
		var scene = GameSceneManager.sharedInstance.GetCurrentTickScene ();
		if ( scene != null )
		{
			var state = scene.GetCurrentState () as GameStateBase;
			if ( state != null )
			{
				var module = state.m_module;
				if ( module is GameLoginModule )
				{
					var loginModule = module as GameLoginModule;
					if ( loginModule != null )
					{
						changed = true;
						loginModule.ChangeState( targetState );
					}
				}
			}
		}
		if (!changed)
		{
			GameLoginModule.LogWarningToFile(string.Format("Change To Target State [{0}] Failed!", targetState.ToString()));
		}
	}

	/// <summary>
	/// Uses the same lookup as ChangeToTargetLoginState but ends the queue instead, and does
	/// nothing when no login module is current.
	/// </summary>
	public static void StopTick()
	{
		var scene = GameSceneManager.sharedInstance.GetCurrentTickScene ();
		if ( scene != null )
		{
			var state = scene.GetCurrentState () as GameStateBase;
			if ( state != null )
			{
				var module = state.m_module;
				if ( module != null )
				{
					var gameLoginMoudle = module as GameLoginModule;
					if ( gameLoginMoudle != null )
					{
						gameLoginMoudle.StopQueue();
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing until InitLoginQueueSystem has built the queues.
	/// </summary>
	public void ChangeState(GameLoginModule.LoginStates targetState)
	{
		if (this.allQueue != null)
		{
			this.allQueue.ChangeTickQueue(targetState);
		}
	}

	public void StopQueue()
	{
		if (this.allQueue != null)
		{
			this.allQueue.EndTickQueueDelegateSystem();
		}
	}

	/// <summary>
	/// Runs the base mask close, then also closes the start and loading panels and hides the
	/// updating mask.
	/// </summary>
	private void CloseMaskPanel()
	{
		base.CloseMaskPanel();
		UIHelps.CloseOpenedUIPanel<StartGamePanel>();
		UIHelps.CloseOpenedUIPanel<LoadingPanel>();
		PanelTool.MaskUpdatingPanel(false);
	}

	/// <summary>
	/// Closes the start, login and server list panels and releases the LoginLogic handlers for both
	/// login panels.
	/// </summary>
	private void UnLoadStatedUIPanel()
	{
		UIHelps.CloseOpenedUIPanel<StartGamePanel>();
		UIHelps.CloseOpenedUIPanel<LoginPanel>();
		ServerListPanel.Close();
		Singleton<LoginLogic>.Instance.UnIntiLoginPanelInvolveFuncs();
		Singleton<LoginLogic>.Instance.UnIntiPlatformLoginPanelInvolveFuncs();
	}

	/// <summary>
	/// Returns true when a notice panel is already open or a notice message exists, even if opening
	/// the panel failed. It returns false only when there is no panel and the message is empty,
	/// which keeps the STARTGAME retry loop going.
	/// </summary>
	private bool AddNoticePanel()
	{
		StartGameNoticePanel startNoticePanel = UIManager.Instance.FindUISceneByType<StartGameNoticePanel>(false);
		if (startNoticePanel != null)
		{
			return true;
		}
		if (!string.IsNullOrEmpty(GameNoticeData.startGameNoticeMessage))
		{
			startNoticePanel = StartGameNoticePanel.Open(true);
			if (startNoticePanel != null)
			{
				startNoticePanel.ShowContent(GameNoticeData.startGameNoticeMessage);
			}
			else
			{
				GameLoginModule.LogWarningToFile("StartGameNoticePanel Load Failed, Plz Check resources[StartGameNoticePanel]");
			}
			return true;
		}
		return false;
	}

	private void DeleteStartGameAndNoticePanel()
	{
		UIHelps.CloseOpenedUIPanel<StartGamePanel>();
		UIHelps.CloseOpenedUIPanel<StartGameNoticePanel>();
	}

	private void ShowStartGamePanel()
	{
		StartBgPanel.Open();
		PanelTool.MaskUpdatingPanel(false);
		StartGamePanel.Open();
	}

	/// <summary>
	/// With clearData true the request is always sent; otherwise a cached message skips it, so
	/// retries stop once a notice has arrived.
	/// </summary>
	private void DownLoadLoginNotice(bool clearData = false)
	{
		if (!clearData && !string.IsNullOrEmpty(GameNoticeData.startGameNoticeMessage))
		{
			return;
		}
		PlatformInterface.ReqNotice("login");
	}

	/// <summary>
	/// All three log helpers write to the RunningLog file with a module prefix. The warning and
	/// error versions also show the message through LeveledMessageBox.
	/// </summary>
	private static void LogToFile(string msg)
	{
		ULogFile.sharedInstance.LogEx("RunningLog", string.Format("GameLoginModule. {0}", msg));
	}

	private static void LogWarningToFile(string msg)
	{
		ULogFile.sharedInstance.LogWarningEx("RunningLog", string.Format("GameLoginModule. {0}", msg));
		LeveledMessageBox.LogMessageBox(msg);
	}

	private static void LogErrorToFile(string msg)
	{
		ULogFile.sharedInstance.LogErrorEx("RunningLog", string.Format("GameLoginModule. {0}", msg));
		LeveledMessageBox.LogMessageBox(msg);
	}

	/// <summary>
	/// Parses the raw status and the comma-separated white key list, then applies the shared status
	/// rules; a null info is unavailable.
	/// </summary>
	public static bool TargetServerAvailable(GameLauncher.ServerListLauncher.LSInfo info, bool tips = true)
	{
		if (info == null)
		{
			return false;
		}
		TServerState status = LoginModuleEx.ParseState(info.status_original);
		List<string> whiteList = LoginModuleEx.ParseWhiteKey(info.white_key, new char[]
		                                                     {
			','
		});
		return GameLoginModule.TargetServerAvailable(status, whiteList, tips);
	}

	/// <summary>
	/// Uses the status and white list that a ServerInfo already holds in parsed form.
	/// </summary>
	public static bool TargetServerAvailable(ServerInfo info, bool tips = true)
	{
		if (info == null)
		{
			return false;
		}
		return GameLoginModule.TargetServerAvailable(info.status, info.white_key, tips);
	}

	/// <summary>
	/// Checks the current user id against the white list. close is never available, hide is
	/// available only to listed users, and debug and test are available to listed users, with an
	/// optional maintenance message for others. open is available to everyone, and any other state
	/// is unavailable.
	/// </summary>
	public static bool TargetServerAvailable(TServerState status, List<string> white_key, bool tips = true)
	{
		string userId = Singleton<LoginLogic>.Instance.loginInfo.userID;
		switch (status)
		{
		case TServerState.close:
			return false;
		case TServerState.hide:
			return white_key.Contains(userId);
		case TServerState.debug:
		case TServerState.test:
			if (white_key.Contains(userId))
			{
				return true;
			}
			if (tips)
			{
				ButtonInformation btnInfo = new ButtonInformation();
				btnInfo.buttonName = TextManager.GetText_S(TextDef.C_4);
				btnInfo.buttonDelegate = delegate(GameObject _go)
				{
				};
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.login_serverAccessUnavailable_Maintenance), btnInfo, null, 0, MsgPriority.Low, true, true);
			}
			return false;
		case TServerState.open:
			return true;
		default:
			return false;
		}
	}
}
