/*
 * Drives the player's own identity-card panel: it shows profile fields, tags, a signature and a
 * head photo, and sends edits back through FriendsManager. Awake resolves all widgets by fixed
 * child paths, loads background textures and subscribes to FriendsManager, RoleHeadPicManager and
 * platform permission events. OnDestroy removes those subscriptions. Data arrives as a cached
 * GS2U_Identity_Ack in FriendsManager.playerCardInfo, which InitCardInfoPanel renders in full.
 * InfoChanged then patches single fields as edit acknowledgements come in. Field clicks open
 * CardSelectPanel or TabSelectPanel. The photo button goes through a camera-permission request, a
 * report-cooldown check and a free-memory check before the device photo dialog opens.
 */
using Common;
using Common.CommonHelper;
using Database;
using Locale;
using Network.Messages;
using PlatformHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Every widget reference is filled in Awake by transform paths, so renaming or moving a child in
/// the prefab makes Find return null and the following GetComponent call throws.
/// </summary>
public class RoleIDCard : MonoBehaviour
{
    private UILabel cardPlayerLikeCount;
    /// <summary>
    /// This and cardPlayerSex are looked up from the same "sex" child, so both point at one sprite
    /// and whichever spriteName is assigned last in InitCardInfoPanel stays visible.
    /// </summary>
    private UISprite cardPlayerSexSprite;
    private UISprite cardPlayerCarrer;
    private UILabel cardPlayerCareerLabel;
    private UILabel cardPlayerName;
    private UILabel cardPlayerLv;
    private UISprite cardPlayerSex;

    private UILabel cardID;
    private UILabel cardHometown;
    private UILabel cardAge;
    private UILabel cardLocation;
    private UILabel cardConstellation;
    private UILabel cardBirthMonth;
    private UILabel cardBirthDay;
    private UILabel cardFamily;
    private UILabel cardBlood;

    /// <summary>
    /// These click targets share one handler, OpenCardSelectPanel, which tells them apart by
    /// reference equality with the sender.
    /// </summary>
    private GameObject clickHometown;
    private GameObject clickAge;
    private GameObject clickLocation;
    private GameObject clickConstellation;
    private GameObject clickBirthMonth;
    private GameObject clickBirthDay;
    private GameObject clickBlood;

    public int currentSelectBirthMonth = 0;

    private GameObject editTab;
    private GameObject tabTmp;
    private Transform tabList;

    private UIInput signInput;
    private UILabel signLabel;
    private GameObject editSign;

    private string Frame_AddPicture = "Textures/UI/Frame_AddPicture";
    /// <summary>
    /// Used only to pick a random tag background, TitleBg_0 to TitleBg_2.
    /// </summary>
    private System.Random rand = new System.Random();
    private GameObject addPhoto;
    private UITexture mTexture;

    /// <summary>
    /// Sent as the mark with the camera permission request and checked again in ClicAddPhotoCore,
    /// so only replies tagged with this mark continue the photo flow.
    /// </summary>
    private readonly string MARK_ROLEID = "Role.ID";

    //举报CD
    private UILabel m_ReportLab;
    private UITexture m_bg;

    private UITexture addBgTexture;

    /// <summary>
    /// Set at the end of Awake; OnEnable, InfoChanged and LoadLocalTexture do nothing until it is
    /// true.
    /// </summary>
    private bool hasLoaded = false;

    /// <summary>
    /// Accumulates frame time so Update refreshes the report label about once per second rather
    /// than every frame.
    /// </summary>
    private float curtime = 0;
    private long reportSTime = 0;
    // Use this for initialization
    void Awake()
    {
        //info
        Transform info = transform.Find("detail/");
        // Widgets under "detail" hold the header (likes, career, name, level, sex); those under
        // "info" hold the editable profile fields.
        cardPlayerLikeCount = info.Find("like/count").GetComponent<UILabel>();
        cardPlayerSexSprite = info.Find("sex").GetComponent<UISprite>();
        cardPlayerCarrer = info.Find("career").GetComponent<UISprite>();
        cardPlayerCareerLabel = info.Find("career/careerLabel").GetComponent<UILabel>();
        cardPlayerName = info.Find("name").GetComponent<UILabel>();
        cardPlayerLv = info.Find("lv").GetComponent<UILabel>();
        cardPlayerSex = info.Find("sex").GetComponent<UISprite>();

        info = transform.Find("info");
        cardID = info.Find("ID/value").GetComponent<UILabel>();
        cardHometown = info.Find("hometown/value").GetComponent<UILabel>();
        cardAge = info.Find("age/value").GetComponent<UILabel>();
        cardLocation = info.Find("location/value").GetComponent<UILabel>();
        cardConstellation = info.Find("constellation/value").GetComponent<UILabel>();
        cardBirthMonth = info.Find("birth/month/value").GetComponent<UILabel>();
        cardBirthDay = info.Find("birth/day/value").GetComponent<UILabel>();
        cardFamily = info.Find("family/value").GetComponent<UILabel>();
        cardBlood = info.Find("blood/value").GetComponent<UILabel>();

        clickHometown = info.Find("hometown/Button").gameObject;
        clickAge = info.Find("age/Button").gameObject;
        clickLocation = info.Find("location/Button").gameObject;
        clickConstellation = info.Find("constellation/Button").gameObject;
        clickBirthMonth = info.Find("birth/month/Button").gameObject;
        clickBirthDay = info.Find("birth/day/Button").gameObject;
        clickBlood = info.Find("blood/Button").gameObject;

        editTab = transform.Find("edit").gameObject;
        tabTmp = transform.Find("right/tab/tmp").gameObject;
        tabList = transform.Find("right/tab/grid");

        signInput = transform.Find("sign/Input").GetComponent<UIInput>();
        // The signature length limit is the first entry of the identity_sign_count global config
        // array.
        signInput.characterLimit = (int)Database.Cfgglobalsetup.GetIntArray("identity_sign_count")[0];
        EventDelegate.Add(signInput.onSubmit, SubmitSign);
        signLabel = transform.Find("sign/Input/Label").GetComponent<UILabel>();
        editSign = transform.Find("sign/edit").gameObject;
        
        addPhoto = transform.Find("head/add").gameObject;
        m_ReportLab = transform.Find("ReportLab").GetComponent<UILabel>();
       
        mTexture = transform.Find("head/texture").GetComponent<UITexture>();
        addBgTexture = transform.Find("head/add").GetComponent<UITexture>();
        // Asynchronous load; the texture is assigned later in the callback, and OnDestroy unloads
        // whatever texture these widgets hold by then.
        _LoadTexture(addBgTexture, Frame_AddPicture);

        m_bg = transform.Find("BG").GetComponent<UITexture>();
        _LoadTexture(m_bg, "Textures/UI/Base_bg_25");
        // Event wiring happens after every click target has been found, because InitEvent only
        // attaches to objects that are not null.
        InitEvent();
        hasLoaded = true;

        // Permission results arrive asynchronously through this event; OnDestroy must remove it so
        // a destroyed card never receives later results.
        PlatformInterface.AddRequestPermissionEvent(ClicAddPhotoCore);
    }

    void OnEnable()
    {
        // Awake runs before the first OnEnable, so this guard is already true on first show; it
        // mainly protects against an enable before widgets are bound.
        if (hasLoaded)
        {
            // Without cached card data a request for the own role is sent and the panel is left
            // unfilled; it is filled when InfoChanged later receives a GS2U_Identity_Ack.
            if (Singleton<FriendsManager>.Instance.playerCardInfo == null)
            {
                Singleton<FriendsManager>.Instance.RequestCardInfoByID(PelnoTra.LPersistentData.lpRoleId, true);
                return;
            }
            InitCardInfoPanel();
        }
    }

    void Update() 
    {
        curtime += Time.deltaTime;

        // Throttle: when more than 1 second has built up the counter resets to 0, and the cooldown
        // stored in the role properties is read again.
        if (curtime > 1)
        {
            curtime = 0;

            reportSTime = PelnoTra.LPersistentData.props.GetBaseProp<long>(RolebaseAttribute.PriProp_Report_Time);

            // The stored report time is compared against server time; while it is still in the
            // future, the remaining seconds (report time minus now, plus the fixed offset in the
            // call) are turned into a DateTime and only its HH:mm:ss part is shown.
            if (reportSTime > (long)GameTime.GetCurServeTime)
            {
                DateTime date = GameTime.GetDataTimeBySerTime((ulong)reportSTime - GameTime.GetCurServeTime + 62167219200);

                string time = date.ToString(" HH:mm:ss");

                m_ReportLab.text = string.Format(Locale.TextManager.GetText_S(TextDef.head_Report_3), time);
            }
            else
            {
                // Once the report time has passed, the label is cleared rather than hidden.
                m_ReportLab.text = "";
            }
        }
    }

    private void InitEvent()
    {
        if (clickHometown != null)
        {
            UIEventListener.Get(clickHometown).onClick = OpenCardSelectPanel;
        }
        if (clickAge != null)
        {
            UIEventListener.Get(clickAge).onClick = OpenCardSelectPanel;
        }
        if (clickLocation != null)
        {
            UIEventListener.Get(clickLocation).onClick = OpenCardSelectPanel;
        }
        if (clickConstellation != null)
        {
            UIEventListener.Get(clickConstellation).onClick = OpenCardSelectPanel;
        }
        if (clickBirthMonth != null)
        {
            UIEventListener.Get(clickBirthMonth).onClick = OpenCardSelectPanel;
        }
        if (clickBirthDay != null)
        {
            UIEventListener.Get(clickBirthDay).onClick = OpenCardSelectPanel;
        }
        if (clickBlood != null)
        {
            UIEventListener.Get(clickBlood).onClick = OpenCardSelectPanel;
        }

        if (editTab != null)
        {
            UIEventListener.Get(editTab).onClick = (go) =>
            {
                TabSelectPanel.Open();
            };
        }
        if (addPhoto != null)
        {
            UIEventListener.Get(addPhoto).onClick = ClicAddPhoto;
        }
		// These subscriptions are made once in Awake through InitEvent and undone in OnDestroy; a
		// second InitEvent call would add duplicate handlers.
		Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;
        Singleton<FriendsManager>.Instance.OnIDCardInfoChanged += InfoChanged;
        
    } 

    /// <summary>
    /// Renders the entire card from the cached acknowledgement. Header values such as name, level,
    /// sex and guild come from local role properties, while the profile fields come from the
    /// message. Zero in age, zodiac, birth month, birth day or blood type means unset and is shown
    /// as an empty label.
    /// </summary>
    private void InitCardInfoPanel()
    {
        if (Singleton<FriendsManager>.Instance.playerCardInfo == null) 
        {
            return;
        }

        GS2U_Identity_Ack p =  Singleton<FriendsManager>.Instance.playerCardInfo;

        PelnoTra.RolePropertyComponent prop = PelnoTra.LPersistentData.props;

        cardPlayerLikeCount.text = p.m_like.ToString();
        // The career icon is read from the local Career property, while the career label text
        // comes from the message's m_career looked up in Cfgplayer_desc.
        cardPlayerCarrer.spriteName = PlayerCareer.GetCareerIcon(prop.GetBaseProp<int>(global::RolebaseAttribute.Career), true);
        cardPlayerCareerLabel.text = Cfgplayer_desc.Get((int)p.m_career).name;
        cardPlayerSexSprite.spriteName = PlayerCareer.GetSexIcon(prop.GetBaseProp<int>(global::RolebaseAttribute.Sex));
        cardPlayerName.text = prop.GetBaseProp<string>(global::RolebaseAttribute.Name);
        cardPlayerLv.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.equip_refining_level), prop.GetBaseProp<int>(global::RolebaseAttribute.Level));
        // The sprite name is "Button_" followed by the Sex enum member name of the stored integer.
        cardPlayerSex.spriteName = "Button_" + ((Sex)prop.GetBaseProp<int>(global::RolebaseAttribute.Sex)).ToString();
        
        // The full role id is shortened by FriendsManager.getShortUID before display.
        cardID.text = FriendsManager.getShortUID((long)p.m_id).ToString();
        cardHometown.text = Singleton<FriendsManager>.Instance.GetProvinceAndCity(p.m_idi_hometown1, p.m_idi_hometown2);
        cardAge.text = p.m_idi_age == 0?"":p.m_idi_age.ToString();
        cardLocation.text = Singleton<FriendsManager>.Instance.GetProvinceAndCity(p.m_idi_location1, p.m_idi_location2);
        cardConstellation.text = p.m_idi_zodiac ==0?"":Cfgidentity_zodiac.Get(p.m_idi_zodiac).name;
        cardBirthMonth.text = p.m_idi_birthmonth == 0?"":p.m_idi_birthmonth.ToString();
        cardBirthDay.text = p.m_idi_birthday == 0?"":p.m_idi_birthday.ToString();
        cardFamily.text = prop.GetBaseProp<string>(global::RolebaseAttribute.GuildName);
        cardBlood.text = p.m_idi_bloodType == 0 ? "":Singleton<FriendsManager>.Instance.GetBloodName(p.m_idi_bloodType);

        InitTab(p.m_idi_listTag);
        signLabel.text = p.m_idi_sign;

        // Calling the download handler directly applies whatever head picture RoleHeadPicManager
        // already has for this role, without waiting for a download event.
        OnPicDownloadHandler(prop.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
    }

    /// <summary>
    /// Hometown, location, birth month and birth day open the two-column selector; age,
    /// constellation and blood open the one-column selector.
    /// </summary>
    private void OpenCardSelectPanel(GameObject obj)
    {
        if (obj == clickHometown)
        {
            CardSelectPanel.Open(CardSelectPanel.CardSelectPanelTyp.Two , CardSelectPanel.InfoType.Hometown);
        }
        else if (obj == clickAge)
        {
            CardSelectPanel.Open(CardSelectPanel.CardSelectPanelTyp.One, CardSelectPanel.InfoType.Age);
        }
        else if (obj == clickLocation)
        {
            CardSelectPanel.Open(CardSelectPanel.CardSelectPanelTyp.Two, CardSelectPanel.InfoType.Location);
        }
        else if (obj == clickConstellation)
        {
            CardSelectPanel.Open(CardSelectPanel.CardSelectPanelTyp.One, CardSelectPanel.InfoType.Constellation);
        }
        else if (obj == clickBirthMonth)
        {
            CardSelectPanel.Open(CardSelectPanel.CardSelectPanelTyp.Two, CardSelectPanel.InfoType.BirthMonth);
        }
        else if (obj == clickBirthDay)
        {
            // A birth day can only be chosen once a month is stored; with no cached info or month
            // 0 a low-priority prompt is shown and no selector opens.
            GS2U_Identity_Ack  prop = Singleton<FriendsManager>.Instance.playerCardInfo;
            int birthMonth = 0;
            if(prop != null)
                birthMonth = prop.m_idi_birthmonth;
            if (birthMonth == 0)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                                TextManager.GetText_S(TextDef.friend_9), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            CardSelectPanel.Open(CardSelectPanel.CardSelectPanelTyp.Two, CardSelectPanel.InfoType.BirthDay);
        }
        else if (obj == clickBlood)
        {
            CardSelectPanel.Open(CardSelectPanel.CardSelectPanelTyp.One, CardSelectPanel.InfoType.Blood);
        }
    }

    /// <summary>
    /// Invoked on input submit. The untrimmed input is compared with the cached signature, so
    /// identical text sends nothing. Otherwise the text is trimmed, passed through keyword
    /// replacement, written back into the input, and the cleaned value is sent via EditSign.
    /// </summary>
    private void SubmitSign() 
    {
        string pr = Singleton<FriendsManager>.Instance.playerCardInfo == null ?
                    "" : Singleton<FriendsManager>.Instance.playerCardInfo.m_idi_sign;

        if (pr != signInput.value)
        {
            signInput.value = Database.Cfgoffstringingame.ReplaceKeyWords(signInput.value.Trim());
            Singleton<FriendsManager>.Instance.EditSign(signInput.value);
        }
    }

    /// <summary>
    /// Does not open the photo dialog itself; it only requests camera permission, and the flow
    /// continues in ClicAddPhotoCore when the result event fires.
    /// </summary>
    private void ClicAddPhoto(GameObject obj)
    {
        PlatformInterface.RequestPermission(PlatformInterface.AndroidPermission_Camera, MARK_ROLEID);
    }

    /// <summary>
    /// Steps run in order: ignore results for another permission or mark, show an
    /// unauthorized-camera message on denial, block while the report cooldown is still running,
    /// then choose the editor or device path.
    /// </summary>
    private void ClicAddPhotoCore(bool value, string permission, string mark)
    {
        if (permission != PlatformInterface.AndroidPermission_Camera || mark != MARK_ROLEID)
        {
            return;
        }

        if (!value)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                            Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.unauthorized_camera),
                            null,
                            null,
                            0,
                            MsgPriority.Low,
                            true,
                            true);
            return;
        }

        reportSTime = PelnoTra.LPersistentData.props.GetBaseProp<long>(RolebaseAttribute.PriProp_Report_Time);

        if (reportSTime > (long)GameTime.GetCurServeTime)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                Locale.TextManager.GetText_S(TextDef.head_Report_2), null, null, 0, MsgPriority.Low, true, true);
            return;
        }

        // In the Unity editor no device dialog exists, so after confirmation a screen capture is
        // uploaded as the head picture.
        if (Application.platform == RuntimePlatform.WindowsEditor ||
           Application.platform == RuntimePlatform.OSXEditor)
        {
            ConfirmPanel.OpenWith(Singleton<TextManager>.Instance.GetText(TextDef.orphans_strings_6), (bool isOk) =>
            {
                if (isOk)
                {
                    Singleton<Friends.RoleHeadPicManager>.Instance.CutScreenAndUploadAsHeadPic();
                }
            });
        }
        else
        {
            // 检测系统剩余内存是否足够
            if (Common.MemoryInfoPlugin.GetFreeMemoryMByte() < RoleDefine.CameraMemeryCheck)
            {
                ButtonInformation confirm = new ButtonInformation();
                ButtonInformation cancel = new ButtonInformation();
                UIHelps.ShowConfirmMessageBox(ref confirm, TextManager.GetText_S(TextDef.C_4), (_go) =>
                {
                    DevicesOperator.ShowPhotoChooseDialog(256, 256, 0, 75, false);
                }, ref cancel, TextManager.GetText_S(TextDef.D_4), null);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                    TextManager.GetText_S(TextDef.PersonalityPanel_Tips1), confirm, cancel, 0, MsgPriority.Low, true, true);
            }
            else
            {
                DevicesOperator.ShowPhotoChooseDialog(256, 256, 0, 75, true);
            }
        }
    }

    
    /// <summary>
    /// The callback may run after the target widget is destroyed; in that case, or when the result
    /// is not a Texture2D, the loaded asset is unloaded at once so it is not leaked.
    /// </summary>
    void _LoadTexture(UITexture bgTexture, string path)
    {
        TextureLoader.AsyncLoadTexture(path, (UnityEngine.Object retObject) =>
        {
            Texture2D texture = retObject as Texture2D;
            if (bgTexture != null && texture != null)
            {
                bgTexture.mainTexture = texture;
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        });
    }

    /// <summary>
    /// Finds which of allPhoto has an m_md5 byte-for-byte equal to md5 and reads the local file
    /// path saved in PlayerPrefs under "&lt;roleId&gt;_UploadPhoto_&lt;index&gt;". With no match
    /// the index stays -1, so the key ends in "_-1". The file is loaded only if it exists and its
    /// own MD5 also equals md5.
    /// </summary>
    void UpdateFaceTexture(List<byte> md5, List<MD5> allPhoto)
    {
        if(md5 == null ||  allPhoto == null)
            return;
        if(md5.Count == 0)
            return;
        int index = -1;
        for (int i = 0; i < allPhoto.Count; i++)
        {
            if (allPhoto[i] != null && allPhoto[i].m_md5 != null && allPhoto[i].m_md5.Count == md5.Count)
            { 
                // The match count reaches the full length only when no byte differs; for 16-byte
                // hashes differing at byte 3 the loop breaks with matchCount 3, so the entry is
                // skipped.
                int matchCount = 0;
                for (int j = 0; j < allPhoto[i].m_md5.Count; j++)
                {
                    if (allPhoto[i].m_md5[j] != md5[j])
                    {
                        break;
                    }
                    else
                    {
                        matchCount++;
                    }
                }
                if (matchCount == allPhoto[i].m_md5.Count)
                {
                    index = i;
                    break;
                }
            }
        }

        // An empty result from PlayerPrefs means nothing was saved under this key, and the local
        // load is skipped.
        string path = PlayerPrefs.GetString(PelnoTra.LPersistentData.lpRoleId + "_UploadPhoto_" + index);
        if (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path))
		{
			List<byte> pathMd5 = MD5Utils.GetMD5Bytes(path);
			bool isConsistent = false;
			if(pathMd5.Count == md5.Count)
			{
				isConsistent = true;
				for(int i=0;i<pathMd5.Count;i++)
				{
					if(pathMd5[i] != md5[i])
					{
						isConsistent = false;
						break;
					}
				}
			}

			if(isConsistent)
			{
				StartCoroutine(LoadLocalTexture(path,mTexture));
			}
		}
	}

	public IEnumerator LoadLocalTexture(string filePath,UITexture mTexture)
	{
        if (!hasLoaded)
        {
            yield break;
        }
		StringBuilder builder = Common.StringUtils.newStringBuilder;
		builder.Append("file://");
		builder.Append(filePath);

		WWW www = new WWW(builder.ToString());

		yield return www;
		if(mTexture != null)
		{
			mTexture.mainTexture = www.texture;
		}
		else
		{
			Destroy(www.texture);
		}
	}



    
    /// <summary>
    /// Rebuilds the tag list by first hiding every existing child, then reusing children by index
    /// and cloning tabTmp only when the list is longer than the pool. Each tag's delete button
    /// stores the tag id in UICustomDataHolder for DeleteTab. A null list leaves all tags hidden
    /// and skips repositioning.
    /// </summary>
    private void InitTab(List<byte> tabs) 
    {
    
        for (int i = 0; i < tabList.childCount; i++)
        {
            tabList.transform.GetChild(i).gameObject.SetActive(false);
        }
        if (tabs == null)
        {
            return;
        }
        for (int i = 0; i < tabs.Count; i++)
        {
            GameObject ins = null;
            if (i < tabList.childCount) 
            {
                ins = tabList.GetChild(i).gameObject;
            }
            else
            {
                ins = NGUITools.AddChild(tabList.gameObject, tabTmp);
            }
            ins.SetActive(true);
            // The child is named after the tag id, and its label falls back to empty when
            // Cfgidentity_tag has no entry for that id.
            ins.name = tabs[i].ToString();
            Cfgidentity_tag info = Cfgidentity_tag.Get(tabs[i]);
            ins.transform.Find("value").GetComponent<UILabel>().text = info == null? "":info.tag;
            ins.transform.Find("Background").GetComponent<UISprite>().spriteName = "TitleBg_" + rand.Next(0,3);

            GameObject delete = ins.transform.Find("delete").gameObject;

            UICustomDataHolder.Get(delete).data = (int)tabs[i];

            UIEventListener.Get(delete).onClick = DeleteTab;
                            
        }
        // Reposition must follow the activation changes so the grid lays out only the visible
        // tags; the scroll view is then reset to its start.
        tabList.GetComponent<UIGrid>().Reposition();
        transform.Find("right").GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Receives every identity-card change from FriendsManager and dispatches on the concrete
    /// message type. A full acknowledgement re-renders the whole card, while each edit message
    /// updates only its own widget. Messages of any other type are ignored.
    /// </summary>
    public void InfoChanged(Network.Messages.BaseMessage msg)
    {
        if (!hasLoaded)
        {
            return;
        }

        if (msg is Network.Messages.GS2U_Identity_Ack)
        {
            InitCardInfoPanel();
        }
        else if (msg is Network.Messages.GS2U_IdentityLike_Sync)
        {
            UpdatePlayerLikeCount((msg as Network.Messages.GS2U_IdentityLike_Sync).m_valueNew);
        }
        else if (msg is Network.Messages.GS2U_IdentityEditTag_Ack)
        {
            UpdateTab((msg as Network.Messages.GS2U_IdentityEditTag_Ack).m_idi_listTag);
        }
        else if (msg is Network.Messages.U2GS2U_IdentityEditAge)
        {
            UpdateAge((msg as Network.Messages.U2GS2U_IdentityEditAge).m_idi_age);
        }
        else if (msg is Network.Messages.U2GS2U_IdentityEditBirth)
        {
            UpdateBirth(msg as Network.Messages.U2GS2U_IdentityEditBirth);
        }
        else if (msg is Network.Messages.U2GS2U_IdentityEditZodiac)
        {
            UpdateZodiac((msg as Network.Messages.U2GS2U_IdentityEditZodiac).m_idi_zodiac);
        }
        else if (msg is Network.Messages.U2GS2U_IdentityEditBloodType)
        {
            UpdateBlood((msg as Network.Messages.U2GS2U_IdentityEditBloodType).m_idi_bloodType);
        }
        else if (msg is Network.Messages.U2GS2U_IdentityEditSign)
        {
            UpdateSign((msg as Network.Messages.U2GS2U_IdentityEditSign).m_idi_sign);
        }
        else if (msg is Network.Messages.U2GS2U_IdentityEditLocation)
        {
            Network.Messages.U2GS2U_IdentityEditLocation df = msg as Network.Messages.U2GS2U_IdentityEditLocation;
            UpdateLocation(df.m_idi_location1, df.m_idi_location2);
        }
        else if (msg is Network.Messages.U2GS2U_IdentityEditHometown)
        {
            Network.Messages.U2GS2U_IdentityEditHometown df = msg as Network.Messages.U2GS2U_IdentityEditHometown;
            UpdateHometown(df.m_idi_hometown1, df.m_idi_hometown2);
        }
    }

    private void UpdateCompleteDegree() 
    {
    
    }

    private void UpdatePlayerLikeCount(UInt32 like)
    { 
        cardPlayerLikeCount.text = like.ToString();
    }

    /// <summary>
    /// A tag change means the selection is done, so an open TabSelectPanel is closed before the
    /// list is rebuilt.
    /// </summary>
    private void UpdateTab(List<byte> tabs)
    {
        //刷新标签后 关闭选择面板
        TabSelectPanel tabSelectPanel = Common.UIManager.Instance.FindUISceneByType<TabSelectPanel>(false);
        if (tabSelectPanel)
        {
            TabSelectPanel.Close();
        }
        InitTab(tabs);
    }

    private void DeleteTab(GameObject obj) 
    {
        // Rate-limited through OperateCD with a 1 second interval on the FRIEND_NEWS lock; clicks
        // inside the cooldown send nothing.
        if (!OperateCD.OpCdHandle((byte)OperateLockType.FRIEND_NEWS,false,1f))
        {
            return;
        }
        // The id stored by InitTab as an int is converted back to a byte for the delete request.
        byte id = Convert.ToByte(Common.UICustomDataHolder.Get(obj).data);

        Singleton<FriendsManager>.Instance.DeleteTab(id);
    }

    private void UpdateAge(byte age)
    {
        cardAge.text = age == 0? "":age.ToString();
    }

    private void UpdateHometown(byte provinceID , byte cityID)
    {
        cardHometown.text = Singleton<FriendsManager>.Instance.GetProvinceAndCity(provinceID, cityID);
    }

    private void UpdateLocation(byte provinceID, byte cityID)
    {
        cardLocation.text = Singleton<FriendsManager>.Instance.GetProvinceAndCity(provinceID, cityID);
    }

    private void UpdateBlood(byte blood)
    {
        cardBlood.text = blood == 0 ? "":Singleton<FriendsManager>.Instance.GetBloodName(blood);
    }

    private void UpdateZodiac(byte zodiac)
    {
        cardConstellation.text = zodiac ==0?"":Cfgidentity_zodiac.Get(zodiac).name;
    }
    
    /// <summary>
    /// Both numbers are printed as received.
    /// </summary>
    private void UpdateBirth(Network.Messages.U2GS2U_IdentityEditBirth msg)
    {
        cardBirthMonth.text = msg.m_idi_birthmonth.ToString();
        cardBirthDay.text = msg.m_idi_birthday.ToString();
    }

    private void UpdateSign(string sign)
    {
        signLabel.text = sign;
    }

	/// <summary>
	/// Unsubscribes from singletons only when they still exist, which matters when they are torn
	/// down before this panel during shutdown.
	/// </summary>
	void OnDestroy()
	{
		if(Singleton<Friends.RoleHeadPicManager>.Instance != null)
		{
			Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
		}
        if (Singleton<FriendsManager>.Instance != null)
        {
            Singleton<FriendsManager>.Instance.OnIDCardInfoChanged -= InfoChanged;
        }
        // Only the textures loaded through _LoadTexture for the add button and background are
        // unloaded here; the head picture texture is not touched.
        Texture2D texture = null;

        if (addBgTexture != null)
        {
            texture = addBgTexture.mainTexture as Texture2D;
            TextureLoader.UnloadTexture(ref texture);
        }

        if (m_bg != null)
        {
            texture = m_bg.mainTexture as Texture2D;
            TextureLoader.UnloadTexture(ref texture);
        }

        PlatformInterface.RemoveRequestPermissionEvent(ClicAddPhotoCore);
	}

	/// <summary>
	/// Head pictures download for many roles; only an event for this player's own role id replaces
	/// the displayed texture.
	/// </summary>
	void OnPicDownloadHandler(ulong roleId)
	{
		if(roleId == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(global::RolebaseAttribute.RoleID))
		{
			mTexture.mainTexture = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(roleId, false, true);
		}
	}
}
