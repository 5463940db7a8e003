/*
 * Serves a table of VIP card effects keyed by vip_card_id. Each row gives effect and function ids,
 * a localized description, three integer parameters and a display flag. FillBinary records every
 * row's key and offset plus the section starts. Get and CacheAll decode rows through ReadRow into
 * the shared arrData cache.
 */
using UnityEngine;

namespace Database

{
	public class Cfgvip_card_effect
	{
		public const string fileName = "vip_card_effect";
	
	//vip_card_id	effect_id	function_id	des	Param1	Param2	Param3	is_num_show	
		public int vip_card_id { get { return m_vip_card_id; } }
		public int effect_id { get { return m_effect_id; } }
		public int function_id { get { return m_function_id; } }
		public string des { get { return m_des; } }
		public int Param1 { get { return m_Param1; } }
		public int Param2 { get { return m_Param2; } }
		public int Param3 { get { return m_Param3; } }
		public int is_num_show { get { return m_is_num_show; } }
		private int m_vip_card_id;
		private int m_effect_id;
		private int m_function_id;
		private string m_des;
		private int m_Param1;
		private int m_Param2;
		private int m_Param3;
		private int m_is_num_show;
	
		#region Get
		public static Cfgvip_card_effect Get(int v)
		{
			// Lookup is by vip_card_id, the key column. If several rows share one card id, Get
			// returns only the first of them, and the others are reachable through GetAll.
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
		
		public static Cfgvip_card_effect[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount { get { return _rowCount; } }
		#endregion
		
		#region Cache
		static Cfgvip_card_effect[] arrData;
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
			// Drops the decoded rows and resets the counter; keys, offsets and _rowCount are left
			// as they were.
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
			// Both header values are consumed so the read position stays aligned with the index
			// that follows.
			int keyColumnType = ba.Read_int();	// 无论如何都会有一列类型为int的id作为key
			
			//read ID and data rowDataPosition
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgvip_card_effect[_rowCount];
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
			// The position is set from the row's own offset each time, so rows can be decoded in
			// any order.
			ba.position = tableDataOffset + dataPosition;
			{
				Cfgvip_card_effect data = new Cfgvip_card_effect();
				arrData[rowIndex] = data;
				// vip_card_id comes from the index, not from the row bytes, so reading starts with
				// effect_id.
				data.m_vip_card_id = id;
				data.m_effect_id = ba.Read_int();
				data.m_function_id = ba.Read_int();
				data.m_des = ba.Read_localize();
				data.m_Param1 = ba.Read_int();
				data.m_Param2 = ba.Read_int();
				data.m_Param3 = ba.Read_int();
				data.m_is_num_show = ba.Read_int();
			}
		}
		#endregion
	}
}
