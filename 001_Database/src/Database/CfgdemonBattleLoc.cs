/*
 * Stores, per group ID, a turn count, the positions of normal monsters as a jagged array and the
 * boss positions as a flat array, all read from a packed binary table on demand. FillBinary parses
 * the header and the ID-to-offset index and records where row bytes begin; nothing is decoded
 * there. Rows are decoded by ReadRow only when Get, GetAll or CacheAll needs them, and they are
 * kept in arrData until Clear releases them.
 */
using Database;

namespace Database
{
	public class CfgdemonBattleLoc
	{
		public /*constant*/ const string fileName = "demonBattleLoc";
		/*fields*/
		private static CfgdemonBattleLoc[] arrData; 
		// All Rows
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private int m_ID;
		private int m_Turns;
		private int[][] m_MonsterLoc;
		private int[] m_BossLoc;
		// Properties
		/// <summary>
		/// 组ID
		/// </summary>
		public int ID { get {return m_ID;} }
		/// <summary>
		/// 回合数
		/// </summary>
		public int Turns { get {return m_Turns;} }
		/// <summary>
		/// 普通怪位置
		/// </summary>
		public int[][] MonsterLoc { get {return m_MonsterLoc;} }
		/// <summary>
		/// BOSS位置
		/// </summary>
		public int[] BossLoc { get {return m_BossLoc;} }
		/*handwritten*/
		/// <summary>
		/// 根据指定数据ID取行数据内容(CfgdemonBattleLoc).
		/// </summary>
		/// <param name="v">数据ID值.</param>
		/// <returns>返回的内容, 如果数据没找到将返回null.</returns>
		public static CfgdemonBattleLoc Get(int v)
		{
			// Because IDs are searched in order, the cost grows with the row count; a missing ID
			// returns null without touching the buffer.
			for (int i=0; i< _rowCount; i++) {
				if (arrID[i] == v) {
					if (arrData[i] == null)
                        CfgdemonBattleLoc.ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 取全部数据.
		/// </summary>
		/// <returns>返回的内容列表.</returns>
		public static CfgdemonBattleLoc[] GetAll()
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
			// readedRowCount only grows through ReadRow and is reset by Clear; when it reaches
			// _rowCount every slot is taken as filled.
			if (readedRowCount >= _rowCount)
				return true;
			for (int i=0; i< _rowCount; i++) {
				if (arrData[i] == null)
					CfgdemonBattleLoc.ReadRow(arrID[i], i, arrRowDataPosition[i]);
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
			// Header layout, in order: row count, string-block length, the string block, a
			// key-column flag, an index-scheme value, then the index entries.
			_rowCount = ba.Read_int();
			int strBytes = ba.Read_int();
			// The position of the string block is recorded, then the block is skipped unread.
			stringDataOffset = ba.position;
			ba.position += strBytes;
			hasKeyColumn = (ba.Read_int()==1);
			int indexScheme = ba.Read_int();
			
			/// 读取索引
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new CfgdemonBattleLoc[_rowCount];
			for (int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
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
            CfgdemonBattleLoc.ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
        private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Before FillBinary the offset is still -1, so nothing is decoded and the slot stays
			// null.
			if (tableDataOffset == -1)
				return;
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Row start is the table start plus the stored position; afterwards the shared buffer
			// is left at the end of this row.
			ba.position = tableDataOffset + dataPosition;
			CfgdemonBattleLoc ret = new CfgdemonBattleLoc();
            arrData[rowIndex] = ret;
            ret.m_ID = id;
			// Turns, MonsterLoc and BossLoc are read in this exact order; reordering these calls
			// would misread every field after the change.
			ret.m_Turns=ba.Read_int();
			ret.m_MonsterLoc=ba.Read_int_array_2d();
			ret.m_BossLoc=ba.Read_int_array();
		}
		/*static*/
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}

	

}
