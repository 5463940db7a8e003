/*
 * Lists the reward tiers of an operation activity, GloryPraise by default, with a claim button on
 * each row. Awake caches the row and reward-slot templates, hides them, and requests the player's
 * business info. While enabled, the panel listens for the manager's reply. The first reply runs
 * Initialize: it loads the title textures, sorts entries into claimable, not yet reached and
 * already claimed, and lays out the rows. Later replies of the same type redo the sort and layout
 * and mark the welfare red point. Rows and slots reuse existing children before cloning templates.
 * The player info is held in a static field that the static GetActivityState reads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Daily;

public class GloryPraisePanel : UnityEngine.MonoBehaviour
{
    private List<OperationActivity.OperationActivityInfo> m_curInfoList = new List<OperationActivity.OperationActivityInfo>();

    private UITexture m_titleBG;
    private UITexture m_title;
    private Transform m_list;
    private Transform m_node;//复制节点
    private Transform m_itemNode;//列表中每一个item复制节点
    private System.DateTime zero = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
    public OperationActivity.OperationActivityType m_curType = OperationActivity.OperationActivityType.GloryPraise;
    /// <summary>
    /// Static, so it is shared by every instance and readable by GetActivityState without a panel
    /// reference.
    /// </summary>
    public static  Network.Messages.GS2U_BusinessPlayerInfo m_curPlayerInfo;
    /// <summary>
    /// Set to true even when Initialize returns early for missing data, so every later reply goes
    /// to OnPlayerInfoChange.
    /// </summary>
    private bool m_isOpen = false;
    private string[] textureName = new string[] { "Tittle_1", "Tittle_2" };

    /// <summary>
    /// Rebuilt from scratch by each DivideInfo call.
    /// </summary>
    private List<OperationActivity.OperationActivityInfo> m_curCannotGetList;
    private List<OperationActivity.OperationActivityInfo> m_curCanGetList;
    private List<OperationActivity.OperationActivityInfo> m_curGettedList;

    void Awake()
    {
        m_titleBG = transform.Find("TitleBG").GetComponent<UITexture>();
        m_title = transform.Find("TitleBG/Title").GetComponent<UITexture>();
        m_list = transform.Find("Rewards/List");
        // The row template sits under m_list, and EveryNodeShow treats it as child 0; the reward
        // template is likewise child 0 of the row's List.
        m_node = m_list.Find("Copy");
        m_itemNode = m_node.Find("List/tmp");//奖励
        m_node.gameObject.SetActive(false);
        m_itemNode.gameObject.SetActive(false);

        // Only GloryPraise data is requested here, although the reply handler accepts whatever
        // type arrives.
        Singleton<OperationActivity.OperationActivityManager>.Instance.RequestBusinessInfo(OperationActivity.OperationActivityType.GloryPraise);
    }
    void OnEnable()
    {
        // Subscribed in OnEnable and removed in OnDisable, so a disabled panel receives no
        // replies.
        Singleton<OperationActivity.OperationActivityManager>.Instance.OnPlayerBusinessInfoBack += OnPlayerBusinessInfoHandle;
    }
    void OnDisable()
    {
        Singleton<OperationActivity.OperationActivityManager>.Instance.OnPlayerBusinessInfoBack -= OnPlayerBusinessInfoHandle;
    }

    private void OnPlayerBusinessInfoHandle(OperationActivity.OperationActivityType type,Network.Messages.GS2U_BusinessPlayerInfo info)
    {
        if(!m_isOpen)
        {
            Initialize(type,info);
            m_isOpen = true;
        }
        else
        {
            OnPlayerInfoChange(type,info);
        }
    }
    void OnDestroy()
    {
    }
    //初始化列表
    public void Initialize(OperationActivity.OperationActivityType type, Network.Messages.GS2U_BusinessPlayerInfo list)
    {
        // Hides every row, including the template, so that only rows redrawn by MainListShow
        // become visible.
        PanelTool.HideAllChild(m_list);
        m_curType = type;
        m_curInfoList =Singleton<OperationActivity.OperationActivityManager>.Instance.GetDataByType(type);
        // Returns with the rows hidden and the titles untouched when the manager has no data for
        // this type.
        if(m_curInfoList == null)
        {
            return;
        }
        m_curPlayerInfo = list;
        string TpName = (type == OperationActivity.OperationActivityType.GloryPraise) ? textureName[0] : textureName[1];
        // Default title textures are requested first; the first entry's picture settings then
        // request replacements for the same two widgets.
        LoadTexture(m_titleBG, "Textures/Recharge/" +"Title_0");
        LoadTexture(m_title, "Textures/Recharge/"+TpName);

        // m_pic holds two names separated by '|': part 0 is the title and part 1 is the
        // background, so "A|B" puts A on m_title and B on m_titleBG.
        string[] UrlOrName = m_curInfoList[0].business.m_pic.Split('|');
        //初始化 标题背景图 和 标题图
        if(m_curInfoList[0].business.m_picType==1)
        {
            this.StartCoroutine(LoadLocalTexture(m_title,UrlOrName[0]));
            this.StartCoroutine(LoadLocalTexture(m_titleBG, UrlOrName[1]));
        }
        else
        {
            LoadTexture(m_title, "Textures/Recharge/" + UrlOrName[0]);
            LoadTexture(m_titleBG, "Textures/Recharge/" + UrlOrName[1]);
        }

        DivideInfo();
        MainListShow();
    }
    public IEnumerator LoadLocalTexture(UITexture mTexture,string filePath)
   {
        WWW wwwImage = new WWW("file://" + filePath);
        yield return wwwImage;
        // If the target widget was destroyed during the download, the downloaded texture is
        // destroyed rather than kept.
        if(mTexture!=null)
        {
            mTexture.mainTexture = wwwImage.texture;
        }
        else
        {
            UnityEngine.Object.Destroy(wwwImage.texture);
        }
    }
   
    private void LoadTexture(UITexture bgTexture, string path)
    {
        TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject)
        {
            Texture2D texture = retObject as Texture2D;

            // A texture is unloaded whenever the target is gone or the load returned nothing.
            if (bgTexture!=null&&texture!= null)
            {
                bgTexture.mainTexture = texture;
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        }, 0);
    }

    #region 基本显示
    /// <summary>
    /// The numeric values match the order in which MainListShow draws the three groups.
    /// </summary>
    public enum ActivityState
    {
        CannotGet=0,//选项1：未达成  
        CanGet=1,//选项2：可领取     
        Getted=2,  //选项3：已领取  
    }
    //根据活动id和 玩家活动信息判断活动目前状态
    public static ActivityState GetActivityState(Network.Messages.Business curBusiness,OperationActivity.OperationActivityType type)
    {
        uint costValue = 0;
        // Without player info every entry counts as not yet reached.
        if(m_curPlayerInfo==null)
        {
            return ActivityState.CannotGet;
        }
        if(m_curPlayerInfo.m_claimNum!=null)
        {
            // Finds this entry's claim count by id; if no record matches, it stays 0, and if
            // several match, the last one wins.
            m_curPlayerInfo.m_claimNum.ForEach(go =>
            {
                if (go.m_id == curBusiness.m_id)
                {
                    costValue = go.m_claimNum;
                }
            });
        }
        
        //活动次数超上限
        if(costValue>=curBusiness.m_claimNum)
        {
            return ActivityState.Getted;
        }

        //此活动是荣耀表彰,看领取条件是否达成,大于等于领取条件即可领取
        if(type==OperationActivity.OperationActivityType.GloryPraise)
        {
            // Compares the player's gold total with the entry's requirement: 500 against 300 gives
            // CanGet, while 200 gives CannotGet.
            if (m_curPlayerInfo.m_claimGold >= curBusiness.m_claimGold)
            {
                return ActivityState.CanGet;
            }
            else
            {
                return ActivityState.CannotGet;
            }
        }
        else
        {
            //充值要求完成
            uint costNum = 0;
            // Other activity types use the player's consume value for the coin type the entry asks
            // for, or 0 if that coin type is absent.
            if (m_curPlayerInfo.m_claimConsume != null)
            {
                m_curPlayerInfo.m_claimConsume.ForEach(go =>
                {
                    if (go.m_coinType == curBusiness.m_claimConsumeType)
                    {
                        costNum = go.m_value;
                    }
                });
            }
            if(costNum>=curBusiness.m_claimConsume)
            {
                return ActivityState.CanGet;
            }
            return ActivityState.CannotGet;
        }
        return ActivityState.CannotGet;
    }
    private void DivideInfo()
    {
        // Fresh lists on each call, so results from an earlier reply are dropped.
        m_curCanGetList = new List<OperationActivity.OperationActivityInfo>();
        m_curCannotGetList = new List<OperationActivity.OperationActivityInfo>();
        m_curGettedList = new List<OperationActivity.OperationActivityInfo>();
        //判断领取状态
        m_curInfoList.ForEach(info =>
        {
            ActivityState curState = GetActivityState(info.business, m_curType);
            switch(curState)
            {
                case ActivityState.CanGet:
                    m_curCanGetList.Add(info);
                    break;
                case ActivityState.CannotGet:
                    m_curCannotGetList.Add(info);
                    break;
                case ActivityState.Getted:
                    m_curGettedList.Add(info);
                    break;
            }
        });
        m_curCanGetList.Sort(SortInfo);
        m_curCannotGetList.Sort(SortInfo);
        m_curGettedList.Sort(SortInfo);
    }
    private int SortInfo(OperationActivity.OperationActivityInfo r1, OperationActivity.OperationActivityInfo r2)
    {
        // Sorts ascending by id. The uint difference wraps, and the int cast brings it back: 3 - 5
        // becomes 4294967294, which casts to -2. This holds while ids differ by less than int
        // range.
        return (int)(r1.business.m_id - r2.business.m_id);
    }

    private void EveryNodeShow(OperationActivity.OperationActivityInfo curInfo,int listId ,ActivityState state)
    {
        Network.Messages.Business curBusiness = curInfo.business;
        uint activeID = curBusiness.m_id;
        List<OperationActivity.Item> curItemList = curInfo.itemList;
        GameObject curItem=null;
        // Row n lives at child n+1 because the template is child 0; a missing row is cloned from
        // the template.
        if (listId+1 < m_list.childCount)
        {
            curItem = m_list.GetChild(listId + 1).gameObject;
        }
        else
        {
            curItem = NGUITools.AddChild(m_list.gameObject, m_node.gameObject);
        }
        
        curItem.SetActive(true);
        // The background shows on odd rows only, giving alternating stripes.
        curItem.transform.Find("BG").gameObject.SetActive(listId%2==1);
        //领取条件说明
        if (m_curType == OperationActivity.OperationActivityType.GloryPraise)//荣耀表彰
        {
            // m_des takes {0} as the required gold and {1} as progress, such as "(120/300)"; other
            // types keep the row's existing text.
            string currentStr = "(" + m_curPlayerInfo.m_claimGold + "/" + curBusiness.m_claimGold + ")";
            curItem.transform.Find("LeftInfo/Describe").GetComponent<UILabel>().text = string.Format(curBusiness.m_des, curBusiness.m_claimGold, currentStr);
        }
     

        //领取奖励列表
        GameObject itemList = curItem.transform.Find("List").gameObject;
        // Hides all slots so that reward slots left over from a previous, longer list stay hidden.
        PanelTool.HideAllChild(itemList.transform);
        for(int i=0;i<curItemList.Count;i++)
        {
            // Child 0 of the item list is the "tmp" template, so item slots are offset by one.
            // All slots are hidden first, and only the slots that are filled are shown again.
            if(i+1<itemList.transform.childCount)
            {
                AddItemList(itemList, curItemList[i].itemId, curItemList[i].itemNum,itemList.transform.GetChild(i+1));
            }
            else
            {
                AddItemList(itemList, curItemList[i].itemId, curItemList[i].itemNum);
            }
           
        }
        ResetGridOrScrollView(itemList.transform);

        UIButtonDefine btnGet = curItem.transform.Find("LeftInfo/NotGet").GetComponent<UIButtonDefine>();
        GameObject btnCanGet = curItem.transform.Find("LeftInfo/CanGet").gameObject;
        GameObject btnHasGet = curItem.transform.Find("LeftInfo/Geted").gameObject;
        switch (state)
        {
            // Only the "NotGet" child is wired to claim; its parameter carries the entry id for
            // ClickGet. onClick is assigned rather than added, so redraws do not stack handlers.
            case ActivityState.CanGet:
                btnHasGet.SetActive(false);
                btnCanGet.SetActive(false);
                btnGet.gameObject.SetActive(true);
                UIEventListener.Get(btnGet.gameObject).parameter = activeID;
                UIEventListener.Get(btnGet.gameObject).onClick = ClickGet;
                break;
            case ActivityState.CannotGet:
                btnHasGet.SetActive(false);
                btnCanGet.SetActive(true);
                btnGet.gameObject.SetActive(false);
                break;
            case ActivityState.Getted:
                btnHasGet.SetActive(true);
                btnCanGet.SetActive(false);
                btnGet.gameObject.SetActive(false);
                break;
        }
    }

    //添加物品列表
    private void AddItemList(GameObject list, int itemId, int itemNum,Transform node=null)
    {
        // Zero or unknown items leave their slot hidden, and later items keep their own slot
        // index.
        if (itemId == 0 || itemNum == 0)
        {
            return;
        }
        Database.Cfgitem curData = Database.Cfgitem.Get(itemId);
        if (curData == null)
        {
            return;
        }
        // Reuses the passed slot or clones the reward template onto the end of the list.
        Transform item =(node==null) ? NGUITools.AddChild(list, m_itemNode.gameObject).transform:node;

        
        item.gameObject.SetActive(true);
        UISprite icon = item.Find("icon").GetComponent<UISprite>();
        item.Find("num").GetComponent<UILabel>().text = itemNum.ToString();
        UIResourPath.SetAllIcon(ResourceType.Item,icon, curData.iconPath.ToString());
        UISprite bg = item.Find("iconBg").GetComponent<UISprite>();
        UIResourPath.SetQualityBgGrid(bg, curData.quality);
        Goods.ItemInfo itemInfo = new Goods.ItemInfo();
        itemInfo.m_id = (uint)curData.id;
        // The item id is attached to the icon background so that ClickItem can open its tips.
        UICustomDataHolder.Get(bg.gameObject).data = itemInfo;
        UIEventListener.Get(bg.gameObject).onClick = ClickItem;
    }
    private void MainListShow()
    {
        // One running index across all three loops puts claimable rows first, then unreached, then
        // claimed, and drives row position and striping.
        int listId = 0;
        for (int i = 0; i < m_curCanGetList.Count; i++)
        {
            EveryNodeShow(m_curCanGetList[i], listId, ActivityState.CanGet);
            listId++;
        }
        for (int i = 0; i < m_curCannotGetList.Count; i++)
        {
            EveryNodeShow(m_curCannotGetList[i], listId, ActivityState.CannotGet);
            listId++;
        }
        for (int i = 0; i < m_curGettedList.Count; i++)
        {
            EveryNodeShow(m_curGettedList[i], listId, ActivityState.Getted);
            listId++;
        }

        // The grid is repositioned after all rows are set so that hidden and reused rows lay out
        // correctly.
        ResetGridOrScrollView(m_list);
    }
    private void ResetGridOrScrollView(Transform list)
    {
        if (list == null)
        {
            return;
        }
        UIGrid gridComponent = list.GetComponent<UIGrid>();
        if (gridComponent != null)
        {
            gridComponent.Reposition();
        }
        UIScrollView scrollViewComponent = list.GetComponent<UIScrollView>();
        if (scrollViewComponent != null)
        {
            scrollViewComponent.ResetPosition();
        }
    }


    private void ClickItem(GameObject obj)
    {
        // Tips open only when the attached data casts to GoodsInfoBase.
        Goods.GoodsInfoBase item = UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase;
        if (item != null)
        {
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)item.m_id, obj, true);
        }
    }
    private void OnRecharge(GameObject go)
    {
        // Starts a cash recharge purchase with an empty product name.
        RechargeData.RequstBuy("", TRechargeType.cash, true);
    }
    #endregion
    //点击领取
    private void ClickGet(GameObject obj)
    {
        if (UIEventListener.Get(obj) == null) return;
        // The parameter was set to the entry's uint id in EveryNodeShow, so it is cast back to
        // uint here.
        Singleton<OperationActivity.OperationActivityManager>.Instance.RequestGetGift((uint)UIEventListener.Get(obj).parameter);
    }

    //跳转充值
    private void OnClick_GoRecharge(GameObject go)
    {
        RechargeData.RequstBuy("", TRechargeType.cash, true);
    }
    private void OnPlayerInfoChange(OperationActivity.OperationActivityType type,Network.Messages.GS2U_BusinessPlayerInfo info)
    {
        // Replies for other activity types are ignored; a matching reply replaces the static info,
        // redraws the list and then marks the welfare red point.
        if(type == m_curType)
        {
            m_curPlayerInfo = info;
            DivideInfo();
            MainListShow();
            Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.Welfare);
        }
    }
}
