/*
 * Shows a cross-server arena overlay that lists the match's role names, colored by camp relative
 * to the local role, beside a countdown of remaining time. Open reuses or creates the scene and
 * passes it a GS2U_ArenaRoleList. SetPlayerInfo starts the countdown through SetRestTime, which
 * also opens or closes ArenaWaitingPanel, then fills the labels by index. OnUIResLoaded must run
 * first, since it collects the labels and reads the arena duration. PlayerDead later grays the
 * label whose stored role id matches, and a button slides the list in or out with a tween.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Network.Messages;


public class ArenaInfoPanel : UIScene
{
    /// <summary>
    /// Pairs a name label with the id of the role last written into it, so PlayerDead can find the
    /// label by id.
    /// </summary>
    private class RoleShowInfo
    {
        public ulong roleId;
        public UILabel lab;
        public RoleShowInfo(UILabel lab)
        {
            this.lab = lab;
        }
    }

    private bool isShowPlayerInfo = true;
    private List<RoleShowInfo> m_playerInfoLab = new List<RoleShowInfo>();
    private float m_endTime;
    private UILabel m_timeLab;
    private Transform m_showBtnTrs;
    private TweenPosition m_tweenPos;
    private float m_arenaContinueTime;

    public static ArenaInfoPanel Open(GS2U_ArenaRoleList info)
    {
        ArenaInfoPanel scene = Common.UIManager.Instance.FindUISceneByType<ArenaInfoPanel>(false);
        if (scene == null)
        {
            scene = Common.UIManager.Instance.OpenScene<ArenaInfoPanel>("UI/Panel/CrossServerArena/ArenaInfoPanel", false, true);
        }
        else
        {
            scene.rootGameObject.SetActive(true);
        }
        scene.SetPlayerInfo(info);
        return scene;
    }

    public static void Close()
    {
        ArenaInfoPanel scene = Common.UIManager.Instance.FindUISceneByType<ArenaInfoPanel>(false);
        if (scene != null)
        {
            Common.UIManager.Instance.CloseScene(scene, true);   
        }
    }

    protected override void OnUIResLoaded()
    {
        // Arena duration in seconds, compared with the server's remaining time in SetRestTime.
        m_arenaContinueTime = Goods.GoodsValue.GetFloat("arena_Time", 500);
        m_timeLab = base.rootTransform.Find("Time").GetComponent<UILabel>();

        var offset = base.rootTransform.FindChild("PlayerInfo/Offset");
        m_tweenPos = offset.GetComponent<TweenPosition>();
        m_showBtnTrs = offset.FindChild("Button");
        var info = offset.FindChild("AllInfo");
        var index = 0;
        // Collects children named "0", "1", "2"… and stops at the first missing number, so label
        // index matches role index in SetPlayerInfo.
        while (true)
        {
            var t = info.FindChild(index.ToString());
            if (t == null)
            {
                break;
            }
            m_playerInfoLab.Add(new RoleShowInfo(t.GetComponent<UILabel>()));
            ++index;
        }
        UIEventListener.Get(m_showBtnTrs.gameObject).onClick = (_go) =>
        {
            SetPlayerInfoActive(!isShowPlayerInfo);
        };
        SetPlayerInfoActive(isShowPlayerInfo);
    }

    protected override void OnPreDestroy()
    {
        if (Common.UIManager.Instance != null)
        {
            Common.UIManager.Instance.ShowAll();
        }
    }

    public override void OnUpdate()
    {
        // Updates only while time remains; for 125.7 seconds left the cast gives 125 and the label
        // reads "00:02:05".
        if (m_endTime > Time.unscaledTime)
            m_timeLab.text = TimeSpan.FromSeconds((int)(m_endTime - Time.unscaledTime)).ToString();
    }

    private void SetRestTime(uint restTime)
    {
        // Turns the relative server time into an absolute unscaledTime deadline so OnUpdate can
        // count down regardless of timeScale.
        m_endTime = (float)restTime + Time.unscaledTime;
        // For restTime 620 and a duration of 500, the waiting panel opens for 120 seconds; for
        // restTime 300 the fight is already running, so it closes.
        if (restTime < m_arenaContinueTime)
        {
            ArenaWaitingPanel.Close();
        }
        else
        {
            ArenaWaitingPanel.Open(restTime - m_arenaContinueTime, true);
        }
    }

    public void SetPlayerInfo(GS2U_ArenaRoleList info)
    {
        if (info == null)
        {
            return;
        }
        SetRestTime(info.m_time);
        var roleList = info.m_roleList;
        if (roleList != null)
        {
            // Sorts the message's list in place by camp so allies sit together; the byte
            // subtraction is done in int, so it cannot wrap.
            roleList.Sort((ArenaRole a, ArenaRole b) => 
            {
                return a.m_camp - b.m_camp;
            });
            var first = roleList.Find(t => 
            {
                return t.m_id == PelnoTra.LPersistentData.lpRoleId;
            });
            // If the local role is not in the list, camp 0 is used, so roles in camp 0 show as
            // allies.
            byte camp = first == null ? (byte)0 : first.m_camp;
            int index = 0;
            for (; index < roleList.Count; ++index)
            {
                RoleShowInfo lab = null;
                // Null entries leave their label unchanged, and roles beyond the available labels
                // are not shown.
                if (roleList[index] != null && index < m_playerInfoLab.Count)
                {
                    lab = m_playerInfoLab[index];
                    if (lab != null)
                    {
                        m_playerInfoLab[index].lab.text = roleList[index].m_name;
                        m_playerInfoLab[index].lab.color = camp == roleList[index].m_camp ? Color.green : Color.red;
                        m_playerInfoLab[index].roleId = roleList[index].m_id;   
                    }
                }
            }
            // Blanks the leftover labels when there are fewer roles than labels.
            for (; index < m_playerInfoLab.Count; ++index)
            {
                m_playerInfoLab[index].lab.text = "";
            }
        }
    }

    public void PlayerDead(ulong id)
    {
        // The gray lasts until the next SetPlayerInfo recolors the labels.
        var lab = m_playerInfoLab.Find(t => t.roleId == id);
        if (lab != null)
        {
            lab.lab.color = Color.gray;
        }
    }

    private void SetPlayerInfoActive(bool active)
    {
        isShowPlayerInfo = active;
        // Turns the toggle arrow to match the state; Play(true) runs the tween forward and
        // Play(false) runs it in reverse.
        m_showBtnTrs.localEulerAngles = new Vector3(0, 0, isShowPlayerInfo ? 90 : -90);
        m_tweenPos.Play(isShowPlayerInfo);
    }
}
