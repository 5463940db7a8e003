/*
 * Keeps a game clock anchored to the last server-supplied second count and advanced by the local
 * system's seconds counter, and runs daily or weekly callbacks from it. Setting SetCurTime stores
 * the server value together with the local tick at that moment; GetCurTime adds the local seconds
 * elapsed since then, and the other properties convert that value to a DateTime or shift it by
 * fixed offsets. AddFunc defers its requests in actionList until a sync, and synced registrations
 * store their next due second in the shared actions list. Tick runs due actions and interval
 * counters and reschedules each by its period. Formatting helpers turn seconds and dates into
 * display strings.
 */
using System;
using System.Collections.Generic;
using Database;
using UnityEngine;
using Common;

public static class GameTime
{
    /// <summary>
    /// Server value from the previous SetCurTime; deferred AddFunc requests are replayed only when
    /// a new value arrives less than 60 seconds after this one.
    /// </summary>
    private static ulong lastCheckTime = 0;

    /// <summary>
    /// Together with lastSystemTime this forms the anchor pair: GetCurTime is lastGameTime plus the
    /// local seconds elapsed since lastSystemTime was read.
    /// </summary>
    private static ulong lastGameTime = 0;
    private static ulong lastSystemTime = 0;
    /// <summary>
    /// AddFunc removes same-type entries before adding, so each ActionType has at most one
    /// scheduled entry.
    /// </summary>
    private static List<TimeAction> actions = new List<TimeAction>();

    public static readonly DateTime beginAt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Seconds from DateTime.MinValue to beginAt, added by GetCurAbsoluteTime so that value counts
    /// from year 1 rather than from the epoch.
    /// </summary>
    private static ulong totalSecond = (ulong)(beginAt - DateTime.MinValue).TotalSeconds;
    /// <summary>
    /// Millisecond tick captured by Startup; until Startup runs it stays 0, and
    /// GetNowTimeMillisecond returns the raw tick.
    /// </summary>
    private static int gameStartTime = 0;
    /// <summary>
    /// Polled by Tick: each counter whose m_beginTime has been reached emits a TimeInterval signal
    /// and moves forward by its interval.
    /// </summary>
    public static List<TimeIntervalConter> lstInterCounter = new List<TimeIntervalConter>();

    private const string StrTimeZero = "00:00";

    /// <summary>
    /// One scheduled callback; time is the due moment in GetCurTime seconds, and addTime is the
    /// period added after each run: one day by default, seven days from the weekly overload.
    /// </summary>
    private class TimeAction
    {
        public ActionType type;
        public string timeStr;
        public ulong addTime = oneDaySecond;
        public ulong time;
        public Action action;
    }

    public static void Startup()
    {
        gameStartTime = Common.Utils.GetSystemTicksMS();
    }

    public static double GetNowTimeMillisecond()
    {
        return Common.Utils.GetSystemTicksMS() - gameStartTime;
    }

    /// <summary>
    /// Same conversion as GetDataTimeBySerTime but for a double: the input is on the
    /// daysFrom-shifted scale that GetCurServeTime produces.
    /// </summary>
    public static DateTime GetYouWantTime(double time)
    {
        return beginAt.AddSeconds(time - daysFrom);
    }

    private static bool isSyncServerTime = false;
    /// <summary>
    /// Deferred lambdas run newest first and each is removed after it runs. isSyncServerTime is
    /// already true at that point, so each replayed AddFunc takes the synced branch. For example, a
    /// first sync of 1000 after lastCheckTime 0 gives a difference of 1000, which is at least 60,
    /// so nothing is replayed; a second sync of 1030 gives 30 and replays the queue.
    /// </summary>
    public static uint SetCurTime
    {
        set
        {
            isSyncServerTime = true;
            lastGameTime = value;
            lastSystemTime = (ulong)Common.Utils.GetSystemTicksSec();
            if (actionList.Count > 0 && (value - lastCheckTime) < 60)
            {
                for (int i = actionList.Count - 1; i >= 0; i--)
                {
                    if (actionList[i] != null)
                        actionList[i]();
                    actionList.RemoveAt(i);
                }
            }
            lastCheckTime = value;
        }
    }

    public static ulong GetCurTime
    {
        // Example: a sync of 1000 taken when the local seconds counter read 50 gives 1030 once the
        // counter reads 80.
        get { return lastGameTime + (ulong)Common.Utils.GetSystemTicksSec() - lastSystemTime; }
    }
    public static ulong GetCurAbsoluteTime
    {
        get { return GetCurTime + totalSecond; }
    }
    public static ulong GetCurServeTime
    {
        get { return GetCurTime + daysFrom; }
    }

    /// <summary>
    /// AddSeconds throws when the result falls outside the DateTime range; in that case the error
    /// is logged and the local UTC clock is used instead.
    /// </summary>
    public static DateTime GetCurDateTime
    {
        get
        {
            DateTime ret;
            try
            {
                ret = beginAt.AddSeconds(GetCurTime);
            }
            catch (Exception e)
            {
                Common.ULogFile.sharedInstance.Log(e);
                ret = DateTime.UtcNow;
            }

            return ret;
        }
    }

    public static bool isSyncTime { get { return isSyncServerTime; } }

    /// <summary>
    /// Both sides are parsed as times of day on today's date, so only clock times matter and the
    /// result lies within one day either way. For target "08:00": a current clock time of 07:30
    /// gives 1800, and 09:00 gives -3600, which CheckTime then lifts to 82800. ToLongTimeString and
    /// Convert.ToDateTime follow the current culture.
    /// </summary>
    private static long GetDifTime(string time, ulong second)
    {
        DateTime timeSet = Convert.ToDateTime(time);

        DateTime curTime;
        DateTime a = beginAt;
        a = a.AddSeconds(second);
        curTime = Convert.ToDateTime(a.ToLongTimeString());
        return (long)(timeSet - curTime).TotalSeconds;
    }

    /// <summary>
    /// Deferred AddFunc calls waiting for SetCurTime.
    /// </summary>
    private static List<Action> actionList = new List<Action>();
    /// <summary>
    /// 添加需要执行的时间事件，只能添加每日的
    /// </summary>
    /// <param name="type"></param>
    /// <param name="action"></param>
    /// <param name="time">时间格式("00:00")</param>
    public static void AddFunc(ActionType type, Action action, string time)
    {
        // Without a sync, the same call is wrapped in a lambda, so after a sync it re-enters this
        // method and takes this branch.
        if (isSyncTime)
        {
            AddFunc(type, GetCurServeTime, action, time);
        }
        else
        {
            actionList.Add(new Action(() => { AddFunc(type, action, time); }));
        }
    }
    /// <summary>
    /// Removes only the first entry matching both type and time string.
    /// </summary>
    public static void RemoveFunc(ActionType type, string timeStr)
    {
        if (actions != null)
        {
            for (int i = 0; i < actions.Count; i++)
            {
                if (actions[i].type == type && actions[i].timeStr == timeStr)
                {
                    actions.RemoveAt(i);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// The due time is the seconds from setTime's clock time to the next occurrence of the time
    /// string, added to the current GetCurTime.
    /// </summary>
    public static void AddFunc(ActionType type, ulong setTime, Action action, string time)
    {
        if (action != null && time != null)
        {
            for (int i = actions.Count - 1; i >= 0; --i)
            {
                if (actions[i].type == type)
                {
                    actions.RemoveAt(i);
                }
            }

            TimeAction addAction = new TimeAction();
            addAction.action = action;
            addAction.timeStr = time;
            addAction.type = type;
            addAction.time = CheckTime(GetDifTime(time, setTime)) + GetCurTime;
            actions.Add(addAction);
        }
    }

    public static void AddFunc(ActionType type, ulong setTime, Action action, string time, DayOfWeek day)
    {
        if (action != null && time != null)
        {
            for (int i = actions.Count - 1; i >= 0; --i)
            {
                if (actions[i].type == type)
                {
                    actions.RemoveAt(i);
                }
            }
            DateTime curdt = GetCurDateTime;

            // "d" formats DayOfWeek as its number, with Sunday as 0. Example: Wednesday (3) gives
            // AddDays(-2).
            DateTime _thisWeek = curdt.AddDays(1 - Convert.ToInt32(curdt.DayOfWeek.ToString("d")));//本周内的周一

            // Sunday is placed six days after Monday; Friday (5) gives an offset of 4.
            DateTime weekDay = _thisWeek.AddDays((day == DayOfWeek.Sunday ? 6 : (int)day - 1));//添加需要天数

            weekDay = weekDay.AddSeconds((ulong)(Convert.ToDateTime(time) - Convert.ToDateTime("0:00")).TotalSeconds);//加上当日时间
            TimeAction addAction = new TimeAction();
            addAction.action = action;
            addAction.timeStr = time;
            addAction.type = type;
            addAction.addTime = oneDaySecond * 7;

            // If that weekday's time has already passed, the difference is negative and is moved
            // forward by whole weeks.
            addAction.time = CheckTime((weekDay - curdt).TotalSeconds, oneDaySecond * 7) + GetCurTime;
            actions.Add(addAction);
        }
    }

    /// <summary>
    /// Adds whole intervals until the value is non-negative, then truncates it toward zero.
    /// Examples: -3600 becomes 82800 with the default interval; -90000 becomes -3600 and then
    /// 82800.
    /// </summary>
    public static ulong CheckTime(double time, uint TimeInterval = 86400)
    {
        while (time < 0)
        {
            time = time + TimeInterval;
        }
        return (ulong)time;
    }

    /// <summary>
    /// 计算出秒数的小时、分钟和秒
    /// </summary>
    /// <param name="seconds"></param>
    /// <param name="hour"></param>
    /// <param name="minute"></param>
    /// <param name="second"></param>
    public static void TransSecondsToTime(int seconds, out int hour, out int minute, out int second)
    {
        // A zero or negative input leaves all three outputs at 0. Example: 3725 gives 1 hour, 2
        // minutes and 5 seconds.
        hour = 0;
        minute = 0;
        second = 0;
        if (seconds > 0)
        {
            hour = seconds / 3600;
            int lastSecond = seconds % 3600;
            if (lastSecond > 0)
            {
                minute = lastSecond / 60;
                second = lastSecond % 60;
            }
        }
    }

    public const uint oneDaySecond = 86400;
    public const uint oneHourSecond = 3600;
    public const uint oneMinuteSecond = 60;

    /// <summary>
    /// The offset between GetCurTime's scale and the server-time scale: GetCurServeTime adds it,
    /// while GetDataTimeBySerTime and GetYouWantTime subtract it.
    /// </summary>
    public const ulong daysFrom = 62167219200;

    /// <summary>
    /// 获取系统的时间
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static DateTime GetDataTimeBySerTime(ulong time)
    {
        return beginAt.AddSeconds(time - daysFrom);
    }

    // 判定当前是否在时间点
    public static bool IsInTimeSection(int startMinu, int endMinu, List<DayOfWeek> weeksDay = null)
    {
        // Minutes since midnight are taken from GetCurDateTime, which is built on the UTC epoch.
        // The range includes startMinu and excludes endMinu, so 600 to 720 covers 10:00 through
        // 11:59, and a window with startMinu above endMinu never matches. A null day list accepts
        // any day.
        DateTime now_ = GameTime.GetCurDateTime;
        int curtime_ = now_.Hour * 60 + now_.Minute;
        bool isWeekDayValid = (weeksDay == null || weeksDay.Contains(now_.DayOfWeek));
        return isWeekDayValid && curtime_ >= startMinu && curtime_ < endMinu;
    }

    /// <summary>
    /// Seconds of Unity Time.time between Tick passes.
    /// </summary>
    public static float waitTickTime = 5;
    private static float nextTickTime = 0;

    /// <summary>
    /// nextTickTime advances even before a sync, so unsynced passes also wait for the interval. A
    /// due action runs once per pass and moves forward by only one period, so if it fell several
    /// periods behind, it fires again on later passes until it catches up. Interval counters behave
    /// the same way.
    /// </summary>
    public static void Tick()
    {
        if (Time.time > nextTickTime)
        {
            nextTickTime = Time.time + waitTickTime;
            if (!isSyncTime)
            {
                return;
            }

            ulong time = GetCurTime;
            for (int i = 0; i < actions.Count; i++)
            {
                if (actions[i].time <= time)
                {
                    actions[i].action();
                    actions[i].time += actions[i].addTime;
                }

                if (actions[i].type == ActionType.PartnerDay)
                    Common.ULogFile.sharedInstance.LogError(string.Format("距离更新还剩：{0}秒", actions[i].time - time));
            }

            for (int i = 0; i < lstInterCounter.Count; ++i)
            {
                if (lstInterCounter[i].m_beginTime <= time)
                {
                    Game.Sig.Time.emit_TimeInterval(lstInterCounter[i].GetHashCode(), lstInterCounter[i].m_beginTime);
                    lstInterCounter[i].m_beginTime += lstInterCounter[i].m_intervalSeconds;
                }
            }

            Singleton<Welfare.WelfareManager>.Instance.CalculationLotteryTime();
        }
    }

    public static string GetTime()
    {
        //获得游戏时间
        string date, time;
        DateTime dt = GetCurDateTime;
        date = dt.ToString("yyyy/MM/dd");
        // In custom .NET format strings "/" is the culture's date separator, so the time parts
        // here are joined by that separator.
        time = dt.ToString("HH/mm/ss");

        return string.Format("GS Time --> Data {0} Time {1}", date, time);
    }

    /// <summary>
    /// Minutes and seconds always appear, and hours and days are prefixed only when non-zero.
    /// Example: 90061 gives 1 day, 1 hour, 1 minute and 1 second.
    /// </summary>
    public static string GetTimeDescrip(ulong timeData)
    {
        ulong day = timeData / oneDaySecond;
        timeData = timeData % oneDaySecond;
        ulong hour = timeData / oneHourSecond;
        timeData = timeData % oneHourSecond;
        ulong minute = timeData / oneMinuteSecond;
        ulong second = timeData % oneMinuteSecond;
        string result = string.Format("{0}{1}{2}{3}", minute, Locale.TextManager.GetText_S(Locale.TextDef.minute), second, Locale.TextManager.GetText_S(Locale.TextDef.B_4));
        if (hour > 0) result = hour.ToString() + Locale.TextManager.GetText_S(Locale.TextDef.hour) + result;
        if (day > 0) result = day.ToString() + Locale.TextManager.GetText_S(Locale.TextDef.closet_day) + result;
        return result;
    }

    public static string GetTimeDescrip2(ulong timeData)
    {
        // Each part is zero-padded to two digits and days are always shown; days are not capped,
        // so 100 or more days print three digits.
        ulong day = timeData / oneDaySecond;
        timeData = timeData % oneDaySecond;
        ulong hour = timeData / oneHourSecond;
        timeData = timeData % oneHourSecond;
        ulong minute = timeData / oneMinuteSecond;
        ulong second = timeData % oneMinuteSecond;
        string result = "";

        // 天、时、分 、秒  =》 天 时：分：秒
        string dayStr = ((day < 10) ? "0" + day : day.ToString());
        string hourStr = ((hour < 10) ? "0" + hour : hour.ToString());
        string minuteStr = ((minute < 10) ? "0" + minute : minute.ToString());
        string secondStr = ((second < 10) ? "0" + second : second.ToString());
        result = string.Format("{0}{1}{2}", minuteStr, ":", secondStr); // 分：秒
        result = hourStr + ":" + result; // 时：分：秒
        result = dayStr + Locale.TextManager.GetText_S(Locale.TextDef.closet_day) + result; // 天 时：分：秒
        return result;
    }

    public static string GetTimeMDHM(DateTime time)
    {
        string result = string.Empty;
        // Here "/" is the culture date separator and ":" the culture time separator.
        result = time.ToString("MM/dd HH:mm");
        return result;
    }
    public static string GetTimeYMD(DateTime time)
    {
        string result = string.Empty;
        result = time.ToString("yyyy/MM/dd");
        return result;
    }

    public static string GetTimeYMDHM(DateTime time)
    {
        string result = string.Empty;
        result = time.ToString("yyyy/MM/dd HH:mm");
        return result;
    }
}
