/*
 * Shows the guild's item donation requests as a list of reused rows, plus a separate row for the
 * viewer's own request, and lets the viewer give an item to another member's request. All data
 * comes from the shared GuildManager. UpdateUI draws loopTask_GetList and then calls SetMyself for
 * myLoopTask_Get. UpdateWish empties those lists from a timed callback and redraws. Each row
 * carries its request as custom data so that head-picture downloads can later find the matching
 * row. The record button only sends a history request; SetRecordPanel is the separate call that
 * shows the record view.
 */
using UnityEngine;
using Network.Messages;
using System;
using Database;
using Locale;
using Common;
using Goods;
using PelnoTra;
using Guild;



/// <summary>
/// UpdateUI reads the fields found in OnUIResLoaded, so it can only run after that setup.
/// </summary>
public class GuildDonatePanel : UIScene
{

    GameObject recordBtn;
    GameObject mySelf;
    /// <summary>
    /// Row template, cloned under the grid for each request that has no row yet.
    /// </summary>
    GameObject tmp;
    UIScrollView scro;
    UIGrid grid;
    /// <summary>
    /// Shown only when the request list is empty.
    /// </summary>
    GameObject noDataTips;
    GuildManager mgr;
    ulong mRoleID;
    /// <summary>
    /// Created on first use by SetRecordPanel on recordPanelObj and null until then.
    /// </summary>
    public GuildDonateRecordPanel recordPanel;
    GameObject recordPanelObj;
    protected override void OnUIResLoaded()
    {
        mRoleID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        mgr = Singleton<GuildManager>.Instance;
        recordBtn = rootTransform.Find("recordBtn").gameObject;
        mySelf = rootTransform.Find("myself").gameObject;
        tmp = rootTransform.Find("tmp").gameObject;
        noDataTips = rootTransform.Find("tips").gameObject;
        scro = rootTransform.Find("contributePanel").GetComponent<UIScrollView>();
        grid = rootTransform.Find("contributePanel/grid").GetComponent<UIGrid>();
        UIEventListener.Get(recordBtn).onClick = ClickRecordBtn;
        recordPanelObj = rootTransform.Find("recordPanel").gameObject;
        // Every finished head-picture download is routed to OnPicDownloadHandler until
        // OnPreDestroy detaches it.
        Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;

        // Registers UpdateWish under ActionType.UpdateGuildWish with the time string "04:00:00".
        // OnPreDestroy removes it with the same type and string, so the two must be changed
        // together.
        GameTime.AddFunc(ActionType.UpdateGuildWish, () => {
            UpdateWish();
        }, "04:00:00");

        // Draws once with whatever the manager already holds.
        UpdateUI();
    }

    void UpdateWish()
    {
        // Drops the viewer's own request and every cached list, name and history entry in the
        // manager. The redraw below then shows the empty tip and hides the own row until new data
        // arrives.
        mgr.myLoopTask_Get = null;
        mgr.loopTask_GetList.Clear();
        mgr.loopTaskGetNameHistory.Clear();
        mgr.loopTaskGetHistory.Clear();

        UpdateUI();
    }

    protected override void OnPreDestroy()
    {
        // The handler is detached so that downloads finishing after destruction no longer reach
        // this panel's rows.
        if (Singleton<Friends.RoleHeadPicManager>.Instance != null)
        {
            Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
        }

        GameTime.RemoveFunc(ActionType.UpdateGuildWish, "04:00:00");

        // Clears the member panel's reference to this panel so it does not keep pointing at a
        // destroyed scene.
        MyGuildMemberPanel other = UIManager.Instance.FindUISceneByType<MyGuildMemberPanel>();
        if (other)
        {
            other.donatePanel = null;
        }
    }

    /// <summary>
    /// Rebuilds the list in place. Row i is the grid child named i and is cloned from tmp only when
    /// missing, so repeated calls reuse rows instead of adding more. Each row is filled with its
    /// request as custom data, head, title, level, name, item icon and frame, bag count, progress,
    /// and either a give button or a hint. Rows left over from a longer earlier list are hidden,
    /// the grid is repositioned, and the own row is redrawn last.
    /// </summary>
    public void UpdateUI()
    {
        noDataTips.SetActive(mgr.loopTask_GetList.Count <= 0);
        // The scroll position is reset before the rows change, so a shorter list does not leave
        // the view scrolled past its end.
        scro.ResetPosition();
        GuildLoopTask_Get info = null;
        Transform t = null;
        Transform grid_t = grid.transform;
        GameObject tipsObj = null;
        for (int i = 0; i < mgr.loopTask_GetList.Count; i++)
        {
            info = mgr.loopTask_GetList[i];
            t = grid_t.Find(i.ToString());
            if (t == null)
            {
                t = NGUITools.AddChild(grid_t.gameObject, tmp).transform;
                t.name = i.ToString();
            }
            t.gameObject.SetActive(true);
            // Stored so that OnPicDownloadHandler can match this row's role ID when a head picture
            // arrives.
            UICustomDataHolder.Get(t.gameObject).data = info;
            InitHead(info, t.Find("head/icon").GetComponent<UISprite>(), t.Find("head/Texture").GetComponent<UITexture>());

            t.Find("guildLevel").GetComponent<UILabel>().text = MyGuildMemberPanel.GetGuildTitle(info.m_roleGuildLevel);

            t.Find("lv/value").GetComponent<UILabel>().text = info.m_level.ToString();
            t.Find("name").GetComponent<UILabel>().text = info.m_roleName;

            tipsObj = t.Find("item/piece").gameObject;
            int quality = 0;
            string icon = "";
            ResourceType resType = ResourceType.Item;
            // IDs below 30000 are looked up in the item table and all others in the equipment
            // table; ClickContribute and ClickItem use the same split. The piece marker shows only
            // for items of type EQUIP_UPGRADE, and never for equipment.
            if (info.m_itemID < 30000)
            {
                Database.Cfgitem cfg = Database.Cfgitem.Get((int)info.m_itemID);
                quality = cfg.quality;
                icon = cfg.iconPath.ToString();
                tipsObj.SetActive(cfg.itemType == (int)ItemDef.ItemType.EQUIP_UPGRADE);
            }
            else
            {
                tipsObj.SetActive(false);
                resType = ResourceType.Equip;
                Database.Cfgequipment cfg = Database.Cfgequipment.Get((int)info.m_itemID);
                quality = cfg.QualityType;
                icon = cfg.Icon.ToString();
            }
            // An ItemInfo holding only the ID is attached to the icon so that ClickItem can show
            // tips for it.
            ItemInfo itemInfo = new ItemInfo();
            itemInfo.m_id = info.m_itemID;
            GameObject item = t.Find("item").gameObject;
            UICustomDataHolder.Get(item).data = itemInfo;
            UIEventListener.Get(item).onClick = ClickItem;
            // The frame sprite is picked by quality: quality 3 gives "Gridbak_3".
            item.GetComponent<UISprite>().spriteName = "Gridbak_" + quality;
            UIResourPath.SetAllIcon(resType, t.Find("item/icon").GetComponent<UISprite>(), icon);

            // Counts the viewer's own bag; this count decides below whether the give button
            // appears.
            int haveCount = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag((int)info.m_itemID);
            t.Find("haveCount/value").GetComponent<UILabel>().text = haveCount.ToString();

            t.Find("process/num").GetComponent<UILabel>().text = info.m_itemM + "/" + info.m_itemN;
            // The cast to float comes before the division, so 3 of 5 gives 0.6 and not the integer
            // result 0.
            t.Find("process").GetComponent<UIProgressBar>().value = (float)info.m_itemM / info.m_itemN;

            GameObject contributeBtn = t.Find("contributeBtn").gameObject;
            UILabel tips = t.Find("tips").GetComponent<UILabel>();
            // A request the viewer has already given to shows only the hint; another shows the
            // button only when the viewer holds at least one of the item.
            if (info.m_isGive)
            {
                contributeBtn.SetActive(false);
                tips.text = TextManager.GetText_S(TextDef.guild_wishstrings_7);
            }
            else
            {
                if (haveCount <= 0)
                {
                    contributeBtn.SetActive(false);
                    tips.text = TextManager.GetText_S(TextDef.marriage_itemnoenough);
                }
                else
                {
                    contributeBtn.SetActive(true);
                    tips.text = "";
                    UICustomDataHolder.Get(contributeBtn).data = info;
                    UIEventListener.Get(contributeBtn).onClick = ClickContribute;
                }
            }
        }

        // Rows past the current count, left over from a longer earlier list, are hidden rather
        // than destroyed so that later calls can reuse them.
        if (mgr.loopTask_GetList.Count < grid_t.childCount)
        {
            Transform otherItem = null;
            for (int i = mgr.loopTask_GetList.Count; i < grid_t.childCount; i++)
            {
                otherItem = grid_t.Find(i.ToString());
                if (otherItem)
                {
                    otherItem.gameObject.SetActive(false);
                }
            }
        }

        // Layout is redone once every row has changed, and only then is the own row drawn.
        grid.Reposition();
        SetMyself();
    }

    /// <summary>
    /// Asks for confirmation before giving. The give request for the row's role and item is sent
    /// only from the confirm button's delegate; the cancel button has no delegate. The message
    /// names the requesting role and the item, found in the item or equipment table by the same
    /// 30000 split.
    /// </summary>
    void ClickContribute(GameObject obj)
    {
        GuildLoopTask_Get info = UICustomDataHolder.Get(obj).data as GuildLoopTask_Get;
        if (info == null)
        {
            return;
        }
        ButtonInformation bi = new ButtonInformation();
        ButtonInformation bi2 = new ButtonInformation();
        bi.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.C_4);
        bi2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        // The closure captures info, so the request uses the row's data as it was at click time.
        bi.buttonDelegate = delegate(GameObject o)
          {
              mgr.GuildLoopTask_Give_Request(info.m_roleID, info.m_itemID);
          };
        string itemName = "";
        if (info.m_itemID < 30000)
        {
            itemName = Database.Cfgitem.Get((int)info.m_itemID).name;
        }
        else
        {
            itemName = Database.Cfgequipment.Get((int)info.m_itemID).Name;
        }

        string str = string.Format(TextManager.GetText_S(TextDef.guild_donation_string1), itemName, info.m_roleName);

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, bi, bi2);
    }



    /// <summary>
    /// Draws the viewer's own request into the fixed mySelf row, or hides that row when there is no
    /// request. It mirrors a list row but has no give button, and its hint only reports completion.
    /// </summary>
    public void SetMyself()
    {
        if (mgr.myLoopTask_Get == null)
        {
            mySelf.SetActive(false);
            return;
        }

        Transform t = mySelf.transform;

        InitHead(mgr.myLoopTask_Get, t.Find("head/icon").GetComponent<UISprite>(), t.Find("head/Texture").GetComponent<UITexture>());

        t.Find("lv/value").GetComponent<UILabel>().text = mgr.myLoopTask_Get.m_level.ToString();
        t.Find("name").GetComponent<UILabel>().text = mgr.myLoopTask_Get.m_roleName;
        t.Find("guildLevel").GetComponent<UILabel>().text = MyGuildMemberPanel.GetGuildTitle(mgr.myLoopTask_Get.m_roleGuildLevel);

        GameObject tipsObj = t.Find("item/piece").gameObject;
        int quality = 0;
        string icon = "";
        ResourceType resType = ResourceType.Item;
        if (mgr.myLoopTask_Get.m_itemID < 30000)
        {
            Database.Cfgitem cfg = Database.Cfgitem.Get((int)mgr.myLoopTask_Get.m_itemID);
            quality = cfg.quality;
            icon = cfg.iconPath.ToString();
            tipsObj.SetActive(cfg.itemType == (int)ItemDef.ItemType.EQUIP_UPGRADE);
        }
        else
        {
            tipsObj.SetActive(false);
            resType = ResourceType.Equip;
            Database.Cfgequipment cfg = Database.Cfgequipment.Get((int)mgr.myLoopTask_Get.m_itemID);
            quality = cfg.QualityType;
            icon = cfg.Icon.ToString();
        }
        ItemInfo itemInfo = new ItemInfo();
        itemInfo.m_id = mgr.myLoopTask_Get.m_itemID;
        GameObject item = t.Find("item").gameObject;
        UICustomDataHolder.Get(item).data = itemInfo;
        UIEventListener.Get(item).onClick = ClickItem;
        item.GetComponent<UISprite>().spriteName = "Gridbak_" + quality;
        UIResourPath.SetAllIcon(resType, t.Find("item/icon").GetComponent<UISprite>(), icon);

        int haveCount = Singleton<BackpackInfoManager>.Instance.GetItemCountInBag((int)mgr.myLoopTask_Get.m_itemID);
        t.Find("haveCount/value").GetComponent<UILabel>().text = haveCount.ToString();

        t.Find("process/num").GetComponent<UILabel>().text = mgr.myLoopTask_Get.m_itemM + "/" + mgr.myLoopTask_Get.m_itemN;
        t.Find("process").GetComponent<UIProgressBar>().value = (float)mgr.myLoopTask_Get.m_itemM / mgr.myLoopTask_Get.m_itemN;

        UILabel tips = t.Find("tips").GetComponent<UILabel>();
        tips.text = "";
        // Marks the request as complete once the given count reaches the wanted count, for example
        // 5/5 or 6/5.
        if (mgr.myLoopTask_Get.m_itemM >= mgr.myLoopTask_Get.m_itemN)
        {
            tips.text = TextManager.GetText_S(TextDef.guild_wishstrings_9);
        }

        // The row is activated only after every field has been filled.
        mySelf.SetActive(true);
    }

    /// <summary>
    /// For IDs below 30000, shows item tips by ID. Otherwise the ID is looked up as equipment and
    /// equipment tips are shown with its quality; nothing is shown when the equipment entry is
    /// missing.
    /// </summary>
    void ClickItem(GameObject obj)
    {
        GoodsInfoBase info = UICustomDataHolder.Get(obj).data as GoodsInfoBase;
        if (info != null)
        {
            if (info.m_id < 30000)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, obj);
            }
            else
            {
                Cfgequipment equip = Cfgequipment.Get((int)info.m_id);
                if (equip != null)
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(equip.ID, equip.QualityType, false, obj);
                }
            }
        }
    }

    /// <summary>
    /// Walks the rows by their index names and finds the first one whose stored request has the
    /// downloaded role ID. It swaps that row's class icon for the picture and stops after that row.
    /// </summary>
    void OnPicDownloadHandler(ulong id)
    {
        GuildLoopTask_Get info = null;

        Transform t = null;
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            t = grid.transform.Find(i.ToString());
            if (t == null)
            {
                continue;
            }

            info = UICustomDataHolder.Get(t.gameObject).data as GuildLoopTask_Get;
            if (info != null)
            {
                if (id == info.m_roleID)
                {
                    Texture2D m_RoleTexture = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(info.m_roleID);
                    UITexture tempTexture = t.Find("head/Texture").GetComponent<UITexture>();
                    GameObject icon = t.FindChild("head/icon").gameObject;
                    // Falls back to the class icon when no picture is available for the role.
                    if (m_RoleTexture != null && tempTexture != null)
                    {
                        icon.SetActive(false);
                        tempTexture.gameObject.SetActive(true);
                        tempTexture.mainTexture = m_RoleTexture;
                    }
                    else
                    {
                        icon.SetActive(true);
                        tempTexture.gameObject.SetActive(false);
                    }
                    break;
                }
            }
        }
    }


    /// <summary>
    /// Sets the class-based head icon first, then hides it in favour of the downloaded picture if
    /// the picture manager already holds one for the role.
    /// </summary>
    void InitHead(GuildLoopTask_Get info, UISprite icon, UITexture headTex)
    {
        PlayerCareer.SetHeadIcon(info.m_race, info.m_sex, (int)info.m_career, info.m_head, icon);
        Texture2D m_RoleTexture = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(info.m_roleID);
        if (m_RoleTexture != null)
        {
            icon.gameObject.SetActive(false);
            headTex.gameObject.SetActive(true);
            headTex.mainTexture = m_RoleTexture;
        }
        else
        {
            icon.gameObject.SetActive(true);
            headTex.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Plays the button's sound if it has a UIButtonDefine, then only asks the manager for history;
    /// this method does not open the record view.
    /// </summary>
    void ClickRecordBtn(GameObject obj)
    {
        UIButtonDefine define = obj.GetComponent<UIButtonDefine>();
        if (define != null)
        {
            EventSound.play((int)define.type);
        }
        mgr.GuildLoopTask_History_Request();
    }


    /// <summary>
    /// Shows the record view object. The first call only adds the GuildDonateRecordPanel component
    /// and leaves the drawing to that component's OnUIResLoaded, which ends with UpdateUI. Later
    /// calls redraw the existing component directly.
    /// </summary>
    public void SetRecordPanel()
    {
        recordPanelObj.SetActive(true);
        if (recordPanel == null)
        {
            recordPanel = recordPanelObj.AddComponent<GuildDonateRecordPanel>();
        }
        else
        {
            recordPanel.UpdateUI();
        }
    }
}
