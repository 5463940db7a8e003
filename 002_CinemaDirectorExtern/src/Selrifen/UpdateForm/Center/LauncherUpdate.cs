using UnityEngine;
using Common;
using Selrifen.Update.Manager;
using Selrifen.Update.Platform;
using Selrifen.UpdateForm.Form;

namespace Selrifen.UpdateForm.Center
{
    /// <summary>
    /// Opens the update form: the UI root (with RootScript, which runs the updater's callbacks
    /// each frame) and the UIUpdateForm view under it, whose Start begins the update.
    /// </summary>
    public static class LauncherUpdate
    {
        public static MyRuntimePlatform RuntimePlatform
        {
            get { return UpdateManager.RuntimePlatform; }
        }

        public static void Start()
        {
            GameObject root = GameObject.Find("UIRoot");
            if (root == null)
            {
                root = UpdateCenter.LoadPrefabFromResources("Default/UIRoot", "UIRoot");
                if (root == null)
                {
                    root = new GameObject("UIRoot");
                }
            }
            if (root.GetComponent<RootScript>() == null)
            {
                root.AddComponent<RootScript>();
            }
            RootScript.UpdateEventLisenter = Singleton<UpdateManager>.Instance.EventLisenter;

            GameObject form = UpdateCenter.LoadPrefabFromResources("Default/UIRoot/UIUpdateForm", "UIUpdateForm");
            if (form == null)
            {
                return;
            }
            UpdateCenter.AddChild(root, form);
            if (form.GetComponent<UIUpdateForm>() == null)
            {
                form.AddComponent<UIUpdateForm>();
            }
        }

        public static bool IsNetworkEnable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        /// <summary>
        /// Carrier data of any kind counts as 4G.
        /// </summary>
        public static bool Is4G()
        {
            return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
        }
    }
}
