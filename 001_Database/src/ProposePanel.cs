/// <summary>
/// 求婚界面。
/// </summary>
using UnityEngine;
using Common;
using System.Collections.Generic;
using System;
using Database;
using Network.Messages;
using Goods;

/// <summary>
/// Runs the marriage proposal screen, where the player picks a friend from a paged list, picks one
/// of five ring items, types a pledge and confirms to send the proposal through NewMarriageManager.
/// OnUIResLoaded binds the widgets, requests friend page 0 and fills the rings before applying any
/// preselected ring, because ClickRing reads the item id that InitRingItem writes into each ring
/// object's name. Paging state lives in NewMarriageManager: a drag asks for a page and records a
/// direction in updateType, and UpdateFriendList then adds rows above or below using the top and
/// bottom Y values kept there. Portraits reach rows through teamList, and OnPreDestroy unsubscribes
/// and resets the shared paging state.
/// </summary>
public class ProposePanel : UIScene
{
     #region UI控件绑定

     /// <summary>
     /// Root of all widget lookups: every Find path in OnUIResLoaded is relative to the "Anchor"
     /// child.
     /// </summary>
     private Transform mTrans;
     // 关闭按钮
     private GameObject close;

     // 好友列表容器
     private Transform friendGrid;
     // 好友模板
     private GameObject friendTmp;

     // 求婚按钮
     private GameObject marriageBtn;

     // 宣言输入框
     private UIInput manifestoInput;
     
     // 默认显示
     private GameObject defaultInput;

     // 钻石戒指图标
     private UISprite diamondRingIcon;
     // 彩钻戒指图标
     private UISprite colorRingIcon;
     // 黄金戒指图标
     private UISprite goldRingIcon;
     // 白金戒指图标
     private UISprite silverRingIcon;
     // 光辉戒指图标
     private UISprite brightRingIcon;

     // 钻石戒指名称
     private UILabel diamondRingName;
     // 黄金戒指名称
     private UILabel goldRingName;
     // 白金戒指名称
     private UILabel silverRingName;
     // 彩钻戒指名称
     private UILabel colorRingName;
     // 光辉戒指名称
     private UILabel brightRingName;

     // 钻石戒指
     private GameObject diamondRing;
     // 黄金戒指
     private GameObject goldRing;
     // 白金戒指
     private GameObject silverRing;
     // 彩钻戒指
     private GameObject colorRing;
     // 光辉戒指
     private GameObject brightRing;

     #endregion

     // 数据
     private GS2U_Friend2FormalForMarriage_Sync friendsInfo;
     // 当前所选好友
     private Friend2InfoFormal currentSelectFriend;
     // 当前选中标识
     private GameObject currentSelectFlag;
     // 戒指itemID
     private int [] itemIDs;
     // 当前所选戒指
     private GameObject currentSelectItemFlag;
     // 当前所选戒指ID
     private uint currentItemID;

     // 玩家滚动条
     private UIScrollView friendsScroll;

     // 确认面板
     private GameObject confirmPanel;
     // 提示文本
     private UILabel confirmTip;
     // 确认按钮
     private GameObject confirmBtn;
     // 取消按钮
     private GameObject cancelBtn;

     // 预选戒指
     private NewMarriageManager.RingType m_selectRing;

     #region UI

     /// <summary>
     /// 打开UI界面
     /// </summary>
     public static ProposePanel Open(NewMarriageManager.RingType selectRing = NewMarriageManager.RingType.None)
     {
          // Reuses a panel that is already open and only reactivates it, so a second Open does not
          // build a second copy.
          ProposePanel panel = UIManager.Instance.FindUISceneByType<ProposePanel>();
          if (panel == null)
          {
               panel = UIManager.Instance.OpenScene<ProposePanel>("UI/Panel/NewMarriagePanel/ProposePanel", false, true);
          }
          else
          {
               panel.gameObject.SetActive(true);
          }

          // Stored before the loaded check so a panel still loading picks it up at the end of
          // OnUIResLoaded. A panel that has already loaded applies it at once below.
          panel.m_selectRing = selectRing;
          if (panel.hasLoaded)
          {
               panel.SetInitRing();
          }

          return panel;
     }

     /// <summary>
     /// Does nothing when no ProposePanel is open.
     /// </summary>
     public static void Close()
     {
          ProposePanel panel = UIManager.Instance.FindUISceneByType<ProposePanel>();
          if (panel != null)
          {
               UIManager.Instance.CloseScene(panel);
          }
     }

     /// <summary>
     /// Called once the prefab is loaded. The call order at the end matters: InitRingItem must
     /// rename the ring objects to item ids before SetInitRing clicks one.
     /// </summary>
     protected override void OnUIResLoaded()
     {
          mTrans = rootTransform.Find("Anchor");
          close = mTrans.Find("ButtonClose").gameObject;

          // The close button and CloseScene both go through UIManager, so OnPreDestroy runs either
          // way.
          UIEventListener.Get(close).onClick = CloseScene;

          // 好友相关
          friendGrid = mTrans.Find("friendPanel/panel/grid");
          // Template row that is cloned for every friend entry. Clones are set active after being
          // added, so the template itself can stay hidden.
          friendTmp = mTrans.Find("friendPanel/tmp").gameObject;

          // 求婚按钮
          marriageBtn = mTrans.Find("pledgePanel/proposeBtn").gameObject;
          // ClickMarriageBtn only validates and opens the confirm panel. The actual request is
          // sent by the confirm button bound further down.
          UIEventListener.Get(marriageBtn).onClick = ClickMarriageBtn;

          // 宣言输入
          manifestoInput = mTrans.Find("pledgePanel/pledge/input").GetComponent<UIInput>();
          // Every edit of the pledge text is passed through the keyword filter in
          // OnManifestoChange.
          EventDelegate.Add(manifestoInput.onChange, OnManifestoChange);

          defaultInput = mTrans.Find("pledgePanel/pledge/input/startValue").gameObject;
          // Clicking the input hides the placeholder object; nothing in this class shows it again.
          UIEventListener.Get(manifestoInput.gameObject).onClick = delegate(GameObject o)
          {
               defaultInput.SetActive(false);
          };
          
          // Read only once per panel instance. InitRingItem and UpdateRingItem index this array
          // from 0 to 4, so the config list needs at least five entries in the order silver, gold,
          // diamond, color, bright.
          if (itemIDs == null)
          {
               itemIDs = Database.Cfgglobalsetup.GetIntArray("marriage_RingItemList");
          }

          /// 戒指
          diamondRingIcon = mTrans.Find("pledgePanel/rings/diamondRing/Icon").GetComponent<UISprite>();
          goldRingIcon = mTrans.Find("pledgePanel/rings/goldRing/Icon").GetComponent<UISprite>();
          silverRingIcon = mTrans.Find("pledgePanel/rings/silverRing/Icon").GetComponent<UISprite>();
          colorRingIcon = mTrans.Find("pledgePanel/rings/colorRing/Icon").GetComponent<UISprite>();
          brightRingIcon = mTrans.Find("pledgePanel/rings/brightRing/Icon").GetComponent<UISprite>();

          diamondRingName = mTrans.Find("pledgePanel/rings/diamondRing/name").GetComponent<UILabel>();
          goldRingName = mTrans.Find("pledgePanel/rings/goldRing/name").GetComponent<UILabel>();
          silverRingName = mTrans.Find("pledgePanel/rings/silverRing/name").GetComponent<UILabel>();
          colorRingName = mTrans.Find("pledgePanel/rings/colorRing/name").GetComponent<UILabel>();
          brightRingName = mTrans.Find("pledgePanel/rings/brightRing/name").GetComponent<UILabel>();

          diamondRing = mTrans.Find("pledgePanel/rings/diamondRing").gameObject;
          goldRing = mTrans.Find("pledgePanel/rings/goldRing").gameObject;
          silverRing = mTrans.Find("pledgePanel/rings/silverRing").gameObject;
          colorRing = mTrans.Find("pledgePanel/rings/colorRing").gameObject;
          brightRing = mTrans.Find("pledgePanel/rings/brightRing").gameObject;

          // All five rings share one handler. It tells them apart by the object name, which
          // InitRingItem replaces with the ring's item id.
          UIEventListener.Get(diamondRing).onClick = ClickRing;
          UIEventListener.Get(goldRing).onClick = ClickRing;
          UIEventListener.Get(silverRing).onClick = ClickRing;
          UIEventListener.Get(colorRing).onClick = ClickRing;
          UIEventListener.Get(brightRing).onClick = ClickRing;

          // Paging is triggered from the drag-finished callback instead of from a scroll position
          // check.
          friendsScroll = mTrans.Find("friendPanel/panel").GetComponent<UIScrollView>();
          // 好友列表分页拖动
          friendsScroll.onDragFinished = OnFriendDragFinished;

          // Starts an asynchronous background load that finishes after this method returns.
          InitBgTexture();

          // 确认面板相关
          confirmPanel = mTrans.Find("confirmPanel").gameObject;
          confirmTip = mTrans.Find("confirmPanel/tip").GetComponent<UILabel>();
          confirmBtn = mTrans.Find("confirmPanel/ok").gameObject;
          // Only reachable after ClickMarriageBtn has checked for a selected friend and a ring, so
          // currentSelectFriend and currentItemID are set when this fires. Sends the friend id,
          // the ring item id and the raw pledge text.
          UIEventListener.Get(confirmBtn).onClick = delegate(GameObject o)
          {
               Singleton<NewMarriageManager>.Instance.RequestMarriage(currentSelectFriend.m_base.m_simple.m_id, currentItemID, manifestoInput.value);
               confirmPanel.SetActive(false);
          };
          // Cancel only hides the confirm panel, so the friend, ring and pledge choices stay as
          // they were.
          cancelBtn = mTrans.Find("confirmPanel/cancel").gameObject;
          UIEventListener.Get(cancelBtn).onClick = delegate(GameObject o)
          {
               confirmPanel.SetActive(false);
          };
          
          // 请求好友列表
          Singleton<NewMarriageManager>.Instance.RequestFriendsInMarriage(0);

          // 头像
          Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;

          // 初始化戒指信息
          InitRingItem();

          // 选中的戒指
          SetInitRing();
     }

     /// <summary>
     /// 选中戒指物体
     /// </summary>
     private void SetInitRing()
     {
          // Returns early only when the panel is both not loaded and already closed. In every
          // other state it goes on to select a ring.
          if (!hasLoaded && hasClosed)
          {
               return;
          }

          // RingType.None and any unlisted value leave the current ring selection unchanged.
          switch(m_selectRing)
          {
               case NewMarriageManager.RingType.Diomand:
                    ClickRing(diamondRing);
                    break;
               case NewMarriageManager.RingType.Gold:
                    ClickRing(goldRing);         
                    break;
               case NewMarriageManager.RingType.Silver:
                    ClickRing(silverRing);
                    break;
               case NewMarriageManager.RingType.Color:
                    ClickRing(colorRing);
                    break;
               case NewMarriageManager.RingType.Bright:
                    ClickRing(brightRing);
                    break;
               default:
                    break;
          }
     }

     #region 更新友情来往

     /// <summary>
     /// 更新好友列表
     /// </summary>
     public void UpdateFriendList()
     {
          // Reads the latest page that NewMarriageManager holds. This method only adds rows and
          // never removes existing ones.
          friendsInfo = Singleton<NewMarriageManager>.Instance.friendsInfo;
          if (friendsInfo == null)
          {
               return;
          }

          if (friendsInfo.m_listInfo == null)
               return;

          Transform friend = null;
          UISprite headPic = null;
          Friend2InfoFormal itemInfo = null;

          // 上滑
          if (Singleton<NewMarriageManager>.Instance.updateType == FriendUpdateType.Up)
          {
               // Counts rows upward from the current top: the first row added sits one step of 98
               // above friendTopPosY.
               int index = 1;
     
               // Walks the page from last to first so that the first entry ends up highest. For
               // example, with friendTopPosY 0 and three entries, i=2 goes to 98, i=1 to 196 and
               // i=0 to 294, and 294 becomes the new top.
               for (int i = friendsInfo.m_listInfo.Count - 1; i >= 0; i--)
               {
                    itemInfo = friendsInfo.m_listInfo[i];

                    GameObject tmp = NGUITools.AddChild(friendGrid.gameObject, friendTmp);
                    tmp.SetActive(true);
                    tmp.name = itemInfo.m_base.m_simple.m_id.ToString();
                    friend = tmp.transform;
                    friend.localPosition = new Vector3(0, Singleton<NewMarriageManager>.Instance.friendTopPosY + 98 * index, 0);
                    // The new top edge is taken from entry 0, the last row placed on this page, so
                    // the next upward page stacks above it.
                    if (i == 0)
                    {
                        Singleton<NewMarriageManager>.Instance.friendTopPosY = friend.localPosition.y;
                    }

                    headPic = friend.Find("head/headIcon").GetComponent<UISprite>();

                    PlayerCareer.SetHeadIcon(itemInfo.m_base.m_simple.m_race, itemInfo.m_base.m_simple.m_sex, (int)itemInfo.m_base.m_simple.m_career, itemInfo.m_base.m_simple.m_head, headPic);
                    // A friend whose m_code is 0 gets a grey portrait. Any other value shows it in
                    // normal color.
                    headPic.color = itemInfo.m_base.m_code == 0 ? Color.grey : Color.white;
                    friend.Find("name").GetComponent<UILabel>().text = itemInfo.m_base.m_simple.m_name;
                    friend.Find("lv").GetComponent<UILabel>().text = itemInfo.m_base.m_simple.m_level.ToString();
                    friend.Find("friendship").GetComponent<UILabel>().text = itemInfo.m_closeness.ToString();

                    GameObject bg = friend.Find("Background").gameObject;
                    UIEventListener.Get(bg).onClick = ClickFriend;
                    // The row's data record is attached to its background so ClickFriend can
                    // recover which friend was clicked.
                    UICustomDataHolder.Get(bg).data = itemInfo;

                    // Registers the id-to-row pair that OnPicDownloadHandler searches. The
                    // Contains check guards against adding the same pair twice.
                    NewFriendChatPanel.ChatInfoTrans teamInfoTrans = new NewFriendChatPanel.ChatInfoTrans(itemInfo.m_base.m_simple.m_id, friend);
                    if (!teamList.Contains(teamInfoTrans))
                    {
                         teamList.Add(teamInfoTrans);
                    }
                    // Called directly so that a portrait already held by RoleHeadPicManager shows
                    // at once, without waiting for a download event.
                    OnPicDownloadHandler(itemInfo.m_base.m_simple.m_id);

                    index++;
               }
          }
          // 下滑
          else if (Singleton<NewMarriageManager>.Instance.updateType == FriendUpdateType.Down)
          {
               // Appends below the current bottom in list order. For example, with
               // friendBottomPosY -196 and three entries, the rows go to -294, -392 and -490, and
               // -490 becomes the new bottom.
               for (int i = 0; i < friendsInfo.m_listInfo.Count; i++)
               {
                    itemInfo = friendsInfo.m_listInfo[i];

                    GameObject tmp = NGUITools.AddChild(friendGrid.gameObject, friendTmp);
                    tmp.SetActive(true);
                    tmp.name = itemInfo.m_base.m_simple.m_id.ToString();
                    friend = tmp.transform;
                    friend.localPosition = new Vector3(0, Singleton<NewMarriageManager>.Instance.friendBottomPosY - 98 * (i + 1), 0);
                    // Only the last entry of the page updates friendBottomPosY, so the next
                    // downward page continues under it.
                    if (i == friendsInfo.m_listInfo.Count - 1)
                    {
                        Singleton<NewMarriageManager>.Instance.friendBottomPosY = friend.localPosition.y;
                    }

                    headPic = friend.Find("head/headIcon").GetComponent<UISprite>();

                    PlayerCareer.SetHeadIcon(itemInfo.m_base.m_simple.m_race, itemInfo.m_base.m_simple.m_sex, (int)itemInfo.m_base.m_simple.m_career, itemInfo.m_base.m_simple.m_head, headPic);
                    headPic.color = itemInfo.m_base.m_code == 0 ? Color.grey : Color.white;
                    friend.Find("name").GetComponent<UILabel>().text = itemInfo.m_base.m_simple.m_name;
                    friend.Find("lv").GetComponent<UILabel>().text = itemInfo.m_base.m_simple.m_level.ToString();
                    friend.Find("friendship").GetComponent<UILabel>().text = itemInfo.m_closeness.ToString();

                    GameObject bg = friend.Find("Background").gameObject;
                    UIEventListener.Get(bg).onClick = ClickFriend;
                    UICustomDataHolder.Get(bg).data = itemInfo;

                    NewFriendChatPanel.ChatInfoTrans teamInfoTrans = new NewFriendChatPanel.ChatInfoTrans(itemInfo.m_base.m_simple.m_id, friend);
                    if (!teamList.Contains(teamInfoTrans))
                    {
                         teamList.Add(teamInfoTrans);
                    }
                    OnPicDownloadHandler(itemInfo.m_base.m_simple.m_id);
               }
          }

          // Clears the direction so RequestListNextPage can accept another downward request and a
          // stale direction is not reused on the next update.
          Singleton<NewMarriageManager>.Instance.updateType = FriendUpdateType.None;
     }

     /// <summary>
     /// 初始化好友信息
     /// </summary>
     public void InitFriends()
     {
          // 先复位
          friendsScroll.ResetPosition();

          // Rebuilds the list from scratch for the first page, unlike UpdateFriendList, which only
          // adds rows.
          friendsInfo = Singleton<NewMarriageManager>.Instance.friendsInfo;
          
          // 先清空旧数据
          for (int i = 0; i < friendGrid.childCount; i++)
          {
               // Object.Destroy is deferred to the end of the frame, so childCount does not shrink
               // during the loop and every old row is visited. The new rows are added alongside
               // the old ones until then.
               UnityEngine.Object.Destroy(friendGrid.GetChild(i).gameObject);
          }

          // The old rows are cleared before this check, so a missing or empty list leaves an empty
          // grid.
          if (friendsInfo == null)
          {
               return;
          }

          if (friendsInfo.m_listInfo == null)
               return;

          Transform friend = null;
          UISprite headPic = null;
          UITexture headTexture = null;
          Friend2InfoFormal itemInfo = null;
          for(int i = 0; i < friendsInfo.m_listInfo.Count; i++)
          {
               itemInfo = friendsInfo.m_listInfo[i];

               GameObject tmp = NGUITools.AddChild(friendGrid.gameObject, friendTmp);
               tmp.SetActive(true);
               tmp.name = itemInfo.m_base.m_simple.m_id.ToString();
               friend = tmp.transform;
               // Rows start at Y 0 and step down by 98, giving 0, -98, -196 for three entries.
               // These are the reference points that the paging code extends.
               friend.localPosition = new Vector3(0, -98 * i, 0);
               
               // 顶部坐标
               if (i == 0)
               {
                    // Records the first row's Y as the top edge that upward pages build from.
                    Singleton<NewMarriageManager>.Instance.friendTopPosY = friend.localPosition.y;
               }
               // 低部坐标
               else if (i == friendsInfo.m_listInfo.Count - 1)
               {
                    // Records the last row's Y as the bottom edge that downward pages build from.
                    Singleton<NewMarriageManager>.Instance.friendBottomPosY = friend.localPosition.y;
               }

               headPic = friend.Find("head/headIcon").GetComponent<UISprite>();
               headTexture = friend.Find("head/Texture").GetComponent<UITexture>();

               PlayerCareer.SetHeadIcon(itemInfo.m_base.m_simple.m_race, itemInfo.m_base.m_simple.m_sex, (int)itemInfo.m_base.m_simple.m_career, itemInfo.m_base.m_simple.m_head, headPic);
               headPic.color = itemInfo.m_base.m_code == 0 ? Color.grey : Color.white;
               friend.Find("name").GetComponent<UILabel>().text = itemInfo.m_base.m_simple.m_name;
               friend.Find("lv").GetComponent<UILabel>().text = itemInfo.m_base.m_simple.m_level.ToString();
               friend.Find("friendship").GetComponent<UILabel>().text = itemInfo.m_closeness.ToString();

               GameObject bg = friend.Find("Background").gameObject;
               UIEventListener.Get(bg).onClick = ClickFriend;
               UICustomDataHolder.Get(bg).data = itemInfo;
               
               // The first friend is preselected. Any selection marker left from an earlier build
               // is hidden first.
               if (i == 0)
               {
                    if (currentSelectFlag != null)
                    {
                         currentSelectFlag.SetActive(false);
                    }
                    currentSelectFlag = friend.Find("select").gameObject;
                    currentSelectFlag.SetActive(true);
                    currentSelectFriend = itemInfo;
               }

               // Same portrait registration as in UpdateFriendList, so downloads can find this row
               // by friend id.
               NewFriendChatPanel.ChatInfoTrans teamInfoTrans = new NewFriendChatPanel.ChatInfoTrans(itemInfo.m_base.m_simple.m_id, friend);
               if (!teamList.Contains(teamInfoTrans))
               {
                    teamList.Add(teamInfoTrans);
               }
               OnPicDownloadHandler(itemInfo.m_base.m_simple.m_id);
          }
     }

     #endregion

     #region 友情来往Scroll

     /// <summary>
     /// 好友列表拖动结束时
     /// </summary>
     private void OnFriendDragFinished()
     {
          // 往下翻页
          Vector3 constraint = friendsScroll.panel.CalculateConstrainOffset(friendsScroll.bounds.min, friendsScroll.bounds.max);
          // The sign of the vertical constraint offset tells which edge the content was dragged
          // past. A negative value asks for the next page and a positive value asks for the
          // previous one, while zero does nothing.
          if (constraint.y < 0f)
          {
               RequestListNextPage();
          }
          else if (constraint.y > 0f)
          {
               RequestListLastPage();
          }
     }

     /// <summary>
     /// 请求下一页列表
     /// </summary>
     private void RequestListNextPage()
     {
          // A local copy that hides the field of the same name. Only m_count is needed here.
          GS2U_Friend2FormalForMarriage_Sync friendsInfo = Singleton<NewMarriageManager>.Instance.friendsInfo;
          if (friendsInfo == null)
          {
               return;
          }
          // Ignores a new downward request while one is still pending, since UpdateFriendList
          // resets updateType only after it applies a page.
          if (Singleton<NewMarriageManager>.Instance.updateType == FriendUpdateType.Down)
          {
               return;
          }

          // Rounds the page count up. For example, m_count 25 with 10 per page gives 25 % 10 = 5,
          // so the result is 25 / 10 + 1 = 3 pages, numbered 0 to 2.
          int total = friendsInfo.m_count % Singleton<NewMarriageManager>.Instance.perPagePlayers == 0 ? friendsInfo.m_count / Singleton<NewMarriageManager>.Instance.perPagePlayers : friendsInfo.m_count / Singleton<NewMarriageManager>.Instance.perPagePlayers + 1;
          // Stops when the bottom page is already the last one. With 3 pages, page 2 is final.
          if (Singleton<NewMarriageManager>.Instance.friendBottomPage >= total - 1)
          {
                return;
          }

          // The bottom page index is increased before the request, and the new value goes out cast
          // to byte. The direction is stored so UpdateFriendList appends the reply below the
          // existing rows.
          Singleton<NewMarriageManager>.Instance.RequestFriendsInMarriage((byte)(++Singleton<NewMarriageManager>.Instance.friendBottomPage));
          Singleton<NewMarriageManager>.Instance.updateType = FriendUpdateType.Down;
     }

     /// <summary>
     /// 请求上一页列表
     /// </summary>
     private void RequestListLastPage()
     {
          if (Singleton<NewMarriageManager>.Instance.friendsInfo == null)
          {
               return;
          }
          
          // Page 0 is the first page, so nothing exists above it.
          if (Singleton<NewMarriageManager>.Instance.friendTopPage <= 0)
          {
                return;
          }

          // The top page index is decreased before the request. The direction Up tells
          // UpdateFriendList to stack the reply above the existing rows.
          Singleton<NewMarriageManager>.Instance.RequestFriendsInMarriage((byte)(--Singleton<NewMarriageManager>.Instance.friendTopPage));
          Singleton<NewMarriageManager>.Instance.updateType = FriendUpdateType.Up;
     }

     #endregion

     #region 戒指相关

     /// <summary>
     /// 初始化戒指信息
     /// </summary>
     private void InitRingItem()
     {
          // Without the config list nothing is filled in. Every ring then keeps its prefab name,
          // which ClickRing cannot parse as an id.
          if (itemIDs == null)
               return;

          int count = 0;
          Database.Cfgitem item = null;

          #region 钻石
          // The config order differs from the on-screen order: index 2 is diamond, 1 is gold, 0 is
          // silver, 3 is color and 4 is bright.
          item = Database.Cfgitem.Get(itemIDs[2]);
          if (item != null)
          {
               // The object name becomes the item id string. ClickRing later reads it back as
               // currentItemID.
               diamondRing.name = item.id.ToString();
               UIResourPath.SetAllIcon(ResourceType.Item, diamondRingIcon, item.iconPath.ToString());
               diamondRingName.text = item.name;
               count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
               // A grey icon means none of this ring is in the bag. Selecting it is still allowed,
               // and ClickMarriageBtn deals with the missing item.
               diamondRingIcon.color = count == 0 ? Color.grey : Color.white;
          }
          else
          {
               // A ring with no item config is hidden, so it cannot be clicked.
               diamondRing.SetActive(false);
          }
          #endregion

          #region 黄金
          item = Database.Cfgitem.Get(itemIDs[1]);
          if (item != null)
          {
               goldRing.name = item.id.ToString();
               UIResourPath.SetAllIcon(ResourceType.Item, goldRingIcon, item.iconPath.ToString());
               goldRingName.text = item.name;
               count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
               goldRingIcon.color = count == 0 ? Color.grey : Color.white;
          }
          else
          {
               goldRing.SetActive(false);
          }
          #endregion

          #region 白金
          item = Database.Cfgitem.Get(itemIDs[0]);
          if (item != null)
          {
               silverRing.name = item.id.ToString();
               UIResourPath.SetAllIcon(ResourceType.Item, silverRingIcon, item.iconPath.ToString());
               silverRingName.text = item.name;
               count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
               silverRingIcon.color = count == 0 ? Color.grey : Color.white;
          }
          else
          {
               silverRing.SetActive(false);
          }
          #endregion

          #region 彩钻
          item = Database.Cfgitem.Get(itemIDs[3]);
          if (item != null)
          {
               colorRing.name = item.id.ToString();
               UIResourPath.SetAllIcon(ResourceType.Item, colorRingIcon, item.iconPath.ToString());
               colorRingName.text = item.name;
               count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
               colorRingIcon.color = count == 0 ? Color.grey : Color.white;
          }
          else
          {
               colorRing.SetActive(false);
          }
          #endregion

          #region 光辉
          item = Database.Cfgitem.Get(itemIDs[4]);
          if (item != null)
          {
               brightRing.name = item.id.ToString();
               UIResourPath.SetAllIcon(ResourceType.Item, brightRingIcon, item.iconPath.ToString());
               brightRingName.text = item.name;
               count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
               brightRingIcon.color = count == 0 ? Color.grey : Color.white;
          }
          else
          {
               brightRing.SetActive(false);
          }
          #endregion
     }

     /// <summary>
     /// 更新戒指信息
     /// </summary>
     public void UpdateRingItem()
     {
          // Refreshes only the grey or white state from the current bag counts, keeping names,
          // icons and the selection. It relies on itemIDs already being loaded.
          int count = 0;
          Database.Cfgitem item = null;

          #region 钻石
          item = Database.Cfgitem.Get(itemIDs[2]);
          if (item != null)
          {
               count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
               diamondRingIcon.color = count == 0 ? Color.grey : Color.white;
          }
          #endregion

          #region 黄金
          item = Database.Cfgitem.Get(itemIDs[1]);
          if (item != null)
          {
               count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
               goldRingIcon.color = count == 0 ? Color.grey : Color.white;
          }
          #endregion

          #region 白金
          item = Database.Cfgitem.Get(itemIDs[0]);
          if (item != null)
          {
               count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
               silverRingIcon.color = count == 0 ? Color.grey : Color.white;
          }
          #endregion

          #region 彩钻
          item = Database.Cfgitem.Get(itemIDs[3]);
          if (item != null)
          {
               count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
               colorRingIcon.color = count == 0 ? Color.grey : Color.white;
          }
          #endregion

          #region 光辉
          item = Database.Cfgitem.Get(itemIDs[4]);
          if (item != null)
          {
               count = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag(item.id);
               brightRingIcon.color = count == 0 ? Color.grey : Color.white;
          }
          #endregion
     }

     /// <summary>
     /// 选中戒指
     /// </summary>
     /// <param name="obj"></param>
     private void ClickRing(GameObject obj)
     {
          // Only one ring marker is shown at a time: the earlier one is hidden before the new one
          // is shown.
          if (currentSelectItemFlag != null)
          {
               currentSelectItemFlag.SetActive(false);
          }
          currentSelectItemFlag = obj.transform.Find("Click").gameObject;
          currentSelectItemFlag.SetActive(true);
          // Parses the id that InitRingItem stored in the object name. A ring that was never
          // renamed would fail to parse here.
          currentItemID = uint.Parse(obj.name);
     }

     #endregion

     #region 好友相关

     /// <summary>
     /// 点击好友
     /// </summary>
     /// <param name="obj"></param>
     private void ClickFriend(GameObject obj)
     {
          // 防重复点击
          if (currentSelectFlag != null && currentSelectFlag.transform.parent == obj.transform.parent)
          {
               // The click hit the row that is already selected, since its background shares a
               // parent with the current marker, so nothing changes.
               return;
          }
          
          // 选中好友
          Friend2InfoFormal info = UICustomDataHolder.Get(obj).data as Friend2InfoFormal;
          // Hides the old marker and shows the clicked row's own "select" child, keeping exactly
          // one row marked.
          currentSelectFlag.SetActive(false);
          currentSelectFlag = obj.transform.parent.Find("select").gameObject;
          currentSelectFlag.SetActive(true);
          currentSelectFriend = info;
     }

     #endregion

     /// <summary>
     /// 点击求婚按钮
     /// </summary>
     /// <param name="obj"></param>
     private void ClickMarriageBtn(GameObject obj)
     {
          // 未选中好友
          if (currentSelectFriend == null)
          {
               // Checks run in a set order: friend, then ring, then bag count. Only the first
               // failing check reports.
               Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.marriage_chooseobject));

               return;
          }
          
          // 未选择戒指
          if (currentItemID == 0)
          {
               // A currentItemID of 0 means no ring has been selected yet.
               Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.marriage_choosering));

               return;
          }

          // 戒指数量
          if (Singleton<BackpackInfoManager>.Instance.GetItemCountInBag((int)currentItemID) == 0)
          {
               // With none of the chosen ring in the bag, the player is sent to the item's source
               // screen instead of the confirm dialog, with this panel passed as the caller.
               ItemJumpPanel.ItemJump((int)currentItemID, UIPanelName.ProposePanel);
               return;
          }

          // 打开确认界面
          OpenConfirmPanel();
     }
     
     /// <summary>
     /// 打开确认界面
     /// </summary>
     private void OpenConfirmPanel()
     {
          // Fills the selected friend's name into the localized confirmation text.
          confirmTip.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.marriage_proposeconfirm), currentSelectFriend.m_base.m_simple.m_name);
          confirmPanel.SetActive(true);
     }

     /// <summary>
     /// 下载头像回调
     /// </summary>
     /// <param name="id"></param>
     private void OnPicDownloadHandler(UInt64 id)
     {
          // Every entry whose id matches is updated, so a friend registered on more than one row
          // gets all of those rows refreshed.
          if (teamList.Count > 0)
          {
               for (int i = 0; i < teamList.Count; i++)
               {
                    if (id == teamList[i].sendId)
                    {
                         // If a picture is returned, the texture is shown and the sprite icon is
                         // hidden. Otherwise the sprite icon from SetHeadIcon stays visible.
                         Texture2D pic = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(teamList[i].sendId, true);
                         UITexture faceTexture = teamList[i].trans.Find("head/Texture").GetComponent<UITexture>();
                         GameObject faceIcon = teamList[i].trans.FindChild("head/headIcon").gameObject;
                         if (pic != null && faceTexture != null)
                         {
                              faceIcon.SetActive(false);
                              faceTexture.gameObject.SetActive(true);
                              faceTexture.mainTexture = pic;
                         }
                         else
                         {
                              faceIcon.SetActive(true);
                              faceTexture.gameObject.SetActive(false);
                         }
                    }
               }
          }
     }

     /// <summary>
     /// 关闭界面。
     /// </summary>
     private void CloseScene(GameObject obj)
     {
          // Goes through UIManager, the same path as the static Close, which leads to
          // OnPreDestroy.
          UIManager.Instance.CloseScene(this);
     }

     /// <summary>
     /// 输入变化时。
     /// </summary>
     private void OnManifestoChange()
     {
          // An empty value is left untouched. Any other value is trimmed and has its keywords
          // replaced by the config lookup.
          if (!String.IsNullOrEmpty(manifestoInput.value))
          {
               manifestoInput.value = Cfgoffstringingame.ReplaceKeyWords(manifestoInput.value.Trim());
          }
     }

     /// <summary>
     /// 即将被移除时。在OnCloseScene方法前调用，
     /// 这个方法内會去掉所有自己动态使用的资源引用。
     /// </summary>
     protected override void OnPreDestroy()
     {
          // Checks that the manager still exists before unsubscribing, so removal can proceed
          // after the singleton is gone.
          if (Singleton<Friends.RoleHeadPicManager>.Instance != null)
          {
               Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
          }

          // 还原数据默认值
          Singleton<NewMarriageManager>.Instance.updateType = FriendUpdateType.None;
          // Paging state lives in the shared manager and would carry over to the next time the
          // panel opens, so it is reset to page 0 and position 0.
          Singleton<NewMarriageManager>.Instance.friendTopPage = 0;
          Singleton<NewMarriageManager>.Instance.friendBottomPage = 0;
          Singleton<NewMarriageManager>.Instance.friendTopPosY = 0;
          Singleton<NewMarriageManager>.Instance.friendBottomPosY = 0;
     }

     /// <summary>
     /// 请求背景资源。
     /// </summary>
     private void InitBgTexture()
     {
          // Looked up now so the callback can use the widget without searching the hierarchy
          // again.
          var bgTextureWidget = rootTransform.Find("Anchor/bg").GetComponent<UITexture>();
          var tPanel = this;

          // The callback runs after the load finishes. It either applies the texture to the panel
          // or unloads it, depending on whether tPanel is still set.
          TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_14", delegate(UnityEngine.Object retObject)
          {
               Texture2D texture = retObject as Texture2D;

               // 回调时发现界面已经消失了
               if (tPanel != null)
               {
                    if (bgTextureWidget != null && texture != null)
                    {
                         bgTextureWidget.mainTexture = texture;
                    }

                    // Added to m_dynaUsedTextures, which holds the resources this panel loads at
                    // runtime, as described on OnPreDestroy.
                    m_dynaUsedTextures.Add(texture);
               }
               else
               {
                    // With no panel to hold it, the texture is unloaded right away.
                    TextureLoader.UnloadTexture(ref texture);
               }

               tPanel = null;
          });
     }

     #endregion

     /// <summary>
     /// Links each friend id to its row transform, so a portrait download can find the right head
     /// widgets. Entries are added as rows are built and are never removed in this class.
     /// </summary>
     List<NewFriendChatPanel.ChatInfoTrans> teamList = new List<NewFriendChatPanel.ChatInfoTrans>();
}
