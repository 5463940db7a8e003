/*
 * Calls a named static method, with the given arguments, on the Java class named by SDK_JAVA_CLASS
 * through Unity's Android JNI bridge.
 */
using UnityEngine;

public static class InitHelper
{
    const string SDK_JAVA_CLASS = "com.velbedor.bramero.UnityPlayerNativeActivity";

    static void callSdkApi(string apiName, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {

            jc.CallStatic(apiName, args);
        }
    }
}
