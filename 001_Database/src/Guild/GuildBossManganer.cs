/*
 * Routes five guild boss server messages to the guild boss panels and sends the info and rank
 * requests. RequestGuildBossInfo leads to the info reply, which fills GuildBossPanel's static
 * fields and opens it. StartGuildBoss polls Requestranklist on a timer and opens the rank panel,
 * and each rank reply refreshes the rank and buy buff panels; QuitGuildBoss stops the polling.
 * State is shared through the panels' static fields, which these handlers write before the panels
 * read them.
 */
using Database;
using Common;

namespace Guild
{
    /// <summary>
    /// 公会Boss的数据中间层
    /// </summary>
    public class GuildBossManganer:Singleton<GuildBossManganer>
    {
        Network.NetMessageReg m_msgReg;
        public int index;//Boss层级
        int TimeID;//轮询计时器
        bool isfristenter = true;
        public override void Initialize()
        {
            base.Initialize();
            // Each Bind ties one message type to the matching OnNetMessage overload; the
            // registration is disposed in Uninitialize.
            m_msgReg = new Network.NetMessageReg(
                Network.NetMessageReg.Bind<Network.Messages.GS2U_RequestGuildBossInfo_Sync>(OnNetMessage)
                ,Network.NetMessageReg.Bind<Network.Messages.GS2U_MyGuildBossRank>(OnNetMessage)
                ,Network.NetMessageReg.Bind<Network.Messages.GS2U_MyGuildKillBossRank>(OnNetMessage)
                , Network.NetMessageReg.Bind<Network.Messages.GS2U_GuildBossRank>(OnNetMessage)
                , Network.NetMessageReg.Bind<Network.Messages.GS2U_GuildBossResoult>(OnNetMessage));

        }



        /// <summary>
        /// 获得公会Boss数据
        /// </summary>
        /// <param name="info"></param>
        void OnNetMessage(Network.Messages.GS2U_RequestGuildBossInfo_Sync info)
        {
            if (info != null)
            {
                // The panel index is the server boss level plus one, e.g. level 2 gives CurIndex
                // 3, while in_progress_index keeps the raw current level.
                GuildBossPanel.CurIndex = (int)info.m_guildBosslevel+1;
                GuildBossPanel.panelinfo = info;
                GuildBossPanel.in_progress_index = (int)info.m_curGuilBosslevel;//当前Boss层级
                GuildBossPanel.Open();
            }
        }
        /// <summary>
        /// 获得自己的伤害排行信息
        /// </summary>
        /// <param name="info"></param>
        void OnNetMessage(Network.Messages.GS2U_MyGuildBossRank info) 
        {
            // Stored even when no panel is open, so a panel opened later can read it; the main and
            // rank panels are refreshed only if present.
            GuildBossPanel.myrankinfo=info;
            var panel = Common.UIManager.Instance.FindUISceneByType<GuildBossPanel>(false);
            if (panel != null)
            {
                panel.UpdatemyRank(GuildBossPanel.myrankinfo);
            }
            var rankpanel = Common.UIManager.Instance.FindUISceneByType<GuildBossRankPanel>(false);
            if (rankpanel != null) {
                rankpanel.Updateinfo(info);
            }
        }
        /// <summary>
        /// 获得公会击杀信息
        /// </summary>
        /// <param name="info"></param>
        void OnNetMessage(Network.Messages.GS2U_MyGuildKillBossRank info)
        {
            GuildBossPanel.guildrankinfo = info;
            var panel = Common.UIManager.Instance.FindUISceneByType<GuildBossPanel>(false);
            if (panel != null)
            {
                panel.UpdatemyRank(GuildBossPanel.guildrankinfo);
            }
        }
        /// <summary>
        /// 获得公会排行信息 响应属性
        /// </summary>
        /// <param name="info"></param>
        void OnNetMessage(Network.Messages.GS2U_GuildBossRank info) 
        {
            var panel = Common.UIManager.Instance.FindUISceneByType<GuildBossRankPanel>(false);
            if (panel == null)
            {
                panel = GuildBossRankPanel.Open();
            }
            panel.Updateinfo(info);
            // Stores the server buff level plus one before the buy panel is opened or refreshed,
            // so Updateinfo reads the new value.
            GuildBossBuyBuffPanel.CurBuffIndex =(int)info.m_buffLevel+1;
            // The buy panel is opened automatically only for a member with permission and only on
            // the first such reply; later replies just refresh it if it is already open.
            if (GetJurisdiction() && isfristenter)
            {
                GuildBossBuyBuffPanel.Open();
                isfristenter = false;
            }
            var buypanel = Common.UIManager.Instance.FindUISceneByType<GuildBossBuyBuffPanel>(false);
            if (buypanel)
            {
                buypanel.Updateinfo();
            }
        }
        void OnNetMessage(Network.Messages.GS2U_GuildBossResoult info) 
        {
            // The result panel opens only while the active scene is the first map listed for
            // activity config 24; index is passed through as callers set it.
            if (WorldState.activeScene.mapId == Cfgactivity.Get(24).mapidlist[0]) //是否在合法场景
            {
                GuildBossResultPanel.m_resultinfo = info;
                GuildBossResultPanel.index = index;
                GuildBossResultPanel.Open();
            }
        }
        public  void StartGuildBoss()
        {
            // The timer id is kept so QuitGuildBoss can remove it; the rank panel replaces the
            // main boss panel, which is closed if open.
            TimeID=TimerUtil.SetTimeOut(3f, new TimerUtil.Callback(Requestranklist), -1);//每三秒轮询请求
            GuildBossRankPanel.Open();
            var panel = Common.UIManager.Instance.FindUISceneByType<GuildBossPanel>(false);
            if (panel != null)
            {
                Common.UIManager.Instance.CloseScene(panel);
            }

        }
        /// <summary>
        /// 获取公会会长权限
        /// </summary>
        /// <returns></returns>
        public bool GetJurisdiction() 
        {
           // Permission means a guild rank value of 3 or more; e.g. 2 returns false, which also
           // disables buying in GuildBossBuyBuffPanel.Updateinfo.
           return GuildManager.Instance.selfGuildLevel >= 3;
        }

        public void Requestranklist()
        {
            Network.Messages.U2GS_RequestGuildRank msg = new Network.Messages.U2GS_RequestGuildRank();
            Network.Networker.Instance.SendMessage(msg);
        }
        public void RequestGuildBossInfo() 
        {
            Network.Messages.U2GS_RequestGuildBossInfo infomsg=new Network.Messages.U2GS_RequestGuildBossInfo();
            Network.Networker.Instance.SendMessage(infomsg); 
        }

        public void QuitGuildBoss()
        {
            TimerUtil.RemoveTimeOut(TimeID);//移除轮询事件
            var panel=Common.UIManager.Instance.FindUISceneByType<GuildBossRankPanel>(false);
            if (panel != null)
            {
                Common.UIManager.Instance.CloseScene(panel);
            }
        }
 


        public override void Uninitialize()
        {
            base.Uninitialize();
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }
        }

    }
}
