/*
 * Shows the entries of the Cfgangel_investment table as rows the player can buy one by one or all
 * at once, and lets them collect what a bought entry yields. On resource load it builds one grid
 * row per table entry, then sends a query. The GS2U_AngelInvestmentList reply replaces listData
 * and calls ResetUIData to redraw buttons, labels and totals. An entry counts as bought when
 * listData holds a record with its id, and that record's m_isCanGet flag chooses between a collect
 * button and a remaining-count label. Buy requests go out only after a confirm dialog, collect
 * requests go out at once, and id 0 stands in for all entries.
 */
using System;
using Common;
using UnityEngine;
using Locale;
using Network;
using Network.Messages;
using System.Collections.Generic;
using Database;
using static GameSetting;
using UICommon;
using PelnoTra;
public class AngelInvestmentPanel : UIScene
{
    private UILabel lblBtnBuyAll;
    private Transform transBtnBuyAll;
    private Transform transLblAllGeted;
    private UILabel lblCost1;
    private UILabel lblCost2;
    private Transform transGrid;
    private NetMessageReg m_msgReg;
    /// <summary>
    /// True when the last redraw found nothing left to buy; BtnBuyAllHandler then sends a
    /// collect-all request instead of opening the buy-all confirm.
    /// </summary>
    private bool hasBuyAll;

    /// <summary>
    /// Server records from the latest reply; while it is null, every entry is drawn as unbought.
    /// </summary>
    private List<AngelInvestmentData> listData;
    /// <summary>
    /// Entry id from the last row button click, kept so ComfirmBuy can still send it after the
    /// confirm dialog returns.
    /// </summary>
    private int currBuyItemId;

    protected override void OnUIResLoaded()
    {
        // InitComponent must run first because ResetUIData reads the grid rows and labels it
        // finds; this first redraw sees listData as null, so every row shows its buy state until
        // the reply arrives.
        InitComponent();
        ResetUIData();
        // The binding stays registered until OnPreDestroy disposes it, so every later list reply
        // also redraws the panel.
        m_msgReg = new NetMessageReg(
            NetMessageReg.Bind<GS2U_AngelInvestmentList>(OnNetMessage)
            );
        U2GS_QueryAngelInvestment req = new U2GS_QueryAngelInvestment();
        Networker.Instance.SendMessage(req);
        // The callback finds the page again through RechargeActivityPanel instead of using this,
        // so a texture that arrives after the page is gone is unloaded rather than applied.
        TextureLoader.AsyncLoadTexture("Textures/Image_npc/NpcShow_70", retObject =>
        {
            RechargeActivityPanel rchActPanel = UIManager.Instance.FindUISceneByType<RechargeActivityPanel>();
            AngelInvestmentPanel panel = (rchActPanel == null ? null : rchActPanel.GetAngelInvestmentPage());
            Texture2D texture = retObject as Texture2D;
            if (panel != null && texture != null)
            {
                Transform texTrans = panel.rootTransform.Find("Texture");
                if (texTrans != null)
                {
                    UITexture tex = texTrans.GetComponent<UITexture>();
                    if (tex != null)
                    {
                        tex.mainTexture = texture;
                    }
                }
            }
            else
            {
                TextureLoader.UnloadTexture(ref texture);
            }
        });

        // Unlike the first load, the texture here is added to m_dynaUsedTextures whether or not
        // the page was found.
        TextureLoader.AsyncLoadTexture("Textures/UI/QianDao_bak", retObject =>
        {
            RechargeActivityPanel rchActPanel = UIManager.Instance.FindUISceneByType<RechargeActivityPanel>();
            AngelInvestmentPanel panel = (rchActPanel == null ? null : rchActPanel.GetAngelInvestmentPage());
            Texture2D texture = retObject as Texture2D;
            if (panel != null && texture != null)
            {
                UITexture bgTex = panel.rootTransform.FindChild("BG_1").GetComponent<UITexture>();
                bgTex.mainTexture = texture;
                TextureLoader.ResizeUIByObj(bgTex, retObject);
                // The fixed width and height set after ResizeUIByObj replace whatever size that
                // call gave the widget.
                bgTex.width = 732;
                bgTex.height = 526;
            }
            this.m_dynaUsedTextures.Add(texture);
        });
    }

    protected override void OnPreDestroy()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }
    void OnNetMessage(GS2U_AngelInvestmentList msg)
    {
        // A reply without a list is ignored, and the previous data stays on screen.
        if (msg == null || msg.m_lists == null) return;
        listData = msg.m_lists;
        ResetUIData();
    }
    void InitComponent()
    {
        Transform trans = rootTransform;
        lblBtnBuyAll = trans.FindChild("BtnBuyAll/Name").GetComponent<UILabel>();
        transBtnBuyAll = trans.FindChild("BtnBuyAll");
        transLblAllGeted = trans.FindChild("LblAllGeted");
        lblCost1 = trans.FindChild("LblCost1").GetComponent<UILabel>();
        lblCost2 = trans.FindChild("LblCost2").GetComponent<UILabel>();
        trans.FindChild("LblCostInfo").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.angelinvestment_ad);

        transGrid = trans.FindChild("Grid").transform;

        UIEventListener.Get(trans.FindChild("BtnBuyAll").gameObject).onClick += BtnBuyAllHandler;
        // The grid starts with one template row, which is cloned len-1 times and stacked 115 units
        // apart, so row i sits at y = -115*i (row 3 at -345) and child index i matches table index
        // i, which ResetUIData relies on.
        Cfgangel_investment[] dbList = Cfgangel_investment.GetAll();
        int len = dbList.Length;
        GameObject itemObj = transGrid.GetChild(0).gameObject;
        for (int i = 1; i < len; i++)
        {
            GameObject obj = UnityEngine.Object.Instantiate(itemObj) as GameObject;
            obj.transform.parent = transGrid;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, -115 * i, 0);
        }
        for (int i = 0; i < len; i++)
        {
            Cfgangel_investment data = dbList[i];
            Transform t = transGrid.GetChild(i);
            UIEventListener btnBuyEL = UIEventListener.Get(t.FindChild("BtnBuy").gameObject);
            btnBuyEL.onClick += BtnBuyHandler;
            // The row's table id is stored on the button's parameter so BtnBuyHandler can read it
            // back.
            btnBuyEL.parameter = data.id;

            InitItem(t.gameObject, data.item, (uint)data.num1);
            UILabel lblName = t.FindChild("LblName").GetComponent<UILabel>();
            UILabel lblCost = t.FindChild("LblCost").GetComponent<UILabel>();
            Cfgitem info = Cfgitem.GetFromDict(data.item);
            lblName.text = info.name;
            lblCost.text = data.buy.ToString();
        }
    }
    public void ResetUIData()
    {
        Cfgangel_investment[] dbList = Cfgangel_investment.GetAll();
        int buyTotal = 0;
        int saleTotal = 0;
        bool allGeted = true;
        // Reads grid child i for table entry i, so the grid must have at least as many rows as
        // InitComponent made for the table.
        for (int i = 0; i < dbList.Length; i++)
        {
            Cfgangel_investment data = dbList[i];
            AngelInvestmentData serverData = GetAngelInvestmentData(data.id);
            Transform t = transGrid.GetChild(i);
            t.FindChild("BtnBuy/Lbl").GetComponent<UILabel>().text = (serverData == null ?
                TextManager.GetText_S(TextDef.fashion_buy) : TextManager.GetText_S(TextDef.recharge_reward_get));
            // The button shows for unbought entries (labelled buy) and for bought entries that can
            // be collected (labelled get); once an entry is collected, the label below shows
            // m_leftNumber instead.
            t.FindChild("BtnBuy").gameObject.SetActive((serverData == null || serverData.m_isCanGet));
            UILabel lblGeted = t.FindChild("LblGeted").GetComponent<UILabel>();
            if (serverData != null && !serverData.m_isCanGet)
            {
                lblGeted.gameObject.SetActive(true);
                lblGeted.text = string.Format(TextManager.GetText_S(TextDef.can_get_count), serverData.m_leftNumber.ToString());
            }
            else
            {
                lblGeted.gameObject.SetActive(false);
            }
            // Only unbought entries add to the totals; with entries costing 100 and 200 and only
            // the first bought, buyTotal ends at 200.
            buyTotal += serverData == null ? data.buy : 0;
            saleTotal += serverData == null ? data.sale : 0;
            // allGeted stays true only while every entry so far is bought and not collectable;
            // once it turns false it stays false.
            allGeted = allGeted ? (serverData != null && !serverData.m_isCanGet) : allGeted;
        }
        lblCost1.gameObject.SetActive(buyTotal > 0);
        lblCost2.gameObject.SetActive(saleTotal > 0);
        lblCost1.text = "[s]" + buyTotal + "[-]";
        lblCost2.text = saleTotal.ToString();
        lblBtnBuyAll.text = (buyTotal > 0 ? TextManager.GetText_S(TextDef.buy_all) : TextManager.GetText_S(TextDef.get_all));
        // With nothing left to buy, the cost labels hide and the button moves up from y -245 to
        // -200 into the space they left.
        transBtnBuyAll.localPosition = (buyTotal > 0 ? new Vector2(365, -245) : new Vector2(365, -200));
        transBtnBuyAll.gameObject.SetActive(!allGeted);
        transLblAllGeted.gameObject.SetActive(allGeted);
        hasBuyAll = (buyTotal == 0);
    }
    /// <summary>
    /// Linear search by id; returns null when the list has not arrived or has no record for this
    /// entry.
    /// </summary>
    AngelInvestmentData GetAngelInvestmentData(int itemId)
    {
        if (listData == null) return null;
        for (int i = 0; i < listData.Count; i++)
        {
            if (listData[i].m_id == itemId)
            {
                return listData[i];
            }
        }
        return null;
    }
    private void InitItem(GameObject goParent, int itemId, uint itemNum)
    {
        // Without an icon object from ItemSet.SetItem, the row gets no collider and no tooltip.
        GameObject itemBg = ItemSet.SetItem(goParent.gameObject, itemId, itemNum);
        if (itemBg != null)
        {
            itemBg.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
            itemBg.transform.localPosition = new Vector3(-130, 2, 0);

            string lItemId = itemId.ToString();
            // The item id is kept in the object name and parsed back in the click handler to open
            // the tip; a name that does not parse opens nothing.
            itemBg.name = lItemId;
            UIEventListener.Get(itemBg).onClick = delegate(GameObject _go)
            {
                if (_go != null)
                {
                    int itemid = -1;
                    if (int.TryParse(_go.name, out itemid))
                    {
                        Singleton<BaseTips>.Instance.TipsPanelShow(itemid, _go, true, null, null, null, true);
                    }
                }
            };
        }
    }
    void BtnBuyHandler(GameObject go)
    {
        UIEventListener eventListener = UIEventListener.Get(go);
        currBuyItemId = (int)eventListener.parameter;

        AngelInvestmentData serverData = GetAngelInvestmentData(currBuyItemId);
        // No server record means the entry is unbought, so a confirm dialog opens and ComfirmBuy
        // sends the purchase; otherwise the entry is bought and the collect request is sent
        // directly.
        if (serverData == null)
        {
            Cfgangel_investment infoDB = Cfgangel_investment.Get(currBuyItemId);
            Cfgitem itemInfo = Cfgitem.GetFromDict(infoDB.item);
            //弹出购买提示窗
            ButtonInformation btnInfo = new ButtonInformation();
            btnInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            btnInfo.buttonFunc = ComfirmBuy;
            ButtonInformation cancelBtnInfo = new ButtonInformation();
            cancelBtnInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            cancelBtnInfo.buttonFunc = null;
            // Format arguments are quantity num1, the item name, and two zeros for the remaining
            // placeholders of the shared shop text.
            string showInfo = string.Format(TextManager.GetText_S(TextDef.shop_buyConfirm), new object[]{infoDB.num1, itemInfo.name, 0, 0});
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showInfo, btnInfo, cancelBtnInfo, 0, MsgPriority.Low);
        }
        else
        {
            U2GS_AngelInvestmentGet req = new U2GS_AngelInvestmentGet();
            // The table id is sent as a ushort by way of its string form.
            req.m_id = ushort.Parse(currBuyItemId.ToString());
            Networker.Instance.SendMessage(req);
        }
    }
    void ComfirmBuy()
    {
        U2GS_AngelInvestment req = new U2GS_AngelInvestment();
        req.m_id = ushort.Parse(currBuyItemId.ToString());
        Networker.Instance.SendMessage(req);
    }

    void BtnBuyAllHandler(GameObject go)
    {
        // hasBuyAll false means at least one entry still costs something, so buying all needs
        // confirmation.
        if (!hasBuyAll)
        {
            //弹出购买提示窗
            ButtonInformation btnInfo = new ButtonInformation();
            btnInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            btnInfo.buttonFunc = ComfirmBuyAll;
            ButtonInformation cancelBtnInfo = new ButtonInformation();
            cancelBtnInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            cancelBtnInfo.buttonFunc = null;
            string showInfo = TextManager.GetText_S(TextDef.trade_buyTip);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showInfo, btnInfo, cancelBtnInfo, 0, MsgPriority.Low);
        }
        else
        {
            U2GS_AngelInvestmentGet req = new U2GS_AngelInvestmentGet();
            // Id 0 in place of an entry id makes this collect request cover all entries, matching
            // ComfirmBuyAll below.
            req.m_id = 0;
            Networker.Instance.SendMessage(req);
        }
    }

    void ComfirmBuyAll()
    {
        U2GS_AngelInvestment req = new U2GS_AngelInvestment();
        req.m_id = 0;
        Networker.Instance.SendMessage(req);
    }
}
