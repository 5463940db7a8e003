/*
 * Runs a money-tree panel where each click asks the server for a coin harvest. While the daily
 * harvest count is zero no cost is checked; after that, each harvest costs the currency and amount
 * in the Cfgprice row for the next count. Initdata reads the count, the configured limit and the
 * level's coin bonus, and updates the title, progress bar, cost display and button enablement. On
 * the server's acknowledgement, UpdatePanel refreshes that state, shows the coins gained and, when
 * the new count equals a chest threshold from the "coinHand_box" config, flies that chest to the
 * button, plays an effect and hides the chest. Clicks that send a request are throttled to one per
 * m_waitTime seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Daily;
using Locale;
using Database;
using Common;
using PelnoTra;
using UICommon;
using UnityEngine;
using PelroTo;
using Goods;

namespace Welfare
{
    public class MoneyTreePanel : UIScene
    {
        private UISprite m_treasurebox_0;
        private UISprite m_treasurebox_1;
        private UISprite m_treasurebox_2;
        private UILabel m_title;
        private Transform m_diamond;
        private Transform m_gold;       
		private GameObject m_buttonThree;

        private int m_endTime;

        /// <summary>
        /// Earliest Time.time at which the next click may send a request; set after each send.
        /// </summary>
        private float m_initTime;

        private float m_waitTime = 1;

        private int m_MoneyTreeCount;
        private int m_level;

        private const int m_MoneyItemId = 4;
        /// <summary>
        /// Chest config rows; only element [0] of rows 0 to 2 is read, as the harvest count at
        /// which each chest is earned.
        /// </summary>
        private int[][] m_box;

        private int m_maxNum;
        private UISprite m_prograssBar;
        private GameObject m_flyObj;
        private const string m_effect = "ui/vfx_25_99";
        /// <summary>
        /// Handle of the last chest effect played, unloaded when the state is refreshed and when
        /// the panel is destroyed.
        /// </summary>
        private uint m_effectIndex;

        protected override void OnUIResLoaded()
        {
            m_treasurebox_0 = base.rootTransform.FindChild("treasurebox_0").gameObject.GetComponent<UISprite>();
            m_treasurebox_1 = base.rootTransform.FindChild("treasurebox_1").gameObject.GetComponent<UISprite>();
            m_treasurebox_2 = base.rootTransform.FindChild("treasurebox_2").gameObject.GetComponent<UISprite>();
            m_diamond = base.rootTransform.FindChild("Buttons/ButtonThree/diamond");
            m_gold = base.rootTransform.FindChild("Buttons/ButtonThree/gold");
            m_title = base.rootTransform.FindChild("title").GetComponent<UILabel>();
			m_buttonThree = base.rootTransform.FindChild("Buttons/ButtonThree").gameObject;
            m_prograssBar = rootTransform.FindChild("PrograssBar/Bar").gameObject.GetComponent<UISprite>();

			UIEventListener.Get(m_buttonThree).onClick += btnClickHandler;

            // The config must hold at least three rows, because rows 0 to 2 are indexed without
            // checks.
            m_box = Database.Cfgglobalsetup.GetIntArray_2d("coinHand_box");
            Initdata();

            m_treasurebox_0.transform.Find("Num").gameObject.GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.coinhand_boxtime), m_box[0][0]); 
            m_treasurebox_1.transform.Find("Num").gameObject.GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.coinhand_boxtime), m_box[1][0]);
            m_treasurebox_2.transform.Find("Num").gameObject.GetComponent<UILabel>().text = string.Format(TextManager.GetText_S(TextDef.coinhand_boxtime), m_box[2][0]);
            // Chests whose threshold is already reached start hidden; with thresholds 5, 10 and 20
            // and a count of 12, chests 0 and 1 are hidden.
            if (m_MoneyTreeCount >= m_box[0][0])
            {
                m_treasurebox_0.gameObject.SetActive(false);
            }
            if (m_MoneyTreeCount >= m_box[1][0])
            {
                m_treasurebox_1.gameObject.SetActive(false);
            }
            if (m_MoneyTreeCount >= m_box[2][0])
            {
                m_treasurebox_2.gameObject.SetActive(false);
            }

            LoadTexture();
        }

        void Initdata()
        {
            // Unloads any earlier chest effect before the state is redrawn.
            Singleton<VFXManager>.Instance.Unload(m_effectIndex);
            m_MoneyTreeCount = Singleton<DailyManager>.Instance.GetDailyCounter(TDailyCounter.LuckyDrawItemNum);
            m_level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
            CfgindexFunction temp = CfgindexFunction.Get(m_level);
            m_maxNum = Cfgglobalsetup.GetInt("coinHand_limit");
            // Progress is count divided by limit, so 3 of 10 fills 0.3.
            m_prograssBar.fillAmount = (float)m_MoneyTreeCount / m_maxNum;
            if (temp != null)
            {
                string str = TextManager.GetText_S(TextDef.coinhand_show);
                // The title format receives the level's coin bonus, the current count and the
                // limit, in that order.
                m_title.text = string.Format(str, temp.coinAddition, m_MoneyTreeCount, m_maxNum);
            }

			var buttonSprite = m_buttonThree.GetComponent<UISprite>();
            var boxCollider = m_buttonThree.GetComponent<BoxCollider>();
            if(m_MoneyTreeCount > 0)
            {
                m_diamond.gameObject.SetActive(true);
                m_gold.gameObject.SetActive(false);
                // Price rows are keyed by count + 1, the number of the harvest about to be bought,
                // so after 2 harvests the third row gives the cost.
                Database.Cfgprice temp2 = Database.Cfgprice.Get(m_MoneyTreeCount + 1);
                if (temp2 != null)
                {
                    m_diamond.Find("Num").GetComponent<UILabel>().text = temp2.coinBuy.ToString();
                    // The cost icon is the item that stands for the price's currency type, found
                    // through the wealth-type mappings.
                    Database.Cfgitem tempItem = Database.Cfgitem.Get(ItemSet.GetWealthyItemId(RoleDefine.GetWealthTypeOfUseType(temp2.coinType)));

                    if(tempItem != null)
                    {
                        UISprite tempSprite = m_diamond.Find("sp").GetComponent<UISprite>();
                        UIResourPath.SetAllIcon(ResourceType.Item, tempSprite, tempItem.iconPath.ToString());
                    }
                }
            }
            else
            {
                m_diamond.gameObject.SetActive(false);
                m_gold.gameObject.SetActive(true);
            }

            // At the limit, the gold view shows the limit text and the button is greyed with its
            // collider disabled, which overrides the choice made above.
            if(m_MoneyTreeCount >= m_maxNum)
            {
                m_diamond.gameObject.SetActive(false);
                m_gold.gameObject.SetActive(true);
                m_gold.Find("Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.coinhand_limit);
                if (boxCollider != null)
                {
                    boxCollider.enabled = false;
                }
                if (buttonSprite)
                {
                    buttonSprite.color = Color.gray;
                }
            }
            else
            {
                if (boxCollider != null)
                {
                    boxCollider.enabled = true;
                }
                if (buttonSprite)
                {
                    buttonSprite.color = Color.white;
                }
            }
           
        }

        public void UpdatePanel(GS2U_MoneyTreeAck msg)
        {
            // Initdata runs first so that m_MoneyTreeCount holds the new count that the chest
            // checks below compare against.
            Initdata();

            // closeTime becomes 2 when a chest reward is added to the list as a second entry.
            int closeTime = 1;
            List<ShowItemInfo> infolist = new List<ShowItemInfo>();
            ShowItemInfo tempInfo = new ShowItemInfo();
            tempInfo.id = 4u;
            tempInfo.num = msg.m_totalMoney;
            tempInfo.describe = "";
            // The crit text only appears when the multiplier is above 1.
            if (msg.m_rate > 1)
            {
                tempInfo.describe = string.Format(TextManager.GetText_S(TextDef.coinhand_crit), msg.m_rate);
            }
            infolist.Add(tempInfo);
            if (msg.m_boxMoney > 0)
            {
                closeTime = 2;
                tempInfo = new ShowItemInfo();
                tempInfo.id = 4u;
                tempInfo.num = msg.m_boxMoney;
                tempInfo.describe = TextManager.GetText_S(TextDef.coinhand_box);
                infolist.Add(tempInfo);
            }

            SpicalShowPanel.ItemShowOrdinary(delegate(){ItemShowPanel.OpenWithList(infolist, true, closeTime, true);});

            // At most one chest flies per acknowledgement, the first whose threshold equals the
            // new count, and the tween carries it onto the button over 0.7 seconds.
            if (m_MoneyTreeCount == m_box[0][0])
            {
                m_flyObj = m_treasurebox_0.gameObject;
                var temp = TweenTransform.Begin(m_treasurebox_0.gameObject, 0.7f, m_buttonThree.transform);
                // Clearing onFinished stops handlers left from an earlier tween on the same object
                // from firing again.
                temp.onFinished.Clear();
                temp.onFinished.Add(new EventDelegate(MoveOver));
            }
            else if (m_MoneyTreeCount == m_box[1][0])
            {
                m_flyObj = m_treasurebox_1.gameObject;
                var temp = TweenTransform.Begin(m_treasurebox_1.gameObject, 0.7f, m_buttonThree.transform);
                temp.onFinished.Clear();
                temp.onFinished.Add(new EventDelegate(MoveOver));
            }
            else if (m_MoneyTreeCount == m_box[2][0])
            {
                m_flyObj = m_treasurebox_2.gameObject;
                var temp = TweenTransform.Begin(m_treasurebox_2.gameObject, 0.7f, m_buttonThree.transform);
                temp.onFinished.Clear();
                temp.onFinished.Add(new EventDelegate(MoveOver));
            }
        }

        private void MoveOver()
        {
            // Swaps the chest sprite and plays the effect where the chest has landed, then HidBox
            // hides the chest half a second later; m_flyObj must stay set until HidBox resumes.
            m_flyObj.GetComponent<UISprite>().spriteName = "Goddness_Treasure_3";
            m_effectIndex = VFXManager.Instance.PlayAt(m_effect ,m_flyObj.transform.position, LayerUtils.UITop, null, 1f, 1f, true, true);
            Common.Root.coro.StartCoroutine(HidBox());
        }

        IEnumerator HidBox()
        {
            yield return new WaitForSeconds(0.5f);
            m_flyObj.gameObject.SetActive(false);
            m_flyObj = null;
        }

        private void btnClickHandler(GameObject go)
		{
            //1秒内只允许一次请求
            if (m_initTime > Time.time)
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.notice_AccessCDMsg), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            // Clicks do nothing unless the welfare menu is active.
            if (!MainMenuPanel.IsMenuActive(TMenuType.Welfare))
            {
                return;
            }
            if(m_MoneyTreeCount > 0)
            {
                Database.Cfgprice temp = Database.Cfgprice.Get(m_MoneyTreeCount + 1);
                if (temp != null)
                {
                    //如果大于所需金钱数
                    if (RoleDefine.GetCoinNumByWealthyUseType(temp.coinType) >= temp.coinBuy)
                    {
                        var msg = new U2GS_MoneyTree();
                        Networker.Instance.SendMessage(msg);
                    }
                    else
                    {
                        string str = TextManager.GetText_S(TextDef.recharge_monthcard_buy_diamond_not_enought);
                        string wstr = RoleDefine.GetNameOfWealthyUseType(temp.coinType);
                        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(str, temp.coinBuy, wstr), null, null, 0, MsgPriority.Low, true, true);
                        return;
                    }
                }
            }
            else
            {
                // With a count of zero, the request is sent with no cost check.
                var msg = new U2GS_MoneyTree();
                Networker.Instance.SendMessage(msg);
            }
			m_initTime = Time.time + m_waitTime;
		}

        private void LoadTexture()
        {
            TextureLoader.AsyncLoadTexture("Textures/UI/Base_Bg_28"
            , delegate(UnityEngine.Object retObject)
            {
                var tempBindPanel = retObject as Texture2D;
                // this != null uses Unity's overloaded equality, so it is false if the panel was
                // destroyed before the texture arrived, and the texture is then unloaded rather
                // than registered.
                if (this != null)
                {
                    var tempTexture = NGUITools.FindChildComponent<UITexture>(rootTransform, "LeftBg/BgTexture");
                    if (tempTexture != null && tempBindPanel != null)
                    {
                        tempTexture.mainTexture = tempBindPanel;
                    }
                    // Registers the texture in the scene's list of dynamically used textures.
                    base.AddDynaUsedTextures(tempBindPanel);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref tempBindPanel);
                }
            }
            , 0);
        }

        protected override void OnPreDestroy()
        {
            // Checks that VFXManager still exists before unloading the effect during teardown.
            if (VFXManager.Instance != null)
            {
                VFXManager.Instance.Unload(m_effectIndex);
            }
        }
    }
}
