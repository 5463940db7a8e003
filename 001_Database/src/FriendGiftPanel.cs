/*
 * Drives a friend gift panel that either sends gift items to one player or shows the local
 * player's gift history. Open stores the target in the static targetId, where 0 picks history
 * mode, and the UI load hook builds the chosen view. The left list picks an item into senditemID,
 * the right list offers fixed quantities for that item, and a send button posts a gift request.
 * Gift acknowledgements and bag changes both rebuild the lists through UpdateGift until
 * OnPreDestroy unsubscribes.
 */
using Common;
using Database;
using Game;
using Goods;
using Locale;
using Network.Messages;
using System;
using System.Collections.Generic;
using UICommon;
using UnityEngine;

public class FriendGiftPanel : UIScene
{
    /// <summary>
    /// Filled once in Init with every config item whose itemType equals 29; both left lists, the
    /// flower row and the history totals iterate it in this order.
    /// </summary>
    List<Cfgitem> m_giftItemList = new List<Cfgitem>();

    UIGrid m_leftGrid;
    UIGrid m_rightGrid;
    GameObject m_leftTmp;
    GameObject m_rightTmp;
    GameObject m_closeBtn;
    GameObject m_giftObj;
    GameObject m_historyObj;
    UIGrid m_flowerGrid;
    UIGrid m_historyleftGrid;
    UIGrid m_historyrightGrid;
    GameObject m_historyTmp;
    GameObject m_flowerTmp;

    /// <summary>
    /// Message texts for the quantity rows, indexed by row position in UpdateRightList, so row i
    /// shows entry i.
    /// </summary>
    string[] m_docStringList = new string[6];

    #region
    /// <summary>
    /// Static so Open can set it before the panel loads; Init and UpdateGift read it to choose
    /// between send mode and history mode.
    /// </summary>
    static ulong targetId = 0;
    /// <summary>
    /// Currently selected gift item id; 0 means none yet, and UpdateLeftList then selects the first
    /// item in stock.
    /// </summary>
    int senditemID;
    int senditemNum;

    string senditemDoc;

    /// <summary>
    /// Quantities offered per row, read from the global setup entry "giveGiftString"; each row
    /// sends its own value as the gift count.
    /// </summary>
    int[] m_giftNumLsit;

    /// <summary>
    /// The target is stored before the lookup, so reopening an existing panel also retargets it,
    /// though its lists are not rebuilt here.
    /// </summary>
    public static FriendGiftPanel Open(ulong targetID = 0)
    {
        FriendGiftPanel go = UIManager.Instance.FindUISceneByType<FriendGiftPanel>();
        targetId = targetID;
        if (go == null)
        {
            go = UIManager.Instance.OpenScene<FriendGiftPanel>("UI/Panel/NewFriend/FriendGiftPanel");
        }
        else
        {
            go.rootGameObject.SetActive(true);
        }
        return go;
    }

    public static void Close()
    {
        FriendGiftPanel go = UIManager.Instance.FindUISceneByType<FriendGiftPanel>();
        if (go != null)
        {
            UIManager.Instance.CloseScene(go);
        }
    }


    /// <summary>
    /// Child paths must match the panel prefab; wiring ends with Init and AddHandler, so the first
    /// build happens before any event can arrive.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        m_leftGrid = _rootTransform.FindChild("Anchor/Gift/LeftPanel").GetComponent<UIGrid>();
        m_rightGrid = _rootTransform.FindChild("Anchor/Gift/RightPanel/grid").GetComponent<UIGrid>();
        m_leftTmp = _rootTransform.FindChild("Anchor/leftTmp").gameObject;
        m_rightTmp = _rootTransform.FindChild("Anchor/rightTmp").gameObject;
        m_closeBtn = _rootTransform.FindChild("Anchor/BackSprite/Close").gameObject;
        m_giftObj = _rootTransform.FindChild("Anchor/Gift").gameObject;
        m_historyObj = _rootTransform.FindChild("Anchor/HistoryPanel").gameObject;
        m_flowerGrid = _rootTransform.FindChild("Anchor/HistoryPanel/flowerGrid").GetComponent<UIGrid>();
        m_historyleftGrid = _rootTransform.FindChild("Anchor/HistoryPanel/LeftPanel").GetComponent<UIGrid>();
        m_historyrightGrid = _rootTransform.FindChild("Anchor/HistoryPanel/RightPanel/grid").GetComponent<UIGrid>();
        m_historyTmp = _rootTransform.FindChild("Anchor/historyTmp").gameObject;
        m_flowerTmp = _rootTransform.FindChild("Anchor/flowerTmp").gameObject;
        // The history button switches views and rebuilds both history lists from FriendsManager
        // data at click time.
        UIEventListener.Get(_rootTransform.FindChild("Anchor/BackSprite/historyBtn").gameObject).onClick = (go) =>
        {
            ChangeState(true);
            UpdateHistoryLeftList();
            UpdateHistoryRight();
        };
        UIEventListener.Get(m_closeBtn).onClick = (go) => { Close(); };
        Init();
        AddHandler();
    }
    void AddHandler()
    {
        // Both subscriptions are removed in ClearHandler, which OnPreDestroy calls.
        FriendsManager.Instance.OnUpdateGift += UpdateGift;
        Sig.goods.slot_GoodsUpdateOne += UpdateItem;
    }
    void ClearHandler()
    {
        FriendsManager.Instance.OnUpdateGift -= UpdateGift;
        Sig.goods.slot_GoodsUpdateOne -= UpdateItem;
    }
    /// <summary>
    /// The message is not read; the lists are rebuilt from current bag counts and FriendsManager
    /// state, keeping the selected item in senditemID.
    /// </summary>
    void UpdateGift(Network.Messages.GS2U_Gift_Ack msg)
    {
        UpdateLeftList();
        UpdateRightList(senditemID);
        UpdateHistoryLeftList();
        // The history record list is rebuilt only in history mode; in send mode the history left
        // list is still refreshed.
        if (targetId == 0)
        {
            UpdateHistoryRight();
        }
    }
    /// <summary>
    /// Bag change callback; it routes to the same full refresh as a gift acknowledgement.
    /// </summary>
    void UpdateItem(byte bagType = 0, byte sortId = 0)
    {
        UpdateGift(null);
    }
    void Init()
    {
        Cfgitem[] itemList = Cfgitem.GetAll();
        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i].itemType == 29)
            {
                m_giftItemList.Add(itemList[i]);
            }
        }
        m_docStringList[0] = TextManager.GetText_S(TextDef.giveGift_strings_6);
        m_docStringList[1] = TextManager.GetText_S(TextDef.giveGift_strings_7);
        m_docStringList[2] = TextManager.GetText_S(TextDef.giveGift_strings_8);
        m_docStringList[3] = TextManager.GetText_S(TextDef.giveGift_strings_9);
        m_docStringList[4] = TextManager.GetText_S(TextDef.giveGift_strings_10);
        m_docStringList[5] = TextManager.GetText_S(TextDef.giveGift_strings_12);
        m_giftNumLsit = Cfgglobalsetup.GetIntArray("giveGiftString");
        // History view is shown when no target was given; only the active view's lists are built.
        ChangeState(targetId == 0);
        if (targetId != 0)
        {
            UpdateLeftList();
            UpdateRightList(senditemID);    
        }
        else
        {
            UpdateHistoryLeftList();
            UpdateHistoryRight();
        }
    }
    void ChangeState(bool ishistory)
    {
        m_giftObj.gameObject.SetActive(!ishistory);
        m_historyObj.gameObject.SetActive(ishistory);
    }

    /// <summary>
    /// Rebuilds the send-mode item list with one row per gift item, showing bag count, name and the
    /// item's useParam1 through giveGift_strings_11.
    /// </summary>
    void UpdateLeftList()
    {
        // GameObject.Destroy is deferred to the end of the frame, so childCount stays fixed and
        // the index loop reaches every old row.
        if (m_leftGrid.transform.childCount > 0)
        {
            for (int i = 0; i < m_leftGrid.transform.childCount; i++)
            {
                GameObject.Destroy(m_leftGrid.transform.GetChild(i).gameObject);
            }
        }
        if (m_giftItemList.Count == 0)
        {
            return;
        }
        int[] itemNum = new int[m_giftItemList.Count];
        int firstToggle = 0;
        for (int i = 0; i < m_giftItemList.Count; i++)
        {
            itemNum[i] = BackpackInfoManager.Instance.GetItemCountInBag(m_giftItemList[i].id);
        }
        // firstToggle becomes the first item the player owns; with bag counts 0, 3, 5 it is 1, and
        // it stays 0 if none are owned.
        for (int i = 0; i < itemNum.Length; i++)
        {
            if (itemNum[i]>0)
            {
                firstToggle = i;
                break;
            }
        }
        for (int i = 0; i < m_giftItemList.Count; i++)
        {
            Transform g = NGUITools.AddChild(m_leftGrid.gameObject, m_leftTmp).transform;
            GameObject item = g.FindChild("item").gameObject;
            UILabel name = g.FindChild("name").GetComponent<UILabel>();
            UILabel value = g.FindChild("value").GetComponent<UILabel>();
            ItemSet.SetItem(item, m_giftItemList[i], (uint)itemNum[i]);
            name.text = m_giftItemList[i].name;
            value.text = string.Format(TextManager.GetText_S(TextDef.giveGift_strings_11), m_giftItemList[i].useParam1.ToString());
            // Clicking the row selects the item for sending, while clicking the icon inside it
            // only opens a tip through OnSelected.
            UIEventListener.Get(g.gameObject).onClick = LeftItemOnClick;
            UIEventListener.Get(g.gameObject).parameter = m_giftItemList[i].id;
            UICustomDataHolder.Get(item).data = m_giftItemList[i].id;
            UIEventListener.Get(item).onClick = OnSelected;
            //初始化
            if (senditemID != 0)
            {
                if (senditemID == m_giftItemList[i].id)
                {
                    g.GetComponent<UIToggle>().startsActive = true;
                    senditemID = m_giftItemList[i].id;
                }
                else
                {
                    g.GetComponent<UIToggle>().startsActive = false;    
                }
            }
            else
            {
                if (i == firstToggle)
                {
                    g.GetComponent<UIToggle>().startsActive = true;
                    senditemID = m_giftItemList[i].id;
                }
                else
                {
                    g.GetComponent<UIToggle>().startsActive = false;
                }
            }
            // Rows are stacked 98 units apart downward, so row 2 sits at y = -196.
            g.localPosition = new Vector3(0, -98 * i, 0);
        }
    }
    /// <summary>
    /// Same item rows as the send list but for the history view: no selection toggles, only the
    /// icon tip.
    /// </summary>
    void UpdateHistoryLeftList()
    {
        if (m_historyleftGrid.transform.childCount > 0)
        {
            // The index never advances; each pass detaches and immediately destroys child 0, so
            // the loop ends when childCount reaches 0.
            for (int i = 0; i < m_historyleftGrid.transform.childCount; )
            {
                Transform tmp = m_historyleftGrid.transform.GetChild(i);
                tmp.parent = null;
                GameObject.DestroyImmediate(tmp.gameObject);
            }
        }
        if (m_giftItemList.Count == 0)
        {
            return;
        }
        int[] itemNum = new int[m_giftItemList.Count];
        for (int i = 0; i < m_giftItemList.Count; i++)
        {
            itemNum[i] = BackpackInfoManager.Instance.GetItemCountInBag(m_giftItemList[i].id);
        }
        for (int i = 0; i < itemNum.Length; i++)
        {
            if (itemNum[i] > 0)
            {
                break;
            }
        }
        for (int i = 0; i < m_giftItemList.Count; i++)
        {
            Transform g = NGUITools.AddChild(m_historyleftGrid.gameObject, m_leftTmp).transform;
            GameObject item = g.FindChild("item").gameObject;
            UILabel name = g.FindChild("name").GetComponent<UILabel>();
            UILabel value = g.FindChild("value").GetComponent<UILabel>();
            ItemSet.SetItem(item, m_giftItemList[i], (uint)itemNum[i]);
            name.text = m_giftItemList[i].name;
            value.text = string.Format(TextManager.GetText_S(TextDef.giveGift_strings_11), m_giftItemList[i].useParam1.ToString());
            UICustomDataHolder.Get(item).data = m_giftItemList[i].id;
            UIEventListener.Get(item).onClick = OnSelected;
            g.localPosition = new Vector3(0, -98 * i, 0);
        }
    }
    /// <summary>
    /// Clears both history grids, then builds a per-item received total row and one line per
    /// history record.
    /// </summary>
    void UpdateHistoryRight()
    {
        if (m_historyrightGrid.transform.childCount > 0)
        {
            for (int i = 0; i < m_historyrightGrid.transform.childCount; )
            {
                Transform tmp = m_historyrightGrid.transform.GetChild(i);
                tmp.parent = null;
                GameObject.DestroyImmediate(tmp.gameObject);
            }
        }
        if (m_flowerGrid.transform.childCount > 0)
        {
            for (int i = 0; i < m_flowerGrid.transform.childCount; )
            {
                Transform tmp = m_flowerGrid.transform.GetChild(i);
                tmp.parent = null;
                GameObject.DestroyImmediate(tmp.gameObject);
            }
        }
        if (m_giftItemList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < m_giftItemList.Count; i++)
        {
            // Flower cells run left to right 200 units apart, so item 3 sits at x = 600.
            Transform g = NGUITools.AddChild(m_flowerGrid.gameObject, m_flowerTmp).transform;
            UISprite sp = g.GetComponent<UISprite>();
            UIResourPath.SetAllSprite(ResourceType.Item, sp, "item_" + m_giftItemList[i].iconPath);
            UILabel numLabel = g.FindChild("num").GetComponent<UILabel>();
            g.localPosition =  new Vector3(200 * i, 0, 0);
            int itemNum = 0;
            if (FriendsManager.Instance.m_gifthistory != null && FriendsManager.Instance.m_gifthistory.m_listItemID != null)
            {
                if (FriendsManager.Instance.m_gifthistory.m_listItemID.Contains((ushort)m_giftItemList[i].id))
                {
                    // Item ids and counts are parallel lists, so every matching entry adds its
                    // count; ids 5, 7, 5 with counts 2, 1, 3 give item 5 a total of 5.
                    for (int itemIndex = 0; itemIndex < FriendsManager.Instance.m_gifthistory.m_listItemID.Count; itemIndex++)
                    {
                        if (FriendsManager.Instance.m_gifthistory.m_listItemID[itemIndex] == (ushort)m_giftItemList[i].id)
                        {
                            itemNum += FriendsManager.Instance.m_gifthistory.m_listItemCount[itemIndex];
                        }
                    }
                }
            }
            numLabel.text = itemNum.ToString();
        }
        // Each record becomes a line only if the local role sent or received it; other records are
        // skipped.
        if (FriendsManager.Instance.m_gifthistory != null && FriendsManager.Instance.m_gifthistory.m_listHistory != null)
        {
            for (int i = 0; i < FriendsManager.Instance.m_gifthistory.m_listHistory.Count; i++)
            {
                GiftHistory history = FriendsManager.Instance.m_gifthistory.m_listHistory[i];
                Transform g = NGUITools.AddChild(m_historyrightGrid.gameObject, m_historyTmp).transform;
                UILabel time = g.FindChild("time").GetComponent<UILabel>();
                UILabel lab = g.FindChild("lab").GetComponent<UILabel>();
                // The constant is added to the stored time before GameTime converts and formats
                // it.
                time.text = GameTime.GetTimeYMDHM(GameTime.GetYouWantTime(history.m_time + 62167219200));
                string str = "";
                string name = "";
                // A record sent by the local role uses the sent text with the receiver's name; the
                // name loop keeps the last match and leaves the name empty if none matches.
                if (history.m_roleID == PelnoTra.LPersistentData.lpRoleId)
                {//赠送
                    str = TextManager.GetText_S(TextDef.gift_record_strings_2);
                    for (int nameIndex = 0; nameIndex < FriendsManager.Instance.m_gifthistory.m_nameTables.Count; nameIndex++)
                    {
                        if (FriendsManager.Instance.m_gifthistory.m_nameTables[nameIndex].m_id == history.m_tarRoleID)
                        {
                            name = FriendsManager.Instance.m_gifthistory.m_nameTables[nameIndex].m_name;
                        }
                    }
                }
                else if (history.m_tarRoleID == PelnoTra.LPersistentData.lpRoleId)
                {//收到
                    str = TextManager.GetText_S(TextDef.gift_record_strings_1);
                    for (int nameIndex = 0; nameIndex < FriendsManager.Instance.m_gifthistory.m_nameTables.Count; nameIndex++)
                    {
                        if (FriendsManager.Instance.m_gifthistory.m_nameTables[nameIndex].m_id == history.m_roleID)
                        {
                            name = FriendsManager.Instance.m_gifthistory.m_nameTables[nameIndex].m_name;
                        }
                    }
                }
                else
                {
                    // Skipped records still use up their index, because row position comes from i.
                    continue;
                }
                // Format arguments are, in order: other player's name, item count, item name and
                // charm change.
                str = string.Format(str, name, history.m_itemCount, Cfgitem.Get(history.m_itemID).name, history.m_charmUpdate);
                lab.text = str;
                g.localPosition = new Vector3(0, -90 * i, 0);
            }
        }
    }
    /// <summary>
    /// Shows an item tip for the id stored on the clicked icon; ids of 0 or below are ignored.
    /// </summary>
    void OnSelected(GameObject go)
    {
        if (go != null)
        {
            int itemId = (int)UICustomDataHolder.Get(go).data;
            if (itemId > 0)
            {
                Singleton<BaseTips>.Instance.TipsPanelShow(itemId, go);
            }
        }
    }
    /// <summary>
    /// Rebuilds one row per configured quantity for the given item, each with a message input, its
    /// value and a send button.
    /// </summary>
    void UpdateRightList(int itemId)
    {
        Cfgitem item = Cfgitem.GetFromDict(itemId);
        if (m_rightGrid.transform.childCount > 0)
        {
            for (int i = 0; i < m_rightGrid.transform.childCount; )
            {
                Transform tmp = m_rightGrid.transform.GetChild(i);
                tmp.parent = null;
                GameObject.DestroyImmediate(tmp.gameObject);
            }
        }
        if (m_giftNumLsit == null || m_giftNumLsit.Length == 0)
        {
            return;
        }
        for (int i = 0; i < m_giftNumLsit.Length; i++)
        {
            Transform g = NGUITools.AddChild(m_rightGrid.gameObject, m_rightTmp).transform;
            g.localPosition = new Vector3(0, -89 * i, 0);
            UILabel numLabel = g.FindChild("num").GetComponent<UILabel>();
            UILabel doclib = g.FindChild("doc/lab").GetComponent<UILabel>();
            UIInput doc = g.FindChild("doc").GetComponent<UIInput>();
            UILabel value = g.FindChild("value").GetComponent<UILabel>();
            GameObject sendBtn = g.FindChild("Btn").gameObject;
            GameObject textBtn = g.FindChild("TextBtn").gameObject;

            UIEventListener.Get(sendBtn).onClick = SnedBtnOnClick;
            UIEventListener.Get(sendBtn).parameter = m_giftNumLsit[i];
            // The background is shown on even rows only, giving alternate row shading.
            g.FindChild("Bg").gameObject.SetActive((i % 2) == 0);
            numLabel.text = string.Format(TextManager.GetText_S(TextDef.giveGift_strings_1), m_giftNumLsit[i]);
            doclib.text = m_docStringList[i];
            // Value is the item's useParam1 times the row quantity; useParam1 10 with quantity 5
            // shows 50.
            value.text = string.Format(TextManager.GetText_S(TextDef.giveGift_strings_11), (item.useParam1 * m_giftNumLsit[i]).ToString());
        }
    }
    /// <summary>
    /// The row parameter holds the item id set in UpdateLeftList; it becomes the send item and the
    /// quantity rows are rebuilt for it.
    /// </summary>
    void LeftItemOnClick(GameObject go = null)
    {
        senditemID = (int)UIEventListener.Get(go).parameter;
        UpdateRightList(senditemID);
    }
    /// <summary>
    /// Validates and sends a gift of the clicked row's quantity of senditemID to targetId; the
    /// result arrives later through OnUpdateGift.
    /// </summary>
    void SnedBtnOnClick(GameObject go)
    {
        senditemNum = (int)UIEventListener.Get(go).parameter;
        // The message is read from the "doc" input beside the clicked button in the same row.
        senditemDoc = go.transform.parent.transform.FindChild("doc").GetComponent<UIInput>().value;
        // Messages of 15 or more characters are refused, so at most 14 are accepted.
        if (senditemDoc.Length >= 15)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.B_11), "15"), null, null);
            return;
        }
        // Text that keyword filtering would change is refused, so any filtered word blocks
        // sending.
        if (string.Compare(Cfgoffstringingame.ReplaceKeyWords(senditemDoc), senditemDoc) != 0)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.pet_rename_has_invalid_word), null, null);
            return;
        }
        // When the bag holds fewer than the chosen quantity, nothing is sent and the item jump
        // panel opens for that item.
        if (BackpackInfoManager.Instance.GetItemCountInBag(senditemID) < senditemNum)
        {//道具数量不足
            ItemJumpPanel.ItemJump(senditemID);
            return;
        }
        U2GS_Gift_Request msg = new U2GS_Gift_Request();
        msg.m_tarRoleID = targetId;
        // Item id and count are sent as ushort, the same width used by the history item lists.
        msg.m_itemID = (ushort)senditemID;
        msg.m_itemCount = (ushort)senditemNum;
        msg.m_content = senditemDoc;
        Network.Networker.Instance.SendMessage(msg);
    }
    #endregion
    void Update()
    {
    }

    /// <summary>
    /// Unhooks the FriendsManager and goods events so they stop calling into this panel once it is
    /// destroyed.
    /// </summary>
    protected override void OnPreDestroy()
    {
        ClearHandler();
    }
}
