using System;
using System.Collections.Generic;

namespace Common
{
	/// <summary>
	/// A table of values keyed by int, each value typed (like a script table): numbers, text,
	/// nested tables, or any object ("From": user data). Keys 1..n with no gap make its array
	/// part.
	/// </summary>
	public class DataTable
	{
		public enum DataType
		{
			/// <summary>Any type (in Contains), or a value not set yet.</summary>
			None,
			Boolean,
			Int,
			Long,
			Double,
			String,
			Table,
			/// <summary>An object kept as it is.</summary>
			From,
		}

		public class Value
		{
			private DataType m_type = DataType.None;
			private long m_integer;
			private double m_number;
			private object m_object;

			public DataType type
			{
				get { return m_type; }
			}

			public void Set(bool value) { m_type = DataType.Boolean; m_integer = value ? 1 : 0; m_object = null; }
			public void Set(int value) { m_type = DataType.Int; m_integer = value; m_object = null; }
			public void Set(long value) { m_type = DataType.Long; m_integer = value; m_object = null; }
			public void Set(double value) { m_type = DataType.Double; m_number = value; m_object = null; }
			public void Set(string value) { m_type = DataType.String; m_object = value; }
			public void Set(DataTable value) { m_type = DataType.Table; m_object = value; }

			public void SetUserData(object value)
			{
				m_type = DataType.From;
				m_object = value;
			}

			public bool ToBoolean()
			{
				return ToInt64() != 0;
			}

			public int ToInteger()
			{
				return (int)ToInt64();
			}

			public long ToInt64()
			{
				switch (m_type)
				{
					case DataType.Boolean:
					case DataType.Int:
					case DataType.Long:
						return m_integer;
					case DataType.Double:
						return (long)m_number;
					case DataType.String:
						long parsed;
						return long.TryParse((string)m_object, out parsed) ? parsed : 0;
				}
				return 0;
			}

			public double ToNumber()
			{
				switch (m_type)
				{
					case DataType.Double:
						return m_number;
					case DataType.String:
						double parsed;
						return double.TryParse((string)m_object, out parsed) ? parsed : 0;
				}
				return ToInt64();
			}

			public override string ToString()
			{
				switch (m_type)
				{
					case DataType.None:
						return null;
					case DataType.Double:
						return m_number.ToString();
					case DataType.Boolean:
						return ToBoolean().ToString();
					case DataType.Int:
					case DataType.Long:
						return m_integer.ToString();
				}
				return m_object != null ? m_object.ToString() : null;
			}

			public DataTable ToTable()
			{
				return m_object as DataTable;
			}

			/// <summary>
			/// The value as an object: the object set, or the boxed number or text.
			/// </summary>
			public object ToUserData()
			{
				switch (m_type)
				{
					case DataType.Boolean: return ToBoolean();
					case DataType.Int: return ToInteger();
					case DataType.Long: return m_integer;
					case DataType.Double: return m_number;
				}
				return m_object;
			}

			/// <summary>
			/// Stores any value under the type that fits it.
			/// </summary>
			public void SetAny(object value)
			{
				if (value is bool) Set((bool)value);
				else if (value is int || value is short || value is ushort || value is byte || value is sbyte || value is char) Set(Convert.ToInt32(value));
				else if (value is uint) Set((long)(uint)value);
				else if (value is long) Set((long)value);
				else if (value is ulong) Set(unchecked((long)(ulong)value));
				else if (value is float || value is double) Set(Convert.ToDouble(value));
				else if (value is string) Set((string)value);
				else if (value is DataTable) Set((DataTable)value);
				else SetUserData(value);
			}

			/// <summary>
			/// Reads the value as T; false when it cannot be one.
			/// </summary>
			public bool TryTo<T>(out T result)
			{
				object boxed = ToUserData();
				if (boxed is T)
				{
					result = (T)boxed;
					return true;
				}
				if (boxed is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
				{
					try
					{
						result = (T)Convert.ChangeType(boxed, typeof(T));
						return true;
					}
					catch (Exception)
					{
					}
				}
				result = default(T);
				return false;
			}
		}

		private Dictionary<int, Value> m_values = new Dictionary<int, Value>();

		/// <summary>
		/// True when key holds a value of type (any type for None).
		/// </summary>
		public bool Contains(int key, DataType type = DataType.None)
		{
			Value value;
			if (!m_values.TryGetValue(key, out value))
			{
				return false;
			}
			return type == DataType.None || value.type == type;
		}

		/// <summary>
		/// The value at key as T, or T's default when there is none.
		/// </summary>
		public T Get<T>(int key)
		{
			T result = default(T);
			TryGet<T>(key, ref result);
			return result;
		}

		public bool TryGet<T>(int key, ref T result)
		{
			Value value;
			if (!m_values.TryGetValue(key, out value))
			{
				return false;
			}
			T converted;
			if (!value.TryTo<T>(out converted))
			{
				return false;
			}
			result = converted;
			return true;
		}

		/// <summary>
		/// Stores value at key, replacing what was there.
		/// </summary>
		public void Set<T>(int key, T value)
		{
			Value slot;
			if (!m_values.TryGetValue(key, out slot))
			{
				slot = new Value();
				m_values.Add(key, slot);
			}
			slot.SetAny(value);
		}

		/// <summary>
		/// Stores value at key unless the key is taken; false then.
		/// </summary>
		public bool Add<T>(int key, T value)
		{
			if (m_values.ContainsKey(key))
			{
				return false;
			}
			Set<T>(key, value);
			return true;
		}

		public bool Remove(int key)
		{
			return m_values.Remove(key);
		}

		public void Clear()
		{
			m_values.Clear();
		}

		/// <summary>
		/// Length of the array part: the n for which keys 1..n are all set.
		/// </summary>
		public int GetArrayCount()
		{
			int count = 0;
			while (m_values.ContainsKey(count + 1))
			{
				count++;
			}
			return count;
		}
	}
}
