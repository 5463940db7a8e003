/*
 * Stores an entity's properties as DataTable values keyed by int id and reads or writes them as
 * typed values. Reader<T> and Writer<T> each cache one delegate per type. Their static constructor
 * sets a fallback through user data, then touches ReaderInit or WriterInit, whose static
 * constructor fills the delegates for bool, the integer types, float, double, string, DataTable
 * and object. Any other T uses the fallback. Writes create the entry on first use and notify the
 * owner.
 */
using System;
using System.Collections.Generic;
using DataTable = Common.DataTable;
using Value = Common.DataTable.Value;

namespace PelroTo
{
    public class EntityPropertySet : EntityComponent
    {
        /// <summary>
        /// An entry appears on the first write of its id; the getter below hands out this same
        /// dictionary.
        /// </summary>
        protected Dictionary<int, Value> m_props = new Dictionary<int, Value>();

        public Dictionary<int, Value> props
        {
            get { return m_props; }
        }


        protected void SetBasePropsValue<T>(int id, T value)
        {
            Value val = null;
            if (!m_props.TryGetValue(id, out val)) {
                val = new Value();
                m_props.Add(id, val);
            }

            Writer<T>.invoke(val, value);
            // Any exception from OnPropertyChanged, including one from a missing owner, is caught
            // and dropped, so the value stays written.
            try {
            owner.OnPropertyChanged(id, 0);
            } catch (Exception) {

            }
        }

        /// <summary>
        /// A missing or null entry gives default(T), e.g. 0 for int or null for string.
        /// </summary>
        protected T GetBasePropsValue<T>(int id)
        {
            Value val = null;
            if (m_props.TryGetValue(id, out val)) {
                if (val != null) {
                    return Reader<T>.invoke(val);
                }
            }

            return default(T);
        }

        public class Reader<T>
        {
            static internal Func<Value, T> _invoke;
            static internal Func<Value, T> _default;

            static public Func<Value, T> invoke
            {
                get { return _invoke ?? _default; }
            }

            static Reader()
            {
                _invoke = null;
                _default = (val) => (T)(object)val.ToUserData();
                // Touching ReaderInit runs its static constructor once; it assigns _invoke for the
                // listed types, this T included if listed, after _invoke was set to null above.
                ReaderInit.DoInit();
            }
        }

        static internal class ReaderInit
        {
            static ReaderInit()
            {
                Reader<bool>._invoke = (s) => s.ToBoolean();
                Reader<char>._invoke = (s) => (char)s.ToInteger();
                Reader<byte>._invoke = (s) => (byte)s.ToInteger();
                Reader<sbyte>._invoke = (s) => (sbyte)s.ToInteger();
                Reader<short>._invoke = (s) => (short)s.ToInteger();
                Reader<ushort>._invoke = (s) => (ushort)s.ToInteger();
                Reader<int>._invoke = (s) => s.ToInteger();
                // Unsigned and narrow types are stored as int: a uint 3000000000 is written as
                // -1294967296 and cast back to 3000000000 here; ulong does the same through long.
                Reader<uint>._invoke = (s) => (uint)s.ToInteger();
                Reader<long>._invoke = (s) => s.ToInt64();
                Reader<ulong>._invoke = (s) => (ulong)s.ToInt64();
                Reader<string>._invoke = (s) => s.ToString();
                Reader<float>._invoke = (s) => (float)s.ToNumber();
                Reader<double>._invoke = (s) => s.ToNumber();
                Reader<DataTable>._invoke = (s) => s.ToTable();
                Reader<object>._invoke = (s) => s.ToUserData();
            }

            static public void DoInit()
            {
            }
        }

        public class Writer<T>
        {
            static internal Action<Value, T> _invoke;
            static internal Action<Value, T> _default;

            static public Action<Value, T> invoke
            {
                get { return _invoke ?? _default; }
            }

            static Writer()
            {
                _invoke = null;
                _default = (val, value) => val.SetUserData(value);
                WriterInit.DoInit();
            }
        }

        static internal class WriterInit
        {
            static WriterInit()
            {
                Writer<bool>._invoke = (s, v) => s.Set(v);
                Writer<char>._invoke = (s, v) => s.Set((int)v);
                Writer<byte>._invoke = (s, v) => s.Set((int)v);
                Writer<sbyte>._invoke = (s, v) => s.Set((int)v);
                Writer<short>._invoke = (s, v) => s.Set((int)v);
                Writer<ushort>._invoke = (s, v) => s.Set((int)v);
                Writer<int>._invoke = (s, v) => s.Set((int)v);
                Writer<uint>._invoke = (s, v) => s.Set((int)v);
                Writer<long>._invoke = (s, v) => s.Set((long)v);
                Writer<ulong>._invoke = (s, v) => s.Set((long)v);
                Writer<string>._invoke = (s, v) => s.Set(v);
                // float is stored as double and read back through a float cast.
                Writer<float>._invoke = (s, v) => s.Set((double)v);
                Writer<double>._invoke = (s, v) => s.Set((double)v);
                Writer<DataTable>._invoke = (s, v) => s.Set(v);
                Writer<object>._invoke = (s, v) => s.SetUserData(v);
            }

            static public void DoInit()
            {
            }
        }

        public EntityPropertySet()
        {
            
        }

        public virtual string Dump()
        {
            return _Dump();
        }

        /// <summary>One line a property: its id and value.</summary>
        private string _Dump()
        {
            // Lines follow dictionary order; the trailing newline is trimmed, and an empty set
            // gives an empty string.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (KeyValuePair<int, Value> p in m_props)
                sb.Append(p.Key).Append(" = ").Append(p.Value).Append('\n');
            return sb.ToString().TrimEnd('\n');
        }
    }
}
