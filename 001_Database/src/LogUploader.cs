/*
 * Collects crash and log reports and uploads saved log files on request. Init routes unhandled
 * exceptions and Unity log callbacks into LogHandler, which forwards only exceptions and asserts.
 * Tick runs long-press detection outside the world and scene-loading states. A qualifying press
 * opens a confirm box, and accepting it runs SubmitLogs. SubmitLogs closes the active log streams,
 * then reports every non-empty file in the last KMaxLog log directories.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Common;
using JsonFx.Json;
using UnityEngine;
using DebugObj = UnityEngine.Debug;

public static class LogUploader
{
    static float m_lastTouchDownTime = 0;
    static bool m_isLongTouch = false;
    static Vector3 m_lastMousePos = Vector3.zero;
    static int m_lastTouchDownFrame = 0;
    /// <summary>
    /// Measured in seconds, because it is compared against differences of Time.time.
    /// </summary>
    const float KLongTouchTime = 8;

    const string KBuglyAppID = "YOUR_BUGLY_APP_ID";
    const string TestinAppKey = "YOUR_TESTIN_APP_KEY";

    static List<string> _dirs = null;
    /// <summary>
    /// Once true, LogHandler stops sending exceptions to CrashReporter directly. Init and the SDK
    /// setup methods only ever set it, and Destroy does not clear it.
    /// </summary>
    static bool _isThirdReportInited = false;

    /// <summary>
    /// Tracks one press across frames. The down frame records position, time and frame number. Held
    /// frames keep the press "long" only while the pointer stays near its start. The release frame
    /// uploads if the press was long enough in both time and frames. The else-if order works
    /// because GetMouseButton is false on the release frame.
    /// </summary>
    static void DetectLongTouch()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_lastMousePos = Input.mousePosition;
            m_isLongTouch = true;
            m_lastTouchDownTime = Time.time;
            m_lastTouchDownFrame = Time.frameCount;
        }
        else if (Input.GetMouseButton(0))                   // 鼠标按下
        {
            if (m_isLongTouch)
            {
                // Once the pointer drifts 64 pixels or more from the press point, the flag drops
                // and stays false until the next press.
                m_isLongTouch = (m_lastMousePos - Input.mousePosition).magnitude < 64;
            }
        }
        else if (Input.GetMouseButtonUp(0))			// 鼠标松开
        {
            // Example: pressed at Time.time 10 and released at 18.5, the press lasted 8.5 s, which
            // is at least 8, so the upload runs if more than 8 frames also passed.
            if (m_isLongTouch &&
                Time.time - m_lastTouchDownTime >= KLongTouchTime &&
                Time.frameCount - m_lastTouchDownFrame > 8)             // 最短点击时长(帧)
            {
                // 点击
                m_isLongTouch = false;
                UploadLog();
            }
        }
    }

    /// <summary>
    /// Shows a confirm box with the device ID appended. Only the "ok" callback shows the submit
    /// prompt and runs SubmitLogs; "cancel" has no action.
    /// </summary>
    static void UploadLog()
    {
        string msg = "comfirm submit log";
        msg = string.Format(msg, LogReportPanel.KMaxLog);
        msg += "\n";
        msg += "ID: " + PlatformHelper.SoftID.id;

        LeveledMessageBox.Get(588,
            msg,
            "cancel",
            null,
            "ok",
            (go) =>        //		右键,左键
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,"Submit Logs",null,null,0,MsgPriority.Low,true,true);
                SubmitLogs();
            },
            false,
            false);
    }

    public static List<string> GetLogDirs()
    {
        // Returns top-level subdirectory paths only. Directory.GetDirectories throws if KLogPath
        // does not exist and does not guarantee any order.
        return new List<string>(Directory.GetDirectories(LogReportPanel.KLogPath, "*", SearchOption.TopDirectoryOnly));
    }

    static void SubmitLogs()
    {
        List<string> dirs = GetLogDirs();
        int logDirIndex = 0;

        // Keeps only the last KMaxLog entries. Example: 12 directories with KMaxLog 5 gives a
        // start index of 7, so directories 7 through 11 are processed.
        if (dirs.Count > LogReportPanel.KMaxLog)
        {
            logDirIndex = dirs.Count - LogReportPanel.KMaxLog;
        }
        else
        {
            logDirIndex = 0;
        }

        if (UnityLogFile.static_logger != null)
        {
            // Closes the logger's streams before reading. Opening with FileShare.Read fails while
            // another handle still has write access to the file.
            UnityLogFile.static_logger.CloseStreams();
        }

        while (logDirIndex < dirs.Count)
        {
            //UpLoadStart
            string[] filePathArray = Directory.GetFiles(dirs[logDirIndex], "*", SearchOption.TopDirectoryOnly);
            var subName = dirs[logDirIndex];
            // Normalises separators and keeps the last path segment, e.g. "logs\run7" becomes
            // "run7"; it prefixes each report name.
            subName = subName.Replace('\\', '/');
            subName = subName.Substring(subName.LastIndexOf("/") + 1);
            for (int filePathIndex = 0; filePathIndex < filePathArray.Length; filePathIndex++)
            {
                var fileName = filePathArray[filePathIndex];
                fileName = fileName.Replace('\\', '/');
                FileStream fs = null;
                StreamReader sr = null;
                try
                {
                    fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    if (fs != null)
                    {
                        sr = new StreamReader(fs, Encoding.UTF8);
                        // Reads the whole file into memory at once.
                        string body = sr.ReadToEnd();
                        if (body.Length > 0)
                        {
                            // Each file is reported as "directory/file". It is also passed through
                            // LogHandler as an Assert, so it reaches ResourcePatch, and
                            // CrashReporter too if the flag is still false.
                            CrashReporter.Report("log", body, subName + "/" + fileName.Substring(fileName.LastIndexOf('/') + 1));
                            LogHandler(PlatformHelper.SoftID.id + "_log", body, LogType.Assert);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure on one file is logged and the loop continues with the next file.
                    ULogFile.sharedInstance.Log(e.ToString());
                }
                finally
                {
                    // Closing the StreamReader also closes fs; the second Close on the stream is
                    // harmless.
                    if (sr != null)
                    {
                        sr.Close();
                    }

                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }
            //UpLoadEnd

            logDirIndex++;
        }
    }

    /// <summary>
    /// Long-press upload is only available when there is no current state, or the state is not
    /// World or either loading state.
    /// </summary>
    public static void Tick()
    {
        GameSceneManager gm = GameSceneManager.sharedInstance;
        var gs = gm.GetCurrentTickScene();
        var ss = gs == null ? null : gs.GetCurrentState() as GameStateBase;
        if (ss == null || (ss.GetStateId() != GameStateId.World &&
                           ss.GetStateId() != GameStateId.SceneLoading &&
                           ss.GetStateId() != GameStateId.SameResSceneLoading))
        {
            DetectLongTouch();
        }
    }

    /// <summary>
    /// Both the main-thread and the threaded callbacks point at LogHandler, so it may run off the
    /// main thread.
    /// </summary>
    public static void Init()
    {
        bool curInited = true;

        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ExceptionEventHandler);
        Application.RegisterLogCallback(LogHandler);
        Application.RegisterLogCallbackThreaded(ThreadedLogHandler);

        // curInited is always true, so after Init the flag is set and LogHandler skips its direct
        // CrashReporter call.
        _isThirdReportInited |= curInited;
    }

    public static void Destroy()
    {
        AppDomain.CurrentDomain.UnhandledException -= ExceptionEventHandler;
        // Passing null unregisters the callbacks that Init installed.
        Application.RegisterLogCallback(null);
        Application.RegisterLogCallbackThreaded(null);
    }

    /// <summary>
    /// The flag is set only if every Testin call succeeds, because an exception skips the
    /// assignment. A failure is logged and reported through CrashReporter instead.
    /// </summary>
    static void InitTestIn()
    {
        bool curInited = true;
        try
        {
            string platformName = LocalVersion.Instance.platformName;
            TestinCrashHelper.Init(TestinAppKey, platformName);

            TestinCrashHelper.SetUserInfo(PlatformHelper.SoftID.id);

            _isThirdReportInited |= curInited;
        }
        catch (System.Exception ex)
        {
            ULogFile.sharedInstance.LogEx("PatchsLog", ex);
            CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(ex));
        }
    }

    /// <summary>
    /// Sets Bugly to auto-report at exception level with its handler enabled, and tags reports with
    /// platform, app version and device ID. Failure handling matches InitTestIn.
    /// </summary>
    static void InitBuglySDK()
    {
        bool curInited = true;
        try
        {
            BuglyAgent.ConfigDebugMode(false);
            BuglyAgent.InitWithAppId(KBuglyAppID);
            BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogException);
            BuglyAgent.EnableExceptionHandler();
            BuglyAgent.ConfigDefault(LocalVersion.Instance.platformName, LocalVersion.Instance.appVersion, PlatformHelper.SoftID.id, 0);
            _isThirdReportInited |= curInited;
        }
        catch (System.Exception ex)
        {
            ULogFile.sharedInstance.LogEx("PatchsLog", ex);
            CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(ex));
        }
    }


    private static void ExceptionEventHandler(object sender, UnhandledExceptionEventArgs e)
    {
        // Converts the boxed exception object to text with its stack and routes it as an
        // Exception-type log.
        LogHandler("UnhandledException", StackTraceUtility.ExtractStringFromException(e.ExceptionObject), LogType.Exception);
    }

    private static void ThreadedLogHandler(string condition, string stackTrace, LogType type)
    {
        LogHandler(condition, stackTrace, type);
    }

    /// <summary>
    /// Ignores every log type except Exception and Assert. For those, CrashReporter is used only
    /// until the flag is set, while ResourcePatch's handler always receives them.
    /// </summary>
    public static void LogHandler(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Assert)
        {
            if (!_isThirdReportInited)
            {
                CrashReporter.Report(type, stackTrace);
            }
            ResourcePatch._OnDebugLogCallbackHandler(condition, stackTrace, type);
        }
    }
}
