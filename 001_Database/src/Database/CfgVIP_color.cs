/*
 * Serves the VIP colour table, where each row holds a level, a localized name and a colour code
 * string that is read lazily. FillBinary indexes keys and row offsets, and Get, GetAll and
 * CacheAll decode rows on first use through ReadRow. colour_code reads from the string section
 * only on its first access and then keeps the text in the row object.
 */
using UnityEngine;

namespace Database

{
	public class CfgVIP_color
	{
		public const string fileName = "VIP_color";
	
	//id	vip_level	colour_name	colour_code	
	//ID	VIP等级	亮色名称	亮色代码
	#region 属性
		public int id { get { return m_id; } }
		public int vip_level { get { return m_vip_level; } }
		public string colour_name { get { return m_colour_name; } }
		/// <summary>
		/// m_colour_code_ba_pos doubles as state: -1 means no string and yields "", -2 means
		/// already resolved, and any other value is an offset into the string section. For example,
		/// an offset of 40 with stringDataOffset 1200 reads at 1240, then the field becomes -2 so
		/// later calls return the cached text.
		/// </summary>
		public string colour_code { get {
				if (m_colour_code_ba_pos != -2)
				{
					if (m_colour_code_ba_pos == -1)
					{
						m_colour_code = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_colour_code_ba_pos;
						m_colour_code = ba.Read_string();
					}
					m_colour_code_ba_pos = -2;
				}
				return m_colour_code;
			} }
		private int m_id;
		private int m_vip_level;
		private string m_colour_name;
		private string m_colour_code;
		/// <summary>
		/// Set by ReadRow from the row bytes, then overwritten with -2 once the colour_code getter
		/// has fetched the string.
		/// </summary>
		private int m_colour_code_ba_pos;
	#endregion
	
		#region Get
		public static CfgVIP_color Get(int v)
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
		
		public static CfgVIP_color[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount { get { return _rowCount; } }
		#endregion
		
		#region Cache
		static CfgVIP_color[] arrData;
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
			// Only the start of the string section is kept; its bytes are skipped here and read
			// later by the lazy getters.
			ba.position += stringDataSize;
 
			hasKeyColumn = ba.Read_int() == 1;
			int keyColumnType = ba.Read_int();	// 无论如何都会有一列类型为int的id作为key
			
			//read ID and data rowDataPosition
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgVIP_color[_rowCount];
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
			// Fields must be read in exactly this order because each Read call advances the shared
			// position. Reordering one line would shift every later column.
			ba.position = tableDataOffset + dataPosition;
			{
				CfgVIP_color data = new CfgVIP_color();
				arrData[rowIndex] = data;
				data.m_id = id;
				data.m_vip_level = ba.Read_int();
				data.m_colour_name = ba.Read_localize();
				data.m_colour_code_ba_pos = ba.Read_int();
			}
		}
		#endregion
	}
}
