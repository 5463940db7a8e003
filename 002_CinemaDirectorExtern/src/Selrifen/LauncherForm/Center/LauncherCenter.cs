/*
 * Boots the launcher scene: on wake it keeps the screen on and initialises screen info, then makes
 * sure the persistent SDK object exists, stretches the custom splash to about three seconds, and
 * when that countdown ends hands the runtime platform to UpdateManager and starts LauncherUpdate.
 */
using UnityEngine;

using Selrifen.Update.Manager;
using Selrifen.Update.Log;
using Selrifen.Update.Platform;

using Selrifen.UpdateForm.Center;
using Selrifen.UpdateForm.Hardware;

namespace Selrifen.LauncherForm.Center
{
    public class LauncherCenter : MonoBehaviour
    {
        /// <summary>
        /// Seconds left before the update form loads; once it drops below zero the form has been
        /// loaded and Update stops counting.
        /// </summary>
        float waitSplashTime;

        void Awake()
        {
            // -1 is Unity's SleepTimeout.NeverSleep, so the device stays awake while launching.
            Screen.sleepTimeout = -1;
            ScreenTool.InitScreenInfo();
        }

        void Start()
        {
            // Runs first so the SDK object carrying PlatformInterface exists before the splash
            // time is queried.
            InitSDK();
            waitSplashTime = PlatformInterface.CustomSplashGetLiveTime();
            UnityEngine.Debug.LogError("waitSplashTime="+waitSplashTime);
            // Tops the splash up to three seconds in total: one already live for 1.2 s leaves 1.8
            // s; one live for 5 s gives -2, clamped to 0 below.
            if (waitSplashTime > 0)
            {
                waitSplashTime = 3 - waitSplashTime;
            }
            if (waitSplashTime < 0)
            {
                waitSplashTime = 0;
            }
		}

        // Update is called once per frame
        void Update()
        {
            if (waitSplashTime >= 0)
            {
                // The value passes below zero exactly once, so LoadUpdateForm runs a single time,
                // one frame later even when the wait starts at 0.
                waitSplashTime -= Time.deltaTime;
                if (waitSplashTime < 0)
                {
                    LoadUpdateForm();
                }
            }
        }

        void LoadUpdateForm()
        {
            MyRuntimePlatform mrp = GetRuntimePlatform();
            UpdateManager.SetRuntimePlatform((int)mrp);
            LauncherUpdate.Start();
        }

        public static MyRuntimePlatform GetRuntimePlatform(){
            MyRuntimePlatform platform = MyRuntimePlatform.None;
            platform = MyRuntimePlatform.Android;
            return platform;
        }

        public static void InitSDK()
		{
            // Reuses an existing SDK_Object so repeated calls add no duplicate object or
            // component; only a newly created one is marked DontDestroyOnLoad.
            GameObject platformInterface = GameObject.Find("SDK_Object");
            if (platformInterface == null)
            {
                platformInterface = new GameObject("SDK_Object");
                DontDestroyOnLoad(platformInterface);
            }

            PlatformInterface pf = platformInterface.GetComponent<PlatformInterface>();
            if (pf == null)
            {
                platformInterface.gameObject.AddComponent<PlatformInterface>();
			}
		}
    }
}
