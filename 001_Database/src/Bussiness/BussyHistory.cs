/*
 * Shows the player's deal history as a list: it requests the records from BussyManager whenever
 * the panel is enabled and draws them when OnDealRecordBack fires. SetHistory sorts the records
 * newest first, reuses or clones rows from the first child, and fills in the type, time, tax and
 * signed amount for each row.
 */
using UnityEngine;
using System;
using Database;
using Common;

namespace Bussiness
{
    public class BussyHistory : MonoBehaviour
    {

        private Transform m_histotyList;
        private GameObject m_desc;
        private bool hasLoaded = false;
        void Awake()
        {
            m_histotyList = this.transform.Find("List");
            m_desc = this.transform.Find("Desc").gameObject;
            InitEvent();
            hasLoaded = true;
        }

        /// <summary>
        /// Asks for records every time the panel is shown, so the list refreshes on each open.
        /// </summary>
        void OnEnable()
        {
            if(hasLoaded)
                Singleton<BussyManager>.Instance.RequestDealRecord(0);
        }

        /// <summary>
        /// Unsubscribes only while the BussyManager instance is non-null.
        /// </summary>
        void OnDestroy()
        {
            if (Singleton<BussyManager>.Instance != null)
                Singleton<BussyManager>.Instance.OnDealRecordBack -= SetHistory;
        }

        private void InitEvent()
        {
            Singleton<BussyManager>.Instance.OnDealRecordBack += SetHistory;
        }

        /// <summary>
        /// Hides all rows and shows the Desc node first; a null message, a zero m_number or a null
        /// record list leaves it that way.
        /// </summary>
        private void SetHistory(Network.Messages.GS2U_DealRecord msg)
        {
            for (int i = 0; i < m_histotyList.childCount; i++)
                m_histotyList.GetChild(i).gameObject.SetActive(false);
            m_desc.SetActive(true);
            if (msg == null || msg.m_number == 0 || msg.m_dealRecord == null)
                return;
            m_desc.SetActive(false);
            Transform child = null;

            // Row 0 serves as the clone template, so the List node needs at least one child.
            GameObject temp = m_histotyList.GetChild(0).gameObject;
            Network.Messages.DealRecord item = null;

            // Sorts descending by m_dealTime: a record with time 200 comes before one with 100,
            // and equal times compare as 0.
            msg.m_dealRecord.Sort((a,b) => {
                if (b.m_dealTime > a.m_dealTime)
                    return 1;
                return b.m_dealTime < a.m_dealTime ? -1 : 0;
            });

            for (int i = 0; i < msg.m_dealRecord.Count; i++)
            {
                item = msg.m_dealRecord[i];
                if (i < m_histotyList.childCount)
                    child = m_histotyList.GetChild(i);
                else
                    child = Instantiate(temp, m_histotyList).transform;
                child.gameObject.SetActive(true);
                Common.UnityUtils.Reset(child.transform);

                BussyItem goodsInfo = child.transform.Find("BussyItem").GetComponent<BussyItem>();
                UIEventListener.Get(goodsInfo.gameObject).parameter = item;
                UIEventListener.Get(child.FindChild("BussyItem/Back").gameObject).parameter = item;
                goodsInfo.UpdateData();
                // This handler is assigned with = on rows that get reused, so each refresh replaces
                // the previous handler on the same Back button.
                UIEventListener.Get(child.FindChild("BussyItem/Back").gameObject).onClick = (_go) =>
                {
                    Network.Messages.DealRecord info = UIEventListener.Get(_go).parameter as Network.Messages.DealRecord;
                    Cfgitem itemInfo = Cfgitem.Get((int)info.m_itemID);
                    if (itemInfo != null)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemInfo, _go);
                    }
                    Cfgequipment equipInfo = Cfgequipment.Get((int)info.m_itemID);
                    if (equipInfo != null)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_itemID, equipInfo.QualityType, false, _go);
                    }
                };

                UILabel label = child.transform.Find("Type").GetComponent<UILabel>();
                // An m_buyorsell of 1 is labelled sell, 2 is labelled buy, and anything else is
                // labelled unknown.
                label.text = Locale.TextManager.GetText_S(item.m_buyorsell == 1 ? Locale.TextDef.bussy_sell :
                    (item.m_buyorsell == 2 ? Locale.TextDef.bussy_buy : Locale.TextDef.bussy_unknow));

                label = child.transform.Find("Time").GetComponent<UILabel>();

                // m_dealTime is converted by GameTime.GetYouWantTime before it is formatted.
                DateTime localTime = GameTime.GetYouWantTime(item.m_dealTime);
                label.text = localTime.ToString("yyyy-MM-dd HH:mm:ss");
                label = child.transform.Find("Revenue").GetComponent<UILabel>();
                label.text = " "+item.m_tax;
                label = child.transform.Find("Money").GetComponent<UILabel>();
                // Sells get a red minus and all other records are green; the trailing [-] closes
                // the color tag.
                label.text = (item.m_buyorsell == 1? " [ff0000]-":" [00ff00]") + item.m_diamond + "[-]";
            }

            // Lays the grid out again after the rows are filled and scrolls back to the top.
            UIGrid grid = m_histotyList.GetComponent<UIGrid>();
            grid.Reposition();
            UIScrollView scView = m_histotyList.GetComponent<UIScrollView>();
            if (scView)
                scView.ResetPosition();
        }
    }

}
