/*
 * Shows up to six escort carriages the player can plunder, taken from a GS2U_ReturnEscortList
 * message. It also shows the item a plunder costs and how many of that item the player holds.
 * OnUIResLoaded must run before SetData: it caches the UI nodes, hides the six bars and binds
 * their clicks. SetData fills the bars, records each bar's sequence number and selects the first
 * one. A bar click changes the selection, and the plunder button sends the selected sequence
 * number in U2GS_RequestEscortRob and closes the panel.
 */
using Common;
using JsonFx.Json;
using Locale;
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 掠夺界面
/// </summary>
public class PlunderPanel : UIScene
{
    /// <summary>
    /// Maps each filled bar to the carriage sequence number it shows. Entries are overwritten, not
    /// removed, when SetData runs again.
    /// </summary>
    private Dictionary<GameObject, int> m_PlunderBarDic = new Dictionary<GameObject, int>();
    private List<GameObject> m_PlunderBarList = new List<GameObject>();
    private Dictionary<UILabel, string> m_ConsumptionFormat = new Dictionary<UILabel, string>();

    private Transform m_Offset;
    private GameObject m_PlunderProperty;
    private GameObject m_PlunderButton;
    private GameObject m_PItem;

    private UILabel m_Pnum;
    private UILabel m_NoPepole;
    /// <summary>
    /// Number of bar objects, PlunderBar_0 to PlunderBar_5, and also the cap on carriages shown.
    /// </summary>
    private int len = 6;

    /// <summary>
    /// -1 means no carriage is selected; the plunder button refuses to send while this is negative.
    /// </summary>
    private int m_SequenceNumber = -1;//序列号

    private GS2U_ReturnEscortList m_ReturnEscortList;

    public static int m_PlunderNpcId = 403;

    /// <summary>
    /// Highlight of the selected bar, hidden again when another bar is chosen.
    /// </summary>
    private GameObject m_SelectBg;//选中背景

    protected override void OnUIResLoaded()
    {
        m_Offset = this.rootTransform.Find("Offset");
        m_PlunderProperty = m_Offset.Find("PlunderProperty").gameObject;
        m_PlunderButton = m_Offset.Find("PlunderProperty/SlevelPlunder/PlunderButton").gameObject;
        m_Pnum = m_Offset.Find("PlunderProperty/SlevelPlunder/PlunderNum").GetComponent<UILabel>();
        m_PItem = m_Offset.Find("PlunderProperty/SlevelPlunder/PItem").gameObject;
        m_NoPepole = m_Offset.Find("PlunderProperty/AlevelPlunder/NoPepole").GetComponent<UILabel>();
        m_NoPepole.gameObject.SetActive(false);
        var maptexture = m_Offset.FindChild("InnerPanel").GetComponent<UITexture>();
        TextureLoader.AsyncLoadTexture("Textures/map/map208", delegate(UnityEngine.Object retObject)
        {
            var tex = retObject as Texture2D;
            if (maptexture != null)
            {
                if (tex != null)
                {
                    maptexture.mainTexture = tex;
                    TextureLoader.ResizeUIByObj(maptexture, retObject);
                    // The fixed 414 by 455 size is applied after ResizeUIByObj, so it overrides
                    // whatever size that call set.
                    maptexture.width = 414;
                    maptexture.height = 455;
                }
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        }, (int)EResType.OldUI);

        for (int i = 0; i < len; i++)
        {
            var go = m_Offset.Find("PlunderProperty/AlevelPlunder/PlunderBar_" + i).gameObject;

            // Assigning with = replaces any earlier click handler on the bar. Bars start hidden
            // until SetData fills them.
            UIEventListener.Get(go).onClick = this.btnChoosePlunderHanlder;
            go.SetActive(false);
            this.m_PlunderBarList.Add(go);
        }

        UIEventListener.Get(m_PlunderButton).onClick = this.btnPlunderButtonHandler;
        UIEventListener.Get(m_Offset.Find("Btns/CloseBtn").gameObject).onClick = this.btnClosePanelHandler;
    }

    void btnChoosePlunderHanlder(GameObject go)
    {
        if (m_SelectBg != null)
        {
            m_SelectBg.SetActive(false);
        }
        // The lookup needs an entry for the bar; bars only become visible in SetData after their
        // entry is written.
        m_SequenceNumber = this.m_PlunderBarDic[go];

        m_SelectBg = go.transform.Find("SelectBg").gameObject;
        m_SelectBg.SetActive(true);
    }

    public void SetData(GS2U_ReturnEscortList msg)
    {
        m_ReturnEscortList = msg;

        clearData();
        // The selection is reset before refilling, then set again to the first carriage when the
        // list is not empty.
        m_SequenceNumber = -1;

        if (m_ReturnEscortList != null && m_ReturnEscortList.m_etlist != null && m_ReturnEscortList.m_etlist.Count > 0)
        {
            m_NoPepole.gameObject.SetActive(false);

            // Carriages past the sixth are not shown.
            for (int i = 0; i < m_ReturnEscortList.m_etlist.Count && i < len; i++)
            {
                this.m_PlunderBarList[(int)i].SetActive(true);
                this.m_PlunderBarDic[m_PlunderBarList[(int)i]] = (int)m_ReturnEscortList.m_etlist[i].m_sequenceNumber;

                UILabel lable_Consumption = m_PlunderBarList[(int)i].transform.Find("Consumption_0").GetComponent<UILabel>();
                // Formats the label's original prefab text, which must hold a {0} slot; it is kept
                // so later calls format from the same text.
                string fmt;
                if (!m_ConsumptionFormat.TryGetValue(lable_Consumption, out fmt))
                {
                    fmt = lable_Consumption.text;
                    m_ConsumptionFormat[lable_Consumption] = fmt;
                }
                lable_Consumption.text = string.Format(fmt, m_ReturnEscortList.m_etlist[i].m_roleName);

                UILabel lable_PlunderNum = m_PlunderBarList[(int)i].transform.Find("txtPlundernum_0").GetComponent<UILabel>();

                // Shows the current over the maximum plunder count, e.g. 1/3.
                lable_PlunderNum.text = m_ReturnEscortList.m_etlist[i].m_cur_RobNumber + "/" + m_ReturnEscortList.m_etlist[i].m_max_RobNumber;

                // Selecting the first bar runs the click handler, which shows its highlight and
                // sets m_SequenceNumber.
                if (i == 0)
                {
                    btnChoosePlunderHanlder(this.m_PlunderBarList[(int)i]);
                }
            }
        }
        else
        {
            m_NoPepole.gameObject.SetActive(true);
        }

        // Only the first row of robbery_item is used, read as the item id followed by the required
        // count.
        int[][] goodsdata = Database.Cfgglobalsetup.GetIntArray_2d("robbery_item");

        if (goodsdata != null)
        {
            SetItemData(goodsdata, m_PItem, m_Pnum);
        }
    }
    void SetItemData(int[][] gl, GameObject parent, UILabel txtNum)
    {
        // Requires gl to have at least one row of two values: good[0] is the item id and good[1]
        // the required count.
        var good = gl[0];
        var count = good[1];
        int itemid = good[0];
        Database.Cfgitem nItem = null;
        GoodGrid sysgood = null;
        // Ids below LargePack are the only ones looked up; for any other id sysgood stays null and
        // no icon is placed.
        bool isMoney = itemid < (int)UICommon.ItemType.LargePack;
        if (isMoney)
        {
            nItem = Database.Cfgitem.GetFromDict(itemid);
        }
        if (isMoney && nItem != null)
        {
            sysgood = GoodGrid.Create(nItem, count);
        }
        if (sysgood != null)
        {
            sysgood.gameObject.name = itemid.ToString();
            // Icon is drawn above BG by depth, and the grid's own Num label is hidden because the
            // count is shown in txtNum instead.
            sysgood.transform.Find("Icon").GetComponent<UISprite>().depth = 9;
            sysgood.transform.Find("Num").gameObject.SetActive(false);
            sysgood.transform.Find("BG").GetComponent<UISprite>().depth = 8;
            Transform nTransform = sysgood.transform;
            // Reparented under the parent node with its local transform reset, so it sits at the
            // node's origin on the same layer.
            nTransform.parent = parent.transform;
            nTransform.localPosition = Vector3.zero;
            nTransform.localRotation = Quaternion.identity;
            nTransform.localScale = Vector3.one;
            sysgood.gameObject.layer = parent.layer;
        }

        int itemCount = Goods.BackpackInfoManager.Instance.GetItemCountInBag(itemid);

        string strNum = string.Empty;
        // Zero or less shows a 0 after an NGUI colour tag, so it appears in red. Holding none of
        // an item that costs 5 gives [ff0000]0/5, and holding 2 gives 2/5.
        if (itemCount <= 0)
        {
            strNum = string.Format("[ff0000]{0}", 0);
        }
        else
        {
            strNum = itemCount.ToString();
        }
        txtNum.text = string.Format("{0}/{1}", strNum, count);
    }

    void btnPlunderButtonHandler(GameObject go)
    {
        Database.Cfgmapsetting mapsetting = Database.Cfgmapsetting.Get(EscortBuyPanel.m_EscortMapid);

        // If the escort map's scene asset check fails, the click is dropped without a message,
        // before the selection is checked.
        if (!ResourcePatch.CheckSceneAssetFile(mapsetting.id, mapsetting.GetLevelName()))
        {
            return;
        }

        if (m_SequenceNumber < 0)
        {
            //没有选中
            Common.Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Plunder_No_carriage), null, null, 0, MsgPriority.Low, true, true);
            return;
        }
        U2GS_RequestEscortRob u2gs = new U2GS_RequestEscortRob();
        // Narrowed to ushort for the message; the value came from m_sequenceNumber in the escort
        // list.
        u2gs.m_sequenceNumber = (ushort)m_SequenceNumber;
        Networker.Instance.SendMessage(u2gs);

        // Closes right after sending, without waiting for a reply.
        ClosePanel();
    }

    void btnClosePanelHandler(GameObject go)
    {
        ClosePanel();
    }

    public void ClosePanel()
    {
        Common.UIManager.Instance.CloseScene(this, true);
    }

    void clearData()
    {
        // Only hides the bars; dictionary entries and cached formats stay for the next SetData.
        for (int i = 0; i < this.m_PlunderBarList.Count; i++)
        {
            //处理没有的单位信息
            this.m_PlunderBarList[(int)i].SetActive(false);
        }
    }

    protected override void OnPreDestroy()
    {
        m_ReturnEscortList = null;
        m_SelectBg = null;
        m_SequenceNumber = -1;
    }
}
