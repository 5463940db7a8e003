using UnityEngine;

namespace TaskSys
{
    /// <summary>
    /// Npc is zero and so the default item type.
    /// </summary>
    public enum eTaskItemType
    {
        Npc,
        Monster,
        Collection,
        UseableObj,
    }

    /// <summary>
    /// 任务类型
    /// </summary>
    public enum eTaskSubType
    {
        None,                                   //无
        KillMonster,                            //杀怪
        Dialogue,                               //对话
        Collect,                                //收集
        Gather,                                 //采集
        UseItem,                                //使用道具
        GameLevel,                              //副本
        RealTimeFight,                          //实时战斗
        DoSth,                                  //做点什么，unity的中String字段，用于标记对npc所做的事情
        Transfer,                               //传送             
        Activity,                               //活动
        SystemFunc,                             //系统功能
        /// <summary>
        /// Implicit values above run from 0 to 11; 12 is skipped here, so HandIn becomes 14.
        /// </summary>
        Protection = 13,                        //保护
        HandIn,
    }

    /// <summary>
    /// 任务状态
    /// </summary>
    public enum eTaskState
    {
        /// <summary>
        /// Flying is zero, so a default task state counts as in progress.
        /// </summary>
        Flying,                                 //进行中
        Completed,                              //完成
        NotInTheQuene,                          //任务没有被执行
        Uncompleted,
        OK,
    }

    /// <summary>
    /// 任务类型
    /// </summary>
    public enum eTaskType
    {
        /// <summary>
        /// Starts at 1, so zero is not a valid task type.
        /// </summary>
        MainThread = 1,                         //主线
        Branch = 2,                             //支线
        Everyday = 3,                           //每日  
        Lovers = 4,                             //情缘
        SpecialTask = 5,                        //神秘任务
        HuntingTask = 6,                        //猎魔者任务
        FloatingStone = 7,                      //浮罗石
        PoetRequest = 8,                        //诗人强求
    }
}
