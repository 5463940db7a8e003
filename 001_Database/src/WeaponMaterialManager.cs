/*
 * Listens for spirit-area tick messages from the server and drives WeaponMaterialPanel from them.
 * Depending on the message state and wave, a tick opens the panel, refreshes it, shows its start
 * banner or closes it. While canCount is set, each tick also refreshes the main panel's countdown
 * with the total time. It also answers config queries for the panel: it picks the spirit-area row
 * for a level and wave, and it counts the waves of a level. Initialize registers the handler, and
 * Uninitialize disposes the registration so that it can be initialized again.
 */
using UnityEngine;
using Common;
using Goods;
using Locale;
using Network.Messages;

public class WeaponMaterialManager : Singleton<WeaponMaterialManager>
{
    private Network.NetMessageReg m_msgReg = null;

    private bool m_isInit = false;

    public const int activityID = 20;

    /// <summary>
    /// WeaponMaterialPanel.ShowStart sets this, and the panel's end-of-run result and ClearData
    /// clear it; it gates the main-panel countdown refresh in OnNetMessage.
    /// </summary>
    public bool canCount = false;

    public override void Initialize()
    {
        if (!m_isInit)
        {
            RegistMsg();
            m_isInit = true;
        }
    }

    public override void Uninitialize()
    {
        if (m_isInit)
        {
            UnRegistMsg();
            m_isInit = false;
        }
    }

    public void ClearData()
    {
        canCount = false;
    }

    private void RegistMsg()
    {
        m_msgReg = new Network.NetMessageReg(
            Network.NetMessageReg.Bind<GS2U_SpiritArea_Tick_Sync>(OnNetMessage)
            );
    }

    private void UnRegistMsg()
    {
        if (m_msgReg != null)
            m_msgReg.Dispose();
        m_msgReg = null;
    }

    /// <summary>
    /// With no panel open, state 1 is ignored. With a panel open, state 1 with wave 1 shows the
    /// start banner and state 1 with any other wave closes the panel. Every other state opens the
    /// panel with the message or passes the message to UpdatePanel.
    /// </summary>
    private void OnNetMessage(GS2U_SpiritArea_Tick_Sync msg)
    {
        if (msg == null)
            return;
        if (canCount == true)
        {
            MainPanel panel = UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if (panel)
            {
                panel.SetMainPanelCountDown(true, TransTimeFormat(msg.m_timeAll), msg.m_timeAll, true);
            }
        }
        WeaponMaterialPanel scene = UIManager.Instance.FindUISceneByType<WeaponMaterialPanel>(false);
        if (scene == null)
        {
            if (msg.m_state == 1) return;
            WeaponMaterialPanel.Open(msg);
        }
        else
        {
            if (msg.m_state == 1)
            {
                if (msg.m_wave == 1)
                {
                    scene.ShowStart();
                }
                else
                {
                    WeaponMaterialPanel.Close();
                }
            }
            else
            {
                scene.UpdatePanel(msg);
            }
        }
    }

    public Database.CfgspiritArea GetCfgspiritAreaByLVAndWave(int level, int wave)
    {
        Database.CfgspiritArea result = null;
        int heroLV = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level);
        Database.CfgspiritArea[] cfgs = Database.CfgspiritArea.GetAll();
        System.Array.Sort(cfgs, CfgSort);
        // Scans the level-sorted rows from the highest level down, so it returns the row with the
        // largest level not above the given level for that wave. For rows at levels 10 and 20 and
        // a level of 15, the level-10 row wins. The result is null when no row qualifies.
        for (int i = cfgs.Length - 1; i >= 0; --i)
        {
            if (level >= cfgs[i].level && wave == cfgs[i].wave)
            {
                result = cfgs[i];
                break;
            }
        }
        return result;
    }


    int CfgSort(Database.CfgspiritArea cfg1, Database.CfgspiritArea cfg2)
    {
        return cfg1.level.CompareTo(cfg2.level);
    }

    public int GetMaxWave(int level)
    {
        int result = 0;
        Database.CfgspiritArea[] cfgs = Database.CfgspiritArea.GetAll();
        foreach (Database.CfgspiritArea cfg in cfgs)
        {
            // Counts the rows with exactly this level, with each row counted as one wave.
            if (cfg.level == level)
            {
                result++;
            }
        }
        return result;
    }

    public string TransTimeFormat(uint time)
    {
        int minute = 0;
        int second = 0;
        int hour = 0;
        GameTime.TransSecondsToTime((int)time, out minute, out second, out hour);

        string timeString = "";
        // The minute part is dropped when it is zero: with out values minute 2, second 5, hour 7
        // the result is "02:05:07", and with minute 0 it is "05:07".
        if (minute > 0)
        {
            timeString += string.Format("{0:D2}:", minute);
        }
        timeString += string.Format("{0:D2}:", second);
        timeString += string.Format("{0:D2}", hour);
        return timeString;
    }
}
