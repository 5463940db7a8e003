/*
 * Shows the pet territory battle history as a scrollable list, with separate defence and rob tabs
 * that share one row template. Open stores the server ack in a static field and then opens or
 * reactivates the scene. OnUIResLoaded caches the widgets and renders that ack through
 * UpdatePanel. The tab buttons ask MAndPManager for the other history, and UpdatePanel picks the
 * defence or rob grid from the ack's m_attackOrDefense flag, reusing rows named by index and
 * destroying surplus ones. On defence rows a revenge button checks the daily search cost, confirms
 * it in a dialog, then opens the territory search panel on the recorded role and closes this
 * panel.
 */
using UnityEngine;
using UICommon;
using Daily;
using Goods;
using Database;
using Locale;
using Network;
using Network.Messages;
using Common;

namespace MountAndPet
{
    public class PetTerritoryRecordPanel : UIScene
    {
        /// <summary>
        /// Sprite names for each row's flag: rob (attack) records always show winStr, and defence
        /// records always show loseStr.
        /// </summary>
        private string winStr = "PetSign_win";
        private string loseStr = "PetSign_lose";
        private Transform mTran;
        private MAndPManager mgr;

        /// <summary>
        /// itemTmp is the template for a reward slot inside a row, and tmp is the template for a
        /// whole history row; NGUITools.AddChild clones both.
        /// </summary>
        private GameObject itemTmp;
        private GameObject tmp;

        private GameObject closeBtn;

        private GameObject defenceRecordBtn;
        private UIGrid defenceGrid;
        private UILabel defenceValue1;
        private UILabel defenceValue2;
        private UIScrollView defenceScroll;

        private GameObject robRecordBtn;
        private UIGrid robGrid;
        private UILabel robValue1;
        private UILabel robValue2;
        private UIScrollView robScroll;

        /// <summary>
        /// Open sets this before the scene loads so that OnUIResLoaded can pass it to UpdatePanel;
        /// because it is static, it keeps the last ack across panel instances.
        /// </summary>
        private static GS2U_QueryTerritoryHistory_Ack info;

        /// <summary>
        /// When an existing panel is found it is only reactivated here, so the stored ack reaches
        /// the view only through OnUIResLoaded or a later UpdatePanel call.
        /// </summary>
        public static PetTerritoryRecordPanel Open(GS2U_QueryTerritoryHistory_Ack msg)
        {
            info = msg;
            PetTerritoryRecordPanel panel = UIManager.Instance.FindUISceneByType<PetTerritoryRecordPanel>(false);
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<PetTerritoryRecordPanel>("UI/Panel/MountAndPet/PetTerritoryRecordPanel", true, true);
            }else{
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        
        protected override void OnUIResLoaded()
        {
            mgr = Singleton<MAndPManager>.Instance;
            mTran = rootTransform;
            itemTmp = mTran.Find("Anchor/itemTmp").gameObject;
            tmp = mTran.Find("Anchor/tmp").gameObject;

            closeBtn = mTran.Find("Anchor/ButtonClose").gameObject;
            UIEventListener.Get(closeBtn).onClick = Close;

            defenceRecordBtn = mTran.Find("Anchor/btns/defenceRecord").gameObject;
            UIEventListener.Get(defenceRecordBtn).onClick = ClickDefence;

            defenceGrid = mTran.Find("Anchor/defence/defenceList/grid").GetComponent<UIGrid>();
            defenceValue1 = mTran.Find("Anchor/defence/label/value_1").GetComponent<UILabel>();
            defenceValue2 = mTran.Find("Anchor/defence/label/value_2").GetComponent<UILabel>();
            defenceScroll = mTran.Find("Anchor/defence/defenceList").GetComponent<UIScrollView>();

            robRecordBtn = mTran.Find("Anchor/btns/robRecord").gameObject;
            // The rob tab is hidden unless the PetTerritoryRob menu is active; the same check
            // gates every revenge button in UpdatePanel.
            robRecordBtn.SetActive(MainMenuPanel.IsMenuActive(TMenuType.PetTerritoryRob));
            UIEventListener.Get(robRecordBtn).onClick = ClickRob;

            robGrid = mTran.Find("Anchor/rob/robList/grid").GetComponent<UIGrid>();
            robValue1 = mTran.Find("Anchor/rob/label/value_1").GetComponent<UILabel>();
            robValue2 = mTran.Find("Anchor/rob/label/value_2").GetComponent<UILabel>();
            robScroll = mTran.Find("Anchor/rob/robList").GetComponent<UIScrollView>();

            UpdatePanel(info);
        }

        private void ClickDefence(GameObject obj)
        {
            // Argument false asks for the defence history; UpdatePanel maps a false
            // m_attackOrDefense to the defence widgets.
            mgr.RequestQueryTerritoryHistoryRecord(false);
        }

        private void ClickRob(GameObject obj)
        {
            mgr.RequestQueryTerritoryHistoryRecord(true);
        }


        /// <summary>
        /// A null ack leaves the view unchanged. m_attackOrDefense chooses one of two widget sets,
        /// so only that tab is rebuilt and the other keeps its last content.
        /// </summary>
        public void UpdatePanel(GS2U_QueryTerritoryHistory_Ack msg)
        {
            if (msg == null)
            {
                return;
            }
            UIGrid grid = null;
            UILabel fightCountLabel = null;
            UILabel recordCountLabel = null;
            UIScrollView scroll = null;
            bool isAttack = false;
            if (msg.m_attackOrDefense)
            {
                grid = robGrid;
                fightCountLabel = robValue1;
                recordCountLabel = robValue2;
                scroll = robScroll;
                isAttack = true;
            }
            else
            {
                grid = defenceGrid;
                fightCountLabel = defenceValue1;
                recordCountLabel = defenceValue2;
                scroll = defenceScroll;
                isAttack = false;
            }
            scroll.ResetPosition();   
            fightCountLabel.text = msg.m_fightCount.ToString();
            // A null list shows a count of 0 and returns before touching any row, so rows from an
            // earlier ack stay in place.
            recordCountLabel.text = msg.m_listInfo == null ? "0" : msg.m_listInfo.Count.ToString();
            if(msg.m_listInfo == null)
            {
                return;
            }
            Transform t = null;
            TerritoryHistoryCell cell = null;
            for(int i=0;i< msg.m_listInfo.Count;i++)
            {
                cell = msg.m_listInfo[i];
                // Rows are looked up by index name, so a second call reuses rows "0", "1" and so
                // on and only clones tmp for indices that do not exist yet.
                t = grid.transform.Find(i.ToString());
                if(t == null)
                {
                    t = NGUITools.AddChild(grid.gameObject, tmp).transform;
                    t.name = i.ToString();
                }
                t.gameObject.SetActive(true);
                (t.Find("bg").GetComponent<UIDragScrollView>()).scrollView = scroll;
                GameObject btn = t.Find("btn").gameObject;
                // Revenge is offered only on defence records and only while the rob menu is
                // active. The cell is stored on the button so that RequestSearch can read it back.
                btn.SetActive(!msg.m_attackOrDefense&&MainMenuPanel.IsMenuActive(TMenuType.PetTerritoryRob));
                UICustomDataHolder.Get(btn).data = cell;
                UIEventListener.Get(btn).onClick = ClickRevengeBtn;
                t.Find("flag").GetComponent<UISprite>().spriteName = isAttack ? winStr : loseStr;
                t.Find("name").GetComponent<UILabel>().text = cell.m_roleName;
                // Elapsed seconds since the record: with a current time of 1000 and m_time 400,
                // the label is built from 600. The subtraction is done in uint and then cast to
                // int for GetTimeDesc.
                uint time = (uint)GameTime.GetCurTime - cell.m_time;
                t.Find("time").GetComponent<UILabel>().text = GetTimeDesc((int)time);
                t.Find("desc").GetComponent<UILabel>().text = msg.m_attackOrDefense ? string.Format(TextManager.GetText_S(TextDef.pet_territory_text_attack), cell.m_territoryID) : string.Format(TextManager.GetText_S(TextDef.pet_territory_text_deattack), cell.m_territoryID);
                UIGrid itemGrid = t.Find("grid").GetComponent<UIGrid>();
                Transform itemT = null;
                Cfgitem item = null;
                ItemInfo iteminfo = null;
                // Each row has two reward slots. Slot j shows the item id reward.reward[j][0] from
                // the row's reward config with countArr[j], so slot 0 pairs with m_count1 and slot
                // 1 with m_count2.
                int[] countArr = new int[] { (int)cell.m_count1, (int)cell.m_count2 };
                Cfgpet_territory_reward reward = Cfgpet_territory_reward.Get((int)cell.m_cfgReward);
                if (reward != null)
                {
                    for (int j = 0; j < countArr.Length; j++)
                    {
                        item = Cfgitem.Get(reward.reward[j][0]);
                        if (item != null)
                        {
                            iteminfo = new ItemInfo();
                            iteminfo.m_id = (uint)item.id;
                            // Reward slots are reused by index name, like rows; a slot whose item
                            // config is missing is left as it was.
                            itemT = itemGrid.transform.Find(j.ToString());
                            if (itemT == null)
                            {
                                itemT = NGUITools.AddChild(itemGrid.gameObject, itemTmp).transform;
                                itemT.name = j.ToString();
                            }
                            itemT.gameObject.SetActive(true);
                            UIResourPath.SetAllIcon(ResourceType.Item, itemT.Find("Icon").GetComponent<UISprite>(), item.iconPath.ToString());
                            UIResourPath.SetQualityBgGrid(itemT.Find("QualityBg").GetComponent<UISprite>(), item.quality);
                            itemT.Find("Num").GetComponent<UILabel>().text = "x" + countArr[j].ToString();
                            // The ItemInfo carries only the item id, which ClickItem reads back to
                            // show the tip.
                            UICustomDataHolder.Get(itemT.gameObject).data = iteminfo;
                            UIEventListener.Get(itemT.gameObject).onClick = ClickItem;
                        }
                    }
                }
                itemGrid.repositionNow = true;
            }
            // Rows past the new count are destroyed. Unity defers Destroy to the end of the frame,
            // so childCount and the GetChild indices stay fixed while this loop runs.
            if (msg.m_listInfo.Count < grid.transform.childCount)
            {
                for(int i = msg.m_listInfo.Count; i < grid.transform.childCount;i++)
                {
                    Destroy(grid.transform.GetChild(i).gameObject);
                }
            }
            grid.repositionNow = true;
        }

        void ClickItem(GameObject obj)
        {
            // Reads the slot's stored data as GoodsInfoBase and shows its tip by id; a slot with
            // no such data does nothing.
            GoodsInfoBase goodsInfo = UICustomDataHolder.Get(obj).data as GoodsInfoBase;
            if (goodsInfo != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)goodsInfo.m_id, obj, true, null, null, null, true);
            }
        }

        private void ClickRevengeBtn(GameObject obj)
        {
            // The cost depends on today's PetTerritoryRobCount daily counter. CostIsEnough fills
            // cost with the matching search config and reports whether the player can pay. With no
            // config nothing happens, and a zero coin cost skips the dialog.
            int count = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.PetTerritoryRobCount, 0);
            Cfgpet_territory_search cost = null;
            bool costIsEnough = PetTerritorySearchPanel.CostIsEnough((uint)count, ref cost);
            if (cost != null)
            {
                int costType = cost.coinUseType;
                int costCount = cost.coinUseCount;
                if(costCount == 0)
                {
                    RequestSearch(obj);
                    return;
                }
                string coinName = "";
                // Cost type 100 names the coin with the role_gold text and types 103 or 105 with
                // role_diamond; any other type leaves the name empty.
                if ((int)costType == 100)
                {
                    coinName = TextManager.GetText_S(TextDef.role_gold);
                }
                else if ((int)costType == 103 || costType == 105)
                {
                    coinName = TextManager.GetText_S(TextDef.role_diamond);
                }
                ButtonInformation left = new ButtonInformation();
                ButtonInformation right = new ButtonInformation();
                left.buttonName = TextManager.GetText_S(TextDef.C_4);
                // costIsEnough is captured when the dialog opens, so the confirm button uses that
                // result and does not check again. If the player is short, it shows the notEnough
                // prompt with the coin name.
                left.buttonFunc = delegate
                {
                    if (!costIsEnough)
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.notEnough), coinName), null, null, 0, MsgPriority.Low, true, true);
                        return;
                    }
                    RequestSearch(obj);
                    return;
                };
                right.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                // The prompt inserts the count followed by the coin name; for example, costCount
                // 20 with the gold text inserts "20" joined to that text.
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.pet_territory_text_search), (costCount.ToString() + coinName)), left, right, 0, MsgPriority.Low, true, true);
            }
        }

        private void RequestSearch(GameObject obj)
        {
            // Reads back the TerritoryHistoryCell that UpdatePanel stored on the revenge button.
            TerritoryHistoryCell cell = UICustomDataHolder.Get(obj).data as TerritoryHistoryCell;
            PetTerritoryPanel ptp = UIManager.Instance.FindUISceneByType<PetTerritoryPanel>(false);
            if (ptp != null)
            {
                // On first use the search panel component is added to PetTerritoryPanel's
                // TerritotySearch object and reused afterwards; it opens on the recorded role id.
                if (ptp.TerritorySearchPanel == null)
                {
                    ptp.TerritorySearchPanel = ptp.TerritotySearch.RequireComponent<PetTerritorySearchPanel>();
                }
                ptp.TerritorySearchPanel.Open(ptp.MainObj, true, cell.m_roleID);
            }
            // This panel closes whether or not PetTerritoryPanel was found.
            Close(null);
        }

        /// <summary>
        /// Shows only the largest unit from TransSecondsToTime's h, m and s. A nonzero h uses
        /// partner_show_hours, otherwise a nonzero m uses friend_17, otherwise a nonzero s uses
        /// pet_territory_text_timeago; if all are zero it returns an empty string.
        /// </summary>
        private string GetTimeDesc(int time)
        {
            string desc = "";
            int h = 0;
            int m = 0;
            int s = 0;
            GameTime.TransSecondsToTime(time, out h, out m, out s);
            if (h > 0)
            {
                desc = string.Format(TextManager.GetText_S(TextDef.partner_show_hours), h);
            }
            else if (m > 0)
            {
                desc = string.Format(TextManager.GetText_S(TextDef.friend_17), m);
            }
            else if(s > 0)
            {
                desc = string.Format(TextManager.GetText_S(TextDef.pet_territory_text_timeago), s);
            }
            return desc;
        }



        /// <summary>
        /// Also the close button handler. The argument is ignored, so RequestSearch passes null.
        /// </summary>
        public void Close(GameObject obj)
        {
            UIManager.Instance.CloseScene(this, true);
        }

        protected override void OnPreDestroy()
        {
        }
    }
}
