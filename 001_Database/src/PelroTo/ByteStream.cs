using System;
using System.IO;

namespace PelroTo
{
    /// <summary>
    /// 指令参数的字节流：the base of DataReader and DataWriter, which read and write a command's
    /// arguments in the order they were written.
    /// </summary>
    public class ByteStream : IDisposable
    {
        protected MemoryStream m_stream;

        public ByteStream(MemoryStream stream)
        {
            m_stream = stream;
        }

        public virtual void Dispose()
        {
            if (m_stream != null) {
                m_stream.Dispose();
                m_stream = null;
            }
        }
    }
}
