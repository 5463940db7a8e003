/*
 * Serves the VIP privilege table. Rows carry a power id, a level, localized texts, a type, one
 * float and two int parameters, and an icon string that is loaded lazily. FillBinary indexes rows
 * by powerid, and Get(int) decodes one row on demand. The two-key Get and GetAllList first load
 * every row through CacheAll and then scan or copy arrData. The icon getter reads the string
 * section on first access and caches the result.
 */
using UnityEngine;

namespace Database

{
	public class Cfgvip_power
	{
		public const string fileName = "vip_power";
	
	//powerid	level	txt	name	powerType	param1	param2	param3	khd	icon	
		public int powerid { get { return m_powerid; } }
		public int level { get { return m_level; } }
		public string txt { get { return m_txt; } }
		public string name { get { return m_name; } }
		public int powerType { get { return m_powerType; } }
		public float param1 { get { return m_param1; } }
		public int param2 { get { return m_param2; } }
		public int param3 { get { return m_param3; } }
		public string khd { get { return m_khd; } }
		/// <summary>
		/// Same sentinel scheme as the other lazy columns: -1 yields "", -2 means cached, and any
		/// other value is added to stringDataOffset.
		/// </summary>
		public string icon { get {
				if (m_icon_ba_pos != -2)
				{
					if (m_icon_ba_pos == -1)
					{
						m_icon = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_icon_ba_pos;
						m_icon = ba.Read_string();
					}
					m_icon_ba_pos = -2;
				}
				return m_icon;
			} }
		private int m_powerid;
		private int m_level;
		private string m_txt;
		private string m_name;
		private int m_powerType;
		private float m_param1;
		private int m_param2;
		private int m_param3;
		private string m_khd;
		private string m_icon;
		private int m_icon_ba_pos;
	
		#region Get
		public static Cfgvip_power Get(int v)
		{
			// Matches only powerid. If one power id appears at several levels, the first row in
			// table order is returned; use Get(id, level) for a specific level.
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
		
		public static Cfgvip_power[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		
		public static int rowCount { get { return _rowCount; } }
		#endregion
		
		#region Cache
		static Cfgvip_power[] arrData;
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
			ba.position += stringDataSize;
 
			hasKeyColumn = ba.Read_int() == 1;
			int keyColumnType = ba.Read_int();	// 无论如何都会有一列类型为int的id作为key
			
			//read ID and data rowDataPosition
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgvip_power[_rowCount];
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
				Cfgvip_power data = new Cfgvip_power();
				arrData[rowIndex] = data;
				data.m_powerid = id;
				data.m_level = ba.Read_int();
				data.m_txt = ba.Read_localize();
				data.m_name = ba.Read_localize();
				data.m_powerType = ba.Read_int();
				// param1 is the only float column, so it is read with Read_float instead of
				// Read_int to keep the later columns aligned.
				data.m_param1 = ba.Read_float();
				data.m_param2 = ba.Read_int();
				data.m_param3 = ba.Read_int();
				data.m_khd = ba.Read_localize();
				data.m_icon_ba_pos = ba.Read_int();
			}
		}
		#endregion
		//支持powerid 和 level 的多字段索引的获取接口
		public static Cfgvip_power Get(int id, int level)
		{
			// Loads all rows, then compares both fields row by row. With rows (10,1), (10,2),
			// (11,1), Get(10, 2) returns the second row and Get(10, 3) returns null.
			if (!CacheAll ())
			{
				return null;
			}
			for(int i = 0; i< _rowCount; ++i)
			{
				if(arrData[i].powerid == id && arrData[i].level == level)
				{
					return arrData[i];
				}
			}
			return null;
		}
		
		//得到列表
		public static System.Collections.Generic.List<Cfgvip_power> GetAllList()
		{
			// Builds a fresh list on each call, so adding or removing entries does not touch
			// arrData, but the entries are the same cached row objects.
			CacheAll();
			System.Collections.Generic.List<Cfgvip_power> list = new System.Collections.Generic.List<Cfgvip_power> ();
			for(int i = 0; i<rowCount;i++)
			{
				list.Add(arrData[i]);
			}
			return list;
		}
	}
}
