/*
 * Runs the full-screen shop window with three tabs (shop, secret shop, resource exchange), picks
 * which tab starts selected, and can pop up the cash gift panel on top. The static Open stores the
 * requested tab and the gift flag in static fields. It then either loads a new scene, whose
 * OnUIResLoaded wires the toggles and sub-panels and applies that state, or it reactivates an
 * existing instance and applies the state at once. CheckFunction gates each tab by its menu type,
 * and OnPreDestroy puts the static state back to its defaults.
 */
using UnityEngine;
using Shop;
using Common;

public class NewShopPanel : MaximizeBasePanel
{
    /// <summary>
    /// Static, so it carries the request from Open into the instance. Both paths clear it after
    /// use, so the gift panel opens at most once per Open call.
    /// </summary>
    private static bool _needOpenCashGiftPanel = false;

    public enum ShopPanelType
    {
        UnDefine,
        ShopPanel,
        SecretShop,
        ResExchangePanel,
    }

    /// <summary>
    /// Static tab choice that FristOpenPanel reads. OnPreDestroy resets it to ShopPanel, so a later
    /// open with no argument starts on the shop tab.
    /// </summary>
    private static NewShopPanel.ShopPanelType OpenFrist = NewShopPanel.ShopPanelType.ShopPanel;
    

    private GameObject m_shopPanelObj;
    public ShopPanel m_shopPanel;

    private GameObject m_SecretShopObj;
    public SecretShop m_SecretShop;

    private GameObject m_ResExchangeObj;
    public ResExchangePanel m_ResExchange;

    private UIToggle m_Shoptog;
    private UIToggle m_Secretshoptog;
    private UIToggle m_ResExChangetog;
    /// <summary>
    /// <param name="paneltype">打开指定界面，默认打开商城界面</param>
    /// <param name="needOpenCashGiftPanel">是否需要打开抽奖界面</param>
    /// </summary>
    /// <returns></returns>
    public static NewShopPanel Open(NewShopPanel.ShopPanelType paneltype = NewShopPanel.ShopPanelType.ShopPanel, bool needOpenCashGiftPanel = false)
    {
        // UnDefine has no case in FristOpenPanel's switch, so it is mapped here to make sure some
        // tab always gets selected.
        if (NewShopPanel.ShopPanelType.UnDefine == paneltype)
        {
            paneltype = NewShopPanel.ShopPanelType.ShopPanel;
        }

        _needOpenCashGiftPanel = needOpenCashGiftPanel;
        OpenFrist = paneltype;
        // Reuses an existing instance: OnUIResLoaded does not run again, so the tab choice and
        // gift flag are applied here once it is active again.
        NewShopPanel panel = Common.UIManager.Instance.FindUISceneByType<NewShopPanel>(true);
        if (null == panel)
        {
            panel = Common.UIManager.Instance.OpenScene<NewShopPanel>("UI/Panel/Shop/NewShopPanel", true, false);
        }
        else
        {
            panel.gameObject.SetActive(true);
            panel.FristOpenPanel();
            // The flag is cleared here because OnUIResLoaded will not run again to use it. The
            // gift panel opens only if CashGiftBag activity data exists right now.
            _needOpenCashGiftPanel = false;
            if (needOpenCashGiftPanel && Singleton<OperationActivity.OperationActivityManager>.Instance.GetDataByType(OperationActivity.OperationActivityType.CashGiftBag) != null)
            {
                OperationActivity.CashGiftPanel.OpenCashPanel();
            }
        }
        return panel;
    }
    /// <summary>
    /// Each tab toggle is tagged with its TMenuType, because CheckFunction casts that data back. A
    /// toggle with no tag would break that cast.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        m_Shoptog = rootTransform.FindChild("PublicUI/TogglesOffset/Toggles/ShopPanel").GetComponent<UIToggle>();
        UICustomDataHolder.Get(m_Shoptog.gameObject).data = TMenuType.Shop;
        m_Secretshoptog = rootTransform.FindChild("PublicUI/TogglesOffset/Toggles/SecretShop").GetComponent<UIToggle>();
        UICustomDataHolder.Get(m_Secretshoptog.gameObject).data = TMenuType.SecretShop;
        m_ResExChangetog = rootTransform.FindChild("PublicUI/TogglesOffset/Toggles/ResExchangePanel").GetComponent<UIToggle>();
        UICustomDataHolder.Get(m_ResExChangetog.gameObject).data = TMenuType.Resolve;

        base.OnUIResLoaded();

        m_shopPanelObj = rootTransform.FindChild("PanelOffset/ShopPanel").gameObject;
        m_shopPanel = m_shopPanelObj.RequireComponent<ShopPanel>();

        m_SecretShopObj = rootTransform.FindChild("PanelOffset/SecretShop").gameObject;
        m_SecretShop = m_SecretShopObj.RequireComponent<Shop.SecretShop>();

        m_ResExchangeObj = rootTransform.FindChild("PanelOffset/ResExchangePanel").gameObject;
        m_ResExchange = m_ResExchangeObj.RequireComponent<ResExchangePanel>();
        EventSound.play(EventSound.TEvent.OpenShop);  //打开商城panel音效

        // Before NGUI starts the toggles, setting their value sets startsActive.
        FristOpenPanel();

        // Cleared before opening, so the gift panel is requested once per load even if the
        // activity data is missing.
        if (_needOpenCashGiftPanel)
        {
            _needOpenCashGiftPanel = false;
            var dataObj = Singleton<OperationActivity.OperationActivityManager>.Instance.GetDataByType(OperationActivity.OperationActivityType.CashGiftBag);
            if (dataObj != null)
            {
                OperationActivity.CashGiftPanel.OpenCashPanel();
            }
        }
    }

    /// <summary>
    /// Toggles that are not main always pass. A main toggle passes only if MainMenuPanel reports
    /// its menu type as active. On the Resolve tab, it also sends a request for exchange resources
    /// when the cached list is empty, so the data is fetched when that tab is first selected.
    /// </summary>
    protected override bool CheckFunction(bool isMain, GameObject go)
    {
        if (!isMain)
        {
            return true;
        }        

        TMenuType t = (TMenuType)UICustomDataHolder.Get(go).data;
        
        if (t == TMenuType.Resolve && MainMenuPanel.IsMenuActive(t) && (Singleton<EquipResolveManager>.Instance.GetExchangeResource.Count == 0))
        {
            Network.Messages.U2GS_RequestExchangeResource req = new Network.Messages.U2GS_RequestExchangeResource();
             Network.Networker.Instance.SendMessage(req);
        }
        return MainMenuPanel.IsMenuActive(t);
    }

    protected override void OnClick_MainToggle(GameObject go)
    {
        base.OnClick_MainToggle(go);
    }

    /// <summary>
    /// Sets exactly one of the three toggles true and the other two false, matching OpenFrist. A
    /// value with no case leaves the toggles as they are.
    /// </summary>
    private void FristOpenPanel()
    {
        switch (OpenFrist)
        {
            case ShopPanelType.ShopPanel:
                {
                    m_Shoptog.value = true;
                    m_Secretshoptog.value = false;
                    m_ResExChangetog.value = false;
                }
                break;
            case ShopPanelType.SecretShop:
                {
                    m_Shoptog.value = false;
                    m_Secretshoptog.value = true;
                    m_ResExChangetog.value = false;
                }
                break;
            case ShopPanelType.ResExchangePanel:
                {
                    m_Shoptog.value = false;
                    m_Secretshoptog.value = false;
                    m_ResExChangetog.value = true;
                }
                break;
        }
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Closes this panel through UIManager. OnPreDestroy then resets the static tab and gift state.
    /// </summary>
    void OnClose(GameObject go)
    {
        Common.UIManager.Instance.CloseScene(this);
    }

    /// <summary>
    /// Resets the static fields before the base teardown, so a stale tab or gift request cannot
    /// carry into the next Open.
    /// </summary>
    protected override void OnPreDestroy()
    {
        _needOpenCashGiftPanel = false;
        EventSound.play(EventSound.TEvent.CloseShop);  //关闭商城panel音效
        OpenFrist = NewShopPanel.ShopPanelType.ShopPanel;
        base.OnPreDestroy();
    }
}
