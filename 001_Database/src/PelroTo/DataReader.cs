/*
 * Wraps a byte array in a non-writable MemoryStream and returns typed values one at a time with
 * Read<T>. Read<T> must be called in the same order, and with the same types, that the values were
 * written.
 */
using System;
using System.IO;
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// Reads a command's arguments back in the order DataWriter wrote them.
    /// </summary>
    public class DataReader : ByteStream
    {
        private BinaryReader m_reader;

        public DataReader(byte[] data)
            : base(new MemoryStream(data, false))
        {
            m_reader = new BinaryReader(m_stream);
        }

        public T Read<T>()
        {
            Type t = typeof(T);
            object v;
            // Only these nine types are handled, and any other, such as short or double, throws
            // NotSupportedException. Strings use BinaryReader's length prefix, and vectors read x,
            // y, z in argument order.
            if (t == typeof(bool)) v = m_reader.ReadBoolean();
            else if (t == typeof(int)) v = m_reader.ReadInt32();
            else if (t == typeof(uint)) v = m_reader.ReadUInt32();
            else if (t == typeof(long)) v = m_reader.ReadInt64();
            else if (t == typeof(ulong)) v = m_reader.ReadUInt64();
            else if (t == typeof(float)) v = m_reader.ReadSingle();
            else if (t == typeof(string)) v = m_reader.ReadString();
            else if (t == typeof(Vector2)) v = new Vector2(m_reader.ReadSingle(), m_reader.ReadSingle());
            else if (t == typeof(Vector3)) v = new Vector3(m_reader.ReadSingle(), m_reader.ReadSingle(), m_reader.ReadSingle());
            else throw new NotSupportedException("DataReader can't read " + t);
            return (T)v;
        }

        public override void Dispose()
        {
            m_reader = null;
            base.Dispose();
        }
    }
}
