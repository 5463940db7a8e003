/*
 * Handles an add click by reading the ulong friend id stored in the clicked object's
 * UIEventListener parameter and asking FriendsManager to add that relation.
 */
using UnityEngine;
using Common;


public class AddFriendComponent : MonoBehaviour
{
    private string m_formatLevel;
    private void OnAdd(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            ulong id = (ulong)listener.parameter;
            Singleton<FriendsManager>.Instance.RelationChange(id, FriendFOT.EFFOT_Add);
        }
    }
}
