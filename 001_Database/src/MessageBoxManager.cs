/*
 * Routes game messages into three display paths by MsgType. Queued dialogs are shown one at a time
 * in a single UIMessagePanel. Standalone system boxes go to a MessageBoxPanel, and short prompts
 * go to a SystemInfoPanel at a paced interval. In the dialog queue mLabel, index 0 is the message
 * on screen; each enqueue path decides whether its message goes in front and redraws, and
 * ClosePanel pops the front and shows the next. curMsgInfo remembers what ShowPanel last drew, so
 * TimeOutFunc and CloseDeadBox act on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;

public class MessageBoxManager : Singleton<MessageBoxManager>
{
    /// <summary>
    /// Timeout handed to UIMessagePanel when the front message is DeadMsg; every other queued
    /// message gets commonWaitingTime.
    /// </summary>
    const float deadWaitingTime = 60f;
    const float commonWaitingTime = 30f;
    /// <summary>
    /// Minimum gap between two prompts, and also the polling step used by Waiting.
    /// </summary>
    const float promptWaitingTime = 2f;
    private MessageBoxPanel m_messagePanel;
    private UIMessagePanel m_uiMessagePanel;
    private MsgInfo curMsgInfo;
    /// <summary>
    /// Earliest Time.time at which Waiting may show the next prompt; the initial 0 lets the first
    /// prompt appear at once.
    /// </summary>
    private float nextProTime = 0;
    /// <summary>
    /// With isNew true a fresh panel is opened on every call and never cached; otherwise the cached
    /// panel is reused, falling back to one already open in the UI, then to opening one.
    /// </summary>
    private MessageBoxPanel MessagePanel(bool isNew)
    {
        MessageBoxPanel obj = null;
        if(isNew)
        {
            obj = UIManager.Instance.OpenScene<MessageBoxPanel>("UI/Panel/SystemMessagePanel/SysTemMessagePanel", true);
        }
        else
        {
            if (m_messagePanel == null)
            {
                m_messagePanel = UIManager.Instance.FindUISceneByType<MessageBoxPanel>(false);
                if (m_messagePanel == null)
                {
                    m_messagePanel = UIManager.Instance.OpenScene<MessageBoxPanel>("UI/Panel/SystemMessagePanel/SysTemMessagePanel", true);
                }
            }
            obj = m_messagePanel;
        }
        // Both branches move the returned panel to z -5 each time.
        obj.transform.localPosition = new Vector3(0, 0, -5f);
        return obj;
    }

    private UIMessagePanel UIMessagePanel
    {
        get
        {
            // Cached after the first lookup; Dead and ClosePanel close the scene and null this
            // cache, so the next access reopens it.
            if(m_uiMessagePanel == null)
            {
                m_uiMessagePanel = UIManager.Instance.FindUISceneByType<UIMessagePanel>(false);
                if(m_uiMessagePanel == null)
                {
                    m_uiMessagePanel = UIManager.Instance.OpenScene<UIMessagePanel>("UI/Panel/MessagePanel/UIMessagePanel", false);
                }
            }
            m_uiMessagePanel.transform.localPosition = new Vector3(0, 0, -5f);
            return m_uiMessagePanel;
        }
    }

    private SystemInfoPanel m_systemInfo;
    /// <summary>
    /// Opens the prompt panel once and keeps it; later prompts only replace its text.
    /// </summary>
    private void SystemInfoPanel(string describe)
    {
        if (m_systemInfo == null)
        {
            m_systemInfo = UIManager.Instance.OpenScene<SystemInfoPanel>("UI/Panel/MessagePanel/SystemInfoPanel");
            m_systemInfo.transform.localPosition = new Vector3(0, 0, -5f);
        }
        m_systemInfo.SetInfo(describe);
    }

    /// <summary>
    /// Pending prompt strings, each drained by one Waiting coroutine.
    /// </summary>
    Queue<string> systemInfo = new Queue<string>();

    public void SetParameters(MsgType msgType, string str, ButtonInformation btnOne, ButtonInformation btnTwo, int depth, 
        MsgPriority setPriority = MsgPriority.Low, bool isNeedClose = true, bool isMask = true)
    {
        MsgInfo msgInfo = new MsgInfo();
        msgInfo.msgType = msgType;
        msgInfo.str = str;
        msgInfo.btnOne = btnOne;
        msgInfo.btnTwo = btnTwo;
        msgInfo.depth = depth;
        msgInfo.messageBoxPriority = setPriority;
        msgInfo.isNeedClose = isNeedClose;
        msgInfo.isMask = isMask;

        // TeamInvite, PK and PartnerHelp share the plain appended path; MountInvite goes to the
        // front and may replace a mount invite already there. Types not listed here are ignored.
        switch (msgType)
        {
            case MsgType.DeadMsg:
                Dead(msgInfo);
                break;
            case MsgType.EnterTranscripeMsg:
                EnterTranscripe(msgInfo);
                break;
            case MsgType.SystemMsgNew:
                System(msgInfo, true);
                break;
            case MsgType.SystemMsg:
                System(msgInfo, false);
                break;
            case MsgType.CommonMsg:
                Common(msgInfo);
                break;
            case MsgType.TeamInvite:
                Common(msgInfo);
                break;
            case MsgType.PK:
                Common(msgInfo);
                break;
            case MsgType.PartnerHelp:
                Common(msgInfo);
                break;
            case MsgType.MountInvite:
                Common(msgInfo, true, true);
                break;
            case MsgType.SystemPrompt:
                Prompt(str);
                break;
        }
    }

    /// <summary>
    /// 监狱消息
    /// </summary>
    /// <param name="info"></param>
    private void Dead(MsgInfo info)
    {
        // If a DeadMsg is already in front, the new one is dropped and the existing one is
        // redrawn.
        if (mLabel.Count <= 0 || mLabel[0].msgType != MsgType.DeadMsg)
        {
            mLabel.Insert(0, info);
        }
        // Closing the panel first makes ShowPanel draw the front message in a fresh panel,
        // interrupting whatever was shown.
        if (m_uiMessagePanel != null)
        {
            UIManager.Instance.CloseScene(m_uiMessagePanel, true);
            m_uiMessagePanel = null;
        }
        ShowPanel();
    }

    /// <summary>
    /// 副本邀请
    /// </summary>
    /// <param name="info"></param>
    private void EnterTranscripe(MsgInfo info)
    {
        // A DeadMsg on screen keeps its place: the invite waits right behind it with no redraw.
        // Otherwise the invite takes the front and is drawn, and the previous message stays at
        // index 1.
        if (mLabel.Count > 0 && mLabel[0].msgType == MsgType.DeadMsg)
            mLabel.Insert(1, info);
        else
        {
            mLabel.Insert(0, info);
            ShowPanel();
        }
    }

    /// <summary>
    /// 普通
    /// </summary>
    /// <param name="info"></param>
    /// <param name="insertFront"></param>
    /// <param name="deletOldFirst"></param>
    private void Common(MsgInfo info, bool insertFront = false, bool deletOldFirst = false)
    {
        if (insertFront)
        {
            // With deletOldFirst, a front message of the same type is removed before inserting,
            // but only when the list holds more than one entry.
            if (deletOldFirst && mLabel.Count > 1 && mLabel[0].msgType == info.msgType)
            {
                mLabel.RemoveAt(0);
            }
            mLabel.Insert(0, info);
            ShowPanel();
        }
        else
        {
            mLabel.Add(info);
        }
        // Appended messages are drawn only when the list was empty, so the new one sits alone at
        // index 0; otherwise they wait for ClosePanel.
        if (mLabel.Count <= 1)
        {
            ShowPanel();
        }
    }

    /// <summary>
    /// 非监狱其他消息
    /// </summary>
    /// <param name="info"></param>
    /// <param name="isNew"></param>
    private void System(MsgInfo info, bool isNew)
    {
        // System messages bypass mLabel and the timeout handling entirely.
        MessageBoxPanel panel = MessagePanel(isNew);
        panel.SetParameters(info.str, info.btnOne, info.btnTwo, info.depth,
            info.messageBoxPriority, info.isNeedClose, info.isMask);
    }

    /// <summary>
    /// 关闭当前UI（除高优先级的外）
    /// </summary>
    /// <param name="forcedClose"></param>
    public void CloseMessageBox(bool forcedClose = false)
    {
        // Only the MessageBoxPanel used by System messages is affected; queued UIMessagePanel
        // dialogs stay. Without forcedClose a High priority box stays open.
        MessageBoxPanel messagePanel = UIManager.Instance.FindUISceneByType<MessageBoxPanel>(false);
        if(messagePanel != null)
        {
            if(forcedClose)
            {
                UIManager.Instance.CloseScene(messagePanel, true);
            }
            else
            {
                if (messagePanel.currentMessageBoxPriority != MsgPriority.High)
                {
                    UIManager.Instance.CloseScene(messagePanel, true);
                }
            }
        }
    }

    public void CloseDeadBox()
    {
        // Acts only while a DeadMsg is the displayed message.
        if (curMsgInfo != null && curMsgInfo.msgType == MsgType.DeadMsg)
        {
            ClosePanel();
        }
    }

    #region 新的消息面板
    private float addTime = 0f;
    private string lastStr;
    private void Prompt(string str)
    {
        // The same text within one second of the last accepted prompt is ignored. For example,
        // calls at t=5.0 and t=5.4 give one prompt, and a third at t=6.1 is queued because 6.1 -
        // 5.0 is at least 1.
        if (string.Equals(lastStr, str) && Time.time - addTime < 1f)    //避免二次生成
            return;
        addTime = Time.time;
        systemInfo.Enqueue(str);
        lastStr = str;
        // Each accepted prompt starts its own coroutine, and that coroutine shows at most one
        // queued string.
        Root.coro.StartCoroutine(Waiting());
    }

    public void ClosePanel()
    {
        // Popping index 0 and dropping the cached panel lets ShowPanel draw the next message in a
        // new panel. If the list is empty, nothing is shown.
        if(mLabel.Count > 0)
        {
            mLabel.RemoveAt(0);
        }
        if (m_uiMessagePanel != null)
        {
            UIManager.Instance.CloseScene(m_uiMessagePanel, true);
            m_uiMessagePanel = null;
        }
        ShowPanel();
    }

    private void ShowPanel()
    {
        // curMsgInfo is set only here, so after the last message closes it still refers to that
        // message until ClearTipsMsg.
        if (mLabel.Count > 0 && mLabel[0] != null)
        {
            MsgInfo info = mLabel[0];
            curMsgInfo = info;
            if(info.msgType == MsgType.DeadMsg)
            {
                UIMessagePanel.SetParameters(TimeOutFunc, deadWaitingTime, info.str, info.btnOne, info.btnTwo, true);
                return;
            }
            UIMessagePanel.SetParameters(TimeOutFunc, commonWaitingTime, info.str, info.btnOne, info.btnTwo, false);
        }
    }

    /// <summary>
    /// Handed to UIMessagePanel along with the waiting time. A DeadMsg acts as if btnOne was
    /// chosen, and any other message as if btnTwo was; each button's plain callback runs before its
    /// delegate, which receives null. It does not pop mLabel itself.
    /// </summary>
    private void TimeOutFunc()
    {
        if (curMsgInfo == null)
            return;
        if(curMsgInfo.msgType == MsgType.DeadMsg)
        {
            if(curMsgInfo.btnOne != null)
            {
                if (curMsgInfo.btnOne.buttonFunc != null)
                {
                    curMsgInfo.btnOne.buttonFunc();
                }
                if (curMsgInfo.btnOne.buttonDelegate != null)
                {
                    curMsgInfo.btnOne.buttonDelegate(null);
                }
            }
        }
        else
        {
            if (curMsgInfo.btnTwo != null)
            {
                if (curMsgInfo.btnTwo.buttonFunc != null)
                {
                    curMsgInfo.btnTwo.buttonFunc();
                }
                if (curMsgInfo.btnTwo.buttonDelegate != null)
                {
                    curMsgInfo.btnTwo.buttonDelegate(null);
                }
            }
        }
    }

    /// <summary>
    /// Dialog queue for UIMessagePanel; index 0 is the message displayed.
    /// </summary>
    List<MsgInfo> mLabel = new List<MsgInfo>();

    IEnumerator Waiting()
    {
        // Example: prompts arrive at t=0 and t=0.5. The first shows at once and sets nextProTime
        // to 2. The second waits one 2-second step to t=2.5, then shows and sets nextProTime to
        // 4.5.
        while(Time.time < nextProTime)
        {
            yield return new WaitForSeconds(promptWaitingTime);
        }
        if(systemInfo.Count > 0)
        {
            nextProTime = Time.time + promptWaitingTime;
            SystemInfoPanel(systemInfo.Dequeue());
        }
    }

    /// <summary>
    /// Empties both queues without closing any open panel; Waiting coroutines still running then
    /// find systemInfo empty and show nothing.
    /// </summary>
    public void ClearTipsMsg()
    {
        systemInfo.Clear();
        mLabel.Clear();
        curMsgInfo = null;
    }
    #endregion
}
