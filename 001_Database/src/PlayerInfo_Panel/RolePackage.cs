using Game;
using Goods;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PlayerInfo_Panel
{
    /// <summary>
    /// Bag panel: four item containers (equipment, items, pets, materials) with new-item dots,
    /// sorting on a 5-second cooldown, salvage and a portable shop.
    /// </summary>
    public class RolePackage : MonoBehaviour
    {
        private ItemStorage m_equip;
        private ItemStorage m_item;
        private ItemStorage m_pet;
        private ItemStorage m_material;
        private GameObject m_equipRedPoint;
        private GameObject m_itemRedPoint;
        private GameObject m_petRedPoint;
        private GameObject m_materialRedPoint;

        private Transform m_toggles;
        private UISprite m_sortBtnSpr;
        private UIScrollView equipScroll;
        private UIScrollView itemScroll;
        private UIScrollView petScroll;
        private UIScrollView materialScroll;

        /// <summary>
        /// Sorting cooldown state: sortTime is the last sort of the current bag, and isCd greys the
        /// sort button until 5 seconds have passed.
        /// </summary>
        private float lastUpdate;
        private float sortTime;
        private bool isCd;
        private ContainerType curType = ContainerType.Item_Location_Equip_Bag;
        /// <summary>
        /// Raised with true when a sub-panel opens from here and passed on from that sub-panel when
        /// it opens or closes.
        /// </summary>
        public SubPanelOpen_ClosedCallBack OnSubPanelOpen_Closed;
        public delegate void SubPanelOpen_ClosedCallBack(bool isOpen);
        #region Unity Function
        void Awake()
        {
            // Subscribed before the storages below exist, so a signal fired in between would touch
            // null fields; all are removed in OnDestroy.
            Sig.goods.slot_GoodsUpdateAll += OnGoodsUpdateAll;
            Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
            Sig.goods.slot_BagPrompt += OnGoodsPrompt;
            Sig.goods.slot_AddBagSlot += OnAddBagSlot;
            Sig.goods.slot_ItemCD += OnItemCd;
            m_toggles = transform.Find("Toggles");
            Transform equip = transform.Find("EquipPackage/Panel/Sprite");
            m_equip = equip.GetComponent<ItemStorage>();

            if (m_equip == null) { m_equip = equip.gameObject.AddComponent<ItemStorage>(); }
            m_equip.Init(5, 85, 85, ContainerType.Item_Location_Equip_Bag, ItemSet.DressShowPageType.UnDefine, false);
            Transform item = transform.Find("ItemPackage/Panel/Sprite");
            m_item = item.GetComponent<ItemStorage>();

            if (m_item == null) { m_item = item.gameObject.AddComponent<ItemStorage>(); }
            m_item.Init(5, 85, 85, ContainerType.Item_Location_Bag, ItemSet.DressShowPageType.UnDefine, false);
            Transform pet = transform.Find("PetPackage/Panel/Sprite");
            m_pet = pet.GetComponent<ItemStorage>();
            if (m_pet == null) { m_pet = pet.gameObject.AddComponent<ItemStorage>(); }
            m_pet.Init(5, 85, 85, ContainerType.Item_Location_Pet_Bag, ItemSet.DressShowPageType.UnDefine, false);
            Transform material = transform.Find("MaterialPackage/Panel/Sprite");
            m_material = material.GetComponent<ItemStorage>();

            if (m_material == null) { m_material = material.gameObject.AddComponent<ItemStorage>(); }
            m_material.Init(5, 85, 85, ContainerType.Item_Location_Material_Bag, ItemSet.DressShowPageType.UnDefine, false);
            m_sortBtnSpr = transform.Find("Sort").GetComponent<UISprite>();
            equipScroll = transform.FindChild("EquipPackage/Panel").GetComponent<UIScrollView>();
            itemScroll = transform.FindChild("ItemPackage/Panel").GetComponent<UIScrollView>();
            petScroll = transform.FindChild("PetPackage/Panel").GetComponent<UIScrollView>();
            materialScroll = transform.FindChild("MaterialPackage/Panel").GetComponent<UIScrollView>();

            InitEvent();
            // Initial dot state for each bag; OnGoodsPrompt only reports later changes.
            OnGoodsPrompt((byte)ContainerType.Item_Location_Equip_Bag, BackpackInfoManager.Instance.HaveNewGoods(ContainerType.Item_Location_Equip_Bag));
            OnGoodsPrompt((byte)ContainerType.Item_Location_Pet_Bag, BackpackInfoManager.Instance.HaveNewGoods(ContainerType.Item_Location_Pet_Bag));
            OnGoodsPrompt((byte)ContainerType.Item_Location_Material_Bag, BackpackInfoManager.Instance.HaveNewGoods(ContainerType.Item_Location_Material_Bag));
            OnGoodsPrompt((byte)ContainerType.Item_Location_Bag, BackpackInfoManager.Instance.HaveNewGoods(ContainerType.Item_Location_Bag));
        }

        void Start()
        {
            SetSortButton(curType);
        }

        void InitEvent()
        {
            //整理按钮点击
            UIEventListener.Get(transform.Find("Sort").gameObject).onClick += this.OnClick_Sort;

            UIEventListener.Get(transform.Find("EquipPackage/decompose").gameObject).onClick = (GameObject _go) =>
            {
                // Salvage and the shop are blocked in the cross-server state PanelTool.IsInCross
                // reports.
                if (PanelTool.IsInCross(true)) { return; }
                ResolvePanel rp = Singleton<SinglePanelMgr>.Instance.ResolvePanel;
                if (rp != null)
                {
                    // The parent is told before subscribing, so it hears the open, then later the
                    // sub-panel's own open/close events.
                    if (OnSubPanelOpen_Closed != null) { OnSubPanelOpen_Closed(true); }
                    rp.OnOpen_Closed += SubPanelClosed;
                }
            };
            //商店打开
            UIEventListener.Get(transform.Find("ItemPackage/carryStore").gameObject).onClick = (GameObject _go) =>
            {
                if (PanelTool.IsInCross(true)) { return; }
                CarryStorePanel carryPanel = CarryStorePanel.Open();
                if (carryPanel != null)
                {
                    if (OnSubPanelOpen_Closed != null) { OnSubPanelOpen_Closed(true); }
                    carryPanel.OnOpen_Closed += SubPanelClosed;
                    Shop.ShopManager.Instance.LookInfoItemListAtShopID("nPC_Shop_ID");
                }
            };

            GameObject go = m_toggles.FindChild("Material").gameObject;
            m_materialRedPoint = go.transform.Find("Prompt").gameObject;
            // Changing bags reloads that bag's cooldown and scrolls it back to the top.
            UIEventListener.Get(go).onClick = (GameObject _go) =>
            {
                SetSortButton(ContainerType.Item_Location_Material_Bag);
                materialScroll.ResetPosition();
            };
            go = m_toggles.FindChild("Equipment").gameObject;
            m_equipRedPoint = go.transform.Find("Prompt").gameObject;
            UIEventListener.Get(go).onClick = (GameObject _go) =>
            {
                SetSortButton(ContainerType.Item_Location_Equip_Bag);
                equipScroll.ResetPosition();
            };
            go = m_toggles.FindChild("Item").gameObject;
            m_itemRedPoint = go.transform.Find("Prompt").gameObject;
            UIEventListener.Get(go).onClick = (GameObject _go) =>
            {
                SetSortButton(ContainerType.Item_Location_Bag);
                itemScroll.ResetPosition();
            };
            go = m_toggles.FindChild("Pet").gameObject;
            m_petRedPoint = go.transform.Find("Prompt").gameObject;
            UIEventListener.Get(go).onClick = (GameObject _go) =>
            {
                SetSortButton(ContainerType.Item_Location_Pet_Bag);
                petScroll.ResetPosition();
            };
        }

        /// <summary>
        /// Checks twice a second, so the button can turn white up to half a second after the
        /// 5-second cooldown ends.
        /// </summary>
        void Update()
        {
            float delta = Time.time;
            if (delta - lastUpdate > 0.5f)
            {
                lastUpdate = delta;
                if (delta - sortTime > 5f && isCd == true)
                {
                    isCd = false;
                    m_sortBtnSpr.color = Color.white;
                }
            }
        }

        public void OnDestroy()
        {
            Sig.goods.slot_GoodsUpdateAll -= OnGoodsUpdateAll;
            Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
            Sig.goods.slot_BagPrompt -= OnGoodsPrompt;
            Sig.goods.slot_AddBagSlot -= OnAddBagSlot;
            Sig.goods.slot_ItemCD -= OnItemCd;
            // Leaving the panel clears every new-item mark and flags the bag alert dot for
            // recount.
            if (Singleton<BackpackInfoManager>.Instance != null)
            {
                Singleton<BackpackInfoManager>.Instance.ClearAllNewList();
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Package);
            }
        }
        #endregion
        /// <summary>
        /// 根据类型和位置查找物体
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="index">位置</param>
        public GameObject GetGameobjectById(ContainerType type, byte index)
        {
            // Returns null for containers this panel does not show, such as worn gear.
            switch (type)
            {
                case ContainerType.Item_Location_Bag:
                    return m_item.FindObjByIndex(index);
                case ContainerType.Item_Location_Equip_Bag:
                    return m_equip.FindObjByIndex(index);
                case ContainerType.Item_Location_Material_Bag:
                    return m_material.FindObjByIndex(index);
                case ContainerType.Item_Location_Pet_Bag:
                    return m_pet.FindObjByIndex(index);
            }
            return null;
        }

        void OnGoodsUpdateAll(byte bagType)
        {
            switch (bagType)
            {
                case (byte)ContainerType.Item_Location_Bag:
                    m_item.UpdateAll();
                    break;
                case (byte)ContainerType.Item_Location_Equip_Bag:
                    m_equip.UpdateAll();
                    break;
                case (byte)ContainerType.Item_Location_Material_Bag:
                    m_material.UpdateAll();
                    break;
                case (byte)ContainerType.Item_Location_Pet_Bag:
                    m_pet.UpdateAll();
                    break;
            }
        }

        void OnGoodsUpdateOne(byte bagType, byte sortId)
        {

            switch (bagType)
            {
                case (byte)ContainerType.Item_Location_Bag:
                    m_item.UpdateOne(sortId);
                    break;
                case (byte)ContainerType.Item_Location_Equip_Bag:
                    {
                        m_equip.UpdateOne(sortId);
                        break;
                    }
                case (byte)ContainerType.Item_Location_Material_Bag:
                    m_material.UpdateOne(sortId);
                    break;
                // A change to worn gear can alter how bag equipment is marked against it, so only
                // those marks are refreshed.
                case (byte)ContainerType.Item_Location_Dress:
                    {                        
                        m_equip.UpdateForceSign(sortId);
                        break;
                    }
                case (byte)ContainerType.Item_Location_Pet_Bag:
                    m_pet.UpdateOne(sortId);
                    break;
            }
        }

        void OnGoodsPrompt(byte type, bool isPrompt)
        {
            switch (type)
            {
                case (byte)ContainerType.Item_Location_Bag: m_itemRedPoint.SetActive(isPrompt); break;
                case (byte)ContainerType.Item_Location_Equip_Bag: m_equipRedPoint.SetActive(isPrompt); break;
                case (byte)ContainerType.Item_Location_Material_Bag: m_materialRedPoint.SetActive(isPrompt); break;
                case (byte)ContainerType.Item_Location_Pet_Bag: m_petRedPoint.SetActive(isPrompt); break;
            }
        }

        void OnAddBagSlot(byte bagType, byte openNum)
        {
            switch (bagType)
            {
                case (byte)ContainerType.Item_Location_Bag:
                    m_item.AddLable(openNum); break;
                case (byte)ContainerType.Item_Location_Equip_Bag:
                    m_equip.AddLable(openNum); break;
                case (byte)ContainerType.Item_Location_Material_Bag:
                    m_material.AddLable(openNum); break;
                case (byte)ContainerType.Item_Location_Pet_Bag:
                    m_pet.AddLable(openNum); break;
            }
        }

        /// <summary>
        /// itemType is a cooldown group; every bag item in that group gets the cooldown, e.g. two
        /// potions sharing a group both start it.
        /// </summary>
        void OnItemCd(byte bagType, UInt16 itemType)
        {
            if (bagType == (byte)ContainerType.Item_Location_Bag)
            {
                List<GoodsInfoBase> list = BackpackInfoManager.Instance.GetBaseInfo(ContainerType.Item_Location_Bag);
                for (int i = 0; i < list.Count; i++)
                {                    
                    Database.Cfgitem cfg = Database.Cfgitem.GetFromDict((int)list[i].m_id);
                    if (cfg != null && cfg.cdGroup == itemType)
                    {
                        m_item.SetItemCD(itemType, list[i].m_index);
                    }
                }
            }
        }

        /// <summary>
        /// Each bag keeps its own sort time in BackpackInfoManager, so switching bags can show a
        /// different cooldown state.
        /// </summary>
        void SetSortButton(ContainerType type)
        {
            curType = type;
            sortTime = BackpackInfoManager.Instance.GetBagSortTime(curType);
            if ((Time.time - sortTime) > 5f)
            {
                isCd = false;
                m_sortBtnSpr.color = Color.white;
            }
            else
            {
                isCd = true;
                m_sortBtnSpr.color = Color.grey;
            }
        }

        private void SubPanelClosed(bool isOpen)
        {
            if (OnSubPanelOpen_Closed != null) { OnSubPanelOpen_Closed(isOpen); }
        }

        #region ui event handle

        /// <summary>
        /// The time is stored before sending, so repeat clicks within 5 seconds only show a
        /// message, whatever the server answers.
        /// </summary>
        private void OnClick_Sort(GameObject go)
        {
            if ((Time.time - sortTime) > 5f)
            {
                BackpackInfoManager.Instance.SetBagSortTime(curType, Time.time);
                SetSortButton(curType);
                U2GS_SortItem msg = new U2GS_SortItem();
                msg.m_type = (byte)curType;
                Networker.Instance.SendMessage(msg);
                EventSound.play(EventSound.TEvent.OpenBag, false);
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                TextManager.GetText_S(TextDef.common_backpack_message4), null, null);
            }
        }

        #endregion
    }
}
