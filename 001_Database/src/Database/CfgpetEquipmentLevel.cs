/*
 * Decodes the pet equipment level table, keyed by level, on demand from a binary config buffer.
 * FillBinary must run first to read each row's key and offset. Get, GetAll, CacheAll and maxLevel
 * then decode rows through ReadRow, which seeks ConfigManager.baAll, and keep them in arrData
 * until Clear.
 */
using UnityEngine;

namespace Database
{
	public class CfgpetEquipmentLevel
	{
		public const string fileName = "petEquipmentLevel";
		private static CfgpetEquipmentLevel[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		private int m_Level;
		public int Level { get { return m_Level;}}
		private int[][] m_coin;
		public int[][] coin { get { return m_coin;}}
		private int[][] m_PropertyIndex;
		public int[][] PropertyIndex { get { return m_PropertyIndex;}}
		private int[][] m_item;
		public int[][] item { get { return m_item;}}

		/// <summary>
		/// Scans arrID in order, so if a key appears twice the first row wins. A missing key
		/// returns null, and so does any call before FillBinary, while _rowCount is still 0.
		/// </summary>
		public static CfgpetEquipmentLevel Get(int v)
		{
			for(int i=0; i<_rowCount; ++i)
			{
				if(arrID[i] == v)
				{
					if(arrData[i] == null)
					{
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}
		
		public static CfgpetEquipmentLevel[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount
		{
			get
			{
				return _rowCount;
			}
		}
		
		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			for(int i=0; i<_rowCount; ++i)
			{
				if(arrData[i] == null)
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
			}
			return true;
		}
		
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// Reads the row count, then skips a block whose start is kept in stringDataOffset. It then
		/// reads a key-column flag (1 means true), one ignored int, and a key plus data offset for
		/// each row. Last it skips the row data itself, which leaves the cursor at whatever follows
		/// this table.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			int arrDataLength = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += arrDataLength;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgpetEquipmentLevel[_rowCount];
			for(int i=0; i<_rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if(tableDataOffset == -1)
			{
				return;
			}
			++readedRowCount;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			CfgpetEquipmentLevel element = new CfgpetEquipmentLevel();
			arrData[rowIndex] = element;
			element.m_Level = id;
			element.m_coin = ba.Read_int_array_2d();
			element.m_PropertyIndex = ba.Read_int_array_2d();
			element.m_item = ba.Read_int_array_2d();
		}
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private static int _maxLevel;
		
		public static int maxLevel
		{
			get
			{
				if(!CacheAll())
				{
					return 0;
				}
				// Zero means not yet computed, and the scan keeps the largest Level: levels 1, 5,
				// 3 give 5. If every Level is zero or less, the result stays 0 and the scan
				// repeats on each call.
				if(_maxLevel == 0)
				{
					for(int i=0; i<_rowCount; ++i)
					{
						if(_maxLevel < arrData[i].m_Level)
						{
							_maxLevel = arrData[i].m_Level;
						}
					}
				}
				return _maxLevel;
			}
		}
	}
}
