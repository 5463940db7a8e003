/*
 * Shows the world boss damage buff purchase panel: how much bonus has been bought, what each
 * purchase costs in gold or diamonds, and buttons to buy more. Open reactivates an already created
 * scene or else loads it from its resource path, and Close looks it up and closes it. After
 * resources load, config data is read first, then labels are filled and click handlers attached,
 * all relying on a two-row cost table. Purchase counts are static and shared by every instance,
 * and UpdataData redraws the bonus title from them.
 */
using UnityEngine;

public class WorldBossBuffPanel : UIScene
{
    public static WorldBossBuffPanel Open()
    {
        var scene = Common.UIManager.Instance.FindUISceneByType<WorldBossBuffPanel>(false);
        if (scene == null)
            scene = Common.UIManager.Instance.OpenScene<WorldBossBuffPanel>("UI/Panel/WorldBossBuffPanel/WorldBossBuffPanel", false, true);
        else
            scene.gameObject.SetActive(true);
        return scene;
    }

    public static void Close()
    {
        var scene = Common.UIManager.Instance.FindUISceneByType<WorldBossBuffPanel>(false);
        if (scene != null)
            Common.UIManager.Instance.CloseScene(scene, true);
    }

    public static uint buyTimesOf_gold;
    public static uint buyTimesOf_diamond;
    private Transform m_buyTrans;
    private UILabel m_titleText;
    private UILabel m_desc;
    private GameObject m_buyOne;
    private GameObject m_buyTow;
    private Transform m_offset;
    /// <summary>
    /// Row 0 is gold and row 1 diamonds; in each row [0] is the cost type sent with the purchase,
    /// [1] the displayed price and [2] the purchase limit.
    /// </summary>
    private int[][] m_buyCost;
    private const int BuffID = 60008;
    private float m_eachAdd = 0;
    private bool m_show = false;

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        // Must run before the label setup below, which indexes m_buyCost and reads m_eachAdd.
        InitData();
        m_offset = rootTransform.Find("Center/Offset");

        m_titleText = m_offset.Find("Title/Value").GetComponent<UILabel>();
        // Total bonus is the per-purchase percent times purchases of both kinds: 5 per purchase
        // with one gold and one diamond purchase shows 10%.
        m_titleText.text = (m_eachAdd * (buyTimesOf_gold + buyTimesOf_diamond)).ToString() + "%";

        m_buyOne = m_offset.Find("BuyOne").gameObject;
        m_buyTow = m_offset.Find("BuyTow").gameObject;

        m_buyOne.transform.Find("Cost").GetComponent<UILabel>().text = m_buyCost[0][1].ToString();
        m_buyOne.transform.Find("Button/Text").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.worldboss_damageupgold);
        m_buyTow.transform.Find("Cost").GetComponent<UILabel>().text = m_buyCost[1][1].ToString();
        m_buyTow.transform.Find("Button/Text").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.worldboss_damageupdiamond);
        m_desc = m_offset.Find("Desc").GetComponent<UILabel>();
        // The second value is the maximum bonus, the per-purchase percent times the sum of both
        // purchase limits.
        m_desc.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.worldboss_damageuptext), m_eachAdd + "%", (m_eachAdd * (m_buyCost[0][2] + m_buyCost[1][2])) + "%");

        InitEvent();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }

    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
    }

    private void InitData()
    {
        m_buyCost = Database.Cfgworldboss.GetIntArray_2d("worldboss_buyattack");
        var buff = Database.Cfgbuff.Get(BuffID);
        if (buff != null && buff.Property.Length > 0)
        {
            // The buff's fraction is scaled to a percentage, so 0.05 becomes 5; without the buff
            // or its properties it stays 0 and every bonus shows 0%.
            m_eachAdd = (float)buff.Property[0][3]*100;
        }
    }

    private void InitEvent()
    {
        // The close button and the top-right button share one toggle handler.
        UIEventListener.Get(m_offset.Find("Close").gameObject).onClick += OnClick_ShowBuy;
        UIEventListener.Get(rootTransform.Find("TopRight/Show").gameObject).onClick += OnClick_ShowBuy;
        var e1 = UIEventListener.Get(m_buyOne.transform.Find("Button").gameObject);
        // The cost type travels in the listener's parameter so one handler serves both buy
        // buttons.
        e1.parameter = m_buyCost[0][0];
        e1.onClick += OnClick_Buy;
        var e2 = UIEventListener.Get(m_buyTow.transform.Find("Button").gameObject);
        e2.parameter = m_buyCost[1][0];
        e2.onClick += OnClick_Buy;
    }

    public void UpdataData (int costType)
    {
        // Before resources load, the title label doesn't exist yet.
        if (!hasLoaded)
            return;
        m_titleText.text = (m_eachAdd * (buyTimesOf_gold + buyTimesOf_diamond)).ToString() + "%";
    }

    private void OnClick_Close(GameObject go)
    {
        Close();
    }

    private void OnClick_ShowBuy(GameObject go)
    {
        // Showing puts the content offset back at the origin, and hiding moves it 2000 units up
        // instead of deactivating it; m_show starts false, so the first click shows it.
        m_show = !m_show;
        if (m_show)
            m_offset.localPosition = Vector3.zero;
        else
            m_offset.localPosition = new Vector3(0, 2000, 0);
    }

    //点击后进行购买
    private void OnClick_Buy(GameObject go)
    {
        var cost = (int)UIEventListener.Get(go).parameter;
        // Only codes 100 and 103 are checked against the gold and diamond limits; under the limit
        // a request goes to the server, otherwise a prompt shows the current count.
        if ((cost == 100 && buyTimesOf_gold < m_buyCost[0][2]) || (cost == 103 && buyTimesOf_diamond < m_buyCost[1][2]))
        {
            var p = new Network.Messages.GS2U_WorldBossBuyBuff();
            p.m_type = (byte)cost;
            Network.Networker.Instance.SendMessage(p);
        }
        else
        {
            string str = Locale.TextManager.GetText_S(Locale.TextDef.worldboss_damageuplimitnumber);
            if (cost == 100)
                str = string.Format(str, Locale.TextManager.GetText_S(Locale.TextDef.worldboss_damageupgold), buyTimesOf_gold);
            else if (cost == 103)
                str = string.Format(str, Locale.TextManager.GetText_S(Locale.TextDef.worldboss_damageupdiamond), buyTimesOf_diamond);
            else
                str = "";
            // For any other cost type the prompt text is empty.
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, str
                , null, null, 0, MsgPriority.Low, true, true);
        }
    }
}
