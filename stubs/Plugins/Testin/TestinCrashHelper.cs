// Stand-in for the Testin crash-reporting SDK. Nothing is sent anywhere: what the SDK is given is
// written to the log.
using UnityEngine;

public static class TestinCrashHelper
{
    public static void Init(string appKey, string channel)
    {
        Debug.Log("[Testin] init: app key " + appKey + ", channel " + channel);
    }

    public static void SetUserInfo(string userInfo)
    {
        Debug.Log("[Testin] user: " + userInfo);
    }
}
