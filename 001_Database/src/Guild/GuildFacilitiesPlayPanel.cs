/*
 * Shows a leave control while the player is on a guild ride and hides parts of the main panel for
 * that time. Loading turns the main panel's guild-facility mode on and forces the UI mask hidden;
 * OnPreDestroy reverses both and closes any open camera panel, so the two steps must stay paired.
 */
using Common;
using UnityEngine;

namespace Guild
{
    public class GuildFacilitiesPlayPanel : UIScene
    {
        GameObject leaveBtn;
        /// <summary>
        /// Overwritten by every Open call.
        /// </summary>
        static Network.Messages.RidePlayerInfo fInfo;
        public static GuildFacilitiesPlayPanel Open(Network.Messages.RidePlayerInfo info)
        {
            fInfo = info;
            GuildFacilitiesPlayPanel scene = UIManager.Instance.FindUISceneByType<GuildFacilitiesPlayPanel>();
            if (scene == null)
            {
                scene = UIManager.Instance.OpenScene<GuildFacilitiesPlayPanel>("UI/Panel/Guild/GuildFacilitiesPlayPanel", false, true);
            }
            else
            {
                scene.gameObject.SetActive(true);
            }
            return scene;
        }
        public static void Close()
        {
            GuildFacilitiesPlayPanel scene = UIManager.Instance.FindUISceneByType<GuildFacilitiesPlayPanel>();
            if (scene != null)
            {
                UIManager.Instance.CloseScene(scene);
            }
        }
        protected override void OnUIResLoaded()
        {
            var main = UIManager.Instance.FindUISceneByType<MainPanel>();
            if (main)
            {
                main.ShowMainByGuildFacilities(false);
            }
            UIMask.forceHide = true;
            leaveBtn = rootTransform.Find("right/leave").gameObject;
            UIEventListener.Get(leaveBtn).onClick = (GameObject o) =>
            {
                // Leave only sends the request; the panel does not close itself here.
                GuildManager.Instance.RequestDownRideSet();
            };
        }
        void Init()
        {
        }

        private void Close(GameObject obj)
        {
            UIManager.Instance.CloseScene(this);
        }
        protected override void OnPreDestroy()
        {
            // Undoes the forced mask hide set on load, or the mask would stay hidden after
            // leaving.
            UIMask.forceHide = false;
            MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>();
            if(main)
            {
                main.ShowMainByGuildFacilities(true);
            }
            if (UIManager.Instance.FindUISceneByType<CameraPanel>())
            {
                CameraPanel.Close();
            }
        }
    }
}
