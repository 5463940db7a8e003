/*
 * Counts down the time until the next action point and until the points are full, showing both as
 * HH:MM:SS. OnStart reads the regen interval and maximum from global config and sends a request
 * for point info. A caller must set m_cutpoint and m_lastaddutc before calling BegainCountDown,
 * which computes both times and then ticks Updateinfo every second until OnPreDestroy cancels it.
 */
using UnityEngine;
using Locale;
using System;
using Database;
using Network;
using Network.Messages;
using Common;

public class AddPointCountDownPanel : UIScene
{
    public int m_cutpoint; //当前活动力
    int m_maxpoint;        //最大活动力
    /// <summary>
    /// Seconds since the Unix epoch, compared with the current time in BegainCountDown.
    /// </summary>
    public ulong m_lastaddutc; //上次增加时间
    uint m_onepointtime;       //增加一个活动力所需时间
    //场景上所需元素
    GameObject CloseBox;
    GameObject Nextpoint;
    GameObject Allpoint;
    uint nextaddtime;
    uint alladdtime;

    bool isAgainRes;

    #region public method

    public static AddPointCountDownPanel Open()
    {
        AddPointCountDownPanel UIscene = UIManager.Instance.FindUISceneByType<AddPointCountDownPanel>();
        if (null == UIscene)
        {
            UIscene = UIManager.Instance.OpenScene<AddPointCountDownPanel>("UI/Panel/AddPointCountDownPanel/AddPointCountDownPanel", false, true);
        }
        else
        {
            UIscene.gameObject.SetActive(true);
        }
        return UIscene;
    }

    /// <summary>
    /// 关闭当前UI场景
    /// </summary>
    /// <param name="go"></param>
    public static void Close(GameObject go)
    {
        AddPointCountDownPanel UIscene = UIManager.Instance.FindUISceneByType<AddPointCountDownPanel>();
        if (null != UIscene)
        {
            UIManager.Instance.CloseScene(UIscene);
        }
    }

    /// <summary>
    /// Sends an action point info request with no fields set.
    /// </summary>
    void RequstPiontMes()
    {
        U2GS_get_action_point_info info = new U2GS_get_action_point_info();
        Networker.Instance.SendMessage(info);
    }

    #endregion
    #region UIScene Methods

    protected override void OnUIResLoaded()
    {
        CloseBox = _rootTransform.Find("Close").gameObject;
        Nextpoint = _rootTransform.Find("Offset/NextPoint").gameObject;
        Allpoint = _rootTransform.Find("Offset/AllPoint").gameObject;
        // Assigns the static Close directly as the click handler; CloseBox must already carry a
        // UIEventListener because GetComponent is used, not Get.
        CloseBox.GetComponent<UIEventListener>().onClick = Close;
    }

     void  Setinfo()
    {
        Nextpoint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.spirit_one_recover);
        Allpoint.GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.spirit_all_recover); 
        float[] a = Cfgglobalsetup.GetFloatArray("action_point_increase_info");
        // Seconds per point is the first value divided by the second, truncated; for example 3600
        // and 12 give 300.
        m_onepointtime = (uint)(a[0] / a[1]);
        float[] b = Cfgglobalsetup.GetFloatArray("player_action_point_reset_max");
        m_maxpoint = (int)b[0];
    }

    public void BegainCountDown()
    {
        // At or above the maximum no countdown starts and the labels are not filled.
        if (m_cutpoint >= m_maxpoint)
        {
            return ;
        }
        // The epoch is converted to local time so that subtracting it from the game's local time
        // gives seconds since the epoch.
        DateTime dt1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        long dt = (long)((GameTime.GetCurDateTime - dt1970).TotalSeconds);
        // Time left for the next point is the interval minus time since the last gain; with 300
        // and 120 seconds elapsed this gives 180.
        nextaddtime = m_onepointtime -  (uint)(dt- (long)m_lastaddutc);
        // Adds a full interval for each remaining point after the next; with maximum 10 and 7
        // points, 180 + 2 * 300 = 780.
        alladdtime = nextaddtime + (uint)(m_maxpoint - m_cutpoint - 1) * m_onepointtime;
        Updateinfo();
        InvokeRepeating("Updateinfo", 0, 1);
    }

    void Updateinfo()
    {
        Nextpoint.transform.Find("Time").GetComponent<UILabel>().text = Sec2HHMMSS(nextaddtime);
        Allpoint.transform.Find("Time").GetComponent<UILabel>().text = Sec2HHMMSS(alladdtime);
        if (alladdtime > 0)
            alladdtime--;
        // The next-point time is derived from the total; 779 % 300 gives 179.
        nextaddtime = alladdtime % m_onepointtime;
        
    }

    /// <summary>
    /// Pads hours, minutes and seconds to two digits each; 3725 gives 01:02:05, and 100 or more
    /// hours print all their digits.
    /// </summary>
    string Sec2HHMMSS(uint sec)
    {

        if (alladdtime >= 0)
        {
            string str = null;

            int HH = (int)sec / 3600;
            if (HH < 10)
            {
                str += "0" + HH + ":";
            }
            else
            {
                str += HH + ":";
            }
            int MM = (int)((long)sec - HH * 3600) / 60;
            if (MM < 10)
            {
                str += "0" + MM + ":";
            }
            else
            {
                str += MM + ":";
            }
            int SS = (int)((long)sec - HH * 3600 - MM * 60);
            if (SS < 10)
            {
                str += "0" + SS;
            }
            else
            {
                str += SS;
            }
            return str ;
        }
        else
        {
            return "00:00:00";
        }
    }


    protected override void OnStart()
    {
        // Config values are read before the request goes out so the interval and maximum are ready
        // for BegainCountDown.
        Setinfo();
        RequstPiontMes();
    }

    protected override void OnPreDestroy()
    {
        CancelInvoke("Updateinfo");
    }

    public override void OnUpdate()
    {

    }

    #endregion
}
