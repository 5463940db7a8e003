/*
 * Lazily creates a single "[LocalPlayer]" GameObject under Common.Root.root and uses its transform
 * as the parent for the local player instance. The first child of that transform is reported as
 * the player. Destroy clears persistent player data and destroys the node, and the next access to
 * node creates a fresh one.
 */
using UnityEngine;


namespace PelnoTra
{
    public static class LocalPlayerRoot
    {
        #region Variables
        const string LocalPlayerRootName = "[LocalPlayer]";
        private static Transform _root;
        private static GameObject _node;
        #endregion

        #region Properties

        public static GameObject node
        {
            get
            {
                // Unity's overloaded null comparison also matches a destroyed object, so a node
                // destroyed elsewhere is rebuilt here.
                if (null == _node)
                {
                    _node = new GameObject(LocalPlayerRootName);
                    _root = _node.transform;
                    _root.parent = Common.Root.root;
                }

                return _node;
            }
        }

        public static Transform root
        {
            get
            {
                // Going through node creates the GameObject first when it is missing.
                if (null == _root)
                {
                    _root = node.transform;
                }

                return _root;
            }
        }

        public static Transform player
        {
            get
            {
                Transform _root = root;
                if (null != _root && _root.childCount > 0)
                {
                    // Only child 0 counts as the player; any further bound children are ignored.
                    return _root.GetChild(0);
                }

                return null;
            }
        }
        #endregion

        public static void Destroy()
        {
            // Persistent data is cleared even when no node exists.
            LPersistentData.Clear();
            if (null != _node)
            {
                GameObject.Destroy(_node);
                _node = null;
            }
        }

        public static void BindInstance(Transform instance)
        {
            // Reading root creates the node on first use, so binding works before anything else
            // has touched this class.
            instance.parent = root;
        }

        /// <summary>
        /// Detaches every child to the scene root and returns null in every case. The loop always
        /// takes child 0 because each reparent lowers childCount. If _root was never created,
        /// nothing is detached.
        /// </summary>
        public static Transform UnbindInstance()
        {
            if (null != _root)
            {
                while (_root.childCount > 0)
                {
                    _root.GetChild(0).parent = null;
                }
            }

            return null;
        }
    }
}
