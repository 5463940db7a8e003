/*
 * Client-side state for the all-players answer activity. RegistMsg binds the server messages; the
 * handlers store room, question, timing and rank data, then notify the registered delegates and
 * any AllPeopleAnswerPanel that is already open. Text answers from other players and voice
 * messages from VoicePlugin are kept in two lists, each capped at m_MAXCOUNT entries. New text
 * answers go to the front of their list, and voice messages go to the back of theirs. Update, when
 * fed elapsed time, calls playerAnswerHandle every half second while m_isNewMsg is true.
 * Initialize and Uninitialize pair message registration with voice event subscription.
 */
using Common;
using Common.CommonHelper;
using Database;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Local player's rank and score, overwritten by each GS2U_MyAnswerRank.
/// </summary>
public class AnswerMeRank
{
    public UInt16 m_rank;
    public UInt32 m_scroe;
}
/// <summary>
/// A received player answer, stamped with the client time it arrived; isRead starts false.
/// </summary>
public class AnswerOhter
{
    public GS2U_PlayerAnswer m_answer;
    public DateTime m_time;
    public bool isRead;
}

/// <summary>
/// One voice message; isRead starts false, and GetVoiceAnswer only returns entries whose isRead is
/// still false.
/// </summary>
public class VocieAnswer
{
    public eVoiceMsgType voiceType;
    public string audio;
    public string audioToText;
    public int duration;
    public string senderName;
    public bool isRead;
    public VocieAnswer(eVoiceMsgType voiceType, string audio, string audioToText, int duration, string senderName)
    {
        this.voiceType = voiceType;
        this.audio = audio;
        this.audioToText = audioToText;  //转换后的语音文字
        this.duration = duration;       //持续时间
        this.senderName = senderName;
        isRead = false;
    }

}

public class PeopleAnswerManager : Singleton<PeopleAnswerManager>
{
    /// <summary>
    /// playerAnswerHandle is called from Update, updateQuestionHandle receives the question id, and
    /// updateRankListHandle receives the same list instance that m_playerRankList holds.
    /// </summary>
    public delegate void PlayerAnswerHandle();
    public PlayerAnswerHandle playerAnswerHandle;
    public delegate void UpdateQuestionHandle(int id);
    public UpdateQuestionHandle updateQuestionHandle;
    public delegate void UpdateRankHandle(List<ActivityAnswerRankData> list);
    public UpdateRankHandle updateRankListHandle;

    private NetMessageReg m_msgReg;
    /// <summary>
    /// Used as the key for the Cfgactivity.Get lookup when an apply result is accepted.
    /// </summary>
    static public int m_activityID = 6;
    public List<AnswerOhter> m_playerAnswerList = new List<AnswerOhter>();
    public List<VocieAnswer> m_PlayerVoiceList = new List<VocieAnswer>();
    public List<ActivityAnswerRankData> m_playerRankList = new List<ActivityAnswerRankData>();
    public AnswerMeRank m_meRank = new AnswerMeRank();
    public AnswerState m_activeState;
    public UInt32 m_roomID;
    public UInt32 m_questionID; //有序id
    public UInt32 m_currtQuestionIndex; //当前题目索引
    /// <summary>
    /// Applies to both m_playerAnswerList and m_PlayerVoiceList: adding a 51st entry drops one, so
    /// the count stays at 50.
    /// </summary>
    public const int m_MAXCOUNT = 50;               //本地保存的最大条数
    public const float m_MAXVoiceTime = 60.0f;               //语音长度
    /// <summary>
    /// Seconds accumulated since Update last checked for new messages.
    /// </summary>
    private float m_time;

    public int m_openActiveMin;
    public int m_answerOpenMin;
    public int m_answerCloseMin;

    /// <summary>
    /// Taken from m_endTime of the apply result; a nonzero value puts the activity into OpenWait.
    /// </summary>
    public UInt64 m_waitTimeSecond;
    /// <summary>
    /// Set from m_startTime in GS2U_AllAnswerQuestion but from m_endTime in GS2U_SendAnswerData.
    /// </summary>
    public UInt64 m_QuestionOpenSecond;
    /// <summary>
    /// Set by each received text answer and each plugin voice message; Update fires
    /// playerAnswerHandle while it is true.
    /// </summary>
    public bool m_isNewMsg=false;
    /// <summary>
    /// Handlers and lists are cleared before registering, so nothing from an earlier session
    /// reaches new listeners.
    /// </summary>
    public override void Initialize()
    {
        playerAnswerHandle = null;
        updateQuestionHandle = null;
        updateRankListHandle = null;
        m_playerAnswerList.Clear();
        m_PlayerVoiceList.Clear();
        RegistMsg();
       VoicePlugin.Interface.VoiceMsg += VoiceAnstwer;
     }


    public override void Uninitialize()
    {
        playerAnswerHandle = null;
       updateQuestionHandle = null;
       updateRankListHandle = null;
        m_playerAnswerList.Clear();
        m_PlayerVoiceList.Clear();
        UnRegistMsg();
        VoicePlugin.Interface.VoiceMsg -= VoiceAnstwer;
    }
    //消息绑定
    void RegistMsg()
    {
        // Each Bind picks the OnMessage overload matching its message type; the instance is kept
        // so UnRegistMsg can dispose every binding at once.
        m_msgReg = new NetMessageReg(

        NetMessageReg.Bind<GS2U_ApplyAnswerResult>(OnMessage),
        NetMessageReg.Bind<GS2U_PlayerAnswer>(OnMessage),
        NetMessageReg.Bind<GS2U_AnswerRank>(OnMessage),
        NetMessageReg.Bind<GS2U_MyAnswerRank>(OnMessage),

        NetMessageReg.Bind<GS2U_AllAnswerQuestion>(OnMessage),
        NetMessageReg.Bind<GS2U_SendAnswerData>(OnMessage)
         );

    }

    /// <summary>
    /// Appends at the end and drops index 0 when over the cap, so the list runs from oldest to
    /// newest.
    /// </summary>
    void VoiceAnstwer(eVoiceMsgType msgType, string audioClip, string text, int duration, string name)
    {
        AllPeopleAnswerPanel.Log("收到了YM的语音回复" + text + "，" + duration + "，" + name + "     audioClip::" + audioClip);
        VocieAnswer msg = new VocieAnswer(msgType, audioClip, text, duration, name);
        //添加
        m_PlayerVoiceList.Add(msg);
        if (m_PlayerVoiceList.Count > m_MAXCOUNT)
        {
            //清除
            m_PlayerVoiceList.RemoveAt(0);
        }
        m_isNewMsg = true;
    }


    /// <summary>
    /// Records the local player's own voice message as a Room message under the same cap; unlike
    /// VoiceAnstwer it does not set m_isNewMsg.
    /// </summary>
    public void AddMeVocieAnstwer(string audioClip, string text, int duration, string name)
    {
        VocieAnswer msg = new VocieAnswer(eVoiceMsgType.Room, audioClip, text, duration, name);
        //添加
        m_PlayerVoiceList.Add(msg);
        if (m_PlayerVoiceList.Count > m_MAXCOUNT)
        {
            //清除
            m_PlayerVoiceList.RemoveAt(0);
        }
    }
    //移除消息
    void UnRegistMsg()
    {
        if(m_msgReg != null)
            m_msgReg.Dispose();
        // Nulling the field makes a second call do nothing.
        m_msgReg = null;
    }

    public void UpdateAnswer()
    {
    }


    /// <summary>
    /// Example: with 0.016 s frames, m_time reaches 0.512 after 32 calls; it is reset to 0,
    /// dropping the 0.012 overshoot, and the handler fires if flagged.
    /// </summary>
    public void Update(float deltaTime)
    {
        m_time += deltaTime;
        if (m_time >= 0.5f)
        {
            m_time = 0;
            if(m_isNewMsg&&playerAnswerHandle!=null)
                playerAnswerHandle();
        }
    }
    //收到服务器的消息

    void OnMessage(GS2U_ApplyAnswerResult msg)
    {
       // A result of 2 changes nothing and opens no panel; any other result stores the room and
       // timing and opens the panel.
       if (msg.m_result != 2)
        {
            Cfgactivity.Get(m_activityID);

            m_roomID = msg.m_roomID;


            m_waitTimeSecond = msg.m_endTime;
            // A positive end time means waiting to open; zero means already open.
            if (msg.m_endTime > 0)
            {
                m_activeState = AnswerState.OpenWait;
            }
            else
            {
                m_activeState = AnswerState.Opening;
            }

            AllPeopleAnswerPanel.Open();
        }
    }

   


    void OnMessage(GS2U_PlayerAnswer msg)
    {
         AnswerOhter ohter = new AnswerOhter();
        ohter.m_answer = msg;
        ohter.m_time = GameTime.GetCurDateTime;
        ohter.isRead = false;
        AddAnswer(ohter);
        m_isNewMsg = true;
    }

    /// <summary>
    /// Stores the pushed rank list and notifies listeners; when the message marks the end, it also
    /// closes the activity and empties the stored lists.
    /// </summary>
    void OnMessage(GS2U_AnswerRank msg)
    {
        // The list instance comes from the message and is not copied. On a null m_data an empty
        // list is used instead, as in the GS2U_SendAnswerData path.
        m_playerRankList = msg.m_data;
        if(m_playerRankList==null)
        {
            m_playerRankList = new List<ActivityAnswerRankData>();
        }
        if(updateRankListHandle!=null)
            updateRankListHandle(m_playerRankList);

        // At the end, the reward panel is given the final ranks before all three lists are
        // cleared.
        if(msg.m_isover)
        {
            m_activeState = AnswerState.Close;
            var ui = UIManager.Instance.FindUISceneByType<AllPeopleAnswerPanel>(false);
            if(ui!=null)
            {
                ui.InitRewardPanel(m_playerRankList);
            }
            m_playerRankList.Clear();
            m_playerAnswerList.Clear();
            m_PlayerVoiceList.Clear();
        }
    }
    /// <summary>
    /// Stores the local rank and score, then refreshes the panel only if one is found.
    /// </summary>
    void OnMessage(GS2U_MyAnswerRank msg)
    {
        m_meRank.m_rank = msg.m_ranking;
        m_meRank.m_scroe = msg.m_value;


            var ui = UIManager.Instance.FindUISceneByType<AllPeopleAnswerPanel>(false);
            if (ui != null)
            {
                ui.UpdatemeRank();
            }
    }

    void OnMessage(GS2U_AllAnswerQuestion msg) //正在进行时才通知
    {
        // Here the ordered id and the current index get the same value; GS2U_SendAnswerData takes
        // the index from m_currentAnswer instead.
        m_questionID = msg.m_questionID;
        m_currtQuestionIndex = msg.m_questionID;
        m_QuestionOpenSecond = msg.m_startTime;
        if(updateQuestionHandle!=null)
            updateQuestionHandle((int)m_questionID);

        m_activeState = AnswerState.Opening;
        var ui = UIManager.Instance.FindUISceneByType<AllPeopleAnswerPanel>(false);
        if (ui != null)
        {
            ui.ChangeState();
        }
    }

    /// <summary>
    /// Applies a full snapshot: question, index, timing and rank list, then sets Opening and
    /// refreshes the panel; the rank handler fires before the question handler.
    /// </summary>
    void OnMessage(GS2U_SendAnswerData msg)
    {
                m_questionID = msg.m_questionID;
                m_currtQuestionIndex = msg.m_currentAnswer;
                m_QuestionOpenSecond = msg.m_endTime;
                m_playerRankList = msg.m_data;
                if(m_playerRankList==null)
                {
                    m_playerRankList = new List<ActivityAnswerRankData>();
                }
                if (updateRankListHandle != null)
                    updateRankListHandle(m_playerRankList);

                if (updateQuestionHandle != null)
                    updateQuestionHandle((int)m_questionID);

                m_activeState = AnswerState.Opening;
                var ui = UIManager.Instance.FindUISceneByType<AllPeopleAnswerPanel>(false);
                if(ui!=null)
                {
                   
                    ui.ChangeState();
                } 
    }
    //发送
    public void SendApply()
    {
        // Sent with no fields set; the reply arrives as GS2U_ApplyAnswerResult.
        U2GS_ApplyAnswer msg = new U2GS_ApplyAnswer();
        Networker.Instance.SendMessage(msg);
    }

 

   /// <summary>
   /// Rebuilds the list with the new answer at index 0 followed by the old ones, so the newest is
   /// first. Example: with 50 stored, the new one makes 51, and the last (oldest) is removed.
   /// </summary>
   void AddAnswer(AnswerOhter msg)
    {
       
        AllPeopleAnswerPanel.Log("收到了本地服务器的回复" + msg.m_answer.m_answers + " " + msg.m_answer.m_roleName);
           //添加
        List<AnswerOhter> tempMsgList = new List<AnswerOhter>();
            tempMsgList.Add(msg);
            tempMsgList.AddRange(m_playerAnswerList);
            m_playerAnswerList.Clear();
            m_playerAnswerList.AddRange(tempMsgList);
            if (m_playerAnswerList.Count > m_MAXCOUNT)
            {
                //清除
                m_playerAnswerList.RemoveAt(m_playerAnswerList.Count - 1);
            }
        
    }

    /// <summary>
    /// Scans from oldest to newest and returns the first unread entry whose sender and text both
    /// equal the arguments, or null; it does not mark the entry read.
    /// </summary>
    public VocieAnswer GetVoiceAnswer(string text,string name)
    {
        AllPeopleAnswerPanel.Log("语音消息需要查找匹配的内容" + text + "  " + name);
        for (int i = 0; i < m_PlayerVoiceList.Count; i++)
        {
            AllPeopleAnswerPanel.Log("语音消息内容：" + m_PlayerVoiceList[i].senderName + " " + m_PlayerVoiceList[i].duration + " " + m_PlayerVoiceList[i].audio);
            AllPeopleAnswerPanel.Log(
               (m_PlayerVoiceList[i].senderName.Equals(name)).ToString() + m_PlayerVoiceList[i].senderName + " " + name
                );
            AllPeopleAnswerPanel.Log(
    (m_PlayerVoiceList[i].audioToText.Equals(text)).ToString() + m_PlayerVoiceList[i].audioToText + " " + text
     );
            AllPeopleAnswerPanel.Log(m_PlayerVoiceList[i].isRead.ToString());
            if (m_PlayerVoiceList[i].senderName.Equals(name) && m_PlayerVoiceList[i].audioToText.Equals(text) && !m_PlayerVoiceList[i].isRead)
            {
                return m_PlayerVoiceList[i];
            }

            if (name.Equals(m_PlayerVoiceList[i].senderName) && text.Equals(m_PlayerVoiceList[i].audioToText) && !m_PlayerVoiceList[i].isRead)
            {
                return m_PlayerVoiceList[i];
            }
        }
          AllPeopleAnswerPanel.Log("语音消息未匹配到！");
        return null;
    }

    public void InitVoiceChanel()
    {
        // Initializes the voice plugin with the local role id as a string.
        VoicePlugin.Interface.Init(LPersistentData.lpRoleId.ToString());
    }
    /// <summary>
    /// Only releases the voice plugin singleton; the stored lists are left as they are.
    /// </summary>
    public void ClearData()
    {
        ReleaseVoiceChanel();
    }

    void ReleaseVoiceChanel()
    {
        SimpleSingleton<VoicePlugin>.Release();
    }
}
