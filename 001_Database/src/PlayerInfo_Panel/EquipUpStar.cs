/*
 * Drives an equipment star-upgrade panel that shows the selected slot's star level, cost, success
 * odds and bonuses, plus a set-wide star level with its bonuses. Awake caches every widget and
 * subscribes to clicks, the upgrade manager's reply event and backpack updates; OnEnable then
 * redraws through SetPart and SetAll. Star rows come from Cfgequipstar by level and slot, and a
 * slot counts as maxed when no row exists for level + 1. The upgrade buttons validate the request
 * and hand it to SendImproMsg, which either sends U2GS_EquipUpStar or opens ItemJumpPanel for the
 * missing item. Replies arrive in UpStarRecv, which redraws the panel, may open the breakthrough
 * page and plays an effect that is released later by timer or CleanVFX.
 */
using UnityEngine;
using System.Collections.Generic;
using Database;
using Network;
using Network.Messages;
using Common;
using Goods;
using Locale;
using System;
using PelroTo;

namespace PlayerInfo_Panel
{
    public class EquipUpStar : MonoBehaviour
    {
        Transform m_part;
        Transform m_partAttributes;
        Transform m_partAttributeList;

        UILabel m_partTitle;

        UISprite[] m_partCurLevel;
        UILabel m_partNextText;
        UISprite[] m_partNextLevel;

        GameObject m_partUpArrow;

        Transform m_partItem;
        Transform m_all;
        Transform m_allAttributes;

        UISprite[] m_allCurLevel;
        UILabel m_allNextText;
        UISprite[] m_allNextLevel;
        GameObject m_allUpArrow;

        GameObject m_golds;
        GameObject m_materials;

        UILabel m_costLabel;
        UISprite m_costIcon;
        /// <summary>
        /// Item id of the current row's upgrade cost. SetCost, SetPart and CheckPartMaterials all
        /// overwrite it.
        /// </summary>
        int m_costItemID;
        /// <summary>
        /// Result of the last cost check done in SetCost or SetPart. It is forced to true when the
        /// slot is maxed.
        /// </summary>
        bool m_isEnough;
        /// <summary>
        /// Item id that is lacking: the row's cost item, or the gold wealth item when only gold is
        /// short. It is not reset when everything is enough, so it keeps the previous value.
        /// </summary>
        int m_noEnoughMaterialsID;

        UISprite m_equipQuality;
        UISprite m_equipIcon;
        UISprite[] m_equipStar;
        UILabel m_equipUpOdds;
        UILabel m_failAdd;
        UILabel m_limitLevel;

        UILabel m_goldCostLabel;

        Transform VFX;
        /// <summary>
        /// Effects that are still alive. The 3-second timers remove entries from this list, and
        /// CleanVFX unloads whatever remains.
        /// </summary>
        List<VFXffect> vfxlsit = new List<VFXffect>();
        /// <summary>
        /// Ids of the unload timers, kept so CleanVFX can cancel them.
        /// </summary>
        List<int> timerlist = new List<int>();


        /// <summary>
        /// Index of the equipped slot. It is used both as the Item_Location_Dress container index
        /// and as the key into EquipUpStarManager.
        /// </summary>
        byte m_selectPart;
        public int selectPart
        {
            get
            {
                return m_selectPart;
            }
            set
            {
                // Redraws only when the value changes, so assigning the current slot again does
                // not refresh the panel. The value is stored as a byte.
                if (m_selectPart != value)
                {
                    m_selectPart = (byte)value;
                    SetPart();
                }
            }
        }

        UITexture m_bg;
        UITexture m_breakTitle;

        Transform m_breakPage;

        UILabel m_breakEquipName;
        UISprite[] m_breakLevel;
        Transform m_breakAttributeList;

        /// <summary>
        /// Resolves all child widgets by fixed hierarchy paths, so renaming a child in the prefab
        /// throws here. The break page starts hidden.
        /// </summary>
        void Awake()
        {
            VFX = transform.Find("VFX");
            m_part = transform.Find("Part");
            m_partAttributes = m_part.Find("AttributeList");
            m_partAttributeList = m_part.Find("AttributeList/List");

            m_partTitle = m_part.Find("Title").GetComponent<UILabel>();
            m_partCurLevel = LoadStars(m_part.Find("CurLevel"));

            m_partNextText = m_part.Find("NextLevel").GetComponent<UILabel>();
            m_partNextLevel = LoadStars(m_part.Find("NextLevel"));

            m_partUpArrow = m_part.Find("UpArrow").gameObject;

            m_partItem = m_part.Find("EquipItem");
            m_equipQuality = m_partItem.Find("BG").GetComponent<UISprite>();
            m_equipIcon = m_partItem.Find("Icon").GetComponent<UISprite>();
            m_equipStar = LoadStars(m_partItem.Find("Level"));

            m_equipUpOdds = transform.Find("Odds").GetComponent<UILabel>();
            m_failAdd = m_equipUpOdds.transform.Find("Add/Desc").GetComponent<UILabel>();

            m_limitLevel = transform.Find("LimitLevel").GetComponent<UILabel>();

            m_all = transform.Find("All");
            m_allAttributes = m_all.Find("AttributeList");

            m_allCurLevel = LoadStars(m_all.Find("CurLevel"));

            m_allNextText = m_all.Find("NextLevel").GetComponent<UILabel>();
            m_allNextLevel = LoadStars(m_all.Find("NextLevel"));

            m_allUpArrow = m_all.Find("UpArrow").gameObject;

            m_materials = transform.Find("Cost/Materials").gameObject;
            m_costLabel = transform.Find("Cost/Materials/Value").GetComponent<UILabel>();
            m_costIcon = transform.Find("Cost/Materials/Icon").GetComponent<UISprite>();

            m_golds = transform.Find("Cost/Gold").gameObject;
            m_goldCostLabel = transform.Find("Cost/Gold/Value").GetComponent<UILabel>();


            m_breakPage = transform.Find("Break");

            m_breakEquipName = m_breakPage.Find("Title/Name").GetComponent<UILabel>();
            m_breakLevel = LoadStars(m_breakPage.Find("Title/Level"));
            m_breakAttributeList = m_breakPage.Find("AttributeList");

            m_breakTitle = m_breakPage.Find("Title").GetComponent<UITexture>();

            m_bg = transform.Find("BG/Texture").GetComponent<UITexture>();

            m_breakPage.gameObject.SetActive(false);

            InitEvent();

            // Set only after every lookup and subscription has succeeded. OnEnable, UpStarRecv,
            // CleanVFX and SendImproMsg all return early while this is false.
            m_hasLoaded = true;
        }

        void Start()
        {
            // Both backgrounds are loaded asynchronously after Awake. OnDestroy unloads whatever
            // textures ended up assigned.
            _LoadTexture(m_bg, "Textures/UI/Base_bg_0");
            _LoadTexture(m_breakTitle, "Textures/UI/Base_bg_63");
        }

        /// <summary>
        /// Collects the UISprite of each child in sibling order, giving one entry per star slot. A
        /// child without a UISprite leaves a null entry.
        /// </summary>
        UISprite[] LoadStars(Transform parent)
        {
            UISprite[] Levels = new UISprite[parent.childCount];
            for (int i = 0; i < parent.childCount; i++)
            {
                Levels[i] = parent.GetChild(i).GetComponent<UISprite>();
            }
            return Levels;
        }

        /// <summary>
        /// Redraws each time the panel is shown again, since levels and the backpack may have
        /// changed while it was hidden.
        /// </summary>
        void OnEnable()
        {
            if (m_hasLoaded)
            {
                InitData();
            }
        }

        void InitData()
        {
            SetPart();
            SetAll();
        }

        /// <summary>
        /// Each subscription made here is removed in OnDestroy; the manager one is removed only if
        /// the manager still exists.
        /// </summary>
        void InitEvent()
        {
            UIEventListener.Get(transform.Find("UpStarOne").gameObject).onClick += OnClick_UpStarOne;
            UIEventListener.Get(transform.Find("UpStarAll").gameObject).onClick += OnClick_UpStarAll;

            UIEventListener.Get(m_breakPage.Find("OK").gameObject).onClick += OnClick_CloseSuitPage;

            Singleton<EquipUpStarManager>.Instance.OnEquipUpStarBack += new EquipUpStarManager.EquipUpStarBack(UpStarRecv);
            Game.Sig.goods.slot_GoodsUpdateOne += OnGoodsUpdateOne;
        }

        /// <summary>
        /// Refreshes only the cost area, for when the backpack or another slot changes. It repeats
        /// the cost logic of SetPart without touching levels, odds or bonuses.
        /// </summary>
        void SetCost()
        {
            EquipUpStarInfo partInfo = Singleton<EquipUpStarManager>.Instance.GetInfoByType(m_selectPart);

            //! 强化材料为0时，可能该部位强化到了最大等级
            Cfgequipstar curStar = Cfgequipstar.GetStarByLvAndPart(partInfo.m_level, partInfo.m_pos);
            // A slot is maxed when no config row exists for its next level. In that case gold is
            // shown and both costs read "-/-".
            bool isMaxLevel = CheckPartMaxLevel(partInfo.m_pos);

            // Rows with isup == 1 are breakthrough steps that cost materials; other rows cost
            // gold. Exactly one of the two cost groups is visible.
            m_materials.SetActive(curStar.isup == 1 && !isMaxLevel);
            m_golds.SetActive(curStar.isup != 1 || isMaxLevel);

            if (isMaxLevel)
            {
                m_costItemID = curStar.cost_item;
                m_isEnough = true;
                m_goldCostLabel.text = "-/-";
                m_costLabel.text = "-/-";
            }
            else
            {
                m_costItemID = curStar.cost_item;
                // The SetMaterial result is negated, so a true return is treated as a shortage.
                bool isEnoughGold = !UILabelTool.SetMaterial(m_goldCostLabel, WealthType.Gold, curStar.cost_coin);

                int itemId = curStar.transform_item;
                int itemNum = curStar.transform_num;
                int materialsNum = Goods.BackpackInfoManager.GetItemNum(0, itemId);
                // Backpack stock of transform_item is divided by transform_num with integer
                // division. For example, 7 items with transform_num 3 gives 2, which is passed as
                // the extra count. A transform_num of 0 or less leaves the raw stock.
                materialsNum = itemNum > 0 ? materialsNum / itemNum : materialsNum;
                bool isEnoughMaterials = !UILabelTool.SetMaterial(m_costLabel, curStar.cost_item, curStar.cost_num, materialsNum);
                // A missing material takes priority over missing gold when recording which item
                // the player lacks.
                if (!isEnoughMaterials)
                {
                    m_noEnoughMaterialsID = curStar.cost_item;
                }
                else if (!isEnoughGold)
                {
                    m_noEnoughMaterialsID = ItemSet.GetWealthyItemId(WealthType.Gold);
                }
                m_isEnough = isEnoughMaterials && isEnoughGold;
            }

            Cfgitem item = Cfgitem.GetFromDict(curStar.cost_item);
            if (item != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon, item.iconPath.ToString());
            }
        }


        /// <summary>
        /// Redraws the whole selected-slot section: stars, cost, equipment icon, odds or level
        /// requirement, and bonus rows. If no config row exists for the slot's current level, it
        /// returns without changing anything, so the previous display stays.
        /// </summary>
        void SetPart()
        {
            EquipUpStarInfo partInfo = Singleton<EquipUpStarManager>.Instance.GetInfoByType(m_selectPart);

            Cfgequipstar curStar = Cfgequipstar.GetStarByLvAndPart(partInfo.m_level, partInfo.m_pos);

            if (curStar == null)
            {
                return;
            }

            bool isMaxLevel = CheckPartMaxLevel(partInfo.m_pos);
            bool isBreak = curStar.isup == 1;

            m_partTitle.text = Singleton<EquipUpStarManager>.Instance.GetUpStarNamebyType(m_selectPart);
            SetLevel(curStar.level, m_partCurLevel);
            // The same level drives both the section's star bar and the small stars on the
            // equipment icon.
            SetLevel(curStar.level, m_equipStar);

            m_materials.SetActive(isBreak && !isMaxLevel);
            m_golds.SetActive(!isBreak || isMaxLevel);

            if (isMaxLevel)
            {
                m_partNextText.text = Locale.TextManager.GetText_S(Locale.TextDef.common_reach_top_level);
                // Passing -1 to SetLevel hides every next-level star.
                SetLevel(-1, m_partNextLevel);
                m_costItemID = curStar.cost_item;
                m_isEnough = true;
                m_goldCostLabel.text = "-/-";
                m_costLabel.text = "-/-";
            }
            else
            {
                m_partNextText.text = "";
                // Shows the next level's stars, for example level 5 to 6.
                SetLevel(curStar.level + 1, m_partNextLevel);
                m_costItemID = curStar.cost_item;
                bool isEnoughGold = !UILabelTool.SetMaterial(m_goldCostLabel, WealthType.Gold, curStar.cost_coin);

                int itemId = curStar.transform_item;
                int itemNum = curStar.transform_num;
                int materialsNum = Goods.BackpackInfoManager.GetItemNum(0, itemId);
                materialsNum = itemNum > 0 ? materialsNum / itemNum : materialsNum;
                bool isEnoughMaterials = !UILabelTool.SetMaterial(m_costLabel, curStar.cost_item, curStar.cost_num, materialsNum);
                if (!isEnoughMaterials)
                {
                    m_noEnoughMaterialsID = curStar.cost_item;
                }
                else if (!isEnoughGold)
                {
                    m_noEnoughMaterialsID = ItemSet.GetWealthyItemId(WealthType.Gold);
                }
                m_isEnough = isEnoughMaterials && isEnoughGold;
            }

            Cfgitem costitem = Cfgitem.GetFromDict(curStar.cost_item);
            if (costitem != null)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, m_costIcon, costitem.iconPath.ToString());
            }

            // An empty slot shows a quality-0 frame and the slot's placeholder sprite at its
            // native atlas size. Otherwise the equipped item's own quality frame and icon are
            // used.
            EquipInfo info = Singleton<BackpackInfoManager>.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, m_selectPart) as EquipInfo;
            if (info == null)
            {
                UIResourPath.SetQualityBgGrid(m_equipQuality, 0);
                UIResourPath.SetEquipBgGrid(m_equipIcon, m_selectPart);
                var atlasSprite = m_equipIcon.GetAtlasSprite();
                if (atlasSprite != null)
                {
                    m_equipIcon.width = atlasSprite.width;
                    m_equipIcon.height = atlasSprite.height;
                }
            }
            else
            {
                Cfgequipment equip = Cfgequipment.GetFromDict((int)info.m_id);

                UIResourPath.SetQualityBgGrid(m_equipQuality, info.m_quality);
                UIResourPath.SetAllIcon(ResourceType.Equip, m_equipIcon, equip.Icon.ToString());
            }

            // Player level, compared against the row's limit_level to choose between showing odds
            // and showing the level requirement.
            int playerlv = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);


            //! 到达最高星级或强化材料为0时
            if (isMaxLevel)
            {
                m_equipUpOdds.gameObject.SetActive(false);
                m_limitLevel.gameObject.SetActive(false);
            }
            else if (curStar.limit_level <= playerlv)
            {
                m_equipUpOdds.gameObject.SetActive(true);
                m_limitLevel.gameObject.SetActive(false);
                // odd is a fraction truncated to a whole percent; for example 0.355 gives "35%". A
                // bless of 0 or more is appended inside an NGUI color tag.
                string oddStr = ((int)(curStar.odd * 100)).ToString() + "%";
                if (partInfo.m_bless >= 0)
                {
                    oddStr += " [6fbf00]+" + (int)(partInfo.m_bless) + "%[-]";
                }
                m_equipUpOdds.text = oddStr;
                if (isBreak)
                {
                    // Breakthrough rows show a fixed success text. Other rows show the fail_odd
                    // percentage in the localized format.
                    m_failAdd.text = Locale.TextManager.GetText_S(Locale.TextDef.equip_star_breakthrough_success);
                }
                else
                {
                    m_failAdd.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.equip_faildodd), ((int)(curStar.fail_odd * 100)).ToString() + "%");
                }
            }
            else
            {
                m_equipUpOdds.gameObject.SetActive(false);
                m_limitLevel.gameObject.SetActive(true);
                // Shown when the row's limit_level is above the player's level. The required level
                // is formatted into the localized message.
                m_limitLevel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.equip_inten_level), curStar.limit_level);
            }


            {
                // Bonuses for the current and next level of this slot. When curBonus is null or
                // empty, the whole attribute block is hidden.
                TProperty[] curBonus = Singleton<EquipUpStarManager>.Instance.GetBonusInfoByType(partInfo.m_level, partInfo.m_pos);
                TProperty[] nextBonus = Singleton<EquipUpStarManager>.Instance.GetBonusInfoByType(partInfo.m_level + 1, partInfo.m_pos);

                if (curBonus != null && curBonus.Length > 0)
                {
                    m_partAttributes.gameObject.SetActive(true);
                    // Fills the header rows, which are every child except the last. Each value is
                    // value1 shown as a percent with one decimal; for example 0.125 gives
                    // "+12.5%".
                    for (int i = 0; i < m_partAttributes.childCount - 1; i++)
                    {
                        Transform attr = m_partAttributes.GetChild(i);

                        CfgbattlePropInfo cfgbattlepropinfo = CfgbattlePropInfo.Get(curBonus[0].id);

                        UILabel label = attr.Find("Name").GetComponent<UILabel>();
                        label.text = GoodsValue.GetEquipTypeName(m_selectPart) + (i == 0 ? Locale.TextManager.GetText_S(Locale.TextDef.tips_baseAttribute) : Locale.TextManager.GetText_S(Locale.TextDef.randomattribute));

                        label = attr.Find("CurValue").GetComponent<UILabel>();
                        label.text = "+" + (curBonus[0].value1 * 100).ToString("0.0") + "%";

                        label = attr.Find("NextValue").GetComponent<UILabel>();
                        if (isMaxLevel)
                        {
                            label.text = Locale.TextManager.GetText_S(Locale.TextDef.common_reach_top_level);
                        }
                        else
                        {
                            if (nextBonus[i] != null)
                            {
                                label.text = "+" + (nextBonus[0].value1 * 100).ToString("0.0") + "%";
                            }
                        }
                    }

                    // isPart is passed as true to fill the detailed list under AttributeList/List.
                    SetAttributeList(m_partAttributeList, isMaxLevel, curBonus, nextBonus, true);

                    // Scrolls the list back to the top after its content changes.
                    UIScrollView scroll = m_partAttributes.GetComponent<UIScrollView>();
                    if (scroll != null)
                    {
                        scroll.ResetPosition();
                    }
                }
                else
                {
                    m_partAttributes.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Redraws the set-wide star section. GetAllUpLevel returns 0 as the next level when the
        /// set is already at the top.
        /// </summary>
        void SetAll()
        {
            int curLevel = 0;
            int nextLevel = 0;
            Singleton<EquipUpStarManager>.Instance.GetAllUpLevel(out curLevel, out nextLevel);

            // The set-wide bonuses are looked up with slot key 8, the same call that per-slot
            // bonuses use.
            TProperty[] curArray = Singleton<EquipUpStarManager>.Instance.GetBonusInfoByType(curLevel, 8);
            TProperty[] nextArray = Singleton<EquipUpStarManager>.Instance.GetBonusInfoByType(nextLevel, 8);
            bool isMax = (nextLevel == 0);

            SetLevel(curLevel, m_allCurLevel);
            if (isMax)
            {
                m_allNextText.text = Locale.TextManager.GetText_S(Locale.TextDef.common_reach_top_level);
                SetLevel(-1, m_allNextLevel);
            }
            else
            {
                m_allNextText.text = "";
                SetLevel(nextLevel, m_allNextLevel);
            }

            if (curArray != null && curArray.Length > 0)
            {
                m_allAttributes.gameObject.SetActive(true);
                SetAttributeList(m_allAttributes, isMax, curArray, nextArray);
                UIScrollView scroll = m_allAttributes.GetComponent<UIScrollView>();
                if (scroll != null)
                {
                    scroll.ResetPosition();
                }
            }
            else
            {
                m_allAttributes.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the rows under parent from curArray and nextArray by index. Existing children are
        /// reused, and new ones are cloned from the first child when the array is longer, so parent
        /// needs at least one child as a template. Children past the last index are hidden and a
        /// UIGrid, if present, is repositioned.
        /// </summary>
        void SetAttributeList(Transform parent, bool isMax, TProperty[] curArray, TProperty[] nextArray, bool isPart = false)
        {
            Transform attr = null;
            CfgbattlePropInfo cfgbattlepropinfo = null;
            int i = 0;
            for (; i < curArray.Length; i++)
            {
                // An entry whose property id has no config is skipped but still uses up its index,
                // so the child at that index is not rewritten.
                cfgbattlepropinfo = CfgbattlePropInfo.Get(curArray[i].id);
                if (cfgbattlepropinfo != null)
                {
                    if (i < parent.childCount)
                    {
                        attr = parent.GetChild(i);
                    }
                    else
                    {
                        attr = GameObject.Instantiate(parent.GetChild(0).gameObject, parent).transform;
                    }
                    attr.Reset();
                    attr.gameObject.SetActive(true);

                    UISprite sprite = attr.Find("Icon").GetComponent<UISprite>();
                    // The icon sprite name is built from the property id, and the sprite is
                    // resized to its atlas size.
                    sprite.spriteName = "Attribute_" + cfgbattlepropinfo.propertyId;
                    var atlasSprite = sprite.GetAtlasSprite();
                    if (atlasSprite != null)
                    {
                        sprite.width = atlasSprite.width;
                        sprite.height = atlasSprite.height;
                    }

                    UILabel label = null;

                    Transform _child = attr.Find("Name");
                    if (_child != null)
                    {
                        label = _child.GetComponent<UILabel>();
                    }

                    if (label != null)
                    {
                        label.text = cfgbattlepropinfo.desc;
                    }

                    label = attr.Find("CurValue").GetComponent<UILabel>();
                    // The formatting of the value is chosen by the property's display field in
                    // UIData.GetAttributrInfo.
                    label.text = "+" + UIData.GetAttributrInfo(cfgbattlepropinfo.display, curArray[i].value);

                    label = attr.Find("NextValue").GetComponent<UILabel>();
                    if (isMax)
                    {
                        label.text = Locale.TextManager.GetText_S(Locale.TextDef.common_reach_top_level);
                    }
                    else
                    {
                        if (nextArray[i] != null)
                        {
                            label.text = "+" + UIData.GetAttributrInfo(cfgbattlepropinfo.display, nextArray[i].value);
                        }
                    }

                    _child = attr.Find("BG");
                    if (_child != null)
                    {
                        // The row background shows only on odd indices, giving alternating row
                        // shading.
                        _child.gameObject.SetActive(i % 2 == 1);
                    }
                }
            }

            // Continues from where the fill loop stopped, so every leftover child from a longer
            // earlier list is hidden.
            for (; i < parent.childCount; i++)
            {
                parent.GetChild(i).gameObject.SetActive(false);
            }

            UIGrid grid = parent.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }

        /// <summary>
        /// Draws a level as lit and background gems across the given star sprites; -1 hides them
        /// all. Every 5 levels the grade steps up, and every 25 levels the gem type steps up. For
        /// example, 7 gives Gem_0_2 with 2 lit, 10 gives Gem_0_2 with 5 lit, and 26 gives Gem_1_1
        /// with 1 lit.
        /// </summary>
        void SetLevel(int lv, UISprite[] Level)
        {
            for (int i = 0; i < Level.Length; i++)
            {
                Level[i].enabled = (lv != -1);
            }
            if (lv == -1)
            {
                return;
            }

            // For level 0, (0 - 1) / 5 truncates to 0 in C#, so the grade is 1, the type is 0 and
            // no star is lit.
            int grade = (lv - 1) / 5 % 5 + 1;//! 第几级
            int type = (lv - 1) / 5 / 5 % 5;

            string color = "Gem_" + type + "_" + grade;
            int litStars = 0;
            // A multiple of 5 lights all five stars instead of zero, so level 5 shows five lit
            // stars rather than an empty row.
            if (lv % 5 == 0 && lv != 0)
            {
                litStars = 5;
            }
            else
            {
                litStars = lv % 5;
            }

            for (int i = 0; i < Level.Length; i++)
            {
                if (i < litStars)
                {
                    Level[i].spriteName = color;
                }
                else
                {
                    Level[i].spriteName = "Gem_" + type + "_Bg";
                }
            }
        }

        void Update()
        {

        }

        /// <summary>
        /// Releases live effects and timers, unsubscribes from the events taken in InitEvent, and
        /// unloads the two background textures loaded in Start.
        /// </summary>
        void OnDestroy()
        {
            CleanVFX();

            if (Singleton<EquipUpStarManager>.Instance != null)
            {
                Singleton<EquipUpStarManager>.Instance.OnEquipUpStarBack -= new EquipUpStarManager.EquipUpStarBack(UpStarRecv);
            }
            Texture2D texture = null;
            if (m_bg != null)
            {
                texture = m_bg.mainTexture as Texture2D;
                TextureLoader.UnloadTexture(ref texture);
            }
            if (m_breakTitle != null)
            {
                texture = m_breakTitle.mainTexture as Texture2D;
                TextureLoader.UnloadTexture(ref texture);
            }
            Game.Sig.goods.slot_GoodsUpdateOne -= OnGoodsUpdateOne;
        }

        /// <summary>
        /// The load callback can run after this component is destroyed. Unity's overloaded null
        /// check on this detects that case, and the texture is then unloaded instead of being
        /// assigned.
        /// </summary>
        void _LoadTexture(UITexture trans, string path)
        {
            TextureLoader.AsyncLoadTexture(path, (UnityEngine.Object retObject) =>
            {
                Texture2D texture = retObject as Texture2D;

                if (this != null)
                {
                    if (trans != null && texture != null)
                    {
                        trans.mainTexture = texture;
                        return;
                    }
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
            });
        }

        /// <summary>
        /// Opens the breakthrough result page for a slot. It shows the star bar at level + 1 and
        /// lists the bonuses of level against level + 1. Nothing opens if level has no bonuses.
        /// </summary>
        void BreakSucceed(int level, int part)
        {
            TProperty[] curArray = Singleton<EquipUpStarManager>.Instance.GetBonusInfoByType(level, part);
            TProperty[] nextArray = Singleton<EquipUpStarManager>.Instance.GetBonusInfoByType(level + 1, part);
            if (curArray != null && curArray.Length > 0)
            {
                m_breakPage.gameObject.SetActive(true);
                m_breakEquipName.text = GoodsValue.GetEquipTypeName(part);
                SetLevel(level + 1, m_breakLevel);
                SetAttributeList(m_breakAttributeList, false, curArray, nextArray, true);

                UIScrollView scroll = m_breakAttributeList.GetComponent<UIScrollView>();
                if (scroll != null)
                {
                    scroll.ResetPosition();
                }
            }
        }

        /// <summary>
        /// Handler for the manager's upgrade reply. A reply for the selected slot redraws that
        /// whole section; a reply for another slot only refreshes the cost, since gold and
        /// materials are shared. The set section is always redrawn.
        /// </summary>
        void UpStarRecv(int part, bool isSucceed)
        {
            if (!m_hasLoaded)
            {
                return;
            }
            if (part == m_selectPart)
            {
                SetPart();
            }
            else
            {
                SetCost();
            }

            SetAll();

            if (isSucceed)
            {
                EquipUpStarInfo info = Singleton<EquipUpStarManager>.Instance.GetInfoByType((byte)part);
                // The row looked up is the one for the level below the slot's current level. When
                // that row is a breakthrough step (isup == 1), the result page is shown for it.
                Cfgequipstar curStar = Cfgequipstar.GetStarByLvAndPart(info.m_level - 1, info.m_pos);
                //! 成功
                if (curStar.isup == 1)
                {
                    BreakSucceed(curStar.level, part);
                }

                // m_showedVfx is cleared by each button click and set here, so only the first
                // successful reply after a click plays an effect. The effect is the group one
                // after the all button and the single one after the single button.
                if (m_isAllUp && !m_showedVfx)
                {
                    UpStarAllFVX();
                    m_showedVfx = true;
                }
                else if (!m_isAllUp && !m_showedVfx)
                {
                    UpStarOneFVX();
                    m_showedVfx = true;
                }
            }
        }

        /// <summary>
        /// True when the slot's current row is a breakthrough step; false when no row exists.
        /// </summary>
        bool CheckPartIsBreak(int part)
        {
            EquipUpStarInfo partInfo = Singleton<EquipUpStarManager>.Instance.GetInfoByType((byte)part);
            Cfgequipstar curStar = Cfgequipstar.GetStarByLvAndPart(partInfo.m_level, partInfo.m_pos);
            return curStar != null && curStar.isup == 1;
        }

        /// <summary>
        /// True when there is no next row, or when the player's gold covers the next row's
        /// cost_coin.
        /// </summary>
        bool CheckPartCoin(EquipUpStarInfo partinfo)
        {
            Cfgequipstar nextstar = Cfgequipstar.GetStarByLvAndPart(partinfo.m_level + 1, partinfo.m_pos);
            return nextstar == null || nextstar.cost_coin <= PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Gold);
        }

        /// <summary>
        /// A missing upgrade entry counts as not maxed.
        /// </summary>
        bool CheckPartMaxLevel(int part)
        {
            EquipUpStarInfo partInfo = Singleton<EquipUpStarManager>.Instance.GetInfoByType((byte)part);
            if (partInfo == null)
            {
                return false;
            }

            Cfgequipstar nextstar = Cfgequipstar.GetStarByLvAndPart(partInfo.m_level + 1, partInfo.m_pos);
            return nextstar == null;
        }

        /// <summary>
        /// Returns true when the next row's limit_level is above the player's level, which means
        /// the upgrade is blocked. It returns false when the slot has no upgrade entry.
        /// </summary>
        bool CheckPartFitLevel(int part)
        {
            EquipUpStarInfo partInfo = Singleton<EquipUpStarManager>.Instance.GetInfoByType((byte)part);
            if (partInfo == null)
            {
                return false;
            }

            int Level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            Cfgequipstar starInfo = Cfgequipstar.GetStarByLvAndPart(partInfo.m_level + 1, partInfo.m_pos);
            return starInfo.limit_level > Level;
        }

        /// <summary>
        /// Checks run in this order: the cross check, the top-level prompt, then the
        /// level-requirement prompt with the required level. Only after all of them pass is the
        /// request sent. The effect flags are reset after sending so the reply in UpStarRecv plays
        /// the single effect.
        /// </summary>
        void OnClick_UpStarOne(GameObject go)
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }
            if (CheckPartMaxLevel(m_selectPart))
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_reach_top_level));
                return;
            }

            if (CheckPartFitLevel(m_selectPart))
            {
                EquipUpStarInfo partInfo = Singleton<EquipUpStarManager>.Instance.GetInfoByType(m_selectPart);
                Cfgequipstar starInfo = Cfgequipstar.GetStarByLvAndPart(partInfo.m_level + 1, partInfo.m_pos);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(TextManager.GetText_S(TextDef.equip_inten_level), starInfo.limit_level));
                return;
            }
            if (CheckPartIsBreak(m_selectPart))
            {
                SendImproMsg(0, m_selectPart);
            }
            else
            {
                SendImproMsg(0, m_selectPart);
            }
            m_showedVfx = false;
            m_isAllUp = false;
        }

        /// <summary>
        /// If the lowest-level slot sits on an unmaxed breakthrough step, only that slot is
        /// upgraded, as a single request of type 0. Otherwise an all-slots request of type 2 is
        /// sent.
        /// </summary>
        void OnClick_UpStarAll(GameObject go)
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }

            EquipUpStarInfo lowestInfo = Singleton<EquipUpStarManager>.Instance.GetLowestLevelPartInfo();
            if (lowestInfo != null && CheckPartIsBreak(lowestInfo.m_pos) && !CheckPartMaxLevel(lowestInfo.m_pos))
            {
                SendImproMsg(0, lowestInfo.m_pos);
            }
            else
            {
                SendImproMsg(2, 0);
            }
            m_showedVfx = false;
            m_isAllUp = true;
        }

        bool m_hasLoaded = false;

        bool m_isAllUp;

        bool m_showedVfx;

        void UpStarOneFVX()
        {
            // Single-slot success effect, placed under the "onevfx" anchor.
            AddVFX("ui/vfx_25_173", VFX.FindChild("onevfx"), new Vector3(200, 200, 200));
        }

        void UpStarAllFVX()
        {
            // All-slots success effect, placed under the "listvfx" anchor.
            AddVFX("ui/vfx_25_174", VFX.FindChild("listvfx"), new Vector3(200, 200, 200));
        }

        /// <summary>
        /// 创建 VFX
        /// </summary>
        /// <param name="vfxname">特效名</param>
        /// <param name="parent">container</param>
        /// <param name="scale">缩放</param>
        private void AddVFX(string vfxname, Transform parent, Vector3 scale)
        {
            // The effect is loaded asynchronously, so the callback must handle a failed load and a
            // panel that has not finished Awake. Once placed on the UI layer, each effect is
            // unloaded by a 3-second timer whose id is kept for CleanVFX.
            Singleton<VFXManager>.Instance.LoadVFX<VFXffect>(vfxname, true, (VFXffect _vfx, object[] arrObj) =>
            {
                if (_vfx == null)
                {
                    return;
                }
                else if (!m_hasLoaded)
                {
                    Singleton<VFXManager>.Instance.Unload(_vfx);
                    return;
                }
                vfxlsit.Add(_vfx);

                _vfx.transform.parent = parent;
                //! 设置特效层级
                _vfx.transform.SetLayerRecursively(LayerUtils.UI, true);
                _vfx.transform.localPosition = Vector3.zero;
                _vfx.transform.localScale = scale;
                _vfx.ResetScale();
                _vfx.transform.localEulerAngles = Vector3.one;

                int timerId = TimerUtil.SetTimeOut(3.0f, () =>
                {
                    // The timer can fire after the panel is destroyed. In that case it does
                    // nothing, because CleanVFX in OnDestroy has already unloaded the effects.
                    if (this == null || _vfx == null)
                    {
                        return;
                    }
                    Singleton<VFXManager>.Instance.Unload(_vfx);
                    vfxlsit.Remove(_vfx);
                });
                timerlist.Add(timerId);
            });
        }

        /// <summary>
        /// Unloads every tracked effect and cancels every pending unload timer, then empties both
        /// lists. It does nothing before Awake has finished.
        /// </summary>
        public void CleanVFX()
        {
            if (!m_hasLoaded)
            {
                return;
            }

            for (int i = 0; i < vfxlsit.Count; ++i)
            {
                Singleton<VFXManager>.Instance.Unload(vfxlsit[i]);
            }
            vfxlsit.Clear();

            for (int i = 0; i < timerlist.Count; ++i)
            {
                TimerUtil.RemoveTimeOut(timerlist[i]);
            }
            timerlist.Clear();
        }

        /// <summary>
        /// Sends U2GS_EquipUpStar with the given type and slot. Type 2 checks the lowest-level
        /// slot's costs, and any other type checks the given slot. When the costs are not met,
        /// ItemJumpPanel opens for the lacking item id instead. That id is 0 when type 2 finds no
        /// lowest slot.
        /// </summary>
        public void SendImproMsg(byte type, int part = 0)
        {
            if (!m_hasLoaded)
            {
                return;
            }
            int noEnoughMaterialsId = 0;

            //! 所有装备强化中，等级最低的装备
            EquipUpStarInfo lowestInfo = Singleton<EquipUpStarManager>.Instance.GetLowestLevelPartInfo();
            if (type == 2)
            {
                if (lowestInfo != null && CheckPartMaterials(lowestInfo.m_pos, out noEnoughMaterialsId))
                {
                    //! 等级最低的装备强化材料足够时，进行全部强化
                    U2GS_EquipUpStar EquipUp = new U2GS_EquipUpStar();
                    EquipUp.m_pos = (byte)part;
                    EquipUp.m_type = type;
                    Networker.Instance.SendMessage(EquipUp);
                }
                else
                {
                    ItemJumpPanel.ItemJump(noEnoughMaterialsId, UIPanelName.PlayerInfoPanel);
                }
            }
            else
            {
                if (CheckPartMaterials(part, out noEnoughMaterialsId))
                {
                    U2GS_EquipUpStar EquipUp = new U2GS_EquipUpStar();
                    EquipUp.m_pos = (byte)part;
                    EquipUp.m_type = type;
                    Networker.Instance.SendMessage(EquipUp);
                }
                else
                {
                    ItemJumpPanel.ItemJump(noEnoughMaterialsId, UIPanelName.PlayerInfoPanel);
                }
            }
        }

        /// <summary>
        /// Checks affordability without UI by passing a null label to SetMaterial. It uses the cost
        /// on the slot's current-level row, the same row SetPart displays. It overwrites
        /// m_costItemID and reports the lacking item id, with the material taking priority over
        /// gold.
        /// </summary>
        bool CheckPartMaterials(int part, out int materialsID)
        {
            materialsID = 0;
            EquipUpStarInfo partInfo = Singleton<EquipUpStarManager>.Instance.GetInfoByType((byte)part);
            Cfgequipstar nextstar = Cfgequipstar.GetStarByLvAndPart(partInfo.m_level, partInfo.m_pos);

            m_costItemID = nextstar.cost_item;
            bool isEnoughGold = !UILabelTool.SetMaterial(null, WealthType.Gold, nextstar.cost_coin);

            int itemId = nextstar.transform_item;
            int itemNum = nextstar.transform_num;
            int materialsNum = Goods.BackpackInfoManager.GetItemNum(0, itemId);
            materialsNum = itemNum > 0 ? materialsNum / itemNum : materialsNum;
            bool isEnoughMaterials = !UILabelTool.SetMaterial(null, nextstar.cost_item, nextstar.cost_num, materialsNum);
            if (!isEnoughMaterials)
            {
                materialsID = nextstar.cost_item;
            }
            else if (!isEnoughGold)
            {
                materialsID = ItemSet.GetWealthyItemId(WealthType.Gold);
            }
            return isEnoughMaterials && isEnoughGold;
        }

        /// <summary>
        /// Hides the breakthrough result page opened by BreakSucceed.
        /// </summary>
        void OnClick_CloseSuitPage(GameObject go)
        {
            m_breakPage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Backpack change handler: only bag type 1 triggers a cost refresh, and updates for other
        /// bags are ignored.
        /// </summary>
        void OnGoodsUpdateOne(byte bagType, byte sortId)
        {
            if (bagType != 1)
            {
                return;
            }
            SetCost();
        }
    }
}
