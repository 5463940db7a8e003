/*
 * Attaches an arbitrary object payload to a GameObject; Get returns the holder already on it or
 * adds one, so later calls find the same component.
 */
using UnityEngine;


namespace Common
{
    public class UICustomDataHolder : NGUIMonoBehaviour
    {
        public static UICustomDataHolder Get(GameObject go)
        {
            UICustomDataHolder comp = UICustomDataHolder.GetComponent<UICustomDataHolder>(go);
            if (comp == null)
            {
                comp = go.AddComponent<UICustomDataHolder>();
            }
            return comp;
        }

        public object data { get; set; }
    }
}
