/*
 * Loads a two-column config table, an id and a localized description, from a binary buffer and
 * hands out one object per row. FillBinary must run first: it records only each row's key and
 * offset and where the string and table sections start. Rows are decoded on demand by ReadRow
 * whenever Get or CacheAll finds an empty slot in the static arrData cache. Every decode moves the
 * shared ConfigManager.baAll position.
 */
using UnityEngine;

namespace Database

{
	public class CfgUserFeedbackType
	{
		public const string fileName = "UserFeedbackType";
	
	//ID	type
	//反馈分类ID	反馈分类名称
	#region 属性
		public int ID { get { return m_ID; } }
		public string Desc { get { return m_Desc; } }
		private int m_ID;
		private string m_Desc;
	#endregion
	
		#region Get
		/// <summary>
		/// Linear scan over the keys: with arrID {3, 7, 8}, Get(7) stops at index 1, decodes that
		/// row if it is still null and returns it; an unknown key returns null.
		/// </summary>
		public static CfgUserFeedbackType Get(int v)
		{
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
		
		public static CfgUserFeedbackType[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount { get { return _rowCount; } }
		#endregion
		
		#region Cache
		static CfgUserFeedbackType[] arrData;
		static int readedRowCount = 0;
		
		// 表二进制数据的位置
		static int tableDataOffset = -1;
		// 字串表二进制数据的位置
		static int stringDataOffset = -1;
		
		static int _rowCount;
		/// <summary>
		/// readedRowCount counts decoded rows, so once it reaches _rowCount the scan is skipped;
		/// the method returns true on every path.
		/// </summary>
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
			arrData = null;
			readedRowCount = 0;
		}
		
		static bool hasKeyColumn = false;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		// called by binary reader.
		internal static void FillBinary(ByteArray ba)
		{
			// Layout read here, in order: row count, string-section size, string bytes, key flag,
			// key type, one (id, offset) pair per row, table size, table bytes. The read position
			// ends just past the table.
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
			arrData = new CfgUserFeedbackType[_rowCount];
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
			// The offsets are relative to tableDataOffset but applied to ConfigManager.baAll, so
			// that buffer must hold the same bytes FillBinary measured.
			ba.position = tableDataOffset + dataPosition;
			{
				CfgUserFeedbackType data = new CfgUserFeedbackType();
				arrData[rowIndex] = data;
				data.m_ID = id;
				data.m_Desc = ba.Read_localize();
			}
		}
		#endregion
	}
}
