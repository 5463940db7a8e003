/*
 * Registers the king war network handlers when the singleton initializes and disposes of them when
 * it uninitializes. Buff info is written into a lazily created KingWarBuffData and pushed to any
 * updateKingBuffData listener. The battle result is stored and the result panel opened, and mirror
 * messages refresh an open KingAttributePanel. Rank, own-damage and kill-count messages are
 * forwarded to the rank and result panels, and the result, rank, own-damage and kill-count
 * handlers drop messages unless the active scene is the king war map.
 */
using System.Collections.Generic;

using Common;
using Network;
using Network.Messages;

using UnityEngine;
using PelnoTra;


public partial class KingWarWorldPanelLogic
{
    private NetMessageReg m_msgReg = null;

    //初始化
    public override void Initialize()
    {
        base.Initialize();

        // Each Bind pairs a message type with its handler; the three OnNetMessage overloads are
        // chosen by the message type.
        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]{
            NetMessageReg.Bind<GS2U_KingBattleBuffInfo>(SetKingWarBuffData),
            // king battle info from server.
            NetMessageReg.Bind<GS2U_KingBattleResult>(this.Recv_KingBattleResult),
            NetMessageReg.Bind<GS2U_ChangeGuardianDeclaration>(this.Recv_ChangeDeclaration),
            NetMessageReg.Bind<GS2U_KingBattleRepairMirror>(this.Recv_RepairMirror),
            NetMessageReg.Bind<GS2U_MarrorInfoAck>(this.Recv_MarrorInfoAck),
            NetMessageReg.Bind<GS2U_ActivityMapRankData>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_MyRankingAndDamage>(this.OnNetMessage),
            NetMessageReg.Bind<GS2U_MyKillNumber>(this.OnNetMessage),
        });
    }

    //释放
    public override void Uninitialize()
    {
        base.Uninitialize();

        // Nulling after Dispose makes a repeated Uninitialize do nothing.
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
    }

    public class KingWarBuffData
    {
        // 是否是防守方
        public bool m_isDefender;        
        // 攻防BUFF
        public ulong m_attackBuff;

        // 镜内外BUFF
        public ulong m_mirrorBuff;
        public ulong m_defenderbuff;
    }

    public delegate void KingWarBuffDataCallBack(KingWarBuffData msg);

    KingWarBuffData m_kingWarBuffData = null;
    /// <summary>
    /// Created on first read and again after ClearData resets it, so callers never receive null.
    /// </summary>
    public KingWarBuffData kingWarBuffData
    {
        get
        {
            if (m_kingWarBuffData == null)
                m_kingWarBuffData = new KingWarBuffData();
            return m_kingWarBuffData;
        }
    }

    public KingWarBuffDataCallBack updateKingBuffData;

    /// <summary>
    /// Static so it can be bound directly as a handler; it writes into the singleton Instance.
    /// </summary>
    public static void SetKingWarBuffData(GS2U_KingBattleBuffInfo msg)
    {
        if (msg != null)
        {
            KingWarBuffData data = Instance.kingWarBuffData;
            data.m_isDefender = (msg.m_attackerBuffcfgID == 0);   //防守方，攻击BUFF 为0

            data.m_attackBuff = msg.m_attackerBuffcfgID;
            data.m_defenderbuff = msg.m_defenderBuffcfgID;
            data.m_mirrorBuff = msg.m_mirrorBuffcfgID;

            // Listeners receive the shared stored object, not a copy.
            if (Instance.updateKingBuffData != null)
            {
                Instance.updateKingBuffData.Invoke(data);
            }
        }
    }
    // show result panel.
    public delegate void ResultCallBack(GS2U_KingBattleResult msg);
    public ResultCallBack OnResultCallBack;
    public GS2U_KingBattleResult m_kingBattleResult = null;
    private void Recv_KingBattleResult(GS2U_KingBattleResult msg)
    {
        // Results outside the king war map are dropped. The rank panel is closed first, and the
        // message is stored before Open because the result panel's InitData reads
        // m_kingBattleResult.
        if (!IsKingWarMap()) return;

        KingWarWorldRankPanel.Close();
        m_kingBattleResult = msg;
        KingWarResultPanel.Open();
    }

    private bool IsKingWarMap()
    {
        // The map is the one whose id equals the global setting "fightall_map_id"; with no active
        // scene the check is false.
        int kingWarMapId = Database.Cfgglobalsetup.GetInt("fightall_map_id");
        PelnoTra.Scene scene = WorldState.activeScene;
        return scene != null && kingWarMapId == scene.mapId;
    }

    private void Recv_ChangeDeclaration(GS2U_ChangeGuardianDeclaration msg)
    {
    }

    private void Recv_RepairMirror(GS2U_KingBattleRepairMirror msg)
    {
        KingAttributePanel panel = UIManager.Instance.FindUISceneByType<KingAttributePanel>(false);
        if (panel != null)
            panel.UpdateMirrorHp(msg);
    }

    public GS2U_MarrorInfoAck m_marrorInfo = null;
    private void Recv_MarrorInfoAck(GS2U_MarrorInfoAck msg)
    {
        // Keeps the latest mirror info on the singleton, then asks an open attribute panel to
        // refresh.
        m_marrorInfo = msg;
        KingAttributePanel panel = UIManager.Instance.FindUISceneByType<KingAttributePanel>(false);
        if (panel != null)
            panel.InitPanelData();
    }

    private void OnNetMessage(GS2U_ActivityMapRankData msg)
    {
        if (!IsKingWarMap()) return;

        // Passes the ranking to KingWarWorldRankPanel.Open and also to a result panel if one is
        // open; that panel ignores it until it has loaded.
        KingWarWorldRankPanel.Open(msg);
        KingWarResultPanel panel = UIManager.Instance.FindUISceneByType<KingWarResultPanel>(false);
        if (panel != null)
            panel.InitHurtStatistics(msg);
    }

    private void OnNetMessage(GS2U_MyRankingAndDamage msg)
    {
        if (!IsKingWarMap()) return;

        // The player's own ranking goes to whichever of the two panels is open.
        KingWarWorldRankPanel panel = UIManager.Instance.FindUISceneByType<KingWarWorldRankPanel>(false);
        if (panel != null)
            panel.SetMyRankingAndDamage(msg);
        KingWarResultPanel panel2 = UIManager.Instance.FindUISceneByType<KingWarResultPanel>(false);
        if (panel2 != null)
            panel2.InitSeleHurt(msg);
    }

    private void OnNetMessage(GS2U_MyKillNumber msg)
    {
        if (!IsKingWarMap()) return;

        KingWarWorldRankPanel panel = UIManager.Instance.FindUISceneByType<KingWarWorldRankPanel>(false);
        if (panel != null)
            panel.SetMyKillNumber(msg);
    }
}
