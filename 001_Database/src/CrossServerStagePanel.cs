using Common;
using Network;
using Network.Messages;
using UnityEngine;

/// <summary>
/// Shown while in the cross-server battle map: the battle's phase with its two values and the
/// seconds left of it, counted down; the exploit button asks for the exploit ranking.
/// </summary>
public class CrossServerStagePanel : UIScene
{
    private static byte s_phase;
    private static ushort s_param1;
    private static ushort s_param2;
    private static float s_restTime;

    private UILabel m_phase;
    private UILabel m_params;
    private UILabel m_restTime;
    private int m_shownSeconds = -1;

    public static void SetStageData(GS2U_HDBattlePhase msg)
    {
        s_phase = msg.m_phase;
        s_param1 = msg.m_param1;
        s_param2 = msg.m_param2;
        // The panels that the map change opens close with the load, so in the battle map the phase opens them again.
        CrossServerStagePanel panel = Daily.DailyManager.CurMapIsCrossBattle() ? Game.GlobalUI.sharedInstance.Get<CrossServerStagePanel>(Game.GlobalUI.GroupId.Default)
            : Game.GlobalUI.sharedInstance.TryGet<CrossServerStagePanel>(Game.GlobalUI.GroupId.Default);
        if (panel != null && panel.hasLoaded)
        {
            panel.ShowStage();
        }
    }

    public static void SetRestTime(ushort seconds)
    {
        s_restTime = seconds;
    }

    protected override void OnUIResLoaded()
    {
        Transform offset = rootTransform.Find("Anchor/Offset");
        m_phase = offset.Find("Phase").GetComponent<UILabel>();
        m_params = offset.Find("Params").GetComponent<UILabel>();
        m_restTime = offset.Find("RestTime").GetComponent<UILabel>();
        UIEventListener.Get(offset.Find("ExploitBtn").gameObject).onClick = OnClickExploit;
        ShowStage();
        if (Daily.DailyManager.CurMapIsCrossBattle())
        {
            Game.GlobalUI.sharedInstance.Get<CrossServerBattleTipsPanel>(Game.GlobalUI.GroupId.Default).SetMapInfo(WorldState.activeScene.mapId);
        }
        // The time left is asked for when the panel opens; SetRestTime brings the answer.
        Networker.Instance.SendMessage(new U2GS_RequestHDBattleCD());
    }

    public override void OnUpdate()
    {
        if (s_restTime > 0f)
        {
            s_restTime = Mathf.Max(0f, s_restTime - Time.deltaTime);
        }
        int seconds = Mathf.CeilToInt(s_restTime);
        if (seconds != m_shownSeconds)
        {
            m_shownSeconds = seconds;
            m_restTime.text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
        }
    }

    private void ShowStage()
    {
        m_phase.text = s_phase.ToString();
        m_params.text = s_param1 + "/" + s_param2;
    }

    private void OnClickExploit(GameObject go)
    {
        Networker.Instance.SendMessage(new U2GS_RequestHDBattleExploits());
    }
}
