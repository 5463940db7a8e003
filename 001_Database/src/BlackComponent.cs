/*
 * Handles clicks on friend entries, each identified by a ulong id stored in the UIEventListener
 * parameter. A delete click opens a system message with confirm and cancel buttons, and only the
 * confirm button asks FriendsManager to remove the relation. The component subscribes to
 * Friend.slot_OnFriendInfoChanged in Awake and unsubscribes in OnDestroy, so the event keeps no
 * reference to a destroyed component.
 */
using UnityEngine;
using Common;
using Locale;
using static Game.Sig;

public class BlackComponent : MonoBehaviour
{
    private string m_formatLevel;

    void Awake()
    {
        Friend.slot_OnFriendInfoChanged += InfoChangedEvent;
    }

    void OnDestroy()
    {
        Friend.slot_OnFriendInfoChanged -= InfoChangedEvent;
    }

    private void OnInfo(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            ulong id = (ulong)listener.parameter;
        }
    }

    private void OnDel(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            ulong id = (ulong)listener.parameter;
            ButtonInformation edf = new ButtonInformation();
            edf.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            // The lambda captures id, so a later confirm still acts on the entry that was clicked.
            edf.buttonDelegate = (GameObject a) =>
            {
                Singleton<FriendsManager>.Instance.RelationChange(id, FriendFOT.EFFOT_Del);
            };
            // The cancel button gets a name but no delegate, so it triggers no relation change.
            ButtonInformation cancelDef = new ButtonInformation();
            cancelDef.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
            string text = Singleton<TextManager>.Instance.GetText(TextDef.K_6);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, edf, cancelDef);
        }
    }

    private void InfoChangedEvent(ulong friendid)
    {
    }
}
