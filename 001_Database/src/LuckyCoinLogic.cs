using Common;
using System.Collections.Generic;
using Common;
using Network.Messages;

/// <summary>
/// 幸运币: keeps the lucky coins the role holds, who gave them and when the next one comes, as
/// the server tells it, and hands a draw's prize to the lucky draw panel.
/// </summary>
public class LuckyCoinLogic : Singleton<LuckyCoinLogic>
{
    public int luckyCoinNum = 0;
    /// <summary>
    /// Server time the next coin comes.
    /// </summary>
    public ulong nextGainTime = 0;
    public List<GainLuckyCoinInfo> gainLucyCoinInfoList = new List<GainLuckyCoinInfo>();

    private bool m_isShowLuckDraw = true;

    public bool IsShowLuckDraw
    {
        get { return m_isShowLuckDraw; }
    }

    /// <summary>
    /// Takes the server's "hide the lucky draw" setting.
    /// </summary>
    public void SetShowLuckDraw(bool hide)
    {
        m_isShowLuckDraw = !hide;
    }

    /// <summary>
    /// The lucky draw may be opened.
    /// </summary>
    public static bool CheckLockyDraw()
    {
        return Instance.IsShowLuckDraw;
    }

    public void InitGainLucKyCoin(GS2U_InitGainLuckyCoinInfo msg)
    {
        gainLucyCoinInfoList = msg.m_gainLuckyCoinInfoList ?? new List<GainLuckyCoinInfo>();
        luckyCoinNum = msg.m_count;
        nextGainTime = msg.m_time;
    }

    public void GainLuckyCoin(GS2U_GainLuckyCoin msg)
    {
        if (msg.m_gainLuckyCoinInfo != null)
        {
            gainLucyCoinInfoList.Add(msg.m_gainLuckyCoinInfo);
        }
        luckyCoinNum = msg.m_count;
        nextGainTime = msg.m_time;
        LuckyCoinPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetLuckyIconPanel();
        if (panel != null)
        {
            panel.SetCoinNum(luckyCoinNum);
        }
    }

    /// <summary>
    /// A draw spent a coin and won the item; the open panel stops its reels on it.
    /// </summary>
    public void LuckyDrawResult(GS2U_LuckyDrawResult msg)
    {
        if (luckyCoinNum > 0)
        {
            luckyCoinNum--;
        }
        nextGainTime = msg.m_time;
        LuckyCoinPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetLuckyIconPanel();
        if (panel != null)
        {
            panel.SetCoinNum(luckyCoinNum);
            panel.WriteWiningID(msg.m_itemID);
        }
    }
}
