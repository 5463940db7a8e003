/*
 * Shows the extra reward for finishing a snowman stage, based on the count given to Open. When the
 * UI loads, that count is turned into a currency amount and an item amount from two global config
 * arrays, each capped, and a reward row is added for each. A ten-second countdown then closes the
 * panel on its own, while clicking the panel or the OK button closes it sooner. The title and
 * background textures load asynchronously. On destroy the countdown is cancelled and any open
 * activity panel is closed too.
 */
using UnityEngine;
using UICommon;
using Common;

namespace Guild
{
    public class GuildActivityStageResultPanel : UIScene
    {
        /// <summary>
        /// The count is stored before opening so OnUIResLoaded can read it. If the panel is already
        /// open, the new count is kept but the reward rows are not rebuilt here.
        /// </summary>
        public static GuildActivityStageResultPanel Open(int count)
        {
            mCount = count;
            GuildActivityStageResultPanel panel = UIManager.Instance.FindUISceneByType<GuildActivityStageResultPanel>();

            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<GuildActivityStageResultPanel>("UI/Panel/Guild/GuildActivity/GuildActivityStageResultPanel");
            }
            else
            {
                panel.gameObject.SetActive(true);
            }

            return panel;
        }

        public static void Close()
        {
            GuildActivityStageResultPanel panel = UIManager.Instance.FindUISceneByType<GuildActivityStageResultPanel>();

            if (panel != null)
            {
                UIManager.Instance.CloseScene(panel);
            }
        }

        UIGrid awardGrid;
        GameObject okBtn;
        GameObject tmp;

        UITexture[] tittleTexture = new UITexture[1];
        UITexture[] bgTetures = new UITexture[2];

        string tittlePath = "Textures/UI/BaseFrame_BgLight_1";
        string bgPath = "Textures/UI/BaseFrame_getItemBg";

        /// <summary>
        /// Static so that Open can set it before an instance exists; GetExtraAward multiplies the
        /// rewards by it.
        /// </summary>
        private static int mCount;
        int totalTime = 10;
        UILabel countDown;

        protected override void OnUIResLoaded()
        {
            countDown = rootTransform.Find("countDown").GetComponent<UILabel>();
            // CountDown first runs at once and then every second. The label counts from 10 down to
            // 1, and on the call where totalTime has reached 0 the invocation is cancelled and the
            // panel closes, about ten seconds after loading.
            InvokeRepeating("CountDown", 0, 1);

            mgr = GuildManager.Instance;

            awardGrid = rootTransform.Find("awardPanel/awardList/grid").GetComponent<UIGrid>();
            okBtn = rootTransform.Find("okBtn").gameObject;

            tittleTexture[0] = rootTransform.Find("tittle/bg").GetComponent<UITexture>();
            bgTetures[0] = rootTransform.Find("bgLeft").GetComponent<UITexture>();
            bgTetures[1] = rootTransform.Find("bgRight").GetComponent<UITexture>();
            this.InitTexture(tittlePath, tittleTexture);
            this.InitTexture(bgPath, bgTetures);

            // The handler is on the panel's root object, so a click anywhere on the panel closes
            // it, not only on OK.
            UIEventListener.Get(gameObject).onClick = (o) =>
            {
                Close();
            };


            UIEventListener.Get(okBtn).onClick = (o) =>
            {
                Close();
            };

            tmp = rootTransform.Find("tmp").gameObject;

            int coinType, coinNum, itemID, itemNum;
            coinType = coinNum = itemID = itemNum = 0;

            this.GetExtraAward(out coinType, out coinNum, out itemID, out itemNum);
            this.InitAward(coinType, coinNum, itemID, itemNum);
        }

        void CountDown()
        {
            if (totalTime <= 0)
            {
                CancelInvoke("CountDown");
                Close();

                return;
            }

            countDown.text = "(" + string.Format(Locale.TextManager.GetText_S(Locale.TextDef.buff_4), totalTime) + ")";
            --totalTime;
        }

        protected override void OnPreDestroy()
        {
            // Stops the repeating CountDown calls together with the panel.
            CancelInvoke("CountDown");

            if (UIManager.Instance.FindUISceneByType<GuildActivityPanel>() != null)
            {
                GuildActivityPanel.Close();
            }
        }

        private GuildManager mgr;

        /// <summary>
        /// In the currency array, element 0 is the wealth type, element 1 the amount per count and
        /// element 3 the cap; in the item array, element 0 is the id, element 1 the amount per
        /// count and element 2 the cap. For example, 20 per count with a cap of 100 and a count of
        /// 7 gives 140, which is capped to 100. An empty array leaves zeros, so InitAward adds no
        /// row for it.
        /// </summary>
        void GetExtraAward(out int coinType, out int coinNum, out int itemID, out int itemNum)
        {
            coinType = coinNum = itemID = itemNum = 0;
            int[] coinConversion = Database.Cfgglobalsetup.GetIntArray("guild_conversion_currency");
            if (coinConversion.Length > 0)
            {
                coinType = coinConversion[0];
                coinNum = coinConversion[1] * mCount;
                coinNum = coinNum > coinConversion[3] ? coinConversion[3] : coinNum;
            }

            int[] itemConversion = Database.Cfgglobalsetup.GetIntArray("guild_conversion_item");
            if (itemConversion.Length > 0)
            {
                itemID = itemConversion[0];
                itemNum = itemConversion[1] * mCount;
                itemNum = itemNum > itemConversion[2] ? itemConversion[2] : itemNum;
            }
        }

        void InitAward(int coinType, int coinNum, int itemID, int itemNum)
        {
            // A row is added only for a non-zero type or id with a positive amount.
            if (coinType != 0 && coinNum > 0)
            {
                Transform obj = NGUITools.AddChild(awardGrid.gameObject, tmp).transform;
                obj.gameObject.SetActive(true);

                UISprite icon = obj.Find("icon").GetComponent<UISprite>();
                icon.gameObject.SetActive(true);
                // Currency rows use the money icon and the wealth name and get no click handler.
                UIResourPath.SetMoneyIcon((WealthType)coinType, icon);

                obj.Find("name").GetComponent<UILabel>().text = RoleDefine.GetNameOfWealthyType(coinType);
                UILabel countLabel = obj.Find("num").GetComponent<UILabel>();
                countLabel.gameObject.SetActive(true);
                countLabel.text = coinNum.ToString();
            }

            if (itemID != 0 && itemNum > 0)
            {
                // When the item has no config the method returns at once, before the grid is
                // repositioned.
                Database.Cfgitem item = Database.Cfgitem.Get(itemID);
                if (item == null)
                {
                    return;
                }
                Transform obj = NGUITools.AddChild(awardGrid.gameObject, tmp).transform;
                obj.gameObject.SetActive(true);

                UISprite icon = obj.Find("icon").GetComponent<UISprite>();
                icon.gameObject.SetActive(true);
                UIResourPath.SetAllIcon(ResourceType.Item, icon, item.iconPath.ToString());

                obj.Find("name").GetComponent<UILabel>().text = item.name;
                obj.Find("num").GetComponent<UILabel>().text = itemNum.ToString();

                // The item id and count are stored on the row's background so that ClickItem can
                // open the item tips.
                Goods.ItemInfo info = new Goods.ItemInfo();
                info.m_id = (uint)(itemID);
                info.m_count = (uint)(itemNum);
                GameObject itemObj = obj.Find("bg").gameObject;
                UICustomDataHolder.Get(itemObj).data = info;
                UIEventListener.Get(itemObj).onClick = ClickItem;

                ItemSet.SetItem(obj.gameObject, item, (uint)itemNum, true, false, false, false).SetActive(true);
            }

            // Reposition lays out the added rows immediately.
            awardGrid.Reposition();
        }

        void ClickItem(GameObject obj)
        {
            Goods.GoodsInfoBase data = Common.UICustomDataHolder.Get(obj).data as Goods.GoodsInfoBase;

            if (data != null)
            {
                UICommon.BaseTips.Instance.TipsPanelShow(((int)data.m_id), obj);
            }
        }

        /// <summary>
        /// The load may finish after the panel is gone. tPanel uses Unity's null comparison, so a
        /// destroyed panel counts as null and the texture is unloaded instead of used. Loaded
        /// textures are recorded in m_dynaUsedTextures on the panel.
        /// </summary>
        void InitTexture(string path, UITexture[] texs)
        {
            GuildActivityStageResultPanel tPanel = this;
            TextureLoader.AsyncLoadTexture(path, delegate(Object retObject)
            {
                Texture2D texture = retObject as Texture2D;
                if (tPanel != null && texture != null)
                {
                    for (int i = 0; i < texs.Length; i++)
                    {
                        texs[i].mainTexture = texture;
                    }
                    tPanel.m_dynaUsedTextures.Add(texture);
                }
                else
                {
                    TextureLoader.UnloadTexture(ref texture);
                }
                tPanel = null;
            });
        }
    }

}//namespace Guild
