/*
 * Lists the exchange offers of one type and lets the player redeem them. Setting the type property
 * fetches that type's offers from WelfareManager, builds one row per offer by reusing or cloning
 * the grid's children, and maps each exchange ID to its row in m_items. Clicking a row's Exchange
 * button sends a request carrying that offer's ID. The acknowledgement, routed to OnNetMessage by
 * the registration made in Awake and disposed in OnDestroy, bumps the offer's local counter,
 * refreshes its row and plays a success effect. Start loads a background texture and either hands
 * it to the welfare panel or unloads it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network;
using Goods;
using Common;
using Locale;

public class OperatorActivity : MonoBehaviour
{
    /// <summary>
    /// The Item and Gold values are compared with each offer's m_exchangeType in SetupItem; None
    /// (-1) is the state before the type property is first assigned.
    /// </summary>
    enum TExType
    {
        None = -1,
        Item = 1,
        Gold = 2,
        Custom = 3,
    }

    TExType m_type = TExType.None;
    /// <summary>
    /// Assigning this property reloads the offer list and rebuilds every row through SetInfo.
    /// Reading it returns -1 until it has been set.
    /// </summary>
    public int type
    {
        get { return (int)m_type; }
        set { SetInfo((TExType)value); }
    }

    /// <summary>
    /// These entries are the same objects attached to the Exchange buttons as click parameters, so
    /// a counter incremented here is also what the button passes back.
    /// </summary>
    List<Network.Messages.GS2U_OperateAct_Exchange> m_data = null;
    /// <summary>
    /// Cleared in SetInfo before each rebuild and filled with Add, so a list holding two offers
    /// with the same exchange ID throws ArgumentException.
    /// </summary>
    Dictionary<uint, Transform> m_items = new Dictionary<uint, Transform>();

    const string KEffectPrefab = "VFX/ui/vfx_25_47";
    /// <summary>
    /// A single effect instance, created by the first PlayEffect load and re-parented for every
    /// later success.
    /// </summary>
    Transform m_effect = null;
    NetMessageReg m_msgReg;

    private void Awake()
    {
        // The registration is kept so that OnDestroy can dispose it; each exchange acknowledgement
        // goes to OnNetMessage.
        m_msgReg = new NetMessageReg(Network.NetMessageReg.Bind<Network.Messages.GS2U_OperateExchangeAck>(OnNetMessage));
    }

    #region NGUIMgr

    void Start()
    {
        // The callback finds the page again through WelfarePanel.GetScript using m_type instead of
        // using this. When the panel or page is gone, the texture is unloaded. Otherwise it is
        // applied to TextureBg and registered with the panel through AddDynaUsedTextures.
        TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", delegate(UnityEngine.Object retObject)
        {
            Welfare.WelfarePanel welfarePanel = UIManager.Instance.FindUISceneByType<Welfare.WelfarePanel>(false);
            OperatorActivity optAct = welfarePanel == null ? null : welfarePanel.GetScript<OperatorActivity>((int)m_type);
            Texture2D dynaTex = retObject as Texture2D;
            if (optAct != null)
            {
                UITexture dynaSp = optAct.transform.FindChild("TextureBg").GetComponent<UITexture>();
                if (dynaSp != null && dynaTex != null)
                {
                    dynaSp.mainTexture = dynaTex as Texture;
                }
                welfarePanel.AddDynaUsedTextures(dynaTex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref dynaTex);
            }
        });
    }

    private void OnDestroy()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    /// <summary>
    /// 处理消息
    /// </summary>
    void OnNetMessage(Network.Messages.GS2U_OperateExchangeAck msg)
    {
        // Matches the acknowledged ID against the loaded offers. When no list is loaded, the
        // message is null or no offer matches, the result is null and nothing else happens.
        Network.Messages.GS2U_OperateAct_Exchange item = m_data == null || msg == null ? null : m_data.Find(delegate(Network.Messages.GS2U_OperateAct_Exchange dt)
        { 
            return dt.m_exchangeID == msg.m_exchangeID;
        });

        if (item != null)
        {
            // The counter never passes the maximum. For example, 2/3 becomes 3/3 and the row greys
            // out. At 3/3 there is no increment, but the success prompt is still shown.
            if (item.m_roleExchangedNum < item.m_roleMaxExchangeNum)
            {
                item.m_roleExchangedNum++;
                SetupCur(m_items[item.m_exchangeID], item);
            }
            OnExchangeSuccess();
        }
    }

    void SetupCur(Transform parent, Network.Messages.GS2U_OperateAct_Exchange data)
    {
        // Shows "used/max". Once used reaches max, the button's collider is disabled and the
        // labels and sprite turn grey, so the button cannot be clicked again.
        UILabel cur = parent.FindChild("Cur").GetComponent<UILabel>();
        cur.text = string.Format("{0}/{1}", data.m_roleExchangedNum, data.m_roleMaxExchangeNum);
        bool isActive = data.m_roleMaxExchangeNum > data.m_roleExchangedNum;
        Transform exchange = parent.FindChild("Exchange");
        UILabel label = exchange.FindChild("Cur").GetComponent<UILabel>();
        UISprite sprite = exchange.GetComponent<UISprite>();
        exchange.GetComponent<BoxCollider>().enabled = isActive;
        sprite.color = isActive ? Color.white : Color.gray;
        cur.color = isActive ? Color.white : Color.gray;
        if (label != null)
        {
            label.color = isActive ? Color.white : Color.gray;
        }
    }

    void SetInfo(TExType type)
    {
        // The type is stored and the old ID map is cleared before the new list is fetched, so
        // m_items never mixes rows from two types.
        m_type = type;
        m_items.Clear();
        m_data = Welfare.WelfareManager.Instance.GetOptActsInfo((int)type);

        SetupUI();
    }

    void SetupUI()
    {
        if (m_data == null)
        {
            return;
        }
        Transform panel = transform.FindChild("List");
        Transform grid = transform.FindChild("List/Grid");

        // Every row is hidden first, so rows left over from a longer list stay hidden.
        for (int i = 0; i < grid.childCount; i++)
        {
            grid.GetChild(i).gameObject.SetActive(false);
        }

        for (int i = 0; i < m_data.Count; i++)
        {
            Transform child = null;
            if (i < grid.childCount)
            {
                child = grid.GetChild(i);
            }
            else
            {
                // Extra rows are cloned from the first child, so the grid needs at least one
                // template row.
                child = NGUITools.AddChild(grid.gameObject, grid.GetChild(0).gameObject).transform;
            }
            child.gameObject.SetActive(true);
            m_items.Add(m_data[i].m_exchangeID, child);
            SetupItem(child, m_data[i]);
        }
     
        // The grid is repositioned and the scroll view is reset after rows are shown or hidden, so
        // the layout matches the new row count.
        UIGrid uiGrid = grid.GetComponent<UIGrid>();
        if (uiGrid)
        {
            uiGrid.repositionNow = true;
        }
        UIScrollView scrollView = panel.GetComponent<UIScrollView>();
        if (scrollView)
        {
            scrollView.ResetPosition();
        }
    }

    void SetupItem(Transform parent, Network.Messages.GS2U_OperateAct_Exchange data)
    {
        if (data == null || parent == null)
        {
            return;
        }
        // Title, Desc and Time are looked up on the page root, not on the row. Each call
        // overwrites them, so they end up showing the last offer in the list.
        transform.FindChild("Title").GetComponent<UILabel>().text = data.m_name;
        transform.FindChild("Desc").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.opt_activity_content) + data.m_content;

        Component exchange = parent.FindChild("Exchange");
        UIEventListener evt = UIEventListener.Get(exchange.gameObject);
        // The offer object travels with the button, and OnClickExchange reads it back from the
        // listener's parameter.
        evt.parameter = data;
        evt.onClick = OnClickExchange;
        // Disabling UIButtonColor keeps the white or grey tint that SetupCur sets on the sprite.
        exchange.GetComponent<UIButtonColor>().enabled = false;
        SetupCur(parent, data);

        // The times are seconds since the Unix epoch. Multiplying by 1000*10000 turns them into
        // 100 ns ticks; for example, 86400 becomes 864,000,000,000 ticks, which is one day after
        // the epoch. The result is not converted to local time.
        DateTime win = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        DateTime dt1 = new DateTime(win.Ticks + (long)data.m_startTime * 1000L * 10000L);
        DateTime dt2 = new DateTime(win.Ticks + (long)data.m_endTime * 1000L * 10000L);
        transform.FindChild("Time").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.opt_activity_reward_time) + GameTime.GetTimeYMDHM(dt1) + "--" + GameTime.GetTimeYMDHM(dt2);
        Transform grid = parent.FindChild("List/Grid");
        if (grid != null)
        {
            // Requirement slots pass isTip true, so a slot's count turns red when the player holds
            // fewer of that item.
            for (int i = 0; i < data.m_requireList.Count; i++)
            {
                SetupGrid(grid, i, data.m_requireList[i].m_itemID, data.m_requireList[i].m_itemNum ,false,true);
            }
            UIGrid uiGrid = grid.GetComponent<UIGrid>();
            UIScrollView scrollView = grid.parent.GetComponent<UIScrollView>();
            if (uiGrid)
            {
                uiGrid.repositionNow = true;
            }
            if (scrollView)
            {
                scrollView.ResetPosition();
            }
        }

        grid = parent.FindChild("Reward/Grid");
        Transform cost = parent.FindChild("Money");
        // For Item offers, the Money block is hidden and the reward item goes in slot 0. For Gold
        // offers, the reward grid is hidden and a currency icon with "x" and the amount is shown.
        // Any other type leaves both untouched.
        if (data.m_exchangeType == (int)TExType.Item)
        {
            if (cost)
            {
                cost.gameObject.SetActive(false);
            }
            if (grid != null)
            {
                SetupGrid(grid, 0, data.m_exchangeArg, data.m_exchangeNum ,false,false);
                UIGrid uiGrid = grid.GetComponent<UIGrid>();
                if (uiGrid)
                {
                    uiGrid.repositionNow = true;
                }
                UIScrollView scrollView = grid.parent.GetComponent<UIScrollView>();
                if (scrollView)
                {
                    scrollView.ResetPosition();
                }
            }
        }
        else if (data.m_exchangeType == (int)TExType.Gold)
        {
            if (grid)
            {
                grid.gameObject.SetActive(false);
            }
            if (cost != null)
            {
                Transform itemTran = cost.FindChild("Item");
                // m_exchangeArg is treated as a WealthType and mapped to an item ID. That item
                // supplies the icon, and its tips open when the icon is clicked.
                int wealthyItemId = ItemSet.GetWealthyItemId((WealthType)data.m_exchangeArg);
                Database.Cfgitem goldItem = Database.Cfgitem.GetFromDict(wealthyItemId);
                UISprite itemSprite = itemTran == null ? null : itemTran.GetComponent<UISprite>();
                if(itemSprite)
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, itemSprite, goldItem.iconPath.ToString());
                    UIEventListener.Get(itemTran.gameObject).onClick = go => {Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(wealthyItemId, go, false);};
                }
                Transform numtran = cost.FindChild("Num");
                UILabel name = numtran == null ? null : numtran.GetComponent<UILabel>();
                if(name)
                {
                    name.text = "x" + data.m_exchangeNum.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Reuses the child at idx or creates a new GoodGrid, then names it after the item ID. It
    /// returns false only when parent is null.
    /// </summary>
    bool SetupGrid(Transform parent, int idx, int id,int param, bool effect,bool isTip)
    {
        if (parent == null)
        {
            return false;
        }
        Database.Cfgitem data = Database.Cfgitem.GetFromDict(id);
        GoodGrid grid = null;

        if (parent.childCount > idx)
        {
            grid = parent.GetChild(idx).GetComponent<GoodGrid>();
            grid.Set(data, param);
            grid.gameObject.name = id.ToString();
        }
        else
        {
            grid = GoodGrid.Create(data, param);
            grid.gameObject.name = id.ToString();
            Transform ctrans = grid.transform;
            ctrans.parent = parent.transform;
            ctrans.localPosition = Vector3.zero;
            ctrans.localRotation = Quaternion.identity;
            ctrans.localScale = Vector3.one;
            grid.gameObject.layer = parent.gameObject.layer;
        }
        // The count is first set to white and is recoloured red below only when there is a
        // shortfall.
        grid.SetNumber(param.ToString(), Color.white);
        grid.SetEffect(effect ? "UI/Skin/ItemEffect" : "");
        if (isTip)
        {
            int nownum = BackpackInfoManager.Instance.GetItemCountInBag(id);
            // The second lookup, with Item_Location_Bag and -1, runs only when the first count is
            // 0 or less. For example, needing 5 while holding 3 gives 5 > 3, so the count turns
            // red.
            nownum = nownum > 0 ? nownum : BackpackInfoManager.Instance.GetItemCountInBag(id, ContainerType.Item_Location_Bag, -1);
            if (param > nownum)
            {
                grid.SetNumber(param.ToString(), Color.red);
            }
        }
        return true;
    }
    #endregion

    #region Event
    void OnClickExchange(GameObject go)
    {
        UIEventListener listener = go == null ? null : go.GetComponent<UIEventListener>();
        Network.Messages.GS2U_OperateAct_Exchange data = listener == null ? null : (Network.Messages.GS2U_OperateAct_Exchange)listener.parameter;
        if (data != null)
        {
            Network.Messages.U2GS_OperateExchange msg = new Network.Messages.U2GS_OperateExchange();
            msg.m_exchangeID = data.m_exchangeID;
            // Nothing changes locally here; counters and visuals update only when the
            // acknowledgement arrives.
            Network.Networker.Instance.SendMessage(msg);
        }
    }

    void OnExchangeSuccess()
    {
        string str = TextManager.GetText_S(TextDef.operator_act_exchage_succ);
        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, str);
        // The effect anchor is the "Exchange" child of the page root, not the button of the offer
        // that was clicked.
        Transform exchange = base.transform.FindChild("Exchange");
        PlayEffect(exchange);
    }

    void PlayEffect(Transform parent)
    {
        // The load only starts here. The block below runs only when m_effect has been set, which
        // depends on when the load callback runs.
        if (m_effect == null)
        {
            Res.ResManager.Instance.LoadAsset(KEffectPrefab, delegate(UnityEngine.Object go, string retPath, object[] arr)
            {
                if (go != null)
                {
                    m_effect = (UnityEngine.Object.Instantiate(go) as GameObject).transform;
                    m_effect.name = "effect";
                    Common.UnityUtils.SetLayerRecursively(m_effect, gameObject.layer, true);
                }
            });
        }

        if (m_effect != null)
        {
            m_effect.parent = parent;
            m_effect.localPosition = Vector3.zero;
            m_effect.localScale = Vector3.one;
            m_effect.gameObject.SetActive(true);
            // Every particle system under the effect is played, so the effect restarts on each
            // success.
            ParticleSystem[] ps = m_effect.GetComponentsInChildren<ParticleSystem>();
            foreach(var p in ps)
            {
                p.Play();
            }
        }
    }
    #endregion
}
