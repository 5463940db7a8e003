/*
 * Builds and maintains a scrolling list of level-up rewards. Each level-reward config entry gets
 * one row, cloned from a hidden template. The row is labelled with its level, filled with reward
 * icons and given a claim button that is enabled only once the local player's level reaches the
 * row's level. Claimed state comes from WelfareManager's LevelRewardList, which is requested from
 * the server when absent, and the slot_LevelReward signal later reports which levels changed so
 * those rows refresh. Rows are named by their level number, which is how sorting, refreshing and
 * the claim handler recover the level. After the first build and after every update, the rows are
 * re-sorted so unclaimed levels come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Res;
using Locale;
using Common;
using Game;
using Network;
using Database;
using Network.Messages;

namespace Welfare
{
    public class LevelRewardPanel : UIScene
    {
        /// <summary>
        /// Local player's level, read once at load. It stays 0 when no scene or player is
        /// available, which disables every row whose level is above 0.
        /// </summary>
        public int m_playerLevel = 0;

        // item order
        private List<Transform> listNode = new List<Transform>();

        // y-axis offset
        private float Y = 0;

        // first position
        private float firstY = 0;

        private GameObject m_curSelectedGift = null;

        // root container
        private Transform m_list = null;

        // node
        private Transform m_node = null;

        protected override void OnUIResLoaded()
        {
            m_list = rootTransform.Find("Rewards/List");
            m_node = m_list.Find("Copy");

            // The "Copy" child is the row template; hiding it means only its clones appear in the
            // list.
            m_node.gameObject.SetActive(false);

            // OnPreDestroy removes this same handler, so the two must stay paired.
            Sig.player.slot_LevelReward += UpdateLevelList;

            Cfglevel_reward[] ary;

            // Claimed levels are requested only when the manager has no list yet. The rows are
            // still built straight away, and every level shows as unclaimed until the list exists,
            // because IsGet treats a null list as nothing claimed.
            if (Singleton<WelfareManager>.Instance.LevelRewardList == null)
            {
                PlayerLevelReward msg = new PlayerLevelReward();
                Networker.Instance.SendMessage(msg);
            }

            ary = Cfglevel_reward.GetAll();

            // The level must be read before DisplayList, which compares it with each row's level
            // to decide whether its claim button is enabled.
            PelnoTra.Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                PelnoTra.LocalPlayer player = scene.GetLocalPlayer();
                if (player != null && player.props != null)
                {
                    m_playerLevel = player.GetProp_Level();
                }
            }

            DisplayList(ary);
            // DisplayList lays the rows out in table order; SortItem then reorders them by claimed
            // state.
            SortItem();
        }

        // node on table order
        private void SortItem()
        {
            // Only rows held in listNode are moved, and each gets y = firstY - Y * i from its
            // sorted index; with Y = 100 and firstY = 149.9, the third row lands at -50.1.
            listNode.Sort(CompareInfo);
            for (int i = 0; i < listNode.Count; i++)
            {
                listNode[i].localPosition = new Vector3(listNode[i].localPosition.x, firstY - Y * i, 0);
            }
        }

        // sorting
        int CompareInfo(Transform a, Transform b)
        {
            // Row names are the level ids written by DisplayList, so they parse back as bytes.
            byte idA = byte.Parse(a.name);
            byte idB = byte.Parse(b.name);

            bool isGetA = IsGet(idA);
            bool isGetB = IsGet(idB);
            // Rows with the same claimed state stay in ascending level order.
            if (isGetA == isGetB)
            {
                if (idA < idB)
                {
                    return -1;
                }
                return idA > idB ? 1 : 0;
            }
            // Otherwise the unclaimed row goes first: with level 10 claimed and levels 20 and 30
            // unclaimed, the order becomes 20, 30, 10.
            if (isGetB) // A at front
            {
                return -1;
            }
            return 1;
        }

        protected override void OnPreDestroy()
        {
            listNode.Clear();
            // The loop stops at index 1, so the first child of the list is never destroyed; clones
            // sit after it because DisplayList's parent assignment appends them as last children.
            for (int i = m_list.childCount - 1; i > 0; i--)
            {
                UnityEngine.Object.Destroy(m_list.GetChild(i).gameObject);
            }

            // Removing the handler keeps the signal from invoking this panel after it is gone.
            Sig.player.slot_LevelReward -= UpdateLevelList;
        }

        // update state of reward
        // ary: which level state is changed
        void UpdateLevelList(List<byte> ary)
        {
            // A null list refreshes no rows but still re-sorts, and a level with no matching row
            // is skipped.
            for (int i = 0; ary != null && i < ary.Count; i++)
            {
                Transform node = m_list.Find(ary[i].ToString());
                if (node != null)
                {
                    UpdateOne(node);
                }
            }

            // Re-sorting moves newly claimed rows behind the unclaimed ones.
            SortItem();
        }

        // display
        void DisplayList(Cfglevel_reward[] ary)
        {
            int rowIndex = 0;

            GameObject n = m_node.gameObject;

            // init Y
            Y = n.GetComponent<BoxCollider>().size.y;

            // baseClipRegion.w is the clip height, so the first row is centred half a row below
            // the top edge, measured from the clip centre. For example, a 400-high region with
            // 100-high rows gives (400 - 100) / 2 - 0.1 = 149.9.
            firstY = (m_list.GetComponent<UIPanel>().baseClipRegion.w - Y) / 2.0f - 0.1f;

            // listNode is rebuilt here, but only rows created in this call are added to it. A row
            // already present under the list is still laid out below but is left out of later
            // sorting.
            listNode.Clear();

            for (int i = 0; ary != null && i < ary.Length; i++)
            {
                if (ary[i] != null)
                {
                    Cfglevel_reward info = ary[i];

                    // The level id becomes the row name, the key every other method uses to find
                    // this row.
                    byte id = (byte)ary[i].id;

                    Transform node = m_list.Find(id.ToString());

                    // not exit
                    if (node == null)
                    {
                        GameObject go = UnityEngine.GameObject.Instantiate(n) as GameObject;

                        node = go.transform;
                        node.name = id.ToString();

                        node.parent = m_list;
                        node.localScale = Vector3.one;

                        listNode.Add(node);
                    }


                    // resort
                    node.localPosition = new Vector3(m_node.localPosition.x, firstY - (Y) * rowIndex, 0);

                    // set node visible
                    node.gameObject.SetActive(true);

                    // set level
                    node.Find("LeftInfo/Text").GetComponent<UILabel>().text = string.Format("{0}{1}", id, TextManager.GetText_S(TextDef.level));

                    UnityEngine.Component labelGet = node.Find("LeftInfo/NotGet");

                    UISprite sprite = labelGet.GetComponent<UISprite>();

                    // Example: at player level 25, the level-30 row gets a disabled collider and a
                    // gray button, while the level-20 row is white and clickable.
                    int visible = m_playerLevel >= id ? 1 : 0;

                    bool enabled = visible != 0;

                    BoxCollider c = labelGet.GetComponent<BoxCollider>();
                    if (c != null)
                    {
                        c.enabled = enabled;
                    }

                    if (sprite)
                    {
                        sprite.color = enabled ? Color.white : Color.gray;
                    }

                    // The handler recovers the level from the row name two parents up (NotGet,
                    // then LeftInfo, then the row) and sends the claim request. The reward display
                    // for the captured config entry opens immediately, without waiting for a
                    // reply.
                    UIEventListener.Get(labelGet.gameObject).onClick = delegate(GameObject _go)
                    {
                        U2GS_ReceivePlayerLevelReward msg = new U2GS_ReceivePlayerLevelReward();
                        msg.m_level = byte.Parse(_go.transform.parent.parent.name);

                        Networker.Instance.SendMessage(msg);

                        Cfglevel_reward cfgReward = info;
                        OtherItemShow(cfgReward);
                    };

                    // update reward state
                    UpdateOne(node);

                    DisplayGift(node, info);

                    // rowIndex counts only non-null config entries, so gaps in the array leave no
                    // empty rows.
                    rowIndex += 1;
                }
            }
        }

        /// <summary>
        /// Builds one display entry per filled reward slot (item id not 0), in slot order one to
        /// five. Ids below 30000 take their quality from Cfgitem and the rest from Cfgequipment,
        /// and each item is also passed to SpicalShowPanel.Show individually. The collected list
        /// goes into a callback given to SpicalShowPanel.ItemShowOrdinary, which opens
        /// ItemShowPanel with it. A null entry does nothing.
        /// </summary>
        void OtherItemShow(Cfglevel_reward info)
        {
            if(info == null)
            {
                return;
            }
            var itemList = new List<Goods.ShowItemInfo>();
            if (info.item1 != 0)
            {
                Goods.ShowItemInfo itemInfo = new Goods.ShowItemInfo();
                itemInfo.id = (uint)info.item1;
                // Counts are narrowed to ushort, and the bind flag is set to 0 for every slot.
                itemInfo.num = (ushort)info.num1;
                itemInfo.isBind = 0;
                int id = info.item1;
                if (id < 30000)
                {
                    Cfgitem cfg = Cfgitem.GetFromDict(id);
                    itemInfo.quality = (byte)cfg.quality;
                    SpicalShowPanel.Show(cfg);
                }
                else
                {
                    Cfgequipment cfg = Cfgequipment.GetFromDict(id);
                    itemInfo.quality = (byte)cfg.QualityType;
                    SpicalShowPanel.Show(cfg);
                }
                itemList.Add(itemInfo);
            }
            if (info.item2 != 0)
            {
                Goods.ShowItemInfo itemInfo = new Goods.ShowItemInfo();
                itemInfo.id = (uint)info.item2;
                itemInfo.num = (ushort)info.num2;
                itemInfo.isBind = 0;
                int id = info.item2;
                if (id < 30000)
                {
                    Cfgitem cfg = Cfgitem.GetFromDict(id);
                    itemInfo.quality = (byte)cfg.quality;
                    SpicalShowPanel.Show(cfg);
                }
                else
                {
                    Cfgequipment cfg = Cfgequipment.GetFromDict(id);
                    itemInfo.quality = (byte)cfg.QualityType;
                    SpicalShowPanel.Show(cfg);
                }
                itemList.Add(itemInfo);
            }
            if (info.item3 != 0)
            {
                Goods.ShowItemInfo itemInfo = new Goods.ShowItemInfo();
                itemInfo.id = (uint)info.item3;
                itemInfo.num = (ushort)info.num3;
                itemInfo.isBind = 0;
                int id = info.item3;
                if (id < 30000)
                {
                    Cfgitem cfg = Cfgitem.GetFromDict(id);
                    itemInfo.quality = (byte)cfg.quality;
                    SpicalShowPanel.Show(cfg);
                }
                else
                {
                    Cfgequipment cfg = Cfgequipment.GetFromDict(id);
                    itemInfo.quality = (byte)cfg.QualityType;
                    SpicalShowPanel.Show(cfg);
                }
                itemList.Add(itemInfo);
            }
            if (info.item4 != 0)
            {
                Goods.ShowItemInfo itemInfo = new Goods.ShowItemInfo();
                itemInfo.id = (uint)info.item4;
                itemInfo.num = (ushort)info.num4;
                itemInfo.isBind = 0;
                int id = info.item4;
                if (id < 30000)
                {
                    Cfgitem cfg = Cfgitem.GetFromDict(id);
                    itemInfo.quality = (byte)cfg.quality;
                    SpicalShowPanel.Show(cfg);
                }
                else
                {
                    Cfgequipment cfg = Cfgequipment.GetFromDict(id);
                    itemInfo.quality = (byte)cfg.QualityType;
                    SpicalShowPanel.Show(cfg);
                }
                itemList.Add(itemInfo);
            }
            if (info.item5 != 0)
            {
                Goods.ShowItemInfo itemInfo = new Goods.ShowItemInfo();
                itemInfo.id = (uint)info.item5;
                itemInfo.num = (ushort)info.num5;
                itemInfo.isBind = 0;
                int id = info.item5;
                if (id < 30000)
                {
                    Cfgitem cfg = Cfgitem.GetFromDict(id);
                    itemInfo.quality = (byte)cfg.quality;
                    SpicalShowPanel.Show(cfg);
                }
                else
                {
                    Cfgequipment cfg = Cfgequipment.GetFromDict(id);
                    itemInfo.quality = (byte)cfg.QualityType;
                    SpicalShowPanel.Show(cfg);
                }
                itemList.Add(itemInfo);
            }
            if (itemList != null)
            {
                SpicalShowPanel.ItemShowOrdinary(
                    delegate()
                    {
                        ItemShowPanel.OpenWithList(itemList, false, 0f, true);
                    }
                    );
            }
        }

        // update reward state
        void UpdateOne(Transform node)
        {
            List<byte> ary = Singleton<WelfareManager>.Instance.LevelRewardList;

            byte id = byte.Parse(node.name);

            Transform canNot = node.Find("LeftInfo/NotGet");
            Transform canGet = node.Find("LeftInfo/Geted");

            // Exactly one marker is shown: Geted when the level is in the claimed list, otherwise
            // NotGet, which is the claim button.
            bool isGet = IsGet(id);

            canGet.gameObject.SetActive(isGet);
            canNot.gameObject.SetActive(!isGet);
        }

        /// <summary>
        /// Linear search of the manager's claimed-level list; a null list counts as nothing
        /// claimed.
        /// </summary>
        bool IsGet(byte id)
        {
            List<byte> ary = Singleton<WelfareManager>.Instance.LevelRewardList;

            for (int i = 0; ary != null && i < ary.Count; i++)
            {
                if (id == ary[i])
                {
                    return true;
                }
            }

            return false;
        }

        void OnButton(GameObject go)
        {
            U2GS_ReceivePlayerLevelReward msg = new U2GS_ReceivePlayerLevelReward();
            msg.m_level = byte.Parse(go.transform.parent.parent.name);

            Networker.Instance.SendMessage(msg);
        }


        /// <summary>
        /// 显示道具
        /// </summary>
        void DisplayGift(Transform p, Cfglevel_reward r)
        {
            // Icons go under the row's List child and are named by their index, so a later call
            // reuses them instead of creating new ones.
            Transform list = p.Find("List");

            // All five slots are copied, with ids and counts narrowed to short; slots whose id has
            // no Cfgitem entry are skipped below.
            List<PveItem> gifts = new List<PveItem>();
            PveItem item;

            item = new PveItem();
            item.m_id = (short)r.item1;
            item.m_num = (short)r.num1;

            gifts.Add(item);

            item = new PveItem();
            item.m_id = (short)r.item2;
            item.m_num = (short)r.num2;

            gifts.Add(item);

            item = new PveItem();
            item.m_id = (short)r.item3;
            item.m_num = (short)r.num3;

            gifts.Add(item);

            item = new PveItem();
            item.m_id = (short)r.item4;
            item.m_num = (short)r.num4;

            gifts.Add(item);

            item = new PveItem();
            item.m_id = (short)r.item5;
            item.m_num = (short)r.num5;

            gifts.Add(item);

            int iconCount = 0;
            for (int i = 0; i < gifts.Count; i++)
            {
                item = gifts[i];

                // An entry with no Cfgitem match is skipped without advancing iconCount, so the
                // remaining icons close up with no gap.
                Cfgitem cfg_Item = Cfgitem.GetFromDict(item.m_id);
                if(cfg_Item == null)
                {
                    continue;
                }

                Goods.ItemInfo itemInfo = new Goods.ItemInfo();

                itemInfo.isBind = true;
                itemInfo.m_id = (uint)item.m_id;
                itemInfo.m_count = (uint)(item.m_num);

                Transform go = list.Find(iconCount.ToString());
                if (go == null)
                {
                    if (itemInfo.m_id < 30000)
                    {
                        go = ItemSet.SetItem(list.gameObject, itemInfo, false).transform;
                    }
                    else
                    {
                        go = ItemSet.SetItem(list.gameObject, itemInfo, false).transform;
                    }
                    go.name = iconCount.ToString();
                    go.localScale = Vector3.one;
                }




                // Icons sit 90 units apart with an 85 by 85 collider; for example, three shown
                // items land at x = 0, 90 and 180.
                go.localPosition = new Vector3(iconCount * 90, 0, 0);
                var go_collider = UnityUtils.RequireComponent<BoxCollider>(go.gameObject);
                go_collider.size = new Vector3(85f, 85f, 0);

                // set click event
                UIEventListener.Get(go.gameObject).parameter = itemInfo;
                // The ItemInfo stored as the listener parameter is what OnSelectedGift reads back
                // on click.
                UIEventListener.Get(go.gameObject).onClick = OnSelectedGift;

                iconCount++;
            }

            // Destroys children at index iconCount and above, trimming icons left over from an
            // earlier call that showed more items.
            for (int i = list.childCount - 1; i >= Math.Max(iconCount, 0); i--)
            {
                UnityEngine.Object.Destroy(list.GetChild(i).gameObject);
            }
        }

        // on click reward icon
        void OnSelectedGift(GameObject go)
        {
            // A click on an object whose parameter is not an ItemInfo shows nothing.
            Goods.ItemInfo iteminfo = UIEventListener.Get(go).parameter as Goods.ItemInfo;
            if (iteminfo != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)iteminfo.m_id, go, true, null, null, null, true);
            }
        }
    }
}
