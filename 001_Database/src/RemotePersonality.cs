/*
 * Shows a remote player's personality section: photo, praise count, profile labels, report button
 * and friend impressions. PersonalityAwake runs once, on the first photo load. It records the role
 * id, finds the child transforms, wires the three buttons and fills the static texts. A photo
 * message may come before the UI resources exist, so IsLoadPicData only stores it and
 * OnUIResLoaded replays it through LoadPicData. LoadPicData gathers the photo sections and decodes
 * the bytes into a texture. The button handlers send report, praise and impression messages for
 * m_roleID, and the server-driven callbacks PraiseSucc and AddImpressionSucc update the display
 * afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using Network.Messages;
using Database;
using Locale;
using Common;

public class RemotePersonality : UIScene
{
    #region MemberGameobject
    Transform m_reportPlayer;                 //弹劾游戏者
    Transform m_paisePlayer;                  //赞美游戏者
    UILabel m_constellationLabel;             //星座的显示
    UILabel m_birthDayLabel;                  //生日的显示
    UILabel m_locationLabel;                  //所在地的显示     
    UILabel m_signLabel;			          //签名的显示
    Transform m_hisTagPanel;                  //他的标签的显示
    Transform m_friendsImpressionPanel;       //好友对他的印象    (好友给自己打的标签也属于印象)
    Transform m_addImpressionBtn;             //增加印象的按钮
    Transform m_taggedPoint;                  //标记父结点的位置
    GameObject m_taggedPanel;                 //标记的画面
    Transform m_picDefault;
    Transform m_picSprite;
    /// <summary>
    /// Holds the text of the last impression sent, until the server's success callback shows it.
    /// </summary>
    string m_readingImpression;         //将要印象的文字

    /// <summary>
    /// Texture component on m_picSprite that receives the decoded photo.
    /// </summary>
    UITexture m_uiTexture;              //只处理要显示的那一张
    #endregion

    #region 其他参数
    #region 印象和标签开始位置
    const int m_tagFirstX = -260;
    const int m_tagFirestY = -8;
    const int m_impressFirstX = -260;
    const int m_impressFirestY = 3;
    System.Collections.Generic.List<Transform> m_tags = new System.Collections.Generic.List<Transform>();
    System.Collections.Generic.List<Transform> m_impressions = new System.Collections.Generic.List<Transform>();
    #endregion

    /// <summary>
    /// Set once by PersonalityAwake. It is the target of report, praise and impression messages,
    /// and photo messages for any other role are dropped.
    /// </summary>
    ulong m_roleID = 0;
    /// <summary>
    /// Local counter that only PraiseSucc raises; nothing shown here loads it from the server.
    /// </summary>
    uint m_praseNum = 0;
    /// <summary>
    /// One byte list per photo section. It is kept between messages with the same section count, so
    /// pieces sent in separate messages can be joined.
    /// </summary>
    System.Collections.Generic.List<byte>[] m_sectionPic = null;
    /// <summary>
    /// Limit as measured by PersonalityPanel.ComputeStrLength, not by plain character count.
    /// </summary>
    const int m_maxImpressionWords = 24;         //印象词语的最多个数
    const int m_panelLength = 550;
    /// <summary>
    /// Only the starting size: Texture2D.LoadImage resizes the texture to the decoded image.
    /// </summary>
    const int m_textureWidth = 320;
    const int m_textureHight = 400;
    /// <summary>
    /// Guard that lets PersonalityAwake run its setup and button subscriptions only once.
    /// </summary>
    bool m_awake;
    #endregion

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        // Replays a photo message that arrived before the resources were loaded.
        if (isLoadPicData && mUpLoadingPhoto != null)
        {
            LoadPicData(mUpLoadingPhoto);
        }

    }

    /// <summary>
    /// 唤醒，初始化显示位置和内容
    /// </summary>
    public void PersonalityAwake(ulong roleID)
    {
        // Later calls are ignored, including their roleID, so the first role seen stays the
        // target.
        if (m_awake) return;
        m_awake = true;

        m_roleID = roleID;

        m_taggedPoint = rootTransform.Find("TaggedPoint");
        m_reportPlayer = rootTransform.Find("Left_Pic/ReportTrans/Report");
        m_paisePlayer = rootTransform.Find("Left_Pic/PraiseTras/Praise");
        m_picDefault = rootTransform.Find("Left_Pic/Pic/Default");
        m_picSprite = rootTransform.Find("Left_Pic/Pic/Sprite");
        m_constellationLabel = rootTransform.Find("Right_Info/Base_Info/Content/Constellation/Label").GetComponent<UILabel>();
        m_birthDayLabel = rootTransform.Find("Right_Info/Base_Info/Content/Birthday/Label").GetComponent<UILabel>();
        m_locationLabel = rootTransform.Find("Right_Info/Base_Info/Content/Location/Label").GetComponent<UILabel>();
        m_signLabel = rootTransform.Find("Right_Info/Base_Info/Content/Sign/Label").GetComponent<UILabel>();
        m_hisTagPanel = rootTransform.Find("Right_Info/His_Tag/Panel");
        m_friendsImpressionPanel = rootTransform.Find("Right_Info/Friends_Impression/Panel");
        m_addImpressionBtn = rootTransform.Find("Right_Info/Friends_Impression/Btn/Add_Button");
        m_uiTexture = m_picSprite.GetComponent<UITexture>();

        // The m_awake guard keeps these += subscriptions from stacking on repeated calls.
        UIEventListener.Get(m_reportPlayer.gameObject).onClick += OnClick_ReportPlayer;
        UIEventListener.Get(m_paisePlayer.gameObject).onClick += OnClick_PaisePlayer;
        UIEventListener.Get(m_addImpressionBtn.gameObject).onClick += OnClick_AddImpression;

        FillWord();
    }

    /// <summary>
    /// 填充文字
    /// </summary>
    void FillWord()
    {

        // Reads a boolean server setting by a fixed key; it decides whether the personality tab
        // button is shown.
        bool isOpen = GameSettingData.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673637u);
        // Walks up to the parent to reach ChangeBtn, so this panel must sit under the object that
        // holds those buttons.
        Transform toggle = rootTransform.parent.Find("ChangeBtn/Personality_Button");
        toggle.gameObject.SetActive(isOpen);
        toggle.Find("Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_remoteTitle);

        rootTransform.Find("Left_Pic/Pic/Button/Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_hePicTitle);
        rootTransform.Find("Left_Pic/ReportTrans/Report/Describel").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_report);

        Transform rightBase = rootTransform.Find("Right_Info");

        rightBase.Find("Base_Info/Title/Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_hisInfo);
        rightBase.parent.Find("Left_Pic/Pic/Default").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_heNoPic);

        rightBase.Find("Base_Info/Content/Constellation/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_start);
        rightBase.Find("Base_Info/Content/Birthday/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_birthday);
        rightBase.Find("Base_Info/Content/Location/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_location);
        rightBase.Find("Base_Info/Content/Sign/Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_sign);

        rightBase.Find("His_Tag/Title/Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_hisTag);
        rightBase.Find("Friends_Impression/Title/Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.personality_show_hisImpress);
    }

    #region 新的图片处理方式
    bool isLoadPicData;
    UpLoadingPhoto mUpLoadingPhoto;

    /// <summary>
    /// 判断是否需要请求图片数据
    /// </summary>
    /// <param name="msg"></param>
    public void IsLoadPicData(UpLoadingPhoto msg)
    {
        // Only records the message; loading happens later in OnUIResLoaded.
        isLoadPicData = true;

        mUpLoadingPhoto = msg;
    }

    /// <summary>
    /// 请求本次图片数据
    /// </summary>
    /// <param name="msg"></param>
    public void LoadPicData(UpLoadingPhoto msg)
    {
        // Awake runs first so m_roleID is set; on the very first call the role check below
        // therefore passes.
        PersonalityAwake(msg.m_roleID);

        if (msg.m_roleID != m_roleID) return;

        // A zero or negative section count clears the gathered sections and leaves the current
        // picture as it is.
        if (msg.m_sectionNum <= 0)
        {
            m_sectionPic = null;
            return;
        }

        // For example, if there were 3 sections before and 4 now, a new array is made and the old
        // pieces are discarded; with 3 again, the array is reused.
        if (m_sectionPic == null || m_sectionPic.Length != msg.m_sectionNum)
            m_sectionPic = new List<byte>[msg.m_sectionNum];

        var picData = PersonalityPanelLogic.LinkPhotoData(m_sectionPic, msg);
        // When LinkPhotoData returns null, the picture shown is left unchanged.
        if (picData != null)
        {
            InitPic(picData);
        }

        // Clears the pending message so a later OnUIResLoaded does not replay it.
        mUpLoadingPhoto = null;
        isLoadPicData = false;
    }
    #endregion

    #region 原先的
    GS2U_LookRPInfo_Result mGS2U_LookRPInfo_Result;
    bool isReceiveInitInfo;
    /// <summary>
    /// 接收初始化信息
    /// </summary>
    /// <param name="result"></param>
    public void IsReceiveInitInfo(GS2U_LookRPInfo_Result result)
    {
        // Only stores the result and sets the flag; no display work is done here.
        mGS2U_LookRPInfo_Result = result;
        isReceiveInitInfo = true;
    }


    /// <summary>
    /// 设置被赞的数目
    /// </summary>
    void SetPraise()
    {
        // The count label is a sibling of the praise button, named "Num".
        UILabel praiseLabel = m_paisePlayer.parent.Find("Num").GetComponent<UILabel>();
        praiseLabel.text = m_praseNum.ToString();
    }
    /// <summary>
    /// 初始化玩家的图片
    /// </summary>
    void InitPic(byte[] picData)
    {
        // Null data shows the default label and hides the photo sprite.
        if (picData == null)
        {
            m_picDefault.gameObject.SetActive(true);
            m_picSprite.gameObject.SetActive(false);
            return;
        }

        Texture2D texture = new Texture2D(m_textureWidth, m_textureHight);
        texture.LoadImage(picData);
        m_uiTexture.mainTexture = texture;
        AddDynaUsedTextures(texture);

        m_picDefault.gameObject.SetActive(false);
        m_picSprite.gameObject.SetActive(true);

    }
    #endregion

    /// <summary>
    /// 发送弹劾游戏者
    /// </summary>
    void OnClick_ReportPlayer(GameObject go)
    {
        CreateReportMsgPanel(go);
    }

    /// <summary>
    /// 创建举报的信息
    /// </summary>
    void CreateReportMsgPanel(GameObject go)
    {
        // The cancel button has no action. Confirm, passed first to MessagePanel, sends the report
        // for m_roleID.
        ButtonInformation btnInfo_1 = new ButtonInformation();
        btnInfo_1.buttonName = TextManager.Instance.GetTextCancel();
        btnInfo_1.buttonFunc = null;

        ButtonInformation btnInfo_2 = new ButtonInformation();
        btnInfo_2.buttonName = TextManager.Instance.GetTextConfirm();
        btnInfo_2.buttonDelegate += (GameObject btn) =>
        {
            U2GS_Report msg = new U2GS_Report();
            msg.m_roleID = m_roleID;
            Networker.Instance.SendMessage(msg);
        };
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.personality_confirmReport), btnInfo_2, btnInfo_1);
    }
    /// <summary>
    /// 赞美游戏者
    /// </summary>
    void OnClick_PaisePlayer(GameObject go)
    {
        // Praise is sent without confirmation; the shown count changes only when the server answer
        // reaches PraiseSucc.
        U2GS_AddPraise msg = new U2GS_AddPraise();
        msg.m_roleID = m_roleID;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 创建标签
    /// </summary>
    void OnClick_AddImpression(GameObject go)
    {
        // Each click loads and instantiates a new panel; m_taggedPanel refers to the latest one.
        var obj = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PersonalityPanel/TaggedPanel");
        if (obj != null)
        {
            m_taggedPanel = UnityEngine.Object.Instantiate(obj) as GameObject;
            m_taggedPanel.transform.parent = m_taggedPoint;
            // Resets the local transform so the panel sits on the marker at unit scale, whatever
            // the prefab stores.
            m_taggedPanel.transform.localPosition = Vector3.zero;
            m_taggedPanel.transform.localScale = Vector3.one;
            m_taggedPanel.transform.Find("Anchor/Offset/Title").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.personality_writeImpression);
            m_taggedPanel.transform.Find("Anchor/Offset/Confirm_Button/Label").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.J_3);
            UIEventListener.Get(m_taggedPanel.transform.Find("Anchor/Offset/Close_Button").gameObject).onClick += OnClick_CloseTaggedPanel;
            UIEventListener.Get(m_taggedPanel.transform.Find("Anchor/Offset/Confirm_Button").gameObject).onClick += OnClick_ConfirmAddImpression;
            m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>().defaultText = TextManager.GetText_S(TextDef.personality_impressionDefaultWord);
            // Trims and shortens the input whenever it is submitted.
            m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>().onSubmit.Add(new EventDelegate(OnTagSubmit));
        }
    }

    void OnTagSubmit()
    {
        if (m_taggedPanel != null)
        {
            UIInput input = m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>();

            if (input != null && !string.IsNullOrEmpty(input.value))
            {
                input.value = input.value.Trim();
                // For example, text measuring 30 against the limit of 24 is cut by SubString down
                // to the limit.
                if (PersonalityPanel.ComputeStrLength(input.value) > m_maxImpressionWords)
                {
                    input.value = PersonalityPanel.SubString(input.value, m_maxImpressionWords);
                }
            }
        }
    }


    /// <summary>
    /// 关闭题哥标签页
    /// </summary>
    void OnClick_CloseTaggedPanel(GameObject go)
    {
        if (m_taggedPanel != null)
        {
            m_taggedPanel.SetActive(false);
            UnityEngine.Object.Destroy(m_taggedPanel);
        }
    }
    /// <summary>
    /// 确定添加印象
    /// </summary>
    void OnClick_ConfirmAddImpression(GameObject go)
    {
        if (m_taggedPanel != null)
        {
            // Reads the label rather than input.value. An NGUI input label can display the default
            // text, hence the second check below.
            string str = m_taggedPanel.transform.Find("Anchor/Offset/Input/Label").GetComponent<UILabel>().text.Trim();

            if (string.IsNullOrEmpty(str) || string.Compare(str, m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>().defaultText) == 0)
            {
                PersonalityPanel.CreateConfirmMsgPanel(Locale.TextManager.GetText_S(Locale.TextDef.personality_noEmpty));
                return;
            }
            // If ReplaceKeyWords changes the text, it contained a listed word and the impression
            // is rejected.
            if (string.Compare(str, Cfgoffstringingame.ReplaceKeyWords(str)) != 0)
            {
                PersonalityPanel.CreateConfirmMsgPanel(Locale.TextManager.GetText_S(Locale.TextDef.sensitiveWord));
                return;
            }
            // Stored before sending so AddImpressionSucc has the text to display.
            m_readingImpression = str;

            U2GS_AddImpression msg = new U2GS_AddImpression();
            msg.m_impression = str;
            msg.m_roleID = m_roleID;
            Networker.Instance.SendMessage(msg);
            // The panel closes right after sending, before the server has answered.
            OnClick_CloseTaggedPanel(go);
        }
    }
    /// <summary>
    /// 赞美成功的反馈
    /// </summary>
    public void PraiseSucc()
    {
        // Updates the local count and then its label.
        m_praseNum++;
        SetPraise();
    }
    /// <summary>
    /// 增加印象成功
    /// </summary>
    public void AddImpressionSucc()
    {
        // Does nothing when no impression text is pending.
        if (!string.IsNullOrEmpty(m_readingImpression))
        {
                //增加印象
            if (m_impressions != null && m_impressions.Count >= PersonalityPanelLogic.Instance.impressionsNumMax)  //印象的数量大于等于存储
            {
                Transform tran = m_impressions[m_impressions.Count - 1];
                m_impressions.RemoveAt(m_impressions.Count - 1);
                tran.gameObject.SetActive(false);
            }
            GameObject obj = PersonalityPanel.LoadTagResource();        //添加资源
            if (obj != null)
            {

                UILabel tagLabel = obj.GetComponentInChildren<UILabel>(true);
                if (tagLabel != null)
                {
                    tagLabel.text = m_readingImpression;
                }
                // The list is replaced by the helper's return value, so the field must be
                // reassigned.
                m_impressions = PersonalityPanelLogic.AddvalueAtListFirst<Transform>(m_impressions, obj.transform);
            }
        }

    }
}
