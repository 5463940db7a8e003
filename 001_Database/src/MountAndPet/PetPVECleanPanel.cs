/*
 * Shows PVE sweep results one row at a time. Open stores the server acknowledgement, and a
 * repeating timer started after resources load calls AnimationCount every 1.2 time units. Each
 * call fills one row from the template and scrolls once rows pass the third. Reopening an existing
 * panel clears old rows and restarts the row index, so the timer replays the new data.
 */
using Common;
using Goods;
using Network.Messages;
using UnityEngine;

namespace MountAndPet
{
    public class PetPVECleanPanel : UIScene
    {
        private Transform m_list = null;
        private Transform m_node = null;
        private float m_firstNodeY = 0;
        private Object m_itemNode = null;
        private GameObject m_curSelected = null;
        /// <summary>
        /// Sweep data being shown; it is set by Open after the panel is found or created.
        /// </summary>
        public GS2U_PetPveSweepAck m_data = null;
        /// <summary>
        /// Number of rows already shown; it is also the name of the next row object.
        /// </summary>
        public int m_curAnimationIndex = 0;
        private UIScrollView m_scrollView;
        /// <summary>
        /// For an existing panel it clears old rows and resets the counter before swapping in the
        /// new data, so the running timer starts over from the first row.
        /// </summary>
        public static PetPVECleanPanel Open(GS2U_PetPveSweepAck ack)
        {
            PetPVECleanPanel _p = UIManager.Instance.FindUISceneByType<PetPVECleanPanel>();
            if(null == _p)
            {
                _p = UIManager.Instance.OpenScene<PetPVECleanPanel>("UI/Panel/MountAndPet/PetPVECleanPanel");
            }
            else
            {
                _p.gameObject.SetActive(true);
                _p.CleanContent();
                _p.m_curAnimationIndex = 0;
            }
            _p.m_data = ack;
            return _p;
        }
        protected override void OnUIResLoaded()
        {
            // The loaded goods-node asset gets a GoodsNodeInfo component added, so every copy made
            // in DisplayItems has one for UpdateData.
            m_itemNode = Res.ResManager.Instance.SyncLoadUIAsset<Object>("UI/Panel/PlayerInfoPanel/GoodsNode");
            (m_itemNode as GameObject).AddComponent<GoodsNodeInfo>();
            m_list = rootTransform.Find("Anchor/Items/DropItem") as Transform;
            m_scrollView = m_list.GetComponent<UIScrollView>();
            m_node = m_list.Find("Temp") as Transform;
            m_firstNodeY = m_node.localPosition.y;
            m_node.gameObject.SetActive(false);
            UIEventListener.Get(rootTransform.Find("Anchor/Close").gameObject).onClick += OnClose;
            InvokeRepeating("AnimationCount", 0f, 1.2f);
        }

        /// <summary>
        /// Stops the repeating timer so it no longer fires after the panel is destroyed.
        /// </summary>
        protected override void OnPreDestroy()
        {
            CleanContent();
            CancelInvoke("AnimationCount");
        }
        void OnClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }
        /// <summary>
        /// Destroys children from the last down to index 1; the child at index 0 is kept.
        /// </summary>
        public void CleanContent()
        {
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                Destroy(m_list.GetChild(i).gameObject);
            }
            m_scrollView.ResetPosition();
        }
        /// <summary>
        /// Does nothing once every sweep has been shown or when there is no data. The list is read
        /// backwards, so row 0 shows the last sweep entry. Row y is the template's y minus the
        /// index times the collider height. Example: a template at y 100 and height 140 put row 2
        /// at -180.
        /// </summary>
        void AnimationCount()
        {
            if (null == m_data || null == m_data.m_sweepList || m_curAnimationIndex >= m_data.m_sweepList.Count)
            {
                return;
            }
            PveSweep sw = m_data.m_sweepList[m_data.m_sweepList.Count - m_curAnimationIndex - 1];
            BoxCollider col = m_node.GetComponent<BoxCollider>();
            // An existing row with this name is reused, so replays do not create duplicates.
            Transform _t = m_list.Find(m_curAnimationIndex.ToString());
            if (null == _t)
            {
                _t = (Instantiate(m_node.gameObject) as GameObject).transform as Transform;
                _t.name = m_curAnimationIndex.ToString();
                _t.parent = m_list;
                _t.localScale = Vector3.one;
            }
            _t.localPosition = new Vector3(m_node.localPosition.x, m_firstNodeY - m_curAnimationIndex * col.size.y, 0);
            _t.gameObject.SetActive(true);

            _t.Find("SweepTimes").GetComponent<UILabel>().text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.common_wipe_titleInfo), sw.m_num.ToString());
            _t.Find("Exp").GetComponent<UILabel>().text = sw.m_exp.ToString();
            _t.Find("Gold").GetComponent<UILabel>().text = sw.m_coin.ToString();
            DisplayItems(sw.m_itemList, _t.Find("Items"));
            // From the fourth row on, each new row also moves the scroll view by a fixed step.
            if (m_curAnimationIndex >= 3)
            {
                m_scrollView.MoveRelative(new Vector3(0, 141f, 0));
            }
            m_curAnimationIndex++;
        }

        /// <summary>
        /// Fills a row's Items container. Entries without an item config are skipped, and index
        /// only grows for shown items, so there are no gaps. Example: three drops with the middle
        /// one unknown are placed at x 0 and 90.
        /// </summary>
        void DisplayItems(System.Collections.Generic.List<PveItem> ary, Transform list)
        {
            if (null == ary)
            {
                return;
            }
            int index = 0;
            for (int i = 0; i < ary.Count; i++)
            {
                Database.Cfgitem cfgItem = Database.Cfgitem.GetFromDict(ary[i].m_id);
                if (null == cfgItem)
                {
                    continue;
                }
                Transform item = list.Find(index.ToString()) as Transform;
                if (null == item)
                {
                    item = (Instantiate(m_itemNode) as GameObject).transform as Transform;
                    item.name = index.ToString();
                    item.parent = list;
                    item.localScale = Vector3.one;
                }
                item.localPosition = new Vector3(index * 90, 0, 0);
                ItemInfo info = new ItemInfo();
                info.isBind = false;
                info.m_id = (uint)cfgItem.id;
                info.m_count = (uint)ary[i].m_num;
                // The item info is attached to the node so OnSelectedGift can read it back on
                // click.
                UICustomDataHolder.Get(item.gameObject).data = info;
                UIEventListener.Get(item.gameObject).onClick = OnSelectedGift;
                item.GetComponent<GoodsNodeInfo>().UpdateData();
                index++;
            }
        }
        /// <summary>
        /// Shows the item tip for a clicked drop; if the node's data is not a GoodsInfoBase, no tip
        /// appears.
        /// </summary>
        void OnSelectedGift(GameObject go)
        {
            GoodsInfoBase info = UICustomDataHolder.Get(go).data as GoodsInfoBase;
            if (null == info)
            {
                return;
            }

            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, go);
        }
    }
}
