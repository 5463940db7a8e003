/*
 * Builds the action buttons shown for an inventory item (use, sell, store, retrieve, equip,
 * unequip, buy back, lock, compose, strengthen, take back) and wires each to either a panel it
 * opens or a network message it sends. GetUIButton is the single entry point: it stores the item
 * and its container type in the shared fields m_info and m_type, then dispatches on the button
 * type to a builder that returns a ButtonInformation, or null when the button should not appear.
 * Most click handlers (the *Mes methods and the UseButton closures) read m_info and m_type when
 * clicked, not when built, so they act on the item most recently passed to GetUIButton. Nearly
 * every handler first calls PanelTool.IsInCross(true) and does nothing when it returns true. Item
 * and equipment configs from Database drive which buttons exist and what confirmations are shown.
 */
using UnityEngine;
using Goods;
using JsonFx.Json;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using System;
using Game;
using MountAndPet;
using UICommon;
using PlayerInfo_Panel;
using Rune;
using Database;
using Common;

namespace UICommon
{
    /// <summary>
    /// 按钮控制类
    /// </summary>
    public class BaseButton : Singleton<BaseButton>
    {

        /// <summary>
        /// 当前操作的信息
        /// </summary>
        GoodsInfoBase m_info;
        /// <summary>
        /// 当前操作的信息所在容器类型
        /// </summary>
        ContainerType m_type;
        /// <summary>
        /// 装备前置判断间隔时间
        /// </summary>
        const float dressWaitTime = 0.5f;
        /// <summary>
        /// 在上一次装备操作与此时间差小于 dressWaitTime 时不发送请求到服务器去
        /// </summary>
        float lastDressTime = 0;

        /// <summary>
        /// 获取按钮信息
        /// </summary>
        /// <param name="type">按钮类型</param>
        /// <param name="useType">物品容器类型</param>
        /// <param name="info">当前查看物品数据</param>
        /// <param name="isTips">是否在tips上获得</param>
        /// <returns></returns>
        public ButtonInformation GetUIButton(UIButtonType type, ContainerType useType, GoodsInfoBase info,bool isTips = true)
        {
            // Both fields are overwritten on every call, before the null check, so even a call
            // with a null item replaces the state that previously built buttons will read when
            // clicked.
            m_type = useType;
            m_info = info;

            // A null item yields no button of any type; the builders below rely on this and use
            // m_info without checking it again.
            if (m_info == null)
            {
                return null;
            }

            // Only Lock receives the button type, and only Compose, Strengthen, TakeBack and Use
            // receive the caller's arguments directly; every other builder works from the fields
            // set above.
            switch (type)
            {
                case UIButtonType.Use:
                    return UseButton(isTips,info);
                case UIButtonType.Remove:
                    return RemoveButton();
                case UIButtonType.MoveIn:
                    return MoveInButton();
                case UIButtonType.MoveOut:
                    return MoveOutButton();
                case UIButtonType.Dress:
                    return DressButton();
                case UIButtonType.Discharge:
                    return DischargeButton();
                case UIButtonType.Recover:
                    return RecoverButton();
                case UIButtonType.Lock:
                    return LockButton(type);
                case UIButtonType.Compose:
                    return CompseButton(useType, info);
                case UIButtonType.Strengthen:
                    return StrengthenButton(useType);
                case UIButtonType.PetCompose:
                    return PetCompseButton();
                case UIButtonType.TakeBack:
                    return TakeBackButton(info);
                default:
                    break;
            }

            // Any button type not listed in the switch falls through to here and produces no
            // button.
            return null;
        }

        /// <summary>
        /// Unlike most builders this one sets buttonDelegate, which takes a GameObject, instead of
        /// buttonFunc. It returns a button only for the general bag (when the inlay-gem menu is
        /// active and the item's useParam2 is positive) or the pet bag (when the Mount menu is
        /// active); any other container gives null.
        /// </summary>
        ButtonInformation CompseButton(ContainerType useType, GoodsInfoBase info)
        {
            ButtonInformation button = new ButtonInformation();
            button.buttonName = TextManager.GetText_S(TextDef.synthesis);
            if (useType == ContainerType.Item_Location_Bag)
            {
                // The bag label is the guild_clear_up text formatted with an empty string for its
                // placeholder.
                button.buttonName = string.Format(TextManager.GetText_S(TextDef.guild_clear_up), "");
                if (MainMenuPanel.IsMenuActive(TMenuType.EquipInlayGem))
                {
                    // The item id is narrowed to int for the config lookup, and the returned entry
                    // is read straight away for useParam2.
                    Database.Cfgitem cfgItem = Database.Cfgitem.GetFromDict((int)info.m_id);
                    if (cfgItem.useParam2 > 0)
                    {
                        // The delegate captures the info parameter rather than reading m_info, so
                        // it opens the inlay panel for the item this button was built for even if
                        // GetUIButton is later called with another item.
                        button.buttonDelegate = delegate(GameObject obj)
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }
                            //打开装备嵌宝石面板
                            InlayGemUpPanel.Open((int)info.m_id);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else if (useType == ContainerType.Item_Location_Pet_Bag)
            {
                // Pet-bag items get an exchange button that closes the player info panel and opens
                // the resource exchange panel on its Chip child page.
                button.buttonName = TextManager.GetText_S(TextDef.equipExchange_toExchange);
                if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
                {
                    button.buttonDelegate = delegate(GameObject obj)
                    {
                        if (PanelTool.IsInCross(true))
                        {
                            return;
                        }
                        // The player info panel is closed before the exchange panel is requested.
                        ClosePlayerInfoPanel();
                        SinglePanelMgr.sharedInstance.GetResExchangePanel(ResExchangeType.Normal, ResExchangeNormalChildType.Chip);
                    };
                    return button;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the pet compose button from the Mount menu state alone; the item and container
        /// are not consulted. It returns null when that menu is inactive.
        /// </summary>
        ButtonInformation PetCompseButton()
        {
            ButtonInformation button = new ButtonInformation();
            button.buttonName = TextManager.GetText_S(TextDef.synthesis);

            if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
            {
                //打开宠物合成面板
                button.buttonDelegate = delegate(GameObject obj)
                {
                    if (PanelTool.IsInCross(true))
                    {
                        return;
                    }
                    ClosePlayerInfoPanel();
                    RidePetPanel.Open();
                };
                return button;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 设置回收按钮信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        ButtonInformation TakeBackButton(GoodsInfoBase info)
        {
            // The take-back button is always built, whatever the container or menu state.
            ButtonInformation button = new ButtonInformation();
            button.buttonName = TextManager.GetText_S(TextDef.home_breed_getback);
            button.buttonDelegate = delegate(GameObject obj)
            {
                if (PanelTool.IsInCross(true))
                {
                    return;
                }

                // The player info panel is closed even when info turns out to be null and no
                // request follows.
                ClosePlayerInfoPanel();

                if (info != null)
                {
                    // The delegate captured the info argument, so the recycle request carries the
                    // uid of the item this button was built for.
                    Singleton<Guild.GuildManager>.Instance.RequestRideRecycle(info.m_uid);
                }
            };
            return button;
        }

        /// <summary>
        /// 设置强化装备按钮信息
        /// </summary>
        /// <param name="useType"></param>
        /// <returns></returns>
        ButtonInformation StrengthenButton(ContainerType useType)
        {
            // Strengthen is offered only for items in the equipment bag or the worn-equipment
            // container, and only while the EquipRefining menu is active; every other case returns
            // null.
            ButtonInformation button = new ButtonInformation();
            button.buttonName = TextManager.GetText_S(TextDef.resource_improve);

            if (useType == ContainerType.Item_Location_Equip_Bag ||
                useType == ContainerType.Item_Location_Dress)
            {
                if (MainMenuPanel.IsMenuActive(TMenuType.EquipRefining))
                {
                    //打开装备强化面板
                    button.buttonFunc = delegate()
                    {
                        if (PanelTool.IsInCross(true))
                        {
                            return;
                        }
                        // This opens the player info panel directly on the Intensify page's
                        // Refining tab, so it does not close that panel first.
                        PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.Refining);
                    };
                    return button;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 设置使用按钮信息
        /// </summary>
        /// <returns></returns>
        ButtonInformation UseButton(bool isTips, GoodsInfoBase goodsInfo = null)
        {
            // m_info is the same object passed to GetUIButton as info; an item without a Cfgitem
            // entry gets no use button.
            Database.Cfgitem itemInfo = Database.Cfgitem.GetFromDict((int)m_info.m_id);

            if (itemInfo == null)
            {
                return null;
            }

            ButtonInformation button = new ButtonInformation();


            // Each jump-page case below replaces the default use action with a handler that opens
            // a feature panel; only unmatched pages and the married Marriage case reach the
            // generic use path after the switch.
            button.buttonName = TextManager.GetText_S(TextDef.goods_use);

            // The config's UseJumpPage integer is cast to the enum. Cases that need a feature
            // return null when MainMenuPanel.IsMenuActive is false for the matching menu, hiding
            // the button.
            switch ((UseJumpPage)itemInfo.UseJumpPage)
            {
                //进入坐骑界面
                case UseJumpPage.Mount:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }
                            ClosePlayerInfoPanel();
                            RidePetPanel.Open();
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入变身界面
                case UseJumpPage.Transform:
                    if (MainMenuPanel.IsMenuActive(TMenuType.TransformP))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }
                            ClosePlayerInfoPanel();
                            // The transform panel is opened with the arguments false and 0 after
                            // the player info panel is closed.
                            TransformPanel.Open(false, 0);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入宝石镶嵌界面
                case UseJumpPage.Gem:
                    if (MainMenuPanel.IsMenuActive(TMenuType.EquipInlayGem))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }
                            // The Gem case keeps the player info panel and reopens it on the
                            // Intensify page's InlayGem tab instead of closing it.
                            PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.InlayGem);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入装备进阶界面
                case UseJumpPage.Improve:
                    if (MainMenuPanel.IsMenuActive(TMenuType.EquipRefining))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }
                            ClosePlayerInfoPanel();
                            // Improve closes the player info panel and then reopens it on the
                            // Refining tab of the Intensify page.
                            PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.Refining);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入时装界面
                case UseJumpPage.Fashion:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Fashion))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }
                            ClosePlayerInfoPanel();
                            // The closet panel is opened with m_info's id read at click time.
                            Closet.UI.ClosetPanel.Open((int)m_info.m_id);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }

                //寻宝图
                case UseJumpPage.Treasure:
                    // The treasure map case has no menu gate, so its button is always returned,
                    // and it passes m_info as it stands at click time to the treasure panel.
                    button.buttonFunc = delegate()
                    {
                        if (PanelTool.IsInCross(true))
                        {
                            return;
                        }
                        ClosePlayerInfoPanel();
                        Singleton<SinglePanelMgr>.Instance.TreasurePanel.SetInfo(m_info);
                    };
                    return button;
                //进入武器升级
                case UseJumpPage.WeaponImprove:
                    if (MainMenuPanel.IsMenuActive(TMenuType.WeaponImprove))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }

                            ClosePlayerInfoPanel();
                            // The weapon improve panel is fetched from GlobalUI's default group
                            // with index 0.
                            GlobalUI.sharedInstance.Get<WeaponImprovePanel>(GlobalUI.GroupId.Default, 0);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入改名字界面
                case UseJumpPage.GuildModifyName:
                    // After the cross check this handler only closes the player info panel; it
                    // opens nothing and sends nothing.
                    button.buttonFunc = delegate()
                    {
                        if (PanelTool.IsInCross(true))
                        {
                            return;
                        }

                        ClosePlayerInfoPanel();
                    };
                    return button;
                //进入武器升星
                case UseJumpPage.WeaponStarUp:
                    if (MainMenuPanel.IsMenuActive(TMenuType.EquipUpStar))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }

                            // The star-up handler checks again at click time: if the server flag
                            // for equipment stars is false or the EquipUpStar menu is no longer
                            // active, it shows a prompt and stops.
                            if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_equipStar) ||
                                !MainMenuPanel.IsMenuActive(TMenuType.EquipUpStar))
                            {
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.personality_noPicFunc));
                                return;
                            }

                            PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.UpStar);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入重铸
                case UseJumpPage.EquipReplace:
                    if (MainMenuPanel.IsMenuActive(TMenuType.EquipReplace))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }
                            // Recast opens the Intensify page's Recast tab without closing the
                            // player info panel first.
                            PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.Recast);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入翅膀升阶界面
                case UseJumpPage.Wing:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Wing))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }
                            ClosePlayerInfoPanel();
                            // The wing panel is requested from SinglePanelMgr after the player
                            // info panel is closed.
                            Singleton<SinglePanelMgr>.Instance.GetWingPanel();
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                case UseJumpPage.Skill:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Skill))
                    {
                        //打开技能升级界面
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }

                            // The Skill case opens the player info panel on its Skill page with no
                            // sub-page.
                            PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Skill);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                case UseJumpPage.Rune:
                    //打开符文镶嵌界面
                    if (MainMenuPanel.IsMenuActive(TMenuType.Rune))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }
                            ClosePlayerInfoPanel();
                            // The rune inlay panel is opened after the player info panel is
                            // closed.
                            RunePanel.Open();
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //打开符文制作界面
                case UseJumpPage.RuneMake:
                    if (MainMenuPanel.IsMenuActive(TMenuType.ResourceMake))
                    {
                        button.buttonFunc = delegate()
                        {
                            if (PanelTool.IsInCross(true))
                            {
                                return;
                            }
                            ClosePlayerInfoPanel();
                            // The RuneMake case is gated by the ResourceMake menu and opens the
                            // resource make panel on its rune page.
                            ResourceMakePanel.OpenWithRune();
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入装备兑换界面
                case UseJumpPage.EquipExchange:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Resolve))
                    {
                        // The three exchange handlers skip the cross check. Each click opens the
                        // shop on its ResExchangePanel page, and when a panel comes back they set
                        // its exchange type to Normal and its child type before refreshing it.
                        button.buttonFunc = delegate()
                        {
                            NewShopPanel panel = null;
                            if (panel == null)
                            {
                                panel = NewShopPanel.Open(NewShopPanel.ShopPanelType.ResExchangePanel, false);
                            }

                            if (panel != null)
                            {
                                panel.m_ResExchange.SetPanelType(ResExchangeType.Normal);
                                // EquipExchange and ResoureExchange both select the Normal child
                                // type, so they open the same page.
                                panel.m_ResExchange.SetResExchangeNormalChildType(ResExchangeNormalChildType.Normal);
                                if (panel.m_ResExchange)
                                    panel.m_ResExchange.UpdateAll();
                            }
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入资源兑换界面
                case UseJumpPage.ResoureExchange:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Resolve))
                    {
                        button.buttonFunc = delegate()
                        {
                            NewShopPanel panel = null;
                            if (panel == null)
                            {
                                panel = NewShopPanel.Open(NewShopPanel.ShopPanelType.ResExchangePanel, false);
                            }

                            if (panel != null)
                            {
                                panel.m_ResExchange.SetPanelType(ResExchangeType.Normal);
                                panel.m_ResExchange.SetResExchangeNormalChildType(ResExchangeNormalChildType.Normal);
                                if(panel.m_ResExchange)
                                    panel.m_ResExchange.UpdateAll();
                            }
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入宠物材料兑换
                case UseJumpPage.PetsMaterialExchange:
                    if (MainMenuPanel.IsMenuActive(TMenuType.Resolve))
                    {
                        button.buttonFunc = delegate()
                        {
                            NewShopPanel panel = null;
                            if (panel == null)
                            {
                                panel = NewShopPanel.Open(NewShopPanel.ShopPanelType.ResExchangePanel, false);
                            }

                            if (panel != null)
                            {
                                panel.m_ResExchange.SetPanelType(ResExchangeType.Normal);
                                // Pet material exchange differs from the two cases above only in
                                // selecting the Coin child type.
                                panel.m_ResExchange.SetResExchangeNormalChildType(ResExchangeNormalChildType.Coin);
                                if (panel.m_ResExchange)
                                    panel.m_ResExchange.UpdateAll();
                            }
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //进入幸运月饼界面
                case UseJumpPage.StarMoon:
                    // StarMoon has no menu gate. Its handler checks the player level against the
                    // config's level at click time and shows the item-level prompt instead of
                    // opening the panel when that check fails.
                    button.buttonFunc = delegate()
                    {
                        if (PanelTool.IsInCross(true))
                        {
                            return;
                        }
                        if (!ItemCheck.CheckLevel(itemInfo.level))
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_itemLevel));
                            return;
                        }
                        ClosePlayerInfoPanel();
                        // SecretboxPanel receives m_info as it stands at click time.
                        SecretboxPanel.Open(m_info);
                    };
                    return button;
                //装备融练
                case UseJumpPage.EquipSmelt:
                    // EquipSmelt and EquipCompound are both gated by the EquipSmelt menu. Their
                    // handlers neither check the cross state nor close the player info panel.
                    if (MainMenuPanel.IsMenuActive(TMenuType.EquipSmelt))
                    {
                        button.buttonFunc = delegate()
                        {
                            PlayerInfo_Panel.PlayerInfoPanel.Open(PlayerInfoPanel.PageType.Intensify, RoleIntensify.IntensifyPage.Smelt);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //装备合成
                case UseJumpPage.EquipCompound:
                    if (MainMenuPanel.IsMenuActive(TMenuType.EquipSmelt))
                    {
                        button.buttonFunc = delegate()
                        {
                            ResourceMakePanel.Open(ResourceMakePanel.ResourcePage.Equips);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //物品合成
                case UseJumpPage.ItemCompound:
                    if (MainMenuPanel.IsMenuActive(TMenuType.ResourceMake))
                    {
                        button.buttonFunc = delegate()
                        {
                            // ItemCompound is gated by the ResourceMake menu and opens the
                            // resource make panel on its Items page.
                            ResourceMakePanel.Open(ResourceMakePanel.ResourcePage.Items);
                        };
                        return button;
                    }
                    else
                    {
                        return null;
                    }
                //使用婚戒
                case UseJumpPage.Marriage:
                    // Marriage has three outcomes: menu inactive gives null; menu active and not
                    // married gives a propose button typed by the item id; menu active and already
                    // married breaks out to the generic use path below.
                    if (MainMenuPanel.IsMenuActive(TMenuType.Marriage))
                    {
                        if (!Singleton<NewMarriageManager>.Instance.isMarrigae)
                        {
                            button.buttonFunc = delegate()
                            {
                                ClosePlayerInfoPanel();
                                // The propose panel receives the ring type looked up from the
                                // config id captured when the button was built.
                                ProposePanel.Open(Singleton<NewMarriageManager>.Instance.GetTypeByItemID(itemInfo.id));
                            };
                            return button;
                        }
                    }
                    else
                    {
                        return null;
                    }
                    // Only the already-married case reaches this break, so a married player sees
                    // an ordinary use button, unless useType is 1.
                    break;


                //戒指烟花展示功能
                case UseJumpPage.PlayGround:
                    // PlayGround has no menu gate and no cross check. It closes the player info
                    // panel before testing IsPlayingSet, so the panel is closed even when the
                    // ride_put prompt blocks the action.
                    button.buttonFunc = delegate()
                    {
                        ClosePlayerInfoPanel();
                        if (Singleton<Guild.GuildManager>.Instance.IsPlayingSet())
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.ride_put));
                            return;
                        }
                        // The facilities panel receives the goodsInfo parameter captured at build
                        // time, not m_info.
                        Guild.GuildFacilitiesPanel.Open(goodsInfo);
                    };
                    return button;
                default:
                    break;
            }

            // For an unmatched jump page, useType 1 means the item gets no use button at all.
            if (itemInfo.useType == 1)
            {
                return null;
            }

            button.buttonName = TextManager.GetText_S(TextDef.goods_use);
            // The generic use handler chooses one of four paths in order: the config's
            // confirmation box, the experience multiplier warning for useType 13, batch handling
            // when not opened from tips, or an immediate use.
            button.buttonFunc = delegate()
            {
                //装备试装是没有前置判断的
                if (PanelTool.IsInCross(true) && itemInfo.useType != 3)
                {
                    return;
                }

                // m_info is read at click time, so the item sent is whichever one GetUIButton
                // received last.
                if (m_info != null)
                {
                    // The quantity comes from ItemTips.curNum, the count held by the tips panel,
                    // narrowed to ushort; this method does not compute it.
                    Action action = () =>
                    {
                        //把道具和数量告诉服务器
                        BackpackInfoManager.SendPlayerUseItem(m_info.m_uid, (int)m_info.m_id,
                            (ushort)ItemTips.curNum);
                    };

                    // When check_box is 1 the use is deferred behind a confirm dialog: the confirm
                    // button runs the send action, and the cancel button is given no handler.
                    if (itemInfo.check_box == 1)
                    {
                        ButtonInformation a_button = new ButtonInformation();
                        ButtonInformation b_button = new ButtonInformation();
                        a_button.buttonName = TextManager.GetText_S(TextDef.C_4);
                        a_button.buttonFunc = delegate()
                        {
                            action.Invoke();
                        };
                        b_button.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                        string str = itemInfo.check_box_text;
                        
                        // For jump page 17 the config's check_box_text is treated as a format
                        // string filled with the item name and useParam2; for other pages the text
                        // is shown as it is.
                        if(itemInfo.UseJumpPage == 17)  //宠物扫荡券
                        {
                            str = string.Format(str, itemInfo.name, itemInfo.useParam2);
                        }
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str,
                            a_button, b_button);
                    }
                    else if (itemInfo.useType == 13) //经验果使用倍数提示
                    {
                        //经验系数, 不包括（角色等级*配置基础经验*怪物等级因子）
                        float factor = RoleAttributePanel.getExpFactor;

                        //使用倍数是怪物加经验比率
                        if (factor > 1 && itemInfo.useParam1 > factor * 100)
                        {
                            // Reached when the experience factor exceeds 1 and useParam1 exceeds
                            // factor×100. With factor 1.5 the threshold is 150: useParam1 200
                            // prompts with 2 and 1.5 filled in, while 120, or any factor of 1 or
                            // less, uses the item at once.
                            ButtonInformation a_button = new ButtonInformation();
                            ButtonInformation b_button = new ButtonInformation();
                            a_button.buttonName = TextManager.GetText_S(TextDef.C_4);
                            a_button.buttonFunc = delegate()
                            {
                                action.Invoke();
                            };
                            b_button.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(TextManager.GetText_S(TextDef.goods_usePrompt), itemInfo.useParam1 * 0.01f, RoleAttributePanel.getExpFactor),
                                a_button, b_button);
                        }
                        else
                        {
                            action.Invoke();
                        }
                    }
                    //物品支持批量使用
                    else if (!isTips)//直接批量使用时没有批量面板
                    {
                        // Batch path for a use clicked outside the tips panel; only ItemInfo
                        // entries carry a stack count here.
                        Goods.ItemInfo item = m_info as ItemInfo;
                        if (item != null)
                        {
                            int m_count = (int)item.m_count;

                            // The usable count is the smaller of the stack size and the config's
                            // useMaxCount: a stack of 5 with useMaxCount 3 gives 3, and a stack of
                            // 1 gives 1.
                            int itemCount = (int)((itemInfo.useMaxCount > m_count) ? m_count : itemInfo.useMaxCount);


                            // With more than one usable, the tips panel opens so a quantity can be
                            // picked. Its buttons are rebuilt through GetUIButton with isTips
                            // true, which resets m_type and m_info to the same values, and their
                            // Use goes down the isTips branch instead of reopening this panel.
                            if (itemCount > 1)
                            {
                                //打开道具tips批量使用道具
                                Singleton<BaseTips>.Instance.ItemTipsPanelShow(item, null, Singleton<BaseButton>.Instance.GetUIButton(UIButtonType.Use,
                                m_type, m_info,true), Singleton<BaseButton>.Instance.GetUIButton(UIButtonType.Remove, m_type, m_info,true));
                            }
                            else
                            {
                                // With a single usable item the use is sent at once.
                                action.Invoke();
                            }
                        }
                        else
                        {
                            // A non-ItemInfo item in the batch path is sent at once.
                            action.Invoke();
                        }
                    }
                    else
                    {
                        // Clicked from the tips panel: send with the count the tips panel
                        // currently holds.
                        action.Invoke();
                    }
                }
            };
            return button;
        }

        /// <summary>
        /// 关闭个人信息界面
        /// </summary>
        void ClosePlayerInfoPanel()
        {
            // Shared by most jump-page handlers so the feature panel they open is not stacked over
            // the player info panel.
            PlayerInfoPanel.Close();
        }

        /// <summary>
        /// 设置转入按钮信息
        /// </summary>
        /// <returns></returns>
        ButtonInformation MoveInButton()
        {
            // Storing is offered only when ItemUseCheck passes for the NoStorage flag; otherwise
            // no button is returned.
            if (ItemUseCheck(ItemOperate.NoStorage))
            {
                return new ButtonInformation()
                {
                    buttonName = TextManager.GetText_S(TextDef.goods_getIn),
                    buttonFunc = MoveInMes
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sends a move from a bag to its matching storage, reading m_info and m_type at click
        /// time.
        /// </summary>
        void MoveInMes()
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }
            if (m_info == null)
            {
                return;
            }
            MoveGoods move = new MoveGoods();
            move.m_itemUID = m_info.m_uid;


            // Each of the four bag kinds maps to its own storage: general, equipment, material and
            // pet.
            if (m_type == ContainerType.Item_Location_Bag)
            {
                move.m_source = (byte)ContainerType.Item_Location_Bag;
                move.m_target = (byte)ContainerType.Item_Location_Storage;
            }
            else if (m_type == ContainerType.Item_Location_Equip_Bag)
            {
                move.m_source = (byte)ContainerType.Item_Location_Equip_Bag;
                move.m_target = (byte)ContainerType.Item_Location_Equip_Storage;
            }
            else if (m_type == ContainerType.Item_Location_Material_Bag)
            {
                move.m_source = (byte)ContainerType.Item_Location_Material_Bag;
                move.m_target = (byte)ContainerType.Item_Location_Material_Storage;
            }
            else if (m_type == ContainerType.Item_Location_Pet_Bag)
            {
                move.m_source = (byte)ContainerType.Item_Location_Pet_Bag;
                move.m_target = (byte)ContainerType.Item_Location_Pet_Storage;
            }
            else
            {
                // Any other container, such as worn equipment or a storage, sends nothing.
                return;
            }
            Networker.Instance.SendMessage(move);
        }

        /// <summary>
        /// 设置收取按钮信息
        /// </summary>
        /// <returns></returns>
        ButtonInformation MoveOutButton()
        {
            // Unlike MoveInButton, retrieving has no operate-flag check; the handler alone decides
            // whether a move is sent.
            return new ButtonInformation()
            {
                buttonName = TextManager.GetText_S(TextDef.goods_getOut),
                buttonFunc = MoveOutMes
            };
        }

        /// <summary>
        /// Mirror of MoveInMes: moves an item from a storage back to its matching bag, reading the
        /// fields at click time.
        /// </summary>
        void MoveOutMes()
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }
            if (m_info == null)
            {
                return;
            }

            MoveGoods move = new MoveGoods();
            move.m_itemUID = m_info.m_uid;

            if (m_type == ContainerType.Item_Location_Storage)
            {
                move.m_source = (byte)ContainerType.Item_Location_Storage;
                move.m_target = (byte)ContainerType.Item_Location_Bag;
            }
            else if (m_type == ContainerType.Item_Location_Equip_Storage)
            {
                move.m_source = (byte)ContainerType.Item_Location_Equip_Storage;
                move.m_target = (byte)ContainerType.Item_Location_Equip_Bag;
            }
            else if (m_type == ContainerType.Item_Location_Material_Storage)
            {
                move.m_source = (byte)ContainerType.Item_Location_Material_Storage;
                move.m_target = (byte)ContainerType.Item_Location_Material_Bag;
            }
            else if (m_type == ContainerType.Item_Location_Pet_Storage)
            {
                move.m_source = (byte)ContainerType.Item_Location_Pet_Storage;
                move.m_target = (byte)ContainerType.Item_Location_Pet_Bag;
            }
            else
            {
                // Items not in one of the four storages send nothing.
                return;
            }

            Networker.Instance.SendMessage(move);
        }

        /// <summary>
        /// 设置丢弃按钮信息
        /// </summary>
        /// <returns></returns>
        ButtonInformation RemoveButton()
        {
            // Selling needs both the NoDiscard check to pass and the item to be unlocked; the
            // label is the sell text.
            if (ItemUseCheck(ItemOperate.NoDiscard))
            {
                // A locked item gets no sell button at all, rather than a disabled one.
                if (m_info.isLock) 
                {
                    return null;
                }
                return new ButtonInformation()
                {
                    buttonName = TextManager.GetText_S(TextDef.goods_sell),
                    buttonFunc = RemoveMes
                };
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sells the current item, asking for confirmation first for valuable goods.
        /// </summary>
        void RemoveMes()
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }
            if (m_info == null)
            {
                return;
            }

            // The sale is a move to ContainerType.UnDefine from the item's current container; the
            // sold sound plays right after the message is sent.
            Action action = () =>
            {
                MoveGoods mg = new MoveGoods();
                mg.m_itemUID = m_info.m_uid;
                mg.m_source = (byte)m_type;
                mg.m_target = (byte)ContainerType.UnDefine;
                Networker.Instance.SendMessage(mg);

                EventSound.play(EventSound.TEvent.Sold);
            };

            // Equipment needs confirmation only at quality 4 or above, so a quality-3 piece sells
            // at once; other goods need it only when their config's Selljudge is non-zero.
            EquipInfo equipInfo = m_info as EquipInfo;
            string name = null;
            if (equipInfo != null)
            {
                if (equipInfo.m_quality >= 4)
                {
                    Database.Cfgequipment cfg = Database.Cfgequipment.GetFromDict((int)m_info.m_id);
                    // When the equipment config is missing, the prompt still shows, with the
                    // placeholder name XXX.
                    name = string.Format(TextManager.GetText_S(TextDef.goods_sellPrompt), GoodsValue.GetRGBColor(equipInfo.m_quality), cfg == null ? "XXX" : cfg.Name);
                }
            }
            else
            {
                Database.Cfgitem item = Database.Cfgitem.GetFromDict((int)m_info.m_id);
                if (item != null && item.Selljudge != 0)
                {
                    name = string.Format(TextManager.GetText_S(TextDef.goods_sellPrompt), GoodsValue.GetRGBColor(item.quality), item.name);
                }
            }

            // No prompt text means no confirmation was needed, so the sale is sent immediately.
            if (string.IsNullOrEmpty(name))
            {
                action.Invoke();
            }
            else
            {
                ButtonInformation a_button = new ButtonInformation();
                ButtonInformation b_button = new ButtonInformation();
                a_button.buttonName = TextManager.GetText_S(TextDef.C_4);
                a_button.buttonFunc = delegate()
                {
                    action.Invoke();
                };
                b_button.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, name,
                    a_button, b_button);
            }
        }

        /// <summary>
        /// 设置装备按钮信息
        /// </summary>
        /// <returns></returns>
        ButtonInformation DressButton()
        {
            // The equip button is always built; all checks happen in DressMes when it is clicked.
            return new ButtonInformation()
            {
                buttonName = TextManager.GetText_S(TextDef.G_8),
                buttonFunc = DressMes
            };
        }

        /// <summary>
        /// Checks run in order: cross state, item presence, awaken state, equipment config, class,
        /// then level; the first failure shows a prompt and stops before any request.
        /// </summary>
        void DressMes()
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }
            if (m_info == null)
            {
                return;
            }
            // While the local player's inAwaken flag is set, equipping is refused with the
            // equip-fail prompt.
            Scene scene = WorldState.activeScene;
            if (scene != null && scene.GetLocalPlayer() != null && scene.GetLocalPlayer().inAwaken)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_equipFail));
                return;
            }
            Database.Cfgequipment ce = Database.Cfgequipment.GetFromDict((int)m_info.m_id);
            if (ce != null)
            {
                // Type 0 equipment skips the class check; any other type must match the base
                // career derived from the player's Career property.
                if (ce.Type != 0 &&
                    ce.Class != Database.Cfgplayer_desc.GetBaseCareer((LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Career))))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_equipCareerFail));
                    return;
                }
                if ( !ItemCheck.CheckLevel((int)ce.EquipLevel) )
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_equipLevelFail));
                    return;
                }
            }
            else
            {
                // Items without a Cfgequipment entry cannot be equipped and show the E_4 prompt.
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.E_4));
                return;
            }
            // Throttle: a click at t=10.0 sends and sets lastDressTime to 10.5; a click at 10.3
            // shows the cooldown prompt; a click at 10.6 sends again.
            Action action = delegate()
            {
                if (Time.time > lastDressTime)
                {
                    MoveGoods move = new MoveGoods();
                    move.m_itemUID = m_info.m_uid;
                    // The source is always the equipment bag, whatever m_type holds.
                    move.m_source = (byte)(int)ContainerType.Item_Location_Equip_Bag;
                    move.m_target = (byte)(int)ContainerType.Item_Location_Dress;
                    Networker.Instance.SendMessage(move);
                    lastDressTime = Time.time + dressWaitTime;
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.trade_opCD));
                }
            };

            action.Invoke();
        }

        /// <summary>
        /// 设置卸下按钮信息
        /// </summary>
        /// <returns></returns>
        ButtonInformation DischargeButton()
        {
            // The unequip button is always built; DischargeMes checks the state when it is
            // clicked.
            return new ButtonInformation()
            {
                buttonName = TextManager.GetText_S(TextDef.fashion_down),
                buttonFunc = DischargeMes
            };
        }

        /// <summary>
        /// Moves the current item from the worn-equipment container back to the equipment bag,
        /// refused during the awaken state just as equipping is.
        /// </summary>
        void DischargeMes()
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }
            if (m_info == null)
            {
                return;
            }
            Scene scene = WorldState.activeScene;
            if (scene != null && scene.GetLocalPlayer() != null && scene.GetLocalPlayer().inAwaken)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.prompt_equipFail));
                return;
            }
            MoveGoods move = new MoveGoods();
            move.m_itemUID = m_info.m_uid;
            move.m_source = (byte)(int)ContainerType.Item_Location_Dress;
            move.m_target = (byte)(int)ContainerType.Item_Location_Equip_Bag;
            Networker.Instance.SendMessage(move);
        }

        /// <summary>
        /// 设置回购按钮信息
        /// </summary>
        /// <returns></returns>
        ButtonInformation RecoverButton()
        {
            // The buy-back label is fixed; only the click handler depends on the item's config.
            ButtonInformation button = new ButtonInformation();
            button.buttonName = TextManager.GetText_S(TextDef.goods_reBuy);

            Database.Cfgitem cfgItem = Database.Cfgitem.GetFromDict((int)m_info.m_id);

            // Pet and secret-chest items use the exchange-based buy-back; everything else,
            // including items without a config entry, uses the plain move.
            if (cfgItem != null && (cfgItem.itemType == (int)ItemType.const_item_type_pet ||
                cfgItem.itemType == (int)ItemType.const_item_type_secretchest))
            {
                button.buttonFunc = PetRecoverMes;
            }
            else
            {
                button.buttonFunc = RecoverMes;
            }
            return button;
        }

        /// <summary>
        /// Buys back the current item by moving it into the bag that matches its runtime type.
        /// </summary>
        void RecoverMes()
        {
            if (PanelTool.IsInCross(true))
            {
                return;
            }
            if (m_info == null)
            {
                return;
            }
            // The checks below use an exact GetType comparison, so a subclass of EquipInfo or
            // ItemInfo matches neither branch and nothing is sent.
            MoveGoods move = new MoveGoods();
            //判断物品是否为装备
            if (m_info.GetType() == typeof(EquipInfo))
            {
                move.m_target = (byte)(int)ContainerType.Item_Location_Equip_Bag;

            }
            else if (m_info.GetType() == typeof(ItemInfo))
            {
                // Plain items without a Cfgitem entry are not bought back.
                if (Database.Cfgitem.GetFromDict((int)m_info.m_id) == null)
                {
                    return;
                }
                move.m_target = (byte)(int)ContainerType.Item_Location_Bag;
            }
            else
            {
                return;
            }
            move.m_itemUID = m_info.m_uid;
            // The source is the container the item was shown in, taken from m_type at click time.
            move.m_source = (byte)(int)m_type;
            Networker.Instance.SendMessage(move);

            //播放购买音效
            EventSound.play(EventSound.TEvent.Buy);
        }

        /// <summary>
        /// Buys back a pet or secret chest through a resource exchange, after confirmation.
        /// </summary>
        void PetRecoverMes()
        {
            if(PanelTool.IsInCross(true))
            {
                return;
            }

            //查找宠物被回收的情况
            Cfgsourceshop sh = Cfgsourceshop.GetPetExchangeSourceshop((int)m_info.m_id);
            // If no exchange entry exists for the item id, clicking does nothing.
            if(sh != null)
            {
                ButtonInformation a_button = new ButtonInformation();
                ButtonInformation b_button = new ButtonInformation();
                Database.Cfgitem srcItem = Database.Cfgitem.GetFromDict((int)m_info.m_id);
                Database.Cfgitem destItem = Database.Cfgitem.GetFromDict(sh.itemid);
                string strName = TextManager.GetText_S(TextDef.pet_to_coin_rewarning);

                // The prompt shows the whole stack times the entry's itemNumber: a stack of 3 with
                // itemNumber 20 gives 60.
                int numberAll = (int)m_info.m_count;

                // Without both the source and target item configs, no dialog is shown.
                if (srcItem != null && destItem != null)
                {
                    strName = string.Format(strName, srcItem.name, numberAll * sh.itemNumber, destItem.name, destItem.name);
                }
                else
                {
                    return;
                }

                a_button.buttonName = TextManager.GetText_S(TextDef.C_4);
                a_button.buttonFunc = delegate()
                {
                    U2GS_ResourceExchange proto = new U2GS_ResourceExchange();
                    proto.m_id = (uint)sh.id;
                    // The stack count captured when the dialog was built is narrowed to ushort;
                    // opType 1 is sent with it.
                    proto.m_itemCount = (ushort)numberAll;
                    proto.m_opType = 1;
                    Network.Networker.Instance.SendMessage(proto);
                };
                b_button.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, strName,
                    a_button, b_button);
            }
        }

        /// <summary>
        /// 设置锁定按钮信息
        /// </summary>
        /// <returns></returns>
        ButtonInformation LockButton(UIButtonType type)
        {
            // Unlike the other builders, the lock button carries its type and no name; the request
            // sends the item uid and its container, both read at click time.
            return new ButtonInformation()
            {
                type = type,
                buttonFunc = delegate()
                {
                    if (PanelTool.IsInCross(true))
                    {
                        return;
                    }
                    if (m_info != null)
                    {
                        U2GS_LockGoods req = new U2GS_LockGoods();
                        req.m_goodsUID = m_info.m_uid;
                        req.m_bagType = (byte)m_type;
                        Networker.Instance.SendMessage(req);
                    }
                }
            };
        }

        /// <summary>
        /// Decides whether an operation is allowed. Items pass when their config's operate field is
        /// 0 or lacks the given flag bit; equipment passes when it has a Cfgequipment entry; a null
        /// item or an item without a config fails.
        /// </summary>
        bool ItemUseCheck(ItemOperate type)
        {
            if (m_info == null)
            {
                return false;
            }

            if (m_info is ItemInfo)
            {
                Database.Cfgitem cfg = Database.Cfgitem.GetFromDict((int)m_info.m_id);
                if (cfg == null)
                {
                    return false;
                }

                // An operate value of 0 allows every operation; otherwise the operation is refused
                // only when its bit is set in operate.
                if (cfg.operate == 0 ||
                    (cfg.operate & (int)type) == 0)
                {
                    return true;
                }

                return false;
            }
            else
            {
                // Equipment ignores the operate flags entirely, so storing and selling depend only
                // on the config entry existing.
                return Database.Cfgequipment.GetFromDict((int)m_info.m_id) != null;
            }
        }  
    }
}
