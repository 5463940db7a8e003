// Stand-in for the Bugly crash-reporting SDK. Nothing is sent anywhere: what the SDK is given is
// written to the log, and once its exception handler is on, each unhandled exception (when the
// auto-report level admits exceptions) is written to the log as the report it would send.
// This folder is compiled into Client (see Client.csproj): it uses the project's LogSeverity.
using System;
using UnityEngine;

public static class BuglyAgent
{
    static bool s_debugMode;
    static string s_appId;
    static LogSeverity s_autoReportLevel = LogSeverity.LogException;
    static bool s_handlerEnabled;

    public static void ConfigDebugMode(bool enable)
    {
        s_debugMode = enable;
        Debug.Log("[Bugly] debug mode: " + enable);
    }

    public static void InitWithAppId(string appId)
    {
        s_appId = appId;
        Debug.Log("[Bugly] init: app id " + appId);
    }

    public static void ConfigAutoReportLogLevel(LogSeverity level)
    {
        s_autoReportLevel = level;
        Debug.Log("[Bugly] auto report level: " + level);
    }

    public static void ConfigDefault(string channel, string version, string user, long delay)
    {
        Debug.Log("[Bugly] channel " + channel + ", version " + version + ", user " + user + ", delay " + delay);
    }

    public static void EnableExceptionHandler()
    {
        if (s_handlerEnabled)
            return;
        s_handlerEnabled = true;
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        Debug.Log("[Bugly] exception handler on");
    }

    static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
    {
        if (s_autoReportLevel > LogSeverity.LogException)
            return;
        Debug.LogError("[Bugly] report (app " + s_appId + "): " + args.ExceptionObject);
    }
}
