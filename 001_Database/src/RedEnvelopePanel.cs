/*
 * Drives the red envelope window, which has a page for sending to one friend, a page for sending
 * to the world, and a history page of the player's own envelopes. Open shows the window or reuses
 * it and marks the requested second-level toggle through m_pageList. A toggle click only sets
 * m_redPageChanged, and OnUpdate then rebuilds the page once through InitCurRedPage, which either
 * refreshes the send form or fills the history list. History rows and friend rows are pooled grid
 * children that are reused, cloned from the first child, or hidden. A send is checked in
 * OnClick_Send, confirmed in a dialog, and then passed to RedEnvelopeManager in RealSend, which
 * also closes the window.
 */
using System.Collections.Generic;
using Common;
using Database;
using Friends;
using PelnoTra;
using Locale;
using Goods;
using PelroTo;
using Network.Messages;
using UnityEngine;
using Object = UnityEngine.Object;

public class RedEnvelopePanel : UIScene
{
    /// <summary>
    /// Second-level page kinds; the integer values are also compared with
    /// redEnvelopeHistory.m_targetType, and OnClick_ChangeRedPage matches toggle object names
    /// against these member names.
    /// </summary>
    public enum RedEnvelopePageType
    {
        Undefine = 0,
        World = 1,
        Clique = 2,
        Marriage = 3,
        Map = 4,
        Friend = 5,
        History = 6,    //我的红包记录页面
        /// <summary>
        /// Sentinel used as the loop bound when matching names, not a real page.
        /// </summary>
        _Count,
    }
    public enum TotalPageType
    {
        RedEnvelope = 0,    //红包总界面
        Present = 1,        //充值总界面
    }

    /// <summary>
    /// Maps a RedEnvelopePageType value to an index in m_redPageToggleGroup, for example History
    /// (6) gives toggle 5 and Map (4) gives toggle 3; Undefine and Friend both map to toggle 0.
    /// </summary>
    int[] m_pageList = new int[]{0,1,2,4,3,0,5};

    UIToggle[] m_pageToggleGroup;

    /// <summary>
    /// Only when this is RedEnvelope does OnUpdate rebuild the second-level page.
    /// </summary>
    TotalPageType m_curPage = TotalPageType.RedEnvelope;
    RedEnvelopePageType m_curRedPageType = RedEnvelopePageType.Friend;

    bool m_pageChanged;

    //**********RedEnvelopePage********
    Transform m_redEnvelopePage;
    UIToggle[] m_redPageToggleGroup;
    /// <summary>
    /// Set by toggle clicks and consumed by OnUpdate, so the rebuild runs at most once per frame.
    /// </summary>
    bool m_redPageChanged;
    UILabel m_titalName;
    //发送红包页面
    Transform m_redSendPage;
    Transform m_singleSend;                     //单人红包
    Transform m_moreSend;                       //多人红包
    UILabel m_friendName;                       //好友名字
    /// <summary>
    /// Limits on the packet count and the diamond amount, read from GoodsValue with the given
    /// defaults; the input handlers use these to clamp the values.
    /// </summary>
    int MinSendNumber = GoodsValue.GetInt("redEnvelope_PacketAmountMin",1); int MaxSendNumber = GoodsValue.GetInt("redEnvelope_PacketAmountMax",100);
    int MinSendMoney = GoodsValue.GetInt("redEnvelope_PacketMin",100); int MaxSendMoney = GoodsValue.GetInt("redEnvelope_PacketMax",2000);
    /// <summary>
    /// Not looked up at load; ResetRedSend points it at either the single or the multi Money input,
    /// depending on the page type.
    /// </summary>
    UIInput m_sendMoney;                        //红包金额
    UIInput m_sendNumber;                       //红包数量
    UIInput m_luckContent;                      //老板祝福语
    //红包记录页面
    Transform m_redHistoryPage;
    UIGrid m_historyList;
    /// <summary>
    /// First grid child, kept as the row template; extra history rows are cloned from child 0.
    /// </summary>
    Transform m_itemHistory;
    UILabel m_recvTotalMoney;
    UILabel m_recvTotalTimes;
    UILabel m_sendTotalMoney;
    UILabel m_SendTotalTimes;

    //选择好友页面
    Transform m_selectFriend;
    UIGrid m_friendList;
    /// <summary>
    /// Friend role id chosen as recipient; 0 means no friend is selected, and OnClick_Send refuses
    /// to send in that case.
    /// </summary>
    ulong m_curSelectCode = 0;
    /// <summary>
    /// Pairs each friend id with its row, so that OnPicDownloadHandler can find the row when a head
    /// picture arrives.
    /// </summary>
    List<NewFriendChatPanel.ChatInfoTrans> m_choseRoleList = new List<NewFriendChatPanel.ChatInfoTrans>();

    /// <summary>
    /// Id of the title effect started in OnUIResLoaded; 0 means none, and OnPreDestroy unloads it
    /// otherwise.
    /// </summary>
    uint m_vfxID = 0;

    /// <summary>
    /// Reuses the panel if one already exists, unchecking the toggle of its previous page before
    /// marking the new one, so that two toggles are never left checked. The indexing relies on
    /// m_redPageToggleGroup having been filled by OnUIResLoaded. id preselects a friend for the
    /// Friend page, and InitCurRedPage rebuilds the content right away instead of waiting for
    /// OnUpdate.
    /// </summary>
    public static RedEnvelopePanel Open(TotalPageType firstPage = TotalPageType.RedEnvelope, RedEnvelopePageType secondPage = RedEnvelopePageType.Friend,ulong id = 0)
    {
        RedEnvelopePanel panel = UIManager.Instance.FindUISceneByType<RedEnvelopePanel>();
        if (panel == null)
            panel = UIManager.Instance.OpenScene<RedEnvelopePanel>("UI/Panel/RedEnvelopePanel/RedEnvelopePanel");
        else
        {
            panel.gameObject.SetActive(true);
            if (panel.m_curRedPageType != RedEnvelopePageType.Undefine)
                panel.m_redPageToggleGroup[panel.m_pageList[(int)panel.m_curRedPageType]].SetValue(false);
        }

        //刷新数据
        RedEnvelopeManager.Instance.RedEnvelopeHistory();

        panel.m_curPage = firstPage;
        panel.m_curRedPageType = secondPage;
        panel.m_redPageToggleGroup[panel.m_pageList[(int)panel.m_curRedPageType]].SetValue(true);
        panel.m_curSelectCode = id;

        panel.InitCurRedPage();
        return panel;
    }

    /// <summary>
    /// Static counterpart of Open; does nothing when no panel is found.
    /// </summary>
    public static void Close()
    {
        RedEnvelopePanel panel = UIManager.Instance.FindUISceneByType<RedEnvelopePanel>();
        if (panel != null)
            UIManager.Instance.CloseScene(panel);
    }

    /// <summary>
    /// Caches the nodes by their fixed hierarchy paths, so renaming nodes in the prefab breaks
    /// these lookups. Loads the decorative textures and the effect, then wires the events;
    /// InitEvent must come last because it uses the cached references.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        m_redEnvelopePage = _rootTransform.Find("RedEnvelopePage");
        Transform transGroup = _rootTransform.Find("SecondPageGroup");
        // One toggle per child of SecondPageGroup, in child order; m_pageList indexes into this
        // order.
        int count = transGroup.childCount;
        m_redPageToggleGroup = new UIToggle[count];
        for (int i = 0; i < count; i++)
        {
            m_redPageToggleGroup[i] = transGroup.GetChild(i).GetComponent<UIToggle>();
        }

        m_titalName = m_redEnvelopePage.Find("TitleAndBackground/PageName").GetComponent<UILabel>();

        m_redSendPage = m_redEnvelopePage.Find("SendPage");
        m_singleSend = m_redSendPage.Find("Single");
        m_moreSend = m_redSendPage.Find("More");
        m_friendName = m_singleSend.Find("Name/FriendName").GetComponent<UILabel>();

        m_sendNumber = m_moreSend.Find("Number/Input").GetComponent<UIInput>();

        m_luckContent = m_redSendPage.Find("LuckContent/Input").GetComponent<UIInput>();

        m_redHistoryPage = m_redEnvelopePage.Find("HistoryPage");
        m_historyList = m_redHistoryPage.Find("List").GetComponent<UIGrid>();
        m_itemHistory = m_historyList.transform.GetChild(0);
        Transform transHistoryTotal = m_redHistoryPage.Find("TotalGet");
        m_recvTotalMoney = transHistoryTotal.Find("Money").GetComponent<UILabel>();
        m_recvTotalTimes = transHistoryTotal.Find("Number").GetComponent<UILabel>();
        transHistoryTotal = m_redHistoryPage.Find("TotalSend");
        m_sendTotalMoney = transHistoryTotal.Find("Money").GetComponent<UILabel>();
        m_SendTotalTimes = transHistoryTotal.Find("Number").GetComponent<UILabel>();

        m_selectFriend = m_redSendPage.Find("SelectFriend");
        m_friendList = m_selectFriend.Find("List").GetComponent<UIGrid>();

         _LoadTexture("Textures/UI/BaseFrame_RedEnvelope", _rootTransform.Find("TitleAndBackground/bg/BG1").GetComponent<UITexture>());
        _LoadTexture("Textures/UI/Sign_RedEnvelope", _rootTransform.Find("TitleAndBackground/bg/BG2/Texture").GetComponent<UITexture>());

        // The effect is loaded first; the callback then releases the loaded instance and plays the
        // effect by path at the BG2 texture position, scaled by 12 times the root's world x scale.
        // It keeps the returned id for later unloading.
        VFXManager.Instance.LoadVFX<VFXffect>("ui/vfx_25_56", true, (VFXffect vfx, object[] orrObj) =>
        {
            if(vfx != null)
                VFXManager.Instance.Unload(vfx);
            m_vfxID = VFXManager.Instance.PlayAt("ui/vfx_25_56", _rootTransform.Find("TitleAndBackground/bg/BG2/Texture").position,
                    _rootGameObject.layer, null, 1f, rootTransform.lossyScale.x * 12f);
        });

        _LoadTexture("Textures/UI/Sign_GetRedEnvelope", m_redHistoryPage.Find("TotalGet/Texture").GetComponent<UITexture>());
        _LoadTexture("Textures/UI/Sign_GetRedEnvelope", m_redHistoryPage.Find("TotalSend/Texture").GetComponent<UITexture>());


        InitEvent();
    }

    /// <summary>
    /// Handlers added to manager singletons here are removed in OnPreDestroy. The friend-list
    /// handler is added separately in OnClick_OpenSelect.
    /// </summary>
    void InitEvent()
    {
        UIEventListener.Get(_rootTransform.Find("TitleAndBackground/CloseButton").gameObject).onClick += OnClick_Close;
        UIEventListener.Get(_rootTransform.Find("TitleAndBackground/HelpButton").gameObject).onClick += OnClick_Help;

        for (int i = 0; i < m_redPageToggleGroup.Length; i++)
        {
            UIEventListener.Get(m_redPageToggleGroup[i].gameObject).onClick += OnClick_ChangeRedPage;
        }

        EventDelegate.Add(m_luckContent.onChange, LuckContentOnChange);
        EventDelegate.Add(m_sendNumber.onChange, CheckNumber);
        EventDelegate.Add(m_moreSend.Find("Money/Input").GetComponent<UIInput>().onChange, CheckNumber);
        EventDelegate.Add(m_singleSend.Find("Money/Input").GetComponent<UIInput>().onChange, CheckNumber);  

        UIEventListener.Get(m_friendName.transform.parent.Find("AddButton").gameObject).onClick += OnClick_OpenSelect;
        UIEventListener.Get(m_sendNumber.transform.parent.Find("SubButton").gameObject).onClick += OnClick_SubButton;
        UIEventListener.Get(m_sendNumber.transform.parent.Find("AddButton").gameObject).onClick += OnClick_AddNumber;
        // Clamping on submit covers text typed directly into the count field, in addition to the
        // Add and Sub buttons.
        EventDelegate.Add(m_sendNumber.onSubmit, SendNumberOnSubmit);
        UIEventListener.Get(m_redSendPage.Find("SendButton").gameObject).onClick += OnClick_Send;

        UIEventListener.Get(m_selectFriend.Find("OkButton").gameObject).onClick += OnClick_SelectFriend;
        UIEventListener.Get(m_selectFriend.Find("CancelButton").gameObject).onClick += OnClick_CloseSelect;

        RedEnvelopeManager.Instance.m_historyChanged += ResetRedHistory;

        RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
    }

    /// <summary>
    /// Deferred rebuild: toggle clicks set the flag and the page content is rebuilt here. The flag
    /// is cleared afterward.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();

        if (m_curPage == TotalPageType.RedEnvelope
            && m_redPageChanged)
        {
            InitCurRedPage();
            m_redPageChanged = false;
        }
    }

    /// <summary>
    /// Each singleton is null-checked because managers may already be destroyed during teardown.
    /// All three manager subscriptions are removed here, including the friend-list one in case the
    /// selector was still open.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if(RedEnvelopeManager.Instance != null)
            RedEnvelopeManager.Instance.m_historyChanged -= ResetRedHistory;

        if (RoleHeadPicManager.Instance != null)
            RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;

        if (FriendsManager.Instance != null)
            FriendsManager.Instance.onUpdateFriendList -= InitSelectFriend;

        if (m_vfxID != 0 && VFXManager.Instance != null)
            VFXManager.Instance.Unload(m_vfxID);
    }
    /// <summary>
    /// Loads a texture asynchronously; the callback may run after the panel is gone. In that case
    /// Unity's overloaded "this != null" is false and the texture is unloaded. Otherwise it is
    /// assigned and recorded in m_dynaUsedTextures.
    /// </summary>
    void _LoadTexture(string path, UITexture trans)
    {
        TextureLoader.AsyncLoadTexture(path, (UnityEngine.Object retObject) =>
        {
            Texture2D tex2d = retObject as Texture2D;
            if (this != null)
            {
                UITexture thisTrans = trans;
                if (thisTrans != null && tex2d != null)
                { thisTrans.mainTexture = tex2d; }
                m_dynaUsedTextures.Add(tex2d);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex2d);
            }
        }
        );
    }

    #region 操作
    /// <summary>
    /// First makes every section visible, then each case hides what its page does not use. World
    /// keeps the multi-recipient form and Friend keeps the single-recipient form. Types without a
    /// case leave all sections visible and the title unchanged.
    /// </summary>
    void InitCurRedPage()
    {
        m_redSendPage.gameObject.SetActive(true);
        m_moreSend.gameObject.SetActive(true);
        m_singleSend.gameObject.SetActive(true);
        m_redHistoryPage.gameObject.SetActive(true);
        switch (m_curRedPageType)
        {
            case RedEnvelopePageType.World:
                // 世界
                {
                    m_redHistoryPage.gameObject.SetActive(false);
                    m_singleSend.gameObject.SetActive(false);
                    ResetRedSend();
                    m_titalName.text = TextManager.GetText_S(TextDef.redEnvelope_World);
                }
                break;
            case RedEnvelopePageType.Friend:
                // 好友
                {
                    m_redHistoryPage.gameObject.SetActive(false);
                    m_moreSend.gameObject.SetActive(false);
                    ResetRedSend();
                    m_titalName.text = TextManager.GetText_S(TextDef.redEnvelope_Friend);
                }
                break;
            case RedEnvelopePageType.History:
                //我的
                {
                    m_redSendPage.gameObject.SetActive(false);
                    ResetRedHistory();
                    m_titalName.text = TextManager.GetText_S(TextDef.redEnvelope_Mine);
                }
                break;
        }
    }

    /// <summary>
    /// Resets the form for the current page and chooses which Money input m_sendMoney refers to,
    /// which is what OnClick_Send and CheckNumber read. On the Friend page, a preselected id that
    /// FriendsManager no longer knows is cleared to 0.
    /// </summary>
    void ResetRedSend()
    {
        if (m_curRedPageType == RedEnvelopePageType.Friend)
        {
            m_sendMoney = m_singleSend.Find("Money/Input").GetComponent<UIInput>();

            if (m_curSelectCode == 0)
                m_friendName.text = "";
            else
            {
                Friend2InfoFormal tf = FriendsManager.Instance.GetFriendInfo(m_curSelectCode);
                if (tf != null)
                    m_friendName.text = tf.m_base.m_simple.m_name;
                else
                {
                    m_friendName.text = "";
                    m_curSelectCode = 0;
                }
            }

            // The blessing text limit depends on the page: 30 characters for a friend, 10 for
            // world or clique.
            m_luckContent.characterLimit = 30;
        }
        else if (m_curRedPageType == RedEnvelopePageType.World || m_curRedPageType == RedEnvelopePageType.Clique)
        {
            m_sendMoney = m_moreSend.Find("Money/Input").GetComponent<UIInput>();

            m_sendNumber.value = 10.ToString();

            m_luckContent.characterLimit = 10;
        }
        
        // Every reset starts at 100 diamonds with an empty blessing. Calling LuckContentOnChange
        // updates the length counter, for example to "0/30".
        m_sendMoney.value = 100.ToString();
        m_luckContent.value = "";
        LuckContentOnChange();
    }

    /// <summary>
    /// Rebuilds the history grid from RedEnvelopeManager.historys. It also runs as the
    /// m_historyChanged handler, so it may be called while the history page is hidden.
    /// </summary>
    void ResetRedHistory()
    {
        if (!hasLoaded && m_historyList != null)
            return;
        List<redEnvelopeHistory> list = RedEnvelopeManager.Instance.historys;
        int usedCount = 0;
        if (list != null)
        {
            redEnvelopeHistory tempVal = null;
            Transform itemTrans = null;
            UILabel label = null;
            // Walks the list from its last entry to its first, so the last stored record becomes
            // the first row.
            for (int i = (list.Count - 1); i >= 0; i--)
            {
                tempVal = list[i];
                if (tempVal != null)
                {
                    // Reuses an existing row when one is available, otherwise clones child 0.
                    // usedCount counts only non-null entries, so null records leave no gap.
                    if (usedCount < m_historyList.transform.childCount)
                    {
                        itemTrans = m_historyList.transform.GetChild(usedCount);
                        itemTrans.gameObject.SetActive(true);
                    }
                    else
                    {
                        itemTrans = UnityEngine.Object.Instantiate(m_historyList.transform.GetChild(0).gameObject).transform;
                        itemTrans.parent = m_historyList.transform;
                    }
                    Common.UnityUtils.Reset(itemTrans);
                    // The row name carries the envelope id, which OnClick_Detail parses back from
                    // the detail button's parent.
                    itemTrans.name = tempVal.m_redUID.ToString();

                    label = itemTrans.Find("Name").GetComponent<UILabel>();
                    label.text = tempVal.m_creatorName;


                    //设置时间
                    System.DateTime utcTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    System.DateTime tTime = utcTime.AddSeconds(tempVal.m_createTime);
                    
                    label = itemTrans.Find("Time").GetComponent<UILabel>();                   
                    
                    // Takes the second and third "/"-separated fields of GetTimeYMD's text and
                    // joins them with a dot; for "Y/M/D" this shows "M.D".
                    string[] txtArry = GameTime.GetTimeYMD(tTime).Split('/');
                    label.text = txtArry[1]+"."+txtArry[2];

                    label = itemTrans.Find("Type").GetComponent<UILabel>();


                    if (tempVal.m_targetType == (int)RedEnvelopePageType.Friend)
                    {
                        label.text = TextManager.GetText_S(TextDef.redEnvelope_Friend);
                    }
                    else if (tempVal.m_targetType == (int)RedEnvelopePageType.World)
                    {
                        label.text = TextManager.GetText_S(TextDef.redEnvelope_World);
                    }

                    label = itemTrans.Find("Money").GetComponent<UILabel>();
                    label.text = tempVal.m_moneyNumber.ToString();

                    UISprite icon = itemTrans.Find("Icon").GetComponent<UISprite>();
                    // Zero or positive amounts use the Diamond_lock sprite and negative amounts
                    // use Diamond, so the sign of m_moneyNumber sets the icon.
                    if (tempVal.m_moneyNumber >= 0)
                    {
                        icon.spriteName = "Diamond_lock"; //正号
                    }
                    else
                    {
                        icon.spriteName = "Diamond"; //负号
                    }

                    // Assigned with "=" rather than "+=", so a reused row keeps a single click
                    // handler.
                    UIEventListener.Get(itemTrans.Find("DetailButton").gameObject).onClick = OnClick_Detail;
                    ++usedCount;
                }
            }
        }
        // Hides pooled rows beyond the entries shown, so rows from a longer previous list do not
        // stay visible.
        for (int i = usedCount; i < m_historyList.transform.childCount; i++)
        {
            m_historyList.transform.GetChild(i).gameObject.SetActive(false);
        }
        m_historyList.Reposition();

        // The received and sent totals come from the local player's properties, not from the
        // history list; they are skipped when there is no player or properties.
        LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
        if (lp != null && lp.props != null)
        {
            RolePropertyComponent comp = lp.props;
            m_recvTotalMoney.text = comp.GetBaseProp<ulong>(RolebaseAttribute.PriProp_RedEnvelopeRecvMoney).ToString();
            m_recvTotalTimes.text = comp.GetBaseProp<ulong>(RolebaseAttribute.PriProp_RedEnvelopeRecvNum).ToString();
            m_sendTotalMoney.text = comp.GetBaseProp<ulong>(RolebaseAttribute.PriProp_RedEnvelopeSendMoney).ToString();
            m_SendTotalTimes.text = comp.GetBaseProp<ulong>(RolebaseAttribute.PriProp_RedEnvelopeSendNum).ToString();
        }
    }

    /// <summary>
    /// Fills the friend selector grid from list, using the same row pooling as the history grid. It
    /// runs directly from OnClick_OpenSelect and again on each onUpdateFriendList while the
    /// selector is open. The first friend is selected automatically, so opening the selector
    /// changes the recipient whenever the list is non-empty.
    /// </summary>
    void InitSelectFriend(List<Friend2InfoSimple> list) 
    {
        if (list == null)
            return;

        if (!hasLoaded)
            return;

        // Cleared so that picture updates only target rows from the current build.
        m_choseRoleList.Clear();

        Transform itemTrans = null;
        Friend2InfoSimple friend = null;
        for (int i = 0; i < list.Count; i++)
        {
            friend = list[i];
            if (i < m_friendList.transform.childCount)
            {
                itemTrans = m_friendList.transform.GetChild(i);
                itemTrans.gameObject.SetActive(true);
            }
            else
            {
                itemTrans = UnityEngine.Object.Instantiate(m_friendList.transform.GetChild(0).gameObject).transform;
                itemTrans.parent = m_friendList.transform;
            }

            NewFriendChatPanel.ChatInfoTrans chatInfoTrans = new NewFriendChatPanel.ChatInfoTrans(friend.m_id, itemTrans);
            if (!m_choseRoleList.Contains(chatInfoTrans))
            {
                m_choseRoleList.Add(chatInfoTrans);
            }
            // Calls the picture handler at once so a head picture that is already cached shows
            // now, while later downloads update the row through the event.
            OnPicDownloadHandler(friend.m_id);

            UnityUtils.Reset(itemTrans);
            // The row name holds the friend id, which OnClick_ChangeFriend parses back with
            // ulong.Parse.
            itemTrans.name = friend.m_id.ToString();
            UISprite icon = itemTrans.Find("Head/Sprite").GetComponent<UISprite>();
            PlayerCareer.SetHeadIcon((int)friend.m_race, (int)friend.m_sex, (int)friend.m_career, (int)friend.m_head, icon);

            itemTrans.Find("Level/Value").GetComponent<UILabel>().text = friend.m_level.ToString();
            itemTrans.Find("Name").GetComponent<UILabel>().text = friend.m_name;
            // Sex value 1 shows the male sprite; any other value shows the female sprite.
            itemTrans.Find("Sex").GetComponent<UISprite>().spriteName = friend.m_sex == 1 ? "Button_male" : "Button_female";

            UIEventListener.Get(itemTrans.gameObject).onClick = OnClick_ChangeFriend;

            if (i == 0)
            {
                itemTrans.GetComponent<UIToggle>().SetValue(true);
                m_curSelectCode = friend.m_id;
                m_friendName.text = friend.m_name;
            }
        }
        for (int i = list.Count; i < m_friendList.transform.childCount; i++)
        {
            m_friendList.transform.GetChild(i).gameObject.SetActive(false);
        }
        m_friendList.Reposition();
    }
    #endregion
    private void OnClick_Close(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }

    private void OnClick_Help(GameObject go)
    {
    }

    /// <summary>
    /// Finds the page by comparing the clicked object's name with the enum member names; an object
    /// named "History", for example, selects page 6, which is toggle 5. A name with no match leaves
    /// the page unchanged. Only a real change unchecks the old toggle and schedules a rebuild, but
    /// the current toggle is always rechecked so that clicking it again does not uncheck it.
    /// </summary>
    private void OnClick_ChangeRedPage(GameObject go)
    {
        string name = go.name;
        RedEnvelopePageType tempPage = m_curRedPageType;

        for (int i = 0; i < (int)RedEnvelopePageType._Count; i++)
        {
            if (name == ((RedEnvelopePageType)i).ToString())
            {
                m_curRedPageType = (RedEnvelopePageType)i;
                break;
            }
        }

        if (tempPage != m_curRedPageType)
        {
            this.m_redPageToggleGroup[m_pageList[(int)tempPage]].SetValue(false);
            m_redPageChanged = true;
        }
        this.m_redPageToggleGroup[m_pageList[(int)m_curRedPageType]].SetValue(true);
    }

    /// <summary>
    /// Subscribes before requesting the social list, so the server reply rebuilds the grid. The
    /// call with allFriends shows what is already cached in the meantime.
    /// </summary>
    private void OnClick_OpenSelect(GameObject go)
    {
        m_selectFriend.gameObject.SetActive(true);
        FriendsManager.Instance.onUpdateFriendList += InitSelectFriend;
        FriendsManager.Instance.RequestAllListByType((int)FriendListType.tSocial);
        InitSelectFriend(FriendsManager.Instance.allFriends);
    }

    private void OnClick_ChangeFriend(GameObject go)
    {
        m_curSelectCode = ulong.Parse(go.name);
        m_friendName.text = go.transform.Find("Name").GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Confirms the selection: m_curSelectCode and m_friendName were already set by the row click
    /// or the automatic first-row pick. It only closes the selector and stops list updates.
    /// </summary>
    private void OnClick_SelectFriend(GameObject go)
    {
        m_selectFriend.gameObject.SetActive(false);
        FriendsManager.Instance.onUpdateFriendList -= InitSelectFriend;
    }

    /// <summary>
    /// Cancelling clears the recipient as well as closing the selector, so the Send button asks for
    /// a friend again.
    /// </summary>
    private void OnClick_CloseSelect(GameObject go)
    {
        m_curSelectCode = 0;
        m_friendName.text = "";
        m_selectFriend.gameObject.SetActive(false);
        FriendsManager.Instance.onUpdateFriendList -= InitSelectFriend;
    }
    /// <summary>
    /// Runs for every downloaded head picture; only rows whose sendId matches are updated. When a
    /// texture is available it is shown and the default sprite is hidden; when it is not, the
    /// sprite is shown instead.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        if (m_choseRoleList.Count > 0)
        {
            for (int i = 0; i < m_choseRoleList.Count; i++)
            {
                if (id == m_choseRoleList[i].sendId)
                {
                    Texture2D retTex2d = RoleHeadPicManager.Instance.GetRoleHeadPic(m_choseRoleList[i].sendId);
                    UITexture tex = m_choseRoleList[i].trans.FindChild("Head/Texture").GetComponent<UITexture>();
                    GameObject go = m_choseRoleList[i].trans.FindChild("Head/Sprite").gameObject;
                    if (retTex2d != null && tex != null)
                    {
                        go.SetActive(false);
                        tex.gameObject.SetActive(true);
                        tex.mainTexture = retTex2d;
                    }
                    else
                    {
                        go.SetActive(true);
                        tex.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds one to the count up to MaxSendNumber, so 100 stays 100 with the default limit. Text
    /// that does not parse jumps to the maximum.
    /// </summary>
    private void OnClick_AddNumber(GameObject go)
    {
        int value = 0;
        if (int.TryParse(m_sendNumber.value, out value))
        {
            if (value < MaxSendNumber)
            {
                value++;
                m_sendNumber.value = value.ToString();
            }
        }
        else
        {
            value = MaxSendNumber;
            m_sendNumber.value = value.ToString(); ;
        }
    }

    /// <summary>
    /// Mirror of OnClick_AddNumber: subtracts one down to MinSendNumber, and text that does not
    /// parse jumps to the minimum.
    /// </summary>
    private void OnClick_SubButton(GameObject go)
    {
        int value = 0;
        if (int.TryParse(m_sendNumber.value, out value))
        {
            if (value > MinSendNumber)
            {
                value--;
                m_sendNumber.value = value.ToString();
            }
        }
        else
        {
            value = MinSendNumber;
            m_sendNumber.value = value.ToString(); ;
        }
    }

    /// <summary>
    /// Clamps the submitted count into the min to max range. int.Parse throws on text that is not
    /// an integer.
    /// </summary>
    private void SendNumberOnSubmit()
    {
        int value = int.Parse(m_sendNumber.value);
        if (value < MinSendNumber)
        {
            value = MinSendNumber;
        }
        else if (value > MaxSendNumber)
        {
            value = MaxSendNumber;
        }
        m_sendNumber.value = value.ToString();
    }

    /// <summary>
    /// Runs on every edit of either Money input and of the count. Amount text that does not parse
    /// becomes 0, and amounts are capped only from above, so "2500" becomes "2000"; the lower bound
    /// is checked in OnClick_Send. The count is clamped both ways, so an empty field becomes
    /// MinSendNumber.
    /// </summary>
    private void CheckNumber()
    {
        if (m_sendMoney != null)
        {
            int money = 0;
            int.TryParse(m_sendMoney.value, out money);

            if (money > MaxSendMoney)
                money = MaxSendMoney;
            m_sendMoney.value = money.ToString();
        }

        if (m_sendNumber != null)
        {
            int envelopNum = 0;
            int.TryParse(m_sendNumber.value, out envelopNum);
            if (envelopNum<MinSendNumber )
                envelopNum = MinSendNumber;
            if (envelopNum > MaxSendNumber)
                envelopNum = MaxSendNumber;

            m_sendNumber.value = envelopNum.ToString();
        }
    }

    
    /// <summary>
    /// Updates the "length/limit" counter, for example "12/30", then passes the text through
    /// Cfgoffstringingame.ReplaceKeyWords. The counter uses the text before the replacement.
    /// </summary>
    private void LuckContentOnChange()
    {
        m_luckContent.transform.Find("Num").GetComponent<UILabel>().text = m_luckContent.value.Length + "/" + m_luckContent.characterLimit;
        m_luckContent.value = Cfgoffstringingame.ReplaceKeyWords(m_luckContent.value);
    }
    /// <summary>
    /// Checks run in a fixed order and the first failure shows a prompt and stops: a recipient for
    /// Friend, a non-empty amount, enough diamonds, the amount range, the packet count, then world
    /// amount against count. Only when all pass does a confirmation dialog appear; its confirm
    /// button calls RealSend.
    /// </summary>
    private void OnClick_Send(GameObject go)
    {
        if (m_curRedPageType == RedEnvelopePageType.Friend && m_curSelectCode == 0)
        {
            Singleton<MessageBoxManager>.Instance.SetParameters(MsgType.SystemPrompt
                , TextManager.GetText_S(TextDef.redEnvelope_SendTo)
                , null, null, 100, MsgPriority.Low, true,true);
            return;
        }

        if (m_sendMoney.value.Equals(""))
        {
            Singleton<MessageBoxManager>.Instance.SetParameters(MsgType.SystemPrompt
                , TextManager.GetText_S(TextDef.redEnvelope_DiamondAmount)
                , null, null, 100, MsgPriority.Low, true,true);
            return;
        }
        int money = int.Parse(m_sendMoney.value);

        LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();

        if (money > lp.props.GetBaseProp<int>(RolebaseAttribute.Diamond))
        {
            Singleton<MessageBoxManager>.Instance.SetParameters(MsgType.SystemPrompt
                , TextManager.GetText_S(TextDef.redEnvelope_DiamondNotEnough)
                , null, null, 100, MsgPriority.Low, true,true);
            return;
        }

        // This range check uses literal bounds, so changing MinSendMoney or MaxSendMoney does not
        // change which amounts are rejected here.
        if (money < 100 || money > 2000)
        {
            Singleton<MessageBoxManager>.Instance.SetParameters(MsgType.SystemPrompt
                , TextManager.GetText_S(TextDef.redEnvelope_AmountSection)
                , null, null, 100, MsgPriority.Low, true,true);
            return;
        }

        int number = 0; 
        int.TryParse(m_sendNumber.value,out number);
        if (number > 100)
        {
            Singleton<MessageBoxManager>.Instance.SetParameters(MsgType.SystemPrompt
                , TextManager.GetText_S(TextDef.redEnvelope_EnvelopeAmount)
                , null, null, 100, MsgPriority.Low, true,true);
            return;
        }
        if (m_curRedPageType == RedEnvelopePageType.World && money < number)
        {
            Singleton<MessageBoxManager>.Instance.SetParameters(MsgType.SystemPrompt
                , TextManager.GetText_S(TextDef.redEnvelope_DiamondNotEnough)
                , null, null, 100, MsgPriority.Low, true, true);
            return;
        }
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = TextManager.Instance.GetTextConfirm();
        cancelButton.buttonName = TextManager.Instance.GetTextCancel();
        confirmButton.buttonDelegate = RealSend;
        string content = "";
        // The Friend text shows the amount and the friend's name; the other text shows the packet
        // count and the amount.
        if (m_curRedPageType == RedEnvelopePageType.Friend)
        {
            content = string.Format(TextManager.Instance.GetText(TextDef.redEnvelope_SendInsurance_Friend), m_sendMoney.value, m_friendName.text);
        }
        else
        {
            content = string.Format(TextManager.Instance.GetText(TextDef.redEnvelope_SendInsurance_World), m_sendNumber.value,m_sendMoney.value);
        }
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, content, confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Called from the confirmation dialog. A friend envelope goes to m_curSelectCode as one
    /// packet; any other page uses target 0 and the entered packet count. The panel closes once the
    /// request is handed to the manager.
    /// </summary>
    public void RealSend(GameObject go)
    {
        bool closeScene = false;

        if (m_curRedPageType == RedEnvelopePageType.Friend)
        {
            RedEnvelopeManager.Instance.SendRedEnvelope(0, (int)m_curRedPageType, m_curSelectCode, 1, uint.Parse(m_sendMoney.value), m_luckContent.value);
            closeScene = true;
        }
        else
        {
            RedEnvelopeManager.Instance.SendRedEnvelope(0, (int)m_curRedPageType, 0, uint.Parse(m_sendNumber.value), uint.Parse(m_sendMoney.value), m_luckContent.value);
            closeScene = true;
        }

        if (closeScene)
        {
            Close();
        }
    }


    private void OnClick_ChangedRedPage(GameObject go)
    {
        RedEnvelopePageType tempPage = (RedEnvelopePageType)int.Parse(go.name);

        if (m_curRedPageType != tempPage)
        {
            m_curRedPageType = tempPage;
            m_redPageChanged = true;

            UIToggle temp = go.transform.GetComponent<UIToggle>();
            if (temp != null)
                temp.value = true;
        }
    }
    /// <summary>
    /// The parent of the detail button is the row, whose name was set to the envelope's m_redUID in
    /// ResetRedHistory. The panel requests that envelope's details and opens the detail panel.
    /// </summary>
    private void OnClick_Detail(GameObject go)
    {
        RedEnvelopeManager.Instance.RedEnvelopeInfo(ulong.Parse(go.transform.parent.name));
        RedEnvelopeDetailHistoryPanel.Open(false);

    }
}
