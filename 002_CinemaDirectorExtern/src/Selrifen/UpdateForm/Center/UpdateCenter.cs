using UnityEngine;

namespace Selrifen.UpdateForm.Center
{
    /// <summary>
    /// Builds the update forms from the views packed in Resources.
    /// </summary>
    public static class UpdateCenter
    {
        /// <summary>
        /// A live copy of the view at path, named name; null when there is no such view.
        /// </summary>
        public static GameObject LoadPrefabFromResources(string path, string name)
        {
            GameObject prefab = Resources.Load(path) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("UpdateCenter: no view " + path);
                return null;
            }
            GameObject go = Object.Instantiate(prefab) as GameObject;
            go.name = name;
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Puts child under parent, keeping its local position, rotation and scale.
        /// </summary>
        public static void AddChild(GameObject parent, GameObject child)
        {
            if (parent == null || child == null)
            {
                return;
            }
            Transform t = child.transform;
            Vector3 position = t.localPosition;
            Quaternion rotation = t.localRotation;
            Vector3 scale = t.localScale;
            t.parent = parent.transform;
            t.localPosition = position;
            t.localRotation = rotation;
            t.localScale = scale;
            child.layer = parent.layer;
        }
    }
}
