/*
 * Drives the main guild wish screen. UpdateUI splits the guild manager's supplicationDatas into
 * the local player's own wish (mySelfData) and everyone else's (supplicationDatasExceptMe),
 * writing both back onto the shared manager. It sorts the others and renders them into pooled grid
 * rows, then fills a separate "myself" block. The wish and record buttons add GuildWishItemPanel
 * and GuildWishRecordPanel to child objects the first time they are opened, and call their
 * UpdateUI on later opens. A head-picture download event and a daily 04:00:00 GameTime callback
 * are hooked up on load and removed in OnPreDestroy. ShowReward fills and opens a separate reward
 * popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Network.Messages;
using Goods;
using Friends;
using Locale;
using Database;

public class GuildWishPanel : UIScene
{
    private GameObject wishBtn;
    private GameObject recordBtn;
    private GameObject mySelf;

    private GameObject tmp;
    private UIScrollView scro;
    private UIGrid grid;
    private GameObject noDataTips;

    private Guild.GuildManager mgr;
    private ulong mRoleID;

    public GuildWishItemPanel itemPanel;
    private GameObject itemPanelObj;
    public GuildWishRecordPanel recordPanel;
    private GameObject recordPanelObj;

    private GameObject rewardClose;
    private GameObject rewardTmp;
    private UIScrollView rewardScroll;
    private UIGrid rewardGrid;
    private GameObject rewardPanel;

    protected override void OnUIResLoaded()
    {
        // The local role ID is what separates the player's own wish from the other members' wishes
        // in UpdateUI.
        mRoleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        mgr = Guild.GuildManager.Instance;

        wishBtn = rootTransform.Find("wishBtn").gameObject;
        recordBtn = rootTransform.Find("recordBtn").gameObject;
        mySelf = rootTransform.Find("myself").gameObject;
        tmp = rootTransform.Find("tmp").gameObject;
        noDataTips = rootTransform.Find("tips").gameObject;
        scro = rootTransform.Find("contributePanel").GetComponent<UIScrollView>();
        grid = rootTransform.Find("contributePanel/grid").GetComponent<UIGrid>();
        UIEventListener.Get(wishBtn).onClick = ClickWishBtn;
        UIEventListener.Get(recordBtn).onClick = ClickRecordBtn;

        itemPanelObj = rootTransform.Find("wishPanel").gameObject;
        recordPanelObj = rootTransform.Find("recordPanel").gameObject;

        rewardClose = rootTransform.Find("rewardPanel/close").gameObject;
        // ShowReward only activates the rows it fills, so this close handler hides every reward
        // row; without that, rows from an earlier, longer reward list would reappear the next
        // time.
        UIEventListener.Get(rewardClose).onClick = delegate(GameObject o)
        {
            rewardScroll.ResetPosition();
            for (int i = 0; i < rewardGrid.transform.childCount; i++)
            {
                rewardGrid.transform.GetChild(i).gameObject.SetActive(false);
            }

            rewardPanel.SetActive(false);
        };
        rewardTmp = rootTransform.Find("rewardPanel/tmp").gameObject;
        rewardScroll = rootTransform.Find("rewardPanel/panel").GetComponent<UIScrollView>();
        rewardGrid = rootTransform.Find("rewardPanel/panel/grid").GetComponent<UIGrid>();
        rewardPanel = rootTransform.Find("rewardPanel").gameObject;

        // The matching unsubscribe is in OnPreDestroy.
        RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;

        // The callback is registered under this action type and time string; OnPreDestroy removes
        // it with the same pair.
        GameTime.AddFunc(ActionType.UpdateGuildWish, () => {
            UpdateWish();
        }, "04:00:00");

        UpdateUI();
    }

    /// <summary>
    /// The wish list is re-requested only if MyGuildMemberPanel exists and its wishPanel reference
    /// is set and active; otherwise the scheduled tick does nothing.
    /// </summary>
    private void UpdateWish()
    {
        Guild.MyGuildMemberPanel panel = null;
        panel = UIManager.Instance.FindUISceneByType<Guild.MyGuildMemberPanel>(false);

        if (panel && panel.wishPanel && panel.wishPanel.gameObject.activeSelf)
        {
            Guild.GuildManager.Instance.RequestSupplication();
        }
    }

    protected override void OnPreDestroy()
    {
        if (RoleHeadPicManager.Instance != null)
        {
            RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
        }

        GameTime.RemoveFunc(ActionType.UpdateGuildWish, "04:00:00");

        Guild.MyGuildMemberPanel panel = UIManager.Instance.FindUISceneByType<Guild.MyGuildMemberPanel>(false);
        if (panel)
        {
            // Clearing the back-reference stops the member panel from pointing at this component
            // after it is destroyed.
            panel.wishPanel = null;
        }
    }

    public void UpdateUI()
    {
        scro.ResetPosition();
        // Both shared collections are rebuilt from scratch on every call; if the local role ID
        // appears more than once, the last match becomes mySelfData.
        mgr.supplicationDatasExceptMe.Clear();
        mgr.mySelfData = null;
        for (int i = 0; i < mgr.supplicationDatas.Count; i++)
        {
            if (this.mRoleID == mgr.supplicationDatas[i].m_roleID)
            {
                mgr.mySelfData = mgr.supplicationDatas[i];
            }
            else
            {
                mgr.supplicationDatasExceptMe.Add(mgr.supplicationDatas[i]);
            }
        }
        // Ordering rules are in SortSupplicationDatas.
        mgr.supplicationDatasExceptMe.Sort(SortSupplicationDatas);

        Network.Messages.Supplication data = null;
        Transform child = null;
        Transform pGrid = grid.transform;
        for (int i = 0; i < mgr.supplicationDatasExceptMe.Count; i++)
        {
            data = mgr.supplicationDatasExceptMe[i];
            // Rows are pooled by index name, so row i is reused for the i-th sorted wish.
            child = pGrid.Find(i.ToString());
            if (child == null)
            {
                child = NGUITools.AddChild(pGrid.gameObject, tmp).transform;
                child.name = i.ToString();
            }
            child.gameObject.SetActive(true);

            UICustomDataHolder.Get(child.gameObject).data = data;
            InitHead(data, child.Find("head/icon").GetComponent<UISprite>(), child.Find("head/Texture").GetComponent<UITexture>());
            child.Find("guildLevel").GetComponent<UILabel>().text = Guild.MyGuildMemberPanel.GetGuildTitle(data.m_roleGuildLevel);
            child.Find("lv/value").GetComponent<UILabel>().text = data.m_level.ToString();
            child.Find("name").GetComponent<UILabel>().text = data.m_roleName;

            // The wish's item ID selects the item config that supplies the frame quality, the icon
            // and the target count.
            Database.Cfgitem item = Database.Cfgitem.Get((int)data.m_itemID);
            Goods.ItemInfo itemInfo = new Goods.ItemInfo();
            itemInfo.m_id = data.m_itemID;
            GameObject itemObj = child.Find("item").gameObject;
            UICustomDataHolder.Get(itemObj).data = itemInfo;
            UIEventListener.Get(itemObj).onClick = ClickItem;
            itemObj.GetComponent<UISprite>().spriteName = "Gridbak_"+item.quality;
            UIResourPath.SetAllIcon(ResourceType.Item, child.Find("item/icon").GetComponent<UISprite>(), item.iconPath.ToString());

            int myCount = BackpackInfoManager.Instance.GetItemCountInBag((int)data.m_itemID);
            child.Find("haveCount/value").GetComponent<UILabel>().text = myCount.ToString();

            // Keeping the target as a float makes the progress division fractional; 3 received of
            // a target of 10 shows "3/10" and a bar at 0.3.
            float totalCount = mgr.GetGuildWishValueN(item.quality);
            child.Find("process/num").GetComponent<UILabel>().text = data.m_itemM + "/" + totalCount;
            child.Find("process").GetComponent<UIProgressBar>().value = data.m_itemM / totalCount;
            GameObject contributeObj = child.Find("contributeBtn").gameObject;
            UILabel tips = child.Find("tips").GetComponent<UILabel>();
            // The checks run in a fixed order, so a full wish shows the completed text even if the
            // player has already given to it. Next comes already given, then having none of the
            // item. Only when all three checks fail is the contribute button shown.
            if (data.m_itemM >= totalCount)
            {
                contributeObj.SetActive(false);
                tips.text = Locale.TextManager.GetText_S(Locale.TextDef.guild_wishstrings_9);
            }
            else if (data.m_isGive)
            {
                contributeObj.SetActive(false);
                tips.text = Locale.TextManager.GetText_S(Locale.TextDef.guild_wishstrings_7);
            }
            else if (myCount <= 0)
            {
                contributeObj.SetActive(false);
                tips.text = Locale.TextManager.GetText_S(Locale.TextDef.guild_wishstrings_8);
            }
            else
            {
                contributeObj.SetActive(true);
                tips.text = "";
                // The Supplication is attached to the button so ClickContribute knows whose wish
                // and which item it is.
                UICustomDataHolder.Get(contributeObj).data = data;
                UIEventListener.Get(contributeObj).onClick = ClickContribute;
            }
        }

        // Pooled rows past the current list length are hidden rather than destroyed, so a shorter
        // list does not leave stale rows visible.
        if (mgr.supplicationDatasExceptMe.Count < pGrid.childCount)
        {
            Transform toHide = null;
            for (int i = mgr.supplicationDatasExceptMe.Count; i < pGrid.childCount; i++)
            {
                toHide = pGrid.Find(i.ToString());
                if (toHide)
                {
                    toHide.gameObject.SetActive(false);
                }
            }
        }
        grid.Reposition();

        // The myself block is filled after the list, from the mySelfData set above.
        SetMyself();
    }

    /// <summary>
    /// Confirms a donation; on OK it sends the wisher's role ID and item ID to the guild manager.
    /// The prompt names the item and the wisher.
    /// </summary>
    private void ClickContribute(GameObject obj)
    {
        Network.Messages.Supplication info = UICustomDataHolder.Get(obj).data as Network.Messages.Supplication;
        if (info == null)
            return;

        ButtonInformation ok = new ButtonInformation(), cancel = new ButtonInformation();
        ok.buttonName = Locale.TextManager.Instance.GetText(Locale.TextDef.C_4);
        cancel.buttonName = Locale.TextManager.Instance.GetTextCancel();

        ok.buttonDelegate = (GameObject o) =>
        {
            mgr.RequestSendWish(info.m_roleID, info.m_itemID);
        };

        Database.Cfgitem item = Database.Cfgitem.Get((int)info.m_itemID);
        string msg = string.Format(TextManager.GetText_S(TextDef.guild_donation_string1), item.name, info.m_roleName);
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, msg, ok, cancel, 0, MsgPriority.Low, true, true);
    }

    /// <summary>
    /// Mirrors a list row for the player's own wish but never shows a contribute button. The block
    /// is hidden when the player has no wish, and the tip stays empty unless the wish is complete.
    /// </summary>
    private void SetMyself()
    {
        if (mgr.mySelfData == null)
        {
            mySelf.SetActive(false);
            return;
        }
        Transform tr = mySelf.transform;
        InitHead(mgr.mySelfData, tr.Find("head/icon").GetComponent<UISprite>(), tr.Find("head/Texture").GetComponent<UITexture>());
        tr.Find("lv/value").GetComponent<UILabel>().text = mgr.mySelfData.m_level.ToString();
        tr.Find("name").GetComponent<UILabel>().text = mgr.mySelfData.m_roleName;
        tr.Find("guildLevel").GetComponent<UILabel>().text = Guild.MyGuildMemberPanel.GetGuildTitle(mgr.mySelfData.m_roleGuildLevel);

        Database.Cfgitem item = Database.Cfgitem.Get(mgr.mySelfData.m_itemID);
        Goods.ItemInfo itemInfo = new Goods.ItemInfo();
        itemInfo.m_id = mgr.mySelfData.m_itemID;
        GameObject itemObj = tr.Find("item").gameObject;
        UICustomDataHolder.Get(itemObj).data = itemInfo;
        UIEventListener.Get(itemObj).onClick = ClickItem;
        itemObj.GetComponent<UISprite>().spriteName = "Gridbak_" + item.quality;
        UIResourPath.SetAllIcon(ResourceType.Item, tr.Find("item/icon").GetComponent<UISprite>(), item.iconPath.ToString());

        int myCount = BackpackInfoManager.Instance.GetItemCountInBag((int)mgr.mySelfData.m_itemID);
        tr.Find("haveCount/value").GetComponent<UILabel>().text = myCount.ToString();

        float totalCount = mgr.GetGuildWishValueN(item.quality);
        tr.Find("process/num").GetComponent<UILabel>().text = mgr.mySelfData.m_itemM + "/" + totalCount;
        tr.Find("process").GetComponent<UIProgressBar>().value = mgr.mySelfData.m_itemM / totalCount;
        UILabel tips = tr.Find("tips").GetComponent<UILabel>();
        tips.text = "";
        if (mgr.mySelfData.m_itemM >= totalCount)
        {
            tips.text = Locale.TextManager.GetText_S(Locale.TextDef.guild_wishstrings_9);
        }

        mySelf.SetActive(true);
    }

    /// <summary>
    /// Comparator for the others list. Unfinished wishes (0) sort before completed ones (1). Among
    /// unfinished wishes, ones the player has not given to come first, and within those, higher
    /// m_roleGuildLevel comes first. Two completed wishes compare equal, as do two unfinished ones
    /// that have both been given to. For example, A completed and B unfinished gives 1.CompareTo(0)
    /// = 1, so A sorts after B.
    /// </summary>
    private int SortSupplicationDatas(Network.Messages.Supplication s1, Network.Messages.Supplication s2)
    {
        Database.Cfgitem item1 = Database.Cfgitem.Get(s1.m_itemID);
        Database.Cfgitem item2 = Database.Cfgitem.Get(s2.m_itemID);

        int isCor1 = s1.m_itemM < mgr.GetGuildWishValueN(item1.quality) ? 0 : 1;
        int isCor2 = s2.m_itemM < mgr.GetGuildWishValueN(item2.quality) ? 0 : 1;
        int compare = isCor1.CompareTo(isCor2);
        if (compare == 0 && isCor1 == 0)
        {
            isCor1 = s1.m_isGive ? 1 : 0;
            isCor2 = s2.m_isGive ? 1 : 0;
            compare = isCor1.CompareTo(isCor2);
            if (compare == 0 && isCor1 == 0)
            {
                // The operands are swapped to make this comparison descending.
                compare = s2.m_roleGuildLevel.CompareTo(s1.m_roleGuildLevel);
            }
        }
        return compare;
    }

    /// <summary>
    /// The data here is the ItemInfo attached in UpdateUI, SetMyself or ShowReward; the tip panel
    /// is opened by its item ID.
    /// </summary>
    private void ClickItem(GameObject obj)
    {
        GoodsInfoBase item = UICustomDataHolder.Get(obj).data as GoodsInfoBase;
        if (item != null)
        {
            UICommon.BaseTips.Instance.TipsPanelShow((int)item.m_id, obj, true, null, null, null, true);
        }
    }

    /// <summary>
    /// Scans the list rows by index name, finds the row whose bound Supplication has the downloaded
    /// role ID, and swaps its head image over to the downloaded texture. It stops at the first
    /// match.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        Network.Messages.Supplication info = null;
        Transform child = null;
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            child = grid.transform.Find(i.ToString());
            if (child == null)
                continue;

            info = UICustomDataHolder.Get(child.gameObject).data as Network.Messages.Supplication;
            if (info != null && id == info.m_roleID)
            {
                Texture2D tex = RoleHeadPicManager.Instance.GetRoleHeadPic(info.m_roleID, true, true);
                UITexture uiTex = child.Find("head/Texture").GetComponent<UITexture>();
                GameObject sp = child.FindChild("head/icon").gameObject;
                if (tex != null && uiTex != null)
                {
                    sp.SetActive(false);
                    uiTex.gameObject.SetActive(true);
                    uiTex.mainTexture = tex;
                }
                else
                {
                    sp.SetActive(true);
                    uiTex.gameObject.SetActive(false);
                }

                return;
            }
        }
    }

    /// <summary>
    /// The career-based head sprite is always set first, so it is ready as the fallback. The
    /// downloaded picture replaces it only when RoleHeadPicManager returns a texture.
    /// </summary>
    private void InitHead(Network.Messages.Supplication info, UISprite icon, UITexture headTex)
    {
        PlayerCareer.SetHeadIcon(info.m_race, info.m_sex, (int)info.m_career, info.m_head, icon);
        Texture2D tex = RoleHeadPicManager.Instance.GetRoleHeadPic(info.m_roleID, true, true);
        if (tex != null)
        {
            icon.gameObject.SetActive(false);
            headTex.gameObject.SetActive(true);
            headTex.mainTexture = tex;
        }
        else
        {
            icon.gameObject.SetActive(true);
            headTex.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A player who already has an active wish only gets a prompt and the picker does not open.
    /// </summary>
    private void ClickWishBtn(GameObject obj)
    {
        UIButtonDefine define = obj.GetComponent<UIButtonDefine>();
        if (define != null)
        {
            EventSound.play((int)define.type);
        }
        if (mgr.mySelfData != null)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.guild_wishstrings_6), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        itemPanelObj.SetActive(true);
        // The picker component is added on first open; later opens refresh it through UpdateUI.
        if (itemPanel == null)
        {
            itemPanel = itemPanelObj.AddComponent<GuildWishItemPanel>();
        }
        else
        {
            itemPanel.UpdateUI();
        }
    }

    private void ClickRecordBtn(GameObject obj)
    {
        UIButtonDefine define = obj.GetComponent<UIButtonDefine>();
        if (define != null)
        {
            EventSound.play((int)define.type);
        }
        recordPanelObj.SetActive(true);
        // Same lazy setup as the wish picker: add the component once, then refresh it on later
        // opens.
        if (recordPanel == null)
        {
            recordPanel = recordPanelObj.AddComponent<GuildWishRecordPanel>();
        }
        else
        {
            recordPanel.UpdateUI();
        }
    }

    /// <summary>
    /// Fills the reward popup using rows pooled by index. A reward whose ID has no item config is
    /// skipped and its row index is left untouched. The grid is repositioned and the popup shown at
    /// the end.
    /// </summary>
    public void ShowReward(List<ShowItemInfo> rewards)
    {
        Cfgitem cfg = null;
        for (int i = 0; i < rewards.Count; i++)
        {
            cfg = Cfgitem.Get((int)rewards[i].id);
            if (cfg != null)
            {
                Transform child = rewardGrid.transform.Find(i.ToString());
                if (child == null)
                {
                    child = NGUITools.AddChild(rewardGrid.gameObject, rewardTmp).transform;
                    child.name = i.ToString();
                }
                child.gameObject.SetActive(true);

                Goods.ItemInfo itemInfo = new Goods.ItemInfo();
                itemInfo.m_id = rewards[i].id;
                GameObject itemObj = child.Find("item").gameObject;
                UICustomDataHolder.Get(itemObj).data = itemInfo;
                UIEventListener.Get(itemObj).onClick = ClickItem;
                UIResourPath.SetAllIcon(ResourceType.Item, child.Find("item/icon").GetComponent<UISprite>(), cfg.iconPath.ToString());
                child.Find("item/num").GetComponent<UILabel>().text = rewards[i].num.ToString();
            }
        }

        rewardGrid.Reposition();
        rewardPanel.SetActive(true);
    }
}
