/*
 * Holds the client's mail state as a singleton: a list of mail headers (MailInfo) and a small
 * cache of opened mail bodies (MailDetail). Network responses call in to add headers, cache
 * bodies, delete mail, claim items or coins and change locks, and each call updates these lists
 * first. If FriendsManager returns an open MailPanel, the same change is then mirrored into that
 * panel's receive component. Tick must be called periodically: it counts down the remaining days
 * of cached bodies once during the midnight hour and drops the whole body cache after an idle
 * period. The public m_isNew flag is set here when unread mail arrives and cleared by MailPanel
 * when it opens.
 */
using System.Collections.Generic;
using UnityEngine;
using Network;
using Network.Messages;
using Locale;
using Common;

public class MailPanelLogic:Singleton<MailPanelLogic>
{
    #region Member_Function
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Uninitialize()
    {
        base.Uninitialize();
    }

    /// <summary>
    /// 返回选择角色界面事件
    /// </summary>
    public void BackToLoginClearData()
    {
        ClearData();
    }

    /// <summary>
    /// 进入登录界面
    /// </summary>
    public void EnterToLoginInitData()
    {
        ClearData();
    }

    /// <summary>
    /// 清除界面数据
    /// </summary>
    void ClearData()
    {
        // Both lists are emptied rather than replaced, so they stay non-null; m_mark and
        // m_countReadTime keep their values.
        m_mailInfo.Clear();
        m_mailContent.Clear();
        m_isNew = false;
    }

    public void DealMailIcon(bool isShow)
    {
        MainPanel mainP = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
        if (mainP != null)
        {
            Transform tf = mainP.rootTransform;
            Transform mData = tf.Find("Right/NewMail");
        }
    }
    /// <year>2015/5/11</year>
    /// <summary>
    /// 获得邮件信息接口
    /// </summary>
    /// <param name="mailInfoList">邮件信息返回列表</param>
    public void GetMaiInfo(List<MailInfo> mailInfoList)
    {
        // Only the first unread mail (read time 0) matters: the break makes the chat notice,
        // sound, prompt and red point fire once per batch however many unread mails it holds.
        for (int mailNum = 0; mailNum < mailInfoList.Count; mailNum ++)
        {
            if (mailInfoList[mailNum].m_mailReadTime == 0)
            {
                MainPrompt.SetPrompt(TMenuType.Mail, true);
                ChatManager.Instance.SystemMsg(TextManager.GetText_S(TextDef.mail_newTip));

                EventSound.play(EventSound.TEvent.NewMail);

                DealMailIcon(true);
                m_isNew = true;
                RedPointManager.Instance.MarkRedPointChange(RedPointType.Email);
                break;
            }
        }

        // Runs before the merge below, so the capacity check still sees the old header count.
        ReadMailInMaxNum(mailInfoList);
        if (m_mailInfo != null)
        {
            // Old headers whose IDs are not in the incoming batch are appended after it, and the
            // caller's list then becomes the stored list; on a duplicate ID the incoming entry is
            // kept. Example: stored {1,2}, incoming {2,3} gives {2,3,1}.
            for (int mailNumGetByInfo = 0; mailNumGetByInfo < m_mailInfo.Count; mailNumGetByInfo ++)
            {
                if (!CheckIDRepeat(mailInfoList, m_mailInfo[mailNumGetByInfo].m_mailID))
                {
                    mailInfoList.Add(m_mailInfo[mailNumGetByInfo]);
                }
            }
            m_mailInfo = mailInfoList;
        }
        else
        {
            m_mailInfo = mailInfoList;
        }
    }

    public void SortMailInfo()
    {
        if (m_mailInfo != null)
        {
            m_mailInfo.Sort(SortMail);
        }
    }
    /// <summary>
    /// Unread mails come first, then read mails with attachments, then the rest. Within each group,
    /// newer send time comes first. Equal send times compare as equal, so their relative order is
    /// not stable.
    /// </summary>
    int SortMail(MailInfo a, MailInfo b)
    {
        // If either argument is null the pair compares as equal. Example: a unread, sent at 5, and
        // b read with an attachment, sent at 9, gives -1, so a sorts first even though it is
        // older.
        int sortValue = 0;
        if (a != null && b != null)
        {
            if (a.m_mailReadTime == 0 && b.m_mailReadTime == 0)
            {
                if (a.m_mailSendTime > b.m_mailSendTime)
                {
                    sortValue = -1;
                }
                else if (a.m_mailSendTime < b.m_mailSendTime)
                {
                    sortValue = 1;
                }
            }
            else if (a.m_mailReadTime == 0 && b.m_mailReadTime != 0)
            {
                sortValue = -1;
            }
            else if (a.m_mailReadTime != 0 && b.m_mailReadTime == 0)
            {
                sortValue = 1;
            }
            else
            {
                if (a.m_ishaveAttach && b.m_ishaveAttach)
                {
                    if (a.m_mailSendTime > b.m_mailSendTime)
                    {
                        sortValue = -1;
                    }
                    else if (a.m_mailSendTime < b.m_mailSendTime)
                    {
                        sortValue = 1;
                    }
                } 
                else if (!a.m_ishaveAttach && b.m_ishaveAttach)
                {
                    sortValue = 1;
                }
                else if (a.m_ishaveAttach && !b.m_ishaveAttach)
                {
                    sortValue = -1;
                }
                else
                {
                    if (a.m_mailSendTime > b.m_mailSendTime)
                    {
                        sortValue = -1;
                    }
                    else if (a.m_mailSendTime < b.m_mailSendTime)
                    {
                        sortValue = 1;
                    }
                }
            }
        }

        return sortValue;
    }
    /// <summary>
    /// 检测邮件是否重复
    /// </summary>
    /// <param name="mailInfoList"></param>
    /// <param name="mailID"></param>
    /// <returns></returns>
    bool CheckIDRepeat(List<MailInfo> mailInfoList, ulong mailID)
    {
        // Linear scan by mail ID, so the merge in GetMaiInfo compares every stored header with
        // every incoming one.
        for (int i = 0; i < mailInfoList.Count; i ++)
        {
            if (mailInfoList[i].m_mailID == mailID)
            {
                return true;
            }
        }
        return false;
    }

    /// 控制在50以内
    void ReadMailInMaxNum(List<MailInfo> mailInfoList)
    {
        // Only decides how many incoming mails are handed to an open panel; once 50 or more
        // headers are stored, none are added to the panel, though GetMaiInfo still merges them
        // into the list.
        if (!IsAlreadyReachMaxNum())
        {
            if (IsSumLessThanMaxNum(mailInfoList.Count))
            {
                MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
                if (mailP != null)
                {
                    mailP.getMailComponent.AddMail(mailInfoList, false);
                }
            }
            else
            {
                MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
                if (mailP != null)
                {
                    // Passes only the last free-slot count of the batch. Example: 45 stored, 10
                    // incoming, max 50: 55 > 50, so GetRange(10 - 5, 5) sends the last 5 mails.
                    mailP.getMailComponent.AddMail(mailInfoList.GetRange(mailInfoList.Count - (maxReadMailNum - m_mailInfo.Count), maxReadMailNum - m_mailInfo.Count), false);
                }
            }
        }
    }
    /// 已经达到最大邮件
    bool IsAlreadyReachMaxNum()
    {
        // True when the stored count is at or above the maximum; a null list counts as not full.
        return !(m_mailInfo == null || m_mailInfo.Count < maxReadMailNum);
    }
    /// 加上现有的是否超过最大数目
    bool IsSumLessThanMaxNum(int newCount)
    {
        if (m_mailInfo != null)
        {
            // Uses <=, so a batch that fills the list to exactly 50 still counts as fitting and is
            // passed whole.
            return m_mailInfo.Count + newCount <= maxReadMailNum;
        }
        else
        {
            return newCount <= maxReadMailNum;
        }
    }
    public int maxReadMailNum
    {
        get
        {
            return m_maxReadMailNum;
        }
    }

    //将数据清除
    public bool DeleteMailInfo(ulong mailID)
    {
        // Removes only the header; the cached body is removed separately by
        // DeleteMailCacheContent. Returns false when the ID is unknown.
        MailInfo mailInfo = FindMailInfo(mailID);
        if (mailInfo != null)
        {
            m_mailInfo.Remove(mailInfo);
            return true;
        }
        return false;
    }

    //删除邮件响应,信息列表仓库共用发送接口
    public void DeleteMailAck(ulong delMailID)
    {
        //删除邮件数据
        DeleteMailInfo(delMailID);
        //删除缓存数据
        DeleteMailCacheContent(delMailID);
        //删除界面数据
        MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
        if (mailP != null)
        {
            // The panel drops the entry and rearranges first; resetting the grid to its start
            // position is deferred by 0.1 seconds through TimerUtil instead of running right
            // after.
            mailP.getMailComponent.DeleteMailInfo(delMailID);
            mailP.getMailComponent.ReArrangement();
            float outTime = 0.1f;
            TimerUtil.SetTimeOut(outTime, () =>
                {
                    if (mailP != null)
                    {
                        mailP.getMailComponent.ReSetGridPanelToStarPos();
                    }
                }
            );
       }
    }

    //领取邮件道具
    public void GetMailItem(ulong mailID, ulong itemUID)
    {
        // Claiming needs the cached body: the item is removed from the data, then from the panel,
        // then the goods box is checked for emptiness.
        MailDetail mailContent = SeekCacheMail(mailID);
        if (mailContent != null)
        {
            List<MailItem> itemList = mailContent.m_itemList;
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].m_itemUID == itemUID)
                {
                    /// 先删除数据
                    itemList.RemoveAt(i);
                    MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
                    if (mailP != null)
                    {
                        ///  再删除控件
                        GetMailComponent getMailComponent = mailP.getMailComponent;
                        getMailComponent.DeleteMailItem(mailID, itemUID);
                        /// 最后删除物品框
                        if (getMailComponent != null && getMailComponent.isMailGoodsClear(mailID))
                        {
                            // When every good is gone, a single claim leads to ConfirmForDel,
                            // while a receive-all run only resets its revcieAll flag and skips it.
                            if (!getMailComponent.revcieAll)
                            {
                                getMailComponent.ConfirmForDel();
                            }
                            else
                            {
                                getMailComponent.revcieAll = false;
                            }
                        }
                    }
                    // Stops after the first matching UID, since RemoveAt has shifted the later
                    // indices.
                    break;
                }
            }
        }
        else
        {
            MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
            if (mailP != null)
            {
                GetMailComponent getMailComponent = mailP.getMailComponent;
                if (getMailComponent != null)
                {
                    // Without a cached body the data is left alone and only the emptiness check
                    // runs; its result is not used.
                    getMailComponent.isMailGoodsClear(mailID);
                }
            }
        }
    }

    /// <summary>
    /// 领取邮件货币
    /// </summary>
    public void GetMailIcon(ulong mailID)
    {
        MailDetail mailContent = SeekCacheMail(mailID);
        if (mailContent != null)
        {
            List<MailCoin> coinList = mailContent.m_coinList;
            if (coinList != null && coinList.Count > 0)
            {
                // The coin list is set to null rather than cleared, and only when it held coins.
                mailContent.m_coinList = null;
            }
        }
        ///  删除控件
        MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
        // The panel is updated whether or not the body was cached; ConfirmForDel runs when no
        // goods are left.
        if (mailP != null)
        {
            GetMailComponent getMailComponent = mailP.getMailComponent;
            if (getMailComponent != null)
            {
                getMailComponent.DeleteMailIcon(mailID);
                if (getMailComponent.isMailGoodsClear(mailID))
                {
                    getMailComponent.ConfirmForDel();
                }
            }
        }
    }

    /// <year>2013/3/23</year> 
    /// <summary> 邮件锁定响应,信息列表仓库共用发送接口 </summary>
    public void ChangeMailLock(ulong mailID, bool isLock)
    {
        MailDetail mailContent = SeekCacheMail(mailID);
        if (mailContent != null)
        {
            // The lock flag changes only in a cached body; an open panel is told in every case.
            mailContent.m_isLocked = isLock;
        }
        MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
        if (mailP != null)
        {
            mailP.getMailComponent.ChangeLockButton(mailID, isLock);
        }
    }

    public void DelMailLock(List<ulong> mailIDs)
    {
        // With no open panel, no dialog appears and no delete request is sent.
        if (Singleton<FriendsManager>.Instance.GetMail() == null)
            return;

        ButtonInformation cancelBt = new ButtonInformation();
        cancelBt.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        cancelBt.buttonFunc = null;
        ButtonInformation confirmBt = new ButtonInformation();
        confirmBt.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        // The request is sent only when the player confirms; it carries the same ID list passed
        // in, and cancel has no action.
        confirmBt.buttonFunc = () =>
        {
            U2GS_GetDeleteMails msg = new U2GS_GetDeleteMails();
            msg.m_mailIDs = mailIDs;
            Networker.Instance.SendMessage(msg);
        };

        Singleton<SinglePanelMgr>.Instance.MessagePanel(
           MsgType.SystemMsg, Singleton<TextManager>.Instance.GetText(TextDef.C_7), confirmBt, cancelBt);
    }
    public void AckForSendMail(bool isOk, string receiverName)
    {
        MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
        if (mailP != null)
        {
            mailP.writeMailComponent.SendMailTip(isOk, receiverName);
        }
    }
    public bool CheckMailItem(MailDetail mailDetail)
    {
        // False for a null detail or for any item whose count is 0 or less; true when there are no
        // items or all counts are positive. Example: counts {3,0} give false.
        bool isCanDelete = false;
        if (mailDetail != null)
        {
            if (mailDetail.m_itemList != null && mailDetail.m_itemList.Count > 0)
            {
                for (int mailItemNo = 0; mailItemNo < mailDetail.m_itemList.Count; mailItemNo++)
                {
                    if (mailDetail.m_itemList[mailItemNo].m_itemNumber <= 0)
                    {
                        return isCanDelete;
                    }
                }
            }
            isCanDelete = true;
        }
        
        return isCanDelete;
    }
    /// <year>2015/5/11</year> 
    /// <summary> 取到邮件内容 </summary>
    public void GetMaiContent(MailDetail mailDetail)
    {
        // Contains uses MailDetail's equality, so an already cached body is not added twice but
        // still marks the mail read and refreshes the panel.
        if (!m_mailContent.Contains(mailDetail))
        {
            // The check uses > before adding, so the cache settles at m_maxMailNum + 1 entries.
            // Example: at 6, 6 > 6 is false and it grows to 7; at 7 the oldest (index 0, since new
            // ones are appended) is dropped and it stays at 7.
            if (m_mailContent.Count > m_maxMailNum)
            {
                m_mailContent.RemoveAt(0);
            }
            m_mailContent.Add(mailDetail);
        }
        // True only the first time the mail is read, so the panel's unread count is lowered once
        // per mail.
        bool needMinusNum = ChangeMailReadState(mailDetail.m_mailID);
        MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
        if (mailP != null)
        {
            mailP.getMailComponent.WriteMailContent(mailDetail);
            if (needMinusNum == true)
                mailP.getMailComponent.ReadMailNumOp(FindMailInfo(mailDetail.m_mailID));
        }
    }
    /// <year>2015/5/11</year> 
    /// <summary>
    /// 改变邮件阅读状态
    /// </summary>
    /// <param name="mailID"></param>
    bool ChangeMailReadState(ulong mailID)
    {
        bool needMinusNum = false;
        MailInfo mailInfo = FindMailInfo(mailID);
        if (mailInfo != null)
        {
            // Any nonzero read time means read to SortMail and GetMaiInfo, so 1 is enough as a
            // marker.
            if (mailInfo.m_mailReadTime == 0)
            {
                needMinusNum = true;
            }
            mailInfo.m_mailReadTime = 1;
        }
        return needMinusNum;
    }

    public MailInfo FindMailInfo(ulong mailID)
    {
        if (null != m_mailInfo)
        {
            // Linear search that returns the first header with the ID, or null when none matches.
            for (int i = 0; i < m_mailInfo.Count; i++)
            {
                if (m_mailInfo[i].m_mailID == mailID)
                    return m_mailInfo[i];
            }
        }
        return null;
    }

    public void Tick(float deltaTime)
    {
        // m_mark works as a latch: any tick outside hour 0 sets it, and the first tick inside hour
        // 0 clears it and runs the day pass, so the pass runs once per midnight hour.
        if (System.DateTime.Now.Hour == 0)
        {
            if (m_mark == true)
            {
                m_mark = false;
                if (null != m_mailContent)
                {
                    // Walks the cache from the end, decrementing remaining days above 1. The first
                    // entry at 1 or less is removed from the cache, the header list and the panel,
                    // and the break ends the pass. So at most one cached mail expires per night,
                    // and entries before it in the list are not decremented that night.
                    for (int i = m_mailContent.Count - 1; i >= 0; i--)
                    {
                        if (m_mailContent[i].m_remainDay > 1)
                            m_mailContent[i].m_remainDay--;
                        else
                        {
                            if (null != m_mailInfo && m_mailInfo.Count > 0)
                            {
                                for (int j = m_mailInfo.Count - 1; j >= 0; j--)
                                {
                                    if (mailContent[i].m_mailID == m_mailInfo[j].m_mailID)
                                    {
                                        MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
                                        if (mailP != null)
                                        {
                                            mailP.getMailComponent.DeleteMailInfo(m_mailInfo[j].m_mailID);
                                            mailP.getMailComponent.ReArrangement();
                                        }
                                        m_mailInfo.RemoveAt(j);
                                        break;
                                    }
                                }
                            }
                            m_mailContent.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            m_mark = true;
        }

        // Runs on every tick, whatever the hour.
        ClearCaheMail(deltaTime);
    }

    /// <summary>
    /// 读取邮件内容后进行时间的存储  主要用于缓存邮件内容
    /// </summary>
    public void SetReadMailTime()
    {
        // Restarts the idle countdown for the body cache; -1 means stopped. The field starts at 0,
        // so the countdown also runs before this is first called.
        m_countReadTime = 0;
    }

    /// <summary>
    /// 根据隔断时间清除邮件内容缓存
    /// </summary>
    /// <param name="deltaTime"></param>
    void ClearCaheMail(float deltaTime)
    {
        // Counts only while the countdown is running and the cache holds bodies. After the counter
        // passes m_mailCacheTime (600, in the units of deltaTime), the whole cache is cleared and
        // counting stops until SetReadMailTime.
        if (m_countReadTime != -1 && m_mailContent.Count > 0)
        {
            if (m_countReadTime > m_mailCacheTime)
            {
                m_mailContent.Clear();
                m_countReadTime = -1;
            }
            else
            {
                m_countReadTime += deltaTime;
            }
        }
    }
    /// <summary>
    /// 在邮件内容缓存池查找邮件
    /// </summary>
    /// <param name="mailID">邮件id</param>
    /// <returns></returns>
    public MailDetail SeekCacheMail(ulong mailID)
    {
        // Linear search of the body cache by ID; null when not cached.
        if (null != m_mailContent)
        {
            //缓存池查询
            for (int i = 0; i < m_mailContent.Count; i++)
            {
                if (m_mailContent[i].m_mailID == mailID)
                {
                    return m_mailContent[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 删除缓存的邮件内容
    /// </summary>
    /// <param name="mailID"></param>
    /// <returns></returns>
    public bool DeleteMailCacheContent(ulong mailID)
    {
        // Removes only the cached body; the header stays in m_mailInfo.
        MailDetail mailContent = SeekCacheMail(mailID);
        if (mailContent != null)
        {
            m_mailContent.Remove(mailContent);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 从缓存池加载邮件内容
    /// </summary>
    public bool GetMailLocal(ulong mailID)
    {
        // Returns true whenever the body is cached, even if no panel is open to show it; false
        // means it is not cached.
        if (null != m_mailContent && m_mailContent.Count > 0)
        {
            for (int i = 0; i < m_mailContent.Count; i++)
            {
                //缓存池查询
                if (m_mailContent[i].m_mailID == mailID)
                {
                    MailPanel mailP = Singleton<FriendsManager>.Instance.GetMail();
                    if (mailP != null)
                    {
                        mailP.getMailComponent.WriteMailContent(m_mailContent[i]);
                    }
                    return true;
                }
            }
        }
        return false;
    }

    public void InitFromWrite(string name)
    {
        MailPanel mailP = null;
        mailP = Singleton<FriendsManager>.Instance.GetMail();
        if (mailP != null)
        {
            // Only forwards the name to an open panel; with no panel nothing happens.
            mailP.OpenWriteWithName(name);
        }
    }
    public void InitDefault()
    {
        MailPanel mailP = null;
        mailP = Singleton<FriendsManager>.Instance.GetMail();
        if (mailP != null)
        {
            // Reopens an open panel on the receive tab and reinitializes that component.
            mailP.OpenWithGetMail();
        }
    }

    public bool UpdateRedPoint()
    {
        // Reports the flag set by GetMaiInfo for unread mail and cleared by MailPanel and
        // ClearData.
        return m_isNew;
    }
    #endregion
    #region Members
    /// 邮件数据
    List<MailInfo> m_mailInfo = new List<MailInfo>();
    /// 邮件缓存池
    List<MailDetail> m_mailContent = new List<MailDetail>();

    /// 池子存在时间
    int m_mailCacheTime = 600;
    /// <summary>
    /// Used by GetMaiContent with a &gt; check, so the cache holds up to one body more than this
    /// value.
    /// </summary>
    int m_maxMailNum = 6;
    /// <summary>
    /// Starts true so that a tick during hour 0 can run the day pass; reset outside that hour.
    /// </summary>
    bool m_mark = true;
    /// 最大收信数目
    int m_maxReadMailNum = 50;
    /// <summary>
    /// Idle time since SetReadMailTime, in the units of the deltaTime passed to Tick; -1 stops the
    /// countdown.
    /// </summary>
    float m_countReadTime;

    /// <summary>
    /// Both properties return the live lists themselves, so callers see and can change the stored
    /// data.
    /// </summary>
    public List<MailInfo> mailInfo { get { return m_mailInfo; } }
    public List<MailDetail> mailContent { get { return m_mailContent; } }
    /// <year>2013/3/23</year> 
    /// <summary> 用来区分是否可处理网络发包 </summary>
    bool m_isHandleMail = true;
    /// <summary>
    /// Public so MailPanel can clear it directly when the window opens.
    /// </summary>
    public bool m_isNew = false;
    #endregion
}
