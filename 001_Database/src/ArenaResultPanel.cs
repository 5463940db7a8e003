/*
 * Shows the end-of-battle scoreboard for a cross-server arena match and counts down to leaving the
 * copy map on its own. Open reuses a panel that already exists or opens it from its resource path.
 * In either case it then calls SetInfo, which clears old rows, reads the leave countdown from the
 * map config, finds the local player's camp in the battle list and starts the UpdateRank
 * coroutine. UpdateRank writes each entry into one hidden template row and clones it, one row per
 * frame. OnUpdate lowers m_restTime, and at zero, or when the leave button is clicked,
 * LeaveCopyMap closes the panel and sends a leave message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;
using Network.Messages;
using PelnoTra;
using Common;
using Database;

public class ArenaResultPanel : UIScene
{
    /// <summary>
    /// Labels on the template row, found by child names "0" to "5"; UpdateRank fills them with
    /// name, server, kills, force, hurt and arena value in that order.
    /// </summary>
    UILabel[] m_rankInfoLab = new UILabel[6];

    /// <summary>
    /// Vertical gap between cloned rows: the n-th added row sits at y = -n * 60, so the third row
    /// lands at -120.
    /// </summary>
    const float spaceIng = 60f;
    /// <summary>
    /// Seconds left before the panel leaves the copy map by itself; only UpdateLeaveTime sets it
    /// and only OnUpdate lowers it.
    /// </summary>
    float m_restTime = 0f;
    /// <summary>
    /// Index of the next battle-list entry UpdateRank will process; SetInfo resets it to 0 so a new
    /// list starts from the top.
    /// </summary>
    int loadNum = 0;

    GameObject m_leaveBtn;
    UILabel m_leaveBtnLab;
    UILabel m_battleInfoLab;

    List<ArenaBattle> m_result;

    UIScrollView m_scrollView;
    GameObject m_rankListParent;
    GameObject m_rankCloneItem;
    UISprite m_cloneItemBG;

    public static ArenaResultPanel Open(GS2U_ArenaBattleList info)
    {
        var obj = UIManager.Instance.FindUISceneByType<ArenaResultPanel>();
        if (obj == null)
        {
            obj = UIManager.Instance.OpenScene<ArenaResultPanel>("UI/Panel/CrossServerArena/ArenaResultPanel", true, true);
        }
        else
        {
            obj.rootGameObject.SetActive(true);
        }

        obj.SetInfo(info);

        return obj;
    }

    public static void Close()
    {
        ArenaResultPanel obj = UIManager.Instance.FindUISceneByType<ArenaResultPanel>();
        if (obj != null)
            UIManager.Instance.CloseScene(obj);
    }

    protected override void OnUIResLoaded()
    {
        var anchor = rootTransform.FindChild("Anchor");

        m_leaveBtn = anchor.FindChild("Button").gameObject;
        m_leaveBtnLab = anchor.FindChild("Button/Label").GetComponent<UILabel>();

        m_battleInfoLab = anchor.FindChild("Info/Value").GetComponent<UILabel>();

        m_scrollView = anchor.FindChild("Rank/List").GetComponent<UIScrollView>();
        m_rankListParent = anchor.FindChild("Rank/List/Grid").gameObject;

        var cloneTransform = anchor.FindChild("Rank/RankItemClone");
        // Zero scale keeps the template invisible while it stays in the hierarchy as the source
        // for every cloned row.
        cloneTransform.localScale = Vector3.zero;
        m_rankCloneItem = cloneTransform.gameObject;

        // Background sprite of the template, recoloured before each clone to mark the local camp
        // against the other.
        m_cloneItemBG = cloneTransform.GetComponent<UISprite>();

        for (int i = 0, imax = m_rankInfoLab.Length; i < imax; ++i)
        {
            m_rankInfoLab[i] = cloneTransform.FindChild(i.ToString()).GetComponent<UILabel>();
        }

        UIEventListener.Get(anchor.FindChild("ButtonClose").gameObject).onClick += (go) =>
                {
                    UIManager.Instance.CloseScene(this);
                };

        // The leave button takes the same path OnUpdate takes when the countdown reaches zero.
        UIEventListener.Get(m_leaveBtn.gameObject).onClick += LeaveCopyMap;
    }

    public override void OnUpdate()
    {
        // Time.deltaTime is scaled time, so this countdown slows or stops with the game's time
        // scale.
        m_restTime -= Time.deltaTime;
        if (m_restTime <= 0)
        {
            LeaveCopyMap(null);
            return;
        }

        // The cast truncates, so 4.7 seconds left is shown as 4.
        m_leaveBtnLab.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.common_leave), (int)m_restTime);
    }

    void LeaveCopyMap(GameObject go)
    {
        UIManager.Instance.CloseScene(this);

        U2GS_LeaveCopyMap sendMsgFight = new U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage(sendMsgFight);
    }

    void UpdateLeaveTime()
    {
        // Only a map config with type 3 and subtype 17 supplies a countdown; any other map, or a
        // missing config, leaves m_restTime unchanged.
        var data = Cfgmapsetting.Get(WorldState.activeScene.mapId);
        if (data != null)
        {
            if (data.type == 3 && data.subtype == 17)
            {
                m_restTime = data.finish_time;
            }
        }
    }

    /// <summary>
    /// Each clone keeps the text its template had when it was copied, so every label must be
    /// written before AddChild. index counts only rows actually added, so null entries leave no
    /// gap, while loadNum counts every entry seen.
    /// </summary>
    IEnumerator UpdateRank(int myCamp)
    {
        if (m_result != null)
        {
            int index = 0;
            while (loadNum < m_result.Count)
            {
                var result = m_result[loadNum];
                if (result != null)
                {
                    // Green when the entry's camp equals the local player's camp, red otherwise.
                    m_cloneItemBG.color = myCamp == result.m_camp ? Color.green : Color.red;

                    m_rankInfoLab[0].text = result.m_name;
                    m_rankInfoLab[1].text = Cfgserverstrings.ParseNotice(result.m_servername);
                    m_rankInfoLab[2].text = result.m_killnum.ToString();
                    m_rankInfoLab[3].text = result.m_force.ToString();
                    m_rankInfoLab[4].text = result.m_hurt.ToString();
                    m_rankInfoLab[5].text = result.m_arenaVal.ToString();
                    GameObject rankItemObj = NGUITools.AddChild(m_rankListParent, m_rankCloneItem);
                    if (rankItemObj != null)
                    {
                        rankItemObj.transform.localPosition = new Vector3(0, -index * spaceIng, 0);
                        index++;
                        // One frame per added row, so a list of 20 entries takes about 20 frames
                        // to finish; a failed clone skips the wait.
                        yield return new WaitForEndOfFrame();
                    }
                }

                loadNum++;
            }
        }

        // Runs once after the loop even when m_result is null.
        m_scrollView.ResetPosition();
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so childCount does not shrink during the loop
    /// and every child is visited.
    /// </summary>
    void ClearItemInfo()
    {
        var parentTransform = m_rankListParent.transform;
        for (int i = 0; i < parentTransform.childCount; ++i)
        {
            GameObject.Destroy(parentTransform.GetChild(i).gameObject);
        }
    }

    void SetInfo(GS2U_ArenaBattleList info)
    {
        if (info != null)
        {
            ClearItemInfo();
            UpdateLeaveTime();
            // Halts a loader still filling the previous list before loadNum is reset; two loaders
            // sharing loadNum would skip or duplicate rows.
            StopAllCoroutines();
            loadNum = 0;

            // Camp 2 stays in use when the local player is not in the battle list.
            int myCamp = 2;
            ulong myId = LPersistentData.lpRoleId;
            var myArenaInfo = info.m_bList == null ? null : info.m_bList.Find(t => { return t.m_id == myId; });
            if (myArenaInfo != null)
            {
                myCamp = (int)myArenaInfo.m_camp;
            }

            // The win text is chosen when the local camp equals the winning side m_res; if the
            // player was not found, camp 2 is compared instead.
            m_battleInfoLab.text = Locale.TextManager.GetText_S(myCamp == info.m_res
                ? Locale.TextDef.fightall_sucess 
                : Locale.TextDef.fightall_losing);


            m_result = info.m_bList;
            if (m_result != null)
            {
                StartCoroutine(UpdateRank(myCamp));
            }
        }
    }
}
