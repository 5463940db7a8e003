/*
 * Shows a guild battle scoreboard from a GS2U_GuildBattleResult message kept in a static field.
 * One list holds the player's own side and the other the opposing side, each sorted by score, and
 * each guild's total is drawn with a UIArrayTexture. When the battle ended by time, GuildManager's
 * guildID decides which side is the player's, and a victory or defeat sprite replaces the close
 * button. UpdateScoreRank takes a newer message, destroys the cloned rows and builds them again.
 * The quit button leaves the copy map through ActivityPanel.
 */
using UnityEngine;
using UICommon;
using Network.Messages;
using System;
using System.Collections.Generic;
using Common;


namespace Guild
{
    public class GuildBattleInfoPanel : UIScene
    {
        GameObject E_item;
        GameObject M_item;
        GameObject myselfList;
        GameObject myselfTotalScore;
        GameObject enemyList;
        GameObject enemyTotalScore;
        GameObject Result;
        GameObject ButtonClose;
        GameObject Quit;
        /// <summary>
        /// Static so that Open can store the message before the instance exists, and Init can read
        /// it after the UI loads.
        /// </summary>
        static GS2U_GuildBattleResult result;

        /// <summary>
        /// If the panel is already open, only the stored message changes; rows are rebuilt only
        /// through UpdateScoreRank.
        /// </summary>
        public static GuildBattleInfoPanel Open(GS2U_GuildBattleResult msg)
        {
            result = msg;

            GuildBattleInfoPanel panel = UIManager.Instance.FindUISceneByType<GuildBattleInfoPanel>();
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<GuildBattleInfoPanel>("UI/Panel/Guild/GuildBattleInfoPanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }

            return panel;
        }

        public static void Close()
        {
            GuildBattleInfoPanel panel = UIManager.Instance.FindUISceneByType<GuildBattleInfoPanel>();
            if (panel != null)
            {
                UIManager.Instance.CloseScene(panel);
            }
        }

        protected override void OnUIResLoaded()
        {
            UIEventListener.Get(rootTransform.Find("Static/ButtonClose").gameObject).onClick = (go) =>
            {
                UIManager.Instance.CloseScene(this);
            };

            M_item = rootTransform.Find("myself/List/List/M_Item").gameObject;
            E_item = rootTransform.Find("enemy/List/List/E_Item").gameObject;
            myselfList = rootTransform.Find("myself/List/List").gameObject;
            Result = rootTransform.Find("result").gameObject;
            ButtonClose = rootTransform.Find("Static/ButtonClose").gameObject;
            Quit = rootTransform.Find("Down/Equit").gameObject;
            UIEventListener.Get(Quit).onClick = (go) =>
            {
                ActivityPanel.OnClickLeaveCopyMap(go);
            };
            myselfTotalScore = rootTransform.Find("myself/tottal").gameObject;
            enemyList = rootTransform.Find("enemy/List/List").gameObject;
            enemyTotalScore = rootTransform.Find("enemy/tottal").gameObject;

            InitBgPic();

            Init();
        }

        void InitBgPic()
        {
            GuildBattleInfoPanel tPanel = this;

            TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_12", delegate(UnityEngine.Object retObject)
            {
                UITexture _tex = rootTransform.Find("Static/BG").GetComponent<UITexture>();
                Texture2D texture = retObject as Texture2D;
                // If the panel is gone by the time the texture arrives, the texture is unloaded
                // rather than assigned.
                if (tPanel != null)
                {
                    if (texture != null && _tex != null)
                    {
                        _tex.mainTexture = texture;
                    }
                    tPanel.m_dynaUsedTextures.Add(texture);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
                tPanel = null;
            });
        }

        void Init()
        {
            if (result == null)
            {
                return;
            }

            // Only a battle that ended by time decides sides by guild id. In every other case
            // m_win fills the player's list and m_lose the enemy list, and the close button is
            // shown.
            if (result.m_isEnd == (int)GuildCityWarEnd.EndTime)
            {
                if (result.m_win.m_guildID == Singleton<GuildManager>.Instance.guildID)
                {
                    this.InitScoreRank(myselfList, myselfTotalScore, result.m_win, M_item);
                    this.InitScoreRank(enemyList, enemyTotalScore, result.m_lose, E_item);
                    Result.GetComponent<UISprite>().spriteName = "BaseFrame_victory_1";
                }
                else
                {
                    this.InitScoreRank(myselfList, myselfTotalScore, result.m_lose, M_item);
                    this.InitScoreRank(enemyList, enemyTotalScore, result.m_win, E_item);
                    Result.GetComponent<UISprite>().spriteName = "BaseFrame_lose_1";
                }

                Result.SetActive(true);
                ButtonClose.SetActive(false);
            }
            else
            {
                this.InitScoreRank(myselfList, myselfTotalScore, result.m_win, M_item);
                this.InitScoreRank(enemyList, enemyTotalScore, result.m_lose, E_item);
                Result.SetActive(false);
                ButtonClose.SetActive(true);
            }
        }

        void InitScoreRank(GameObject parent, GameObject totalScore, GuildBattleResultInfo info, GameObject item)
        {
            // The scroll view is reset before the rows are added to it.
            parent.GetComponent<UIScrollView>().ResetPosition();
            if (info.m_playerInfos != null)
            {
                //按分数排序
                info.m_playerInfos.Sort(SortRankByScore);
                for (int i = 0; i < info.m_playerInfos.Count; i++)
                {
                    Transform t = NGUITools.AddChild(parent, item).transform;
                    t.gameObject.SetActive(true);
                    // Rows are stacked 56 units apart, starting at y 0, and take their x from the
                    // template. The third row, with i equal to 2, sits at y -112.
                    t.localPosition = new Vector3(item.transform.localPosition.x, -56 * i, 0);
                    t.Find("name").GetComponent<UILabel>().text = info.m_playerInfos[i].m_roleName;
                    t.Find("scroe").GetComponent<UILabel>().text = info.m_playerInfos[i].m_point.ToString();
                    // Each row passes drags on to the list's scroll view, so the list can be
                    // scrolled by dragging a row.
                    t.GetComponent<UIDragScrollView>().scrollView = parent.GetComponent<UIScrollView>();
                }
            }
            // The guild total is turned into an int through its string form and drawn as a string
            // by the array texture.
            int currentIndex = Convert.ToInt32(info.m_point.ToString());//分数
            totalScore.GetComponent<UIArrayTexture>().SetStrContent(currentIndex.ToString(), Color.white, 'q');
        }

        /// <summary>
        /// Compares the second player to the first, so that the higher point total sorts first.
        /// </summary>
        int SortRankByScore(GuildBattlePlayerInfo info1, GuildBattlePlayerInfo info2)
        {
            return info2.m_point.CompareTo(info1.m_point);
        }

        public void UpdateScoreRank(GS2U_GuildBattleResult msg)
        {
            if (msg == null)
            {
                return;
            }
            // The new message replaces the old one; the old rows are removed and Init runs again,
            // which adds a fresh set of rows.
            result = msg;
            ClearRows(myselfList, M_item);
            ClearRows(enemyList, E_item);
            Init();
        }

        /// <summary>
        /// The template row lives under the same list, so it is skipped to keep it available for
        /// cloning. Children are visited from last to first.
        /// </summary>
        void ClearRows(GameObject parent, GameObject item)
        {
            for (int i = parent.transform.childCount - 1; i >= 0; i--)
            {
                GameObject child = parent.transform.GetChild(i).gameObject;
                if (child != item)
                {
                    NGUITools.Destroy(child);
                }
            }
        }

    }

}//namespace Guild
