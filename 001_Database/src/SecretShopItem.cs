/*
 * Shows one mysterious-shop entry and sends its purchase request. SetData stores the server entry
 * and level phase, then InitItem rebuilds the icon, name, discount badge, price, stock and
 * currency icon from that entry and the shop config. SetOpenSelect plays a timed highlight tween
 * and keeps its timer id in timeID so that Destroy can cancel it. SendBuyItemInfo builds the buy
 * message from the same stored entry.
 */
using Database;
using Goods;
using Locale;
using Network.Messages;
using UICommon;
using UnityEngine;
using Common;

public class SecretShopItem : MonoBehaviour
{
    public GameObject m_item;
    public GameObject m_selectBg;
    public Transform m_mask;
    public int m_LvlPhase;
    public MysteriousShopItem m_MysteriousShopItem;
    public UILabel m_Discount;
    public UILabel m_itemName;
    public UILabel m_price;
    public UILabel m_number;
    public UISprite m_moneyIcon;

    /// <summary>
    /// Listener on this object; OnClickItem raises its onClick again with this object as the
    /// sender.
    /// </summary>
    private UIEventListener m_currListener;
    private UISprite m_DiscountSprite;
    /// <summary>
    /// Id of the pending SetOpenSelect timeout, removed in Destroy.
    /// </summary>
    int timeID;

    private void Awake()
    {
        m_item = transform.Find("Atrribute/Item").gameObject;
        m_selectBg = transform.Find("Atrribute/SelectBg").gameObject;
        m_mask = transform.Find("Atrribute/mask");
        m_Discount = transform.Find("Atrribute/Discount").GetComponent<UILabel>();
        m_DiscountSprite = m_Discount.transform.Find("Discounttext").GetComponent<UISprite>();
        m_itemName = transform.Find("Atrribute/itemName").GetComponent<UILabel>();
        m_price = transform.Find("Atrribute/tittle/num").GetComponent<UILabel>();
        m_moneyIcon = transform.Find("Atrribute/tittle/icon").GetComponent<UISprite>();
        m_number = transform.FindChild("Atrribute/IsCondition/Num").GetComponent<UILabel>();
        m_mask.gameObject.SetActive(false);
        m_currListener = GetComponent<UIEventListener>();
    }
    public void SetData(MysteriousShopItem mi, int lvlPhase)
    {
        m_MysteriousShopItem = mi;
        m_LvlPhase = lvlPhase;
        InitItem();
    }
    public void InitItem()
    {
        if (m_MysteriousShopItem == null)
        {
            return;
        }
        // A stock of zero shows the mask over the entry, and any other count hides it, so an entry
        // given new data resets correctly.
        if (m_MysteriousShopItem.m_number == 0)
        {
            m_mask.gameObject.SetActive(true);
        }
        else
        {
            m_mask.gameObject.SetActive(false);
        }
        m_selectBg.SetActive(false);
        // Clears the previous icon before a new one is built; Unity's Destroy takes effect at the
        // end of the frame, so the old children still exist until then.
        int count = m_item.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Destroy(m_item.transform.GetChild(i).gameObject);
        }
        Database.Cfgitem mItem = null;
        // Ids below 30000 are looked up as items; other ids get no icon and keep the old name
        // text, since the name is set only when mItem is found.
        bool isItem = m_MysteriousShopItem.m_itemid < 30000;
        if (isItem)
        {
            mItem = Cfgitem.GetFromDict(m_MysteriousShopItem.m_itemid);
        }

        if (isItem && mItem != null)
        {
            ItemSet.SetTipsItem(m_item, mItem.id, 0, false, true);
        }
        // The discount row comes from the shop config matched by level phase and the entry's
        // only_id, and with no match the badge is hidden; mark 1 picks the sale_shop1 sprite, and
        // any other value picks sale_shop.
        Cfgmysterious_shop ms = Cfgmysterious_shop.GetByLevelAndId(m_LvlPhase, (int)m_MysteriousShopItem.m_only_id);
        if (ms != null)
        {
            m_Discount.gameObject.SetActive(true);
            m_Discount.text = ms.Discount;
            m_DiscountSprite.spriteName = ms.mark == 1 ? "sale_shop1" : "sale_shop";
        }
        else
        {
            m_Discount.gameObject.SetActive(false);
        }
        if (mItem != null)
        {
            m_itemName.text = mItem.name;
            m_itemName.color = (Color)GoodsValue.GetColor(mItem.quality);
        }
        m_price.text = m_MysteriousShopItem.m_money.ToString();
        m_number.text = m_MysteriousShopItem.m_number.ToString();
        UIResourPath.SetMoneyIcon((WealthType)m_MysteriousShopItem.m_money_type, m_moneyIcon);
    }
    public void SetOpenSelect()
    {
        // Unity's overloaded == makes this true once the component has been destroyed, so a late
        // call does nothing.
        if (this == null)
        {
            return;
        }
        m_selectBg.SetActive(true);
        TweenScale selectedTweenScale = m_selectBg.GetComponent<TweenScale>();
        if (selectedTweenScale == null)
        {
            return;
        }
        selectedTweenScale.enabled = true;
        selectedTweenScale.Play(true);
        // After 1.6 seconds the tween is played back, disabled and its scale reset to one; the
        // lambda checks again for destruction, since the object may be gone by then.
        timeID = TimerUtil.SetTimeOut(1.6f, () =>
        {
            if (this == null || selectedTweenScale == null)
            {
                return;
            }
            selectedTweenScale.Play(false);
            selectedTweenScale.enabled = false;
            selectedTweenScale.transform.localScale = Vector3.one;
        });
    }
    public void OnClickItem(GameObject go)
    {
        if (m_currListener != null && m_currListener.onClick != null)
        {
            m_currListener.onClick(this.gameObject);
        }
    }

    /// <summary>
    /// 发送购买响应
    /// </summary>
    /// <param name="itemid"></param>
    /// <param name="num"></param>
    public void SendBuyItemInfo(int itemid, int num)
    {
        // The level phase, item id and only_id all come from the state stored by SetData, and num
        // becomes the buy count, cast to uint.
        U2GS_BuyMysteriousShopItem msg = new U2GS_BuyMysteriousShopItem();
        msg.m_lvlPhase = (uint)m_LvlPhase;
        msg.m_buynumber = (uint)num;
        msg.m_itemid = m_MysteriousShopItem.m_itemid;
        msg.m_only_id = m_MysteriousShopItem.m_only_id;
        Network.Networker.Instance.SendMessage(msg);
    }
    private void Destroy()
    {
        m_currListener = null;
        m_MysteriousShopItem = null;
        TimerUtil.RemoveTimeOut(timeID);
    }
}
