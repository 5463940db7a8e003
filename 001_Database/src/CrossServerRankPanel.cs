using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using UnityEngine;

/// <summary>
/// The cross-server exploit ranking an NPC shows: rank, name, server, force and exploit of each
/// player the server sends.
/// </summary>
public class CrossServerRankPanel : UIScene
{
    private Transform m_list;

    /// <summary>
    /// Asks the server for the ranking; the panel opens when it answers.
    /// </summary>
    public static void OpenCrossServerRankPanel()
    {
        Networker.Instance.SendMessage(new U2GS_RequestCrosRanks());
    }

    public static void SetRankInfo(List<CrosBattleExploit> ranks)
    {
        CrossServerRankPanel panel = Game.GlobalUI.sharedInstance.Get<CrossServerRankPanel>(Game.GlobalUI.GroupId.Default);
        if (panel != null)
        {
            panel.Fill(ranks == null ? new List<CrosBattleExploit>() : ranks);
        }
    }

    protected override void OnUIResLoaded()
    {
        m_list = rootTransform.Find("Anchor/Offset/List");
        UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonClose").gameObject).onClick = OnClickClose;
    }

    private void Fill(List<CrosBattleExploit> ranks)
    {
        CloneItemsForList(m_list, ranks.Count, (Transform row, int i) =>
        {
            CrosBattleExploit rank = ranks[i];
            row.Find("Rank").GetComponent<UILabel>().text = rank.m_rankID.ToString();
            row.Find("Name").GetComponent<UILabel>().text = rank.m_name;
            row.Find("Server").GetComponent<UILabel>().text = rank.m_servername;
            row.Find("Force").GetComponent<UILabel>().text = rank.m_force.ToString();
            row.Find("Exploit").GetComponent<UILabel>().text = rank.m_exploit.ToString();
        });
    }

    private void OnClickClose(GameObject go)
    {
        UIManager.Instance.CloseScene(this);
    }
}
