/*
 * Fills a guild boss damage ranking scene: damage rows, the player's own row and the current buff
 * level, plus a button that opens GuildBossBuyBuffPanel. The two Updateinfo overloads write server
 * messages into transforms cached in OnUIResLoaded, so that load must run before they are called.
 * Damage uses GuildBossPanel.GetHurt for the same 10000-unit format.
 */
using System;
using UnityEngine;
using Common;
using Database;
using Locale;
using Network.Messages;

namespace Guild
{
    public class GuildBossRankPanel : UIScene
    {
        public static int CurBuffIndex = 0;
        GameObject rankprefab;
        Transform RankList;
        Transform MyRank;
        UIArrayTexture Bufflevel;
        /// <summary>
        /// Unlike GuildBossPanel.Open, an existing instance is returned without being reactivated.
        /// </summary>
        public static GuildBossRankPanel Open()
        {
            GuildBossRankPanel panel = UIManager.Instance.FindUISceneByType<GuildBossRankPanel>(false);
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<GuildBossRankPanel>("UI/Panel/GuildBoss/GuildBossRankPanel",
                        false, true);                
            }
            return panel;            
        }

        protected override void OnUIResLoaded()
        {
            rankprefab = base.rootTransform.FindChild("Offset/Left/tmp").gameObject;            
            RankList = base.rootTransform.FindChild("Offset/Left/list");
            MyRank = base.rootTransform.FindChild("Offset/Left/player");
            Bufflevel= base.rootTransform.FindChild("Offset/Right/num").GetComponent<UIArrayTexture>();
            UIEventListener.Get(base.rootTransform.FindChild("Offset/Right/sprite").gameObject).onClick +=
                delegate(GameObject go)
                {
                    GuildBossBuyBuffPanel.Open();
                };
        }

        /// <summary>
        /// Rows are reused by position, extra rows are cloned from the template, and surplus rows
        /// are hidden before the grid repositions, so repeated updates keep one visible row per
        /// entry.
        /// </summary>
        public void Updateinfo(GS2U_GuildBossRank info)
        {
            int i = 0;
            for (; i < info.m_listHurtList.Count;i++)
            {
                if (i < RankList.childCount)
                { 
                    SetRankItem(RankList.GetChild(i), info.m_listHurtList[i], i);
                    RankList.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    GameObject go = NGUITools.AddChild(RankList.gameObject, rankprefab);
                    SetRankItem(go.transform, info.m_listHurtList[i], i);
                    go.SetActive(true);
                }
            }
            for (; i < RankList.childCount;i++)
            {
                RankList.GetChild(i).gameObject.SetActive(false);
            }
            RankList.GetComponent<UIGrid>().Reposition();
            Bufflevel.SetStrContent(info.m_buffLevel.ToString(), Color.white,'\u0016');
        }

        /// <summary>
        /// Skipped when the own-rank row was not found on load; the name comes from local role
        /// data, not from the message.
        /// </summary>
        public void Updateinfo(GS2U_MyGuildBossRank info)
        {
            if (MyRank != null)
            {
                MyRank.FindChild("Index").GetComponent<UILabel>().text = info.m_rank.ToString();
                MyRank.FindChild("Score").GetComponent<UILabel>().text = GuildBossPanel.GetHurt(info.m_myhurt);
                MyRank.FindChild("Name").GetComponent<UILabel>().text = PelnoTra.LPersistentData.props.
                        GetBaseProp<string>(RolebaseAttribute.Name);
            }
        }

        /// <summary>
        /// index is zero-based, so the shown rank is index + 1.
        /// </summary>
        void SetRankItem(Transform item,GuildHurtList info,int index)
        {
            item.FindChild("Index").GetComponent<UILabel>().text = (index + 1).ToString();
            item.FindChild("Name").GetComponent<UILabel>().text = info.m_name;
            item.FindChild("Score").GetComponent<UILabel>().text = GuildBossPanel.GetHurt(info.m_hurt);
        }

        protected override void OnPreDestroy()
        {
            base.OnPreDestroy();
        }

        void Close(GameObject go)
        {
            GuildBossRankPanel p = UIManager.Instance.FindUISceneByType<GuildBossRankPanel>(false);
            if (p != null)
                UIManager.Instance.CloseScene(p, true);
        }

    }

}
