/*
 * Shows hover or click tip panels for items, equipment, fashion, runes and furniture, keeping one
 * panel of each kind and closing the other kinds before one opens. The public TipsPanelShow
 * overloads take a config id, a backpack uid, a container slot or a goods object. Each one
 * resolves the goods, fills an ItemTipsModel or EquipTipsModel from both the config row and the
 * instance data, and hands the model to a private opener. That opener calls CloseAllTips and
 * fetches the panel from GlobalUI. Goods that are not in the backpack are requested from the
 * server. The request is remembered in the static clickInfo, and the matching reply reopens the
 * tip through the same path. GetTimeDesc turns an expiry or a configured lifetime into the
 * remaining-time text.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using Fashion;
using Game;
using Goods;
using Locale;
using Network;
using Network.Messages;
using Rune;
using UnityEngine;

namespace UICommon
{
    public class BaseTips : Singleton<BaseTips>
    {
        /// <summary>
        /// Remembers the last remote equipment request so that a server reply can be matched to it
        /// and shown at the clicked object. Only two of the buttons are kept, so the reopened tip
        /// never has a third button.
        /// </summary>
        private class ClickInfo
        {
            public ulong uid;
            public GameObject obj;
            public ButtonInformation btnOne;
            public ButtonInformation btnTwo;
        }

        /// <summary>
        /// Passed into the equipment tip model as curEquipInfo, carrying the career and the part
        /// level the tip is shown for.
        /// </summary>
        public class EquipOtherInfo
        {
            public int curCareer;
            //它的部位等级
            public int partLv = -1;//默认没有部位等级
            public EquipOtherInfo(int career, int lv)
            {
                curCareer = career;
                partLv = lv;
            }
        }

        /// <summary>
        /// Last panel fetched for each tip kind. CloseAllTips uses these references, so they must
        /// be set each time a panel opens.
        /// </summary>
        private ItemTips m_itemTips;
        private EquipTips m_equipTips;
        /// <summary>
        /// A second equipment panel, opened as its own scene, that shows beside the main equipment
        /// tip for comparison.
        /// </summary>
        private EquipTips m_compareTips;
        private FashionTips m_fashionTips;
        private RuneTips m_runeTips;
        private FurnitureTips m_furnitureTips;
        private NetMessageReg m_msgReg;
        /// <summary>
        /// Static and shared by every request, so a newer remote query overwrites an older one.
        /// Replies are then accepted only for the uid of the most recent request.
        /// </summary>
        private static ClickInfo clickInfo = new ClickInfo();

        /// <summary>
        /// Binds both server reply types to the handlers below. Nothing arrives until Initialize
        /// has run.
        /// </summary>
        public override void Initialize()
        {
            m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
            {
                NetMessageReg.Bind<GS2U_QueryEquipResult>(OnNetMessage),
                NetMessageReg.Bind<GS2U_QueryItemResult>(OnNetMessage),
            });
        }

        public override void Uninitialize()
        {
            // Nulling the field after Dispose means a second Uninitialize call does nothing.
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }

        private void OnNetMessage(GS2U_QueryEquipResult msg)
        {
            if (msg.m_equipInfo != null)
            {
                EquipInfo equip = new EquipInfo(msg.m_equipInfo);
                // A reply whose uid differs from the last request is dropped, so a stale answer to
                // an earlier click never opens a tip.
                if (null != clickInfo && equip.m_uid == clickInfo.uid)
                {
                    // The reply is routed through the GoodsInfoBase overload, so equipment gets
                    // the equipment tip with isMonopolize at its default of true.
                    TipsPanelShow(equip, clickInfo.obj, clickInfo.btnOne, clickInfo.btnTwo);
                }
            }
        }

        private void OnNetMessage(GS2U_QueryItemResult msg)
        {
            if (msg.m_itemInfo != null)
            {
                ItemInfo item = new ItemInfo(msg.m_itemInfo);
                if (null != clickInfo && item.m_uid == clickInfo.uid)
                {
                    TipsPanelShow(item, clickInfo.obj, clickInfo.btnOne, clickInfo.btnTwo);
                }
            }
        }

        public void SetLockInfo(ulong uid, bool isLock)
        {
            // Applies the lock state only when the open equipment tip shows that same uid. Lock
            // changes for other goods are ignored.
            if(null != m_equipTips && m_equipTips.getUid == uid)
            {
                m_equipTips.SetLock(isLock);
            }
        }

        /// <summary>
        /// 物品Tip面板
        /// </summary>
        private void ItemTips(ItemTipsModel m, ButtonInformation one, ButtonInformation two, ButtonInformation three, bool isMonopolize)
        {
            // Closing by type keeps the item panel itself in place while the other kinds close,
            // and the same panel is then fetched again and refilled.
            CloseAllTips(ItemType.Item);
            m_itemTips = Game.GlobalUI.sharedInstance.Get<ItemTips>(Game.GlobalUI.GroupId.Default);
            if(null != m_itemTips)
            {
                m_itemTips.SetInfo(m, one, two, three);
                // A non-exclusive tip turns off the panel's BoxCollider, so the panel no longer
                // catches clicks through that collider.
                if(!isMonopolize)
                {
                    m_itemTips.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }

        /// <summary>
        /// 装备Tip面板
        /// </summary>
        private void EquipTips(EquipTipsModel m, ButtonInformation one, ButtonInformation two, ButtonInformation three, bool isMonopolize, bool isCompare = false, GameObject changePosObj = null, bool showStrenthBtn = true)
        {
            // The compare path does not call CloseAllTips and opens a separate scene. As a result,
            // the main equipment tip stays up beside it.
            if(!isCompare)
            {
                CloseAllTips(ItemType.Equipment);
                m_equipTips = Game.GlobalUI.sharedInstance.Get<EquipTips>(Game.GlobalUI.GroupId.Default);
                if (null != m_equipTips)
                {
                    // The main tip always passes true, no position object and a visible strengthen
                    // button. Only the compare tip uses the caller's changePosObj and
                    // showStrenthBtn.
                    m_equipTips.SetInfo(m, one, two, three, true, null, true);
                    if (!isMonopolize)
                    {
                        m_equipTips.GetComponent<BoxCollider>().enabled = false;
                    }
                }
            }
            else
            {
                m_compareTips = UIManager.Instance.OpenScene<EquipTips>("UI/Panel/UIToos/EquipTipsPanel", true);
                if (null != m_compareTips)
                {
                    m_compareTips.SetInfo(m, one, two, three, false, changePosObj, showStrenthBtn);
                }
            }
        }

        private void FashionTips(GameObject posObj, int career, FashionData data, bool isMonopolize)
        {
            // Same pattern as the item tip: close the other kinds, fetch the fashion panel, fill
            // it, then drop the collider when the tip is not exclusive.
            CloseAllTips(ItemType.Fashion);
            m_fashionTips = Game.GlobalUI.sharedInstance.Get<FashionTips>(Game.GlobalUI.GroupId.Default);
            if(null != m_fashionTips)
            {
                m_fashionTips.SetInfo(posObj, career, data);
                if (!isMonopolize)
                {
                    m_fashionTips.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }

        private void RuneTips(GameObject cliObj, RuneInfo ri, bool isMonopolize, bool showBtn, int showXQ)
        {
            // The Rune case in CloseAllTips closes only the item, equipment and fashion tips, so
            // an open compare or furniture tip stays up next to a rune tip.
            CloseAllTips(ItemType.Rune);
            m_runeTips = Game.GlobalUI.sharedInstance.Get<RuneTips>(Game.GlobalUI.GroupId.Default);
            if(null != m_runeTips)
            {
                m_runeTips.SetInfo(cliObj, ri, showBtn, showXQ);
                if (!isMonopolize)
                {
                    m_runeTips.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }

        private void FurnitureTip(FurnitureTipsModel m, ButtonInformation one, ButtonInformation two, ButtonInformation three, bool isMonopolize)
        {
            // The Furniture case closes every other kind, including the compare tip.
            CloseAllTips(ItemType.Furniture);
            m_furnitureTips = Game.GlobalUI.sharedInstance.Get<FurnitureTips>(Game.GlobalUI.GroupId.Default);
            if (null != m_furnitureTips)
            {
                m_furnitureTips.SetInfo(m, one, two, three);
                if (!isMonopolize)
                {
                    m_furnitureTips.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }

        /// <summary>
        /// 根据物品类型进行区分关闭Tip面板
        /// </summary>
        /// <param name="type">物品类型</param>
        public void CloseAllTips(ItemType type = ItemType.Count)
        {
            // Each case leaves open the panel of its own kind, because the caller reopens and
            // refills it. The Count default closes all six panels. The sets differ by case:
            // Equipment and Furniture also close the compare tip, while Item and Rune leave it
            // open. Any other type closes nothing.
            switch (type)
            {
                case ItemType.Count:
                    if(null != m_itemTips)
                        UIManager.Instance.CloseScene(m_itemTips);                        
                    if(null != m_equipTips)
                        UIManager.Instance.CloseScene(m_equipTips);
                    if(null != m_fashionTips)
                        UIManager.Instance.CloseScene(m_fashionTips);
                    if(null != m_compareTips)
                        UIManager.Instance.CloseScene(m_compareTips);
                    if(null != m_runeTips)
                        UIManager.Instance.CloseScene(m_runeTips);
                    if(null != m_furnitureTips)
                        UIManager.Instance.CloseScene(m_furnitureTips);
                    break;
                case ItemType.Equipment:
                    if(null != m_itemTips)
                        UIManager.Instance.CloseScene(m_itemTips); 
                    if(null != m_fashionTips)
                        UIManager.Instance.CloseScene(m_fashionTips);
                    if(null != m_compareTips)
                        UIManager.Instance.CloseScene(m_compareTips);
                    if(null != m_runeTips)
                        UIManager.Instance.CloseScene(m_runeTips);
                    if(null != m_furnitureTips)
                        UIManager.Instance.CloseScene(m_furnitureTips);
                    break;
                case ItemType.Item:
                    if(null != m_equipTips)
                        UIManager.Instance.CloseScene(m_equipTips);
                    if(null != m_fashionTips)
                        UIManager.Instance.CloseScene(m_fashionTips);
                    if(null != m_runeTips)
                        UIManager.Instance.CloseScene(m_runeTips);
                    if(null != m_furnitureTips)
                        UIManager.Instance.CloseScene(m_furnitureTips);
                    break;
                case ItemType.Fashion:
                    if(null != m_itemTips)
                        UIManager.Instance.CloseScene(m_itemTips);                        
                    if(null != m_equipTips)
                        UIManager.Instance.CloseScene(m_equipTips);
                    if(null != m_runeTips)
                        UIManager.Instance.CloseScene(m_runeTips);
                    if(null != m_furnitureTips)
                        UIManager.Instance.CloseScene(m_furnitureTips);
                    break;
                case ItemType.Rune:
                    if(null != m_itemTips)
                        UIManager.Instance.CloseScene(m_itemTips);                        
                    if(null != m_equipTips)
                        UIManager.Instance.CloseScene(m_equipTips);
                    if(null != m_fashionTips)
                        UIManager.Instance.CloseScene(m_fashionTips);
                    break;
                case ItemType.Furniture:
                    if (null != m_itemTips)
                        UIManager.Instance.CloseScene(m_itemTips);
                    if (null != m_equipTips)
                        UIManager.Instance.CloseScene(m_equipTips);
                    if (null != m_fashionTips)
                        UIManager.Instance.CloseScene(m_fashionTips);
                    if (null != m_compareTips)
                        UIManager.Instance.CloseScene(m_compareTips);
                    if (null != m_runeTips)
                        UIManager.Instance.CloseScene(m_runeTips);
                    break;
                default:
                    break;
            }
        }

        #region 外部使用接口
        /// <summary>
        /// 系统道具信息Tip面板
        /// </summary>
        /// <param name="itemId">道具配置Id</param>
        /// <param name="isMonopolize">是否独占</param>
        /// <param name="isCangeSeledState">The tip keeps no selection state, so this changes nothing here.</param>
        /// <param name="isCheckEquip">The item id is shown as it is (an equipment id has no item row), so this changes nothing here.</param>
        public void TipsPanelShow(int itemId, GameObject cliObj, bool isBind = false, ButtonInformation buttonOne = null, 
                                  ButtonInformation buttonTwo = null, ButtonInformation buttonThree = null,
                                    bool isMonopolize = true, bool isCangeSeledState = false, bool isCheckEquip = false)
        {
            // An id with no item config row shows nothing.
            Database.Cfgitem item = Database.Cfgitem.GetFromDict(itemId);
            if (null != item)
            {
                TipsPanelShow(item, cliObj, isBind, buttonOne, buttonTwo, buttonThree, isMonopolize);
            }
        }

        /// <summary>
        /// Builds a tip from config alone, with no owned instance. Passing -1 as the expiry makes
        /// GetTimeDesc use the configured usefulLife; a usefulLife of 0 shows the eternal text.
        /// </summary>
        public void TipsPanelShow(Database.Cfgitem item, GameObject cliObj, bool isBind = false,
                                 ButtonInformation buttonOne = null, ButtonInformation buttonTwo = null, 
                                 ButtonInformation buttonThree = null, bool isMonopolize = true)
        {
            if (null == item) return;
            ItemTipsModel m = new ItemTipsModel();
            SetItem(m, item);
            m.clickObj = cliObj;
            m.isBind = isBind;
            m.timeDesc = GetTimeDesc(-1, item.usefulLife);
            ItemTips(m, buttonOne, buttonTwo, buttonThree, isMonopolize);            
        }

        public void TipsPanelShow(GoodsInfoBase goods, GameObject cliObj, 
                                  ButtonInformation one = null, ButtonInformation two = null, ButtonInformation three = null, 
                                  bool isMonopolize = true)
        {
            if (null == goods) return;
            // Equipment is tested before item. Any goods type that is neither EquipInfo nor
            // ItemInfo opens no tip.
            EquipInfo equip = goods as EquipInfo;
            ItemInfo item = goods as ItemInfo;
            if (null != equip)
            {
                EquipTipsPanelShow(equip, cliObj, one, two, three, isMonopolize, null);
            }
            else if (null != item)
            {
                ItemTipsPanelShow(item, cliObj, one, two, three, isMonopolize);
            }
        }
        /// <summary>
        /// 道具信息Tip面板
        /// </summary>
        /// <param name="goodId">道具Id</param>
        /// <param name="cliObj">点击的对象</param>
        /// <param name="buttonOne">按钮一</param>
        /// <param name="buttonTwo">按钮二</param>
        /// <param name="isMonopolize">是否独占</param>
        /// <param name="isCheckEquip">Held equipment already gets the equipment tip, so this changes nothing here.</param>
        public void TipsPanelShow(ulong goodId, GameObject cliObj, 
                                  ButtonInformation buttonOne = null, 
                                  ButtonInformation buttonTwo = null,
                                  ButtonInformation buttonThree = null,
                                  bool isMonopolize = true, bool isCheckEquip = false)
        {
            // The backpack is searched first and the rune manager second. A uid found in neither
            // shows nothing, and the rune path ignores all the buttons.
            GoodsInfoBase goodsInfo = BackpackInfoManager.Instance.GetGoodsByUID(goodId);
            if (null == goodsInfo)
            {
                RuneInfo ri = RuneManager.Instance.GetRuneInfo(goodId);
                if(null != ri)
                {
                    BaseTips.Instance.RuneTipsShow(cliObj, ri, isMonopolize);
                }
            }
            else
            {
                TipsPanelShow(goodsInfo, cliObj, buttonOne, buttonTwo, buttonThree, isMonopolize);
            }
        }

        /// <summary>
        /// Used for goods that may belong to another role. A uid found locally is shown at once.
        /// Otherwise the request is stored in clickInfo and sent to the server, and the tip opens
        /// later in OnNetMessage when the reply arrives.
        /// </summary>
        public void TipsPanelShow(ulong goodId, ulong roleCode, GameObject cliObj, 
                                  ButtonInformation buttonOne = null, 
                                  ButtonInformation buttonTwo = null,
                                  ButtonInformation buttonThree = null,
                                  bool isMonopolize = true)
        {
            GoodsInfoBase goodsInfo = BackpackInfoManager.Instance.GetGoodsByUID(goodId);
            if (null == goodsInfo)
            {
                clickInfo.uid = goodId;
                clickInfo.obj = cliObj;
                clickInfo.btnOne = buttonOne;
                clickInfo.btnTwo = buttonTwo;

                U2GS_QueryEquipByUID queryMsg = new U2GS_QueryEquipByUID();
                queryMsg.m_equipUID = goodId;
                queryMsg.m_roleID = roleCode;
                Networker.Instance.SendMessage(queryMsg);
            }
            else
            {
                TipsPanelShow(goodsInfo, cliObj, buttonOne, buttonTwo, buttonThree, isMonopolize);
            }
        }

        /// <summary>
        /// 道具信息Tip面板-利用道具所在容器以及容器序号
        /// </summary>
        public void TipsPanelShow(ContainerType type, byte sortId, 
                                   GameObject cliObj,
                                  UIButtonType buttonOne = UIButtonType.None,
                                  UIButtonType buttonTwo = UIButtonType.None,
                                  UIButtonType buttonThree = UIButtonType.None,
                                  bool isMonopolize = true)
        {
            // An empty slot shows nothing. Each UIButtonType is turned into a ButtonInformation
            // bound to this container and these goods.
            GoodsInfoBase goodsInfo = BackpackInfoManager.Instance.GetGoodsByIndex(type, sortId);
            if (null == goodsInfo) return;                
            ButtonInformation buttonInfoOne = BaseButton.Instance.GetUIButton(buttonOne, type, goodsInfo);
            ButtonInformation buttonInfoTwo = BaseButton.Instance.GetUIButton(buttonTwo, type, goodsInfo);
            ButtonInformation buttonInfoThree = BaseButton.Instance.GetUIButton(buttonThree, type, goodsInfo);
            TipsPanelShow(goodsInfo, cliObj, buttonInfoOne, buttonInfoTwo, buttonInfoThree, isMonopolize);
        }

        /// <summary>
        /// Builds a preview equipment from config with the given quality. If the config row is
        /// missing, ProduceEquip returns null and EquipTipsPanelShow draws nothing.
        /// </summary>
        public void TipsPanelShow(int equipId, int equipQuality, bool isBind, GameObject cliObj)
        {            
            EquipTipsPanelShow(EquipProduced.ProduceEquip(equipId, equipQuality, isBind), cliObj, null, null, null, true, null);
        }

        /// <summary>
        /// The order of the two SetEquip calls matters. The instance overload creates itemInfo as a
        /// new list copied from equip.info. The config overload then appends the skill entries to
        /// that copy, which needs itemInfo already set and leaves the equipment's own list
        /// untouched.
        /// </summary>
        public void EquipTipsPanelShow(EquipInfo equip, GameObject cliObj, ButtonInformation one, ButtonInformation two, ButtonInformation three, 
                                       bool isMonopolize, EquipOtherInfo otherInfo, 
                                       bool isCompare = false, GameObject changePosObj = null, bool showStrentBtn = true)
        {
            if(null != equip)
            {
                EquipTipsModel m = new EquipTipsModel();
                m.equipInfo = equip;
                Cfgequipment cfgEquip = Cfgequipment.GetFromDict((int)equip.m_id);
                m.clickObj = cliObj;
                // With no config row, a usefulLife of 0 is passed. It only matters when endTime is
                // negative.
                m.timeDesc = GetTimeDesc(equip.endTime, cfgEquip == null ? 0 : cfgEquip.usefulLife);
                // Without explicit otherInfo, the tip uses the player's current career and the
                // star level for the config's equipment Type, or type 0 when the config is
                // missing.
                SetEquip(m, equip, otherInfo == null ? new EquipOtherInfo(ItemCheck.GetCareer, Singleton<EquipUpStarManager>.Instance.GetStarLvByType(cfgEquip == null ? (byte)0 : (byte)cfgEquip.Type)) : otherInfo );
                SetEquip(m, cfgEquip);
                EquipTips(m, one, two, three, isMonopolize, isCompare, changePosObj, showStrentBtn);
            }
        }

        /// <summary>
        /// The config is applied before the instance. The binding, count and instance reference
        /// therefore come from the owned item, and a missing config row leaves model.item unset.
        /// </summary>
        public void ItemTipsPanelShow(ItemInfo item, GameObject cliObj,
                                      ButtonInformation one, ButtonInformation two, ButtonInformation three = null,
                                      bool isMonopolize = true)
        {
            if(null != item)
            {
                ItemTipsModel m = new ItemTipsModel();
                Cfgitem cfgItem = Cfgitem.GetFromDict((int)item.m_id);
                m.clickObj = cliObj;
                m.timeDesc = GetTimeDesc(item.endTime, cfgItem == null ? 0 : cfgItem.usefulLife);
                SetItem(m, cfgItem);
                SetItem(m, item);
                ItemTips(m, one, two, three, isMonopolize);
            }
        }

        public void FashionTipsShow(GameObject cliObj, int career, FashionData data, bool isMonopolize = true)
        {
            FashionTips(cliObj, career, data, isMonopolize);
        }

        public void RuneTipsShow(GameObject cliObj, RuneInfo ri, bool isMonopolize = true, bool showBtn = false, int showXQ = 0)
        {
            RuneTips(cliObj, ri, isMonopolize, showBtn, showXQ);
        }

        /// <summary>
        /// Sends only the query. The target object is parked on RuneManager.goForTips and the tip
        /// is not opened here, so whatever handles the reply must read it from there.
        /// </summary>
        public void RuneTipsShow(GameObject cliObj, ulong runeUID)
        {
            RuneManager.Instance.goForTips = cliObj;
            U2GS_QueryRuneTips msg = new U2GS_QueryRuneTips();
            msg.m_runeUID = runeUID;
            Networker.Instance.SendMessage(msg);
        }

        public void FurnitureTipsShow(int furnitureID, GameObject CliObj, bool isMonopolize = true)
        {
            Cfghome_furniture cfg_furniture = Cfghome_furniture.Get(furnitureID);
            if (null == cfg_furniture) return;
            Cfglifeskill_info info = Cfglifeskill_info.Get(cfg_furniture.poolid);
            ButtonInformation buybutton = null;
            // The build button is offered only when the furniture's life-skill recipe has a
            // non-empty first stuff entry. Otherwise the first button slot stays null.
            if (null != info && null != info.stuff && 0 != info.stuff.Length && 0 != info.stuff[0].Length)
            {
                buybutton = new ButtonInformation();
                buybutton.buttonName = TextManager.GetText_S(TextDef.home_build_buyset);
                buybutton.buttonFunc = delegate()
                {
                    // The recipe config is read again at click time, and Making is used only when
                    // the Making skill level is at least the recipe level. For example, level 5
                    // against a level-6 recipe shows the low-skill prompt.
                    short playerLevel = LifeSkillManager.Instance.GetSkillInfo(LifeSkillType.Making).m_level;
                    Cfglifeskill_info ginfo = Cfglifeskill_info.Get(cfg_furniture.poolid);
                    if (playerLevel >= ginfo.level)
                    {
                        LifeSkillManager.Instance.UseLifeSkill(LifeSkillType.Making, 0, cfg_furniture.poolid, 1);
                    }
                    else
                    {
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.home_lowskilllevel), null);
                    }
                };
            }
            // The second button is always present and opens the main menu's Bussy entry. The third
            // slot stays null.
            ButtonInformation otherbutton = new ButtonInformation();
            otherbutton.buttonName = TextManager.GetText_S(TextDef.home_build_ahbuy);
            otherbutton.buttonFunc = delegate()
            {
                MainMenuPanel.MainMenuFunc(TMenuType.Bussy);
            };
            FurnitureTipsModel m = new FurnitureTipsModel();
            m.id = furnitureID;
            m.clickObj = CliObj;
            FurnitureTip(m, buybutton, otherbutton, null, isMonopolize);
        }
        #endregion //外部使用接口

        /// <summary>
        /// The QualityType value 2 is the only case that fills the tier-bonus id and the count of
        /// matching pieces held in the backpack. Skills are added only when itemInfo already
        /// exists, which the call order in EquipTipsPanelShow guarantees.
        /// </summary>
        private void SetEquip(EquipTipsModel model, Cfgequipment info)
        {
            if (null != info)
            {
                if (info.QualityType == 2)
                {
                    model.classId = info.TierBonusID;
                    model.classCount = BackpackInfoManager.Instance.GetEquipCount(info.TierBonusID);
                }
                model.itemName = info.Name;
                model.itemDesc = info.Explain;
                model.itemType = GoodsValue.GetEquipType(info.Class, info.Type);
                model.itemLevel = info.EquipLevel;
                model.itemClasee = info.Class;
                if(null != model.itemInfo)
                {
                    SetPropertyInfo(model.itemInfo, info.Skill1, 0, 0, true);
                    SetPropertyInfo(model.itemInfo, info.Skill2, 0, 0, true);
                }
            }
        }

        /// <summary>
        /// The price shown is the sell price computed from the config id and this instance's
        /// quality.
        /// </summary>
        private void SetEquip(EquipTipsModel model, EquipInfo info, EquipOtherInfo otherInfo)
        {
            if (null != info)
            {
                // The new list holds the same Info objects as the equipment, so appending to it
                // leaves info.info unchanged. Changing an entry's fields would still affect both
                // lists.
                model.itemInfo = new List<Info>(info.info.ToArray());
                model.itemQuality = info.m_quality;
                model.isBind = info.isBind;
                model.curEquipInfo = otherInfo;
                //sell price
                model.itemPrice = (int)PriceMath.CalculateSellPrice((int)info.m_id, info.m_quality);
            }
        }
                
        private void SetItem(ItemTipsModel model, ItemInfo info)
        {
            if (null != info)
            {
                model.isBind = info.isBind;
                // The count is cast down from the instance's m_count to int for display.
                model.itemNum = (int)info.m_count;
                model.itemInfo = info;
            }
        }

        private void SetItem(ItemTipsModel model, Cfgitem info)
        {
            if(null != info)
            {
                model.item = info;
            }
        }

        /// <summary>
        /// A zero key adds nothing. Otherwise the key is cut to a byte, the entry is tagged as a
        /// skill or a base property, and any non-zero calcType becomes true.
        /// </summary>
        private void SetPropertyInfo(List<Info> attributes, int key, float value, int calcType, bool isSkill = false)
        {
            if (key != 0)
            {
                Info info = new Info();
                info.m_propKey = (byte)key;
                if (isSkill)
                {
                    info.m_propType = (int)USE_PROP_TYPE.USE_SKILL;
                }
                else
                {
                    info.m_propType = (int)USE_PROP_TYPE.USE_BASE;
                }
                info.m_propValue = value;
                info.m_calcType = calcType != 0;
                attributes.Add(info);
            }
        }

        /// <summary>
        /// 获取时间描述
        /// </summary>
        /// <param name="time">到期时间</param>
        /// <param name="dbTime">配置的有效时间</param>
        public static string GetTimeDesc(long time, long dbTime = 0, bool isChar = false)
        {
            // The time argument has three meanings. Zero means no expiry. A negative value means
            // use dbTime as the remaining duration. A positive value is an absolute expiry, and
            // the current game time is subtracted from it.
            string text = "";
            if (0 != time)
            {
                time = time < 0 ? dbTime : time - (long)GameTime.GetCurTime;
            }
            // A remaining time of 0 shows the eternal text. This covers no expiry, a configured
            // life of 0, and an expiry exactly equal to the current game time.
            if (0 == time)
            {
                text += TextManager.GetText_S(TextDef.buff_eternal);
            }
            else
            {
                // The countdown text starts with this color tag.
                text += "[ff0000]";
                // Day and hour divisors treat the unit as seconds. For example, 90000 left is over
                // 86400, giving 1 day and a remainder of 3600, whose ceiling is 1 hour, so the
                // result is 1d1h. Exactly 86400 falls to the hour branch as 24h.
                if (time > 86400)
                {
                    text += (int)(time / 86400);  
                    text += isChar ? "d" : TextManager.GetText_S(TextDef.closet_day);
                    time %= 86400;
                    text += (int)Math.Ceiling(time/3600d);
                    text += isChar ? "h" : TextManager.GetText_S(TextDef.hour);
                }
                else if (time > 3600)
                {
                    // Hours are rounded up, so 3601 seconds shows 2 hours.
                    text += (int)Math.Ceiling(time/3600d);
                    text += isChar ? "h" : TextManager.GetText_S(TextDef.hour);
                }
                else
                {
                    // Minutes are also rounded up: 61 seconds gives 2. A time already past expiry
                    // lands here too and gives a zero or negative count.
                    text += (int)Math.Ceiling(time/60d);
                    text += isChar ? "m" : TextManager.GetText_S(TextDef.minute);
                }
            }
            return text.ToString();
        }
    }
}
