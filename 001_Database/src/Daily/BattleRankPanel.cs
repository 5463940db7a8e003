/*
 * Shows a kill ranking list plus a rank and kill count in an info area. For each BattleInfo,
 * SetRankInfo fills the RankItemClone template and clones it into a UIGrid. On later calls it
 * reuses existing grid rows by index, adds rows for extra entries and hides rows that are left
 * over. FillRankItem picks a medal sprite for ranks 1 to 3 and a numeric label for the rest.
 * Clicking the background closes the panel.
 */
using System.Collections.Generic;
using Locale;
using UI;
using Network.Messages;
using UnityEngine;
using Common;
using PelnoTra;

namespace Daily
{
    public class BattleRankPanel : UIScene
    {
        string lpName;

        UILabel m_name;
        UILabel m_killCount;

        GameObject m_rankItemClone;

        UILabel m_itemPosLabel;
        UISprite m_itemPosIcon;
        UILabel m_itemName;
        UILabel m_itemNum;

        UIGrid m_rank;

        /// <summary>
        /// pos goes into the label found at Info/Name, and num goes into Info/KillCount.
        /// </summary>
        public void UpdateBattleInfo(int pos, int num)
        {
            m_killCount.text = num.ToString();
            m_name.text = pos.ToString();
        }

        public void SetRankInfo(List<BattleInfo> list)
        {
            // Once the grid has rows it is refilled by index. Missing rows are cloned from the
            // template and rows beyond the list are hidden.
            if (m_rank.GetChildList().Count > 0)
            {
                // Refill path. Existing children are overwritten in place and activated, so rows
                // hidden by an earlier shorter list come back.
                int childCount = m_rank.transform.childCount;
                for (int i = 0; i < list.Count; i++)
                {
                    if (i < childCount)
                    {
                        Transform child = m_rank.transform.GetChild(i);
                        FillRankItem(child, list[i]);
                        child.gameObject.SetActive(true);
                    }
                    else
                    {
                        // The template is filled before it is cloned, so the new row copies those
                        // values. The template keeps the last filled entry's data.
                        FillRankItem(m_rankItemClone.transform, list[i]);
                        GameObject added = NGUITools.AddChild(m_rank.gameObject, m_rankItemClone);
                        // Rows are named by rank position, for example "4".
                        added.name = list[i].m_rankPos.ToString();
                        added.SetActive(true);
                    }
                }

                // Leftover rows are hidden, not destroyed, so they can be reused. For example, 8
                // rows and a 5-entry list hides children 5 to 7.
                for (int i = list.Count; i < childCount; i++)
                {
                    m_rank.transform.GetChild(i).gameObject.SetActive(false);
                }

                // Asks the UIGrid to lay out again, because the set of active rows changed.
                m_rank.repositionNow = true;
                return;
            }

            // First fill: each entry becomes a new clone of the freshly filled template.
            for (int i = 0; i < list.Count; i++)
            {
                FillRankItem(m_rankItemClone.transform, list[i]);

                GameObject go = NGUITools.AddChild(m_rank.gameObject, m_rankItemClone);
                go.name = list[i].m_rankPos.ToString();
                go.SetActive(true);
            }
        }

        private void FillRankItem(Transform go, BattleInfo bi)
        {
            // These child paths must exist in each row. Otherwise FindChild returns null and
            // GetComponent throws.
            UILabel posLabel = go.FindChild("Pos/Label").GetComponent<UILabel>();
            UILabel nameLabel = go.FindChild("Name").GetComponent<UILabel>();
            UILabel killLabel = go.FindChild("Value").GetComponent<UILabel>();
            UISprite posIcon = go.FindChild("Pos/Icon").GetComponent<UISprite>();

            int rank = bi.m_rankPos;
            if (rank == 1)
            {
                posIcon.spriteName = "rank_rich";
            }
            else if (rank == 2)
            {
                posIcon.spriteName = "rank_white";
            }
            else if (rank == 3)
            {
                posIcon.spriteName = "rank_black";
            }
            else
            {
                posLabel.text = rank.ToString();
            }

            // Only one of icon and number is visible. A rank of 0 or below takes the icon side
            // without setting a sprite, so the icon keeps whatever sprite it had before.
            posIcon.gameObject.SetActive(rank <= 3);
            posLabel.gameObject.SetActive(rank > 3);

            nameLabel.text = bi.m_name;
            killLabel.text = bi.m_killCount.ToString();
        }

        protected override void OnUIResLoaded()
        {
            // Resolves the template and grid once. SetRankInfo and FillRankItem depend on these
            // paths.
            m_rankItemClone = rootGameObject.transform.FindChild("Anchor/Rank/RankItemClone").gameObject;
            m_itemPosLabel = rootGameObject.transform.FindChild("Anchor/Rank/RankItemClone/Pos/Label").GetComponent<UILabel>();
            m_itemPosIcon = rootGameObject.transform.FindChild("Anchor/Rank/RankItemClone/Pos/Icon").GetComponent<UISprite>();
            m_itemName = rootGameObject.transform.FindChild("Anchor/Rank/RankItemClone/Name").GetComponent<UILabel>();
            m_itemNum = rootGameObject.transform.FindChild("Anchor/Rank/RankItemClone/Value").GetComponent<UILabel>();
            m_rank = rootGameObject.transform.FindChild("Anchor/Rank/List/Grid").GetComponent<UIGrid>();

            m_name = rootGameObject.transform.FindChild("Anchor/Info/Name").GetComponent<UILabel>();
            m_killCount = rootGameObject.transform.FindChild("Anchor/Info/KillCount").GetComponent<UILabel>();

            // Reads the local player's name from the persisted base properties.
            lpName = PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name);

            UIEventListener.Get(rootGameObject.transform.FindChild("Anchor/Bg").gameObject).onClick += OnClick;
        }

        private void OnClick(GameObject go)
        {
            // Closes this panel through UIManager.
            Common.UIManager.Instance.CloseScene(this);
        }
    }
}
