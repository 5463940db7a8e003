/*
 * Lets the player give a shop item to a friend. Open stores the item, unit price and currency on a
 * single reused panel, then Init fills in the item header and total price. OnUIResLoaded binds the
 * widgets, subscribes to head-picture downloads and requests friend page 0. OpenFriendList builds
 * the rows, and UpdateFriendList appends later pages that RequestListDown asked for after a drag
 * past the bottom. A buy click checks funds and asks for confirmation, then Send posts a
 * U2GS_ItemBuyRequest naming the chosen friend and closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using Locale;
using Network;
using Network.Messages;
using Friends;

public class PresentPanel : UIScene
{
    private GameObject friendTmp;
    private GameObject friendList;
    private Transform friendParent;
    private UIPanel friendPanel;
    private GameObject BuyBtn;
    private UISprite m_allPriceMoney;
    private UILabel m_allPrice;
    private UIScrollView friendScroll;
    /// <summary>
    /// The recipient. It is set to the first online friend when the list is built, or to a row when
    /// that row is clicked. While it is null, the buy button only shows a prompt.
    /// </summary>
    Friend2InfoFormal selectFriend;
    Goods.ItemInfo item = new Goods.ItemInfo();
    Transform m_item;
    UILabel m_itemName;
    UILabel m_itemContent;
    private int m_priceNumber = 0;
    private byte m_moneyType = 0;
    /// <summary>
    /// The last full friend-list message. RequestListDown uses its m_count to find the last page,
    /// and a null value turns paging off.
    /// </summary>
    private GS2U_Friend2FormalReset_Sync friendsInfo=null;
    /// <summary>
    /// Index of the last page shown. It starts from the message's m_page and is incremented before
    /// each page-down request.
    /// </summary>
    private int friendBottomPage = 0;
    /// <summary>
    /// Is Down while a page request is pending. This blocks repeat requests, and UpdateFriendList
    /// only appends rows while it is Down.
    /// </summary>
    private FriendUpdateType requestType = FriendUpdateType.None;
    /// <summary>
    /// Local y of the lowest row. Appended rows are placed 95 units below it.
    /// </summary>
    private float friendBottomPosY;
    /// <summary>
    /// Pairs each friend id with its row transform, so a finished head-picture download can find
    /// the row to update.
    /// </summary>
    List<NewFriendChatPanel.ChatInfoTrans> m_addFriendsList = new List<NewFriendChatPanel.ChatInfoTrans>();
    /// <summary>
    /// The item being given, set by Open and read by Init, the fund checks and Send.
    /// </summary>
    Goods.ItemInfo iteminfo = new Goods.ItemInfo();
    /// <summary>
    /// Reuses an open instance or loads the prefab. Fields are assigned before Init because Init
    /// reads them, so reopening with another item refreshes the display.
    /// </summary>
    public static PresentPanel Open(Goods.ItemInfo iteminfo, int price, byte moneyType)
    {
        PresentPanel instance = UIManager.Instance.FindUISceneByType<PresentPanel>(); ;
        if (instance == null)
        {
            instance = UIManager.Instance.OpenScene<PresentPanel>("UI/Panel/Shop/PresentPanel");
        }
        else
        {
            instance.gameObject.SetActive(true);
        }
        instance.m_priceNumber = price;
        instance.iteminfo = iteminfo;
        instance.m_moneyType = moneyType;
        instance.Init();
        return instance;
    }

    /// <summary>
    /// Finds child widgets by fixed hierarchy paths. The picture-download subscription made here is
    /// removed in OnPreDestroy.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        friendTmp = rootTransform.Find("Anchor/Offset/friendList/friendTmp").gameObject;
        friendList = rootTransform.Find("Anchor/Offset/friendList").gameObject;
        friendParent = rootTransform.Find("Anchor/Offset/friendList/panel/grid");
        friendPanel = rootTransform.Find("Anchor/Offset/friendList/panel").GetComponent<UIPanel>();
        friendScroll = friendPanel.GetComponent<UIScrollView>();
        friendScroll.onDragFinished = OnFriendDragFinished;

        UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonClose").gameObject).onClick += OnClose;
        BuyBtn = rootTransform.Find("Anchor/Offset/Buy/ButtonBuy").gameObject;
        m_allPriceMoney = rootTransform.Find("Anchor/Offset/Buy/Icon").GetComponent<UISprite>();
        m_allPrice = rootTransform.Find("Anchor/Offset/Buy/Price").GetComponent<UILabel>();
        UIEventListener.Get(BuyBtn).onClick += OnBuyBtnClick;
        m_item = rootTransform.Find("Anchor/Offset/Head/Item");
        m_itemName = rootTransform.Find("Anchor/Offset/Head/Name").GetComponent<UILabel>();
        m_itemContent = rootTransform.Find("Anchor/Offset/Detail/Panel/Text").GetComponent<UILabel>();

        RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
        FriendsManager.Instance.RequestFriendList(0);

    }

    /// <summary>
    /// Draws the item into the head slot and sets the name and description when a config row
    /// exists. It also shows the total cost with its currency icon.
    /// </summary>
    private void Init()
    {
        OnStart();

        if (iteminfo.m_id < 30000)
        {
            Transform prop = ItemSet.SetItem(m_item.gameObject, iteminfo).transform;
        }
        else
        {
            Transform prop = ItemSet.SetItem(m_item.gameObject, iteminfo).transform;
        }

        // Attaches the item to its GameObject so OnSelected can recover it from the clicked
        // object.
        UICustomDataHolder.Get(m_item.gameObject).data = iteminfo;

        UIEventListener.Get(m_item.gameObject).onClick = OnSelected;
        Database.Cfgitem TestData = Database.Cfgitem.GetFromDict((int)iteminfo.m_id);
        if(TestData != null)
        {
            m_itemName.text = TestData.name;
            m_itemContent.text = TestData.desc;
        }
        // The total is unit price times count; for example, 50 × 3 shows "150".
        m_allPrice.text = (m_priceNumber * iteminfo.m_count).ToString();
        m_allPriceMoney.gameObject.SetActive(true);
        // Only the two diamond types set an icon; any other type leaves the sprite as it was.
        switch (m_moneyType)
        {
            case GlobalConst.RoleUpdateData.BaseElemDiamond:
                {
                    UIResourPath.SetMoneyIcon(WealthType.Diamond, m_allPriceMoney);
                }
                break;
            case GlobalConst.RoleUpdateData.BaseElemBindDiamond:
                {
                    UIResourPath.SetMoneyIcon(WealthType.BindDiamond, m_allPriceMoney);
                }
                break;

        }
    }

    /// <summary>
    /// Shows the tip panel for the item id held on the clicked object. It does nothing for a null
    /// object or for data that is not an ItemInfo.
    /// </summary>
    private void OnSelected(GameObject go)
    {
        if (go != null)
        {
            Goods.ItemInfo info = UICustomDataHolder.Get(go).data as Goods.ItemInfo;
            if (info != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, go);
            }
        }
    }
    /// <summary>
    /// 打开好友列表
    /// </summary>
    public void OpenFriendList(GS2U_Friend2FormalReset_Sync msg)
    {
        // Unity defers Destroy to the end of the frame, so childCount stays fixed while this loop
        // walks the old rows by index.
        m_addFriendsList.Clear();
        for (int c = 0; c < friendParent.childCount; c++)
        {
            Destroy(friendParent.GetChild(c).gameObject);
        }
        // Stored before the null checks, so a null message also switches paging off.
        friendsInfo = msg;
        friendList.SetActive(true);
        if (msg == null) return;
        if (msg.m_listInfo == null) return;

        friendBottomPage = msg.m_page;

        List<Friend2InfoFormal> listInfo = msg.m_listInfo;
        // Puts the marriage partner first, when there is one, then orders by closeness descending.
        // For example, closeness 10 and 30 sort as 30, 10.
        listInfo.Sort((a, b) =>
        {
            if (NewMarriageManager.Instance.marrigaeInfo != null)
            {
                if (a.m_base.m_simple.m_id == NewMarriageManager.Instance.marrigaeInfo.m_id && b.m_base.m_simple.m_id != NewMarriageManager.Instance.marrigaeInfo.m_id) return -1;
                if (b.m_base.m_simple.m_id == NewMarriageManager.Instance.marrigaeInfo.m_id && a.m_base.m_simple.m_id != NewMarriageManager.Instance.marrigaeInfo.m_id) return 1;
            }
            return b.m_closeness.CompareTo(a.m_closeness);
        });

        bool hasSelect = false;
        for (int i = 0; i < listInfo.Count; ++i)
        {

            GameObject friendGo = NGUITools.AddChild(friendParent.gameObject, friendTmp);
            friendGo.SetActive(true);
            Transform t = friendGo.transform;
            t.name = i.ToString();
            // Rows are stacked 95 units apart, so row 2 sits at y = -190.
            t.transform.localPosition = new Vector3(0f, -95 * i, 0f);
            if (i == listInfo.Count - 1)
                friendBottomPosY = t.transform.localPosition.y;

            GameObject btng = t.Find("Background").gameObject;
            UICustomDataHolder.Get(btng).data = listInfo[i];
            // The handler reads the friend from the clicked object rather than capturing the loop
            // variable.
            UIEventListener.Get(btng).onClick = delegate(GameObject go)
            {
                selectFriend = UICustomDataHolder.Get(go).data as Friend2InfoFormal;
            };

            // m_code != 0 is also the test InitFriend uses to show a friend as online, so the
            // first online friend is preselected.
            if (!hasSelect && listInfo[i].m_base.m_code != 0uL)
            {
                selectFriend = listInfo[i];
                // startsActive makes the row's toggle appear checked without a click.
                btng.GetComponent<UIToggle>().startsActive = true;
                hasSelect = true;
            }
            
                InitFriend(listInfo[i], t);

            NewFriendChatPanel.ChatInfoTrans temp = new NewFriendChatPanel.ChatInfoTrans(listInfo[i].m_base.m_simple.m_id, t);
            // A new entry is registered and then passed straight to OnPicDownloadHandler, so an
            // already available picture is shown at once.
            if (!m_addFriendsList.Contains(temp))
            {
                m_addFriendsList.Add(temp);
                OnPicDownloadHandler(listInfo[i].m_base.m_simple.m_id);
            }
        }
    }

    /// <summary>
    /// Sorts only the new page, so the ordering holds within each page, not across pages. The rows
    /// are appended only when a Down request is pending.
    /// </summary>
    public void UpdateFriendList(GS2U_Friend2FormalReset_Sync msg)
    {

        List<Friend2InfoFormal> listInfo = msg.m_listInfo;
        listInfo.Sort((a, b) =>
        {
            if (NewMarriageManager.Instance.marrigaeInfo != null)
            {
                if (a.m_base.m_simple.m_id == NewMarriageManager.Instance.marrigaeInfo.m_id && b.m_base.m_simple.m_id != NewMarriageManager.Instance.marrigaeInfo.m_id) return -1;
                if (b.m_base.m_simple.m_id == NewMarriageManager.Instance.marrigaeInfo.m_id && a.m_base.m_simple.m_id != NewMarriageManager.Instance.marrigaeInfo.m_id) return 1;
            }
            return b.m_closeness.CompareTo(a.m_closeness);
        });

        

        if (requestType == FriendUpdateType.Down)
        {
            // New row names continue from the current child count, so they stay unique across
            // pages.
            int idx = friendParent.childCount;
            for (int i = 0; i < listInfo.Count; ++i)
            {
                Friend2InfoFormal f = listInfo[i];
                GameObject friendGo = NGUITools.AddChild(friendParent.gameObject, friendTmp);
                friendGo.SetActive(true);
                Transform t = friendGo.transform;
                t.name = (idx + i).ToString();
                // Continues below the previous bottom row: with a bottom of -190, the first new
                // row goes to -285 and the second to -380.
                t.transform.localPosition = new Vector3(0f, friendBottomPosY - 95 * (i + 1), 0f);
                if (i == listInfo.Count - 1)
                    friendBottomPosY = t.transform.localPosition.y;

                GameObject btng = t.Find("Background").gameObject;
                UICustomDataHolder.Get(btng).data = listInfo[i];
                UIEventListener.Get(btng).onClick = delegate(GameObject go)
                {
                    selectFriend = UICustomDataHolder.Get(go).data as Friend2InfoFormal;
                };

                InitFriend(listInfo[i], t);

                NewFriendChatPanel.ChatInfoTrans temp = new NewFriendChatPanel.ChatInfoTrans(listInfo[i].m_base.m_simple.m_id, t);
                if (!m_addFriendsList.Contains(temp))
                {
                    m_addFriendsList.Add(temp);
                    OnPicDownloadHandler(listInfo[i].m_base.m_simple.m_id);
                }
            }
        }
        // Reset in every case, so the next drag can request another page.
        requestType = FriendUpdateType.None;
    }

    /// <summary>
    /// Returns false after showing a recharge prompt when funds are short. Diamond items compare
    /// only Diamond with the total. Bind-diamond items compare Diamond + BindDiamond: with price 20
    /// × count 5 = 100, Diamond 40 and BindDiamond 70 give 110, which passes. Any other currency
    /// returns true.
    /// </summary>
    private bool CheckCostEnough()
    {
        switch (m_moneyType)
        {
            case GlobalConst.RoleUpdateData.BaseElemDiamond:
            {
                if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_priceNumber * iteminfo.m_count)
                {
                    ButtonInformation buttonSure = new ButtonInformation();
                    buttonSure.buttonName = TextManager.Instance.GetTextConfirm();
                    // Accepting the prompt starts a recharge purchase through ComfirmRecharge.
                    buttonSure.buttonFunc = ComfirmRecharge;

                    ButtonInformation buttonCancel = new ButtonInformation();
                    buttonCancel.buttonName = TextManager.Instance.GetTextCancel();
                    buttonCancel.buttonFunc = null;                    

                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.push_mall_diamond), buttonSure, buttonCancel);
                    return false;
                }

            }break;
            case GlobalConst.RoleUpdateData.BaseElemBindDiamond:
            {
                if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) + PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond) < m_priceNumber * iteminfo.m_count)
                {
                    ButtonInformation buttonSure = new ButtonInformation();
                    buttonSure.buttonName = TextManager.Instance.GetTextConfirm();
                    buttonSure.buttonFunc = ComfirmRecharge;

                    ButtonInformation buttonCancel = new ButtonInformation();
                    buttonCancel.buttonName = TextManager.Instance.GetTextCancel();
                    buttonCancel.buttonFunc = null;

                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.push_mall_diamond), buttonSure, buttonCancel);
                    return false;
                }
            }break;
            default:
                return true;
        }

        return true;
    }

    /// <summary>
    /// Starts a cash recharge purchase through RechargeData.
    /// </summary>
    private void ComfirmRecharge()
    {
        RechargeData.RequstBuy("", TRechargeType.cash, true);
    }

    /// <summary>
    /// Runs the same fund check again at the moment of sending, with the SystemMsgNew panel type.
    /// It then builds and sends the gift request to roleID.
    /// </summary>
    private void Send(ulong roleID)
    {

        switch (m_moneyType)
        {
            case GlobalConst.RoleUpdateData.BaseElemDiamond:
            {
                if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) < m_priceNumber * iteminfo.m_count)
                {
                    ButtonInformation buttonSure = new ButtonInformation();
                    buttonSure.buttonName = TextManager.Instance.GetTextConfirm();
                    buttonSure.buttonFunc = ComfirmRecharge;
                    ButtonInformation buttonCancel = new ButtonInformation();
                    buttonCancel.buttonName = TextManager.Instance.GetTextCancel();
                    buttonCancel.buttonFunc = null;
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsgNew, TextManager.GetText_S(TextDef.push_mall_diamond), buttonSure, buttonCancel);
                    return;
                }
            }
    break;
            case GlobalConst.RoleUpdateData.BaseElemBindDiamond:
            {
                if (PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Diamond) + PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond) < m_priceNumber * iteminfo.m_count)
                {
                    ButtonInformation buttonSure = new ButtonInformation();
                    buttonSure.buttonName = TextManager.Instance.GetTextConfirm();
                    buttonSure.buttonFunc = ComfirmRecharge;
                    ButtonInformation buttonCancel = new ButtonInformation();
                    buttonCancel.buttonName = TextManager.Instance.GetTextCancel();
                    buttonCancel.buttonFunc = null;
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsgNew, TextManager.GetText_S(TextDef.push_mall_diamond), buttonSure, buttonCancel);
                    return;
                }
            }
            break;
        }

        U2GS_ItemBuyRequest msg = new U2GS_ItemBuyRequest();
        // The item's uid and count are narrowed to uint and int for the message fields.
        msg.m_db_id = (uint)iteminfo.m_uid;
        msg.m_itemid = iteminfo.m_id;
        msg.m_itemnum = (int)iteminfo.m_count;
        msg.m_tarRoleID = roleID;
        // Maps the role-data currency constant to the request's money-type code. Any other
        // currency leaves m_moneytype unset.
        switch (m_moneyType)
        {
            case GlobalConst.RoleUpdateData.BaseElemDiamond:
                msg.m_moneytype = 3;
                break;
            case GlobalConst.RoleUpdateData.BaseElemBindDiamond:
                msg.m_moneytype = 6;
                break;
            case GlobalConst.RoleUpdateData.BaseElemFrozenCopper:
                msg.m_moneytype = 10;
                break;
        }
        Networker.Instance.SendMessage(msg);
        // The panel closes right after the request is posted, without waiting for a reply.
        OnClose(null);
    }

    private void OnClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// Checks funds before checking for a recipient, so a shortfall is reported first. Then it asks
    /// for confirmation with text built from the friend's name, the count and the item name.
    /// </summary>
    private void OnBuyBtnClick(GameObject go)
    {
        if (!CheckCostEnough()) 
            return;
        if (selectFriend == null)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.giveaway_shop_strings_1));
            return;
        }

        ButtonInformation OK = new ButtonInformation();
        OK.buttonName = TextManager.GetText_S(TextDef.C_4);
        // selectFriend is read when OK is pressed, not when the dialog opens.
        OK.buttonDelegate = (o2) => {
            Send(selectFriend.m_base.m_simple.m_id);
        };

        ButtonInformation Cancel = new ButtonInformation();
        Cancel.buttonName = TextManager.GetText_S(TextDef.D_4);

        string decs = TextManager.GetText_S(TextDef.mall_sendfrind);
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, string.Format(decs, selectFriend.m_base.m_simple.m_name, iteminfo.m_count, m_itemName.text), OK, Cancel);
    }

    /// <summary>
    /// Fills in one friend row. Offline friends (m_code 0) get a gray icon, and the label shows
    /// either online text or a last-online tip.
    /// </summary>
    private void InitFriend(Friend2InfoFormal info,Transform tran)
    {
        UISprite headIcon = tran.FindChild("headIcon").GetComponent<UISprite>();
        if (headIcon != null)
        {
            PlayerCareer.SetHeadIcon(info.m_base.m_simple.m_race, info.m_base.m_simple.m_sex, (int)info.m_base.m_simple.m_career, info.m_base.m_simple.m_head, headIcon);
            headIcon.color = info.m_base.m_code != 0 ? Color.white : Color.gray;
        }
        UILabel nameLab = tran.FindChild("detail/name").GetComponent<UILabel>();
        if (nameLab != null)
        {
            nameLab.text = info.m_base.m_simple.m_name;
        }
        UILabel lvLab = tran.FindChild("lv").GetComponent<UILabel>();
        if (lvLab != null)
        {
            lvLab.text = info.m_base.m_simple.m_level.ToString();
        }
        UISprite career = tran.Find("detail/Carrer").GetComponent<UISprite>();
        if (career != null)
        {
            career.spriteName = PlayerCareer.GetCareerIcon((int)info.m_base.m_simple.m_career, true);
        }
        UISprite sex = tran.Find("detail/sex").GetComponent<UISprite>();
        if (sex)
        {
            sex.spriteName = PlayerCareer.GetSexIcon(info.m_base.m_simple.m_sex);
        }

        UILabel OnlineLabel = tran.Find("detail/onlineLabel").GetComponent<UILabel>();
        // The last-online time is GameTime.beginAt plus m_timeLastOnline seconds.
        DateTime onLineTime = GameTime.beginAt.AddSeconds(info.m_base.m_timeLastOnline);
        OnlineLabel.text = info.m_base.m_code != 0 ? TextManager.GetText_S(TextDef.guild_lobby_online) : FriendsManager.GetLastOnlineTip(onLineTime);
    }

    /// <summary>
    /// Requests the next page when NGUI's vertical constrain offset for the scrolled content is
    /// negative.
    /// </summary>
    private void OnFriendDragFinished()
    {
        if (friendScroll.panel.CalculateConstrainOffset(friendScroll.bounds.min, friendScroll.bounds.max).y < 0)
            RequestListDown();
    }


    public FriendUpdateType RequestType { get { return requestType; } }
    /// <summary>
    /// Requests the page after friendBottomPage unless one is pending or the last page is already
    /// shown. The page size is loaded lazily from config when it is still 0.
    /// </summary>
    private void RequestListDown()
    {
        if (friendsInfo == null) return;
        if (requestType == FriendUpdateType.Down) return;
        if (FriendsManager.Instance.ShowPlayesPerPage == 0)
            FriendsManager.Instance.ShowPlayesPerPage = Database.Cfgglobalsetup.GetIntArray("friend2_formal_page_count")[0];
        // Ceiling division: 25 friends at 10 per page give MaxPage 3, so paging stops once
        // friendBottomPage reaches 2.
        int MaxPage = (friendsInfo.m_count % FriendsManager.Instance.ShowPlayesPerPage) == 0 ? (friendsInfo.m_count / FriendsManager.Instance.ShowPlayesPerPage) : (friendsInfo.m_count / FriendsManager.Instance.ShowPlayesPerPage + 1);
        if (friendBottomPage >= MaxPage - 1)
        {
            return;
        }
        // The page index is sent as a byte.
        FriendsManager.Instance.RequestFriendList((byte)(++friendBottomPage));
        requestType = FriendUpdateType.Down;
    }

    /// <summary>
    /// For each entry with a matching id, shows the downloaded texture and hides the sprite icon.
    /// If there is no texture, it falls back to the sprite.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        if (m_addFriendsList.Count > 0)
        {
            for (int i = 0; i < m_addFriendsList.Count; i++)
            {
                if (id == m_addFriendsList[i].sendId)
                {
                    Texture2D tex = RoleHeadPicManager.Instance.GetRoleHeadPic(m_addFriendsList[i].sendId, true);
                    UITexture uiPic = m_addFriendsList[i].trans.FindChild("Texture").GetComponent<UITexture>();
                    GameObject uiiconSprite = m_addFriendsList[i].trans.FindChild("headIcon").gameObject;

                    if(tex != null && uiPic != null)
                    {
                        uiiconSprite.SetActive(false);
                        uiPic.gameObject.SetActive(true);
                        uiPic.mainTexture = tex;
                    }
                    else
                    {
                        uiiconSprite.SetActive(true);
                        uiPic.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    override protected void OnPreDestroy()
    {
        base.OnPreDestroy();
        // Unsubscribes the handler so downloads stop calling into this destroyed panel.
        RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
    }
}
