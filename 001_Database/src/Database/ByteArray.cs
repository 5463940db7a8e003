using System;
using System.IO;
using System.Text;

namespace Database
{
	/// <summary>
	/// Reader over a whole binary data file held in memory (config.bt, the string bank, the error
	/// codes). position is the cursor; every Read_ starts there and moves it past what it read.
	/// Layout of the values, all little-endian: an int or a float is 4 bytes; a string is an int
	/// byte count and that many UTF-8 bytes (a localized column is such a string inline in the
	/// row, the file being per language); an array is an int count and that many items; a 2d
	/// array is an int count of rows, each an array; a byte block is an int size and that many
	/// bytes, read into a ByteArray of its own.
	/// </summary>
	public class ByteArray
	{
		private byte[] m_data;
		private int m_position = 0;

		public ByteArray(string path)
		{
			m_data = File.ReadAllBytes(path);
		}

		public ByteArray(byte[] data)
		{
			m_data = data;
		}

		public int position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		public int length
		{
			get { return m_data.Length; }
		}

		public int Read_int()
		{
			int value = BitConverter.ToInt32(m_data, m_position);
			m_position += 4;
			return value;
		}

		public float Read_float()
		{
			float value = BitConverter.ToSingle(m_data, m_position);
			m_position += 4;
			return value;
		}

		public string Read_string()
		{
			int size = Read_int();
			if (size <= 0)
			{
				return string.Empty;
			}
			string value = Encoding.UTF8.GetString(m_data, m_position, size);
			m_position += size;
			return value;
		}

		public string Read_localize()
		{
			return Read_string();
		}

		public int[] Read_int_array()
		{
			int count = Read_int();
			int[] value = new int[count > 0 ? count : 0];
			for (int i = 0; i < value.Length; i++)
			{
				value[i] = Read_int();
			}
			return value;
		}

		public float[] Read_float_array()
		{
			int count = Read_int();
			float[] value = new float[count > 0 ? count : 0];
			for (int i = 0; i < value.Length; i++)
			{
				value[i] = Read_float();
			}
			return value;
		}

		public string[] Read_string_array()
		{
			int count = Read_int();
			string[] value = new string[count > 0 ? count : 0];
			for (int i = 0; i < value.Length; i++)
			{
				value[i] = Read_string();
			}
			return value;
		}

		public int[][] Read_int_array_2d()
		{
			int count = Read_int();
			int[][] value = new int[count > 0 ? count : 0][];
			for (int i = 0; i < value.Length; i++)
			{
				value[i] = Read_int_array();
			}
			return value;
		}

		public float[][] Read_float_array_2d()
		{
			int count = Read_int();
			float[][] value = new float[count > 0 ? count : 0][];
			for (int i = 0; i < value.Length; i++)
			{
				value[i] = Read_float_array();
			}
			return value;
		}

		public ByteArray ReadByteArray()
		{
			int size = Read_int();
			byte[] value = new byte[size > 0 ? size : 0];
			Buffer.BlockCopy(m_data, m_position, value, 0, value.Length);
			m_position += value.Length;
			return new ByteArray(value);
		}
	}
}
