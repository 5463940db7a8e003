/*
 * Tracks the player's progress through the floating stone's pieces and clues from server messages,
 * and answers UI queries about progress, unlocked menus and claimable piece rewards. Initialize
 * binds three network messages, and their handlers hold the only writes to the shared state.
 * Recv_FloatingSchedule rebuilds the per-piece clue table, works out the current piece and stone
 * and the all-obtained flag, then pushes progress through UpdateProgress. The two award handlers
 * keep m_rewardList, which CheckReward, CheckStoneReward and CheckStoneRedPoint read. The
 * remaining query methods scan the piece config table, counting only rows whose isusing equals 1.
 */
using UnityEngine;
using Network;
using System;
using System.Collections.Generic;
using Network.Messages;
using Goods;
using Database;
using Common;

public class FloatingStoneManager : Singleton<FloatingStoneManager>
{
    public delegate void NewConditionsHandle();
    /// <summary>
    /// Fired after a schedule message and after a new reward list arrives, so listening menus can
    /// refresh.
    /// </summary>
    public NewConditionsHandle m_newPieceHandle;

    public delegate void GetRewardStoneHandle(bool geted);
    /// <summary>
    /// Fired after every reward-claim reply with the server's success flag, whether or not the
    /// claim succeeded.
    /// </summary>
    public GetRewardStoneHandle m_getRewardStoneHandle;

    public delegate void UpdateStoneProgressHandle(int lastCuleId,int stoneId,int pieceId, float progress, float total, bool isInit);
    /// <summary>
    /// Fired from UpdateProgress; progress and total are the completed and overall clue counts of
    /// the current piece.
    /// </summary>
    public UpdateStoneProgressHandle m_updateStoneProgressHandle;

    public delegate void PieceUnlock(int pieceID);
    /// <summary>
    /// Receives the id of the piece that was just finished, either when the active piece changes or
    /// when the last piece is fully obtained.
    /// </summary>
    public PieceUnlock m_PieceUnlock;

    /// <summary>
    /// Holds the message bindings; created once in Initialize and disposed in Uninitialize, so
    /// handlers stop receiving after teardown.
    /// </summary>
    protected NetMessageReg m_msgReg;
    //当前激活的石头ID
    private int m_curStone;
    //当前激活的碎片ID
    private int m_curPiece;
    //当前激活的线索ID
    private int m_curClue;
    //当前完成线索数
    private float m_curProgress;
    //碎片最终线索总数
    private float m_curtotal;
    //是否是否获得石头全部碎片（true为已全部获得）
    private bool m_getAll;
    public int curStone
    {
        get { return m_curStone; }
    }
    public int curPiece
    {
        get { return m_curPiece; }
    }
    public int curClue
    {
        get { return m_curClue; }
    }
    public float curProgress
    {
        get { return m_curProgress; }
    }
    public float curTotal
    {
        get { return m_curtotal; }
    }
    public bool getAll
    {
        get { return m_getAll; }
    }
    //当前碎片超链接情况
    private List<Conditions> m_curConditions = new List<Conditions>();
    /// <summary>
    /// Returns the live list, which after a schedule message is the list object taken from that
    /// message.
    /// </summary>
    public List<Conditions> curConditions
    {
        get { return m_curConditions; }
    }
    //碎片超链接情况
    private Dictionary<int, List<Conditions>> m_conditionDic = new Dictionary<int, List<Conditions>>();
    //已开启菜单
    private List<int> m_openMenu = new List<int>();
    //碎片奖励领取情况
    private List<FloatingAward> m_rewardList = new List<FloatingAward>();
    //初始化
    public override void Initialize()
    {
        base.Initialize();
        // The null check keeps a repeated Initialize from binding the handlers a second time.
        if (m_msgReg == null)
            m_msgReg = new NetMessageReg(NetMessageReg.Bind<GS2U_FloatingSchedule>(Recv_FloatingSchedule),
                                         NetMessageReg.Bind<GS2U_FloatingAward>(Recv_FloatingAward),
                                         NetMessageReg.Bind<GS2U_ReceiveFloatingAward>(Recv_FloatingAward));
    }
    //自动回收
    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        base.Uninitialize();
    }
    //清除登陆数据
    public void BackToLoginClearData()
    {
        // Zeroing the current stone and piece makes the first schedule message after login skip
        // the piece-changed popup, because that check needs both to be non-zero; the clue table
        // and progress values are rebuilt by that message.
        m_curStone = 0;
        m_curPiece = 0;
        m_curClue = 0;
        m_getAll = false;
        m_curConditions.Clear();
        m_openMenu.Clear();
        m_rewardList.Clear();
    }
    /*消息类----------------------------------------------------------------------------------------*/
    //漂浮之石奖励
    public void RequestFloatingAward(int pieceID)
    {
        U2GS_RequestFloatingAward msg = new U2GS_RequestFloatingAward();
        // The cast keeps only the low 8 bits of the id, so for example 260 is sent as 4.
        msg.m_pieceID = (byte)pieceID;
        Networker.Instance.SendMessage(msg);
    }
    //收到条件完成情况
    void Recv_FloatingSchedule(GS2U_FloatingSchedule msg)
    {
        if (msg == null) { return; }
        
        //更新最后完成线索
        m_curClue = (int)msg.m_lastcluesID;

        // The first condition's clue decides which piece and stone are current; the message
        // returns here if that clue is not in the config table.
        if(CfgFloatingClue.Get((int)msg.m_condList[0].m_cluesID)==null)
        {
            Debug.LogError("漂浮之石----未在配置表中找到对应的线索！！（与策划确认一下）"); 
            return;
        }
        CfgFloatingClue currentClue = CfgFloatingClue.Get((int)msg.m_condList[0].m_cluesID);
        CfgFloatingPiece currentPiece = CfgFloatingPiece.Get(currentClue.pieceid);
        // Both being non-zero means an earlier schedule message was handled, so a change can be
        // detected instead of the first load being taken as a change.
        if(m_curPiece!=0&&m_curStone!=0)
        {
            //最后开启的碎片发生变化
            if (m_curPiece != currentClue.pieceid || m_curStone != currentPiece.stoneid)
            {
                // The panel and the unlock callback get the previous piece and stone, that is, the
                // ones just completed, before they are overwritten below.
                StoneCombinePanel.Open(m_curPiece, m_curStone);
                if(m_PieceUnlock!=null)
                {
                    m_PieceUnlock(m_curPiece);
                }
            }
        }
        //最后开启的碎片
        m_curPiece = currentPiece.id;
        m_curStone = currentPiece.stoneid;
        if(msg.m_condList!=null)
        {
            // Kept by reference; later reads of curConditions see this exact list.
            m_curConditions = msg.m_condList;
        }
        //构建字典
        CfgFloatingClue[] allClue = CfgFloatingClue.GetAll();
        m_conditionDic.Clear();
        for (int i = 0; i < allClue.Length; i++)
        {
            Conditions _condition = new Conditions();
            // Piece ids are compared as a progress order: every clue of a lower piece counts as
            // done and every clue of a higher piece as not done, whatever the server sent.
            if (allClue[i].pieceid<m_curPiece)
            {
                _condition.m_cluesID = (uint)allClue[i].id;
                _condition.m_condComplete = true;
            }
            else if (allClue[i].pieceid > m_curPiece)
            {
                _condition.m_cluesID = (uint)allClue[i].id;
                _condition.m_condComplete = false;
            }
            else
            {
                // Clues of the current piece take the server's entry. Find
                // returns null when the server did not send that clue, so a list can hold null
                // entries; the sort comparers return 0 for them.
                _condition = m_curConditions.Find((_a) => { if ((long)_a.m_cluesID == allClue[i].id) { return true; } return false; });
            }
            // Groups the clue entries by piece id, appending to the piece's list or creating it on
            // first sight; iteration order of the config array sets the order before sorting.
            List<Conditions> conList=null;
            if (m_conditionDic.ContainsKey(allClue[i].pieceid))
            {
                if (m_conditionDic.TryGetValue(allClue[i].pieceid, out conList))
                {
                    m_conditionDic[allClue[i].pieceid].Add(_condition);
                }
                else
                {
                    conList = new List<Conditions>();
                    conList.Add(_condition);
                    m_conditionDic.Add(allClue[i].pieceid, conList);
                }
            }
            else
            {
                conList = new List<Conditions>();
                conList.Add(_condition);
                m_conditionDic.Add(allClue[i].pieceid, conList);
            }
        }
        foreach (KeyValuePair<int, List<Conditions>> _condition in m_conditionDic)
        {
            if (_condition.Value != null || _condition.Value.Count > 0)
            {
                // Orders each piece's entries by clue type descending, then by clue id descending;
                // for example types 2,1,2 with ids 7,5,9 come out as 9,7,5.
                _condition.Value.Sort((_a, _b) => 
                    {
                        if (_a == null || _b == null)
                            return 0;
                        CfgFloatingClue clueA = CfgFloatingClue.Get((int)_a.m_cluesID);
                        CfgFloatingClue clueB = CfgFloatingClue.Get((int)_b.m_cluesID);
                        if (clueA.type == clueB.type)
                        {
                            if (clueA.id > clueB.id)
                            {
                                return -1;
                            }
                            else if (clueA.id < clueB.id)
                            {
                                return 1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        else
                        {
                            if (clueA.type > clueB.type)
                            {
                                return -1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                    }
                );
            }
        }
        var allPiece = GetAllStoneData();
        //如果全部获得则为true
        if(m_curPiece == allPiece[allPiece.Count - 1].id)
        {
            bool getAll = true;
            for (int i = 0; i < m_curConditions.Count;i++)
            {
                if(!m_curConditions[i].m_condComplete)
                {
                    getAll = false;
                }
            }
            m_getAll = getAll;
        }

        //数据初始化的时候会下发一个，需要过滤掉！！！！！
        //提升体验避免打扰玩家
        if (msg.m_isInit==false&&m_curStone!=0&&m_getAll)
        {
            StoneCombinePanel.Open(m_curPiece, m_curStone);
            if (m_PieceUnlock != null)
            {
                m_PieceUnlock(m_curPiece);
            }
        }
        //构建开启菜单
        if (allPiece != null)
        {
            // With 5 used pieces, the loop checks indices 0 to 3 normally and 0 to 2 once
            // everything is obtained, so the last piece is never checked.
            for (int i = 0, cnt = m_getAll ? allPiece.Count - 2 : allPiece.Count - 1; i < cnt; i++)
            {
                CfgFloatingPiece _piece = allPiece[i];
                //判断是否存在并且不等于0
                if ((m_getAll == true) ? (m_curPiece >=_piece.id) : (m_curPiece > _piece.id) && _piece.openfunction!=0)
                {
                    // Nothing clears m_openMenu here, so repeated schedule messages can add the
                    // same menu type more than once; CheckMenuIsActive only tests presence.
                    m_openMenu.Add(_piece.openfunction);
                }
            }
        }
        
        //通知菜单刷新界面
        if (m_newPieceHandle != null)
        {
            m_newPieceHandle();
        }


        // Runs after the clue table and menus are rebuilt so listeners read the new state; the
        // init flag is passed through unchanged.
        UpdateProgress(msg.m_isInit);
        //通知红点
        RedPointManager.Instance.MarkRedPointChange(new RedPointType[] { RedPointType.FloatStone });
    }

    //收到可领取碎片
    void Recv_FloatingAward(GS2U_FloatingAward msg)
    {
        if(msg == null || msg.m_rewardList == null)
        {
            return;
        }

        // Replaces the whole list with the server's, including the list object itself.
        m_rewardList = msg.m_rewardList;

        //通知菜单刷新界面
        if (m_newPieceHandle != null)
        {
            m_newPieceHandle();
        }

        //通知红点
        RedPointManager.Instance.MarkRedPointChange(new RedPointType[] { RedPointType.FloatStone });
    }

    //收到领取奖励回复
    void Recv_FloatingAward(GS2U_ReceiveFloatingAward msg)
    {
        if (msg == null || msg.m_reward == null)
        {
            return;
        }

        // On success, only the first entry with the same piece id is replaced and shown; the loop
        // breaks after it.
        if (msg.m_isSuccss)
        {
            for (int i = 0; i < m_rewardList.Count;i++ )
            {
                if(msg.m_reward.m_pieceID==m_rewardList[i].m_pieceID)
                {
                    m_rewardList[i] = msg.m_reward;
                    CfgFloatingPiece piece = CfgFloatingPiece.Get((int)msg.m_reward.m_pieceID);
                    // Each reward row is read as [kind, id, count]; rows of kind 1 or 2 become
                    // item entries, other kinds are skipped.
                    if(piece!=null && piece.piecereward != null && piece.piecereward.Length>0)
                    {
                        
                        List<ShowItemInfo> infolist = new List<ShowItemInfo>();
                        ShowItemInfo itemInfo = null;
                        for(int j = 0; j< piece.piecereward.Length;j++)
                        {
                            if (piece.piecereward[j] != null && piece.piecereward[j].Length > 0)
                            {
                                int[] rewarsInfo = piece.piecereward[j];
                                switch(rewarsInfo[0])
                                {
                                    case 1:
                                    case 2:
                                        itemInfo = new ShowItemInfo();
                                        itemInfo.id = (uint)rewarsInfo[1];
                                        itemInfo.num = (uint)rewarsInfo[2];
                                        itemInfo.quality = 0;
                                        infolist.Add(itemInfo);
                                        break;
                                }
                            }
                        }
                        // The item list panel is opened from the callback, so it appears after the
                        // ordinary show effect rather than immediately.
                        SpicalShowPanel.ItemShowOrdinary(delegate ()
                        {
                            ItemShowPanel.OpenWithList(infolist, false, 0f, true);
                        });
                    }
                    break;
                }
            }
            
        }
        //通知领取奖励情况
        if (m_getRewardStoneHandle != null)
        {
            m_getRewardStoneHandle(msg.m_isSuccss);
        }
        //通知红点
        RedPointManager.Instance.MarkRedPointChange(new RedPointType[] { RedPointType.FloatStone });
    }
    /*功能类----------------------------------------------------------------------------------------*/
    //更新接口
    private void UpdateProgress(bool isInit)
    {
        // For example 4 conditions with 3 complete gives progress 3 and total 4; an empty list
        // gives 0 and 0.
        int allCon = 0;
        int comPle = 0;
        if(m_curConditions!=null)
        {
            allCon = m_curConditions.Count;
        }
        for (int i = 0; i < m_curConditions.Count; i++)
        {
            if (m_curConditions[i].m_condComplete)
            {
                comPle += 1;
            }
            
        }
        m_curProgress = comPle;
        m_curtotal = allCon;
        if (m_updateStoneProgressHandle != null)
        {
            m_updateStoneProgressHandle(m_curClue,m_curStone,m_curPiece, comPle, allCon, isInit);
        }
    }
    //根据菜单类型检测是否开启菜单
    public bool CheckMenuIsActive(int menutype)
    {
        
        // Membership test only; a menu type added several times still just reports true.
        return m_openMenu.IndexOf(menutype)==-1?false:true;
    }
    //检测碎片是否可领取(0表示已领取；1表示可领取；-1表示数据错误)
    public int CheckReward(int pieceID)
    {
        // Returns 0 when the piece's entry is claimed, 1 when it exists but is unclaimed, and -1
        // when the piece has no entry in the reward list.
        for(int i = 0; i < m_rewardList.Count; i++)
        {
            if(pieceID == m_rewardList[i].m_pieceID)
            {
                if(m_rewardList[i].m_isGeted)
                {
                    return 0;
                }
                return 1;
            }
        }
        return -1;
    }
    //检测石头下的部分是否可领取
    public int CheckStoneReward(int stoneID)
    {
        // Returns 1 as soon as any used piece of this stone has an unclaimed entry; pieces without
        // an entry are ignored, so the result is 0 otherwise.
        List<CfgFloatingPiece> stoneData = GetStoneAllPieceData(stoneID);
        for(int i = 0; i < stoneData.Count;i++)
        {
            for(int j = 0; j < m_rewardList.Count; j++)
            {
                if(stoneData[i].id == m_rewardList[j].m_pieceID)
                {
                    if(m_rewardList[j].m_isGeted == false)
                    {
                        return 1;
                    }
                }
            }
        }
        return 0;
    }
    //检测是否有碎片可领取，专门出来的接口检测红点
    public bool CheckStoneRedPoint()
    {
        // True if any entry in the current reward list is unclaimed, regardless of stone.
        for(int i = 0;i < m_rewardList.Count; i++)
        {
            if (m_rewardList[i].m_isGeted == false)
            {
                return true;
            }
        }
        return false;
    }
    //获取石头数量
    public int GetStonesCount()
    {
        List<int> stones = new List<int>();
        CfgFloatingPiece[] _arr = CfgFloatingPiece.GetAll();
        for(int i = 0; i < _arr.Length; i++)
        {
            // Counts distinct stone ids among used pieces; a stone whose pieces all have isusing
            // other than 1 is not counted.
            if (!stones.Contains(_arr[i].stoneid) && _arr[i].isusing==1)
            {
                stones.Add(_arr[i].stoneid);
            }
        }
        return stones.Count;
    }
    //获取石头的碎片数据
    public List<CfgFloatingPiece> GetStonesData()
    {
        List<int> stones = new List<int>();
        List<CfgFloatingPiece> fPieces = new List<CfgFloatingPiece>();
        CfgFloatingPiece[] _arr = CfgFloatingPiece.GetAll();
        for (int i = 0; i < _arr.Length; i++)
        {
            // Keeps the first used piece per stone in config order, giving one representative row
            // per stone.
            if (!stones.Contains(_arr[i].stoneid) && _arr[i].isusing==1)
            {
                stones.Add(_arr[i].stoneid);
                fPieces.Add(_arr[i]);
            }
        }
        return fPieces;
    }
    //获取石头下所有碎片
    public List<CfgFloatingPiece> GetStoneAllPieceData(int StoneId)
    {
        List<CfgFloatingPiece> allPieces = new List<CfgFloatingPiece>();
        CfgFloatingPiece[] _arr = CfgFloatingPiece.GetAll();
        for (int i = 0; i < _arr.Length; i++)
        {
            if (_arr[i].stoneid == StoneId && _arr[i].isusing==1)
            {
                allPieces.Add(_arr[i]);
            }
        }
        return allPieces;
    }
    //获取碎片下所有的超链接
    public List<Conditions> GetStonePieceAllData(int StonePiceId)
    {
        List<Conditions> allLinks = new List<Conditions>();
        // On a miss TryGetValue leaves allLinks null, so a fresh empty list is returned instead.
        if (!m_conditionDic.TryGetValue(StonePiceId, out allLinks))
        {
            return new List<Conditions>();
        }
        // Sorts the table's own list in place, ascending by clue type then clue id, the reverse of
        // the order set in Recv_FloatingSchedule; the returned list is the one stored in
        // m_conditionDic.
        allLinks.Sort((_a, _b) => 
        {
            if (_a == null || _b == null)
                return 0;
            CfgFloatingClue clueA = CfgFloatingClue.Get((int)_a.m_cluesID);
            CfgFloatingClue clueB = CfgFloatingClue.Get((int)_b.m_cluesID);
            if (clueA.type == clueB.type)
            {
                if (clueA.id > clueB.id)
                {
                    return 1;
                }
                else if (clueA.id < clueB.id)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                if (clueA.type > clueB.type)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }
         );
        return allLinks;
    }
    //获取石头下碎片数量
    public int GetPieceCountByStone(int stoneID)
    {
        CfgFloatingPiece[] _arr = CfgFloatingPiece.GetAll();
        int _count = 0;
        for (int i = 0; i < _arr.Length; i++)
        {
            if (_arr[i].stoneid == stoneID && _arr[i].isusing==1)
            {
                _count = _count + 1;
            }
        }
        return _count;
    }
    //获取当前所有的碎片数据
    public List<CfgFloatingPiece> GetAllStoneData()
    {
        // Keeps config order, which Recv_FloatingSchedule relies on when it treats the last
        // element as the final piece.
        List<CfgFloatingPiece> allPieces = new List<CfgFloatingPiece>();
        CfgFloatingPiece[] _arr = CfgFloatingPiece.GetAll();
        for (int i = 0; i < _arr.Length; i++)
        {
            if (_arr[i].isusing==1)
            {
                allPieces.Add(_arr[i]);
            }
        }
        return allPieces;
    }
    //获取某石头完成的碎片数量（完整获取）
    public int GetCompletPieceCountByStone(int stoneID)
    {
        CfgFloatingPiece[] _arr = CfgFloatingPiece.GetAll();
        int _count = 0;
        for (int i = 0; i < _arr.Length; i++)
        {
            // Relies on piece ids following progress order: with this stone's pieces 3, 4 and 5
            // and current piece 5, the count is 2, because the current piece itself is not
            // counted.
            if (_arr[i].stoneid == stoneID && _arr[i].id < curPiece && _arr[i].isusing==1)
            {
                _count = _count + 1;
            }
        }
        return _count;
    }
}
