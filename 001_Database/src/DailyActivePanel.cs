/*
 * Builds a daily-activity screen with two parts: a scrolling list of daily activities, each
 * showing its completion count and a jump button, and a liveness progress bar with reward tiers
 * that can be claimed. The resource-load step caches the list's template widgets, reads the reward
 * tiers, maps each tier threshold to its Award_n container, builds the list and then sets up the
 * awards. awardList and effectMap are both keyed by tier threshold, and InitAwardComponent relies
 * on maxActiveValue, which is only filled in while the tier list is read. OnEnable redoes the
 * award setup once loading is done, and a claim click sends a message whose result is shown later
 * through OnAwardClickCallBack.
 */
using System;
using System.Collections.Generic;
using Common;
using CommonTools;
using Daily;
using Database;
using Locale;
using Network;
using Network.Messages;
using UICommon;
using PelroTo;
using UnityEngine;

public class DailyActivePanel : UIScene
{
    /// <summary>
    /// One reward tier: the liveness total needed to claim it and the item id it shows.
    /// </summary>
    public class RewardInfo
    {
        public int activeValue;
        public int itemId;
    }

    string openPanelName = string.Empty;
    /// <summary>
    /// Maps each tier threshold to its Award_n container under LivenessProcess, so tier thresholds
    /// must be distinct for Add to succeed.
    /// </summary>
    Dictionary<int, Transform> awardList = new Dictionary<int, Transform>();
    /// <summary>
    /// Halo effect shown on each claimable tier, keyed by threshold so that claiming a tier or
    /// redoing the setup can unload it.
    /// </summary>
    Dictionary<int, VFXffect> effectMap = new Dictionary<int, VFXffect>();

    const float spacing = 215f;
    bool isInit = false;
    GameObject m_pageParent;
    GameObject m_pageItem;
    UILabel m_pageName;
    UISprite m_pageIcon;
    UILabel m_pageTimes;
    Transform m_finishLab;
    UILabel m_pageVitality;
    UILabel m_pageLiveness;
    GameObject m_pageTimesRoot;
    /// <summary>
    /// Largest tier threshold, set by InitRewardItemList and used as the denominator of the
    /// liveness progress bar.
    /// </summary>
    int maxActiveValue = 0;
    int curAllActiveValue = 0;
    UILabel allLivenessLbl;
    UIProgressBar allLivenessProgressBar;

    RewardInfo[] cfgAwardList = null;


    const string m_VFXPathNew = "ui/vfx_25_95";
    const string awardNormal = "Goddess_Treasure_2";
    const string awardPerfect = "Goddess_Treasure_1";
    const string awardGeted = "Goddess_Treasure_3";

    /// <summary>
    /// The base class calls this after the UI resources are loaded, and it hands off to the daily
    /// setup.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        OnUIResLoaded_Daily();
    }

    /// <summary>
    /// The order of these steps matters: the template must be cached before InitPageInfos clones
    /// it, and the tiers must be read before InitAwardComponent uses maxActiveValue and awardList.
    /// </summary>
    public void OnUIResLoaded_Daily()
    {
        UIManager.Instance.OpenCamera(Common.CameraType.UIOther);
        var offset = transform.FindChild("ListDaily/Offset");
        m_pageParent = offset.gameObject;
        m_pageItem = offset.FindChild("Page").gameObject;
        // The Page object is only a template for cloning, so it is hidden by zero scale here and
        // made inactive below.
        m_pageItem.transform.localScale = Vector3.zero;
        m_pageName = m_pageItem.transform.FindChild("Name").GetComponent<UILabel>();
        m_pageIcon = m_pageItem.transform.FindChild("Icon").GetComponent<UISprite>();
        m_finishLab = m_pageItem.transform.FindChild("Finish");
        m_pageTimes = m_pageItem.transform.FindChild("Times/Value").GetComponent<UILabel>();
        m_pageVitality = m_pageItem.transform.FindChild("Vitality/Value").GetComponent<UILabel>();
        m_pageLiveness = m_pageItem.transform.FindChild("Liveness/Value").GetComponent<UILabel>();
        m_pageTimesRoot = m_pageItem.transform.FindChild("Times").gameObject;

        m_pageItem.SetActive(false);

        allLivenessLbl = transform.FindChild("LivenessProcess/Sprite/AllLiveness").GetComponent<UILabel>();
        allLivenessProgressBar = transform.FindChild("LivenessProcess/LivenessProgressBar").GetComponent<UIProgressBar>();

        cfgAwardList = InitRewardItemList();

        awardList.Clear();

        // Tier i is bound to the scene object Award_(i+1), so the order of the config rows decides
        // which slot shows which tier.
        for (int i = 0; i < cfgAwardList.Length; i++)
        {
            string path = "LivenessProcess/Award_" + (i + 1);
            GameObject obj = transform.FindChild(path).gameObject;
            if (obj != null)
            {
                awardList.Add(cfgAwardList[i].activeValue, obj.transform);
            }
        }

        InitPageInfos();
        // Reset only after all pages have been added, so the scroll view is measured with its full
        // content.
        transform.FindChild("ListDaily").GetComponent<UIScrollView>().ResetPosition();

        InitAwardComponent();
        AddTextureBg("Textures/UI/Base_Bg_26", transform.FindChild("BG/TextureBg").GetComponent<UITexture>());
        AddTextureBg("Textures/UI/Base_Bg_27", transform.FindChild("BG/Texture").GetComponent<UITexture>());
        // Set last, so OnEnable does not run the award setup before the widgets it uses are
        // cached.
        isInit = true;
    }

    /// <summary>
    /// Loads a background texture asynchronously. When the panel reference, the texture and the
    /// target widget are all present, the texture is assigned and recorded in m_dynaUsedTextures.
    /// Otherwise the loaded texture is unloaded at once.
    /// </summary>
    private void AddTextureBg(string modelBg, UITexture uiTexture)
    {
        DailyActivePanel tPanel = this;
        TextureLoader.AsyncLoadTexture(modelBg, (UnityEngine.Object retObject) =>
        {
            Texture2D texture = retObject as Texture2D;
            if (tPanel != null && texture != null && uiTexture != null)
            {
                uiTexture.mainTexture = texture;
                m_dynaUsedTextures.Add(texture);
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
            tPanel = null;
        });
    }

    /// <summary>
    /// 初始化日常玩法数据
    /// </summary>
    void InitPageInfos()
    {
        CfgDailyActive[] CfgMap = CfgDailyActive.GetAll();
        DailyActiveManager DailyMgr = DailyActiveManager.Instance;
        // If the config, the manager, the active scene or its map setting is missing, the list
        // stays empty.
        if ((CfgMap == null) || ((object)DailyMgr == null))
        {
            return;
        }

        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene == null)
        {
            return;
        }


        Cfgmapsetting mapSetting = Cfgmapsetting.Get(scene.mapId);
        if (mapSetting == null)
        {
            return;
        }

        List<CfgDailyActive> list = new List<CfgDailyActive>();
        for (int i = 0; i < CfgMap.Length; ++i)
        {
            CfgDailyActive cfgMap = CfgMap[i];
            if (cfgMap != null)
            {
                list.Add(cfgMap);
            }
        }

        // Ascending by the config's sort field, so a lower sort value appears earlier within its
        // group.
        list.Sort(delegate (CfgDailyActive A, CfgDailyActive B)
        { return A.sort - B.sort; });


        var dailyActiveList = new List<GameObject>(); //可开放item
        var dailyActivecantOpenList = new List<GameObject>(); //不可开放item
        var dailyActiveCompleteList = new List<GameObject>(); //已完成item

        for (int i = 0; i < list.Count; ++i)
        {
            CfgDailyActive cfgDetail = list[i];
            if (cfgDetail != null)
            {
                // The template's labels are filled before it is cloned, so each clone carries this
                // activity's text. For example, Limit 3, two uses so far and ActiveReward 10 give
                // "2/3" times and "20/30" vitality.
                string red = string.Format(TextManager.GetText_S(TextDef.coinhand_boxtime), cfgDetail.Limit);
                m_pageName.text = cfgDetail.name + red;
                Cfgitem cfgItem = Cfgitem.GetFromDict(cfgDetail.Itemshow);
                UIResourPath.SetAllIcon(ResourceType.Item, m_pageIcon, cfgItem == null ? "" : cfgItem.iconPath.ToString());

                int maxTimes = DailyMgr.GetDailyActiveTimesById(cfgDetail.ID);
                m_pageTimes.text = string.Format("{0}/{1}", maxTimes, cfgDetail.Limit);

                m_pageVitality.text = string.Format("{0}/{1}", maxTimes * cfgDetail.ActiveReward, cfgDetail.Limit * cfgDetail.ActiveReward);

                m_pageLiveness.text = string.Format("{0}/{1}", maxTimes * cfgDetail.ActiveDegree, cfgDetail.Limit * cfgDetail.ActiveDegree);

                m_finishLab.gameObject.SetActive(maxTimes >= cfgDetail.Limit);
                m_pageTimesRoot.SetActive(maxTimes < cfgDetail.Limit);

                // The clone is named with its position in the sorted list so its order can be seen
                // in the hierarchy.
                GameObject parent = NGUITools.AddChild(m_pageParent, m_pageItem);
                parent.gameObject.name = (i + 1) + "_" + parent.gameObject.name;
                if (parent != null)
                {
                    UILabel openTips = parent.transform.FindChild("OpenTips").GetComponent<UILabel>();
                    openTips.enabled = false;
                    parent.SetActive(true);
                    GameObject nextObj = parent.transform.FindChild("Button").gameObject;

                    // The jump button is hidden on maps whose setting type is 1, 3 or 5, and shown
                    // on every other map type.
                    if (mapSetting.type != 1 && mapSetting.type != 3 && mapSetting.type != 5)
                    {
                        nextObj.SetActive(true);
                    }
                    else
                    {
                        nextObj.SetActive(false);
                    }

                    // Each page goes into exactly one group: finished, open (the menu target is
                    // active, and the button jumps there), or not yet open (a tip shows the
                    // required level, or level 1 if the interface config is missing).
                    if (maxTimes >= cfgDetail.Limit)
                    {
                        nextObj.transform.localScale = Vector3.zero;
                        dailyActiveCompleteList.Add(parent);
                    }
                    else if (MainMenuPanel.IsActiveMenuActive(cfgDetail.JumpId, cfgDetail.JumpSonId))
                    {
                        dailyActiveList.Add(parent);
                        UIEventListener tempEvent = UIEventListener.Get(nextObj);
                        tempEvent.parameter = cfgDetail;
                        tempEvent.onClick = (go) =>
                        {
                            CfgDailyActive cfg = UIEventListener.Get(go).parameter as CfgDailyActive;
                            if (cfg != null)
                            {
                                OpenOtherPanel((TMenuType)cfg.JumpId, cfg.JumpSonId);
                            }
                        };
                    }
                    else
                    {
                        nextObj.transform.localScale = Vector3.zero;
                        openTips.enabled = true;
                        CfgDailyInterface cfg = CfgDailyInterface.Get(cfgDetail.JumpSonId);
                        openTips.text = string.Format(TextManager.GetText_S(TextDef.pet_assistant_open), cfg == null ? 1 : cfg.level);
                        dailyActivecantOpenList.Add(parent);
                    }
                }
            }
        }

        // The final order is open pages, then pages that cannot open yet, then finished ones, with
        // the sort order kept within each group.
        dailyActiveList.AddRange(dailyActivecantOpenList);
        dailyActiveList.AddRange(dailyActiveCompleteList);
        UpdatePagePos(dailyActiveList);
    }

    /// <summary>
    /// Stacks the pages from the top in steps of 84 units: index 0 sits at y 79, index 1 at -5 and
    /// index 2 at -89. Null entries are skipped without using up an index.
    /// </summary>
    void UpdatePagePos(List<GameObject> objs)
    {
        if (objs != null)
        {
            int index = 0;
            for (int i = 0; i < objs.Count; ++i)
            {
                GameObject obj = objs[i];
                if (obj != null)
                {
                    obj.transform.localPosition = new Vector3(0, index * -84 + 79, 0);
                    UISprite sprite = obj.GetComponent<UISprite>();
                    // The row background sprite is shown only on even rows, which gives
                    // alternating stripes.
                    sprite.enabled = (index % 2) == 0;
                    ++index;
                }
            }
        }
    }

    /// <summary>
    /// Reopening the panel refreshes the award tiers, because the liveness total or the claimed
    /// tiers may have changed while it was hidden.
    /// </summary>
    void OnEnable()
    {
        if (isInit)
        {
            InitAwardComponent();
        }
    }

    /// <summary>
    /// State of a tier, decided by CheckAwardState.
    /// </summary>
    enum AwardState
    {
        CantGet = 0,
        Canget = 1,
        Geted = 2,
    }

    /// <summary>
    /// Refreshes the liveness total, the progress bar and every tier slot. It is safe to call again
    /// because old grids and halos are removed before new ones are added. For example, a total of
    /// 60 with a largest tier of 120 sets the bar to 0.5.
    /// </summary>
    void InitAwardComponent()
    {
        int curAllActiveValue = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.GoddessLiveness);

        allLivenessLbl.text = curAllActiveValue.ToString();
        allLivenessProgressBar.value = (float)curAllActiveValue / (float)maxActiveValue;

        // Halo effects loaded by an earlier call are unloaded before the map is cleared, and a
        // second halo for the same key is never recorded because LoadVFX keeps the first entry.
        foreach (var pair in effectMap)
        {
            if (pair.Value != null)
            {
                VFXManager.Instance.Unload(pair.Value);
            }
        }
        effectMap.Clear();
        for (int i = 0; i < cfgAwardList.Length; i++)
        {
            Cfgitem cfgGoodItem = null;
            GoodGrid goodGrid = null;
            int itemId = cfgAwardList[i].itemId;
            // Item ids of 30000 and above get no grid, and a tier without a grid is skipped
            // while later tiers are still set up.
            bool isItem = itemId < 30000;

            if (isItem)
            {
                cfgGoodItem = Cfgitem.GetFromDict(itemId);
            }

            if (isItem && cfgGoodItem != null)
            {
                goodGrid = GoodGrid.Create(cfgGoodItem, 0);
            }

            if (goodGrid == null)
            {
                continue;
            }

            goodGrid.gameObject.name = itemId.ToString();
            goodGrid.gameObject.SetActive(true);
            goodGrid.transform.Find("Bind").gameObject.SetActive(false);
            Transform item = goodGrid.transform;
            // Looking up the container by threshold only works for thresholds that were mapped
            // during loading.
            Transform container = awardList[cfgAwardList[i].activeValue].transform;
            // A grid left by an earlier run has the same item-id name, so it is destroyed to keep
            // one grid for each slot.
            Transform oldGrid = container.FindChild(itemId.ToString());
            if (oldGrid != null)
            {
                UnityEngine.Object.Destroy(oldGrid.gameObject);
            }
            item.parent = container;
            item.localPosition = Vector3.zero;
            item.localRotation = Quaternion.identity;
            item.localScale = Vector3.one;
            goodGrid.gameObject.layer = container.gameObject.layer;
            goodGrid.transform.FindChild("BG").gameObject.SetActive(false);
            // The grid is parented and then deactivated, so the slot's own sprite and label stay
            // the visible part.
            goodGrid.gameObject.SetActive(false);


            // Only tiers that got a grid receive a click handler and parameter.
            UIEventListener.Get(container.gameObject).onClick = OnAwardClick;
            UIEventListener.Get(container.gameObject).parameter = cfgAwardList[i];
            container.FindChild("Label").GetComponent<UILabel>().text = cfgAwardList[i].activeValue.ToString();

            AwardState state = CheckAwardState(cfgAwardList[i].activeValue);
            // A claimed tier switches to its "Rward_n_1" sprite, a claimable tier gets a halo, and
            // a locked tier keeps its default look.
            if (state == AwardState.Geted)//已领取
            {
                container.GetComponent<UISprite>().spriteName = "Rward_" + (i + 1) + "_1";
            }
            else
            {
                if (state == AwardState.Canget)
                {
                    LoadVFX(container, cfgAwardList[i].activeValue);
                }
            }
        }
    }

    /// <summary>
    /// Loads the halo asynchronously and passes the container through as the callback argument. The
    /// effect is attached only when the container is returned, and is otherwise unloaded.
    /// </summary>
    void LoadVFX(Transform parent, int key)
    {
        VFXManager.Instance.LoadVFX<VFXffect>(m_VFXPathNew, true,
            delegate (VFXffect vfx_halo, object[] arrObj)
            {
                if (vfx_halo == null)
                {
                    return;
                }

                if (arrObj == null)
                {
                    VFXManager.Instance.Unload(vfx_halo);
                    return;
                }

                vfx_halo.transform.SetParent((Transform)arrObj[0]);
                vfx_halo.transform.Reset();
                vfx_halo.SetScaleSize(200f);
                vfx_halo.transform.SetLayerRecursively(LayerUtils.UITop, true);
                vfx_halo.transform.localPosition = new Vector3(0, 0, 0);
                // The halo is scaled to 200 in all axes to match the size of the UI slot.
                vfx_halo.transform.localScale = new Vector3(1f, 1f, 1f) * 200f;
                vfx_halo.Play(true, true, true);
                VFXffect fx = null;
                if (!effectMap.TryGetValue(key, out fx))
                {
                    effectMap.Add(key, vfx_halo);
                }
            }, parent);
    }

    /// <summary>
    /// A claimable tier sends a claim request carrying its threshold as a 16-bit value. Any other
    /// tier opens the item tooltip instead.
    /// </summary>
    void OnAwardClick(GameObject go)
    {
        RewardInfo info = UIEventListener.Get(go).parameter as RewardInfo;
        if (info == null)
        {
            return;
        }

        if (CheckAwardState(info.activeValue) == AwardState.Canget)
        {
            U2GS_ReceiveDailyActiveAward msg = new U2GS_ReceiveDailyActiveAward();
            msg.m_dailyActivityValue = (ushort)info.activeValue;
            Networker.Instance.SendMessage(msg);
        }
        else
        {
            BaseTips.Instance.TipsPanelShow((ushort)info.itemId, go, false);
        }
    }

    /// <summary>
    /// Updates the slot after a claim: unloads and forgets its halo, plays a one-shot effect at the
    /// slot on the UITop layer, adds "_1" to the sprite name and flags the active-reward red point
    /// for an update. activeValue must be a mapped threshold, because awardList is indexed without
    /// a check.
    /// </summary>
    public void OnAwardClickCallBack(int activeValue)
    {
        VFXffect effect;
        if (effectMap.TryGetValue(activeValue, out effect) && effect != null)
        {
            VFXManager.Instance.Unload(effect);
        }
        effectMap.Remove(activeValue);

        VFXManager.Instance.PlayAt("ui/vfx_25_96", awardList[activeValue].position,
            LayerMask.NameToLayer("UITop"), null, 1, 1, false, true);

        UISprite sprite = awardList[activeValue].GetComponent<UISprite>();

        sprite.spriteName = sprite.spriteName + "_1";
        RedPointManager.Instance.MarkRedPointChange(RedPointType.ActiveReward);
    }

    /// <summary>
    /// The checks run in order: below the threshold always means CantGet; otherwise the tier is
    /// Canget until the manager reports it claimed. For example, a total of 50 gives Canget for an
    /// unclaimed 40 tier and CantGet for a 60 tier.
    /// </summary>
    AwardState CheckAwardState(int activeValue)
    {
        int curAllActiveValue = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.GoddessLiveness);

        if (curAllActiveValue < activeValue)
        {
            return AwardState.CantGet;
        }
        else if (!DailyActiveManager.Instance.IsDailyActiveGetedReward(activeValue))
        {
            return AwardState.Canget;
        }
        else
        {
            return AwardState.Geted;
        }
    }

    /// <summary>
    /// Reads the "activereward" global setting as rows of [threshold, itemId] and raises
    /// maxActiveValue along the way. For example, rows {20,1001} and {60,1002} give two tiers and a
    /// maximum of 60. A row that is null or shorter than two leaves a null slot, and null is
    /// returned when the setting is missing.
    /// </summary>
    RewardInfo[] InitRewardItemList()
    {
        int[][] intArray_2d = Cfgglobalsetup.GetIntArray_2d("activereward");
        if (intArray_2d != null)
        {
            int tempLen = intArray_2d.Length;
            RewardInfo[] rewardList = new RewardInfo[tempLen];
            for (int i = 0; i < tempLen; ++i)
            {
                if (intArray_2d[i] != null && (intArray_2d[i].Length >= 2))
                {
                    RewardInfo info = new RewardInfo();
                    info.activeValue = intArray_2d[i][0];
                    info.itemId = intArray_2d[i][1];
                    rewardList[i] = info;
                    if (info.activeValue > maxActiveValue)
                    {
                        maxActiveValue = info.activeValue;
                    }
                }
            }
            return rewardList;
        }
        return null;
    }

    /// <summary>
    /// Clears the sprite's children, writes the value, then colours the slot by state: white when
    /// the value is above curAllActiveValue, gray when claimed, and otherwise a green label plus a
    /// ring sized 25 units larger than the sprite's longer side.
    /// </summary>
    private void SetRewardState(UISprite spr, UILabel lab, int curValue)
    {
        if ((spr == null) || (lab == null))
        {
            return;
        }
        Transform itemTransform = spr.transform;
        for (int tempInt = 0; tempInt < itemTransform.childCount; tempInt++)
        {
            UnityEngine.Object.Destroy(itemTransform.GetChild(tempInt).gameObject);
        }

        lab.text = curValue.ToString();
        if (curValue > curAllActiveValue)
        {
            lab.color = Color.white;
            spr.color = Color.white;
            return;
        }
        else if (DailyActiveManager.Instance.IsDailyActiveGetedReward(curValue))
        {
            lab.color = Color.gray;
            spr.color = Color.gray;
            return;
        }
        else
        {
            lab.color = Color.green;
            spr.color = Color.white;
            int length = spr.width > spr.height ? spr.width : spr.height;
            Vector2 SRingPos = new Vector2(length + 25, length + 25);
            UIBtnEffectTool.Instance.AddSkillRingAsChild(spr.gameObject, 50, SRingPos);
        }
    }

    /// <summary>
    /// Passes the menu type and sub-type from the activity config to the main menu's jump handler.
    /// </summary>
    private static void OpenOtherPanel(TMenuType type, int sonType = 0)
    {
        MainMenuPanel.MainMenuFunc(type, sonType);
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (UIManager.Instance != null)
        {
            // Closes the UIOther camera that the load step opened.
            UIManager.Instance.CloseCamera(Common.CameraType.UIOther);
        }
    }
}
