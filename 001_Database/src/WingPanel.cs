/*
 * Runs the wing screen: a ring of twelve slots for the current stage, an experience bar, the cost
 * of the next rise, skill and property lists, an item picker, and a list of wing models that can
 * be previewed and worn. OnStart finds the widgets and wires the click handlers, then calls
 * InitData. InitData reads closet level, worn level and closet score from LPersistentData.props
 * and rebuilds everything through InitAll, UpdateModelList, UpdateLevel and UpdateHideState.
 * Adding experience sends U2GS_WingRise once money and item counts pass, and wearing sends
 * U2GS_ChangeWingLevel. OnUpdate animates the connecting fill and repeats AddExp while auto mode
 * is on.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;
using Network.Messages;
using Network;
using PelnoTra;
using Database;
using Locale;
using Res;
using Goods;
using PelroTo;
using Object = UnityEngine.Object;

public class WingPanel : UIScene
{
    #region ui widgets
    /// <summary>
    /// The ring holds twelve slots. Each slot has an icon, a level fill and a connecting fill, and
    /// these are found by formatting slotStr and connctingStr with a slot number from 1 to 12.
    /// </summary>
    Transform m_wingRing;
    UILabel m_nowDetailedExp;
    UIProgressBar m_nowDetailedExpProgress;
    UISprite m_levelNowIcon;
    UISprite m_levelNextIcon;
    UILabel m_levelUpMoney;
    UILabel m_expChange;

    Transform m_right;
    UILabel m_powerLabel;
    Transform m_addItemPoint;
    UISprite m_fillLevelSprite;
    UISprite m_connectingSprite;
    Transform m_skillPanelPoint;
    Transform m_skillList;
    Transform m_propList;
    Transform m_itemList;
    Transform m_itemSelect;
    /// <summary>
    /// The wing model instance now on screen. It is detached and unloaded before a replacement is
    /// stored, and again in OnPreDestroy.
    /// </summary>
    Transform m_wingModel;
    /// <summary>
    /// A UI-space anchor. WingPos converts its world position into 3D-camera space, and that
    /// position is where loaded models are placed.
    /// </summary>
    Transform m_wingModelPoint;
    /// <summary>
    /// PlayVFX sets this to the fill sprite of slot m_preLevel and hands it to LoadVFX, which
    /// passes it back as the effect's parent.
    /// </summary>
    public Transform m_iconVFX;
    /// <summary>
    /// The model id picked for the player's race. Zero means nothing has been chosen yet.
    /// UpdateWingModel uses it to skip reloading the same model and to drop async loads that a
    /// newer request has replaced.
    /// </summary>
    int m_wingModelIndex = 0;
    /// <summary>
    /// Set only by WingMaxDisplay and cleared nowhere in this class. Once true, AddExp shows the
    /// top-level prompt instead of sending, and UpdateExp returns at once.
    /// </summary>
    bool m_isMax = false;
    const string m_wingModelAniName = "idle";
    #endregion ui widgets

    /// <summary>
    /// The number of levels per stage. GetDisLevel maps an overall level to ring slot 1..12, and
    /// CheckEquipWing computes the stage as (level - 1) / 12 + 1.
    /// </summary>
    public const int m_ringLevelMax = 12;

    /// <summary>
    /// Duration, in seconds, of the connecting-fill animation run by OnUpdate.
    /// </summary>
    const float m_fillConnectingTime = 0.5f;
    /// <summary>
    /// Countdown for the connecting fill. It starts equal to the -100 sentinel below, so OnUpdate
    /// leaves the fill alone until UpdateConnecting starts a run.
    /// </summary>
    float m_fillConnectingTimeMark = -100;
    const float m_fillConnectingUnAbleTime = -100f;

    /// <summary>
    /// For example, string.Format(slotStr, 3, iconPath) gives "level3_slot/icon", and
    /// string.Format(connctingStr, 3, expPath) gives "exp_slot3/exp_slot".
    /// </summary>
    const string slotStr = "level{0}_slot/{1}";
    const string connctingStr = "exp_slot{0}/{1}";
    const string slotPath = "level_exp";
    const string iconPath = "icon";
    const string expPath = "exp_slot";

    private Vector3 m_wingModelPos = Vector3.zero;
    private Vector3 m_wingModelAngles = new Vector3(-0, 0, -0);
    /// <summary>
    /// Tween targets for the floating experience-change label: it moves 60 units up and grows to
    /// 2.5 times its size.
    /// </summary>
    Vector3 m_expChangeToPos = new Vector3(0f, 60f, 0f);
    Vector3 m_expChangeToScale = new Vector3(2.5f, 2.5f, 2.5f);
    Vector3 m_skillInitPos = new Vector3(0, 0, 0);
    /// <summary>
    /// Skill rows stack downward: row i sits at the start position minus (0, 100, 0) times i.
    /// </summary>
    Vector3 m_skillDisPos = new Vector3(0, 100, 0);
    Vector3 m_propInitPos = new Vector3(0, -26, 0);
    /// <summary>
    /// Property rows stack downward from (0, -26, 0) in steps of 45.
    /// </summary>
    Vector3 m_propDisPos = new Vector3(0, 45, 0);
    Vector3 m_moreSkillPanelPos = new Vector3(0, 0, 0);
    Vector3 m_moreSkillInitPos = new Vector3(-141, 95, 0);

    const string propPath = "UI/Panel/wing/PropItem";
    const string skillPath = "UI/Panel/wing/SkillItem";
    const string itemSelectPanelPath = "UI/Panel/wing/ItemSelectPanel";
    const string moreSkillPanelPath = "UI/Panel/wing/SeeMoreSkillPanel";
    /// <summary>
    /// Formatted with a ring slot number from 1 to 12 to pick the current and next level icons.
    /// </summary>
    const string startSignPath = "xingzuo{0}";
    /// <summary>
    /// CheckItem reads a non-positive id as a wealth type given by its negation, so this id checks
    /// wealth type 2. The same -2 is passed to ItemJumpPanel and UILabelTool.
    /// </summary>
    const int wealthType = -2;
    const int needItemNum = 1;
    const int skillNowWidth = 217;
    /// <summary>
    /// Width given to the Desc label of each skill row in the see-more panel.
    /// </summary>
    const int skillShowWidth = 273;

    /// <summary>
    /// The item chosen to feed the wing. Zero means nothing is chosen yet, and AddExp then asks the
    /// player to pick one.
    /// </summary>
    int m_selectItemId = 0;
    /// <summary>
    /// The highlighted item in the picker. OnSelectState turns on the SelectBg sibling of this
    /// object's parent, and clears it on the previous one.
    /// </summary>
    GameObject m_selectItemGo = null;

    Transform m_itemsBG;

    //press
    bool m_isPressToUse = false;
    const float m_pressUseIntervalConst = 0.3f;
    /// <summary>
    /// UpdatePressUse counts this down and resets it to 0.3 seconds once it runs out.
    /// </summary>
    float m_pressUseIntervalMark = m_pressUseIntervalConst;

    /// <summary>
    /// Effect ids that ClearLevelVFX unloads before it empties the list.
    /// </summary>
    private List<uint> m_levelEffectIds = new List<uint>();
    /// <summary>
    /// The three quick-pick buttons under ItemAdd/ListPoint1, named "0" to "2". Each index matches
    /// both the use_itemID index and the child index of m_itemList.
    /// </summary>
    Transform[] m_batchOp = new Transform[3];

    /// <summary>
    /// Ring slot recorded at the end of the last UpdateLevel. It is -1 until the first call.
    /// </summary>
    int m_preLevel = -1;

    PelroTo.VFX.BindVFXContainer m_vfxCont = null;
    /// <summary>
    /// Id returned by PlayAt for the pulsing effect on the current ring slot. Zero means none is
    /// playing.
    /// </summary>
    uint m_curVfxID = 0;

    UILabel m_openText;
    GameObject m_dressButton;
    GameObject m_hideButtonUp;
    GameObject m_hideButtonDown;
    Transform m_showList;
    /// <summary>
    /// One int array per showable model, built by Cfgwing.GetAllModelByRace. Element [1] is used as
    /// an item icon id. Element [2] is a wing level that is compared with the closet level and
    /// passed to UpdateWingModel. The list is indexed with m_curShowLevel - 1.
    /// </summary>
    List<int[]> m_showModels;

    /// <summary>
    /// Every lookup below depends on the fixed child layout under Anchor/Offset of the scene
    /// prefab.
    /// </summary>
    protected override void OnStart()
    {
        Transform parent = NGUITools.FindChild(rootTransform, "Anchor/Offset");
        Transform exp = NGUITools.FindChild(parent, "Left/Exp");
        m_wingModelPoint = NGUITools.FindChild(parent, "Left/WingModel");
        m_nowDetailedExp = NGUITools.FindChildComponent<UILabel>(exp, "ExpDislay/ExpDesc");
        m_nowDetailedExpProgress = NGUITools.FindChildComponent<UIProgressBar>(exp, "ExpDislay/ExpProgress");
        m_expChange = NGUITools.FindChildComponent<UILabel>(exp, "Level_next/DisPlay");
        m_levelNowIcon = NGUITools.FindChildComponent<UISprite>(exp, "Level_now/Icon");
        m_levelNextIcon = NGUITools.FindChildComponent<UISprite>(exp, "Level_next/Icon");
        m_wingRing = NGUITools.FindChild(parent, "Left/WingRing");

        m_right = NGUITools.FindChild(parent, "Right");
        m_skillPanelPoint = NGUITools.FindChild(m_right, "SkillPoint");
        m_skillList = NGUITools.FindChild(m_skillPanelPoint, "SkillList");
        m_propList = NGUITools.FindChild(m_right, "PropList/Panel");
        m_itemList = NGUITools.FindChild(m_right, "ItemAdd/ListPoint");
        m_itemSelect = NGUITools.FindChild(m_right, "ItemSelect");
        m_itemsBG = NGUITools.FindChild(m_right, "ItemAdd/BG");
        m_powerLabel = NGUITools.FindChildComponent<UILabel>(parent, "Left/WingPower");
        m_levelUpMoney = NGUITools.FindChildComponent<UILabel>(m_right, "MoneyCost/Num");
        m_addItemPoint = NGUITools.FindChild(m_right, "ItemAdd/PanelPoint");
        m_openText = NGUITools.FindChild(parent, "OpenText").GetComponent<UILabel>();
        m_dressButton = NGUITools.FindChild(parent, "Dress").gameObject;
        m_hideButtonUp = NGUITools.FindChild(parent, "Dress/Up").gameObject;
        m_hideButtonDown = NGUITools.FindChild(parent, "Dress/Down").gameObject;
        m_autoBtn = NGUITools.FindChild(m_right, "ExpAdd/Auto");
        m_showList = parent.Find("ShowList/List");

        // Any quick-pick button that is not found leaves a null slot, and InitItemList checks for
        // that before writing a label.
        var trans = NGUITools.FindChild(m_right, "ItemAdd/ListPoint1");
        for(int i = 0; i < 3; ++i){
            var t = NGUITools.FindChild(trans, i.ToString());
            if(t != null) {
                m_batchOp[i] = t;
                UIEventListener.Get(t.gameObject).onClick += OnClick_SelectItem;
            }
        }
        //挂载事件
        UIEventListener.Get(NGUITools.FindChild(parent, "Dress").gameObject).onClick += OnClick_Dress;
        UIEventListener.Get(NGUITools.FindChild(m_right, "ItemAdd/Button").gameObject).onClick += OnClick_AddItem;
        UIEventListener.Get(NGUITools.FindChild(m_right, "ExpAdd/1").gameObject).onClick += OnClick_AddExp;
        UIEventListener.Get(m_autoBtn.gameObject).onClick += OnClick_AutoAddExp;
        // Clicks on the stop mask run an empty handler.
        UIEventListener.Get(NGUITools.FindChild(m_right, "ExpAdd/Auto/Stop/Mask").gameObject).onClick += go => { };
        UIEventListener.Get(NGUITools.FindChild(m_right, "SkillPoint/SeeMore").gameObject).onClick += OnClick_SeeMoreSkill;
        UIEventListener.Get(NGUITools.FindChild(parent, "Close_Button").gameObject).onClick += go =>
        {
            UIManager.Instance.CloseScene(this);
        };

        UIEventListener.Get(parent.Find("ShowList/Up").gameObject).onClick += OnClick_ChangeShowWing;

        // ItemAdd opens the item list, and clicking its background closes it. Both act on the
        // parent of m_itemList.
        UIEventListener.Get(m_itemSelect.Find("ItemAdd").gameObject).onClick += go => { m_itemList.parent.gameObject.SetActive(true); };
        UIEventListener.Get(m_itemsBG.gameObject).onClick += go => { m_itemList.parent.gameObject.SetActive(false); };

        // InitData returns at once while hasLoaded is false. The camera and the attribute listener
        // are set up either way.
        InitData();
        LoadTexture();
        UIManager.Instance.OpenCamera(CameraType.Wing);
        FillStr();
        // OnPreDestroy removes this with a new delegate. That works because C# delegates compare
        // equal when their target and method match.
        Game.Sig.property.slot_AttributeChange_int += new Game.SigDef.AttributeChange_int(OnDressWing);
    }
    void FillStr() 
    {
        NGUITools.FindChildComponent<UILabel>(NGUITools.FindChild(rootTransform, "Anchor/Offset"), "Background/Tittle").text = TextManager.GetText_S(TextDef.wingTitle);
    }
    /// <summary>
    /// The model is detached before it is unloaded so the pooled object does not stay under this
    /// scene's hierarchy.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(CameraType.Wing);
        }

        ClearLevelVFX();
        if(m_curVfxID != 0 && VFXManager.Instance != null) {
            PelroTo.VFXManager.Instance.Unload(m_curVfxID);
        }

        if(m_wingModel != null) {
            m_wingModel.parent = null;
            PelroTo.GameAssetsLoader.Unload(ref m_wingModel);
        }
        Game.Sig.property.slot_AttributeChange_int -= new Game.SigDef.AttributeChange_int(OnDressWing);
    }

    /// <summary>
    /// Maps an overall level to a ring slot from 1 to 12. For example, level 13 gives 1 and level
    /// 24 gives 0, which becomes 12. A level whose config has exp -1 (the last level) always maps
    /// to 12, so a top level of 30 shows slot 12 rather than 6.
    /// </summary>
    int GetDisLevel(int nowLevel)
    {
        int disLevel = nowLevel % m_ringLevelMax;
        Cfgwing wing = Cfgwing.Get(nowLevel);
        if (disLevel == 0 || (wing != null && wing.exp == -1))
        {
            disLevel = m_ringLevelMax;
        }
        return disLevel;
    }

    /// <summary>
    /// The texture arrives asynchronously. If the scene has been destroyed by then, the Unity null
    /// check on this fails and the texture is unloaded at once. Otherwise it is shown and
    /// registered through AddDynaUsedTextures.
    /// </summary>
    void LoadTexture()
    {
        TextureLoader.AsyncLoadTexture("Textures/UI/BG_Wings", retObject => {
            Texture2D tex = retObject as Texture2D;
            if (this)
            {
                UITexture mask = NGUITools.FindChildComponent<UITexture>(rootTransform, "Anchor/Offset/Background/Frame/Textbak");
                if (mask != null && tex != null)
                {
                    mask.mainTexture = tex;
                }
                AddDynaUsedTextures(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        }, 0);
    }

    /// <summary>
    /// Each click makes a new panel under m_skillPanelPoint. Clicking its Mask destroys the Mask's
    /// parent, which closes that panel.
    /// </summary>
    void OnClick_SeeMoreSkill(GameObject go)
    {
        var prefab = ResManager.Instance.SyncLoadUIAsset<Object>(moreSkillPanelPath, null);
        if (prefab)
        {
            Transform seeSkillPanel = (Instantiate(prefab) as GameObject).transform;
            seeSkillPanel.parent = m_skillPanelPoint;
            seeSkillPanel.localPosition = m_moreSkillPanelPos;
            seeSkillPanel.localScale = Vector3.one;

            UIEventListener.Get(NGUITools.FindChild(seeSkillPanel, "Mask").gameObject).onClick = delegate(GameObject btn)
            {
                Transform trans = btn.transform.parent;
                trans.parent = null;
                Destroy(trans.gameObject);
            };
            InitMoreSkillList(NGUITools.FindChild(seeSkillPanel, "Panel"));
        }
    }
    /// <summary>
    /// Gathers every positive skill id from all wing configs in order, dropping repeats. It then
    /// lays one row per id downward from m_moreSkillInitPos; for example, row 2 sits at (-141,
    /// -105, 0).
    /// </summary>
    void InitMoreSkillList(Transform parent)
    {
        int skillId = 0;
        List<int> list = new List<int>();
        var wings = Cfgwing.GetAll();
        foreach (var w in wings)
        {
            for (int i = 0; w != null && i < w.wing_skillID.Length; ++i)
            {
                skillId = w.wing_skillID[i];
                if (skillId > 0 && !list.Contains(skillId))
                {
                    list.Add(skillId);
                }
            }
        }
        for (int i = 0; i < list.Count; ++i)
        {
            skillId = list[i];
            GameObject go = null;
            var prefab = ResManager.Instance.SyncLoadUIAsset<Object>(skillPath, null);
            if (prefab)
            {
                go = Instantiate(prefab) as GameObject;
                Transform trans = go.transform;
                trans.parent = parent;
                trans.localPosition = m_moreSkillInitPos - m_skillDisPos * i;
                trans.localScale = Vector3.one;
                NGUITools.FindChildComponent<UILabel>(trans, "Desc").width = skillShowWidth;
                InitSkillItem(go, skillId);
            }
        }
    }

    /// <summary>
    /// Builds the item selection panel at a fixed offset under m_right. Bg and Button both close it
    /// through OnClick_CloseSelectPanel. The same handler is attached to the chosen-item icon in
    /// SetSelectedItemToShow, so clicking it reopens the panel.
    /// </summary>
    void OnClick_AddItem(GameObject go)
    {
        var prefab = ResManager.Instance.SyncLoadUIAsset<Object>(itemSelectPanelPath, null);
        if (prefab)
        {
            Transform itemsPanel = (Instantiate(prefab) as GameObject).transform;
            itemsPanel.parent = m_right;
            itemsPanel.localPosition = new Vector3(277, -228, 0);
            itemsPanel.localScale = Vector3.one;

            UIEventListener.Get(NGUITools.FindChild(itemsPanel, "Bg").gameObject).onClick = OnClick_CloseSelectPanel;
            UIEventListener.Get(NGUITools.FindChild(itemsPanel, "Button").gameObject).onClick = OnClick_CloseSelectPanel;

            InitItemList(NGUITools.FindChild(itemsPanel, "Panel").gameObject);
        }
    }

    /// <summary>
    /// m_selectItemGo is cleared first because its object is about to be destroyed and
    /// OnSelectState would otherwise touch it. The panel destroyed is the parent of the clicked Bg
    /// or Button.
    /// </summary>
    void OnClick_CloseSelectPanel(GameObject go)
    {
        m_selectItemGo = null;
        Destroy(go.transform.parent.gameObject);
        SetSelectedItemToShow();
    }

    /// <summary>
    /// Rebuilds the single chosen-item icon under m_addItemPoint. Each child is detached before
    /// Destroy because Unity destroys at the end of the frame, and detaching removes the child from
    /// the hierarchy immediately.
    /// </summary>
    void SetSelectedItemToShow()
    {
        if (m_addItemPoint.childCount > 0)
        {
            for(int i = m_addItemPoint.childCount - 1; i >= 0; --i) {
                var t = m_addItemPoint.GetChild(i);
                t.parent = null;
                Destroy(t.gameObject);
            }
        }

        uint bagCount = (uint)BackpackInfoManager.Instance.GetItemCountInBag(m_selectItemId);
        GameObject temp = ItemSet.SetItem(m_addItemPoint.gameObject, m_selectItemId, bagCount);
        if (temp != null)
        {
            // The collider lets the icon receive the click that reopens the picker.
            temp.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
            UnityUtils.RequireComponent<UIDragScrollView>(temp);
            temp.transform.localPosition = Vector3.zero;
            temp.name = m_selectItemId.ToString();
            VisualWhenItemZeroOrOne(bagCount, temp.transform);
            UIEventListener.Get(temp).onClick = OnClick_AddItem;
        }
    }

    /// <summary>
    /// Refreshes the count label of every entry in m_itemList from the backpack. The item id is
    /// read from the data stored on each entry's Item child. When an entry matches the chosen item,
    /// the copy shown under ItemSelect/Point is refreshed too.
    /// </summary>
    public void UpdateSelectItemNum()
    {
        if (m_itemList.childCount > 0)
        {
            for (int i = 0; i < m_itemList.childCount; ++i)
            {
                Transform temp = m_itemList.GetChild(i);

                int itemId = (int)UICustomDataHolder.Get(NGUITools.FindChild(temp, "Item").gameObject).data;
                uint bagCount = (uint)BackpackInfoManager.Instance.GetItemCountInBag(itemId);
                
                VisualWhenItemZeroOrOne(bagCount, temp);
                NGUITools.FindChildComponent<UILabel>(temp, "Item/Num").text = bagCount.ToString();

                if (itemId == m_selectItemId)
                {
                    //selet
                    temp = m_itemSelect.Find("Point").GetChild(0);
                    bagCount = (uint)BackpackInfoManager.Instance.GetItemCountInBag(itemId);
                    VisualWhenItemZeroOrOne(bagCount, temp);
                    NGUITools.FindChildComponent<UILabel>(temp, "Item/Num").text = bagCount.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Adds one picker entry for each positive use_itemID of the current level whose id is not
    /// already in existItemIdList. Each entry is named by its id so UpdateUseItemList can parse it
    /// back later. For entries that have a quick-pick button, the total value useParam1 × count is
    /// added up to decide the Prompt hint.
    /// </summary>
    void InitItemList(GameObject parent, List<int> existItemIdList = null)
    {
        bool hasSomethingAdd = false;
        int nowLevel = WingPanelLogic.Instance.nowLevel;
        int wealthyNeedToCover = 0;
        Cfgwing wing = Cfgwing.Get(nowLevel);

        if (wing != null && wing.use_itemID != null)
        {
            int itemId = 0;
            for (int i = 0; i < wing.use_itemID.Length; ++i)
            {
                itemId = wing.use_itemID[i];
                if (itemId > 0)
                {
                    if (existItemIdList == null || !existItemIdList.Contains(itemId))
                    {
                        hasSomethingAdd = true;

                        GameObject itemBg = ItemSet.SetItemBg(parent, -1);
                        itemBg.name = itemId.ToString();
                        uint bagCount = (uint)BackpackInfoManager.Instance.GetItemCountInBag(itemId);

                        // Only the first three use items get a quick-pick label, and only those
                        // count toward wealthyNeedToCover.
                        if(i < m_batchOp.Length && m_batchOp[i] != null) {
                            var item = Cfgitem.Get(itemId);
                            m_batchOp[i].Find("Label").GetComponent<UILabel>().text = item.name;
                            wealthyNeedToCover += item.useParam1 * (int)bagCount;
                        }
                        GameObject tempItem = ItemSet.SetItem(itemBg, itemId, bagCount);
                        if (tempItem != null)
                        {
                            tempItem.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                            UnityUtils.RequireComponent<UIDragScrollView>(tempItem);
                            tempItem.name = "Item";
                            UICustomDataHolder.Get(tempItem).data = itemId;
                            if (m_selectItemId == itemId)
                            {
                                OnSelectState(tempItem);
                            }
                            VisualWhenItemZeroOrOne(bagCount, tempItem.transform);
                            // The captured itemId is shared by every delegate made in this loop,
                            // so the handler reloads the id from the pressed object's data before
                            // using it. Press-down selects the item, shows its tip and hides the
                            // prompt. Release clears m_isPressToUse.
                            UIEventListener.Get(tempItem).onPress = delegate(GameObject _go, bool isPress)
                            {
                                if (isPress)
                                {
                                    if (_go != null)
                                    {
                                        itemId = (int)UICustomDataHolder.Get(_go).data;
                                        SelectItemToAddExp(itemId);
                                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(itemId, _go.transform.Find("Icon").gameObject, false);
                                        OnSelectState(_go);
                                        m_itemSelect.Find("Prompt").gameObject.SetActive(false);
                                    }
                                }
                                else
                                {
                                    m_isPressToUse = false;
                                }
                            };
                            
                            int curClosetScore = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetScore);
                            wing = Cfgwing.Get(WingPanelLogic.Instance.nowLevel);
                            // Prompt shows when the level is not the last one and the items
                            // counted so far cover the remaining experience. For example, with exp
                            // 1000 and score 400, 600 more is needed: twelve items worth 50 each
                            // (600) show the prompt, while eleven (550) hide it. The check is
                            // repeated after each entry, so the last added entry decides the
                            // result.
                            m_itemSelect.Find("Prompt").gameObject.SetActive(!(wing.exp == -1 || wealthyNeedToCover < wing.exp - curClosetScore));
                        
                        }
                    }
                }
            }
        }

        // Layout is redone over all children, kept ones included, but only when something new was
        // added.
        if (hasSomethingAdd)
        {
            ReSortItems(parent);
        }
    }

    /// <summary>
    /// Places the children on a grid four columns wide, with cells 135 units apart across and 85
    /// units apart per row. For example, child 5 goes to (135, 85, 0).
    /// </summary>
    void ReSortItems(GameObject parent)
    {
        if (parent != null)
        {
            Transform trans = parent.transform;
            int childCount = trans.childCount;
            int horizontalCellNum = 4;
            for (int i = 0; i < childCount; ++i)
            {
                trans.GetChild(i).localPosition = new Vector3(135 * (i % horizontalCellNum), 85 * (i / horizontalCellNum), 0f);
            }
        }
    }

    /// <summary>
    /// The clearing loop has no increment on purpose. Detaching GetChild(0) lowers childCount right
    /// away, so the loop ends once Point is empty. An id of 0 is ignored and leaves the current
    /// choice as it is.
    /// </summary>
    void SelectItemToAddExp(int itemId)
    {
        if (itemId != 0)
        {
            m_selectItemId = itemId;
            Transform point = m_itemSelect.Find("Point");
            for (int i = 0; i < point.childCount; )
            {
                Transform temp = point.GetChild(0);
                temp.parent = null;
                Destroy(temp.gameObject);
            }

            GameObject bg = ItemSet.SetItemBg(point.gameObject, -1);
            bg.name = itemId.ToString();

            uint bagCount = (uint)BackpackInfoManager.Instance.GetItemCountInBag(itemId);
            GameObject temp1 = ItemSet.SetItem(bg, itemId, bagCount);
            if (temp1 != null){
                temp1.AddComponent<BoxCollider>().size = new Vector3(80, 80, 0);
                UnityUtils.RequireComponent<UIDragScrollView>(temp1);
                temp1.name = "Item";
                VisualWhenItemZeroOrOne(bagCount, temp1.transform);
            }
        }
    }

    /// <summary>
    /// Forces the count label to show for counts of 0 and 1 and writes the count into it. Other
    /// counts are left as ItemSet.SetItem set them. The label is searched at Item/Num first and
    /// then at Num, because callers pass either an entry background or the item itself.
    /// </summary>
    void VisualWhenItemZeroOrOne(uint count, Transform temp)
    {
        if (temp != null)
        {
            if (count == 0 || count == 1)
            {
                UILabel lab = null;
                lab = NGUITools.FindChildComponent<UILabel>(temp.transform, "Item/Num");
                if (lab == null)
                {
                    lab = NGUITools.FindChildComponent<UILabel>(temp.transform, "Num");
                }
                lab.enabled = true;
                lab.text = count.ToString();
            }
        }
    }

    /// <summary>
    /// Moves the SelectBg highlight from the previously highlighted item's parent to the new item's
    /// parent. Selecting the item that is already highlighted changes nothing.
    /// </summary>
    void OnSelectState(GameObject item)
    {
        if (item != null && item != m_selectItemGo)
        {
            if (m_selectItemGo != null)
            {
                var sprSelect = NGUITools.FindChild(m_selectItemGo.transform.parent, "SelectBg").gameObject;
                if (sprSelect != null)
                {
                    sprSelect.gameObject.SetActive(false);
                }
            }
            var selectBg = NGUITools.FindChild(item.transform.parent, "SelectBg").gameObject;
            if (selectBg != null)
            {
                selectBg.gameObject.SetActive(true);
            }
            m_selectItemGo = item;
        }
    }

    /// <summary>
    /// Toggles auto mode, and AddExp(1) runs on every toggle, including the one that turns auto
    /// off. If that attempt fails, auto is forced off and the item jump panel opens for the chosen
    /// item. The interval comes from GoodsValue "wing_interval", with 0.33 seconds as the fallback.
    /// </summary>
    void OnClick_AutoAddExp(GameObject go)
    {
        m_isAuto = !m_isAuto;
        if(!AddExp(1)) {
            m_isAuto = false;
            ItemJumpPanel.ItemJump(m_selectItemId, Common.UIPanelName.WingPanel);
        }
        m_updateTime = 0;
        m_autoInterval = GoodsValue.GetFloat("wing_interval", 0.33f);
        m_autoBtn.Find("Begin").gameObject.SetActive(!m_isAuto);
        m_autoBtn.Find("Stop").gameObject.SetActive(m_isAuto);
    }

    /// <summary>
    /// A single manual attempt. Any failure reported by AddExp opens the jump panel for the chosen
    /// item.
    /// </summary>
    void OnClick_AddExp(GameObject go)
    {
        if(!AddExp(1)){
            ItemJumpPanel.ItemJump(m_selectItemId, Common.UIPanelName.WingPanel);
        }

    }
    /// <summary>
    /// Returns true only when a U2GS_WingRise request is actually sent. The checks run in this
    /// order: top level reached, current level config exists, an item is chosen, the item config
    /// exists and the player's level is high enough, then money, then the item. Every failure
    /// before the money check shows a message and returns false. The level change itself is applied
    /// elsewhere when the server responds.
    /// </summary>
    bool AddExp(int itemCount)
    {
        bool ret = false;
        if (m_isMax)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.common_reach_top_level), null, null, 0, MsgPriority.Low, true, true);
        }
        else
        {
            Cfgwing wing = Cfgwing.Get(WingPanelLogic.Instance.nowLevel);
            if (wing != null)
            {
                if (m_selectItemId == 0)
                {
                    ButtonInformation buttonInfo = new ButtonInformation();
                    buttonInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();

                    string str = Locale.TextManager.GetText_S(Locale.TextDef.selectItem);

                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, str, buttonInfo, null, 0, MsgPriority.Low, true, true);
                }
                else
                {
                    Cfgitem item = Cfgitem.GetFromDict(m_selectItemId);
                    if (item != null)
                    {
                        if (item.level > LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level))
                        {
                            ButtonInformation buttonInfo = new ButtonInformation();
                            buttonInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                            string str = Locale.TextManager.GetText_S(Locale.TextDef.levelNotEnoughToUseItem);
                            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, str, buttonInfo, null, 0, MsgPriority.Low, true, true);
                            return ret;
                        }
                    }
                    else
                    {
                        ButtonInformation buttonInfo = new ButtonInformation();
                        buttonInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                        string str = Locale.TextManager.GetText_S(Locale.TextDef.itemUnValid);
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, str, buttonInfo, null, 0, MsgPriority.Low, true, true);
                        return ret;
                    }

                    //检查对象
                    if (!CheckItem(wealthType, wing.cast_money)
                        && !CheckItem(m_selectItemId, needItemNum))
                    {
                        U2GS_WingRise msg = new U2GS_WingRise();
                        msg.m_itemID = (uint)m_selectItemId;
                        msg.m_itemNum = (uint)itemCount;
                        msg.m_firstBind = 0;
                        Networker.Instance.SendMessage(msg);
                        ret = true;
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns true when the player owns fewer than needNum. A positive id is counted as an item in
    /// the bag. Zero or a negative id is counted as wealth of type -itemId; for example, -2 with
    /// needNum 500 and 300 owned returns true.
    /// </summary>
    bool CheckItem(int itemId, int needNum)
    {
        uint ownedCount = 0;
        if (itemId > 0)
        {
            ownedCount = (uint)BackpackInfoManager.GetItemNum(0, itemId);
        }
        else
        {
            ownedCount = (uint)BackpackInfoManager.GetItemNum(1, -itemId, true);
            itemId = ItemSet.GetWealthyItemId((WealthType)(-itemId));
        }
        // ownedCount is unsigned and needNum is signed, so the comparison runs as long; a negative
        // needNum is never "short".
        return (ownedCount < needNum);
    }

    /// <summary>
    /// Opens the skill detail panel for the skill id that InitSkillItem stored on the row.
    /// </summary>
    void OnClick_SkillTip(GameObject go)
    {
        SkillDetailPanel.Open((int)UICustomDataHolder.Get(go).data,
            Locale.TextManager.GetText_S(Locale.TextDef.common_owned), go, 0);
    }

    /// <summary>
    /// Refuses to wear a model whose required wing level ([2]) is above the closet level. Otherwise
    /// it sends the level being shown, or 0 when the shown level is already worn. For example, with
    /// level 2 worn, showing 2 sends 0 and showing 3 sends 3. ResetModelList treats 0 as nothing
    /// worn.
    /// </summary>
    private void OnClick_Dress(GameObject go)
    {
        if (LPersistentData.props != null)
        {
            if(m_showModels[m_curShowLevel - 1][2] > LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetLevel)) {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.wingfail), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            
            U2GS_ChangeWingLevel msg = new U2GS_ChangeWingLevel();
            msg.m_level = (uint)((m_curDressLevel == m_curShowLevel) ? 0 : m_curShowLevel);
            Networker.Instance.SendMessage(msg);
        }
    }

    void ComfirmOneTouchUp()
    {
        U2GS_WingRiseOneTouch msg = new U2GS_WingRiseOneTouch();
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// The button name "0" to "2" is used as a child index into m_itemList. That relies on the list
    /// children being in use_itemID order, as InitItemList creates them.
    /// </summary>
    void OnClick_SelectItem(GameObject go)
    {
        int i = int.Parse(go.name);
        var itemGo = m_itemList.GetChild(i).Find("Item").gameObject;

        int ItemId = (int)UICustomDataHolder.Get(itemGo).data;
        SelectItemToAddExp(ItemId);
        OnSelectState(itemGo);
        m_itemList.parent.gameObject.SetActive(false);
        m_itemSelect.Find("Prompt").gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the one-touch panel for the item at the button's index, but only when both
    /// CheckItemAndJump calls return false, for money first and then one item.
    /// </summary>
    void OnClick_Batch(GameObject go)
    {
        var wing = Cfgwing.Get(WingPanelLogic.Instance.nowLevel);
        if(wing != null) {
            int index = 0;
            if(int.TryParse(go.name, out index)) {
                if(m_itemList != null && m_itemList.childCount > index) {
                    int itemId = (int)UICustomDataHolder.Get(NGUITools.FindChild(m_itemList.GetChild(index), "Item").gameObject).data;
                    if(!ItemJumpPanel.CheckItemAndJump(-2, wing.cast_money, Common.UIPanelName.WingPanel)
                         && !ItemJumpPanel.CheckItemAndJump(itemId, 1, Common.UIPanelName.WingPanel)) {
                        WingOneTouch.Open(itemId);
                    }
                }
            }
        }
    }
    #region UpdateUI

    /// <summary>
    /// The order of calls matters. WingPos must set the model position before any model loads.
    /// UpdateModelList must fill m_showModels before UpdateLevel and UpdateHideState index it with
    /// m_curShowLevel - 1.
    /// </summary>
    public void InitData()
    {
        if (!hasLoaded)
        {
            return;
        }

        WingPos();
        m_wingLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetLevel);
        m_curDressLevel = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.WingLevel);
        if (isFirstOpenPanel)
        {
            // Only on the first open does the preview start at the worn level, or at 1 when
            // nothing is worn. After that, the player's choice is kept across refreshes.
            m_curShowLevel = m_curDressLevel == 0 ? 1 : m_curDressLevel;
        }
        
        InitAll(m_wingLevel);
        UpdateModelList();
        UpdateLevel(m_wingLevel, true);
        UpdateHideState();
    }

    void WingPos()
    {
        m_wingModelPos = Common.CommonHelper.UIHelps.GetPositionFromUICameraTo3DCamera(m_wingModelPoint.position); 
    }
    #region InitUI

    /// <summary>
    /// Fully redraws the ring, the level icons and the experience display for the given level.
    /// </summary>
    void InitAll(int level)
    {
        InitFillWingRing(level);
        int nowExp = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetScore);
        UpdateLevelDetail(GetDisLevel(level), level);
        UpdateExp(nowExp, level);
    }

    /// <summary>
    /// Slots before the current one become full with white icons. The current slot gets the pulsing
    /// effect, and its fills are left for UpdeteRingExp and WingMaxDisplay to set. Later slots are
    /// emptied. For example, level 15 is slot 3: slots 1 and 2 are full and slots 4 to 12 are
    /// empty. A slot missing any of its three sprites is skipped.
    /// </summary>
    void InitFillWingRing(int nowLevel)
    {
        int disLevel = GetDisLevel(nowLevel);
        for (int i = 1; i <= m_ringLevelMax; ++i)
        {
            UISprite icon = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(slotStr, i, iconPath));
            UISprite fillLevelSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(slotStr, i, slotPath));
            var connectSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(connctingStr, i, expPath));
            if (fillLevelSprite != null && connectSprite != null && icon != null)
            {
                if (i < disLevel)
                {
                    icon.color = Color.white;
                    fillLevelSprite.fillAmount = 1;
                    connectSprite.fillAmount = 1;
                }
                else if (disLevel == i)
                {
                    PlayLevelVFX(icon.transform);
                }
                else
                {
                    fillLevelSprite.fillAmount = 0;
                    connectSprite.fillAmount = 0;
                }
            }
        }

        // These two cached sprites are the ones that UpdeteRingExp, UpdateConnecting and
        // WingMaxDisplay write to later.
        m_fillLevelSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(slotStr, disLevel, slotPath));
        m_connectingSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(connctingStr, disLevel, expPath));
    }

    /// <summary>
    /// With isInit true, the ring has already been drawn by InitAll. Otherwise, reaching slot 1 of
    /// a new stage, when not at the top, redraws the ring from scratch, and any other change only
    /// refreshes the ring and the level details.
    /// </summary>
    public void UpdateLevel(int nowLevel, bool isInit = false)
    {
        int disLevel = GetDisLevel(nowLevel);
        Cfgwing wing = Cfgwing.Get(nowLevel);
        if (!isInit && IsNewStage(disLevel) && !IsWingMax(wing))
        {
            InitAll(nowLevel);
        }
        else if(!isInit)
        {
            if(m_preLevel > disLevel) {
                m_preLevel = 1;
            }
            InitFillWingRing(nowLevel);
            UpdateLevelDetail(disLevel, nowLevel);
        }
        
        UpdateStageDesc(wing);
        UpdateGetSkillList(wing);
        UpdateGetPropList(wing);
        UpdateMoney(nowLevel);

        // This must run before the model update, because moving to a new stage can change
        // m_curShowLevel.
        CheckEquipWing(nowLevel);

        UpdateWingModel(m_showModels[m_curShowLevel - 1][2]);

        UpdateUseItemList(wing);
        // The top-level display runs after UpdateLevelDetail and UpdateMoney, so "MAX" and "-/-"
        // overwrite the text those methods wrote.
        if (IsWingMax(wing))
        {
            WingMaxDisplay(isInit);
        }
        UpdateWingPower(nowLevel);
        m_preLevel = disLevel;
    }

    private int preStage;
    /// <summary>
    /// CheckEquipWing clears this flag, so InitData sets m_curShowLevel only on the first refresh.
    /// </summary>
    bool isFirstOpenPanel = true;
    /// <summary>
    /// The stage is (level - 1) / 12 + 1, so level 12 is stage 1 and level 13 is stage 2. The first
    /// call only records the stage. Later, when the stage changes and the worn level is below the
    /// new stage, the preview moves to the new stage. If a wing is being worn, a request to wear
    /// the new stage is sent and its toggle is selected. The effect plays in both cases.
    /// </summary>
    void CheckEquipWing(int wingLv)
    {
        if (isFirstOpenPanel)
        {
            preStage = (wingLv - 1) / m_ringLevelMax + 1;
            isFirstOpenPanel = false;
            return;
        }
        int stage = (wingLv - 1) / m_ringLevelMax + 1;

        if (preStage != stage && m_curDressLevel < stage)
        {
            preStage = stage;
            m_curShowLevel = stage;
            if (m_curDressLevel != 0)
            {
                U2GS_ChangeWingLevel msg = new U2GS_ChangeWingLevel();
                msg.m_level = (uint)stage;
                Networker.Instance.SendMessage(msg);
                m_showList.GetChild(m_curShowLevel - 1).GetComponent<UIToggle>().SetValue(true);
            }

            // 飞翔的特效
            VFXManager.Instance.LoadVFX<VFXffect> ("VFX/ui/vfx_25_102", false, (vfx_halo, arrObj) => {
                // The effect may arrive after the scene is destroyed, and it is unloaded in that
                // case.
                if (vfx_halo == null) { return; }
                if (this == null) {
                    VFXManager.Instance.Unload (vfx_halo);
                    return;
                }
                vfx_halo.transform.SetLayerRecursively (LayerUtils.UITop, true);
				vfx_halo.transform.position = new Vector3(-0.36f, -0.02f, 0);
                vfx_halo.SetScaleSize (0.4f);
                vfx_halo.Play (true, true, true);
            });
            // 飞翔的特效
        }
    }

    /// <summary>
    /// The effect is attached to the fill sprite of slot m_preLevel. That transform is passed
    /// through LoadVFX and comes back as arrObj[0]. If it or the scene is gone when loading ends,
    /// the effect is unloaded instead.
    /// </summary>
    public void PlayVFX()
    {
        m_iconVFX = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(slotStr, m_preLevel, slotPath)).transform;
        // 飞翔的特效
        VFXManager.Instance.LoadVFX<VFXffect>("VFX/ui/vfx_25_55", false, (vfx_halo, arrObj) =>
        {
            if (vfx_halo == null)
            {
                return;
            }
            if (arrObj[0] == null || this == null)
            {
                VFXManager.Instance.Unload(vfx_halo);
                return;
            }
            vfx_halo.transform.SetLayerRecursively(LayerUtils.UITop, true);
            vfx_halo.transform.parent = arrObj[0] as Transform;
            vfx_halo.transform.localPosition = Vector3.zero;
            vfx_halo.SetScaleSize(20f);
            vfx_halo.Play(true, true, true);
        }, m_iconVFX);
        // 飞翔的特效
    }

    /// <summary>
    /// Creates the container lazily, and only when the model point exists.
    /// </summary>
    public void PlayStageVFX()
    {
        if ( m_wingModelPoint != null && m_vfxCont == null )
        {
            m_vfxCont = new PelroTo.VFX.BindVFXContainer();
        }
    }

    /// <summary>
    /// Unloads the previous slot effect first, so only one pulses at a time. When the load
    /// finishes, the returned instance is unloaded, and a new one is played by path at the slot's
    /// position, scaled by 16 times the slot's world scale. Its id is kept for OnPreDestroy.
    /// </summary>
    private void PlayLevelVFX(Transform trans)
    {
        if (trans != null)
        {
            if (m_curVfxID != 0){
                PelroTo.VFXManager.Instance.Unload(m_curVfxID);
            }
            PelroTo.VFXManager.Instance.LoadVFX<VFXffect>("ui/vfx_25_68", true, (vfx, arr)=>{
                if (vfx != null) {
                    PelroTo.VFXManager.Instance.Unload(vfx);
                }
                if (this != null){
                    m_curVfxID = PelroTo.VFXManager.Instance.PlayAt("ui/vfx_25_68", trans.position, PelroTo.LayerUtils.UITop,
                     null, 1, trans.lossyScale.x * 16f, false, true);
                }
            });
        }
    }

    /// <summary>
    /// The list is emptied even when the VFX manager no longer exists.
    /// </summary>
    private void ClearLevelVFX()
    {
        if (VFXManager.Instance != null)
        {
            for (int i = 0; i < m_levelEffectIds.Count; ++i)
            {
                VFXManager.Instance.Unload(m_levelEffectIds[i]);
            }
        }
        m_levelEffectIds.Clear();
    }

    private void ReSetPress()
    {
        m_isPressToUse = false;
    }

    void UpdateWingPower(int nowLevel)
    {
        // The fight value text comes from WingPanelLogic for the given overall level.
        m_powerLabel.text = WingPanelLogic.Instance.GetWingFightValue(nowLevel).ToString();
    }

    /// <summary>
    /// A config exp of -1 marks the last wing level.
    /// </summary>
    bool IsWingMax(Cfgwing wing)
    {
        return wing != null && wing.exp == -1;
    }

    /// <summary>
    /// Ring slot 1 is the first level of a stage.
    /// </summary>
    bool IsNewStage(int disLevel)
    {
        return disLevel == 1;
    }

    /// <summary>
    /// Fills the current slot and the bar, shows MAX, and stops further experience updates. On the
    /// first draw, the last connecting sprite is filled directly, because no connecting animation
    /// has run.
    /// </summary>
    void WingMaxDisplay(bool isInit)
    {
        m_isMax = true;
        m_fillLevelSprite.fillAmount = 1;
        m_nowDetailedExpProgress.value = 1;

        m_nowDetailedExp.text = "MAX";
        m_levelUpMoney.text = "-/-";
        NGUITools.FindChildComponent<UISprite>(m_fillLevelSprite.transform.parent, iconPath).color = Color.white;
        if (isInit)
        {
            NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(connctingStr, m_ringLevelMax, expPath)).fillAmount = 1;
        }
    }

    /// <summary>
    /// Goes backward because entries are destroyed during the loop. Entries whose name is not a
    /// number, or that the current level no longer uses, are removed. Entries still in use are
    /// kept, and InitItemList adds only the missing ones. For example, a change from {A, B} to {B,
    /// C} removes A, keeps B and adds C. Removing the chosen entry resets the press state, but
    /// m_selectItemId keeps its value.
    /// </summary>
    void UpdateUseItemList(Cfgwing wing)
    {
        if (m_itemList != null && wing != null)
        {
            List<int> existItemIdList = new List<int>();
            for (int i = m_itemList.childCount - 1; i >= 0; --i)
            {
                Transform itemTrans = m_itemList.GetChild(i);
                int itemId = 0;
                if (!int.TryParse(itemTrans.name, out itemId) || !wing.ContainUseItem(itemId))
                {
                    if (m_selectItemId == itemId)
                    {
                        ReSetPress();
                    }
                    itemTrans.parent = null;
                    Destroy(itemTrans.gameObject);
                }
                else
                {
                    existItemIdList.Add((int)itemId);
                }
            }

            InitItemList(m_itemList.gameObject, existItemIdList);
        }
    }

    /// <summary>
    /// Takes a wing level, not a show index. Returns early, without refreshing the hide state, when
    /// the race's model id for that level matches the loaded one. Otherwise the current model is
    /// unloaded and the new one loads asynchronously. A missing asset leaves the view empty.
    /// </summary>
    void UpdateWingModel(int wingLevel)
    {
        Cfgwing wing = Cfgwing.Get(wingLevel);
        PelnoTra.LocalPlayer lPlayer = WorldState.activeScene.GetLocalPlayer();
        if (wing != null)
        {
            int race = (int)lPlayer.GetProp_Race();
            if (m_wingModelIndex != 0 && m_wingModelIndex == wing.GetWingModelIDByRace(race))
            {
                return;
            }

            m_wingModelIndex = wing.GetWingModelIDByRace(race);

            if(m_wingModel != null) {
                m_wingModel.parent = null;
                PelroTo.GameAssetsLoader.Unload(ref m_wingModel);
            }

            var path = PelnoTra.RoleLoader.EntityInfo.GetWingResourcePath(m_wingModelIndex, (int)lPlayer.GetProp_Race());

            if(ResourcesUtils.ExistAsset(path, AssetsUtils.m_extPrefab)) {
                ResManager.Instance.LoadAssetsFromPool(path, GameObjectPool.rolePool, (Transform trans, string retPath, object[] arr)=>{
                    if(trans == null) {
                        PelroTo.GameAssetsLoader.Unload(trans);
                        return;
                    }
                    // Drops the result if the scene has been destroyed or a later call has picked
                    // a different model id in the meantime.
                    if(this == null || m_wingModelIndex != wing.GetWingModelIDByRace(race)) {
                        PelroTo.GameAssetsLoader.Unload(trans);
                        return;
                    }
                    // Unloads again in case another load has stored a model since this request
                    // started.
                    if(m_wingModel != null) {
                        m_wingModel.parent = null;
                        PelroTo.GameAssetsLoader.Unload(ref m_wingModel);
                    }
                    m_wingModel = trans;
                    trans.parent = m_wingModelPoint.parent;
                    float scale = wing.GetWingModelScaleByRace(race);
                    trans.localScale = Vector3.one * scale;
                    trans.position = m_wingModelPos;
                    trans.localEulerAngles = m_wingModelAngles;

                    NGUITools.SetLayer(trans.gameObject, PelroTo.LayerUtils.UIRole);

                    var ani = trans.GetComponent<Animation>();
                    //播放动画
                    if (ani != null && ani.GetClip(m_wingModelAniName) != null)
                    {
                        ani.Play(m_wingModelAniName);
                        ani.wrapMode = WrapMode.Loop;
                    }

                }, 0);
            }
        }
        UpdateHideState();
    }

    /// <summary>
    /// Shows score against the level's exp and sets the current and next slot icons. The next icon
    /// wraps round, so slot 12 shows slot 1 next.
    /// </summary>
    void UpdateLevelDetail(int disLevel, int nowLevel)
    {
        Cfgwing wing = Cfgwing.Get(nowLevel);
        if (wing != null)
        {
            int nowExp = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetScore);
            UpdateNowExp(nowExp, wing.exp);

            m_levelNowIcon.spriteName = string.Format(startSignPath, disLevel);
            int disLevelNext = disLevel + 1;
            m_levelNextIcon.spriteName = string.Format(startSignPath, (disLevelNext > m_ringLevelMax ? disLevelNext - m_ringLevelMax : disLevelNext));
        }
    }

    void UpdateStageDesc(Cfgwing wing)
    {
        if (wing != null)
        {
            // The stage text is formatted with the config's shownumber.
            NGUITools.FindChildComponent<UILabel>(rootTransform, "Anchor/Offset/Left/WingLevel").text = string.Format(TextManager.GetText_S(TextDef.stage), wing.shownumber);
        }
    }

    /// <summary>
    /// Reuses the existing skill rows. When the config lists more skills than there are rows, the
    /// existing rows are refilled and new rows are created 100 units apart. For example, with 2
    /// rows and 3 skills, rows 0 and 1 are reused and a new row is placed at (0, -200, 0).
    /// Otherwise the first skillCount rows are refilled and the rest are hidden. A non-positive id
    /// gets no new row, but the next row is still placed by its index.
    /// </summary>
    void UpdateGetSkillList(Cfgwing wing)
    {
        if (wing != null && wing.wing_skillID != null)
        {
            int skillCount = wing.wing_skillID.Length;
            int skillChildCount = m_skillList.childCount;
            int skillId = 0;
            if (skillCount > skillChildCount)
            {
                for (int i = 0; i < skillCount; ++i)
                {
                    skillId = wing.wing_skillID[i];
                    if (skillId > 0)
                    {
                        if (i < skillChildCount)
                        {
                            var child = m_skillList.GetChild(i);
                            child.gameObject.SetActive(true);
                            InitSkillItem(child.gameObject, skillId);
                        }
                        else
                        {
                            //初始化SkillItem
                            GameObject go = null;
                            var prefab = ResManager.Instance.SyncLoadUIAsset<Object>(skillPath, null);
                            if (prefab)
                            {
                                go = Instantiate(prefab) as GameObject;
                                Transform trans = go.transform;
                                trans.parent = m_skillList;
                                trans.localPosition = m_skillInitPos - m_skillDisPos * i;
                                trans.localScale = Vector3.one;
                                InitSkillItem(go, skillId);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < skillChildCount; ++i)
                {
                    if (i < skillCount)
                    {
                        var child = m_skillList.GetChild(i);
                        child.gameObject.SetActive(true);
                        skillId = wing.wing_skillID[i];
                        if (skillId > 0)
                        {
                            InitSkillItem(child.gameObject, skillId);
                        }
                    }
                    else
                    {
                        m_skillList.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The skill id is stored on the row for OnClick_SkillTip. Text and icon are filled only when
    /// SkillManager knows the skill.
    /// </summary>
    void InitSkillItem(GameObject go, int skillId)
    {
        if (go != null)
        {
            UICustomDataHolder.Get(go).data = skillId;

            Transform temp = go.transform;

            SkillProtoClient skill = Singleton<SkillManager>.Instance.GetSkillProto((uint)skillId);
            if (skill != null)
            {
                NGUITools.FindChildComponent<UILabel>(temp, "Name").text = skill.m_baseData.SkillName;
                NGUITools.FindChildComponent<UILabel>(temp, "Desc").text = skill.m_baseData.SkillInfo;
                UIResourPath.SetAllIcon(ResourceType.Skill, NGUITools.FindChildComponent<UISprite>(temp, "Icon/Skill_Icon"), skill.m_baseData.SkillIcon.ToString());
            }
        }
    }

    /// <summary>
    /// Each Property entry is read as {propId, value, calcType}, and the same index in the next
    /// level's config gives the preview value. Rows are found by their index name, created when
    /// missing, and any rows past the config's length are hidden. nextProps stays null at the last
    /// level.
    /// </summary>
    void UpdateGetPropList(Cfgwing wing)
    {
        if (wing != null && wing.Property != null)
        {
            bool hasNext = false;
            Cfgwing nextWing = Cfgwing.Get(wing.level + 1);
            if (nextWing != null)
            {
                hasNext = true;
            }

            //初始化属性列表
            int propLength = wing.Property.Length;
            int propListChildCount = m_propList.childCount;
            int[] props = null;
            int[] nextProps = null;
            for (int i = 0; i < propLength; ++i)
            {
                GameObject go = null;
                if (i < propListChildCount)
                {
                    go = m_propList.FindChild(i.ToString()).gameObject;
                    go.SetActive(true);
                }
                else
                {
                    var prefab = ResManager.Instance.SyncLoadUIAsset<Object>(propPath, null);
                    if (prefab)
                    {
                        go = Instantiate(prefab) as GameObject;
                        Transform trans = go.transform;
                        trans.parent = m_propList;
                        trans.localPosition = m_propInitPos - m_propDisPos * i;
                        trans.localScale = Vector3.one;
                    }
                }
                go.name = i.ToString();
                props = wing.Property[i];
                if (hasNext)
                {
                    nextProps = nextWing.Property[i];
                }
                if (props.Length != 0)
                {
                    InitPropItem(go, props, nextProps);
                }
            }
            for (int i = propLength; i < propListChildCount; ++i)
            {
                m_propList.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Needs at least three values. A calcType of 0 shows a flat bonus such as "+30". Any other
    /// type divides by 100 and shows a percentage, so 250 becomes "+2.5%". The Next part is hidden
    /// when the next value is 0, which includes the last level.
    /// </summary>
    void InitPropItem(GameObject go, int[] item, int[] nextItem)
    {
        if (go != null && item != null && item.Length > 2)
        {
            int propId = 0;//属性id
            int value = 0;//属性值
            int calcType = 0;//计算值

            int nextValue = 0;//下一阶值

            propId = item[0];
            value = item[1];
            calcType = item[2];

            if (nextItem != null)
            {
                nextValue = nextItem[1];
            }

            go.transform.parent = m_propList;
            go.transform.localScale = new Vector3(1, 1, 1);
            go.layer = m_propList.gameObject.layer;

            CfgbattlePropInfo prop = CfgbattlePropInfo.Get(propId);
            if (prop != null)
            {
                NGUITools.FindChildComponent<UILabel>(go.transform, "Desc").text = prop.desc;
                UILabel valueLabel = NGUITools.FindChildComponent<UILabel>(go.transform, "Value");
                go.transform.Find("Next").gameObject.SetActive(!nextValue.Equals(0));
                UILabel nextValueLabel = go.transform.Find("Next/Value").GetComponent<UILabel>();

                if (calcType == 0)
                {
                    valueLabel.text = string.Format("+{0}", value);
                    nextValueLabel.text = string.Format("{0}", nextValue);
                }
                else
                {
                    valueLabel.text = string.Format("+{0}%", (float)value / (float)100);
                    nextValueLabel.text = string.Format("{0}%", (float)nextValue / (float)100);
                }
            }
        }
    }

    /// <summary>
    /// Marks the previous slot as full with a white icon and moves the cached fill sprite to
    /// disLevel. It then points m_connectingSprite at the connector to animate: the last one at the
    /// top, or the one for slot disLevel - 1 when disLevel is above 1. At slot 1 the old connector
    /// is kept. Setting the timer to 0.5 starts the OnUpdate animation.
    /// </summary>
    void UpdateConnecting(Cfgwing wing, int disLevel)
    {
        if (m_fillLevelSprite != null)
        {
            m_fillLevelSprite.fillAmount = 1;
            NGUITools.FindChildComponent<UISprite>(m_fillLevelSprite.transform.parent, iconPath).color = Color.white;
        }
        m_fillLevelSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(slotStr, disLevel, slotPath));
        m_connectingSprite.fillAmount = 1;

        if (IsWingMax(wing))
        {
            m_connectingSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(connctingStr, m_ringLevelMax, expPath));
        }
        else if (disLevel > 1)
        {
            m_connectingSprite = NGUITools.FindChildComponent<UISprite>(m_wingRing, string.Format(connctingStr, disLevel - 1, expPath));
        }

        m_fillConnectingTimeMark = m_fillConnectingTime;
    }

    public void UpdateMoney(int level)
    {
        Cfgwing wing = Cfgwing.Get(level);
        if(wing != null) {
            // The cost label is set from wealth type -2 and the level's cast_money.
            UILabelTool.SetMaterial(m_levelUpMoney, -2, wing.cast_money);
        }
    }

    /// <summary>
    /// Does nothing once the top level has been shown.
    /// </summary>
    public void UpdateExp(int nowExp, int winglevel)
    {
        if (m_isMax)
        {
            return;
        }
        Cfgwing wing = Cfgwing.Get(winglevel);
        if (wing != null)
        {
            int levelExp = wing.exp;
            UpdateNowExp(nowExp, levelExp);
            UpdeteRingExp(nowExp, levelExp);
        }
    }

    /// <summary>
    /// Shows the change as "+ 30" or "- 30", then floats the label up and enlarges it over 0.3
    /// seconds. It is cleared when the scale tween finishes.
    /// </summary>
    public void ShowExpChange(int disExp)
    {
        m_expChange.text = string.Format(disExp >= 0 ? "+ {0}" : "- {0}", System.Math.Abs(disExp));

        TweenPosition position = m_expChange.GetComponent<TweenPosition>();
        position.ResetToBeginning();
        position.from = Vector3.zero;
        position.to = m_expChangeToPos;
        position.duration = m_pressUseIntervalConst;
        position.PlayForward();

        TweenScale scale = m_expChange.GetComponent<TweenScale>();
        scale.ResetToBeginning();
        scale.from = Vector3.one;
        scale.to = m_expChangeToScale;
        scale.duration = m_pressUseIntervalConst;
        scale.PlayForward();
        scale.onFinished.Add(new EventDelegate(ShowExpChangeFinish));
    }

    void ShowExpChangeFinish()
    {
        m_expChange.text = string.Empty;
    }

    /// <summary>
    /// The ratio is clamped to 0..1; for example, 450 of 1000 gives 0.45. At the top, exp -1 makes
    /// the ratio negative, so it clamps to 0 until WingMaxDisplay sets it to 1.
    /// </summary>
    void UpdateNowExp(int nowExp, int levelExp)
    {
        m_nowDetailedExp.text = string.Format("{0}/{1}", nowExp, levelExp);
        m_nowDetailedExpProgress.value = Mathf.Clamp(nowExp / (float)levelExp, 0f, 1f);
    }

    void UpdeteRingExp(int nowExp, int levelExp)
    {
        if (m_fillLevelSprite != null)
        {
            m_fillLevelSprite.fillAmount = Mathf.Clamp(nowExp / (float)levelExp, 0f, 1f);
        }
    }
    #endregion InitUI

    /// <summary>
    /// Only a change to FashionFlag on the local character refreshes the wear and hide buttons.
    /// </summary>
    private void OnDressWing(Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if(character != null && character.IsLocal() && type == RolebaseAttribute.FashionFlag)
        {
            UpdateHideState();
        }
    }

    #endregion UpdateUI

    /// <summary>
    /// A button named "Up" lowers m_curShowLevel by one while it is above 1, and "Down" raises it
    /// by one while it is below Count. A list entry named by its index selects that model directly,
    /// as index + 1.
    /// </summary>
    private void OnClick_ChangeShowWing(GameObject go)
    {
        bool isDown = true;
        if(go.name.Equals("Up")){
            isDown = false;
        }else if(go.name.Equals("Down")){
            isDown = true;
        }else{
            int index = 0;
            if(int.TryParse(go.name, out index)) {
                m_curShowLevel = index + 1;
                UpdateWingModel(m_showModels[index][2]);
                m_showList.GetChild(index).GetComponent<UIToggle>().value = true;
            }
            return;
        }

        if(isDown && m_curShowLevel < m_showModels.Count){
            ++m_curShowLevel;
        }else if(m_curShowLevel > 1){
            --m_curShowLevel;
        }
        UpdateWingModel(m_showModels[m_curShowLevel - 1][2]);
        m_showList.GetChild(m_curShowLevel - 1).GetComponent<UIToggle>().value = true;
    }

    /// <summary>
    /// When the shown model needs a wing level above the closet level, the wear button is hidden
    /// and the unlock text is shown with m_curShowLevel - 1. Otherwise the Up child shows when the
    /// shown level is not the one worn, and the Down child shows when it is.
    /// </summary>
    void UpdateHideState()
    {
        if(m_showModels[m_curShowLevel - 1][2] > LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_ClosetLevel))
        {
            m_dressButton.SetActive(false);
            m_openText.gameObject.SetActive(true);
            m_openText.text = string.Format(TextManager.GetText_S(TextDef.wingjihuo), m_curShowLevel - 1);
        }
        else
        {
            m_dressButton.SetActive(true);
            m_openText.gameObject.SetActive(false);
            bool b = m_curDressLevel != m_curShowLevel;
            m_hideButtonUp.SetActive(b);
            m_hideButtonDown.SetActive(!b);
        }
    }

    /// <summary>
    /// While running, the countdown drives the fill as (0.5 - mark) / 0.5; for example, mark 0.2
    /// gives 0.6. When the countdown runs out, the fill snaps to full and returns to the -100 idle
    /// value. In auto mode, one AddExp runs each interval. A failure calls
    /// OnClick_AutoAddExp(null), which turns auto off.
    /// </summary>
    public override void OnUpdate()
    {
        if (m_fillConnectingTimeMark != m_fillConnectingUnAbleTime)
        {
            if (m_fillConnectingTimeMark > 0)
            {
                if (m_connectingSprite != null)
                {
                    m_fillConnectingTimeMark -= Time.deltaTime;
                    m_connectingSprite.fillAmount = Mathf.Clamp((m_fillConnectingTime - m_fillConnectingTimeMark) / m_fillConnectingTime, 0f, 1f);
                }
            }
            else
            {
                m_connectingSprite.fillAmount = 1f;
                m_fillConnectingTimeMark = m_fillConnectingUnAbleTime;
            }
        }

        if (m_isAuto){
            m_updateTime += Time.deltaTime;
            if(m_updateTime >= m_autoInterval){
                m_updateTime = 0;
                if(!AddExp(1)){
                    OnClick_AutoAddExp(null);
                }
            }
        }
    }

    /// <summary>
    /// Counts the interval down only while a press is active and an item is chosen, and resets it
    /// once it has run out.
    /// </summary>
    private void UpdatePressUse()
    {
        if (m_isPressToUse && m_selectItemId != 0)
        {
            if (m_pressUseIntervalMark > 0)
            {
                m_pressUseIntervalMark -= Time.deltaTime;
            }
            else
            {
                m_pressUseIntervalMark = m_pressUseIntervalConst;
            }
        }
    }

    /// <summary>
    /// Rebuilds the model list for the player's race. Existing rows are reused, and extra rows are
    /// cloned from the first one, so the scene must already hold at least one row. Each row is
    /// named by its index for OnClick_ChangeShowWing. A row is locked when its required level is
    /// above the closet level, and marked when its one-based index equals the worn level.
    /// </summary>
    public void UpdateModelList()
    {
        m_showModels = Cfgwing.GetAllModelByRace(LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Race));

        GameObject go = null;
        for (int i = 0; i < m_showModels.Count; ++i)
        {
            if (i < m_showList.childCount)
            {
                go = m_showList.GetChild(i).gameObject;
                go.SetActive(true);
            }
            else
            {
                go = GameObject.Instantiate(m_showList.GetChild(0).gameObject) as GameObject;
                go.transform.parent = m_showList;
            }
            go.transform.Reset();
            go.name = i.ToString();
            var icon = go.transform.Find("Icon").GetComponent<UISprite>();
            UIResourPath.SetAllIcon(ResourceType.Item, icon, m_showModels[i][1].ToString());
            go.transform.Find("Lock").gameObject.SetActive(m_showModels[i][2] > m_wingLevel);
            go.transform.Find("OnDress").gameObject.SetActive((i + 1) == m_curDressLevel);
            UIEventListener.Get(go).onClick = OnClick_ChangeShowWing;
        }

        var grid = m_showList.GetComponent<UIGrid>();
        if(grid != null) {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Closet level read from PriProp_ClosetLevel. It decides the lock marks in the model list.
    /// </summary>
    int m_wingLevel;
    /// <summary>
    /// Worn model as a one-based index into m_showModels. Zero means none is worn.
    /// </summary>
    int m_curDressLevel;
    /// <summary>
    /// Model shown in the preview, as a one-based index into m_showModels.
    /// </summary>
    int m_curShowLevel;

    /// <summary>
    /// Moves the worn mark to the given level. A level outside 1..Count means nothing is worn and
    /// is stored as 0. A prompt picks its text by whether anything is now worn.
    /// </summary>
    public void ResetModelList(int level)
    {
        if (!hasLoaded)
        {
            return;
        }
        if (m_curDressLevel > 0)
        {
            m_showList.GetChild(m_curDressLevel - 1).Find("OnDress").gameObject.SetActive(false);
        }
        if (level > 0 && level <= m_showModels.Count)
        {
            m_curDressLevel = level;
            m_showList.GetChild(m_curDressLevel - 1).Find("OnDress").gameObject.SetActive(true);
        }
        else
        {
            m_curDressLevel = 0;
        }
        //设置tips
        string str = m_curDressLevel == 0 ? TextManager.GetText_S(TextDef.wingHideTip1) : TextManager.GetText_S(TextDef.wingHideTip2);
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, str, null, null, 0, MsgPriority.Low, true, true);
        UpdateHideState();
    }

    #region new autoAddExp
    /// <summary>
    /// The Auto button holds the Begin and Stop children that OnClick_AutoAddExp switches between.
    /// </summary>
    Transform m_autoBtn;
    bool m_isAuto = false;
    /// <summary>
    /// Seconds between automatic AddExp calls, read from GoodsValue when auto mode is toggled.
    /// </summary>
    float m_autoInterval = 0f;
    /// <summary>
    /// Time built up since the last automatic attempt. It is reset when auto mode is toggled and
    /// after each attempt.
    /// </summary>
    float m_updateTime = 0f;
    #endregion
}
