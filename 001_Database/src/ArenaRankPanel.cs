/*
 * Shows cross-server arena rankings in two views, current and history, each filled from a server
 * response. Requests are throttled by static timestamps, so the 10-second cooldowns survive
 * closing and reopening the panel.
 */
using Network;
using Network.Messages;
using UnityEngine;

public class ArenaRankPanel : UIScene
{
    /// <summary>
    /// Time after which each request may be sent again: requireTimeOne for current ranks (type 0)
    /// and requireTimeTwo for history (type 1).
    /// </summary>
    static float requireTimeOne = 0f;
    static float requireTimeTwo = 0f;

    Transform anchorTrs;

    CurArenaRank m_curArenaRank;
    HistoryArenaRank m_historyArenaRank;

    public static ArenaRankPanel Open(Network.Messages.GS2U_CrosArenaBattleRanks info) {
        ArenaRankPanel panel = Common.UIManager.Instance.FindUISceneByType<ArenaRankPanel>();
        if (panel == null) {
            panel = Common.UIManager.Instance.OpenScene<ArenaRankPanel>("UI/Panel/CrossServerArena/ArenaRankPanel");
        } else {
            panel.rootGameObject.SetActive(true);
        }

        panel.SetInfo(info);
        return panel;
    }

    /// <summary>
    /// The history overload never opens the panel. It returns null and drops the data when the
    /// panel is not already open.
    /// </summary>
    public static ArenaRankPanel Open(Network.Messages.GS2U_CrosArenaBattleHighRanks info) {
        ArenaRankPanel panel = Common.UIManager.Instance.FindUISceneByType<ArenaRankPanel>();

        if (panel != null) {
            panel.SetInfo(info);
        }

        return panel;
    }

    public static void Close() {
        ArenaRankPanel panel = Common.UIManager.Instance.FindUISceneByType<ArenaRankPanel>();
        if (panel != null) {
            Common.UIManager.Instance.CloseScene(panel);
        }
    }

    protected override void OnUIResLoaded() {
        anchorTrs = rootTransform.FindChild("Anchor");
        UIEventListener.Get(anchorTrs.FindChild("ButtonClose").gameObject).onClick += delegate(GameObject _go) {
            Common.UIManager.Instance.CloseScene(this);
        };

        InitComponent();
    }

    void InitComponent() {
        UIEventListener.Get(anchorTrs.FindChild("SwitchButton").FindChild("HistoryArenaRank").gameObject).onClick = delegate(GameObject _go) {
            // History is requested at most once per panel instance. Once m_historyArenaRank
            // exists, further clicks send nothing, and the 10-second throttle also applies.
            if (m_historyArenaRank == null && Time.time > requireTimeTwo) {
                U2GS_RequestCrosArenaRanks msg = new U2GS_RequestCrosArenaRanks();
                msg.m_type = 1;

                Networker.Instance.SendMessage(msg);
                requireTimeTwo = Time.time + 10;
            }
        };
    }

    void SetInfo(Network.Messages.GS2U_CrosArenaBattleRanks info) {
        if (info == null) {
            return;
        }

        // Each view's component is looked up once and cached, and every response passes the new
        // ranks to ComponentStart.
        if (m_curArenaRank == null) {
            m_curArenaRank = Common.UnityUtils.RequireComponent<CurArenaRank>(anchorTrs.FindChild("Content/CurArenaRank").gameObject);
        }

        if (m_curArenaRank != null) {
            m_curArenaRank.ComponentStart(info.m_ranks);
        }
    }

    void SetInfo(Network.Messages.GS2U_CrosArenaBattleHighRanks info) {
        if (info == null) {
            return;
        }

        if (m_historyArenaRank == null) {
            m_historyArenaRank = Common.UnityUtils.RequireComponent<HistoryArenaRank>(anchorTrs.FindChild("Content/HistoryArenaRank").gameObject);
        }

        if (m_historyArenaRank != null) {
            m_historyArenaRank.ComponentStart(info.m_ranks);
        }
    }

    /// <summary>
    /// Sends only the type-0 request and opens nothing. Within 10 seconds of the previous request
    /// it shows the trade_opCD prompt instead.
    /// </summary>
    public static void OpenCrossArenaRankPanel() {
        if (Time.time > requireTimeOne) {
            U2GS_RequestCrosArenaRanks msg = new U2GS_RequestCrosArenaRanks();
            msg.m_type = 0;

            Networker.Instance.SendMessage(msg);
            requireTimeOne = Time.time + 10;
        } else {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.trade_opCD), null, null, 0, MsgPriority.Low, true, true);
        }
    }
}
