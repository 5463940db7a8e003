/*
 * Lets the player pick one of six guild logos: each icon reports its 0-based index to a callback
 * supplied by the caller, then the panel closes. OpenWith opens or reuses the panel before setting
 * the callback and placing the root at the given position, so a reused panel gets the latest
 * callback.
 */
using UnityEngine;
using PelnoTra;
using Common;
using Locale;

namespace Guild
{
	//! 改变图标面板
	public class ChangeGuildIconPanel : UIScene
	{
        public delegate void CallbackDelegate(int index);
        
        public static ChangeGuildIconPanel Open()
        {
            ChangeGuildIconPanel panel = Common.UIManager.Instance.FindUISceneByType<ChangeGuildIconPanel>();
            if (panel == null)
            {
                panel = Common.UIManager.Instance.OpenScene<ChangeGuildIconPanel>("UI/Panel/Guild/ChangeGuildIconPanel", true);
            }
            else
            {
                panel.gameObject.SetActive(true);
            }
            return panel;
        }

        public static void OpenWith(Vector3 pos, CallbackDelegate _callback)
        {
            ChangeGuildIconPanel panel = Open();
            panel.callback = _callback;
            panel.rootTransform.localPosition = pos;
        }

        private CallbackDelegate callback;

        protected override void OnUIResLoaded()
        {
            // Widgets SpIcon1 to SpIcon6 map to indices 0 to 5.
            for (int i = 1; i <= 6; ++i)
            {
                UIEventListener listener = UIEventListener.Get(rootTransform.Find("SpIcon" + i).gameObject);
                listener.onClick = ClickIconHandler;
                listener.parameter = i - 1;
            }
            // Clicking the background closes the panel without calling back.
            UIEventListener.Get(rootTransform.Find("BackGround").gameObject).onClick = (go) =>
            {
                Common.UIManager.Instance.CloseScene(this);
            };
        }

        protected override void OnPreDestroy()
        {
            // Dropping the callback on destroy stops the panel from holding a reference to the
            // caller.
            callback = null;
        }

        private void ClickIconHandler(GameObject go)
        {
            // The index is unboxed from the listener's parameter that OnUIResLoaded set.
            int index = (int)go.GetComponent<UIEventListener>().parameter;
            if (callback != null)
            {
                callback(index);
            }
            Common.UIManager.Instance.CloseScene(this);
        }
	}
}
