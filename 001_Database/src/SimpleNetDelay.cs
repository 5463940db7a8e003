/*
 * Estimates network delay from heartbeats only. Each sent heartbeat records the current time, and
 * each reply turns the elapsed time into milliseconds and stores it in a five-slot ring. The
 * exposed average is the mean of the ring. Initialize adds the signal subscriptions and
 * Uninitialize removes them, each guarded so that repeated calls do not double them. Any
 * connection status change other than CLOSE refills the ring with 100 ms.
 */
using UnityEngine;
using System;

using Game;
using Network;
using Common;

/// <summary>
/// 简易网络延时方案
/// 延时计算只会依据心跳包分析。普通消息发送不会生成延时
/// </summary>
public class SimpleNetDelay : Singleton<SimpleNetDelay>
{
    public int averageDelayMillisecond = 0;

    /// <summary>
    /// Seeded with 100 ms per slot, so the average starts at 100 and moves gradually as real
    /// samples replace the seeds.
    /// </summary>
    private int[] m_delayPool = { 100, 100, 100, 100, 100 };
    public int heartBeaterBasedNetDelay { get { return averageDelayMillisecond; } }
    private const int poolSize = 5;
    private int m_curIndex = 0;

    /// <summary>
    /// Only one start time is kept, so if two heartbeats go out before a reply, the delay is
    /// measured from the later one.
    /// </summary>
    private long m_startTimeTick;

    private bool m_inited = false;

    public override void Initialize()
    {
        if (!m_inited)
        {
            m_inited = true;
            Sig.Net.slot_HeartBeatSent += StartNetDelayCount;
            Sig.Net.slot_HeartBeatReceived += EndNetDelayCount;
            Sig.NetCondition.slot_NetConditionChanged += NetConditionChanged;
        }
    }

    public override void Uninitialize()
    {
        if (m_inited)
        {
            m_inited = false;
            Sig.Net.slot_HeartBeatSent -= StartNetDelayCount;
            Sig.Net.slot_HeartBeatReceived -= EndNetDelayCount;
            Sig.NetCondition.slot_NetConditionChanged -= NetConditionChanged;
        }
    }

    private int GetAverageDelayMillisecond()
    {
        int totalMillisecond = 0;
        if (m_delayPool != null)
        {
            for (int i = 0, count = m_delayPool.Length; i < count; ++i)
            {
                totalMillisecond += m_delayPool[i];
            }
            // Uses integer division by the fixed pool size: samples 100, 100, 100, 100, 150 give
            // 110.
            return totalMillisecond / poolSize;
        }
        else
        {
            return 100;
        }
    }

    private void StartCountDelay(long startTimeTick)
    {
        m_startTimeTick = startTimeTick;
    }

    /// <summary>
    /// DateTime ticks are 100 nanoseconds, so dividing by 10000 gives milliseconds.
    /// </summary>
    private int EndCountDelay(long endTimeTick)
    {
        // to millisecond
        int delay = (int)((endTimeTick - m_startTimeTick) / 10000);
        // The index moves before the write, so after startup the first sample lands in slot 1 and
        // the fifth wraps to slot 0.
        m_curIndex++;
        if (m_curIndex >= poolSize || m_curIndex < 0)
        {
            m_curIndex = 0;
        }
        if (m_curIndex < poolSize)
        {
            m_delayPool[m_curIndex] = delay;
        }
        averageDelayMillisecond = GetAverageDelayMillisecond();
        return averageDelayMillisecond;
    }

    private void ResetData()
    {
        // m_curIndex and averageDelayMillisecond are left unchanged; the average only changes at
        // the next reply.
        m_delayPool = new int[] { 100, 100, 100, 100, 100 };
        m_startTimeTick = System.DateTime.Now.Ticks;
    }

    //---------------------------------------------------------------------
    //
    //                  外部调用接口
    //
    //---------------------------------------------------------------------

    public void StartNetDelayCount()
    {
        long startTimeTick = System.DateTime.Now.Ticks;
        StartCountDelay(startTimeTick);
    }

    public void EndNetDelayCount()
    {
        long endTimeTick = System.DateTime.Now.Ticks;
        EndCountDelay(endTimeTick);
    }

    public void ResetNetDelayCount()
    {
        ResetData();
    }

    //---------------------------------------------------------------------
    //
    //                  ws Sig 回调
    //
    //---------------------------------------------------------------------

    /// <summary>
    /// 当连接状态发生变化时调用
    /// </summary>
    private static void NetConditionChanged(SocketClient.Status condition)
    {
        // This static handler resets the singleton instance. A CLOSE status leaves the last
        // samples in place.
        switch (condition)
        {
            case SocketClient.Status.CLOSE:
                break;
            default:
                Singleton<SimpleNetDelay>.Instance.ResetData();
                break;
        }
    }
}
