using Common;
using Database;
using Network;
using Network.Messages;
using UnityEngine;

namespace Guild
{
    /// <summary>
    /// The guild's warehouse shop: every guildshop row with its item, its contribution cost and
    /// the guild level it needs, and the player's own contribution. Buying asks the server for one
    /// of the item; rows above the guild's level can't be bought.
    /// </summary>
    public class GuildShopPanel : UIScene
    {
        /// <summary>
        /// The warehouse shop's NPC, between the member NPC (5430) and the activity NPC (5432)
        /// as the talk handler checks them.
        /// </summary>
        public static int NpcID = 5431;

        private Transform m_list;
        private UILabel m_contribute;

        public static GuildShopPanel Open()
        {
            GuildShopPanel panel = UIManager.Instance.FindUISceneByType<GuildShopPanel>(false);
            if (panel == null)
            {
                panel = UIManager.Instance.OpenScene<GuildShopPanel>(@"UI/Panel/Guild/GuildShopPanel", true, true);
            }
            return panel;
        }

        protected override void OnUIResLoaded()
        {
            m_list = rootTransform.Find("Anchor/Offset/List");
            m_contribute = rootTransform.Find("Anchor/Offset/Contribute").GetComponent<UILabel>();
            UIEventListener.Get(rootTransform.Find("Anchor/Offset/ButtonClose").gameObject).onClick = OnClickClose;
            FillList();
            UpdateContribute();
            Networker.Instance.SendMessage(new U2GS_OpenGuildShop());
        }

        private void FillList()
        {
            Cfgguildshop[] rows = Cfgguildshop.GetAll();
            int count = rows == null ? 0 : rows.Length;
            int guildLevel = Singleton<GuildManager>.Instance.guildLevel;
            CloneItemsForList(m_list, count, (Transform row, int i) =>
            {
                Cfgguildshop cfg = rows[i];
                Cfgitem item = Cfgitem.Get(cfg.itemID);
                row.Find("Name").GetComponent<UILabel>().text = item == null ? string.Empty : item.name;
                row.Find("Cost").GetComponent<UILabel>().text = cfg.cost.ToString();
                row.Find("NeedLevel").GetComponent<UILabel>().text = cfg.needLevel.ToString();
                GameObject buy = row.Find("BuyBtn").gameObject;
                buy.SetActive(guildLevel >= cfg.needLevel);
                UIEventListener.Get(buy).onClick = delegate(GameObject go)
                {
                    U2GS_BuyItemAtGuildShopRequest msg = new U2GS_BuyItemAtGuildShopRequest();
                    msg.m_itemid = (ushort)cfg.itemID;
                    msg.m_number = 1;
                    Networker.Instance.SendMessage(msg);
                };
            });
        }

        /// <summary>
        /// Shows the player's own guild contribution.
        /// </summary>
        public void UpdateContribute()
        {
            m_contribute.text = Singleton<GuildManager>.Instance.selfContribute.ToString();
        }

        private void OnClickClose(GameObject go)
        {
            UIManager.Instance.CloseScene(this);
        }
    }
}
