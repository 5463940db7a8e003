/*
 * Holds a routed message (id, fromId, toId) whose payload lives in one 64-byte array, read and
 * written through a writer and a reader that keep separate positions. Write<T> and Read<T>
 * dispatch through the per-type delegate caches Writer<T> and Reader<T>. PreCall rewinds the
 * reader so a receiver reads from the start. Dispose rewinds both streams and hands the array to
 * BlockPool.MemSet with 0 so the object can be reused. Clone copies the bytes and both positions.
 */
using System;
using System.IO;

namespace Common.BitMsger
{
    public class BitMsg : BaseMessage
    {
        private const int BUFFER_SIZE = 64;
        private byte[] binary = new byte[BUFFER_SIZE];

        public int id;
        public ulong fromId;
        public ulong toId;

        private FastestBinaryWriter _writer;
        public FastestBinaryWriter writer
        {
            get {return _writer; }
        }

        private FastestBinaryReader _reader;
        public FastestBinaryReader reader
        {
            get {return _reader; }
        }

        /// <summary>
        /// 读取对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Read<T>()
        {
            // T must be a type registered in ReaderInit; otherwise invoke is null and calling it
            // throws NullReferenceException.
            return Reader<T>.invoke(_reader);
        }

        /// <summary>
        /// 写入对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>       
        public BitMsg Write<T>(T value)
        {
            Writer<T>.invoke(_writer, value);
            // Returning this allows chaining: msg.Write(1).Write(2.5f) writes an int and then a
            // float.
            return this;
        }

        /// <summary>
        /// 重置写入流
        /// </summary>
        /// <returns></returns>
        public FastestBinaryWriter ResetWriter()
        {
            _writer.BaseStream.Position = 0;
            return _writer;
        }

        /// <summary>
        /// 重置读取流
        /// </summary>
        /// <returns></returns>
        public FastestBinaryReader ResetReader()
        {
            _reader.BaseStream.Position = 0;
            return _reader;
        }

        public BitMsg()
        {
            _writer = new FastestBinaryWriter(binary);
            _reader = new FastestBinaryReader(binary);
        }

        public override void Dispose()
        {
            _writer.Seek(0, SeekOrigin.Begin);
            _reader.BaseStream.Seek(0, SeekOrigin.Begin);
            BlockPool.MemSet(binary, 0);
        }

        public override object Clone()
        {
            BitMsg c = new BitMsg() { id = this.id, fromId = fromId, toId = toId };
            System.Array.Copy(this.binary, c.binary, this.binary.Length);
            // Seeking by 0 from Current reports the position without moving it, so the clone
            // resumes reading and writing at the same offsets.
            int a = (int)_writer.Seek(0, SeekOrigin.Current);
            int b = (int)_reader.BaseStream.Seek(0,SeekOrigin.Current);
            c._writer.Seek(a, SeekOrigin.Begin);
            c._reader.BaseStream.Seek(b, SeekOrigin.Begin);
            return c;
        }

        public override void PreCall()
        {
            //预读取环节
            _reader.BaseStream.Position = 0;
        }
    }
}
