/*
 * Drives the startup sequence before login through a two-step queue keyed by UpdateStep. On first
 * entry, or when ResourcePatch asks for a new resource level, the UPDATING queue loads config.bt,
 * creates the network client, shows the main scene and calls PreEnter, which switches the queue to
 * PRELOADRESOURCE. That step calls StartGame, which ends the queue and changes the scene to the
 * Login state. The static m_entered flag outlives module instances, so later entries go straight
 * to StartGame unless arg is boolean true. OnUpdateModule ticks whichever queue is current.
 */
using System;
using Common;
using Common.GameManager;
using PelnoTra;
using Network.Messages;
using UnityEngine;

public class GameUpdateModule : LoginModule
{
    public QueueDataSystem<UpdateStep, QueueDelegateSystem> allQueue;

    public override void InitModule(IGameScene gamescene, object arg)
    {
        base.InitModule(gamescene, arg);
        InitGameUpdateQueueSystem();

        // Example: on first launch m_entered is false, so UPDATING runs. Once PreEnter has run,
        // m_entered is true, and only a pending resource update or a true arg reruns UPDATING.
        if (!m_entered || ResourcePatch.g_updateToNewResLeve == true)
        {
            ChangeTickQueue(UpdateStep.UPDATING);
        }
        else
        {
            if (arg != null && arg is bool && ((bool)arg) == true)
            {
                ChangeTickQueue(UpdateStep.UPDATING);
                return;
            }

            StartGame(null);
        }
    }

    private static int ms_connCount = 0;
    private static int ms_connCountMax = 3;

    public override void UnLoadModule()
    {
        base.UnLoadModule();
        
        // Ends the queue before the loading panel is closed and GameLauncher is uninitialized.
        StopQueue();
        UnLoadStatedUIPanel();
        Singleton<GameLauncher>.Instance.Uninitialize();
    }

    public override void OnUpdateModule(float deltaTime)
    {
        base.OnUpdateModule(deltaTime);
        if (allQueue != null) allQueue.TickCurrentQueue();
    }


    private void ShowMainScene()
    {
        AutoCrossFadeMainSceneAnime();
    }

    public void PreEnter()
    {
        UnLoadStatedUIPanel();
        FirstEnter();
    }

    /// <summary>
    /// Static, so it stays true after this module unloads and changes how every later InitModule
    /// call branches.
    /// </summary>
    public static bool m_entered = false;
    private void FirstEnter()
    {
        m_entered = true;
        ChangeTickQueue_PreLoadResource();
    }

    private void StartGame(UnityEngine.Object obj)
    {
        AutoCrossFadeMainSceneAnime();
        
        ChangeToLoginModule(null);
    }

    private void ChangeToLoginModule(GameObject go)
    {
        // m_isInLuaPreLoading ends true only on the first call, while m_isLoaded is still false;
        // every later call leaves it false.
        PreloadFlag.m_loadTrimmedAnims = true;
        PreloadFlag.m_isInLuaPreLoading = false;
        if (PreloadFlag.m_isLoaded == false)
        {
            PreloadFlag.m_isInLuaPreLoading = true;
            PreloadFlag.m_isLoaded = true;
        }

        // Ends the queue before the scene leaves the state that ticks this module.
        if (allQueue != null) allQueue.EndTickQueueDelegateSystem();

        GameSceneManager.sharedInstance.GetCurrentTickScene().ChangeToState<GameStateId>(GameStateId.Login, null, ReservedAction.CLEAR_ONLY);
    }



    public enum UpdateStep
    {
        UPDATING = 0,
        PRELOADRESOURCE,
    };

    private void InitGameUpdateQueueSystem()
    {
        if (allQueue == null)
        {
            allQueue = new QueueDataSystem<UpdateStep, QueueDelegateSystem>();

            //填充UPDATE阶段的执行函数
            UpdateStep step;
            QueueDelegateSystem queue;

            step = UpdateStep.UPDATING;
            queue = new QueueDelegateSystem();
            queue.AddFuncToLoop(() =>
            {
                // config.bt is read from the asset root. Only on iPhone, and only when that file
                // is absent, the copy under streamingAssetsPath is used instead.
                string config_path = FileUtils.GetAssetRoot() + FileUtils.DataBaseFolder +"/config.bt";
                //Load Local Packed Config.bt
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer && !System.IO.File.Exists(config_path))
                {
                    config_path = UnityEngine.Application.streamingAssetsPath + FileUtils.DataBaseFolder + "/config.bt";
                }
                Database.ConfigManager.GetInstance().Initialize(config_path);
            });
            queue.AddFuncToLoop(() =>
            {
                Client.CreateClient();
            });
            queue.AddFuncToLoop(() =>
            {
                ShowMainScene();
                // PreEnter closes the loading panel, sets m_entered and switches the queue to
                // PRELOADRESOURCE, so this is the last UPDATING step.
                PreEnter();
            });

            allQueue.PushQueue(step, queue);

            //UpdateOver
            step = UpdateStep.PRELOADRESOURCE;
            queue = new QueueDelegateSystem();
            queue.AddFuncToLoop(
                        () =>
                        {
                            StartGame(null);
                        });

            allQueue.PushQueue(step, queue);
            //End Of UpdateOver
        }
    }

    private void ChangeTickQueue(UpdateStep step)
    {
        if (allQueue != null) allQueue.ChangeTickQueue(step);
    }
    /// <summary>
    /// Finds the running instance through the current tick scene's state. If there is no scene, or
    /// the state's module is not a GameUpdateModule, nothing changes and the failure is logged.
    /// </summary>
    public static void ChangeStateStep(UpdateStep step)
    {
        bool isOK = false;
        IGameScene tickscene = GameSceneManager.sharedInstance.GetCurrentTickScene();
        if (tickscene != null)
        {
            GameStateBase tickstate = tickscene.GetCurrentState() as GameStateBase;
            if (tickstate != null && tickstate.m_module is GameUpdateModule)
            {
                GameUpdateModule update = tickstate.m_module as GameUpdateModule;
                if (update != null)
                {
                    isOK = true;
                    update.ChangeTickQueue(step);
                }
            }
        }

        if (!isOK)
        {
            LogToFile("UpdateModule : Change State [" + step.ToString() + "] Failed : ");
        }
    }

    public static void ChangeTickQueue_PreLoadResource()
    {
        ChangeStateStep(UpdateStep.PRELOADRESOURCE);
    }

    private void StopQueue()
    {
        if (allQueue != null) allQueue.EndTickQueueDelegateSystem();
    }

    public void UnLoadStatedUIPanel()
    {
        Common.CommonHelper.UIHelps.CloseOpenedUIPanel<LoadingPanel>();
    }

    public static void LogToFile(string msg)
    {
        ULogFile.sharedInstance.LogEx("RunningLog", string.Format("GameUpdateMod. {0}", msg));
    }
    /// <summary>
    /// Unlike LogToFile, the warning and error variants also pass the message to LeveledMessageBox.
    /// </summary>
    public static void LogWarningToFile(string msg)
    {
        ULogFile.sharedInstance.LogWarningEx("RunningLog", string.Format("GameUpdateMod. {0}", msg));
        LeveledMessageBox.LogMessageBox(msg);
    }
    public static void LogErrorToFile(string msg)
    {
        ULogFile.sharedInstance.LogErrorEx("RunningLog", string.Format("GameUpdateMod. {0}", msg));
        LeveledMessageBox.LogMessageBox(msg);
    }
}
