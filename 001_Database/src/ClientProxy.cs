/*
 * ClientProxy is the scene-level MonoBehaviour that boots the engine-wide systems in Awake, ticks
 * them every frame in Update and destroys them in OnDestroy. It keeps itself in the static
 * sharedInstance, which Client.CreateClient uses to build the single Client. Application pause and
 * resume are timed with a stopwatch so that the current game state learns how long the app was
 * away, and the login heartbeat is stopped and restarted around that gap.
 */
using System;
using System.Diagnostics;
using Common;
using Common.GameManager;
using DayNightSwitch;
using Goods;
using PelnoTra;
using Network;
using UI;
using UnityEngine;

public class ClientProxy : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; null until then, so callers such as Client.CreateClient check it first.
	/// </summary>
	public static ClientProxy sharedInstance = null;

	/// <summary>
	/// Created lazily by CreateClient and released at the end of OnDestroy.
	/// </summary>
	private Client m_client;

	/// <summary>
	/// Static so one pause measurement is kept across the pause and resume callbacks.
	/// </summary>
	private static Stopwatch _PauseTimeWatch;

	public static int normalMaxTargetFrame = 50;

	public static int powingSavingMaxTargetFrame = 30;

	/// <summary>
	/// Everything runs inside one try block: if any step throws, the remaining steps are skipped
	/// and the exception is only logged, so later subsystems stay uninitialized.
	/// </summary>
	private void Awake()
	{
		try
		{
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Application.runInBackground = true;
			// The seed is the current second of the clock, so it is a value from 0 to 59.
			UnityEngine.Random.InitState(DateTime.Now.Second);
			base.transform.parent = Root.root;
			base.gameObject.name = "[ClientProxy]";
			// Assigned before the subsystems start, so any of them that reach
			// ClientProxy.sharedInstance during setup find this instance.
			sharedInstance = this;
			// The UIPanel on the root is hidden in the inspector and disabled right after it is
			// obtained.
			UIPanel uIPanel = UnityUtils.RequireComponent<UIPanel>(Root.root.gameObject);
			uIPanel.hideFlags |= HideFlags.HideInInspector;
			uIPanel.enabled = false;
			Singleton<GameObjectPool>.Create();
			UnityThreadHelper.EnsureHelper();
			UniSound.UniSoundBufferEx.Initialize();
			SoundSystem.Instance.Initialize();
			GameTime.Startup();
			PowerSaver.Create();
			MemoryInfoPlugin.Create();
			BackgroundRunner.Create();
			ModelPathMan.Create();
			// The Lua state the scenes' scripts run in (Scene.RunScript).
			UniLuax.LuaTasker.Initialize();
			Networker.sharedInstance.Initialize();
			GameSceneManager.sharedInstance.Initialize();
			ExMethodForCinema.Initialize();
			// Routes sound requests from the UI signal to NGUIEventListener through PlaySound.
			Game.Sig.UI.slot_PlaySound += PlaySound;
		}
		catch (Exception ex)
		{
			ULogFile.sharedInstance.LogError(ex.ToString());
		}
	}

	private void PlaySound(string sound)
	{
		NGUIEventListener.PlaySound(sound);
	}

	private void OnDestory()
	{
		Game.Sig.UI.slot_PlaySound -= PlaySound;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Per-frame order: the client's network and VFX first, then scenes, effect UI, game time,
	/// crash reporting, power saving, log upload, memory sampling and GC checks, FPS, and finally
	/// team, friends and the optional answer manager.
	/// </summary>
	private void Update()
	{
		if (m_client != null)
		{
			m_client.MainLoop();
		}
		GameSceneManager.sharedInstance.Update(Time.deltaTime);
		ShowEffectUIController.Instance.Update(Time.time);
		GameTime.Tick();
		CrashReporter.Update(Time.deltaTime);
		PowerSaver.Tick();
		LogUploader.Tick();
		MemoryUtils.Tick(Time.deltaTime);
		// Runs after MemoryUtils.Tick in the same frame, so its checks see the memory level
		// sampled this frame.
		GCUtils.Tick(Time.deltaTime);
		FPSCounter.Update();
		Singleton<TeamManager>.Instance.Update();
		Singleton<FriendsManager>.Instance.Update(Time.deltaTime);
		// This manager is ticked only when its instance is not null.
		if (Singleton<PeopleAnswerManager>.Instance != null)
		{
			Singleton<PeopleAnswerManager>.Instance.Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// Tears down the UI and game manager singletons first, then the client's own modules, and
	/// leaves SingletonReg.DumpLeak last so it sees only the singletons left behind.
	/// </summary>
	private void OnDestroy()
	{
		MemoryInfoPlugin.Destroy();
		PowerSaver.Destroy();
		LogUploader.Destroy();
		BackgroundRunner.Destroy();
		Singleton<BackpackInfoManager>.Destroy();
		UIManager.Destroy();
		UIMask.Destroy();
		Singleton<SinglePanelMgr>.Destroy();
		Singleton<LoginLogic>.Destroy();
		Singleton<LocalVersion>.Destroy();
		Singleton<CharacterAttributePLogic>.Destroy();
		Singleton<SkillPanelLogic>.Destroy();
		Singleton<MailPanelLogic>.Destroy();
		Singleton<GuidePanelLogic>.Destroy();
		Singleton<CountDownPanelLogic>.Destroy();
		Singleton<LuckyCoinLogic>.Destroy();
		Singleton<PersonalityPanelLogic>.Destroy();
		Singleton<KingWarWorldPanelLogic>.Destroy();
		Singleton<GuardSkyCityPanelLogic>.Destroy();
		Singleton<PartnerPanelLogic>.Destroy();
		Singleton<FixedEquipExchangeLogic>.Destroy();
		Singleton<PetRoundBattleResultLogic>.Destroy();
		Singleton<DarkLandLogic>.Destroy();
		Singleton<DeadLostLogic>.Destroy();
		Singleton<WingPanelLogic>.Destroy();
		Singleton<PanelLogicManager>.Destroy();
		Singleton<UICommon.BaseTips>.Destroy();
		Singleton<ItemDropEffect>.Destroy();
		Singleton<EquipUpStarManager>.Destroy();
		Singleton<EquipResolveManager>.Destroy();
		Singleton<LookInfoRPAttribute>.Destroy();
		Singleton<Guild.GuildManager>.Destroy();
		Singleton<Shop.ShopManager>.Destroy();
		Singleton<Fashion.FashionManager>.Destroy();
		Singleton<SkillManager>.Destroy();
		Singleton<GameSettingData>.Destroy();
		Singleton<Locale.TextManager>.Destroy();
		Singleton<NPCShop>.Destroy();
		Singleton<DayNightSwitch.DayNightManager>.Destroy();
		Singleton<GameLauncher>.Destroy();
		Singleton<GameNoticeData>.Destroy();
		Singleton<MessageBoxManager>.Destroy();
		Singleton<FriendsManager>.Destroy();
		Singleton<Friends.RoleHeadPicManager>.Destroy();
		Singleton<TeamManager>.Destroy();
		Singleton<RedEnvelopeManager>.Destroy();
		Singleton<BossCreateShowManager>.Destroy();
		Singleton<Daily.DailyManager>.Destroy();
		Singleton<CommonTools.UIBtnEffectTool>.Destroy();
		Singleton<EquipRefiningManager>.Destroy();
		Singleton<MountAndPet.MAndPManager>.Destroy();
		Singleton<MountAndPet.PetActivityManager>.Destroy();
		Singleton<TransformManager>.Destroy();
		Singleton<WorldMapInfoReader>.Destroy();
		Singleton<UICommon.BaseButton>.Destroy();
		Singleton<WeaponImproveManager>.Destroy();
		Singleton<PetRoundBattlePanelManager>.Destroy();
		Singleton<ArenaPanelManager>.Destroy();
		Singleton<DailyActiveManager>.Destroy();
		Singleton<CrossServerArenaManager>.Destroy();
		Singleton<ResourceMakeManager>.Destroy();
		Singleton<Rune.RuneManager>.Destroy();
		Singleton<DisorderedWorldManager>.Destroy();
		Singleton<BikeRaceManager>.Destroy();
		Singleton<BattleRoyaleManager>.Destroy();
		Singleton<LuckyWheelManager>.Destroy();
		Singleton<WeaponMaterialManager>.Destroy();
		Singleton<EquipRecastManager>.Destroy();
		Singleton<NewMarriageManager>.Destroy();
		Singleton<CopyManager>.Destroy();
		Singleton<TaskManager>.Destroy();
		Singleton<TransferManager>.Destroy();
		Singleton<RedPointManager>.Destroy();
		Singleton<DateUndergroundManager>.Destroy();
		Singleton<MaterialCopyManager>.Destroy();
		Singleton<TreasurehouseManager>.Destroy();
		Singleton<SimpleNetDelay>.Destroy();
		Singleton<CinemaManager>.Destroy();
		Singleton<Welfare.WelfareManager>.Destroy();
		Singleton<Selrifen.Update.Manager.UpdateManager>.Destroy();
		Singleton<SpecificEvent>.Destroy();
		Singleton<NewTeamManager>.Destroy();
		Singleton<ChatManager>.Destroy();
		Singleton<VoiceManager>.Destroy();
		Singleton<KingWarWorldPanelLogic>.Destroy();
		Singleton<ThirtyDaysLandingManager>.Destroy();
		Singleton<InlayGemManager>.Destroy();
		Singleton<YMTalkManager>.Destroy();
		Singleton<BussyManager>.Destroy();
		Singleton<CheckOtherManager>.Destroy();
		Singleton<PeopleAnswerManager>.Destroy();
		Singleton<HomeManager>.Destroy();
		Singleton<GameObjectPool>.Destroy();
		Singleton<WarningField.WarningFiledManager>.Destroy();
		Singleton<Closet.Model.ClosetManager>.Destroy();
		Singleton<MonsterHandbook.Model.MonsterHandbookMgr>.Destroy();
		Singleton<LifeSkillManager>.Destroy();
		Singleton<OperationActivity.OperationActivityManager>.Destroy();
		Singleton<EquipSmeltManager>.Destroy();
		Singleton<Guild.GuildBossManganer>.Destroy();
		Singleton<Furniture.FurnitureDataManager>.Destroy();
		Singleton<FloatingStoneManager>.Destroy();
		Singleton<DiscountManager>.Destroy();
		Singleton<CollectFontManager>.Destroy();
		if (m_client != null)
		{
			m_client.Destroy();
			m_client = null;
		}
		SingletonReg.DumpLeak();
	}

	/// <summary>
	/// Shuts down the scene manager, networking and the database config manager when the
	/// application quits.
	/// </summary>
	private void OnApplicationQuit()
	{
		GameSceneManager.sharedInstance.Uninitialize();
		Networker.sharedInstance.Uninitialize();
		Database.ConfigManager.GetInstance().Uninitialize();
	}

	/// <summary>
	/// The client is built once; later calls only force a garbage collection.
	/// </summary>
	public void CreateClient()
	{
		if (m_client == null)
		{
			m_client = new Client();
			m_client.Create();
		}
		GC.Collect();
	}

	/// <summary>
	/// These string-argument handlers forward platform lifecycle events to BackgroundRunner;
	/// nothing in this class calls them.
	/// </summary>
	private void OnHeartbeat(string param)
	{
		BackgroundRunner.OnHeartbeat(param);
	}

	private void OnAppResignActive(string param)
	{
		BackgroundRunner.OnAppResignActive(param);
	}

	private void OnAppBecomeActive(string param)
	{
		BackgroundRunner.OnAppBecomeActive(param);
	}

	private void OnReceiveMemoryWarning(string param)
	{
		BackgroundRunner.OnReceiveMemoryWarning(param);
	}

	/// <summary>
	/// Pausing starts the stopwatch and stops the heartbeat; resuming measures the gap and restarts
	/// the heartbeat.
	/// </summary>
	private void OnApplicationPause(bool status)
	{
		UnityEngine.Debug.Log(string.Format("OnApplicationPause: status = {0}, Time = {1}", status, DateTime.Now.ToString()));
		Heartbeater.ChangeApplicationPause(status);
		if (status)
		{
			_PauseTimeWatch = Stopwatch.StartNew();
			LoginLogic.StopHeartBeater();
			return;
		}
		// A resume with no recorded pause starts a fresh stopwatch here, so the reported gap is
		// close to zero.
		if (_PauseTimeWatch == null)
		{
			_PauseTimeWatch = Stopwatch.StartNew();
		}
		_PauseTimeWatch.Stop();
		ULogFile.sharedInstance.Log("ResetDynamicFonts");
		// Dynamic font textures are rebuilt on every resume, before the resume time is passed on.
		UILabel.ResetDynamicFonts();
		TimeSpan elapsed = _PauseTimeWatch.Elapsed;
		// Converts milliseconds to seconds, for example 12,500 ms becomes 12.5.
		double pausedSeconds = elapsed.TotalMilliseconds / 1000.0;
		UnityEngine.Debug.Log(string.Format("Application resume delta time: {0}", pausedSeconds));
		// The resume time reaches the current scene's state only if every link exists and the
		// state is a GameStateBase; otherwise it is skipped and only the heartbeat restarts.
		if (GameSceneManager.sharedInstanceUnsafe != null)
		{
			IGameScene currentTickScene = GameSceneManager.sharedInstanceUnsafe.GetCurrentTickScene();
			if (currentTickScene != null)
			{
				IGameState currentState = currentTickScene.GetCurrentState();
				if (currentState != null)
				{
					GameStateBase gameStateBase = currentState as GameStateBase;
					if (gameStateBase != null)
					{
						ULogFile.sharedInstance.Log("OnAppResume call");
						gameStateBase.OnAppResume((float)pausedSeconds);
					}
				}
			}
		}
		LoginLogic.ReStartHeartBeater();
	}
}
