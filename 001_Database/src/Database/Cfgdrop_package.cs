/*
 * Describes weighted entries of drop groups keyed by group ID, each naming an item ID, a minimum
 * and maximum amount and a weight, read lazily from a packed binary table. FillBinary indexes the
 * IDs and row offsets and records where row data begins. ReadRow decodes one row from the shared
 * ConfigManager.baAll buffer into arrData when Get or CacheAll first needs it.
 */
using Database;

namespace Database
{
	public class Cfgdrop_package
	{
		public /*constant*/ const string fileName = "drop_package";
		/*fields*/
		private static Cfgdrop_package[] arrData; 
		// All Rows
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		/// <summary>
		/// Taken from the index ID, so rows of one group would share this value.
		/// </summary>
		private int m_packageId;
		private int m_itemId;
		private int m_min;
		private int m_max;
		private int m_weight;
		// Properties
		/// <summary>
		/// 掉落组编号--掉落组中具体条目,物品,魔玉等通过此组编号进入掉落进行相应掉落，此band下掉落只能进行组内掉落
		/// </summary>
		public int packageId { get {return m_packageId;} }
		/// <summary>
		/// 物品id
		/// </summary>
		public int itemId { get {return m_itemId;} }
		/// <summary>
		/// 最小值
		/// </summary>
		public int min { get {return m_min;} }
		/// <summary>
		/// 最大值
		/// </summary>
		public int max { get {return m_max;} }
		/// <summary>
		/// 权重
		/// </summary>
		public int weight { get {return m_weight;} }
		/*handwritten*/
		/// <summary>
		/// 根据指定数据ID取行数据内容(Cfgdrop_package).
		/// </summary>
		/// <param name="v">数据ID值.</param>
		/// <returns>返回的内容, 如果数据没找到将返回null.</returns>
		public static Cfgdrop_package Get(int v)
		{
			// Returns only the first row whose ID equals v; other rows with the same ID are
			// reachable only through GetAll.
			for (int i=0; i< _rowCount; i++) {
				if (arrID[i] == v) {
					if (arrData[i] == null)
                        Cfgdrop_package.ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 取全部数据.
		/// </summary>
		/// <returns>返回的内容列表.</returns>
		public static Cfgdrop_package[] GetAll()
		{
			// Decodes any rows not yet read, then returns the internal array itself.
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
					Cfgdrop_package.ReadRow(arrID[i], i, arrRowDataPosition[i]);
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
			_rowCount = ba.Read_int();
			int strBytes = ba.Read_int();
			stringDataOffset = ba.position;
			// Only the start of the string block is noted; the block itself is jumped over.
			ba.position += strBytes;
			hasKeyColumn = (ba.Read_int()==1);
			int indexScheme = ba.Read_int();
			
			/// 读取索引
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount]; 
			// Every slot starts as null, which Get and CacheAll read as not decoded yet.
			arrData = new Cfgdrop_package[_rowCount];
			for (int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			/// 读表数据
			int tableDataSize = ba.Read_int();
			// The row offsets stored in the index are added to this value when a row is read.
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}

		/// <summary>
		/// 读取指定行.
		/// </summary>
		private static void ReadRow(int rowIndex)
		{
            Cfgdrop_package.ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
        private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// No table has been located yet, so the row is left undecoded.
			if (tableDataOffset == -1)
				return;
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Example: a table start of 2000 and a stored position of 48 place the read at 2048.
			ba.position = tableDataOffset + dataPosition;
			Cfgdrop_package ret = new Cfgdrop_package();
            arrData[rowIndex] = ret;
            ret.m_packageId = id;
			// itemId, min, max and weight follow in storage order.
			ret.m_itemId=ba.Read_int();
			ret.m_min=ba.Read_int();
			ret.m_max=ba.Read_int();
			ret.m_weight=ba.Read_int();
		}
		/*static*/
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}

	

}
