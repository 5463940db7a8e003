/*
 * Serializes values into an in-memory buffer through a BinaryWriter and, on Dispose, hands the
 * whole byte array to the callback given at construction. Values are appended in call order with
 * no type markers, so a reader must read the same types in the same order. The generic Write picks
 * the typed overload from the runtime type.
 */
using System;
using System.IO;
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// Writes a command's arguments; on Dispose the bytes written become the command's data.
    /// </summary>
    public class DataWriter : ByteStream
    {
        /// <summary>
        /// The first Dispose sets this to null, which is how later Dispose calls skip the callback.
        /// </summary>
        private BinaryWriter m_writer;
        private Action<byte[]> m_onClose;

        public DataWriter(Action<byte[]> onClose)
            : base(new MemoryStream())
        {
            m_writer = new BinaryWriter(m_stream);
            m_onClose = onClose;
        }

        public void Write(bool value) { m_writer.Write(value); }
        public void Write(int value) { m_writer.Write(value); }
        public void Write(uint value) { m_writer.Write(value); }
        public void Write(long value) { m_writer.Write(value); }
        public void Write(ulong value) { m_writer.Write(value); }
        public void Write(float value) { m_writer.Write(value); }
        /// <summary>
        /// BinaryWriter puts the length before the UTF-8 bytes; a null is written as an empty
        /// string, so it reads back as empty and never as null.
        /// </summary>
        public void Write(string value) { m_writer.Write(value ?? string.Empty); }

        public void Write(Vector2 value)
        {
            m_writer.Write(value.x);
            m_writer.Write(value.y);
        }

        public void Write(ref Vector2 value)
        {
            Write(value);
        }

        public void Write(Vector3 value)
        {
            m_writer.Write(value.x);
            m_writer.Write(value.y);
            m_writer.Write(value.z);
        }

        public void Write<T>(T value)
        {
            // Boxing lets the is-checks test the runtime type. A null string fails "v is string",
            // so the typeof(T) test catches it and it is written as empty.
            object v = value;
            if (v is bool) Write((bool)v);
            else if (v is int) Write((int)v);
            else if (v is uint) Write((uint)v);
            else if (v is long) Write((long)v);
            else if (v is ulong) Write((ulong)v);
            else if (v is float) Write((float)v);
            else if (v is string || typeof(T) == typeof(string)) Write((string)v);
            else if (v is Vector2) Write((Vector2)v);
            else if (v is Vector3) Write((Vector3)v);
            else throw new NotSupportedException("DataWriter can't write " + typeof(T));
        }

        public override void Dispose()
        {
            if (m_writer != null) {
                // Flush comes before ToArray so that no buffered bytes are missing from the
                // callback's array.
                m_writer.Flush();
                if (m_onClose != null)
                    m_onClose(m_stream.ToArray());
                m_writer = null;
                m_onClose = null;
            }
            base.Dispose();
        }
    }
}
