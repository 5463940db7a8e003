/*
 * Builds NGUI item, equipment, rune and fashion icon boxes, plus equipment-slot backgrounds, by
 * configuring a shared template and then cloning it under a parent. ItemManagement supplies child
 * lookups by fixed names such as "Icon", "Num" or "ForceSign". ItemSet caches those children from
 * the template under UIResourPath.iconBox the first time a box or background is requested. Each
 * Set* method resolves configuration data, writes icon, count, quality and marker state into the
 * cached template, and finally instantiates it with NGUITools.AddChild. Because the template is
 * shared static state, every call overwrites what the previous call set; each clone keeps the
 * state the template had when it was copied.
 */
using UnityEngine;

using System;
using Locale;
using UI;
using UnityEngine.Profiling;
using Common;

public class ItemManagement : MonoBehaviour
{
    public static GameObject clickObj;
    /// <summary>
    /// Looks for an instantiated "Item(Clone)" child first, then a plain "Item" child, and returns
    /// null when neither exists. The getters below then fall back to the passed transform itself,
    /// so they work on a slot that wraps an item and on the item root alike.
    /// </summary>
    public static Transform GetItemTrs(Transform go)
    {
        Transform item = go.FindChild("Item(Clone)");
        if (item == null)
        {
            item = go.FindChild("Item");
        }
        return item;
    }
    /// <summary>
    /// Returns null when neither item child exists, which lets InitializeBox detect a missing
    /// template.
    /// </summary>
    public static GameObject GetItem(Transform go)
    {
        Transform item = GetItemTrs(go);
        return item == null ? null : item.gameObject;
    }
    public static UISprite GetIconUisprite(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        return trans.FindChild("Icon").GetComponent<UISprite>();
    }
    public static GameObject GetBindObj(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        return trans.FindChild("Bind").gameObject;
    }
    public static GameObject GetUseObj(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        return trans.FindChild("CanUse").gameObject;
    }
    public static GameObject GetItemCDObj(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        return trans.FindChild("CD").gameObject;
    }
    public static GameObject GetNewObj(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        return trans.FindChild("New").gameObject;
    }
    public static GameObject GetIsPiece(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        return trans.FindChild("isPiece").gameObject;
    }

    public static GameObject GetMaleAndFemale(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        return trans.FindChild("maleAndFemale").gameObject;
    }

	/// <summary>
	/// The named child must exist: FindChild returns null for a missing one, and reading
	/// GetComponent or gameObject from that null throws rather than returning null.
	/// </summary>
	public static UISprite GetForceSignSpr(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        return trans.FindChild("ForceSign").GetComponent<UISprite>();
    }
    /// <summary>
    /// True only when the ForceSign object is active and shows the level-up arrow that SetForceSign
    /// assigns for a positive value.
    /// </summary>
    public bool ForceUp(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        UISprite spr = trans.FindChild("ForceSign").GetComponent<UISprite>();
        return spr.gameObject.activeSelf && spr.spriteName == "Arrow_LevelUp";
    }
    public static UISprite GetQualityBgUisprite(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        return trans.FindChild("QualityBg").GetComponent<UISprite>();
    }
    public static UILabel GetItemNum(Transform go)
    {
        Transform trans = GetItemTrs(go);
        trans = trans == null ? go : trans;
        return trans.FindChild("Num").GetComponent<UILabel>();
    }
    /// <summary>
    /// These background lookups search the passed transform directly and skip the Item/Item(Clone)
    /// resolution; InitializeItemBg calls them with the "ItemBG" template.
    /// </summary>
    public static GameObject GetSelectObj(Transform go)
    {
        return go.FindChild("SelectBg").gameObject;
    }
    public static UISprite GetLockBg(Transform go)
    {
        return go.FindChild("LockBg").GetComponent<UISprite>();
    }
    public static UISprite GetDressBg(Transform go)
    {
        return go.FindChild("DressBg").GetComponent<UISprite>();
    }
    public static UILabel GetDressLv(Transform go)
    {
        return go.FindChild("DressLv").GetComponent<UILabel>();
    }
    public static UILabel GetImproLv(Transform go)
    {
        return go.FindChild("ImproLv").GetComponent<UILabel>();
    }
    public static Transform GetGemTrans(Transform go)
    {
        return go.FindChild("Gems");
    }

}

public class ItemSet
{
    #region BoxSet
    /// <summary>
    /// References into the template box, filled once by InitializeBox so later calls avoid repeated
    /// child searches. forceUp records the sign of the last value given to SetForceSign.
    /// </summary>
    class BoxForClone
    {
        public GameObject m_cloneBox;
        public UISprite m_icon;
        public GameObject m_new;
        public UILabel m_num;
        public UISprite m_qualityBg;
        public GameObject m_bind;
        public GameObject m_canUse;
        public UISprite m_forceSign;
        public GameObject m_isPiece;
        public GameObject m_maleAndFemale;
        public bool forceUp;

    }
    /// <summary>
    /// Lazily built shared cache; SetBaseInfo creates it on first use and reuses it for every later
    /// box.
    /// </summary>
    static BoxForClone m_boxPrefab = null;


    #region 套装

    public static GameObject SetFashion(GameObject parent, Fashion.FashionData data, int career)
    {
        if (data != null)
        {

            Database.Cfgitem item = Database.Cfgitem.Get(Database.Cfgfashion.GetItemIDByFashion(data.ID));
            // The male-and-female marker is shown only for item types 6 or 28 whose useParam4
            // equals 1. Passing num 1 keeps the count label hidden, because item counts are shown
            // only above 1.
            bool bisMaleAndFemale = item != null && (item.itemType == 6 || item.itemType == 28) && item.useParam4 == 1;
            return SetBaseInfo(parent, data.Icon, 1, data.Quality, false, true, false, ResourceType.Item, 0, false, bisMaleAndFemale);
        }
        return null;
    }
    #endregion

    #region 物品/装备相关
    public static GameObject SetItem(GameObject parent, Database.Cfgitem item, uint num, bool isBind = false, bool isNew = false, bool useDefaultPic = false, bool canUse = false)
    {
        if (item != null)
        {
            bool bisMaleAndFemale = (item.itemType == 6 || item.itemType == 28) && item.useParam4 == 1;
            // The item counts as usable if ItemCheck accepts its level and class, or if the caller
            // forces it. For a usable item, SetBaseInfo hides the CanUse overlay.
            bool bcanUse = ItemCheck.CheckItem(item.level, item.usePlayerClass) || canUse;
            // Item types 28 and 57 get the piece marker. The force sign is 0, so no arrow appears
            // on plain items.
            return SetBaseInfo(parent, item.iconPath, num, item.quality, isBind, bcanUse, isNew, ResourceType.Item, 0, item.itemType == 28 || item.itemType == 57, bisMaleAndFemale);
        }
        if (useDefaultPic)
        {
            return SetBaseInfo(parent, defaultItemPic, num, 0, isBind, canUse, isNew, ResourceType.Item, 0, item != null && (item.itemType == 28 || item.itemType == 57));
        }
        return null;
    }

    /// <summary>
    /// Ids below 30000 are looked up as items; larger ids resolve to null here, and SetItem then
    /// returns null because no default picture is requested.
    /// </summary>
    public static GameObject SetItem(GameObject parent, int itemId, uint num = 1, bool isBind = false, bool isNew = false)
    {
        Database.Cfgitem item = itemId < 30000 ? Database.Cfgitem.GetFromDict(itemId) : null;
        return SetItem(parent, item, num, isBind, isNew);
    }

    public static GameObject SetItem(GameObject parent, Goods.ItemInfo item, bool isNew = false)
    {
        Database.Cfgitem cfgitem = Database.Cfgitem.GetFromDict((int)item.m_id);
        return SetItem(parent, cfgitem, item.m_count, item.isBind, isNew);
    }

    /// <summary>
    /// The item is built with canUse forced to true, so the CanUse overlay is always hidden on
    /// these tip icons. The click handler captures itemId and opens the tips panel for it.
    /// </summary>
    public static GameObject SetTipsItem(GameObject parent, int itemId, uint num, bool isBind = false, bool needTips = true, bool canUse = false)
    {
        Database.Cfgitem item = itemId < 30000 ? Database.Cfgitem.GetFromDict(itemId) : null;
        GameObject go = SetItem(parent, item, num, isBind, false, false, true);

        if (needTips && go != null)
        {
            // A 90x90 collider is added so the clone can receive the NGUI click that
            // UIEventListener dispatches.
            go.AddComponent<BoxCollider>().size = new Vector3(90, 90, 0);
            UIEventListener.Get(go).onClick = (_go) =>
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemId, _go);
            };
        }
        return go;
    }

    /// <summary>
    /// With no equipment configuration, a box is built only if useDefaultPic is set, using
    /// defaultEquipPic and treating the equipment as unusable. Equipment passes 0 as count, so no
    /// number label is shown.
    /// </summary>
    public static GameObject SetEquip(GameObject parent, Goods.EquipInfo equip, bool isNew = false, bool useDefaultPic = false)
    {
        if (equip != null)
        {
            Database.Cfgequipment cfgEquip = Database.Cfgequipment.GetFromDict((int)equip.m_id);
            if (cfgEquip != null)
            {
                bool bcanUse = ItemCheck.CheckEquip(cfgEquip.EquipLevel, cfgEquip.iconclass);
                // The arrow value is this equipment's force minus the force stored for its
                // equipment type in BackpackInfoManager.equipForce. For example, 1200 against 1000
                // gives 200 and the level-up arrow, 900 gives the rank-down arrow, and an equal
                // force hides it.
                return SetBaseInfo(parent, cfgEquip.Icon, 0, equip.m_quality, equip.isBind, bcanUse, isNew, ResourceType.Equip, equip.equipForce - Goods.BackpackInfoManager.equipForce[cfgEquip.Type]);
            }
            else if (useDefaultPic)
            {
                return SetBaseInfo(parent, defaultEquipPic, 0, equip.m_quality, equip.isBind, false, isNew, ResourceType.Equip, 0);
            }
        }
        return null;
    }

    public static GameObject SetEquip(GameObject parent, int id, bool needTips = false, bool isBind = false, int quality = 0, bool isEquip = false)
    {
        // This is the reverse of the item split: equipment ids must be 30000 or more, and any
        // lower id returns null without building a box.
        Database.Cfgequipment cfgEquip = id < 30000 ? null : Database.Cfgequipment.GetFromDict(id);
        if (cfgEquip != null)
        {
            bool canUse = ItemCheck.CheckEquip(cfgEquip.EquipLevel, cfgEquip.iconclass);
            GameObject go = SetBaseInfo(parent, cfgEquip.Icon, 0, quality, isBind, canUse, false, ResourceType.Equip, 0);
            if (needTips && go != null)
            {
                go.AddComponent<BoxCollider>().size = new Vector3(90, 90, 0);
                UIEventListener.Get(go).onClick = (_go) =>
                {
                    // isEquip picks the tips overload that also receives the quality, so the panel
                    // can show it.
                    if (isEquip)
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(id, quality, true, _go);
                    }else
                    {
                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(id, _go);
                    }
                };
            }
            return go;
        }
        return null;
    }

    public static GameObject SetRune(GameObject parent, int id, bool needTips, bool isBind, int quality = 0)
    {
        Database.Cfgrune cfgRune = Database.Cfgrune.Get(id);
        if (cfgRune != null)
        {
            GameObject go = SetBaseInfo(parent, cfgRune.Icon, 0, quality, isBind, true, false, ResourceType.Rune, 0);
            if (needTips && go != null)
            {
                go.AddComponent<BoxCollider>().size = new Vector3(90, 90, 0);
                UIEventListener.Get(go).onClick = (_go) =>
                {
                    // Only the rune id is filled into a fresh RuneInfo before it is handed to the
                    // tips panel; no other rune fields are set here.
                    Network.Messages.RuneInfo rune = new Network.Messages.RuneInfo();
                    rune.m_runeID = (uint)id;
                    Singleton<UICommon.BaseTips>.Instance.RuneTipsShow(_go, rune);
                };
            }
            return go;
        }
        return null;
    }
    #endregion

    #region 装备框内相关
    /// <summary>
    /// References into the "ItemBG" template, filled once by InitializeItemBg and reused by
    /// SetItemBg.
    /// </summary>
    private class ItemBg
    {
        public GameObject itemBg;
        public UISprite lockBg;
        public UISprite dressBg;
        public UILabel dressLv;
        public UILabel refiningLv;
        public UISprite[] starts;
        public Transform gems;
    }

    public enum DressShowPageType
    {
        UnDefine = 0,
        RoleBaseInfo = 1,   //界面都可以显示
        Refining = 2,   //只有装备强化界面才需要显示
        UpStar = 3,   //只有装备升星界面才需要显示
        InlayGem = 4,   //只有装备镶嵌界面才需要显示
        Resovle = 5,   //只有装备分解界面才需要显示
        Recast = 6,   //只有装备重铸界面才需要显示
        Smelt = 7,   //只有装备熔炼界面才需要显示
    }


    /// <summary>
    /// SetItemBg shows the lock sprite only for CanOpenLock (white) and CanNotOpenLock (gray);
    /// NoLock, Lock and LockAndNoHiden all leave it hidden.
    /// </summary>
    public enum LockState
    {
        NoLock,
        CanOpenLock,
        CanNotOpenLock,
        Lock,
        LockAndNoHiden,
    }



    static Vector3 upAngles = new Vector3(0f, 0f, 90f);
    static Vector3 downAngles = new Vector3(0f, 180f, 270f);

    /// <summary>
    /// Lazily built shared cache, created on the first SetItemBg call.
    /// </summary>
    static ItemBg m_itemBg = null;

    /// <summary>
    /// Zero disables the sprite, a positive value shows the level-up arrow, and a negative value
    /// shows the rank-down arrow. The sign is also written into the shared box cache.
    /// </summary>
    public static void SetForceSign(UISprite spr,int value)
    {
        if (spr != null)
        {
            if (value == 0)
            {
                spr.enabled = false;
            }
            else 
            {
                spr.enabled = true;
                spr.spriteName = value > 0 ? "Arrow_LevelUp" : "Arrow_RankDown";   
            }
            m_boxPrefab.forceUp = value > 0;
        }
    }

    /// <summary>
    /// Indexed by a gem box color from configuration; colors 1 to 3 each select a socket background
    /// sprite.
    /// </summary>
    static string[] bgName = new string[]{ "", "DiamondBak_3", "DiamondBak_1", "DiamondBak_2" };
    
    /// <summary>
    /// Writes slot background, level labels, stars, gem sockets and lock state into the shared
    /// template, then clones it. index selects the "equipback_" sprite and is also passed to
    /// SetGems as the equipment slot offset; -1 hides the slot background, labels and gems.
    /// </summary>
    public static GameObject SetItemBg(GameObject parent, int index = -1, int level = 0, int starLv = 0, int refiningLv = 0, InlayGemManager.GemInfo[] gemInfo = null, LockState lockState = LockState.NoLock)
    {
        if (m_itemBg == null)
        {
            InitializeItemBg();
        }

        if (m_itemBg != null && parent != null)
        {

            //设置装备界面类型底图（不需要请传-1，index参数请根据游戏策划的dressingbackground表格传对应值）
            if (index >= 0)
            {
                // The background is resized to the atlas sprite's own size before
                // MakePixelPerfect, so slot backgrounds of different sizes are not stretched to
                // the previous one.
                m_itemBg.dressBg.spriteName = "equipback_" + index;
                UISpriteData sp = m_itemBg.dressBg.GetAtlasSprite();  
                if (sp!=null)
                {
                    m_itemBg.dressBg.width = sp.width;
                    m_itemBg.dressBg.height = sp.height;
                }
                m_itemBg.dressBg.MakePixelPerfect();
                // Both labels get their text on every call, but each is enabled only for a value
                // above 0. For example, level 0 with refiningLv 5 shows only "+5".
                m_itemBg.dressLv.text = level + Locale.TextManager.GetText_S(Locale.TextDef.level);
                m_itemBg.refiningLv.text = "+" + refiningLv;
                m_itemBg.dressBg.enabled = true;
                m_itemBg.dressLv.enabled = level > 0;
                m_itemBg.refiningLv.enabled = refiningLv > 0;
            }
            else
            {
                m_itemBg.dressBg.enabled = false;
                m_itemBg.dressLv.enabled = false;
                m_itemBg.refiningLv.enabled = false;
            }

            //设置星级
            SetStar(m_itemBg.starts, starLv);

            //设置宝石
            SetGems(index, m_itemBg.gems, gemInfo);
            //设置锁状态
            switch (lockState)
            {

                case LockState.CanOpenLock:
                    m_itemBg.lockBg.color = Color.white;
                    m_itemBg.lockBg.enabled = true;
                    break;
                case LockState.CanNotOpenLock:
                    m_itemBg.lockBg.color = Color.gray;
                    m_itemBg.lockBg.enabled = true;
                    break;
                default:
                    m_itemBg.lockBg.enabled = false;
                    break;


            }




            // The clone is taken after every setting above, so it carries this call's state. The
            // next call overwrites the template again.
            return NGUITools.AddChild(parent, m_itemBg.itemBg);
        }
        return null;
    }

    /// <summary>
    /// All five stars are hidden for lv 0 or below. Otherwise every block of 5 levels moves to the
    /// next of 5 colors, and every 25 levels moves to the next quality.
    /// </summary>
    private static void SetStar(UISprite[] stars, int lv)
    {
        for (int i = 0; i < stars.Length; ++i)
        {
            stars[i].GetComponent<UISprite>().enabled = lv > 0;
        }
        if (lv <= 0)
        {
            return;
        }

        //所有颜色数量
        var allColorNum = 5;
        //颜色
        var color = (lv - 1) / 5 % allColorNum + 1;
        //品质
        var quality = (lv - 1) / 5 / allColorNum % allColorNum;
        //编号
        var name = "Gem_" + quality + "_" + color;
        //亮星的数量
        var litStarCount = 0;
        // Worked examples: lv 7 gives color (6/5)%5+1 = 2 and quality 0, so "Gem_0_2" with 2 lit
        // stars. lv 5 gives "Gem_0_1" with all 5 lit. lv 26 gives color 1 and quality 1, so
        // "Gem_1_1" with 1 lit star.
        if (lv % 5 == 0 && lv != 0)
        { 
            litStarCount = 5;
        }else
        {
            litStarCount = lv % 5;
        }
        for (int i = 0; i < stars.Length; ++i)
        {
            if (i < litStarCount)
            {
                stars[i].spriteName = name;

            }
            else
            {
                stars[i].spriteName = "Gem_" + quality + "_Bg";

            }
        }
    }

    /// <summary>
    /// Gem sockets are shown only when a slot index is given and gem info exists. part is an offset
    /// from EquipmentType.Weapon, so the equipment currently worn in that slot decides which
    /// sockets are open.
    /// </summary>
    private static void SetGems(int part, Transform parent, InlayGemManager.GemInfo[] info)
    {
        var b = part != -1 && info != null;
        parent.gameObject.SetActive(b);
        if (!b)
        {
            return;
        }
        // Sockets depend on what is currently worn in that slot, not on the gemInfo passed in.
        // With nothing equipped there, every socket is hidden.
        Goods.EquipInfo equip = Goods.BackpackInfoManager.Instance.GetEquipInfoByType(EquipmentDefine.EquipmentType.Weapon + part) as Goods.EquipInfo;
        Database.Cfgequipment cfg = equip == null ? null : Database.Cfgequipment.GetFromDict((int)equip.m_id);

        // Five sockets, one per child of the Gems transform; socket i reads the gem box
        // configuration for (part, i+1).
        for (int i = 0; i < 5; ++i)
        {
            var _index = i + 1;
            Database.Cfggembox_info cfggembox_info = Database.Cfggembox_info.GetFromDict(part, _index);
            // A socket appears only when its configuration exists and the worn equipment's
            // EquipLevel reaches the socket's level. For example, a socket configured at level 40
            // stays hidden on level 30 equipment.
            if (equip != null && cfggembox_info != null && cfg != null && cfg.EquipLevel >= cfggembox_info.level)
            {
                parent.GetChild(i).gameObject.SetActive(true);
                UISprite blank = parent.GetChild(i).GetComponent<UISprite>();
                blank.spriteName = bgName[cfggembox_info.color];
                blank = blank.transform.Find("Icon").GetComponent<UISprite>();

                // The gem array is read at i+1, matching the socket number, so info[0] is never
                // read. A socket shows an icon only when that entry exists and holds a nonzero gem
                // id.
                if (info != null && info.Length > _index && info[_index] != null && info[_index].m_info.m_gemID != 0)
                {
                    blank.gameObject.SetActive(true);

                    Database.Cfgitem item = Database.Cfgitem.GetFromDict((int)info[_index].m_info.m_gemID);
                    if (item != null)
                    {
                        UIResourPath.SetAllIcon(ResourceType.Item, blank, item.iconPath.ToString());
                    }

                }
                else
                {
                    blank.gameObject.SetActive(false);

                }
            }
            else
            {
                parent.GetChild(i).gameObject.SetActive(false);

            }

        }
        // Repositions the UIGrid so the visible sockets are laid out again after children were
        // toggled above.
        parent.GetComponent<UIGrid>().Reposition();
    }

    #endregion

    #region 货币
    /// <summary>
    /// Maps each currency type to the item id used for its icon. Types without a case return 0.
    /// </summary>
    public static int GetWealthyItemId(WealthType type)
    {
        int itemId = 0;
        switch (type)
        {
            case WealthType.Gold:
                itemId = 4;
                break;
            case WealthType.BindGold:
                itemId = 5;
                break;
            case WealthType.Diamond:
                itemId = 2;
                break;
            case WealthType.Prestige:
                itemId = 60;
                break;
            case WealthType.Honor:
                itemId = 61;
                break;
            case WealthType.BindDiamond:
                itemId = 3;
                break;
            case WealthType.PurpleEssence:
                itemId = 63;
                break;
            case WealthType.GoldenEssence:
                itemId = 64;
                break;
            case WealthType.Exploit:
                itemId = 73;
                break; 
			case WealthType.MagicCrystal:
				itemId = 81;
				break;
            case WealthType.GuildContribution:
                itemId = 13;
                break;
        }
        return itemId;
    }

    /// <summary>
    /// Builds the currency icon as a bound item and adds a click handler that opens tips for the
    /// mapped item id.
    /// </summary>
    public static GameObject SetWealthyItem(GameObject parent, WealthType type, uint num)
    {
        int itemId = GetWealthyItemId(type);
        GameObject _item = SetItem(parent, itemId, num, true);
        if (_item != null)
        {
            _item.AddComponent<BoxCollider>().size = new Vector3(90, 90, 0);
            UIEventListener.Get(_item).onClick = (_go) =>
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemId, _go);
            };
        }
        return _item;

    }
    #endregion

    #region 设置容器
    /// <summary>
    /// Returns true only on the call that builds the cache. It returns false both when the cache
    /// already exists and when the template lookup fails, so SetBaseInfo checks m_boxPrefab rather
    /// than this result.
    /// </summary>
    public static bool InitializeBox()
    {
        if (m_boxPrefab == null)
        {
            Transform trans = UIResourPath.iconBox.transform;
            if (trans == null)
            {
                return false;
            }
            // The template box is the Item or Item(Clone) child of iconBox, and every cached
            // reference below is resolved relative to it.
            GameObject itemGz = ItemManagement.GetItem(trans);
            if (itemGz != null)
            {
                Transform item = itemGz.transform;
                m_boxPrefab = new BoxForClone();
                m_boxPrefab.m_cloneBox = itemGz;
                m_boxPrefab.m_new = ItemManagement.GetNewObj(item);
                m_boxPrefab.m_num = ItemManagement.GetItemNum(item);
                m_boxPrefab.m_bind = ItemManagement.GetBindObj(item);
                m_boxPrefab.m_canUse = ItemManagement.GetUseObj(item);
                m_boxPrefab.m_icon = ItemManagement.GetIconUisprite(item);
                m_boxPrefab.m_qualityBg = ItemManagement.GetQualityBgUisprite(item);
                m_boxPrefab.m_forceSign = ItemManagement.GetForceSignSpr(item);
                m_boxPrefab.m_isPiece = ItemManagement.GetIsPiece(item);
                m_boxPrefab.m_maleAndFemale = ItemManagement.GetMaleAndFemale(item);

                return true;
            }
        }
        return false;

    }
    /// <summary>
    /// Same contract as InitializeBox: true only when the cache is built on this call.
    /// </summary>
    public static bool InitializeItemBg()
    {
        if (m_itemBg == null)
        {
            Transform trans = UIResourPath.iconBox.transform;
            if (trans == null)
            {
                return false;
            }

            // "ItemBG" is looked up as a direct child of iconBox.
            GameObject itemBgGz = trans.FindChild("ItemBG").gameObject;
            if (itemBgGz != null)
            {
                Transform itemBg = itemBgGz.transform;
                m_itemBg = new ItemBg();
                m_itemBg.itemBg = itemBgGz;
                m_itemBg.lockBg = ItemManagement.GetLockBg(itemBg);
                m_itemBg.dressBg = ItemManagement.GetDressBg(itemBg);
                m_itemBg.dressLv = ItemManagement.GetDressLv(itemBg);
                m_itemBg.refiningLv = ItemManagement.GetImproLv(itemBg);
                // The star children are named "0" to "4" and are stored from left to right, so
                // SetStar lights them from index 0 upward.
                m_itemBg.starts = new UISprite[5];
                Transform starsTrans = itemBg.FindChild("Starts");
                //从左到右 
                for (int i = 0; i < m_itemBg.starts.Length; ++i)
                {
                    //组合0，1，2，3，4 五角星
                    m_itemBg.starts[i] = starsTrans.FindChild(i.ToString()).GetComponent<UISprite>();
                }
                m_itemBg.gems = ItemManagement.GetGemTrans(itemBg);
                return true;
            }
        }
        return false;

    }
    /// <summary>
    /// Shared final step for every icon box. It lazily builds the template cache, writes this
    /// call's state into it, and clones it. It returns null when the template could not be found or
    /// parent is null.
    /// </summary>
    private static GameObject SetBaseInfo(GameObject parent, int icon, uint num, int quality, bool isBind, bool canUse, bool isNew, ResourceType type, int forceSign, bool isPiece = false, bool isMaleAndFemaleForFashion = false)
    {
        if (m_boxPrefab == null)
        {
            ItemSet.InitializeBox();
        }
        if (m_boxPrefab != null && parent != null)
        {
            UIResourPath.SetAllIcon(type, m_boxPrefab.m_icon, icon.ToString());
            // && binds tighter than ||, so the count shows when num exceeds 1, or when a non-item
            // type has any nonzero num. For example, an item with num 1 hides the label, while a
            // rune with num 1 would show it.
            if (num > 1 || type != ResourceType.Item && num > 0)
            {
                m_boxPrefab.m_num.enabled = true;
                m_boxPrefab.m_num.text = num.ToString();

            }
            else
            {
                m_boxPrefab.m_num.enabled = false;

            }
            m_boxPrefab.m_maleAndFemale.SetActive(isMaleAndFemaleForFashion);
            m_boxPrefab.m_isPiece.SetActive(isPiece);
            m_boxPrefab.m_new.SetActive(isNew);
            // The bind marker is set inactive on every call.
            m_boxPrefab.m_bind.SetActive(false);
            // The CanUse child is an overlay shown for unusable entries, so its active state is
            // the inverse of canUse.
            m_boxPrefab.m_canUse.SetActive(!canUse);
            // The force arrow is only shown for usable slots. For unusable ones the arrow is
            // hidden.
            if (canUse)
            {
                SetForceSign(m_boxPrefab.m_forceSign, forceSign);
            }
            else
            {
                SetForceSign(m_boxPrefab.m_forceSign, 0);
            }

            // Quality selects the frame sprite through UIResourPath; the default-picture paths
            // pass the quality unchanged or 0.
            UIResourPath.SetQualityBgGrid(m_boxPrefab.m_qualityBg, quality);

            // NGUITools.AddChild instantiates a copy of the template under parent, so the template
            // itself stays in place for the next call.
            return NGUITools.AddChild(parent, m_boxPrefab.m_cloneBox);

        }
        return null;
    }
    #endregion

    #region 默认图片

    /// <summary>
    /// Icon ids used when SetItem or SetEquip is asked for a default picture and no configuration
    /// entry was found.
    /// </summary>
    public static int defaultItemPic = 1;
    public static int defaultEquipPic = 401;

    #endregion

    /// <summary>
    /// Only qualities 3, 4 and 5 get an effect, using "ui/gg1" to "ui/gg3"; any other quality
    /// returns without creating a container.
    /// </summary>
    private static void AddVfx(Transform trs,int quality)
    {
        string prefab = "ui/gg";
        switch (quality)
        {
            case 3:
                prefab = prefab + "1";
                break;
            case 4:
                prefab = prefab + "2";
                break;
            case 5:
                prefab = prefab + "3";
                break;
            default:
                return;
        }
        // The container is bound to the transform first, and the effect is then played on that
        // same transform's layer.
        PelroTo.VFX.BindVFXContainer contain = new PelroTo.VFX.BindVFXContainer();
        contain.Bind(trs);
        if (contain != null)
        {
            contain.Play(prefab, true, trs, null, trs.gameObject.layer, 1.0f, 80, null);
        }
    }
    #endregion
}
