/*
 * Editor-side placeholder whose model and saved name come from the Cfgobject config entry matching
 * m_id. In edit mode, Start attaches a serializer and loads the prefab named by that entry's
 * animation field.
 */
using System.IO;
using UnityEngine;

namespace MapElement
{
    [ExecuteInEditMode]
    [AddComponentMenu("GameMapEditer/MapObject/CollectionStub")]
    public class CollectionStub : SceneObject
    {
        public bool LoadModel()
        {
            Database.Cfgobject cfg = Database.Cfgobject.Get(m_id);
            // Returns false when no config exists for m_id, and in that case && skips the prefab
            // load.
            return cfg != null && LoadPrefab("Prefab/object/" + cfg.animation);
        }

        void Start()
        {
            if (!Application.isPlaying)
            {
                if (gameObject.GetComponent<ObjectSerializer>() == null)
                {
                    gameObject.AddComponent<ObjectSerializer>();
                }
                LoadModel();
            }
        }

        public override void Serialize(BinaryWriter w)
        {
            Database.Cfgobject cfg = Database.Cfgobject.Get(m_id);
            if (cfg != null)
            {
                // The name is refreshed from config before the base writes it, and without a
                // config entry the previous name is kept.
                m_name = cfg.name;
            }
            base.Serialize(w);
        }

        void OnDrawGizmos()
        {
            if (!m_debugDraw || Application.isPlaying)
            {
                return;
            }

            // The green sphere is drawn only while the object has no child transforms.
            if (transform.childCount == 0)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(this.transform.position, 0.5f);
            }
        }
    }
} // end namespace MapElement
