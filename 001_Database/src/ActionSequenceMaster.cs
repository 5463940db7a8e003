/*
 * Runs named queues of action units, each queue one unit at a time. Several queues can run side by
 * side. AddAction appends a unit to its named queue and empties the other queues' pending units.
 * Each Refrash call first updates the running units and ends any that finish. It then starts the
 * head unit of every queue that has nothing running. Scene events pause the whole system while a
 * map change is pending. A lazily created singleton is reached through Instance, and Release
 * unsubscribes it so the next access builds a fresh one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 动作序列管理器
/// </summary>
class ActionSequenceMaster : IActionSequenceMaster
{
    /// <summary>
    /// 暂停状态，当场景进行切换的时候动画会暂停
    /// </summary>
    private bool mPause = false;
    /// <summary>
    /// 唯一实例
    /// </summary>
    private static ActionSequenceMaster mInstance;
    /// <summary>
    /// 动作序列执行堆
    /// key -- 动作序列队列名称，value -- 动作序列成员队列
    /// </summary>
    private Dictionary<string, Queue<ActionSequence.ActionUnit>> mActionSequenceHeap = new Dictionary<string, Queue<ActionSequence.ActionUnit>>();
    /// <summary>
    /// 动作序列正在执行堆
    /// </summary>
    private List<ActionSequence.ActionUnit> mASRunningHeap = new List<ActionSequence.ActionUnit>();

    /// <summary>
    /// The scene subscriptions made here stay live until ASMRelease removes them through Release.
    /// </summary>
    private ActionSequenceMaster()
    {
        Game.Sig.scene.slot_EnterScene += Scene_slot_EnterScene;
        Game.Sig.scene.slot_RequestChangeMap += Scene_slot_RequestChangeMap;
    }
    /// <summary>
    /// 释放
    /// </summary>
    private void ASMRelease()
    {
        Game.Sig.scene.slot_EnterScene -= Scene_slot_EnterScene;
        Game.Sig.scene.slot_RequestChangeMap -= Scene_slot_RequestChangeMap;
    }

    #region 添加动作

    /// <summary>
    /// 添加动作
    /// </summary>
    /// <param name="actionSequenceName">动作序列队列名称，如果队列名称不存在，将会添加一个新的队列</param>
    /// <param name="actionUnit">动作单元</param>
    void IActionSequenceMaster.AddAction(string actionSequenceName, ActionSequence.ActionUnit actionUnit)
    {
        // 判断实参的合法性
        if (string.IsNullOrEmpty(actionSequenceName) || actionUnit == null)
        {
            throw new System.ArgumentNullException();
        }
        // The stamped name is how Refrash and Clear match a running unit back to its queue.
        actionUnit.actionQueue = actionSequenceName;

        // 如果已经包含该队列，则向队列中添加
        if (mActionSequenceHeap.ContainsKey(actionSequenceName))
        {
            mActionSequenceHeap[actionSequenceName].Enqueue(actionUnit);
        }
        // 创建一个新的队列，并添加单元
        else
        {
            Queue<ActionSequence.ActionUnit> actionQueue = new Queue<ActionSequence.ActionUnit>();
            actionQueue.Enqueue(actionUnit);
            mActionSequenceHeap.Add(actionSequenceName, actionQueue);
        }

        // Pending units of every other non-empty queue are discarded, so only this sequence keeps
        // queued work; units already running are left alone. Only queue contents change here, not
        // dictionary keys, so the enumeration stays valid.
        foreach (KeyValuePair<string, Queue<ActionSequence.ActionUnit>> pair in mActionSequenceHeap)
        {
            if (pair.Key != actionSequenceName && pair.Value.Count > 0)
                Instance.Clear(pair.Key);
        }
    }

    #endregion

    #region 刷新动作序列

    /// <summary>
    /// 刷新动作序列
    /// </summary>
    void IActionSequenceMaster.Refrash()
    {
        if (mPause) return;

        // 刷新正在运行的堆
        if (mASRunningHeap.Count > 0)
        {
            // Walking backwards lets RemoveAt drop finished units without shifting any entry not
            // yet visited.
            for (int index = mASRunningHeap.Count - 1; index >= 0; index--)
            {
                // 如果刷新返回true，则单元运行结束了
                if (mASRunningHeap[index].OnRefrash())
                {
                    mASRunningHeap[index].OnEnd();
                    mASRunningHeap.RemoveAt(index);
                }
            }
        }

        // 从挂起的队列中转移到正在执行的堆
        foreach (KeyValuePair<string, Queue<ActionSequence.ActionUnit>> pair in mActionSequenceHeap)
        {
            //在运行队列中已经有相同的序列。
            bool bRunning = false;
            foreach (var item in mASRunningHeap)
            {
                bRunning |= item.actionQueue == pair.Key;
            }
            if (pair.Value.Count <= 0 || bRunning)
                continue;

            ActionSequence.ActionUnit action = pair.Value.Dequeue();
            // A unit whose OnBegin fails is ended and logged at once. The queue stays idle until
            // the next Refrash starts the following unit.
            if (action.OnBegin())
            {
                mASRunningHeap.Add(action);
            }
            else
            {
                action.OnEnd();
                Debug.LogError(action.GetType().Name + " is exception!");
            }

        }
    }

    #endregion

    #region 清除动作序列

    /// <summary>
    /// 清除序列动作
    /// </summary>
    /// <param name="actionSequenceName">动作队列名称，如果没有给出动作队列名称，则清除所有动作队列</param>
    void IActionSequenceMaster.Clear(string actionSequenceName)
    {
        // A null or empty name empties every queue and drops all running units without calling
        // their OnEnd.
        if (string.IsNullOrEmpty(actionSequenceName))
        {
            foreach (KeyValuePair<string, Queue<ActionSequence.ActionUnit>> pair in mActionSequenceHeap)
            {
                pair.Value.Clear();
            }
            mASRunningHeap.Clear();
            return;
        }

        // 如果不在堆中，则无效操作
        if (!mActionSequenceHeap.ContainsKey(actionSequenceName))
            return;

        // 清除队列
        Queue<ActionSequence.ActionUnit> actionQueue = mActionSequenceHeap[actionSequenceName];
        if (actionQueue == null)
            return;
        // This removes only units still waiting in this queue. A unit of this queue that was
        // already dequeued and is running keeps running.
        foreach (ActionSequence.ActionUnit var in actionQueue)
        {
            mASRunningHeap.Remove(var);
        }
        actionQueue.Clear();
    }

    #endregion

    /// <summary>
    /// 切换地图事件
    /// </summary>
    private void Scene_slot_RequestChangeMap(string name)
    {
        mPause = true;
    }
    /// <summary>
    /// 进入地图事件
    /// </summary>
    private void Scene_slot_EnterScene(int mapid)
    {
        mPause = false;
    }


    

    #region instance
    /// <summary>
    /// 释放
    /// </summary>
    static public void Release()
    {
        // After Release, the next Instance access constructs a new master with empty queues, no
        // pause and fresh subscriptions.
        if (mInstance != null)
        {
            mInstance.ASMRelease();
        }
        mInstance = null;
    }

    static public IActionSequenceMaster Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ActionSequenceMaster();
            }
            return mInstance;
        }
    }

    #endregion
}
