/*
 * Holds, per wave ID, an integer experience reward and a float value named waverate, loaded lazily
 * from a packed binary table. FillBinary reads the header and an index of IDs and row offsets,
 * then skips the row bytes while noting where they start. Get decodes a single row on its first
 * request, and GetAll decodes all remaining rows via CacheAll. Both read through ReadRow from the
 * shared ConfigManager.baAll buffer.
 */
using Database;

namespace Database
{
	public class Cfgdemonreward
	{
		public /*constant*/ const string fileName = "demonreward";
		/*fields*/
		private static Cfgdemonreward[] arrData; 
		// All Rows
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		/// <summary>
		/// Filled from the index ID rather than from the row body.
		/// </summary>
		private int m_id;
		private int m_expreward;
		/// <summary>
		/// The only non-integer column here; it is read with Read_float.
		/// </summary>
		private float m_waverate;
		// Properties
		/// <summary>
		/// 波数ID
		/// </summary>
		public int id { get {return m_id;} }
		/// <summary>
		/// 经验奖励
		/// </summary>
		public int expreward { get {return m_expreward;} }
		/// <summary>
		/// 银币奖励
		/// </summary>
		public float waverate { get {return m_waverate;} }
		/*handwritten*/
		/// <summary>
		/// 根据指定数据ID取行数据内容(Cfgdemonreward).
		/// </summary>
		/// <param name="v">数据ID值.</param>
		/// <returns>返回的内容, 如果数据没找到将返回null.</returns>
		public static Cfgdemonreward Get(int v)
		{
			// IDs are compared one by one; when two rows share an ID, the later one can never be
			// returned by Get.
			for (int i=0; i< _rowCount; i++) {
				if (arrID[i] == v) {
					if (arrData[i] == null)
                        Cfgdemonreward.ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 取全部数据.
		/// </summary>
		/// <returns>返回的内容列表.</returns>
		public static Cfgdemonreward[] GetAll()
		{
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
			// Skips the scan once as many rows have been decoded as the table has.
			if (readedRowCount >= _rowCount)
				return true;
			for (int i=0; i< _rowCount; i++) {
				if (arrData[i] == null)
					Cfgdemonreward.ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}


		/// <summary>
		/// 释放内存. 由ConfigManager调用的行.
		/// </summary>
		internal static void Clear()
		{
			// After this call, Get and CacheAll must not run until FillBinary has allocated
			// arrData again.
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
			ba.position += strBytes;
			// The header flag is read as an int and counts as true only when it equals 1.
			hasKeyColumn = (ba.Read_int()==1);
			int indexScheme = ba.Read_int();
			
			/// 读取索引
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new Cfgdemonreward[_rowCount];
			for (int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			/// 读表数据
			int tableDataSize = ba.Read_int();
			// Row data is skipped here, which leaves the stream just past this table.
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}

		/// <summary>
		/// 读取指定行.
		/// </summary>
		private static void ReadRow(int rowIndex)
		{
            Cfgdemonreward.ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
        private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
            // The count rises before any field is read, so a row that fails to decode still counts
            // toward CacheAll's shortcut.
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgdemonreward ret = new Cfgdemonreward();
            arrData[rowIndex] = ret;
            ret.m_id = id;
			ret.m_expreward=ba.Read_int();
			// This order matches storage: the int reward comes before the float.
			ret.m_waverate=ba.Read_float();
		}
		/*static*/
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}

	

}
