/*
 * A MonoBehaviour for friend list rows. It subscribes to the friend-info-changed signal in Awake
 * and unsubscribes in OnDestroy. Its click handlers read the friend id from the clicked object's
 * UIEventListener parameter.
 */
using UnityEngine;

public class FriendsListComponent : MonoBehaviour
{
	// Use this for pre initialization
	void Awake ()
	{
	    // This must stay paired with the removal in OnDestroy. Otherwise the static signal keeps
	    // calling a destroyed component.
	    Game.Sig.Friend.slot_OnFriendInfoChanged += InfoChangedEvent;
	}
	
	// Use this for destory
	void OnDestroy ()
	{
	    Game.Sig.Friend.slot_OnFriendInfoChanged -= InfoChangedEvent;
	}
	
	// >>>>>> click event
	// 赠送
	private void OnAPGive(GameObject go)
	{
	    UIEventListener handle = go.GetComponent<UIEventListener>();
		if (handle)
		{
	        // The parameter is unboxed as ulong, so it must hold a boxed ulong friend id. A value
	        // of any other type throws here.
	        ulong param = (ulong)handle.parameter;
			FriendsManager.Instance.ActionPointChange(param, FriendAPOT.EFAPOT_Give);
		}
	}
	// 聊天
	private void OnChat(GameObject go)
	{
	    UIEventListener handle = go.GetComponent<UIEventListener>();
		if (handle)
		{
	        ulong param = (ulong)handle.parameter;
	        FriendsPanel panel = Common.UIManager.Instance.FindUISceneByType<FriendsPanel>(false);
	        if (panel)
	        {
	            Common.UIManager.Instance.CloseScene(panel, true);
	        }
		}
	}
	// 信息
	private void OnInfo(GameObject go)
	{
	    UIEventListener handle = go.GetComponent<UIEventListener>();
		if (handle)
		{
	        ulong param = (ulong)handle.parameter;
		}
	}
	// <<<<<<

	private void InfoChangedEvent(ulong friendid)
	{
	}

	///////////////////////////////////////
	private string      m_formatLevel;
}
