/*
 * Mirrors the reader cache for output: Writer<T>.invoke holds a delegate that writes a T to a
 * FastestBinaryWriter through MessageSerializer. Touching any Writer<T> runs its static
 * constructor. Its call to the empty WriterInit.DoInit forces WriterInit's static constructor to
 * register every supported type in one pass.
 */
namespace Common.BitMsger
{
    using System;
    using Network.Messages;
    using UnityEngine;

    internal static class WriterInit
    {
        static WriterInit()
        {
            Writer<bool>._invoke = (s, v) => { MessageSerializer.Write_Boolean(s, v); };
            // A char is sent as a short, so Reader<char> must read Int16 and cast back; both sides
            // must change together.
            Writer<char>._invoke = (s, v) => { MessageSerializer.Write_Int16(s, (short)v); };
            Writer<byte>._invoke = (s, v) => { MessageSerializer.Write_Byte(s, v); };
            Writer<sbyte>._invoke = (s, v) => { MessageSerializer.Write_SByte(s, v); };
            Writer<short>._invoke = (s, v) => { MessageSerializer.Write_Int16(s, v); };
            Writer<ushort>._invoke = (s, v) => { MessageSerializer.Write_UInt16(s, v); };
            Writer<int>._invoke = (s, v) => { MessageSerializer.Write_Int32(s, v); };
            Writer<uint>._invoke = (s, v) => { MessageSerializer.Write_UInt32(s, v); };
            Writer<long>._invoke = (s, v) => { MessageSerializer.Write_Int64(s, v); };
            Writer<ulong>._invoke = (s, v) => { MessageSerializer.Write_UInt64(s, v); };
            Writer<string>._invoke = (s, v) => { MessageSerializer.Write_String(s, v); };
            Writer<float>._invoke = (s, v) => { MessageSerializer.Write_Single(s, v); };
            Writer<double>._invoke = (s, v) => { MessageSerializer.Write_Double(s, v); };
            Externsion();
        }
        static void Externsion()
        {
            // Adding a type here needs a matching read entry in ReaderInit, or messages written
            // with it cannot be read back.
            Writer<Quaternion>._invoke = (s, v) => { MessageSerializer.Write_Quaternion(s, v); };
            Writer<Vector4>._invoke = (s, v) => { MessageSerializer.Write_Vector4(s, v); };
            Writer<Vector3>._invoke = (s, v) => { MessageSerializer.Write_Vector3(s, v); };
            Writer<Vector2>._invoke = (s, v) => { MessageSerializer.Write_Vector2(s, v); };
        }

        public static void DoInit()
        { }
    }

    public class Writer<T>
    {
        /// <summary>
        /// Each closed generic type has its own copy; it stays null for types WriterInit does not
        /// register, so BitMsg.Write&lt;T&gt; throws on them.
        /// </summary>
        internal static System.Action<FastestBinaryWriter, T> _invoke;
        public static System.Action<FastestBinaryWriter, T> invoke {get { return _invoke; } }

        static Writer()
        {
            WriterInit.DoInit();
        }
    }
}
