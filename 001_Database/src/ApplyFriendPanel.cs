/*
 * Shows the two lists of pending friend applications, same-server and cross-server, each in its
 * own grid built by cloning one row template. Rows come from lists cached on FriendsManager when
 * the panel loads, or a request is sent when nothing is cached. The agree, refuse and one-key
 * buttons only send requests to FriendsManager and do not edit the rows themselves. Every built
 * row is recorded in m_ChatInfoList by player id, which InitRoleHead and the picture-download
 * handler use to swap the default sprite for a downloaded head picture. The download subscription
 * made on load is removed in OnPreDestroy.
 */
using Common;
using UnityEngine;
using System.Collections.Generic;
using Network;
using Network.Messages;
using System;

/// <summary>
/// 好友面板-申请列表
/// </summary>
public class ApplyFriendPanel : UIScene
{
    /// <summary>
    /// Pairs each applicant id with its row transform so head pictures can be found by id. It is
    /// appended to on every rebuild and never cleared here, so it also holds entries for rows
    /// already destroyed; those compare equal to null under Unity's object equality and are caught
    /// by the null checks below.
    /// </summary>
    public List<NewFriendChatPanel.ChatInfoTrans> m_ChatInfoList = new List<NewFriendChatPanel.ChatInfoTrans>();
    private Transform mTran;

    private GameObject closeBtn;
     
    //申请列表
    private UIGrid Commongrid;
    private UIGrid Crossgrid;
    /// <summary>
    /// Row template cloned under either grid; each clone is activated explicitly after cloning.
    /// </summary>
    private GameObject tmp;
    private GameObject oneKeyCommonBtn;
    // NGUI里的颜色值是RGB的byte值除以255
    private Color agreenBtnLabelColor = new Color(255f/255, 254f/255, 224f/255);
    private GameObject oneKeyCrossBtn;
    private GameObject Commondesc;
    private GameObject Crossdesc;

    /// <summary>
    /// 拒绝按钮点击时缓存info之后发给弹窗回调接口
    /// </summary>
    private Friend2InfoBase refuseInfo;

    /// <summary>
    /// Reuses an existing instance by reactivating its root rather than loading the prefab again,
    /// so only the first open loads from the resource path.
    /// </summary>
    public static ApplyFriendPanel Open()
    {
        var panel = Common.UIManager.Instance.FindUISceneByType<ApplyFriendPanel>(false);
        if (panel == null)
        {
            panel = Common.UIManager.Instance.OpenScene<ApplyFriendPanel>("UI/Panel/NewFriend/ApplyFriendPanel", true);
        }
        else
        {
            panel.rootGameObject.SetActive(true);
        }
        return panel;
    }
    public static void Close()
    {
        var panel = Common.UIManager.Instance.FindUISceneByType<ApplyFriendPanel>(false);
        if (panel != null)
        {
            Common.UIManager.Instance.CloseScene(panel);
        }
    }

    /// <summary>
    /// Looks up every child by a fixed path, so a missing node in the prefab fails at once here.
    /// Each list is built from the cache if present; when nothing is cached only a request is sent,
    /// and rows appear once InitApplyFriendList is called with data.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        mTran = _rootTransform;

        closeBtn = mTran.Find("Anchor/Title/Close").gameObject;
        if (closeBtn != null)
        {
            UIEventListener.Get(closeBtn).onClick = OnClose;
        }

        Commongrid = mTran.Find("Anchor/Commonpanel/grid").GetComponent<UIGrid>();
        Crossgrid = mTran.Find("Anchor/Crosspanel/grid").GetComponent<UIGrid>();
        tmp = mTran.Find("Anchor/tmp").gameObject;
        oneKeyCommonBtn = mTran.Find("Anchor/oneKeyAgreeCommonBtn").gameObject;
        UIEventListener.Get(oneKeyCommonBtn).onClick = (GameObject o) => 
        {
            Singleton<FriendsManager>.Instance.OneKeyRequestApply(true);
        };
        oneKeyCrossBtn = mTran.Find("Anchor/oneKeyAgreeCrossBtn").gameObject;
        UIEventListener.Get(oneKeyCrossBtn).onClick = (GameObject o) =>
        {
            Singleton<FriendsManager>.Instance.OneKeyRequestCrossApply(true);
        };
        Commondesc = mTran.Find("Anchor/Commondesc").gameObject;
        Crossdesc = mTran.Find("Anchor/Crossdesc").gameObject;

        if (Singleton<FriendsManager>.Instance.applyListInfo == null)
        {
            Singleton<FriendsManager>.Instance.RequestApplyList(0);
        }
        else
        {
            InitApplyFriendList(Singleton<FriendsManager>.Instance.applyListInfo);
        }

        if (Singleton<FriendsManager>.Instance.m_crossApplylistInfo == null)
        {
            Singleton<FriendsManager>.Instance.RequestCrossApplyList();
        }
        else
        {
            // The cross-server list goes to its own overload, chosen by the List<Friend2InfoCross>
            // type of this cached field.
            InitApplyFriendList(Singleton<FriendsManager>.Instance.m_crossApplylistInfo);
        }

        // Subscribed once per load; OnPreDestroy removes it so downloads stop reaching a destroyed
        // panel.
        Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
    }

    /// <summary>
    /// Disabling the BoxCollider stops click events on the button and the grey tint marks that
    /// state; every call in this panel passes true.
    /// </summary>
    private void SetAgreeBtnActive(GameObject btn, bool isActive)
    {
        btn.GetComponent<BoxCollider>().enabled = isActive;
        btn.GetComponent<UISprite>().color = isActive ? Color.white : Color.grey;
    }

    /// <summary>
    /// Rebuilds the same-server grid from scratch: hide the empty hint, destroy the old rows, then
    /// show the hint and stop on a null message or null list, otherwise clone one row per
    /// applicant.
    /// </summary>
    public void InitApplyFriendList(GS2U_Friend2ApplicantReset_Sync msg)
    {
        SetAgreeBtnActive(oneKeyCommonBtn, true);

        // The empty-list hint is hidden and shown by scale rather than by SetActive.
        Commondesc.transform.localScale = Vector3.zero;
        // Unity's Destroy is deferred to the end of the frame, so the child count stays stable
        // while this loop runs.
        for (int i = 0; i < Commongrid.transform.childCount; i++)
        {
            Destroy(Commongrid.transform.GetChild(i).gameObject);
        }

        // 好友列表为空时显示
        if (null == msg)
        {
            Commondesc.transform.localScale = Vector3.one;
            SetAgreeBtnActive(oneKeyCommonBtn, true);
            return;
        }

        if (msg.m_listInfo == null)
        {
            Commondesc.transform.localScale = Vector3.one;
            SetAgreeBtnActive(oneKeyCommonBtn, true);
            return;
        }

        List<Friend2InfoBase> list = msg.m_listInfo;

        for (int i = 0; i < list.Count; i++)
        {
            Friend2InfoBase info = list[i];
            GameObject applyFriendObj = NGUITools.AddChild(Commongrid.gameObject, tmp);
            applyFriendObj.SetActive(true);
            applyFriendObj.name = info.m_simple.m_id.ToString();
            Transform applyTran = applyFriendObj.transform;

            PlayerCareer.SetHeadIcon(
                info.m_simple.m_race,
                info.m_simple.m_sex,
                (int)info.m_simple.m_career,
                info.m_simple.m_head,
                applyTran.Find("headIcon").GetComponent<UISprite>()
            );
            applyTran.Find("lv").GetComponent<UILabel>().text = info.m_simple.m_level.ToString();
            applyTran.Find("detail/name").GetComponent<UILabel>().text = info.m_simple.m_name;
            applyTran.Find("detail/career").GetComponent<UISprite>().spriteName = PlayerCareer.GetCareerIcon((int)info.m_simple.m_career, true);
            // Same-server rows hide the fight-value label; the cross-server builder reuses that
            // label for the server number.
            applyTran.Find("detail/fightValue").gameObject.SetActive(false);
            applyTran.Find("detail/sex").GetComponent<UISprite>().spriteName = PlayerCareer.GetSexIcon(info.m_simple.m_sex);
            GameObject agreeBtn = applyTran.Find("agreeBtn").gameObject;
            GameObject refuseBtn = applyTran.Find("refuseBtn").gameObject;
            GameObject infoBtn = applyTran.Find("infoBtn").gameObject;
            // The info button is hidden on every row, though its data and click handler are still
            // set.
            infoBtn.SetActive(false);
            // Each button carries the applicant record through UICustomDataHolder; the click
            // handlers read it back with an 'as' cast and ignore a click whose data is not that
            // type.
            UICustomDataHolder.Get(agreeBtn).data = info;
            UICustomDataHolder.Get(refuseBtn).data = info;
            UICustomDataHolder.Get(infoBtn).data = info;
            UIEventListener.Get(agreeBtn).onClick = ClickAgree;
            UIEventListener.Get(refuseBtn).onClick = ClickRefuse;
            UIEventListener.Get(infoBtn).onClick = ClickInfoBtn;

            // 保存chat需要的信息
            NewFriendChatPanel.ChatInfoTrans _info = new NewFriendChatPanel.ChatInfoTrans(info.m_simple.m_id, applyTran);
            // Contains relies on whatever equality ChatInfoTrans defines, so an applicant counted
            // as already listed from an earlier build is not added again.
            if (!m_ChatInfoList.Contains(_info))
            {
                m_ChatInfoList.Add(_info);
            }
        }

        // Asks the UIGrid to lay out the new rows on its next update.
        Commongrid.repositionNow = true;

        // Runs after the rows exist so head pictures already downloaded replace the default
        // sprites immediately.
        InitRoleHead();
    }
    /// <summary>
    /// Same rebuild for the cross-server grid, except that an empty list shows the hint, the
    /// fight-value label shows the server number, and the info button gets no click handler.
    /// </summary>
    public void InitApplyFriendList(System.Collections.Generic.List<Network.Messages.Friend2InfoCross> list)
    {
        SetAgreeBtnActive(oneKeyCrossBtn, true);

        Crossdesc.transform.localScale = Vector3.zero;
        for (int i = 0; i < Crossgrid.transform.childCount; i++)
        {
            Destroy(Crossgrid.transform.GetChild(i).gameObject);
        }

        // 好友列表为空时显示
        if (list.Count == 0)
        {
            Crossdesc.transform.localScale = Vector3.one;
            SetAgreeBtnActive(oneKeyCrossBtn, true);
            return;
        }

        for (int i = 0; i < list.Count; i++)
        {
            Friend2InfoCross info = list[i];
            GameObject applyFriendObj = NGUITools.AddChild(Crossgrid.gameObject, tmp);
            applyFriendObj.SetActive(true);
            applyFriendObj.name = info.m_id.ToString();
            Transform applyTran = applyFriendObj.transform;

            PlayerCareer.SetHeadIcon(
                info.m_race,
                info.m_sex,
                (int)info.m_career,
                info.m_head,
                applyTran.Find("headIcon").GetComponent<UISprite>()
            );
            applyTran.Find("lv").GetComponent<UILabel>().text = info.m_level.ToString();
            applyTran.Find("detail/name").GetComponent<UILabel>().text = info.m_name;
            applyTran.Find("detail/career").GetComponent<UISprite>().spriteName = PlayerCareer.GetCareerIcon((int)info.m_career, true);
            applyTran.Find("detail/fightValue").GetComponent<UILabel>().text = info.m_server.ToString();
            applyTran.Find("detail/sex").GetComponent<UISprite>().spriteName = PlayerCareer.GetSexIcon(info.m_sex);
            GameObject agreeBtn = applyTran.Find("agreeBtn").gameObject;
            GameObject refuseBtn = applyTran.Find("refuseBtn").gameObject;
            GameObject infoBtn = applyTran.Find("infoBtn").gameObject;
            infoBtn.SetActive(false);
            UICustomDataHolder.Get(agreeBtn).data = info;
            UICustomDataHolder.Get(refuseBtn).data = info;
            UICustomDataHolder.Get(infoBtn).data = info;
            UIEventListener.Get(agreeBtn).onClick = ClickCrossAgree;
            UIEventListener.Get(refuseBtn).onClick = ClickCrossRefuse;

            // 保存chat需要的信息
            NewFriendChatPanel.ChatInfoTrans _info = new NewFriendChatPanel.ChatInfoTrans(info.m_id, applyTran);
            if (!m_ChatInfoList.Contains(_info))
            {
                m_ChatInfoList.Add(_info);
            }
        }

        Crossgrid.repositionNow = true;

        InitRoleHead();
    }

    /// <summary>
    /// Sends RequestApply with true for this applicant's id; Refuse sends the same call with false.
    /// </summary>
    private void ClickAgree(GameObject obj)
    {
        Friend2InfoBase info = UICustomDataHolder.Get(obj).data as Friend2InfoBase;
        if (null == info)
        {
            return;
        }

        Singleton<FriendsManager>.Instance.RequestApply(info.m_simple.m_id, true);
    }
    private void ClickCrossAgree(GameObject obj)
    { 
        Friend2InfoCross info = UICustomDataHolder.Get(obj).data as Friend2InfoCross;
        if (null == info)
        {
            return;
        }

        Singleton<FriendsManager>.Instance.RequestCrossApply(info.m_id, true);
    }
    /// <summary>
    /// Asks for confirmation before refusing. The dialog's button delegate receives only a
    /// GameObject, so the applicant is kept in refuseInfo for Refuse to read.
    /// </summary>
    private void ClickRefuse(GameObject obj)
    {
        Friend2InfoBase info = UICustomDataHolder.Get(obj).data as Friend2InfoBase;
        if (null == info)
        {
            return;
        }

        refuseInfo = info;
        ButtonInformation agree = new ButtonInformation();
        ButtonInformation cancel = new ButtonInformation();
        agree.buttonName = Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.C_4);
        cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        agree.buttonDelegate = Refuse;
        string strTitle = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.friend_5), info.m_simple.m_name);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, strTitle, agree, cancel, 0, MsgPriority.Low);
    }
    /// <summary>
    /// The cross-server refusal captures the applicant in the lambda instead of a field, so each
    /// dialog keeps its own record.
    /// </summary>
    private void ClickCrossRefuse(GameObject obj)
    {
        Friend2InfoCross info = UICustomDataHolder.Get(obj).data as Friend2InfoCross;
        if (null == info)
        {
            return;
        }

        ButtonInformation agree = new ButtonInformation();
        ButtonInformation cancel = new ButtonInformation();
        agree.buttonName = Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.C_4);
        cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        agree.buttonDelegate = (GameObject _go) => { Singleton<FriendsManager>.Instance.RequestCrossApply(info.m_id, false); };
        string strTitle = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.friend_5), info.m_name);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, strTitle, agree, cancel, 0, MsgPriority.Low);
    }
    /// <summary>
    /// Confirm handler of the same-server refusal dialog; clears refuseInfo once the request is
    /// sent.
    /// </summary>
    private void Refuse(GameObject obj)
    {
        Singleton<FriendsManager>.Instance.RequestApply(refuseInfo.m_simple.m_id, false);
        refuseInfo = null;
    }

    private void ClickInfoBtn(GameObject obj)
    {
        Friend2InfoBase info = UICustomDataHolder.Get(obj).data as Friend2InfoBase;
        if (null == info)
        {
            return;
        }

        // Opens the applicant's details with the temporary friend type.
        NewFriendInfoPanel.Open(info, TFriendType.EFriendType_Temp);
    }

    #region Chat
    /// <summary>
    /// Receives the id of a player whose head picture finished downloading. Each matching row shows
    /// the texture when both the picture and its UITexture exist, and falls back to the sprite icon
    /// otherwise. Returns as soon as a matching entry has no row.
    /// </summary>
    private void OnPicDownloadHandler(UInt64 id)
    {
        if (m_ChatInfoList.Count > 0)
        {
            for (int i = 0; i < m_ChatInfoList.Count; i++)
            {
                if (id == m_ChatInfoList[i].sendId)
                {
                    Texture2D headPic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(m_ChatInfoList[i].sendId);
                    if (m_ChatInfoList[i].trans == null)
                    {
                        return;
                    }

                    UITexture headTex = m_ChatInfoList[i].trans.FindChild("HeadTexture").GetComponent<UITexture>();
                    GameObject headIcon = m_ChatInfoList[i].trans.FindChild("headIcon").gameObject;
                    if (headPic != null && headTex != null)
                    {
                        headIcon.SetActive(false);
                        headTex.gameObject.SetActive(true);
                        headTex.mainTexture = headPic;
                    }
                    else
                    {
                        headIcon.SetActive(true);
                        headTex.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies head pictures to all recorded rows. For example, an applicant whose picture is
    /// cached gets HeadTexture shown and headIcon hidden, while one without a picture keeps
    /// headIcon. Entries whose row is gone are skipped, but a row lacking a HeadTexture child ends
    /// the whole pass.
    /// </summary>
    private void InitRoleHead()
    {
        if (m_ChatInfoList.Count > 0)
        {
            for (int i = 0; i < m_ChatInfoList.Count; i++)
            {
                if (m_ChatInfoList[i].trans == null)
                {
                    continue;
                }
                Texture2D roleHeadPic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(m_ChatInfoList[i].sendId);
                if (m_ChatInfoList[i].trans.FindChild("HeadTexture") == null)
                {
                    return;
                }
                UITexture headTex = m_ChatInfoList[i].trans.FindChild("HeadTexture").GetComponent<UITexture>();
                GameObject headIcon = m_ChatInfoList[i].trans.FindChild("headIcon").gameObject;
                if (roleHeadPic != null && headTex != null)
                {
                    headIcon.SetActive(false);
                    headTex.gameObject.SetActive(true);
                    headTex.mainTexture = roleHeadPic;
                }
                else
                {
                    headIcon.SetActive(true);
                    headTex.gameObject.SetActive(false);
                }
            }
        }
    }
    #endregion

    protected override void OnPreDestroy()
    {
        Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
    }

    private void OnClose(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this);
    }
}
