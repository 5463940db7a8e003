/*
 * Runs the cross-server arena team lobby. It has three team slots cloned from one template row,
 * and a list of friends who are high enough level to be invited. Member data comes from
 * CrossServerArenaManager: the panel reads it when loaded, and UpdatePlayerInfo and UpdateIsMatch
 * let outside code push changes later. Friend rows are built from FriendsManager's cached list and
 * kept current by three friend events, which are subscribed on load and unsubscribed in
 * OnPreDestroy. The start button's position and label, and the matching sign, all come from the
 * local player's leader, prepare and match flags through SetStartLab.
 */
using UnityEngine;

public class ArenaPreparePanel : UIScene
{
    /// <summary>
    /// Background texture path, loaded asynchronously by InitBgTexture once the UI resources are
    /// ready.
    /// </summary>
    const string m_bgPath = "Textures/UI/tianti_bak";
    /// <summary>
    /// Minimum friend level for a row in the friend list. It is 45 until OnUIResLoaded replaces it
    /// with the "arena_AddLevel" config value, passing the current value as the fallback.
    /// </summary>
    int minFriendLv = 45;

    /// <summary>
    /// Slot 0 is kept for the team leader, and slots 1 and 2 hold the other members in descending
    /// force. A slot stays null if cloning its row failed.
    /// </summary>
    TeamItemInfo[] teamItemInfos = new TeamItemInfo[MaxItemInfoNum];

    Vector3 m_startBtnPos = Vector3.zero;
    /// <summary>
    /// Hiding a non-leader's start button moves it far off screen, and showing it moves it back to
    /// m_startBtnPos; the button is never disabled.
    /// </summary>
    Vector3 m_startBtnHidePos = new Vector3(0f, 10000f, 0f);

    const int MaxItemInfoNum = 3;

    UILabel startBtnLab;
    Transform startBtnTrs;

    Transform matchNameTrs;

    GameObject cloneItemObj;
    GameObject teamItemParentObj;

    GameObject cloneFriendObj;
    GameObject friendParentObj;

    System.Collections.Generic.List<FriendItemInfo> friendItemInfos = new System.Collections.Generic.List<FriendItemInfo>();

    public static ArenaPreparePanel Open() {
        ArenaPreparePanel panel = Common.UIManager.Instance.FindUISceneByType<ArenaPreparePanel>();
        if (panel == null) {
            panel = Common.UIManager.Instance.OpenScene<ArenaPreparePanel>("UI/Panel/CrossServerArena/ArenaPreparePanel");
        } else {
            panel.rootGameObject.SetActive(true);
        }

        return panel;
    }

    public static void Close() {
        ArenaPreparePanel panel = Common.UIManager.Instance.FindUISceneByType<ArenaPreparePanel>();
        if (panel != null) {
            Common.UIManager.Instance.CloseScene(panel);
        }
    }

    protected override void OnUIResLoaded() {
        minFriendLv = Goods.GoodsValue.GetInt("arena_AddLevel", minFriendLv);

        Transform trs = rootTransform.FindChild("Anchor");

        startBtnTrs = trs.FindChild("TeamPrepare/StartButton");
        m_startBtnPos = startBtnTrs.localPosition;
        startBtnLab = startBtnTrs.FindChild("Name").GetComponent<UILabel>();

        matchNameTrs = trs.FindChild("TeamPrepare/MatchingSign");

        teamItemParentObj = trs.FindChild("TeamPrepare/TeamList").gameObject;
        cloneItemObj = teamItemParentObj.transform.FindChild("TeamItem").gameObject;
        // The template row is scaled to zero so the copy in the scene stays invisible while it is
        // used as the source for NGUITools.AddChild.
        cloneItemObj.transform.localScale = Vector3.zero;

        friendParentObj = trs.FindChild("Friends/List").gameObject;
        cloneFriendObj = friendParentObj.transform.FindChild("FriendItem").gameObject;
        cloneFriendObj.transform.localScale = Vector3.zero;


        UIEventListener.Get(startBtnTrs.gameObject).onClick += OnClick_Start;
        UIEventListener.Get(trs.FindChild("ButtonClose").gameObject).onClick += OnClick_Close;
        // Minimize uses "=" and only closes the scene. Unlike OnClick_Close, it leaves the team
        // data and membership alone.
        UIEventListener.Get(trs.FindChild("ButtonMinimize").gameObject).onClick = delegate(GameObject _go) {
            Common.UIManager.Instance.CloseScene(this);
        };

        // InitTeamMemberInfo must run after the lookups above, because it clones cloneItemObj and
        // ends in SetStartLab, which uses startBtnTrs, startBtnLab and matchNameTrs.
        InitTeamMemberInfo();

        if (FriendsManager.Instance.friendListInfo != null) {
            // Re-requests the friend list at the cached page, or at page 0 when nothing is cached
            // yet.
            FriendsManager.Instance.RequestFriendList(FriendsManager.Instance.friendListInfo.m_page);
        } else {
            FriendsManager.Instance.RequestFriendList(0);
        }
       
        InitBgTexture();

        // Each subscription here has a matching removal in OnPreDestroy, so a destroyed panel gets
        // no friend callbacks.
        Game.Sig.Friend.slot_OnFriendInfoChanged += OnFriendChange;
        FriendsManager.Instance.m_onAddSomeone += OnAdd;
        FriendsManager.Instance.m_onDelSomeone += OnRemove;

        CrossServerArenaManager.Instance.UpdateMainPanelShowInfo();
    }
    
    protected override void OnPreDestroy() {
        Game.Sig.Friend.slot_OnFriendInfoChanged -= OnFriendChange;
        FriendsManager.Instance.m_onAddSomeone -= OnAdd;
        FriendsManager.Instance.m_onDelSomeone -= OnRemove;
    }

    void OnClick_Close(GameObject go) {
        // With more than one team member, leaving needs a confirmation dialog. Alone, the player
        // leaves at once. Both paths close the scene, clear the manager's data and send
        // DeleteArenaTeamMember for the local role with m_isMyself set.
        if (CrossServerArenaManager.Instance.GetArenaPlayerData().Count > 1) {
            ButtonInformation buttonInfo = new ButtonInformation();
            buttonInfo.buttonName = Locale.TextManager.Instance.GetTextConfirm();
            buttonInfo.buttonDelegate = (_go) => { 
                Common.UIManager.Instance.CloseScene(this);
                CrossServerArenaManager.Instance.ClearData();
                Network.Messages.DeleteArenaTeamMember msg = new Network.Messages.DeleteArenaTeamMember();
                msg.m_id = PelnoTra.LPersistentData.lpRoleId;
                msg.m_isMyself = true;
                Network.Networker.Instance.SendMessage(msg);
            };
                
            ButtonInformation buttonInfo2 = new ButtonInformation();
            buttonInfo2.buttonName = Locale.TextManager.Instance.GetTextCancel();

            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.crossServer_Arena_LeavePrompt), buttonInfo, buttonInfo2, 0, MsgPriority.Low, true, true);
        } else {
            Common.UIManager.Instance.CloseScene(this);
            CrossServerArenaManager.Instance.ClearData();
            Network.Messages.DeleteArenaTeamMember msg = new Network.Messages.DeleteArenaTeamMember();
            msg.m_id = PelnoTra.LPersistentData.lpRoleId;
            msg.m_isMyself = true;
            Network.Networker.Instance.SendMessage(msg);
        }
    }

    void OnClick_Start(GameObject go) {
        // Nothing happens if the local role has no entry in the arena data.
        CrossServerArenaManager.ArenaPlayerData data = CrossServerArenaManager.Instance.GetArenaPlayerDataById(PelnoTra.LPersistentData.lpRoleId);

        if (data != null) {
            if (data.isLeader) {
                // For the leader the button has three outcomes: cancel matching while a match is
                // running, start once every member is prepared, or show the "someone not ready"
                // prompt.
                if (CrossServerArenaManager.Instance.isMatch) {
                    Network.Messages.CrosArenaMatch msg = new Network.Messages.CrosArenaMatch();
                    msg.m_isMatch = false;
                    Network.Networker.Instance.SendMessage(msg);
                } else if(CrossServerArenaManager.Instance.AllPlayerIsPrepare()) {
                    Network.Networker.Instance.SendMessage(new Network.Messages.U2GS_StartArena());
                }
                else {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.crossServer_Arena_someoneNoReady), null, null, 0, MsgPriority.Low, true, true);
                }

            } else {
                // For a non-leader the click asks the server to flip their own prepare flag. The
                // local display changes only when the server's update comes back.
                Network.Messages.ArenaTeamMemberPrepare msg = new Network.Messages.ArenaTeamMemberPrepare();
                msg.m_id = PelnoTra.LPersistentData.lpRoleId;
                msg.m_isPrepare = !data.isPrepare;

                Network.Networker.Instance.SendMessage(msg);
            }
        }
    }

    void InitBgTexture() {
        TextureLoader.AsyncLoadTexture(m_bgPath, delegate(UnityEngine.Object retObject) {
            Texture2D tex = retObject as Texture2D;
            // The load finishes later, possibly after the panel is gone. If the panel still
            // exists, the texture is applied and recorded in m_dynaUsedTextures; otherwise it is
            // unloaded right away.
            if (this != null) {
                UITexture bgTexture = rootTransform.FindChild("Anchor/TeamPrepare/BG/Texture").GetComponent<UITexture>();
                if (bgTexture != null && tex != null) {
                    bgTexture.mainTexture = tex;
                }
                m_dynaUsedTextures.Add(tex);
            }
            else {
                TextureLoader.UnloadTexture(ref tex);
            }

        }, 0);
    }

    /// <summary>
    /// With data, only the slot whose playerId matches info.id is refreshed, and the method returns
    /// at the first match; if no slot matches, nothing changes. With null, every slot is rebuilt
    /// through UpdateAllMemberInfo(false).
    /// </summary>
    public void UpdatePlayerInfo(CrossServerArenaManager.ArenaPlayerData info, bool isMatch) {
        if (info != null) {
            for (int i = 0; i < teamItemInfos.Length; ++i) {
                TeamItemInfo teamInfo = teamItemInfos[i];
                if (teamInfo.playerId == info.id) {
                    teamInfo.SetInfo(info, CrossServerArenaManager.Instance.LPIsLeader());
                    // This call has an effect only when info belongs to the local role.
                    SetStartLab(info, isMatch);
                    return;
                }
            }
        } else {
            UpdateAllMemberInfo(false);
        }
    }

    public void UpdateIsMatch(bool isMatch) {
        // Passes true for isPrepare. A leader's label ignores that flag, and a non-leader's label
        // then shows the CancelMatch text.
        SetStartLab(CrossServerArenaManager.Instance.LPIsLeader(), true, isMatch);
    }

    void OnFriendChange(ulong id) {  
        Network.Messages.Friend2InfoFormal info = FriendsManager.Instance.GetFriendInfo(id);
        // The friend's row is always removed first. It is added back, sorted into place with the
        // new data, only when the friend still exists with a non-zero m_code, the same filter
        // InitFriendsInfo uses.
        if (info == null || info.m_base.m_code == 0) {
            DeleteFriendItem(id);
        } else {
            DeleteFriendItem(id);
            AddFriendItem(info);
        }
    }

    //添加好友回调
    void OnAdd(ulong friendID, TFriendType type) {
        // Only friend-type relations touch the list, and a friend with no cached info gets no row.
        if (type == TFriendType.EFriendType_Friend) {
            Network.Messages.Friend2InfoFormal info = FriendsManager.Instance.GetFriendInfo(friendID);
            if(info != null)
                AddFriendItem(info);
        }
    }

    //删除好友回调
    void OnRemove(ulong friendID, TFriendType type) {
        if (type == TFriendType.EFriendType_Friend) {
            DeleteFriendItem(friendID);
        }
    }

    /// <summary>
    /// Clones one row per slot, 200 units apart along x (0, 200, 400), then fills the slots with
    /// the current members.
    /// </summary>
    void InitTeamMemberInfo() {
        for (int i = 0; i < teamItemInfos.Length; ++i) {
            GameObject item;
            item = NGUITools.AddChild(teamItemParentObj, cloneItemObj);
            if (item != null) {
                item.transform.localPosition = new Vector3(200 * i, 0f, 0f);
                TeamItemInfo temp = new TeamItemInfo(item.transform);
                teamItemInfos[i] = temp; // 缓存
            }
        }
        
        UpdateAllMemberInfo(true);
    }

    /// <summary>
    /// Every slot is hidden first, which also resets its playerId to 0. The list is then sorted by
    /// force, highest first; the leader goes to slot 0 and the others fill slots upward from 1.
    /// Example: leader force 900 plus members with 1200 and 700 gives slot 1 = 1200 and slot 2 =
    /// 700. A non-leader with an index of 3 or more is dropped by SetTeamItemInfo.
    /// </summary>
    void UpdateAllMemberInfo(bool needCreat) {
        System.Collections.Generic.List<CrossServerArenaManager.ArenaPlayerData> list = CrossServerArenaManager.Instance.GetArenaPlayerData(needCreat);
        list.Sort(delegate(CrossServerArenaManager.ArenaPlayerData a, CrossServerArenaManager.ArenaPlayerData b) {
            if (a.force > b.force) {
                return -1;
            }else
                return 1;
        });

        // Tells whether the local player leads the team; each slot uses it to decide whether to
        // show its kick button.
        bool isLeader = CrossServerArenaManager.Instance.LPIsLeader();

        int index = 1;

        for (int ii = 0; ii < teamItemInfos.Length; ++ii) {
            if (teamItemInfos[ii] != null) {
                teamItemInfos[ii].Hide();
            }
        }

        for (int i = 0; i < list.Count; i++) {
            CrossServerArenaManager.ArenaPlayerData data = list[i];
            if (data != null) {
                if (data.isLeader) {
                    SetTeamItemInfo(0, data, isLeader);
                } else {

                    SetTeamItemInfo(index, data, isLeader);

                    index += 1;
                }
            }
        }

        //成员信息没有更新回调  查询队长状态是否改变等也用这个

        SetStartLab(CrossServerArenaManager.Instance.GetArenaPlayerDataById(PelnoTra.LPersistentData.lpRoleId), CrossServerArenaManager.Instance.isMatch);

    }

    /// <summary>
    /// Returns null, and shows nothing, when the index is outside 0..2 or the slot failed to clone.
    /// </summary>
    TeamItemInfo SetTeamItemInfo(int index, CrossServerArenaManager.ArenaPlayerData data, bool isLeader) {
        TeamItemInfo teamInfo = null;

        if (index >= 0 && index < teamItemInfos.Length) {
            teamInfo = teamItemInfos[index];
        }

        if (teamInfo != null) {
            teamInfo.SetInfo(data, isLeader);
        }

        return teamInfo;
    }

    void SetStartLab(CrossServerArenaManager.ArenaPlayerData info, bool isMatch) {
        if (info != null && info.id == PelnoTra.LPersistentData.lpRoleId) {
            SetStartLab(info.isLeader, info.isPrepare, isMatch);
        }
    }

    /// <summary>
    /// A leader's button always stays in place and reads CancelMatch while matching, otherwise
    /// Start. A non-leader's button is hidden while matching and reads CancelMatch when prepared,
    /// otherwise Prepare. The matching sign is scaled to one only while matching.
    /// </summary>
    void SetStartLab(bool isLeader, bool isPrepare, bool isMatch) {
        if (isLeader) {
            startBtnTrs.transform.localPosition = m_startBtnPos;
            startBtnLab.text = Locale.TextManager.GetText_S( isMatch?Locale.TextDef.crossServer_Arena_CancelMatch:Locale.TextDef.crossServer_Arena_Start);
        } else {
            startBtnTrs.transform.localPosition = isMatch?m_startBtnHidePos:m_startBtnPos;
            startBtnLab.text = Locale.TextManager.GetText_S(isPrepare?Locale.TextDef.crossServer_Arena_CancelMatch: Locale.TextDef.crossServer_Arena_Prepare);
        }

        matchNameTrs.localScale = isMatch ? Vector3.one : Vector3.zero;
    }

    /// <summary>
    ///  好友
    /// </summary>
    public void InitFriendsInfo() {
        // Public entry point. It adds a row for each friend in FriendsManager's cached list whose
        // m_code is non-zero, then sorts once at the end.
        Network.Messages.GS2U_Friend2FormalReset_Sync friendList = FriendsManager.Instance.friendListInfo;

        if (friendList != null && friendList.m_listInfo != null) {
            for (int i = 0; i < friendList.m_listInfo.Count; i++) {
                if (friendList.m_listInfo[i].m_base.m_code != 0) {
                    SetFriendItemInfo(friendList.m_listInfo[i]);
                }
            }
        }

        SortFriendItem();
    }

    void SetFriendItemInfo(Network.Messages.Friend2InfoFormal friendInfo) {

        // Friends below minFriendLv get no row. The row is placed at y = count × -70 for now, and
        // SortFriendItem repositions every row afterwards.
        if (friendInfo != null && friendInfo.m_base.m_simple.m_level >= minFriendLv) {
            GameObject item;
            item = NGUITools.AddChild(friendParentObj, cloneFriendObj);
            if (item != null) {
                item.transform.localPosition = new Vector3(0f, (friendItemInfos.Count) * (-70), 0f);
                FriendItemInfo temp = new FriendItemInfo(item.transform, friendInfo);
                friendItemInfos.Add(temp); // 缓存
            }
        }
    }

    void SortFriendItem() {
        // Sorts by level, highest first, and breaks ties by id, lowest first. Rows are then laid
        // out 70 units apart from y = 0. Example: (level 50, id 9), (60, 7), (60, 4) become (60,
        // 4) at 0, (60, 7) at -70 and (50, 9) at -140.
        friendItemInfos.Sort((FriendItemInfo a, FriendItemInfo b) => {
            if (a.info.m_base.m_simple.m_level != b.info.m_base.m_simple.m_level) {
                return b.info.m_base.m_simple.m_level - a.info.m_base.m_simple.m_level;
            } else if (a.info.m_base.m_simple.m_id < b.info.m_base.m_simple.m_id) {
                return -1;
            } else {
                return 1;
            }
        });

        for (int i = 0; i < friendItemInfos.Count; i++) {
            friendItemInfos[i].transform.localPosition = new Vector3(0f, (i) * (-70), 0f);   
        }
    }

    /// <summary>
    /// Nothing checks whether this friend already has a row, so repeated add events for the same
    /// id can list them twice.
    /// </summary>
    void AddFriendItem(Network.Messages.Friend2InfoFormal friendInfo) {
        SetFriendItemInfo(friendInfo);

        SortFriendItem();
    }

    void DeleteFriendItem(ulong friendID) {
        // Only the first row with this id is removed. The remaining rows are sorted again, which
        // closes the gap; if no row has the id, nothing changes.
        FriendItemInfo info = friendItemInfos.Find((FriendItemInfo t) => {
                return (t.info != null && t.info.m_base.m_simple.m_id == friendID);
        });
        if (info != null) {
            if (info.transform != null) {
                GameObject.DestroyImmediate(info.transform.gameObject);
            }
            friendItemInfos.Remove(info);
            info = null;
            SortFriendItem();
        }
    } 

    /// <summary>
    /// Wraps one team slot's widgets. A playerId of 0 marks the slot as empty.
    /// </summary>
    class TeamItemInfo {
        public ulong playerId;
        Transform transform;
        CrossServerArenaManager.ArenaPlayerData data;
        UILabel nameLab;
        UILabel levelLab;
        Transform closeBtn;
        UISprite headSpr;
        UISprite stateSpr;
        UISprite leaderSpr;
        UILabel forceLab;
        UILabel stageValueLab;
        UILabel stageNameLab;

        /// <summary>
        /// The row starts hidden at zero scale, and the slot becomes visible only in SetInfo. The
        /// named child objects must exist in the template.
        /// </summary>
        public TeamItemInfo(Transform trs) {
            this.transform = trs;
            transform.localScale = Vector3.zero;

            nameLab = transform.FindChild("Name").GetComponent<UILabel>();
            levelLab = transform.FindChild("Level").GetComponent<UILabel>();
            closeBtn = transform.FindChild("CloseButton");
            headSpr = transform.FindChild("Head").GetComponent<UISprite>();
            stateSpr = transform.FindChild("State").GetComponent<UISprite>();
            leaderSpr = transform.FindChild("IsLeader").GetComponent<UISprite>();
            forceLab = transform.FindChild("Force").GetComponent<UILabel>();
            stageValueLab = transform.FindChild("StageValue").GetComponent<UILabel>();
            stageNameLab = transform.FindChild("StageName").GetComponent<UILabel>();
        }

        /// <summary>
        /// Null data leaves the slot exactly as it was. isLeader means the local player leads the
        /// team, not this row's player; the kick button shows only when the local player leads and
        /// this row is not the leader.
        /// </summary>
        public void SetInfo(CrossServerArenaManager.ArenaPlayerData data, bool isLeader) {
            if (data != null) {
                playerId = data.id;
                transform.localScale = Vector3.one;
                this.data = data;

                nameLab.text = data.name;
                levelLab.text = data.level.ToString();

                closeBtn.localScale = (!data.isLeader  & isLeader) ? Vector3.one : Vector3.zero;

                UIResourPath.GetHeadByCareer(headSpr, data.career);

                // The ready mark always shows for the leader, and for other members only once they
                // are prepared.
                stateSpr.enabled = (data.isPrepare || data.isLeader);
                leaderSpr.enabled = (data.isLeader);

                forceLab.text = data.force.ToString();
                stageValueLab.text = data.arenaVal.ToString();
                stageNameLab.text = CrossServerArenaManager.GetArenaDesc((int)data.arenaVal);

                // Handlers are assigned with "=", so calling SetInfo again replaces them instead
                // of stacking them. playerId is read at click time, so a slot hidden since then
                // does nothing.
                UIEventListener.Get(closeBtn.gameObject).onClick = delegate(GameObject _go) {
                    if (playerId != 0 & isLeader) {
                        ButtonInformation buttonInfo = new ButtonInformation();
                        buttonInfo.buttonName = Locale.TextManager.Instance.GetTextConfirm();
                        buttonInfo.buttonFunc = () => {
                          
                            Network.Messages.DeleteArenaTeamMember msg = new Network.Messages.DeleteArenaTeamMember();
                            msg.m_id = playerId;
                            // m_isMyself is true only when the row being removed is the local
                            // role's own, and that case also uses the self-leave dialog text.
                            msg.m_isMyself = (playerId == PelnoTra.LPersistentData.lpRoleId);
                            Network.Networker.Instance.SendMessage(msg);
                        };
                            
                        ButtonInformation buttonInfo2 = new ButtonInformation();
                        buttonInfo2.buttonName = Locale.TextManager.Instance.GetTextCancel();
                        buttonInfo2.buttonFunc = null;
                        

                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S((playerId == PelnoTra.LPersistentData.lpRoleId) ? Locale.TextDef.crossServer_Arena_SelfLeaveTip : Locale.TextDef.crossServer_Arena_LeaveTip), buttonInfo, buttonInfo2, 0, MsgPriority.Low, true, true);
                    }
                };

                UIEventListener.Get(transform.FindChild("BG").gameObject).onClick = delegate(GameObject _go) {
                    // Clicking another player's row opens MutualPanel for them. Every option
                    // except AddFriend then closes the whole prepare panel, and the handler
                    // returns false.
                    if (playerId != 0 && playerId != PelnoTra.LPersistentData.lpRoleId && data != null) {
                        MutualPanel panel = MutualPanel.Open(data.name, playerId, data.code, (uint)TRelationResource.RR_ARENA_TEAM, _go, null);

                        if (panel != null) {
                            panel.onOption = delegate(MutualPanel.TOption opt, ulong id, ulong code, string name, int ex) {
                                if (opt != MutualPanel.TOption.AddFriend) {
                                    ArenaPreparePanel.Close(); //直接关闭面板
                                }
                                return false;
                            };
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Clearing playerId stops UpdatePlayerInfo from matching this slot and makes its click
        /// handlers do nothing until SetInfo fills it again.
        /// </summary>
        public void Hide() {
            transform.localScale = Vector3.zero;
            playerId = 0;
        }
    }
    
    class FriendItemInfo {
        public Transform transform;
        public Network.Messages.Friend2InfoFormal info;
        public UILabel nameLab;
        public UISprite careerSpr;
        public GameObject buttonObj;
        /// <summary>
        /// Earliest time the next invite may be sent from this row. It starts at 0 for each new
        /// row, so a row that is deleted and re-added starts with no cooldown.
        /// </summary>
        float inviteTime = 0f;

        public FriendItemInfo(Transform trs, Network.Messages.Friend2InfoFormal info) {
            transform = trs;

            nameLab = trs.FindChild("Name").GetComponent<UILabel>();
            careerSpr = trs.FindChild("Career").GetComponent<UISprite>();
            buttonObj = trs.FindChild("Button").gameObject;

            nameLab.text = info.m_base.m_simple.m_name;
            UIResourPath.SetAllSprite(ResourceType.Public, careerSpr, PlayerCareer.GetCareerIcon((int)info.m_base.m_simple.m_career));

            this.info = info;
            UIEventListener.Get(buttonObj).onClick = (_go) => {
                // Each invite starts a 30-second cooldown for this row, even when no message is
                // sent because m_code is 0. Example: a click at 100 s blocks invites until after
                // 130 s, and a click at 120 s only shows the trade_opCD prompt.
                if (Time.time > inviteTime) {
                    inviteTime = Time.time + 30;
                    if (info != null && info.m_base.m_code != 0) {
                        Network.Messages.U2GS_AddArenaTeamMember msg = new Network.Messages.U2GS_AddArenaTeamMember();
                        msg.m_id = info.m_base.m_simple.m_id;

                        Network.Networker.Instance.SendMessage(msg);
                    }
                } else {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.trade_opCD), null, null, 0, MsgPriority.Low, true, true);
                }
            };

            // Clicking the row itself opens the same MutualPanel flow as a team slot, and any
            // option except AddFriend closes the prepare panel.
            UIEventListener.Get(transform.gameObject).onClick = (_go) => {
                if (info != null) {
                    MutualPanel panel = MutualPanel.Open(info.m_base.m_simple.m_name, info.m_base.m_simple.m_id, info.m_base.m_code, (uint)TRelationResource.RR_ARENA_TEAM, _go, null);
                    
                    if (panel != null) {
                        panel.onOption = delegate(MutualPanel.TOption opt, ulong id, ulong code, string name, int ex) {
                            if (opt != MutualPanel.TOption.AddFriend) {
                                ArenaPreparePanel.Close(); //直接关闭面板
                            }
                            return false;
                        };
                    }
                }
            };
        }
    }
}
