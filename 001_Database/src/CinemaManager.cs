/*
 * Queues, loads and plays cutscene prefabs, and records which ones each role has already seen.
 * Requests from scene entry, server messages, task triggers or callers become CinemaData. While
 * nothing plays they wait as load actions in mLoadActionHeap; while a cinema plays they wait in
 * mCinemaQueue until Refrash moves one back. LoadCinemaRes instantiates the prefab, wires the
 * start and finish callbacks and sets mIsbeginPlay, but playback begins only when the start action
 * runs from Refrash or EnterScene. During playback characters are hidden and sound and remote
 * player display are turned off; the finish handler undoes this, saves the id and notifies the
 * server or caller.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using CinemaDirectorExtern;
using CinemaDirector;
using Network;
using Database;
using Common;

/// <summary>
/// Describes one cinema request: the config id, what triggered it (which decides the finish-time
/// notification), and an optional callback run when it ends or fails to start.
/// </summary>
public class CinemaData
{
    public int id;
    public eCinemaTrigger triggerType;
    public Action finishCallback;

    public static CinemaData CreateDataByEnterScene(int id)
    {
        CinemaData data = new CinemaData();
        data.id = id;
        data.triggerType = eCinemaTrigger.TriggerByEnterScene;
        return data;
    }

    public static CinemaData CreateDataByNetMsg(int id)
    {
        CinemaData data = new CinemaData();
        data.id = id;
        data.triggerType = eCinemaTrigger.TriggerByNetMsg;
        return data;
    }

    /// <summary>
    /// Only this factory and the task-system one carry a callback; the scene-entry and net-message
    /// kinds report through onFinishCallback and the server message instead.
    /// </summary>
    public static CinemaData CreateDataByTrigger(int id, eCinemaTrigger trigger, Action cb = null)
    {
        CinemaData data = new CinemaData();
        data.id = id;
        data.triggerType = trigger;
        data.finishCallback = cb;
        return data;
    }

    public static CinemaData CreateDataByTaskSysExecuter(int id, Action cb)
    {
        CinemaData data = new CinemaData();
        data.id = id;
        data.triggerType = eCinemaTrigger.TriggerByTaskSysExecuter;
        data.finishCallback = cb;
        return data;
    }
}

public class CinemaManager : Singleton<CinemaManager>
{
    /// <summary>
    /// 隐藏的所有characer
    /// </summary>
    private List<GameObject> mHideBodyLists = new List<GameObject>();
    /// <summary>
    /// Pending load actions; Refrash runs them starting from the last one and removes each entry it
    /// visits.
    /// </summary>
    List<Action> mLoadActionHeap = new List<Action>();

    /// <summary>
    /// Reset to true by Initialize and BackToLoginClearData.
    /// </summary>
    public bool IsFirstEnterMap { get; set; }
    /// <summary>
    /// Stored by EnterScene and called with true when a scene-entry cinema finishes; a null
    /// callback passed to EnterScene leaves the earlier one in place.
    /// </summary>
    protected Action<bool> onFinishCallback;

    public bool IsPlayingNow { get { return mIsbeginPlay; } }

    public Camera CinemaCurCamera;
    /// <summary>
    /// Invoked once and then cleared when a cinema triggered by TriggerByTaskSysBegin finishes.
    /// </summary>
    public Action TaskBeginAction;
    NetMessageReg mMsgReger;
    bool mIsAutoAttack = false;
    bool mIsbeginPlay = false;      // 区别于G结束动画，这个是开始播动画时为TRUE，播完为FALSE
    uint mCountOfRemotePlayer = 0;  // 动画结束时恢复原先远程人物个数设置
    /// <summary>
    /// Set by LoadCinemaRes. It hides characters, mutes sound and starts resource preparation, and
    /// it clears itself only once a local player exists, so Refrash retries it on each call until
    /// then.
    /// </summary>
    Action mStartCinemaAction = null;
    /// <summary>
    /// Holds requests that arrive while a cinema plays; RefrashCinema hands them on one at a time.
    /// </summary>
    Queue<CinemaData> mCinemaQueue = new Queue<CinemaData>();
    CinemaPlay mCinemaPlay = null;
    CinemaResContainer mCRC;
    bool mIsEnterMap = false;
    /// <summary>
    /// Subscribers receive the cinema id with true when playback starts and with false when it
    /// finishes.
    /// </summary>
    public event CinemaPlay CinemaPlayEvent
    {
        add
        {
            if (mCinemaPlay != null)
                mCinemaPlay += value;
            else
                mCinemaPlay = value;
        }

        remove
        {
            if (mCinemaPlay != null)
                mCinemaPlay -= value;
        }
    }
    public CinemaResContainer GetCRC()
    {
        return mCRC;
    }
    /// <summary>
    /// Hooks the entity-spawn signals so characters created mid-cinema are hidden too, and
    /// registers the two server message handlers; Uninitialize undoes both.
    /// </summary>
    public override void Initialize()
    {
        Game.Sig.scene.slot_EnterScene += Scene_slot_EnterScene;
        Game.Sig.scene.slot_ExitScene += Scene_slot_ExitScene;

        Game.Sig.monster.slot_MonsterEntityInited += Monster_slot_MonsterEntityInited;
        Game.Sig.player.slot_PlayerEntityInited += Player_slot_PlayerEntityInited;
        Game.Sig.pet.slot_PetEntityInited += Pet_slot_PetEntityInited;
        Game.Sig.pet.slot_ExitSleepState += Pet_slot_ExitSleepState;
        Game.Sig.npc.slot_NPCEntityInited += Npc_slot_NPCEntityInited;

        mMsgReger = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType, NetMessageHandler>[] {
            NetMessageReg.Bind<Network.Messages.GS2U_CopyMapSchedulePlayAnimation>(OnNetMessage),
            NetMessageReg.Bind<Network.Messages.GS2U_SelPlayerResult>(OnNetMessage)
        });
        IsFirstEnterMap = true;
    }

    public override void Uninitialize()
    {
        Game.Sig.scene.slot_EnterScene -= Scene_slot_EnterScene;
        Game.Sig.scene.slot_ExitScene -= Scene_slot_ExitScene;

        Game.Sig.monster.slot_MonsterEntityInited -= Monster_slot_MonsterEntityInited;
        Game.Sig.player.slot_PlayerEntityInited -= Player_slot_PlayerEntityInited;
        Game.Sig.pet.slot_PetEntityInited -= Pet_slot_PetEntityInited;
        Game.Sig.pet.slot_ExitSleepState -= Pet_slot_ExitSleepState;
        Game.Sig.npc.slot_NPCEntityInited -= Npc_slot_NPCEntityInited;

        if (mMsgReger != null)
        {
            mMsgReger.Dispose();
            mMsgReger = null;
        }
    }

    public void BackToLoginClearData()
    {
        IsFirstEnterMap = true;
    }

    /// <summary>
    /// Goes through QueueCinema, so the cinema waits for Refrash rather than loading now.
    /// </summary>
    public void PlayCinema(int id, eCinemaTrigger trigger, Action cb = null)
    {
        QueueCinema(CinemaData.CreateDataByTrigger(id, trigger, cb));
    }

    /// <summary>
    /// Each call first promotes at most one queued request, then runs a pending start action, then
    /// drains the load actions.
    /// </summary>
    public void Refrash()
    {
        RefrashCinema();

        // 进场景限制
        if (mStartCinemaAction != null)
            mStartCinemaAction();
        // 这里判断是否加载画面中, 加载画面中要列队等加载完后才开始加载画面
        if (mLoadActionHeap.Count > 0)
        {
            // Runs back to front so RemoveAt does not shift entries not yet visited; stops while no
            // local player exists or once a cutscene has started, leaving the rest for later.
            for (int i = mLoadActionHeap.Count - 1; i >= 0; --i )
            {
                if (mIsbeginPlay || GameUtil.GetLocalPlayer() == null)
                    break;
                if (mLoadActionHeap[i] != null)
                {
                    // Running an action may call LoadCinemaRes, which sets mIsbeginPlay and so
                    // ends the loop on the next pass; because the loop starts from the end, the
                    // most recently added request is loaded first.
                    mLoadActionHeap[i]();
                    mLoadActionHeap[i] = null;
                    mLoadActionHeap.RemoveAt(i);
                }
                else
                {
                    mLoadActionHeap.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// mCurrentCutScene is set by the trigger's start callback and cleared in the finished handler,
    /// so this does nothing when no cutscene is running.
    /// </summary>
    public void SkipCurrentCinema()
    {
        if (mCurrentCutScene != null)
        {
            mCurrentCutScene.Stop();
        }
    }

    void Scene_slot_EnterScene(int mapid)
    {

    }

    /// <summary>
    /// Frees assets that no longer have references once the scene is left.
    /// </summary>
    void Scene_slot_ExitScene(int mapid)
    {
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Loads the map's cinema directly, bypassing the queue, and starts it at once if a start
    /// action is set. Otherwise the callback gets false, for example when the prefab has no
    /// trigger.
    /// </summary>
    public void EnterScene(int animation, Action<bool> callBack)
    {
        if (callBack != null)
        {
            onFinishCallback = callBack;
        }
        LoadCinemaRes(CinemaData.CreateDataByEnterScene(animation));

        if (mStartCinemaAction != null)
            mStartCinemaAction();
        else if (callBack != null)
            callBack(false);

        // 动画播放前, 先将加载条完成, 规避进入动画后, 大型场景加载不出来的现象
        LoadingPanel panel = Common.UIManager.Instance.FindUISceneByType<LoadingPanel>();
        if (panel != null)
        {
            panel.SetProgressStepToPercentage(1.0f);
        }

        mIsEnterMap = true;
    }

    //隐藏NPC
    void Monster_slot_MonsterEntityInited(PelnoTra.Monster monster)
    {
        // Each spawn handler hides an entity created while mIsbeginPlay is true, since
        // HideAllCharacter only covers entities present when playback started.
        if (mIsbeginPlay && monster != null)
        {
            monster.skin.hideTransform = true;
        }
    }
    void Pet_slot_PetEntityInited(PelnoTra.Pet pet)
    {
        if (mIsbeginPlay && pet != null)
        {
            pet.skin.hideTransform = true;
        }
    }
    void Player_slot_PlayerEntityInited(PelnoTra.Player player)
    {
        if (mIsbeginPlay && player != null)
        {
            player.skin.hideTransform = true;
        }
    }
    /// <summary>
    /// A pet leaving the sleep state is hidden again for the same reason.
    /// </summary>
    void Pet_slot_ExitSleepState(PelnoTra.Pet pet)
    {
        if (mIsbeginPlay && pet != null)
        {
            pet.skin.hideTransform = true;
        }
    }

    void Npc_slot_NPCEntityInited(PelnoTra.Npc npc)
    {
        if (mIsbeginPlay && npc != null)
        {
            npc.skin.hideTransform = true;
        }
    }

    /// <summary>
    /// A positive animation id is queued as a net-message cinema after one second; zero is ignored.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_CopyMapSchedulePlayAnimation msg)
    {
        if(msg.m_animationID > 0)
            TimerUtil.SetTimeOut(1.0f, () => { QueueCinema(CinemaData.CreateDataByNetMsg((int)msg.m_animationID)); });
    }

    /// <summary>
    /// A successful character selection stops the login message handling and its heartbeat.
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_SelPlayerResult msg)
    {
        if (msg.m_result == (uint)Network.Messages.SEL_CHARACTER_ERROR.OK)
        {
            LoginLogic.StopHandleNetMsg();
            LoginLogic.StopHeartBeater();
        }
    }

    /// <summary>
    /// While a cinema plays, the request waits in mCinemaQueue; otherwise it becomes a load action
    /// that Refrash runs.
    /// </summary>
    void QueueCinema(CinemaData data)
    {
        if (!mIsbeginPlay)
        {
            Action loadAction;
            loadAction = () =>
            {
                // Refrash runs the action only once a local player exists, so the request is
                // kept until then.
                if (GameUtil.GetLocalPlayer() != null)
                {
                    LoadCinemaRes(data);
                    loadAction = null;
                }
            };
            mLoadActionHeap.Add(loadAction);
        }
        else 
        {
            mCinemaQueue.Enqueue(data);
        }
    }

    /// <summary>
    /// Moves only the oldest queued request into the load actions, and only when nothing is
    /// playing, so queued cinemas play one after another.
    /// </summary>
    void RefrashCinema()
    {
        if (mCinemaQueue.Count > 0)
        {
            if (!mIsbeginPlay)
            {
                CinemaData data = mCinemaQueue.Dequeue();
                Action loadAction;
                loadAction = () =>
                {
                    if (GameUtil.GetLocalPlayer() != null)
                    {
                        LoadCinemaRes(data);
                        loadAction = null;
                    }
                };
                mLoadActionHeap.Add(loadAction);
            }
        }
    }

    private Cutscene mCurrentCutScene;
    /// <summary>
    /// Does nothing for a non-looping cinema already recorded for this role, and that early return
    /// skips data.finishCallback. Otherwise the prefab named by the config entry is loaded
    /// synchronously from the Cinema folder and instantiated at the origin.
    /// </summary>
    void LoadCinemaRes(CinemaData data)
    {
        if (IsPlayedThis(data))
            return;
        #region -------- 读表 --------
        bool isPlay = false;
        var fanimation = Cfganimation.Get(data.id);
        if (fanimation != null)
        {
            UnityEngine.Object cres = Res.ResManager.Instance.SyncLoadAsset("Cinema/" + fanimation.name);
            if (cres != null)
            {
                #region -------- 实例化 --------
                GameObject cgo = UnityEngine.Object.Instantiate(cres) as GameObject;
                cgo.SetActive(true);
                cgo.transform.position = Vector3.zero;
                cgo.transform.eulerAngles = Vector3.zero;
                cgo.transform.localScale = Vector3.one;

                // Activates each direct child so that GetComponentInChildren, which skips inactive
                // objects by default, finds the trigger, container and cutscene below.
                foreach (Transform tr in cgo.transform)
                {
                    tr.gameObject.SetActive(true);
                }

                var trigger = cgo.GetComponentInChildren<CutsceneTrigger>();

                var crc = cgo.GetComponentInChildren<CinemaResContainer>();

                var cutscene = cgo.GetComponentInChildren<Cutscene>();
                // mCRC is exposed through GetCRC and reset to null when the cinema finishes.
                mCRC = crc;
                #endregion

                if (trigger != null)
                {
                    trigger.enabled = true;
                    if (trigger.Cutscene != null)
                    {
                        #region -------- CutScene完成回调 --------
                        eCinemaTrigger triggerType = data.triggerType;
                        int cinemaID = data.id;
                        #region == 刚播放CutScene的回调 ==
                        trigger.mStartAction = delegate(Cutscene cut)
                        {
                            mCurrentCutScene = cut;
                        };
                        #endregion
                        #region == 播放完成的回调 ==
                        // Teardown shows the characters, destroys the instance and its resources,
                        // closes the cinema panel and clears mIsbeginPlay before any notification
                        // runs, so a callback that queues another cinema sees nothing playing.
                        trigger.Cutscene.CutsceneFinished += delegate(object sender, CutsceneEventArgs e)
                        {
                            ShowAllCharacter();
                            mCurrentCutScene = null;
                            cgo.SetActive(false);
                            crc.Release();
                            mCRC = null;
                            UnityEngine.Object.DestroyImmediate(cgo);
                            CinemaPanel.Close();
                            mIsbeginPlay = false;
                            // Only one notification kind runs per trigger type: net-message
                            // cinemas tell the server, scene-entry ones call onFinishCallback with
                            // true, and task-begin ones run TaskBeginAction once.
                            if (triggerType == eCinemaTrigger.TriggerByNetMsg)
                            {
                                SendMsgCinemaOver((uint)cinemaID);
                            }
                            else if (triggerType == eCinemaTrigger.TriggerByEnterScene)
                            {
                                if (onFinishCallback != null)
                                    onFinishCallback(true);
                                mIsEnterMap = false;
                            }
                            else if (triggerType == eCinemaTrigger.TriggerByTaskSysBegin)
                            {
                                if (TaskBeginAction != null)
                                {
                                    TaskBeginAction();
                                }
                                TaskBeginAction = null;
                            }                             

                            //------检查播放完Cinema是否需要保存
                            SavePlayedCinema(cinemaID);
                            // Restores the volume scale and the remote player limit that the start
                            // action changed.
                            SoundSystem.masterVolumeScale = 1f;
                            GameSettingData.Instance.SetPlayerShowMaximum((int)mCountOfRemotePlayer);
                            if (null != data.finishCallback)
                            {
                                data.finishCallback();
                            }

                            if (mCinemaPlay != null)
                                mCinemaPlay(data.id, false);
                            WorldState.activeScene.camera.gameObject.SetActive(true);
                        };
                        #endregion
                        #region == 播放之前的回调)==
                        // Runs from Refrash or EnterScene; until a local player exists it returns
                        // without doing anything, so it stays set and is retried.
                        mStartCinemaAction = delegate
                        {
                            if (GameUtil.GetLocalPlayer() != null)
                            {
                                mIsAutoAttack = GameUtil.GetAutoAttackState();
                                GameUtil.GetLocalPlayer().DoRest();
                                HideAllCharacter();

                                // PrepareResource receives three callbacks: one that opens the
                                // load panel, the panel's Process method for progress, and one
                                // that closes the panel, loads the cutscene and plays it through
                                // the trigger. The progress argument calls CinemaLoadPanel.Open()
                                // while the arguments are evaluated, so the panel is already open
                                // before PrepareResource is called.
                                Common.Root.coro.StartCoroutine(crc.PrepareResource(() =>
                                {
                                    CinemaLoadPanel.Open();
                                }, CinemaLoadPanel.Open().Process, () =>
                                {
                                    CinemaLoadPanel.Close();
                                    crc.LoadCutscene();
                                    trigger.TriggerPlay();
                                }));

                                SoundSystem.masterVolumeScale = 0f;
                                // Saves the remote player display limit, then sets it to zero for
                                // the cinema; the finished handler writes the saved value back.
                                mCountOfRemotePlayer = GameSettingData.Instance.GetPlayerShowMaximum();
                                GameSettingData.Instance.SetPlayerShowMaximum(0);

                                //音效开关
                                if (cutscene != null)
                                {
                                    // Enables the cutscene's audio sources only when the music
                                    // switch setting is on.
                                    var audios = cutscene.GetComponentsInChildren<AudioSource>();
                                    if (audios != null && audios.Length > 0)
                                    {
                                        foreach (var a in audios)
                                        {
                                            if (a != null)
                                            {
                                                a.enabled = GameSettingData.Instance.GetMusicSwitchData();
                                            }
                                        }
                                    }
                                }
                                if (mCinemaPlay != null)
                                    mCinemaPlay(data.id, true);

                                mStartCinemaAction = null;
                            }
                        };
                        #endregion
                        // Set as soon as the cinema is wired, before it plays, so new requests go
                        // to mCinemaQueue and spawned entities are hidden from now on.
                        mIsbeginPlay = true;
                        isPlay = true;
                        #endregion
                    }
                }
            }
            #endregion
        }

        // Calls the request's callback at once when no cinema was set up, that is when the config,
        // prefab, trigger or cutscene is missing.
        if (data.finishCallback != null && !isPlay)
        {
            data.finishCallback();
        }
    }

    /// <summary>
    /// Sets hideTransform for every NPC, monster, player and pet present now; system pets, whose
    /// own skin always stays hidden, are left out.
    /// </summary>
    private void ShowOrHideCharacter(bool value)
    {
        List<PelnoTra.Character> characterList = new List<PelnoTra.Character>();

        var npcs = GameUtil.GetEntitiesFromWorldState<PelnoTra.Npc>();
        if (npcs != null)
        {
            npcs.ForEach(npc =>
            {
                if (npc != null)
                {
                    characterList.Add(npc);
                }
            });
        }

        var monsters = GameUtil.GetEntitiesFromWorldState<PelnoTra.Monster>();
        if (monsters != null)
        {
            monsters.ForEach(monster =>
            {
                if (monster != null)
                {
                    characterList.Add(monster);
                }
            });
        }

        var players = GameUtil.GetEntitiesFromWorldState<PelnoTra.Player>();
        if (players != null)
        {
            players.ForEach(player =>
            {
                if (player != null)
                {
                    characterList.Add(player);
                }
            });
        }

        var pets = GameUtil.GetEntitiesFromWorldState<PelnoTra.Pet>();
        if (pets != null)
        {
            pets.ForEach(pet =>
            {
                if (pet != null && pet.petType != PelnoTra.PetType.SystemPet)
                {
                    characterList.Add(pet);
                }
            });
        }

        if (characterList != null && characterList.Count > 0)
        {
            foreach (var character in characterList)
            {
                if (character != null)
                {
                    character.skin.hideTransform = value;
                }
            }
        }
    }
    /// <summary>
    /// 隐藏人物身体
    /// </summary>
    void HideAllCharacter()
    {
        ShowOrHideCharacter(true);
    }

    /// <summary>
    /// 显示人物身体
    /// </summary>
    void ShowAllCharacter()
    {
        ShowOrHideCharacter(false);
    }

    /// <summary>
    /// The key is the local player's role id followed by this type's name, so role 1001 gives
    /// "1001CinemaManager"; it needs a local player to exist.
    /// </summary>
    string GetPlayerPrefKey()
    {
        return GameUtil.GetLocalPlayer().GetProp_RoleID().ToString() + this.GetType().ToString();
    }

    /// <summary>
    /// 返回 play过 的记录
    /// </summary>
    /// <param name="cinema"></param>
    /// <returns></returns>
    bool IsPlayedThis(CinemaData cinema)
    {
        // Ids are stored as one '&'-separated string, such as "3&7&12", and tokens are compared
        // whole, so id 1 does not match 12. A match counts as played only when the config's isloop
        // is 0; in that case a net-message request also sends the over message, as a finished
        // playback would.
        var info = Cfganimation.Get(cinema.id);
        string id = cinema.id.ToString();
        string ids = PlayerPrefs.GetString(GetPlayerPrefKey());

        if (string.IsNullOrEmpty(ids))
            return false;

        string[] arrayids = ids.Split('&');
        if (arrayids != null && arrayids.Length > 0)
        {
            foreach (var s in arrayids)
            {
                if (s == id)
                {
                    if (info.isloop == 0)
                    {
                        if (cinema.triggerType == eCinemaTrigger.TriggerByNetMsg)
                        {
                            SendMsgCinemaOver((uint)cinema.id);
                        }
                    }
                    return info.isloop == 0 ? true : false;
                }
            }
        }

        return false;
    }
    /// <summary>
    /// 判断某动画是否已经播放过
    /// </summary>
    /// <param name="cinemaId"></param>
    public bool IsPlayThis(int cinemaId)
    {
        // Same lookup as IsPlayedThis, but it sends no message and needs only an id.
        var info = Cfganimation.Get(cinemaId);
        string id = cinemaId.ToString();
        string ids = PlayerPrefs.GetString(GetPlayerPrefKey());

        if (string.IsNullOrEmpty(ids))
            return false;

        string[] arrayids = ids.Split('&');
        if (arrayids != null && arrayids.Length > 0)
        {
            foreach (var s in arrayids)
            {
                if (s == id)
                {
                    return info.isloop == 0 ? true : false;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Looping cinemas (isloop 1) are never saved. Otherwise the id is appended, so with "3&amp;7"
    /// stored, saving 12 yields "3&amp;7&amp;12", and PlayerPrefs is flushed at once.
    /// </summary>
    void SavePlayedCinema(int cinemaid)
    {
        var info = Cfganimation.Get(cinemaid);
        if (info.isloop == 1)
            return;

        string key = GetPlayerPrefKey();
        string id = PlayerPrefs.GetString(key);

        if (string.IsNullOrEmpty(id))
        {
            id = cinemaid.ToString();
        }
        else
        {
            id += "&" + cinemaid.ToString();
        }

        PlayerPrefs.SetString(key, id);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reports the finished animation id to the server.
    /// </summary>
    void SendMsgCinemaOver(uint id)
    {
        Network.Messages.U2GS_CopyMapSchedulePlayAnimationOver msg = new Network.Messages.U2GS_CopyMapSchedulePlayAnimationOver();
        msg.m_animationID = id;
        Networker.Instance.SendMessage(msg);
    }
}
