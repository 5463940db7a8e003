/*
 * Shows another player's identity card. On resource load it takes the role and card data cached on
 * CheckOtherManager, binds the widgets by hierarchy path and wires the like, report, enlarge and
 * close handlers, then fills the labels and the tag list. The head picture arrives through
 * RoleHeadPicManager's onPicDownload event, which is subscribed after the first fill and removed
 * in OnPreDestroy. The report button stays hidden until a head texture for this role exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using Network.Messages;
using Database;
using Locale;

public class CheckOtherCardPanel : UIScene
{
    private Transform mTran;
    private UILabel cardPlayerLikeCount;
    private GameObject likeBtn;
    private UISprite cardPlayerSexSprite;
    private UILabel cardPlayerName;
    private UILabel cardPlayerLv;
    private UISprite cardPlayerSex;
    private UILabel cardHometown;
    private UILabel cardAge;
    private UILabel cardLocation;
    private UILabel cardConstellation;
    private UILabel cardBirthMonth;
    private UILabel cardBirthDay;
    private UILabel cardFamily;
    private UILabel cardBlood;
    private GameObject tabTmp;
    private UIGrid tabGrid;
    private UILabel signLabel;
    private GameObject addPhoto;
    /// <summary>
    /// Resource path of the placeholder frame, loaded asynchronously into the add-photo widget's
    /// texture.
    /// </summary>
    private string Frame_AddPicture = "Textures/UI/Frame_AddPicture";

    private UITexture mTexture;
    private UILabel idLabel;
    private GameObject bigTextureObj;
    private UITexture bigTexture;
    private GameObject showHead;
    private GameObject m_ReportBtn;
    private UITexture addBgTexture; 
    private GS2U_Identity_Ack cardInfo;
    private GS2U_LookRPInfo_Result roleInfo;

    protected override void OnUIResLoaded()
    {
        // Both references are read once here, and every later method works from these copies. If
        // either is null, InitCardInfoPanel leaves the panel unfilled.
        roleInfo = CheckOtherManager.Instance.roleInfo;
        cardInfo = CheckOtherManager.Instance.cardInfo;
        mTran = _rootTransform;
        cardPlayerLikeCount = mTran.Find("Anchor/cardPanel/detail/like/count").GetComponent<UILabel>();
        cardPlayerSexSprite = mTran.Find("Anchor/cardPanel/detail/sex").GetComponent<UISprite>();
        cardPlayerName = mTran.Find("Anchor/cardPanel/detail/name").GetComponent<UILabel>();
        cardPlayerLv = mTran.Find("Anchor/cardPanel/detail/lv").GetComponent<UILabel>();
        cardPlayerSex = mTran.Find("Anchor/cardPanel/detail/sex").GetComponent<UISprite>();
        cardHometown = mTran.Find("Anchor/cardPanel/info/hometown/value").GetComponent<UILabel>();
        cardAge = mTran.Find("Anchor/cardPanel/info/age/value").GetComponent<UILabel>();
        cardLocation = mTran.Find("Anchor/cardPanel/info/location/value").GetComponent<UILabel>();
        cardConstellation = mTran.Find("Anchor/cardPanel/info/constellation/value").GetComponent<UILabel>();
        cardBirthMonth = mTran.Find("Anchor/cardPanel/info/birth/month/value").GetComponent<UILabel>();
        cardBirthDay = mTran.Find("Anchor/cardPanel/info/birth/day/value").GetComponent<UILabel>();
        cardFamily = mTran.Find("Anchor/cardPanel/info/family/value").GetComponent<UILabel>();
        cardBlood = mTran.Find("Anchor/cardPanel/info/blood/value").GetComponent<UILabel>();
        tabTmp = mTran.Find("Anchor/cardPanel/right/tab/tmp").gameObject;
        tabGrid = mTran.Find("Anchor/cardPanel/right/tab/grid").GetComponent<UIGrid>();
        signLabel = mTran.Find("Anchor/cardPanel/sign/Input/Label").GetComponent<UILabel>();
        m_ReportBtn = mTran.Find("Anchor/cardPanel/ReportBtn").gameObject;
        // Starts hidden; OnPicDownloadHandler turns it on only after a head texture for this role
        // has loaded.
        m_ReportBtn.SetActive(false);
        UIEventListener.Get(m_ReportBtn).onClick += ClickReportBtn;
        addPhoto = mTran.Find("Anchor/cardPanel/head/add").gameObject;
        if (null != addPhoto)
        {
            // The add-photo object doubles as the tap target that opens the enlarged head picture.
            UIEventListener.Get(addPhoto).onClick = ClicAddPhoto;
        }

        mTexture = mTran.Find("Anchor/cardPanel/head/texture").GetComponent<UITexture>();
        // This is the same object as addPhoto; its UITexture receives the placeholder frame.
        addBgTexture = mTran.Find("Anchor/cardPanel/head/add").GetComponent<UITexture>();
        InitBgTexture(Frame_AddPicture,addBgTexture);
        showHead = mTran.Find("Anchor/cardPanel/showHead").gameObject;
        bigTextureObj = mTran.Find("Anchor/cardPanel/showHead/bigTexture").gameObject;
        // The closure reads the bigTexture field when it runs, so assigning that field a few lines
        // below is in time. Tapping clears the enlarged texture and hides the overlay.
        UIEventListener.Get(bigTextureObj).onClick = delegate(GameObject o)
        {
            bigTexture.mainTexture = null;
            showHead.SetActive(false);
        };
        bigTexture = bigTextureObj.GetComponent<UITexture>();
        idLabel = mTran.Find("Anchor/cardPanel/info/ID/value").GetComponent<UILabel>();

        likeBtn = mTran.Find("Anchor/cardPanel/detail/like/sprite").gameObject;
        UIEventListener.Get(likeBtn).onClick = delegate(GameObject o)
        {
            if (cardInfo == null)
                return;

            //点赞
            FriendsManager.Instance.RequestFriendOpration(cardInfo.m_id);
            // Greying the button and disabling its collider blocks repeat likes in this view. The
            // shown count is the cached value plus one, for example 7 shows as "8". cardInfo
            // itself is not changed, so a later InitCardInfoPanel would show 7 again.
            likeBtn.GetComponent<BoxCollider>().enabled = false;
            likeBtn.GetComponent<UISprite>().color = Color.grey;
            cardPlayerLikeCount.text = (cardInfo.m_like + 1).ToString();
        };
        

        InitCardInfoPanel();
        Friends.RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
    }

    public void InitCardInfoPanel()
    {
        // Both messages are needed, because the labels mix fields from the card and from the role.
        if (cardInfo == null || roleInfo == null)
            return;

        cardPlayerLikeCount.text = cardInfo.m_like.ToString();

        // An earlier like from this player gives the same greyed, unclickable state as clicking it
        // now.
        if(cardInfo.m_isGiveLike)
        {
            likeBtn.GetComponent<BoxCollider>().enabled = false;
            likeBtn.GetComponent<UISprite>().color = Color.grey;
        }

        cardPlayerSexSprite.spriteName = PlayerCareer.GetSexIcon(roleInfo.m_sex);
        cardPlayerName.text = roleInfo.m_roleName;
        idLabel.text = FriendsManager.getShortUID((long)cardInfo.m_id).ToString();
        cardPlayerLv.text = string.Format(TextManager.GetText_S(TextDef.equip_refining_level), roleInfo.m_level); ;
        // A sex value of 0 picks the female icon, and any other value picks the male icon. This
        // overwrites the sprite set on the same widget a few lines up.
        cardPlayerSex.spriteName = roleInfo.m_sex == 0 ? "Button_Female" : "Button_Male";
        cardHometown.text = FriendsManager.Instance.GetProvinceAndCity(cardInfo.m_idi_hometown1, cardInfo.m_idi_hometown2);
        // Zero counts as unset and gives a blank label, for example an age of 0 shows "" and 25
        // shows "25". The same rule holds for zodiac, birth month, birth day and blood type.
        cardAge.text = cardInfo.m_idi_age == 0 ? "" : cardInfo.m_idi_age.ToString();
        cardLocation.text = FriendsManager.Instance.GetProvinceAndCity(cardInfo.m_idi_location1, cardInfo.m_idi_location2);
        // The zodiac config lookup runs only for non-zero IDs.
        cardConstellation.text = cardInfo.m_idi_zodiac == 0 ? "" : Cfgidentity_zodiac.Get(cardInfo.m_idi_zodiac).name;
        cardBirthMonth.text = cardInfo.m_idi_birthmonth == 0 ? "" : cardInfo.m_idi_birthmonth.ToString();
        cardBirthDay.text = cardInfo.m_idi_birthday == 0 ? "" : cardInfo.m_idi_birthday.ToString();
        cardFamily.text = roleInfo.m_guildName;
        cardBlood.text = cardInfo.m_idi_bloodType == 0 ? "" : FriendsManager.Instance.GetBloodName(cardInfo.m_idi_bloodType);
        InitTab(cardInfo.m_idi_listTag);
        signLabel.text = cardInfo.m_idi_sign;
        // Calling the handler directly shows an already available head picture without waiting for
        // a download event.
        OnPicDownloadHandler(roleInfo.m_roleID);
    }

    void ClicAddPhoto(GameObject obj)
    {
        // Nothing happens until a head texture has loaded into the small picture.
        if(mTexture.mainTexture == null || roleInfo == null)
        {
            return;    
        }
        showHead.SetActive(true);
        bigTexture.mainTexture = Friends.RoleHeadPicManager.Instance.GetRoleHeadPic(roleInfo.m_roleID,false,true);
        // The enlarged view is always sized 500 by 500, whatever the source texture's size.
        bigTexture.height = 500;
        bigTexture.width = 500;
    }

    void ClickReportBtn(GameObject obj)
    {
        ButtonInformation bi = new ButtonInformation();
        bi.buttonName = TextManager.Instance.GetTextConfirm();
        // Only the confirm button sends the report, targeting this card's role ID. The cancel
        // button has no callback.
        bi.buttonFunc = () =>
        {
            U2GS_Report_Request req = new U2GS_Report_Request();
            req.m_tarRoleID = roleInfo.m_roleID;
            Networker.Instance.SendMessage(req);
        };

        ButtonInformation bi1 = new ButtonInformation();
        bi1.buttonName = TextManager.Instance.GetTextCancel();
        bi1.buttonFunc = null;
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg,
            String.Format(Locale.TextManager.GetText_S(Locale.TextDef.head_Report_1), roleInfo.m_roleName),
             bi, bi1, 0, MsgPriority.Low, true);
    }

    void InitBgTexture(string bgPath,UITexture uiTexture)
    {
        // The callback captures tPanel and clears it after its first run, so any later invocation
        // takes the unload branch.
        CheckOtherCardPanel tPanel = this;
        {
            TextureLoader.AsyncLoadTexture(bgPath, (retObject) =>
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel != null)
                {
                    if(null != uiTexture && null != tex)
                    {
                        uiTexture.mainTexture = tex;
                    }
                    // The texture is recorded in m_dynaUsedTextures, inherited from UIScene, even
                    // when tex or uiTexture is null.
                    m_dynaUsedTextures.Add(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                tPanel = null;
            }, 0);
        }
    }

    private void InitTab(List<byte> tabs)
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount and the indices stay
        // stable while this loop runs.
        for (int i = 0; i < tabGrid.transform.childCount; i++)
            GameObject.Destroy(tabGrid.transform.GetChild(i).gameObject);

        if (tabs == null)
            return;

        for (int i = 0; i < tabs.Count; i++)
        {
            // Each tag clones the template, activates it and names it after the tag's byte value.
            GameObject go = NGUITools.AddChild(tabGrid.gameObject, tabTmp) as GameObject;
            go.SetActive(true);
            go.name = tabs[i].ToString();

            Cfgidentity_tag cfg = Cfgidentity_tag.Get(tabs[i]);
            // A tag ID with no config entry shows empty text instead of failing.
            go.transform.Find("value").GetComponent<UILabel>().text = cfg == null ? "" : cfg.tag;
            // The integer Random.Range excludes its upper bound, so each tag gets TitleBg_0,
            // TitleBg_1 or TitleBg_2 at random.
            go.transform.Find("Background").GetComponent<UISprite>().spriteName = "TitleBg_" + UnityEngine.Random.Range(0, 3);
            // The delete control is removed from every clone, so tags shown here cannot be
            // deleted.
            GameObject.Destroy(go.transform.FindChild("delete").gameObject);
        }

        // Reposition lays the new children out in the grid.
        tabGrid.Reposition();
    }

    protected override void OnPreDestroy()
    {
        // Unsubscribing stops the manager from calling into this panel after it is destroyed.
        Friends.RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
    }

    void OnPicDownloadHandler(UInt64 roleId)
    {
        // The event fires for every role's download, so only this card's role ID is acted on.
        if (roleInfo.m_roleID == roleId)
        {
            mTexture.mainTexture = Friends.RoleHeadPicManager.Instance.GetRoleHeadPic(roleId,false, true);
            // The button is hidden first and shown again only when the fetched texture is
            // non-null.
            m_ReportBtn.gameObject.SetActive(false);
            if(null != mTexture.mainTexture)
            {
                m_ReportBtn.gameObject.SetActive(true);
            }
        }
    }
}
