// Stand-in for the Android platform SDK (the game activity's sign-in and platform services) that
// PlatformInterface calls through AndroidJavaClass("com.unity3d.player.UnityPlayer").currentActivity.
// It answers from its settings (PlatformSdk.json beside it, or the file PLATFORM_SDK_SETTINGS names)
// and sends its callbacks the way the SDK does, with UnitySendMessage to SDK_Object, delivered on the
// main thread by DeliverMessages. The game's own utility plugins (MemoryUtils, the phone-info plugin, the picture
// plugin ClipImg) answer beside it.
// Sign-in answers with the one account its settings name ("account": token, user id, user name), with
// no password and no account service behind it; the store lists its settings' "payList", payments answer unpaid.
// A picture saved to the gallery is copied to the data folder's Gallery.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace PlatformSdk
{
    public static class AndroidPlatformSdk
    {
        const string UnityPlayerClass = "com.unity3d.player.UnityPlayer";
        const string ActivityClass = "com.unity3d.player.UnityPlayerActivity";
        const string PackageManagerClass = "android.content.pm.PackageManager";
        const string ActivityInfoClass = "android.content.pm.ActivityInfo";
        const string BundleClass = "android.os.Bundle";
        const string MobileInfoClass = "com.belvetia.mobileinfo.MobileInfoInterface";

        static JsonObject s_Settings = new JsonObject();
        static AndroidJavaHandler s_Next;
        static readonly Stopwatch s_Splash = new Stopwatch();
        static readonly Queue<KeyValuePair<string, string>> s_Messages = new Queue<KeyValuePair<string, string>>();
        static readonly List<string> s_LogMarks = new List<string>();

        /// <summary>Installs the SDK as the Java side of the bridge; calls to other Java classes go to the handler set before.</summary>
        public static void Install(string settingsPath = null)
        {
            settingsPath = settingsPath ?? Environment.GetEnvironmentVariable("PLATFORM_SDK_SETTINGS")
                ?? Path.Combine(AppContext.BaseDirectory, "PlatformSdk.json");
            s_Settings = JsonNode.Parse(File.ReadAllText(settingsPath)).AsObject();
            lock (s_Messages) s_Messages.Clear();
            s_LogMarks.Clear();
            paidForTest = false;
            if (AndroidJavaObject.handler != Handle) s_Next = AndroidJavaObject.handler;
            AndroidJavaObject.handler = Handle;
            s_Splash.Restart();
        }

        /// <summary>
        /// Payments answer paid while this is set. For a test's own call only: off at the start (Install),
        /// and no setting or host command sets it.
        /// </summary>
        public static bool paidForTest;
        static readonly Dictionary<string, int> s_PaidOrders = new Dictionary<string, int>();
        static int s_Bills;

        /// <summary>The amount of a paid bill, which the game server takes once; 0 for a bill that was not paid or was taken.</summary>
        public static int TakePaidOrder(string billNo)
        {
            int amount;
            if (billNo == null || !s_PaidOrders.TryGetValue(billNo, out amount)) return 0;
            s_PaidOrders.Remove(billNo);
            return amount;
        }

        /// <summary>The marks the game reported (doLogMark), in order.</summary>
        public static IList<string> LogMarks => s_LogMarks;

        /// <summary>UnitySendMessage: hands the queued callbacks to SDK_Object, as the engine does once a frame.</summary>
        public static void DeliverMessages()
        {
            ClipImg.Deliver();
            while (true)
            {
                KeyValuePair<string, string> message;
                lock (s_Messages)
                {
                    if (s_Messages.Count == 0) return;
                    message = s_Messages.Dequeue();
                }
                GameObject target = GameObject.Find("SDK_Object");
                if (target == null)
                {
                    Debug.LogWarning("PlatformSdk: no SDK_Object for " + message.Key);
                    continue;
                }
                target.SendMessage(message.Key, message.Value, SendMessageOptions.DontRequireReceiver);
            }
        }

        static void UnitySendMessage(string method, string arg)
        {
            lock (s_Messages) s_Messages.Enqueue(new KeyValuePair<string, string>(method, arg));
        }

        static string Setting(string name) => s_Settings[name]?.ToString() ?? string.Empty;

        static object Handle(AndroidJavaObject target, string kind, string member, Type returnType, object[] args)
        {
            if (target.className == UnityPlayerClass && kind == "GetStatic" && member == "currentActivity")
                return new AndroidJavaObject(ActivityClass);
            // The game's phone-info plugin: the device's fields (brand/model/IMEI/IMSI/number/operator) and CPU name from
            // the settings; cores and memory from this machine.
            if (target.className == MobileInfoClass && kind == "CallStatic")
                return MobileInfo(member);
            if (target.className == MemoryUtils.ClassName && kind == "CallStatic")
                return MemoryUtils.Answer(member, args);
            if (target.className == ClipImg.ClassName && kind == "CallStatic")
                return ClipImg.Answer(member, args);
            // The activity's meta-data (getPackageManager().getActivityInfo(...).metaData), from the settings' "metaData".
            if (target.className == ActivityClass && member == "getPackageManager")
                return new AndroidJavaObject(PackageManagerClass);
            if (target.className == PackageManagerClass && member == "getActivityInfo")
                return new AndroidJavaObject(ActivityInfoClass);
            if (target.className == ActivityInfoClass && kind == "Get" && member == "metaData")
                return new AndroidJavaObject(BundleClass);
            if (target.className == BundleClass && member == "getString")
                return s_Settings["metaData"]?[(string)args[0]]?.ToString();
            if (target.className != ActivityClass)
                return s_Next != null ? s_Next(target, kind, member, returnType, args) : null;
            if (kind != "Call")
                return null;
            return Answer(member, args);
        }

        static object MobileInfo(string method)
        {
            switch (method)
            {
                case "getPhoneInfo": return Setting("phoneInfo");
                case "getCpuInfo": return Setting("cpuInfo");
                case "GetMaxCPUFreqKHz": return Setting("cpuMaxFreqKHz");
                case "getTotalMemoryByte": return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
                case "getNumCores": return Environment.ProcessorCount;
                default: return null;
            }
        }

        static object Answer(string method, object[] args)
        {
            switch (method)
            {
                case "CustomSplashGetLiveTime":
                    return (float)s_Splash.Elapsed.TotalSeconds;
                case "CustomSplashFinish":
                    s_Splash.Stop();
                    return null;
                case "doGetPlatformType":
                    return Setting("platformName");
                case "doGetPlatformID":
                    return Setting("platformId");
                case "doGetClientId":
                    return Setting("clientId");
                case "doGetEveData":
                    return s_Settings["eveData"]?.ToJsonString() ?? string.Empty;
                case "doLogMark":
                    s_LogMarks.Add(Convert.ToString(args[0]));
                    return 1;
                case "GetExitUI":
                    // The SDK has no exit screen of its own: the game shows its own.
                    return 0;
                case "doExit":
                    Application.Quit();
                    return null;
                case "doGetNotice":
                    {
                        string type = Convert.ToString(args[0]);
                        string content = s_Settings["notices"]?[type]?.ToString();
                        if (content == null)
                        {
                            UnitySendMessage("onGetNoticeFailed", "no " + type + " notice");
                            return null;
                        }
                        JsonObject notice = new JsonObject { ["type"] = type, ["content"] = content };
                        UnitySendMessage("onGetNoticeSuccess", new JsonObject { ["message"] = "success", ["data"] = new JsonArray(notice) }.ToJsonString());
                        return null;
                    }
                case "doGetServerList":
                    {
                        JsonNode list = s_Settings["serverList"];
                        if (list == null)
                            UnitySendMessage("onGetServerListFail", string.Empty);
                        else
                            UnitySendMessage("onGetServerListSuccess", list.ToJsonString());
                        return null;
                    }
                case "doLogin":
                    {
                        // The SDK's answer: "<token>;<userId>;<userName>" (PlatformUserInfo.Set splits it).
                        JsonNode account = s_Settings["account"];
                        if (account == null)
                            UnitySendMessage("onLoginFailed", "{\"type\":\"0\"}");
                        else
                            UnitySendMessage("onLoginSuccess", account["token"] + ";" + account["userId"] + ";" + account["userName"]);
                        return null;
                    }
                case "doLogout":
                    UnitySendMessage("onLogout", string.Empty);
                    return null;
                case "doGetPayList":
                    {
                        // The store's goods from the settings' "payList", those of the category asked for (all for "").
                        string category = Convert.ToString(args[1]);
                        JsonArray list = new JsonArray();
                        foreach (JsonNode item in s_Settings["payList"]?.AsArray() ?? new JsonArray())
                            if (category == string.Empty || string.Equals(item["category"]?.ToString(), category, StringComparison.OrdinalIgnoreCase))
                                list.Add(item.DeepClone());
                        if (list.Count == 0)
                            UnitySendMessage("onGetPayListFail", "no store here");
                        else
                            UnitySendMessage("onGetPayListSuccess", list.ToJsonString());
                        return null;
                    }
                case "doPay":
                    {
                        // Unpaid (no bill), unless a test has set paidForTest: then a paid bill for the item's amount (args: role
                        // fields, then type, item id, name, amount, ...), which the game server takes once (TakePaidOrder).
                        if (!paidForTest)
                        {
                            UnitySendMessage("onFail", "{\"billNo\":\"\",\"msg\":\"unpaid\"}");
                            return null;
                        }
                        string bill = "local-" + (++s_Bills);
                        s_PaidOrders[bill] = Convert.ToInt32(args[11]);
                        UnitySendMessage("onSuccess", new JsonObject { ["billNo"] = bill, ["accessToken"] = Setting("clientId") }.ToJsonString());
                        return null;
                    }
                case "JoinTalkRoom":
                    // The room (mode, room id, role id) holds the player alone: its members, then the player speaking.
                    UnitySendMessage("OnTalkRoomMember", args[2].ToString());
                    UnitySendMessage("OnTalkRoomMemberStatus", args[2] + ",voice,1");
                    return null;
                case "SavePicToGallery":
                    {
                        // The phone's gallery: a copy of the picture (args: its path, its name) in the data folder's Gallery.
                        string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
                        Directory.CreateDirectory(gallery);
                        File.Copy(args[0].ToString(), Path.Combine(gallery, args[1] + ".png"), true);
                        return null;
                    }
                case "RequestPermission":
                    UnitySendMessage("OnPermissionRequest", args[0] + "|true|" + args[1]);
                    return null;
                default:
                    // Statistics, role events and the like: the SDK records them and answers nothing.
                    Debug.Log("PlatformSdk: " + method + "(" + string.Join(", ", args) + ")");
                    return null;
            }
        }
    }
}
