/*
 * Lets the player submit snowman materials for a guild activity. Open stores the activity id and
 * its index in statics before the panel loads, and Init reads the manager's current material step
 * and how much of that material the player holds. If some is held, the panel shows the item icon
 * and a reward line scaled by the held count; if none is held, it shows a panel that only closes.
 * Submitting asks the manager to donate for the current step and the 1-based snowman index.
 */
using UnityEngine;
using PelnoTra;
using Common;
using Locale;
using Network.Messages;

namespace Guild
{
	//! 公会活动材料提交界面
	public class GuildActivityPanel : UIScene
	{
        /// <summary>
        /// Static, so the value outlives the panel and each instance reads what the latest Open
        /// stored.
        /// </summary>
        private static uint snowID = 0;//当前玩家进入堆雪人活动的resid

        private static int snowIndex = 0;

        public static GuildActivityPanel Open(uint id)
        {
            snowID = id;
            // Set before the panel is found or loaded, so Init reads these values when the panel
            // loads.
            snowIndex = Singleton<GuildManager>.Instance.GetSnowIndexByID(id);
            var panel = Common.UIManager.Instance.FindUISceneByType<GuildActivityPanel>();
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<GuildActivityPanel>("UI/Panel/Guild/GuildActivity/GuildActivityPanel", true, true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        public static void Close()
        {
            var panel = Common.UIManager.Instance.FindUISceneByType<GuildActivityPanel>();
            if (panel != null)
            {
                Common.UIManager.Instance.CloseScene(panel);
            }
        }

        public uint SnowID
        {
            get { return snowID; }
        }

        public int SnowIndex
        {
            get { return snowIndex; }
        }

        GameObject submitPanel;

        GameObject noMaterialPanel;

        GameObject submitBtn;

        GameObject okBtn;

        UILabel desc;

        UISprite icon;

        GuildManager mgr;


        protected override void OnUIResLoaded()
        {
            mgr = Singleton<GuildManager>.Instance;
            submitPanel = rootTransform.Find("submitPanel").gameObject;
            noMaterialPanel = rootTransform.Find("noMaterialPanel").gameObject;
            submitBtn = rootTransform.Find("submitPanel/submitBtn").gameObject;
            UIEventListener.Get(submitBtn).onClick = ClickSubmitBtn;
            okBtn = rootTransform.Find("noMaterialPanel/okBtn").gameObject;
            UIEventListener.Get(okBtn).onClick = ClickOkBtn;
            desc = rootTransform.Find("submitPanel/desc").GetComponent<UILabel>();
            icon = rootTransform.Find("submitPanel/icon").GetComponent<UISprite>();
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        void Init()
        {
            // The material step is the config key; a missing entry leaves both sub-panels as the
            // prefab has them.
            Database.Cfgguildsnowman snowInfo = Database.Cfgguildsnowman.Get(mgr.guildSnowMaterialProcess);
            if (snowInfo == null)
                return;
            uint heldCount = 0;
            // Held counts are indexed by step minus one, so step 1 reads element 0; with no array
            // the count stays 0 and the no-material panel shows.
            if (Singleton<GuildManager>.Instance.guildSnowmanResorceOnPlayer != null)
                heldCount = Singleton<GuildManager>.Instance.guildSnowmanResorceOnPlayer[mgr.guildSnowMaterialProcess - 1]; 
            if (heldCount > 0)
            {
                UIResourPath.SetAllIcon(ResourceType.Item, icon, snowInfo.icon.ToString());
                int[][] rewardType = snowInfo.reward;
                string reward = "";
                // Each reward pair is [wealth type, amount per item], and the amount is multiplied
                // by the held count; for example, [type, 10] with 3 held gives the type name
                // followed by 30. Entries are joined with a full-width comma, and the last one
                // ends with a full-width exclamation mark.
                for (int i = 0; i < rewardType.Length; i++)
                {
                    reward += RoleDefine.GetNameOfWealthyType(rewardType[i][0]) + rewardType[i][1] * heldCount;
                    reward += (i == rewardType.Length - 1) ? "！" : "，";
                }
                // The format slots take the held count first, then the reward text.
                desc.text = string.Format(TextManager.GetText_S(TextDef.guild_snowman1), heldCount, reward);
                submitPanel.SetActive(true);
                noMaterialPanel.SetActive(false);
            }
            else
            {
                submitPanel.SetActive(false);
                noMaterialPanel.SetActive(true);
            }
        }

        private void ClickSubmitBtn(GameObject obj)
        {
            // Nothing is sent while no activity id is stored (0); the index is sent as SnowIndex
            // plus one.
            if (snowID != 0)
                Singleton<GuildManager>.Instance.RequestDonateSnowmanResorce((uint)mgr.guildSnowMaterialProcess, (uint)(SnowIndex + 1));
        }

        private void ClickOkBtn(GameObject obj)
        {
            Common.UIManager.Instance.CloseScene(this);
        }

        protected override void OnPreDestroy()
        {
        }
    }
}
