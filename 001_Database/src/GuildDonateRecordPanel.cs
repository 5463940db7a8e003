/*
 * Lists the viewer's donation history from GuildManager.loopTaskGetHistory as reused rows. Each
 * row shows the other party, the item, whether the viewer gave or received it, and how long ago.
 * GuildDonatePanel adds this component and calls UpdateUI on it again when it is reopened.
 * ClosePanel only hides the object, so the component and its rows survive between openings. Each
 * row stores the other party's role ID so that head-picture downloads can be matched to rows.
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

public class GuildDonateRecordPanel : UIScene
{
    GameObject tmp;
    UIScrollView scrol;
    UIGrid grid;
    GameObject close;

    /// <summary>
    /// Labels and arrow sprites for the two directions. The send pair is used for records where the
    /// viewer gave and the get pair for records where the viewer received; the labels are filled in
    /// OnUIResLoaded.
    /// </summary>
    string sendTip = "";
    string getTip = "";

    string sendSprite = "Arrow_2_1";
    string getSprite = "Arrow_2_0";

    GuildManager mgr;
    ulong mRoleID;

    protected override void OnUIResLoaded()
    {
        sendTip = TextManager.GetText_S(TextDef.guild_wishstrings_10);
        getTip = TextManager.GetText_S(TextDef.guild_wishstrings_11);

        mRoleID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
        mgr = Singleton<GuildManager>.Instance;
        tmp = rootTransform.Find("tmp").gameObject;
        close = rootTransform.Find("mask").gameObject;
        scrol = rootTransform.Find("panel").GetComponent<UIScrollView>();
        grid = rootTransform.Find("panel/grid").GetComponent<UIGrid>();
        UIEventListener.Get(close).onClick = ClosePanel;
        Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload += OnPicDownloadHandler;

        UpdateUI();
    }


    protected override void OnPreDestroy()
    {
        if (Singleton<Friends.RoleHeadPicManager>.Instance != null)
        {
            Singleton<Friends.RoleHeadPicManager>.Instance.onPicDownload -= OnPicDownloadHandler;
        }
    }

    /// <summary>
    /// Resets the scroll and hides the panel instead of closing the scene, so a later
    /// SetRecordPanel call can show it again.
    /// </summary>
    public void ClosePanel(GameObject obj)
    {
        scrol.ResetPosition();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the rows in place by index name, as the donation list does, and hides rows left
    /// over from a longer earlier list.
    /// </summary>
    public void UpdateUI()
    {
        Transform t = null;
        Transform grid_t = grid.transform;
        GuildLoopTaskGiveHistory2 info = null;
        bool isGiveBmy = false;
        GameObject tipsObj = null;
        for (int i = 0; i < mgr.loopTaskGetHistory.Count; i++)
        {
            info = mgr.loopTaskGetHistory[i];
            t = grid_t.Find(i.ToString());
            if (t == null)
            {
                t = NGUITools.AddChild(grid_t.gameObject, tmp).transform;
                t.name = i.ToString();
            }
            t.gameObject.SetActive(true);

            // True when the viewer gave the item; the row then shows the target role, and
            // otherwise it shows the giver.
            isGiveBmy = info.m_history.m_roleID == mRoleID;

            ulong otherRoleID = isGiveBmy ? info.m_history.m_tarRoleID : info.m_history.m_roleID;

            // Only the other role's ID is stored, boxed as a ulong, which is why
            // OnPicDownloadHandler tests the type before unboxing.
            UICustomDataHolder.Get(t.gameObject).data = otherRoleID;

            InitHead(info.m_race, info.m_sex, (int)info.m_career, info.m_head, otherRoleID, t.Find("head/icon").GetComponent<UISprite>(), t.Find("head/Texture").GetComponent<UITexture>());

            t.Find("lv/value").GetComponent<UILabel>().text = info.m_level.ToString();
            // The name comes from the manager's lookup by role ID, while the level and head come
            // from the record itself.
            t.Find("name").GetComponent<UILabel>().text = mgr.GetLoopTaskGetNameByID(otherRoleID);

            tipsObj = t.Find("item/piece").gameObject;
            int quality = 0;
            string icon = "";
            ResourceType resType = ResourceType.Item;

            if (info.m_history.m_itemID < 30000)
            {
                Database.Cfgitem cfg = Database.Cfgitem.Get((int)info.m_history.m_itemID);
                quality = cfg.quality;
                icon = cfg.iconPath.ToString();
                tipsObj.SetActive(cfg.itemType == (int)ItemDef.ItemType.EQUIP_UPGRADE);
            }
            else
            {
                tipsObj.SetActive(false);
                resType = ResourceType.Equip;
                Database.Cfgequipment cfg = Database.Cfgequipment.Get((int)info.m_history.m_itemID);
                quality = cfg.QualityType;
                icon = cfg.Icon.ToString();
            }
            ItemInfo itemInfo = new ItemInfo();
            itemInfo.m_id = info.m_history.m_itemID;
            GameObject item = t.Find("item").gameObject;
            UICustomDataHolder.Get(item).data = itemInfo;
            UIEventListener.Get(item).onClick = ClickItem;
            item.GetComponent<UISprite>().spriteName = "Gridbak_" + quality;
            UIResourPath.SetAllIcon(resType, t.Find("item/icon").GetComponent<UISprite>(), "" + icon);

            t.Find("opType").GetComponent<UILabel>().text = isGiveBmy ? sendTip : getTip;
            t.Find("opType/arrow").GetComponent<UISprite>().spriteName = isGiveBmy ? sendSprite : getSprite;

            // The record time counts seconds after GameTime.beginAt, so 3600 means one hour after
            // it; that moment is then turned into a relative-time tip.
            DateTime giveTime = GameTime.beginAt.AddSeconds(info.m_history.m_time);
            t.Find("time").GetComponent<UILabel>().text = FriendsManager.GetLastOnlineTip(giveTime);
        }

        if (mgr.loopTaskGetHistory.Count < grid_t.childCount)
        {
            Transform otherItem = null;
            for (int i = mgr.loopTaskGetHistory.Count; i < grid_t.childCount; i++)
            {
                otherItem = grid_t.Find(i.ToString());
                if (otherItem != null)
                {
                    otherItem.gameObject.SetActive(false);
                }
            }
        }

        grid.Reposition();
    }

    /// <summary>
    /// Uses the same ID split as the donation panel: item tips below 30000, otherwise equipment
    /// tips when the entry exists.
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
    /// Unlike the donation list, this does not stop at the first match, because one role can appear
    /// in several records. Every matching row gets the picture or falls back to its icon.
    /// </summary>
    void OnPicDownloadHandler(ulong id)
    {
        object info = null;
        ulong roleID = 0;

        Transform t = null;
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            t = grid.transform.Find(i.ToString());
            if (t == null)
            {
                continue;
            }

            info = UICustomDataHolder.Get(t.gameObject).data;
            if (!(info is ulong))
            {
                continue;
            }

            roleID = (ulong)info;
            if (id == roleID)
            {
                Texture2D m_RoleTexture = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(roleID);
                UITexture tempTexture = t.Find("head/Texture").GetComponent<UITexture>();
                GameObject icon = t.FindChild("head/icon").gameObject;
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
            }
        }
    }


    /// <summary>
    /// Same head logic as the donation panel, but it takes separate fields because history records
    /// are a different type.
    /// </summary>
    void InitHead(int race, int sex, int career, int head, ulong roleID, UISprite icon, UITexture headTex)
    {
        PlayerCareer.SetHeadIcon(race, sex, career, head, icon);
        Texture2D m_RoleTexture = Singleton<Friends.RoleHeadPicManager>.Instance.GetRoleHeadPic(roleID);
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



}
