/*
 * Shows the player's team in up to four member slots, each with level, name, HP bar, leader mark
 * and head picture, and hosts child progress panels created from a prefab. Open and Close find the
 * single scene instance through UIManager. OnUIResLoaded caches the slot widgets, wires the hide
 * button and the no-team buttons, then fills the slots once from NewTeamManager's current team.
 * SetTeamMember rebuilds TeamList, which pairs player ids with slot transforms, and
 * OnPicDownloadHandler searches that list to swap a slot's icon for a loaded head texture.
 */
using System.Collections.Generic;
using UnityEngine;
using Network.Messages;
using Database;
using Network;
using Common;
using Locale;
using Res;
using System;
using Friends;

public class ActivityProcessPanel : UIScene
{
    /// <summary>
    /// Localized level suffix, loaded in OnUIResLoaded and appended after each member's level
    /// number.
    /// </summary>
    string levelStr = "";
    #region public method

    /// <summary>
    /// Reuses the open instance and re-activates it if it was hidden; the prefab is loaded only
    /// when no instance exists.
    /// </summary>
    public static ActivityProcessPanel Open()
    {
        ActivityProcessPanel panel = UIManager.Instance.FindUISceneByType<ActivityProcessPanel>();
        if (null == panel)
        {
            panel = UIManager.Instance.OpenScene<ActivityProcessPanel>("UI/Panel/ActivityProcessPanel/ActivityProcessPanel", false, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        return panel;
    }

    /// <summary>
    /// 关闭当前UI场景
    /// </summary>
    public static void Close()
    {
        ActivityProcessPanel panel = UIManager.Instance.FindUISceneByType<ActivityProcessPanel>();
        if (null != panel)
        {
            UIManager.Instance.CloseScene(panel);
        }
    }

    #endregion

    #region UIScene Methods
    GameObject teamObj;
    
    /// <summary>
    /// Fixes the slot count, so the prefab must have children Member0 to Member3 under team, each
    /// with an HpBar; a missing one makes OnUIResLoaded throw.
    /// </summary>
    const int MaxMemberNum = 4;
    /// <summary>
    /// Slot transforms and their HP bars are parallel arrays with the same slot index.
    /// </summary>
    Transform[] m_members = null;
    GameObject memberCountFlag = null;
    UILabel memberCountLabel = null;
    UIProgressBar[] m_memberHpBar = null;
    GameObject noTeamObj = null;
    GameObject creatTeam = null;
    GameObject teamHall = null;
    Transform processParent;
    /// <summary>
    /// Prefab cached by the first InitProcessPanel call; later calls reuse it even if they pass a
    /// different path.
    /// </summary>
    UnityEngine.Object processPanel;
    GameObject hideBtn;
    /// <summary>
    /// True once the tweens have played forward; each click plays the opposite direction and then
    /// flips this flag.
    /// </summary>
    bool mIsHide;
    TweenPosition tp;
    TweenRotation tr;
    protected override void OnUIResLoaded()
    {
        hideBtn = rootTransform.Find("Anchor/offset/hide").gameObject;
        tp = rootTransform.Find("Anchor/offset").GetComponent<TweenPosition>();
        tr = hideBtn.GetComponent<TweenRotation>();
        UIEventListener.Get(hideBtn).onClick = (GameObject o) =>
        {
            if (mIsHide)
            {
                tp.PlayReverse();
                tr.PlayReverse();
            }
            else
            {
                tp.PlayForward();
                tr.PlayForward();
            }
            mIsHide = !mIsHide;
        };
        teamObj = rootTransform.Find("Anchor/offset/team").gameObject;

        // Read once here, so SetTeamMember must not run before OnUIResLoaded.
        levelStr = TextManager.GetText_S(TextDef.level);

        m_members = new Transform[MaxMemberNum];
        m_memberHpBar = new UIProgressBar[MaxMemberNum];
        for (int i = 0; i < MaxMemberNum; i++)
        {
            m_members[i] = rootTransform.Find("Anchor/offset/team/Member" + i.ToString());
            m_memberHpBar[i] = m_members[i].FindChild("HpBar").GetComponent<UIProgressBar>();
        }

        memberCountFlag = rootTransform.Find("Anchor/offset/ToggleGroup/Team/countFlag").gameObject;
        memberCountLabel = rootTransform.Find("Anchor/offset/ToggleGroup/Team/countFlag/value").GetComponent<UILabel>();

        noTeamObj = rootTransform.Find("Anchor/offset/team/noteam").gameObject;
        creatTeam = rootTransform.Find("Anchor/offset/team/noteam/creatTeam").gameObject;
        teamHall = rootTransform.Find("Anchor/offset/team/noteam/teamHall").gameObject;

        UIEventListener creatListener = UIEventListener.Get(creatTeam);
        UIEventListener hallListener = UIEventListener.Get(teamHall);

        // Both no-team buttons share one handler that only shows the same system prompt.
        creatListener.onClick = hallListener.onClick = (_)=>
            {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.team_string_30));
            };

        // Passing true also requests head pictures for every member shown.
        SetTeamMember(Singleton<NewTeamManager>.Instance.myTeamInfo, true);
    }

    /// <summary>
    /// Each call creates a new copy of the prefab under the process node and adds a new component
    /// of type T to it, so repeated calls give separate panels.
    /// </summary>
    public T InitProcessPanel<T>(string path,Vector3 position) where T :MonoBehaviour
    {
        if (processParent == null)
        {
            processParent = rootTransform.Find("Anchor/offset/process");
        }

        if (processPanel == null)
        {
            processPanel = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>(path);
        }

        // The loaded asset must be a GameObject prefab; any other type makes the cast give null.
        GameObject gameObj = GameObject.Instantiate(processPanel) as GameObject;
        gameObj.transform.parent = processParent;
        gameObj.transform.localPosition = position;
        // Setting parent keeps world scale, so the local scale is reset to one to undo the
        // parent's scaling.
        gameObj.transform.localScale = Vector3.one;

        Type type = typeof(T);

        return gameObj.AddComponent(type) as T;
    }

    public void SetTeamMember(GS2U_MyTeamInfo myTeamInfo, bool updateHead)
    {
        // 先把列表清空
        TeamList.Clear();

        int i;
        // A null team means no team: every slot and the member count are hidden and the no-team
        // block is shown.
        if (myTeamInfo == null)
        {
            for (i = 0; i < m_members.Length; i++)
            {
                m_members[i].gameObject.SetActive(false);
                // Slots are hidden both by deactivating and by zero scale, and shown by undoing
                // both, throughout this method.
                m_members[i].localScale = Vector3.zero;
            }
            memberCountFlag.SetActive(false); // 队伍人数显示
            noTeamObj.SetActive(true);
            noTeamObj.transform.localScale = Vector3.one;
            return;
        }
        noTeamObj.SetActive(false);
        noTeamObj.transform.localScale = Vector3.zero;
        // Slots past the member count are hidden; entries beyond the fourth are not shown.
        int memberCount = myTeamInfo.m_infos.Count;
        memberCountFlag.SetActive(true); // 队伍人数显示
        memberCountLabel.text = memberCount.ToString();
        for (i = 0; i < m_members.Length; i++)
        {
            if (memberCount > i)
            {
                TeamMemberInfo info = myTeamInfo.m_infos[i];
                m_members[i].gameObject.SetActive(true);
                m_members[i].localScale = Vector3.one;

                UILabel lvLabel = m_members[i].Find("lv").GetComponent<UILabel>();
                UILabel nameLabel = m_members[i].Find("Name").GetComponent<UILabel>();
                // Three looks: m_code 0 greys the text, HP bar and every sprite; a member on
                // another map greys only the text and HP bar; a member on the same map is drawn in
                // white.
                if (info.m_code == 0)
                {
                    lvLabel.text = "[929292FF]" + info.m_level + levelStr + "[-]";
                    m_members[i].Find("HpBar/Fore").GetComponent<UISprite>().color = Color.grey;
                    nameLabel.text = "[929292FF]" + info.m_playerName + "[-]";
                    m_members[i].Find("Icon").GetComponent<UISprite>().color = Color.grey; 
                    m_members[i].Find("Sprite").GetComponent<UISprite>().color = Color.grey;
                    m_members[i].Find("Leader").GetComponent<UISprite>().color = Color.grey;
                }
                else if (!Singleton<NewTeamManager>.Instance.IsInSameMap(info.m_playerID))
                {
                    lvLabel.text = "[929292FF]" + info.m_level + levelStr + "[-]";
                    m_members[i].Find("HpBar/Fore").GetComponent<UISprite>().color = Color.grey;
                    nameLabel.text = "[929292FF]" + info.m_playerName + "[-]";
                    m_members[i].Find("Icon").GetComponent<UISprite>().color = Color.white;
                    m_members[i].Find("Sprite").GetComponent<UISprite>().color = Color.white;
                    m_members[i].Find("Leader").GetComponent<UISprite>().color = Color.white;
                }
                else
                {
                    lvLabel.text = "[FFFFFFFF]" + info.m_level + levelStr + "[-]";
                    m_members[i].Find("HpBar/Fore").GetComponent<UISprite>().color = Color.white;
                    nameLabel.text = "[FFFFFFFF]" + info.m_playerName + "[-]";
                    m_members[i].Find("Icon").GetComponent<UISprite>().color = Color.white;
                    m_members[i].Find("Sprite").GetComponent<UISprite>().color = Color.white;
                    m_members[i].Find("Leader").GetComponent<UISprite>().color = Color.white;
                }
                m_members[i].FindChild("Leader").gameObject.SetActive(info.m_playerID == myTeamInfo.m_base.m_leaderID); // 队长标志
                // The generic icon is set first; OnPicDownloadHandler may later hide it in favour
                // of a head texture.
                PlayerCareer.SetHeadIcon(info.m_race, info.m_sex, (int)info.m_career, info.m_head, m_members[i].FindChild("Icon").GetComponent<UISprite>());
                // Server percent 0 to 100 maps to bar value 0 to 1, for example 75 gives 0.75.
                m_memberHpBar[i].value = info.m_hpPercent / 100f; // 血条
                // 加入到聊天列表中
                NewFriendChatPanel.ChatInfoTrans ffa = new NewFriendChatPanel.ChatInfoTrans(info.m_playerID, m_members[i]);
                if (!TeamList.Equals(ffa))
                {
                    TeamList.Add(ffa);
                }
                // With updateHead false the slot keeps whatever head picture or icon it already
                // shows.
                if (updateHead)
                {
                    OnPicDownloadHandler(info.m_playerID);
                }
            }
            else
            {
                m_members[i].localScale = Vector3.zero;
                m_members[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Emptied at the start of each SetTeamMember call and refilled with one entry per shown
    /// member.
    /// </summary>
    List<NewFriendChatPanel.ChatInfoTrans> TeamList = new List<NewFriendChatPanel.ChatInfoTrans>();

    /// <summary>
    /// For each list entry whose id matches, asks RoleHeadPicManager for the head texture; if one
    /// is returned the Texture child shows it and Icon is hidden, otherwise Icon is shown and
    /// Texture hidden.
    /// </summary>
    void OnPicDownloadHandler(ulong id)
    {
        if (TeamList.Count > 0)
        {
            for (int i = 0; i < TeamList.Count; i++)
            {
                if (id == TeamList[i].sendId)
                {
                    Texture2D tex = Singleton<RoleHeadPicManager>.Instance.GetRoleHeadPic(TeamList[i].sendId, true, true);
                    UITexture headView = TeamList[i].trans.FindChild("Texture").GetComponent<UITexture>();
                    GameObject icon = TeamList[i].trans.FindChild("Icon").gameObject;
                    if (tex != null && headView != null)
                    {
                        icon.SetActive(false);
                        headView.gameObject.SetActive(true);
                        headView.mainTexture = tex;
                    }
                    else
                    {
                        icon.SetActive(true);
                        headView.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    #endregion
}
