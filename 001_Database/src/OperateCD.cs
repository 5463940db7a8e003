/*
 * Throttles repeated operations. A static map keyed by an operation byte stores the Time.time of
 * the last allowed use. OpCdHandle allows the first call for each key, and after that allows a
 * call only when more than cd seconds have passed. When it refuses, it can show a system prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

public class OperateCD
{
    private static Dictionary<byte, float> m_lastTimeDic = new Dictionary<byte, float>();

    public static bool OpCdHandle(byte op, bool isTip = true, float cd = 5f)
    {
        float elapsed;
        if (!m_lastTimeDic.TryGetValue(op, out elapsed))
        {
            m_lastTimeDic[op] = Time.time;
            return true;
        }
        // Example: with the last use at 10.0 and cd 5, the next call is allowed only once
        // Time.time passes 15.0. A refused call keeps the old time, so retries do not extend the
        // wait.
        elapsed = Time.time - m_lastTimeDic[op];
        if (elapsed > cd)
        {
            m_lastTimeDic[op] = Time.time;
            return true;
        }
        if (isTip)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.trade_opCD), null, null, 0, MsgPriority.Low, true, true);
        }
        return false;
    }

    public enum OperateCode : int
    {
        OPBackpackSort = 11,
        OPDefault = 0,
        OPDiamond = 12,
        OpGuildPage = 10,
        OpTradeBuy = 8,
        OpTradeFirstDiamond = 5,
        OpTradeFirstGold = 4,
        OpTradeFirstSpecify = 6,
        OpTradeSearch = 1,
        OpTradeSearchOrder = 2,
        OpTradeSearchPage = 3,
        OpTradeSearchSelf = 7,
        OpTradeSell = 9,
        BUSSSELF = 13,
        BUSSOTHER = 14,
        PET_UPGRADE = 15,
        ClickEvent = 16,
        SendMail = 17
    }
}
