/*
 * Builds the detail panel for one daily activity, a quiz helper that posts answers to chat, and
 * two small data holders used by the daily manager. ChallengePanelTemplate must get its type
 * through InitParam before its UI resources load, because OnUIResLoaded reads m_type to find
 * widgets and to fill texts, rewards and the picture from the CfgDailyInterface row. It then greys
 * or enables the action button through DailyManager.CheckValid. State is shared both ways: the
 * panel reads counters and server messages stored on DailyManager, and it puts itself in the
 * manager's currentTmp before sending a purchase request, clearing that link when disabled or
 * destroyed. TQARobot is polled each frame and, on a server-given schedule, posts the correct
 * letter of each quiz question to chat.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using Locale;
using Network.Messages;
using PelnoTra;
using UICommon;
using UI;
using Goods;
using Res;
using Common;
using Database;

namespace Daily
{
/// <summary>
/// Detail panel for one daily activity. Most widget fields stay null until OnUIResLoaded runs,
/// which is why OnEnable checks hasLoaded before refreshing.
/// </summary>
public class ChallengePanelTemplate : UIScene
{
    private UITexture m_texture;
    private UILabel m_content;
    private UILabel m_queueNumber;
    private UILabel m_isIMApply;
    private UILabel m_openTime;
    private UILabel m_openNum;
    private GameObject m_addBtn = null;
    private UILabel m_openLevel;

    /// <summary>
    /// Prefab label texts captured on the first fill and then used as String.Format templates with
    /// a {0} slot. This lets SetKingworldNumer rewrite the labels later without losing the original
    /// pattern.
    /// </summary>
    private String m_isIMApplyStr;
    private String m_queueNumberStr;

    /// <summary>
    /// Parent objects of the queue row and the remaining-count row, shown or hidden as a whole
    /// depending on the activity type and the data available.
    /// </summary>
    private GameObject m_QueueNumberObj;
    private GameObject m_OpenNumObj;

    protected UILabel m_buttonName = null;

    protected Transform m_expMapTimeCountDown = null;

    private GameObject m_button;
    /// <summary>
    /// Resource path of the picture requested last, built from the config picture name with its
    /// extension removed.
    /// </summary>
    private string m_currentPic = String.Empty;
    /// <summary>
    /// Localized format strings read once in OnUIResLoaded. SetKingworldNumer fills them with the
    /// config row's time and level values.
    /// </summary>
    string m_limitLevel = String.Empty;
    string m_limitTime = String.Empty;
    string m_limitCount = String.Empty;

    /// <summary>
    /// Goods node prefab loaded synchronously. InitContent clones it once for each filled reward
    /// slot.
    /// </summary>
    private UnityEngine.Object m_node;
    private Transform m_list;
    /// <summary>
    /// Numeric DailyType of this panel. It is set through InitParam before load because
    /// OnUIResLoaded, UpdateUI and every refresh read it.
    /// </summary>
    public byte m_type = 0;
    private Transform m_team;

    /// <summary>
    /// Six reward slots filled from config item_1 to item_6. A slot whose config id is not positive
    /// stays null and gets no node.
    /// </summary>
    private Goods.ItemInfo[] m_itemAry = new Goods.ItemInfo[6];

    /// <summary>
    /// Set only after load, and only for WildBoss and DailyType_act5000. It gates
    /// SetKingworldNumer, so external calls made before that point, or for other types, do nothing.
    /// </summary>
    private bool isAwake = false;

    /// <summary>
    /// Materials delivered by the async picture load while the panel existed. OnPreDestroy unloads
    /// each one.
    /// </summary>
    private List<Material> m_dynaUsedMaterials = new List<Material>();

    /// <summary>
    /// Wires the button, looks up widgets, loads the goods node prefab and the localized formats,
    /// then fills the content. Because it reads m_type throughout, InitParam must come first.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        UIEventListener.Get(rootTransform.Find("ButtonChallenge").gameObject).onClick = OnClickButton;
        m_texture = rootTransform.Find("Bg/texture").GetComponent<UITexture>();
        m_content = rootTransform.Find("Content").GetComponent<UILabel>();
        m_QueueNumberObj = rootTransform.Find("QueueNumber").gameObject;
        m_isIMApply = rootTransform.Find("QueueNumber/Content2").GetComponent<UILabel>();
        m_queueNumber = rootTransform.Find("QueueNumber/Content3").GetComponent<UILabel>();
        m_QueueNumberObj.SetActive(false);
        m_buttonName = rootTransform.Find("ButtonChallenge/Label").GetComponent<UILabel>();
        // Only the DailyType_GVGBoss layout turns on the countdown node. ExpMapTimeCountDown
        // returns early for every other type, so it never reaches the field while it is null.
        if ( m_type == (byte)DailyType.DailyType_GVGBoss )            // 经验地图倒计时
        {
            m_expMapTimeCountDown = rootTransform.Find("Buttom/expMapCountDown");
            m_expMapTimeCountDown.gameObject.SetActive(true);
        }
        m_button = rootTransform.Find("ButtonChallenge").gameObject;
        m_list = rootTransform.Find("Buttom/List");
        m_team = rootTransform.Find("QuickTeam");

        // Adding GoodsNodeInfo to the loaded prefab means every clone InitContent makes carries
        // the component, which the GetComponent call there relies on.
        m_node = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PlayerInfoPanel/GoodsNode");
        (m_node as GameObject).AddComponent<GoodsNodeInfo>();
        m_limitLevel = TextManager.GetText_S(TextDef.daily_open_level);
        m_limitTime = TextManager.GetText_S(TextDef.daily_open_time);
        m_limitCount = TextManager.GetText_S(TextDef.daily_remain_count);

        // InitContent must run before SetKingworldNumer. It assigns the content label and captures
        // the queue label templates that SetKingworldNumer formats with.
        InitContent();

        if (m_type == (byte)DailyType.WildBoss || m_type == (byte)DailyType.DailyType_act5000)
        {
            isAwake = true;
            SetKingworldNumer();
        }
        // Runs last so it sees the button label text InitContent chose. An empty label hides the
        // button.
        UpdateUI();
    }

    protected override void OnPreDestroy()
    {
        // Unloads every material the async picture callback kept, then empties the list so nothing
        // is unloaded twice.
        for (int i = 0;i < m_dynaUsedMaterials.Count;++ i)
        {
            TextureLoader.UnloadMaterial(m_dynaUsedMaterials[i]);            
        }
        m_dynaUsedMaterials.Clear();

        if (m_list != null)
        {
            // Counts down from the last child because children are destroyed by index while the
            // loop walks the list.
            for (int i = m_list.childCount - 1;i >= 0;--i )
            {
                GameObject.Destroy(m_list.GetChild(i).gameObject);
            }
        }

        if (Singleton<DailyManager>.Instance != null)
        {
            // Drops the manager's reference, which ClickAddBtn sets, so it does not outlive this
            // panel.
            Singleton<DailyManager>.Instance.currentTmp = null;
        }
    }

    void OnDisable()
    {
        // Clears currentTmp without checking whether it points at this panel, so disabling any
        // panel of this type drops the link.
        if (Singleton<DailyManager>.Instance != null)
        {
            Singleton<DailyManager>.Instance.currentTmp = null;
        }
    }

    protected void OnEnable()
    {
        // OnEnable can fire before resources load. At that point the widget fields UpdateUI needs
        // are still null.
        if (!hasLoaded)
        {
            return;
        }

        UpdateUI();
    }

    /// <summary>
    /// Click handler for reward nodes. The node's custom data is the ItemInfo that InitContent
    /// stored, and its id opens the item tips panel anchored at the node.
    /// </summary>
    void OnSelected(GameObject go)
    {
        if (go != null)
        {
            var info = UICustomDataHolder.Get(go).data as GoodsInfoBase;
            if (info != null)
            {
                Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, go);
            }
        }
    }

    void OnClickButton(GameObject go)
    {
        Singleton<DailyManager>.Instance.OnPanelButtonClick((DailyType)m_type);
    }

    void OnClickTeam(GameObject go)
    {
        // Team button handler. The listener parameter holds the level-matched map id stored by
        // InitContent. With no team the team hall opens on that map; otherwise the team panel
        // opens.
        UIEventListener uiev = go.GetComponent<UIEventListener>();
        if (uiev)
        {
            int id = (int)uiev.parameter;
            var instance = Singleton<NewTeamManager>.Instance;
            if (instance.myTeamInfo == null)
            {
                NewTeamHallPanel.Open(id);
                return;
            }
            else if (instance.myTeamInfo.m_base.m_leaderID == PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
            {
                // The local player leads the team, so the team panel gets the map id. A plain
                // member opens it with 0 instead.
                NewTeamPanel.Open(true, id);
            }
            else
            {
                NewTeamPanel.Open(true, 0);
            }
        }
    }

    #region function
    public void InitParam(DailyType type)
    {
        // Only stores the type. Calling it after the resources have loaded does not refresh any
        // widget.
        m_type = (byte)type;
    }

    void ClickAddBtn(GameObject obj)
    {
        // The button's data is the map id string stored by InitContent. int.Parse throws if that
        // string is not a number.
        string str = UICustomDataHolder.Get(obj).data as string;
        int mapID = int.Parse(str);
        var map = Database.Cfgmapsetting.Get(mapID);
        if (map == null)
            return;

        var maxBuyTimes = map.buytime;
        // Number of purchases already made for this map today. GetBuyMapEnterTimesCount swaps the
        // literal 106 for the group buy counter when the map belongs to an enter-count group.
        var enterTimes = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(mapID, 106);

        // Example: with buytime 3 and 3 purchases made, the limit prompt is shown instead of a
        // price.
        if (enterTimes >= maxBuyTimes)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(
            MsgType.SystemPrompt,
            TextManager.GetText_S(TextDef.UI_copy_times_buymax),
            null,
            null);
        }
        else
        {
            PelnoTra.LocalPlayer local = WorldState.activeScene.GetLocalPlayer();
            // Price of the next purchase. With 1 purchase made it looks up times 2 in
            // curMapBuyTimesCostMap, which holds data only after InitContent or UpdateCount has
            // run for a type with a non-zero daily allowance.
            int cost = GetBuyTimesCostByTimes(enterTimes + 1);
            int myDia = local.props.GetBaseProp<int>(RolebaseAttribute.Diamond);
            int myBindDia = local.props.GetBaseProp<int>(RolebaseAttribute.BindDiamond);

            ButtonInformation buyInfo = new ButtonInformation();
            ButtonInformation closeInfo = new ButtonInformation();

            closeInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

            string msgStr = "";
            // The balance counts as enough when either bound diamonds alone or normal diamonds
            // alone cover the cost. The two balances are never added together.
            if (cost <= myBindDia || cost <= myDia)
            {
                // Purchases still allowed, shown in the confirm text. Example: buytime 3 with 1
                // made gives 2.
                int remainBuyTimes = maxBuyTimes - enterTimes;
                buyInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                buyInfo.buttonDelegate = delegate(GameObject o)
                {
                    // Registers this panel with the manager before sending, so the manager holds a
                    // reference to the panel that asked for the purchase.
                    Singleton<DailyManager>.Instance.currentTmp = this;
                    U2GS_buy_action_count U2GS_buy_action_count = new U2GS_buy_action_count();
                    // The map id is narrowed to ushort to fit the message field.
                    U2GS_buy_action_count.m_copyMapID = (ushort)mapID;
                    Network.Networker.Instance.SendMessage(U2GS_buy_action_count);
                };
                msgStr = string.Format(TextManager.GetText_S(TextDef.daily_timesbuy), cost, remainBuyTimes);
            }
            else    //元宝，钻石都不足购获
            {
                // Neither balance covers the cost. The confirm button becomes a recharge request,
                // and the text is formatted with the price.
                buyInfo.buttonName = TextManager.GetText_S(TextDef.recharge);
                buyInfo.buttonDelegate = delegate(GameObject o) { RechargeData.RequstBuy("", TRechargeType.cash); };
                msgStr = TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
                msgStr = string.Format(msgStr, cost);
            }
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msgStr, buyInfo, closeInfo, 40);
        }
    }
    /// 根据次数取到对应的价格
    public int GetBuyTimesCostByTimes(int times)
    {
        // Walks every entry and keeps the last key visited that does not exceed times. Example:
        // entries {1:10, 3:20, 5:50} inserted in that order with times 4 keep key 3 and return 20.
        // If no key fits, key stays 0, and the result is the value stored at 0 or, when there is
        // none, 0.
        int key = 0;
        foreach (var kv in this.curMapBuyTimesCostMap)
        {
            if (kv.Key <= times)
            {
                key = kv.Key;
            }
        }
        if (this.curMapBuyTimesCostMap.ContainsKey(key))
            return this.curMapBuyTimesCostMap[key];
        return 0;
    }
    /// <summary>
    /// Maps a purchase number to its price. It is built from the Cfgmapsetting.buycost rows of the
    /// form [times, cost] and read by GetBuyTimesCostByTimes.
    /// </summary>
    public Dictionary<int, int> curMapBuyTimesCostMap = new Dictionary<int, int>();
    private void InitBuyCopyEnterTimesData(Cfgmapsetting map)
    {
        // Rebuilds the price table for one map. A single row starting with 0 leaves the table
        // empty, so every price reads as 0. Otherwise each row adds its first value as the key; a
        // repeated key makes Dictionary.Add throw and stops the loop.
        if (map == null)
            return;
        this.curMapBuyTimesCostMap.Clear();
        int[][] cost = map.buycost;
        if (cost.Length == 1 && cost[0][0] == 0)
            return;
        for (int i = 0; i < cost.Length; ++i)
        {
            this.curMapBuyTimesCostMap.Add(cost[i][0], cost[i][1]);
        }
    }

    /// <summary>
    /// 刷新建留地图的进入次数
    /// </summary>
    public void UpdateCount()
    {
        // Refreshes only the remaining-count label and the price table. The texts, rewards and
        // picture set by InitContent are left as they are.
        byte type = m_type;
        DailyType Type = (DailyType)m_type;
        CfgDailyInterface data = CfgDailyInterface.Get(type);

        int curTime = Singleton<DailyManager>.Instance.GetMapEnterCountByType(Type);

        // Bought entries are counted for the level-matched map of this daily type, the same map
        // whose prices are loaded below.
        int buyTimes = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(Singleton<DailyManager>.Instance.GetMapIdByType(Type), 106);
        if (data != null)
        {
            m_openNum = rootTransform.Find("OpenInfo/OpenNum").GetComponent<UILabel>();
            m_OpenNumObj = rootTransform.Find("OpenInfo/OpenNum").gameObject;

            m_OpenNumObj.SetActive(false);
            if (data.num != 0)
            {
                // Remaining = daily allowance + bought entries - entries used. Example: num 3,
                // bought 1 and used 2 shows 2.
                int remain = data.num + buyTimes - curTime;

                var map = Database.Cfgmapsetting.Get(Singleton<DailyManager>.Instance.GetMapIdByType(Type));
                // Reloaded here so that prices offered by the add button match the map currently
                // chosen for the player's level.
                InitBuyCopyEnterTimesData(map);

                m_OpenNumObj.SetActive(true);
                m_openNum.text = remain.ToString();
            }
        }
    }
    private void InitContent()
    {
        // Fills the whole panel from the config row: the open info, the description, the queue
        // row, the button text, the team button, the picture and the reward nodes.
        byte type = m_type;
        DailyType Type = (DailyType)m_type;
        CfgDailyInterface data = CfgDailyInterface.Get(type);

        int curTime = Singleton<DailyManager>.Instance.GetMapEnterCountByType(Type);

        int buyTimes = Singleton<DailyManager>.Instance.GetBuyMapEnterTimesCount(Singleton<DailyManager>.Instance.GetMapIdByType(Type), 106);

        StringBuilder contentString = StringUtils.newStringBuilder;

        // Without a config row for this type, every widget keeps its prefab content and no rewards
        // are built.
        if (data != null)
        {
            m_openTime = rootTransform.Find("OpenInfo/OpenTime").GetComponent<UILabel>();
            m_openLevel = rootTransform.Find("OpenInfo/OpenLevel").GetComponent<UILabel>();
            m_openNum = rootTransform.Find("OpenInfo/OpenNum").GetComponent<UILabel>();
            m_OpenNumObj = rootTransform.Find("OpenInfo/OpenNum").gameObject;
            m_addBtn = rootTransform.Find("OpenInfo/OpenNum/add").gameObject;
            // The add button carries the level-matched map id as a string for ClickAddBtn to
            // parse.
            UICustomDataHolder.Get(m_addBtn).data = Singleton<DailyManager>.Instance.GetMapIdByType(Type).ToString();
            UIEventListener.Get(m_addBtn).onClick = ClickAddBtn;
            m_openLevel.text = data.level.ToString();
            m_openTime.text = data.time.ToString();

            // The count row is hidden by default and shown only for types with a non-zero daily
            // allowance.
            m_OpenNumObj.SetActive(false);
            if (data.num != 0)
            {

                int remain = data.num + buyTimes - curTime;

                var map = Database.Cfgmapsetting.Get(Singleton<DailyManager>.Instance.GetMapIdByType(Type));
                InitBuyCopyEnterTimesData(map);

                m_OpenNumObj.SetActive(true);
                m_openNum.text = remain.ToString();
                // The add button stays visible while purchases made are fewer than the map's
                // buytime. Example: buytime 2 with 1 bought shows it; with 2 bought, or no map
                // config, it is hidden.
                m_addBtn.SetActive(map != null && buyTimes < map.buytime);
            }

            // For DailyType_act5000, once a quota message has arrived, the description becomes a
            // format filled with a label id and the remaining attacker entries.
            if (type == (byte)(DailyType.DailyType_act5000) && Singleton<DailyManager>.Instance.m_GS2U_AttackerDefenderQuotaNumberAck != null)
            {
                int[][] quota = Database.Cfgglobalsetup.GetIntArray_2d("fightall_attacker");
                int remainCount = 0;
                int LABEL_ID = 1;  // 固定使用攻击方次数
                if (quota != null && quota[0] != null)
                {
                    // Remaining attacker entries = first configured quota value minus the count
                    // reported by the server. Example: quota 10 with 3 used gives 7, which fills
                    // {1} of data.txt while {0} gets the fixed 1.
                    remainCount = quota[0][0] - Singleton<DailyManager>.Instance.m_GS2U_AttackerDefenderQuotaNumberAck.m_acctackerQuotaNum;
                }
                string ack = String.Format(data.txt , LABEL_ID , remainCount);
                contentString.Append(ack);
                m_content.text = contentString.ToString();
            }
            else
            {
                contentString.Append(data.txt);
                m_content.text = contentString.ToString();
            }

            // The queue row appears only for WildBoss once a queue message has been stored on the
            // manager. Every other case hides it.
            if (type == (byte)(DailyType.WildBoss) && Singleton<DailyManager>.Instance.m_QueueNumber != null)
            {
                // Captures the prefab texts once, as format templates, before the labels are
                // overwritten.
                m_isIMApplyStr = m_isIMApply.text;
                m_queueNumberStr = m_queueNumber.text;
                m_QueueNumberObj.SetActive(true);
                string ack = String.Format(Singleton<DailyManager>.Instance.m_QueueNumber.m_isIMApply ? TextManager.GetText_S(TextDef.attack_3) : TextManager.GetText_S(TextDef.attack_4));
                m_isIMApply.text = String.Format( m_isIMApplyStr ,ack);

                // Shows the queue position over a fixed 20, for example 5/20.
                string ack1 = String.Format("{0}/{1}", Singleton<DailyManager>.Instance.m_QueueNumber.m_queueNumber, (byte)20);
                m_queueNumber.text = String.Format(m_queueNumberStr, ack1);
            }
            else
            {
                m_QueueNumberObj.SetActive(false);
            }

            // An empty button text in config hides the challenge button completely.
            if (!String.IsNullOrEmpty(data.button))
            {
                m_button.SetActive(true);
                String buttomName = data.button;
                // When the configured text equals this exact literal, the map's teamtype chooses
                // between two localized texts instead. A positive teamtype takes the team text.
                if (data.button == "前往挑战")
                {
                    var map = Database.Cfgmapsetting.Get(Singleton<DailyManager>.Instance.GetMapIdByType(Type));
                    if (map != null)
                    {
                        buttomName = map.teamtype > 0 ? TextManager.GetText_S(TextDef.team_up) : TextManager.GetText_S(TextDef.team_string_44);// "快速组队" : "前往挑战"
                    }
                }
                m_buttonName.text = buttomName;
            }
            else
            {
                m_button.SetActive(false);
            }

            // The team shortcut is wired only when the prefab has it and a map exists for the
            // player's level.
            if (m_team != null)
            {
                var player = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
                int playerLv = player == null ? 0 : player.GetProp_Level();
                // Map id for the player's level taken from the config row. A missing scene or
                // player counts as level 0, and a result of 0 leaves the button without a handler.
                int mapId = data.GetMapId(playerLv);
                if (mapId != 0)
                {
                    var lis = UIEventListener.Get(m_team.gameObject);
                    lis.parameter = mapId;
                    lis.onClick = OnClickTeam;
                    // The label depends on whether the player already has a team.
                    m_team.transform.Find("Label").GetComponent<UILabel>().text = (Singleton<NewTeamManager>.Instance.myTeamInfo == null) ? TextManager.GetText_S(TextDef.team_sample_team) : TextManager.GetText_S(TextDef.team_string_32);
                }
            }

            // The picture name from config is loaded from the daily image folder with its
            // extension removed.
            string name = data.picture;
            string extension = System.IO.Path.GetExtension(name);
            if (!string.IsNullOrEmpty(extension))
            {
                name = name.Replace(extension, "");
            }
            m_currentPic = "Textures/DailyPanelImage/" + name;
            // The callback may arrive after the panel is gone. The captured reference decides
            // whether the material is attached and kept, or unloaded at once.
            var tPanel = this;
            TextureLoader.AsyncLoadMaterialWithDefaultMask("Textures/DailyPanelImage/", name, 
            (retObject)=>
            {
                Material mat = retObject as Material;
                if (tPanel != null)
                {
                    if(mat != null)
                    {
                        // Clearing mainTexture first makes the widget draw the loaded material.
                        m_texture.mainTexture = null;
                        m_texture.material = mat;
                    }
                    // Stored so OnPreDestroy can unload it.
                    m_dynaUsedMaterials.Add(mat);
                }
                else
                {
                    TextureLoader.UnloadMaterial(mat);
                }
            });
            
            // Each configured item id above 0 fills the matching slot. The six checks are
            // independent, so gaps are allowed.
            if (data.item_1 > 0)
            {
                var item = new ItemInfo();
                item.m_id = (uint)data.item_1;
                item.isBind = true;
                m_itemAry[0] = item;
            }
            if (data.item_2 > 0)
            {
                var item = new ItemInfo();
                item.m_id = (uint)data.item_2;
                item.isBind = true;
                m_itemAry[1] = item;
            }
            if (data.item_3 > 0)
            {
                var item = new ItemInfo();
                item.m_id = (uint)data.item_3;
                item.isBind = true;
                m_itemAry[2] = item;
            }
            if (data.item_4 > 0)
            {
                var item = new ItemInfo();
                item.m_id = (uint)data.item_4;
                item.isBind = true;
                m_itemAry[3] = item;
            }
            if (data.item_5 > 0)
            {
                var item = new ItemInfo();
                item.m_id = (uint)data.item_5;
                item.isBind = true;
                m_itemAry[4] = item;
            }
            if (data.item_6 > 0)
            {
                var item = new ItemInfo();
                item.m_id = (uint)data.item_6;
                item.isBind = true;
                m_itemAry[5] = item;
            }
            for (int i = 0; i < 6; ++i)
            {
                // For each filled slot a new clone is created and parented under the list. The
                // child found by name is replaced, not reused.
                Transform node = m_list.Find(i.ToString());
                if (m_itemAry[i] != null)
                {
                    node = (UnityEngine.Object.Instantiate(m_node) as GameObject).transform;
                    node.name = i.ToString();
                    node.parent = m_list;
                    node.localScale = Vector3.one;
                    // Nodes are spaced 95 apart starting at x -250, so slot 0 sits at -250 and
                    // slot 5 at 225, all at y -20.
                    node.localPosition = new Vector3(-250 + 95 * i, -20, 0);
                    Goods.ItemInfo info = m_itemAry[i];
                    if (info != null)
                    {
                        // OnSelected receives this same ItemInfo object, with isBind switched to
                        // false here.
                        info.isBind = false;
                    }
                    UICustomDataHolder.Get(node.gameObject).data = info;
                    UIEventListener.Get(node.gameObject).onClick = OnSelected;

                    GoodsNodeInfo tmp = node.GetComponent<GoodsNodeInfo>();
                    if (tmp != null)
                    {
                        tmp.UpdateData(null);
                    }
                }
            }

            InitDifferentType(Type);
        }
    }

    private void InitDifferentType(DailyType eType)
    {
        switch (eType)
        {
            case DailyType.DailyType_k2p:
                break;
            case DailyType.DailyType_FZQD:
                break;
            default:
                break;
        }
    }
    public void SetKingworldNumer()
    {
        // Rebuilds the content text as time line, then level line, then description, and refreshes
        // the queue row. It returns at once until OnUIResLoaded has set isAwake, or when the
        // config row is missing.
        if (!isAwake)
            return;
        var data = CfgDailyInterface.Get(m_type);
        if (data == null)
            return;
        StringBuilder contentString = StringUtils.newStringBuilder;
        contentString.Append(string.Format(this.m_limitTime, data.time));
        contentString.Append(string.Format(this.m_limitLevel, data.level));

        // Same quota calculation as in InitContent. Example: quota 10 and 3 used fill {1} with 7.
        if (m_type == (byte)(DailyType.DailyType_act5000) && Singleton<DailyManager>.Instance.m_GS2U_AttackerDefenderQuotaNumberAck != null)
        {
            int[][] quota = Database.Cfgglobalsetup.GetIntArray_2d("fightall_attacker");
            int remainCount = 0;
            int LABEL_ID = 1;  // 固定使用攻击方次数
            if (quota != null && quota[0] != null)
            {
                remainCount = quota[0][0] - Singleton<DailyManager>.Instance.m_GS2U_AttackerDefenderQuotaNumberAck.m_acctackerQuotaNum;
            }
            string ack = String.Format(data.txt, LABEL_ID, remainCount);
            contentString.Append(ack);
            m_content.text = contentString.ToString();
        }
        else
        {
            contentString.Append(data.txt);
            m_content.text = contentString.ToString();
        }

        if (m_type == (byte)(DailyType.WildBoss) && Singleton<DailyManager>.Instance.m_QueueNumber != null)
        {
            m_QueueNumberObj.SetActive(true);
            string ack = String.Format(Singleton<DailyManager>.Instance.m_QueueNumber.m_isIMApply ? TextManager.GetText_S(TextDef.attack_3) : TextManager.GetText_S(TextDef.attack_4));
            // Formats with the templates that InitContent captured. Those are set only when
            // InitContent took the WildBoss branch with a queue message present.
            m_isIMApply.text = String.Format(m_isIMApplyStr, ack);

            string ack1 = String.Format("{0}/{1}", Singleton<DailyManager>.Instance.m_QueueNumber.m_queueNumber, (byte)20);
            m_queueNumber.text = String.Format(m_queueNumberStr, ack1);
        }
        else
        {
            m_QueueNumberObj.SetActive(false);
        }
    }

    private void UpdateUI()
    {
        // Uses the same validity check the manager uses to sort its daily list.
        bool isValid = Singleton<DailyManager>.Instance.CheckValid((DailyType)m_type);
        Color color = isValid ? Color.white : Color.gray;

        if (m_buttonName.gameObject.activeInHierarchy)
        {
            // The label's parent is the button. Its sprite tint and collider follow validity, so
            // an invalid activity shows grey and ignores clicks.
            UISprite spr = m_buttonName.parent.GetComponent<UISprite>();
            if (spr != null)
            {
                spr.color = color;
            }
            m_buttonName.color = color;
            var coll = m_buttonName.parent.GetComponent<Collider>();
            if (coll != null)
            {
                coll.enabled = isValid;
            }
            // A button whose label text is empty is hidden altogether.
            m_buttonName.parent.gameObject.SetActive(m_buttonName.text.Length > 0);
        }
    }
    #endregion

    public override void OnUpdate()
    {
        // Runs the countdown on every panel update. The countdown itself returns early for every
        // type except DailyType_GVGBoss.
        ExpMapTimeCountDown();
    }

    public void ExpMapTimeCountDown()
    {
        if ( m_type != (byte)(DailyType.DailyType_GVGBoss) )
            return;
        // The counter value is in milliseconds.
        int amountTime = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.ExpmapEffectTime, 0);    // 单位ms
        // Remaining seconds = configured total minus whole seconds used. The millisecond counter
        // is integer-divided first, so 1,830,500 ms counts as 1830 s.
        float count = Database.Cfgglobalsetup.GetInt("expmaptime") - amountTime / 1000;                        
        // Example: 7200 - 1830 = 5370 s gives hour 1, min 29 and second 30.
        int hour=(int)Math.Floor((double)(count / 3600));
        int min=(int)Math.Floor((double)((count - hour*3600) / 60));
        int second=(int)(count - hour*3600 - min*60 );

        String expMapDownTimeStr = "";
        // Picks the widest format with a non-zero leading unit: hours whenever hour > 0, otherwise
        // minutes when min > 0, otherwise seconds only.
        if (hour > 0)
        {
            expMapDownTimeStr = string.Format(TextManager.GetText_S(TextDef.expMapDountDownLableHMS), hour, min, second);
        }
        else if (min > 0)
        {
            expMapDownTimeStr = string.Format(TextManager.GetText_S(TextDef.expMapDountDownLableMS), min, second);
        }
        else
        {
            expMapDownTimeStr = string.Format(TextManager.GetText_S(TextDef.expMapDountDownLableS), second);
        }
        m_expMapTimeCountDown.GetComponent<UILabel>().text = expMapDownTimeStr;
    }

}


/// <summary>
/// One entry of the daily list held by DailyManager. DailyInfoComparer orders entries by isValid,
/// isLimitActivity and sortId.
/// </summary>
public class DailyInfo
{
    public DailyType type;

    public int sortId;

    /// <summary>
    /// IsDailyActive treats 1 as a minimum level held in parameter and 2 as a task id held in
    /// parameter. Any other value adds no condition.
    /// </summary>
    public int openconditions;

    public int parameter;

    public int remainCount;

    public string name;

    /// <summary>
    /// Cached result of ckeckDel. It changes only when ChangeDailyInfo re-runs the delegate.
    /// </summary>
    public bool isValid;

    /// <summary>
    /// True when the config stars value is non-zero. This is looser than
    /// DailyManager.IsLimitActive, which accepts only 1.
    /// </summary>
    public bool isLimitActivity;

    public CheckIsValid ckeckDel;

    public DailyInfo(DailyType type, CheckIsValid ckeckDel)
    {
        this.type = type;
        this.ckeckDel = ckeckDel;
        // The delegate runs inside the constructor, so it must already work when DailyManager
        // loads its list.
        isValid = ckeckDel(type);
        var data = CfgDailyInterface.Get((int)type);
        if (data != null)
        {
            isLimitActivity = data.stars != 0;
            name = data.name;
            sortId = data.sort;
            openconditions = data.openconditions;
            btnType = data.ispvp;

            // Only conditions 1 and 2 copy the parameter; any other value leaves it at 0.
            switch (data.openconditions)
            {
                case 1:
                    {
                        parameter = data.parameter;
                        break;
                    }
                case 2:
                    {
                        parameter = data.parameter;
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// btnType copies the config ispvp value. state holds the activity phase passed through
    /// ChangeDailyInfo and stays 0 until one arrives.
    /// </summary>
    public int btnType;
    public int state;
}

/// <summary>
/// One row of a kill ranking. OnNetMessage(GS2U_KillRank) rebuilds the list of these rows.
/// </summary>
public class BattleInfo
{
    public int m_killCount;

    public int m_rankPos;

    public string m_name;

    public BattleInfo()
    {
    }

    public BattleInfo(string name, int rankPos, int killCount)
    {
        this.m_name = name;
        this.m_rankPos = rankPos;
        this.m_killCount = killCount;
    }
}

/// <summary>
/// Posts the correct option of each quiz question to chat on a server schedule. DailyManager
/// creates, resets and clears robots from quiz messages and polls them through Update.
/// </summary>
public class TQARobot
{
    /// <summary>
    /// Counts down by frame time. Starting at 0 makes the first Update check immediately, and each
    /// check re-arms it to 0.5 s.
    /// </summary>
    float m_timer = 0;
    bool m_working = false;

    /// <summary>
    /// Question ids already announced. Reset does not clear this list, so each question id is
    /// posted at most once per robot instance.
    /// </summary>
    List<int> m_rbAnswered = new List<int>();

    /// <summary>
    /// Schedule from the server, in the units of GameTime.GetCurTime: the start time and the
    /// spacing between questions.
    /// </summary>
    uint m_rbAnswerStep = 5;
    ulong m_rbAnswerStart = 10;

    /// <summary>
    /// Each instance takes the next number from the static counter.
    /// </summary>
    int id = 0; static int s_id = 1;

    public TQARobot(ulong start, uint step)
    {
        this.Reset(start, step);
        id = s_id++;
    }

    public void Reset(ulong start, uint step)
    {
        // Re-arms the robot with a new schedule. The timer and the answered list keep their
        // current values.
        m_rbAnswerStart = start;
        m_rbAnswerStep = step;
        m_working = true;
        
        
    }
    public void Clear()
    {
        // Stops announcements until the next Reset.
        m_working = false;
    }


    public void Update()
    {
        // Does nothing while stopped. Otherwise it checks at most once every 0.5 s of frame time.
        if (!m_working)
        {
            return;
        }
        
        m_timer -= UnityEngine.Time.deltaTime;
        if (m_timer < 0)
        {
            m_timer = .5f;
            ulong ct = GameTime.GetCurTime;
            // Before the start time nothing happens. This check also keeps ct - start from
            // wrapping around, since both values are ulong.
            if (m_rbAnswerStart <= ct)
            {
                // Stops for good once the elapsed time exceeds m_qaTime or the quiz window
                // reported by isInQA has closed.
                if ((float)(ct - m_rbAnswerStart) > Singleton<DailyManager>.Instance.m_qaTime
                    || Singleton<DailyManager>.Instance.isInQA() == false)
                {
                    m_working = false;
                    return;
                }
                
                var questions = Singleton<DailyManager>.Instance.m_questions;
                var dif = ct - m_rbAnswerStart;
                // Announces only while the remainder within each step window is 0 to 3. Example:
                // step 20 and elapsed 42 give remainder 2, so it runs.
                if (dif % m_rbAnswerStep <= 3)
                {
                    if (questions == null)
                    {
                        return;
                    }
                    // Index of the current question. Elapsed 42 with step 20 gives 2, the third
                    // question. m_rbAnswerStep must be non-zero here.
                    int index = (int)dif / (int)m_rbAnswerStep;
                    if (index < questions.m_questionList.Count)
                    {                        
                        char correct = ' ';
                        int j = 0;
                        Question q = questions.m_questionList[index];
                        if (m_rbAnswered.Exists(o => o == q.m_questionID) == false)
                        {
                            // The correct answer is the first option marked 1, shown as a letter
                            // counted from 'A'. If no option is marked, it stays a space.
                            for (; j < q.m_answers.Count; j++)
                            {
                                if (q.m_answers[j] == 1)
                                {
                                    correct = (char)('A' + j);
                                    break;
                                }
                            }
                            m_rbAnswered.Add((int)q.m_questionID);
                            string msg = TextManager.GetText_S(TextDef.qa_robot_answer);
                            // The chat text numbers questions starting from 1, so index 2 reads as
                            // question 3.
                            msg = String.Format(msg, index + 1, correct);
                            Singleton<ChatManager>.Instance.SystemMsg(msg);
                        }              
                        
                    }
                    else
                    {
                        // Past the last question the robot stops working.
                        m_working = false;
                        return;
                    }
                }
            }

        }
    }

}
}
