using System.Collections.Generic;
using Common;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

/// <summary>
/// The receive page of the mail panel: the list of mails (unread count, one row per mail, newest
/// first) and the selected mail's content with its attachments. Selecting a mail shows it from
/// the mail cache or asks the server to read it; the buttons take an item, the coins or every
/// attachment, lock or unlock the mail, and delete it or all read mails. MailPanelLogic calls back
/// as the server answers.
/// </summary>
public class GetMailComponent : MonoBehaviour
{
    private const string Root = "Anchor/Offset/Get_Mail/Content/";

    private List<MailInfoEx> m_mails = new List<MailInfoEx>();
    private MailInfoEx m_selectMail;
    private MailDetail m_showDetail;
    private bool m_needArrange;

    private Transform m_list;
    private UIScrollView m_scrollView;
    private UILabel m_unreadNum;
    private Transform m_content;
    private UILabel m_title;
    private UILabel m_sender;
    private UILabel m_text;
    private UILabel m_leftDay;
    private UIToggle m_lockToggle;
    private Transform m_goods;
    private GameObject m_coin;

    /// <summary>
    /// Set while every attachment is being taken, so the delete prompt is skipped once.
    /// </summary>
    public bool revcieAll = false;

    public MailInfoEx selecetMailInfo
    {
        get { return m_selectMail; }
    }

    #region Set up
    public void InitComponent()
    {
        Transform left = transform.Find(Root + "Left_List");
        m_list = left.Find("List/Grid");
        m_scrollView = left.Find("List").GetComponent<UIScrollView>();
        m_unreadNum = left.Find("Pop_Panel/Show_Button/Num/Value").GetComponent<UILabel>();
        m_content = transform.Find(Root + "Right_Content/Mail_Content");
        m_title = m_content.Find("Title").GetComponent<UILabel>();
        m_sender = m_content.Find("Sender").GetComponent<UILabel>();
        m_text = m_content.Find("Text").GetComponent<UILabel>();
        m_leftDay = m_content.Find("LeftDay").GetComponent<UILabel>();
        m_lockToggle = m_content.Find("Lock").GetComponent<UIToggle>();
        m_goods = m_content.Find("Goods/Grid");
        m_coin = m_content.Find("Goods/Coin").gameObject;

        UIEventListener.Get(m_lockToggle.gameObject).onClick = OnClickLock;
        UIEventListener.Get(m_content.Find("Goods/Delete_Button").gameObject).onClick = OnClickDelete;
        UIEventListener.Get(m_content.Find("Goods/GetAll_Button").gameObject).onClick = OnClickGetAll;
        UIEventListener.Get(m_coin).onClick = OnClickCoin;
        UIEventListener.Get(transform.Find(Root + "Right_Content/DeleteAll_Button").gameObject).onClick = OnClickDeleteAllRead;

        FromGet();
    }

    /// <summary>
    /// Shows the receive page again from the mails MailPanelLogic holds.
    /// </summary>
    public void FromGet()
    {
        m_mails.Clear();
        AddMail(MailPanelLogic.Instance.mailInfo, true);
        ShowContent(null);
    }

    /// <summary>
    /// Adds mails to the list (a mail already listed is kept once); the list is laid out again on
    /// the next frame.
    /// </summary>
    public void AddMail(List<MailInfo> mailInfoList, bool clear)
    {
        if (clear)
        {
            m_mails.Clear();
        }
        if (mailInfoList != null)
        {
            for (int i = 0; i < mailInfoList.Count; i++)
            {
                if (FindMail(mailInfoList[i].m_mailID) == null)
                {
                    m_mails.Add(new MailInfoEx(mailInfoList[i]));
                }
            }
        }
        ReArrangement();
    }

    public void UpdateComponent()
    {
        if (m_needArrange && m_list != null)
        {
            m_needArrange = false;
            Arrange();
        }
    }
    #endregion

    #region List
    public void DeleteMailInfo(ulong mailID)
    {
        MailInfoEx mail = FindMail(mailID);
        if (mail == null)
        {
            return;
        }
        m_mails.Remove(mail);
        if (mail == m_selectMail)
        {
            ShowContent(null);
        }
    }

    public void ReArrangement()
    {
        m_needArrange = true;
    }

    public void ReSetGridPanelToStarPos()
    {
        if (m_scrollView != null)
        {
            m_scrollView.ResetPosition();
        }
    }

    /// <summary>
    /// A mail just read for the first time: one fewer unread.
    /// </summary>
    public void ReadMailNumOp(MailInfo mailInfo)
    {
        ReArrangement();
    }

    private MailInfoEx FindMail(ulong mailID)
    {
        return m_mails.Find((MailInfoEx mail) => mail.m_mailInfo.m_mailID == mailID);
    }

    /// <summary>
    /// Newest first; one row per mail, the first child of the grid being the row template.
    /// </summary>
    private void Arrange()
    {
        m_mails.Sort((MailInfoEx a, MailInfoEx b) => b.m_mailInfo.m_mailSendTime.CompareTo(a.m_mailInfo.m_mailSendTime));
        int unread = 0;
        Transform template = m_list.GetChild(0);
        for (int i = m_list.childCount; i < m_mails.Count; i++)
        {
            GameObject clone = NGUITools.AddChild(m_list.gameObject, template.gameObject);
            clone.name = i.ToString();
        }
        for (int i = 0; i < m_list.childCount; i++)
        {
            Transform row = m_list.GetChild(i);
            row.gameObject.SetActive(i < m_mails.Count);
            if (i >= m_mails.Count)
            {
                continue;
            }
            MailInfo info = m_mails[i].m_mailInfo;
            if (info.m_mailReadTime == 0)
            {
                unread++;
            }
            row.Find("Title").GetComponent<UILabel>().text = info.m_mailTitle;
            row.Find("Sender").GetComponent<UILabel>().text = info.m_senderName;
            row.Find("Unread").gameObject.SetActive(info.m_mailReadTime == 0);
            row.Find("Attach").gameObject.SetActive(info.m_ishaveAttach);
            row.Find("Selected").gameObject.SetActive(m_mails[i] == m_selectMail);
            UIEventListener.Get(row.gameObject).parameter = m_mails[i];
            UIEventListener.Get(row.gameObject).onClick = OnClickMail;
        }
        m_unreadNum.text = unread.ToString();
        UIGrid grid = m_list.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.repositionNow = true;
        }
    }

    /// <summary>
    /// Shows the mail from the cache, or asks the server to read it.
    /// </summary>
    private void OnClickMail(GameObject go)
    {
        m_selectMail = UIEventListener.Get(go).parameter as MailInfoEx;
        ReArrangement();
        if (m_selectMail == null)
        {
            return;
        }
        ulong mailID = m_selectMail.m_mailInfo.m_mailID;
        if (!MailPanelLogic.Instance.GetMailLocal(mailID))
        {
            U2GS_ReadMail msg = new U2GS_ReadMail();
            msg.m_mailID = mailID;
            Networker.Instance.SendMessage(msg);
        }
        MailPanelLogic.Instance.SetReadMailTime();
    }
    #endregion

    #region Content
    public void WriteMailContent(MailDetail mailDetail)
    {
        if (m_selectMail == null || mailDetail == null || m_selectMail.m_mailInfo.m_mailID != mailDetail.m_mailID)
        {
            m_selectMail = mailDetail == null ? null : FindMail(mailDetail.m_mailID);
        }
        ShowContent(mailDetail);
    }

    private void ShowContent(MailDetail mailDetail)
    {
        m_showDetail = mailDetail;
        if (m_content == null)
        {
            return;
        }
        m_content.gameObject.SetActive(mailDetail != null);
        if (mailDetail == null)
        {
            return;
        }
        m_title.text = mailDetail.m_mailTitle;
        m_sender.text = mailDetail.m_sendPlayerName;
        m_text.text = mailDetail.m_mailContent;
        m_leftDay.text = string.Format(TextManager.GetText_S(TextDef.mail_leftDay), mailDetail.m_remainDay);
        m_lockToggle.value = mailDetail.m_isLocked;
        ShowGoods();
    }

    /// <summary>
    /// One slot per attached item (taking it asks the server for it) and the coins, if any.
    /// </summary>
    private void ShowGoods()
    {
        List<MailItem> items = m_showDetail.m_itemList ?? new List<MailItem>();
        Transform template = m_goods.GetChild(0);
        for (int i = m_goods.childCount; i < items.Count; i++)
        {
            NGUITools.AddChild(m_goods.gameObject, template.gameObject).name = i.ToString();
        }
        for (int i = 0; i < m_goods.childCount; i++)
        {
            GameObject slot = m_goods.GetChild(i).gameObject;
            slot.SetActive(i < items.Count);
            if (i >= items.Count)
            {
                continue;
            }
            MailItem item = items[i];
            Database.Cfgitem cfg = Database.Cfgitem.Get((int)item.m_itemID);
            slot.transform.Find("Name").GetComponent<UILabel>().text = cfg == null ? string.Empty : cfg.name;
            slot.transform.Find("Num").GetComponent<UILabel>().text = item.m_itemNumber.ToString();
            ulong mailID = m_showDetail.m_mailID;
            UIEventListener.Get(slot).onClick = delegate(GameObject go)
            {
                U2GS_GetMailItem msg = new U2GS_GetMailItem();
                msg.m_mailID = mailID;
                msg.m_itemUID = item.m_itemUID;
                Networker.Instance.SendMessage(msg);
            };
        }
        bool hasCoin = m_showDetail.m_coinList != null && m_showDetail.m_coinList.Count > 0;
        m_coin.SetActive(hasCoin);
        if (hasCoin)
        {
            m_coin.transform.Find("Num").GetComponent<UILabel>().text = m_showDetail.m_coinList[0].m_coinNum.ToString();
        }
    }

    /// <summary>
    /// The item was taken: the shown mail loses its slot.
    /// </summary>
    public void DeleteMailItem(ulong mailID, ulong itemUID)
    {
        if (m_showDetail != null && m_showDetail.m_mailID == mailID)
        {
            ShowGoods();
        }
    }

    /// <summary>
    /// The coins were taken.
    /// </summary>
    public void DeleteMailIcon(ulong mailID)
    {
        if (m_showDetail != null && m_showDetail.m_mailID == mailID)
        {
            m_coin.SetActive(false);
        }
    }

    /// <summary>
    /// Whether the mail (as the cache holds it) has no item and no coin left.
    /// </summary>
    public bool isMailGoodsClear(ulong mailID)
    {
        MailDetail detail = MailPanelLogic.Instance.SeekCacheMail(mailID);
        if (detail == null)
        {
            return false;
        }
        bool noItem = detail.m_itemList == null || detail.m_itemList.Count == 0;
        bool noCoin = detail.m_coinList == null || detail.m_coinList.Count == 0;
        return noItem && noCoin;
    }

    /// <summary>
    /// Asks whether to delete the shown mail now that its attachments are taken.
    /// </summary>
    public void ConfirmForDel()
    {
        if (m_showDetail == null)
        {
            return;
        }
        AskDelete(m_showDetail.m_mailID, TextManager.GetText_S(TextDef.mail_deleteTip));
    }

    public void ChangeLockButton(ulong mailID, bool isLock)
    {
        if (m_showDetail != null && m_showDetail.m_mailID == mailID)
        {
            m_lockToggle.value = isLock;
        }
    }
    #endregion

    #region Buttons
    private void OnClickLock(GameObject go)
    {
        if (m_showDetail == null)
        {
            return;
        }
        if (m_showDetail.m_isLocked)
        {
            U2GS_UnlockMail msg = new U2GS_UnlockMail();
            msg.m_mailID = m_showDetail.m_mailID;
            Networker.Instance.SendMessage(msg);
        }
        else
        {
            U2GS_LockMail msg = new U2GS_LockMail();
            msg.m_mailID = m_showDetail.m_mailID;
            Networker.Instance.SendMessage(msg);
        }
    }

    /// <summary>
    /// A locked mail is not deleted; the player is told so.
    /// </summary>
    private void OnClickDelete(GameObject go)
    {
        if (m_showDetail == null)
        {
            return;
        }
        if (m_showDetail.m_isLocked)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.mail_deleteLocked));
            return;
        }
        AskDelete(m_showDetail.m_mailID, TextManager.GetText_S(TextDef.C_7));
    }

    private void OnClickGetAll(GameObject go)
    {
        revcieAll = true;
        Networker.Instance.SendMessage(new U2GS_GetMailItemAll());
    }

    private void OnClickCoin(GameObject go)
    {
        if (m_showDetail == null)
        {
            return;
        }
        U2GS_GetMailCoin msg = new U2GS_GetMailCoin();
        msg.m_mailID = m_showDetail.m_mailID;
        Networker.Instance.SendMessage(msg);
    }

    private void OnClickDeleteAllRead(GameObject go)
    {
        Networker.Instance.SendMessage(new U2GS_DeleteAllReadMail());
    }

    private void AskDelete(ulong mailID, string text)
    {
        ButtonInformation confirm = new ButtonInformation();
        confirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        confirm.buttonFunc = () =>
        {
            U2GS_DeleteMail msg = new U2GS_DeleteMail();
            msg.m_mailID = mailID;
            Networker.Instance.SendMessage(msg);
        };
        ButtonInformation cancel = new ButtonInformation();
        cancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, confirm, cancel);
    }
    #endregion
}
