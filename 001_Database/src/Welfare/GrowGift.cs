/*
 * Shows the growth-fund panel: a purchase button for one mall item and a list of level-gated
 * diamond gifts built from every Cfgkoreangift row. OnStart finds the widgets, wires the buy
 * button, subscribes GiftInfoChange to setting updates, fills fixed text, reads the packed gift
 * state and builds the gift list. It then loads two textures and asks ShopManager for the growth
 * mall entry, whose reply sets m_mallInfo and the price label. The packed state holds per-gift
 * claim bits in its low 16 bits and the bought flag in its high 16 bits, and it is reread whenever
 * the KoreaGift setting changes. OnPreDestroy unloads the textures and removes the subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Game;
using static Game.Sig;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using Res;
using Shop;
using Database;

namespace Welfare
{
    /// <summary>
    /// 成长基金
    /// </summary>
    public class GrowGift: UIScene
    {
        const string m_bgPath = "Textures/UI/Mount_bak";
        const string m_npcPath = "Textures/Image_npc/NpcShow_18";
        const string m_giftItemPath = "UI/Panel/WelfarePanel/GrowGiftItem";
        const string m_priceFormat = "#,##0";

        Transform m_giftList;

        Transform m_buyBtn;

        /// <summary>
        /// Price text, written by OnGetMallInfo from the mall price and by OnRecvPushPayList from a
        /// pay entry.
        /// </summary>
        UILabel needLabel;

        // 礼包领取情况
        ushort m_giftReceiveState;
        // 礼包是否开放
        bool m_giftOpen;

        TPayData m_payData;
        /// <summary>
        /// Growth mall entry chosen by OnGetMallInfo; it is null until that reply arrives or when
        /// the reply has no entry with m_mainmenu 7, and the buy button does nothing while it is
        /// null.
        /// </summary>
        MallInfo m_mallInfo;

        // 礼包位置
        Vector3 m_giftBeginPos = new Vector3(-191f, 166f, 0f);
        /// <summary>
        /// Each gift item sits one interval below the previous: index i lands at m_giftBeginPos - i
        /// * interval, so index 2 is at (-191, 38, 0).
        /// </summary>
        Vector3 m_giftIntervalPos = new Vector3(0f, 64f, 0f);

        protected override void OnStart()
        {
            Transform root = rootTransform;
            m_giftList = NGUITools.FindChild(root, "Left/GiftShow/List");
            m_buyBtn = NGUITools.FindChild(root, "Right/BuyBtn");
            needLabel = NGUITools.FindChildComponent<UILabel>(rootTransform, "Left/Title/Label");
            // With a right pivot, the price text grows leftward from the fixed position set next.
            needLabel.pivot = UIWidget.Pivot.Right;
            needLabel.transform.localPosition = new Vector3(-95f, 174f, 0f);

            UIEventListener.Get(m_buyBtn.gameObject).onClick += delegate(GameObject go)
            {
                // m_giftOpen comes from the high half of the gift setting and is treated here as
                // already bought, so only a prompt is shown.
                if (m_giftOpen)
                {
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.Instance.GetText(TextDef.already_buy), null, null, 0, MsgPriority.Low, true, true);
                }
                else
                {
                    if (m_mallInfo != null)
                    {
                        int originPrice = 0;
                        WealthType wealthType = WealthType.BindDiamond;
                        // Diamonds win when both prices are set; with neither, the price stays 0
                        // and the type stays BindDiamond.
                        if (m_mallInfo.m_gold > 0)
                        {
                            wealthType = WealthType.Diamond;
                            originPrice = m_mallInfo.m_gold;
                        }
                        else if (m_mallInfo.m_bind_gold > 0)
                        {
                            wealthType = WealthType.BindDiamond;
                            originPrice = m_mallInfo.m_bind_gold;
                        }
                        // Integer percent discount, floored and never below 1: gold 980 with
                        // rebate 80 costs 784, while a price of 1 with rebate 50 gives 0, raised
                        // to 1.
                        int costPrice = originPrice * m_mallInfo.m_rebate / 100;
                        costPrice = Math.Max(costPrice, 1);

                        Scene scene = WorldState.activeScene;
                        LocalPlayer player = scene == null ? null : scene.GetLocalPlayer();
                        // Bind diamonds are checked against the BindGold attribute and diamonds
                        // against Gold; with no scene or player, the balance stays 0 and the
                        // short-of-funds branch runs.
                        var needWealthType = wealthType == WealthType.BindDiamond ? RolebaseAttribute.BindGold : RolebaseAttribute.Gold;
                        int priceNum = 0;
                        if (player != null)
                        {
                            priceNum = (int)player.props.GetBaseProp<int>(needWealthType);
                        }
                        if (priceNum >= costPrice)
                        {
                            Network.Messages.U2GS_ItemBuyRequest2 msg = new Network.Messages.U2GS_ItemBuyRequest2();
                            msg.m_db_id = m_mallInfo.m_db_id;
                            msg.m_itemid = m_mallInfo.m_itemid;
                            msg.m_itemnum = m_mallInfo.m_buyNumDefalut;
                            msg.m_moneytype = (sbyte)wealthType;
                            Networker.Instance.SendMessage(msg);
                        }
                        else
                        {
                            ButtonInformation rechargeInfo = new ButtonInformation();
                            ButtonInformation cancelInfo = new ButtonInformation();

                            rechargeInfo.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.recharge);
                            cancelInfo.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                            // 充值
                            rechargeInfo.buttonDelegate = delegate(GameObject o)
                            {
                                RechargeData.RequstBuy(string.Empty, TRechargeType.cash, true);
                            };

                            // Lacking bind diamonds shows only a prompt; lacking diamonds opens a
                            // dialog whose recharge button calls RechargeData.RequstBuy.
                            if (wealthType == WealthType.BindDiamond)
                            {
                                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Singleton<TextManager>.Instance.GetText(TextDef.D_2), null, null, 0, MsgPriority.Low, true, true);
                            }
                            else
                            {
                                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, Singleton<TextManager>.Instance.GetText(TextDef.push_mall_diamond),
                                    rechargeInfo, cancelInfo, 0, MsgPriority.Low, true, true);
                            }
                        }
                    }
                }
            };

            // Paired with the removal in OnPreDestroy, so the handler is detached when the panel
            // is destroyed.
            Setting.slot_RecvSettingInfoEX += GiftInfoChange;

            // FillString needs m_buyBtn found above, and GetGiftInfo must run before LoadGiftList
            // because InitGiftInfo reads the claim bits through IsGiftReceived.
            FillString();
            GetGiftInfo();
            LoadGiftList();
            // SetBuyState always leaves the buy button enabled and white; whether a click buys or
            // only prompts is decided at click time from m_giftOpen.
            SetBuyState();

            LoadTexture();
            // 调用商城接口，获取折扣价格
            ShopManager.Instance.QueryMallData(TMallType.Growth, OnGetMallInfo);
        }

        void OnRecvPushPayList(TRechargeType type, List<TPayData> rcData)
        {
            // Only pack pay lists are used, and the call is ignored once the panel compares equal
            // to null.
            if (type != TRechargeType.packs || this == null)
            {
                return;
            }
            if (rcData != null && rcData.Count > 0)
            {
                m_payData = rcData[0];
                var value = m_payData.discount_price;
                // The first entry's discount price times 10 is shown with thousand separators, so
                // 1500 displays as "15,000".
                needLabel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.growGift_buy_diamonds), (value * 10).ToString(m_priceFormat));
            }
        }
        void OnGetMallInfo(List<MallInfo> data)
        {
            // Cleared first, so a reply without a matching entry leaves the buy button doing
            // nothing rather than keeping an earlier entry.
            m_mallInfo = null;
            if(data != null)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    MallInfo info = data[i];
                    // The first entry whose m_mainmenu is 7 is taken as the fund item; later
                    // matches are ignored.
                    if (info.m_mainmenu == 7)
                    {
                        m_mallInfo = info;
                        break;
                    }
                }
            }
            if (m_mallInfo != null)
            {
                int originPrice = 0;
                if (m_mallInfo.m_gold > 0)
                {
                    originPrice = m_mallInfo.m_gold;
                }
                else if (m_mallInfo.m_bind_gold > 0)
                {
                    originPrice = m_mallInfo.m_bind_gold;
                }
                // Uses the same diamond-first, floored, at-least-1 price as the buy click, so
                // label and purchase check agree; here the number has no separators, and the label
                // is left unchanged when nothing matched.
                int costPrice = originPrice * m_mallInfo.m_rebate / 100;
                costPrice = Math.Max(costPrice, 1);
                needLabel.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.growGift_buy_diamonds), costPrice);
            }
        }
        protected override void OnPreDestroy()
        {
            // Unloads every texture kept by the async loads, then empties the list so none is
            // unloaded twice.
            for (int i = 0; i < m_dynaUsedTextures.Count; ++i)
            {
                Texture2D tex = m_dynaUsedTextures[i];
                TextureLoader.UnloadTexture(ref tex);
            }
            m_dynaUsedTextures.Clear();

            Setting.slot_RecvSettingInfoEX -= GiftInfoChange;
        }

        void FillString()
        {
            Transform root = rootTransform;
            UILabel labBuyBtn = NGUITools.FindChildComponent<UILabel>(m_buyBtn, "Label");
            labBuyBtn.text = Locale.TextManager.GetText_S(Locale.TextDef.fashion_buy);

            UILabel labDesc = NGUITools.FindChildComponent<UILabel>(root, "Right/BuyOnce");
            labDesc.text = Locale.TextManager.GetText_S(Locale.TextDef.buy_once);
        }

        void LoadTexture()
        {
            GrowGift tPanel = this;
            TextureLoader.AsyncLoadTexture(m_bgPath, delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (tPanel != null)
                {
                    UITexture bg = NGUITools.FindChild(rootTransform, "Bg").GetComponent<UITexture>();
                    if (bg != null && tex != null)
                    {
                        bg.mainTexture = tex;
                    }
                    // Registered through AddDynaUsedTextures; when the captured panel compares
                    // equal to null, the texture is unloaded at once instead.
                    AddDynaUsedTextures(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                tPanel = null;

            }, 0);

            GrowGift gPanel = this;
            TextureLoader.AsyncLoadTexture(m_npcPath, delegate(UnityEngine.Object retObject)
            {
                Texture2D tex = retObject as Texture2D;
                if (gPanel != null)
                {
                    UITexture npc = NGUITools.FindChild(rootTransform, "Right/Pic").GetComponent<UITexture>();
                    if (npc != null && tex != null)
                    {
                        npc.mainTexture = tex;
                    }
                    AddDynaUsedTextures(tex);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tex);
                }
                gPanel = null;
            }, 0);
        }

        void GiftInfoChange(GameSettingData.GameSettingType type)
        {
            // Only the KoreaGift setting carries the fund state; other setting updates are
            // ignored.
            if (type == GameSettingData.GameSettingType.PlayerVarReadOnly_KoreaGift)
            {
                GetGiftInfo();
                GiftStateChange();
            }
        }

        void GetGiftInfo()
        {
            uint giftInfo = 0;
            // If the lookup leaves 0, every gift reads as unclaimed and the fund as not bought.
            Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.PlayerVarReadOnly_KoreaGift, out giftInfo);

            // The low 16 bits are per-gift claim flags and the high 16 bits the bought flag:
            // 0x00010005 gives state 0x0005 (gifts 1 and 3 claimed) and m_giftOpen true.
            m_giftReceiveState = (ushort)(giftInfo & 0xffff);
            m_giftOpen = ((giftInfo >> 16) > 0);
        }

        bool IsGiftReceived(int giftId)
        {
            // Gift IDs are 1-based, so ID n reads bit n-1. ID 0 or below returns false, and
            // because the state holds only 16 bits, IDs 17 to 32 also return false.
            int bit = giftId - 1;
            return bit >= 0 && ((m_giftReceiveState >> bit) & 0x0001) > 0;
        }
        void LoadGiftList()
        {
            // Items are named by gift ID but positioned by array index, so the on-screen order
            // follows the config array.
            Cfgkoreangift[] gifts = Cfgkoreangift.GetAll();
            int diamondSum = 0;
            if (gifts != null)
            {
                // The level read here decides once which unclaimed gifts are claimable;
                // SetGiftItemState later only handles claimed ones.
                int level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
                for (int i = 0; i < gifts.Length; ++i)
                {
                    Cfgkoreangift gift = gifts[i];
                    GameObject goItem = LoadGiftItem(gift, i);
                    InitGiftInfo(goItem, gift, level);
                    // The title total adds every configured gift's diamonds, claimed or not.
                    diamondSum += gift.diamond;
                }
            }
            FillDiamondNumString(diamondSum);
        }
        void FillDiamondNumString(int diamondNum)
        {
            Transform trans = NGUITools.FindChild(rootTransform, "Left/Title");
            UILabel labDiamondNum = NGUITools.FindChildComponent<UILabel>(trans, "DiamondNum");
            labDiamondNum.text = diamondNum.ToString();
            UILabel labDesc = NGUITools.FindChildComponent<UILabel>(trans, "Desc");
            labDesc.text = string.Empty;
        }

        GameObject LoadGiftItem(Cfgkoreangift gift, int index)
        {
            GameObject goItem = null;
            // The item prefab is loaded synchronously for each gift; if loading fails, null is
            // returned and InitGiftInfo skips that gift.
            UnityEngine.Object objItem = ResManager.Instance.SyncLoadUIAsset<UnityEngine.Object>(m_giftItemPath);
            if (objItem != null)
            {
                goItem = UnityEngine.Object.Instantiate(objItem) as GameObject;
                // SetGiftListState parses this name back to the gift ID when refreshing items.
                goItem.name = gift.id.ToString();
                goItem.transform.parent = m_giftList;
                goItem.transform.localScale = new Vector3(1f, 1f, 1f);
                goItem.transform.localPosition = m_giftBeginPos - index * m_giftIntervalPos;
            }
            return goItem;
        }

        void InitGiftInfo(GameObject go, Cfgkoreangift gift, int lpLevel)
        {
            if (go != null && gift != null)
            {
                Transform trans = go.transform;
                Transform transComp = NGUITools.FindChild(trans, "Button");
                BoxCollider coll = transComp.GetComponent<BoxCollider>();
                UISprite spr = NGUITools.FindChildComponent<UISprite>(transComp, "Background");
                UILabel labBtn = NGUITools.FindChildComponent<UILabel>(transComp, "Label");
                UILabel labReceived = NGUITools.FindChildComponent<UILabel>(trans, "Received");
                UILabel labDiamond = NGUITools.FindChildComponent<UILabel>(trans, "Money");
                labDiamond.text = gift.diamond.ToString();

                // A required level of 1 or less uses the one-time text; higher levels are
                // formatted into the level text.
                if (gift.lv <= 1)
                {
                    UILabel labDesc = NGUITools.FindChildComponent<UILabel>(trans, "Desc");
                    labDesc.text = Locale.TextManager.GetText_S(Locale.TextDef.growGift_getOnce);
                }
                else
                {
                    UILabel labDesc = NGUITools.FindChildComponent<UILabel>(trans, "Desc");
                    labDesc.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.growGift_getByLevel), gift.lv);
                }

                // The received label is prepared for every gift and hidden only for unclaimed
                // ones, so SetGiftItemState only has to show it once the gift is claimed.
                labReceived.text = Locale.TextManager.GetText_S(Locale.TextDef.checkIn_sevenGot);
                labReceived.color = Color.green;

                if (IsGiftReceived(gift.id))
                {
                    transComp.gameObject.SetActive(false);
                }
                else
                {
                    // Unclaimed gifts can be claimed at or above gift.lv; below it, the button is
                    // greyed and its collider disabled so clicks do not register.
                    if (lpLevel >= gift.lv)
                    {
                        labBtn.text = Locale.TextManager.GetText_S(Locale.TextDef.recharge_reward_get);
                        spr.color = Color.white;
                        coll.enabled = true;
                    }
                    else
                    {
                        labBtn.text = Locale.TextManager.GetText_S(Locale.TextDef.equipExchange_levelLower);
                        spr.color = Color.grey;
                        coll.enabled = false;
                    }
                    labReceived.gameObject.SetActive(false);
                }

                UICustomDataHolder.Get(transComp.gameObject).data = gift;
                UIEventListener.Get(transComp.gameObject).onClick += delegate(GameObject o)
                {
                    // Claiming needs the fund bought and sends U2GS_RechargeGettingEvent with type
                    // 101 and the gift ID as its grade; otherwise a confirm-only dialog with the
                    // growGift_requestBuy text is shown.
                    if (m_giftOpen)
                    {
                        Cfgkoreangift giftCfg = (Cfgkoreangift)UICustomDataHolder.Get(o).data;
                        U2GS_RechargeGettingEvent m_msg = new Network.Messages.U2GS_RechargeGettingEvent();
                        m_msg.m_type = 101;
                        m_msg.m_grade = (uint)giftCfg.id;
                        Network.Networker.Instance.SendMessage(m_msg);
                    }
                    else
                    {
                        ButtonInformation affirmInfo = new ButtonInformation();
                        affirmInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.growGift_requestBuy),
                                affirmInfo, null, 0, MsgPriority.Low, true, true);
                    }
                };
            }
        }

        /// <summary>
        /// Runs after the gift state is reread: the buy button is reset and each listed gift is
        /// checked against the new claim bits.
        /// </summary>
        void GiftStateChange()
        {
            SetBuyState();
            SetGiftListState();
        }

        void SetBuyState()
        {
            Transform transComp = m_buyBtn;
            BoxCollider coll = transComp.GetComponent<BoxCollider>();
            UISprite spr = NGUITools.FindChildComponent<UISprite>(transComp, "Background");
            spr.color = Color.white;
            coll.enabled = true;
        }

        void SetGiftListState()
        {
            for (int i = 0; i < m_giftList.childCount; ++i)
            {
                Transform transComp = m_giftList.GetChild(i);
                int giftId = 0;
                // Children whose names do not parse as integers are skipped.
                if (int.TryParse(transComp.name, out giftId))
                {
                    SetGiftItemState(transComp, giftId);
                }
            }
        }

        void SetGiftItemState(Transform trans, int giftId)
        {
            // Only switches items to claimed; an item whose bit is clear is left as it is.
            if (IsGiftReceived(giftId))
            {
                NGUITools.FindChild(trans, "Button").gameObject.SetActive(false);
                NGUITools.FindChild(trans, "Received").gameObject.SetActive(true);
            }
        }
    }
}
