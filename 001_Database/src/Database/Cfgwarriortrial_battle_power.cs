/*
 * Serves a small table keyed by id, where each row holds one float, playerLessCommand, and a
 * jagged int array of effect data. FillBinary records row keys, offsets and section starts. Get
 * decodes one row on demand and GetAll decodes the rest through CacheAll, all cached in the static
 * arrData.
 */
using UnityEngine;

namespace Database

{
	public class Cfgwarriortrial_battle_power
	{
		public const string fileName = "warriortrial_battle_power";
	
	//id	playerLessCommand	warriortrial_battle_power_effect	
		public int id { get { return m_id; } }
		public float playerLessCommand { get { return m_playerLessCommand; } }
		public int[][] warriortrial_battle_power_effect { get { return m_warriortrial_battle_power_effect; } }
		private int m_id;
		private float m_playerLessCommand;
		private int[][] m_warriortrial_battle_power_effect;
	
		#region Get
		public static Cfgwarriortrial_battle_power Get(int v)
		{
			// Returns null both for an unknown id and when the table bytes have not been indexed,
			// since ReadRow then builds nothing.
			for (int i = 0; i < _rowCount; ++i)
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
		
		public static Cfgwarriortrial_battle_power[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount { get { return _rowCount; } }
		#endregion
		
		#region Cache
		static Cfgwarriortrial_battle_power[] arrData;
		static int readedRowCount = 0;
		
		// 表二进制数据的位置
		static int tableDataOffset = -1;
		// 字串表二进制数据的位置
		static int stringDataOffset = -1;
		
		static int _rowCount;
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; ++i)
			{
				if (arrData[i] == null)
				{
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
			}
			return true;
		}
		
		internal static void Clear()
		{
			// Clears only the decoded rows and the counter; keys and offsets remain.
			arrData = null;
			readedRowCount = 0;
		}
		
		static bool hasKeyColumn = false;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// called by binary reader.
		internal static void FillBinary(ByteArray ba)
		{
			// _rowCount sizes the three parallel arrays below, and index i in arrID,
			// arrRowDataPosition and arrData refers to the same row.
			_rowCount = ba.Read_int();
			int stringDataSize = ba.Read_int();
 
			// 字符串表。
			// Tip: 二进制读取器需要用到字符串表。
			stringDataOffset = ba.position;
			ba.position += stringDataSize;
 
			hasKeyColumn = ba.Read_int() == 1;
			int keyColumnType = ba.Read_int();	// 无论如何都会有一列类型为int的id作为key
			
			//read ID and data rowDataPosition
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgwarriortrial_battle_power[_rowCount];
			// With a row count of 2, the index reads as id0, offset0, id1, offset1, alternating
			// pairs before the table size.
			for (int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int tableDataSize = ba.Read_int();

			// 数据表
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
			
			++readedRowCount;
			
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			{
				Cfgwarriortrial_battle_power data = new Cfgwarriortrial_battle_power();
				arrData[rowIndex] = data;
				data.m_id = id;
				// The float is read before the 2D array, matching the exported order; swapping
				// them would misread both.
				data.m_playerLessCommand = ba.Read_float();
				data.m_warriortrial_battle_power_effect = ba.Read_int_array_2d();
			}
		}
		#endregion
	}
}
