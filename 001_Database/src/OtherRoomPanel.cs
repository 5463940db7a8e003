/*
 * Runs the popup shown while the player visits another player's home. Open stores the visited
 * home's info in a static field before the scene loads, and OnUIResLoaded reads it to wire the
 * buttons, build the friend list and fill the labels through Init. Leaving goes through the leave
 * panel or the countdown mask. Those paths first end any local furniture interaction, then after
 * half a second close the panel and send U2GS_LeaveCopyMap. Going home instead sends
 * U2GS_EnterHome. OnPreDestroy cancels the three timers this class may start and clears the
 * manager's record of the visited home.
 */
using System;
using UnityEngine;
using Network;
using Common;
using Network.Messages;
using PelnoTra;


public class OtherRoomPanel : UIScene
{
    UnityEngine.Transform mTran;

    UILabel lvLabel;
    UILabel nameLabel;
    UILabel stylishLabel;

    GameObject tmp;
    UIScrollView scroll;

    GameObject sendBtn;
    GameObject returnBtn;

    GameObject leavePanel;
    GameObject backToMyHome;
    GameObject back;
    GameObject leavePanelClose;

    Transform closeList;
    Transform friendListTran;
    Transform closeSprite;

    GameObject maskPanel;
    UILabel countDownLabel;
    GameObject okBtn;

    HomeManager mgr;

    /// <summary>
    /// Static so Open can set it before the instance exists; OnUIResLoaded, Init, the present
    /// button and UpdatePanel all read it.
    /// </summary>
    static GS2U_HomeInfo otherInfo;

    HomeFriendListPanel friendListPanel;

    public override UISceneType sceneType { get { return UISceneType.PopUp; } }

    protected override void OnUIResLoaded()
    {
        // Stays true for the panel's whole life; OnPreDestroy puts it back to false.
        UIMask.forceHide = true;
        mgr = Singleton<HomeManager>.Instance;

        mTran = rootTransform.Find("Anchor");
        lvLabel = mTran.Find("TopLeft/RoomInfo/Level").GetComponent<UILabel>();
        nameLabel = mTran.Find("TopLeft/RoomInfo/Name").GetComponent<UILabel>();
        stylishLabel = mTran.Find("TopLeft/RoomInfo/stylish").GetComponent<UILabel>();

        tmp = mTran.Find("TopLeft/RoomInfo/Toggle/Clone").gameObject;
        scroll = mTran.Find("TopLeft/RoomInfo/Toggle/FriendsPanel/Panel").GetComponent<UIScrollView>();
        
        sendBtn = mTran.Find("TopRight/PresentBtn").gameObject;
        UIEventListener.Get(sendBtn).onClick += delegate(GameObject o)
        {
            // A gift is allowed only when the player has marriage info and its m_id equals the
            // visited home's owner ID; either failure shows the same home_cantgive prompt.
            if (Singleton<NewMarriageManager>.Instance.marrigaeInfo == null)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.home_cantgive)
                    , null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            if (Singleton<NewMarriageManager>.Instance.marrigaeInfo.m_id != otherInfo.m_ownerID)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.home_cantgive)
                    , null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            PresentFurniPanel.Open(otherInfo);
        };
        returnBtn = mTran.Find("TopRight/ReturnBtn").gameObject;
        UIEventListener.Get(returnBtn).onClick += delegate(GameObject o)
        {
            leavePanel.SetActive(true);
        };

        // Init is given otherInfo.m_ownerID directly, so Open must have set otherInfo before the
        // resources finish loading.
        friendListPanel = scroll.gameObject.AddComponent<HomeFriendListPanel>();
        friendListPanel.Init(tmp, otherInfo.m_ownerID);
        
        leavePanel = mTran.Find("leavePanel").gameObject;
        backToMyHome = mTran.Find("leavePanel/backToMyHome").gameObject;
        UIEventListener.Get(backToMyHome).onClick += ClickBackToMyHome;

        back = mTran.Find("leavePanel/back").gameObject;
        UIEventListener.Get(back).onClick += delegate(GameObject o)
        {
            Singleton<Furniture.FurnitureDataManager>.Instance.EndLocalFurnitureInteraction();
            // The id is kept so OnPreDestroy can cancel the delayed close. The this == null check
            // uses Unity's destroyed-object comparison, so nothing runs if the panel was destroyed
            // during the half second.
            timeID2 = TimerUtil.SetTimeOut(0.5f, delegate()
            {
                if (this == null) { return; }
                Close();
                U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
                Networker.Instance.SendMessage(msg);
            });
        };

        leavePanelClose = mTran.Find("leavePanel/close").gameObject;
        UIEventListener.Get(leavePanelClose).onClick += delegate(GameObject o)
        {
            leavePanel.SetActive(false);
        };

        friendListTran = mTran.Find("TopLeft/RoomInfo/Toggle/FriendsPanel");
        closeList = mTran.Find("TopLeft/RoomInfo/Toggle/CloseBtn");
        closeSprite = mTran.Find("TopLeft/RoomInfo/Toggle/CloseBtn/Sprite");
        UIEventListener.Get(closeList.gameObject).onClick += CloseList;

        maskPanel = mTran.Find("maskPanel").gameObject;
        countDownLabel = mTran.Find("maskPanel/InformationText/Text").GetComponent<UILabel>();
        okBtn = mTran.Find("maskPanel/ButtonOne").gameObject;
        UIEventListener.Get(okBtn).onClick += delegate(GameObject o)
        {
            Singleton<Furniture.FurnitureDataManager>.Instance.EndLocalFurnitureInteraction();
            // Same delayed leave as the leave panel's back button, tracked separately in timeID3.
            timeID3 = TimerUtil.SetTimeOut(0.5f, delegate()
            {
                if (this == null) { return; }
                Close();
                U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
                Networker.Instance.SendMessage(msg);
            });
        };

        Init();
        
        SetPanelBoxCollider(false);
    }

    /// <summary>
    /// Reuses an open instance by reactivating it; otherwise it loads the prefab. In both cases
    /// otherInfo is replaced first.
    /// </summary>
    public static OtherRoomPanel Open(GS2U_HomeInfo roleInfo)
    {
        otherInfo = roleInfo;
        OtherRoomPanel panel = UIManager.Instance.FindUISceneByType<OtherRoomPanel>();

        if (panel == null)
        {
            panel = UIManager.Instance.OpenScene<OtherRoomPanel>("UI/Panel/Home/OtherRoomPanel");
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        panel.SetPanelBoxCollider(false);
        return panel;
    }

    /// <summary>
    /// Does nothing when no OtherRoomPanel is open, so the timer callbacks can call it safely.
    /// </summary>
    public static void Close()
    {
        OtherRoomPanel panel = UIManager.Instance.FindUISceneByType<OtherRoomPanel>();
        if (panel != null)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }


    void Init()
    {
        if (otherInfo == null) { return; }
        lvLabel.text = otherInfo.m_homeLvl.ToString();
        nameLabel.text = otherInfo.m_ownerName.ToString();
        stylishLabel.text = otherInfo.m_stylish.ToString();
    }

    /// <summary>
    /// Format string for the countdown; it is filled from localized text in OpenMaskPanel and gets
    /// the seconds left as its argument.
    /// </summary>
    String timeLabel = "";
    /// <summary>
    /// CloseList moves the toggle button to downPos when the friend list is shown and to upPos when
    /// it is hidden; downRo turns the arrow sprite 180 degrees around Z.
    /// </summary>
    Vector3 downPos = new Vector3(-15f, -460f, 0);
    Vector3 upPos = new Vector3(-15f, -145f, 0);
    Vector3 downRo = new Vector3(0, 0, 180f);

    int timeID;
    int countTime;

    int timeID2;
    int timeID3;

    public void OpenMaskPanel()
    {
        timeLabel = Locale.TextManager.GetText_S(Locale.TextDef.home_leavecountdown);
        
        // CountDown is called once right away, so the label shows 5 at once. Each timer tick then
        // shows 4, 3, 2, 1, and the tick after that finds 0 and leaves. That is about five seconds
        // in all.
        countTime = 5;
        timeID = TimerUtil.SetTimeOut(1f, CountDown, -1, null);
        CountDown();
        maskPanel.SetActive(true);
    }

    void CountDown()
    {
        // At zero, the repeating timer is removed before Close so it cannot fire again on a closed
        // panel.
        if (countTime <= 0)
        {
            TimerUtil.RemoveTimeOut(timeID);
            Close();
            U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
            Networker.Instance.SendMessage(msg);
            return;
        }
        countDownLabel.text = string.Format(timeLabel, countTime);
        countTime--;
    }

    /// <summary>
    /// Replaces the static info, then refreshes the labels and rebuilds the friend list for the new
    /// owner.
    /// </summary>
    public void UpdatePanel(GS2U_HomeInfo roleInfo)
    {
        otherInfo = roleInfo;

        Init();

        friendListPanel.UpdatePanel(otherInfo.m_ownerID);
    }

    //--------回自己家----------
    void ClickBackToMyHome(GameObject obj)
    {
        // The furniture interaction ends even when the method then returns early because the
        // player's own home info is missing.
        Singleton<Furniture.FurnitureDataManager>.Instance.EndLocalFurnitureInteraction();
        //检测自己家信息是否存在
        if (mgr.GetMyHomeInfo() == null)
        {
            return;
        }
        U2GS_EnterHome msg = new U2GS_EnterHome();
        RolePropertyComponent rolePropertyComponent = LPersistentData.props;
        // Falls back to role ID 0 when no persistent role properties are loaded.
        msg.m_roleID = rolePropertyComponent == null ? 0 : rolePropertyComponent.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        msg.m_flag = 1;
        Networker.Instance.SendMessage(msg);
        
        MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
        if (mainPanel != null)
        {
            mainPanel.DetectionUI();
        }
        // Closing comes after the enter request is sent, and the loading panel opens last.
        Close();
        HomeLoadingPanel.Open();
    }

    //--------好友列表开启关闭----------
    void CloseList(GameObject obj)
    {
        // The list's visibility is held only in its scale. A zero scale means hidden, so this
        // click shows it and flips the arrow.
        if (friendListTran.localScale == Vector3.zero)
        {
            friendListTran.localScale = Vector3.one;
            closeSprite.localRotation = Quaternion.Euler(downRo);
        }
        else
        {
            friendListTran.localScale = Vector3.zero;
            closeSprite.localRotation = Quaternion.Euler(Vector3.zero);
        }
        // Decided after the toggle. Once shown, the button moves to y -460; once hidden, it moves
        // to y -145.
        closeList.localPosition = friendListTran.localScale == Vector3.one ? downPos : upPos;
    }

    protected override void OnPreDestroy()
    {
        UIMask.forceHide = false;
        TimerUtil.RemoveTimeOut(timeID);
        TimerUtil.RemoveTimeOut(timeID2);
        TimerUtil.RemoveTimeOut(timeID3);
        // Clears the manager's visited-home info, so nothing keeps the other home's data after the
        // panel is gone.
        mgr.otherHomeInfo = null;
    }
}
