/*
 * Builds and maintains the online-time reward list: every configured reward becomes a row cloned
 * from a hidden template, with its item icons and a claim button. Two sources decide each row's
 * state: the player's accumulated online minutes, which unlock the button, and a 64-bit property
 * in which bit (id - 1) marks reward id as already claimed. Attribute-change signals keep the rows
 * current while the panel is open. Each signal updates the affected rows, notifies WelfareManager
 * and re-sorts. The sort puts unclaimed rows first and orders each group by ascending id. Row
 * objects are named by their reward id, and every lookup, parse and claim message relies on that
 * name.
 */
using UnityEngine;
using Common;
using System;
using System.Collections.Generic;

namespace Welfare
{
	public class OnlineRewardPanel : UIScene
    {
		/// <summary>
		/// All reward config rows, loaded once in OnUIResLoaded; UpdateOne scans it to find each
		/// row's required minutes.
		/// </summary>
		private Database.Cfgonline_reward[] keys;
        /// <summary>
        /// Vertical spacing between rows, taken from the template's BoxCollider height in
        /// DisplayList.
        /// </summary>
        private float Y;
        /// <summary>
        /// Local Y of the topmost row, computed in DisplayList from the panel clip height.
        /// </summary>
        private float firstY;
        private GameObject m_curSelectedGift;
        private Transform m_list;
        private Transform m_node;
        private UILabel m_curTime;
        /// <summary>
        /// Online minutes last seen, compared against each reward's time to decide whether its
        /// claim button is enabled.
        /// </summary>
        private int m_curMinute;

        /// <summary>
        /// Rows that SortItem reorders and repositions. It is rebuilt in DisplayList from the rows
        /// instantiated there.
        /// </summary>
        List<Transform> listNode = new List<Transform>();

		/// <summary>
		/// The template is hidden so only the clones show. The signal handlers are attached before
		/// the list is built; OnPreDestroy must remove the same two handlers. The minutes stay 0
		/// when no persistent props exist yet, which leaves every button locked.
		/// </summary>
		protected override void OnUIResLoaded ()
        {
            m_list = rootTransform.Find("Rewards/List");
            m_node = m_list.Find("Copy");
            m_node.gameObject.SetActive(false);

            m_curTime = rootTransform.Find("TitlePrompt").GetComponent<UILabel>();
            Game.Sig.property.slot_AttributeChange_int += AttributeChangeInt;
            Game.Sig.property.slot_AttributeChange_UInt64 += AttributeChangeUInt64;
			if (null != PelnoTra.LPersistentData.props)
                m_curMinute = (int)PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_OnLineTime);

            m_curTime.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.onlineRewardTime), m_curMinute);

			keys = Database.Cfgonline_reward.GetAll();
			DisplayList (keys);
            
            SortItem();

        }

        /// <summary>
        /// Orders rows with CompareInfo and stacks them downward by index. For example, with firstY
        /// 199.9 and Y 100, rows land at 199.9, 99.9 and -0.1.
        /// </summary>
        void SortItem()
        {
            listNode.Sort(CompareInfo);
            for(int i =0; i < listNode.Count;i++)
            {
                listNode[i].localPosition = new Vector3(listNode[i].localPosition.x, firstY - Y * i, 0);
            }
        }

		/// <summary>
		/// 任务排序，已完成的放在最后，未完成的放在前面，按Id从小到大
		/// </summary>
		int CompareInfo(Transform a, Transform b)
		{
            // Row names are reward ids set in DisplayList, so int.Parse succeeds only for rows
            // created there.
            int aInt = int.Parse(a.name);
            int bInt = int.Parse(b.name);
            bool atask = IsGet(aInt);
			bool btask = IsGet(bInt);

			// When both rows share a claimed state, they order by ascending id. Otherwise the
			// claimed one goes last: id 2 unclaimed sorts before id 1 claimed.
			if (atask == btask)
			{
				if (aInt >= bInt) 
				{
					return aInt == bInt ? 0 : 1;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				if (btask)
				{
					return -1;
				}
				else
				{
					return 1;
				}
			}
		}

        /// <summary>
        /// Destroys rows from the last child down to index 1, so child 0 is kept. It then detaches
        /// the handlers added in OnUIResLoaded so the signals no longer reach this panel.
        /// </summary>
        protected override void OnPreDestroy()
        {
            listNode.Clear();
            for(int i = m_list.childCount - 1; i > 0 ; i--)
                Destroy(m_list.GetChild(i).gameObject);
            Game.Sig.property.slot_AttributeChange_int -= AttributeChangeInt;
            Game.Sig.property.slot_AttributeChange_UInt64 -= AttributeChangeUInt64;
        }

        /// <summary>
        /// Reacts only to the local player's online-time attribute. The new minute count is stored
        /// before rows refresh, because UpdateOne compares against m_curMinute.
        /// </summary>
        void AttributeChangeInt(PelnoTra.Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            if (owner != null && owner.IsLocalPlayer())
            {
                if(type == RolebaseAttribute.PriProp_OnLineTime)
                {
                    m_curTime.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.onlineRewardTime), value);

                    m_curMinute = value;

                    // Starts at index 1, skipping child 0, the same child OnPreDestroy keeps.
                    for(int i = 1; i < m_list.childCount; i++)
                    {
                        Transform item = m_list.GetChild(i);
                        if(item != null)
                        {
                            UpdateOne(item);
                        }
                    }

                    Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.OnlineReward,0);
                    SortItem();
                }
            }
        }

        /// <summary>
        /// Reacts to the claimed-rewards bitmask changing. Only rows whose bit is set in the new
        /// value are refreshed.
        /// </summary>
        void AttributeChangeUInt64(PelnoTra.Character owner, RolebaseAttribute type, ulong value)
        {
            if (owner != null && owner.IsLocalPlayer())
            {
                if(type == RolebaseAttribute.PriProp_OnLineReward)
                {
                    ulong move = 1;
                    // Tests bits 0 through 62 and maps bit i-1 to the row named i. For example,
                    // value 5 (binary 101) refreshes rows "1" and "3".
                    for (int i = 1 ; i < 64 ; i++)
                    {
                        
                        if((value & (move << (i - 1))) > 0 )
                        {
                            Transform item = m_list.Find(i.ToString());
                            if(item != null)
                            {
                                UpdateOne(item);
                            }
                        }
                    }

                    Singleton<WelfareManager>.Instance.ChangeDailyInfo(WelfareType.OnlineReward, 0);
                    SortItem();
                }
            }
        }

		/// <summary>
		/// 显示奖励列表
		/// </summary>
		/// <param name="ary">当前数据队列</param>
		private void DisplayList (Database.Cfgonline_reward[] ary)
		{
			int display_index = 0;

            Y = m_node.GetComponent<BoxCollider>().size.y;

            // Centres the first row vertically in the clip region. With clip height 500 and Y 100,
            // firstY is (500 - 100) / 2 - 0.1 = 199.9.
            firstY = (m_list.GetComponent<UIPanel>().baseClipRegion.w - Y) / 2 - 0.1f;

			listNode.Clear();
			for (int i = 0; ary != null && i < ary.Length; ++i) 
			{
                Database.Cfgonline_reward info = ary[i];
				if (null == info) 
				{
					continue;
				}

                Transform node = m_list.Find(ary[i].id.ToString());
                if (node == null)
                {
                    node = UnityEngine.Object.Instantiate(m_node.gameObject).transform;
                    node.name = ary[i].id.ToString();
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                    listNode.Add(node);
                }

                node.localPosition = new Vector3(m_node.localPosition.x, firstY - Y * display_index, 0);

                node.gameObject.SetActive(true);

                // Sets the claimed/unclaimed visibility first. The lines below then set the button
                // from the time check alone.
                UpdateOne(node);

                Component comp_notget = node.Find("LeftInfo/NotGet");
                UISprite bg = comp_notget.GetComponent<UISprite>();
                bool timeReached = m_curMinute >= info.time;

                BoxCollider box =  comp_notget.GetComponent<BoxCollider>();
                if (box != null)
                {
                    box.enabled = timeReached;
                }

                if (bg)
                {
					bg.color = timeReached ? Color.white : Color.gray;
                }

                node.Find("LeftInfo/Text").GetComponent<UILabel>().text = String.Format(Locale.TextManager.GetText_S(Locale.TextDef.onlineRewardTime1), info.time);

                // The clicked object is LeftInfo/NotGet, so its parent's parent is the row, whose
                // name holds the reward id sent to the server. The reward popup is opened right
                // after sending, without waiting for a reply.
                UIEventListener.Get(comp_notget.gameObject).onClick += (_go) =>
                    {
                        Network.Messages.GetPlayerOnlineReward msg = new Network.Messages.GetPlayerOnlineReward();
                        msg.m_timeID = UInt32.Parse(_go.transform.parent.parent.name);
                        Network.Networker.Instance.SendMessage(msg);
                        OtherItemShow(info);
                    };

                DisplayGift(node,info);

				display_index++;
			}
		}

        /// <summary>
        /// For each of the five item slots with a non-zero id, builds a ShowItemInfo and shows the
        /// item's special popup. Ids below 30000 use the item config; the rest use the equipment
        /// config for quality. The collected list is then passed to ItemShowPanel through
        /// SpicalShowPanel.ItemShowOrdinary.
        /// </summary>
        private void OtherItemShow(Database.Cfgonline_reward info)
        {
            if(info == null) return;

            List<Goods.ShowItemInfo> itemList = new List<Goods.ShowItemInfo>();
            if (info.item1 != 0)
            {
                Goods.ShowItemInfo showInfo = new Goods.ShowItemInfo();
                showInfo.id = (uint)info.item1;
                showInfo.num = (ushort)info.num1;
                showInfo.isBind = 0;
                int itemId = (int)info.item1;
                if(itemId < 30000)
                {
                    Database.Cfgitem cfgitem = Database.Cfgitem.GetFromDict(itemId);
                    showInfo.quality = (byte)cfgitem.quality;
                    SpicalShowPanel.Show(cfgitem, null);
                }
                else
                {
                    Database.Cfgequipment cfgequipment = Database.Cfgequipment.GetFromDict(itemId);
                    showInfo.quality = (byte)cfgequipment.QualityType;
                    SpicalShowPanel.Show(cfgequipment, null);
                }
                itemList.Add(showInfo);
            }

            if (info.item2 != 0)
            {
                Goods.ShowItemInfo showInfo = new Goods.ShowItemInfo();
                showInfo.id = (uint)info.item2;
                showInfo.num = (ushort)info.num2;
                showInfo.isBind = 0;
                int itemId = (int)info.item2;
                if(itemId < 30000)
                {
                    Database.Cfgitem cfgitem = Database.Cfgitem.GetFromDict(itemId);
                    showInfo.quality = (byte)cfgitem.quality;
                    SpicalShowPanel.Show(cfgitem, null);
                }
                else
                {
                    Database.Cfgequipment cfgequipment = Database.Cfgequipment.GetFromDict(itemId);
                    showInfo.quality = (byte)cfgequipment.QualityType;
                    SpicalShowPanel.Show(cfgequipment, null);
                }
                itemList.Add(showInfo);
            }

            if (info.item3 != 0)
            {
                Goods.ShowItemInfo showInfo = new Goods.ShowItemInfo();
                showInfo.id = (uint)info.item3;
                showInfo.num = (ushort)info.num3;
                showInfo.isBind = 0;
                int itemId = (int)info.item3;
                if(itemId < 30000)
                {
                    Database.Cfgitem cfgitem = Database.Cfgitem.GetFromDict(itemId);
                    showInfo.quality = (byte)cfgitem.quality;
                    SpicalShowPanel.Show(cfgitem, null);
                }
                else
                {
                    Database.Cfgequipment cfgequipment = Database.Cfgequipment.GetFromDict(itemId);
                    showInfo.quality = (byte)cfgequipment.QualityType;
                    SpicalShowPanel.Show(cfgequipment, null);
                }
                itemList.Add(showInfo);
            }

            if (info.item4 != 0)
            {
                Goods.ShowItemInfo showInfo = new Goods.ShowItemInfo();
                showInfo.id = (uint)info.item4;
                showInfo.num = (ushort)info.num4;
                showInfo.isBind = 0;
                int itemId = (int)info.item4;
                if(itemId < 30000)
                {
                    Database.Cfgitem cfgitem = Database.Cfgitem.GetFromDict(itemId);
                    showInfo.quality = (byte)cfgitem.quality;
                    SpicalShowPanel.Show(cfgitem, null);
                }
                else
                {
                    Database.Cfgequipment cfgequipment = Database.Cfgequipment.GetFromDict(itemId);
                    showInfo.quality = (byte)cfgequipment.QualityType;
                    SpicalShowPanel.Show(cfgequipment, null);
                }
                itemList.Add(showInfo);
            }

            if (info.item5 != 0)
            {
                Goods.ShowItemInfo showInfo = new Goods.ShowItemInfo();
                showInfo.id = (uint)info.item5;
                showInfo.num = (ushort)info.num5;
                showInfo.isBind = 0;
                int itemId = (int)info.item5;
                if(itemId < 30000)
                {
                    Database.Cfgitem cfgitem = Database.Cfgitem.GetFromDict(itemId);
                    showInfo.quality = (byte)cfgitem.quality;
                    SpicalShowPanel.Show(cfgitem, null);
                }
                else
                {
                    Database.Cfgequipment cfgequipment = Database.Cfgequipment.GetFromDict(itemId);
                    showInfo.quality = (byte)cfgequipment.QualityType;
                    SpicalShowPanel.Show(cfgequipment, null);
                }
                itemList.Add(showInfo);
            }

            if (itemList != null)
                SpicalShowPanel.ItemShowOrdinary(delegate () { ItemShowPanel.OpenWithList(itemList, false, 0f, true); });
        }

        /// <summary>
        /// Shows the "Geted" marker or the claim button according to the claimed bit. For the
        /// config row matching this id, and only once its time is reached, the collider is enabled
        /// and the sprite white while unclaimed. After claiming they become disabled and grey. Rows
        /// whose time is not yet reached keep whatever state DisplayList set.
        /// </summary>
        void UpdateOne(Transform node)
        {
            int id = int.Parse(node.name);
            bool claimed = IsGet(id);
            Transform notGet = node.Find("LeftInfo/NotGet");
            node.Find("LeftInfo/Geted").gameObject.SetActive(claimed);
            notGet.gameObject.SetActive(!claimed);

            if (keys != null)
            {
                for(int i = 0 ; i < keys.Length; i++)
                {
                    if( keys[i].id.ToString() == node.name && keys[i].time <= m_curMinute)
                    {
                        BoxCollider box = notGet.GetComponent<BoxCollider>();
                        if (box != null)
                        {
                            box.enabled = !claimed;
                        }

                        UISprite bg = notGet.GetComponent<UISprite>();
                        if (bg)
                        {
                            bg.color = !claimed ? Color.white : Color.gray;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports true when the reward exists in config and bit (id - 1) of the claimed mask is
        /// set. For example, id 3 tests mask 4.
        /// </summary>
        bool IsGet(int id)
        {
            bool isGet = false;
            if (Database.Cfgonline_reward.Get(id) != null)
            {
                ulong value = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_OnLineReward);
                ulong move = 1;
                isGet = (value & (move << (id - 1))) != 0;
            }
            return isGet;
        }

        /// <summary>
        /// Sends the same claim message as the row button's click handler, with the id read from
        /// the clicked object's grandparent name.
        /// </summary>
        void OnButton(GameObject go)
        {
            Network.Messages.GetPlayerOnlineReward msg = new Network.Messages.GetPlayerOnlineReward();
            msg.m_timeID = UInt32.Parse (go.transform.parent.parent.name);
            Network.Networker.Instance.SendMessage (msg);
        }

        /// <summary>
        /// Shows up to five reward icons in the row's "List" child. Each item's id and count are
        /// cast to short. Only entries whose id is found in the item config get an icon. Icons are
        /// reused by their index name or created through ItemSet.SetItem, then spaced 90 units
        /// apart. Leftover children are then destroyed. For example, three valid items sit at x =
        /// 0, 90 and 180, and any child from index 3 up is removed.
        /// </summary>
        void DisplayGift(Transform p, Database.Cfgonline_reward r)
        {
            Transform gift = p.Find("List");
            List<Network.Messages.PveItem> list = new List<Network.Messages.PveItem> ();
            Network.Messages.PveItem reward1 = new Network.Messages.PveItem ();
            reward1.m_id = (short)r.item1;
            reward1.m_num = (short)r.num1;
            list.Add (reward1);

            Network.Messages.PveItem reward2 = new Network.Messages.PveItem ();
            reward2.m_id = (short)r.item2;
            reward2.m_num = (short)r.num2;
            list.Add (reward2);

            Network.Messages.PveItem reward3 = new Network.Messages.PveItem ();
            reward3.m_id = (short)r.item3;
            reward3.m_num = (short)r.num3;
            list.Add (reward3);

            Network.Messages.PveItem reward4 = new Network.Messages.PveItem ();
            reward4.m_id = (short)r.item4;
            reward4.m_num = (short)r.num4;
            list.Add (reward4);

            Network.Messages.PveItem reward5 = new Network.Messages.PveItem ();
            reward5.m_id = (short)r.item5;
            reward5.m_num = (short)r.num5;
            list.Add (reward5);

            uint giftIndex = 0;
            for(int i = 0; i < list.Count; i ++)
            {
                Network.Messages.PveItem item = list[i];
                if(Database.Cfgitem.GetFromDict (item.m_id) != null)
                {
                    Goods.ItemInfo info = new Goods.ItemInfo ();
                    info.isBind = true;
                    info.m_id = (uint)item.m_id;
                    info.m_count = (uint)item.m_num;
                    Transform weaponTf = gift.Find (giftIndex.ToString ());
                    if (weaponTf == null)
                    {
                        if (info.m_id < 30000)
                        {
                            weaponTf = ItemSet.SetItem (gift.gameObject, info, false).transform;
                        }
                        else
                        {
                            weaponTf = ItemSet.SetItem (gift.gameObject, info, false).transform;
                        }
                        weaponTf.name = giftIndex.ToString();
                        weaponTf.localScale = Vector3.one;
                    }
                    weaponTf.localPosition = new Vector3(giftIndex * 90, 0, 0);
                    weaponTf.gameObject.RequireComponent<BoxCollider>().size = new Vector3(85, 85, 0);
                    // The ItemInfo stored as the listener parameter is what OnSelectedGift reads
                    // back on click.
                    UIEventListener.Get (weaponTf.gameObject).parameter = info;
                    UIEventListener.Get (weaponTf.gameObject).onClick += this.OnSelectedGift;
                    
                    giftIndex++;
                }
            }
            for (int i = gift.childCount - 1, count = Math.Max((int)giftIndex, 0); i >= count; i--)
            {
                UnityEngine.Object.Destroy(gift.GetChild(i).gameObject);
            }
        }

        void OnSelectedGift(GameObject go)
        {
            // Shows the item tip only when the clicked icon carries the ItemInfo parameter set in
            // DisplayGift.
            Goods.ItemInfo info = UIEventListener.Get (go).parameter as Goods.ItemInfo;
            if (info != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, go, true, null, null, null, true);
            }
        }
	}
}
