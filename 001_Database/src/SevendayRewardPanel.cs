/*
 * Opens or reactivates the seven-day reward panel, and on resource load collects two reward slot
 * transforms. showRewardItemList builds a GoodGrid for an item config, parents it under a slot and
 * sets its sprite depths.
 */
using Common;
using Network;
using System.Collections.Generic;
using Database;
using UnityEngine;

    public class SevendayRewardPanel : UIScene
    {
        private List<Transform> m_Reward = new List<Transform>();
        /// <summary>
        /// An existing instance is reactivated, so at most one panel of this type is opened here.
        /// </summary>
        public static SevendayRewardPanel Open()
        {
            SevendayRewardPanel panel = UIManager.Instance.FindUISceneByType<SevendayRewardPanel>();
            if (panel == null)

                panel = UIManager.Instance.OpenScene<SevendayRewardPanel>("UI/Panel/ThirtyDaysLandingPanel/SevendayRewardPanel", true);
            else
            {
                panel.gameObject.SetActive(true);
            }

            return panel;
        }

        protected override void OnUIResLoaded()
        {
            m_Reward.Add(rootTransform.Find("rewardShow/item_0"));
            m_Reward.Add(rootTransform.Find("rewardShow/item_1"));
        }
        void InitData()
        {
            for (int i = 0; i < m_Reward.Count; i++)
            {
            }
        }
        private void showRewardItemList(Transform parent, int itemID)
        {
            Cfgitem cfg = null;

            GoodGrid item = null;

            // Ids of 30000 or above skip the lookup, and without a config the method returns
            // before using item.
            bool b = itemID < 30000;
            if (b)
            {
                cfg = Cfgitem.GetFromDict(itemID);
            }
            if (b && cfg != null)
            {
                item = GoodGrid.Create(cfg);
            }

            if (cfg == null)
            {
                return;
            }
            item.transform.parent = parent;
            item.gameObject.name = (itemID).ToString();
            item.transform.localScale = Vector3.one;

            // The Icon at depth 22 draws above the quality background, the number and the
            // background, which sit at 21.
            item.transform.Find("Icon").GetComponent<UISprite>().depth = 22;
            item.transform.Find("QualityBG").GetComponent<UISprite>().depth = 21;
            item.transform.Find("Bind").gameObject.SetActive(true);
            item.transform.Find("Num").GetComponent<UILabel>().depth = 21;
            item.transform.Find("BG").GetComponent<UISprite>().depth = 21;
        }
    }
