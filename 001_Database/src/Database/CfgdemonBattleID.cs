/*
 * Maps a group ID to the jagged integer arrays of normal-monster and boss appearance orders,
 * decoded lazily from a packed binary table. FillBinary must run first to read the header and the
 * ID and offset index and to remember where row data lives in the stream. Get, GetAll and CacheAll
 * then decode missing rows through ReadRow from the shared ConfigManager.baAll buffer, caching
 * each in arrData and counting it in readedRowCount. Clear drops the decoded rows.
 */
using Database;

namespace Database
{
	public class CfgdemonBattleID
	{
		public /*constant*/ const string fileName = "demonBattleID";
		/*fields*/
		private static CfgdemonBattleID[] arrData; 
		// All Rows
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private int m_ID;
		/// <summary>
		/// Jagged array as returned by Read_int_array_2d; the inner arrays may differ in length.
		/// </summary>
		private int[][] m_Monster;
		private int[][] m_Boss;
		// Properties
		/// <summary>
		/// 组ID
		/// </summary>
		public int ID { get {return m_ID;} }
		/// <summary>
		/// 普通怪出现顺序
		/// </summary>
		public int[][] Monster { get {return m_Monster;} }
		/// <summary>
		/// BOSS出现顺序
		/// </summary>
		public int[][] Boss { get {return m_Boss;} }
		/*handwritten*/
		/// <summary>
		/// 根据指定数据ID取行数据内容(CfgdemonBattleID).
		/// </summary>
		/// <param name="v">数据ID值.</param>
		/// <returns>返回的内容, 如果数据没找到将返回null.</returns>
		public static CfgdemonBattleID Get(int v)
		{
			// Returns the first row whose index ID equals v and decodes it on first access;
			// returns null when no ID matches or _rowCount is zero.
			for (int i=0; i< _rowCount; i++) {
				if (arrID[i] == v) {
					if (arrData[i] == null)
                        CfgdemonBattleID.ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 取全部数据.
		/// </summary>
		/// <returns>返回的内容列表.</returns>
		public static CfgdemonBattleID[] GetAll()
		{
			// Decodes every row first, then hands back the class's own array rather than a copy,
			// so callers must not change its slots.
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
					CfgdemonBattleID.ReadRow(arrID[i], i, arrRowDataPosition[i]);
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
			ba.position += strBytes;
			hasKeyColumn = (ba.Read_int()==1);
			int indexScheme = ba.Read_int();
			
			/// 读取索引
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount]; 
			// A fresh array of null slots, so any rows cached before a reload are discarded.
			arrData = new CfgdemonBattleID[_rowCount];
			for (int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				// Each index entry is an ID followed by the row's offset into the table data.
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
            CfgdemonBattleID.ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
        private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Seek to the row: for example, a table offset of 800 plus a stored position of 64
			// gives 864.
			ba.position = tableDataOffset + dataPosition;
			CfgdemonBattleID ret = new CfgdemonBattleID();
            arrData[rowIndex] = ret;
            ret.m_ID = id;
			// Monster comes before Boss because the two arrays are stored back to back in this
			// order.
			ret.m_Monster=ba.Read_int_array_2d();
			ret.m_Boss=ba.Read_int_array_2d();
		}
		/*static*/
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}

	

}
