/*
 * Shows the guild wish give-and-receive history from the guild manager's supplicationHistory. Each
 * entry is classified as sent when its m_roleID is the local player, and as received otherwise.
 * The row then shows the other party: the target for a sent entry, the sender for a received one.
 * That party's role ID is stored on the row as a string so the head-picture download handler can
 * match rows later. Rows are pooled by index and extras are hidden. Closing deactivates the panel
 * so GuildWishPanel can reopen it and call UpdateUI.
 */
using UnityEngine;
using System.Linq;
using Common;
using Network.Messages;
using Goods;
using Database;
using Friends;
using Locale;

public class GuildWishRecordPanel : UIScene
{
    private GameObject tmp;
    private UIScrollView scrol;
    private UIGrid grid;

    private GameObject close;

    private Guild.GuildManager mgr;
    private ulong mRoleID;
    /// <summary>
    /// These tip strings are loaded from the locale text in OnUIResLoaded; the two sprite names
    /// pick the arrow for each direction.
    /// </summary>
    string sendTip = "";
    string getTip = "";
    string sendSprite = "Arrow_2_1";
    string getSprite = "Arrow_2_0";

    protected override void OnUIResLoaded()
    {
        
        sendTip = Locale.TextManager.GetText_S(Locale.TextDef.guild_wishstrings_10);
        getTip = Locale.TextManager.GetText_S(Locale.TextDef.guild_wishstrings_11);
        mRoleID = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        mgr = Guild.GuildManager.Instance;
        tmp = rootTransform.Find("tmp").gameObject;
        close = rootTransform.Find("mask").gameObject;
        scrol = rootTransform.Find("panel").GetComponent<UIScrollView>();
        grid = rootTransform.Find("panel/grid").GetComponent<UIGrid>();

        UIEventListener.Get(close).onClick = ClosePanel;
        RoleHeadPicManager.Instance.onPicDownload += OnPicDownloadHandler;
        UpdateUI();
    }

    protected override void OnPreDestroy()
    {
        if (RoleHeadPicManager.Instance != null)
        {
            RoleHeadPicManager.Instance.onPicDownload -= OnPicDownloadHandler;
        }
    }

    public void ClosePanel(GameObject obj)
    {
        scrol.ResetPosition();
        gameObject.SetActive(false);
    }

    public void UpdateUI()
    {
        Transform child = null;
        Transform pGrid = grid.transform;
        Network.Messages.SuppHistory2 data = null;
        bool isSend = false;
        for (int i = 0; i < mgr.supplicationHistory.Count; i++)
        {
            data = mgr.supplicationHistory[i];
            child = pGrid.Find(i.ToString());
            if (child == null)
            {
                child = NGUITools.AddChild(pGrid.gameObject, tmp).transform;
                child.name = i.ToString();
            }
            child.gameObject.SetActive(true);

            // For example, if the local player gave to role 42, isSend is true and the row shows
            // role 42 with the send tip and send arrow.
            isSend = data.m_history.m_roleID == mRoleID;
            ulong id = isSend ? data.m_history.m_tarRoleID : data.m_history.m_roleID;
            // The ID is stored as a string; OnPicDownloadHandler parses it back to match download
            // events.
            UICustomDataHolder.Get(child.gameObject).data = id.ToString();
            InitHead(data.m_race, data.m_sex, (int)data.m_career, data.m_head, id, child.Find("head/icon").GetComponent<UISprite>(), child.Find("head/Texture").GetComponent<UITexture>());
            child.Find("lv/value").GetComponent<UILabel>().text = data.m_level.ToString();
            // The name comes from the guild manager by role ID, not from the history entry.
            child.Find("name").GetComponent<UILabel>().text = mgr.GetGuildWishNameByID(id);

            Database.Cfgitem item = Database.Cfgitem.Get(data.m_history.m_itemID);
            Goods.ItemInfo itemInfo = new Goods.ItemInfo();
            // The ItemInfo takes its ID from the item config found above.
            itemInfo.m_id = (uint)item.id;
            GameObject itemObj = child.Find("item").gameObject;
            UICustomDataHolder.Get(itemObj).data = itemInfo;
            UIEventListener.Get(itemObj).onClick = ClickItem;
            itemObj.GetComponent<UISprite>().spriteName = "Gridbak_" + item.quality;
            UIResourPath.SetAllIcon(ResourceType.Item, child.Find("item/icon").GetComponent<UISprite>(), item.iconPath.ToString());

            child.Find("opType").GetComponent<UILabel>().text = isSend ? sendTip : getTip;
            child.Find("opType/arrow").GetComponent<UISprite>().spriteName = isSend ? sendSprite : getSprite;

            // m_time is taken as a count of seconds after GameTime.beginAt, and the result is
            // turned into a relative-time label.
            System.DateTime time = GameTime.beginAt.AddSeconds(data.m_history.m_time);
            child.Find("time").GetComponent<UILabel>().text = FriendsManager.GetLastOnlineTip(time);
        }

        // Rows left over from a longer earlier history are hidden, not destroyed.
        if (mgr.supplicationHistory.Count < pGrid.childCount)
        {
            Transform toHide = null;
            for (int i = mgr.supplicationHistory.Count; i < pGrid.childCount; i++)
            {
                toHide = pGrid.Find(i.ToString());
                if (toHide != null)
                {
                    toHide.gameObject.SetActive(false);
                }
            }
        }
        grid.Reposition();
    }

    private void ClickItem(GameObject obj)
    {
        GoodsInfoBase item = UICustomDataHolder.Get(obj).data as GoodsInfoBase;
        if (item != null)
        {
            UICommon.BaseTips.Instance.TipsPanelShow((int)item.m_id, obj, true, null, null, null, true);
        }
    }

    /// <summary>
    /// Unlike the main wish panel, this handler does not stop at the first match: the same person
    /// can appear in several history entries, so every matching row is updated.
    /// </summary>
    private void OnPicDownloadHandler(ulong id)
    {
        string str = "";
        ulong roleID = 0;
        Transform child = null;
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            child = grid.transform.Find(i.ToString());
            if (child == null)
                continue;

            str = UICustomDataHolder.Get(child.gameObject).data as string;
            // Rows with no stored ID are skipped before parsing.
            if (string.IsNullOrEmpty(str))
                continue;
            roleID = ulong.Parse(str);
            if (id == roleID)
            {
                Texture2D tex = RoleHeadPicManager.Instance.GetRoleHeadPic(roleID, true, true);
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
            }
        }
    }

    /// <summary>
    /// The sprite is set from race, sex, career and head first as the fallback; a downloaded
    /// picture for roleID replaces it when one is available.
    /// </summary>
    private void InitHead(int race, int sex, int career, int head, ulong roleID, UISprite icon, UITexture headTex)
    {
        PlayerCareer.SetHeadIcon(race, sex, career, head, icon);
        Texture2D tex = RoleHeadPicManager.Instance.GetRoleHeadPic(roleID, true, true);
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
}
