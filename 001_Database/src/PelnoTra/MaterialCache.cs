/*
 * Keeps Material instances in named groups in one dictionary and destroys them through Unity when
 * asked. Add and Remove only change which group holds a material. ClearGroup, Clear and OnDestroy
 * call GameObject.Destroy on the stored materials. Clear also empties the dictionary, and
 * destroying the component runs Clear.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace PelnoTra
{
    public class MaterialCache : MonoBehaviour
    {
        /// <summary>
        /// Runs when Unity destroys this component, so every non-null cached material is destroyed
        /// along with it.
        /// </summary>
        private void OnDestroy()
        {
            Clear();
        }
        #region API

        /// <summary>
        /// Returns the group's list itself, not a copy, or null when the group name is unknown; the
        /// callers below change the returned list directly.
        /// </summary>
        private List<Material> Get(string groupName)
        {
            List<Material> list = null;
            m_materials.TryGetValue(groupName, out list);
            return list;
        }

        /// <summary>
        /// Destroys each non-null material in the named group; an unknown group name does nothing.
        /// </summary>
        public void ClearGroup(string groupName)
        {
            List<Material> list = Get(groupName);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] != null)
                        GameObject.Destroy(list[i]);
                }
            }
        }

        /// <summary>
        /// Works on a list supplied by the caller, which need not belong to the cache; a null list
        /// throws when its Count is read.
        /// </summary>
        public void ClearGroup(List<Material> list)
        {

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                    GameObject.Destroy(list[i]);
            }
        }

        public void Clear()
        {
            foreach (var kvp in m_materials)
            {
                var list = kvp.Value;
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j] != null)
                        GameObject.Destroy(list[j]);
                }
            }
            m_materials.Clear();
        }

        /// <summary>
        /// With no group name, the material is removed from every group and the result is true if
        /// at least one group held it. With a name, only that group is searched, and a missing or
        /// empty group gives false. Nothing is destroyed here. Example: a material held in groups
        /// "a" and "b" is removed from both by Remove(mat), which returns true.
        /// </summary>
        public bool Remove(Material mat, string groupName = null)
        {
            if (mat == null)
                return false;

            if (m_materials == null)
                return false;

            List<Material> list = String.IsNullOrEmpty(groupName) ? null : Get(groupName);
            if (String.IsNullOrEmpty(groupName) || (list != null && list.Count > 0))
            {
                if (!String.IsNullOrEmpty(groupName))
                {
                    return list.Remove(mat);
                }
                else
                {
                    int removeCount = 0;

                    foreach (var kvp in m_materials)
                    {
                        if (kvp.Value.Remove(mat))
                        {
                            removeCount++;
                        }
                    }

                    return removeCount > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Adding a material that is already in the group moves it to the end instead of adding it
        /// twice, so [A, B] plus A gives [B, A]. Valid input always returns true; a null material
        /// or an empty name returns false.
        /// </summary>
        public bool Add(string groupName, Material mat)
        {
            if (mat == null || String.IsNullOrEmpty(groupName))
                return false;

            List<Material> list = Get(groupName);

            if (list == null)
            {
                list = new List<Material>();
                list.Add(mat);
                m_materials.Add(groupName, list);
                return true;
            }
            else
            {
                int index = list.IndexOf(mat);
                if( index != -1)
                {
                    list.RemoveAt(index);
                }
                list.Add(mat);
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Maps a group name to its materials; lists are created lazily by Add, and only Clear
        /// removes groups.
        /// </summary>
        Dictionary<string, List<Material>> m_materials = new Dictionary<string, List<Material>>();
    }

}
