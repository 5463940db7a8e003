/*
 * Declares the contract for a monster handbook manager. It requests data from the server and
 * groups monster configs by map setting. For a given monster list, it counts finished, unlocked
 * and rewarded entries. It raises events carrying an int id when an entry is unlocked or can be
 * unlocked.
 */
using System.Collections.Generic;
using Network;
using Network.Messages;
using MonsterHandbook;

namespace MonsterHandbook.Model
{
    public interface IMonsterHandbookMgr
    {
        //向服务器请求数据
        void RequestMHBData();

        //所有怪物 用地图集合 替代
        Dictionary<Database.Cfgmapsetting, List<Database.Cfgmonster_file>> AllMonsterCollection { get; }

        // 获得图鉴对象
        Network.Messages.MonsterBook GetMonsterBook(int id);

        // 获得我完成的成就数目
        int GetMyMonsterBookCount(List<Database.Cfgmonster_file> monsterList);

        //获得我总点亮的数量
        int GetMyMonsterBookUnlockCount(List<Database.Cfgmonster_file> monsterList);

        //获得我领取的奖励数
        int GetMyMonsterBookRewardCount(List<Database.Cfgmonster_file> monsterList);

        // 获得该地图集合中所有我的怪物
        List<Database.Cfgmonster_file> GetMonsterCollect(Database.Cfgmapsetting cfg);
        void Photograph();
        // 解锁一个图鉴的条目
        void UnLock(int id);
        //有可以解锁的图鉴
        bool HaveUnlockObject();
        /// <summary>
        /// 获得新地图处理事件
        /// </summary>
        void GetNewMap();
        //解锁事件
        event UnLock UnLockEvent;
        //是否可解锁事件
        event UnLock CanUnLockEvent;
    }
    /// <summary>
    /// Shared handler shape for both UnLockEvent and CanUnLockEvent, taking an int id.
    /// </summary>
    public delegate void UnLock(int id);
}

namespace MonsterHandbook.UI
{
    /// <summary>
    /// Visible only inside its assembly; None is the zero default value.
    /// </summary>
    internal enum eMHBUIType
    {
        None,
        LeftUpward,
        LeftBotton,
        Right,
        Att,
        RewardProcess,
        UnlockTips,
        Process,
    }
}
