/*
 * Serves the VIP card economy table. Each row carries card type, name, price, a list of feature
 * ids, cost, gift, duration, currency and bonus item fields. FillBinary indexes row keys and
 * offsets, and ReadRow decodes rows on demand from Get, or all at once through GetAll and
 * CacheAll. No column here is read lazily, so a decoded row already holds every value.
 */
using UnityEngine;

namespace Database

{
	public class Cfgvip_card_eco
	{
		public const string fileName = "vip_card_eco";
	
	//id	type	name	price	vip_card_des	rmb	gift	day	coin_type	coin_num	item_id	item_num	
	//卡片ID	卡片类型	卡片名字	原价	次级卡片需显示的VIP功能	消耗	获得钻石	时间（天）	货币类型	货币数量	赠送道具	道具数量
	#region 属性
		public int id { get { return m_id; } }
		public int type { get { return m_type; } }
		public string name { get { return m_name; } }
		public int price { get { return m_price; } }
		public int[] vip_card_des { get { return m_vip_card_des; } }
		public int rmb { get { return m_rmb; } }
		public int gift { get { return m_gift; } }
		public int day { get { return m_day; } }
		public int coin_type { get { return m_coin_type; } }
		public int coin_num { get { return m_coin_num; } }
		public int item_id { get { return m_item_id; } }
		public int item_num { get { return m_item_num; } }
		private int m_id;
		private int m_type;
		private string m_name;
		private int m_price;
		private int[] m_vip_card_des;
		private int m_rmb;
		private int m_gift;
		private int m_day;
		private int m_coin_type;
		private int m_coin_num;
		private int m_item_id;
		private int m_item_num;
	#endregion
	
		#region Get
		public static Cfgvip_card_eco Get(int v)
		{
			// Keys are matched in table order, so if a key repeats, only the first row with it is
			// returned; a missing key returns null.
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
		
		public static Cfgvip_card_eco[] GetAll()
		{
			// Decodes every undecoded row first, then returns the cache array itself rather than a
			// copy. Slots stay null only if FillBinary has not set tableDataOffset.
			CacheAll();
			return arrData;
		}
		
		public static int rowCount { get { return _rowCount; } }
		#endregion
		
		#region Cache
		static Cfgvip_card_eco[] arrData;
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
			arrData = new Cfgvip_card_eco[_rowCount];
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
			// While tableDataOffset is still -1, no row is built and readedRowCount is not
			// advanced, so Get then returns null.
			if (tableDataOffset == -1)
			{
				return;
			}
			
			++readedRowCount;
			
			ByteArray ba = ConfigManager.baAll;
			// Offsets are relative to the table section, so ConfigManager.baAll must hold the same
			// bytes that the FillBinary buffer measured.
			ba.position = tableDataOffset + dataPosition;
			{
				Cfgvip_card_eco data = new Cfgvip_card_eco();
				arrData[rowIndex] = data;
				data.m_id = id;
				data.m_type = ba.Read_int();
				data.m_name = ba.Read_localize();
				data.m_price = ba.Read_int();
				// The int array is read inline, so its encoded length decides where rmb and every
				// later column begin.
				data.m_vip_card_des = ba.Read_int_array();
				data.m_rmb = ba.Read_int();
				data.m_gift = ba.Read_int();
				data.m_day = ba.Read_int();
				data.m_coin_type = ba.Read_int();
				data.m_coin_num = ba.Read_int();
				data.m_item_id = ba.Read_int();
				data.m_item_num = ba.Read_int();
			}
		}
		#endregion
	}
}
