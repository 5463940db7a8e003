/*
 * Holds drop rules keyed by drop ID: what kind of thing drops, its data ID, a probability, career
 * and sex limits, a minimum and maximum amount, and further integer settings such as bind, control
 * ID, class, level and kind. FillBinary indexes the table, and ReadRow decodes rows on demand from
 * the shared ConfigManager.baAll buffer, then caches them in arrData. Get finds a row by linear
 * search over the index IDs and decodes it if needed; GetAll decodes everything through CacheAll
 * and returns the cache.
 */
using Database;

namespace Database
{
	public class Cfgdrop
	{
		public /*constant*/ const string fileName = "drop";
		/*fields*/
		private static Cfgdrop[] arrData; 
		// All Rows
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		/// <summary>
		/// Set from the index ID, not read from the row body.
		/// </summary>
		private int m_dropId;
		private int m_dropType;
		private int m_dataId;
		/// <summary>
		/// As a worked number, a stored value of 2500 is 25 percent.
		/// </summary>
		private int m_probability;
		private int m_career;
		private int m_sex;
		private int m_min;
		private int m_max;
		private int m_isbind;
		private int m_dropcontrol;
		private int m_dropclass;
		private int m_level;
		private int m_kind;
		// Properties
		/// <summary>
		/// 掉落编号
		/// </summary>
		public int dropId { get {return m_dropId;} }
		/// <summary>
		/// 掉落道具类|1-物品|2-魔玉|3-game currency-|4-组id--|5-game rmb|6-成就积分|7-竞技场积分|8-师门积分|9-客服积分|10-georay积分|11-突围战积分
		/// </summary>
		public int dropType { get {return m_dropType;} }
		/// <summary>
		/// 物品ID/魔玉id/数量,如果是组掉落此字段代表组ID
		/// </summary>
		public int dataId { get {return m_dataId;} }
		/// <summary>
		/// 掉落概率万分比
		/// </summary>
		public int probability { get {return m_probability;} }
		/// <summary>
		/// 限定职业
		/// </summary>
		public int career { get {return m_career;} }
		/// <summary>
		/// 限定性别
		/// </summary>
		public int sex { get {return m_sex;} }
		/// <summary>
		/// 最小掉落数
		/// </summary>
		public int min { get {return m_min;} }
		/// <summary>
		/// 最大掉落数
		/// </summary>
		public int max { get {return m_max;} }
		/// <summary>
		/// 是否绑定 0|1
		/// </summary>
		public int isbind { get {return m_isbind;} }
		/// <summary>
		/// 控制ID[1-n]
		/// </summary>
		public int dropcontrol { get {return m_dropcontrol;} }
		/// <summary>
		/// 掉落类型(仅用于日志)
		/// </summary>
		public int dropclass { get {return m_dropclass;} }
		/// <summary>
		/// 掉落限制等级
		/// </summary>
		public int level { get {return m_level;} }
		/// <summary>
		/// 物品种类
		/// </summary>
		public int kind { get {return m_kind;} }
		/*handwritten*/
		/// <summary>
		/// 根据指定数据ID取行数据内容(Cfgdrop).
		/// </summary>
		/// <param name="v">数据ID值.</param>
		/// <returns>返回的内容, 如果数据没找到将返回null.</returns>
		public static Cfgdrop Get(int v)
		{
			// Stops at the first matching index ID; if the table stores several rows under one
			// drop ID, only the first is reachable through Get.
			for (int i=0; i< _rowCount; i++) {
				if (arrID[i] == v) {
					if (arrData[i] == null)
                        Cfgdrop.ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 取全部数据.
		/// </summary>
		/// <returns>返回的内容列表.</returns>
		public static Cfgdrop[] GetAll()
		{
			// The return value is the internal cache array, shared with every other caller.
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
					Cfgdrop.ReadRow(arrID[i], i, arrRowDataPosition[i]);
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
			// The string block is skipped; every column of this table is an integer, so the block
			// is not consulted when rows are read.
			ba.position += strBytes;
			hasKeyColumn = (ba.Read_int()==1);
			int indexScheme = ba.Read_int();
			
			/// 读取索引
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount]; 
			// A new array of null slots, so previously decoded rows are dropped on reload.
			arrData = new Cfgdrop[_rowCount];
			for (int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				// The offset is relative to the table data block located below.
				arrRowDataPosition[i] = ba.Read_int();
			}
			/// 读表数据
			int tableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}

		/// <summary>
		/// 读取指定行.
		/// </summary>
		private static void ReadRow(int rowIndex)
		{
            Cfgdrop.ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
        private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Returns without decoding when FillBinary has not yet set tableDataOffset.
			if (tableDataOffset == -1)
				return;
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// For instance, table data at 300 plus a stored position of 96 makes reading start at
			// 396; the shared buffer's position changes as a side effect.
			ba.position = tableDataOffset + dataPosition;
			Cfgdrop ret = new Cfgdrop();
            // Cached before its fields are filled, so a read error leaves a partly filled row in
            // place.
            arrData[rowIndex] = ret;
            ret.m_dropId = id;
			// Twelve integers follow in storage order; changing the order of any of these reads
			// misaligns every later field.
			ret.m_dropType=ba.Read_int();
			ret.m_dataId=ba.Read_int();
			ret.m_probability=ba.Read_int();
			ret.m_career=ba.Read_int();
			ret.m_sex=ba.Read_int();
			ret.m_min=ba.Read_int();
			ret.m_max=ba.Read_int();
			ret.m_isbind=ba.Read_int();
			ret.m_dropcontrol=ba.Read_int();
			ret.m_dropclass=ba.Read_int();
			ret.m_level=ba.Read_int();
			ret.m_kind=ba.Read_int();
		}
		/*static*/
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}

	

}
