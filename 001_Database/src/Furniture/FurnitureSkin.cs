/*
 * Holds the scene objects that show one piece of furniture: a root transform set by its creator
 * and a model loaded asynchronously from a pool under that root. SetSkin starts a load only when
 * the path changes; the load callback parents the model to the root, finds the interaction point,
 * copies the root's layer and then calls the registered callback with 1. Unload returns the model
 * to the pool and destroys the root.
 */
using System;
using UnityEngine;
using PelroTo;
using Res;
using Common;

namespace Furniture
{
    public class FurnitureSkin
    {
        public int id;
        public byte length = 1;
        public byte width = 1;
        public byte driection;
        public string path = "";
        private Transform m_roots;
        private Transform m_modelTrans;
        private Transform m_interactionPoint;
        protected Action<int> actionCallBack;

        public void SetSkinChangeCallBack(Action<int> action)
        {
            actionCallBack = action;
        }

        public Transform Root
        {
            get
            {
                return m_roots;
            }
            internal set
            {
                m_roots = value;
            }
        }

        public Transform Model
        {
            get
            {
                return m_modelTrans;
            }
        }

        public Transform InteractionPoint
        {
            get
            {
                return m_interactionPoint;
            }
        }

        public void SetSkin(string assetPath)
        {
            // A repeated path returns at once, even while its load is still pending, because Load
            // records path before the model arrives.
            if (path == assetPath)
                return;
            Load(assetPath);
        }

        private void Load(string assetPath)
        {
            // An empty path loads nothing and keeps the old model and path.
            if (string.IsNullOrEmpty(assetPath))
                return;

            path = assetPath;
            if (m_modelTrans != null)
            {
                GameAssetsLoader.Unload(m_modelTrans);
                m_modelTrans = null;
            }

            SpawnPool roleSpawnPool = GameObjectPool.rolePool;
            ResManager.Instance.LoadAssetsFromPool(assetPath, roleSpawnPool, (trans, strPath, arr) =>
            {
                // A failed load logs and leaves no model, since the old one was already released.
                if (trans == null)
                {
                    Debug.LogError("The Load Feild!");
                    return;
                }

                // A skin unloaded while its model loaded (the cursor's, placed in the same frame)
                // has no root left: the model goes back.
                if (m_roots == null)
                {
                    GameAssetsLoader.Unload(trans);
                    return;
                }
                UnityUtils.Reset(trans);

                m_modelTrans = trans;

                trans.parent = m_roots;
                trans.localScale = Vector3.one;
                trans.localPosition = Vector3.zero;
                trans.localEulerAngles = Vector3.zero;
                // The interaction point is the model child with that name, or null if there is
                // none.
                m_interactionPoint = trans.Find("guadian");
                UnityUtils.SetLayerRecursively(trans, m_roots.gameObject.layer, true);
                if(actionCallBack != null)
                {
                    actionCallBack(1);
                }
            }, 0, new object[0]);
        }

        public void Unload()
        {
            // Acts only while a root exists; once the root is destroyed and set to null, a pending
            // load hands its model back on arrival.
            if (m_roots != null)
            {
                if (m_modelTrans != null)
                {
                    GameAssetsLoader.Unload(m_modelTrans);
                    m_modelTrans = null;
                }
                if (m_roots != null)
                {
                    UnityEngine.Object.Destroy(m_roots.gameObject);
                    m_roots = null;
                }
            }
        }
    }
}
