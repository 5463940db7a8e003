/*
 * Shows the results of a lucky-wheel spin. Open stores the cost type, the one-or-five flag and the
 * awarded items in static fields, then opens the scene or reactivates and refills an existing one.
 * Init may first run a special presentation for an item flagged showpanel. It then shows each
 * distinct pet among the awards one click at a time before falling back to the grid of all awards.
 * The again button starts the matching spin on the wheel panel and closes this one, and destroying
 * the scene closes the wheel camera and refreshes the activity panel's lucky value.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using Goods;
using Locale;
using Network;
using Network.Messages;
using OperationActivity;
using UICommon;
using PelroTo;
using UnityEngine;

public class LuckyWheelAwardPanel : UIScene
{
    private GameObject awardPanel;
    private GameObject petPanel;
    private GameObject itemTmp;
    private UIGrid grid;
    private GameObject okBtn;
    private GameObject againBtn;
    private UILabel againBtnValue;
    private UILabel againBtnDesc;
    private UISprite againBtnIcon;

    private EntitySkin m_roleSkinUi;
    private Transform m_petModel;
    private Transform m_petDrag;
    private UILabel m_hightPetLab;
    private GameObject m_petClick;

    /// <summary>
    /// These fields are static so Open can set them before the scene instance exists; Init and the
    /// click handlers read them later. costType is cast to WealthType for the icon, and a value of
    /// 3 selects the costDiamond table while any other value selects costBindDiamond.
    /// </summary>
    private static int costType;
    private static List<DialItem> list;
    private static List<Cfgpet> listPet;
    private static bool isFive;

    public static LuckyWheelAwardPanel Open(int cType, bool five, List<DialItem> awards)
    {
        isFive = five;
        list = awards;
        // Must run after list is set, since SetListPet reads list. listPet is rebuilt from the new
        // awards, so pets not yet viewed from an earlier spin are dropped.
        listPet = null;
        SetListPet();
        costType = cType;
        LuckyWheelAwardPanel luckyWheelAwardPanel = UIManager.Instance.FindUISceneByType<LuckyWheelAwardPanel>();
        if (luckyWheelAwardPanel == null)
        {
            luckyWheelAwardPanel = UIManager.Instance.OpenScene<LuckyWheelAwardPanel>("UI/Panel/LuckyWheelPanel/LuckyWheelAwardPanel");
        }
        else
        {
            // Reactivating an existing panel does not re-run OnUIResLoaded, so the grid is cleared
            // and Init is run again for the new list.
            luckyWheelAwardPanel.gameObject.SetActive(true);
            if (luckyWheelAwardPanel.grid != null)
            {
                Common.CommonHelper.UIHelps.RemoveChildren(luckyWheelAwardPanel.grid.transform, child => child.parent = null);
                luckyWheelAwardPanel.Init();
            }
        }
        return luckyWheelAwardPanel;
    }

    public static void Close()
    {
        LuckyWheelAwardPanel luckyWheelAwardPanel = UIManager.Instance.FindUISceneByType<LuckyWheelAwardPanel>();
        if (luckyWheelAwardPanel != null)
        {
            UIManager.Instance.CloseScene(luckyWheelAwardPanel);
        }
    }

    /// <summary>
    /// Returns at the first award whose config has showpanel == 1, with item set to that config. If
    /// none matches, item ends as the config of the last award (possibly null) while the method
    /// returns false, so callers must check the return value.
    /// </summary>
    bool IsShowSpecialPanel(out Cfgitem item)
    {
        item = null;
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                item = Cfgitem.Get((int)list[i].m_itemID);
                if (item != null && item.showpanel == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects the pet configs for awards with itemType 7, resolved through useParam1, without
    /// duplicates. listPet stays null when no award qualifies, which is why callers test both null
    /// and Count. Example: three awards whose items point to pets A, A and B give listPet = [A, B].
    /// </summary>
    static void SetListPet()
    {
        if (list == null)
        {
            return;
        }
        Cfgitem item = null;
        Cfgpet pet = null;
        for (int i = 0; i < list.Count; i++)
        {
            item = Cfgitem.Get((int)list[i].m_itemID);
            if (item != null && item.itemType == 7)
            {
                pet = Cfgpet.Get(item.useParam1);
                if (pet != null)
                {
                    if (listPet == null)
                    {
                        listPet = new List<Cfgpet>();
                    }
                    if (!listPet.Contains(pet))
                    {
                        listPet.Add(pet);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs once when the prefab is loaded: it caches child objects by path, wires the button, drag
    /// and click handlers, then calls Init. The paths must match the prefab, because a missing
    /// child makes Find return null and the following member access throws.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        UIManager.Instance.OpenCamera(CameraType.LuckyWheel);
        this.awardPanel = rootTransform.Find("award").gameObject;
        this.petPanel = rootTransform.Find("pet").gameObject;
        this.itemTmp = rootTransform.Find("award/item").gameObject;
        this.grid = rootTransform.Find("award/panel/grid").GetComponent<UIGrid>();
        this.okBtn = rootTransform.Find("award/okBtn").gameObject;
        UIEventListener.Get(this.okBtn).onClick += delegate(GameObject o)
        {
            Close();
        };
        this.againBtn = rootTransform.Find("award/again").gameObject;
        UIEventListener.Get(this.againBtn).onClick += ClickAgainBtn;
        this.againBtnValue = rootTransform.Find("award/again/value").GetComponent<UILabel>();
        this.againBtnDesc = rootTransform.Find("award/again/desc").GetComponent<UILabel>();
        this.againBtnIcon = rootTransform.Find("award/again/icon").GetComponent<UISprite>();

        this.m_petModel = rootTransform.Find("pet/PetModel");
        this.m_petDrag = rootTransform.Find("pet/Drag");
        // Assigned with = rather than +=, so it replaces any earlier drag handler on that object.
        UIEventListener.Get(this.m_petDrag.gameObject).onDrag = OnDragWhirl;
        this.m_hightPetLab = rootTransform.Find("pet/Tittle/Label").GetComponent<UILabel>();
        this.m_petClick = rootTransform.Find("pet/Bg").gameObject;
        UIEventListener.Get(this.m_petClick).onClick += ClickNextPet;
        
        Init();
    }

    /// <summary>
    /// Pets take priority over the award grid. When a special item is present, the same choice is
    /// deferred into the SpicalShowPanel.Show callback so it runs after that presentation. The
    /// again button is filled in straight away, whichever view ends up showing.
    /// </summary>
    void Init()
    {
        Cfgitem item;
        if (IsShowSpecialPanel(out item) && item != null)
        {
            SpicalShowPanel.Show(item, () =>
            {
                if (listPet != null && listPet.Count > 0)
                {
                    ShowPetModel(listPet[0]);
                }
                else if (list != null)
                {
                    ShowAwardPanel();
                }
            });
        }
        else
        {
            if (listPet != null && listPet.Count > 0)
            {
                ShowPetModel(listPet[0]);
            }
            else if (list != null)
            {
                ShowAwardPanel();
            }
        }
        UIResourPath.SetMoneyIcon((WealthType)costType, this.againBtnIcon);
        // The format argument is the spin count, 5 or 1.
        this.againBtnDesc.text = string.Format(TextManager.GetText_S(TextDef.turn_plate_buy_again),isFive?5:1);
        Dictionary<int, DialCost> costs = costType == 3 ? Singleton<LuckyWheelManager>.Instance.costDiamond : Singleton<LuckyWheelManager>.Instance.costBindDiamond;
        // Costs are keyed by spin count from the cost list message; if the needed entry is absent,
        // the value label keeps its previous text.
        DialCost cost = isFive ? (costs.ContainsKey(5) ? costs[5] : null) : (costs.ContainsKey(1) ? costs[1] : null);
        if (cost != null)
        {
            this.againBtnValue.text = cost.m_coinNum.ToString();
        }
    }

    /// <summary>
    /// Asks the wheel panel to spin again with the same count, passing null as the clicked object.
    /// If the wheel panel is not found no spin starts, but this panel closes either way.
    /// </summary>
    void ClickAgainBtn(GameObject obj)
    {
        LuckyWheelPanel panel = Singleton<LuckyWheelManager>.Instance.GetLuckyWheelPanel;
        if (panel)
        {
            if (isFive)
            {
                panel.ClickFiveBtn(null);
            }
            else
            {
                panel.ClickOneBtn(null);
            }
        }
        Close();
    }

    /// <summary>
    /// listPet works as a queue: the shown pet is at index 0, so removing it reveals the next.
    /// After the last pet the model is unloaded and the award grid is shown, with a different sound
    /// than the one played for moving to another pet.
    /// </summary>
    void ClickNextPet(GameObject obj)
    {
        if (listPet == null)
        {
            return;
        }
        if (listPet.Count <= 0)
        {
            return;
        }
        listPet.RemoveAt(0);
        if (listPet.Count <= 0)
        {
            if (m_roleSkinUi != null)
            {
                EntitySkinManager.Instance.UnLoad(m_roleSkinUi);
                m_roleSkinUi = null;
            }
            EventSound.play(5);
            ShowAwardPanel();
            return;
        }
        EventSound.play(30);
        ShowPetModel(listPet[0]);
    }

    /// <summary>
    /// The grid is only added to; Open clears it before a reused panel runs Init again.
    /// </summary>
    void ShowAwardPanel()
    {
        this.petPanel.SetActive(false);
        this.awardPanel.SetActive(true);

        UISprite icon = null;
        Cfgitem cfg = null;
        // Awards with an unknown item id or a zero count are skipped. The count label is blank for
        // a count of 1, so m_num 3 shows "3" and m_num 1 shows nothing.
        for (int i = 0; i < list.Count; i++)
        {
            cfg = Cfgitem.Get((int)list[i].m_itemID);
            if (cfg != null && list[i].m_num != 0)
            {
                Transform tf = NGUITools.AddChild(grid.gameObject, itemTmp).transform;
                tf.gameObject.SetActive(true);
                icon = tf.Find("icon").GetComponent<UISprite>();
                UISprite bg = tf.Find("bg").GetComponent<UISprite>();
                UIResourPath.SetAllIcon(ResourceType.Item, icon, cfg.iconPath.ToString());
                UIResourPath.SetQualityBgGrid(bg, cfg.quality);
                // The piece marker is shown only for itemType 28.
                tf.Find("piece").gameObject.SetActive(cfg.itemType == 28);
                int count = (int)list[i].m_num;
                tf.Find("num").GetComponent<UILabel>().text = (count > 1) ? count.ToString() : "";
                tf.Find("name").GetComponent<UILabel>().text = cfg.name;
                GameObject select = tf.Find("bg").gameObject;
                // The item id is stored as a string on the bg object so ClickItem can parse it
                // back for the tips panel.
                UICustomDataHolder.Get(select).data = cfg.id.ToString();
                UIEventListener.Get(select).onClick += this.ClickItem;
            }
        }
        this.grid.Reposition();
    }

    /// <summary>
    /// Any previous pet skin is unloaded before a new one is created, so only one model is parented
    /// under m_petModel at a time.
    /// </summary>
    void ShowPetModel(Cfgpet cfgPet)
    {
        this.petPanel.SetActive(true);
        this.awardPanel.SetActive(false);
        if (m_roleSkinUi != null)
        {
            EntitySkinManager.Instance.UnLoad(m_roleSkinUi);
            m_roleSkinUi = null;
        }
        m_roleSkinUi = EntitySkinManager.Instance.NewEntitySkin<EntitySkin>(0, LayerUtils.UITop, false);
        if (cfgPet != null)
        {
            m_roleSkinUi.SetSkinPath(SkinComponentsType.Body, cfgPet.modelPath);
        }
        if (m_roleSkinUi != null && m_roleSkinUi.root != null)
        {
            // Scale is 60 times the configured pet scale, so PetModelScale 1.5 gives 90 on each
            // axis. The holder is turned to -140 degrees around Y before the model is attached and
            // reset under it.
            float modelScale = 60f * cfgPet.PetModelScale;
            m_petModel.localScale = modelScale * Vector3.one;
            m_petModel.localRotation = Quaternion.Euler(0, -140, 0);
            m_roleSkinUi.root.parent = m_petModel;
            m_roleSkinUi.root.Reset();
            m_roleSkinUi.Play("idle", WrapMode.Loop, true);

            Color highLightColor = GoodsValue.GetTipsNameColor(cfgPet.Petquality);
            m_hightPetLab.color = highLightColor;
            m_hightPetLab.text = cfgPet.PetName;

        }
    }

    /// <summary>
    /// The horizontal drag delta is applied as a Y rotation with its sign flipped; vertical
    /// movement is ignored.
    /// </summary>
    private void OnDragWhirl(GameObject go, Vector2 m)
    {
        if (m_roleSkinUi != null && m_roleSkinUi.root != null)
        {
            m_roleSkinUi.root.transform.Rotate(0, -m.x, 0);
        }
    }



    void ClickItem(GameObject obj)
    {
        int id = int.Parse(UICustomDataHolder.Get(obj).data as string);
        Singleton<BaseTips>.Instance.TipsPanelShow(id, obj);
    }

    /// <summary>
    /// Releases the wheel camera opened in OnUIResLoaded and, if the activity panel's wheel exists,
    /// has it refresh its lucky value.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.CloseCamera(CameraType.LuckyWheel);
        }
        OperationActivityPanel panel = UIManager.Instance.FindUISceneByType<OperationActivityPanel>();
        if (panel != null && panel.m_luckyWheel != null)
        {
            panel.m_luckyWheel.UpdateLuckyValue();
        }
    }
}
