/*
 * Builds the cross-server arena history rank list from the entries passed to ComponentStart.
 * Entries are sorted newest first and old rows destroyed. A coroutine then writes each entry into
 * a hidden template's labels and clones the template, one row per frame. loadNum keeps the
 * progress, so enabling the object again continues from the next unbuilt row. A header label shows
 * how many entries belong to the local player.
 */
using Common;
using Fashion;
using Goods;
using Locale;
using Network.Messages;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityObject = UnityEngine.Object;

public class HistoryArenaRank : MonoBehaviour
{
    //富豪王 白富美 高富帅
    private string[] m_rankIconName = new string[] { "rank_rich", "rank_white", "rank_black" };
    //日期 名字 区服 职业 战力 竞技值
    private UILabel[] m_rankInfoLab = new UILabel[6];
    //ITEM 间隔
    private const float spaceIng = 60;

    /// <summary>
    /// Index of the next entry to clone; only ClearItemInfo resets it.
    /// </summary>
    int loadNum = 0;
    UILabel m_battleInfoLab;


    UIScrollView m_scrollView;

    GameObject m_rankListParent;

    GameObject m_rankCloneItem;
    List<CrosArenaBattleHighRank> infoList;
    void Awake()
    {
        m_battleInfoLab = transform.FindChild("Info/Value").GetComponent<UILabel>();
        m_scrollView = transform.FindChild("List").GetComponent<UIScrollView>();
        m_rankListParent = transform.FindChild("List/Grid").gameObject;
        Transform item = transform.FindChild("RankItemClone");
        // The template is scaled to zero so that it stays hidden in the view.
        item.localScale = Vector3.zero;
        m_rankCloneItem = item.gameObject;
        for (int i = 0, MaxI = m_rankInfoLab.Length; i < MaxI; i++)
        {
            m_rankInfoLab[i] = item.FindChild(i.ToString()).GetComponent<UILabel>();
        }
    }
    void OnEnable()
    {
        StartCoroutine(UpdateRank());
    }

    /// <summary>
    /// Each clone copies the labels as they stand at that moment, so the entry's values are written
    /// first. Rows stack downward by spaceIng per index. Null entries add no row but still advance
    /// loadNum, which leaves a gap. The scroll view is reset once the loop ends.
    /// </summary>
    IEnumerator UpdateRank()
    {
        if (infoList!=null)
        {
            while (loadNum < infoList.Count)
            {
                //0日期 1角色名 2区服 3职业 4战力 5竞技值
                CrosArenaBattleHighRank info = infoList[loadNum];
                if (info != null)
                {
                    m_rankInfoLab[0].text = GameTime.GetTimeYMD(GameTime.GetDataTimeBySerTime(info.m_time));
                    m_rankInfoLab[1].text = info.m_name;
                    m_rankInfoLab[2].text = Database.Cfgserverstrings.ParseNotice(info.m_servername);
                    m_rankInfoLab[3].text = GoodsValue.GetEquipCareer((int)info.m_career);
                    m_rankInfoLab[4].text = info.m_force.ToString();
                    m_rankInfoLab[5].text = info.m_arenaVal.ToString();
                    GameObject subItem = NGUITools.AddChild(m_rankListParent, m_rankCloneItem);

                    if (subItem != null)
                    {
                        subItem.transform.localPosition = new Vector3(0, -(loadNum * spaceIng), 0);
                        yield return new WaitForEndOfFrame();
                    }
                }
                loadNum++;
            }
        }
        m_scrollView.ResetPosition();
    }
    void UpdateRankInfo(List<CrosArenaBattleHighRank> info)
    {
        infoList = info;
        if (info!=null)
            info.Sort((a,b)=> { return a.m_time > b.m_time ? -1 : 1; });
        ClearItemInfo();
        SetLpRankDesc(info);
        // Stops any build in progress before restarting from loadNum 0, so two coroutines never
        // add rows at once.
        StopAllCoroutines();
        StartCoroutine(UpdateRank());
    }

    void ClearItemInfo()
    {
        Transform root = m_rankListParent.transform;
        for (int i = 0; i < root.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount stays the same and every
            // old row is removed.
            UnityObject.Destroy(root.GetChild(i).gameObject);
        }
        loadNum = 0;
    }

    void SetLpRankDesc(List<CrosArenaBattleHighRank> info)
    {
        // Counts the entries with the local player's role id. With none, a localized
        // not-on-the-list message is shown instead.
        ulong lpRoleId = PelnoTra.LPersistentData.lpRoleId;
        int m = 0;
        if (info != null)
        {
            for (int i = 0; i < info.Count; i++)
            {
                if (info[i] != null &&
                    info[i].m_roleID == lpRoleId)
                {
                    m++;
                }
            }
        }
        if (m>0)
        {
            m_battleInfoLab.text = string.Format("上榜次数{0}",m);
        }
        else
        {
            m_battleInfoLab.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.rank_my_rank_off),
                Locale.TextManager.GetText_S(Locale.TextDef.crossServer_Arena_RankName));
        }
    }
    public void ComponentStart(List<CrosArenaBattleHighRank> info)
    {
        UpdateRankInfo(info);
    }
}
