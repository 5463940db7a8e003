/*
 * Keeps the client-side state for the dark land mode: the player's own darkness data, camp data,
 * whether the player is inside, and a queue of crystal-gain notices. Crystal-gain notices are
 * queued by AddGetInfoList and shown one at a time by Tick on the DarkLandSideTipPanel, each for a
 * fixed number of seconds. DarknessQuenen switches that panel's waiting indicator on or off. The
 * two static helpers turn a character into a camp name while the player is in the dark land, and
 * otherwise fall back to a plain name.
 */
using System.Collections.Generic;
using Game;
using Network;
using Network.Messages;
using Common;
using Locale;
using Database;
using static Client;
using UnityEngine;
using PelnoTra;


public class DarkLandLogic : Singleton<DarkLandLogic>
{
    /// <summary>
    /// Each crystal-gain notice stays on screen for 5 seconds. -100 is a sentinel timer value
    /// meaning no notice is showing; it is only ever assigned exactly, so the float equality checks
    /// in Tick hold.
    /// </summary>
    private const float m_getDescExsitTime = 5f;
    private const float m_unAlivadTime = -100f;
    /// <summary>
    /// Countdown for the current notice in seconds; it starts at the sentinel, so Tick stays idle
    /// until something is queued.
    /// </summary>
    private float m_getDescExsitTimeMark = m_unAlivadTime;
    public delegate void SelfDarknessCallBack();
    public SelfDarknessCallBack selfDarknessCallBack = null;
    /// <summary>
    /// Static flag read by DarkLandSideTipPanel to decide whether its time row is shown and counted
    /// down.
    /// </summary>
    public static bool IsTiming = false;
    private Queue<MagicCrystalGetInfo> m_getInfoQueue = null;
    private GS2U_SelfDarkness m_selfDarkNess = null;
    private GS2U_DarknessCamp m_myDarkCamp = null;
    private GS2U_SelectCamp m_campInfo = null;
    public bool IsInDarkLand = false;

    public GS2U_SelfDarkness SelfDarkNess { get { return m_selfDarkNess; } set { m_selfDarkNess = value; } }
    public GS2U_DarknessCamp MyDarkCamp { get { return m_myDarkCamp; } set { m_myDarkCamp = value; } }
    public GS2U_SelectCamp campInfo { get { return m_campInfo; } set { m_campInfo = value; } }

    public void EnterToLoginInitData()
    {
    }

    public void BackToLoginClearData()
    {
    }

    /// <summary>
    /// Empties the queue but keeps the queue object. The notice timer is left untouched, so a
    /// notice already counting down still finishes and is then closed by Tick.
    /// </summary>
    public void ClearData()
    {
        if (m_getInfoQueue != null)
        {
            m_getInfoQueue.Clear();
        }
        IsInDarkLand = false;
        m_selfDarkNess = null;
        m_myDarkCamp = null;
        m_campInfo = null;
    }

    public bool IsTimeOff()
    {
        return false;
    }

    public void AddGetInfoList(MagicCrystalGetInfo item)
    {
        if (m_getInfoQueue == null)
        {
            m_getInfoQueue = new Queue<MagicCrystalGetInfo>();
        }
        m_getInfoQueue.Enqueue(item);
    }

    private MagicCrystalGetInfo PickGetInfoList()
    {
        MagicCrystalGetInfo ret = null;
        if (m_getInfoQueue != null && m_getInfoQueue.Count > 0)
        {
            ret = m_getInfoQueue.Peek();
            m_getInfoQueue.Dequeue();
        }
        return ret;
    }

    /// <summary>
    /// A floor of 0 means the player is no longer queued; any other value shows the waiting text
    /// for that floor.
    /// </summary>
    public void DarknessQuenen(GS2U_DarknessQuenenState msg)
    {
        if (msg.m_floor == 0)
        {
            CancelWaiting();
        }
        else
        {
            SetWaiting(msg.m_floor);
        }
    }

    private void SetWaiting(int floor)
    {
        DarkLandSideTipPanel p = SinglePanelMgr.Instance.GetDarkLandSideTipPanel();
        if (p != null)
        {
            p.SetWaitingState(true, floor);
        }
    }

    private void CancelWaiting()
    {
        DarkLandSideTipPanel p = SinglePanelMgr.Instance.TryGetDarkLandSideTipPanel();
        if (p)
        {
            p.SetWaitingState(false, 0);
        }
    }

    /// <summary>
    /// Drives the notice display once per frame. For example, with one queued item the timer goes
    /// from -100 to 0, the item is shown and the timer is set to 5. After about 5 seconds of
    /// deltaTime it reaches 0 or below; the empty queue then closes the notice and restores the
    /// sentinel.
    /// </summary>
    public void Tick(float deltaTime)
    {
        // Wakes the loop only from the idle state, so new items never interrupt a notice still
        // counting down.
        if (m_getInfoQueue != null && m_getInfoQueue.Count > 0 && m_getDescExsitTimeMark == m_unAlivadTime)
        {
            m_getDescExsitTimeMark = 0;
        }
        // Also true when the timer overshoots below zero, for example 0.1 - 0.3 = -0.2, so the
        // next item is still picked up.
        if (m_getDescExsitTimeMark <= 0 && m_getDescExsitTimeMark != m_unAlivadTime)
        {
            DarkLandSideTipPanel p = SinglePanelMgr.Instance.TryGetDarkLandSideTipPanel();
            // Without the panel the timer stays at or below zero and queued items wait until the
            // panel exists.
            if (p != null)
            {
                if (m_getInfoQueue.Count > 0)
                {
                    MagicCrystalGetInfo info = m_getInfoQueue.Dequeue();
                    if (info != null)
                    {
                        m_getDescExsitTimeMark = m_getDescExsitTime;
                        p.SetGetNumInfo(info.name, info.num);
                    }
                }
                else
                {
                    m_getDescExsitTimeMark = m_unAlivadTime;
                    p.CloseGetNumInfo();
                }
            }
        }

        // Runs in the same frame that a notice was shown, so the first frame already counts toward
        // the 5 seconds.
        if (m_getDescExsitTimeMark > 0)
        {
            m_getDescExsitTimeMark -= deltaTime;
        }
    }

    /// <summary>
    /// Inside the dark land, reports the killer's camp instead of the killer's name when the killer
    /// is still in the active scene and has one of the two known camps. Otherwise it uses the
    /// killer name stored in the dead character's details.
    /// </summary>
    public static string GetKillerCampName(Character c)
    {
        if (Singleton<DarkLandLogic>.Instance.IsInDarkLand)
        {
            Scene activeScene = WorldState.activeScene;
            if (activeScene != null)
            {
                Character ch = activeScene.Find<Character>(c.deadDetail.m_killerCode);
                if (ch != null)
                {
                    int iCamp = ch.props.GetBaseProp<int>(RolebaseAttribute.DarknessCamp);
                    if (iCamp == (int)E_DarkCampType.DarkCampBlack)
                    {
                        return Locale.TextManager.GetText_S(Locale.TextDef.darkLandCampName1);
                    }
                    else if (iCamp == (int)E_DarkCampType.DarkCampWirte)
                    {
                        return Locale.TextManager.GetText_S(Locale.TextDef.darkLandCampName2);
                    }
                }
            }
        }
        return c.deadDetail.m_killerName;
    }

    /// <summary>
    /// Same camp lookup as GetKillerCampName but on the character itself, falling back to its Name
    /// property outside the dark land or for an unknown camp.
    /// </summary>
    public static string GetCampName(Character c)
    {
        if (Singleton<DarkLandLogic>.Instance.IsInDarkLand && WorldState.activeScene != null && c != null)
        {
            int iCamp = c.props.GetBaseProp<int>(RolebaseAttribute.DarknessCamp);
            if (iCamp == (int)E_DarkCampType.DarkCampBlack)
            {
                return Locale.TextManager.GetText_S(Locale.TextDef.darkLandCampName1);
            }
            else if (iCamp == (int)E_DarkCampType.DarkCampWirte)
            {
                return Locale.TextManager.GetText_S(Locale.TextDef.darkLandCampName2);
            }
        }
        return c.props.GetBaseProp<string>(RolebaseAttribute.Name);
    }
}
