/*
 * Pools EntitySkin objects under one persistent manager object. NewEntitySkin reuses an unloaded
 * skin of exactly the requested type if its root still exists. Otherwise it creates a skin with a
 * new id and root. Either way it then resets the skin's display fields. UnLoad hides a skin, parks
 * its root under the manager and stores it for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using PelnoTra;
using Res;

namespace PelroTo
{
    public class EntitySkinManager : MonoBehaviour
    {
        private static EntitySkinManager _inst;
        public static EntitySkinManager Instance
        {
            get
            {
                // Created on first access and kept across scene loads. AddComponent runs Awake at
                // once, so myTrans is set before it is used.
                if(_inst == null)
                {
                    GameObject go = new GameObject("[EntitySkinManager]");
                    _inst = go.AddComponent<EntitySkinManager>();
                    GameObject.DontDestroyOnLoad(go);
                }
                return _inst;
            }
        }

        private void Awake()
        {
            myTrans = transform;
        }
        
        public T NewEntitySkin<T>(int _ownerFlag = 0, int layer = 0, bool needShadow = false) where T : EntitySkin, new()
        {
            EntitySkin skin = null;
            var rtType = typeof(T);
            for(int i = 0; i < listUnusedSkin.Count; i++)
            {
                // Only an exact type match counts, so a subclass of T is not reused for T.
                if(listUnusedSkin[i].GetType() == rtType)
                {
                    skin = listUnusedSkin[i];
                    skin.Reset();
                    listUnusedSkin.RemoveAt(i);

                    if(skin.root != null)
                    {
                        skin.root.gameObject.SetActive(true);
                        break;
                    }
                    else
                    {
                        // A pooled skin whose root was destroyed is dropped from the list and not
                        // reused.
                        skin = null;
                    }
                }
            }

            if (skin == null)
            {
                skin = new T();
                // Ids start at 1 and only increase.
                skin.id = ++idGen;
            }

            if (skin.root == null)
            {
                GameObject go = new GameObject("EntitySkin_" + skin.id);
                skin.root = go.transform;
                skin.root.parent = myTrans;
            }

            skin.available = true;
            UnityUtils.Reset(skin.root);
            skin.root.gameObject.layer = layer;
            skin.ownerFlag = _ownerFlag;
            skin.color = Color.white;
            skin.showParticle = true;
            skin.needShadow = needShadow;
            skin._hideTransform = false;

            return skin as T;
        }

        public void UnLoad(EntitySkin skin)
        {
            // Null skins and skins already unloaded are ignored, so a skin is not added to the
            // unused list twice.
            if(skin == null || !skin.available)
            {
                return;
            }

            skin.subSkin.Clear();
            skin.subSkinSlot.Clear();

            skin.available = false;
            skin.root.gameObject.SetActive(false);
            skin.root.parent = myTrans;
            skin.root.localScale = Vector3.one;

            // send unload event
            skin.UnLoad();

            listUnusedSkin.Add(skin);
        }

        private List<EntitySkin> listUnusedSkin = new List<EntitySkin>();
        
        private Transform myTrans;
        int idGen = 0;
    }
}
