/*
 * Loads one configuration table. FillBinary reads the header and the index of row ids and offsets,
 * and each row object is built only when Get, GetAll or CacheAll first needs it. The offsets taken
 * from the buffer given to FillBinary are later used on the shared ConfigManager.baAll, so both
 * must hold the same bytes. Every row read, and every first read of param or day_time, moves that
 * buffer's position.
 */
using UnityEngine;

namespace Database
{
	public class CfgNotification
	{
		public const string fileName = "Notification";

		static CfgNotification[]	arrData;
		static int readedRowCount = 0;

		static int			_rowCount;
		static bool			hasKeyColumn;
		static int[]		arrID;
		static int[]		arrRowDataPosition;
		/// <summary>
		/// Start of the row block, or -1 until FillBinary has run. ReadRow does nothing while it is
		/// -1.
		/// </summary>
		static int			tableDataOffset	= -1;
		static int			stringDataOffset = -1;

		private int m_id;
		public int id{ get{ return m_id; } }
		private int m_type;
		public int type{ get{ return m_type; } }
		private string m_param;
		private int m_param_ba_pos;
		public string param{ get{
				// -2 means the string is already cached and -1 means empty. Any other value is an
				// offset from stringDataOffset, read on first access and then replaced by -2.
				if (m_param_ba_pos != -2)
				{
					if (m_param_ba_pos == -1) { m_param = "";}
					else
					{
						ByteArray byteArray = ConfigManager.baAll;
						byteArray.position = stringDataOffset + m_param_ba_pos;
						m_param = byteArray.Read_string();
					}
					m_param_ba_pos = -2;
				}
				return m_param; } }
		private string m_day_time;
		private int m_day_time_ba_pos;
		public string day_time{ get{
				if (m_day_time_ba_pos != -2)
				{
					if (m_day_time_ba_pos == -1) { m_day_time = "";}
					else
					{
						ByteArray byteArray = ConfigManager.baAll;
						byteArray.position = stringDataOffset + m_day_time_ba_pos;
						m_day_time = byteArray.Read_string();
					}
					m_day_time_ba_pos = -2;
				}
				return m_day_time; } }
		private string m_title;
		public string title{ get{ return m_title; } }
		private string m_desc;
		public string desc{ get{ return m_desc; } }

		/// <summary>
		/// Linear search. With arrID {10, 20} and v 20, it stops at i = 1, builds that row if it is
		/// not cached, and returns it. An unknown id gives null, and when ids repeat the first
		/// match wins.
		/// </summary>
		public static CfgNotification Get( int v )
		{
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrID[i] == v)
				{
					if (arrData[i] == null)
					{
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}

		public static CfgNotification[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } }
		public static bool CacheAll()
		{
			// Skips the scan once every row has been built. With zero rows it returns at once.
			if (readedRowCount >= _rowCount) { return true; }
			for (int j = 0; j < _rowCount; j++)
			{
				if (arrData[j] == null)
				{
					ReadRow(arrID[j], j, arrRowDataPosition[j]);
				}
			}
			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();

			int stringDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			// Jumps over the string block, whose contents are read later by offset, so the header
			// parse continues right after it.
			ba.position += stringDataLength;
			hasKeyColumn = ba.Read_int() == 1;
			// Read and dropped so the reader lines up with the id and offset pairs.
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgNotification[_rowCount];
			
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}

			int len = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += len;
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1) { return; }
			// CacheAll compares this count with the row count to know when every row is built.
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			CfgNotification data = new CfgNotification();
			arrData[rowIndex] = data;

			data.m_id = id;
			// Columns must be read in stored order, because each read moves on to the next field.
			data.m_type = ba.Read_int();
			data.m_param_ba_pos = ba.Read_int();
			data.m_day_time_ba_pos = ba.Read_int();
			data.m_title = ba.Read_localize();
			data.m_desc = ba.Read_localize();
		}

		public enum TType
		{
			None = 0,
			Year = 1,
			Month = 2,
			Day = 3,
			Hour = 4,
			Weekday = 6,
			/// <summary>
			/// Takes the value after Weekday, so End is 7.
			/// </summary>
			End,
		}
	}
}
