/*
 * Plays back a server-driven turn-based pet battle. Initialize loads a battlefield prefab and
 * reads each camp's slot transforms, CreateActor spawns pets or monsters into those slots, and
 * AddBattleMsg queues result messages from the server. Each Tick, after a three-second countdown,
 * takes one queued result once the previous actor has finished, turns it into per-actor text
 * commands in m_cmds, and hands one command to each idle actor. More results are requested while
 * fewer than two are queued, and the end request goes out once the turn is over, the queue is
 * empty and the last runner is idle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common;

public class TurnBasedMultiplayerController : MonoBehaviour
{
    /// <summary>
    /// inSkillRetMark separates an actor code from its hp, and BetweenSkillRetMark ends each entry
    /// in the string BuildSkillRet builds.
    /// </summary>
    static public string inSkillRetMark = "$";
    static public string BetweenSkillRetMark = "&";


    /// <summary>
    /// Keyed by the codes GenCode hands out; GetActor and Tick resolve slot codes through it.
    /// </summary>
    Dictionary<ulong, PelnoTra.Character> m_actors;//人物对象
    /// <summary>
    /// A first-in-first-out queue per actor code: UseSkill, Move and MoveToPos append, and FetchCmd
    /// takes from the front.
    /// </summary>
    Dictionary<ulong, ListString> m_cmds;//人物命令工作队列
    /// <summary>
    /// m_groups[camp][index] holds an actor code. Initialize adds one 0 placeholder per slot found,
    /// so valid indexes match the slot count and 0 marks an empty slot.
    /// </summary>
    List<ulong>[] m_groups;//对战阵营信息
    List<UnityEngine.Transform>[] m_slots;//对战场站位

    /// <summary>
    /// Results in arrival order; FetchMsg removes from the front, one per finished command round.
    /// </summary>
    List<Network.Messages.TrunBattleResult> m_msgList = new List<Network.Messages.TrunBattleResult>();//从服务器请求的数据

    PelnoTra.Scene m_scene;
    Transform m_battlefield;
    Vector3 m_battleFiledPos = new Vector3(-9, -1.6f, -250);
    private const string m_battleFieldPath = "Prefab/TBMBattleField";
    private const float m_moveRadiusCorrect = 0.5f;

    public bool initialized = false;
    PelnoTra.Character m_nowRunMan;

    //请求客户端战报
    private const float m_requestMsgWaitTimeConst = 3;
    /// <summary>
    /// Seconds left before another result request may go out; AddBattleMsg resets it to 0 so the
    /// next check may request at once.
    /// </summary>
    float m_requestMsgWaitTime = 0;

    //本回合是否结束
    public bool m_thisTurnOver = false;
    public bool thisTurnOver { set { m_thisTurnOver = value; } }

    /// <summary>
    /// Ensures EndBattle runs at most once per Initialize from Tick.
    /// </summary>
    private bool m_isHandleEnd = false;

    private const int m_countDownTimeConst = 3;
    /// <summary>
    /// Millisecond timestamp taken at Initialize; Tick does nothing until 3000 ms have passed,
    /// matching the three-second countdown panel.
    /// </summary>
    private double m_countDownTime;

    /// <summary>
    /// Set from outside through missleEnd; CheckCmdDone and IsBattleEnd both wait while it is
    /// false.
    /// </summary>
    private bool m_missleEnd = true;
    public bool missleEnd { get { return m_missleEnd; } set { m_missleEnd = value; } }

    //一次请求战报条数
    private const int m_requestMsgNum = 7;

    //小于此数据时进行请求
    private const int m_minMsgNumToRequestMsg = 2;

    /// <summary>
    /// Returns true only when both m_groups and m_slots exist with groupscount entries. A missing
    /// group transform nulls m_slots and makes it return false. Existing actor and command
    /// dictionaries are reused. Because the wait time is reset to 0, the turn flag is cleared and
    /// the queue is emptied, CheckRequestCmd(0) sends a request for seven results immediately.
    /// </summary>
    public bool Initialize(PelnoTra.Scene scene, int groupscount)
    {
        initialized = true;
        m_scene = scene;

        thisTurnOver = false;
        m_isHandleEnd = false;
        m_missleEnd = true;
        m_countDownTime = GameTime.GetNowTimeMillisecond();
        m_requestMsgWaitTime = 0;

        if (m_msgList != null)
            m_msgList.Clear();
        if (m_actors == null)
            m_actors = new Dictionary<ulong, PelnoTra.Character>();
        if (m_cmds == null)
            m_cmds = new Dictionary<ulong, ListString>();

        if (groupscount > 0)
        {
            m_groups = new List<ulong>[groupscount];
            for (int i = 0; i < groupscount; ++i)
            {
                m_groups[i] = new List<ulong>();
            }

            // Slots are read as "groups/group1/point1" through "point10"; reading stops at the
            // first missing point, so each camp has at most 10 slots.
            // Loaded at once: the pool's loader answers a bundle's model only a frame later.
            GameObject battlefiledModel = Instantiate(Res.ResManager.Instance.SyncLoadAsset(m_battleFieldPath)) as GameObject;
            if (battlefiledModel != null)
            {
                battlefiledModel.transform.parent = this.transform;
                m_battlefield = battlefiledModel.transform;
                m_battlefield.localPosition = m_battleFiledPos;
                m_slots = new List<UnityEngine.Transform>[groupscount];
                string groupStr = "groups/group";
                for (int i = 0; i < groupscount; ++i)
                {
                    string groupfirendlyName = string.Format("{0}{1}", groupStr, (i + 1));
                    Transform nowGroupTrans = m_battlefield.FindChild(groupfirendlyName);
                    if (nowGroupTrans == null)
                    {
                        m_slots = null;
                        break;
                    }
                    // Each point found adds a slot and a matching 0 placeholder code.
                    for (int j = 0; j < 10; ++j)
                    {
                        string nameStr = string.Format("{0}/point{1}", groupfirendlyName, (j + 1));
                        Transform tans = m_battlefield.FindChild(nameStr);
                        if (tans == null)
                            break;
                        if (m_slots[i] == null)
                            m_slots[i] = new List<UnityEngine.Transform>();
                        m_slots[i].Add(tans);
                        m_groups[i].Add(0);
                    }
                    m_slots[i].TrimExcess();
                    m_groups[i].TrimExcess();
                }
            }
        }

        HideUIPanel();

        SetBattleCountdown();

        CheckRequestCmd(0);

        SinglePanelMgr.ClosePanel<PetRoundBattleResultPanel>();

        return m_groups != null && m_groups.Length == groupscount && m_slots != null && m_slots.Length == groupscount;
    }



    /// <summary>
    /// Calls Uninitialize on every actor and destroys the battlefield. It is detached first because
    /// Unity defers Destroy to the end of the frame, so the object leaves the hierarchy at once.
    /// m_msgList and m_codeGen are left as they are; Initialize clears the message list.
    /// </summary>
    public void Uninitialize()
    {
        if (m_slots != null)
        {
            for (int i = 0; i < m_slots.Length; ++i)
            {
                List<Transform> l = m_slots[i];
                if (l != null)
                {
                    l.Clear();
                    l = null;
                }
            }

            m_slots = null;
        }


        if (m_actors != null)
        {
            foreach (KeyValuePair<ulong, PelnoTra.Character> iterActor in m_actors)
            {
                iterActor.Value.Uninitialize();
            }
            m_actors.Clear();
            m_actors = null;
        }

        if (m_groups != null)
        {
            for (int i = 0; i < m_groups.Length; ++i)
            {
                List<ulong> l = m_groups[i];

                if (l != null)
                {
                    l.Clear();
                    l = null;
                }
            }
            m_groups = null;
        }

        if (m_cmds != null)
        {
            m_cmds.Clear();
            m_cmds = null;
        }

        m_scene = null;
        initialized = false;
        m_nowRunMan = null;
        thisTurnOver = false;
        m_isHandleEnd = false;
        m_countDownTime = 0;
        m_requestMsgWaitTime = 0;

        m_missleEnd = true;

        if (m_battlefield != null)
        {
            m_battlefield.parent = null;
            Destroy(m_battlefield.gameObject);
            m_battlefield = null;
        }
    }

    private void HideUIPanel()
    {
        if (Common.UIManager.Instance != null)
            Common.UIManager.Instance.HideAll();
    }

    private void ShowUIPanel()
    {
        if (Common.UIManager.Instance != null)
            Common.UIManager.Instance.ShowAll();
    }

    public void SetBattleCountdown()
    {
        Singleton<CountDownPanelLogic>.Instance.SetCountDown(true, DuelCountDownState.Start, m_countDownTimeConst);
    }


    /// <summary>
    /// camp阵营ID，index战斗单位序号，T类型，[0,...]
    /// </summary>
    /// <param name="camp"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public PelnoTra.Character CreateActor<T>(int camp, int index, uint id, string name)
    {
        PelnoTra.Character ret = null;
        // The index must be below the placeholder count, so only slots found at Initialize are
        // accepted.
        if (camp >= m_groups.Length || index < 0)
            return ret;
        if (m_groups[camp].Count <= index)
            return ret;

        Transform refTans = null;
        List<Transform> lstTransfrom = m_slots[camp];

        if (lstTransfrom.Count > index)
            refTans = lstTransfrom[index];

        if (refTans == null)
        {
            return ret;
        }

        PelnoTra.Character character = null;
        // Only PetActor and MonsterActor produce a character; any other T returns null. The slot's
        // world x and z become the start position, and the slot becomes the parent.
        System.Type type = typeof(T);
        if (type == typeof(PelnoTra.TurnBasedActor.PetActor))
        {
            character = CreatePet(id, name, refTans.position.x, refTans.position.z, refTans);
        }
        else if (type == typeof(PelnoTra.TurnBasedActor.MonsterActor))
        {
            character = CreateMonster(id, name, refTans.position.x, refTans.position.z, refTans);
        }

        if (character != null)
            character.props.SetBaseProp(RolebaseAttribute.Camp, (int)camp);

        if (character != null)
        {
            // Writing the code into the slot is what lets GetActor(camp, index) and Tick find this
            // character.
            m_groups[camp][index] = character.code;
            m_actors[character.code] = character;
            ret = character;
        }
        return ret;
    }


    /// <summary>
    /// 根据角色的唯一标识返回角色实体
    /// </summary>
    /// <returns>The actor.</returns>
    /// <param name="code">Code.</param>
    public PelnoTra.Character GetActor(ulong code)
    {
        // Returns null for unknown codes or after Uninitialize.
        PelnoTra.Character ret = null;
        if (m_actors != null)
        {
            m_actors.TryGetValue(code, out ret);
        }
        return ret;
    }


    /// <summary>
    /// 解析战报为本地指令。
    /// </summary>
    /// <param name="bResult"></param>
    void AnalysisBattleMsgToCmd(Network.Messages.TrunBattleResult bResult)
    {
        // A null result, as FetchMsg returns on an empty queue, does nothing. Only the first hit
        // target is used for movement and the skill target, while every target's hp goes into the
        // skill string. The attacker's queue receives in order: an approach move, the animeffect,
        // and a move back. The turn signal is emitted even when the skill list is empty.
        if (bResult != null)
        {
            if (bResult.m_bl != null && bResult.m_bl.Count > 0)//发动技能
            {
                Network.Messages.BeAttack tempBeAttackResult = bResult.m_bl[0];
                bool isShouldMove = SkillShouldMove(bResult.m_id);
                if (isShouldMove)
                {
                    Move((int)bResult.m_camp, (int)bResult.m_pos, (int)tempBeAttackResult.m_camp, (int)tempBeAttackResult.m_pos);
                }
                UseSkill((int)bResult.m_camp, (int)bResult.m_pos, (int)tempBeAttackResult.m_camp, (int)tempBeAttackResult.m_pos, (int)bResult.m_id, BuildSkillRet(bResult.m_bl));
                if (isShouldMove)
                {
                    MoveBack(bResult.m_camp, bResult.m_pos);
                }
                List<ulong> beAttackList = new List<ulong>();
                for (int i = 0; i < bResult.m_bl.Count; ++i)
                {
                    Network.Messages.BeAttack msg = bResult.m_bl[i];
                    PelnoTra.Character actor = GetActor((int)msg.m_camp, (int)msg.m_pos);
                    if (actor != null)
                    {
                        beAttackList.Add(actor.code);
                    }
                }
                Game.Sig.PetRoundBattle.emit_BeAttackPets(beAttackList);
            }

            Game.Sig.PetRoundBattle.emit_PetBattleTurn(bResult.m_turn);
        }
    }


    /// <summary>
    /// 向本地添加一个战报信息
    /// </summary>
    /// <param name="resluts"></param>
    public void AddBattleMsg(List<Network.Messages.TrunBattleResult> resluts)
    {

        if (resluts != null)
        {
            // Appended after anything still queued, so results play in arrival order.
            m_msgList.AddRange(resluts);
        }
        m_requestMsgWaitTime = 0;
    }


    /// <summary>
    /// 是否为要移动的攻击技能
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    bool SkillShouldMove(uint skillId)
    {
        // An unknown skill returns false, so the attacker stays in place; a skill without a
        // missile effect makes it walk up to the target.
        SkillProtoClient skillInfo = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
        if (skillInfo != null)
        {
            if (string.IsNullOrEmpty(skillInfo.m_baseData.SkillMissileSfx))
                return true;
        }
        return false;
    }

    /// <summary>
    /// 组合skill返回值,"codeAdamage&codeBdamage&", eg: "123$20&113$23&"
    /// </summary>
    /// <returns>The skill ret.</returns>
    /// <param name="resultList">Result list.</param>
    string BuildSkillRet(List<Network.Messages.BeAttack> resultList)
    {
        // A null or empty list gives an empty string, and targets whose slot holds no actor are
        // skipped.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (resultList != null)
        {
            for (int i = 0; i < resultList.Count; ++i)
            {
                Network.Messages.BeAttack loopResult = resultList[i];
                ulong actorCode = TransformPosToCode(loopResult.m_camp, loopResult.m_pos);
                if (actorCode != 0)
                {
                    sb.Append(actorCode);
                    sb.Append(inSkillRetMark);
                    sb.Append(loopResult.m_hp);
                    sb.Append(BetweenSkillRetMark);
                }
            }
        }
        return sb.ToString();
    }

    ulong TransformPosToCode(int actorCamp, int actorIndex)
    {
        // 0 means no actor, since GenCode never returns 0.
        PelnoTra.Character character = GetActor(actorCamp, actorIndex);
        if (character != null)
            return character.code;
        return 0;
    }

    /// <summary>
    /// 命令一个角色跑至另一个角色位置
    /// </summary>
    /// <param name="actorCamp">Actor camp.</param>
    /// <param name="actorIndex">Actor index.</param>
    /// <param name="targetCamp">Target camp.</param>
    /// <param name="targetIndex">Target index.</param>
    public void Move(int actorCamp, int actorIndex, int targetCamp, int targetIndex)
    {
        // Nothing is queued when either side has no actor.
        PelnoTra.Character actor = GetActor(actorCamp, actorIndex);
        PelnoTra.Character target = GetActor(targetCamp, targetIndex);
        Move(actor, target);
    }
    /// <summary>
    /// 命令一个角色回到预站位
    /// </summary>
    /// <param name="actorCamp">Actor camp.</param>
    /// <param name="actorIndex">Actor index.</param>
    public void MoveBack(int actorCamp, int actorIndex)
    {
        // Queues a move back to the actor's own slot with a third argument of 1, where the
        // approach move in Move passes 0.
        PelnoTra.Character actor = GetActor(actorCamp, actorIndex);
        Transform target = GetSlot(actorCamp, actorIndex);
        if (target != null)
            MoveToPos(actor, new Vector2(target.position.x, target.position.z), 1);
    }

    /// <summary>
    /// 命令一个角色对另一个角色使用某个技能
    /// </summary>
    /// <param name="actorCamp">Actor camp.</param>
    /// <param name="actorIndex">Actor index.</param>
    /// <param name="targetCamp">Target camp.</param>
    /// <param name="targetIndex">Target index.</param>
    /// <param name="skillid">Skillid.</param>
    public void UseSkill(int actorCamp, int actorIndex, int targetCamp, int targetIndex, int skillid, string skillret)
    {
        // The command is queued on the attacker and waits for its earlier commands to finish; its
        // fields are a literal 1, the target code, the skill id and the BuildSkillRet string.
        PelnoTra.Character actor = GetActor(actorCamp, actorIndex);
        PelnoTra.Character target = GetActor(targetCamp, targetIndex);
        if (actor == null || target == null)
            return;
        string cmdstring = string.Format("animeffect {0} {1} {2} {3}", 1, target.code, skillid, skillret);
        ListString cmdlist = null;
        if (!m_cmds.TryGetValue(actor.code, out cmdlist))
        {
            cmdlist = new ListString();
            m_cmds[actor.code] = cmdlist;
        }
        cmdlist.Add(cmdstring);
    }

    //实时跳动需要的计算和动作交付.
    public void Tick(float deltatime)
    {
        // Steps run in this order: the countdown gate, then fetching the next result only if the
        // previous runner has finished, then one command for each idle actor. Camps and slots are
        // scanned in order, so m_nowRunMan ends as the last actor given a command on this pass.
        if (GameTime.GetNowTimeMillisecond() - m_countDownTime < m_countDownTimeConst * 1000)
            return;

        if (CheckCmdDone())
        {
            AnalysisBattleMsgToCmd(FetchMsg());
            CheckRequestCmd(deltatime);//请求后续战报
        }

        bool isExcuting = false;
        for (int i = 0; i < m_groups.Length; ++i)
        {
            List<ulong> group = m_groups[i];
            if (group != null)
            {
                for (int j = 0; j < group.Count; ++j)
                {
                    ulong actorCode = group[j];
                    PelnoTra.Character actor = null;
                    m_actors.TryGetValue(actorCode, out actor);
                    if (actor == null)
                    {
                        // A code with no actor has one of its leftover commands dropped per pass,
                        // draining the queue RemoveActor left behind.
                        if (actorCode != 0)
                        {
                            //丢弃已移除角色的一条指令
                            FetchCmd(actorCode);
                        }
                        continue;
                    }
                    if (actor.actionCmdController != null && actor.actionCmdController.IsActionExecuting() == false)
                    {
                        string cmd = FetchCmd(actorCode);
                        if (!string.IsNullOrEmpty(cmd))
                        {
                            isExcuting = true;
                            m_nowRunMan = actor;
                            actor.RunASMCmd(cmd);
                        }
                    }
                }
            }
        }


        //战斗结束时，通知服务器
        if (m_isHandleEnd == false && isExcuting == false && IsBattleEnd())
        {
            m_isHandleEnd = true;
            EndBattle();
        }


        // Iterates a copy of the keys so m_actors can change during Update without breaking
        // enumeration; removed keys fail TryGetValue and are skipped.
        List<ulong> keys = m_actors.Keys.ToList<ulong>();
        if (keys != null)
        {
            for (int index = 0; index < keys.Count; index++)
            {
                PelnoTra.Character _mGs = null;
                if (m_actors.TryGetValue(keys[index], out _mGs) &&
                    (_mGs != null && _mGs.transform != null))
                {

                    _mGs.Update(deltatime);
                }
            }
        }
    }

    /// <summary>
    /// 创建npc怪物
    /// </summary>
    /// <returns>The monster.</returns>
    /// <param name="monsterId">Monster identifier.</param>
    /// <param name="name">Name.</param>
    /// <param name="x">The x coordinate.</param>
    /// <param name="z">The z coordinate.</param>
    /// <param name="parent">父容器</param>
    public PelnoTra.TurnBasedActor.MonsterActor CreateMonster(uint monsterId, string name, float x, float z, Transform parent)
    {
        // Speed is the configured move speed times GetConfSpeedUp. The character faces along the
        // slot's forward direction. A failed Initialize is undone and returns null, and any
        // exception is swallowed and also returns null.
        Database.Cfgmonster cfgmonster = Database.Cfgmonster.GetFromDict((int)monsterId);
        if (cfgmonster == null)
            return null;

        PelnoTra.RoleLoader.MonsterInitInfo initInfo = new PelnoTra.RoleLoader.MonsterInitInfo();
        initInfo.m_id = monsterId;
        initInfo.m_x = x;
        initInfo.m_z = z;
        initInfo.m_speed = cfgmonster.MoveSpeed * GetConfSpeedUp();
        initInfo.m_code = GenCode();
        if (string.IsNullOrEmpty(name))
            name = initInfo.MakeName();

        try
        {
            PelnoTra.TurnBasedActor.MonsterActor monsterActor = new PelnoTra.TurnBasedActor.MonsterActor();
            if (monsterActor.Initialize(m_scene, initInfo))
            {
                monsterActor.gameObject.name = name;

                monsterActor.gameObject.transform.parent = parent;

                Vector3 lookPos = parent.position + parent.forward;
                monsterActor.LookAtPosition(lookPos, false);

                monsterActor.bodyScale = (float)cfgmonster.ModelScal;
                m_actors.Add(initInfo.m_code, monsterActor);
                return monsterActor;
            }
            else
            {
                monsterActor.Uninitialize();
            }
        }
        catch (System.Exception)
        {
        }


        return null;
    }
    //创建宠物
    public PelnoTra.TurnBasedActor.PetActor CreatePet(uint petId, string name, float x, float z, Transform parent)
    {
        // Mirrors CreateMonster, but uses run speed and also applies the pet's animation speed
        // scale and battle model scale.
        Database.Cfgpet cfgMonster = Database.Cfgpet.Get((int)petId);
        if (cfgMonster == null)
            return null;

        PelnoTra.RoleLoader.PetInitInfo initInfo = new PelnoTra.RoleLoader.PetInitInfo();
        initInfo.m_id = petId;
        initInfo.m_x = x;
        initInfo.m_z = z;
        initInfo.m_speed = cfgMonster.RunSpeed * GetConfSpeedUp();
        initInfo.m_code = GenCode();
        if (string.IsNullOrEmpty(name))
            name = initInfo.MakeName();

        try
        {
            PelnoTra.TurnBasedActor.PetActor petActor = new PelnoTra.TurnBasedActor.PetActor();
            if (petActor.Initialize(m_scene, initInfo))
            {
                petActor.gameObject.name = name;
                petActor.gameObject.transform.parent = parent;

                Vector3 lookPos = parent.position + parent.forward;
                petActor.LookAtPosition(lookPos, false);

                petActor.moveSpeedScale = cfgMonster.AnimSpeedScale;
                petActor.bodyScale = cfgMonster.petwarModelScale;
                m_actors.Add(initInfo.m_code, petActor);
                return petActor;
            }
            else
            {
                petActor.Uninitialize();
            }
        }
        catch (System.Exception)
        {
        }
        return null;
    }

    float GetConfSpeedUp()
    {
        // A value of 0 is treated as unset and gives 1. Example: a setting of 1.5 makes every
        // actor move 1.5 times faster.
        float speedUp = Database.Cfgglobalsetup.GetFloat("pet_warspeed");
        if (speedUp != 0)
            return speedUp;
        return 1f;
    }

    private void EndBattle()
    {
        // The end request is sent only when the PetActivityManager instance exists, since it
        // supplies the battle type.
        Game.Sig.PetRoundBattle.emit_PetBattleOver();
        CloseCountDownPanel();
        Network.Messages.U2GS_RequestBattleEnd msg = new Network.Messages.U2GS_RequestBattleEnd();
        if (Singleton<MountAndPet.PetActivityManager>.Instance != null)
        {
            msg.m_type = Singleton<MountAndPet.PetActivityManager>.Instance.BattleType;
            Network.Networker.Instance.SendMessage(msg);
        }

    }
    //关闭三二一倒计时
    private void CloseCountDownPanel()
    {
        if (Singleton<SinglePanelMgr>.Instance != null)
        {
            CountDownPanel tempCountDown = Singleton<SinglePanelMgr>.Instance.TryGetCountDownPanel();
            if (tempCountDown != null)
            {
                if (Common.UIManager.Instance != null)
                {
                    Common.UIManager.Instance.CloseScene(tempCountDown, true);
                }
            }
        }
    }
    /// <summary>
    /// 宠物战斗结束
    /// </summary>
    public void CloseBattleFiled()
    {
        // Restores the UI hidden by Initialize, then tears everything down.
        ShowUIPanel();
        Uninitialize();
    }

    //上一轮指令是否执行完毕。
    bool CheckCmdDone()
    {
        bool ret = false;
        ListString cmdlist = null;
        // True when no command has run yet, or when the runner is idle, has no commands left and
        // no missile is in flight. A runner without an action controller keeps this false until
        // RemoveActor clears m_nowRunMan.
        if (m_nowRunMan == null || ((m_nowRunMan.actionCmdController != null && m_nowRunMan.actionCmdController.IsActionExecuting() == false) &&
                                    (!m_cmds.TryGetValue(m_nowRunMan.code, out cmdlist) || (cmdlist.Count == 0)) && missleEnd))
        {
            ret = true;
        }

        return ret;
    }

    bool IsBattleEnd()
    {
        // Needs a non-null runner, so a battle in which no command ever ran does not end through
        // Tick.
        return m_thisTurnOver && m_msgList.Count == 0 && m_nowRunMan != null && m_nowRunMan.actionCmdController != null && !m_nowRunMan.actionCmdController.IsActionExecuting() && m_missleEnd;
    }

    void Awake()
    {

    }

    uint m_codeGen = 0;
    /// <summary>
    /// Pre-increment makes the first code 1, keeping 0 free as the empty-slot marker; the counter
    /// is not reset between battles.
    /// </summary>
    uint GenCode()
    {
        return ++m_codeGen;
    }

    /// <summary>
    /// If still initialized, sends a skip request and the end request before tearing down.
    /// </summary>
    void OnDestroy()
    {
        if (initialized)
        {
            SkipBattle();
            CloseBattleFiled();
        }
        else
        {
            Uninitialize();
        }

    }

    //让Actor行动到Target位置
    void Move(PelnoTra.Character actor, PelnoTra.Character target)
    {
        if (actor == null || target == null)
            return;
        // The stop circle's radius is both body radii minus 0.5. Example: radii of 1 and 1 give
        // 1.5; an actor at (0,0) with a target at (5,0) stops at (3.5,0). If there is no
        // intersection, the target's centre is used.
        Common.Math2d.Circle cir;
        cir.center = target.position2d;
        cir.radius = target.logicBodyRadius + actor.logicBodyRadius - 0.5f;

        Common.Math2d.LineSegment seg;
        seg.start = actor.position2d;
        seg.end = cir.center;
        Vector2 pos = cir.center;

        //相交点
        Vector2[] pts = Common.Math2d.Intersect_LineSegment_Circle(cir, seg);
        if (pts != null && pts.Length > 0)
        {
            pos = pts[0];
        }

        string cmdstring = string.Format("simplemove {0} {1} 0", pos.x, pos.y);
        ListString cmdlist = null;
        if (!m_cmds.TryGetValue(actor.code, out cmdlist))
        {
            cmdlist = new ListString();
            m_cmds[actor.code] = cmdlist;
        }
        cmdlist.Add(cmdstring);
    }

    void MoveToPos(PelnoTra.Character actor, Vector2 pos, uint resetflag = 0)
    {
        if (actor == null)
            return;

        // resetflag is passed through as the command's third argument.
        string cmdstring = string.Format("simplemove {0} {1} {2}", pos.x, pos.y, resetflag);
        ListString cmdlist = null;
        if (!m_cmds.TryGetValue(actor.code, out cmdlist))
        {
            cmdlist = new ListString();
            m_cmds[actor.code] = cmdlist;
        }
        cmdlist.Add(cmdstring);
    }

    void UseSkill()
    {

    }

    PelnoTra.Character GetActor(int camp, int index)
    {
        PelnoTra.Character ret = null;
        // Out-of-range camp or index gives null, and so does a placeholder 0 slot, since no actor
        // has code 0.
        if (m_groups == null || m_groups.Length <= camp || m_groups[camp].Count <= index)
            return ret;

        ulong code = m_groups[camp][index];

        m_actors.TryGetValue(code, out ret);

        return ret;
    }

    public void RemoveActor(ulong code)
    {
        // Only m_actors is changed: the code stays in m_groups and its commands in m_cmds, which
        // Tick drains later. Clearing m_nowRunMan keeps CheckCmdDone from waiting on the removed
        // actor.
        if (m_actors != null)
            if (m_actors.ContainsKey(code))
            {
                m_actors.Remove(code);
            }


        if (m_nowRunMan != null && m_nowRunMan.code == code)
            m_nowRunMan = null;
    }

    //从消息队列中取出战报
    Network.Messages.TrunBattleResult FetchMsg()
    {
        // Null when the queue is empty.
        Network.Messages.TrunBattleResult ret = null;
        if (m_msgList.Count > 0)
        {
            ret = m_msgList[0];

            m_msgList.RemoveAt(0);
        }

        return ret;
    }


    //获取指定阵营栏位位置
    Transform GetSlot(int camp, int index)
    {
        // Null when camp or index is out of range or the camp has no slot list.
        Transform ret = null;
        if (m_slots == null || m_slots.Length <= camp)
            return ret;
        List<Transform> pts = m_slots[camp];
        if (pts == null || pts.Count <= index)
            return ret;

        ret = pts[index];
        return ret;
    }

    //从指令队列中取出指令
    string FetchCmd(ulong code)
    {
        // An empty string when the actor has no queue or the queue is empty.
        string ret = string.Empty;
        ListString cmdlist = null;
        if (m_cmds.TryGetValue(code, out cmdlist) && cmdlist.Count != 0)
        {
            ret = cmdlist[0];

            cmdlist.RemoveAt(0);
        }

        return ret;
    }

    //控制是否向服务器请求战斗信息
    void CheckRequestCmd(float deltTime)
    {
        // Example: with one result queued, the turn not over and the wait at 0, a request for
        // seven goes out and the next one is held back for 3 seconds unless AddBattleMsg resets
        // the wait.
        if (m_requestMsgWaitTime > 0)
        {
            m_requestMsgWaitTime -= deltTime;
        }
        if (m_requestMsgWaitTime <= 0 && (!m_thisTurnOver) && m_msgList.Count < m_minMsgNumToRequestMsg)
        {
            Network.Messages.U2GS_RequestBattleAck msg = new Network.Messages.U2GS_RequestBattleAck();
            msg.m_num = m_requestMsgNum;
            Network.Networker.Instance.SendMessage(msg);
            m_requestMsgWaitTime = m_requestMsgWaitTimeConst;
        }
    }
    /// <summary>
    /// 点击跳过，快速结束战斗
    /// </summary>
    public void SkipBattle()
    {
        // Sends a result request with a count of 0, then ends the battle locally at once.
        RequestEndBattleMsg();
        EndBattle();
    }

    private void RequestEndBattleMsg()
    {
        Network.Messages.U2GS_RequestBattleAck msg = new Network.Messages.U2GS_RequestBattleAck();
        msg.m_num = 0;
        Network.Networker.Instance.SendMessage(msg);
    }
}

/// <summary>
/// Read by GameTime.Tick, which fires the counter once m_beginTime is at or below GetCurTime and
/// then adds m_intervalSeconds; with an interval of 0 it fires on every pass.
/// </summary>
public class TimeIntervalConter
{
    public ulong m_beginTime;
    public ulong m_intervalSeconds;
    public TimeIntervalConter(ulong beginTime, ulong intervalSeconds)
    {
        m_beginTime = beginTime;
        m_intervalSeconds = intervalSeconds;
    }
}
