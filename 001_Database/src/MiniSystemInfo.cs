/*
 * Status strip that shows battery level, the server clock with heartbeat latency, a ping colour
 * and the connection type. OnStart finds the widgets, fills them once through SynchronousData, and
 * arms a ten-second repeating Clocks timer built with SynchronousData as its callback. OnUpdate
 * re-arms that timer whenever OverTime reports that it has run out. The battery and ping readings
 * are kept in static fields that every instance shares.
 */
using UnityEngine;
using Common;
using System;

public class MiniSystemInfo : UIScene
{
    //--------------电池指示器的相关组件-----------------------------------
    //正常电池指示填充柱
    private UISprite m_batteryCharging_sprite;
    //过低电池指示填充柱
    private UISprite m_batteryCharging2_sprite;
    private UISprite m_Netstate;
    //--------------服务器时间显示的相关组件-----------------------------------
    //服务器时间
    private Transform m_serverTime_tran;
    private UILabel m_serverTime_label;
    //--------------Ping的相关组件--------------------------------------
    private Transform m_pingDelay_tran;
    //延时显示小手机容器
    private UISprite m_pingDelay_sprite;
    //用来保存pingDelay值颜色的静态变量
    private static Color Ping_Color_Green = new Color(0, 1, 107.0f / 255.0f, 1);
    private static Color Ping_Color_Yellow = new Color(0, 1, 107.0f / 255.0f, 1);
    private static Color Ping_Color_Red = Color.red;
    //--------------文件内需要用到的静态变量-------------------------
    //更新间隔
    private const float ms_timerInterval = 10.0f;
    private const int ms_maxDelaySet = 1000;
    //电池剩余值
    private static float ms_batteryRemaining = 1.0f;
    //--------------ping需要用到的静态变量-----------------------------
    private static float ms_averageDelay = 100.0f;
    private Common.CommonHelper.Clocks ms_miniSystemTimer;
    //--------系统功能设施----------------
    protected override void OnStart()
    {
        // Netstate must exist, because SynchronousData uses it unconditionally. The second battery
        // sprite must exist whenever the first one does.
        m_Netstate = rootTransform.FindChild("Netstate").GetComponent<UISprite>();
        //电池
        m_batteryCharging_sprite = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(rootGameObject, "BatteryInfo/Battery_Charging");
        m_batteryCharging2_sprite = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(rootGameObject, "BatteryInfo/Battery_Charging2");
        //服务器时间
        m_serverTime_tran = rootTransform.FindChild("ServerTmeInfo/TimeInfo_Label");
        // The server time and ping widgets are optional; SynchronousData skips any that are
        // missing.
        if (m_serverTime_tran != null)
        {
            m_serverTime_label = m_serverTime_tran.GetComponent<UILabel>();
        }
        //PingDelay
        m_pingDelay_tran = rootTransform.FindChild("PingInfo/PingDelay");
        if (m_pingDelay_tran != null)
        {
            m_pingDelay_sprite = m_pingDelay_tran.GetComponent<UISprite>();
        }
        SynchronousData();
        //设计时间计时器
        if (ms_miniSystemTimer == null)
        {
            // The timer is created only once per instance. Later loads of this instance only
            // re-arm it below.
            ms_miniSystemTimer = new Common.CommonHelper.Clocks(ms_timerInterval, true, null, SynchronousData);
        }
        if (ms_miniSystemTimer != null)
        {
            ms_miniSystemTimer.SetAlarm();
        }
    }
    protected override void OnPreDestroy()
    {
    }
    public override void OnUpdate()
    {
        if (ms_miniSystemTimer != null && ms_miniSystemTimer.OverTime())
        {
            ms_miniSystemTimer.SetAlarm();
        }
    }
    /// <summary>
    /// 数据同步,场景启动时调用,之后通过添加timer定时进行更新
    /// </summary>
    private void SynchronousData()
    {
        //电池
        if (m_batteryCharging_sprite != null)
        {
            // The reading is treated as a fraction of full charge, from 0 to 1, and is overwritten
            // on each sync.
            ms_batteryRemaining = PlatformHelper.MobileInfoInterface.GetBatteryRemain();
            if (ms_batteryRemaining > 0.5f)
            {
                m_batteryCharging_sprite.transform.localScale = Vector3.one;
                m_batteryCharging2_sprite.transform.localScale = Vector3.zero;
                m_batteryCharging_sprite.spriteName = "Sign_Battery_2";
                // The width scales a 23-pixel bar: at 0.8 charge it is 18 pixels.
                m_batteryCharging_sprite.width = (int)(ms_batteryRemaining * 23);
            }
            else if (ms_batteryRemaining > 0.2f && ms_batteryRemaining <= 0.5f)
            {
                m_batteryCharging_sprite.transform.localScale = Vector3.one;
                m_batteryCharging2_sprite.transform.localScale = Vector3.zero;
                m_batteryCharging_sprite.spriteName = "Sign_Battery_1";
                // At 0.4 charge the bar uses the half-charge sprite and is 9 pixels wide.
                m_batteryCharging_sprite.width = (int)(ms_batteryRemaining * 23);
            }
            else
            {
                // At 0.2 or below, the normal bar is hidden and the low bar is shown at its own
                // size.
                m_batteryCharging_sprite.transform.localScale = Vector3.zero;
                m_batteryCharging2_sprite.transform.localScale = Vector3.one;
            }
        }
        //服务器时间
        if (m_serverTime_label != null)
        {
            DateTime local_dateTime = GameTime.GetCurDateTime;
            string svrTmLabel = local_dateTime.ToString("HH:mm");
            int latency = Network.Heartbeater.latency;
            // Latency is appended only when it is positive, for example "14:05  85ms"; otherwise
            // only the time is shown.
            if (latency>0)
            {
                m_serverTime_label.text = svrTmLabel + "  " + latency + "ms";
            }
            else
            {
                m_serverTime_label.text =  svrTmLabel;
            }
        }
        if (m_pingDelay_sprite != null)
        {
            // The averaged heartbeat delay in milliseconds is turned into seconds and clamped to
            // 0..1. For example, 250 ms gives 0.25 and green, 450 ms picks the second colour, and
            // 600 ms or more gives red.
            ms_averageDelay = Mathf.Clamp( Singleton<SimpleNetDelay>.Instance.heartBeaterBasedNetDelay / 1000.0f, 0.0f, 1.0f);
            Color val = Color.white;
            if (ms_averageDelay < 0.3f)
            {
                val = Ping_Color_Green;
            }
            else if (ms_averageDelay < 0.6f)
            {
                val = Ping_Color_Yellow;
            }
            else
            {
                val = Ping_Color_Red;
            }
            m_pingDelay_sprite.color = val;
        }

        //信号        
        NetworkReachability newtReach = Application.internetReachability;
        // Any other reachability value leaves the sprite as it was.
        switch (newtReach)
        {
            case NetworkReachability.NotReachable:
                m_Netstate.spriteName = "Sign_OffLine";
                break;

            case NetworkReachability.ReachableViaCarrierDataNetwork:
                m_Netstate.spriteName = "Sign_NetWork";
                break;

            case NetworkReachability.ReachableViaLocalAreaNetwork:
                m_Netstate.spriteName = "Sign_Wifi";
                break;

            default:
                break;
        }
    }
}
