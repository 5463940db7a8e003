/*
 * Scene marker that tags a point as a camera bound of a chosen kind. It draws a white gizmo sphere
 * in the editor. In the map's binary stream it stores its bind type after the base object data.
 */
using System.IO;
using Network.Messages;
using UnityEngine;

namespace MapElement
{
    [ExecuteInEditMode]
    [AddComponentMenu("GameMapEditer/MapObject/CameraBounder")]
    public class CameraBounder : SceneObject
    {
        public enum BindType
        {
            Notset = 0,
            Min = 1,
            Max = 2,
        }

        public BindType m_bindType = BindType.Notset;
        public CameraControl m_target = null;

        void OnEnable()
        {
            // In edit mode only, this attaches an ObjectSerializer when none exists, so enabling
            // the object again never adds a second one.
            if (!Application.isPlaying && gameObject.GetComponent<ObjectSerializer>() == null)
            {
                gameObject.AddComponent<ObjectSerializer>();
            }
        }

        void OnDrawGizmos()
        {
            if (!m_debugDraw)
            {
                return;
            }
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(this.transform.position, 0.2f);
        }

        void Update()
        {
        }

        public override void SaveData(BinaryWriter w)
        {
            base.SaveData(w);
            // The bind type is written as a 16-bit value after the base fields, and LoadData must
            // read it back in this same order.
            MessageSerializer.Write_Int16(w, (short)m_bindType);
        }

        public override void LoadData(BinaryReader r)
        {
            base.LoadData(r);
            m_bindType = (BindType)MessageSerializer.Read_Int16(r);
        }
    } // end class CameraBounder
} // end namespace MapElement
