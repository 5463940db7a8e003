/*
 * Tracks UI scenes by type, with each type holding index-addressed slots so several instances of
 * one type can coexist. Add pads the list with nulls up to the index and refuses a slot whose
 * scene is still live. Remove closes the scene at an index, nulls its slot and trims trailing
 * nulls. CloseAll and DestroyAll hand every held scene to UIManager and then empty the registry.
 * Get looks a scene up by generic type or by a full type name.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace Game
{
    class UIGroup
    {
        private Dictionary<Type, List<UIScene> > m_dict = new Dictionary<Type, List<UIScene>>();

        public void CloseAll(bool playAnime = true)
        {
            foreach (var kvp in m_dict)
            {
                for (int i = 0; i < kvp.Value.Count; ++i)
                {
                    UIScene scene = kvp.Value[i];
                    if (null != scene)
                    {
                        UIManager.Instance.CloseScene(scene, playAnime);
                    }
                }
            }

            // The registry is cleared whatever the close calls do, so every scene is forgotten
            // here.
            m_dict.Clear();
        }

        public void DestroyAll()
        {
            foreach (var kvp in m_dict)
            {
                for (int i = 0; i < kvp.Value.Count; ++i)
                {
                    if (null != kvp.Value[i])
                    {
                        UIScene scene = kvp.Value[i];
                        UIManager.Instance.DestroyScene(scene, false);
                    }
                }
            }

            m_dict.Clear();
        }

        /// <summary>
        /// Returns true whenever the type has an entry, even if the index was out of range or the
        /// slot was already empty. Example: slots [A, null, C] with index 2 close C, giving [A,
        /// null, null]; the two trailing nulls are then removed, leaving [A].
        /// </summary>
        public bool Remove(Type type, int index = 0)
        {
            List<UIScene> sceneWithType = null;
            if (!m_dict.TryGetValue(type, out sceneWithType))
            {
                return false;
            }

            if (index >= 0 && index < sceneWithType.Count && sceneWithType[index] != null)
            {
                UIManager.Instance.CloseScene(sceneWithType[index], true);
                sceneWithType[index] = null;
            }

            int unusedCount = 0;
            for (int i = sceneWithType.Count - 1; i >= 0; --i)
            {
                if (null != sceneWithType[i])
                {
                    break;
                }

                ++unusedCount;
            }

            if (unusedCount > 0)
            {
                sceneWithType.RemoveRange(sceneWithType.Count - unusedCount, unusedCount);
            }


            return true;
        }

        public bool Add(Type type, UIScene scene, int index = 0)
        {
            List<UIScene> sceneWithType = null;
            if (!m_dict.TryGetValue(type, out sceneWithType))
            {
                sceneWithType = new List<UIScene>();
                m_dict.Add(type, sceneWithType);
            }

            // Example: index 2 on an empty list adds three nulls, giving slots 0 to 2.
            if (index + 1 > sceneWithType.Count)
            {
                for (int i = sceneWithType.Count; i < index + 1; ++i)
                {
                    sceneWithType.Add(null);
                }
            }       

            // A slot holding a scene whose object still exists and is not on the Destroyed layer
            // is kept, and Add returns false. A null slot, a missing object or a destroyed scene
            // is overwritten.
            if (null != sceneWithType[index] && null != sceneWithType[index].gameObject && sceneWithType[index].gameObject.layer != PelroTo.LayerUtils.Destroyed)
            {
                return false;
            }

            sceneWithType[index] = scene;
            return true;
        }

        /// <summary>
        /// Returns null for an unregistered type or an out-of-range index. The `as T` cast also
        /// yields null if the stored scene is not a T.
        /// </summary>
        public T Get<T>(int index = 0) where T:UIScene
        {
            List<UIScene> sceneWithType = null;
            if (!m_dict.TryGetValue(typeof(T), out sceneWithType))
            {
                return null;
            }

            if (null != sceneWithType && index >= 0 && index < sceneWithType.Count)
            {
                return sceneWithType[index] as T;
            }

            return null;
        }

        public UIScene Get(string fullTypeName, int index = 0)
        {
            Type sceneType = null;
            // A name that cannot be resolved leaves sceneType null, and the method returns null.
            TypeHelper.TryFindType(fullTypeName, out sceneType);
            if (null != sceneType)
            {
                List<UIScene> sceneWithType = null;
                if (!m_dict.TryGetValue(sceneType, out sceneWithType))
                {
                    return null;
                }

                if (index >= 0 && index < sceneWithType.Count && null != sceneWithType)
                {
                    return sceneWithType[index];
                }

                return null;
            }

            return null;
        }
    }
}
