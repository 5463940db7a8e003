/*
 * Game state active while the player is in a loaded map. Enter does first-login work guarded by
 * static flags (pool preload, server requests, a platform role report, voice setup). It then takes
 * the Scene from the cue argument, schedules UI timers and starts a coroutine that signals scene
 * entry once the static m_isEnterdMap flag turns true. OnUpdate passes frame time through a
 * smoother and ticks the panels and the scene. Leave unloads the scene and sweeps asset pools;
 * when the next state is Login or Default, it also clears session data and re-arms the first-login
 * work. The static helpers reach the current state through the scene manager.
 */
using System;
using System.Collections;
using Common;
using Common.GameManager;
using PelnoTra;
using Network;
using Network.Messages;
using PelroTo;
using UnityEngine;

public class WorldState : GameStateBase
{
    private Scene m_scene;
    public Scene scene
    {
        get { return m_scene; }
    }

    /// <summary>
    /// Returns the current state only when it is a WorldState; null when there is no manager, no
    /// tick scene or another state.
    /// </summary>
    public static WorldState IsActived()
    {
        if (GameSceneManager.sharedInstanceUnsafe != null)
        {
            IGameScene gScene = GameSceneManager.sharedInstanceUnsafe.GetCurrentTickScene();
            if (gScene != null)
            {
                IGameState state = gScene.GetCurrentState();
                return state as WorldState;
            }
        }
        return null;
    }

    /// <summary>
    /// Also resolves the scene while either loading state is current, not only during the world
    /// state.
    /// </summary>
    public static Scene activeScene
    {
        get
        {
            if (GameSceneManager.sharedInstanceUnsafe != null)
            {
                IGameScene gScene = GameSceneManager.sharedInstanceUnsafe.GetCurrentTickScene();
                if (gScene != null)
                {
                    IGameState state = gScene.GetCurrentState();
                    WorldState world = state as WorldState;
                    if (world != null)
                    {
                        return world.scene;
                    }
                    else
                    {
                        SceneLoadingState loading = state as SceneLoadingState;
                        if (loading != null)
                        {
                            return loading.scene;
                        }
                        else
                        {
                            SameResSceneLoadingState loadingSame = state as SameResSceneLoadingState;
                            if (loadingSame != null)
                            {
                                return loadingSame.scene;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }

    
    /// <summary>
    /// Takes each frame's delta in OnUpdate and supplies the delta actually used; cleared on each
    /// Enter so earlier deltas are dropped.
    /// </summary>
    private FrameTimeSmoother m_smoother = new FrameTimeSmoother();
    public WorldState(IGameScene mgr)
        : base(mgr, GameStateId.World)
    {
    }

    
    public override void Enter(StateCue cue)
    {
        // firstEnterGame is static, so this block runs once until Leave sets it back to true on
        // logout.
        if (firstEnterGame)
        {
            firstEnterGame = false;
            
            ActionCmdController.PreloadPools();

            U2GS_get_lottery_sys_info lie = new U2GS_get_lottery_sys_info();
            Networker.Instance.SendMessage(lie);

            RefindResList listMess = new RefindResList();
            listMess.m_resList = null;
            Networker.Instance.SendMessage(listMess);

            RolePropertyComponent roleProp = LPersistentData.props;
            if (roleProp != null)
                Singleton<HomeManager>.Instance.RequestHomeInfo(roleProp.GetBaseProp<ulong>(RolebaseAttribute.RoleID), false);

            string platformInfo = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.KEY_LOGIN_PLATFORM_OPER_ID);
            // Each role field falls back to "0" or an empty string when no role properties exist,
            // so the platform report still gets a value for every field.
            string level = roleProp == null ? "0" : roleProp.GetBaseProp<int>(RolebaseAttribute.Level).ToString();
            string roleID = roleProp == null ? "0" : roleProp.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString();
            string roleName = roleProp == null ? "" : roleProp.GetBaseProp<string>(RolebaseAttribute.Name);
            string serverName = Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.name;
            string bindDiamond = roleProp == null ? "0" : roleProp.GetBaseProp<int>(RolebaseAttribute.Gold).ToString();
            string guild = roleProp == null ? "" : roleProp.GetBaseProp<string>(RolebaseAttribute.GuildName);
            string vipLevel = roleProp == null ? "0" : roleProp.GetBaseProp<int>(RolebaseAttribute.Vip).ToString();
            string partyName = "0";
            string exitRoletime = "0";
            string diamond = roleProp == null ? "0" : roleProp.GetBaseProp<int>(RolebaseAttribute.Diamond).ToString();
            PlatformInterface.Server_RoleEvent(platformInfo, level, roleID, roleName, serverName, bindDiamond, guild, vipLevel, partyName, exitRoletime, diamond);

            Singleton<PeopleAnswerManager>.Instance.InitVoiceChanel();
        }

        // firstGetFriends is never set back to true in this class, so the three friend lists are
        // requested only on the first entry.
        if (firstGetFriends)
        {
            firstGetFriends = false;
            Singleton<FriendsManager>.Instance.RequestAllListByType(0);
            Singleton<FriendsManager>.Instance.RequestAllListByType(1);
            Singleton<FriendsManager>.Instance.RequestAllListByType(2);
        }

        m_smoother.Clear();

        var obj = cue.stateEnterArg;
        // The cue argument is expected to be a Scene, since InitNpc is called on it without a null
        // check.
        m_scene = obj as Scene;
        m_scene.InitNpc();
        ModelInfoCache.particleDensity = 1f;
        Singleton<PanelLogicManager>.Instance.Initialize();

        MainPanel panel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
        // UIGameMode runs after 0.5 s when the main panel already exists, otherwise after 2 s; the
        // id is kept so Leave can cancel it.
        timeID = TimerUtil.SetTimeOut((panel == null) ? 2.0f : 0.5f, UIGameMode);

        OpenOtherPanel();

        Common.Root.coro.StartCoroutine(WaitForEnterScene());

        PowerSaver.ExitPowerSaving();
    }

    private IEnumerator WaitForEnterScene()
    {
        // Checks once per frame, at end of frame, until the static m_isEnterdMap flag turns true.
        while (!m_isEnterdMap)
        {
            yield return new WaitForEndOfFrame();
        }
        if (m_isEnterdMap && m_scene != null)
        {
            Game.Sig.scene.emit_EnterScene(m_scene.mapId);
            if (LPersistentData.localPlayer != null)
            {
                LPersistentData.localPlayer.CheckAutoAttack();
            }
        }
    }

    private void OpenOtherPanel()
    {
        // m_preMapID holds the map recorded by the previous Leave, so the arena panel opens when
        // arriving from an arena map.
        if (Database.MapUtil.MapIsArena(m_preMapID))
        {
            ArenaPanel.Open();
        }
    }

    private int timeID;
    public void UIGameMode()
    {
        if (this == null)
        {
            return;
        }
        LoadExpMapPanel(true);
        Camera _camera3D = UIManager.Instance.Camera3D;
        if (_camera3D != null)
        {
            // Removes any Bloom component from the 3D UI camera once the game UI mode is applied.
            Bloom _bloom = _camera3D.transform.GetComponent<Bloom>();
            if (_bloom != null)
            {
                UnityEngine.Object.Destroy(_bloom);
            }
        }
    }

    /// <summary>
    /// Three-way result: false when heading to a loading state, true when heading to Login or
    /// Default, null for any other next state or when no next state exists.
    /// </summary>
    private bool? IsLogout(StateCue cue)
    {
        if (cue.nextState != null)
        {
            GameStateBase state = cue.nextState as GameStateBase;
            if (state != null && cue.state != null)
            {
                if (state.GetStateId() == GameStateId.SceneLoading || state.GetStateId() == GameStateId.SameResSceneLoading)
                {
                    return false;
                }
                if (state.GetStateId() == GameStateId.Login || state.GetStateId() == GameStateId.Default)
                {
                    return true;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Local entities that are pets have their local status cancelled before the scene unloads on
    /// logout.
    /// </summary>
    private void UnLocalEntity()
    {
        if (m_scene.entities != null)
        {
            m_scene.entities.ForEach(delegate(ulong code, Entity o)
            {
                if (o.IsLocal())
                {
                    PelnoTra.Pet pet = o as PelnoTra.Pet;
                    if (pet != null)
                        pet.CancelLocal();
                }
            });
        }
    }

    public override void Leave(StateCue cue)
    {
        // Cancels the pending UIGameMode timer in case Leave comes before it fires.
        TimerUtil.RemoveTimeOut(timeID);
        // Runs while m_scene is still set, because LoadExpMapPanel does nothing once the scene is
        // cleared.
        LoadExpMapPanel(false);
        
        Singleton<PanelLogicManager>.Instance.Uninitialize();

        LoginLogic.StopHandleNetMsg();

        // Computed up front because the result decides both whether pets are released and whether
        // session data is wiped.
        bool? isLogout = IsLogout(cue);

        Game.Sig.scene.emit_LeaveWorldState(m_scene);

        if (m_scene != null)
        {
            // Remembered for OpenOtherPanel on the next Enter.
            m_preMapID = m_scene.mapId;
            if (isLogout != null && isLogout == true)
            {
                UnLocalEntity();
            }
            m_scene.Unload();

            m_scene = null;
        }


        if (Singleton<LoginLogic>.Instance.loginInfo.isChangeGSLine)
        {
            PelnoTra.LocalPlayerRoot.Destroy();
        }

        if (LPersistentData.props != null)
        {
            LPersistentData.props.ClearTopHatredObject();
        }

        // Pool cull settings are reset and pools swept on every leave, followed by unloading
        // assets nothing references any more.
        PelnoTra.ModelPathMan.ResetPoolCullSettings(GameObjectPool.vfxPool);
        PelnoTra.ModelPathMan.ResetPoolCullSettings(GameObjectPool.rolePool);

        Singleton<VFXManager>.Instance.Sweep(false);
        GameAssetsLoader.Sweep(false);

        Singleton<VFXManager>.Instance.TrimUnusedPrefabPools();
        GameAssetsLoader.TrimUnusedPrefabPools();
        Resources.UnloadUnusedAssets();

        if (m_controlPad != null)
        {
            UIManager.Instance.DestroyScene(m_controlPad, false);
        }

        Path2dPool.sharedInstance.Sweep();

        if (cue.nextState != null)
        {
            // Only a true result acts here; null and false do nothing further, so session data is
            // wiped only on a move to Login or Default.
            if (isLogout == null || isLogout == true)
            {
                if (isLogout != null && isLogout == true)
                {
                    // Re-arms the first-login block in Enter for the next session.
                    firstEnterGame = true;
                    ModelInfoCache.particleDensity = 1f;
                    // clear all panel data
                    Singleton<PanelLogicManager>.Instance.BackToLoginClearData();

                    LocalPlayerRoot.Destroy();

                    UIManager.Instance.CloseAllSceneButTypeOf(LoginLogic.SelectMaskPanel());

                    Singleton<TeamManager>.Instance.ClearAllData();

                    Game.Sig.scene.emit_ExitGame();
                }
            }
        }
    }

    public override bool OnUpdate(float deltaTime)
    {
        // The smoothed delta, not the raw one, drives panels and the scene.
        m_smoother.Add(deltaTime);
        deltaTime = m_smoother.Get();
        Singleton<PanelLogicManager>.Instance.Tick(deltaTime);

        if (m_scene != null)
        {
            m_scene.Update(deltaTime);
            return true;
        }

        // Returns false when no scene is loaded, after still ticking the panels.
        return false;
    }

    public override void OnAppResume(float dt)
    {
        if (m_scene != null)
        {
            // The network is updated twice with zero delta before the scene is told it has come
            // back from the background and its music and ambient sound are reloaded.
            Networker.sharedInstance.Update(0);
            Networker.sharedInstance.Update(0);
            ULogFile.sharedInstance.Log("MarkActiveFromBackground");
            m_scene.MarkActiveFromBackground(dt);
            m_scene.LoadMusicAndAmbient(true);
        }
    }

    /// <summary>
    /// Public static flag polled by WaitForEnterScene; nothing in this class sets it.
    /// </summary>
    public static bool m_isEnterdMap = false;
    public static bool firstEnterGame = true;
    public static bool firstGetFriends = true;
    private ControlPadPanel m_controlPad;
    private int m_preMapID;

    private void LoadHomestead()
    {
        if (m_scene == null)
        {
            return;
        }
        // Opens the homestead and furniture panels only for maps whose setting subtype equals 31.
        if (Database.Cfgmapsetting.Get(m_scene.mapId).subtype == 31)
        {
            HomesteadPanel.Open();
            FurniturePanel.Open();
        }
    }

    /// <summary>
    /// Shows or hides the map's experience UI on the main panel: true from UIGameMode, false from
    /// Leave. It does nothing without a main panel or a scene.
    /// </summary>
    private void LoadExpMapPanel(bool isShow)
    {
        MainPanel mainPanel = Singleton<SinglePanelMgr>.Instance.mainPanel;
        if (mainPanel != null && m_scene != null)
        {
            mainPanel.ShowExpMapUI(m_scene.mapId, isShow);
        }   
    }
}
