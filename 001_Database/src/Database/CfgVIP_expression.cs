/*
 * Serves a table keyed by VIP level whose only other column is an expression string that is read
 * lazily. FillBinary records keys, row offsets and section starts. ReadRow builds a row when Get
 * or CacheAll finds it missing, storing just the string offset. The expression getter then
 * resolves that offset once and caches the text.
 */
using UnityEngine;

namespace Database

{
	public class CfgVIP_expression
	{
		public const string fileName = "VIP_expression";
	
	//VIP_LEVEL	expression	
	//VIP等级	表情
	#region 属性
		public int VIP_LEVEL { get { return m_VIP_LEVEL; } }
		/// <summary>
		/// -1 gives an empty string, and -2 marks the value as already loaded; any other value is
		/// added to stringDataOffset to find the bytes. Each first access moves
		/// ConfigManager.baAll.position.
		/// </summary>
		public string expression { get {
				if (m_expression_ba_pos != -2)
				{
					if (m_expression_ba_pos == -1)
					{
						m_expression = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_expression_ba_pos;
						m_expression = ba.Read_string();
					}
					m_expression_ba_pos = -2;
				}
				return m_expression;
			} }
		private int m_VIP_LEVEL;
		private string m_expression;
		private int m_expression_ba_pos;
	#endregion
	
		#region Get
		public static CfgVIP_expression Get(int v)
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
		
		public static CfgVIP_expression[] GetAll()
		{
			// Returns the cached array itself, not a copy, so writing into it changes what Get
			// returns.
			CacheAll();
			return arrData;
		}
		
		public static int rowCount { get { return _rowCount; } }
		#endregion
		
		#region Cache
		static CfgVIP_expression[] arrData;
		static int readedRowCount = 0;
		
		// 表二进制数据的位置
		static int tableDataOffset = -1;
		// 字串表二进制数据的位置
		static int stringDataOffset = -1;
		
		static int _rowCount;
		public static bool CacheAll()
		{
			// Rows are decoded only when their slot is null, so each row counts once toward
			// readedRowCount.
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
			arrData = new CfgVIP_expression[_rowCount];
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
				CfgVIP_expression data = new CfgVIP_expression();
				arrData[rowIndex] = data;
				// The key column is not in the row bytes: the level comes from arrID, so only the
				// string offset is read from the row.
				data.m_VIP_LEVEL = id;
				data.m_expression_ba_pos = ba.Read_int();
			}
		}
		#endregion
	}
}
