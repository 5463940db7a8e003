/*
 * Holds the small data types for guild rides and the dialog that places a ride item for a chosen
 * audience. Open keeps the item statically, then OnUIResLoaded wires the confirm and cancel
 * buttons and three audience buttons, with the all button selected by default. SetFacilities
 * checks the item's ride distance with the manager, maps the selection to a type byte and sends
 * the request before closing.
 */
using Common;
using UnityEngine;

namespace Guild
{
    /// <summary>
    /// Bundles a ride player entry with a saved position and a numeric code.
    /// </summary>
    public class RideRoleInfo
    {
        public Network.Messages.RidePlayerInfo rr;
        public Vector3 oldPos;
        public ulong code;

        public RideRoleInfo(Network.Messages.RidePlayerInfo r, Vector3 op, ulong co)
        {
            rr = r;
            oldPos = op;
            code = co;
        }
    }

    public class FacilitiesInfo
    {
        public int id;
        public int level;
        public Database.Cfgguild_ride ride;
        public FacilitiesInfo(int _id, int _level)
        {
            id = _id;
            level = _level;
            // The ride config is looked up once at construction; changing id or level afterwards
            // does not refresh it.
            this.ride = GuildManager.Instance.GetRideByIDAndLevel(id, level);
        }
    }

    public class GuildFacilitiesPanel : UIScene
    {
        GuildManager mgr;
        public const int GodID = 30026;
        GameObject okBtn;
        GameObject cancelBtn;

        GameObject selectAllBtn;
        GameObject selectOtherBtn;
        GameObject selectSelfBtn;

        GameObject currentSelect;
        /// <summary>
        /// Static, so SetFacilities uses the item from the latest Open.
        /// </summary>
        static Goods.GoodsInfoBase rideItem;
        public static GuildFacilitiesPanel Open(Goods.GoodsInfoBase _info)
        {
            rideItem = _info;
            GuildFacilitiesPanel scene = UIManager.Instance.FindUISceneByType<GuildFacilitiesPanel>();
            if (scene == null)
            {
                scene = UIManager.Instance.OpenScene<GuildFacilitiesPanel>("UI/Panel/Guild/GuildFacilitiesPanel", true, true);
            }
            else
            {
                scene.gameObject.SetActive(true);
            }
            return scene;
        }
        protected override void OnUIResLoaded()
        {
            mgr = Singleton<GuildManager>.Instance;
            okBtn = rootTransform.Find("ButtonOne").gameObject;
            cancelBtn = rootTransform.Find("ButtonTwo").gameObject;
            selectAllBtn = rootTransform.Find("InformationText/all/bg").gameObject;
            // All is the default audience until another button is clicked.
            currentSelect = selectAllBtn;
            selectOtherBtn = rootTransform.Find("InformationText/other/bg").gameObject;
            selectSelfBtn = rootTransform.Find("InformationText/self/bg").gameObject;
            UIEventListener.Get(cancelBtn).onClick += Close;
            UIEventListener.Get(okBtn).onClick += SetFacilities;
            UIEventListener.Get(selectAllBtn).onClick += SelcetObject;
            UIEventListener.Get(selectOtherBtn).onClick += SelcetObject;
            UIEventListener.Get(selectSelfBtn).onClick += SelcetObject;
        }

        void SetFacilities(GameObject obj)
        {
            // Without an item from Open nothing is sent and the dialog stays open.
            if (rideItem == null) { return; }
            var rideInfo = Database.Cfgride.Get((int)rideItem.m_id);
            // A ride with no config skips the distance check; one that fails it closes the dialog
            // and shows a prompt instead of sending.
            if (rideInfo != null && !GuildManager.Instance.CanBuildSet(rideInfo.ride_distance))
            {
                UIManager.Instance.CloseScene(this);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.ride_distance), null, null, 0, MsgPriority.Low, true, true);
                return;
            }
            byte type = 0;
            // All maps to 1, other to 2, and any other selection, the self button included, to 3.
            if (currentSelect == selectAllBtn)
            {
                type = 1;
            }
            else if (currentSelect == selectOtherBtn)
            {
                type = 2;
            }
            else
            {
                type = 3;
            }
            // Sent with the item's unique ID, not the config ID used above.
            Singleton<GuildManager>.Instance.RequestUseRideSet(rideItem.m_uid, type);
            UIManager.Instance.CloseScene(this);
        }

        private void Close(GameObject obj)
        {
            UIManager.Instance.CloseScene(this);
        }

        void SelcetObject(GameObject obj)
        {
            // Re-clicking the selected button changes nothing; otherwise the highlight under each
            // button's parent moves to the new one.
            if (obj == currentSelect) { return; }
            obj.transform.parent.Find("select").gameObject.SetActive(true);
            if (currentSelect != null) { currentSelect.transform.parent.Find("select").gameObject.SetActive(false); }
            currentSelect = obj;
        }
        protected override void OnPreDestroy()
        {

        }
    }
}
