/*
 * Ties the update process to Unity's frame loop: whatever is stored in the static listener field
 * is invoked every frame, and quitting aborts UpdateManager's flows.
 */
using UnityEngine;
using Selrifen.Update.Manager;
using Selrifen.Update.Platform;
using Common;

namespace Selrifen.UpdateForm.Form
{
    public class RootScript : MonoBehaviour
    {
        public static UpdateEventLisenter UpdateEventLisenter = null;// 更新監聽

        void Start()
        {
        }

        void Update()
        {
            // Assigning null stops the per-frame calls.
            if (UpdateEventLisenter != null)
            {
                UpdateEventLisenter.Invoke();
            }
        }


        void OnApplicationQuit()
        {
            // 停止下載，寫下載列表，防止遊戲半程退出
            Singleton<UpdateManager>.Instance.AbortFlows();
        }
    }
}
