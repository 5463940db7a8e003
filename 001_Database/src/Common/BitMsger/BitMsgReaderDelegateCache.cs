/*
 * Maps each supported type to a delegate that reads it from a FastestBinaryReader through
 * MessageSerializer. The first use of any Reader<T> runs its static constructor, which calls the
 * empty ReaderInit.DoInit only to force ReaderInit's static constructor to run. That constructor
 * fills _invoke for every listed primitive, string and Unity vector or quaternion type at once.
 */
namespace Common.BitMsger
{
    using System;
    using Network.Messages;
    using UnityEngine;
        
    internal static class ReaderInit
    {
        static ReaderInit()
        {
            Reader<bool>._invoke = s => { return MessageSerializer.Read_Boolean(s); };
            // A char is read as a 16-bit integer and cast back, matching how Writer<char> writes
            // it.
            Reader<char>._invoke = s => { return (char)MessageSerializer.Read_Int16(s); };
            Reader<byte>._invoke = s => { return MessageSerializer.Read_Byte(s); };
            Reader<sbyte>._invoke = s => { return MessageSerializer.Read_SByte(s); };
            Reader<short>._invoke = s => { return MessageSerializer.Read_Int16(s); };
            Reader<ushort>._invoke = s => { return MessageSerializer.Read_UInt16(s); };
            Reader<int>._invoke = s => { return MessageSerializer.Read_Int32(s); };
            Reader<uint>._invoke = s => { return MessageSerializer.Read_UInt32(s); };
            Reader<long>._invoke = s => { return MessageSerializer.Read_Int64(s); };
            Reader<ulong>._invoke = s => { return MessageSerializer.Read_UInt64(s); };
            Reader<string>._invoke = s => { return MessageSerializer.Read_String(s); };
            Reader<float>._invoke = s => { return MessageSerializer.Read_Single(s); };
            Reader<double>._invoke = s => { return MessageSerializer.Read_Double(s); };
            Externsion();
        }
        static void Externsion()
        {
            Reader<Quaternion>._invoke = s => { return MessageSerializer.Read_Quaternion(s); };
            Reader<Vector4>._invoke = s => { return MessageSerializer.Read_Vector4(s); };
            Reader<Vector3>._invoke = s => { return MessageSerializer.Read_Vector3(s); };
            Reader<Vector2>._invoke = s => { return MessageSerializer.Read_Vector2(s); };
        }        
        
        /// <summary>
        /// Empty; calling it is what triggers the static constructor above the first time
        /// ReaderInit is touched.
        /// </summary>
        public static void DoInit()
        { }
    }

    /// <summary>
    /// generic类型的静态变量在不同的类型下面是隔开的
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Reader<T>
    {
        /// <summary>
        /// Each closed type, such as Reader&lt;int&gt; or Reader&lt;string&gt;, has its own copy of
        /// this field; a type not listed in ReaderInit keeps null here.
        /// </summary>
        internal static System.Func<FastestBinaryReader, T> _invoke;
        public static System.Func<FastestBinaryReader, T> invoke{get { return _invoke; }}

        static Reader()
        {
            ReaderInit.DoInit();
        }
    }
}
