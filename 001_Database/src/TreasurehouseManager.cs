/*
 * Keeps the latest lottery status pushed by the server and decides from it whether to show a
 * red-dot hint. Initialize registers the network handler and Uninitialize disposes it. Each info
 * message replaces the stored state and restarts the local goblin countdown.
 */
using Network;
using Network.Messages;
using UnityEngine;
using Common;

/// <summary>
/// 聚宝盆系统管理类
/// </summary>
public class TreasurehouseManager : Singleton<TreasurehouseManager>
{
    private NetMessageReg m_msgReg;    
    //上次获得哥布林转盘剩余时间
    public float treasurehouseResidueTime = 0.0f;
    /// <summary>
    /// Time.time when the cooldown arrived; elapsed time since then is subtracted from
    /// treasurehouseResidueTime.
    /// </summary>
    public float lastGetResidueTime = 0.0f;    

    public GS2U_lottery_sys_info m_treasurehouseInfo;

    public override void Initialize()
    {
        m_msgReg = new NetMessageReg(
         NetMessageReg.Bind<GS2U_lottery_sys_info>(OnNetMessage)
        );
    }

    private void OnNetMessage(GS2U_lottery_sys_info msg)
    {
        m_treasurehouseInfo = msg;
        lastGetResidueTime = Time.time;
        treasurehouseResidueTime = msg.m_goblin_lottery_free_cd;        
    }

    public bool NeedShowTreasurehouseRedPoint()
    {
        // A hidden lottery menu never shows the hint, whatever the free draws.
        if (!MainMenuPanel.IsMenuActive(TMenuType.Lottery))
        {
            return false;
        }

        if (m_treasurehouseInfo != null)
        {
            if (m_treasurehouseInfo.m_treasure_lottery_last_free_times > 0)
            {
                return true;
            }
            // Remaining cooldown is the received value minus the time since receipt: 60 received
            // at 100 leaves -1 at 161, so the hint shows.
            if (  m_treasurehouseInfo.m_goblin_lottery_last_free_times > 0 && (treasurehouseResidueTime - (Time.time - lastGetResidueTime)) < 0)
            {
                return true;
            }            
        }

        return false;
    }

    private void OnNetMessage(GS2U_lottery_award_items msg)
    {
       
    }
    public override void Uninitialize()
    {
        if (null != m_msgReg)
        {
            m_msgReg.Dispose();
            // Cleared so a repeated Uninitialize skips disposal.
            m_msgReg = null;
        }
    }
}
