/*
 * Client-side monster handbook manager. Initialize binds six server messages to the OnNetMessage
 * overloads, and the public request methods send client messages whose replies return through
 * those handlers. The full handbook ack replaces the owned-entry list, rebuilds a
 * map-to-monster-config dictionary and then opens the panel. Later acks change entries in place,
 * and sync messages fill a pending-unlock list and a new-map flag. Count queries all go through
 * GetMonsterBook, so its unlock_way rule decides what counts as collected. Initialize must run
 * before any of these messages arrive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MonsterHandbook.Model;
using Network;
using Network.Messages;
using Database;
using Common;
using PelnoTra;
using MonsterHandbook.UI;

namespace MonsterHandbook.Model
{
    public class MonsterHandbookMgr : Singleton<MonsterHandbookMgr>, IMonsterHandbookMgr
    {
        public override void Initialize()
        {
            // The registration is kept in mMsgReg so Uninitialize can dispose it; each Bind
            // resolves the OnNetMessage overload by message type.
            mMsgReg = new NetMessageReg(
                    NetMessageReg.Bind<GS2U_MonsterBook_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_MonsterBookSnap_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_MonsterBookReward_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_MonsterBookUnlock_Ack>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_MonsterBookNeed_Sync>(OnNetMessage),
                    NetMessageReg.Bind<GS2U_MonsterBookEnterNewMap_Sync>(OnNetMessage)
                );
        }

        public override void Uninitialize()
        {
            // The null check lets Uninitialize run twice, or before Initialize, without throwing.
            if(mMsgReg != null)
            {
                mMsgReg.Dispose();
                mMsgReg = null;
            }
        }

        /// <summary>
        /// The counting methods call through this interface value because the members are explicit
        /// interface implementations and can't be reached through the class type.
        /// </summary>
        public static IMonsterHandbookMgr GetInterface()
        {
            return MonsterHandbookMgr.Instance;
        }

        #region 向服务器请求数据
        /// <summary>
        /// 向服务器请求图鉴数据
        /// </summary>
        void IMonsterHandbookMgr.RequestMHBData()
        {
            // The reply arrives later in the GS2U_MonsterBook_Ack handler, which rebuilds both
            // collections and opens MHBPanel.
            SendMsg_MonsterBook_Request();
        }

        #endregion

        #region 图鉴数据属性
        /// <summary>
        /// Hands out the live dictionary, which the full ack clears and refills, so a caller's
        /// reference sees those changes.
        /// </summary>
        Dictionary<Cfgmapsetting, List<Cfgmonster_file>> IMonsterHandbookMgr.AllMonsterCollection
        {
            get { return mAllMonsterCollection; }
        }
        #endregion

        #region 根据怪物ID判断该怪物是否被收集
        /// <summary>
        /// 根据怪物ID判断该怪物是否被收集
        /// </summary>
        /// <param name="id">怪物ID</param>
        /// <returns>返回该怪物对应的图鉴信息</returns>
        MonsterBook IMonsterHandbookMgr.GetMonsterBook(int id)
        {
            // An entry counts only if its config's unlock_way has exactly two values: [0]==1 needs
            // m_isSnap, and [0]==2 needs m_kill >= [1]. For example, with unlock_way {2,10},
            // m_kill 7 gives null and m_kill 10 returns the entry. A missing config or any other
            // shape gives null even when an entry exists.
            for(int i = 0; i < mMonsterBookCollection.Count; ++i)
            {
                MonsterBook monsterBook = mMonsterBookCollection[i];
                if(monsterBook.m_id == id)
                {
                    Cfgmonster_file mon = Cfgmonster_file.Get(id);
                    if(mon != null && mon.unlock_way != null && mon.unlock_way.Length == 2)
                    {
                        if(mon.unlock_way[0] == 1 && monsterBook.m_isSnap)
                        {
                            return monsterBook;
                        }
                        else if(mon.unlock_way[0] == 2 && monsterBook.m_kill >= mon.unlock_way[1])
                        {
                            return monsterBook;
                        }
                    }
                }
            }
            return null;
        }
        #endregion

        #region 获取已经拍摄的数量
        /// <summary>
        /// 获取已经拍摄的数量
        /// </summary>
        int IMonsterHandbookMgr.GetMyMonsterBookCount(List<Cfgmonster_file> monsterList)
        {
            // Each item triggers a full scan in GetMonsterBook, so cost grows with list size times
            // owned entries.
            if (monsterList == null)
                return 0;
            int count = 0;
            monsterList.ForEach(item => 
            {
                if (GetInterface().GetMonsterBook(item.monster_id) != null)
                    count++;
            });
            return count;
        }
        #endregion

        #region 获取已经解锁的数量
        /// <summary>
        /// 获取已经解锁的数量
        /// </summary>
        int IMonsterHandbookMgr.GetMyMonsterBookUnlockCount(List<Cfgmonster_file> monsterList)
        {
            if (monsterList == null)
                return 0;
            int count = 0;
            // Unlocked only counts entries that also pass GetMonsterBook's collected rule, so an
            // unlocked entry that fails the unlock_way check is not counted.
            monsterList.ForEach(item =>
            {
                MonsterBook book = GetInterface().GetMonsterBook(item.monster_id);
                if (book != null && book.m_isUnlock)
                    count++;
            });
            return count;
        }
        #endregion

        #region 获取已经领取奖励的数量
        /// <summary>
        /// 获取已经领取奖励的数量
        /// </summary>
        int IMonsterHandbookMgr.GetMyMonsterBookRewardCount(List<Cfgmonster_file> monsterList)
        {
            if (monsterList == null)
                return 0;
            int count = 0;
            // Rewarded entries are counted under the same collected rule as the unlock count.
            monsterList.ForEach(item =>
            {
                MonsterBook book = GetInterface().GetMonsterBook(item.monster_id);
                if (book != null && book.m_isReward)
                    count++;
            });
            return count;
        }
        #endregion

        #region 根据地图设置获取区域怪物集合
        /// <summary>
        /// 根据地图设置获取区域怪物集合
        /// </summary>
        List<Cfgmonster_file> IMonsterHandbookMgr.GetMonsterCollect(Cfgmapsetting cfg)
        {
            // Returns null for maps absent from the last full ack, including maps that had no
            // matching monster configs, since those were never added.
            if(!mAllMonsterCollection.ContainsKey(cfg))
                return null;
            return mAllMonsterCollection[cfg];
        }
        #endregion

        #region 拍照
        /// <summary>
        /// 拍照
        /// </summary>
        void IMonsterHandbookMgr.Photograph()
        {
            // Monsters are skipped if null, bodiless, farther from the local player than the
            // global setting, or already seen; only those whose body bounds intersect the camera
            // frustum get a snap request. outCameraList exists only so repeated IDs are skipped.
            // The distance setting is parsed with int.Parse for each monster.
            List<Monster> monsters = GameUtil.GetEntitiesFromWorldState<Monster>();
            /* 判断怪物是否存在于相机的视椎体内，如果存在则加入列表 */
            UnityEngine.Camera cam = WorldState.activeScene.camera;
            List<int> inCameraList = new List<int>();
            List<int> outCameraList = new List<int>();
            LocalPlayer lp = GameUtil.GetLocalPlayer();
            monsters.ForEach(monster => 
            {
                if (monster == null)
                    return;
                if (monster.body == null)
                    return;
                if (Vector3.Distance(lp.position, monster.position) > int.Parse(Cfgglobalsetup.Get("mons_photo_camera_distance").setpara))
                    return;
                if (inCameraList.Contains(monster.id) || outCameraList.Contains(monster.id))
                    return;
                if(GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), monster.body.bounds))
                    inCameraList.Add(monster.id);
                else
                    outCameraList.Add(monster.id);
            });
            inCameraList.ForEach(id => 
            {
                // One snap request per visible monster ID, narrowed to ushort for the message; the
                // replies arrive as GS2U_MonsterBookSnap_Ack.
                SendMsg_MonsterBookSnap_Request((ushort)id);
            });
        }
        #endregion

        #region 解锁怪物
        /// <summary>
        /// 解锁怪物
        /// </summary>
        /// <param name="id">怪物ID</param>
        void IMonsterHandbookMgr.UnLock(int id)
        {
            // The server's answer is handled by the GS2U_MonsterBookUnlock_Ack handler, which
            // updates the entry and raises UnLockEvent.
            SendMsg_MonsterBookUnLock_Request((ushort)id);
        }
        #endregion
        
        #region 是否有解锁项
        /// <summary>
        /// 是否有解锁项
        /// </summary>
        bool IMonsterHandbookMgr.HaveUnlockObject()
        {
            // Callers through the interface get this version, which checks only pending unlock
            // IDs; the public HaveUnlockObject below also counts newMapUnlock.
            return mUnLockList.Count > 0;
        }

        void IMonsterHandbookMgr.GetNewMap()
        {
            // Clears the flag set by GS2U_MonsterBookEnterNewMap_Sync; the public HaveUnlockObject
            // is the only reader.
            newMapUnlock = false;
        }
        #endregion
        #region 事件
        /// <summary>
        /// Handlers are stored in mUnLockDelegate and invoked with the monster ID after an unlock
        /// ack.
        /// </summary>
        event UnLock IMonsterHandbookMgr.UnLockEvent
        {
            add 
            {
                if(mUnLockDelegate == null)
                    mUnLockDelegate = value;
                else
                    mUnLockDelegate += value;
            }
            remove
            {
                if(mUnLockDelegate != null)
                    mUnLockDelegate -= value;
            }
        }

        /// <summary>
        /// Handlers are stored in mCanUnlockDelegate and invoked with the monster ID after a snap
        /// ack.
        /// </summary>
        event UnLock IMonsterHandbookMgr.CanUnLockEvent
        {
            add
            {
                if (mCanUnlockDelegate == null)
                    mCanUnlockDelegate = value;
                else
                    mCanUnlockDelegate += value;
            }
            remove
            {
                if (mCanUnlockDelegate != null)
                    mCanUnlockDelegate -= value;
            }
        }
        #endregion
        #region 网络包接收
        private void OnNetMessage(GS2U_MonsterBook_Ack msg)
        {
            // A null list becomes empty so later ForEach calls on it don't throw. For each map ID
            // with a config, every monster config whose area equals map.id is gathered, and maps
            // with no such monsters are left out.
            mMonsterBookCollection = msg.m_listMonster == null ? new List<MonsterBook>() : msg.m_listMonster;
            mAllMonsterCollection.Clear();
            if(msg.m_listMapID != null)
            {
                foreach (ushort item in msg.m_listMapID)
                {
                    Cfgmapsetting map = Cfgmapsetting.Get(item);
                    if(map != null)
                    {
                        List<Cfgmonster_file> monsFiles = new List<Cfgmonster_file>();
                        foreach (Cfgmonster_file file in Cfgmonster_file.GetAll())
                        {
                            if(file.area == map.id)
                                monsFiles.Add(file);
                        }
                        if(monsFiles.Count > 0)
                            mAllMonsterCollection.Add(map, monsFiles);
                    }
                }
            }

            // The panel opens only after both collections are rebuilt, so it reads the new data.
            MHBPanel.Open();
        }
        private void OnNetMessage(GS2U_MonsterBookSnap_Ack msg)
        {
            // Shows a low-priority system prompt with the monster's name, then notifies
            // CanUnLockEvent listeners; the snap ack itself doesn't modify mMonsterBookCollection.
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.monsterfile_unlock), Cfgmonster_file.Get(msg.m_id).monster_name), null, null, 0, MsgPriority.Low, true, true);
            if (mCanUnlockDelegate != null)
                mCanUnlockDelegate(msg.m_id);
        }
        private void OnNetMessage(GS2U_MonsterBookReward_Ack msg)
        {
            // Every owned entry with the matching ID is marked rewarded before the map-completion
            // check below reads those flags.
            mMonsterBookCollection.ForEach(item => 
            {
                if (item.m_id == msg.m_id)
                    item.m_isReward = true;
            });

            MHBTipPanel.Open().SetPanel(msg.m_id);
            /* 判断地图是否解锁 */
            List<Cfgmonster_file> monsters = null;
            Cfgmapsetting map = null;
            // The break leaves only the inner loop, so if the monster is listed under several
            // maps, the last map visited wins.
            foreach (KeyValuePair<Cfgmapsetting, List<Cfgmonster_file>> item in mAllMonsterCollection)
            {
                foreach (Cfgmonster_file monster in item.Value)
                {
                    if(monster.monster_id == msg.m_id)
                    {
                        map = item.Key;
                        monsters = item.Value;
                        break;
                    }
                }
            }
            if (monsters == null)
                return;
            // Counts rewarded owned entries among this map's monsters; for example, a map with 3
            // monsters and 2 rewarded gives cnt 2 < 3, so the progress view is not opened. It
            // opens only on an MHBPanel that is already found.
            int cnt = 0;
            for(int i = 0; i < monsters.Count; ++i)
            {
                for(int j = 0; j < mMonsterBookCollection.Count; ++j)
                {
                    if(monsters[i].monster_id == mMonsterBookCollection[j].m_id && mMonsterBookCollection[j].m_isReward)
                        ++cnt;
                }
            }
            if(cnt >= monsters.Count)
            {
                MHBPanel instance = UIManager.Instance.FindUISceneByType<MHBPanel>(false);
                if (instance != null)
                    if (map != null)
                    {
                        instance.OpneMHBProcess(map);
                    }

            }
        }
        private void OnNetMessage(GS2U_MonsterBookUnlock_Ack msg)
        {
            // Matching entries are marked unlocked and dropped from the pending list. If none
            // exists, a new entry with snap and unlock set is added, which passes GetMonsterBook
            // for unlock_way [0]==1; for [0]==2, its kill count of 0 passes only when [1] is 0 or
            // less.
            bool hasBook = false;
            mMonsterBookCollection.ForEach(item => 
            {
                if (item.m_id == msg.m_id)
                {
                    Debug.Log(msg.m_id);
                    hasBook = true;
                    item.m_isUnlock = true;
                    mUnLockList.Remove((uint)item.m_id);
                }
            });
            if (!hasBook)
            {
                MonsterBook temp = new MonsterBook();
                temp.m_id = msg.m_id;
                temp.m_isSnap = true;
                temp.m_isUnlock = true;
                mMonsterBookCollection.Add(temp);
                if (mUnLockList.Contains((uint)msg.m_id))
                    mUnLockList.Remove((uint)msg.m_id);
            }
            if (mUnLockDelegate != null)
                mUnLockDelegate(msg.m_id);
        }
        private void OnNetMessage(GS2U_MonsterBookNeed_Sync msg)
        {
            // Each listed reward ID is requested right away, matching
            // SendMsg_MonsterBookReward_Request, and the results come back as reward acks. Unlock
            // IDs are added to the pending list without duplicates.
            if(msg.m_listRewardID != null)
            {
                foreach (ushort id in msg.m_listRewardID)
                {
                    U2GS_MonsterBookReward_Request req = new U2GS_MonsterBookReward_Request();
                    req.m_id = id;
                    Networker.Instance.SendMessage(req);
                }
            }

            if(msg.m_listUnlockID != null)
            {
                foreach (ushort id in msg.m_listUnlockID)
                {
                    if(!mUnLockList.Contains((uint)id))
                        mUnLockList.Add((uint)id);
                }
            }
        }
        private void OnNetMessage(GS2U_MonsterBookEnterNewMap_Sync msg)
        {
            // Stays set until GetNewMap clears it.
            newMapUnlock = true;
        }
        private void SendMsg_MonsterBook_Request()
        {
            // The request has no fields; the handbook ack handler processes the reply.
            U2GS_MonsterBook_Request req = new U2GS_MonsterBook_Request();
            Networker.Instance.SendMessage(req);
        }
        private void SendMsg_MonsterBookSnap_Request(ushort id)
        {
            U2GS_MonsterBookSnap_Request req = new U2GS_MonsterBookSnap_Request();
            req.m_id = id;
            Networker.Instance.SendMessage(req);
        }
        private void SendMsg_MonsterBookReward_Request(ushort id)
        {
            U2GS_MonsterBookReward_Request req = new U2GS_MonsterBookReward_Request();
            req.m_id = id;
            Networker.Instance.SendMessage(req);
        }
        private void SendMsg_MonsterBookUnLock_Request(ushort id)
        {
            U2GS_MonsterBookUnlock_Request req = new U2GS_MonsterBookUnlock_Request();
            req.m_id = id;
            Networker.Instance.SendMessage(req);
        }
        #endregion
        /// <summary>
        /// A public class method, separate from the explicit interface member, that also reports a
        /// pending new-map notice.
        /// </summary>
        public bool HaveUnlockObject()
        {
            return newMapUnlock || mUnLockList.Count > 0;
        }
        /// <summary>
        /// 待解锁项列表
        /// </summary>
        private List<uint> mUnLockList = new List<uint>();
        /// <summary>
        /// 所有图鉴集合，从地图出发
        /// </summary>
        private Dictionary<Cfgmapsetting, List<Cfgmonster_file>> mAllMonsterCollection =
            new Dictionary<Cfgmapsetting, List<Cfgmonster_file>>();
        /// <summary>
        /// 玩家自己拥有的收录数据
        /// </summary>
        private List<MonsterBook> mMonsterBookCollection = new List<MonsterBook>();
        /// <summary>
        /// Set by the enter-new-map sync, cleared by GetNewMap.
        /// </summary>
        private bool newMapUnlock = false;
        /// <summary>
        /// Invoked with the unlocked monster ID from the unlock ack handler.
        /// </summary>
        private UnLock mUnLockDelegate;
        /// <summary>
        /// Invoked with the snapped monster ID from the snap ack handler.
        /// </summary>
        private UnLock mCanUnlockDelegate;
        private NetMessageReg mMsgReg;
    }
}
