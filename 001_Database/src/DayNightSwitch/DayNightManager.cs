/*
 * Runs a two-phase day/night cycle from real server time. The time is folded into a 12-hour game
 * clock and matched to a day or night span, which drives a time label, the clouds and an hour hand
 * on the main panel. On the first scene entry a repeating timer counter is registered, and its
 * ticks call SlotCalculatSunAndMoonPos. When the span changes, that call may load the other
 * phase's lightmaps asynchronously, hand them to a LightMapsMerge component on the scene camera
 * and start a sky fade. OnEnterScenePre resets the per-scene state and entry time that
 * OnEnterSceneDayNight later reads, and IsChangeMap halts pending switches and fades.
 */
using System;
using Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using PelnoTra;

namespace DayNightSwitch {
    /// <summary>
    /// 白天黑夜设定， 已白天为概念
    /// </summary>
    public class TimeSpanType
    {        
        /// <summary>
        /// InitializeTimeSpan overwrites the constructor's default; only TimeType.Day makes
        /// SlotCalculatSunAndMoonPos show the clouds.
        /// </summary>
        public TimeType m_timeType;
        /// <summary>
        /// Bounds are in game seconds; FindSpanByTime treats them as half-open, so m_startTime is
        /// inside the span and m_endTime belongs to the next one.
        /// </summary>
        public int m_startTime;
        public int m_endTime;
        /// <summary>
        /// Set only by SetSunPos and SetMoonPos; the spans built by InitializeTimeSpan get moon
        /// paths but no sun path.
        /// </summary>
        public bool m_haveSun;
        public bool m_haveMoon;
        public Vector3 SunStartPos = -Vector3.one;                 // 太阳位置(为负代表不显示)
        public Vector3 SunEndPos = -Vector3.one;
        public Vector3 MoonStartPos = -Vector3.one;               // 月亮位置(为负代表不显示)
        public Vector3 MoonEndPos = -Vector3.one;
        /// <summary>
        /// True selects the daytime lightmaps: a span change copies it into m_isDuringDay, and
        /// IsDay returns it.
        /// </summary>
        public bool m_isDayLightMap;
        /// <summary>
        /// Gates the texture switch in SlotCalculatSunAndMoonPos: entering a span whose flag is
        /// false changes neither the lightmaps nor m_isDuringDay.
        /// </summary>
        public bool m_needChangeDayNight;
        public string m_backSpriteName;

        /// <summary>
        /// The sun and moon positions stay at -Vector3.one (hidden) until SetSunPos or SetMoonPos
        /// is called.
        /// </summary>
        public TimeSpanType(int startTime, int endTime, TimeType timeType = TimeType.Morning)
        {
            this.m_startTime = startTime;
            this.m_endTime = endTime;
            this.m_timeType = timeType;
        }

        // 设置太阳的起点， 终点位置
        public void SetSunPos(Vector3 startPos, Vector3 endPos)
        {
            this.m_haveSun = true;
            this.SunStartPos = startPos;
            this.SunEndPos = endPos;
        }
        // 设置月亮的起点， 终点位置
        public void SetMoonPos(Vector3 startPos, Vector3 endPos)
        {
            this.m_haveMoon = true;
            this.MoonStartPos = startPos;
            this.MoonEndPos = endPos;
        }

        // 根据时间查找在那个时间段
        public TimeSpanType FindSpanByTime(int time)
        {
            // Example: for span [21600, 43200), time 21600 returns this span and time 43200
            // returns null.
            if (time >= m_startTime && time < m_endTime)
                return this;
            return null;
        }

    }
    /// <summary>
    /// Initialize subscribes this instance to the time and scene signals. Its coroutines and checks
    /// read IsChangeMap through Singleton&lt;DayNightManager&gt;.Instance.
    /// </summary>
    public class DayNightManager : Singleton<DayNightManager>
    {
        #region field        
       
        /// <summary>
        /// Map folder under LightMaps/ used to build every lightmap asset path; BeginSwitch and
        /// LoadLightMaps read it.
        /// </summary>
        private string m_currMapName;

        /// <summary>
        /// 白天/黑夜
        /// </summary>
        private bool m_isDuringDay;
        
        /// <summary>
        /// 光照贴图最大数量
        /// </summary>
        private const int MAX_LITMAP = 4;

        /// <summary>
        /// 一个小时的秒数
        /// </summary>
        private const float HourOfSeconds = 60 * 60f;

        /// <summary>
        /// Makes OnEnterSceneDayNight register only one timer counter, on the first scene entry;
        /// nothing in this class sets it back to true.
        /// </summary>
        private bool m_isFirstIn = true;
        /// <summary>
        /// FindGameObjects clears this flag and OnQuitToLogin sets it again, so the panel objects
        /// are looked up anew after returning to login.
        /// </summary>
        private bool m_needFindSunMoon = true;

        /// <summary>
        /// Set when lightmap loading finishes while no scene camera exists; the next
        /// OnEnterSceneDayNight replays the switch from m_lstCachedLightMap.
        /// </summary>
        private bool m_needDelay = false;

        /// <summary>
        /// Hash of the counter this manager registered; SlotCalculatSunAndMoonPos ignores signals
        /// that carry any other hash.
        /// </summary>
        private int m_counterHashCode;        

        /// <summary>
        /// 剧本中的时间比率
        /// </summary>
        public const float _TimeRatio = 3 * 3600f;
        
        /// <summary>
        /// 满足多少秒才刷新一次
        /// </summary>
        public const ulong _TimeInterval = 60ul;

        /// <summary>
        /// 转换时间
        /// </summary>
        private const int ChangeTimeNum = 2;

        //切换地图时致true,表示该切换表已经切换了
        private bool m_isChangeMap = false;

        /// <summary>
        /// Non-null only on maps where OnEnterScenePre pins the phase; it then overrides both IsDay
        /// and the m_isDuringDay update.
        /// </summary>
        private TimeSpanType m_fixedTimeSpan;
        /// <summary>
        /// Real time taken on scene entry; it is used for the first clock update and as the
        /// fallback time in IsDay.
        /// </summary>
        private ulong m_openTime;
        /// <summary>
        /// Span seen by the last update. It is null right after OnEnterScenePre, so the first
        /// update of a scene records a span without switching.
        /// </summary>
        private TimeSpanType m_currentTimeSpan;
        private UILabel m_TimeLabel;
        private const string Day = "day";
        private const string Night = "night";
        private const string Dusk = "dusk";
        private const string Morning = "moring";
        private List<Texture2D> m_lstCachedLightMap;
        private DateTime m_orgTime = new DateTime(1970, 1, 1);
        /// <summary>
        /// Filled once by InitializeTimeSpan. Index 0 is the day span and the last index is the
        /// night span, which OnEnterScenePre relies on.
        /// </summary>
        private List<TimeSpanType> m_lstTimeSpan = new List<TimeSpanType>();

        // 将一天的时间分成两段
        private void InitializeTimeSpan()
        {
            // Builds two spans of 6 * 3600 = 21600 game seconds, [0, 21600) and [21600, 43200),
            // which together cover the range ConvertRealToGameTime returns.
            for (int i = 0; i < ChangeTimeNum; i++)
            {
                int startTime = i * 6 * 3600;
                int endTime = (i + 1) * 6 * 3600;
                m_lstTimeSpan.Add(new TimeSpanType(startTime, endTime));
            }

            // The settings below index 0 and 1 directly, so ChangeTimeNum must be at least 2.
            m_lstTimeSpan[0].m_timeType = TimeType.Day;
            m_lstTimeSpan[0].SetMoonPos(this.MidPos, this.ThreeQuarter);
            m_lstTimeSpan[0].m_backSpriteName = Day;
            m_lstTimeSpan[0].m_isDayLightMap = true;
            m_lstTimeSpan[1].m_timeType = TimeType.Night;
            m_lstTimeSpan[1].SetMoonPos(this.ThreeQuarter, this.EndPos);
            m_lstTimeSpan[1].m_backSpriteName = Night;
            m_lstTimeSpan[1].m_isDayLightMap = false;            
        }

        /// <summary>
        /// 不做动态调整， 如果有动态调整， 需要采用这样的方式：调整逻辑帧的间隔时间
        /// CalculatSunAndMoonPos每转换一个小时的时间需要调用一次刷新，所以逻辑帧间隔时间＝1小时是真实时间的秒数
        /// </summary>
        public ulong TimeInterval
        {
            get
            {                             
                // A configured 0 falls back to _TimeInterval (60). Any other value is cast to
                // ulong, which truncates, so 90.7 becomes 90 seconds.
                float interval = (float)Database.Cfgglobalsetup.GetFloat("day_night_interval");
                if (interval != 0)
                {                    
                    return (ulong)interval;
                }

                return _TimeInterval;
            }
        }

        public float TimeRatio {
            get {
                // Uses the same fallback rule as TimeInterval: a configured 0 yields _TimeRatio,
                // which is 3 * 3600 = 10800.
                float ratio = Database.Cfgglobalsetup.GetFloat("day_night");
                if (ratio != 0) {
                    return ratio;
                }

                return _TimeRatio;
            }
        }
        #region const string path

        private MainPanel m_mainPanel;
        public MainPanel MMainPanel 
        {
            get 
            {
                // Resolved lazily and cached; while no MainPanel is found it stays null and is
                // retried on each access.
                if( m_mainPanel == null )
                    m_mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
                return m_mainPanel;
            }
        }

        private GameObject m_sun;
        public GameObject Sun 
        {
            get 
            {
                if (m_sun == null)
                    m_sun = MMainPanel.m_dayNight.transform.Find("BackPanel/Background/Sun").gameObject;
                return m_sun;
            }
        }

        private GameObject m_moon;
        public GameObject Moon
        {
            get 
            {
                if (m_moon == null)
                    m_moon = MMainPanel.m_dayNight.transform.Find("BackPanel/Background/Moon").gameObject;
                return m_moon;
            }
        }

        private GameObject m_clound1;
        public GameObject Clound1
        {            
            get 
            {
                if (m_clound1 == null)
                    m_clound1 = MMainPanel.m_dayNight.transform.Find("BackPanel/Background/Cloud1").gameObject;
                return m_clound1;
            }
        }

        private GameObject m_clound2;
        public GameObject Clound2
        {
            get 
            {
                if (m_clound2 == null)
                    m_clound2 = MMainPanel.m_dayNight.transform.Find("BackPanel/Background/Cloud2").gameObject;
                return m_clound2;
            }
        }

        private GameObject m_hourPoint;
        public GameObject HourPoint 
        {
            get 
            {
                if (m_hourPoint == null)
                    m_hourPoint = MMainPanel.m_dayNight.transform.Find("BackPanel/Background/hour").gameObject;
                return m_hourPoint;
            }
        }

        #endregion

        /// <summary>
        /// While this is true, BeginSwitch returns at once, SlotCalculatSunAndMoonPos skips the
        /// switch, RequireDayNightSwitch does not merge and both sky coroutines stop.
        /// </summary>
        public bool IsChangeMap {
            get { return m_isChangeMap; } 
            set { m_isChangeMap = value; }
        }              

        /// <summary>
        /// Tells which lightmap set is active; BeginSwitch loads the opposite set.
        /// </summary>
        public bool IsDuringDay {
            get { return m_isDuringDay; }
            set { m_isDuringDay = value; }
        }               

        public String CurrMapName {
            get { return m_currMapName;}
            set { m_currMapName = value;}
        }

        #endregion

        #region 太阳和月亮运动轨迹
        /// <summary>
        /// Path points for the moon inside the panel's day/night widget, 40 units apart along x.
        /// </summary>
        private Vector3 StartPos = new Vector3(-80, -5, 0f);
        private Vector3 OneQuarter = new Vector3(-40, -5, 0f);
        private Vector3 MidPos = Vector3.zero;
        private Vector3 ThreeQuarter = new Vector3(40, -5, 0f);
        private Vector3 EndPos = new Vector3(80, -5, 0f);
        #endregion

        /// <summary>
        /// 贴图去切换
        /// </summary>
        private bool m_isChangeTexture = true;
        /// <summary>
        /// Loads the other phase's lightmaps: night maps while it is day, Light maps while it is
        /// night. Each set is first probed by its index-0 asset, so a map without that file keeps
        /// its current lightmaps. The switch finishes later in the LoadLightMaps callbacks.
        /// </summary>
        public void BeginSwitch()
        {
            if (m_isChangeMap)                                    //如果已经切换过表明不用再换
                return;

            // The array holds twice the scene's lightmap count. The first half receives the
            // current lightmaps and the second half the loaded ones, a layout
            // RequireDayNightSwitch relies on when it unloads.
            Texture2D[] lightMaps = new Texture2D[LightmapSettings.lightmaps.Length * 2];
            if (m_isDuringDay)
            {
                if (!ResourcesUtils.ExistAsset(string.Format("LightMaps/{0}/nightmapFar-0", m_currMapName), AssetsUtils.m_extExr))
                {
                    return;
                }
                LoadLightMaps(lightMaps, "LightMaps/{0}/nightmapFar-{1}");
            }
            else
            {
                if (!ResourcesUtils.ExistAsset(string.Format("LightMaps/{0}/LightmapFar-0", m_currMapName), AssetsUtils.m_extExr))
                {
                    return;
                }
                LoadLightMaps(lightMaps, "LightMaps/{0}/LightmapFar-{1}");
            }
        }

        bool IsLightMap(string lmName)
        {
            // Case-sensitive test: 'LightmapFar-0' counts as a light map, 'nightmapFar-0' does
            // not.
            return lmName.Contains("Light");
        }
        /// <summary>
        /// Component added to the scene camera by the last merge; OnEnterSceneDayNight calls
        /// EndMerge on it when a new scene is entered.
        /// </summary>
        private LightMapsMerge m_lmMerge;

        private void RequireDayNightSwitch(List<Texture2D> lightMaps)
        {         
            if (null == lightMaps || lightMaps.Count == 0){
                return;
            }

            LightmapData[] data = LightmapSettings.lightmaps;
            if (data == null || data.Length == 0 || lightMaps == null || lightMaps.Count <= 0) {
                return;
            }

            bool bMerge = false;
            // lightMaps[0] was copied from the scene when loading began, so this compares it with
            // the scene's current first lightmap. The test passes when both names contain 'Light'
            // or neither does.
            if (lightMaps[0] != null && data[0] != null && IsLightMap(lightMaps[0].name) == IsLightMap(data[0].lightmapLight.name))
            {
                Scene curScene = WorldState.activeScene;
                if (curScene != null && curScene.camera != null && curScene.camera.gameObject != null && !Singleton<DayNightManager>.Instance.IsChangeMap)
                {
                    // bMerge is set before the component check. If the camera already has a
                    // LightMapsMerge, nothing is added and the loaded textures are neither merged
                    // nor unloaded.
                    bMerge = true;
                    if (curScene.camera.gameObject.GetComponent<LightMapsMerge>() == null)
                    {
                        //添加进场景摄像机对象
                        m_lmMerge = curScene.camera.gameObject.AddComponent<LightMapsMerge>();
                        if (m_lmMerge != null)
                        {
                            m_lmMerge.m_lightMaps = lightMaps;
                            // The merge quality follows the player's mobile detail level, cast to
                            // the component's PerformanceSetting enum.
                            m_lmMerge.BeginChange((LightMapsMerge.PerformanceSetting)Singleton<GameSettingData>.Instance.mobileDetailSettingLevel);
                            // The sky fade starts from the current m_isDuringDay value: true fades
                            // toward the night values.
                            ChangeSky(m_isDuringDay);
                        }
                    }
                }
            }
            //logic代码在场景换回调中
            if (!bMerge)
            {
                // Example: with 2 scene lightmaps the list has 4 entries, and only indices 2 and 3
                // are released.
                for (int i = lightMaps.Count / 2; i < lightMaps.Count; i++)
                {
                    Texture2D lightMap = lightMaps[i];
                    // The first half of the list holds the current scene lightmaps, so only the
                    // second half is unloaded.
                    lightMaps[i] = null;
                    Resources.UnloadAsset(lightMap);
                }
            }
        }

        /// <summary>
        /// 从包中加载出需要切换的 LightMap列表
        /// </summary>
        private void LoadLightMaps(Texture2D[] lightMaps, string lightPahtGen)
        {
            // Copies the scene's current lightmaps into the first slots; loaded textures go after
            // them, at index i + lightData.Length.
            LightmapData[] lightData = LightmapSettings.lightmaps;
            for (int i = 0; i < lightData.Length; i++)
            {
                lightMaps[i] = lightData[i].lightmapLight;
            }

            List<string> strPaths = new List<string>();
            // Probes at most MAX_LITMAP (4) numbered assets and skips gaps, so present files 0 and
            // 2 become list entries 0 and 1.
            for (int i = 0; i < MAX_LITMAP; i++)
            {
                string currPath = string.Format(lightPahtGen, m_currMapName, i);
                if (ResourcesUtils.ExistAsset(currPath, AssetsUtils.m_extExr))
                {
                    strPaths.Add(currPath);
                }
            }             
            // Countdown shared by all callbacks: each one decrements it, and only the one that
            // reaches 0 continues. The switch therefore runs once, after every load has reported
            // back, whether or not it produced a texture.
            int amount = strPaths.Count;
            for (int i = 0; i < strPaths.Count; i++)
            {
                // Copy of the loop index, so each callback writes its own slot and not the loop
                // variable's final value.
                int tempIndex = i;
                Res.ResManager.Instance.LoadAsset(strPaths[i], delegate(UnityEngine.Object obj, string path, object[] arr) 
                {                    
                    Texture2D lightMap = obj as Texture2D;
                    int k = tempIndex + lightData.Length;
                    // Textures past the array's end are dropped. With 1 scene lightmap the array
                    // holds 2, so only the first loaded texture (k = 1) is kept.
                    if (lightMap != null  && k < lightMaps.Length)
                    {
                        lightMaps[k] = lightMap;
                    }

                    if (--amount > 0)
                    {
                        return;
                    }

                    Scene curScene = WorldState.activeScene;

                    // Without a scene camera the merge has nothing to attach to, so the array is
                    // cached and OnEnterSceneDayNight replays it.
                    if (curScene == null || curScene.camera == null)
                    {
                        //延时到camera目标创建好时
                        m_needDelay = true;
                        m_lstCachedLightMap = new List<Texture2D>(lightMaps);
                        return;
                    }

                    // A new List is passed, so the unload loop nulls entries in that list and not
                    // in lightMaps.
                    RequireDayNightSwitch(new List<Texture2D>(lightMaps)); 
                });
            }           
        }      

        /// <summary>
        /// Folds real seconds into an 8-hour cycle (28800 s) and stretches it by 1.5 into 12 game
        /// hours, giving values from 0 to 43198. Example: 50000 % 28800 = 21200, and 21200 * 1.5 =
        /// 31800, which falls in the night span.
        /// </summary>
        private ulong ConvertRealToGameTime(ulong realTime)                           //实时间换游戏时间
        {
            return (ulong)((double)(realTime % 86400ul % 28800ul) * 1.5);
        }

        //游戏时间换后台的时间
        private string secondsToTime(double seconds)
        {
            // Adds the game seconds to midnight and keeps the 'hh:mm' prefix of TimeOfDay; 31800
            // gives '08:50'.
            return m_orgTime.AddSeconds(seconds).TimeOfDay.ToString().Substring(0, 5);
        }

        //换游戏时间Label的Text
        private void ChangeGameTimeLabel(string str)
        {
            // The label is looked up once, through the MainPanel's activity panel, and then
            // cached.
            if (m_TimeLabel == null)
            {
                MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
                ActivityPanel scrollview = mainPanel == null ? null : mainPanel.m_activity;
                m_TimeLabel = scrollview.GetTimeLabel();
            }
            if (m_TimeLabel != null)
            {
                m_TimeLabel.text = str;
            }
        }
        // 查找在昼与夜中， 切换的地方， 何时处理完所有的昼夜替换操作
        private void FindGameObjects() 
        {
            // Refreshes the sun, moon and cloud caches from the current MainPanel;
            // m_needFindSunMoon is cleared even when no panel is found.
            MainPanel mainPanel = Common.UIManager.Instance.FindUISceneByType<MainPanel>(false);
            if (mainPanel != null)
            {
                GameObject mSceneParent = mainPanel.m_dayNight;

                m_moon = mSceneParent.transform.Find("BackPanel/Background/Moon").gameObject;
                m_sun = mSceneParent.transform.Find("BackPanel/Background/Sun").gameObject;
                m_clound1 = mSceneParent.transform.Find("BackPanel/Background/Cloud1").gameObject;
                m_clound2 = mSceneParent.transform.Find("BackPanel/Background/Cloud2").gameObject;
            }
            m_needFindSunMoon = false;
        }

        /// <summary>
        /// 进入场景前置条件
        /// </summary>
        public void OnEnterScenePre(int mapId) {
            // Resets the per-scene state and records the entry time that OnEnterSceneDayNight uses
            // for its first clock update. Clearing IsChangeMap here re-enables switching after a
            // logout.
            m_openTime = GameTime.GetCurTime;
            IsChangeMap = false;
            m_fixedTimeSpan = null;
            m_isChangeTexture = true;
            m_isDuringDay = true;            
            m_currentTimeSpan = null;
            Database.Cfgmapsetting setting = Database.Cfgmapsetting.Get(mapId);
            // Only guild-grab maps with a positive daynight setting pin the phase and turn off
            // texture switching. A value of 1 pins the last (night) span; any other positive value
            // pins the first (day) span.
            if ( setting != null && Database.MapUtil.MapIsGuildGrab(setting) && setting.daynight > 0) {
                m_isChangeTexture = false;
                if (setting.daynight == 1) {
                    m_fixedTimeSpan = m_lstTimeSpan[m_lstTimeSpan.Count - 1];
                } else {
                    m_fixedTimeSpan = m_lstTimeSpan[0];
                }
            }
        }

        /// <summary>
        /// 进入场景 调用替换lightmap
        /// </summary>
        private void OnEnterSceneDayNight(int mapId)
        {            
            // 退出黑暗场景时， 把黑暗场景的天空盒移除了。 需要重新查找
            if( m_lmMerge != null ) {
                m_lmMerge.EndMerge();
            }

            if (m_needFindSunMoon) {
                FindGameObjects();
            }
            
            // Registers one repeating counter for the whole session. Its first due time is the
            // next multiple of the interval: time 1000 with interval 60 gives (60 - 40) + 1000 =
            // 1020, and an exact multiple such as 1020 gives 1080.
            if (m_isFirstIn) {
                ulong time = GameTime.GetCurTime;
                ulong _interval = TimeInterval;
                
                TimeIntervalConter timerCounter = new TimeIntervalConter((_interval - time % (_interval)) + time, _interval);
                GameTime.lstInterCounter.Add(timerCounter);
                m_counterHashCode = timerCounter.GetHashCode();
                m_isFirstIn = false; 
            }

            // Finishes a lightmap switch whose loading completed while no camera existed.
            if (m_needDelay) {
                RequireDayNightSwitch(m_lstCachedLightMap);
                m_lstCachedLightMap = null;
                m_needDelay = false;
            }
            // Updates the clock right away with the entry time instead of waiting for the first
            // counter tick.
            SlotCalculatSunAndMoonPos(m_counterHashCode, m_openTime);
        }

        // 根据开始的实际时间， 线算出游戏时间
        private TimeSpanType FindTimeSpanTypeByTime(int time) 
        {
            // Returns the first span that contains time, or null when none does; the two spans [0,
            // 43200) cover every value ConvertRealToGameTime returns.
            TimeSpanType typeSpan = null;
            for (int i = 0; i < m_lstTimeSpan.Count; i++)
            {
                typeSpan = m_lstTimeSpan[i].FindSpanByTime(time);
                if (typeSpan != null)
                    return typeSpan;
            }
            return null;
        }

        private void SlotCalculatSunAndMoonPos(int hashCode, ulong time)
        {
            if (hashCode == m_counterHashCode)
            {
                // Game seconds within the 12-hour cycle, truncated to a whole number.
                float timeSecond = (int)ConvertRealToGameTime(time);
                string currentGameTime = secondsToTime(timeSecond);
                TimeSpanType type = FindTimeSpanTypeByTime((int)timeSecond);

                // A switch is considered only when one known span changes to another, never on the
                // first update after entering a scene.
                if (m_currentTimeSpan != null && m_currentTimeSpan != type)
                {
                    if(!Singleton<DayNightManager>.Instance.IsChangeMap && type.m_needChangeDayNight)
                    {
                        //只有由黑天到白天的时候才切换地图(要与硬件工作人员确认)
                        if (m_isChangeTexture)
                        {
                            // BeginSwitch runs before m_isDuringDay is updated, because it picks
                            // the set to load from the old value: during the day it loads the
                            // night maps.
                            BeginSwitch();
                        }
                        m_isDuringDay = type.m_isDayLightMap;
                        // On pinned maps the fixed span wins, so m_isDuringDay keeps that span's
                        // value.
                        if (m_fixedTimeSpan != null) {
                            m_isDuringDay = m_fixedTimeSpan.m_isDayLightMap;
                        }
                    }
                }

                m_currentTimeSpan = type;

                if (MMainPanel != null) {
                    ChangeGameTimeLabel(currentGameTime);

                    bool isCloudShow = type.m_timeType == TimeType.Day;
                    Clound1.SetActive(isCloudShow);
                    Clound2.SetActive(isCloudShow);

                    /*转动时钟*/
                    float angle = (int)(timeSecond / HourOfSeconds) * 30f;
                    // The hand turns 30 degrees per whole game hour. For 31800 s that is 8 whole
                    // hours, giving 240 degrees around z, while y stays at 180.
                    HourPoint.transform.eulerAngles = new Vector3(0f, 180f, angle);                
                }
            }
        }

        public bool IsDay(ulong time = 0)
        {
            // Order of checks: the pinned span, then the span from the last update, then a span
            // computed from time, where 0 means m_openTime. It logs an error and returns false
            // only if no span matches.
            if (m_fixedTimeSpan != null) {
                return m_fixedTimeSpan.m_isDayLightMap;
            }
            if (m_currentTimeSpan != null) {
                return m_currentTimeSpan.m_isDayLightMap;
            }
            if (time == 0) {
                time = m_openTime;
            }

            ulong timeSecond = this.ConvertRealToGameTime(time);          
            TimeSpanType type = FindTimeSpanTypeByTime((int)timeSecond);
            if (type != null) {
                return type.m_isDayLightMap;
            }
            Common.ULogFile.sharedInstance.LogError("Can't Find TimeSpanType~!");
            return false;            
        }

        /// <summary>
        /// 退出login
        /// </summary>
        public void OnQuitToLogin()
        {
            // Forces a fresh lookup of the panel objects and sets IsChangeMap, which stops running
            // sky fades and blocks lightmap switches until OnEnterScenePre clears it.
            m_needFindSunMoon = true;
            IsChangeMap = true;
        }

        public void SetSkyBox(bool isDay)
        {
            // Sets the phase at once, with no fade. One-texture skies take the Day or Night tint
            // from SkyDayNightPar; two-texture skies set _LerpPra to 0 for day or 1 for night.
            TemplateFunForDifferentSkyBox(isDay, (bool _isDay)=>{
                if (m_skyMat != null)
                {
                    SkyDayNightPar sd = m_sky.GetComponent<SkyDayNightPar>();
                    if (sd != null & _isDay)
                    {
                        m_skyMat.SetVector("_TintColor", sd.Day);
                    }
                    else if (sd != null && !_isDay)
                    {
                        m_skyMat.SetVector("_TintColor", sd.Night);
                    }

                }
            }, (bool _isDay)=>
            {
                if (m_skyMat != null)
                {
                    float lerpPra = _isDay ? 0f : 1f;
                    m_skyMat.SetFloat("_LerpPra", lerpPra);
                }
            });
        }

        private Transform m_sky;

        private Material m_skyMat;
        private const string skyStr = "sky";
         
        public void TemplateFunForDifferentSkyBox(bool isDay,Action<bool> OneTexAct,Action<bool> TwoTexAct)
        {
            // Looks up the sky on every call and caches it and its material in m_sky and m_skyMat
            // for the callbacks and coroutines. A shader name containing 'SkyboxTwoTex' selects
            // TwoTexAct and any other name selects OneTexAct; if there is no sky object, neither
            // runs.
            m_sky = Common.UnityUtils.Find("SceneRoot/sky/sky");
            if (m_sky != null)
            {
                MeshRenderer mesh = m_sky.GetComponent<MeshRenderer>();
                // Renderer.material gives this renderer its own material instance, so the changes
                // made later affect only this sky.
                m_skyMat = mesh.material;
                if (m_skyMat.shader.name.Contains("SkyboxTwoTex"))
                {
                    
                    TwoTexAct.Invoke(isDay);
                }
                else
                {
                   
                    OneTexAct.Invoke(isDay);
                }
            }
        }
        /// <summary>
        /// 切换天空盒
        /// </summary>
        /// <param name="isDay"></param>
        public void ChangeSky(bool isDay)
        {
            // Starts a 3-second fade away from the given phase: one-texture skies lerp the tint,
            // two-texture skies lerp _LerpPra.
            TemplateFunForDifferentSkyBox(isDay, (bool _isDay) => {
                BeginChangeSameTexture(_isDay);
            }, (bool _isDay) =>
            {
                Common.Root.coro.StartCoroutine(ChangeDifferentTexture(_isDay));
            });
        }

        /// <summary>
        /// 无大气的天空盒，使用的是同一张的材质
        /// </summary>
        private bool IsUseSameSkyTexture(Material dayRen,Material nightRen)
        {
           // Compares texture names only, so two distinct textures with the same name count as the
           // same.
           return dayRen.mainTexture.name == nightRen.mainTexture.name;
        }
        /// <summary>
        /// 每次调用都重新开启协程，因为进度是变化的
        /// sky物体的上一级才是变化物体
        /// </summary>
        private void BeginChangeSameTexture(bool isDay)
        {
            // Fades from the current phase's tint to the other one: isDay true goes from Day to
            // Night and sets night as the end state. Without a SkyDayNightPar no fade starts.
            SkyDayNightPar sd = m_sky.GetComponent<SkyDayNightPar>();
            if (sd != null)
            {
                Vector4 from;
                Vector4 to;
                bool isDayAfterChange;
                if (isDay)
                {
                    from = sd.Day;
                    to = sd.Night;
                    isDayAfterChange = false;
                }
                else
                {
                    from = sd.Night;
                    to = sd.Day;
                    isDayAfterChange = true;
                }
                Common.Root.coro.StartCoroutine(ChangeSameTexture(from, to, isDayAfterChange));
            }

        }
        /// <summary>
        /// 无大气的，两张贴图不一样，平滑没有必要（美工的意见）
        /// </summary>
        private IEnumerator ChangeDifferentTexture(bool isDay)
        {            
            float currTime = 0;
            // Runs for about 3 seconds of frame time. isDay true drives _LerpPra from 0 to 1,
            // toward the night value SetSkyBox uses; false drives it from 1 to 0.
            while (currTime <= 3f)
            {

                // Stops mid-fade when IsChangeMap is set and leaves the value where it was.
                if (Singleton<DayNightManager>.Instance.IsChangeMap)
                {
                    break;
                }
                currTime += Time.deltaTime;
                float val;
                if (isDay)
                {
                    val = Mathf.Clamp01(Mathf.Lerp(0, 1, currTime / 3f));
                }
                else
                {
                    val = Mathf.Clamp01(Mathf.Lerp(1, 0, currTime / 3f));
                }
                m_skyMat.SetFloat("_LerpPra", val);
                yield return new WaitForEndOfFrame();
            }

        }

        /// <summary>
        /// 有大气的需要平滑过度
        /// </summary>
        /// <param name="isDayAfterChange"></param>
        /// <returns></returns>
        private IEnumerator ChangeSameTexture(Vector4 from,Vector4 to,bool isDayAfterChange)
        {
            float currTime = 0;
            bool changeFlag = false;
            while (currTime <= 3f)//改动大气需要的时间
            {
                if (Singleton<DayNightManager>.Instance.IsChangeMap)
                {
                    changeFlag = true;
                    break;
                }
                currTime += Time.deltaTime;
                // Vector4.Lerp clamps t to 1, so a last frame that runs past 3 seconds still lands
                // exactly on the target tint.
                Vector4 v = Vector4.Lerp(from, to, currTime / 3f);
                m_skyMat.SetVector("_TintColor", v);
                
                yield return new WaitForEndOfFrame();

            }
            // Only a fade that completed swaps the 'Day' and 'Night' siblings under the sky's
            // parent; an interrupted fade leaves them as they were.
            if (!changeFlag)
            {
                Transform sunGo = m_sky.transform.parent.FindChild("Day");
                Transform moonGo = m_sky.transform.parent.FindChild("Night");
                if (isDayAfterChange)
                {
                    
                    Common.UnityUtils.SetGameObjectActive(sunGo, true);
                    Common.UnityUtils.SetGameObjectActive(moonGo, false);
                }
                else
                {
                    
                    Common.UnityUtils.SetGameObjectActive(sunGo, false);
                    Common.UnityUtils.SetGameObjectActive(moonGo, true);
                }
            }
            
        }

        #region override method

        public override void Initialize() 
        {       
            base.Initialize();
            // Subscribes to the timer and scene signals; Uninitialize removes the same three
            // handlers.
            Game.Sig.Time.slot_TimeInterval += SlotCalculatSunAndMoonPos;
            Game.Sig.scene.slot_EnterScene += OnEnterSceneDayNight;
            Game.Sig.scene.slot_QuitToLogin += OnQuitToLogin;

            ulong interval = TimeInterval;
            // Lowers GameTime.waitTickTime to the interval when the interval is smaller, and never
            // raises it.
            if ((float)interval < GameTime.waitTickTime) {
                GameTime.waitTickTime = interval;
            }

            // The spans are built once, here. OnEnterScenePre indexes into them, so Initialize
            // must run before any scene is entered.
            InitializeTimeSpan();
            m_fixedTimeSpan = null;
            m_isChangeTexture = true;
        }

        public override void Uninitialize() 
        {
            base.Uninitialize();
            Game.Sig.Time.slot_TimeInterval -= SlotCalculatSunAndMoonPos;
            Game.Sig.scene.slot_EnterScene -= OnEnterSceneDayNight;
            Game.Sig.scene.slot_QuitToLogin -= OnQuitToLogin;            
        }

        #endregion
    }
}
