/*
 * Client builds and tears down the per-session game modules; ClientProxy owns the single instance,
 * creates it on request and drives MainLoop from its Update. Create starts base modules (config,
 * VFX, animation clips) before the game managers, then sends the panel enter message. Destroy
 * undoes the two groups in reverse order. Reset reloads config, clears the copied database and
 * re-sends the panel quit and enter messages without recreating the managers.
 */
using Common;
using DayNightSwitch;
using Network;

public class Client
{
	public enum GameLogicEnum
	{
		Normal,
		LocalToCross,
		CrossToLogin
	}

	private enum QuitGameFunc
	{
		QuitWithOrgin,
		QuitWithPlatformInterface
	}

	public static GameLogicEnum gameLogicEnum;

	/// <summary>
	/// Does nothing until ClientProxy.Awake has set sharedInstance; after that, repeated calls
	/// reuse the existing client.
	/// </summary>
	public static void CreateClient()
	{
		if (!(ClientProxy.sharedInstance == null))
		{
			ClientProxy.sharedInstance.CreateClient();
		}
	}

	public void Create()
	{
		_CreateBaseModules();
		_CreateBaseGameModules();
		Singleton<PanelLogicManager>.Instance.EnterGameCreateMsg();
	}

	public void Destroy()
	{
		_DestroyBaseGameModules();
		_DestroyBaseModules();
	}

	private static void _ResetGameModules()
	{
		Singleton<PanelLogicManager>.Instance.QuitGameDestoryMsg();
		Singleton<PanelLogicManager>.Instance.EnterGameCreateMsg();
	}

	private static void _ReloadDatabase()
	{
		Database.Copy.ClearData();
	}

	/// <summary>
	/// Marks the next entry as a first entry, reloads texture config, clears Database.Copy, then
	/// cycles the panel messages so the panels are rebuilt against the cleared data.
	/// </summary>
	public void Reset()
	{
		WorldState.firstEnterGame = true;
		_LoadGlobalConfig();
		_ReloadDatabase();
		_ResetGameModules();
		UnityUtils.RequireComponent<NotifyInteraction>(Root.node);
	}

	private static void _LoadGlobalConfig()
	{
		TextureLoader.InitImageConfigInfo();
	}

	private static void _CreateBaseModules()
	{
		_LoadGlobalConfig();
		UniSingleton<UGameConfig>.Create();
		Singleton<PelroTo.VFXManager>.Create();
		Singleton<Res.AnimationClipManager>.Create();
	}

	private static void _DestroyBaseModules()
	{
		Singleton<PelroTo.VFXManager>.Destroy();
		Singleton<Res.AnimationClipManager>.Destroy();
		UniSingleton<UGameConfig>.Destroy();
	}

	private static void _CreateBaseGameModules()
	{
		Singleton<DayNightSwitch.DayNightManager>.Create();
		Singleton<Daily.DailyManager>.Instance.InitDailyInfo();
		Singleton<EquipRefiningManager>.Reset();
		Singleton<Common.VipManager>.Create();
		Singleton<AchievementManager>.Create();
		Singleton<DialogueManager>.Create();
		Singleton<GuideSys.GuideSysManager>.Create();
		Singleton<HUDSys.HUDManager>.Create();
		// Runs after the managers are created, so the cached global setup rows are in place before
		// the game uses them.
		Database.Cfgglobalsetup.CacheAll();
		UnityUtils.RequireComponent<NotifyInteraction>(Root.node);
	}

	private static void _DestroyBaseGameModules()
	{
		Singleton<AchievementManager>.Destroy();
		Singleton<Common.VipManager>.Destroy();
		Singleton<DayNightSwitch.DayNightManager>.Destroy();
		Singleton<DialogueManager>.Destroy();
		Singleton<GuideSys.GuideSysManager>.Destroy();
		Singleton<HUDSys.HUDManager>.Destroy();
	}

	/// <summary>
	/// Called once per frame by ClientProxy.Update, but only while a client exists.
	/// </summary>
	public void MainLoop()
	{
		float deltaTime = UnityEngine.Time.deltaTime;
		Networker.sharedInstance.Update(deltaTime);
		Singleton<PelroTo.VFXManager>.Instance.Update(deltaTime);
	}
}
