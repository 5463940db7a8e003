/*
 * Runs the team screen: it lists the current team's members along with friends, nearby players and
 * nearby teams. From it the player can invite others, apply to join a team, leave, and, when they
 * lead, hand over leadership or remove members after a confirmation dialog. Open reuses or creates
 * the scene and then calls OnOpened, which subscribes to TeamManager and RoleHeadPicManager events
 * and sends the first requests. The replies come back through the On...Changed handlers, which
 * rebuild the grids. Every row builder records its player id and row transform in m_teamList, so a
 * head picture that finishes downloading later can be placed on each row showing that player.
 * AfterTeamMemberChanged keeps m_members and the two popup lists aligned by index, and OnUpdate
 * re-evaluates invite buttons every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Common;
using Network.Messages;
using Friends;

public class TeamPanel : UIScene
{
    private const int KMaxMemberNumber = 3;

    /// <summary>
    /// Popup listing non-leader members for handing over leadership; option i corresponds to
    /// m_members[i]. It is hidden after load, and AfterTeamMemberChanged refreshes its options.
    /// </summary>
    protected PopupList m_giveTeamOptions = null;
    /// <summary>
    /// Popup listing non-leader members for removal, indexed like m_members. It is shown only while
    /// the local player leads a team that has at least one other member.
    /// </summary>
    protected PopupList m_RemoveOptions = null;
    /// <summary>
    /// Local copy of the "others may invite me" setting. It is seeded from TeamManager when the UI
    /// loads, then flipped and sent to the server on each click of the refuse toggle.
    /// </summary>
    protected bool m_isAllowInvite = true;
    /// <summary>
    /// Ids of the non-leader members, in team order, when the local player is leader; otherwise
    /// empty. Names and ids are appended together in AfterTeamMemberChanged, so a popup selection
    /// index maps directly into this list.
    /// </summary>
    protected List<ulong> m_members = new List<ulong>();

    /// <summary>
    /// Times of the last refresh for each of the three tab pages, used to drop clicks that come
    /// within 2 seconds of the previous refresh.
    /// </summary>
    protected float m_lastRequestFriendTime = 0;
    protected float m_lastRequestNearbyTime = 0;
    protected float m_lastRequestNrTeamTime = 0;

    /// <summary>
    /// Extra option labels handed to MutualPanel. The list is reused, so it is cleared on every
    /// member click before it is filled.
    /// </summary>
    protected List<string> m_optEx = new List<string>();

    /// <summary>
    /// Finds an existing TeamPanel and reactivates it, or opens one from its resource path.
    /// OnOpened runs in both cases, so event subscriptions and server requests are refreshed on
    /// every open.
    /// </summary>
    static public TeamPanel Open()
    {
        TeamPanel scene = Common.UIManager.Instance.FindUISceneByType<TeamPanel>();
        if (scene == null)
            scene = Common.UIManager.Instance.OpenScene<TeamPanel>( "UI/Panel/Team/TeamPanel" );
        else
            scene.gameObject.SetActive( true );

        scene.OnOpened();

        return scene;
    }

    /// <summary>
    /// Does nothing when no TeamPanel exists; otherwise it closes through the same path as the
    /// close button.
    /// </summary>
    static public void Close()
    {
        TeamPanel scene = Common.UIManager.Instance.FindUISceneByType<TeamPanel>();
        if ( scene != null )
            scene.OnClosed();
    }

    /// <summary>
    /// Wires controls once the panel layout has loaded. The popups and the leave button start
    /// hidden, and the team handlers decide later whether to show them.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        m_isAllowInvite = TeamManager.Instance.IsAllowedBeInvite();

        GameObject close = rootTransform.FindChild( "Anchor/Close" ).gameObject;
        if ( close != null )
        {
            EventDelegate.Add( close.GetComponent<UIButton>().onClick, OnClosed );
        }

        GameObject allowInvite = rootTransform.FindChild("Anchor/refuseToggle").gameObject;
        if ( allowInvite )
        {                        
            UIToggle toggle = allowInvite.transform.GetComponent<UIToggle>();
            if ( toggle )
            {
                // The toggle represents refusing invites, so it is checked exactly when invites
                // are not allowed.
                toggle.value = !m_isAllowInvite;
            }

            // Bound to the button click rather than to the toggle's value, so each click flips
            // m_isAllowInvite once, whatever the toggle reports.
            EventDelegate.Add( allowInvite.GetComponent<UIButton>().onClick, OnInviteStateChanged );
        }

        Transform giveTeam = rootTransform.FindChild("Anchor/GiveTeam");
        if ( giveTeam != null )
        {
            m_giveTeamOptions = giveTeam.GetComponent<PopupList>();
            m_giveTeamOptions.changed += OnGiveTeamTo;
            m_giveTeamOptions.gameObject.SetActive( false );
        }

        Transform kikout = rootTransform.FindChild("Anchor/remove");        
        if ( kikout != null )
        {
            m_RemoveOptions = kikout.GetComponent<PopupList>();
            m_RemoveOptions.changed += OnRemoveMember;
            m_RemoveOptions.gameObject.SetActive( false );
        }

        Transform leaveTeam = rootTransform.FindChild("Anchor/leave");        
        if ( leaveTeam )
        {
            // Stays hidden until a full member rebuild in OnTeamMemberChanged finds that the
            // player is in a team.
            leaveTeam.gameObject.SetActive( false );
        }

        // The three tab buttons go to the throttled page handlers, not straight to the rebuild or
        // request methods.
        Transform friendPage = rootTransform.FindChild("Anchor/Toggle_friend");
        if ( friendPage != null )
        {
            EventDelegate.Add( friendPage.GetComponent<UIButton>().onClick, OnClickPageFriend );
        }

        friendPage = rootTransform.FindChild("Anchor/Toggle_player");
        if ( friendPage != null )
        {
            EventDelegate.Add( friendPage.GetComponent<UIButton>().onClick, OnClickPageNearby );
        }

        friendPage = rootTransform.FindChild("Anchor/Toggle_team");
        if ( friendPage != null )
        {
            EventDelegate.Add( friendPage.GetComponent<UIButton>().onClick, OnClickPageNearbyTeam );
        }
    }

    /// <summary>
    /// Removing each handler before adding it keeps one subscription per handler when Open is
    /// called on a panel that already exists, because removing a delegate that is not subscribed
    /// does nothing in C#.
    /// </summary>
    protected void OnOpened()
    {
        TeamManager.Instance.m_onNearbyPlayerChanged -= OnNearbyPlayerChanged;
        TeamManager.Instance.m_onTeamMemberChanged -= OnTeamMemberChanged;
        TeamManager.Instance.m_onNearbyTeamChanged -= OnNearbyTeamChanged;
        RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
        TeamManager.Instance.m_onNearbyPlayerChanged += OnNearbyPlayerChanged;
        TeamManager.Instance.m_onTeamMemberChanged += OnTeamMemberChanged;
        TeamManager.Instance.m_onNearbyTeamChanged += OnNearbyTeamChanged;
        RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;

        // Nearby players and nearby teams come back asynchronously through m_onNearbyPlayerChanged
        // and m_onNearbyTeamChanged, which are subscribed just above.
        TeamManager.Instance.Send_RequestNearbyPlayer();
        TeamManager.Instance.Send_RequestNearbyTeam();
        TeamManager.Instance.Send_RequestTeammateForce();

        // Runs before the timestamps are reset, so the friend list rebuilds only if more than 2
        // seconds have passed since the last friend refresh. On a first open that means since game
        // time 0: at Time.time 1.5 nothing is built.
        OnClickPageFriend();

        // Starting all three throttles now means a tab click within 2 seconds of opening is
        // ignored, because the lists were just requested.
        m_lastRequestFriendTime = Time.time;
        m_lastRequestNearbyTime = Time.time;
        m_lastRequestNrTeamTime = Time.time;

        // whoChanged 0 forces a full member rebuild from whatever team info is cached, which may
        // be null when the player has no team.
        OnTeamMemberChanged( TeamManager.Instance.m_teamInfo, 0 );
    }
    /// <summary>
    /// Shared by the close button, Close and the mail and chat options of OnMutualOption.
    /// </summary>
    protected void OnClosed()
    {
        Common.UIManager.Instance.CloseScene( this );
    }

    /// <summary>
    /// Each manager is checked for null before unsubscribing, so teardown still completes when an
    /// instance is already gone.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if( TeamManager.Instance != null )
        {
            TeamManager.Instance.m_onNearbyPlayerChanged -= OnNearbyPlayerChanged;
            TeamManager.Instance.m_onTeamMemberChanged -= OnTeamMemberChanged;
            TeamManager.Instance.m_onNearbyTeamChanged -= OnNearbyTeamChanged;
        }
        if( RoleHeadPicManager.Instance != null )
        {
            RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
        }
    }

    /// <summary>
    /// Popup callback. The selection index maps into m_members, and an index out of range, such as
    /// -1, is ignored.
    /// </summary>
    protected void OnGiveTeamTo( int idx, GameObject go )
    {
        if ( idx >= 0 && idx < m_members.Count )
        {
            ButtonInformation confirm = new ButtonInformation();
            ButtonInformation cancel = new ButtonInformation();
            confirm.buttonName = Locale.TextManager.Instance.GetTextConfirm();
            cancel.buttonName = Locale.TextManager.Instance.GetTextCancel();
            // Copied into a local so the confirm callback sends the id picked now, even if
            // m_members is rebuilt before the dialog is answered.
            ulong memberId = m_members[ idx ];

            confirm.buttonFunc = () =>
            {   
                TeamManager.Instance.Send_TeamOperate( TeamManager.TTeamOpType.ETeamOpType_AwardLeader, memberId );
            };
            // The member's display name is looked up in the live team info and filled into the
            // localized confirmation template.
            string errMsg = string.Format( Locale.TextManager.GetText_S( Locale.TextDef.team_Give_leader_Affirm ), TeamManager.Instance.m_teamInfo.GetMember(m_members[ idx ]).m_playerName );
            SinglePanelMgr.Instance.MessagePanel( MsgType.SystemMsg, errMsg, confirm, cancel );
        }
    }

    /// <summary>
    /// Popup callback for removal; it follows the same index rules and confirmation flow as
    /// OnGiveTeamTo.
    /// </summary>
    protected void OnRemoveMember( int idx, GameObject go )
    {
        if ( idx >= 0 && idx < m_members.Count )
        {
            ButtonInformation confirm = new ButtonInformation();
            ButtonInformation cancel = new ButtonInformation();
            confirm.buttonName = Locale.TextManager.Instance.GetTextConfirm();
            cancel.buttonName = Locale.TextManager.Instance.GetTextCancel();
            ulong memberId = m_members[ idx ];

            confirm.buttonFunc = () =>
            {   
                TeamManager.Instance.Send_TeamOperate( TeamManager.TTeamOpType.ETeamOpType_RemoveMember, memberId );
            };            
            string errMsg = string.Format( Locale.TextManager.GetText_S( Locale.TextDef.team_kick_Affirm ), TeamManager.Instance.m_teamInfo.GetMember(m_members[ idx ]).m_playerName );
            SinglePanelMgr.Instance.MessagePanel( MsgType.SystemMsg, errMsg, confirm, cancel );
        }
    }

    /// <summary>
    /// Rebuilds the nearby-player grid from a server reply. A null or empty list returns early
    /// without clearing, so the rows from the previous reply stay on screen.
    /// </summary>
    protected void OnNearbyPlayerChanged( GS2U_NearbyPlayer_Ack data)
    {
        if( Common.UIManager.Instance.FindUISceneByType<TeamPanel>() == null ||
            data == null || data.m_list == null || data.m_list.Count == 0)
        {
            return;
        }

        Transform allPlayerGrid = rootTransform.FindChild( "Anchor/nearbyplayerPanel/Grid" );
        if ( allPlayerGrid != null )
        {
            foreach ( Transform trans in allPlayerGrid )
            {
                // Unity destroys objects at the end of the frame, so the old rows are gone before
                // the next frame is drawn.
                GameObject.Destroy( trans.gameObject );
            }

            if ( data != null )
            {                
                // The row prefab is loaded once per rebuild. It is the same prefab the friend list
                // uses, so both lists share their layout and the invite button logic.
                GameObject item = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>( "UI/Panel/Team/friendList" );                
                for ( int i = 0; i < data.m_list.Count; ++i )
                {                    
                    AddNearbyFriendToList( allPlayerGrid, item, data.m_list[ i ] );
                }
            }

            UIGrid grid = allPlayerGrid.GetComponent<UIGrid>();
            if ( grid != null )
            {
                grid.repositionNow = true;                
            }
            
            // Expects the scroll view on the grid's parent and scrolls back to the top after the
            // rows change.
            UIScrollView scrollView = allPlayerGrid.parent.GetComponent<UIScrollView>();
            if ( scrollView != null )
            {
                scrollView.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Unlike the nearby-player handler, this clears the grid even when the reply is null or empty,
    /// so an empty reply leaves an empty list.
    /// </summary>
    protected void OnNearbyTeamChanged( GS2U_NearTeamInfo data)
    {
        if( Common.UIManager.Instance.FindUISceneByType<TeamPanel>() == null )
        {
            return;
        }
       
        Transform allTeamGrid = rootTransform.FindChild( "Anchor/nearbyTeamPanel/Grid" );
        if ( allTeamGrid != null )
        {
            foreach ( Transform trans in allTeamGrid )
            {
                GameObject.Destroy( trans.gameObject );
            }
            if(data != null && data.m_teamInfoList != null)
            {
                GameObject item = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>( "UI/Panel/Team/nearbyteamList" );                
                for ( int i = 0; i < data.m_teamInfoList.Count; i++ )
                {
                    AddNearbyTeamToList( allTeamGrid, item, data.m_teamInfoList[ i ] );
                }
            }

            UIGrid grid = allTeamGrid.GetComponent<UIGrid>();
            if ( grid != null )
            {
                grid.repositionNow = true;                
            }
            
            UIScrollView scrollView = allTeamGrid.parent.GetComponent<UIScrollView>();
            if ( scrollView != null )
            {
                scrollView.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Applies a downloaded head picture to every registered row for that player id. It is also
    /// called directly after each row is built, so a picture that is already available shows at
    /// once.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        // Drops entries whose row has been destroyed; Unity's overloaded equality makes a
        // destroyed Transform compare equal to null.
        m_teamList.RemoveAll( e => e.trans == null );
        if(m_teamList.Count > 0)
        {
            for(int i = 0;i < m_teamList.Count;i++)
            {
                // No break after a match: the same player can have rows in several lists, such as
                // friends and the team, and each one is updated.
                if(id == m_teamList[i].sendId)
                {
                    Texture2D headPic = RoleHeadPicManager.Instance.GetRoleHeadPic( m_teamList[i].sendId , true , true );
                    UITexture head = m_teamList[i].trans.FindChild("background/Texture").GetComponent<UITexture>();
                    GameObject headIcon = m_teamList[i].trans.FindChild("background/roleHead").gameObject;

                    // With a picture, the texture replaces the default head sprite; without one,
                    // the sprite is shown and the texture hidden.
                    if (headPic != null && head != null )
                    {
                        headIcon.SetActive(false);
                        head.gameObject.SetActive(true);
                        head.mainTexture = headPic;
                    }
                    else
                    {
                        headIcon.SetActive(true);
                        head.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// whoChanged 0 means rebuild every member row; any other value updates only that member's
    /// existing row in place. Rows are named by slot: the leader is "0" and the others "1", "2" and
    /// so on in list order. For members [A, L, B] with leader L, the rows are A "1", L "0" and B
    /// "2".
    /// </summary>
    protected void OnTeamMemberChanged( TeamManager.TeamInfo data, ulong whoChanged )
    {
        if( Common.UIManager.Instance.FindUISceneByType<TeamPanel>() == null )
        {
            return;
        }

        Transform grid = rootTransform.FindChild( "Anchor/Members/Grid" );
        if ( grid != null )
        {   
            if ( whoChanged == 0 )
            {
                //LeaveTeam btn
                Transform leaveTeam = rootTransform.FindChild("Anchor/leave");        
                if ( leaveTeam )
                {
                    // Leave is offered only while team info exists, which is whenever the player
                    // is in a team.
                    leaveTeam.gameObject.SetActive( data != null );                    

                    UIEventListener listener = UIEventListener.Get( leaveTeam.gameObject );
                    listener.onClick = OnLeaveTeamClick;
                    listener.parameter = data == null ? (ulong)0 : (ulong)data.m_leaderID;
                }

                foreach ( Transform trans in grid )
                {
                    UIWidget widget = trans.GetComponent<UIWidget>();

                    // Deactivating first hides the old row at once, because Destroy only takes
                    // effect at the end of the frame.
                    widget.gameObject.SetActive(false);
                    GameObject.Destroy( widget.gameObject );                    
                }

                GameObject item = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>( "UI/Panel/Team/teamList" );

                int index = 1;
                if ( data != null )
                {                    
                    for ( int i = 0; i < data.m_members.Count; i++ )
                    {
                        if(data.m_members[ i ] != null)
                        {
                            // Produces the slot numbering described above: the leader always gets
                            // 0, and non-leaders count up from 1, skipping null entries.
                            int idx = data.m_members[i].m_playerID == data.m_leaderID ? 0 : index++ ;
                            AddTeamMemberToList( grid, item, data.m_members[ i ], data.m_leaderID, idx );
                        }
                    }
                }                
            }
            else
            {
                Transform member = null;
                int index = 1;
                // Repeats the slot numbering of the full rebuild, so the changed member's row can
                // be found by its name.
                for ( int i = 0; i < data.m_members.Count; i++ )
                {
                    if ( data.m_members[ i ] != null )
                    {
                        int idx = data.m_members[ i ].m_playerID == data.m_leaderID ? 0 : index++;
                        if ( data.m_members[ i ].m_playerID == whoChanged )
                        {
                            member = grid.FindChild( idx.ToString() );
                        }
                    }
                }
                TeamManager.TeamMember member1 = data.GetMember( whoChanged );
                if ( member != null && member1 != null )
                {
                    SetupMember( member.gameObject, member1 , data.m_leaderID);
                }               
            }

            // Repositions at once instead of setting repositionNow, as the other grids do.
            UIGrid gridComp = grid.GetComponent<UIGrid>();
            if ( gridComp != null )
            {                
                gridComp.Reposition();
            }
            
        }

        // Runs whether or not the grid exists, so the popups follow team changes even without
        // member rows.
        AfterTeamMemberChanged();
    }

    /// <summary>
    /// Rebuilds the friend grid from FriendsManager's cached list. It is reached only through
    /// OnClickPageFriend, so it is throttled and sends no request of its own.
    /// </summary>
    protected void OnFriendListChanged()
    {
        if( Common.UIManager.Instance.FindUISceneByType<TeamPanel>() == null )
        {
            return;
        }

        Transform allFriendGrid = rootTransform.FindChild( "Anchor/friendPanel/Grid" );
        if ( allFriendGrid != null )
        {
            foreach ( Transform trans in allFriendGrid )
            {
                GameObject.Destroy( trans.gameObject );
            }

            if ( FriendsManager.Instance.friendListInfo != null && FriendsManager.Instance.friendListInfo.m_listInfo != null )
            {
                GameObject item = Res.ResManager.Instance.SyncLoadUIAsset<GameObject>( "UI/Panel/Team/friendList" );                
                for ( int i = 0; i < FriendsManager.Instance.friendListInfo.m_listInfo.Count; ++i )
                {
                    // A row is built only for entries whose m_base.m_code is positive.
                    if ( FriendsManager.Instance.friendListInfo.m_listInfo[ i ].m_base.m_code > 0 )
                    {
                        AddFriendToList( allFriendGrid, item, FriendsManager.Instance.friendListInfo.m_listInfo[ i ] );
                    }
                }
            }

            
            UIGrid grid = allFriendGrid.GetComponent<UIGrid>();
            if ( grid != null )
            {
                grid.repositionNow = true;                
            }
            
            UIScrollView scrollView = allFriendGrid.parent.GetComponent<UIScrollView>();
            if ( scrollView != null )
            {
                scrollView.ResetPosition();
            }
        }   
    }

    /// <summary>
    /// The local flag is flipped before sending, so the flag and what was sent stay in step as long
    /// as every click reaches this method.
    /// </summary>
    protected void OnInviteStateChanged()
    {
        m_isAllowInvite = !m_isAllowInvite;
        TeamManager.Instance.Send_ChangeInviteState( m_isAllowInvite);
    }

    /// <summary>
    /// Builds one friend row: parents it under the grid, resets its local transform for the grid
    /// layout, copies the grid's layer, fills labels and the head icon, and registers the row for
    /// head picture updates.
    /// </summary>
    private void AddFriendToList( Transform parent, GameObject prefab, Network.Messages.Friend2InfoFormal info )
    {
        GameObject item = GameObject.Instantiate( prefab ) as GameObject;
        if ( info != null && item != null  )
        {
            item.transform.parent = parent;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.layer = parent.gameObject.layer;

            Friend2InfoSimple simpleInfo = info.m_base.m_simple;
            // The row name must be the numeric player id, because OnUpdate's SetState parses it
            // back with Convert.ToUInt64.
            item.name = simpleInfo.m_id.ToString();

            //Invite friend
            Transform inviteBtn = item.transform.FindChild("Button");            
            // Current teammates get no invite button. For everyone else, the click handler
            // receives the id as a boxed ulong, which OnInviteFriend unboxes.
            if( !TeamManager.Instance.IsTeamMatePlayerID( info.m_base.m_simple.m_id))
            {                
                UIEventListener listener = UIEventListener.Get( inviteBtn.gameObject );
                listener.onClick = OnInviteFriend;
                listener.parameter = (ulong)simpleInfo.m_id;
            }
            else
            {
                inviteBtn.gameObject.SetActive( false );
            }
            

            //roleHead
            UISprite sprite = item.transform.FindChild( "background/roleHead" ).GetComponent<UISprite>();
            if ( sprite )
            {
                PlayerCareer.SetHeadIcon( simpleInfo.m_race, simpleInfo.m_sex, (int)simpleInfo.m_career, simpleInfo.m_head, sprite );
            }

            //name
            UILabel name = item.transform.FindChild( "name" ).GetComponent<UILabel>();
            if ( name )
            {
                name.text = simpleInfo.m_name;
            }

            //level
            UILabel level = item.transform.FindChild( "level" ).GetComponent<UILabel>();
            if ( level )
            {                
                // The level text is the localized prefix, a dot and the number: prefix P with
                // level 35 gives "P.35".
                level.text = Locale.TextManager.GetText_S(Locale.TextDef.A_11) + "." + simpleInfo.m_level.ToString();
            }

            //career
            UILabel career = item.transform.FindChild( "career" ).GetComponent<UILabel>();
            if ( career )
            {
                career.text = PlayerCareer.GetCareerName( (int)simpleInfo.m_career ); ;
            }

            NewFriendChatPanel.ChatInfoTrans chatInfo = new NewFriendChatPanel.ChatInfoTrans(simpleInfo.m_id,item.transform);

            if (!m_teamList.Contains( chatInfo))
            {
                m_teamList.Add( chatInfo );
            }

            // Uses a cached head picture immediately if one exists; later downloads reach this row
            // through the event.
            OnPicDownloadHandler( simpleInfo.m_id );
        }
    }

    /// <summary>
    /// Builds one nearby-team row. It is named after the leader rather than an id, and that is safe
    /// because OnUpdate never visits this grid.
    /// </summary>
    private void AddNearbyTeamToList( Transform parent, GameObject prefab, NearTeamInfo info )
    {
        GameObject item = GameObject.Instantiate( prefab ) as GameObject;
        if ( info != null && item != null  )
        {
            item.transform.parent = parent;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.layer = parent.gameObject.layer;
            item.name = info.m_leaderName;

            //apply    
            Transform inviteBtn = item.transform.FindChild("Button");        
            UIEventListener listener = UIEventListener.Get( inviteBtn.gameObject );
            listener.onClick = OnApplyInTeam;
            // OnApplyInTeam unboxes this value as Int64, and unboxing succeeds only when the boxed
            // value is exactly that type.
            listener.parameter = info.m_teamID;
            

            //roleHead
            UISprite sprite = item.transform.FindChild( "background/roleHead" ).GetComponent<UISprite>();
            if ( sprite )
            {
                PlayerCareer.SetHeadIcon( info.m_race, info.m_sex, (int)info.m_career, info.m_head, sprite );
            }

            //name
            UILabel name = item.transform.FindChild( "name" ).GetComponent<UILabel>();
            if ( name )
            {
                name.text = info.m_leaderName;
            }

            //level
            UILabel level = item.transform.FindChild( "level" ).GetComponent<UILabel>();
            if ( level )
            {                
                level.text = Locale.TextManager.GetText_S(Locale.TextDef.A_11) + "." + info.m_leaderLevel.ToString();
            }
            
            UILabel teamNum = item.transform.FindChild( "teamNum" ).GetComponent<UILabel>();
            if ( teamNum )
            {                
                teamNum.text = info.m_numberOfTeam.ToString();
            }

            // The head picture comes from the team leader, so the row is registered under the
            // leader's id.
            NewFriendChatPanel.ChatInfoTrans chatInfo = new NewFriendChatPanel.ChatInfoTrans(info.m_leaderID,item.transform);

            if (!m_teamList.Contains( chatInfo))
            {
                m_teamList.Add( chatInfo );
            }

            OnPicDownloadHandler( info.m_leaderID );
        }
    }

    /// <summary>
    /// Builds a nearby-player row in the same shape as a friend row, including the id naming that
    /// SetState depends on. The teammate test here uses IsTeamMate rather than IsTeamMatePlayerID.
    /// </summary>
    private void AddNearbyFriendToList( Transform parent, GameObject prefab, NotTeamMemberInfo info)
    {
        GameObject item = GameObject.Instantiate( prefab ) as GameObject;
        if ( info != null && item != null  )
        {
            item.transform.parent = parent;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.layer = parent.gameObject.layer;
            item.name = info.m_id.ToString();

            //Invite friend
            Transform inviteBtn = item.transform.FindChild("Button");            
            if( !TeamManager.Instance.IsTeamMate(info.m_id))
            {                
                UIEventListener listener = UIEventListener.Get( inviteBtn.gameObject );
                listener.onClick = OnInviteFriend;
                listener.parameter = (ulong)info.m_id;
            }
            else
            {
                inviteBtn.gameObject.SetActive( false );
            }
            

            //roleHead
            UISprite sprite = item.transform.FindChild( "background/roleHead" ).GetComponent<UISprite>();
            if ( sprite )
            {
                PlayerCareer.SetHeadIcon( info.m_race, info.m_sex, (int)info.m_career, info.m_head, sprite );
            }

            //name
            UILabel name = item.transform.FindChild( "name" ).GetComponent<UILabel>();
            if ( name )
            {
                name.text = info.m_name;
            }

            //level
            UILabel level = item.transform.FindChild( "level" ).GetComponent<UILabel>();
            if ( level )
            {                
                level.text = Locale.TextManager.GetText_S(Locale.TextDef.A_11) + "." + info.m_level.ToString();
            }

            //career
            UILabel career = item.transform.FindChild( "career" ).GetComponent<UILabel>();
            if ( career )
            {
                career.text = PlayerCareer.GetCareerName( (int)info.m_career ); ;
            }

            NewFriendChatPanel.ChatInfoTrans chatInfo = new NewFriendChatPanel.ChatInfoTrans(info.m_id,item.transform);

            if (!m_teamList.Contains( chatInfo))
            {
                m_teamList.Add( chatInfo );
            }

            OnPicDownloadHandler( info.m_id );
        }
    }

    /// <summary>
    /// Creates a member row named by its slot index, so the partial update in OnTeamMemberChanged
    /// can find it with FindChild, and then fills it through SetupMember.
    /// </summary>
    private GameObject AddTeamMemberToList( Transform parent, GameObject prefab, TeamManager.TeamMember info, ulong leaderID, int idx )
    {
        GameObject item = GameObject.Instantiate( prefab ) as GameObject;
        if ( item != null  )
        {
            item.transform.parent = parent;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.layer = parent.gameObject.layer;
            item.name = idx.ToString();

            SetupMember( item, info, leaderID );
        }

        return item;
    }

    /// <summary>
    /// Fills a member row. With a null info, the labels and head come from the local player's
    /// stored properties instead.
    /// </summary>
    private void SetupMember( GameObject item, TeamManager.TeamMember info, ulong leaderID )
    {       
        if(item == null)
        {
            return;
        }

        // Role properties for the local player, read from persistent data; they provide the local
        // id and the fallback values when info is null.
        PelnoTra.RolePropertyComponent prop = PelnoTra.LPersistentData.props;

        bool isLpLeader = true;
        bool isMemLeader = false;
        // Live force value from the active scene's local player, copied into the local player's
        // own row.
        ulong localForce = WorldState.activeScene.GetLocalPlayer().GetForce( true );

        //info
        if ( info != null )
        {
            ulong localID = prop.GetBaseProp<ulong>( RolebaseAttribute.RoleID );
            // Leadership is decided by comparing ids with leaderID as passed in, not with
            // TeamManager's state.
            isLpLeader = (localID == leaderID);
            isMemLeader = (info.m_playerID == leaderID);

            if ( info.m_playerID == localID )
            {
                // Overwrites the stored force of the local player's own entry, so their row shows
                // the same value as the fallback text below.
                info.m_force = localForce;
            }
        }

        //Give team
        Transform giveTeam = item.transform.FindChild("giveTeam");
        if ( giveTeam )
        {   
            // The condition reduces to: no info, local player not leader, or this row is the
            // leader. For example, leader L looking at member B's row keeps the button and binds
            // B's id to it.
            if ( info == null || !isLpLeader || (isLpLeader && isMemLeader) )
            {
                giveTeam.gameObject.SetActive( false );
            }
            else
            {                
                UIEventListener listener = UIEventListener.Get( giveTeam.gameObject );
                listener.onClick = OnGiveLeader;
                listener.parameter = info.m_playerID;
            }
        }
        
        //remove/kick out
        Transform remove = item.transform.FindChild("remove");                
        if ( remove )
        {
            // Same rule as giving leadership: only the leader sees remove buttons, and never on
            // their own row.
            if ( info == null || !isLpLeader || (isLpLeader && isMemLeader) )
            {
                remove.gameObject.SetActive( false );
            }
            else
            {                
                UIEventListener listener = UIEventListener.Get( remove.gameObject );
                listener.onClick = OnRemoveMember;
                listener.parameter = info.m_playerID;
            }
        }

        //name 
        UILabel name = item.transform.FindChild("name").GetComponent<UILabel>();
        if ( name )
        {
            name.text = info == null ? prop.GetBaseProp<string>( RolebaseAttribute.Name ) : info.m_playerName;
        }

        //level
        UILabel level = item.transform.FindChild("level").GetComponent<UILabel>();
        if ( level )
        {
            level.text = Locale.TextManager.GetText_S(Locale.TextDef.A_11) + "." + (info == null ? prop.GetBaseProp<Int32>( RolebaseAttribute.Level ).ToString() : info.m_level.ToString());
        }

        bool isLeader = isMemLeader;
        
        //team
        UISprite team = item.transform.FindChild("team").GetComponent<UISprite>();
        if ( team != null )
        {   
            team.spriteName = isLeader ? "Sign_TeamLeader" : "Sign_TeamMember";
        } 

        Int32 race = info == null ? prop.GetBaseProp<Int32>( RolebaseAttribute.Race ) : info.m_race;
        Int32 sex = info == null ? prop.GetBaseProp<Int32>( RolebaseAttribute.Sex ) : info.m_sex;
        Int32 career = info == null ? prop.GetBaseProp<Int32>( RolebaseAttribute.Career ) : info.m_career;
        Int32 head = info == null ? prop.GetBaseProp<Int32>( RolebaseAttribute.BaseHeadID ) : info.m_head;

        //roleHead
        UISprite sprite = item.transform.FindChild( "background/roleHead" ).GetComponent<UISprite>();
        if ( sprite )
        {
            PlayerCareer.SetHeadIcon( race, sex, career, head, sprite );
            // Offline members are tinted grey; the fallback self row counts as online.
            sprite.color = ( info == null || info.m_isOnline ) ? Color.white : Color.gray;
        }

        UILabel force = item.transform.FindChild("Force").GetComponent<UILabel>();
        if ( force )
        {   
            force.text = info == null ? localForce.ToString() : info.m_force.ToString();
        }

        //click event            
        if ( info != null )
        {
            UISprite member = item.transform.GetComponent<UISprite>();

            // NGUI delivers clicks only to objects with a collider. AddMissingComponent reuses a
            // collider that is already there, so partial updates do not stack colliders, and the
            // size follows the row sprite.
            BoxCollider boxCollider = NGUITools.AddMissingComponent<BoxCollider>(item);
            boxCollider.size = new Vector3(member.width, member.height );

            UIEventListener listener = UIEventListener.Get( item );
            listener.parameter = info.m_playerID;
            listener.onClick = OnClickMember;
            
        }

        // Registers the row under the member's id so head picture downloads reach it.
        NewFriendChatPanel.ChatInfoTrans chatInfo = new NewFriendChatPanel.ChatInfoTrans(info.m_playerID,item.transform);

        if (!m_teamList.Contains( chatInfo))
        {
            m_teamList.Add( chatInfo );
        }

        OnPicDownloadHandler( info.m_playerID );
    }

    /// <summary>
    /// Opens the interaction menu for a clicked member row, using the player id stored in the row's
    /// listener.
    /// </summary>
    private void OnClickMember( GameObject go )
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if ( listener && TeamManager.Instance.m_teamInfo != null)
        {
            ulong ownerID = (ulong)listener.parameter;
            bool isFriend = FriendsManager.Instance.GetFriendInfo( ownerID ) != null;
            TeamManager.TeamMember info = TeamManager.Instance.m_teamInfo.GetMember( ownerID );
            if ( info != null )
            {
                m_optEx.Clear();
                bool isLpLeader = TeamManager.Instance.isLpLeader();
                // The extra "give leader" label is added only when the local player leads and the
                // target is someone else.
                if ( isLpLeader && ownerID != TeamManager.Instance.m_teamInfo.m_leaderID )
                {                    
                    m_optEx.Add( Locale.TextManager.GetText_S( Locale.TextDef.team_give_leader ) );
                }

                // AddFriend is set only for players who are not already friends; mail, chat, check
                // info and the extra slot are always set.
                uint opt = (uint)( isFriend ? 0 : (uint)MutualPanel.TOption.AddFriend );
                opt |= (uint)MutualPanel.TOption.SendMail;
                opt |= (uint)MutualPanel.TOption.Chat;
                opt |= (uint)MutualPanel.TOption.CheckInfo;
                // The conversion is unchecked, so an Ex value outside uint's range wraps instead
                // of failing to compile.
                opt |= unchecked((uint)MutualPanel.TOption.Ex);
                MutualPanel panel = MutualPanel.Open( info.m_playerName, ownerID, info.m_code, opt, go, m_optEx );
                panel.onOption = OnMutualOption;
            }    
        }
    }

    /// <summary>
    /// Returns true only for the extra option, which hands over leadership with no confirmation
    /// dialog. Mail and chat close this panel before their screens take over.
    /// </summary>
    private bool OnMutualOption(MutualPanel.TOption opt, UInt64 id, UInt64 code, string name,Int32 ex)
    {
        if(opt == MutualPanel.TOption.Ex)
        {
            TeamManager.Instance.Send_TeamOperate( TeamManager.TTeamOpType.ETeamOpType_AwardLeader, id );
            return true;
        }
        else if ( opt == MutualPanel.TOption.SendMail ||
            opt == MutualPanel.TOption.Chat)
        {
            OnClosed();
        }

        return false;
    }
    #region Event Handle
    /// <summary>
    /// Throttles the page refresh to one every 2 seconds: with the last refresh at 10.0, a click at
    /// 11.5 is ignored, while one at 12.1 rebuilds and stores 12.1.
    /// </summary>
    private void OnClickPageFriend()
    {
        if ( ( Time.time - m_lastRequestFriendTime ) > 2.0f )
        {
            m_lastRequestFriendTime = Time.time;
            OnFriendListChanged();
        }
    }

    /// <summary>
    /// Throttled like the friend page, but it sends a request; the grid is rebuilt when the reply
    /// arrives.
    /// </summary>
    private void OnClickPageNearby()
    {
        if ( ( Time.time - m_lastRequestNearbyTime ) > 2.0f )
        {
            m_lastRequestNearbyTime = Time.time;
            TeamManager.Instance.Send_RequestNearbyPlayer();
        }
    }

    private void OnClickPageNearbyTeam()
    {
        if ( ( Time.time - m_lastRequestNrTeamTime ) > 2.0f )
        {
            m_lastRequestNrTeamTime = Time.time;
            TeamManager.Instance.Send_RequestNearbyTeam();
        }
    }
    /// <summary>
    /// Sends an invite for the player id stored as a ulong on the clicked button.
    /// </summary>
    private void OnInviteFriend( GameObject go )
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if ( listener )
        {
            UInt64 playerID = (UInt64)listener.parameter;
            TeamManager.Instance.Send_TeamOperate( TeamManager.TTeamOpType.ETeamOpType_Invite, playerID );
        }
    }

    /// <summary>
    /// Sends a join application using the team id stored on the nearby-team row's button.
    /// </summary>
    private void OnApplyInTeam( GameObject go )
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if ( listener )
        {
            Int64 playerID = (Int64)listener.parameter;
            TeamManager.Instance.Send_TeamOperate( TeamManager.TTeamOpType.ETeamOpType_ApplyIn, (UInt64)playerID );
        }
    }

    /// <summary>
    /// Per-row version of OnGiveTeamTo: the id comes from the button's listener, and leadership is
    /// sent only after the dialog is confirmed.
    /// </summary>
    private void OnGiveLeader( GameObject go )
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if ( listener )
        {                       
            ButtonInformation confirm = new ButtonInformation();
            ButtonInformation cancel = new ButtonInformation();
            confirm.buttonName = Locale.TextManager.Instance.GetTextConfirm();
            cancel.buttonName = Locale.TextManager.Instance.GetTextCancel();
            UInt64 var = (UInt64)listener.parameter;

            confirm.buttonFunc = () =>
            {   
                TeamManager.Instance.Send_TeamOperate( TeamManager.TTeamOpType.ETeamOpType_AwardLeader, var );
            };
            string errMsg = string.Format( Locale.TextManager.GetText_S( Locale.TextDef.team_Give_leader_Affirm ), TeamManager.Instance.m_teamInfo.GetMember(var).m_playerName );
            SinglePanelMgr.Instance.MessagePanel( MsgType.SystemMsg, errMsg, confirm, cancel );
        }
    }

    /// <summary>
    /// Per-row removal: the member id comes from the button's listener, and the removal is sent
    /// only on confirmation.
    /// </summary>
    private void OnRemoveMember( GameObject go )
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if ( listener )
        {
            ButtonInformation confirm = new ButtonInformation();
            ButtonInformation cancel = new ButtonInformation();
            confirm.buttonName = Locale.TextManager.Instance.GetTextConfirm();
            cancel.buttonName = Locale.TextManager.Instance.GetTextCancel();
            UInt64 var = (UInt64)listener.parameter;

            confirm.buttonFunc = () =>
            {   
                TeamManager.Instance.Send_TeamOperate( TeamManager.TTeamOpType.ETeamOpType_RemoveMember, var );
            };
            
            string errMsg = string.Format( Locale.TextManager.GetText_S( Locale.TextDef.team_kick_Affirm ), TeamManager.Instance.m_teamInfo.GetMember(var).m_playerName );
            SinglePanelMgr.Instance.MessagePanel( MsgType.SystemMsg, errMsg, confirm, cancel );
        }
    }

    /// <summary>
    /// Asks for confirmation before sending the leave request.
    /// </summary>
    private void OnLeaveTeamClick( GameObject go )
    {
        if ( go.GetComponent<UIEventListener>() )
        {
            ButtonInformation confirm = new ButtonInformation();
            ButtonInformation cancel = new ButtonInformation();
            confirm.buttonName = Locale.TextManager.Instance.GetTextConfirm();
            cancel.buttonName = Locale.TextManager.Instance.GetTextCancel();            

            confirm.buttonFunc = () =>
            {   
                TeamManager.Instance.Send_LeaveAwayTeam();
            };
            string errMsg = string.Format( Locale.TextManager.GetText_S( Locale.TextDef.team_Leave_team_Affirm ) );
            SinglePanelMgr.Instance.MessagePanel( MsgType.SystemMsg, errMsg, confirm, cancel );
        }
    }
    #endregion
    /// <summary>
    /// Rebuilds m_members and both popups only when the set of non-leader ids has changed. When the
    /// player is not in a team, or is not the leader, the new set is empty, so any earlier entries
    /// are cleared.
    /// </summary>
    private void AfterTeamMemberChanged()
    {
        bool isLpLead = false;
        bool changed = false;

        List<string> names = new List<string>();
        List<UInt64> ids = new List<UInt64>();

        if ( TeamManager.Instance.isInTeam() )
        {
            TeamManager.TeamInfo data = TeamManager.Instance.m_teamInfo;
            // The local id here comes from the active scene's local player, while SetupMember
            // reads it from persistent data.
            UInt64 localID = WorldState.activeScene.GetLocalPlayer().props.GetBaseProp<UInt64>( RolebaseAttribute.RoleID );
            UInt64 leaderID = data.m_leaderID;
            isLpLead = localID == data.m_leaderID;

            if ( isLpLead )
            {
                for ( int i = 0; i < data.m_members.Count; i++ )
                {
                    if ( data.m_members[ i ].m_playerID != leaderID )
                    {
                        names.Add( data.m_members[ i ].m_playerName );
                        ids.Add( data.m_members[ i ].m_playerID );
                    }
                }
            }
        }

        // Set comparison: a different count, or an id missing from either side, counts as a
        // change. For m_members [B, C] and new ids [B, D], the counts match, but C is not in the
        // new ids, so the lists are rebuilt.
        changed = m_members.Count != ids.Count;

        if ( !changed )
        {
            for ( int i = 0; i < m_members.Count; i++ )
            {
                if ( ( changed = !ids.Contains( m_members[ i ] ) ) )
                {
                    break;
                }
            }
        }

        if ( !changed )
        {
            for ( int i = 0; i < ids.Count; i++ )
            {
                if ( changed = !m_members.Contains( ids[ i ] ) )
                {
                    break;
                }
            }
        }

        if ( changed )
        {
            // Names and ids were appended together, so after this copy popup option i and
            // m_members[i] refer to the same player.
            m_members.Clear();

            for ( int i = 0; i < ids.Count; i++ )
            {
                m_members.Add( ids[ i ] );
            }

            // Remove options are shown only while the local player leads and at least one other
            // member exists.
            if ( m_RemoveOptions != null )
                m_RemoveOptions.gameObject.SetActive( isLpLead && m_members.Count > 0);
                
            if ( isLpLead && m_RemoveOptions != null )
                m_RemoveOptions.SetOptions( names, PopupList.Expanding.Up );
            

            // The give-leader popup stays hidden here, but its options are still refreshed for a
            // leader.
            if ( m_giveTeamOptions != null )
                m_giveTeamOptions.gameObject.SetActive( false );
            
            if ( isLpLead && m_giveTeamOptions != null )
                m_giveTeamOptions.SetOptions( names, PopupList.Expanding.Up );
        }
    }

    /// <summary>
    /// Enables or greys a row's invite button according to TeamManager.IsInviteAble. The row name
    /// must parse as an unsigned number; Convert.ToUInt64 throws on any other name.
    /// </summary>
    private void SetState( Transform item)
    {
        if ( item )
        {
            bool state = TeamManager.Instance.IsInviteAble( Convert.ToUInt64( item.name ) );
            
            Transform inviteBtn = item.FindChild("Button");        
            if ( inviteBtn != null )
            {
                inviteBtn.GetComponent<UIButton>().enabled = state;
            }

            Transform backgroundGO = inviteBtn.FindChild("Background");
            UISprite background = backgroundGO == null ? null : backgroundGO.GetComponent<UISprite>();
            if(background != null)
            {
                background.color = state ? Color.white : Color.gray; 
            }
            
            Transform flagGO = inviteBtn.FindChild("Flag");
            UISprite flag = flagGO == null ? null : flagGO.GetComponent<UISprite>();
            if(flag != null)
            {
                flag.color = state ? Color.white : Color.gray; 
            }

            Transform labelGO = inviteBtn.FindChild("Label");
            UISprite label = labelGO == null ? null : labelGO.GetComponent<UISprite>();
            if(label != null)
            {
                label.color = state ? Color.white : Color.gray; 
            }
        }
    }

    /// <summary>
    /// Registry that links player ids to row transforms for head picture updates. Entries are added
    /// by the row builders and pruned in OnPicDownloadHandler once their rows are destroyed.
    /// </summary>
    private List<NewFriendChatPanel.ChatInfoTrans> m_teamList = new List<NewFriendChatPanel.ChatInfoTrans>();
    /// <summary>
    /// Runs every frame, so invite availability changes show on the friend and nearby-player rows
    /// without a rebuild. The nearby-team and member grids are not visited.
    /// </summary>
    public override void OnUpdate()
    {
        Transform allFriendGrid = rootTransform.FindChild( "Anchor/friendPanel/Grid" );
        for(int i = 0;i < allFriendGrid.childCount;i++)
        {
            SetState(allFriendGrid.GetChild(i));
        }

        Transform nearbyGrid = rootTransform.FindChild( "Anchor/nearbyplayerPanel/Grid" );
        for(int i = 0;i < nearbyGrid.childCount;i++)
        {
            SetState(nearbyGrid.GetChild(i));
        }
    }
}
