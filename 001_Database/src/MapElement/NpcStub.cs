/*
 * NPC placeholder in a map scene, shaped like MonsterStub but reading the npc config. In edit
 * mode, Start ensures an ObjectSerializer is attached and loads a preview prefab named after the
 * row's model. Serialize stores the row's refname as m_name before the base write. A green gizmo
 * sphere marks stubs with no children.
 */
using UnityEngine;
using System.IO;
using Database;

namespace MapElement
{ 
    [AddComponentMenu("GameMapEditer/MapObject/NpcStub")]
    [ExecuteInEditMode]
    public class NpcStub : SceneObject
    {
        public bool LoadModel()
        {
            var npc = Cfgnpc.Get(m_id);
            // A missing row or an empty model yields false without trying a load. For model "05"
            // the path is "Prefab/role/npc/n_05".
            if (npc != null && !string.IsNullOrEmpty(npc.model))
            {
                var path = "Prefab/role/npc/n_" + npc.model;
                return LoadPrefab(path);
            }

            return false;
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
        public override void Serialize(BinaryWriter w)
        {
            var npc = Cfgnpc.Get(m_id);
            // m_name is overwritten only when a row exists for m_id.
            if (npc != null)
            {
                m_name = npc.refname;
            }

            base.Serialize(w);
        }
    }
}
