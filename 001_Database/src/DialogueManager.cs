/*
 * Makes configured monsters speak: each monster that finishes initializing outside an arena map
 * gets a DialogueObject, which can show a chat bubble or a numbered line over its head. Game
 * signals (HP and position changes, deaths) and the two public attack hooks only raise flags on
 * the matching object, found by reference or by entity code. Update must be called every frame. It
 * refreshes the NPC dancer manager, drops invalid entries and lets each object roll its chances,
 * show content and run its show and cooldown clocks. A static counter limits how many bubbles are
 * open at once across all monsters.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using Game;
using PelnoTra;
using HUDSys;
using UnityEngine;
/// <summary>
/// 对话管理器 包括创建对话单位及触发 
/// </summary>
public class DialogueManager:Singleton<DialogueManager>
{
    /// <summary>
    /// One entry per tracked monster; Update removes stale entries and OnExitScene empties the
    /// list.
    /// </summary>
    List<DialogueObject> mDialogueObjects = new List<DialogueObject>();

    NpcDancer.NpcDancerMgr mNpcDancerMgr;

    /// <summary>
    /// Must be paired with Uninitialize, which detaches the same five handlers.
    /// </summary>
    public override void Initialize()
    {
        Sig.monster.slot_MonsterEntityInited += OnMonsterInited;
        Sig.property.slot_AttributeChange_int += OnAttribHChange_int;
        Sig.property.slot_AttributeChange_float += OnAttribHChange_float;
        Sig.scene.slot_RoleDead += OnRoleDead;
        Sig.scene.slot_ExitScene += OnExitScene;

        mNpcDancerMgr = NpcDancer.NpcDancerMgr.Instance;
    }
    public override void Uninitialize()
    {
        Sig.monster.slot_MonsterEntityInited -= OnMonsterInited;
        Sig.property.slot_AttributeChange_int -= OnAttribHChange_int;
        Sig.property.slot_AttributeChange_float -= OnAttribHChange_float;
        Sig.scene.slot_RoleDead -= OnRoleDead;
        Sig.scene.slot_ExitScene -= OnExitScene;

        mNpcDancerMgr.Dispose();
        // Once this is null, Update skips the dancer refresh.
        mNpcDancerMgr = null;
    }
    /// <summary>
    /// Counts the bubbles open across all monsters. ShowContentDia adds one, and the end of a
    /// bubble show or ClearInfo subtracts one. ShowContentDia refuses to open another while the
    /// count is above 1.
    /// </summary>
    static int mAllOpenDia = 0;
    public void Update()
    {
        if (mNpcDancerMgr != null)
        {
            mNpcDancerMgr.Refrash();
        }

        if (mDialogueObjects.Count == 0)
        {
            return;
        }

        #region 每帧刷新拥有对话单位的对话状态
        // Walks backwards so that RemoveAt does not shift an unvisited entry into the current
        // index.
        for (int i = mDialogueObjects.Count - 1; i >= 0;i-- )
        {
            if (mDialogueObjects[i] == null)
            {
                mDialogueObjects.RemoveAt(i);
                continue;
            }
            if (mDialogueObjects[i].mMonster == null || mDialogueObjects[i].mMonsterDialogCfg == null)
            {
                mDialogueObjects.RemoveAt(i);
                continue;
            }
            // Code 0 is treated as a released entity, so its HUD content is cleared before the
            // entry is dropped.
            if (mDialogueObjects[i].mMonster.code == 0)
            {
                mDialogueObjects[i].ClearInfo();
                mDialogueObjects.RemoveAt(i);
                continue;
            }
            mDialogueObjects[i].Refrash();

            // A monster playing the "run" animation is fed through the position handler, which
            // sets its running flag for the next refresh.
            if (mDialogueObjects[i].mMonster != null
                && mDialogueObjects[i].mMonster.animation != null
                && mDialogueObjects[i].mMonster.animation.IsPlaying("run"))
            {
                OnAttribHChange_float(mDialogueObjects[i].mMonster, RolebaseAttribute.M_x, 0f);
            }
        }
        #endregion

    }
    /// <summary>
    /// Offset added to the real-time seed before each reseed, so calls within the same second still
    /// get different seeds; callers raise it by 10, 1 or 1000.
    /// </summary>
    private static int mRandomTool = 1000;
    #region 信号事件
    /// <summary>
    /// 怪物信息添加
    /// </summary>
    /// <param name="monster"></param>
    void OnMonsterInited(Monster monster)
    {
        // No DialogueObject is created on arena maps.
        if (IsArena())
        {
            return;
        }
        if (monster == null)
        {
            return;
        }
        DialogueObject dialogueObject = new DialogueObject(monster);
        mDialogueObjects.Add(dialogueObject);
    }

    /// <summary>
    /// 属性监听--整型
    /// </summary>
    void OnAttribHChange_int(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (IsArena())
        {
            return;
        }
        // Only HP changes pass, and the lookup result is discarded, so this handler raises no
        // flag.
        if (type != RolebaseAttribute.Hp)
        {
            return;
        }

        JudgeIsLegal(character);
    }
    /// <summary>
    /// 属性监听--浮点型
    /// </summary>
    void OnAttribHChange_float(Character character, RolebaseAttribute type, float value)
    {
        if (IsArena())
        {
            return;
        }
        // Any change of x or y position marks the monster as running.
        if (type != RolebaseAttribute.M_x && type != RolebaseAttribute.M_y)
        {
            return;
        }
        DialogueObject mFindObject = JudgeIsLegal(character);
        if (mFindObject == null)
        {
            return;
        }
        mFindObject.mSelfBRunning = true;
    }

    /// <summary>
    /// 死亡信号
    /// </summary>
    void OnRoleDead(Character character, PelnoTra.Character.DeadInfo deadInfo)
    {
        if (IsArena())
        {
            return;
        }

        

        // The dead monster gets its own death flag, and the monster whose code equals the killer
        // code gets the target-death flag.
        DialogueObject mFindObject = JudgeIsLegal(character);

        if (mFindObject != null)
        {
            mFindObject.mSelfBeDie = true;
        }
        mFindObject = JudgeIsLegal(deadInfo.m_killerCode);

        if (mFindObject != null)
        {
            mFindObject.mTargetBeDie = true;
        }

    }

    /// <summary>
    /// 有效的攻击信号发射(连击达到有效数值等) 攻击方调用
    /// </summary>
    /// <param name="character"></param>
    public void OnValidAttackAction(Character character)
    {
        if (IsArena())
        {
            return;
        }
        // Called for the attacker; this sets the flag behind trigger key 0.
        DialogueObject mFindObject = JudgeIsLegal(character);
        if (mFindObject == null)
        {
            return;
        }
        mFindObject.mTargetBeAttacked = true;
    }

    /// <summary>
    /// 有效被攻击信号发送 通常为攻击方伤害结算之后 被攻击方调用
    /// </summary>
    /// <param name="character"></param>
    public void OnValidBeAttackAction(Character character)
    {
        if (IsArena())
        {
            return;
        }
        // Called for the character that was hit; this sets the flag behind trigger key 1.
        DialogueObject mFindObject = JudgeIsLegal(character);
        if (mFindObject == null)
        {
            return;
        }
        mFindObject.mSelfBeAttacked = true;
    }
    #endregion
    void OnExitScene(int id)
    {
        if(mDialogueObjects.Count > 0)
        {
            // ClearInfo wipes each monster's bubble and numbered line and returns open bubbles to
            // the shared counter before the list is emptied.
            for (int i = 0; i < mDialogueObjects.Count; i++ )
            {
                if (mDialogueObjects[i] != null)
                    mDialogueObjects[i].ClearInfo();
            }
        }
        mDialogueObjects.Clear();
    }

    #region 辅助方法

    /// <summary>
    /// Linear search by reference; a null character or no match gives null.
    /// </summary>
    DialogueObject JudgeIsLegal(Character character)
    {
        if (character == null)
        {
            return null;
        }
        for (int i = 0; i < mDialogueObjects.Count; i++)
        {
            DialogueObject item = mDialogueObjects[i];
            if (item == null)
            {
                continue;
            }
            if (item.mMonster == null)
            {
                continue;
            }
            if (item.mMonster == character)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Search by entity code; code 0 returns null at once and never matches.
    /// </summary>
    DialogueObject JudgeIsLegal(ulong code)
    {
        if (code == 0)
        {
            return null;
        }
        return mDialogueObjects.Find(delegate(DialogueObject item)
        {
            if (item == null)
            {
                return false;
            }
            if (item.mMonster == null)
            {
                return false;
            }
            if (item.mMonster.code == code)
            {
                return true;
            }
            return false;

        });
    }

    void ResetAll()
    {
        if (mDialogueObjects.Count == 0)
        {
            return;
        }
        for (int i = 0; i < mDialogueObjects.Count; i++)
        {
            if (mDialogueObjects != null)
            {
                mDialogueObjects[i].Reset();
            }
        }
    }
    /// <summary>
    /// True only when the active scene's map config exists and has subtype 18; with no active scene
    /// it is false.
    /// </summary>
    bool IsArena()
    {
        if (WorldState.activeScene != null)
        {
            Database.Cfgmapsetting map = Database.Cfgmapsetting.Get(WorldState.activeScene.mapId);
            if (map != null && map.subtype == 18)
            {
                return true;
            }
        }
        return false;
    }
   
    #endregion
    /// <summary>
    /// 单个对话单位
    /// </summary>
    class DialogueObject
    {
        /// <summary>
        /// Chance factors from 1 to 10 used by BePass: 10 always passes and 1 never does.
        /// </summary>
        int mChanceToolDia = 1; //概率系数 气泡
        int mChanceToolPliz = 1;//概率系数 对词

        /// <summary>
        /// Maps each trigger key to candidate content: 0 target attacked, 1 self attacked, 2 target
        /// died, 3 self died, 4 running. Other keys are stored but never shown.
        /// </summary>
        Dictionary<int, List<string>> mTriggerTypesDia = new Dictionary<int, List<string>>();//触发条件集集合 气泡
        Dictionary<int, List<int>> mTriggerTypesPliz = new Dictionary<int, List<int>>();//触发条件集集合 对词

        /// <summary>
        /// Keys are copied in dictionary order so the ChoiceShow loops can index them by position;
        /// both dictionaries are filled once in the constructor, so keys and dictionaries stay in
        /// step.
        /// </summary>
        List<int> mKeysDia = new List<int>();//条件状态键值集合(冲突检测重遍历根据显示逻辑进行主动遍历) 气泡
        List<int> mKeysPliz = new List<int>();//条件状态键值集合(冲突检测重遍历根据显示逻辑进行主动遍历) 对词

        /// <summary>
        /// BePass sets this before each show, and the show clock's end callback reads it again to
        /// know which HUD slot to clear.
        /// </summary>
        int mShowType = 1; //1 气泡 2 对词

        float mPlizShowTime = 5f;//对词持续时间
        float mCD = 15f;//对词cd
        bool mIsCD = false;//是否cd中

        bool mIsShowing = false;//是否正在显示
        //以下数据状态类外赋值
        public bool mTargetBeAttacked = false;//攻击方攻击 信号
        public bool mTargetBeDie = false;//攻击方死亡 信号
        public bool mSelfBeAttacked = false;//自身被攻击 信号
        public bool mSelfBeDie = false;//自身死亡 信号
        public bool mSelfBRunning = false;//自身奔跑中
        Common.CommonHelper.Clocks mClocks;//cd计时器
        Common.CommonHelper.Clocks mShowClocks;//显示计时器

        string mContent = "";

        /// <summary>
        /// Flat pairs of trigger key and text built by InitData, for example {"0", textA, "3",
        /// textB}.
        /// </summary>
        string[] mDiaStrings;

        public Cfgmonsterbox mMonsterDialogCfg = null;
        public Monster mMonster = null;


        /// <summary>
        /// Stops early with a null config when the monster is null or has no dialogue config;
        /// DialogueManager.Update then drops the entry.
        /// </summary>
        public DialogueObject(Monster monster)
        {
            mMonster = monster;
            if (mMonster == null)
            {
                return;
            }
            mMonsterDialogCfg = InitData(monster.id);

            if (mMonsterDialogCfg == null)
            {
                return;
            }
            #region 数据计算

            // Integer division and then a clamp. Odds 55 gives 5, odds 5 gives 0 and is raised to
            // 1, and odds 200 gives 20 and is cut to 10.
            mChanceToolDia = Mathf.Clamp(mMonsterDialogCfg.odds1 / 10, 1, 10);
            mChanceToolPliz = Mathf.Clamp(mMonsterDialogCfg.odds2 / 10, 1, 10);

            // Bubbles use trigger1 with the texts from InitData, while numbered lines use trigger2
            // with the config's param2 values.
            InitTriggerData(ColltectAllTrigger(monster.id, 1), mDiaStrings, mTriggerTypesDia);//对话显示 string的map
            InitTriggerData(ColltectAllTrigger(monster.id, 2), mMonsterDialogCfg.param2, mTriggerTypesPliz);//对词 int的map
            mKeysDia.AddRange(mTriggerTypesDia.Keys);
            mKeysPliz.AddRange(mTriggerTypesPliz.Keys);
            if (mClocks == null)
            {
                // Cooldown clock of mCD seconds. Its first callback sets the CD flag; its second
                // clears that flag and wipes the event flags, so events raised during cooldown are
                // not acted on afterwards.
                mClocks = new Common.CommonHelper.Clocks(mCD, true,delegate { mIsCD = true; }, delegate { mIsCD = false; Reset();});
            }
            float showTime =mMonsterDialogCfg.time;
            if (mShowClocks == null)
            {
                // Display clock lasting the config's time. Its first callback marks content as
                // showing. Its second starts the cooldown clock, keeps the CD flag set and removes
                // whatever was shown, giving a bubble slot back for type 1.
                mShowClocks = new Common.CommonHelper.Clocks(showTime, true, delegate { mIsCD = true;mIsShowing = true; }, delegate
                {
                    if (mClocks != null)
                    {
                        mClocks.SetAlarm();
                    }
                    //结束状态处理
                    
                    mIsShowing = false;
                    mIsCD = true;
                    if (mShowType == 1)
                    {
                        HUDManager.GetInstance.SetDialogueBox(mMonster, "", 0f);
                        DialogueManager.mAllOpenDia--;
                    }
                    else if (mShowType == 2)
                    {
                        HUDManager.GetInstance.SetPliz(mMonster, 0, 0f);
                    }
                });
            }
            #endregion

        }
        #region 初始数据
        /// <summary>
        /// Scans every monsterbox config. Each one containing the id adds its non-empty p0 to p4
        /// texts as key/text pairs, and the last match becomes the returned config. With no configs
        /// at all, mDiaStrings stays null and bubbles get no data.
        /// </summary>
        Cfgmonsterbox InitData(int id)
        {
            Cfgmonsterbox mCurrDataCfg = null;
            List<string> diaStrings = new List<string>();
            List<Cfgmonsterbox> boxIds = new List<Cfgmonsterbox>();
            Cfgmonsterbox[] monsterbox = Cfgmonsterbox.GetAll();
            if (monsterbox != null && monsterbox.Length > 0)
            {
                for (int i = 0; i < monsterbox.Length; i++)
                {
                    if (monsterbox[i].ContainID(id))
                    {
                        boxIds.Add(monsterbox[i]);
                        if (!string.IsNullOrEmpty(monsterbox[i].p0))
                        {
                            diaStrings.Add("0");
                            diaStrings.Add(monsterbox[i].p0);
                        }
                        if (!string.IsNullOrEmpty(monsterbox[i].p1))
                        {
                            diaStrings.Add("1");
                            diaStrings.Add(monsterbox[i].p1);
                        }
                        if (!string.IsNullOrEmpty(monsterbox[i].p2))
                        {
                            diaStrings.Add("2");
                            diaStrings.Add(monsterbox[i].p2);
                        }
                        if (!string.IsNullOrEmpty(monsterbox[i].p3))
                        {
                            diaStrings.Add("3");
                            diaStrings.Add(monsterbox[i].p3);
                        }
                        if (!string.IsNullOrEmpty(monsterbox[i].p4))
                        {
                            diaStrings.Add("4");
                            diaStrings.Add(monsterbox[i].p4);
                        }

                        mCurrDataCfg = monsterbox[i];
                    }
                }
                mDiaStrings = diaStrings.ToArray();
            }
            return mCurrDataCfg;
        }

        /// <summary>
        /// Merges trigger1 or trigger2 from every box of the monster and keeps only the first copy
        /// of each key, so the dictionary Add in InitTriggerData never meets a duplicate.
        /// </summary>
        int[] ColltectAllTrigger(int id, int triggerType = 1)
        {
            List<int> triggers = new List<int>();
            List<Cfgmonsterbox> boxIds = Cfgmonsterbox.GetByMonsterId(id);
            foreach (Cfgmonsterbox boxId in boxIds)
            {
                int[] triggersSub = triggerType == 1 ? boxId.trigger1 : boxId.trigger2;
                if (triggersSub != null && triggersSub.Length > 0)
                {
                    foreach (int item in triggersSub)
                    {
                        if (!triggers.Contains(item))
                        {
                            triggers.Add(item);
                        }
                    }
                }
            }
            return triggers.ToArray();
        }

        /// <summary>
        /// 初始化Trigger数据 key 节点类型 string or int   每个trigger对应触发几个字符串content之一
        /// 参数键为-1的内容加入所有触发条件, 键为-2的内容补入没有内容的触发条件
        /// </summary>
        /// <param name="triggerAry"></param>
        /// <param name="dataDic"></param>
        void InitTriggerData<T>(int[] triggerAry, T[] paramAry, Dictionary<int, List<T>> dataDic)
        {
            // Nothing is built when either array is null or empty.
            if ((triggerAry == null) || (paramAry == null) || (triggerAry.Length == 0) || (paramAry.Length == 0))
            {
                return;
            }
            List<T> mustBeAttackedTypes = new List<T>();
            List<T> mustNotBeAttackedTypes = new List<T>();
            List<T> prarams = new List<T>(paramAry);
            // Params are read as key/value pairs; with an odd count no trigger gets an entry.
            // Convert.ToInt32 parses string keys and passes int keys through.
            if (prarams.Count % 2 == 0)
            {
                for (int i = 0; i < prarams.Count; i += 2)
                {
                    if (Convert.ToInt32(prarams[i]) == -1)
                    {
                        mustBeAttackedTypes.Add(prarams[i + 1]);
                    }
                    if (Convert.ToInt32(prarams[i]) == -2)
                    {
                        mustNotBeAttackedTypes.Add(prarams[i + 1]);
                    }
                }
            }

            // Example: params {0,a,1,b,-1,c,-2,d} with triggers {0,1,4} first gives 0:[a], 1:[b],
            // 4:[]. The -2 step then fills 4 with [d], and the -1 step adds c everywhere, ending
            // with 0:[a,c], 1:[b,c], 4:[d,c].
            for (int i = 0; i < triggerAry.Length; i++)
            {
                if (prarams.Count % 2 == 0)
                {
                    List<T> arrParams = new List<T>();
                    for (int j = 0; j < prarams.Count; j += 2)
                    {
                        if (Convert.ToInt32(prarams[j]) == triggerAry[i])
                        {
                            arrParams.Add(prarams[j + 1]);
                        }
                    }
                    dataDic.Add(triggerAry[i], arrParams);
                }
            }
            if (dataDic.Count > 0 && mustNotBeAttackedTypes.Count > 0)
            {
                List<int> arrTrigger = new List<int>(triggerAry);
                if (arrTrigger.Count > 0)
                {
                    for (int i = 0; i < arrTrigger.Count; i++)
                    {
                        // The indexer cannot miss, because the loop above added every trigger in
                        // triggerAry.
                        if (dataDic[arrTrigger[i]].Count == 0)
                        {
                            dataDic[arrTrigger[i]].AddRange(mustNotBeAttackedTypes);
                        }
                    }
                }
            }
            if (dataDic.Count > 0 && mustBeAttackedTypes.Count > 0)
            {
                for (int i = 0; i < mustBeAttackedTypes.Count; i++)
                {
                    foreach (int item in dataDic.Keys)
                    {
                        dataDic[item].Add(mustBeAttackedTypes[i]);
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 刷新数据
        /// </summary>
        public void Refrash()
        {
            if (mMonsterDialogCfg == null || mMonster == null)
            {
                return;
            }
            // While in cooldown only one clock advances: the display clock while content is
            // showing, otherwise the cooldown clock. No new content is chosen during this time.
            if (mIsCD)
            {
                if (!mIsShowing)
                {
                    if (mClocks != null)
                        mClocks.TimesUp(Time.deltaTime);
                }    
                else
                {
                    if (mShowClocks != null)
                        mShowClocks.TimesUp(Time.deltaTime);
                }
                    
                return;
            }

            // BePass rolls the chance and picks the kind; the chosen ChoiceShow method then acts
            // on whichever flags are set.
            if (BePass())
            {
                if (mShowType == 1)
                {
                    ChoiceShowDia(mTriggerTypesDia);
                }
                else if (mShowType == 2)
                {
                    ChoiceShowPliz(mTriggerTypesPliz);
                }
            }
        }


        /// <summary>
        /// 逻辑上是主角死亡对应的数据间清理，表现其实是怪物所有相关气泡条目
        /// </summary>
        public void ClearInfo()
        {
            // Both HUD slots are cleared whatever was showing, but the shared counter drops only
            // for an open bubble.
            HUDManager.GetInstance.SetPliz(mMonster, 0, 0f);
            HUDManager.GetInstance.SetDialogueBox(mMonster, "", 0f);
            if (mIsShowing && mShowType == 1)
            {
                mIsShowing = false;
                DialogueManager.mAllOpenDia--;
            }
        }
        #region 气泡停留
        void ChoiceShowDia(Dictionary<int, List<string>> dataHeap)
        {
            if (dataHeap.Count > 0)
            {
                // Each show calls Reset, which clears every flag, so at most one content is shown
                // per pass. It comes from the first key in dictionary order whose flag is set.
                for (int i = 0; i < dataHeap.Count; i++)
                {
                    switch (mKeysDia[i])
                    {
                        case 0:
                            if (mTargetBeAttacked)
                            {
                                ShowContentDia(dataHeap[mKeysDia[i]]);
                            }
                            break;
                        case 1:
                            if (mSelfBeAttacked)
                            {
                                ShowContentDia(dataHeap[mKeysDia[i]]);
                            }
                            break;
                        case 2:
                            if (mTargetBeDie)
                            {
                                ShowContentDia(dataHeap[mKeysDia[i]]);
                            }
                            break;
                        case 3:
                            if (mSelfBeDie)
                            {
                                ShowContentDia(dataHeap[mKeysDia[i]]);
                            }
                            break;
                        case 4:
                            if (mSelfBRunning)
                            {
                                ShowContentDia(dataHeap[mKeysDia[i]]);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void ShowContentDia(List<string> strList)
        {
            if (strList == null)
            {
                return;
            }
            if (strList.Count == 0)
            {
                return;
            }
            // With two or more bubbles already open across all monsters nothing is shown, and the
            // flags stay set.
            if (mAllOpenDia > 1)
            {
                return;
            }
            // Reseeds Unity's global generator from real time plus the shared offset, then picks
            // one text uniformly.
            UnityEngine.Random.InitState((int)Time.realtimeSinceStartup + mRandomTool);
            mRandomTool = mRandomTool + 1000;
            int index = UnityEngine.Random.Range(0, strList.Count);
            HUDManager.GetInstance.SetDialogueBox(mMonster, strList[index], 0f);
            DialogueManager.mAllOpenDia++;
            // Clearing the flags stops the same event from triggering again; the display clock is
            // started afterwards.
            Reset();
            if (mShowClocks != null)
            {
                mShowClocks.SetAlarm();
            }
        }
        #endregion

        #region 对词停留
        private void ChoiceShowPliz(Dictionary<int, List<int>> dataHeap)
        {
            if (dataHeap.Count > 0)
            {
                for (int i = 0; i < dataHeap.Count; i++)
                {
                    switch (mKeysPliz[i])
                    {
                        case 0:
                            if (mTargetBeAttacked)
                            {
                                ShowContentPliz(dataHeap[mKeysPliz[i]]);
                            }
                            break;
                        case 1:
                            if (mSelfBeAttacked)
                            {
                                ShowContentPliz(dataHeap[mKeysPliz[i]]);
                            }
                            break;
                        case 2:
                            if (mTargetBeDie)
                            {
                                ShowContentPliz(dataHeap[mKeysPliz[i]]);
                            }
                            break;
                        case 3:
                            if (mSelfBeDie)
                            {
                                ShowContentPliz(dataHeap[mKeysPliz[i]]);
                            }
                            break;
                        case 4:
                            if (mSelfBRunning)
                            {
                                ShowContentPliz(dataHeap[mKeysPliz[i]]);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        private void ShowContentPliz(List<int> strList)
        {
            if (strList == null)
            {
                return;
            }
            if (strList.Count == 0)
            {
                return;
            }
            UnityEngine.Random.InitState((int)Time.realtimeSinceStartup + mRandomTool);
            mRandomTool = mRandomTool + 1;
            // Count-1 minus a roll in [0, Count) stays within [0, Count); with 3 items a roll of 0
            // gives index 2. This first index only feeds the second seed, which is based on frame
            // count, and the second roll is the one used.
            int index = strList.Count - 1 - UnityEngine.Random.Range(0, strList.Count);
            UnityEngine.Random.InitState(Time.frameCount + index);
            index = strList.Count - 1 - UnityEngine.Random.Range(0, strList.Count);
            HUDManager.GetInstance.SetPliz(mMonster, strList[index], 0f);
            Reset();
            if (mShowClocks != null)
            {
                mShowClocks.SetAlarm();
            }
        }
        #endregion
        /// <summary>
        /// 按概率判定是否显示对词或气泡
        /// </summary>
        /// <returns></returns>
        private bool BePass()
        {
            mRandomTool = mRandomTool + 10;
            UnityEngine.Random.InitState((int)Time.realtimeSinceStartup + mRandomTool);
            // Range(1,10) returns 1 to 9, so 11 minus it is 2 to 10. With a factor of 5 the check
            // passes for rolls 6 to 9, four chances in nine. Numbered lines are tried first, and
            // bubbles only when that roll fails.
            if (11 - UnityEngine.Random.Range(1, 10) <= mChanceToolPliz)
            {
                mShowType = 2;
                return true;
            }
            mRandomTool = mRandomTool + 1000;
            UnityEngine.Random.InitState((int)Time.realtimeSinceStartup + mRandomTool);
            if (11 - UnityEngine.Random.Range(1, 10) <= mChanceToolDia)
            {
                mShowType = 1;
                return true;
            }
            return false;
        }





        /// <summary>
        /// Clears every event flag; runs after each show and when cooldown ends.
        /// </summary>
        public void Reset()
        {
            mTargetBeAttacked = false;
            mTargetBeDie = false;
            mSelfBeAttacked = false;
            mSelfBeDie = false;
            mSelfBRunning = false;
        }
    }
}
