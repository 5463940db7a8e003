/*
 * Holds one usable object's placement, read from a binary record. FillData reads a Vector3
 * position, then a quaternion of which only the y component is kept as m_direction, then a 32-byte
 * name that is read or skipped, then an Int32 id.
 */
using UnityEngine;
using System.IO;
using Network.Messages;
using Database;

namespace MapElement
{
    public class UseableObjData
    {
        public string m_name = string.Empty;
        public int m_id = -1;

        public Vector3 m_pos = Vector3.zero;
        public float m_direction = 0f;
        public string m_appendMsg = string.Empty;

        public bool FillData(BinaryReader r, bool needReadName)
        {
            m_pos = MessageSerializer.Read_Vector3(r);
            var rot = MessageSerializer.Read_Quaternion(r);
            m_direction = rot.y;
            if (needReadName)
            {
                m_name = MessageSerializer.Read_StringFixSize(r, 32);
            }
            else
            {
                // Skipping the 32 name bytes keeps the id read from the same offset in both
                // branches.
                r.BaseStream.Seek(32, SeekOrigin.Current);
            }
            m_id = MessageSerializer.Read_Int32(r);

            // When names are read, false for an entry with an empty name.
            return !needReadName || !string.IsNullOrEmpty(m_name);
        }
    }
}
