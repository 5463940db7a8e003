/*
 * Prompts the player to enter the guild snowman copy map: its button gets the map id from the
 * daily manager, passes it to NeedUpdateResource and sends the enter request from that call's
 * callback. OnUpdate closes the panel by itself once snowman_notice seconds have passed since it
 * loaded.
 */
using UnityEngine;
using PelnoTra;
using Common;
using Locale;
using Network.Messages;

namespace Guild
{
	//! 副本进入引导界面
	public class GuildActivityEnterPanel : UIScene
	{

        public static int NpcID = 5432;//npcid

        public static GuildActivityEnterPanel Open()
        {
            var panel = Common.UIManager.Instance.FindUISceneByType<GuildActivityEnterPanel>();
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<GuildActivityEnterPanel>("UI/Panel/Guild/GuildActivity/GuildActivityEnterPanel", false, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        /// <summary>
        /// Does nothing when the panel is not open.
        /// </summary>
        public static void Close()
        {
            var panel = Common.UIManager.Instance.FindUISceneByType<GuildActivityEnterPanel>();
            if (panel != null)
            {
                Common.UIManager.Instance.CloseScene(panel);
            }
        }

        private GameObject enterBtn;

        private float mTime;
        private float count;

        protected override void OnUIResLoaded()
        {
            count = Database.Cfgglobalsetup.GetInt("snowman_notice");
            // The load time starts the countdown; for example, loaded at 100 s with a setting of
            // 10, the panel closes on the first update at or after 110 s.
            mTime = Time.time;
            enterBtn = rootTransform.Find("Anchor/Offest/okBtn").gameObject;
            UIEventListener.Get(enterBtn).onClick = delegate(GameObject o)
            {
                int snowMapID = Singleton<Daily.DailyManager>.Instance.GetMapIdByType(Daily.DailyType.GuildSnowman);
                // The enter request is sent only from inside the callback passed to
                // NeedUpdateResource, not directly on click.
                Singleton<Daily.DailyManager>.Instance.NeedUpdateResource(snowMapID, delegate 
                    {
                        //请求进副本
                        var message = new U2GS_EnterCopyMap();
                        // The map id is narrowed to ushort for the message.
                        message.m_copyMapID = (ushort)snowMapID;
                        Network.Networker.Instance.SendMessage(message);
                    });
            };
        }

        public override void OnUpdate()
        {
            if (Time.time - mTime >= count)
            {
                Close();
            }
        }
    }
}
