/*
 * Monster placeholder in a map scene. In edit mode, Start makes sure the object carries an
 * ObjectSerializer, so SerializeTree will save it, and then loads a preview model from the monster
 * config row for m_id. Serialize copies the config's ShowName into m_name before the base class
 * writes. A green sphere gizmo marks a stub that has no child objects.
 */
using UnityEngine;
using System.IO;
using Database;
using System.Security;

namespace MapElement
{
    [AddComponentMenu("GameMapEditer/MapObject/MonsterStub")]
    [ExecuteInEditMode]
    public class MonsterStub : SceneObject
    {
        // runtime instance
        private Transform m_instance;

        void Start()
        {
            // Only edit mode attaches the serializer and loads the preview; in play mode Start
            // does nothing.
            if (!Application.isPlaying)
            {
                if (gameObject.GetComponent<ObjectSerializer>() == null)
                {
                    gameObject.AddComponent<ObjectSerializer>();
                }

                LoadModel();
            }
        }

        public bool LoadModel()
        {
            var monster = Cfgmonster.GetFromDict(m_id);
            // Returns false when there is no config row or its Animation list is empty, so
            // Animation[0] below is always present.
            if (monster == null || monster.Animation.Length == 0) return false;

            // The path is built from the first Animation entry: for Animation[0] = "01" the path
            // is "Prefab/role/monster/m_01".
            var path = "Prefab/role/monster/m_" + monster.Animation[0];
            return LoadPrefab(path);
        }

        // bind runtime instance
        public void BindInstance(Transform instance)
        {
            m_instance = instance;
        }	

        public override void Serialize(BinaryWriter w)
        {
            // When the id has no config row, m_name keeps its current value and is written
            // unchanged.
            var monster = Cfgmonster.GetFromDict(m_id);
            if (monster != null)
            {
                m_name = monster.ShowName;
            }

            base.Serialize(w);
        }

        void OnDrawGizmos()
        {
            if (!m_debugDraw || Application.isPlaying)
                return;

            if (transform.childCount == 0)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(transform.position, 0.5f);
            }
        }
    }
}
