/*
 * Fills a scrolling rank list for cross-server arena results. ComponentStart passes a list to
 * UpdateRankInfo, which sorts it by rank, clears old rows, sets the local player's rank line and
 * restarts the UpdateRank coroutine; OnEnable also starts that coroutine. UpdateRank writes each
 * entry into a hidden template row and clones it, one row per frame, placing rows 60 units apart
 * by list position. Ranks 1 to 3 show an icon instead of a number.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PelnoTra;
using Network;
using Network.Messages;

public class CurArenaRank : MonoBehaviour
{
    /// <summary>
    /// Icons for ranks 1, 2 and 3 in that order; rank n uses index n - 1.
    /// </summary>
    string[] m_rankIconName = new string[3] 
    { 
        "rank_rich"
        ,"rank_white"
        ,"rank_black"
    };

    const float spaceIng = 60f;
    /// <summary>
    /// Progress through infoList shared by every UpdateRank run; OnEnable does not reset it, so a
    /// run started there continues from the first entry not yet built.
    /// </summary>
    int loadNum = 0;

    UILabel m_battleInfoLab;
    UILabel[] m_rankInfoLab = new UILabel[6];

    UIScrollView m_scrollView;
    GameObject m_rankListParent;
    GameObject m_rankCloneItem;
    UISprite m_posIcon;

    List<CrosArenaBattleRank> infoList;

    void Awake()
    {
        m_battleInfoLab = transform.FindChild("Info/Value").GetComponent<UILabel>();

        m_scrollView = transform.FindChild("List").GetComponent<UIScrollView>();
        m_rankListParent = transform.FindChild("List/Grid").gameObject;

        var cloneTransform = transform.FindChild("RankItemClone");
        // Zero scale hides the template while it stays in the hierarchy as the source for the
        // cloned rows.
        cloneTransform.localScale = Vector3.zero;
        m_rankCloneItem = cloneTransform.gameObject;

        m_posIcon = cloneTransform.FindChild("Icon").GetComponent<UISprite>();

        for (int i = 0, imax = m_rankInfoLab.Length; i < imax; ++i)
        {
            m_rankInfoLab[i] = cloneTransform.FindChild(i.ToString()).GetComponent<UILabel>();
        }
    }

    void OnEnable()
    {
        StartCoroutine(UpdateRank());
    }

    IEnumerator UpdateRank()
    {
        if (infoList != null)
        {
            while (loadNum < infoList.Count)
            {
                var result = infoList[loadNum];
                if (result != null)
                {
                    // Ranks outside 1 to 3, including 0 and negatives, show the number and clear
                    // the icon name.
                    if (result.m_rankID > 0 && result.m_rankID <= m_rankIconName.Length)
                    {
                        UIResourPath.SetAllSprite(ResourceType.Public, m_posIcon, m_rankIconName[result.m_rankID - 1]);
                        m_rankInfoLab[0].text = string.Empty;
                    }
                    else
                    {
                        m_rankInfoLab[0].text = result.m_rankID.ToString();
                        m_posIcon.spriteName = string.Empty;
                    }

                    m_rankInfoLab[1].text = result.m_name;
                    m_rankInfoLab[2].text = Database.Cfgserverstrings.ParseNotice(result.m_servername);
                    m_rankInfoLab[3].text = Goods.GoodsValue.GetEquipCareer((int)result.m_career);
                    m_rankInfoLab[4].text = result.m_force.ToString();
                    m_rankInfoLab[5].text = result.m_arenaVal.ToString();
                    GameObject rankItemObj = NGUITools.AddChild(m_rankListParent, m_rankCloneItem);
                    if (rankItemObj != null)
                    {
                        // The position uses loadNum rather than a count of added rows, so a null
                        // entry leaves a gap: with a null second entry, the third row still sits
                        // at -120.
                        rankItemObj.transform.localPosition = new Vector3(0, -loadNum * spaceIng, 0);
                        yield return new WaitForEndOfFrame();
                    }
                }

                loadNum++;
            }
        }

        m_scrollView.ResetPosition();
    }

    void UpdateRankInfo(List<CrosArenaBattleRank> info)
    {
        infoList = info;
        if (info != null)
        {
            // Sorts the caller's list in place, ascending by rank id, before anything reads it.
            info.Sort((a, b) =>
            {
                return a.m_rankID - b.m_rankID;
            });
        }

        ClearItemInfo();
        SetLpRankDesc(info);
        StopAllCoroutines();
        loadNum = 0;
        // Stops any loader that is still running before starting a new one, since they share loadNum.
        StartCoroutine(UpdateRank());
    }

    void ClearItemInfo()
    {
        var parentTransform = m_rankListParent.transform;
        for (int i = 0; i < parentTransform.childCount; ++i)
        {
            GameObject.Destroy(parentTransform.GetChild(i).gameObject);
        }
    }

    void SetLpRankDesc(List<CrosArenaBattleRank> info)
    {
        ulong myId = LPersistentData.lpRoleId;
        CrosArenaBattleRank myArenaInfo = null;
        if (info != null)
        {
            myArenaInfo = info.Find(t => { return t.m_roleID == myId; });
        }

        if (myArenaInfo == null)
        {
            // A player missing from the list gets the off-list text with the arena rank name
            // filled in; otherwise the label shows the rank prefix followed by the rank id.
            m_battleInfoLab.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.rank_my_rank_off), Locale.TextManager.GetText_S(Locale.TextDef.crossServer_Arena_RankName));
        }
        else
        {
            m_battleInfoLab.text = Locale.TextManager.GetText_S(Locale.TextDef.fightall_MyRank) + myArenaInfo.m_rankID;
        }
    }

    public void ComponentStart(List<CrosArenaBattleRank> info)
    {
        UpdateRankInfo(info);
    }
}
