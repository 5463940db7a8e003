/*
 * Keeps the client's red-envelope state and exchanges red-envelope messages with the game server.
 * Public send methods build request messages and pass them to Networker. Server replies arrive
 * through the handlers registered in Initialize, which fill the history, detail and
 * pending-envelope lists, then notify the UI through the delegate fields or MainPanel.
 * m_curSelectRedID is shared between the detail request, the rob reply and the detail lookups, so
 * a detail callback fires only for the envelope last selected. Initialize must run before any
 * method that touches the lists, since UnInitialize sets them to null.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Network;
using Network.Messages;
using PelnoTra;
using UnityEngine;
using Common;

/// <summary>
/// 红包管理器
/// </summary>
public class RedEnvelopeManager : Singleton<RedEnvelopeManager>
{
    #region 回调

    public delegate void HistoryChangedCallBack();
    /// <summary>
    /// Invoked after a history reply has replaced m_historys; the handler checks for null, so
    /// having no subscriber is allowed.
    /// </summary>
    public HistoryChangedCallBack m_historyChanged;

    public delegate void RedEnvelopeListChangedCallBack();
    public RedEnvelopeListChangedCallBack m_listChanged;

    public delegate void RedEnvelopeDetailChangedCallBack(List<takeHistory> list);
    /// <summary>
    /// Receives the taken list of an info reply, but only when that reply's envelope ID equals
    /// m_curSelectRedID.
    /// </summary>
    public RedEnvelopeDetailChangedCallBack m_detailChanged;

    #endregion

    #region 协议
    protected NetMessageReg m_msgReg;
    #endregion
    /// <summary>
    /// Envelopes whose m_targetType is 5 are queued here and consumed one at a time, oldest first,
    /// by RobFriendRedEnvelope.
    /// </summary>
    private List<redEnvelopeBaseInfo> m_friendRedList;
    private List<redEnvelopeBaseInfo> m_otherRedList;
    private List<redEnvelopeHistory> m_historys;                //历史记录
    /// <summary>
    /// Appended on every rob or info reply with no duplicate check, so one envelope ID can appear
    /// more than once.
    /// </summary>
    private List<redEnvelopeInfo> m_detailHistorys;              //详细历史记录
    private const int m_baseInfoMemberNum = 13;
    protected ulong m_curSelectRedID;                          //当前的红包ID
    /// <summary>
    /// Prefix of the PlayerPrefs key; the role ID is appended so each role keeps its own saved
    /// string.
    /// </summary>
    private const string RedLocalDataTitle = "RedEnvelopeData_";

    System.Random m_rand = new System.Random(); 
    #region property
    public List<redEnvelopeHistory> historys { get { return m_historys; } }
    public List<redEnvelopeInfo> detailHistorys { get { return m_detailHistorys; } }
    public ulong curSelectRedID { get { return m_curSelectRedID; } }
  
    #endregion



    #region 初始化函数
    public override void Initialize()
    {
        // The message registration is created only once, so repeated Initialize calls reset the
        // lists without binding the handlers twice.
        if (m_msgReg == null)
        {
            // 注册消息处理
            m_msgReg = new NetMessageReg(new KeyValuePair<Network.Messages.MessageType, NetMessageHandler>[]
            {
                NetMessageReg.Bind<GS2U_RobRedEnvelopeAck>(OnRecv_RobRedEnvelopeAck),
                NetMessageReg.Bind<GS2U_RedEnvelopeHistoryAck>(OnRecv_RedEnvelopeHistoryAck),
                NetMessageReg.Bind<GS2U_RedEnvelopeInfoAck>(OnRecv_RedEnvelopeInfoAck),
                NetMessageReg.Bind<GS2U_RedEnvelopeQuery>(OnRecv_RedEnvelopeQuery),
            });
        }
        m_historys = new List<redEnvelopeHistory>();
        m_detailHistorys = new List<redEnvelopeInfo>();
        m_friendRedList = new List<redEnvelopeBaseInfo>();
        m_otherRedList = new List<redEnvelopeBaseInfo>();
        // Only the history callback is reset here; m_listChanged and m_detailChanged keep any
        // existing subscriber.
        m_historyChanged = null;

        m_curSelectRedID = 0;

        //初始化本地数据
        InitLocalData();
    }
    public void InitLocalData()
    {
        
    }
    /// <summary>
    /// Clears the data and drops every UI callback but keeps the message registration, so replies
    /// still arrive and UI panels must subscribe again.
    /// </summary>
    public void BackToLoginClearData()
    {
        m_historys.Clear();
        m_detailHistorys.Clear();
        m_friendRedList.Clear();
        m_otherRedList.Clear();
        m_curSelectRedID = 0;
        m_historyChanged = null;
        m_listChanged = null;
        m_detailChanged = null;
    }
    public void UnInitialize()
    {
        m_historys.Clear();
        m_detailHistorys.Clear();
        m_friendRedList.Clear();
        m_otherRedList.Clear();
        // Once these are null, Initialize has to run again before any handler or lookup that reads
        // the lists.
        m_historys = null;
        m_detailHistorys = null;
        m_friendRedList = null;
        m_otherRedList = null;
        m_historyChanged = null;
        m_listChanged = null;
        m_detailChanged = null;

        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
    #endregion

    #region 发送函数
    public void RedEnvelopeQuery(int redType)
    {
        U2GS_RedEnvelopeQuery kMsg = new U2GS_RedEnvelopeQuery();
        // The cast keeps only the low byte, so for example 256 would be sent as 0.
        kMsg.m_targetType = (byte)redType;
        Networker.Instance.SendMessage(kMsg);
    }
    public void RobRedEnvelope(ulong redID)
    {
        U2GS_RobRedEnvelope kMsg = new U2GS_RobRedEnvelope();
        kMsg.m_redUID = redID;
        Networker.Instance.SendMessage(kMsg);
    }
    public void RedEnvelopeHistory()
    {
        U2GS_RedEnvelopeHistory kMsg = new U2GS_RedEnvelopeHistory();
        Networker.Instance.SendMessage(kMsg);
    }
    public void RedEnvelopeInfo(ulong redID)
    {
        U2GS_RedEnvelopeInfo kMsg = new U2GS_RedEnvelopeInfo();
        kMsg.m_redUID = redID;
        Networker.Instance.SendMessage(kMsg);
        //设置当前选择的红包ID
        m_curSelectRedID = redID;
    }
    public void TimeUp()
    {
        // The give-up request carries no envelope ID.
        U2GS_GiveUpRedEnvelope kMsg = new U2GS_GiveUpRedEnvelope();
        Networker.Instance.SendMessage(kMsg);
    }
    public void SendRedEnvelope(int type, int redType, ulong ID, uint allNum, uint allMoney, string luckContent)
    {
        U2GS_SendRedEnvelope kMsg = new U2GS_SendRedEnvelope();
        kMsg.m_type = (byte)type;
        kMsg.m_targetType = (byte)redType;
        kMsg.m_targetUID = ID;
        kMsg.m_allNumber = allNum;
        kMsg.m_allMoney = allMoney;
        kMsg.m_luckContent = luckContent;
        Networker.Instance.SendMessage(kMsg);
    }
    #endregion
    #region 接收函数
    void OnRecv_RobRedEnvelopeAck(GS2U_RobRedEnvelopeAck msg)
    {
        // The rob reply also becomes the current selection, so GetCurSelectDetail returns this
        // entry when the detail panel opens.
        m_detailHistorys.Add(msg.m_red);
        m_curSelectRedID = msg.m_red.m_baseInfo.m_redUID;
        RedEnvelopeDetailHistoryPanel.Open(true);
    }
    void OnRecv_RedEnvelopeHistoryAck(GS2U_RedEnvelopeHistoryAck msg)
    {
        // A null list leaves the previous history in place and fires no callback, while an empty
        // list clears it and still notifies.
        if (msg.m_historyList == null)
            return;

        m_historys.Clear();
        for (int i = 0; i < msg.m_historyList.Count; i++)
        {
            m_historys.Add(msg.m_historyList[i]);
        }
        if (m_historyChanged != null)
        {
            m_historyChanged();
        }
    }
    void OnRecv_RedEnvelopeInfoAck(GS2U_RedEnvelopeInfoAck msg)
    {
        m_detailHistorys.Add(msg.m_red);
        // The reply is stored even when it doesn't match, so GetDetailHistoryByRedID can still
        // find it later.
        if (msg.m_red.m_baseInfo.m_redUID == m_curSelectRedID && m_detailChanged != null)
        {
            m_detailChanged(msg.m_red.m_takenList);
        }
    }
    void OnRecv_RedEnvelopeQuery(GS2U_RedEnvelopeQuery msg)
    {
        if (msg.m_redEnvelopeList == null)
            return;
        int envelopeCount = msg.m_redEnvelopeList.Count;
        // Only m_otherRedList is cleared; friend envelopes from earlier queries stay queued until
        // RobFriendRedEnvelope takes them.
        m_otherRedList.Clear();
        for (int i = 0; i < envelopeCount; i++)
        {
            if (msg.m_redEnvelopeList[i].m_targetType == 5)
            {
                m_friendRedList.Add(msg.m_redEnvelopeList[i]);
            }
            else
            {
                m_otherRedList.Add(msg.m_redEnvelopeList[i]);
            }
        }

        MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>();
        if (main != null)
        {
            // Shows or hides the friend-envelope indicator depending on whether any friend
            // envelope is queued.
            main.ShowSingleRedEnvelope(m_friendRedList.Count > 0);
        }

        if (m_otherRedList.Count > 0)
        {
            // The upper bound is exclusive, so with 3 envelopes the index is 0, 1 or 2, and
            // exactly one of them is robbed.
            int rand = m_rand.Next(0, m_otherRedList.Count);
            RobRedEnvelope(m_otherRedList[rand].m_redUID);
        }
    }

    /// <summary>
    /// Robs the oldest queued friend envelope and removes it from the queue before any reply
    /// returns.
    /// </summary>
    public void RobFriendRedEnvelope()
    {
        if (m_friendRedList.Count > 0)
        {
            RobRedEnvelope(m_friendRedList[0].m_redUID);
            m_friendRedList.RemoveAt(0);
        }
        // Runs after the removal, so taking the last envelope hides the indicator by passing
        // false.
        if (m_friendRedList.Count == 0)
        {
            MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (main != null)
            {
                main.ShowSingleRedEnvelope(m_friendRedList.Count > 0);
            }
        }
    }
    #endregion

    #region 本地保存处理
    /// <summary>
    /// 获取本地保存的详细历史记录
    /// </summary>
    private void GetLocalDetialHistory()
    {
        // Reads the '/'-separated string saved for the current role; the list is replaced even
        // when nothing is stored.
        string str = PlayerPrefs.GetString(RedLocalDataTitle + LPersistentData.lpRoleId);
        m_detailHistorys = new List<redEnvelopeInfo>();
        if (!string.IsNullOrEmpty(str))
        {
            string[] vals = str.Split('/');
            redEnvelopeInfo info = null;
            redEnvelopeBaseInfo baseInfo = null;
            takeHistory takeInfo = null;
            List<takeHistory> takeHistoryList = null;

            int recordCount = vals.Length / 12;
            int index = 0;
            for (int i = 0; i < recordCount; i++)
            {
                baseInfo = new redEnvelopeBaseInfo();
                // TryParse leaves the field at zero when the text is not a valid number, so one
                // bad field does not stop the load.
                ulong.TryParse(vals[index++], out baseInfo.m_redUID);
                ulong.TryParse(vals[index++], out baseInfo.m_creatorRoleID);
                baseInfo.m_luckContent = vals[index++];
                baseInfo.m_creatorName = vals[index++];
                byte.TryParse(vals[index++], out baseInfo.m_targetType);
                uint.TryParse(vals[index++], out baseInfo.m_creatorCareer);
                byte.TryParse(vals[index++], out baseInfo.m_creatorRace);
                byte.TryParse(vals[index++], out baseInfo.m_creatorSex);
                uint.TryParse(vals[index++], out baseInfo.m_allMoney);
                uint.TryParse(vals[index++], out baseInfo.m_allNumber);
                uint.TryParse(vals[index++], out baseInfo.m_takenMoney);
                uint.TryParse(vals[index++], out baseInfo.m_takenNumber);

                // Unlike the TryParse calls above, int.Parse throws on a non-numeric field.
                int takeHisNum = int.Parse(vals[index++]);
                takeHistoryList = new List<takeHistory>();
                for (int j = 0; j < takeHisNum; j++)
                {
                    // The taken entries are created with default values only, so the loaded list
                    // keeps their count but no per-take data.
                    takeInfo = new takeHistory();
                    takeHistoryList.Add(takeInfo);
                }

                info = new redEnvelopeInfo();
                info.m_baseInfo = baseInfo;
                info.m_takenList = takeHistoryList;
                m_detailHistorys.Add(info);
            }
        }
    }
    /// <summary>
    /// 设置本地详细的历史记录
    /// </summary>
    private void SetLocalDetialHistory()
    {
        // Writes the same twelve base fields per record, each ending in '/', so the saved string
        // ends with a separator and splitting it yields one trailing empty element.
        string str = string.Empty;
        redEnvelopeBaseInfo info = null;
        for (int i = 0; i < m_detailHistorys.Count; i++)
        {
            info = m_detailHistorys[i].m_baseInfo;
            str += info.m_redUID.ToString() + "/";
            str += info.m_creatorRoleID.ToString() + "/";
            str += info.m_luckContent.ToString() + "/";
            str += info.m_creatorName.ToString() + "/";
            str += info.m_targetType.ToString() + "/";
            str += info.m_creatorCareer.ToString() + "/";
            str += info.m_creatorRace.ToString() + "/";
            str += info.m_creatorSex.ToString() + "/";
            str += info.m_allMoney.ToString() + "/";
            str += info.m_allNumber.ToString() + "/";
            str += info.m_takenMoney.ToString() + "/";
            str += info.m_takenNumber.ToString() + "/";
        }

        // Saved under the same role-specific key that GetLocalDetialHistory reads.
        PlayerPrefs.SetString(RedLocalDataTitle + LPersistentData.lpRoleId, str);
    }
    private void CheckDetailHistory()
    {

    }
    /// <summary>
    /// 获得红包的详细历史记录，可能存在没有情况
    /// </summary>
    public redEnvelopeInfo GetDetailHistoryByRedID(ulong redID)
    {
        redEnvelopeInfo info = null;
        // The loop does not stop at a match, so when an ID appears twice the later entry wins; it
        // returns null when nothing matches.
        for (int i = 0; i < m_detailHistorys.Count; i++)
        {
            if (redID == m_detailHistorys[i].m_baseInfo.m_redUID)
                info = m_detailHistorys[i];
        }
        return info;
    }
    #endregion

    /// <summary>
    /// 获得当前选择的红包的详情
    /// </summary>
    public redEnvelopeInfo GetCurSelectDetail()
    {
        redEnvelopeInfo info = null;
        for (int i = 0; i < m_detailHistorys.Count; i++)
        {
            // Same last-match rule as GetDetailHistoryByRedID; returns null when no reply for the
            // selected ID has arrived yet.
            if (m_curSelectRedID == m_detailHistorys[i].m_baseInfo.m_redUID)
                info = m_detailHistorys[i];
        }
        return info;
    }
}
