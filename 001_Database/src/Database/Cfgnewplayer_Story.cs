/*
 * Loads one configuration table. FillBinary reads the header and index and records where the
 * string and row blocks start. Get, GetAll or CacheAll then build rows from the shared
 * ConfigManager.baAll at those offsets, so that buffer must hold the parsed bytes. The picture
 * string is read only when the property is first used.
 */
using UnityEngine;

namespace Database
{
	public class Cfgnewplayer_Story
	{
		public const string fileName = "newplayer_Story";

		static Cfgnewplayer_Story[]	arrData;
		static int readedRowCount = 0;

		static int			_rowCount;
		static bool			hasKeyColumn;
		static int[]		arrID;
		static int[]		arrRowDataPosition;
		/// <summary>
		/// -1 until FillBinary has run. ReadRow does nothing while it is -1.
		/// </summary>
		static int			tableDataOffset	= -1;
		static int			stringDataOffset = -1;

		private int m_type;
		public int type{ get{ return m_type; } }
		private int m_ID;
		public int ID{ get{ return m_ID; } }
		private string m_picture;
		private int m_picture_ba_pos;
		public string picture{ get{
				// -2 means picture is already cached and -1 means empty. Other values are offsets
				// from stringDataOffset, read once on first access.
				if (m_picture_ba_pos != -2)
				{
					if (m_picture_ba_pos == -1) { m_picture = "";}
					else
					{
						ByteArray byteArray = ConfigManager.baAll;
						byteArray.position = stringDataOffset + m_picture_ba_pos;
						m_picture = byteArray.Read_string();
					}
					m_picture_ba_pos = -2;
				}
				return m_picture; } }
		private string m_story;
		public string story{ get{ return m_story; } }

		/// <summary>
		/// Matches v against the indexed key, which ReadRow stores in type, not in ID. It returns
		/// null when the key is absent.
		/// </summary>
		public static Cfgnewplayer_Story Get( int v )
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

		public static Cfgnewplayer_Story[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } }
		public static bool CacheAll()
		{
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
			// Jumps over the string block so the index can be read next. The strings are fetched
			// later by offset.
			ba.position += stringDataLength;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgnewplayer_Story[_rowCount];
			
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
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgnewplayer_Story data = new Cfgnewplayer_Story();
			arrData[rowIndex] = data;

			// The key from the index goes into type. ID is a separate int read from the row data.
			data.m_type = id;
			data.m_ID = ba.Read_int();
			// Only the offset is kept here. The picture getter turns it into a string on demand.
			data.m_picture_ba_pos = ba.Read_int();
			data.m_story = ba.Read_localize();
		}
	}
}
