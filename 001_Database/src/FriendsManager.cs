/*
 * Keeps the client's social state for the local player: formal, temporary, blocked, applicant and
 * cross-server friend lists, recommendation and push lists, cached chat and voice messages, the
 * identity card, gift and charm history, and nearby players found by location. Outgoing actions
 * build a request and send it through Networker.Instance. Server replies reach the OnNetMessage
 * overloads bound in RegistMsg, which cache the payload in public fields and then hand it to
 * whichever panel UIManager finds open, to red-point flags, or to the delegate fields that other
 * code subscribes to. Initialize has to run before any reply is handled, because it creates the
 * message registration that Uninitialize later disposes. Update takes elapsed seconds and drives
 * the apply cooldowns, the push-friend check and the periodic position report. ClearData empties
 * cached lists and paging state but leaves the message registration alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using Network.Messages;
using JsonFx.Json;
using JsonFx;
using Friends;
using HUDSys;
using PelroTo;
using Common;
using Game;
using static Game.SigDef;
using Daily;
/// <summary>
/// Several handlers write flags such as HaveApply and HaveMessage through
/// Singleton&lt;FriendsManager&gt;.Instance instead of through this, and RequestAllFriend reads
/// friendListInfo the same way.
/// </summary>
public class FriendsManager : Singleton<FriendsManager>
{
    #region structs

    /// <summary>
    /// Pairs an entry with an integer sort key; sortNearby orders these by that key, smallest
    /// first.
    /// </summary>
    public class FriendInfoBaseWithSort
    {
        public int sort;
    }
    #endregion

    #region manager fields
    /// <summary>
    /// Keyed by role id. Uninitialize clears this dictionary and sets it back to null.
    /// </summary>
    protected Dictionary<UInt64, FriendInfoBaseWithSort> m_nearbyDict = null;
    public delegate void Delegate_AddSomeone(UInt64 id, TFriendType type);
    /// <summary>
    /// Initialize and Uninitialize both reset this and the other four m_on* delegates to null,
    /// which drops every subscriber that was attached before.
    /// </summary>
    public Delegate_AddSomeone m_onAddSomeone = null;
    public delegate void Delegate_DelSomeone(UInt64 id, TFriendType type);
    public Delegate_DelSomeone m_onDelSomeone = null;

    public delegate void Delegate_OnNearbyChanged();
    public Delegate_OnNearbyChanged m_onNearbyChanged = null;
    public delegate void Delegate_APChanged();
    public Delegate_APChanged m_onAPChanged = null;
    public delegate void Delegate_LvChanged();
    public Delegate_LvChanged m_onLvChanged = null;

    public delegate void UpdateAllFriendList(List<Friend2InfoSimple> list);
    /// <summary>
    /// The simple-list handler calls this with allFriends after a type 0 page, or with null when
    /// the reply or its list is null; the other list types do not call it.
    /// </summary>
    public UpdateAllFriendList onUpdateFriendList = null;

    public delegate void UpdateChat(GS2U_Friend2FormalChat_Ack msg, bool showTime = false, bool showMonth = false);
    /// <summary>
    /// The chat handler computes the two flags with CompareTime before the message is added to
    /// cashAllChats, then passes them here.
    /// </summary>
    public UpdateChat onUpdateChat = null;

    public delegate void UpdateCurrentChatLike(ulong id, uint like);
    /// <summary>
    /// Raised by the like acknowledgement with the liked role id and its new like count, after the
    /// cached lists and the stored label are updated.
    /// </summary>
    public UpdateCurrentChatLike onUpdateCurrentChatLike = null;

    public delegate void UpdateCurrentChatCharm(ulong giveid, ulong takeid, uint changeValue, uint newValue);
    /// <summary>
    /// Raised on every charm sync with giver id, receiver id, the change and the new total.
    /// </summary>
    public UpdateCurrentChatCharm onUpdateCurrentChatCharm = null;

    public delegate void UpdateGift(GS2U_Gift_Ack msg);
    /// <summary>
    /// Raised at the end of the gift acknowledgement, after the gift has been merged into
    /// m_gifthistory.
    /// </summary>
    public UpdateGift OnUpdateGift = null;

    public delegate void UpdateCloseness(Network.Messages.Friend2InfoFormal info);
    /// <summary>
    /// Receives the cached formal entry whose closeness changed, or null when that id is not in the
    /// cached friend page.
    /// </summary>
    public UpdateCloseness onUpdateCurrentChatCloseness = null;

    public delegate void CreatChat();
    /// <summary>
    /// Stored by RequestTmpFriendList on every call, including when the argument is null, and reset
    /// to null by ClearData.
    /// </summary>
    public CreatChat onCreatChat = null;

    public delegate void UpdateDownLoadPic(byte[] msg, int index);

    public delegate void UpdateDownLoadPicFaild(int index);

    public delegate void IDCardInfoChanged(Network.Messages.BaseMessage msg);
    /// <summary>
    /// Raised by the identity handlers, with the message that caused the change as its argument.
    /// </summary>
    public IDCardInfoChanged OnIDCardInfoChanged = null;

    //查看他人时  目标玩家基础信息
    public Network.Messages.Friend2InfoBase strangerInfo;
    #endregion

    #region fields
    /// <summary>
    /// Guards Initialize and Uninitialize so that a second call to either one does nothing until
    /// the other has run.
    /// </summary>
    private bool m_isInit = false;
    private NetMessageReg m_msgReg = null;
    #endregion

    /// <summary>
    /// Set to true when a chat or voice message from someone else arrives while NewFriendsPanel is
    /// closed; ClearData resets it.
    /// </summary>
    public bool redPointFlag = false;
    /// <summary>
    /// Per-role apply cooldowns in whole seconds. AddApplyedFriend keeps ids unique, and Update
    /// lowers every positive time by one per accumulated second until it reaches 0.
    /// </summary>
    public List<ApplyedFriend> recommendTimeListInfo = new List<ApplyedFriend>();

    #region proprety
    /// <summary>
    /// Set by incoming chat while the friends panel is closed, and recomputed from the isRead flags
    /// in cashAllChats by GetNewMsg.
    /// </summary>
    public bool HaveMessage = false;//保留消息红点
    /// <summary>
    /// Overwritten by both the local applicant list and the cross-server apply handlers, so it
    /// reflects whichever of them ran last.
    /// </summary>
    public bool HaveApply = false;//保留申请上条红点


    /// <summary>
    /// While None, the formal, temporary and black list handlers treat a reply as a fresh list:
    /// they reset both page markers and call the panel's Init method; any other value makes them
    /// call the panel's Update method instead.
    /// </summary>
    public FriendUpdateType updateType = FriendUpdateType.None;

    /// <summary>
    /// When updateType is None, the formal-list handler sets both this and friendBottomPage to the
    /// page of the reply; it does not touch the Y positions.
    /// </summary>
    public int friendTopPage = 0;
    public int friendBottomPage = 0;
    public float friendTopPosY = 0;
    public float friendBottomPosY = 0;

    /// <summary>
    /// Same rule as the formal page markers, applied by the temporary-list handler.
    /// </summary>
    public int tmpFriendTopPage = 0;
    public int tmpFriendBottomPage = 0;
    public float tmpFriendTopPosY = 0;
    public float tmpFriendBottomPosY = 0;

    /// <summary>
    /// Same rule again, applied by the black-list handler.
    /// </summary>
    public int blackFriendTopPage = 0;
    public int blackFriendBottomPage = 0;
    public float blackFriendTopPosY = 0;
    public float blackFriendBottomPosY = 0;

    public int ShowPlayesPerPage;
    public int tmpShowPlayesPerPage;
    public int blackShowPlayesPerPage;


    /// <summary>
    /// Replaced by any identity reply whose id matches the local role id; the edit handlers then
    /// patch single fields in place.
    /// </summary>
    public Network.Messages.GS2U_Identity_Ack playerCardInfo;//自己的名片
    public Network.Messages.GS2U_Identity_Ack lookedPlayerCardInfo;//看的玩家
    /// <summary>
    /// Written by the want-chat reply: formal friend for relation 0, server type for 5, temporary
    /// for 1, 3 and 4.
    /// </summary>
    public TFriendType lastTFriendType;

    /// <summary>
    /// Holds the last formal-list reply, or a list the want-chat handler builds from its own reply;
    /// the lookups below search only the entries held here.
    /// </summary>
    public Network.Messages.GS2U_Friend2FormalReset_Sync friendListInfo;
    public Network.Messages.GS2U_Friend2TempReset_Sync tempFriendListInfo;
    public Network.Messages.GS2U_Friend2BlackReset_Sync blackFriendListInfo;
    /// <summary>
    /// Shared between recommendation replies (non-push) and search results, whichever arrived last.
    /// </summary>
    public List<Network.Messages.Friend2InfoBase> recommendListInfo;
    /// <summary>
    /// Filled only by recommendation replies that have m_isPush set; GetPushFriendState reports
    /// whether it holds any entries.
    /// </summary>
    public List<Network.Messages.Friend2InfoBase> pushListInfo;
    public Network.Messages.GS2U_Friend2ApplicantReset_Sync applyListInfo;
    #endregion
            


    #region Voice & photo
    public const string StrFlag = "_UploadPhoto_";
    #endregion
    #region ALL chat
    /// <summary>
    /// Chat cache keyed by the decimal text of one id followed directly by the other. Example:
    /// sender 12 and receiver 345 give "12345", and the reverse key is "34512". Handlers try the
    /// sender-first key, then the reverse, and create a sender-first entry only when neither
    /// exists, so one conversation stays under the key that was created first.
    /// </summary>
    public Dictionary<String, NewChatList> cashAllChats = new Dictionary<string, NewChatList>();
    /// <summary>
    /// Emptied by ClearData.
    /// </summary>
    public List<List<ChatNode>> historyChat = new List<List<ChatNode>>();
    #endregion

    public List<Friend2InfoCross> m_crossApplylistInfo = new List<Friend2InfoCross>();
    public List<Friend2InfoCross> crossFriendListInfo = new List<Friend2InfoCross>();
    /// <summary>
    /// Full simple friend list built page by page from simple-list replies of type 0;
    /// IsMyFriendByRoleId searches this list rather than the paged formal list.
    /// </summary>
    public List<Friend2InfoSimple> allFriends = new List<Friend2InfoSimple>();
    public List<Friend2InfoSimple> allTempFriends = new List<Friend2InfoSimple>();
    public List<Friend2InfoSimple> allBlackFriends = new List<Friend2InfoSimple>();
    public List<Friend2InfoSimple> allApplyFriends = new List<Friend2InfoSimple>();

    /// <summary>
    /// Stamped by Initialize; GetPushFriends stamps it again when it sends a push request.
    /// </summary>
    ulong m_openTime = GameTime.GetCurTime;
    /// <summary>
    /// Stamped by Initialize and again each time GetPushFriends passes the level check, whether or
    /// not it sends a request.
    /// </summary>
    ulong m_pushLastTime = GameTime.GetCurTime;

    /// <summary>
    /// Each charm sync is appended here; the handler recreates the list if it is null.
    /// </summary>
    private List<GS2U_IdentityCharm_Sync> m_CharmList = new List<GS2U_IdentityCharm_Sync>();
    public uint m_pushIndex;
    /// <summary>
    /// Updated only from charm syncs whose target is the local role.
    /// </summary>
    private uint m_charm = 0;
    /// <summary>
    /// Replaced by the gift history sync. The gift acknowledgement dereferences it directly, so
    /// that sync has to arrive before any gift acknowledgement is handled.
    /// </summary>
    public GS2U_GiftHistory_Sync m_gifthistory;

    /// <summary>
    /// Seconds between nearby-player refreshes; Update and GetLBSList both compare m_lbsupdatetime
    /// with it.
    /// </summary>
    readonly int m_LBSUpdateTime = 60;
    /// <summary>
    /// Distance in metres, as returned by CalculationLon_Lat, that counts as having moved far
    /// enough to refresh nearby players.
    /// </summary>
    readonly int m_LBSupdateDis = 500;
    float m_lbsupdatetime = 0;
    /// <summary>
    /// Position the last nearby request was sent from; x is used as latitude and y as longitude
    /// throughout this class.
    /// </summary>
    public Vector2 m_LBSoldPos = Vector2.zero;
    /// <summary>
    /// Nearby players by requested distance. The reply handler removes the key before adding it
    /// again, so a repeated distance replaces the old list instead of throwing.
    /// </summary>
    public Dictionary<float, List<LBSRole>> m_LBSFriendsDic = new Dictionary<float, List<LBSRole>>();
    /// <summary>
    /// -1 after a reset; otherwise the relation value from the most recent incoming chat or voice
    /// message.
    /// </summary>
    public int chatRelationShip = -1;
    /// <summary>
    /// Partial voice payloads keyed by sender, receiver and time concatenated as text; an entry is
    /// removed once its last packet has been assembled.
    /// </summary>
    private Dictionary<string, List<byte>> voiceDic = new Dictionary<string, List<byte>>();
	
	/// <summary>
	/// Runs only once until Uninitialize clears m_isInit, so messages are not bound twice.
	/// </summary>
	public override void Initialize()
    {
        if (!m_isInit)
        {
            m_onAddSomeone = null;
            m_onDelSomeone = null;
            m_onNearbyChanged = null;
            m_onAPChanged = null;
            m_onLvChanged = null;

            m_openTime = GameTime.GetCurTime;
            m_pushLastTime = GameTime.GetCurTime;
            
            // Binds every reply type to its OnNetMessage overload; before this runs, none of the
            // handlers below is called.
            RegistMsg();
            
            // WrapedUninitialize only removes itself from this signal; it neither calls
            // Uninitialize nor clears any data.
            Sig.scene.slot_QuitToLogin += this.WrapedUninitialize;

            m_isInit = true;
        }
	}

	/// <summary>
	/// Reverses Initialize: drops the delegates, disposes the message registration and lets a later
	/// Initialize bind everything again.
	/// </summary>
	public override void Uninitialize()
    {
        if (m_isInit)
        {
            m_nearbyDict.Clear();
            m_nearbyDict = null;

            m_onAddSomeone = null;
            m_onDelSomeone = null;
            m_onNearbyChanged = null;
            m_onAPChanged = null;
            m_onLvChanged = null;

            UnRegistMsg();

            m_isInit = false;
        }
	}

    /// <summary>
    /// Resets cached lists, chat cache, red-point flags and paging state. The message registration,
    /// voiceDic, m_gifthistory, m_CharmList and most delegates are left as they are, apart from
    /// onCreatChat.
    /// </summary>
    public void ClearData()
    {
        chatRelationShip = -1;
        cashAllChats.Clear();
        historyChat.Clear();
        playerCardInfo = null;
        lookedPlayerCardInfo = null;
        friendListInfo = null;
        tempFriendListInfo = null;
        blackFriendListInfo = null;
        recommendListInfo = null;
        pushListInfo = null;
        applyListInfo = null;
        if(m_crossApplylistInfo!=null)
        {
            m_crossApplylistInfo.Clear();
        }
        if (crossFriendListInfo != null)
        {
            crossFriendListInfo.Clear();
        }

        allFriends.Clear();
        allTempFriends.Clear();
        allBlackFriends.Clear();
        allApplyFriends.Clear();

        onCreatChat = null;
        redPointFlag = false;
        HaveMessage = false;
        HaveApply = false;
        updateType = FriendUpdateType.None;
        friendTopPage = 0;
        friendBottomPage = 0;
        friendTopPosY = 0;
        friendBottomPosY = 0;
        tmpFriendTopPage = 0;
        tmpFriendBottomPage = 0;
        tmpFriendTopPosY = 0;
        tmpFriendBottomPosY = 0;
        blackFriendTopPage = 0;
        blackFriendBottomPage = 0;
        blackFriendTopPosY = 0;
        blackFriendBottomPosY = 0;
        recommendTimeListInfo.Clear();
        // Clears cached nearby players, then removes the local player's map marker.
        m_LBSFriendsDic.Clear();
        ClearLBS();
    }

    private void RegistMsg()
    {
        // Each Bind pairs one message type with the OnNetMessage overload that overload resolution
        // picks for it; disposing m_msgReg in UnRegistMsg removes the whole set.
        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_Identity_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_IdentityEditTag_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<U2GS2U_IdentityEditAge>(this.OnNetMessage),
            NetMessageReg.Bind<U2GS2U_IdentityEditBirth>(this.OnNetMessage),
            NetMessageReg.Bind<U2GS2U_IdentityEditZodiac>(this.OnNetMessage),
            NetMessageReg.Bind<U2GS2U_IdentityEditBloodType>(this.OnNetMessage),
            NetMessageReg.Bind<U2GS2U_IdentityEditLocation>(this.OnNetMessage),
            NetMessageReg.Bind<U2GS2U_IdentityEditHometown>(this.OnNetMessage),
            NetMessageReg.Bind<U2GS2U_IdentityEditSign>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2FormalReset_Sync>(this.OnNetMessage),// 服务器 GS2U_Friend2Formal_Response GS2U_Friend2FormalReset_Sync
            NetMessageReg.Bind<GS2U_Friend2TempReset_Sync>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2BlackReset_Sync>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2Recommend_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2ApplicantReset_Sync>(this.OnNetMessage),// 服务器 GS2U_Friend2Applicant_Response GS2U_Friend2ApplicantReset_Sync
            NetMessageReg.Bind<GS2U_Friend2AddFromBlack_Ask>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2BanWithUnban_Ask>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2BanFromFormal_Ask>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2FormalChat_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2FormalChatVoice_AckS>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2FormalChatVoice_AckR>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2Search_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2SimpleList_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2u_Friend2Like_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2ForLook_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2ClosenessChange_Sync>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2MakeFormal_Sync>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_IdentityEditPic_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2WantChat_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<U2GS2U_IdentityEditFace>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2BanWithUnbanAndDel_Ask>(this.OnNetMessage),

            NetMessageReg.Bind<GS2U_Friend2CrossAll_Sync>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2CrossAdd_Sync>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2CrossAdd2Failed_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2CrossAdd2_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2CrossDel_Ack>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Friend2CrossInit_Sync>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_IdentityLike_Sync>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_IdentityCharm_Sync>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_GiftHistory_Sync>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_Gift_Ack>(this.OnNetMessage),

            NetMessageReg.Bind<GS2U_LBS_BesideRole_Ack>(this.OnNetMessage)
            );
    }

    /// <summary>
    /// Detaches this method from the quit-to-login signal; it leaves the manager's state untouched.
    /// </summary>
    private void WrapedUninitialize()
    {
        Sig.scene.slot_QuitToLogin -= this.WrapedUninitialize;
    }
    /// <summary>
    /// Accumulates seconds for the one-second cooldown tick; pushupdatetime below does the same for
    /// the 60-second work.
    /// </summary>
    float time = 0;
    float pushupdatetime = 0;
    /// <summary>
    /// 更新
    /// </summary>
    public void Update(float deltaTime)
    {
        // Resetting to 0 instead of subtracting 1 throws away the remainder, so a single
        // 1.7-second frame counts as only one second of cooldown.
        time += deltaTime;
        if (time >= 1)
        {
            time = 0;
            for (int i = 0; i < recommendTimeListInfo.Count; i++)
            {
                if (recommendTimeListInfo[i].time > 0)
                {
                    recommendTimeListInfo[i].time--;
                }
            }
        }

        pushupdatetime += deltaTime;
        // Every 60 seconds: check for push friends, drop the nearby cache if the player has moved
        // far and the nearby view is not open, then report the current position.
        if(pushupdatetime >= 60)
        {
            pushupdatetime = 0;
            // Push friends are checked only while a scene is active.
            if (WorldState.activeScene!=null)
            {
                GetPushFriends();
            }
            // Metres between the last nearby-request position and the current position reported by
            // the map plugin.
            double dis = CalculationLon_Lat(m_LBSoldPos.x, m_LBSoldPos.y, AMapPlugin.Interface.GetSelfLocation().x, AMapPlugin.Interface.GetSelfLocation().y);
            NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
            if (dis >= m_LBSupdateDis)
            {
                // The cache is kept while the nearby view is open, so its displayed list is not
                // emptied underneath it.
                if (panel == null || panel.lbsFriendsPanel == null)
                {
                    m_LBSFriendsDic.Clear();
                }
            }
            // Sends the position on every 60-second tick, whether or not the player has moved.
            UpdateMePosTOServer();
        }

        m_lbsupdatetime += deltaTime;
        // A separate timer with the same 60-second limit; GetLBSList also resets it whenever it
        // sends a nearby request.
        if (m_lbsupdatetime > m_LBSUpdateTime)
        {
            m_lbsupdatetime = 0;
            NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
            if (panel == null || panel.lbsFriendsPanel == null)
            {
                m_LBSFriendsDic.Clear();
            }
        }
    }

    /// <summary>
    /// Requests a push list when the player's level lies within the configured range and online
    /// time has reached the threshold for today's push count. Example: friends_pushtime {600,
    /// 1800}, push count 1 and online time 2000 reach 2000 &gt;= 1800, so a request is sent; with a
    /// push count of 2 the array has no entry left and nothing is sent.
    /// </summary>
    private void GetPushFriends()
    {
        // Without loaded role properties there is no level or online time to test.
        if (PelnoTra.LPersistentData.props == null)
            return;
        int level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        int openTime = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_OnLineTime);
        int[] lvLimit = Database.Cfgglobalsetup.GetIntArray("friends_pushlevelmax");
        int[] time = Database.Cfgglobalsetup.GetIntArray("friends_pushtime");
        // friends_pushlevelmax is read as an inclusive [minimum, maximum] level pair.
        if (level < lvLimit[0] || level > lvLimit[1])
            return;

        m_pushLastTime = GameTime.GetCurTime;

        // Today's counter selects which online-time threshold applies; its bookkeeping lives in
        // DailyManager.
        int pushCount = Daily.DailyManager.Instance.GetDailyCounter(Daily.TDailyCounter.PushFriendCount,0);
        if (time.Length > pushCount)
        {
            if (openTime >= time[pushCount])
            {
                m_openTime = GameTime.GetCurTime;
                // Sex 2, not nearby, push flag set; the reply lands in pushListInfo instead of
                // recommendListInfo.
                RequestRecommendFriendList(2, false, true);
            }
        }
    }

    /// <summary>
    /// 关闭申请好友面板后保存申请好友信息
    /// </summary>
    public void AddApplyedFriend(ulong id)
    {
        // Starts or restarts the cooldown for id using the first value of friend2_add_cd, so the
        // list keeps at most one entry per id.
        int[] applyCD = Database.Cfgglobalsetup.GetIntArray("friend2_add_cd");
        for (int i = 0; i < recommendTimeListInfo.Count; i++)
        {
            if (recommendTimeListInfo[i].id == id)
            {
                recommendTimeListInfo[i].time = applyCD[0];
                return;
            }
        }
        ApplyedFriend info = new ApplyedFriend();
        info.id = id;
        info.time = applyCD[0];
        recommendTimeListInfo.Add(info);
    }

    public void OpenGift(ulong roleId)
    {
        FriendGiftPanel.Open(roleId);
    }

    /// <summary>
    /// Returns the remaining cooldown seconds for id, or 0 when it has no entry or the countdown
    /// has finished.
    /// </summary>
    public int GetApplyedFriendState(ulong id)
    {
        int time = 0;
        for (int i = 0; i < recommendTimeListInfo.Count; i++)
        {
            if (recommendTimeListInfo[i].id == id)
            {
                time = recommendTimeListInfo[i].time;
            }
        }
        return time;
    }


    /// <summary>
    /// True only when a push reply has left at least one entry.
    /// </summary>
    public bool GetPushFriendState()
    {
        if(pushListInfo!=null && pushListInfo.Count>0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Disposes the registration when one exists and clears the reference, so calling it twice is
    /// harmless.
    /// </summary>
    private void UnRegistMsg()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
        }

        m_msgReg = null;
    }
    
    #region 好友相关
    /// <summary>
    /// Linear search by role id over friendListInfo only; friends that are not in that cached list
    /// return null.
    /// </summary>
    public Friend2InfoFormal GetFriendInfo(UInt64 id)
    {
        if (friendListInfo != null && friendListInfo.m_listInfo != null)
        {
            for (int i = 0; i < friendListInfo.m_listInfo.Count; i++)
            {
                if (friendListInfo.m_listInfo[i].m_base.m_simple.m_id == id)
                {
                    return friendListInfo.m_listInfo[i];
                }
            }
        }
        return null;
    }
   
    /// <summary>
    /// Returns the first entry in friendListInfo whose name matches exactly, or null.
    /// </summary>
    public Friend2InfoFormal GetFriendInfo(String name)
    {
        if (friendListInfo != null && friendListInfo.m_listInfo != null)
        {
            for (int i = 0; i < friendListInfo.m_listInfo.Count; i++)
            {
                if (friendListInfo.m_listInfo[i].m_base.m_simple.m_name == name)
                {
                    return friendListInfo.m_listInfo[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Relies on the same cached list as GetFriendInfo, so the answer depends on which friends that
    /// list holds.
    /// </summary>
    public bool IsInFriend(UInt64 id)
    {
        Friend2InfoFormal value = GetFriendInfo(id);
        return value != null;
    }
    #endregion

    #region 黑名单相关
    /// <summary>
    /// First blocked entry with an exact name match, searched in the cached black-list reply.
    /// </summary>
    public Friend2InfoBase GetBlackInfo(String name)
    {
        if (blackFriendListInfo != null && blackFriendListInfo.m_listInfo != null)
        {
            for (int i = 0; i < blackFriendListInfo.m_listInfo.Count; i++)
            {
                if (name == blackFriendListInfo.m_listInfo[i].m_simple.m_name)
                {
                    return blackFriendListInfo.m_listInfo[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search by id over the cached black-list reply; false when nothing is cached.
    /// </summary>
    public bool IsInBlack(UInt64 id)
    {
        if (blackFriendListInfo != null && blackFriendListInfo.m_listInfo != null)
        {
            for (int i = 0; i < blackFriendListInfo.m_listInfo.Count; i++)
            {
                if (blackFriendListInfo.m_listInfo[i].m_simple.m_id == id)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion
    #region 附近玩家相关
    /// <summary>
    /// Comparison for List.Sort that orders entries by ascending sort value and returns 0 on ties.
    /// </summary>
    int sortNearby(FriendInfoBaseWithSort a, FriendInfoBaseWithSort b)
    {
        if (a.sort < b.sort)
        {
            return -1;
        }
        else
            if (a.sort > b.sort)
            {
                return 1;
            }
        return 0;
    }

    /// <summary>
    /// Asks for confirmation before travelling to a friend; the prompt is the localized text
    /// followed by the name in square brackets and a question mark.
    /// </summary>
    public void FlyToFriendComfirm(ulong playerID, string name)
    {
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Locale.TextManager.Instance.GetTextConfirm();
        UIEventListener.VoidDelegate onConfirm = obj =>
        {
            // Runs when the button is clicked, so an active scene with a local player must exist
            // at that moment. Queued commands are cleared and any running action is stopped before
            // the position request is sent.
            PelroTo.ActionCmdController cmd = WorldState.activeScene.GetLocalPlayer().actionCmdController;
            cmd.Clear();
            if (cmd.IsActionExecuting())
                cmd.StopAction();
            U2GS_getFriendPos msg = new U2GS_getFriendPos();
            msg.m_friendID = playerID;
            Networker.Instance.SendMessage(msg);
            FriendsPanel.Close();
        };
        confirmButton.buttonDelegate = onConfirm;
        cancelButton.buttonName = Locale.TextManager.Instance.GetTextCancel();
        string message = Locale.TextManager.GetText_S(Locale.TextDef.map_transfer_to_confirm) + "[" + name + "]?";
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message, confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
    }

    

    public void RequestBeAdd(UInt64 id)
    { }
    #endregion

    #region 日常体力相关
    /// <summary>
    /// Wraps a single id in a one-element list and delegates to the list overload.
    /// </summary>
    public void ActionPointChange(UInt64 id, FriendAPOT opType)
    {
        List<UInt64> listId = new List<ulong>();
        listId.Add(id);
        ActionPointChange(listId, opType);
    }

    public void ActionPointChange(List<UInt64> listId, FriendAPOT opType)
    {

    }
    #endregion

    #region 搜索相关
    public void FriendSearch(string name)
    {
    }
    #endregion

    //-------------------------------华丽分割线--功能函数区--------------------------------------
    //刷新玩家列表
    public void RequestSyncList(TFriendType type)
    {

    }
    public void RelationChange(UInt64 id, FriendFOT opType)
    {

    }
    public void RelationChange(String name, FriendFOT opType)
    {

    }

    /// <summary>
    /// Builds a two-button system dialog whose text is the localized prompt followed by the name in
    /// brackets.
    /// </summary>
    public void DelFriendComfirm(UInt64 playerID, string name)
    {
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.C_4);
        UIEventListener.VoidDelegate onConfirm =
            (GameObject buttonObj) =>
            {
            };
        confirmButton.buttonDelegate = onConfirm;
        cancelButton.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.D_4);

        string message = Locale.TextManager.Instance.GetText(Locale.TextDef.G_6) + "[" + name + "] ?";
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message,
            confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// The prompt comes from a format string with the name inserted as its first argument.
    /// </summary>
    public void BlackFriendComfirm(UInt64 playerID, string name)
    {
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.C_4);
        UIEventListener.VoidDelegate onConfirm =
            (GameObject buttonObj) =>
            {
            };
        confirmButton.buttonDelegate = onConfirm;
        cancelButton.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.D_4);

        string message = string.Format(Locale.TextManager.Instance.GetText(Locale.TextDef.option_delete_friend_to_black_list), name);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message,
            confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Same dialog layout as the other confirmations, with the default confirm and cancel labels.
    /// </summary>
    public void AddToBlackListComfirm(UInt64 playerID, string name)
    {
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Locale.TextManager.Instance.GetTextConfirm();
        UIEventListener.VoidDelegate onConfirm =
            (GameObject buttonObj) =>
            {
            };
        confirmButton.buttonDelegate = onConfirm;
        cancelButton.buttonName = Locale.TextManager.Instance.GetTextCancel();

        string message = Locale.TextManager.Instance.GetText(Locale.TextDef.H_6) + "[" + name + "] ?";
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message,
            confirmButton, cancelButton, 0,MsgPriority.Low, true, true);
    }

    #region 好友相关

    /// <summary>
    /// When PresentPanel is open the reply goes only to that panel and is not cached; otherwise it
    /// becomes friendListInfo and refreshes NewFriendsPanel and ArenaPreparePanel. In both cases
    /// the full simple friend list is requested afterwards.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2FormalReset_Sync msg)
    {
        PresentPanel panel = UIManager.Instance.FindUISceneByType<PresentPanel>();
        if (panel != null)
        {
            // That panel keeps its own RequestType to choose between refreshing its list and
            // opening a new one.
            if (panel.RequestType != FriendUpdateType.None)
            {
                panel.UpdateFriendList(msg);
            }
            else
            {
                panel.OpenFriendList(msg);
            }
        }
        else
        {
            // Replaces the cached page; the friend lookups above then search only this reply's
            // entries.
            friendListInfo = msg;
            if (updateType == FriendUpdateType.None)
            {
                friendTopPage = msg.m_page;
                friendBottomPage = msg.m_page;
            }
            NewFriendsPanel friendsPanel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
            if (friendsPanel)
            {
                if (updateType != FriendUpdateType.None)
                {
                    friendsPanel.UpdateFriendList(msg);
                }
                else
                {
                    friendsPanel.InitFriendList(msg);
                }
            }

            // The arena panel rebuilds its friend info from the cache just written.
            ArenaPreparePanel arenaPanel = UIManager.Instance.FindUISceneByType<ArenaPreparePanel>();
            if (arenaPanel)
            {
                arenaPanel.InitFriendsInfo();
            }
        }

        // Asks for simple list type 0, whose replies rebuild allFriends from index 0.
        RequestAllListByType((byte)0);
    }

    /// <summary>
    /// 请求好友列表上翻  下翻     排序
    /// </summary>
    public void RequestFriendList(byte page) //0下翻 1上翻 2重置查询
    {
        // The page byte follows the inline comment on the method: 0, 1 or 2.
        U2GS_Friend2Formal_Request msg = new U2GS_Friend2Formal_Request();
        msg.m_page = page;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void RequestCrossFriendList()
    {
        U2GS_Friend2CrossAll_Request msg = new U2GS_Friend2CrossAll_Request();
        // Cross-server list request with type 0; RequestCrossApplyList sends the same message with
        // type 1.
        msg.m_type = 0;//0好友列表 1申请好友列表
        Network.Networker.Instance.SendMessage(msg);
    }


    /// <summary>
    /// Resends the page value of the cached reply when one exists, otherwise 0.
    /// </summary>
    public void RequestAllFriend()
    {
        if (Singleton<FriendsManager>.Instance.friendListInfo != null)
        {
            Singleton<FriendsManager>.Instance.RequestFriendList(Singleton<FriendsManager>.Instance.friendListInfo.m_page);
        }
        else
        {
            Singleton<FriendsManager>.Instance.RequestFriendList((byte)0);
        }
    }

    /// <summary>
    /// Same flow as the formal list, minus the PresentPanel branch and the follow-up simple-list
    /// request.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2TempReset_Sync msg)
    {
        tempFriendListInfo = msg;
        if (updateType == FriendUpdateType.None)
        {
            tmpFriendTopPage = msg.m_page;
            tmpFriendBottomPage = msg.m_page;
        }
        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        if (panel)
        {
            if (updateType != FriendUpdateType.None)
            {
                panel.UpdateTmpFriendList(msg);
            }
            else
            {
                panel.InitTmpFriendList(msg);
            }
        }
    }

    /// <summary>
    /// 请求陌生人列表上翻  下翻     排序
    /// </summary>
    public void RequestTmpFriendList(byte page, CreatChat creatChat = null) //0下翻 1上翻 2重置查询
    {
        // Stored before sending so a later step can read the callback; a null argument clears any
        // previous one.
        onCreatChat = creatChat;
        U2GS_Friend2Temp_Request msg = new U2GS_Friend2Temp_Request();
        msg.m_page = page;
        Network.Networker.Instance.SendMessage(msg);
    }
    #endregion

    #region 黑名单相关协议
    /// <summary>
    /// Caches the black list and refreshes the friends panel, with the page markers following
    /// updateType.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2BlackReset_Sync msg)
    {
        blackFriendListInfo = msg;

        if (updateType == FriendUpdateType.None)
        {
            blackFriendTopPage = msg.m_page;
            blackFriendBottomPage = msg.m_page;
        }
        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        if (panel)
        {
            if (updateType != FriendUpdateType.None)
            {
                panel.UpdateBlackFriendList(msg);
            }
            else
            {
                panel.InitBlackFriendList(msg);
            }
        }
    }
    /// <summary>
    /// 请求黑名单列表 上翻 下翻
    /// </summary>
    public void RequestBlackList(byte page) //0下翻 1上翻 2重置查询
    {
        U2GS_Friend2Black_Request msg = new U2GS_Friend2Black_Request();
        msg.m_page = page;// 0下翻 1上翻  2重置查询
        Network.Networker.Instance.SendMessage(msg);
    }
    #endregion

    #region 添加好友相关
    /// <summary>
    /// 请求好友推荐列表
    /// </summary>
    public void RequestRecommendFriendList(byte sex,bool isNear = false,bool isPush = false)
    {
        // Push requests from GetPushFriends use sex 2 with isPush set; the reply's m_isPush
        // chooses which list it fills.
        U2GS_Friend2Recommend_Request msg = new U2GS_Friend2Recommend_Request();
        msg.m_sex = sex;
        msg.m_isNear = isNear;
        msg.m_isPush = isPush;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// A null reply clears both lists. A push reply also marks the push red point. The panel is
    /// given recommendListInfo in either case, so after a push reply it shows the previous
    /// recommendations.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2Recommend_Ack msg)
    {
        if (msg == null)
        {
            recommendListInfo = null;
            pushListInfo = null;
        }
        else
        {
            if(!msg.m_isPush)
            {
                recommendListInfo = msg.m_listInfo;
            }
            else
            {
                pushListInfo = msg.m_listInfo;
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.PushFirend);
            }
        }
        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        if (panel)
        {
            panel.InitAddFriendList(recommendListInfo);
        }
    }

    /// <summary>
    /// 好友申请列表
    /// </summary>
    private void OnNetMessage(GS2U_Friend2ApplicantReset_Sync msg)
    {
        // Caches the applicant list, refreshes any open apply and friends panels, then recomputes
        // HaveApply from this list alone and marks both friend red points.
        applyListInfo = msg;
        ApplyFriendPanel panel = UIManager.Instance.FindUISceneByType<ApplyFriendPanel>();
        if (panel != null)
        {
            panel.InitApplyFriendList(msg);
        }
        NewFriendsPanel friendsPanel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        if (friendsPanel)
        {
            friendsPanel.UpdateApplyRedPoint();
        }
        
        // An empty or missing list turns the applicant red point off, even if cross-server
        // applications are pending.
        bool hasApply = msg.m_listInfo != null && msg.m_listInfo.Count > 0;
        Singleton<FriendsManager>.Instance.HaveApply = hasApply;
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Friend);
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.ApplayFriend);
    }

    /// <summary>
    /// 请求好友申请列表   上翻 下翻
    /// </summary>
    public void RequestApplyList(byte page) //0下翻 1上翻 2重置查询
    {
        U2GS_Friend2Applicant_Request msg = new U2GS_Friend2Applicant_Request();
        msg.m_page = page;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void RequestCrossApplyList()
    {
        U2GS_Friend2CrossAll_Request msg = new U2GS_Friend2CrossAll_Request();
        msg.m_type = 1;//0好友列表 1申请好友列表
        Network.Networker.Instance.SendMessage(msg);
    }


    /// <summary>
    /// 审核申请好友
    /// </summary>
    public void RequestApply(UInt64 id, bool isAgree)
    {
        // Accepts or rejects a single local application by role id.
        U2GS_Friend2ApplicantUse_Request msg = new U2GS_Friend2ApplicantUse_Request();
        msg.m_id = id;
        msg.m_isAgreed = isAgree;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void RequestCrossApply(UInt64 id, bool isAgree)
    {
        // Cross-server counterpart of RequestApply; OneKeyRequestCrossApply sends the same message
        // with id 0.
        U2GS_Friend2CrossAdd2_Request msg = new U2GS_Friend2CrossAdd2_Request();
        msg.m_id = id;
        msg.m_isAgreed = isAgree;
        Network.Networker.Instance.SendMessage(msg);

    }


    /// <summary>
    /// 一键审核申请好友
    /// </summary>
    /// <param name="isAgree"></param>
    public void OneKeyRequestApply(bool isAgree)
    {
        // Accepts or rejects every pending local application in one request.
        U2GS_Friend2ApplicantUseOneKey_Request msg = new U2GS_Friend2ApplicantUseOneKey_Request();
        msg.m_isAgreed = isAgree;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void OneKeyRequestCrossApply(bool isAgree)
    {
        U2GS_Friend2CrossAdd2_Request msg = new U2GS_Friend2CrossAdd2_Request();
        msg.m_id = 0;
        msg.m_isAgreed = isAgree;
        Network.Networker.Instance.SendMessage(msg);
    }


    /// <summary>
    /// 请求添加好友
    /// </summary>
    public void RequestAddFriend(UInt64 id)
    {
        // The local cooldown starts right after sending, without waiting for any reply from the
        // server.
        U2GS_Friend2Add_Request msg = new U2GS_Friend2Add_Request();
        msg.m_id = id;
        Network.Networker.Instance.SendMessage(msg);

        AddApplyedFriend(id);
    }

    /// <summary>
    /// 请求从黑名单添加好友
    /// </summary>
    public void RequestRemoveBlack(UInt64 id)
    {
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.C_4);
        cancelButton.buttonName = Locale.TextManager.Instance.GetTextCancel();
        UIEventListener.VoidDelegate onConfirm = o =>
        {
            U2GS_Friend2AddFromBlack_Reply msg = new U2GS_Friend2AddFromBlack_Reply();
            msg.m_id = id;
            msg.m_isAgreed = true;
            Network.Networker.Instance.SendMessage(msg);
        };
        confirmButton.buttonDelegate = onConfirm;

        UIEventListener.VoidDelegate onCancel = o =>
        {
            // 解除黑名单
            U2GS_Friend2Unban_Request msg = new U2GS_Friend2Unban_Request();
            msg.m_id = id;
            Network.Networker.Instance.SendMessage(msg);
        };
        cancelButton.buttonDelegate = onCancel;
        string message = Locale.TextManager.GetText_S(Locale.TextDef.friend_24);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message,
            confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Server asks before adding someone from the black list; only confirm sends a reply, carrying
    /// the server's id with agreement set.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2AddFromBlack_Ask msg)
    {
        if (msg == null)
        {
            return;
        }
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.C_4);
        cancelButton.buttonName = Locale.TextManager.Instance.GetTextCancel();
        UIEventListener.VoidDelegate onConfirm = o =>
        {
            U2GS_Friend2AddFromBlack_Reply missg = new U2GS_Friend2AddFromBlack_Reply();
            missg.m_id = msg.m_id;
            missg.m_isAgreed = true;
            Network.Networker.Instance.SendMessage(missg);
        };
        confirmButton.buttonDelegate = onConfirm;
        string message = Locale.TextManager.GetText_S(Locale.TextDef.friend_24);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message,
            confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// 删除好友
    /// </summary>
    public void RequestDeleteFriend(UInt64 id)
    {
        U2GS_Friend2Del_Request msg = new U2GS_Friend2Del_Request();
        msg.m_id = id;
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// 删除跨服好友
    /// </summary>
    public void RequestDeleteCrossFriend(UInt64 id)
    {
        U2GS_Friend2CrossDel_Request msg = new U2GS_Friend2CrossDel_Request();
        msg.m_id = id;
        Network.Networker.Instance.SendMessage(msg);
    }
    #endregion

    #region 黑名单相关
    /// <summary>
    /// 请求添加黑名单
    /// </summary>
    UInt64 addBlackID = 0;
    public void RequestAddBlack(UInt64 id)
    {
        addBlackID = id;
        U2GS_Friend2Ban_Request msg = new U2GS_Friend2Ban_Request();
        msg.m_id = id;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Confirm sends the server's id as the one to unban and addBlackID as the one to ban, then
    /// resets addBlackID to 0; cancel sends nothing.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2BanWithUnban_Ask msg)
    {
        if (msg == null)
        {
            return;
        }
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.C_4);
        cancelButton.buttonName = Locale.TextManager.Instance.GetTextCancel();
        UIEventListener.VoidDelegate onConfirm = o =>
        {
            U2GS_Friend2BanWithUnban_Reply missg = new U2GS_Friend2BanWithUnban_Reply();
            missg.m_idUnban = msg.m_id;
            missg.m_idBan = addBlackID;
            missg.m_isAgreed = true;
            Network.Networker.Instance.SendMessage(missg);
            addBlackID = 0;
        };
        confirmButton.buttonDelegate = onConfirm;
        string message = Locale.TextManager.GetText_S(Locale.TextDef.friend_25);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message,
            confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Confirm agrees to ban and delete the formal friend named in the prompt.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2BanFromFormal_Ask msg)
    {
        if (msg == null)
        {
            return;
        }
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.C_4);
        cancelButton.buttonName = Locale.TextManager.Instance.GetTextCancel();
        UIEventListener.VoidDelegate onConfirm = o =>
        {
            U2GS_Friend2BanWithDel_Reply missg = new U2GS_Friend2BanWithDel_Reply();
            missg.m_id = msg.m_id;
            missg.m_isAgreed = true;
            Network.Networker.Instance.SendMessage(missg);
        };
        confirmButton.buttonDelegate = onConfirm;
        string message = string.Format(Locale.TextManager.Instance.GetText(Locale.TextDef.friend_26), msg.m_name);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsgNew, message,
            confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Confirm echoes both the unban id and the delete id from the ask; the prompt names the friend
    /// to be deleted.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2BanWithUnbanAndDel_Ask msg)
    {
        if (msg == null)
        {
            return;
        }
        ButtonInformation confirmButton = new ButtonInformation();
        ButtonInformation cancelButton = new ButtonInformation();
        confirmButton.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.C_4);
        cancelButton.buttonName = Locale.TextManager.Instance.GetTextCancel();
        UIEventListener.VoidDelegate onConfirm = o =>
        {
            U2GS_Friend2BanWithUnbanAndDel_Reply missg = new U2GS_Friend2BanWithUnbanAndDel_Reply();
            missg.m_idUnban = msg.m_idUnban;
            missg.m_idDel = msg.m_idDel;
            missg.m_isAgreed = true;
            Network.Networker.Instance.SendMessage(missg);
        };
        confirmButton.buttonDelegate = onConfirm;
        string message = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.friend_28), msg.m_nameDel);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsgNew, message,
            confirmButton, cancelButton, 0, MsgPriority.Low, true, true);
    }
    #endregion

    #region 搜索相关

    /// <summary>
    /// 请求搜索玩家
    /// </summary>
    public void SerchFriend(string name)
    {
        // Search by name; results come back in GS2U_Friend2Search_Ack.
        U2GS_Friend2Search_Request msg = new U2GS_Friend2Search_Request();
        msg.m_name = name;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Search results replace recommendListInfo; a reply without a list leaves the previous list
    /// and the panel unchanged.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2Search_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        if (msg.m_listInfo == null)
        {
            return;
        }

        recommendListInfo = msg.m_listInfo;

        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        if (panel)
        {
            panel.InitAddFriend(msg.m_listInfo);
        }
    }
    #endregion

    #region 点赞
    /// <summary>
    /// Label and button remembered from the last like request so that the like reply can update
    /// them; both are cleared after use.
    /// </summary>
    UILabel updateLikeLabel;
    UISprite likeBtnSprite;
    //点赞
    /// <summary>
    /// 点赞
    /// </summary>
    /// <param name="id"></param>
    /// <param name="opType">0:点赞 1:送花</param>
    public void RequestFriendOpration(ulong id, byte opType = 0, UILabel updateLabel = null, UISprite likeBtn = null)
    {
        if (opType == 0 && updateLabel != null)
            updateLikeLabel = updateLabel;
        if (opType == 0 && likeBtn != null)
            likeBtnSprite = likeBtn;
        U2GS_Friend2FormalOP_Request msg = new U2GS_Friend2FormalOP_Request();
        msg.m_id = id;
        msg.m_opType = opType;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Ignores replies about the local role or those that arrive without a stored label. Otherwise
    /// it copies the new like count into the first matching entry of the formal, temporary and
    /// recommended lists, writes it to the label, dims and disables the like button, and notifies
    /// the chat view.
    /// </summary>
    private void OnNetMessage(GS2u_Friend2Like_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        if (msg.m_id == PelnoTra.LPersistentData.lpRoleId)
        {
            return;
        }
        if (updateLikeLabel == null)
        {
            return;
        }
        if (friendListInfo != null && friendListInfo.m_listInfo != null)
        {
            for (int i = 0; i < friendListInfo.m_listInfo.Count; i++)
            {
                if (msg.m_id == friendListInfo.m_listInfo[i].m_base.m_simple.m_id)
                {
                    // The break stops at the first match, so only one entry per list is updated.
                    friendListInfo.m_listInfo[i].m_base.m_like = msg.m_like;
                    break;
                }
            }
        }
        if (tempFriendListInfo != null && tempFriendListInfo.m_listInfo != null)
        {
            for (int i = 0; i < tempFriendListInfo.m_listInfo.Count; i++)
            {
                if (msg.m_id == tempFriendListInfo.m_listInfo[i].m_simple.m_id)
                {
                    tempFriendListInfo.m_listInfo[i].m_like = msg.m_like;
                    break;
                }
            }
        }
        if (recommendListInfo != null)
        {
            for (int i = 0; i < recommendListInfo.Count; i++)
            {
                if (msg.m_id == recommendListInfo[i].m_simple.m_id)
                {
                    recommendListInfo[i].m_like = msg.m_like;
                    break;
                }
            }
        }

        updateLikeLabel.text = msg.m_like.ToString();
        updateLikeLabel = null;
        if (likeBtnSprite != null)
        {
            // Half alpha plus a disabled collider keeps the button visible but no longer
            // clickable.
            likeBtnSprite.alpha = 0.5f;
            likeBtnSprite.GetComponent<BoxCollider>().enabled = false;
            likeBtnSprite = null;
        }
        if (onUpdateCurrentChatLike != null)
        {
            onUpdateCurrentChatLike(msg.m_id, msg.m_like);
        }
    }

    /// <summary>
    /// Updates the cached own card only when the target id matches it, but notifies listeners for
    /// any target.
    /// </summary>
    private void OnNetMessage(GS2U_IdentityLike_Sync msg)
    {
        if (msg == null)
        {
            return;
        }

        if (playerCardInfo != null && msg.m_tarRoleID == playerCardInfo.m_id)
        {
            playerCardInfo.m_like = msg.m_valueNew;
        }

        if (OnIDCardInfoChanged != null)
            OnIDCardInfoChanged(msg);
    }

    /// <summary>
    /// Every sync is logged in m_CharmList; m_charm follows only the local role's total.
    /// </summary>
    private void OnNetMessage(GS2U_IdentityCharm_Sync msg)
    {
        if (m_CharmList == null)
            m_CharmList = new List<GS2U_IdentityCharm_Sync>();
        m_CharmList.Add(msg);
        // 个人魅力值
        if (msg.m_tarRoleID == PelnoTra.LPersistentData.lpRoleId)
        {
            m_charm = msg.m_valueNew;
        }
        if (onUpdateCurrentChatCharm != null)
            onUpdateCurrentChatCharm(msg.m_roleID, msg.m_tarRoleID, msg.m_valueUpdate, msg.m_valueNew);
    }

    /// <summary>
    /// The comparison returns 1 whenever a.m_time &lt;= b.m_time, so newer gifts sort first and
    /// ties are never reported as equal.
    /// </summary>
    private void OnNetMessage(GS2U_GiftHistory_Sync msg)
    {
        m_gifthistory = msg;
        if (m_gifthistory.m_listHistory != null)
            m_gifthistory.m_listHistory.Sort((a, b) => { return (a.m_time <= b.m_time) ? 1 : -1; });
    }

    /// <summary>
    /// Appends one gift to the history and re-sorts it newest first. Name tables are merged without
    /// duplicates, and when the local role received the gift its item total is updated. Example:
    /// item IDs {7} with counts {2} and an incoming gift of item 7 with count 3 give counts {5}; a
    /// new item 9 would append 9 and its count.
    /// </summary>
    private void OnNetMessage(GS2U_Gift_Ack msg)
    {
        // The four lists are created together, which keeps the parallel m_listItemID and
        // m_listItemCount aligned from the start.
        if (m_gifthistory.m_listHistory == null)
        {
            m_gifthistory.m_listHistory = new List<GiftHistory>();
            m_gifthistory.m_listItemCount = new List<ushort>();
            m_gifthistory.m_listItemID = new List<ushort>();
            m_gifthistory.m_nameTables = new List<NameTable>();
        }
        m_gifthistory.m_listHistory.Add(msg.m_history);
        m_gifthistory.m_listHistory.Sort((a, b) => { return (a.m_time <= b.m_time) ? 1 : -1; });

        // Reads msg.m_nameTables without a null check, so the reply has to carry a list; Contains
        // uses the element type's equality.
        for (int i = 0; i < msg.m_nameTables.Count; ++i)
        {
            if (!m_gifthistory.m_nameTables.Contains(msg.m_nameTables[i]))
            {
                m_gifthistory.m_nameTables.Add(msg.m_nameTables[i]);
            }
        }
        // 个人魅力值
        if (PelnoTra.LPersistentData.lpRoleId == msg.m_history.m_tarRoleID)
        {
            if(!m_gifthistory.m_listItemID.Contains(msg.m_history.m_itemID))
            {
                m_gifthistory.m_listItemID.Add(msg.m_history.m_itemID);
                m_gifthistory.m_listItemCount.Add(msg.m_history.m_itemCount);
            }
            else
            {
                // Same position in the parallel lists, so the count at that index belongs to this
                // item id.
                int nCount = m_gifthistory.m_listItemID.IndexOf(msg.m_history.m_itemID);
                m_gifthistory.m_listItemCount[nCount] += msg.m_history.m_itemCount;
            }
           
        }
        if (OnUpdateGift != null)
            OnUpdateGift(msg);
    }

    /// <summary>
    /// Copies the new closeness into the first matching cached friend entry, then notifies with
    /// that entry, or with null when none matched.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2ClosenessChange_Sync msg)
    {
        if (msg == null)
        {
            return;
        }
        Friend2InfoFormal friendInfo = null;
        if (friendListInfo != null && friendListInfo.m_listInfo != null)
        {
            for (int i = 0; i < friendListInfo.m_listInfo.Count; i++)
            {
                if (msg.m_id == friendListInfo.m_listInfo[i].m_base.m_simple.m_id)
                {
                    friendListInfo.m_listInfo[i].m_closeness = msg.m_closeness;
                    friendInfo = friendListInfo.m_listInfo[i];
                    break;
                }
            }
        }

        if (onUpdateCurrentChatCloseness != null)
        {
            onUpdateCurrentChatCloseness(friendInfo);
        }
    }

    /// <summary>
    /// Drops the new formal friend from the recommendations and refreshes the add view only while
    /// it is active.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2MakeFormal_Sync msg)
    {
        if (msg == null)
        {
            return;
        }
        if (recommendListInfo != null && recommendListInfo.Count > 0)
        {
            for (int i = 0; i < recommendListInfo.Count; i++)
            {
                if (recommendListInfo[i].m_simple.m_id == msg.m_id)
                {
                    recommendListInfo.Remove(recommendListInfo[i]);
                    break;
                }
            }
        }
        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        if (panel != null && panel.IsAddPanelActive())
        {
            panel.UpdateAddPanel(msg.m_id);
        }
    }

    /// <summary>
    /// The caller supplies the timestamp, which CompareTime later uses to decide the time and date
    /// headers.
    /// </summary>
    public void RequestSendFriendChat(UInt64 id, string chat,uint time)
    {

        U2GS_Friend2FormalChat_Request msg = new U2GS_Friend2FormalChat_Request();
        msg.m_receiverID = id;
        msg.m_content = chat;
        msg.m_time = time;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Passes the message to the chat view, raises red points for incoming messages while the
    /// friends panel is closed, then caches it. CompareTime has to run before caching; otherwise
    /// the newest cached entry would be this message itself and the time gap would always be zero.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2FormalChat_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        if (onUpdateChat != null)
        {
            bool showTime = false;
            bool showMonth = false;
            CompareTime(msg.m_time, msg.m_senderID, msg.m_receiverID, ref showTime, ref showMonth);
            onUpdateChat(msg, showTime, showMonth);
        }
        // 保存聊天记录
        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        // Messages sent by the local role never light the red point; incoming ones also become the
        // current chat target.
        if (panel == null && msg.m_senderID != PelnoTra.LPersistentData.lpRoleId)
        {
            NewFriendsPanel.currentChatID = msg.m_senderID;
            Singleton<FriendsManager>.Instance.redPointFlag = true;
            Singleton<FriendsManager>.Instance.HaveMessage = true;
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Friend);
            chatRelationShip = msg.m_relation;
        }
        // See cashAllChats for how the two key orders share one conversation.
        String key = msg.m_senderID.ToString() + msg.m_receiverID.ToString();
        String reverseKey = msg.m_receiverID.ToString() + msg.m_senderID.ToString();
        NewChatInfo info = new NewChatInfo();
        info.strChat = msg;
        if (cashAllChats.ContainsKey(key))
        {
            cashAllChats[key].ChatInfo.Add(info);
            // The conversation counts as read when the local role is the sender, and as unread
            // otherwise.
            cashAllChats[key].isRead = msg.m_senderID == PelnoTra.LPersistentData.lpRoleId;
        }
        else
        {
            if (cashAllChats.ContainsKey(reverseKey))
            {
                cashAllChats[reverseKey].ChatInfo.Add(info);
                cashAllChats[reverseKey].isRead = msg.m_senderID == PelnoTra.LPersistentData.lpRoleId;
            }
            else
            {
                cashAllChats.Add(key, new NewChatList());
                (cashAllChats[key] as NewChatList).ChatInfo.Add(info);
                cashAllChats[key].isRead = msg.m_senderID == PelnoTra.LPersistentData.lpRoleId;
            }
        }
    }

    /// <summary>
    /// Compares a new timestamp with the newest cached entry of the same conversation. showTime is
    /// set when at least 30 whole minutes separate them: old 1000 and new 2800 give 1800 / 60 = 30,
    /// so it is true. If the new time is earlier than the old one, the unsigned subtraction wraps
    /// and showTime also becomes true.
    /// </summary>
    private void CompareTime(uint time,ulong senderID,ulong receiverID,ref bool showTime,ref bool showMonth)
    {
        string key = senderID.ToString() + receiverID;
        string reverseKey = receiverID.ToString() + senderID;
        NewChatInfo chat = null;
        if (cashAllChats.ContainsKey(key))
        {
            // A key is added only together with its first entry, so the conversation lists reached
            // here hold at least one item.
            chat = cashAllChats[key].ChatInfo[cashAllChats[key].ChatInfo.Count - 1];
        }else if(cashAllChats.ContainsKey(reverseKey))
        {
            chat = cashAllChats[reverseKey].ChatInfo[cashAllChats[reverseKey].ChatInfo.Count - 1];
        }
        if (chat != null)
        {
            uint oldTime = 0;
            if (chat.strChat != null)
            {
                oldTime = chat.strChat.m_time;
            }
            else if (chat.voiceChat != null)
            {
                oldTime = chat.voiceChat.m_time;
            }
            // An old time of 0 leaves both flags false.
            if (oldTime > 0)
            {
                showTime = (time - oldTime) / 60 >= 30;
                DateTime newt = GameTime.beginAt.AddSeconds(time);
                DateTime oldt = GameTime.beginAt.AddSeconds(oldTime);
                // Times are seconds counted from GameTime.beginAt; the flag is set when the new
                // stamp falls on a later year, a later month number, or a later day of the same
                // month.
                showMonth = newt.Year > oldt.Year || newt.Month > oldt.Month || (newt.Year == oldt.Year && newt.Month == oldt.Month && newt.Day > oldt.Day);
            }
        }
    }

    /// <summary>
    /// Sends one chunk; the caller supplies chunk index, total count and the full voice duration
    /// with each call.
    /// </summary>
    public void RequestSendFriendVoice(UInt64 receiverID, uint time, byte count, byte index, List<byte> data,float voiceTime)
    {
        U2GS_Friend2FormalChatVoice_Request msg = new U2GS_Friend2FormalChatVoice_Request();
        msg.m_receiverID = receiverID;
        msg.m_time = time;
        msg.m_count = count;
        msg.m_index = index;
        msg.m_data = data;
        msg.m_duration = voiceTime;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Echo for a voice message the local role sent; it only asks the open chat view to show it and
    /// does not write to cashAllChats.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2FormalChatVoice_AckS msg)
    {
        if (msg == null)
        {
            return;
        }
        // Despite the variable name, this is the sender id, receiver id and time joined as plain
        // text.
        string idMd5 = msg.m_senderID.ToString() + msg.m_receiverID + msg.m_time;
        String key = msg.m_senderID.ToString() + msg.m_receiverID;
        String reverseKey = msg.m_receiverID.ToString() + msg.m_senderID;
        // 添加消息
        bool showTime = false;
        bool showMonth = false;
        CompareTime(msg.m_time, msg.m_senderID, msg.m_receiverID, ref showTime, ref showMonth);
        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        if (panel != null && panel.chat != null)
        {
            panel.chat.CreatMyVoice(idMd5, key, reverseKey, showTime, showMonth);
        }
    }

    /// <summary>
    /// Appends each packet's bytes under its text key in arrival order. When a packet whose index
    /// equals its count arrives, the bytes are assembled, shown in the open chat, cached in
    /// cashAllChats and, for incoming messages while the panel is closed, flagged with red points.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2FormalChatVoice_AckR msg)
    {
        if (msg == null)
        {
            return;
        }
        chatRelationShip = msg.m_relation;
        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        String key = msg.m_senderID.ToString() + msg.m_receiverID;
        String reverseKey = msg.m_receiverID.ToString() + msg.m_senderID;
        string idMd5 = msg.m_senderID.ToString() + msg.m_receiverID + msg.m_time;

        if (!voiceDic.ContainsKey(idMd5))
        {
            voiceDic.Add(idMd5, new List<byte>());
        }
        for (int i = 0; i < msg.m_data.Count; i++)
        {
            voiceDic[idMd5].Add(msg.m_data[i]);
        }

        // Assembly depends on this packet arriving last; packets received after it start a new
        // entry under the same key.
        if (msg.m_index == msg.m_count)
        {
            byte[] data = voiceDic[idMd5].ToArray();
            voiceDic.Remove(idMd5);
            NewFriendChatPanel.NewChatAudio newAudio = new NewFriendChatPanel.NewChatAudio();
            newAudio.m_data = data;
            newAudio.senderID = msg.m_senderID;
            newAudio.receiverID = msg.m_receiverID;
            newAudio.m_count = msg.m_count;
            newAudio.m_time = msg.m_time;
            newAudio.m_len = msg.m_duration;
            bool showTime = false;
            bool showMonth = false;
            // Computed before the voice entry is cached, for the same reason as in the text chat
            // handler.
            CompareTime(msg.m_time, msg.m_senderID, msg.m_receiverID, ref showTime, ref showMonth);
            if (panel != null && panel.chat != null)
            {
                panel.chat.CreatVoice(newAudio, showTime, showMonth);
            }
            // 保存到缓存
            NewChatInfo audio = new NewChatInfo();
            audio.voiceChat = newAudio;
            if (cashAllChats.ContainsKey(key))
            {
                cashAllChats[key].ChatInfo.Add(audio);
                cashAllChats[key].isRead = msg.m_senderID == PelnoTra.LPersistentData.lpRoleId;
            }
            else
            {
                if (cashAllChats.ContainsKey(reverseKey))
                {
                    cashAllChats[reverseKey].ChatInfo.Add(audio);
                    cashAllChats[reverseKey].isRead = msg.m_senderID == PelnoTra.LPersistentData.lpRoleId;
                }
                else
                {
                    cashAllChats.Add(key, new NewChatList());
                    (cashAllChats[key] as NewChatList).ChatInfo.Add(audio);
                    cashAllChats[key].isRead = msg.m_senderID == PelnoTra.LPersistentData.lpRoleId;

                }
            }
            if (panel == null && msg.m_senderID != PelnoTra.LPersistentData.lpRoleId)
            {
                NewFriendsPanel.currentChatID = msg.m_senderID;
                Singleton<FriendsManager>.Instance.redPointFlag = true;
                Singleton<FriendsManager>.Instance.HaveMessage = true;
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Friend);
            }
        }
    }

    /// <summary>
    /// Replies arrive as GS2U_Friend2SimpleList_Ack pages of the requested type.
    /// </summary>
    public void RequestAllListByType(byte type)
    {
        U2GS_Friend2SimpleList_Requets msg = new U2GS_Friend2SimpleList_Requets();
        msg.m_type = type;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Pages of a full simple list. Type 0, 1, 2 and 3 fill allFriends, allTempFriends,
    /// allBlackFriends and allApplyFriends; a page with index 0 clears its list first and later
    /// pages append. A null reply clears allFriends only, and every path ends with a HUD refresh.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2SimpleList_Ack msg)
    {
        if (msg == null || msg.m_listInfo == null)
        {
            if (onUpdateFriendList != null)
                onUpdateFriendList(null);
            allFriends.Clear();
            HUDSys.HUDManager.GetInstance.TriggerRefrashHUDType();
            return;
        }

        if (msg.m_type == 0)
        {
            if (msg.m_index == 0)
                allFriends.Clear();
            for (int i = 0; i < msg.m_listInfo.Count; i++)
            {
                allFriends.Add(msg.m_listInfo[i]);
            }
            // Listeners receive the shared allFriends list itself after each page, including
            // partial ones.
            if (onUpdateFriendList != null)
                onUpdateFriendList(allFriends);
        }
        else if (msg.m_type == 1)
        {
            if (msg.m_index == 0)
            {
                allTempFriends.Clear();
            }
            for (int i = 0; i < msg.m_listInfo.Count; i++)
            {
                allTempFriends.Add(msg.m_listInfo[i]);
            }
        }
        else if (msg.m_type == 2)
        {
            if (msg.m_index == 0)
                allBlackFriends.Clear();
            for (int i = 0; i < msg.m_listInfo.Count; i++)
            {
                allBlackFriends.Add(msg.m_listInfo[i]);
            }
        }
        else if (msg.m_type == 3)
        {
            if (msg.m_index == 0)
                allApplyFriends.Clear();
            for (int i = 0; i < msg.m_listInfo.Count; i++)
            {
                allApplyFriends.Add(msg.m_listInfo[i]);
            }
        }
        HUDManager.GetInstance.TriggerRefrashHUDType();
    }
    /// <summary>
    /// Set by ReqestFriendForLook; ReqestFriendForCharm sends the same request without it, and the
    /// reply uses the flag to decide whether to open the info panel or update charm in the chat
    /// view.
    /// </summary>
    bool InfoPanelOpen;
    public void ReqestFriendForLook(UInt64 id)
    {
        U2GS_Friend2ForLook_Request msg = new U2GS_Friend2ForLook_Request();
        msg.m_id = id;
        Network.Networker.Instance.SendMessage(msg);
        InfoPanelOpen = true;
    }

    public void ReqestFriendForCharm(UInt64 id)
    {
        U2GS_Friend2ForLook_Request msg = new U2GS_Friend2ForLook_Request();
        msg.m_id = id;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Builds a base info from the reply. Relation 0 maps to the friend type, 5, 6 and 8 to the
    /// cross-server type, any other value to the temporary type.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2ForLook_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        Friend2InfoBase frind = new Friend2InfoBase();
        frind.m_simple = new Friend2InfoSimple();
        frind.m_simple.m_id = msg.m_id;
        frind.m_simple.m_name = msg.m_name;
        frind.m_simple.m_level = msg.m_level;
        frind.m_like = msg.m_like;
        frind.m_isGiveLike = msg.m_isGiveLike;
        TFriendType friTy = msg.m_relation == 0 ? TFriendType.EFriendType_Friend : TFriendType.EFriendType_Temp;
        if (msg.m_relation == 5 || msg.m_relation == 6 || msg.m_relation == 8)
            friTy = TFriendType.EFriendType_Friend_cross;
        if (InfoPanelOpen)
        {
            NewFriendInfoPanel.Open(frind, friTy);
            // Cleared after one use, so the next reply goes to the chat view unless another look
            // request sets it again.
            InfoPanelOpen = false;
        }
        else
        {
            NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
            if (panel != null && panel.chat != null)
            {
                panel.chat.UpdateCharm(msg);
            }
        }
    }
    #endregion
        
    #region 个人名片
    /// <summary>
    /// Starts at 5, adds 15 for a picture, 10 for a signature, 5 for each of hometown, age,
    /// location, zodiac, birth month and blood type, and 5 per tag. Example: picture, signature,
    /// age and two tags give 5 + 15 + 10 + 5 + 10 = 45%. The sum is not clamped.
    /// </summary>
    public string GetCompleteDegree(Network.Messages.GS2U_Identity_Ack info)
    {
        if (info == null)
        {
            return "0%";
        }
        int percent = 5;
        //头像完善度
        if (info.m_idi_listPic != null && info.m_idi_listPic.Count > 0)
        {
            // Reads indices 0 to 2, so a non-empty picture list needs at least three entries here.
            if (info.m_idi_listPic[0].m_md5 != null || info.m_idi_listPic[1].m_md5 != null || info.m_idi_listPic[2].m_md5 != null)
            {
                percent += 15;
            }
        }

        //签名
        if (!string.IsNullOrEmpty(info.m_idi_sign))
        {
            percent += 10;
        }
        //故乡
        if (info.m_idi_hometown1 != 0)
        {
            percent += 5;
        }
        //年龄
        if (info.m_idi_age != 0)
        {
            percent += 5;
        }
        //所在地
        if (info.m_idi_location1 != 0)
        {
            percent += 5;
        }
        //星座
        if (info.m_idi_zodiac != 0)
        {
            percent += 5;
        }
        //生日
        if (info.m_idi_birthmonth != 0)
        {
            percent += 5;
        }
        //血型
        if (info.m_idi_bloodType != 0)
        {
            percent += 5;
        }
        //标签
        if (info.m_idi_listTag != null)
        {
            percent += info.m_idi_listTag.Count * 5;
        }
        return percent + "%";
    }

    /// <summary>
    /// A reply about the local role replaces playerCardInfo and notifies listeners only when
    /// RequestCardInfoByID asked for that; a reply about anyone else becomes lookedPlayerCardInfo
    /// and opens the role card in CheckOtherPanel.
    /// </summary>
    private void OnNetMessage(GS2U_Identity_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        // An age of 255 is replaced by the first value of identity_age_limit before the card is
        // stored.
        if (msg.m_idi_age == 255)
        {
            int[] list = Database.Cfgglobalsetup.GetIntArray("identity_age_limit");
            msg.m_idi_age = (byte)list[0];
        }
        if (msg.m_id == PelnoTra.LPersistentData.lpRoleId)
        {
            playerCardInfo = msg;
            // The flag is cleared after its first use, so later own-card replies update the cache
            // without notifying.
            if(isInitPlayerCardInfo)
            {
                isInitPlayerCardInfo = false;
                if (OnIDCardInfoChanged != null)
                {
                    OnIDCardInfoChanged(msg);
                    return;
                }
            }
        }
        else
        {
            lookedPlayerCardInfo = msg;
            Singleton<CheckOtherManager>.Instance.cardInfo = msg;
            CheckOtherPanel panel = UIManager.Instance.FindUISceneByType<CheckOtherPanel>();
            if (panel)
            {
                panel.AddPanelCode(CheckOtherPanel.PanelType.RoleCard);
            }
        }
    }

    /// <summary>
    /// A null reply or a null tag list clears the cached tags; listeners are notified either way,
    /// possibly with null.
    /// </summary>
    private void OnNetMessage(GS2U_IdentityEditTag_Ack msg)
    {
        if (playerCardInfo != null)
        {
            if (msg == null)
            {
                playerCardInfo.m_idi_listTag = null;
            }
            else
            {
                if (msg.m_idi_listTag == null)
                {
                    playerCardInfo.m_idi_listTag = null;
                }
                else
                {
                    playerCardInfo.m_idi_listTag = msg.m_idi_listTag;
                }
            }
        }

        if (OnIDCardInfoChanged != null)
            OnIDCardInfoChanged(msg);
    }

    /// <summary>
    /// Edit replies reuse the message type that sent the edit; each handler copies the new field
    /// into the cached own card and then notifies.
    /// </summary>
    private void OnNetMessage(U2GS2U_IdentityEditAge msg)
    {
        if (msg == null)
        {
            return;
        }
        if (playerCardInfo != null)
        {
            playerCardInfo.m_idi_age = msg.m_idi_age;
        }

        if (OnIDCardInfoChanged != null)
            OnIDCardInfoChanged(msg);
    }

    private void OnNetMessage(U2GS2U_IdentityEditBirth msg)
    {
        if (msg == null)
        {
            return;
        }
        if (playerCardInfo != null)
        {
            playerCardInfo.m_idi_birthmonth = msg.m_idi_birthmonth;
            playerCardInfo.m_idi_birthday = msg.m_idi_birthday;
        }

        if (OnIDCardInfoChanged != null)
            OnIDCardInfoChanged(msg);
    }

    private void OnNetMessage(U2GS2U_IdentityEditZodiac msg)
    {
        if (msg == null)
        {
            return;
        }
        if (playerCardInfo != null)
        {
            playerCardInfo.m_idi_zodiac = msg.m_idi_zodiac;
        }
        if (OnIDCardInfoChanged != null)
            OnIDCardInfoChanged(msg);
    }

    private void OnNetMessage(U2GS2U_IdentityEditBloodType msg)
    {
        if (msg == null)
        {
            return;
        }
        if (playerCardInfo != null)
        {
            playerCardInfo.m_idi_bloodType = msg.m_idi_bloodType;
        }
        if (OnIDCardInfoChanged != null)
            OnIDCardInfoChanged(msg);
    }

    private void OnNetMessage(U2GS2U_IdentityEditLocation msg)
    {
        if (msg == null)
        {
            return;
        }
        if (playerCardInfo != null)
        {
            playerCardInfo.m_idi_location1 = msg.m_idi_location1;
            playerCardInfo.m_idi_location2 = msg.m_idi_location2;
        }
        if (OnIDCardInfoChanged != null)
            OnIDCardInfoChanged(msg);
    }

    private void OnNetMessage(U2GS2U_IdentityEditHometown msg)
    {
        if (msg == null)
        {
            return;
        }
        if (playerCardInfo != null)
        {
            playerCardInfo.m_idi_hometown1 = msg.m_idi_hometown1;
            playerCardInfo.m_idi_hometown2 = msg.m_idi_hometown2;
        }
        if (OnIDCardInfoChanged != null)
            OnIDCardInfoChanged(msg);
    }

    /// <summary>
    /// Unlike the other edit handlers, this one notifies only when the own card is cached.
    /// </summary>
    private void OnNetMessage(U2GS2U_IdentityEditSign msg)
    {
        if (msg == null)
        {
            return;
        }
        if (playerCardInfo != null)
        {
            playerCardInfo.m_idi_sign = msg.m_idi_sign;
            if (OnIDCardInfoChanged != null)
                OnIDCardInfoChanged(msg);
        }
    }

    /// <summary>
    /// Replaces the cached picture list and lets an open PhotoSelectPanel reload it.
    /// </summary>
    private void OnNetMessage(GS2U_IdentityEditPic_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        if (playerCardInfo != null)
        {
            playerCardInfo.m_idi_listPic = msg.m_idi_listPic;
        }
        PhotoSelectPanel panel = UIManager.Instance.FindUISceneByType<PhotoSelectPanel>();
        if (panel != null)
        {
            panel.InitPic();
        }
    }



    #region 请求卡片信息
    /// <summary>
    /// Set by RequestCardInfoByID and consumed by the next identity reply about the local role.
    /// </summary>
    public bool isInitPlayerCardInfo = false;

    public void RequestCardInfoByID(ulong id, bool _isInitPlayerCardInfo)
    {
        isInitPlayerCardInfo = _isInitPlayerCardInfo;
        U2GS_Identity_Request msg = new U2GS_Identity_Request();
        msg.m_id = id;
        Networker.Instance.SendMessage(msg);
    }
    #endregion

    #region 修改个人信息
    /// <summary>
    /// Each edit sends its value; the server's echo is handled by the matching handler above.
    /// </summary>
    public void EditAge(byte age)
    {
        U2GS2U_IdentityEditAge msg = new U2GS2U_IdentityEditAge();
        msg.m_idi_age = age;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void EditBirth(byte birthMonth, byte birthDay)
    {
        U2GS2U_IdentityEditBirth msg = new U2GS2U_IdentityEditBirth();
        msg.m_idi_birthday = birthDay;
        msg.m_idi_birthmonth = birthMonth;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void EditZodiac(byte zodiac)
    {
        U2GS2U_IdentityEditZodiac msg = new U2GS2U_IdentityEditZodiac();
        msg.m_idi_zodiac = zodiac;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void EditBlood(byte blood)
    {
        U2GS2U_IdentityEditBloodType msg = new U2GS2U_IdentityEditBloodType();
        msg.m_idi_bloodType = blood;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void EditHometown(byte province, byte city)
    {
        U2GS2U_IdentityEditHometown msg = new U2GS2U_IdentityEditHometown();
        msg.m_idi_hometown1 = province;
        msg.m_idi_hometown2 = city;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void EditLocation(byte province, byte city)
    {
        U2GS2U_IdentityEditLocation msg = new U2GS2U_IdentityEditLocation();
        msg.m_idi_location1 = province;
        msg.m_idi_location2 = city;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Both tag requests are answered by GS2U_IdentityEditTag_Ack, which replaces the whole cached
    /// tag list.
    /// </summary>
    public void AddTab(List<byte> tabs)
    {
        U2GS_IdentityEditTagAdd_Request msg = new U2GS_IdentityEditTagAdd_Request();
        msg.m_idi_listTag = tabs;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void DeleteTab(byte tab)
    {
        U2GS_IdentityEditTagDel_Request msg = new U2GS_IdentityEditTagDel_Request();
        msg.m_idi_tag = tab;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void EditSign(string sign)
    {
        U2GS2U_IdentityEditSign msg = new U2GS2U_IdentityEditSign();
        msg.m_idi_sign = sign;
        Network.Networker.Instance.SendMessage(msg);
    }

    public void EditFace(List<byte> md5)
    {
        U2GS2U_IdentityEditFace msg = new U2GS2U_IdentityEditFace();
        msg.m_idi_face = md5;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Stores the new face bytes only when an own card is cached.
    /// </summary>
    private void OnNetMessage(U2GS2U_IdentityEditFace msg)
    {
        if (msg == null)
        {
            return;
        }
        if (playerCardInfo == null)
        {
            return;
        }
        playerCardInfo.m_idi_face = msg.m_idi_face;
    }
    #endregion

    #region Upload Photo
    /// <summary>
    /// Upload state captured by UploadPhotoRequestBegin: texture, data, md5, per-chunk size, add
    /// flag and target UI.
    /// </summary>
    private class OpratePhotoInfo
    {
        public List<byte> _md5;
        public uint _size;
        public bool _type;
        public UITexture _ui;
        public Texture2D _texture;
        public List<byte> _data;
        public OpratePhotoInfo()
        {

        }

        public OpratePhotoInfo(Texture2D texture, List<byte> data, List<byte> md5, uint size, bool type, UITexture textureUI)
        {
            _md5 = md5;
            _size = size;
            _type = type;
            _texture = texture;
            _data = data;
            _ui = textureUI;
        }
    }

    private OpratePhotoInfo currentOprateInfo;
    /// <summary>
    /// Announces an upload with the md5, the total byte count, the add flag and the slot index as a
    /// byte. The stored _size is the per-chunk limit, not the total.
    /// </summary>
    public void UploadPhotoRequestBegin(Texture2D texture, List<byte> byt, List<byte> md5, bool isAdd, UITexture textureUI, int index)
    {
        currentOprateInfo = new OpratePhotoInfo(texture, byt, md5, (uint)PersonalityPanelLogic.picEveryMaxLength, isAdd, textureUI);

        U2GS_IdentityPicUploadBegin_Request msg = new U2GS_IdentityPicUploadBegin_Request();
        msg.m_md5 = currentOprateInfo._md5;
        msg.m_size = (uint)byt.Count;
        Debug.LogError(msg.m_size);
        msg.m_opType = currentOprateInfo._type;
        msg.m_pos = (byte)index;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Sends picture bytes in chunks after the begin request. Data at or above picMaxLength opens a
    /// dialog instead of sending. Example with a 4000-byte chunk limit and 9000 bytes: the ceiling
    /// of 9000 / 4000 is 3 chunks, covering 0 to 3999, 4000 to 7999 and 8000 to 8999, with indexes
    /// 0, 1 and 2.
    /// </summary>
    public void UploadPhoto(Texture2D texture, List<byte> data, List<byte> md5, UITexture textureUI)
    {
        if (texture != null)
        {
            // A null texture skips everything; null data still shows the preview but sends no
            // chunks.
            if (data != null && data.Count >= PersonalityPanelLogic.picMaxLength)
            {
                CreateConfirmMsgPanel(Locale.TextManager.GetText_S(Locale.TextDef.personality_picTooLarge));
                return;
            }
            if (textureUI != null)
            {
                // The preview is set before any chunk is sent, so it shows even if the upload
                // later fails.
                textureUI.mainTexture = texture as Texture;
            }
            int count;
            int offset;
            if (data != null)
            {
                count = (int)Math.Ceiling((double)data.Count / (double)PersonalityPanelLogic.picEveryMaxLength);
                offset = 0;
                for (int i = 0; i < count; i++)
                {
                    Network.Messages.U2GS_IdentityPicUploadData_Request msg = new Network.Messages.U2GS_IdentityPicUploadData_Request();
                    // Stops once the offset has passed the end of the data.
                    if (data.Count - offset <= 0)
                    {
                        break;
                    }
                    else
                    {
                        if (data.Count - offset <= PersonalityPanelLogic.picEveryMaxLength)
                        {
                            msg.m_data = new List<byte>(data.GetRange(offset, data.Count - offset));
                        }
                        else
                        {
                            msg.m_data = new List<byte>(data.GetRange(offset, PersonalityPanelLogic.picEveryMaxLength));
                        }
                        msg.m_md5 = md5;
                        // Count and index are cast to byte, so more than 255 chunks would wrap.
                        msg.m_count = (byte)count;
                        msg.m_index = (byte)i;
                        Network.Networker.Instance.SendMessage(msg);
                        offset += PersonalityPanelLogic.picEveryMaxLength;
                    }
                }
            }
        }
    }
    #endregion

    

    /// <summary>
    /// Asks for players within distance of the current map location; the reply fills
    /// m_LBSFriendsDic under the same distance.
    /// </summary>
    public void RequestLBSNearFriends(int distance)
    {
        Debug.LogError(("发送请求的范围消息" + distance));
        U2GS_LBS_BesideRole_Request msg = new U2GS_LBS_BesideRole_Request();
        msg.m_lat = AMapPlugin.Interface.GetSelfLocation().x;
        msg.m_lng = AMapPlugin.Interface.GetSelfLocation().y;
        msg.m_dist = distance;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Sends the current location while GPS is on, and 1000.0 for both coordinates when it is off.
    /// </summary>
    public void UpdateMePosTOServer()
    {
        bool isOpen = AMapPlugin.Interface.GPSIsOpen();

        U2GS_LBS_Request msg = new U2GS_LBS_Request();
        msg.m_lat = isOpen ? AMapPlugin.Interface.GetSelfLocation().x : 1000.0f;
        msg.m_lng = isOpen ? AMapPlugin.Interface.GetSelfLocation().y : 1000.0f;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Returns the cached list for distance when it has entries. Otherwise it returns a new empty
    /// list and may send a request, whose reply fills the cache: it does so when the cache is
    /// empty, when the 60-second timer has passed, or when the player has moved 500 metres or more.
    /// </summary>
    public List<LBSRole> GetLBSList(int distance)
    {
        List<LBSRole> list = new List<LBSRole>();
        if (m_LBSFriendsDic.Count > 0)
        {
            // TryGetValue sets list to null when the key is missing, which the check below
            // handles.
            m_LBSFriendsDic.TryGetValue(distance, out list);
        }
        if (list != null && list.Count > 0)
        {
            return list;
        }
        else
        {
            list = new List<LBSRole>();
        }
        LBSFriendsPanel.Log("Manager:" + list.Count);
        double dis = CalculationLon_Lat(m_LBSoldPos.x, m_LBSoldPos.y, AMapPlugin.Interface.GetSelfLocation().x, AMapPlugin.Interface.GetSelfLocation().y);
        if (m_LBSFriendsDic.Count == 0)
        {
            m_lbsupdatetime = 0;
            m_LBSoldPos = AMapPlugin.Interface.GetSelfLocation();
            RequestLBSNearFriends(distance);
        }

        // dis was measured from the position before any request in this call, so the move test
        // uses the old m_LBSoldPos.
        if (m_lbsupdatetime > m_LBSUpdateTime || dis >= m_LBSupdateDis)
        {
            m_lbsupdatetime = 0;
            m_LBSoldPos = AMapPlugin.Interface.GetSelfLocation();
            RequestLBSNearFriends(distance);
        }
        return list;
    }

    /// <summary>
    /// Replaces the cached list for the reply's distance and refreshes the nearby view and push
    /// panel when they show that distance. A reply without a list leaves the distance uncached.
    /// </summary>
    private void OnNetMessage(GS2U_LBS_BesideRole_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();

        // Removed first so the Add below cannot throw on a duplicate key.
        m_LBSFriendsDic.Remove(msg.m_dist);
        if (msg.m_listRole == null)
        {
            if (msg.m_dist == LBSFriendsPanel.m_ShowDis && panel != null && panel.lbsFriendsPanel != null)
            {
                panel.lbsFriendsPanel.UpdateList();
            }
            return;
        }
        m_LBSFriendsDic.Add(msg.m_dist, msg.m_listRole);

        if (panel != null && panel.lbsFriendsPanel != null)
        {
            if (msg.m_dist == LBSFriendsPanel.m_ShowDis)
            {
                panel.lbsFriendsPanel.UpdateList();
            }
            else
            {
                // A reply for a different distance redraws the view at its currently selected
                // distance level.
                panel.lbsFriendsPanel.UpdateLBSShow(LBSFriendsPanel.m_LBSDisLevel[LBSFriendsPanel.m_lbsdisIndex]);
            }
        }
        PushFriendPanel panel2 = UIManager.Instance.FindUISceneByType<PushFriendPanel>();
        if (panel2 != null)
        {
            if (msg.m_dist == PushFriendPanel.m_ShowDis)
            {
                panel2.UpdateNearPanel();
            }
        }
    }

    /// <summary>
    /// 计算2个坐标的距离
    /// </summary>
    /// <param name="lat1"></param>
    /// <param name="lng1"></param>
    /// <param name="lat2"></param>
    /// <param name="lng2"></param>
    /// <returns></returns>
    public double CalculationLon_Lat(float lat1, float lng1, float lat2, float lng2)
    {
        const double earth_radius = 6371004.0;    //地球半径

        double a, distance;

        a = Math.Sqrt((lat1 - lat2) * (lat1 - lat2) + (lng1 - lng2) * (lng1 - lng2));
        distance = (a / 180) * Mathf.PI * earth_radius;
        return distance;
    }

    /// <summary>
    /// A one-button notice with no cancel button and no action on confirm.
    /// </summary>
    public static void CreateConfirmMsgPanel(string msg)
    {
        ButtonInformation confirmButton = new ButtonInformation();
        confirmButton.buttonName = Locale.TextManager.Instance.GetTextConfirm();
        confirmButton.buttonFunc = null;
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg
            , confirmButton, null, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Indexes 1 to 4 map to A, B, AB and O; any other value, including 0, returns "A".
    /// </summary>
    public string GetBloodName(int index)
    {
        string bloodName = "A";
        switch (index)
        {
            case 1:
                bloodName = "A";
                break;
            case 2:
                bloodName = "B";
                break;
            case 3:
                bloodName = "AB";
                break;
            case 4:
                bloodName = "O";
                break;
            default:
                break;
        }
        return bloodName;
    }

    /// <summary>
    /// Returns province and city names joined without a separator. A province id of 0, a city id of
    /// 0, or an id pair missing from the table all give an empty string.
    /// </summary>
    public string GetProvinceAndCity(byte provinceID, byte cityID)
    {
        string name = "";
        if (provinceID == 0)
        {
            name = "";
        }
        else
        {
            Database.Cfgidentity_area area;
            if (cityID == 0)
            {
                area = null;
            }
            else
            {
                area = Database.Cfgidentity_area.GetByProvinceAndCityID(provinceID, cityID);
            }
            string provinceName = area == null ? "" : area.area1;
            string cityName = area == null ? "" : area.area2;
            name = provinceName + cityName;
            
        }
        return name;
    }

    public void RequestChatWithOther(ulong id)
    {
        U2GS_Friend2WantChat_Request msg = new U2GS_Friend2WantChat_Request();
        msg.m_id = id;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Relation 2 only shows a prompt. For the other relations the reply sets lastTFriendType,
    /// finds the entry whose id matches the requested one, and opens NewFriendsPanel with that
    /// entry, which may be null. Relation 0 also replaces friendListInfo with a list built from the
    /// reply, and relation 4 stores strangerInfo and turns on the tip.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2WantChat_Ack msg)
    {
        if (msg == null)
        {
            return;
        }
        bool tip = false;
        if (msg.m_relation == 2)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.friend_27), null, null, 0, MsgPriority.Low, true, true);
        }
        else
        {
            Friend2InfoFormal selectInfo = null;
            if (msg.m_relation == 0)//好友
            {
                lastTFriendType = TFriendType.EFriendType_Friend;
                GS2U_Friend2FormalReset_Sync tmp = new GS2U_Friend2FormalReset_Sync();
                tmp.m_count = msg.m_count;
                tmp.m_hasAP = msg.m_hasAP;
                tmp.m_listInfo = msg.m_listInfo;
                tmp.m_page = msg.m_page;
                // The formal-list lookups now search this reply's entries until the next
                // formal-list reply.
                friendListInfo = tmp;
                if (msg.m_listInfo != null)
                {
                    for (int i = 0; i < msg.m_listInfo.Count; i++)
                    {
                        if (msg.m_listInfo[i].m_base.m_simple.m_id == msg.m_id)
                        {
                            selectInfo = msg.m_listInfo[i];
                            break;
                        }
                    }
                }
            }
            if (msg.m_relation == 5)
            {
                lastTFriendType = TFriendType.EFriendType_Server;
            }
            if (msg.m_relation == 1 || msg.m_relation == 4 || msg.m_relation == 3)//陌生人
            {
                lastTFriendType = TFriendType.EFriendType_Temp;
                if (msg.m_listInfo != null)
                {
                    GS2U_Friend2TempReset_Sync tmp = new GS2U_Friend2TempReset_Sync();
                    tmp.m_count = msg.m_count;
                    tmp.m_page = msg.m_page;
                    List<Friend2InfoBase> listInfo = new List<Friend2InfoBase>();
                    for (int i = 0; i < msg.m_listInfo.Count; i++)
                    {
                        if (msg.m_id == msg.m_listInfo[i].m_base.m_simple.m_id)
                        {
                            // No break here, so if the id appears twice the last match is kept.
                            selectInfo = msg.m_listInfo[i];
                        }
                        listInfo.Add(msg.m_listInfo[i].m_base);
                    }
                    tmp.m_listInfo = listInfo;
                }
                if (msg.m_relation == 4)
                {
                    strangerInfo = msg.m_info;
                    tip = true;
                }
            }
            // Reset before opening the chat, so the next incoming message sets the relation again.
            chatRelationShip = -1;
            NewFriendsPanel.Open(selectInfo, tip);
        }
    }

    /// <summary>
    /// Type 1 replaces the cross-server apply list and recomputes HaveApply from it alone. Type 0
    /// replaces the cross-server friend list, sorts it by last online time and refreshes the panel.
    /// A reply whose list is null changes nothing.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2CrossAll_Sync msg)
    {
        if (msg.m_type == 1)
        {
            if (msg.m_listAll != null)
            {
                if (m_crossApplylistInfo == null)
                {
                    m_crossApplylistInfo = new List<Friend2InfoCross>();
                }
                m_crossApplylistInfo = msg.m_listAll;
                bool hasApply = m_crossApplylistInfo.Count > 0;
                Singleton<FriendsManager>.Instance.HaveApply = hasApply;
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Friend);
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.ApplayFriend);
            }
        }
        if (msg.m_type == 0)
        {
            if (msg.m_listAll != null)
            {
                if (crossFriendListInfo == null)
                {
                    crossFriendListInfo = new List<Friend2InfoCross>();
                }
                // This empties the previous list object before the reply's list replaces the
                // reference.
                crossFriendListInfo.Clear();
                crossFriendListInfo = msg.m_listAll;
                if (crossFriendListInfo != null)
                {
                    // Returns 1 whenever a is not later than b, so the most recently online come
                    // first and equal times are never treated as equal.
                    crossFriendListInfo.Sort((a, b) => { return (a.m_timeLastOnline <= b.m_timeLastOnline) ? 1 : -1; });
                }
                NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();

                if (panel)
                {
                    panel.InitCrossFriendList(crossFriendListInfo);
                }
            }
        }
    }

    /// <summary>
    /// Adds or replaces the application by id (every matching entry is replaced), then removes any
    /// ids listed in m_listDel, and sets HaveApply from what is left.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2CrossAdd_Sync msg)
    {
        if (m_crossApplylistInfo == null)
        {
            m_crossApplylistInfo = new List<Friend2InfoCross>();
        }
        bool isSame = false;
        if (m_crossApplylistInfo != null)
        {
            for (int i = 0; i < m_crossApplylistInfo.Count; i++)
            {
                if (m_crossApplylistInfo[i].m_id == msg.m_info.m_id)
                {
                    m_crossApplylistInfo[i] = msg.m_info;
                    isSame = true;
                }
            }
        }

        if (!isSame)
        {
            m_crossApplylistInfo.Add(msg.m_info);
        }
        //删除跨服好友和过期的张三
        if (msg.m_listDel != null)
        {
            // Rebuilding into a new list avoids removing items from the list while iterating over
            // it.
            List<Friend2InfoCross> applyInfos = new List<Friend2InfoCross>();
            for (int j = 0; j < m_crossApplylistInfo.Count; j++)
            {
                if (!msg.m_listDel.Contains(m_crossApplylistInfo[j].m_id))
                {
                    applyInfos.Add(m_crossApplylistInfo[j]);
                }
            }
            m_crossApplylistInfo.Clear();
            m_crossApplylistInfo.AddRange(applyInfos);
        }

        bool hasApply = m_crossApplylistInfo.Count > 0;
        Singleton<FriendsManager>.Instance.HaveApply = hasApply;
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Friend);
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.ApplayFriend);
    }

    /// <summary>
    /// Removes the ids the server reports, refreshes red points and reloads an open apply panel;
    /// m_listDel is read without a null check.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2CrossAdd2Failed_Ack msg)
    {
        if (m_crossApplylistInfo == null)
        {
            m_crossApplylistInfo = new List<Friend2InfoCross>();
        }
        if (msg.m_listDel.Count != 0)
        {
            List<Friend2InfoCross> applyInfos = new List<Friend2InfoCross>();
            for (int j = 0; j < m_crossApplylistInfo.Count; j++)
            {
                if (!msg.m_listDel.Contains(m_crossApplylistInfo[j].m_id))
                {
                    applyInfos.Add(m_crossApplylistInfo[j]);
                }
            }
            m_crossApplylistInfo.Clear();
            m_crossApplylistInfo.AddRange(applyInfos);
        }
        bool hasApply = m_crossApplylistInfo.Count > 0;
        Singleton<FriendsManager>.Instance.HaveApply = hasApply;
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Friend);
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.ApplayFriend);

        ApplyFriendPanel panel = UIManager.Instance.FindUISceneByType<ApplyFriendPanel>();
        if (panel != null)
        {
            panel.InitApplyFriendList(m_crossApplylistInfo);
        }
    }

    /// <summary>
    /// An accepted cross-server application: the friend is added or replaced by id, the list is
    /// re-sorted, that id is removed from the apply list, and open panels and red points are
    /// refreshed.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2CrossAdd2_Ack msg)
    {
        if (msg.m_info == null)
        {
            return;
        }
        if (crossFriendListInfo == null)
        {
            crossFriendListInfo = new List<Friend2InfoCross>();
        }
        bool isSame = false;
        if (crossFriendListInfo != null)
        {
            for (int i = 0; i < crossFriendListInfo.Count; i++)
            {
                if (crossFriendListInfo[i].m_id == msg.m_info.m_id)
                {
                    crossFriendListInfo[i] = msg.m_info;
                    isSame = true;
                }
            }
        }

        if (!isSame)
        {
            crossFriendListInfo.Add(msg.m_info);
        }
        if (crossFriendListInfo != null)
        {
            crossFriendListInfo.Sort((a, b) => { return (a.m_timeLastOnline <= b.m_timeLastOnline) ? 1 : -1; });
        }
        ulong currentID = msg.m_info.m_id;
        List<Friend2InfoCross> tmpList = new List<Friend2InfoCross>();
        if (m_crossApplylistInfo != null)
        {
            for (int i = 0; i < m_crossApplylistInfo.Count; i++)
            {
                if (m_crossApplylistInfo[i].m_id != currentID)
                {
                    tmpList.Add(m_crossApplylistInfo[i]);
                }
            }
            m_crossApplylistInfo.Clear();
        }
        else
        {
            m_crossApplylistInfo = new List<Friend2InfoCross>();
        }
        m_crossApplylistInfo.AddRange(tmpList);

        //删除张三
        ApplyFriendPanel panel = UIManager.Instance.FindUISceneByType<ApplyFriendPanel>();


        NewFriendsPanel panel1 = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        if (panel != null)
        {
            panel.InitApplyFriendList(m_crossApplylistInfo);
        }
        if (panel1)
        {
            panel1.InitCrossFriendList(crossFriendListInfo);

        }

        bool hasApply = m_crossApplylistInfo.Count > 0;
        Singleton<FriendsManager>.Instance.HaveApply = hasApply;
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Friend);
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.ApplayFriend);
    }

    /// <summary>
    /// Rebuilds the cross-server friend list without the deleted id, re-sorts it, and refreshes the
    /// panel.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2CrossDel_Ack msg)
    {
        List<Friend2InfoCross> tmpList = new List<Friend2InfoCross>();
        for (int i = 0; i < crossFriendListInfo.Count; i++)
        {
            if (crossFriendListInfo[i].m_id != msg.m_id)
            {
                tmpList.Add(crossFriendListInfo[i]);
            }
        }
        crossFriendListInfo.Clear();
        crossFriendListInfo.AddRange(tmpList);
        if (crossFriendListInfo != null)
        {
            crossFriendListInfo.Sort((a, b) => { return (a.m_timeLastOnline <= b.m_timeLastOnline) ? 1 : -1; });
        }
        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();

        if (panel)
        {
            panel.InitCrossFriendList(crossFriendListInfo);
        }
    }

    /// <summary>
    /// Replaces both cross-server lists from the initial sync. The apply list is de-duplicated by
    /// id, keeping the first occurrence: ids [4, 7, 4] become [4, 7]. Lists of zero or one entry
    /// skip that pass.
    /// </summary>
    private void OnNetMessage(GS2U_Friend2CrossInit_Sync msg)
    {
        if (m_crossApplylistInfo == null)
        {
            m_crossApplylistInfo = new List<Friend2InfoCross>();
        }
        if (crossFriendListInfo == null)
        {
            crossFriendListInfo = new List<Friend2InfoCross>();
        }
        crossFriendListInfo = msg.m_listCross;
        if (crossFriendListInfo != null)
        {
            crossFriendListInfo.Sort((a, b) => { return (a.m_timeLastOnline <= b.m_timeLastOnline) ? 1 : -1; });
        }
        m_crossApplylistInfo = msg.m_listApply;
        List<Friend2InfoCross> tmpFriendList = new List<Friend2InfoCross>();
        bool isSame = false;
        if (m_crossApplylistInfo != null && m_crossApplylistInfo.Count > 1)
        {
            for (int i = 0; i < m_crossApplylistInfo.Count; i++)
            {
                isSame = false;
                for (int j = 0; j < tmpFriendList.Count; j++)
                {
                    if (m_crossApplylistInfo[i].m_id == tmpFriendList[j].m_id)
                    {
                        isSame = true;
                    }
                }
                if (!isSame)
                {
                    tmpFriendList.Add(m_crossApplylistInfo[i]);
                }
            }
            m_crossApplylistInfo.Clear();
            m_crossApplylistInfo.AddRange(tmpFriendList);
        }
        // A null apply list from the sync counts as no applications.
        bool hasApply = m_crossApplylistInfo != null && m_crossApplylistInfo.Count > 0;

        Singleton<FriendsManager>.Instance.HaveApply = hasApply;
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Friend);
        Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.ApplayFriend);
    }

    /// <summary>
    /// Count of local applications on the cached page plus cross-server applications.
    /// </summary>
    public int GetApply()
    {
        int applyCount = 0;
        int crossApplyCount = 0;
        if (applyListInfo != null && applyListInfo.m_listInfo != null)
        {
            applyCount = applyListInfo.m_listInfo.Count;
        }
        if (m_crossApplylistInfo != null)
        {
            crossApplyCount = m_crossApplylistInfo.Count;
        }

        return applyCount + crossApplyCount;
    }
    /// <summary>
    /// Recomputes HaveMessage from the isRead flags in cashAllChats, so calling it also overwrites
    /// the flag set by incoming chat.
    /// </summary>
    public bool GetNewMsg()
    {
        HaveMessage = false;
        foreach (var key in cashAllChats)
        {
            if (!key.Value.isRead)
                HaveMessage = true;
        }
        return HaveMessage;
    }

    /// <summary>
    /// True when either the local or the cross-server applicant list has entries; it does not write
    /// HaveApply.
    /// </summary>
    public bool UpdateApplayRedPoint()
    {
        bool applyFlag = false;
        bool crossApplyFlag = false;
        if (applyListInfo != null && applyListInfo.m_listInfo != null)
        {
            applyFlag = applyListInfo.m_listInfo.Count > 0;
        }
        if (m_crossApplylistInfo != null)
        {
            crossApplyFlag = m_crossApplylistInfo.Count > 0;
        }
        return applyFlag || crossApplyFlag;
    }

    public bool UpdateRedPoint()
    {
        return GetNewMsg();
    }

    /// <summary>
    /// 获取上线时间
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    public static string GetLastOnlineTip(DateTime dt)
    {
        string str = "";
        DateTime now = GameTime.GetCurDateTime;
        if (now.Year > dt.Year)
        {
            str = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.partner_show_days), 7);
        }
        else if (now.Year == dt.Year && now.Month > dt.Month)
        {
            str = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.partner_show_days), 7);
        }
        else if (now.Year == dt.Year && dt.Month == now.Month && now.Day - dt.Day >= 7)
        {
            str = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.partner_show_days), 7);
        }
        else if (now.Year == dt.Year && dt.Month == now.Month && now.Day - dt.Day < 7 && now.Day - dt.Day > 0)
        {
            str = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.partner_show_days), now.Day - dt.Day);
        }
        else if (now.Year == dt.Year && dt.Month == now.Month && now.Day == dt.Day && now.Hour - dt.Hour > 0)
        {
            str = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.partner_show_hours), now.Hour - dt.Hour);
        }
        else if (now.Year == dt.Year && dt.Month == now.Month && now.Day == dt.Day && now.Hour == dt.Hour && now.Minute - dt.Minute > 0)
        {
            str = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.friend_17), now.Minute - dt.Minute);
        }
        else
        {
            str = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.friend_17), 1);
        }
        return str;
    }

    /// <summary>
    /// Returns the mail view of an open NewFriendsPanel, or null.
    /// </summary>
    public MailPanel GetMail()
    {
        NewFriendsPanel panel = UIManager.Instance.FindUISceneByType<NewFriendsPanel>();
        if (panel != null && panel.mail != null)
        {
            return panel.mail;
        }
        return null;
    }

    /// <summary>
    /// Searches the full simple friend list and the cross-server list, and does not stop at the
    /// first match.
    /// </summary>
    public bool IsMyFriendByRoleId(ulong roleId)
    {
        bool isFriend = false;
        if (allFriends != null)
        {
            for (int i = 0; i < allFriends.Count; i++)
            {
                if (allFriends[i].m_id == roleId)
                {
                    isFriend = true;
                }
            }
        }
        if (crossFriendListInfo != null)
        {
            for (int i = 0; i < crossFriendListInfo.Count; i++)
            {
                if (crossFriendListInfo[i].m_id == roleId)
                {
                    isFriend = true;
                }
            }
        }
        return isFriend;
    }
    /// <summary>
    /// Repacks a 64-bit id: the low 31 bits, 13 serial bits taken from bit 31 upward and 10 server
    /// bits taken from bit 44 upward become (low &lt;&lt; 23) | (server &lt;&lt; 13) | serial.
    /// Example: low 1, serial 2 and server 3 give 8388608 + 24576 + 2 = 8413186.
    /// </summary>
    public static long getShortUID(long oldUID)
    {
        int range = 10;
        int serialRange = 13;
        int timeRange = 31;

        long SN = (oldUID) & Int32.MaxValue;
        long serialNumber = oldUID >> timeRange & 0x1FFF;//获取13位作为serialNumber
        long serverID = (oldUID >> (serialRange + timeRange)) & ((1 << range) - 1);
        return SN << (range + serialRange) | (serverID << serialRange) | serialNumber;

    }

    /// <summary>
    /// Places a marker named after the local player at the current location with the player's head
    /// picture; without a picture, no marker is created.
    /// </summary>
    public void InitLBS()
    {
        Texture2D headPic = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(PelnoTra.LPersistentData.lpRoleId, true, true);
        if (headPic == null)
        {
            Debug.LogError("自己头像为空" + headPic);
            return;
        }
        Debug.LogError("自己GetSelfLocation" + AMapPlugin.Interface.GetSelfLocation());
        AMapPlugin.Interface.CreateMarker(PelnoTra.LPersistentData.localPlayer.GetProp_Name(), AMapPlugin.Interface.GetSelfLocation(), headPic);
    }

    /// <summary>
    /// Removes the marker by the same name InitLBS used; it does nothing when the map interface or
    /// the local player is null.
    /// </summary>
    public void ClearLBS()
    {
        if (AMapPlugin.Interface != null && PelnoTra.LPersistentData.localPlayer != null)
        {
            AMapPlugin.Interface.RemoveMarker(PelnoTra.LPersistentData.localPlayer.GetProp_Name());
        }
    }
    #endregion
}
