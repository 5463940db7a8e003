/*
 * Draws one goods slot from the data object attached to its GameObject and opens a tips panel for
 * it on click. UpdateData stores the two optional tip buttons and finds the Icon, Num, Quality,
 * Selected and Bind children. It fills them for an equipment, item or rune, taking icon and
 * quality frame from config and using defaults when no config is found. Awake hooks the click, and
 * OnTips rereads the attached data and passes along the buttons kept from the last UpdateData.
 */
using PelnoTra;
using UI;
using UnityEngine;
using Common;

/// <summary>
/// 该Goods Widget结构需要有Icon, Num, Quality, Bind, Selected节点
/// </summary>
public class GoodsNodeInfo : MonoBehaviour
{
    ButtonInformation m_buttonOne;
    ButtonInformation m_buttonTwo;

    private void Awake()
    {
        // Hooked once per component, so clicks on this GameObject go to OnTips.
        UIEventListener.Get(gameObject).onClick += OnTips;
    }

    //更新数据时, 原始数据可以依赖于data(一次性数据较多)
    public void UpdateData(ButtonInformation buttonOne = null, ButtonInformation buttonTwo = null)
    {
        m_buttonOne = buttonOne;
        m_buttonTwo = buttonTwo;
        //获取挂在节点上的 Goods
        Goods.GoodsInfoBase info = Common.UICustomDataHolder.Get(gameObject).data as Goods.GoodsInfoBase;
        // Every child must exist: Find returns null for a missing one, and calling GetComponent on
        // that null throws.
        var goodsIcon = transform.Find("Icon").GetComponent<UISprite>();
        var goodsNum = transform.Find("Num").GetComponent<UILabel>();
        var goodsQuality = transform.Find("Quality").GetComponent<UISprite>();
        var goodsSelect = transform.Find("Selected");
        var goodsBind = transform.Find("Bind").GetComponent<UISprite>();

        // Without data every part is hidden, and the type checks below then match nothing.
        if (info == null)
        {
            goodsIcon.gameObject.SetActive(false);
            goodsNum.gameObject.SetActive(false);
            goodsQuality.gameObject.SetActive(false);
            goodsBind.gameObject.SetActive(false);
            goodsSelect.gameObject.SetActive(false);
        }
        else
        {
            goodsIcon.gameObject.SetActive(true);
            goodsNum.gameObject.SetActive(true);
            goodsQuality.gameObject.SetActive(true);
            // The selection marker is always hidden on refresh, while the bind mark follows the
            // data's isBind.
            goodsSelect.gameObject.SetActive(false);
            goodsBind.gameObject.SetActive(info.isBind);
        }
        //根据物品类型分别处理
        Goods.EquipInfo equip = info as Goods.EquipInfo;
        if (equip != null)
        {
            goodsNum.gameObject.SetActive(false);   //装备是单物体, 不应该出现数量显示
            Database.Cfgequipment targetCfg = Database.Cfgequipment.GetFromDict((int)equip.m_id);
            if (targetCfg != null)
            {
                //图片改变
                UIResourPath.SetAllIcon(ResourceType.Equip, goodsIcon, targetCfg.Icon.ToString());
                // Quality frames are set only for values 0 to 5; any other value leaves the
                // sprite's previous frame.
                if (equip.m_quality >= 0 && equip.m_quality <= 5)
                {
                    UIResourPath.SetQualityBgGrid(goodsQuality, equip.m_quality);
                }
            }
            else
            {
                // An equipment id with no config falls back to the default picture and quality 0.
                UIResourPath.SetAllIcon(ResourceType.Equip, goodsIcon, ItemSet.defaultEquipPic.ToString());
                UIResourPath.SetQualityBgGrid(goodsQuality, 0);
            }
        }
        else if (info is Goods.ItemInfo)
        {
            Goods.ItemInfo item = info as Goods.ItemInfo;
            goodsNum.text = UIData.GetStrNum(item.m_count);
            // The count label shows only for stacks above one, so a count of 1 hides it.
            goodsNum.gameObject.SetActive(item.m_count > 1);
            // An empty or negative stack hides the whole slot and skips the icon lookup.
            if (item.m_count <= 0)
            {
                goodsIcon.gameObject.SetActive(false);
                goodsQuality.gameObject.SetActive(false);
                goodsBind.gameObject.SetActive(false);
                goodsSelect.gameObject.SetActive(false);
                return;
            }
            if (item != null)
            {
                Database.Cfgitem targetCfg = Database.Cfgitem.GetFromDict((int)item.m_id);
                if (targetCfg != null)
                {
                    //图片改变 
                    UIResourPath.SetAllIcon(ResourceType.Item, goodsIcon, targetCfg.iconPath.ToString());
                    if (targetCfg.quality >= 0 && targetCfg.quality <= 5)
                    {
                        UIResourPath.SetQualityBgGrid(goodsQuality, (int)targetCfg.quality);
                    }
                }
                else
                {
                    UIResourPath.SetAllIcon(ResourceType.Item, goodsIcon, ItemSet.defaultItemPic.ToString());
                    UIResourPath.SetQualityBgGrid(goodsQuality, 0);
                }
            }
        }
        else if (info is Rune.RuneInfoX)  //符石不考虑数量
        {
            Rune.RuneInfoX runeInfo = info as Rune.RuneInfoX;
            // Runes never show a count, whatever their data holds.
            goodsNum.gameObject.SetActive(false);
            if (runeInfo != null)
            {
                Database.Cfgrune targetCfg = Database.Cfgrune.Get((int)runeInfo.m_id);
                if (targetCfg != null)
                {
                    UIResourPath.SetAllIcon(ResourceType.Rune, goodsIcon, targetCfg.Icon.ToString());
                    if (targetCfg.quality >= 0 && targetCfg.quality <= 5)
                    {
                        UIResourPath.SetQualityBgGrid(goodsQuality, (int)targetCfg.quality);
                    }
                }
                else
                {
                    UIResourPath.SetAllIcon(ResourceType.Rune, goodsIcon, ItemSet.defaultItemPic.ToString());
                    UIResourPath.SetQualityBgGrid(goodsQuality, 0);
                }
            }
        }

    }

    //Click弹出Tips
    public void OnTips(GameObject go)
    {
        //判断物品来源
        Goods.GoodsInfoBase info = Common.UICustomDataHolder.Get(gameObject).data as Goods.GoodsInfoBase;
        // Tips are opened by the data's uid together with the buttons kept from the last
        // UpdateData; with no data, a click does nothing.
        if (info != null)
            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(info.m_uid, gameObject,m_buttonOne, m_buttonTwo);
    }
}
