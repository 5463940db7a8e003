/*
 * One shared box serves every caller. The first Open loads the prefab, parents it under the
 * scene's UIRoot object, gets or adds the component and wires the two click handlers. Later calls
 * to Open reuse that box and only replace its text and callbacks. If the prefab fails to load,
 * Open shows nothing and leaves the instance null, so the next call tries the load again.
 */
using System;
using UnityEngine;
using Selrifen.UpdateForm.Center;

namespace Selrifen.UpdateForm.Form
{
    /// <summary>
    /// The updater's message box: a text with up to two buttons. A button whose text is empty is
    /// hidden. Each click closes the box and runs the button's callback; while canOk answers
    /// false the OK button does nothing.
    /// </summary>
    public class UIMsgBoxForm : MonoBehaviour
    {
        private static UIMsgBoxForm _instance;

        private UILabel _content;
        private GameObject _okBtn;
        private GameObject _cancelBtn;
        private EventDelegate.Callback _onOk;
        private EventDelegate.Callback _onCancel;
        private Func<bool> _canOk;

        public static void Open(string content, string okText, string cancelText, EventDelegate.Callback onOk, EventDelegate.Callback onCancel = null, Func<bool> canOk = null)
        {
            if (_instance == null)
            {
                GameObject go = UpdateCenter.LoadPrefabFromResources("Default/UIRoot/UIMsgBoxForm", "UIMsgBoxForm");
                if (go == null)
                {
                    return;
                }
                UpdateCenter.AddChild(GameObject.Find("UIRoot"), go);
                _instance = go.GetComponent<UIMsgBoxForm>();
                if (_instance == null)
                {
                    _instance = go.AddComponent<UIMsgBoxForm>();
                }
                // This runs once per instance, so the click handlers are assigned a single time
                // and each Show only swaps the callbacks they read.
                _instance.FindAllComponents();
            }
            _instance.Show(content, okText, cancelText, onOk, onCancel, canOk);
        }

        private void FindAllComponents()
        {
            _content = transform.FindChild("Content").GetComponent<UILabel>();
            _okBtn = transform.FindChild("OkBtn").gameObject;
            _cancelBtn = transform.FindChild("CancelBtn").gameObject;
            UIEventListener.Get(_okBtn).onClick = OnClickOk;
            UIEventListener.Get(_cancelBtn).onClick = OnClickCancel;
        }

        private void Show(string content, string okText, string cancelText, EventDelegate.Callback onOk, EventDelegate.Callback onCancel, Func<bool> canOk)
        {
            _content.text = content;
            SetButton(_okBtn, okText);
            SetButton(_cancelBtn, cancelText);
            // If Open is called while the box is still showing, the earlier callbacks are dropped
            // without being called.
            _onOk = onOk;
            _onCancel = onCancel;
            _canOk = canOk;
            gameObject.SetActive(true);
        }

        private static void SetButton(GameObject btn, string text)
        {
            // With null or empty text the button is hidden, though its label text is still set.
            btn.SetActive(!string.IsNullOrEmpty(text));
            Transform label = btn.transform.FindChild("Label");
            if (label != null && label.GetComponent<UILabel>() != null)
            {
                label.GetComponent<UILabel>().text = text;
            }
        }

        private void OnClickOk(GameObject go)
        {
            // When canOk answers false, the box stays open and onOk is not called. Cancel has no
            // such guard.
            if (_canOk != null && !_canOk())
            {
                return;
            }
            Close(_onOk);
        }

        private void OnClickCancel(GameObject go)
        {
            Close(_onCancel);
        }

        private void Close(EventDelegate.Callback callback)
        {
            // The box is hidden before the callback runs, so a callback that calls Open again
            // shows its new message rather than having it hidden straight after.
            gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        }
    }
}
