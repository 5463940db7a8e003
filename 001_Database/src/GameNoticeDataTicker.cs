/*
 * Drives timed notice playback for GameNoticeData from a persistent MonoBehaviour. After
 * StartTicker arms a one-second clock, Update acts each time the clock runs out. It checks whether
 * the current tick scene is in WorldState and, if so, scans the one-shot and repeating queues. The
 * clock is re-armed whether or not the scan ran. Removing a notice during a scan shrinks the same
 * list being walked, which is why both loops step the index back.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Network.Messages;
using Locale;
using Common.CommonHelper;

public class GameNoticeDataTicker : MonoBehaviour
{
    private bool m_started = false;
    /// <summary>
    /// Maps a repeating notice ID to the interval boundary at which it was last shown; the entry is
    /// dropped when the notice expires.
    /// </summary>
    private Dictionary<long, float> m_repeatShownAt = new Dictionary<long, float>();
    Clocks m_tickerTimer = new Clocks(1.0f, false);
    public void StartTicker()
    {
        m_started = true;
        m_tickerTimer.SetAlarm();
    }

    void Start()
    {
    }

    void Update()
    {
        if (m_started)
        {
            if (m_tickerTimer.OverTime())
            {
                Common.GameManager.IGameScene currentScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
                if (currentScene != null)
                {
                    Common.GameManager.IGameState state = currentScene.GetCurrentState();
                    if (state != null && state is WorldState)
                    {
                        CheckNoticeDatas();
                    }
                }
                m_tickerTimer.SetAlarm();
            }
        }
    }

    void CheckNoticeDatas()
    {
        GameNoticeData GameNoticeDataInstance = Singleton<GameNoticeData>.Instance;

        //check once orderly
        float time = Time.time;
        List<long> onceIDs = GameNoticeDataInstance.noticeIDList_once_LS;
        Dictionary<long, GameNoticeData.PlayStruct> onceNotices = GameNoticeDataInstance.notices_once_LS;
        if (onceIDs != null)
        {
            for (int i = 0;i < onceIDs.Count;i++)
            {
                GameNoticeData.PlayStruct value = null;
                if (onceNotices.TryGetValue(onceIDs[i], out value))
                {
                    // A due one-shot notice is shown only up to one second past the end of its
                    // duration, then removed either way. With start 10 and duration 5, a scan at
                    // 15.8 shows it and a scan at 16.5 drops it silently.
                    if (time >= value.startTmie)
                    {
                        if (time <= value.startTmie + value.noticeInfo.m_duration + 1f)
                        {
                            GameNoticeDataInstance.AnnounceNotice(value.noticeInfo);
                        }
                        GameNoticeDataInstance.RemoveData_Once_Normal(value.noticeInfo.m_id);
                        // RemoveData_Once_Normal took this ID out of onceIDs, so the next ID has
                        // shifted into index i.
                        i--;
                    }
                }
            }
        }

        //check repeat orderly
        List<long> repeatIDs = GameNoticeDataInstance.noticeIDList_repeat_LS;
        Dictionary<long, GameNoticeData.PlayStruct> repeatNotices = GameNoticeDataInstance.notices_repeat_LS;
        if (repeatIDs != null)
        {
            for (int i = 0; i < repeatIDs.Count; i++)
            {
                GameNoticeData.PlayStruct value = null;
                if (repeatNotices.TryGetValue(repeatIDs[i], out value))
                {
                    float startTime = value.startTmie;
                    if (time >= startTime)
                    {
                        float different = time - startTime;
                        // Each showing is keyed by the start of the interval it falls in, so the
                        // first tick at or after the start and after each whole interval shows once.
                        float interval = value.noticeInfo.m_interval;
                        // Example: with start 10 and interval 5, a scan at 17.3 gives floor(7.3/5)
                        // = 1 and boundary 15. The notice shows if the recorded boundary is below
                        // 15, and it shows next at the first scan at or after 20. With an interval
                        // of 0 or less, the boundary stays at the start, so it shows once.
                        float boundary = startTime + (interval > 0f ? Mathf.Floor(different / interval) * interval : 0f);
                        float shownBoundary;
                        if (!m_repeatShownAt.TryGetValue(repeatIDs[i], out shownBoundary) || shownBoundary < boundary)
                        {
                            m_repeatShownAt[repeatIDs[i]] = boundary;
                            GameNoticeDataInstance.AnnounceNotice(value.noticeInfo);
                        }
                    }
                    
                    // Expiry is checked even on the tick that just showed the notice, so showings
                    // stop at start plus duration.
                    if (time >= (value.startTmie + value.noticeInfo.m_duration))
                    {
                        m_repeatShownAt.Remove(repeatIDs[i]);
                        // RemoveData_Normal clears the ID from both queues; the repeat list
                        // shrinks, hence the i-- step.
                        GameNoticeDataInstance.RemoveData_Normal(repeatIDs[i]);
                        i--;
                    }
                }
            }
        }
    }

}
