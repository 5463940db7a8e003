/*
 * Handles the buttons on one gift-list row. Each click reads a friend id from the button's
 * UIEventListener parameter and asks FriendsManager to give or gain action points for that friend.
 * The friend-info-changed subscription lasts from Awake until OnDestroy.
 */
using Game;
using UnityEngine;
using Database;
using Common;

public class GiftListComponent : MonoBehaviour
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

    void OnAPGive(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();

        if (listener)
        {
            // The parameter must hold a boxed ulong; unboxing any other type throws
            // InvalidCastException.
            ulong id = (ulong)listener.parameter;
            Singleton<FriendsManager>.Instance.ActionPointChange(id, FriendAPOT.EFAPOT_Give);
        }
    }

    void OnAPGain(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        
        if (listener)
        {
            ulong id = (ulong)listener.parameter;
            Singleton<FriendsManager>.Instance.ActionPointChange(id, FriendAPOT.EFAPOT_Gain);
        }
    }

    void OnInfo(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
    }
    
    void InfoChangedEvent(ulong friendid)
    {
    }
}
