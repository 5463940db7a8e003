/*
 * Binds one row of a home-visit list to a HomeVisit record and handles its two buttons. Init must
 * run first to locate the child widgets and attach click handlers. SetData then fills the name,
 * closeness, relationship icon and head picture, and keeps the record for the handlers. The visit
 * button asks the server to enter that role's home after checking decorating state, closeness
 * against HomeManager.friendLimit and team membership. The add button sends a friend request for
 * the stored role id.
 */
using UnityEngine;
using Database;
using Common;


internal class VisitItem
{
    public ulong roleId = 0;

    public Transform rootTrans;

    private UILabel lblName;
    private UILabel lblCost;
    private UISprite shipSpr;
    private GameObject goBtnAdd;

    public Network.Messages.HomeVisit homeVisit;

    public void Init(Transform trans)
    {
        rootTrans = trans;
        lblName = rootTrans.FindChild("LblName").GetComponent<UILabel>();
        lblCost = rootTrans.FindChild("LblCost").GetComponent<UILabel>();
        shipSpr = rootTrans.FindChild("FriendShip").GetComponent<UISprite>();
        // Handlers are assigned with = rather than +=, so calling Init again replaces them instead
        // of stacking them.
        UIEventListener.Get(rootTrans.FindChild("Btn").gameObject).onClick = ClickVisitFriendHandler;
        goBtnAdd = rootTrans.FindChild("BtnAdd").gameObject;
        UIEventListener.Get(goBtnAdd).onClick = ClickAddFriendHandler;
    }

    public void SetData(Network.Messages.HomeVisit hv)
    {
        homeVisit = hv;
        roleId = hv.m_roleID;

        lblName.text = hv.m_roleName;
        // A negative closeness gives an empty label and, below, a visible add-friend button. For
        // example, -1 shows nothing and the add button, while 0 prints 0 and hides it.
        lblCost.text = hv.m_closeness >= 0 ? hv.m_closeness.ToString() : "";
        
        rootTrans.Find("Btn/Label").GetComponent<UILabel>().text = hv.m_isdecorate ? Locale.TextManager.GetText_S(Locale.TextDef.home_building) : Locale.TextManager.GetText_S(Locale.TextDef.home_visit);

        //职业头像
        InitHead(hv.m_race, hv.m_sex, (int)hv.m_career, hv.m_head, hv.m_roleID, rootTrans.Find("Icon").GetComponent<UISprite>(), rootTrans.Find("HeadTexture").GetComponent<UITexture>());

        bool isFriend = Singleton<FriendsManager>.Instance.IsMyFriendByRoleId(hv.m_roleID);
        // Partner takes precedence over friend. If the stored marriage info's id equals this role,
        // Ship_Partner is used even when the role is also a friend; if neither applies, the sprite
        // name is empty.
        string charactorStr = Singleton<NewMarriageManager>.Instance.marrigaeInfo != null && Singleton<NewMarriageManager>.Instance.marrigaeInfo.m_id == hv.m_roleID ? "Ship_Partner" : isFriend ? "Ship_Friend" : "";
        shipSpr.spriteName = charactorStr;

        goBtnAdd.SetActive(hv.m_closeness < 0);

        charactorStr = hv.m_isdecorate ? Locale.TextManager.GetText_S(Locale.TextDef.home_building) : Locale.TextManager.GetText_S(Locale.TextDef.home_visit);
        rootTrans.FindChild("Btn/Label").GetComponent<UILabel>().text = charactorStr;
        // While the home is being decorated, the button's collider is disabled, so it takes no
        // clicks and its label shows the building text.
        rootTrans.FindChild("Btn").GetComponent<BoxCollider>().enabled = !hv.m_isdecorate;
    }

    void ClickVisitFriendHandler(GameObject go)
    {
        if (homeVisit != null && homeVisit.m_isdecorate)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt
                , Locale.TextManager.GetText_S(Locale.TextDef.home_isbuilding), null
                , null, 0, MsgPriority.Low, true, true);
            return;
        }
        // Closeness must reach friendLimit. With a limit of 10, for example, closeness 9 shows the
        // shortfall prompt and stops here.
        if (homeVisit.m_closeness < Singleton<HomeManager>.Instance.friendLimit)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt
                , Locale.TextManager.GetText_S(Locale.TextDef.home_friendnesslack), null
                , null, 0, MsgPriority.Low, true, true);
            return;
        }
        if (Singleton<HomeManager>.Instance == null || Singleton<HomeManager>.Instance.GetMyHomeInfo() == null)
            return;
        // When the player is in a team, entering waits for the confirm button of a dialog, and
        // cancel does nothing. Both paths clear running task data before sending U2GS_EnterHome
        // with flag 1.
        if (Singleton<NewTeamManager>.Instance.myTeamInfo != null)
        {
            ButtonInformation button = new ButtonInformation();
            ButtonInformation cancelButton = new ButtonInformation();
            string text = Locale.TextManager.GetText_S(Locale.TextDef.home_quitteam);
            button.buttonFunc = () =>
            {
                TaskManager.GetInstance().ClearTaskRunningData();
                Network.Messages.U2GS_EnterHome enterHome = new Network.Messages.U2GS_EnterHome();
                enterHome.m_roleID = (ulong)homeVisit.m_roleID;
                enterHome.m_flag = 1;
                Network.Networker.Instance.SendMessage(enterHome);
            };
            button.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, button,
                cancelButton, 0, MsgPriority.Low, true, true);
        }
        else
        {
            TaskManager.GetInstance().ClearTaskRunningData();
            Network.Messages.U2GS_EnterHome enterHome = new Network.Messages.U2GS_EnterHome();
            enterHome.m_roleID = (ulong)homeVisit.m_roleID;
            enterHome.m_flag = 1;
            Network.Networker.Instance.SendMessage(enterHome);
        }
    }

    void ClickAddFriendHandler(GameObject go)
    {
        Singleton<FriendsManager>.Instance.RequestAddFriend(roleId);
    }

    /// <summary>
    /// Always sets the class icon sprite first, then prefers a head picture from
    /// RoleHeadPicManager. When one is returned, the texture is shown and the sprite hidden;
    /// otherwise the sprite stays visible.
    /// </summary>
    private void InitHead(int race, int sex, int career, int head, ulong roleID, UISprite icon, UITexture headTex)
    {
        PlayerCareer.SetHeadIcon(race, sex, career, head, icon);
        Texture2D t2d = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(roleID, true, true);
        if (t2d != null)
        {
            icon.gameObject.SetActive(false);
            headTex.gameObject.SetActive(true);
            headTex.mainTexture = t2d;
        }
        else
        {
            icon.gameObject.SetActive(true);
            headTex.gameObject.SetActive(false);
        }
    }
}
