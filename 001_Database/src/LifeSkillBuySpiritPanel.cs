/*
 * Confirmation dialog for buying spirit with a configured currency, limited by a daily purchase
 * counter. Open calls Init on every show. Init fills the texts and caches two values at that
 * moment: the remaining purchase count and whether the player can afford the cost. The OK and
 * Cancel handlers are attached in OnStart. OnClick_Buy decides only from the cached values and
 * closes the panel on every path; a successful check hands off to LifeSkillManager.BuySpirit.
 */
using UnityEngine;
using Common;
using Daily;
using Locale;

public class LifeSkillBuySpiritPanel : UIScene 
{
    /// <summary>
    /// 标题
    /// </summary>
    private UILabel m_title;
    /// <summary>
    /// 静态文本
    /// </summary>
    private UILabel m_staticText;
    /// <summary>
    /// 剩余购买次数
    /// </summary>
    private UILabel m_residueText;
    /// <summary>
    /// 花费图标
    /// </summary>
    private UISprite m_costIcon;
    /// <summary>
    /// 花费文本
    /// </summary>
    private UILabel m_costValue;
    /// <summary>
    /// 注入体力按钮
    /// </summary>
    private GameObject m_okBtn;
    /// <summary>
    /// 取消按钮
    /// </summary>
    private GameObject m_cancelBtn;

    private Transform m_offset;
    
    /// <summary>
    /// 剩余可购买次数
    /// </summary>
    private int m_residueTimes;
    /// <summary>
    /// 元宝是否足够
    /// </summary>
    private bool m_isEnough;


    /// <summary>
    /// directBuy picks the second title and the formatted limit text; otherwise the first title and
    /// the plain "energy_less" text are used.
    /// </summary>
    public static LifeSkillBuySpiritPanel Open(bool directBuy = false)
    {
        LifeSkillBuySpiritPanel m = UIManager.Instance.FindUISceneByType<LifeSkillBuySpiritPanel>();
        if (m == null)
        {
            m = UIManager.Instance.OpenScene<LifeSkillBuySpiritPanel>("UI/Panel/LifeSkill/LifeSkillBuySpiritPanel");
        }
        else
        {
            m.gameObject.SetActive(true);
        }
        m.Init(directBuy);
        return m;
    }
    public static void Close()
    {
        LifeSkillBuySpiritPanel m = UIManager.Instance.FindUISceneByType<LifeSkillBuySpiritPanel>();
        if (m != null)
        {
            UIManager.Instance.CloseScene(m);
        }
    }
    
    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

        m_offset = rootTransform.FindChild("Anchor/Offset");
        m_title = m_offset.Find("Title").GetComponent<UILabel>();
        m_staticText = m_offset.Find("StaticText").GetComponent<UILabel>();
        m_residueText = m_offset.Find("ResidueText").GetComponent<UILabel>();
        m_costIcon = m_offset.Find("CostIcon").GetComponent<UISprite>();
        m_costValue = m_offset.Find("CostValue").GetComponent<UILabel>();
        m_okBtn = m_offset.Find("OK").gameObject;
        m_cancelBtn = m_offset.Find("Cancel").gameObject;
    }

    protected override void OnStart()
    {
        base.OnStart();
        UIEventListener.Get(m_okBtn).onClick = OnClick_Buy;
        UIEventListener.Get(m_cancelBtn).onClick = OnClick_Close;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    void Init(bool directBuy)
    {
        m_title.text = directBuy ?
            TextManager.GetText_S(TextDef.energy_tittle2) : TextManager.GetText_S(TextDef.energy_tittle1);
        // In direct mode, the text is formatted with Energy_limit2 from the growth config row that
        // matches the player's current level.
        m_staticText.text = directBuy ?
            string.Format(TextManager.GetText_S(TextDef.energy_buy), Database.CfgIndexGrowth.Get(PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level)).Energy_limit2) : TextManager.GetText_S(TextDef.energy_less);
        int count = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.DailyType_SpiritValue);
        int maxCount = Database.Cfgglobalsetup.GetInt("energy_buytimes");
        // Example: with energy_buytimes at 5 and today's counter at 3, 2 purchases remain. If the
        // counter exceeds the maximum the value goes negative, and OnClick_Buy treats any value of
        // zero or below as exhausted.
        m_residueTimes = maxCount - count;
        m_residueText.text = string.Format(TextManager.GetText_S(TextDef.energy_buytimes), m_residueTimes);
        
        // The "energy_buy" setting is read as [wealth use type, cost amount]. Index 0 selects the
        // icon and the balance lookup, and index 1 is the price.
        int[] cost = Database.Cfgglobalsetup.GetIntArray("energy_buy");
        WealthType type = RoleDefine.GetWealthTypeOfUseType(cost[0]);
        UIResourPath.SetMoneyIcon(type, m_costIcon);
        // Compares the matching wealth item's quantity in the main backpack with the price.
        m_isEnough = Goods.BackpackInfoManager.GetItemNum((int)Goods.EBackpackType.Main,(int)type, true) >= cost[1];
        m_costValue.text = cost[1].ToString();
    }

    void OnClick_Close(GameObject go)
    {
        Close();
    }
    void OnClick_Buy(GameObject go)
    {
        // The purchase limit is checked before affordability, so a player who has run out of
        // purchases sees the limit message even when short of currency.
        if (m_residueTimes <= 0)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(
                 MsgType.SystemPrompt,
                Locale.TextManager.GetText_S(Locale.TextDef.energy_buylimit),
                 null, null, 0, MsgPriority.Low, true, true); 
            EventSound.play(22);
            Close();
        }
        else if (!m_isEnough)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(
                 MsgType.SystemPrompt,
                Locale.TextManager.GetText_S(Locale.TextDef.mallsourcelack),
                 null, null, 0, MsgPriority.Low, true, true);  
            EventSound.play(22);
            Close();
        }
        else
        {
            EventSound.play(10);
            Singleton<LifeSkillManager>.Instance.BuySpirit();
            Close();
        }
    }
}
