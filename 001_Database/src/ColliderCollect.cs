/*
 * Turns a trigger collider into a collectible that reports pickups by the local player to the
 * server. SetInfo loads the cooldown and gather count from the object config and arms the trigger.
 * Enter and stay callbacks run DoTrigger only while collection is not exhausted and off cooldown.
 * DoTrigger applies the race and battle-royale gates, sends U2GS_CollectObj with the object's
 * code, plays the pickup effect and starts the cooldown, which Update counts down. Reset re-arms
 * it with the configured count.
 */
using UnityEngine;
using Common.CommonHelper;
using Network.Messages;
using Network;
using PelroTo;
using Common;


public class ColliderCollect : MonoBehaviour {

    public class CollectInfo {

        public ulong code = 0;
        public uint id = 0;
        public string vfx = null;

        public CollectInfo(ulong _code,uint _id,string _vfx)
        {
            code = _code;
            id = _id;
            vfx = _vfx;
        }

    }

    int m_collectTimes = -1;
    /// <summary>
    /// Until SetInfo finds a config, these starting values keep the trigger time positive, so
    /// contacts are ignored.
    /// </summary>
    float m_intervalTime = float.MaxValue;
    /// <summary>
    /// Remaining cooldown; triggers act only at 0 or below, and Update subtracts frame time.
    /// </summary>
    float m_triggerTime = float.MaxValue;
    private CollectInfo cInfo = null;

    private bool isCollide = false;


    public void SetInfo(CollectInfo info)
    {
        cInfo = info;
        Database.Cfgobject cfg = Database.Cfgobject.Get((int)cInfo.id);
        if (cfg != null)
        {
            m_intervalTime = cfg.freshCD;
            m_collectTimes = cfg.gather_Times;
            m_triggerTime = 0;  // 初始化为0 这样才能收集
            isCollide = false;
        }

    }
    void OnTriggerEnter(Collider collider)
    {
        if (isCollide || m_triggerTime > 0)
        {
            return;
        }
        DoTrigger(collider);
    }

    void OnTriggerStay(Collider other)
    {
        if (isCollide || m_triggerTime > 0)
        {
            return;
        }
        // Stay runs on each physics step while inside, so a player standing in the trigger
        // collects again whenever the cooldown ends.
        DoTrigger(other);
    }

    void Update()
    {
        m_triggerTime -= Time.deltaTime;
    }

    void ShowGetVFX(string vfxname)
    {
        if (!string.IsNullOrEmpty(vfxname))
        {
            Singleton<VFXManager>.Instance.PlayAt(vfxname, transform.position, LayerUtils.SceneObject, null, 1f, 1f, true, true);
        }
    }

    void DoTrigger(Collider collider)
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene == null || scene.GetLocalPlayer() == null)
            return;

        // Only the local player's body collider counts; other colliders are ignored.
        if (scene.GetLocalPlayer().body == collider)
        {
            if (cInfo != null)
            {
                if (Database.MapUtil.MapIsRace(scene.mapId))
                {
                    Database.Cfgobject cfg = Database.Cfgobject.Get((int)cInfo.id);
                    if (cfg != null && cfg.param1 == 6)//涡轮
                    {
                        if (Singleton<BikeRaceManager>.Instance.CheckSkillIsFull())
                        {
                            //技能已满
                            return;
                        }
                    }
                }
                else if (Database.MapUtil.MapIsBattleRoyale(scene.mapId))
                {
                    Database.Cfgalive cfg = Database.Cfgalive.GetCfgaliveByObjectID((int)cInfo.id);
                    if (cfg != null && cfg.type > 0)//有等级的装备
                    {
                        // Returning here starts no cooldown, so the check and its message repeat
                        // on later stay callbacks.
                        if (!Singleton<BattleRoyaleManager>.Instance.CheckCanGetEquip(cfg))//不优于当前等级的装备
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                                Locale.TextManager.GetText_S(Locale.TextDef.alive_betterequip),
                                null,null,0, MsgPriority.Low, true, true);
                            return;
                        }
                    }
                }


                U2GS_CollectObj msg = new U2GS_CollectObj();
                msg.m_code = cInfo.code;
                Networker.Instance.SendMessage(msg);

                ShowGetVFX(cInfo.vfx);

                m_triggerTime = m_intervalTime;
                // Counts down the remaining gathers. With gather_Times 2, the first pickup leaves
                // 1; the second sets isCollide and leaves 0, which ends collection. A count of 0
                // is never decremented and never sets isCollide, so collection repeats every
                // cooldown.
                if (m_collectTimes == 1)
                {
                    isCollide = true;
                }


                if (m_collectTimes != 0)
                {
                    m_collectTimes--;
                }
            }
        }
    }

    public void Reset()
    {
        m_triggerTime = 0;
        isCollide = false;

        Database.Cfgobject cfg = Database.Cfgobject.Get((int)cInfo.id);
        if (cfg != null)
        {
            m_collectTimes = cfg.gather_Times;
        }
    }
}
