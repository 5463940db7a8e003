/*
 * Creates one friend-list entry by cloning a synchronously loaded prefab, naming it after the
 * friend, wiring the caller's click handler and placing it under the given grid.
 */
using UnityEngine;
using Res;
using Network.Messages;

class FriendItemComponent : MonoBehaviour 
{
    public GameObject CreatFriendItem(string prefabPath, Friend2InfoFormal info, UIGrid parent, UIEventListener.VoidDelegate OnClick_FrindItem)
    {
        GameObject oPrefab = ResManager.Instance.SyncLoadUIAsset<GameObject>(prefabPath, null);
        if (null != oPrefab)
        {
            GameObject oItem = GameObject.Instantiate(oPrefab) as GameObject;
            UILabel oUILabel = oItem.transform.Find("Label").GetComponent<UILabel>();
            UIButton oUIButton = oItem.GetComponentInChildren<UIButton>();
            // If either part is missing, the label text and click hookup are skipped, but the
            // clone is still named, parented and returned.
            if (null != oUILabel && null != oUIButton)
            {
                oUILabel.text = info.m_base.m_simple.m_name;
                UIEventListener.Get(oUIButton.gameObject).onClick += OnClick_FrindItem;
            }
            oItem.name = info.m_base.m_simple.m_name;
            // Assigning the parent this way keeps the world position, so local position and scale
            // are reset afterward.
            oItem.transform.parent = parent.gameObject.transform;
            oItem.transform.localPosition = new Vector3(0, 0, 0);
            oItem.transform.localScale = new Vector3(1, 1, 1);

            return oItem;
        }

        return null;
    }
}
