/*
 * Loads one configuration table. FillBinary keeps the id index and copies the row block, and rows
 * are built lazily when Get, GetAll or CacheAll asks for them. A row is two ints followed by two
 * localized strings, read in that order after the id from the index. The row copy is released
 * after the last row is built.
 */
using UnityEngine;

namespace Database
{
	public class CfgneedForSpeedItem
	{
		public const string fileName = "needForSpeedItem";

		static CfgneedForSpeedItem[]	arrData;
		static int readedRowCount = 0;

		static int			_rowCount;
		static bool			hasKeyColumn;
		static int[]		arrID;
		static int[]		arrRowDataPosition;
		/// <summary>
		/// Holds the row bytes only until every row has been built. After that it is null and
		/// ReadRow returns early.
		/// </summary>
		static ByteArray	baTableData;
		static ByteArray	baStringData;

		private int m_id;
		public int id{ get{ return m_id; } }
		private int m_logic_group_id;
		public int logic_group_id{ get{ return m_logic_group_id; } }
		private int m_icon;
		public int icon{ get{ return m_icon; } }
		private string m_text;
		public string text{ get{ return m_text; } }
		private string m_name;
		public string name{ get{ return m_name; } }

		/// <summary>
		/// Linear scan. Returns null for an unknown id, and the first match when ids repeat.
		/// </summary>
		public static CfgneedForSpeedItem Get( int v )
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

		public static CfgneedForSpeedItem[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } }
		public static bool CacheAll()
		{
			// True with no work once the built-row count reaches the row count, including a table
			// with zero rows.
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
			baStringData = ba.ReadByteArray();
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgneedForSpeedItem[_rowCount];
			
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			baTableData = ba.ReadByteArray();
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (baTableData == null) { return; }
			readedRowCount++;
			// The offset comes from the index, so any row can be built first.
			baTableData.position = dataPosition;
			CfgneedForSpeedItem data = new CfgneedForSpeedItem();

			arrData[rowIndex] = data;

			data.m_id = id;
			data.m_logic_group_id = baTableData.Read_int();
			data.m_icon = baTableData.Read_int();
			// Text columns come after the two int columns. Reading them out of order would
			// misalign every later field.
			data.m_text = baTableData.Read_localize();
			data.m_name = baTableData.Read_localize();

			// Drops the row bytes once the last row exists; built rows keep their own values.
			if(readedRowCount >= _rowCount)
			{
				baTableData = null;
			}
		}
	}
}
