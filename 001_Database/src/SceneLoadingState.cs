/*
 * Moves the game into a map. SceneLoadingState.Enter pauses network handling and the heartbeat,
 * clears caches and UI, shows the loading panel and requests the scene bundle; the bundle callback
 * then starts the LoadWorldAsync coroutine on the shared Common.Root.coro host. That coroutine
 * loads the Unity scene and the map data over many frames, raises the panel's progress, waits on
 * static light-map flags, may play an entry camera animation, and may switch to the World state;
 * its finally block always resumes networking and re-enables the camera. Static fields (loading
 * phase, lastMapId, first-visit info) let static entry points such as StopStep and
 * ChangeStateFromLoadingToWorld act on the load in progress. SelectPlayerState shows role
 * selection and, when polled, moves to login, character creation or SceneLoading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using BrameroResources;

using Common;
using Common.GameManager;
using DayNightSwitch;
using Selrifen.Code.Logic;
using PelnoTra;
using Network;
using Network.Messages;
using Res;
using UniSound;
using PelroTo;

//场景加载状态
public class SceneLoadingState : GameStateBase
{
    //state
    enum LoadingState
    {
        /// <summary>
        /// DEFAULT means no load is running; Leave and StopStep both return the phase to it.
        /// </summary>
        DEFAULT = -1,
        PreLoading = 0,
        Loading = 1 ,

        EndLoading = 2
    }

    /// <summary>
    /// Id of the map that was being entered at the last Leave; -1 means no map has been loaded
    /// since SelectPlayerState.Enter reset it. Enter and Leave compare it with the new map id to
    /// pick a tracking mark.
    /// </summary>
    public static int lastMapId = -1;

    /// <summary>
    /// CheckLightMapLoadingDone needs both flags to be true; every light-map wait in LoadWorldAsync
    /// polls them.
    /// </summary>
    static bool m_lightLoadDone = false;
    static bool m_probsLoadDone = false;
    private const float m_changeDeltaTime = 15f; //切换话题的时间间隔
    /// <summary>
    /// One budget covers every light-map wait loop in a single load, because the counter is created
    /// once and each loop keeps lowering it. The combined wait is therefore about 3 seconds at
    /// most, not 3 seconds per loop.
    /// </summary>
    private const float m_lightMapLoadingLimitTime = 3; //等待灯光贴图加载的时间限制，超出不等了。
    private LoadingPanel m_loadingPanel;
    LoadingArgs m_loadingArgs;

    /// <summary>
    /// Static, so first-visit data set through SetfirstTimeToMap before this state is entered is
    /// still there when LoadWorldAsync reads it.
    /// </summary>
    static FirstTimeToMap m_firstTimeToMapInfo = new FirstTimeToMap();

    //场景
    PelnoTra.Scene m_scene;
    public PelnoTra.Scene scene
    {
        get
        {
            return m_scene;
        }
    }
    //状态
    static LoadingState m_loadingState = LoadingState.DEFAULT;
    /// <summary>
    /// StopStep clears this flag and Enter sets it again; the bundle callback checks it so a bundle
    /// that arrives after a stop does not start LoadWorldAsync.
    /// </summary>
    static bool m_loadingCtrl = true;

    /// <summary>
    /// Set just before CinemaManager.EnterScene; CameraAnimationEnd clears it, which ends the
    /// coroutine's polling loop.
    /// </summary>
    bool m_inCameraAnimation;
    /// <summary>
    /// Set by the bundle callback (null in BUNDLELOAD mode); once the scene is loaded it is
    /// unloaded with Unload(false), which keeps the objects already loaded.
    /// </summary>
    public AssetBundle currSceneBundle;

    public SceneLoadingState(Common.GameManager.IGameScene mgr)
        : base(mgr, GameStateId.SceneLoading)
    {
    }

    /// <summary>
    /// The camera is disabled and network messages and the heartbeat are stopped before the old
    /// scene is torn down. LoadWorldAsync's finally block restores all three, and Leave resumes
    /// message handling as well.
    /// </summary>
    public override void Enter(StateCue cue)
    {
        if(CameraControl.Instance != null && CameraControl.Instance.mainCamera != null)
        {
            CameraControl.Instance.mainCamera.enabled = false;
        }

        Heartbeater.Clear();
        StartBgPanel.Close();

        object args = cue.stateEnterArg;
        m_loadingArgs = args as LoadingArgs;
        // With no LoadingArgs there is no map to load, so the state pops itself at once.
        if (m_loadingArgs == null)
        {
            //Exit the state.
            gameScene.PopState(this);
            return;
        }

        if (PelnoTra.LPersistentData.backboard != null)
        {
            PelnoTra.LPersistentData.backboard.TerminateLockedPos();
        }

        LoginLogic.StopHandleNetMsg();
        LoginLogic.StopHeartBeater();

        //设置加载优先级
        Application.backgroundLoadingPriority = ThreadPriority.High;

        m_loadingCtrl = true;
        m_loadingState = LoadingState.PreLoading;

        //清理
        VFXManager.Instance.Sweep();                                    //清理特效
        PelroTo.GameAssetsLoader.Sweep(false);                          //清空老的prefab
        UniSoundBufferEx.SetGCEnabled(true);                            //打开声音GC
        SoundBank.CheckAndUnloadBufferClip();
        TextureLoader.Sweep();
        Res.AnimationClipManager.Instance.Clear();
        //UI

        LoadUI();

        // In BUNDLELOAD mode the callback runs synchronously, and StartCoroutine runs
        // LoadWorldAsync up to its first yield. The Loading phase and the 0.2 progress step can
        // therefore already be set before the panels below are closed.
        LoadScene();

        
        // set maincity mainui control camera status.
        MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null && mainPanel.m_controlInput != null)
        {
            mainPanel.m_controlInput.OnFirstDrop();
        }

        // Panels whose type names are listed stay open and every other scene panel is closed.
        // LoadingPanel is listed so the progress bar stays visible.
        List<string> needShow = new List<string>();
        needShow.Add("MainPanel");
        needShow.Add(typeof(GuideSys.GuideSysPanel).Name);
        needShow.Add(typeof(HUDSys.HUDPanel).Name);
        needShow.Add(typeof(LoadingPanel).Name);
        needShow.Add(typeof(TaskSys.TaskTipsPanel).Name);
        needShow.Add(typeof(ForceChangePanel).Name);
        needShow.Add(typeof(TeamFasterPanel).Name);
        needShow.Add(typeof(CopyHintPanel).Name);
        UIManager.Instance.CloseAllSceneButTypeOf(needShow);

        // lastMapId is -1 only on the first load after role selection, so mark 20 fires once per
        // selection; Leave logs 21 in the same case.
        if (lastMapId == -1)
        {
            PlatformInterface.LogMark(20);
        }

        if (m_loadingArgs == null)
        {
            return;
        }
        // tutorial start enter map
        if (LPersistentData.localPlayer != null)
        {
            LocalPlayer localPlayer = LPersistentData.localPlayer;
            if (localPlayer != null)
            {
                if (localPlayer.props != null)
                {
                    // Above level 15 Enter returns here; loading has already started, so only the
                    // transition marks below are skipped.
                    if (localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level) > 15) //超过15级的玩家不用统计
                    {
                        return;
                    }
                }
            }
        }
        // 15 - > 305
        if (lastMapId == 2 && m_loadingArgs.mapSetting.id == 305)
        {
            PlatformInterface.LogMark(500);
        }
        else if (lastMapId == 305 && m_loadingArgs.mapSetting.id == 10) // 305 - > 10
        {
            PlatformInterface.LogMark(502);
        }
        else if (lastMapId == 10 && m_loadingArgs.mapSetting.id == 1500) //  10 -> 1500
        {
            PlatformInterface.LogMark(504);
        }
        else if (lastMapId == 1500 && m_loadingArgs.mapSetting.id == 10)     //  1500-> 10
        {
            PlatformInterface.LogMark(506);
        }
        else if (lastMapId == 10 && m_loadingArgs.mapSetting.id == 6)   //  10 -> 6
        {
            PlatformInterface.LogMark(508);
        }
        else if (lastMapId == 6 && m_loadingArgs.mapSetting.id == 3)      //  6-> 3
        {
            PlatformInterface.LogMark(510);
        }
    }

    /// <summary>
    /// Logout cleanup runs only when the next state is Login or Default and the cue also carries a
    /// current state.
    /// </summary>
    public override void Leave(StateCue cue)
    {
        m_loadingState = LoadingState.DEFAULT;
        
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        if (cue.nextState != null)
        {
            GameStateBase gameStateBase = cue.nextState as GameStateBase;
            if (gameStateBase != null && cue.state != null)
            {
                if (gameStateBase.GetStateId() == GameStateId.Login || gameStateBase.GetStateId() == GameStateId.Default)
                {
                    OnLogout();
                }
            }
        }

        // Message handling is resumed here whatever way the load ended.
        LoginLogic.ReHandleNetMsg();
        
        if (lastMapId == -1)
        {
            PlatformInterface.LogMark(21);
        }

        if (m_loadingArgs == null)
        {
            return;
        }
        // tutorial leave map
        if (LPersistentData.localPlayer != null)
        {
            LocalPlayer localPlayer = LPersistentData.localPlayer;
            if (localPlayer != null)
            {
                if (localPlayer.props != null)
                {
                    // For players above level 15 this return also skips the lastMapId update and
                    // the clearing of m_loadingArgs at the end of Leave.
                    if (localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Level) > 15) //超过15级的玩家不用统计
                    {
                        return;
                    }
                }
            }
        }

        // 15 - > 305
        if (lastMapId == 2 && m_loadingArgs.mapSetting.id == 305)
        {
            PlatformInterface.LogMark(501);
        }
        else if (lastMapId == 305 && m_loadingArgs.mapSetting.id == 10) // 305 - > 10
        {
            PlatformInterface.LogMark(503);
        }
        else if (lastMapId == 10 && m_loadingArgs.mapSetting.id == 1500) //  10 -> 1500
        {
            PlatformInterface.LogMark(505);
        }
        else if (lastMapId == 1500 && m_loadingArgs.mapSetting.id == 10)	 //  1500-> 10
        {
            PlatformInterface.LogMark(507);
        }
        else if (lastMapId == 10 && m_loadingArgs.mapSetting.id == 6)	//  10 -> 6
        {
            PlatformInterface.LogMark(509);
        }
        else if (lastMapId == 6 && m_loadingArgs.mapSetting.id == 3)      //  6-> 3
        {
            PlatformInterface.LogMark(511);
        }
        // The map just entered becomes the "from" map for the next Enter/Leave comparison.
        lastMapId = m_loadingArgs.mapSetting.id;
        m_loadingArgs = null;
    }

    /// <summary>
    /// Loading is driven by the coroutine and callbacks, not by per-frame updates.
    /// </summary>
    public override bool OnUpdate(float deltaTime)
    {
        return true;
    }

    /// <summary>
    /// Stops background music, closes every panel except those SelectMaskPanel returns, emits the
    /// exit-game signal, and then releases scene and asset data.
    /// </summary>
    void OnLogout()
    {
        //歌舞界面不隐藏
        SoundSystem.Instance.Stop(ChannelPlayType.BgMusic);

        UIManager.Instance.CloseAllSceneButTypeOf(LoginLogic.SelectMaskPanel());

        Game.Sig.scene.emit_ExitGame();

        //执行释放
        ReleaseData();
    }

    /// <summary>
    /// Builds one callback and either calls it at once with a null bundle (BUNDLELOAD mode) or
    /// passes it to ResManager. For a level name X the bundle path is "scenes/output/X", requested
    /// at scene priority.
    /// </summary>
    void LoadScene()
    {
        if (m_loadingArgs != null)
        {
            // The args are captured locally, so the callback still has the map settings if
            // m_loadingArgs is cleared before the bundle arrives.
            LoadingArgs args = m_loadingArgs;

            //load scene bundle
            var loadedCB = new System.Action<UnityEngine.Object, string, object[]>((obj, path, arr) =>
            {
                currSceneBundle = obj as AssetBundle;

                if (!m_loadingCtrl)
                    return;

                Common.Root.coro.StartCoroutine(LoadWorldAsync(args.mapSetting.id,
                    args.mapSetting.name, args.mapSetting.GetLevelName(), 
                    args.mapSetting.GetPathGridSuffix(), args.mapSetting.GetMapInfoSuffix()));
            }
            );

            if (Global.LoadMode == GAMELOADMODE.BUNDLELOAD)
                loadedCB(null, "", null);
            else
                ResManager.Instance.LoadBundle("scenes/output/" + args.mapSetting.GetLevelName(),
                    loadedCB, (int)LOAD_PRIORITY.LP_SCENE);

            // Called in both load modes, straight after the scene bundle request.
            Selrifen.Code.Logic.UpdateSystem.Instance.DownloadNextSceneRes(m_loadingArgs.mapSetting.id);
        }
    }

    /// <summary>
    /// Reuses the shared loading panel and starts its progress at 10%; later steps go 0.2 up to
    /// 0.99 in LoadWorldAsync.
    /// </summary>
    void LoadUI()
    {
        m_loadingPanel = SinglePanelMgr.Instance.loadingPanel;
        if (m_loadingPanel != null)
        {
            m_loadingPanel.ShowProgressBar(true);
            m_loadingPanel.SetProgressInfoAutoMatically();
            m_loadingPanel.SetProgressStepToPercentage(0.1f);
        }
    }

    /// <summary>
    /// Work is split across frames with end-of-frame yields. changeMap is true only when a local
    /// player already exists and the game-server line is not changing; only then does this
    /// coroutine switch to World, and changeState records the switch so the finally block drops
    /// m_scene.
    /// </summary>
    IEnumerator LoadWorldAsync(int id, string name, string levelName, string pathSuffix, string mapInfoSuffix)
    {
        // Stays false until the finally block has sent the entered-map message.
        WorldState.m_isEnterdMap = false;
        bool changeMap = false;
        bool changeState = false;
        // One WaitForEndOfFrame instance is reused for every yield in this coroutine.
        WaitForEndOfFrame eof = new WaitForEndOfFrame();
        try
        {
            //载入场景
            m_loadingState = LoadingState.Loading;

            //Load the scene setting
            m_scene = new PelnoTra.Scene();

            if (m_loadingPanel != null)
            {
                m_loadingPanel.SetProgressStepToPercentage(0.2f);
            }
            yield return eof;

            ResourcesUtils.LoadOffScene();

            #region Unload MainUI Assets
            if (Launcher.mainSceneBundle != null)
            {
                // Unload(false) frees the bundle but keeps the objects already loaded from it.
                Launcher.mainSceneBundle.Unload(false);
            }
            Launcher.mainSceneBundle = null;
            #endregion

            //根据效果调整
            GameSettingData.Instance.ResetQualityLevel();

            yield return eof;

            SceneManager.LoadScene(levelName);

            if (m_loadingPanel != null)
            {
                m_loadingPanel.SetProgressStepToPercentage(0.3f);
            }
            // LoadLightMap marks light maps and probes as done at once, so each later wait loop
            // passes on its first check.
            LoadLightMap(id, levelName);
            float lightMapTimeLimit = m_lightMapLoadingLimitTime;

            yield return eof;
            
            GameObject sceneRoot = GameObject.Find("SceneRoot");
            // Static batching runs on the SceneRoot's SceneInfoCache, except for the level named
            // map409.
            if (sceneRoot != null)
            {
                if (levelName != "map409")
                {
                    SceneInfoCache sceneinfocache = sceneRoot.GetComponent<SceneInfoCache>();
                    if (sceneinfocache != null)
                    {
                        sceneinfocache.DoStaticBatching();
                    }
                }
            }

            if (currSceneBundle != null)
            {
                currSceneBundle.Unload(false);
                currSceneBundle = null;
            }


            DayNightManager.Instance.CurrMapName = levelName;

            if (m_loadingPanel != null)
            {
                m_loadingPanel.SetProgressStepToPercentage(0.4f);
            }

            yield return eof;
            
            // Loads the map data (path grid and map info by suffix) into the new PelnoTra.Scene.
            m_scene.Load(id,name,levelName,pathSuffix,mapInfoSuffix);

            yield return eof;

            // Disabled again after the scene load; the finally block turns it back on.
            if (CameraControl.Instance != null && CameraControl.Instance.mainCamera != null)
            {
                CameraControl.Instance.mainCamera.enabled = false;
            }

            var task = TaskSys.TaskUtil.Instance;

            yield return eof;

            var mainui = Game.GlobalUI.sharedInstance.Get<MainPanel>(Game.GlobalUI.GroupId.Default, 0);

            yield return eof;

            var hudui = HUDSys.HUDPanel.Instance();

            yield return eof;

			TaskSys.TaskTipsPanel.Open();

            yield return eof;

            ForceChangePanel.Open();

            yield return eof;

            if (m_loadingPanel != null)
            {
                m_loadingPanel.SetProgressStepToPercentage(0.5f);
            }

            // A local player already exists, so this is a map change: the player and pets are
            // placed at the args' x/z. When the game-server line is changing, the local player is
            // deleted and changeMap stays false.
            if (LocalPlayerRoot.player != null)
            {
                m_scene.ReloadPlayer(m_loadingArgs.x, m_loadingArgs.z);
                m_scene.ReLoadPets();
                if (Singleton<LoginLogic>.Instance.loginInfo.isChangeGSLine)
                {
                    changeMap = false;
                    Singleton<LoginLogic>.Instance.DeleteLocalPLayer(m_scene);
                }
                else
                {
                    changeMap = true;
                }
            }
            else
            {
                // First entry after login: SetFirstEnterScene removes itself from the signal, so
                // it runs only on the next EnterScene.
                Game.Sig.scene.slot_EnterScene += SetFirstEnterScene;
                yield return eof;
                Database.Copy.InitCopyConfig();
                Database.Cfgskill.CacheAll();
                //effectUI
                ShowEffectUIController.Instance.Init();
                Singleton<RedPointManager>.Instance.SetAllRedPointIsUpdate();
            }
            yield return eof;

            if (m_loadingPanel != null)
            {
                m_loadingPanel.SetProgressStepToPercentage(0.6f);
            }
            PelroTo.BaseScene.PreLoadCamera();

            // Config may be missing; the role direction is reset only when it is found.
            Database.Cfgmapsetting mapSetting = Database.Cfgmapsetting.Get(id);

            if (m_loadingPanel != null)
            {
                m_loadingPanel.SetProgressStepToPercentage(0.65f);
            }
            if (changeMap)
            {
                // Places the player at the waypoint named in LoadingArgs.
                m_scene.InitPlayerPose(m_loadingArgs.wayPointName);
            }
            if (mapSetting != null)
            {
                LocalPlayer lp = Common.CommonHelper.EntityHelps.GetLP();
                if (lp != null)
                {
                    lp.ResetDirection(mapSetting.role_direction);
                }
            }

            // First visit to this map: wait for light maps within the remaining budget, clear the
            // flag so it is used once, and report the visit to the server.
            if (m_firstTimeToMapInfo != null && m_firstTimeToMapInfo.firstTimeToMap)
            {
                //load light map
                while ((!CheckLightMapLoadingDone()) && lightMapTimeLimit > 0f)
                {
                    // Example: at 60 fps deltaTime is about 0.0167, so a full 3-second budget is
                    // about 180 frames, and whatever is left carries over to the next loop.
                    lightMapTimeLimit -= Time.deltaTime;
                    yield return eof;
                }

                m_firstTimeToMapInfo.firstTimeToMap = false;
                if (m_loadingPanel != null)
                {
                    m_loadingPanel.SetProgressStepToPercentage(0.7f);
                }

                //第一次到这个地图
                GameSettingData.Instance.SaveFirstEnterMapInfoToServer(id);
            }

            // The entry camera animation plays only when the map config names one and
            // CinemaManager is not on its first-enter path.
            if (mapSetting.animation > 0 && (!CinemaManager.Instance.IsFirstEnterMap))
            {
                while ((!CheckLightMapLoadingDone()) && lightMapTimeLimit > 0f)
                {
                    lightMapTimeLimit -= Time.deltaTime;
                    yield return eof;
                }
                if (m_loadingPanel != null)
                {
                    m_loadingPanel.SetProgressStepToPercentage(0.75f);
                }
                //等待一开始载入的状态都完成了，再播首次镜头动画，避免中间某些等待状态的处理。
                m_inCameraAnimation = true;

                // CameraAnimationEnd clears m_inCameraAnimation; the loop below holds the
                // coroutine until it does.
                CinemaManager.Instance.EnterScene(mapSetting.animation, CameraAnimationEnd);

                while (m_inCameraAnimation)
                {
                    yield return eof;
                }
            }

            CameraControl cameraControl = CameraControl.Instance;
            if (cameraControl != null)
            {
                cameraControl.SearchNotHitYaw();
            }

            if (m_loadingPanel != null)
            {
                // The panel is set to close when the world is entered, not here.
                m_loadingPanel.SetClosePanelByEnterWorld();
                m_loadingPanel.SetProgressStepToPercentage(0.80f);
            }

            yield return eof;
            // When changeMap is false, this coroutine does not switch states and m_scene is kept,
            // so ChangeToWorld (reached through ChangeStateFromLoadingToWorld) can hand it over
            // later.
            if (changeMap)
            {
                while ((!CheckLightMapLoadingDone()) && lightMapTimeLimit > 0f)
                {
                    lightMapTimeLimit -= Time.deltaTime;
                    yield return eof;
                }
                gameScene.ChangeToState<GameStateId>(GameStateId.World, m_scene, ReservedAction.CLEAR_HISTORY);
                changeState = true;
            }

			yield return eof;
            
            yield return eof;
        }
        
        finally
        {
            // Runs when the coroutine completes or throws, so networking and the heartbeat resume
            // even after a failed load.
            LoginLogic.ReHandleNetMsg();
            // 切地图
            LoginLogic.ReStartHeartBeater();

            // markToHackLocalPlayerMove is true only during one Networker.Update(0) that pumps
            // pending messages. The nested finally resets it even if Update throws.
            try
            {
                m_scene.markToHackLocalPlayerMove = true;
                Networker.Instance.Update(0);
            }
            finally
            {
                m_scene.markToHackLocalPlayerMove = false;

                // After the switch the World state holds the scene, so this state drops its
                // reference; otherwise it is kept for ChangeToWorld.
                if (changeState)
                    m_scene = null;
            }
            
            m_loadingState = LoadingState.EndLoading;
            if (m_loadingPanel != null)
            {
                m_loadingPanel.SetProgressStepToPercentage(0.99f);
            }

            Database.Cfgmapsetting mapSetting = Database.Cfgmapsetting.Get(id);
            //Send loading complete.
            Network.Messages.U2GS_EnteredMap finishedloading = new Network.Messages.U2GS_EnteredMap();
           
            // The entered-map message is sent with no fields set, after the message pump above.
            Networker.Instance.SendMessage(finishedloading);

            WorldState.m_isEnterdMap = true;

            if (mapSetting != null)
            {
                // The PK warning is shown only on Open or Arena maps whose PK flag is Mix or PK;
                // it goes both to chat and to a low-priority system prompt.
                if (mapSetting.type == (int)PelnoTra.MapType.Open ||
                    mapSetting.type == (int)PelnoTra.MapType.Arena)
                {
                    if (mapSetting.pkflag == (int)PelnoTra.MapFlowPKMode.Mix ||
                        mapSetting.pkflag == (int)PelnoTra.MapFlowPKMode.PK)
                    {
                        ChatManager.Instance.SystemMsg(Locale.TextManager.GetText_S(Locale.TextDef.mapPKwarn));
                        //切换地图提示
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.mapPKwarn),
                            null, null, 0, MsgPriority.Low, true, true);
                    }
                }
            }
            // Re-enables the camera that Enter and LoadWorldAsync disabled.
            if (CameraControl.Instance != null && CameraControl.Instance.mainCamera != null)
            {
                CameraControl.Instance.mainCamera.enabled = true;
            }
        }

        yield break;
    }

    /// <summary>
    /// Always ends the coroutine's animation wait. The panel closes here only for a player
    /// animation and when the panel exists, passing map id 0 if no scene is held.
    /// </summary>
    void CameraAnimationEnd(bool isPlayerAnimation)
    {
        m_inCameraAnimation = false;

        if (m_loadingPanel != null & isPlayerAnimation)
        {
            m_loadingPanel.ClosePanelByEnterScene(m_scene == null ? 0 : m_scene.mapId);
        }
    }

    /// <summary>
    /// The order is: clear panel data, destroy the local player, uninitialise panels, unload the
    /// scene, sweep effects and prefabs, trim their pools, unload unused Unity assets, then clear
    /// the NGUI cache. Any exception is logged to the console and to RunningLog and is not
    /// rethrown, so logout goes on.
    /// </summary>
    void ReleaseData()
    {
        try
        {
            //reset data in player2
            PanelLogicManager.Instance.BackToLoginClearData();
            LocalPlayerRoot.Destroy();
            PanelLogicManager.Instance.Uninitialize();

            if (m_scene != null)
            {
                m_scene.Unload();
                m_scene = null;
            }

            VFXManager.Instance.Sweep();
            GameAssetsLoader.Sweep();
            VFXManager.Instance.TrimUnusedPrefabPools();
            GameAssetsLoader.TrimUnusedPrefabPools();
            Resources.UnloadUnusedAssets();
            
            NGUIMonoBehaviour.ClearCache();
        }
        catch (Exception e)
        {
            Debug.LogError("ReleaseData FAILED:" + e);
            ULogFile.sharedInstance.LogWarningEx("RunningLog", "ReleaseData FAILED : " + e.ToString());
        }
    }

    public static bool CheckLightMapLoadingDone()
    {
        return m_lightLoadDone && m_probsLoadDone;
    }

    /// <summary>
    /// Polls each frame until both flags are set, then applies the textures with the first probe
    /// entry, or with null when the list is empty.
    /// </summary>
    private IEnumerator WaitForLightAndProbs(List<Texture2D> tex, List<LightProbes> c)
    {
        while (!CheckLightMapLoadingDone())
        {
            yield return new WaitForEndOfFrame();
        }
        LightProbes ligtProbs = null;

        if (c!= null && c.Count >0)
        {
            ligtProbs = c[0];
        }

        PelnoTra.Scene.ApplyLightMap(tex, ligtProbs);
    }

    /// <summary>
    /// Ignores its arguments and sets both flags to done at once.
    /// </summary>
    void LoadLightMap(int id,string name)
    {
        m_lightLoadDone = true;
        m_probsLoadDone = true;
    }

    void LoadLightMap_bak(int id, string name)
    {
        // The flags are cleared first; the loop below sets them again.
        m_lightLoadDone = false;
        m_probsLoadDone = false;
        DayNightSwitch.DayNightManager.Instance.OnEnterScenePre(id);
        bool checkDay = DayNightSwitch.DayNightManager.Instance.IsDay(0);
        DayNightSwitch.DayNightManager.Instance.IsDuringDay = checkDay;

        int st = 0;
        List<string> tPathListDay = null;
        string lightProbsPath = string.Empty; string lightProbsParams = string.Empty;
        List<string> tPathList = null;
        List<Texture2D> lightmaps = null;
        List<LightProbes> lightProbes = null;
        // Each pass looks for the current time of day's light maps. If none exist it flips
        // day/night and tries again, and after a second empty pass it marks everything done and
        // returns without starting the wait. Example: day has none, so st=1 and it flips; night
        // has none, so st=2 and it returns.
        while(true)
        {
            st++;

            Common.ULogFile.sharedInstance.Log("find SceneRoot/sky");
            DayNightSwitch.DayNightManager.Instance.SetSkyBox(checkDay);

            tPathList = new List<string>(4);

            string lightProbsPath1 = string.Empty;
            string lightProbsParams1 = string.Empty;
            if (checkDay)
            {
                for (int i = 0; i < 4; i++)
                {

                    // Indexes 0 to 3 are tried, each in two letter casings. A missing index is
                    // logged and skipped, so the list can hold fewer than four paths.
                    string path1 = string.Format("LightMaps/{0}/LightmapFar-{1}", name, i);
                    string path2 = string.Format("LightMaps/{0}/lightmapFar-{1}", name, i);
                    if (ResourcesUtils.ExistAsset(path1, AssetsUtils.m_extExr)) //启动资源同名字，不区分大小写 
                    {
                        tPathList.Add(path1);
                    }
                    else if (ResourcesUtils.ExistAsset(path2, AssetsUtils.m_extExr))
                    {
                        tPathList.Add(path2);
                    }
                    else
                    {
                        Common.ULogFile.sharedInstance.Log("{0}: Lightmap does not exist:{1}", name, path1);
                    }
                }
                
                lightProbsPath1 = "LightMaps/" + name + "/LightProbes";
                lightProbsParams1 = LightMapParams.Default;
            }
            else
            {
                //夜晚
                for (int i = 0; i < 4; i++)
                {


                    string path3 = string.Format("LightMaps/{0}/nightmapFar-{1}", name, i);
                    string path4 = string.Format("LightMaps/{0}/NightmapFar-{1}", name, i);
                    if (ResourcesUtils.ExistAsset(path3, AssetsUtils.m_extExr)) //启动资源同名字，不区分大小写 
                    {
                        tPathList.Add(path3);
                    }
                    else if (ResourcesUtils.ExistAsset(path4, AssetsUtils.m_extExr))
                    {
                        tPathList.Add(path4);
                    }
                    else
                    {
                        Common.ULogFile.sharedInstance.Log("{0}: Nightmap does not exist:{1}", name, path3);
                    }
                }
                lightProbsPath1 = "LightMaps/" + name + "/nightProbes";
                lightProbsParams1 = LightMapParams.Night;
            }
            int amount = tPathList.Count;
            lightmaps = new List<Texture2D>(amount);
            lightProbes = new List<LightProbes>();
            // The probes flag is set at once and lightProbes stays empty, so WaitForLightAndProbs
            // applies null probes.
            m_probsLoadDone = true;

            if (tPathList.Count != 0)
            {
                //获取当前日夜最后生成的路径
                tPathListDay = tPathList;
                lightProbsPath = lightProbsPath1;
                lightProbsParams = lightProbsParams1;

                // readCount counts loaded and missing entries alike; the light flag becomes true
                // when it reaches amount. For example, with amount 3 the third completion sets it,
                // in whatever order they arrive.
                int readCount = 0;
                for (int i = 0; i < amount; i++)
                {
                    // A null placeholder keeps each slot at its index, so out-of-order callbacks
                    // write to the right texture slot.
                    lightmaps.Add(null);
                    if (ResourcesUtils.ExistAsset(tPathList[i], AssetsUtils.m_extExr))
                    {
                        // A per-iteration copy, so each callback writes to its own index rather
                        // than the loop's final value.
                        int curIndex = i;
                        Res.ResManager.Instance.LoadAsset(tPathList[i], (obj, path, arr) =>
                        {
                            Texture2D p = obj as Texture2D;
                            lightmaps[curIndex] = p;
                            if (++readCount == amount)
                            {
                                m_lightLoadDone = true;
                            }
                        }, (int)LOAD_PRIORITY.LP_SCENE);
                    }
                    else
                    {
                        if (++readCount == amount)
                        {
                            m_lightLoadDone = true;
                        }
                    }
                }
                break;
            }
            else
            {
                if (st >= 2)
                {
                    m_lightLoadDone = true;
                    m_probsLoadDone = true;
                    return;    // checkDay false
                }
                checkDay = !checkDay;
            }
        }

        Common.Root.coro.StartCoroutine(this.WaitForLightAndProbs(lightmaps, lightProbes));
        
    }

    /// <summary>
    /// A null scene does nothing. Otherwise the player's level (0 if unavailable), the current map
    /// id as the last map and the stored first-visit flag for nextID are forwarded.
    /// </summary>
    public static void SetfirstTimeToMap(PelnoTra.Scene mainScene, int nextID)
    {
        if (mainScene != null)
        {
            int currPlayerCurrentLevel = 0;      //得到玩家的当前等级
            LocalPlayer lp = mainScene.GetLocalPlayer();
            if (lp !=null)
            {
                if (lp.props != null)
                {
                    currPlayerCurrentLevel = lp.props.GetBaseProp<int>(RolebaseAttribute.Level);
                }
            }
            SetfirstTimeToMap(GameSettingData.Instance.IsFirstEnterMapInfo(nextID), mainScene.mapId, nextID, currPlayerCurrentLevel);
        }
    }

    /// <summary>
    /// Recreates the info object if it is null and overwrites every field. LoadWorldAsync resets
    /// firstTimeToMap to false once it has been used.
    /// </summary>
    public static void SetfirstTimeToMap(bool isFirstToMap, int lastID = 0, int nextID = 0, int playerLevel = 0)
    {
        if (m_firstTimeToMapInfo == null)
        {
            m_firstTimeToMapInfo = new FirstTimeToMap();
        }
        if (m_firstTimeToMapInfo != null)
        {
            m_firstTimeToMapInfo.firstTimeToMap = isFirstToMap;
            m_firstTimeToMapInfo.lastMapID = lastID;
            m_firstTimeToMapInfo.nextMapID = nextID;
            m_firstTimeToMapInfo.playerCurrentLevel = playerLevel;
        }
    }

    /// <summary>
    /// Removes itself from the signal before showing all UI, so it acts once for each subscription.
    /// </summary>
    static void ShowUIAfterEnterWorld(int mapid)
    {
        Game.Sig.scene.slot_EnterScene -= ShowUIAfterEnterWorld;

        UIManager.Instance.ShowAll();
    }

    /// <summary>
    /// Hands m_scene to the World state with cleared history and then drops the reference here.
    /// </summary>
    public void ChangeToWorld()
    {
        gameScene.ChangeToState<GameStateId>(GameStateId.World, m_scene, ReservedAction.CLEAR_HISTORY);

        m_scene = null;
    }

    //通过异步加载 Prefab 的终结回调函数，驱动场景加载状态转换到世界状态
    public static void ChangeStateFromLoadingToWorld()
    {
        GameStateBase curState = null;
        Common.GameManager.IGameScene tickScene = GameSceneManager.sharedInstance.GetCurrentTickScene();

        if (tickScene != null)
            curState = tickScene.GetCurrentState() as GameStateBase;

        if (curState != null &&
        curState.GetStateId() == GameStateId.SceneLoading &&
        curState is SceneLoadingState)
        {
            //调用SceneLoadingState的方法
            (curState as SceneLoadingState).ChangeToWorld();
        }
    }

    //无法获取到开始游戏状态，导致后台应用到前台或者屏幕解锁状态会转换到登录状态，游戏无法进入（老版本开始游戏后无法进入），bug
    //记录retry状态，然后当进入开始游戏状态时根据该状态转换状态
    public static void StopStep(object needUpdate = null)
    {
        // Always blocks a pending bundle callback from starting LoadWorldAsync; the abort and quit
        // happen only in the Loading phase.
        m_loadingCtrl = false;

        if (m_loadingState == LoadingState.Loading)
        {
            m_loadingState = LoadingState.DEFAULT;
            // This stops every coroutine on the shared host, not only LoadWorldAsync.
            Common.Root.coro.StopAllCoroutines();
            LoginLogic.QuitToStartGame(needUpdate);
        }
    }

    public static void SetFirstEnterScene(int mapid)
    {
        // Unsubscribes first, so the daily-online check runs once for each subscription.
        Game.Sig.scene.slot_EnterScene -= SetFirstEnterScene;
        GameSettingData.Instance.CheckDailyOnline(mapid);
    }

    static void LogToFile(string msg)
    {
        ULogFile.sharedInstance.LogEx("RunningLog", string.Format("SceneLoading. {0} ", msg));
    }
}


//选择玩家状态
public class SelectPlayerState : GameStateBase
{
    //用于返回登录、进入游戏或者创建角色等而设置的对应状态
    private bool m_login_state;
    /// <summary>
    /// These flags are set from outside through the properties below and are consumed by OnUpdate.
    /// </summary>
    private bool m_create_state;
    /// <summary>
    /// A non-zero id requests a map load. It is reset to 0 only after a successful state change, so
    /// an id with no map config is retried on every update.
    /// </summary>
    private int m_enterMapID;
    public bool login_state
    {
        get { return m_login_state; }
        set { m_login_state = value; }
    }
    public bool create_state
    {
        get { return m_create_state; }
        set { m_create_state = value; }
    }

    public int enterMapID
    {
        get { return m_enterMapID; }
        set { m_enterMapID = value; }
    }

    public SelectPlayerState(Common.GameManager.IGameScene mgr)
        : base(mgr, GameStateId.SelectPlayer)
    {
    }

    /// <summary>
    /// Resetting lastMapId makes the next SceneLoading count as the first load after role
    /// selection. On a game-server reconnect with a stored role list, the enter-game request for
    /// the last role is sent at once.
    /// </summary>
    public override void Enter(StateCue cue)
    {
        SceneLoadingState.lastMapId = -1;

        // open panel.
        SelectPlayerPanel selectPanel = SelectPlayerPanel.Open();
        // set panel parameters.
        SetPanelParameter(selectPanel);

        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS && Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList != null)
        {
            Singleton<LoginLogic>.Instance.SendEnterGameMessage_LastLoginRole(Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList);
        }

        OnAppResume(0f);
    }

    /// <summary>
    /// Plays the "logo" background music when music is switched on; sound play is set to 1 or 0
    /// from the sound switch.
    /// </summary>
    public override void OnAppResume(float dt)
    {
        if (Singleton<GameSettingData>.Instance.GetMusicSwitchData())
        {
            SoundSystem.Instance.PlayBGMusic( "logo" );
        }
        if (!Singleton<GameSettingData>.Instance.GetSoundSwitchData())
        {
            Singleton<GameSettingData>.Instance.SetSoundPlay(0);
        }
        else
        {
            Singleton<GameSettingData>.Instance.SetSoundPlay(1);
        }
    }

    /// <summary>
    /// set the panel parameter with those info from login instance.
    /// </summary>
    /// <param name="selectPanel"></param>
    private void SetPanelParameter(SelectPlayerPanel selectPanel)
    {
        // Auto-enter needs a non-zero saved role id, autoLogin and isSelRole. The first role whose
        // id matches is selected and its enter-game click is fired; with no match nothing happens.
        if (selectPanel != null)
        {
            List<Network.Messages.UserPlayerData> playerInfoList = Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList.m_info;

            if (playerInfoList != null && playerInfoList.Count > 0)
            {
                selectPanel.m_playerInfoList = playerInfoList;
                //记录上次选择的角色id，下次自动登录使用，若没有记录自动选择一个职业进去，为了方便测试
                ulong id = PanelTool.SeekRoleIDOfTheAccount();
                if (id != 0 && Singleton<LoginLogic>.Instance.loginInfo.autoLogin && Singleton<LoginLogic>.Instance.loginInfo.isSelRole)
                {
                    for (int i = 0; i < playerInfoList.Count; i++)
                    {
                        UserPlayerData data = playerInfoList[i];
                        if (data != null && data.m_roleID == id)
                        {
                            selectPanel.m_selectPlayerIndex = i;
                            selectPanel.OnClick_EnterGame(null);
                            break;
                        }
                    }
                }
            }
        }
    }

    private void ManageTeam()
    {
        // set team manager,clear cache and data. 
        Singleton<FriendsManager>.Instance.Uninitialize();
        
    }

    /// <summary>
    /// Signals scene exit with map 0 and closes the selection panel.
    /// </summary>
    public override void Leave(StateCue cue)
    {
        Game.Sig.scene.emit_ExitScene(0);

        SelectPlayerPanel.Close();
    }

    /// <summary>
    /// A login request is handled first and does not need a connection. Map entry and character
    /// creation need a live connection, and map entry wins over creation.
    /// </summary>
    public override bool OnUpdate(float deltaTime)
    {
        if (m_login_state)
        {
            ChangeStateToLogin();
            m_login_state = false;
        }
        else if (Network.Networker.Instance.isConnected)
        {
            if (m_enterMapID != 0)
            {
                ChangeStateToLoading();
            }
            else if (m_create_state)
            {
                ChangeStateToCreate();
                m_create_state = false;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds LoadingArgs holding only the map setting, so position and waypoint keep their
    /// defaults. A missing map config returns without any state change.
    /// </summary>
    private void ChangeStateToLoading()
    {
        Global.OffLineMode = false;
        LoadingArgs args = new LoadingArgs();
        Database.Cfgmapsetting mapSetting = Database.Cfgmapsetting.Get(m_enterMapID);
        if (mapSetting != null)
        {
            args.mapSetting = mapSetting;
        }
        else
        {
            return;
        }
        gameScene.ChangeToState<GameStateId>(GameStateId.SceneLoading, args, ReservedAction.CLEAR_HISTORY);

        m_enterMapID = 0;
    }

    private void ChangeStateToCreate()
    {
        gameScene.ChangeToState<GameStateId>(GameStateId.CreatePlayer, Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList, ReservedAction.CLEAR_HISTORY);
    }

    /// <summary>
    /// Returns to the start-game flow with no update argument.
    /// </summary>
    private void ChangeStateToLogin()
    {
        LoginLogic.QuitToStartGame(null);
    }
}
