/*
 * Handles buttons on a temporary-friend row. The request button sends an add request for the
 * friend whose id is stored as a ulong in the button's listener parameter. A friend-info-changed
 * subscription is held from Awake until OnDestroy.
 */
using Game;
using UnityEngine;
using Common;

public class TempFriendComponent : MonoBehaviour
{
    private string m_formatLevel;

    void Awake()
    {
        Sig.Friend.slot_OnFriendInfoChanged += this.InfoChangedEvent;
	}

    void OnDestroy()
    {
        Sig.Friend.slot_OnFriendInfoChanged -= this.InfoChangedEvent;
	}

    void OnChat(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
    }

    void OnInfo(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
    }

    void OnRequest(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();

        if (listener)
        {
            ulong id = (ulong)listener.parameter;
            Singleton<FriendsManager>.Instance.RequestBeAdd(id);
        }
    }
    
    void InfoChangedEvent(ulong friendid)
    {
    }
}
