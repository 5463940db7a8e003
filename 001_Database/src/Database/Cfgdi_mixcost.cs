/*
 * Maps an integer ID to a single integer cost column stored in a packed binary table, which is
 * indexed up front and decoded row by row on demand. FillBinary must run before any lookup; it
 * fills the ID and offset arrays and notes where the string and row data sit. Get, GetAll and
 * CacheAll decode absent rows through ReadRow, which reads from the shared ConfigManager.baAll
 * buffer and caches results in arrData.
 */
using Database;

namespace Database
{
	public class Cfgdi_mixcost
	{
		public /*constant*/ const string fileName = "di_mixcost";
		/*fields*/
		private static Cfgdi_mixcost[] arrData; 
		// All Rows
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		/// <summary>
		/// This is the key: it is taken from the index ID, not read from the row body.
		/// </summary>
		private int m_id;
		private int m_di_mixcost;
		// Properties
		/// <summary>
		/// 倒数第几次
		/// </summary>
		public int id { get {return m_id;} }
		/// <summary>
		/// 消费元宝
		/// </summary>
		public int di_mixcost { get {return m_di_mixcost;} }
		/*handwritten*/
		/// <summary>
		/// 根据指定数据ID取行数据内容(Cfgdi_mixcost).
		/// </summary>
		/// <param name="v">数据ID值.</param>
		/// <returns>返回的内容, 如果数据没找到将返回null.</returns>
		public static Cfgdi_mixcost Get(int v)
		{
			// The first matching ID wins; an unknown ID returns null.
			for (int i=0; i< _rowCount; i++) {
				if (arrID[i] == v) {
					if (arrData[i] == null)
                        Cfgdi_mixcost.ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 取全部数据.
		/// </summary>
		/// <returns>返回的内容列表.</returns>
		public static Cfgdi_mixcost[] GetAll()
		{
			// Decodes any missing rows, then returns the internal array itself, not a copy.
			CacheAll();
			return arrData;
		}
		/// <summary>
		/// 行数.
		/// </summary>
		/// <returns>行数.</returns>
		public static int rowCount
		{
			get{
				return _rowCount;
			}
		}
		/// <summary>
		/// 缓存所有行数据.
		/// </summary>
		/// <returns>强制触发数据文件完整性载入检测. 当所有数据已经缓存时,该操作保持原状. 如果返回false, 则数据异常,大概率是因为是数据文件不完整.</returns>
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			for (int i=0; i< _rowCount; i++) {
				if (arrData[i] == null)
					Cfgdi_mixcost.ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}


		/// <summary>
		/// 释放内存. 由ConfigManager调用的行.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		/// <summary>
		/// 从二进制流中读取索引. 由ConfigManager调用的行.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			// Everything is read sequentially, so the header fields must be consumed in exactly
			// this order.
			_rowCount = ba.Read_int();
			int strBytes = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += strBytes;
			hasKeyColumn = (ba.Read_int()==1);
			int indexScheme = ba.Read_int();
			
			/// 读取索引
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount]; 
			// Allocated empty; rows are only decoded later, by ReadRow.
			arrData = new Cfgdi_mixcost[_rowCount];
			for (int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			/// 读表数据
			int tableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			// Skip the row bytes so the stream ends just past this table.
			ba.position += tableDataSize;
		}

		/// <summary>
		/// 读取指定行.
		/// </summary>
		private static void ReadRow(int rowIndex)
		{
            Cfgdi_mixcost.ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
        private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Prevents decoding before FillBinary has located the table data.
			if (tableDataOffset == -1)
				return;
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Example: table data at 1200 and a stored position of 8 give a read start of 1208.
			ba.position = tableDataOffset + dataPosition;
			Cfgdi_mixcost ret = new Cfgdi_mixcost();
            arrData[rowIndex] = ret;
            ret.m_id = id;
			// The row body holds one integer.
			ret.m_di_mixcost=ba.Read_int();
		}
		/*static*/
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}

	

}
