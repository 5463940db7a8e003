/*
 * Wraps Unity's Android Java bridge and one local file to give game code device and platform
 * information. AndroidPlayer caches the UnityPlayer class, the current activity and Java classes
 * by full name. Its call helpers pick a target from these caches, invoke a method, and turn
 * exceptions into log entries plus a default result. MobileInfoInterface, DevicesInfo and
 * DevicesOperator create Java class handles themselves, MacInfoPlugin goes through AndroidPlayer,
 * and JavaCodeAccess makes one-shot static calls. SoftID keeps a per-install identifier in a file
 * under FileUtils.WritablePath, and DevicesInfo getters return only what its Initialize call
 * stored.
 */
using UnityEngine;
using System;
using System.IO;
using Common;
using Object = UnityEngine.Object;
using System.Security.Cryptography;
using System.Collections.Generic;

namespace PlatformHelper
{
    /// <summary>
    /// All state is static and created lazily, so every caller shares the same handles until
    /// Release disposes them.
    /// </summary>
    public class AndroidPlayer
    {
        /// <summary>
        /// Package prefix joined with a class name by the call helpers; for example, class
        /// "DeviceInfo" resolves to this prefix plus ".DeviceInfo".
        /// </summary>
        public const string PKG_PLUGIN_UTILS    = "com.velbedor.plugin.utils";

        static AndroidJavaClass m_androidUnityPlayer                = null;
        static AndroidJavaObject m_androidActivity                  = null;
        /// <summary>
        /// Java class handles keyed by full dotted class name; GetAndroidJO fills it, and Release
        /// disposes the handles and empties it.
        /// </summary>
        static Dictionary<string, AndroidJavaClass> m_androidJCMap  = new Dictionary<string, AndroidJavaClass>();

        /// <summary>
        /// Creates the UnityPlayer class handle on the first call and returns the same handle
        /// afterwards.
        /// </summary>
        public static AndroidJavaClass GetAndroidUnityPlayer()
        {
            if (m_androidUnityPlayer == null)
            {
                m_androidUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            }
            return m_androidUnityPlayer;
        }

        /// <summary>
        /// Reads UnityPlayer's static currentActivity field once and caches it. Because the cache
        /// test is for null, a null result is fetched again on the next call.
        /// </summary>
        public static AndroidJavaObject GetAndroidActivity()
        {
            if (m_androidActivity == null)
            {
                AndroidJavaClass jc = GetAndroidUnityPlayer();
                if (jc != null)
                {
                    m_androidActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
            return m_androidActivity;
        }

        /// <summary>
        /// A name not yet in the map gets a new handle, which is stored, so later calls with the
        /// same name reuse it.
        /// </summary>
        private static AndroidJavaClass GetAndroidJO(string className)
        {
            if (!m_androidJCMap.ContainsKey(className) || m_androidJCMap[className] == null)
            {
                AndroidJavaClass jo = new AndroidJavaClass(className);
                m_androidJCMap.Add(className, jo);
            }
            return m_androidJCMap[className];
        }

        /// <summary>
        /// Calls a Java method and returns its result converted to T. When pkgName or className is
        /// null, the current activity is the target; otherwise the cached class pkgName.className
        /// is. args is sent as a single Java argument, because its static type is object. Any
        /// exception is logged, and the method then returns default(T), for example null for string
        /// or 0 for int. The same default is returned when no target was found.
        /// </summary>
        public static T CallAndroidFunc<T>(string pkgName, string className, string func, object args = null, bool callStatic = true)
        {
            try
            {
                AndroidJavaObject jo = null;
                if (className == null || pkgName == null)
                {
                    jo = GetAndroidActivity();
                }
                else
                {
                    jo = GetAndroidJO(string.Format("{0}.{1}", pkgName, className));
                }

                if (jo != null)
                {
                    if (args == null)
                    {
                        return callStatic ? jo.CallStatic<T>(func) : jo.Call<T>(func);
                    }
                    else
                    {
                        return callStatic ? jo.CallStatic<T>(func, args) : jo.Call<T>(func, args);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The logger singleton is checked before each use, so a failure while it does not
                // exist still reaches the default return.
                if (ULogFile.sharedInstance != null)
                {
                    ULogFile.sharedInstance.LogEx("AndroidPlayer", string.Format("error: {0}.{1}, func={2}, args={3}\n {4}", pkgName, className, func, args, ex.Message));
                }
                if (ULogFile.sharedInstance != null)
                {
                    ULogFile.sharedInstance.LogError(ex.Message);
                }
            }

            return default(T);
        }

        /// <summary>
        /// Chooses its target and passes args the same way as CallAndroidFunc, for Java methods
        /// whose result is not needed. Errors are logged and not rethrown.
        /// </summary>
        public static void CallAndroidFuncV(string pkgName, string className, string func, object args = null, bool callStatic = true)
        {
            try
            {
                AndroidJavaObject jo = null;
                if (className == null || pkgName == null)
                {
                    jo = GetAndroidActivity();
                }
                else
                {
                    jo = GetAndroidJO(string.Format("{0}.{1}", pkgName, className));
                }

                if (jo != null)
                {
                    if (args == null)
                    {
                        if (callStatic)
                        {
                            jo.CallStatic(func);
                        }
                        else
                        {
                            jo.Call(func);
                        }
                    }
                    else
                    {
                        if (callStatic)
                        {
                            jo.CallStatic(func, args);
                        }else
                        {
                            jo.Call(func, args);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ULogFile.sharedInstance.LogEx("AndroidPlayer", string.Format("error: {0}.{1}, func={2}, args={3}\n {4}", pkgName, className, func, args, ex.Message));
                ULogFile.sharedInstance.LogError(ex.Message);
            }
        }

        /// <summary>
        /// Disposes every cached class handle and empties the map, then disposes the activity and
        /// UnityPlayer handles.
        /// </summary>
        public static void Release()
        {
            if (m_androidJCMap.Values.Count > 0)
            {
                foreach (var jo in m_androidJCMap.Values)
                {
                    jo.Dispose();
                }
                m_androidJCMap.Clear();
            }

            if (m_androidActivity != null)
            {
                m_androidActivity.Dispose();
            }

            if (m_androidUnityPlayer != null)
            {
                m_androidUnityPlayer.Dispose();
            }
        }
    }

    /// <summary>
    /// Creates a Java class handle once and reads battery state through it; when no handle exists,
    /// the getters return cached or fixed values.
    /// </summary>
    public static class MobileInfoInterface
    {
#region android pro
        const string MOBILEINFO_CLASS_ANDROID = "com.belvetia.mobileinfo.MobileInfoInterface";
        static AndroidJavaClass ms_MOBILEINFO_ANDROID = null;


        const string ms_androidMobileInfoInterfaceLog = "AndroidMobileInfoInterfaceLog";
        /// <summary>
        /// Last battery level read. It starts at 1, and GetBatteryRemain returns it whenever the
        /// Java class is unavailable.
        /// </summary>
        static float ms_batteryRemaining = 1;
        
#endregion
        public static void InitMobileInfoInterface()
        {
            CheckAndroidInstanceExist();
        }


#region android
        /// <summary>
        /// Runs the setup only while the handle is null. It gets the current activity, creates the
        /// Java class, and passes the activity to that class's InitMobileInfoInterface static
        /// method. An exception goes to the error log; if it was thrown before the handle was
        /// assigned, the next caller repeats the whole setup.
        /// </summary>
        static void CheckAndroidInstanceExist()
        {
            if (ms_MOBILEINFO_ANDROID != null)
            {
                return;
            }

            try
            {
                LogToFile("InitMobileInfoInterface...");
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                ms_MOBILEINFO_ANDROID = new AndroidJavaClass(MOBILEINFO_CLASS_ANDROID);
                if (ms_MOBILEINFO_ANDROID != null)
                {
                    ms_MOBILEINFO_ANDROID.CallStatic("InitMobileInfoInterface", activity);
                }
            }
            catch (Exception exc)
            {
                LogErrorToFile(("InitMobileInfoInterface Exception : " + exc.ToString()));
            }

        }
#endregion

        public static float GetBatteryRemain()
        {
            CheckAndroidInstanceExist();
            // While the handle exists, every call refreshes the cached level; otherwise the
            // earlier value is returned, which is 1 if no read ever succeeded.
            if (ms_MOBILEINFO_ANDROID != null)
                ms_batteryRemaining = ms_MOBILEINFO_ANDROID.CallStatic<float>("GetBatteryRemain");
            return ms_batteryRemaining;
        }
        public static bool GetBatteryCharging()
        {
            CheckAndroidInstanceExist();
            if (ms_MOBILEINFO_ANDROID != null)
                return ms_MOBILEINFO_ANDROID.CallStatic<int>("GetBatteryCharging") == 1;
            return true;
        }
        
        static void Log(string msg)
        {
            ULogFile.sharedInstance.Log(msg);
        }
        static void LogToFile(string msg)
        {
            ULogFile.sharedInstance.LogEx(ms_androidMobileInfoInterfaceLog, msg);
        }
        static void LogErrorToFile(string msg)
        {
            ULogFile.sharedInstance.LogErrorEx(ms_androidMobileInfoInterfaceLog, msg);
        }
    }

    public static class JavaCodeAccess
    {
        const string SDK_JAVA_CLASS = "com.velbedor.bramero.UnityPlayerNativeActivity";
        /// <summary>
        /// Creates a new handle for the fixed SDK class on each call and disposes it through the
        /// using block; objs are spread as separate Java arguments. Exceptions become a warning in
        /// the Unity log instead of propagating.
        /// </summary>
        public static void StaticVoidCall(string funcName, params object[] objs)
        {
            UnityEngine.Debug.Log("StaticVoidCall Calling ..." + funcName);
            try
            {
                using (AndroidJavaClass jcls = new AndroidJavaClass(SDK_JAVA_CLASS))
                {
                    if (jcls != null)
                        jcls.CallStatic(funcName, objs);
                }
            }
            catch (Exception exc)
            {
                UnityEngine.Debug.LogWarning("JavaCodeAccess StaticVoidCall : " + exc.ToString());
            }
        }

        /// <summary>
        /// Ignores its arguments and returns an empty string.
        /// </summary>
        public static string GetLeBianLoadAssetPath(params object[] objs)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Device and session hooks whose bodies are mostly empty or return empty strings; only the
    /// IMEI and MAC getters reach Java.
    /// </summary>
    public class MacInfoPlugin
    {
        public static void SetNetHandle(IntPtr handle,int msg_id,int head_size)
        {
                 
        }

        public static void SetHeartbeatTime(int time, int timer)
        {
        }
    
        /// <summary>
        /// Parses the fixed string "0,0", so the two-part branch sets time and timer to 0. bSuccess
        /// is set false before parsing and no branch sets it true, so the method returns false in
        /// every case.
        /// </summary>
        public static bool GetHeartbeatTime(out int time, out int timer)
        {
            string str = "0,0";
            bool bSuccess = true;
            bSuccess = false;
          
            string[] part;
            part = str.Split(','); 
            // One part sets time and zeroes timer, and any other count zeroes both, so every path
            // assigns both out parameters as C# requires.
            if (part.Length == 2)
            {
                int.TryParse(part[0], out time);
                int.TryParse(part[1], out timer);
            }
            else if (part.Length == 1)
            {
                int.TryParse(part[0], out time);
                timer = 0;
            }
            else
            {
                time = 0;
                timer = 0;
                bSuccess = false;
            }
            return bSuccess;
        }
        public static void InitSDK(string appVer, string platformID, int fgi)
        {

        }
        public static string GetDeviceUID()
        {

            return string.Empty;
        }
        public static string GetDeviceImie()
        {
            // Static call to GetDeviceID on the DeviceInfo class under the utils package; a Java
            // error or a missing target gives null.
            string dviceId =PlatformHelper.AndroidPlayer.CallAndroidFunc<string>(AndroidPlayer.PKG_PLUGIN_UTILS, "DeviceInfo","GetDeviceID",null,true);
            ULogFile.sharedInstance.LogEx("Device Info", "IMEI:" + dviceId);
            return dviceId ?? string.Empty;
        }
        public static string GetDeviceIdfa()
        {
            return string.Empty;
        }
        public static string GetDeviceMac()
        {
            // Same path as GetDeviceImie, but calling GetMacAddress; a null result becomes an
            // empty string on return.
            string mac = PlatformHelper.AndroidPlayer.CallAndroidFunc<string>(AndroidPlayer.PKG_PLUGIN_UTILS, "DeviceInfo", "GetMacAddress", null, true);
            ULogFile.sharedInstance.LogEx("Device Info", "Mac:"+mac);
           
            return mac??string.Empty;
        }
        public static string GetDeviceAID()
        {
            return string.Empty;
        }
        public static void OnEnterGame(string serverid, string serverName, string roleid, string roleName, string carrer, int level, int gold, int power)
        {

        }
        public static void OnLogoutGame()
        {

        }
        public static void RatingApp(string url)
        {
            DevicesOperator.OpenUrl(url);
        }

    }


    /// <summary>
    /// Holds an identifier for this install, which Init reads from a file or creates and writes
    /// there; id stays empty until Init runs.
    /// </summary>
    public class SoftID
    {
        private const string KDeviceSoftIDFile = "soft-id-v2.data";

        private static string s_softID = string.Empty;
        public static string id
        {
            get
            {
                return s_softID;
            }
        }

        /// <summary>
        /// Joins the local time, to hundredths of a second, with a random number from 100 to 998,
        /// because Next's upper bound is exclusive. That makes 16 digits plus 3, so every id is 19
        /// characters. The generator is seeded with the current millisecond, so calls within the
        /// same millisecond get the same random part.
        /// </summary>
        static string GenerateID()
        {
            string strdate = System.DateTime.Now.ToString("yyyyMMddHHmmssff");
            System.Random rd = new System.Random(System.DateTime.Now.Millisecond);
            uint rdnumber = (uint)rd.Next(100, 999);

            string strSoftID = strdate + rdnumber.ToString();

            return strSoftID;
        }


        public static void Init()
        {
            string strID = string.Empty;
            // The file name is appended with no separator, so the path is only correct when
            // WritablePath already ends in one.
            string filePath = FileUtils.WritablePath + KDeviceSoftIDFile;
            try
            {
                // First run: generate an id, create the directory if it is missing, and write the
                // id as a single line.
                if (!File.Exists(filePath))
                {
                    strID = GenerateID();

                    if (!Directory.Exists(FileUtils.WritablePath))
                    {
                        Directory.CreateDirectory(FileUtils.WritablePath);
                    }

                    FileStream file = File.Open(filePath, FileMode.Create, FileAccess.ReadWrite);
                    if (file != null)
                    {
                        StreamWriter sw = new StreamWriter(file);
                        sw.WriteLine(strID.ToString());

                        sw.Close();
                        file.Close();
                    }
                }
                else
                {
                    // Later runs read the first line. An empty file gives null, which is replaced
                    // with a new id that is not written back.
                    FileStream file = File.Open(filePath, FileMode.Open);
                    if (file != null)
                    {
                        StreamReader sr = new StreamReader(file);
                        strID = sr.ReadLine();
                        if (strID == null)
                            strID = GenerateID();

                        sr.Close();
                        file.Close();
                    }
                }
            }
            catch (System.Exception exc)
            {
                // Any IO exception is reported to CrashReporter, and a fresh id is used for this
                // session.
                CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(exc));
                strID = GenerateID();
            }
            // strID is non-null on every path here, so id is always set after Init.
            s_softID = strID.ToString();
        }
    }

    public class AppVersion
    {
        /// <summary>
        /// Reads the app version from the LocalVersion singleton on each access.
        /// </summary>
        public static string version
        {
            get
            {
                return Singleton<LocalVersion>.Instance.appVersion;
            }
        }
        public static void ShowNewVersion(string url)
        {
             DevicesOperator.OpenUrl(url);
        }
    }

    public class AdvertiseInfo
    {

        public static string identifies
        {
            get
            {
              return string.Empty;
            }
        }
    }


    #region
    /// <summary>
    /// screenBrightness always reads 1.0 and ignores writes, and the permission check always
    /// returns true.
    /// </summary>
    public class DeviceSetting
    {
        public static float screenBrightness
        {
            get
            {
                return 1.0f;
            }
            set
            {
            }
        }

        public static bool hasAudioRecordPermission(string tips)
        {
            return true;
        }
    }

    #endregion
    #region 设备信息

    /// <summary>
    /// 设备信息类
    /// </summary>
    public class DevicesInfo
    {
        /// <summary>
        /// 手机品牌
        /// </summary>
        private static string m_brand;

        /// <summary>
        /// 手机型号
        /// </summary>
        private static string m_model;

        /// <summary>
        /// IMEI 15位编码
        /// </summary>
        private static string m_imei;

        /// <summary>
        /// imsi
        /// </summary>
        private static string m_imsi;

        /// <summary>
        /// 手机号码
        /// </summary>
        private static string m_number;

        /// <summary>
        /// 手机服务商名字
        /// </summary>
        private static string m_simOperator;


        /// <summary>
        /// 手机RAM，返回兆（M）
        /// </summary>
        private static double m_maxRAM;

        /// <summary>
        /// 可用内存，返回兆（M）
        /// </summary>
        private static double m_avavibleRAM;

        /// <summary>
        /// 手机CPU名字
        /// </summary>
        private static string m_cpuName;
        /// <summary>
        /// 手机CPU最大频率，返回KHz
        /// </summary>
        private static string m_cpuFrequency;

        /// <summary>
        /// 手机CPU核数
        /// </summary>
        private static int m_cpuCores;

        /// <summary>
        /// Fills the static fields that the getters return. Until it runs, strings are null and
        /// numbers are 0. Free memory is read from MemoryInfoPlugin before the try block, so an
        /// exception there propagates. The rest asks the Java class for a '/'-separated phone
        /// string, a CPU string, the frequency, total memory and core count. Any exception inside
        /// the try is logged, and fields not yet set keep their earlier values.
        /// </summary>
        public static void Initialize()
        {
            m_avavibleRAM = MemoryInfoPlugin.GetFreeMemoryMByte();
            try
            {
                AndroidJavaObject jo = PlatformHelper.AndroidPlayer.GetAndroidActivity();
                if (jo != null)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.belvetia.mobileinfo.MobileInfoInterface");
                    if (jc != null)
                    {
                        jc.CallStatic("InitMobileInfoInterface", jo);

                        string sPhoneInfos = jc.CallStatic<string>("getPhoneInfo");

                        ULogFile.sharedInstance.LogError("sPhoneInfos:" + sPhoneInfos);
                        string[] phoneInfo = sPhoneInfos.Split('/');

                        // Needs at least six fields, in the order brand, model, IMEI, IMSI,
                        // number, operator. Extra fields are ignored, and fewer fields leave all
                        // six unchanged.
                        if (phoneInfo != null && phoneInfo.Length >= 6)
                        {
                            m_brand = phoneInfo[0];
                            m_model = phoneInfo[1];
                            m_imei = phoneInfo[2];
                            m_imsi = phoneInfo[3];
                            m_number = phoneInfo[4];
                            m_simOperator = phoneInfo[5];
                        }
                        else
                        {
                            ULogFile.sharedInstance.LogError("getPhoneInfo is failed! count incorrect!" + phoneInfo.Length);
                        }

                        string sCpuInfo = jc.CallStatic<string>("getCpuInfo");
                        ULogFile.sharedInstance.LogError("sCpuInfo:" + sCpuInfo);
                        string[] cpuInfo = sCpuInfo.Split('/');

                        // Requires at least two fields, though only the first, the CPU name, is
                        // kept.
                        if (cpuInfo != null && cpuInfo.Length >= 2)
                        {
                            m_cpuName = cpuInfo[0];
                        }
                        else
                        {
                            ULogFile.sharedInstance.LogError("getCpuInfo is failed! count incorrect!" + cpuInfo.Length);
                        }

                        // Stored as the raw string and converted to a number only in
                        // GetPhoneCPUFrequency.
                        m_cpuFrequency = jc.CallStatic<string>("GetMaxCPUFreqKHz");

                        //Convert total memory to MB
                        m_maxRAM = jc.CallStatic<long>("getTotalMemoryByte") / 1024L / 1024L;
                        m_cpuCores = jc.CallStatic<int>("getNumCores");
                    }
                }

                // These lines run whether or not the Java calls happened, and string.Format prints
                // null fields as empty.
                ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_brand is : {0}", m_brand));
                ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_model is : {0}", m_model));
                ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_imei is : {0}", m_imei));
                ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_imsi is : {0}", m_imsi));
                ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_number is : {0}", m_number));
                ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_simOperator is : {0}", m_simOperator));
                ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_maxRAM is : {0}", m_maxRAM));
                ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_cpuName is : {0}", m_cpuName));
                ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_cpuFrequency is : {0}", m_cpuFrequency));
                ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_cpuCores is : {0}", m_cpuCores));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.ToString());
            }
        }

        /// <summary>
        /// 获得手机品牌
        /// </summary>
        public static string GetPhoneBrand()
        {
            return m_brand;
        }
        /// <summary>
        /// 获得手机型号
        /// </summary>
        public static string GetPhoneModel()
        {
            return m_model;
        }
        /// <summary>
        /// 获得手机的imei
        /// </summary>
        public static string GetPhoneImei()
        {
            return m_imei;
        }
        /// <summary>
        /// 获得手机的imsi
        /// </summary>
        public static string GetPhoneImsi()
        {
            return m_imsi;
        }
        /// <summary>
        /// 获得手机号
        /// </summary>
        public static string GetPhoneNumber()
        {
            return m_number;
        }

        /// <summary>
        /// 获得服务商的名字
        /// </summary>
        public static string GetSimOperator()
        {
            return m_simOperator;
        }



        /// <summary>
        /// 获得手机总内存（M）
        /// </summary>
        public static double GetPhoneMaxRAM()
        {
            // Whole megabytes: Initialize divides the byte total by 1024 twice in long arithmetic.
            // For example, 3221225472 bytes gives 3072, and any remainder is dropped.
            return m_maxRAM;
        }
        /// <summary>
        /// 获得手机可用内存（M）
        /// </summary>
        public static double GetAvavibleRAM()
        {
            // A snapshot taken in Initialize, not a live reading.
            return m_avavibleRAM;
        }


        /// <summary>
        /// 获得手机CPU名字
        /// </summary>
        public static string GetPhoneCPUName()
        {
            return m_cpuName;
        }

        /// <summary>
        /// 获得手机CPU频率（KHz）
        /// </summary>
        public static double GetPhoneCPUFrequency()
        {
            // Returns 0 when the stored string is null or not a number, because TryParse sets
            // result to 0 on failure.
            double result = 0.0;
            double.TryParse(m_cpuFrequency, out result);
            return result;
        }

        public static int GetPhoneCores()
        {
            return m_cpuCores;
        }
    }
    #endregion


    public class DevicesOperator
    {
        public const string KForceKillPrefsKey = "force_kill_enable";
        /// <summary>
        /// Calls restartGame on the utils class only when an activity is available; the activity
        /// itself is not passed.
        /// </summary>
        public static void RestartGame()
        {
            AndroidJavaObject jo = PlatformHelper.AndroidPlayer.GetAndroidActivity();
            if (jo != null)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.velbedor.plugin.utils.Utils");
                if (jc != null)
                {
                    jc.CallStatic("restartGame");
                }
            }
        }

        public static string photoPath = null;

        /// <summary>
        /// Sets the shared photoPath to WritablePath followed by "photo".
        /// </summary>
        private static void BuildPhotosPathName()
        {

            System.Text.StringBuilder sb = StringUtils.newStringBuilder;
            sb.Append(FileUtils.WritablePath);
            sb.Append("photo");
            photoPath = sb.ToString();
        }

        /// <summary>
        /// Rebuilds photoPath, then asks the ClipImg Java class to show its choice dialog. The path
        /// it passes is photoPath with index appended, so index 2 gives a path ending in "photo2".
        /// It then passes crop width and height, the name from getBrameroTypeName, the quality and
        /// the camera flag. Nothing happens without an activity.
        /// </summary>
        public static void ShowPhotoChooseDialog(int cuttingWidth, int cuttiongHight, int index, int compressQuality, bool showCamera)
        {
            BuildPhotosPathName();
            string sGameName = getBrameroTypeName;
            AndroidJavaObject jo = PlatformHelper.AndroidPlayer.GetAndroidActivity();
            if (jo != null)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.velbedor.plugin.camera.ClipImg");
                if (jc != null)
                {
                    UnityEngine.Debug.LogError("call android showChoiceDialog,photoPath=" + photoPath + "," + index + "," + cuttingWidth + "," + cuttiongHight + "," + sGameName + "," + compressQuality + "," + showCamera);
                    jc.CallStatic("showChoiceDialog", photoPath + index, cuttingWidth, cuttiongHight, sGameName, compressQuality, showCamera);
                }
            }
        }

        public static void OpenUrl(string url)
        {
            Application.OpenURL(url);
        }

        public static void exit()
        {
          
        }

        /// <summary>
        /// 获得游戏短名基于ares的
        /// </summary>
        public static string getBrameroTypeName
        {
            // Returns the same fixed string on every access.
            get
            {
                string brameroType = string.Empty;

                brameroType = "BRAMERO_CHT";
                return brameroType;
            }
        }

        /// <summary>
        /// Quits only when the prefs key exists and holds a nonzero int; an absent key or 0 does
        /// nothing.
        /// </summary>
        public static void ForceKill()
        {
            bool enablePrefsKey = false;
            if (PlayerPrefs.HasKey(KForceKillPrefsKey))
            {
                enablePrefsKey = PlayerPrefs.GetInt(KForceKillPrefsKey) != 0;
            }
            if (enablePrefsKey)
                UnityEngine.Application.Quit();
        }
    }

    /// <summary>
    /// The three notification methods have empty bodies; only CallMailTo does any work.
    /// </summary>
    public class Notifications
    {
#region android
        public static void AddWeekLocalNotification(string _id, int hour, int min, int weekday, string title, string desc)
        {
        }

        public static void AddLocalNotification(uint repeatType, string _id,int year, int month, int day, int hour, int min, string title, string desc)
        {
        }

        public static void RemoveLocalNotification(string _id)
        {
        }

#endregion

/// <summary>
/// Returns at once when no address is given. Otherwise it forwards all six strings to the Java
/// MailTo static method through JavaCodeAccess.
/// </summary>
public static void CallMailTo(string addresses, string CC, string BCC, string title, string message, string tips)
{
    if (string.IsNullOrEmpty(addresses))
     return;
    JavaCodeAccess.StaticVoidCall("MailTo", addresses, CC, BCC, title, message, tips);
}


      
    }
}
