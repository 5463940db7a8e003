#if UNITY_ANDROID || UNITY_IPHONE

using UnityEngine;
using Common;
using LITJson;

public abstract class BuglyCallback
{
    public abstract void OnApplicationLogCallbackHandler(string condition, string stackTrace, LogType type);
}
#endif
