/*
 * Shows the guild snowman activity's ranking reward, using the rank result held by GuildManager.
 * When the UI loads, a missing result or a zero count shows the no-award tip. Otherwise the reward
 * rows are built from the settle config row for the ranked level, with one cloned template row per
 * reward. Pressing OK closes the panel and then asks the server to leave the copy map. Destroying
 * the panel also closes the stage result and activity panels if they are open.
 */
using UnityEngine;
using System.Collections.Generic;
using UICommon;
using Common;

namespace Guild
{
    public class GuildActivityRankPanel : UIScene
    {
        /// <summary>
        /// Pairs an item id with an amount, so currency rewards and item rewards can be rendered by
        /// the same loop in InitAward.
        /// </summary>
        public class AwardInfo
        {
            public int id;
            public int num;

            public AwardInfo(int _id, int _num)
            {
                id = _id;
                num = _num;
            }
        }

        /// <summary>
        /// An already loaded instance is reactivated instead of being loaded again from the prefab
        /// path, so repeated calls share one panel.
        /// </summary>
        public static GuildActivityRankPanel Open()
        {
            GuildActivityRankPanel panel = UIManager.Instance.FindUISceneByType<GuildActivityRankPanel>();

            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<GuildActivityRankPanel>("UI/Panel/Guild/GuildActivity/GuildActivityRankPanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }

            return panel;
        }

        public static void Close()
        {
            GuildActivityRankPanel panel = UIManager.Instance.FindUISceneByType<GuildActivityRankPanel>();

            if (panel != null)
            {
                UIManager.Instance.CloseScene(panel);
            }
        }

        GameObject awardPanel;
        GameObject noAwardTips;
        UILabel desc;
        UIGrid awardGrid;
        GameObject okBtn;
        GameObject tmp;

        protected override void OnUIResLoaded()
        {
            mgr = GuildManager.Instance;

            awardPanel = rootTransform.Find("awardPanel").gameObject;
            noAwardTips = rootTransform.Find("noAwardTips").gameObject;
            desc = rootTransform.Find("awardPanel/desc/value").GetComponent<UILabel>();
            awardGrid = rootTransform.Find("awardPanel/awardList/grid").GetComponent<UIGrid>();
            okBtn = rootTransform.Find("okBtn").gameObject;
            // The scene is closed before the leave message is sent, and OnPreDestroy then closes
            // the related activity panels as part of that close.
            UIEventListener.Get(okBtn).onClick = (go) =>
            {
                UIManager.Instance.CloseScene(this);

                Network.Messages.U2GS_LeaveCopyMap msg = new Network.Messages.U2GS_LeaveCopyMap();
                Network.Networker.Instance.SendMessage(msg);
            };

            tmp = rootTransform.Find("tmp").gameObject;

            // A null rank result and a count of zero both end the same way: the tip is shown and
            // the reward panel stays hidden.
            if (mgr.guildSnowmanRank == null)
            {
                noAwardTips.SetActive(true);
                awardPanel.SetActive(false);

                return;
            }

            if (mgr.guildSnowmanRank.m_count > 0)
            {
                noAwardTips.SetActive(false);
                InitAward();
            }
            else
            {
                noAwardTips.SetActive(true);
                awardPanel.SetActive(false);
            }
        }

        private GuildManager mgr;

        void InitAward()
        {
            if (mgr.guildSnowmanRank == null)
            {
                return;
            }

            desc.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.guildsnowan_reward_strings_1), mgr.guildSnowmanRank.m_guildName,
                mgr.guildSnowmanRank.m_count);

            // The rank level, cast to int, is the key into the settle config. Without a matching
            // row the method stops before any row is added or the reward panel is activated.
            Database.Cfgguildsnoman_settle rankData = Database.Cfgguildsnoman_settle.Get((int)mgr.guildSnowmanRank.m_level);
            if (rankData == null)
            {
                return;
            }

            List<AwardInfo> infos = new List<AwardInfo>();

            // Each coin entry is a pair of wealth type and amount. The type is mapped to an item
            // id so it can be looked up in Cfgitem like an ordinary item, and currency rows are
            // listed before item rows.
            if (rankData.coin != null && rankData.coin.Length > 0)
            {
                for (int i = 0; i < rankData.coin.Length; ++i)
                {
                    infos.Add(new AwardInfo(ItemSet.GetWealthyItemId((WealthType)rankData.coin[i][0]), rankData.coin[i][1]));
                }
            }

            if (rankData.item != null && rankData.item.Length > 0)
            {
                for (int i = 0; i < rankData.item.Length; ++i)
                {
                    infos.Add(new AwardInfo(rankData.item[i][0], rankData.item[i][1]));
                }
            }

            for (int i = 0; i < infos.Count; ++i)
            {
                // A reward whose id has no item config is skipped and gets no row.
                Database.Cfgitem item = Database.Cfgitem.Get(infos[i].id);
                if (item == null)
                {
                    continue;
                }
                // Each reward row is a clone of the tmp template placed under the grid, and it is
                // activated explicitly whatever the template's own state.
                GameObject obj = NGUITools.AddChild(awardGrid.gameObject, tmp) as GameObject;
                Transform t = obj.transform;

                t.gameObject.SetActive(true);

                t.Find("name").GetComponent<UILabel>().text = item.name;

                GameObject _item = t.Find("bg").gameObject;
                Goods.ItemInfo itemInfo = new Goods.ItemInfo();
                itemInfo.m_id = (uint)(item.id);
                // The item id is stored on the row's background so that ClickItem can read it back
                // and open the item tips.
                UICustomDataHolder.Get(_item).data = itemInfo;
                UIEventListener.Get(_item).onClick = ClickItem;

                ItemSet.SetItem(t.gameObject, item, (uint)infos[i].num, true, false, false, false).SetActive(true);
            }

            // repositionNow asks the grid to lay out the new rows on its next update rather than
            // at once.
            awardGrid.repositionNow = true;
            awardPanel.SetActive(true);
        }

        /// <summary>
        /// Objects that carry no Goods data are ignored, so only reward rows open tips.
        /// </summary>
        void ClickItem(GameObject obj)
        {
            Goods.GoodsInfoBase data = Common.UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase;

            if (data != null)
            {
                UICommon.BaseTips.Instance.TipsPanelShow(((int)data.m_id), obj);
            }
        }

        /// <summary>
        /// Closing this panel also closes the stage result panel and the activity panel when either
        /// is open.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (UIManager.Instance.FindUISceneByType<GuildActivityStageResultPanel>())
            {
                GuildActivityStageResultPanel.Close();
            }

            if (UIManager.Instance.FindUISceneByType<GuildActivityPanel>() != null)
            {
                GuildActivityPanel.Close();
            }
        }
    }

}//namespace Guild
