/*
 * Loading state for moving to another map: Enter checks its LoadingArgs, pauses network message
 * handling and the heartbeat, sweeps asset caches and runs LoadWorldAsync as a coroutine on
 * Common.Root.coro. The coroutine builds and loads a new Scene, repositions the local player and
 * its pets and switches to the World state. Then, from a finally block, it resumes network
 * handling, flushes one network update and reports arrival to the server. The static loading flag
 * lets StopStep abort a load from outside. Leave resumes message handling and, when heading back
 * to Login or Default, releases player and scene data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using PelnoTra;
using Network;
using Network.Messages;
using Database;
using DayNightSwitch;
using Common.GameManager;


public class SameResSceneLoadingState : GameStateBase
{
    private enum LoadingState
    {
        DEFAULT = -1,
        Loading = 0,
        EndLoading,
    }
    private const float m_changeDeltaTime = 15;

    /// <summary>
    /// Static so that the static StopStep can see whether a load is in progress; Enter sets
    /// Loading, the coroutine's finally sets EndLoading, and Leave and StopStep reset it to
    /// DEFAULT.
    /// </summary>
    private static  LoadingState m_loadingState = LoadingState.DEFAULT;

    private LoadingArgs m_loadingArgs;

    private Scene m_scene;
    public Scene scene { get { return m_scene; } }



    public SameResSceneLoadingState(Common.GameManager.IGameScene mgr)
        :base( mgr, GameStateId.SameResSceneLoading )
    {
    }

    public override void Enter (Common.GameManager.StateCue cue)
    {
        LogToFile("Start SameResSceneLoadingState +++");

        var data = cue.stateEnterArg;
        m_loadingArgs = data as LoadingArgs;
        // A missing or wrongly typed enter argument pops this state at once, before any network
        // handling is paused.
        if (m_loadingArgs == null)
        {
            gameScene.PopState(this);
            return;
        }

        PelnoTra.PlayerBT.Blackboard bBoard = LPersistentData.backboard;
        if (bBoard != null)
        {
            bBoard.TerminateLockedPos();
        }

        LoginLogic.StopHandleNetMsg();
        LoginLogic.StopHeartBeater();

        m_loadingState = LoadingState.Loading;

        Singleton<PelroTo.VFXManager>.Instance.Sweep(false);
        PelroTo.GameAssetsLoader.Sweep(false);
        UniSound.UniSoundBufferEx.SetGCEnabled(true);
        TextureLoader.Sweep();

        if (m_loadingArgs != null)
        {
            Common.Root.coro.StartCoroutine(LoadWorldAsync(m_loadingArgs.mapSetting.id, m_loadingArgs.mapSetting.name, m_loadingArgs.mapSetting.GetLevelName(), m_loadingArgs.mapSetting.GetPathGridSuffix(), m_loadingArgs.mapSetting.GetMapInfoSuffix()));
        }
    }

    public override void Leave (Common.GameManager.StateCue cue)
    {
        LogToFile("Leave SameResSceneLoadingState ---");

        m_loadingArgs = null;
        m_loadingState = LoadingState.DEFAULT;

        if (cue.nextState != null)
        {
            var nextState = cue.nextState as GameStateBase;
            // Player and scene data are released only when the next state is Login or Default and
            // cue.state is set; a move to any other state keeps them.
            if (nextState != null && cue.state != null &&
                (nextState.GetStateId() == GameStateId.Login || nextState.GetStateId() == GameStateId.Default))
            {
                SoundSystem.masterVolumeScale = 0;//音量渐变0
                UIManager.Instance.CloseAllSceneButTypeOf(LoginLogic.SelectMaskPanel());//除了遮罩外关闭所有panel
                Game.Sig.scene.emit_ExitGame();
                ReleaseData();
            }
        }

        // Runs on every leave, whatever the next state.
        LoginLogic.ReHandleNetMsg();
    }

    public override bool OnUpdate( float deltaTime )
    {
        return true;
    }




    // load level
    private IEnumerator LoadWorldAsync(int id, string name, string levelName, string pathSuffix, string mapInfoSuffix)
    {
        WorldState.m_isEnterdMap = false;
        
        SameResLoadingPanel.OpenWith(0f, 1f, 1f);
        yield return new WaitForSeconds(1);

        bool changeMap = false;
        bool changeState = false;

        try
        {

            m_scene = new Scene();

            LogToFile(string.Format("LoadLevel : [{0}]", levelName));

            Singleton<DayNightManager>.Instance.CurrMapName = levelName;

            m_scene.Load(id, name, levelName, pathSuffix, mapInfoSuffix);

            // Without a local player nothing is repositioned, changeMap stays false and the state
            // is not switched to World, though the finally block still reports the map as entered.
            if (PelnoTra.LocalPlayerRoot.player != null)
            {
                m_scene.ReloadPlayer(m_loadingArgs.x, m_loadingArgs.z);
                m_scene.ReLoadPets();
                changeMap = true;
            }

            if (changeMap)
            {
                m_scene.InitPlayerPose( m_loadingArgs.wayPointName );
            }

            Cfgmapsetting mapsetting = Cfgmapsetting.Get(id);

            if (mapsetting != null)
            {
                var lp = Common.CommonHelper.EntityHelps.GetLP();
                if (lp != null)
                {
                    lp.ResetDirection(mapsetting.role_direction);
                }
            }

            CameraControl camera = Scene.GetCameraControl();
            if (camera != null)
            {
                // end tween here
                camera.EndTween();
                camera.SearchNotHitYaw();
            }

            UIManager.Instance.ShowAll();

            SameResLoadingPanel.OpenWith(1f, 0f, 1f);
            yield return new WaitForSeconds(1f);
            
            SameResLoadingPanel.Close();
            
            if (changeMap)
            {
                gameScene.ChangeToState(GameStateId.World, m_scene, Common.GameManager.ReservedAction.LOAD_PLAYER);
                changeState = true;
            }
        }
        finally
        {
            LogToFile("Client EnteredMap!");

            LoginLogic.ReHandleNetMsg();
            LoginLogic.ReStartHeartBeater();

            // Processes one network update while markToHackLocalPlayerMove is set; the inner
            // finally clears the flag even if that update throws, and drops m_scene only after it
            // was handed to the World state.
            try
            {
                m_scene.markToHackLocalPlayerMove = true;
                Networker.Instance.Update(0);
            }
            finally
            {
                m_scene.markToHackLocalPlayerMove = false;

                if (changeState)
                {
                    m_scene = null;
                }
            }

            U2GS_EnteredMap msg = new U2GS_EnteredMap();
            Networker.Instance.SendMessage(msg);

            // mark
            WorldState.m_isEnterdMap = true;
            m_loadingState = LoadingState.EndLoading;

            Cfgmapsetting nextMapSetting = Cfgmapsetting.Get(id);



            if (nextMapSetting != null)
            {
                // Example: a map with type 3 and pkflag 2 shows the PK warning both in chat and as
                // a low-priority system prompt; type 1 or pkflag 0 shows nothing.
                if (nextMapSetting.type == 0 || nextMapSetting.type == 3)
                {
                    if (nextMapSetting.pkflag == 2 || nextMapSetting.pkflag == 3)
                    {
                        Singleton<ChatManager>.Instance.SystemMsg(Locale.TextManager.GetText_S(Locale.TextDef.mapPKwarn));
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.mapPKwarn), null, null, 0, MsgPriority.Low, true, true);
                    }
                }
            }
        }
    }




    // 切换账号时
    private void ReleaseData()
    {
        // Any exception aborts the remaining steps and is only logged as a warning, so a failure
        // early in the list leaves later caches and the scene loaded.
        try
        {
            Singleton<PanelLogicManager>.Instance.BackToLoginClearData();
            LocalPlayerRoot.Destroy();

            Singleton<PanelLogicManager>.Instance.Uninitialize();
            Singleton<PelroTo.VFXManager>.Instance.Sweep(false);
            PelroTo.GameAssetsLoader.Sweep(false);
            Singleton<PelroTo.VFXManager>.Instance.TrimUnusedPrefabPools();
            PelroTo.GameAssetsLoader.TrimUnusedPrefabPools();

            UnityEngine.Debug.LogError("Resources.UnloadUnusedAssets();");
            Resources.UnloadUnusedAssets();

            NGUIMonoBehaviour.ClearCache();

            // release scene
            if (m_scene != null)
            {
                m_scene.Unload();
                m_scene = null;
            }
        }
        catch (Exception e)
        {
            ULogFile.sharedInstance.LogWarningEx("RunningLog", "ReleaseData FAILED : " + e.ToString());
        }
    }



    /// <summary>
    /// mainScene is not used; nextID is saved to the server with the value 1u.
    /// </summary>
    public static void SetfirstTimeToMap(Scene mainScene, int nextID)
    {
        Singleton<GameSettingData>.Instance.SaveFirstEnterMapInfoToServer(nextID, 1u);
    }

    public static void StopStep( object needUpdate = null )
    { 
        // Acts only while a load is running: it stops every coroutine on Common.Root.coro, not
        // just LoadWorldAsync, and quits to the start game.
        if (m_loadingState == LoadingState.Loading)
        {
            m_loadingState = LoadingState.DEFAULT;
            Common.Root.coro.StopAllCoroutines();
            LoginLogic.QuitToStartGame(needUpdate, true, true);
        }
    }


    private static void LogToFile(string msg)
    {
        ULogFile.sharedInstance.LogEx("RunningLog", string.Format("SameResSceneLoading. {0} ", msg));
    }
}

public class LoadingArgs
{
    public Cfgmapsetting mapSetting;
    /// <summary>
    /// Passed to InitPlayerPose; x and z go to ReloadPlayer.
    /// </summary>
    public string wayPointName = string.Empty;
    public float x;
    public float z;
};

class FirstTimeToMap
{
    public bool firstTimeToMap =false;
    public int lastMapID;
    public int nextMapID;
    public int playerCurrentLevel = 0;
}
