/*
 * Runs a panel with five equipment-enhancement pages (refining, up-star, gem inlay, recast, smelt)
 * that share one list of worn equipment. Awake builds that list and attaches the page components,
 * then InitEvent subscribes to goods signals, manager callbacks and red-point updates, creates
 * tabs only for menus MainMenuPanel reports active, and picks the starting page. A tab click goes
 * through SetEquipList, which switches the list's display mode, and then ResetPage, which shows
 * the chosen page and replays SelectPartChanged for the remembered slot. SelectPartChanged passes
 * the slot to the current page, or shows an empty-slot placeholder for refining and up-star.
 * OnDestroy removes the signal, manager and red-point subscriptions and unloads the background
 * textures.
 */
using Goods;
using Database;
using Game;
using static ItemSet;
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace PlayerInfo_Panel
{
    public class RoleIntensify : MonoBehaviour
    {        
        /// <summary>
        /// Static flag set to true each time an instance is enabled; nothing in this class sets it
        /// back to false.
        /// </summary>
        public static bool m_panelOpened = false;

        /// <summary>
        /// Index of the selected worn-equipment slot. It starts at 0, is updated by the list's
        /// selection callback, and also names the placeholder sprite.
        /// </summary>
        private int m_selectPart;
        /// <summary>
        /// Holds only the tabs whose menus are active, in IntensifyPage order; entry i pairs with
        /// m_pages[i].
        /// </summary>
        private List<UIToggle> m_toggles = new List<UIToggle>();
        /// <summary>
        /// Indexed by position in m_toggles, not by IntensifyPage. If a tab is hidden, later pages
        /// shift down one slot and the unused trailing slots stay null.
        /// </summary>
        private GameObject[] m_pages = new GameObject[(int)IntensifyPage.PageCount];
        private ItemStorage m_equipList;
        private Transform m_toggleList;
        private EquipRefining m_refining;
        private EquipUpStar m_upStar;
        private EquipInlayGem m_inlayGem;
        private EquipRecast m_recast;
        private EquipSmelt m_smelt;
        private Transform m_noEquip;
        private UISprite m_baseEquipIcon;
        /// <summary>
        /// Has one slot fewer than the page count, so four entries. Awake fills it from the
        /// NoEquip/BG children, so more than four children would overflow the array.
        /// </summary>
        private UITexture[] m_noEquipBGs = new UITexture[(int)IntensifyPage.PageCount - 1];        
        /// <summary>
        /// Paired by index with m_noEquipBGs in Start, so it must keep the same length.
        /// </summary>
        private string[] m_bgTextureNames = new string[] {
              "Textures/UI/Base_bg_0", "Textures/UI/Base_bg_61", 
              "Textures/UI/Base_bg_60", "Textures/UI/Base_bg_59"
        };
        /// <summary>
        /// A value set before Awake is kept if its tab is active; otherwise InitEvent falls back to
        /// the first active tab.
        /// </summary>
        public IntensifyPage m_curPage = IntensifyPage.Refining;       
        /// <summary>
        /// Stays false until Awake has finished, so ResetPage, ShowNoEquip and the receive
        /// callbacks do nothing before then.
        /// </summary>
        private bool hasLoaded;
        /// <summary>
        /// Set when a full worn-equipment update arrives while the panel is hidden; OnEnable clears
        /// it and rebuilds the list.
        /// </summary>
        private bool m_equipListDirty;

        private void Awake()
        {
            m_toggleList = transform.Find("Toggles");
            Transform equipList = transform.Find("Equipment/List");
            m_equipList = equipList.GetComponent<ItemStorage>();
            if (m_equipList == null) { m_equipList = equipList.gameObject.AddComponent<ItemStorage>(); }
            // Bound to the worn-equipment container and started in refining display mode, which
            // matches the default m_curPage.
            m_equipList.Init(2, 100, 120, ContainerType.Item_Location_Dress, DressShowPageType.Refining, false);
            m_equipList.UpdateAll();
            // Each list selection goes to SelectPartChanged, which stores the slot and forwards it
            // to the current page.
            m_equipList.OnSelectChanged += new ItemStorage.SelectChanged(SelectPartChanged);
            // Page components are added here rather than looked up, so every Awake creates new
            // instances.
            m_refining = transform.Find("Refining").gameObject.AddComponent<EquipRefining>();
            m_upStar = transform.Find("UpStar").gameObject.AddComponent<EquipUpStar>();
            m_inlayGem = transform.Find("InlayGem").gameObject.AddComponent<EquipInlayGem>();
            m_recast = transform.Find("Recast").gameObject.AddComponent<EquipRecast>();
            m_smelt = transform.Find("Smelt").gameObject.AddComponent<EquipSmelt>();           
            m_noEquip = transform.Find("NoEquip");
            m_baseEquipIcon = m_noEquip.Find("Equip/Icon").GetComponent<UISprite>();
            Transform equipBGs = m_noEquip.Find("BG");
            for (int i = 0; i < equipBGs.childCount; i++)
            {
                // A child without a UITexture leaves a null entry; the texture callback and
                // OnDestroy both skip null entries.
                m_noEquipBGs[i] = equipBGs.GetChild(i).GetComponent<UITexture>();
            }
            // InitEvent needs the toggle root and the page components found above. Because
            // hasLoaded is only set afterwards, the ResetPage call inside InitEvent returns
            // without doing anything.
            InitEvent();
            hasLoaded = true;
        }

        private void Start()
        {            
            for (int i = 0; i < m_noEquipBGs.Length; i++) {
                // The load is asynchronous, and its callback assigns the texture only if this
                // component still exists.
                _LoadTexture(m_noEquipBGs[i], m_bgTextureNames[i]);
            }
        }

        private void OnEnable()
        {
            m_panelOpened = true;
            // Replays a full refresh that was deferred while the panel was hidden, and only once
            // per deferral.
            if (m_equipListDirty && m_equipList != null)
            {
                m_equipListDirty = false;
                m_equipList.UpdateAll(true);
            }
            // Also runs right after Awake on the first enable; this is the first ResetPage that
            // actually lays out the pages.
            ResetPage();
        }

        private void Update()
        {

        }

        public void OnDestroy()
        {
            // Mirrors the subscriptions made in InitEvent. The null checks allow teardown after
            // the manager singletons are gone.
            Game.Sig.goods.slot_GoodsUpdateAll -= OnDressEquipUpdateAll;
            Game.Sig.goods.slot_GoodsUpdateOne -= OnDressEquipUpdateOne;
            if (Singleton<EquipUpStarManager>.Instance != null)
            {
                Singleton<EquipUpStarManager>.Instance.OnEquipUpStarBack -= UpStarRecv;
            }
            if (Singleton<EquipRefiningManager>.Instance != null)
            {
                Singleton<EquipRefiningManager>.Instance.OnEquipRefiningBack -= RefiningRecv;
            }
            if (Singleton<InlayGemManager>.Instance != null)
            {
                Singleton<InlayGemManager>.Instance.OnEquipGemInfoChanged -= InlayGemRecv;
            }
            if (Singleton<RedPointManager>.Instance != null)
            {
                // Only the refining red point is marked as changed before the callbacks are
                // removed.
                Singleton<RedPointManager>.Instance.MarkRedPointChange(RedPointType.EquipRefining);
                Singleton<RedPointManager>.Instance.RemoveRedPointUpdateUI(UpdateRedPoint,
                    RedPointType.EquipRefining, RedPointType.EquipUpStar,
                    RedPointType.EquipInlay, RedPointType.EquipSmelt,
                    RedPointType.EquipRecast);
            }
            // Releases whatever texture each background holds, including the ones assigned by
            // _LoadTexture.
            Texture2D tex2D = null;
            for (int i = 0; i < m_noEquipBGs.Length; i++)
            {
                if (m_noEquipBGs[i] != null)
                {                    
                    tex2D = m_noEquipBGs[i].mainTexture as Texture2D;
                    TextureLoader.UnloadTexture(ref tex2D);
                }
            }
        }

        private void InitEvent()
        {
            Game.Sig.goods.slot_GoodsUpdateAll += OnDressEquipUpdateAll;
            Game.Sig.goods.slot_GoodsUpdateOne += OnDressEquipUpdateOne;
            Singleton<EquipUpStarManager>.Instance.OnEquipUpStarBack += UpStarRecv;
            Singleton<EquipRefiningManager>.Instance.OnEquipRefiningBack += RefiningRecv;
            Singleton<InlayGemManager>.Instance.OnEquipGemInfoChanged += InlayGemRecv;
            Singleton<RedPointManager>.Instance.AddRedPointUpdateUI(UpdateRedPoint,
                RedPointType.EquipRefining, RedPointType.EquipUpStar, RedPointType.EquipInlay,
                RedPointType.EquipSmelt, RedPointType.EquipRecast);
            // Applies the current red-point states to all five tab prompts right away, so they are
            // correct before any change notification arrives.
            UpdateRedPoint(RedPointType.EquipRefining);
            UpdateRedPoint(RedPointType.EquipUpStar);
            UpdateRedPoint(RedPointType.EquipInlay);
            UpdateRedPoint(RedPointType.EquipSmelt);
            UpdateRedPoint(RedPointType.EquipRecast);

            GameObject go = null;
            GameObject page = null;
            // Saves the requested page, because the loop below replaces m_curPage with the first
            // active tab.
            IntensifyPage cacheKeepCurPage = m_curPage;
            bool bKeepCheckInSelectPage = false;
            bool bFirstSelect = false;
            for (int i = 0; i < (int)IntensifyPage.PageCount; i++)
            {
                IntensifyPage page_index = (IntensifyPage)i;
                // Each tab GameObject must be named exactly after its enum member; a missing tab
                // makes Find return null and this line throw.
                go = m_toggleList.Find(page_index.ToString()).gameObject;
                TMenuType menuType = TMenuType.EquipRefining;
                switch (page_index)
                {
                    case IntensifyPage.Refining:
                        menuType = TMenuType.EquipRefining;
                        page = m_refining.gameObject;
                        break;
                    case IntensifyPage.UpStar:
                        menuType = TMenuType.EquipUpStar;
                        page = m_upStar.gameObject;
                        break;
                    case IntensifyPage.InlayGem:
                        menuType = TMenuType.EquipInlayGem;
                        page = m_inlayGem.gameObject;
                        break;
                    case IntensifyPage.Recast:
                        menuType = TMenuType.EquipReplace;
                        page = m_recast.gameObject;
                        break;
                    case IntensifyPage.Smelt:
                        menuType = TMenuType.EquipSmelt;
                        page = m_smelt.gameObject;
                        break;
                }
                // For example, if UpStar is inactive, the toggles become Refining, InlayGem,
                // Recast and Smelt, and m_pages[1] holds the InlayGem page.
                if (MainMenuPanel.IsMenuActive(menuType))
                {
                    if (cacheKeepCurPage == page_index)
                    {
                        bKeepCheckInSelectPage = true;
                    }
                    if (!bFirstSelect)
                    {
                        m_curPage = page_index;
                        bFirstSelect = true;
                    }
                    go.SetActive(true);
                    m_toggles.Add(go.transform.GetComponent<UIToggle>());
                    // Uses the count after Add, which compacts pages into the slots of the active
                    // tabs.
                    m_pages[m_toggles.Count - 1] = page;
                }
                else
                {
                    go.SetActive(false);
                }
            }
            // Example: m_curPage is preset to Recast and Refining is active, so the loop selects
            // Refining; Recast is also active, so Recast is restored. If Recast were inactive,
            // Refining would stay. If no tab is active, m_curPage is never changed.
            if (m_curPage != cacheKeepCurPage)
            {
                if (bKeepCheckInSelectPage)
                {
                    m_curPage = cacheKeepCurPage;
                }
            }
            for (int i = 0; i < m_toggles.Count; i++)
            {
                go = m_toggles[i].gameObject;
                // Uses += to add the handler; InitEvent runs once, from Awake, so each toggle gets
                // one handler.
                UIEventListener.Get(go).onClick += OnClick_Toggle;
            }
            if (m_toggles.Count > 0)
            {
                // Whenever any toggle exists, m_curPage names an active tab here, so this Find
                // succeeds.
                m_toggleList.Find(m_curPage.ToString()).GetComponent<UIToggle>().SetValue(true);
                // Returns immediately because hasLoaded is still false; OnEnable performs the real
                // layout.
                ResetPage();
            }
        }

        public void ResetPage()
        {
            if (!hasLoaded) { return; }
            // Toggles are matched by GameObject name against the enum name, so tab names and enum
            // members must agree.
            string toggleName = m_curPage.ToString();
            // Switches the list's display mode before any page is shown.
            SetEquipList(toggleName);
            for (int i = 0; i < m_toggles.Count; i++)
            {
                if (m_toggles[i].gameObject.name == toggleName)
                {
                    m_toggles[i].value = true;
                    m_pages[i].SetActive(true);
                }
                else
                {
                    m_toggles[i].value = false;
                    m_pages[i].SetActive(false);
                }
            }
            // Only the refining and up-star pages have their effects cleared on a page switch.
            m_refining.CleanVFX();
            m_upStar.CleanVFX();
            // Replays the stored slot so the new page gets it. For an empty slot, this hides the
            // refining or up-star page that was just activated and shows the placeholder instead.
            SelectPartChanged(m_selectPart);           
        }

        public void ShowNoEquip(bool isShow)
        {
            if (!hasLoaded) { return; }
            m_noEquip.gameObject.SetActive(isShow);
            if (isShow)
            {
                // The sprite name comes from the slot index; for example, slot 3 gives
                // "equipback_3".
                m_baseEquipIcon.spriteName = "equipback_" + m_selectPart;
                UISpriteData atlasSprite = m_baseEquipIcon.GetAtlasSprite();
                // Resizes the sprite to its atlas size when the atlas has it; otherwise the
                // previous size is kept.
                if (atlasSprite != null)
                {
                    m_baseEquipIcon.width = atlasSprite.width;
                    m_baseEquipIcon.height = atlasSprite.height;
                }
            }
        }

        private void _LoadTexture(UITexture trans, string path)
        {
            TextureLoader.AsyncLoadTexture(path, delegate(UnityEngine.Object retObject) {
                Texture2D tex2D = retObject as Texture2D;
                // Unity's overloaded == treats a destroyed component as null, so a load that
                // finishes after destruction releases the texture instead of assigning it.
                if (this != null)
                {
                    if (trans != null && tex2D != null)
                    {
                        trans.mainTexture = tex2D;
                    }
                }
                else {
                    TextureLoader.UnloadTexture(ref tex2D);
                }
            });
        }

        private void OnDressEquipUpdateAll(byte bagType)
        {
            // Full refreshes are deferred while hidden; OnEnable replays them and ResetPage
            // re-selects the part when the panel comes back.
            if (!isActiveAndEnabled)
            {
                // Only worn-equipment updates are deferred; updates for other bags are dropped
                // while the panel is hidden.
                if (bagType == (byte)ContainerType.Item_Location_Dress) { m_equipListDirty = true; }
                return;
            }
            if (bagType == (byte)ContainerType.Item_Location_Dress)
            {
                m_equipList.UpdateAll(true);
            }
        }

        /// <summary>
        /// Single-slot updates are applied even while the panel is hidden; only full refreshes are
        /// deferred.
        /// </summary>
        private void OnDressEquipUpdateOne(byte bagType, byte sortId)
        {
            if (bagType == (byte)ContainerType.Item_Location_Dress)
            {
                m_equipList.UpdateOne(sortId);
            }
        }        

        private void SelectPartChanged(int part)
        {
            m_selectPart = part;
            // A null result means the slot is empty.
            GoodsInfoBase goods = BackpackInfoManager.Instance.GetGoodsByIndex(ContainerType.Item_Location_Dress, (byte)part);
            // The placeholder is hidden first; only the refining and up-star branches can show it
            // again.
            ShowNoEquip(false);
            if (m_curPage == IntensifyPage.Refining)
            {
                if (goods != null)
                {
                    ShowNoEquip(false);
                    m_refining.gameObject.SetActive(true);
                    m_refining.selectPart = part;
                }
                else
                {
                    ShowNoEquip(true);
                    m_refining.gameObject.SetActive(false);
                }
            }
            else if (m_curPage == IntensifyPage.UpStar)
            {
                if (goods != null)
                {
                    ShowNoEquip(false);
                    m_upStar.gameObject.SetActive(true);
                    m_upStar.selectPart = part;
                }
                else
                {
                    ShowNoEquip(true);
                    m_upStar.gameObject.SetActive(false);
                }                
            }
            else if (m_curPage == IntensifyPage.InlayGem)
            {
                // Inlay, recast and smelt receive the slot whether or not it holds an item, and
                // the placeholder stays hidden.
                m_inlayGem.selectPart = part;
            }
            else if (m_curPage == IntensifyPage.Recast)
            {
                m_recast.selectPart = part;
            }
            else if (m_curPage == IntensifyPage.Smelt)
            {
                m_smelt.selectPart = part;
            }
        }

        /// <summary>
        /// Maps a tab name to a list display mode and a page. An unknown name leaves the mode at
        /// UnDefine, leaves the list untouched and returns Refining.
        /// </summary>
        private IntensifyPage SetEquipList(string pageName)
        {
            DressShowPageType showType = DressShowPageType.UnDefine;
            IntensifyPage curPage = IntensifyPage.Refining;
            switch (pageName)
            {
                case "Refining":
                    showType = DressShowPageType.Refining;
                    curPage = IntensifyPage.Refining;
                    break;
                case "UpStar":
                    showType = DressShowPageType.UpStar;
                    curPage = IntensifyPage.UpStar;
                    break;
                case "InlayGem":
                    showType = DressShowPageType.InlayGem;
                    curPage = IntensifyPage.InlayGem;
                    break;
                case "Recast":
                    showType = DressShowPageType.Recast;
                    curPage = IntensifyPage.Recast;
                    break;
                case "Smelt":
                    showType = DressShowPageType.Smelt;
                    curPage = IntensifyPage.Smelt;
                    break;
            }
            if (showType != DressShowPageType.UnDefine)
            {
                // Rebuilds the list only when the mode actually changes, so clicking the current
                // tab does not trigger a rebuild.
                if (showType != m_equipList.m_showPage)
                {
                    m_equipList.m_showPage = showType;
                    m_equipList.UpdateAll(true);
                }
            }
            return curPage;
        }

        private void OnClick_Toggle(GameObject go)
        {
            if (go == null) { return; }
            // The page is derived from the clicked GameObject's name, so a toggle with an unknown
            // name switches to Refining.
            m_curPage = SetEquipList(go.name);
            ResetPage();
        }

        #region Recv
        private void UpStarRecv(int part,bool succeed)
        {
            // Only a successful up-star refreshes the slot; the int slot is cast to byte.
            if (hasLoaded && succeed)
            {
                m_equipList.UpdateOne((byte)part, true);
            }
        }

        private void RefiningRecv(byte part, bool succeed)
        {
            if (hasLoaded && succeed)
            {
                m_equipList.UpdateOne(part, true);
            }
        }

        private void InlayGemRecv(int part)
        {
            // Has no success flag, so every gem-info change refreshes that slot.
            if (hasLoaded)
            {
                m_equipList.UpdateOne((byte)part, true);
            }
        }

        #endregion

        #region 红点
        /// <summary>
        /// Each case sets the "Prompt" child of that tab from the manager's state; tabs hidden in
        /// InitEvent still get updated. Other red-point types fall to default and are ignored.
        /// </summary>
        private void UpdateRedPoint(RedPointType type)
        {
            switch (type)
            {
                case RedPointType.EquipRefining:
                    m_toggleList.Find(IntensifyPage.Refining.ToString()).Find("Prompt").gameObject.
                        SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.EquipRefining));
                    break;
                case RedPointType.EquipUpStar:
                    m_toggleList.Find(IntensifyPage.UpStar.ToString()).Find("Prompt").gameObject.
                        SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.EquipUpStar));
                    break;
                case RedPointType.EquipInlay:
                    m_toggleList.Find(IntensifyPage.InlayGem.ToString()).Find("Prompt").gameObject.
                        SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.EquipInlay));
                    break;
                case RedPointType.EquipSmelt:
                    m_toggleList.Find(IntensifyPage.Smelt.ToString()).Find("Prompt").gameObject.
                        SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.EquipSmelt));
                    break;
                case RedPointType.EquipRecast:
                    m_toggleList.Find(IntensifyPage.Recast.ToString()).Find("Prompt").gameObject.
                        SetActive(Singleton<RedPointManager>.Instance.GetRedPointState(RedPointType.EquipRecast));
                    break;
                default:
                    return;
            }
        }
        #endregion

        #region enum
        /// <summary>
        /// The member order sets the tab loop order and the array sizes. PageCount is a count, not
        /// a page, and the member names must match both the tab GameObjects and the strings in
        /// SetEquipList.
        /// </summary>
        public enum IntensifyPage
        {
            Refining,
            UpStar,
            InlayGem,
            Recast,
            Smelt,
            PageCount,
        }

        #endregion
    }
}
