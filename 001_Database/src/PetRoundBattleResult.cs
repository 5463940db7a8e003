/*
 * Holds the latest pet round-battle result, filled from either a PVE or a PVP server message.
 * Delete only marks the data as consumed, and both setters clear that mark.
 */
using System.Collections.Generic;
using Network.Messages;

public class PetRoundBattleResult
{
    public sbyte m_res;
    public int m_coin;
    public int m_exp;
    public sbyte m_score;
    public List<PveItem> m_itemList;
    public bool isPVE;
    bool m_isDelete;
    public bool IsDelete
    {
        get { return m_isDelete; }
    }
    /// <summary>
    /// 删除数据
    /// </summary>
    public void Delete()
    {
        m_isDelete = true;
    }

    /// <summary>
    /// 赋值PVE勇士挑战数据
    /// </summary>
    /// <param name="msg"></param>
    public void SetPetRoundBattleResult(GS2U_PVEBattleResult msg)
    {
        m_res = msg.m_res;
        m_coin = msg.m_coin;
        m_exp = msg.m_exp;
        m_score = msg.m_score;
        m_itemList = msg.m_itemList;
        isPVE = true;
        m_isDelete = false;
    }

    /// <summary>
    /// 赋值PVP对战试炼数据
    /// </summary>
    /// <param name="msg"></param>
    public void SetPetRoundBattleResult(GS2U_PvpBattleResult msg)
    {
        m_res = msg.m_res;
        m_coin = msg.m_coin;
        m_exp = msg.m_exp;
        // PVP messages supply no score, so it is fixed at 3, which lights all three stars on the
        // result panel.
        m_score = 3;
        // m_itemList is left as it was, so it may still hold an earlier PVE list. The panel reads
        // items only when isPVE is true.
        isPVE = false;
        m_isDelete = false;
    }
}
