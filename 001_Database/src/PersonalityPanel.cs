/*
 * Drives a profile display panel: on start it looks up its NGUI widgets by path, fills localized
 * labels, shows the stored photo or a placeholder, and loads four editable base-info fields from
 * the PersonalityPanelLogic singleton. Submitting a field trims it, caps its length, checks it for
 * blocked keywords and sends the changed value to the server. Self-tags go through a popup panel
 * whose text is limited by a weighted character count. Photos arrive as a file path and are read
 * by a coroutine. They are then shown and uploaded in numbered chunks. Several helpers are static
 * so they can be called without a panel instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Common;

/// <summary>
/// 名人堂 -> 个性展示
/// </summary>
public class PersonalityPanel : UIScene
{
    /// <summary>
    /// Photo area widgets: the texture that shows the image, the placeholder label shown in its
    /// place, the button that opens the photo chooser and the praise-count label.
    /// </summary>
    private UITexture m_uiTexture;
    private Transform m_picDefault;
    private Transform m_picSprite;
    private Transform m_picBtn;
    private Transform m_picPaiseNum;
    /// <summary>
    /// 星座
    /// </summary>
    private UIInput m_constellation;
    /// <summary>
    /// 生日
    /// </summary>
    private UIInput m_brithday;
    /// <summary>
    /// 城市
    /// </summary>
    private UIInput m_location;
    /// <summary>
    /// 签名
    /// </summary>
    private UIInput m_sign;

    /// <summary>
    /// Tag and impression widgets; m_taggedPoint is the parent under which the popup panels are
    /// placed.
    /// </summary>
    private Transform m_mineTagPanel;
    private Transform m_mineTagEdit;
    private Transform m_mineTagAdd;
    private Transform m_friendImpressionPanel;
    private Transform m_friendImpressionEdit;
    private Transform m_closeBtn;
    private Transform m_taggedPoint;
    /// <summary>
    /// 自己贴标签的panel
    /// </summary>
    private GameObject m_taggedPanel;
    /// <summary>
    /// Entries whose child named "Button" is shown or hidden when the matching edit toggle is
    /// pressed.
    /// </summary>
    private List<Transform> m_tags = new List<Transform>();
    private List<Transform> m_impressions = new List<Transform>();

    /// <summary>
    /// Index i in this array, in m_baseInfoMaxNum and in Logic.baseInfo refers to the same field: 0
    /// birthday, 1 location, 2 constellation, 3 sign.
    /// </summary>
    private UIInput[] m_baseInfoInput = new UIInput[4];
    /// <summary>
    /// 每条信息允许的最多字数
    /// </summary>
    private int[] m_baseInfoMaxNum = new int[4];
    /// <summary>
    /// 事件参数
    /// </summary>
    public int eventParam0 = 0;
    /// <summary>
    /// Each value is bound by field name to one input's submit delegate in OnStart and arrives as
    /// the index argument of OnNameSubmit.
    /// </summary>
    public int eventParam1 = 1;
    public int eventParam2 = 2;
    public int eventParam3 = 3;
    /// <summary>
    /// Reassigned once per input in OnStart, so afterwards it only holds the sign field's delegate;
    /// the inputs keep their own references.
    /// </summary>
    EventDelegate NameSubmit;
    /// <summary>
    /// 基本信息最大个数
    /// </summary>
    const int m_baseInfoWordMax = 19;
    /// <summary>
    /// 贴标最大字数
    /// </summary>
    const int m_taggedSelfMaxWords = 12;

    /// <summary>
    /// 主panel的长度
    /// </summary>
    const int m_panelLength = 550;
    /// <summary>
    /// 复杂字符长度
    /// </summary>
    const int m_wordLength = 20;
    /// <summary>
    /// 简单字符长度
    /// </summary>
    const int m_charLength = 12;
    /// <summary>
    /// 背景多出来的长度
    /// </summary>
    const int m_bgAnotherLength = 30;
    /// <summary>
    /// 背景高度
    /// </summary>
    const int m_bgHight = 40;
    /// <summary>
    /// 标签间隔长度
    /// </summary>
    const int m_tagIntervalLength = 10;
    /// <summary>
    /// 标签第一个中心点x坐标
    /// </summary>
    const int m_tagFirstX = -260;
    /// <summary>
    /// 标签第一个中心点y坐标
    /// </summary>
    const int m_tagFirestY = 11;
    /// <summary>
    /// 好友印象第一个中心点x坐标
    /// </summary>
    const int m_impressFirstX = -260;
    /// <summary>
    /// 好友印象第一个中心点y坐标
    /// </summary>
    const int m_impressFirestY = -18;
    const int m_textureWidth = 312;
    const int m_textureHight = 392;
    /// <summary>
    /// Widget lookups must run before the delegate wiring and before FillWord, InitPic and
    /// InitBaseInfo, which all read these fields.
    /// </summary>
    protected override void OnStart()
    {
        m_closeBtn = NGUITools.FindChild(rootTransform, "Anchor/Offset/Close");
        m_taggedPoint = NGUITools.FindChild(rootTransform, "Anchor/Offset/TaggedPoint");

        Transform pic = NGUITools.FindChild(rootTransform, "Anchor/Offset/Left_Pic");
        m_picDefault = NGUITools.FindChild(pic, "Pic/Default");
        m_picSprite = NGUITools.FindChild(pic, "Pic/Sprite");
        m_picBtn = NGUITools.FindChild(pic, "Pic/Button");
        m_picPaiseNum = NGUITools.FindChild(pic, "PaiseTras/Num");
        m_uiTexture = NGUIMonoBehaviour.GetComponent<UITexture>(m_picSprite);

        Transform tran = NGUITools.FindChild(rootTransform, "Anchor/Offset/Right_Info");
        Transform baseInfo = NGUITools.FindChild(tran, "Base_Info/Content");
        m_constellation = baseInfo.FindChildComponent<UIInput>("Constellation/Input");
        m_brithday = baseInfo.FindChildComponent<UIInput>("Birthday/Input");
        m_location = baseInfo.FindChildComponent<UIInput>("Location/Input");
        m_sign = baseInfo.FindChildComponent<UIInput>("Sign/Input");

        Transform mineTag = NGUITools.FindChild(tran, "Mine_Tag");
        m_mineTagPanel = NGUITools.FindChild(mineTag, "Panel");
        m_mineTagEdit = NGUITools.FindChild(mineTag, "Btn/Edit_Button");
        m_mineTagAdd = NGUITools.FindChild(mineTag, "Btn/Add_Button");
        m_friendImpressionPanel = NGUITools.FindChild(tran, "Friends_Impression/Panel");
        m_friendImpressionEdit = NGUITools.FindChild(tran, "Friends_Impression/Btn/Edit_Button");

        // NGUI reads the named field when the event fires, so each input reports its own index to
        // OnNameSubmit; a new delegate is needed per input for that reason.
        NameSubmit = new EventDelegate(this,"OnNameSubmit");
        NameSubmit.parameters[0] = new EventDelegate.Parameter(this,"eventParam0");
        m_brithday.onSubmit.Add(NameSubmit);
        NameSubmit = new EventDelegate(this,"OnNameSubmit");
        NameSubmit.parameters[0] = new EventDelegate.Parameter(this,"eventParam1");
        m_location.onSubmit.Add(NameSubmit);
        NameSubmit = new EventDelegate(this,"OnNameSubmit");
        NameSubmit.parameters[0] = new EventDelegate.Parameter(this,"eventParam2");
        m_constellation.onSubmit.Add(NameSubmit);
        NameSubmit = new EventDelegate(this,"OnNameSubmit");
        NameSubmit.parameters[0] = new EventDelegate.Parameter(this,"eventParam3");
        m_sign.onSubmit.Add(NameSubmit);

        // Per-field caps in UTF-16 characters: birthday 10 (taken from the tag spacing constant),
        // location 19, constellation 8, sign 48.
        m_baseInfoMaxNum[0] = m_tagIntervalLength;
        m_baseInfoMaxNum[1] = m_baseInfoWordMax;
        m_baseInfoMaxNum[2] = 8;
        m_baseInfoMaxNum[3] = 48; 

        m_baseInfoInput[0] = m_brithday;
        m_baseInfoInput[1] = m_location;
        m_baseInfoInput[2] = m_constellation;
        m_baseInfoInput[3] = m_sign;

        UIEventListener.Get(m_closeBtn.gameObject).onClick += OnClick_Close;
        UIEventListener.Get(m_mineTagEdit.gameObject).onClick += OnClick_MineTagEdit;
        UIEventListener.Get(m_mineTagAdd.gameObject).onClick += OnClick_MineTagAdd;
        UIEventListener.Get(m_friendImpressionEdit.gameObject).onClick += OnClick_FriendImpressionEdit;
        // FillWord sets the placeholder to the default text first; InitPic may then overwrite it
        // with the waiting message.
        FillWord();
        InitPic();
        InitBaseInfo();
    }

    /// <summary>
    /// Writes localized titles and captions into fixed child paths; a renamed node in the prefab
    /// would break the matching lookup.
    /// </summary>
    private void FillWord()
    {
        NGUIMonoBehaviour.GetComponent<UILabel>(m_picDefault).text = Locale.TextManager.GetText_S(Locale.TextDef.personality_show_picDefault);
        Transform _transform = NGUITools.FindChild(rootTransform, "Anchor/Offset");
        _transform.FindChildComponent<UILabel>("Left_Pic/Pic/Button/Label").text = Locale.TextManager.GetText_S(Locale.TextDef.personality_show_myPicTitle);
        _transform.FindChildComponent<UILabel>("BG/Title").text = Locale.TextManager.GetText_S(Locale.TextDef.personality_show_title);
        Transform tran = NGUITools.FindChild(_transform, "Right_Info/Base_Info/Content");
        _transform.FindChildComponent<UILabel>("Right_Info/Base_Info/Title/Title").text = Locale.TextManager.GetText_S(Locale.TextDef.attribute_base_show);
        tran.FindChildComponent<UILabel>("Constellation/Desc").text = Locale.TextManager.GetText_S(Locale.TextDef.personality_show_start);
        tran.FindChildComponent<UILabel>("Location/Desc").text = Locale.TextManager.GetText_S(Locale.TextDef.personality_show_location);
        tran.FindChildComponent<UILabel>("Sign/Desc").text = Locale.TextManager.GetText_S(Locale.TextDef.personality_show_sign);
        tran.FindChildComponent<UILabel>("Birthday/Desc").text = Locale.TextManager.GetText_S(Locale.TextDef.personality_show_birthday);
        _transform.FindChildComponent<UILabel>("Right_Info/Mine_Tag/Title/Title").text = Locale.TextManager.GetText_S(Locale.TextDef.personality_show_myTag);
        _transform.FindChildComponent<UILabel>("Right_Info/Friends_Impression/Title/Title").text = Locale.TextManager.GetText_S(Locale.TextDef.personality_show_friendImpress);
    }

    /// <summary>
    /// Chooses one of three photo states. A positive waiting-hour count shows only a message with
    /// that count and leaves the photo button without a handler. Missing picture data shows the
    /// default placeholder. Otherwise the stored bytes are decoded and displayed. The click handler
    /// is attached only in the last two cases.
    /// </summary>
    private void InitPic()
    {
        PersonalityPanelLogic panelLogic = Singleton<PersonalityPanelLogic>.Instance;
        int hour =panelLogic.waitingHour;
        if(hour>0)
        {
            m_picDefault.gameObject.SetActive(true);
            m_picSprite.gameObject.SetActive(false);
            NGUIMonoBehaviour.GetComponent<UILabel>(m_picDefault).text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.personality_reportDesc), hour);
            return;
        }
        if(panelLogic.picData == null)
        {
            m_picDefault.gameObject.SetActive(true);
            m_picSprite.gameObject.SetActive(false);
            NGUIMonoBehaviour.GetComponent<UILabel>(m_picDefault).text = Locale.TextManager.GetText_S(Locale.TextDef.personality_show_picDefault);
            UIEventListener.Get(m_picBtn.gameObject).onClick += OnClick_Pic;
            return;
        }
        // The initial size is a placeholder; Unity's LoadImage resizes the texture to the decoded
        // image's own dimensions.
        Texture2D texture = new Texture2D(m_textureWidth, m_textureHight);
        texture.LoadImage(panelLogic.picData);
        AddDynaUsedTextures(texture);

        m_uiTexture.mainTexture = texture;
        m_picDefault.gameObject.SetActive(false);
        m_picSprite.gameObject.SetActive(true);
        UIEventListener.Get(m_picBtn.gameObject).onClick += OnClick_Pic;
    }

    /// <summary>
    /// 好感度
    /// </summary>
    /// <param name="num"></param>
    public void PaiseNum(uint num)
    {
        NGUIMonoBehaviour.GetComponent<UILabel>(m_picPaiseNum).text = num.ToString();
    }

    /// <summary>
    /// Copies the four stored strings into the inputs in array order, so Logic.baseInfo must have
    /// at least four entries.
    /// </summary>
    public void InitBaseInfo()
    {
        PersonalityPanelLogic Logic = Singleton<PersonalityPanelLogic>.Instance;
        PaiseNum(Logic.praiseNum);		
        for (int i = 0; i < m_baseInfoInput.Length; ++i)
        {
            m_baseInfoInput[i].value = Logic.baseInfo[i];
        }		
    }

    /// <summary>
    /// Handles a submit from one base-info input. The value is trimmed and then cut to that field's
    /// cap. For example, a 12-character birthday entry is cut to its first 10 characters. Nothing
    /// is sent if the result matches the stored value. An empty or null value is ignored entirely.
    /// </summary>
    private void OnNameSubmit(int index)
    {
        PersonalityPanelLogic Logic = Singleton<PersonalityPanelLogic>.Instance;      
        if(!string.IsNullOrEmpty(m_baseInfoInput[index].value))
        {
            m_baseInfoInput[index].value = m_baseInfoInput[index].value.Trim();
            if (m_baseInfoInput[index].value.Length > m_baseInfoMaxNum[index])
            {
                m_baseInfoInput[index].value = m_baseInfoInput[index].value.Substring(0, m_baseInfoMaxNum[index]);
            }
            if(string.Compare(m_baseInfoInput[index].value,Logic.baseInfo[index]) != 0)
            {
                // The text is only accepted when keyword replacement leaves it unchanged; any
                // replacement means a blocked word, and the sensitive-word message is shown
                // instead of sending.
                if (string.Compare(m_baseInfoInput[index].value, Database.Cfgoffstringingame.ReplaceKeyWords(m_baseInfoInput[index].value)) == 0)
                {
                    // Stores the pending value on the logic singleton before the request goes out.
                    Logic.m_readingBaseInfo[index] = m_baseInfoInput[index].value;
                    Network.Messages.U2GS_PlayerExtenInfo _send = new Network.Messages.U2GS_PlayerExtenInfo();
                    // Message type is the index plus one: birthday 1, location 2, constellation 3,
                    // sign 4.
                    _send.m_type = (byte)(index + 1);
                    _send.m_info = m_baseInfoInput[index].value;    //获取用户输入信息
                    Network.Networker.Instance.SendMessage(_send);
                }
                else
                {
                    CreateConfirmMsgPanel(Locale.TextManager.GetText_S(Locale.TextDef.sensitiveWord));
                }	
            }
        }
    }

    /// <summary>
    /// Instantiates the tag item prefab; returns null when the asset fails to load, so callers must
    /// check.
    /// </summary>
    public static GameObject LoadTagResource()
    {
        GameObject _tagPanel = null;
        UnityEngine.Object _res = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PersonalityPanel/Tag");
        if (_res != null)
        {
            _tagPanel = UnityEngine.Object.Instantiate(_res) as GameObject;
        }
        return _tagPanel;
    }

    /// <summary>
    /// Opens the impression detail popup under the given anchor, fills its text from the logic for
    /// uid, and destroys the popup when its close button is pressed.
    /// </summary>
    private static void OnClick_ImpressionDetail(ushort uid, Transform taggedPoint)
    {
        UnityEngine.Object _res = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PersonalityPanel/ImpreesionDetailPanel");
        if (_res != null)
        {
            GameObject _ImpreesionDetailPanel = UnityEngine.Object.Instantiate(_res) as GameObject;
            Transform tran = _ImpreesionDetailPanel.transform;
            tran.parent = taggedPoint;
            tran.localPosition = Vector3.zero;
            tran.localScale = Vector3.one;
            tran.FindChildComponent<UILabel>("Anchor/Offset/Detail").text = Singleton<PersonalityPanelLogic>.Instance.FriendsImpressDetail(uid);
            UIEventListener.Get(NGUITools.FindChild(_ImpreesionDetailPanel.transform, "Anchor/Offset/Close_Button").gameObject).onClick += 
                (GameObject btn) =>
                {
                    // Deactivating before Destroy hides the popup at once, because Unity only
                    // destroys the object at the end of the frame.
                    _ImpreesionDetailPanel.SetActive(false);
                    UnityEngine.Object.Destroy(_ImpreesionDetailPanel);
                };
        }         
    }

    public void DeleteTags(TagType type,int index)
    {
        if (type == TagType.Tag)
        {
            if (m_tags.Count <= index)
                return;

        }
        else
        {
            if(m_impressions.Count<=index)
            {
                return;
            }
        }
    }

    private void OnClick_Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// With under 300 MB free, the user is asked to confirm first. Confirming opens the chooser
    /// with the camera disabled; cancelling does nothing. With enough memory, the chooser opens
    /// with the camera enabled.
    /// </summary>
    private void OnClick_Pic(GameObject go)
    {
        // 预计动态分配300M
        if (MemoryInfoPlugin.GetFreeMemoryMByte() < 300)
        {
            ButtonInformation confirm = new ButtonInformation();
            ButtonInformation cancel = new ButtonInformation();
            Common.CommonHelper.UIHelps.ShowConfirmMessageBox(ref confirm, Locale.TextManager.GetText_S(Locale.TextDef.C_4), (GameObject _go) => { CreatPicChoose(false); }, ref cancel, Locale.TextManager.GetText_S(Locale.TextDef.D_4), (GameObject _go) => { });
           
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.PersonalityPanel_Tips1), confirm, cancel);
            return;
        }
        CreatPicChoose(true);
    }

    /// <summary>
    /// Requests a device photo picker at the display texture size; the result comes back through
    /// GetPictureDone.
    /// </summary>
    private void CreatPicChoose(bool showCamera)
    {
        PlatformHelper.DevicesOperator.ShowPhotoChooseDialog(m_textureWidth, m_textureHight, 0, 75, showCamera);
    }

    /// <summary>
    /// Toggles the edit sprite between "edit_button" and "ding". Entering "ding" shows the delete
    /// buttons on the tag entries. A sprite with any other name leaves isActive false and hides
    /// them.
    /// </summary>
    private void OnClick_MineTagEdit(GameObject go)
    {
        bool isActive = false;
        UISprite editOrDing = m_mineTagEdit.FindChildComponent<UISprite>("Sprite");
        if (string.Compare(editOrDing.spriteName, "edit_button") == 0)
        {
            editOrDing.spriteName = "ding";
            isActive = true;
        }
        else if (string.Compare(editOrDing.spriteName, "ding") == 0)
        {
            editOrDing.spriteName = "edit_button";
            isActive = false;
        }
        ChangeTagEditState(isActive);
    }

    /// <summary>
    /// Shows or hides the "Button" child of every tag entry; an empty list does nothing.
    /// </summary>
    private void ChangeTagEditState(bool isActive)
    {
        if (m_tags != null && m_tags.Count > 0)
        {
            for (int i = 0; i < m_tags.Count; ++i)
            {
                NGUITools.FindChild(m_tags[i].transform, "Button").gameObject.SetActive(isActive);
            }
        }
    }

    /// <summary>
    /// Returns the tag area to the non-editing state; it is called before the add popup opens, so
    /// delete buttons are hidden while adding.
    /// </summary>
    private void Confirm_MineTagEdit()
    {
        m_mineTagEdit.FindChildComponent<UISprite>("Sprite").spriteName = "edit_button";
        ChangeTagEditState(false);
    }

    /// <summary>
    /// Builds the self-tag popup under m_taggedPoint, sets its localized texts and wires close,
    /// confirm and submit. A failed asset load does nothing, and edit mode stays as it was.
    /// </summary>
    private void OnClick_MineTagAdd(GameObject go)
    {
        UnityEngine.Object _res = Res.ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PersonalityPanel/TaggedPanel");
        if (_res != null)
        {
            Confirm_MineTagEdit();
            m_taggedPanel = UnityEngine.Object.Instantiate(_res) as GameObject;
            Transform tran = m_taggedPanel.transform;
            Transform anchor = NGUITools.FindChild(tran, "Anchor/Offset");
            tran.parent = m_taggedPoint;
            tran.localPosition = Vector3.zero;
            tran.localScale = Vector3.one;
            anchor.FindChildComponent<UILabel>("Title").text = Locale.TextManager.GetText_S(Locale.TextDef.personality_taggedForSelf);
            anchor.FindChildComponent<UILabel>("Confirm_Button/Label").text = Locale.TextManager.GetText_S(Locale.TextDef.personality_taggedPaste);
            UIEventListener.Get(NGUITools.FindChild(m_taggedPanel.transform, "Anchor/Offset/Close_Button").gameObject).onClick += OnClick_CloseTaggedPanel;
            UIEventListener.Get(NGUITools.FindChild(m_taggedPanel.transform, "Anchor/Offset/Confirm_Button").gameObject).onClick += OnClick_TaggedSelf;
            UIInput input = anchor.FindChildComponent<UIInput>("Input");
            input.defaultText = Locale.TextManager.GetText_S(Locale.TextDef.personality_taggedDefaultWord);
            input.onSubmit.Add(new EventDelegate(OnTagSubmit));
        }
    }

    /// <summary>
    /// 进行长度判断
    /// </summary>
    private void OnTagSubmit()
    {
        // Trims the popup input and cuts it to m_taggedSelfMaxWords weighted units, for example 12
        // Latin letters or 6 CJK characters.
        if (m_taggedPanel != null)
        {
            UIInput input = m_taggedPanel.transform.FindChildComponent<UIInput>("Anchor/Offset/Input");
            if (input != null && !string.IsNullOrEmpty(input.value))
            {
                input.value = input.value.Trim();
                if (ComputeStrLength(input.value) > m_taggedSelfMaxWords)
                {
                    input.value = SubString(input.value, m_taggedSelfMaxWords);
                }
            }
        }
    }
    /// <summary>
    /// Estimates a pixel width for label text: 12 per ASCII letter, 6 per space and 20 for anything
    /// else, digits included. For example, "ab 中" gives 12+12+6+20 = 50.
    /// </summary>
    public static int ComputeBgLength(string str)
    {
        int length = 0;
        if (!string.IsNullOrEmpty(str))
        {
            for (int i = 0; i < str.Length; ++i)
            {
                if ((str[i] >= 'a' && str[i] <= 'z') || (str[i] >= 'A' && str[i] <= 'Z'))
                {
                    length += m_charLength;
                }
                else if (object.Equals(str[i], ' '))
                {
                    length += m_charLength / 2;
                }
                else
                {
                    length += m_wordLength;
                }
            }
        }
        return length;
    }

    /// <summary>
    /// Weighted length used for tag limits: ASCII letters count 1 and every other character counts
    /// 2, spaces and digits included. For example, "ab 中" gives 1+1+2+2 = 6.
    /// </summary>
    public static int ComputeStrLength(string str)
    {
        int length = 0;
        if (!string.IsNullOrEmpty(str))
        {
            for (int i = 0; i < str.Length; ++i)
            {
                if ((str[i] >= 'a' && str[i] <= 'z') || (str[i] >= 'A' && str[i] <= 'Z'))
                {
                    length += 1;
                }
                else
                {
                    length += 2;
                }
            }
        }
        return length;
    }

    /// <summary>
    /// Keeps leading characters while the running weighted length stays within the limit, using the
    /// same weights as ComputeStrLength. For example, SubString("ab中文", 4) adds a→1, b→2, 中→4, then
    /// 文 would reach 6, so it returns "ab中". A null or empty string, or a limit of 0, returns an
    /// empty string.
    /// </summary>
    public static string SubString(string preStr, int length)
    {
        StringBuilder builder = Common.StringUtils.newStringBuilder;
        int strLength = 0;
        if (!string.IsNullOrEmpty(preStr) && length != 0)
        {
            for (int i = 0; i < preStr.Length; ++i)
            {
                if ((preStr[i] >= 'a' && preStr[i] <= 'z') || (preStr[i] >= 'A' && preStr[i] <= 'Z'))
                {
                    strLength += 1;
                }
                else
                {
                    strLength += 2;
                }
                if (strLength > length)
                {
                    break;
                }
                builder.Append(preStr[i]);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Destroys the popup and clears the reference so later handlers see that no popup is open.
    /// </summary>
    private void OnClick_CloseTaggedPanel(GameObject go)
    {
        if (m_taggedPanel != null)
        {
            m_taggedPanel.SetActive(false);
            UnityEngine.Object.Destroy(m_taggedPanel);
            m_taggedPanel = null;
        }
    }

    /// <summary>
    /// Validates and sends a new self-tag. The check order is the tag-count allowance, then
    /// non-empty text, then keywords. Each failure shows its own message and leaves the popup open.
    /// On success the pending tag is stored on the logic singleton, the add request is sent and the
    /// popup closes.
    /// </summary>
    private void OnClick_TaggedSelf(GameObject go)
    {
        if (m_taggedPanel != null)
        {
            if (Singleton<PersonalityPanelLogic>.Instance.IsCanTagSelf())
            {
                // Reads the visible label rather than the input value; when the input is empty the
                // label shows the default prompt, which is why the next check rejects text equal
                // to defaultText.
                string tag = m_taggedPanel.transform.FindChildComponent<UILabel>("Anchor/Offset/Input/Label").text.Trim();
                if (!string.IsNullOrEmpty(tag) && string.Compare(tag, m_taggedPanel.transform.FindChildComponent<UIInput>("Anchor/Offset/Input").defaultText) != 0)
                {
                    if (string.Compare(tag, Database.Cfgoffstringingame.ReplaceKeyWords(tag)) == 0)
                    {
                        Singleton<PersonalityPanelLogic>.Instance.SetReadingTagStr(tag);
                        Network.Messages.U2GS_AddTag _send = new Network.Messages.U2GS_AddTag();
                        _send.m_tag = tag;
                        Network.Networker.Instance.SendMessage(_send);
                        OnClick_CloseTaggedPanel(go);
                    }
                    else
                    {
                        CreateConfirmMsgPanel(Locale.TextManager.GetText_S(Locale.TextDef.sensitiveWord));
                    }
                    
                }
                else
                {
                    CreateConfirmMsgPanel(Locale.TextManager.GetText_S(Locale.TextDef.personality_noEmpty));
                }
            }
            else
            {
                CreateConfirmMsgPanel(Locale.TextManager.GetText_S(Locale.TextDef.personality_tooMuchTag));
            }
        }		
    }
		
	/// <summary>
	/// Shows a system message with a single confirm button that has no callback.
	/// </summary>
	public static void CreateConfirmMsgPanel(string msg)
	{
        ButtonInformation confirm = new ButtonInformation();
        confirm.buttonName = Locale.TextManager.Instance.GetTextConfirm();
        confirm.buttonFunc = null;
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, confirm);	
    }

    /// <summary>
    /// Asks for confirmation before deleting a tag. The tag's index is parsed from the clicked
    /// object's name and sent as a byte. A name that is not an integer sends nothing.
    /// </summary>
    private static void CreateTagMsgPanel(GameObject go)
    {
        ButtonInformation cancel = new ButtonInformation();
        cancel.buttonName = Locale.TextManager.Instance.GetTextCancel();
        cancel.buttonFunc = null;
        ButtonInformation confirm = new ButtonInformation();
        confirm.buttonName = Locale.TextManager.Instance.GetTextConfirm();
        confirm.buttonDelegate += (GameObject btn) =>
        {
            int index;
            if (int.TryParse(go.name, out index))
            {
                Network.Messages.DelTag _send = new Network.Messages.DelTag();
                _send.m_index = (byte)index;
                Network.Networker.Instance.SendMessage(_send);
            }
        };
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.personality_confirmDeleteTag), confirm, cancel);
    }

    /// <summary>
    /// Same confirmation flow for a friend impression, parsing the object's name as the friend uid
    /// and sending it as a ushort.
    /// </summary>
    private static void CreateImpressionMsgPanel(GameObject go)
    {
        ButtonInformation cancel = new ButtonInformation();
        cancel.buttonName = Locale.TextManager.Instance.GetTextCancel();
        cancel.buttonFunc = null;
        ButtonInformation confirm = new ButtonInformation();
        confirm.buttonName = Locale.TextManager.Instance.GetTextConfirm();
        confirm.buttonDelegate += (GameObject btn) =>
        {
            int uid;
            if (int.TryParse(go.name, out uid))
            {
                Network.Messages.DelImpression _send = new Network.Messages.DelImpression();
                _send.m_uid = (ushort)uid;
                Network.Networker.Instance.SendMessage(_send);
            }
        };
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.personality_confirmDeleteImpress), confirm, cancel);
    }

    /// <summary>
    /// Same toggle as OnClick_MineTagEdit, applied to the impression entries' delete buttons.
    /// </summary>
    private void OnClick_FriendImpressionEdit(GameObject go)
    {
        bool isActive = false;
        UISprite editOrDing = m_friendImpressionEdit.FindChildComponent<UISprite>("Sprite");
        if (string.Compare(editOrDing.spriteName, "edit_button") == 0)
        {
            editOrDing.spriteName = "ding";
            isActive = true;
        }
        else if (string.Compare(editOrDing.spriteName, "ding") == 0)
        {
            editOrDing.spriteName = "edit_button";
            isActive = false;
        }
        if (m_impressions != null && m_impressions.Count > 0)
        {
            for (int i = 0; i < m_impressions.Count; ++i)
            {
                NGUITools.FindChild(m_impressions[i].transform, "Button").gameObject.SetActive(isActive);
            }
        }
    }

    /// <summary>
    /// 设置封面图片
    /// </summary>
    /// <param name="texture"></param>
    public void SetPicTexture(Texture2D texture,byte[] byt)
    {
        // A null texture does nothing. Oversized bytes are rejected before anything is displayed,
        // so the previous photo stays visible.
        if (texture != null)
        {
            // The limit is inclusive: byte counts equal to picMaxLength are rejected too.
            if (byt != null && byt.Length >= PersonalityPanelLogic.picMaxLength)
            {
                CreateConfirmMsgPanel(Locale.TextManager.GetText_S(Locale.TextDef.personality_picTooLarge));
                return;
            }
            if (m_uiTexture != null)
            {
                m_uiTexture.mainTexture = texture;
                m_picDefault.gameObject.SetActive(false);
                m_picSprite.gameObject.SetActive(true);
            }
            // Without bytes the texture is only displayed and nothing is uploaded.
            if (byt != null)
            {
                Singleton<PersonalityPanelLogic>.Instance.SetReadingPicData(byt);
                List<byte> _bytList = new List<byte>(byt);
                // The image is split into equal chunks with a shorter last one. For example, with
                // a chunk size of 1000, 2500 bytes gives 3 sections of 1000, 1000 and 500 bytes,
                // each tagged with the total count and its index.
                int sectionNum = (int)Math.Ceiling((double)byt.Length / (double)PersonalityPanelLogic.picEveryMaxLength);
                int select = 0;
                for (int i = 0; i < sectionNum; ++i)  //发包
                {
                    Network.Messages.UpLoadingPhoto _send = new Network.Messages.UpLoadingPhoto();
                    // Stops once every byte has been sent; select advances by the full chunk size
                    // after each send.
                    if (_bytList.Count - select <= 0)
                    {
                        break;
                    }
					if(_bytList.Count - select <= PersonalityPanelLogic.picEveryMaxLength)
					{
						_send.m_data = new List<byte>(_bytList.GetRange (select, _bytList.Count - select));
					}
					else
					{
						_send.m_data = new List<byte>(_bytList.GetRange(select,PersonalityPanelLogic.picEveryMaxLength));
					}	
                    _send.m_type = 0;
                    _send.m_sectionNum = (byte)sectionNum;
                    _send.m_sectionIndex = (byte)i;
                    Network.Networker.Instance.SendMessage(_send);
                    select += PersonalityPanelLogic.picEveryMaxLength;
                }
            }
        }
    }

    // 通过协程读图
    public void GetPictureDone(string filePath)
    {
        StartCoroutine(LoadTexture(filePath));
    }

    /// <summary>
    /// Reads the local file through WWW using a file URL. Once it finishes, the panel may already
    /// be gone. In that case the decoded texture is destroyed so it is not left allocated.
    /// </summary>
    public IEnumerator LoadTexture(string filePath)
    {
        StringBuilder builder = Common.StringUtils.newStringBuilder;
        builder.Append("file://");
        builder.Append(filePath);
        WWW www = new WWW(builder.ToString());
        yield return www;

        if (Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel() != null && m_uiTexture != null)
        {
            SetPicTexture(www.texture, www.bytes);
        }
        else
        {
            UnityEngine.Object.Destroy(www.texture);
        }
    }	

    /// <summary>
    /// Frees whichever texture is currently displayed, whether decoded in InitPic or loaded from a
    /// picked file.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (m_uiTexture != null)
            UnityEngine.Object.Destroy(m_uiTexture.mainTexture);
    }
}
