/*
 * Holds one row per rebirth level of five integer damage-reduction coefficients, loaded lazily
 * from a packed binary table. FillBinary runs first: it reads the header and the per-row index of
 * IDs and offsets, records where the string and row data begin in the stream, and skips past them.
 * Get and CacheAll then decode rows on demand through ReadRow, which seeks the shared
 * ConfigManager.baAll buffer to the row's offset. Decoded rows are cached in arrData and counted
 * in readedRowCount, and Clear drops that cache.
 */
using Database;

namespace Database
{
	public class CfgdefRegent
	{
		public /*constant*/ const string fileName = "defRegent";
		/*fields*/
		private static CfgdefRegent[] arrData; 
		// All Rows
		private static int _rowCount;
		private static bool hasKeyColumn;
		/// <summary>
		/// Row IDs in file order; index i here, in arrRowDataPosition and in arrData always refers
		/// to the same row.
		/// </summary>
		private static int[] arrID;
		/// <summary>
		/// Offsets of each row relative to tableDataOffset, not to the start of the buffer.
		/// </summary>
		private static int[] arrRowDataPosition;
		private int m_Level;
		private int m_HolyDefArg;
		private int m_PhyDefArg;
		private int m_ShadowDefArg;
		private int m_EleDefArg;
		private int m_ChaosDefArg;
		// Properties
		/// <summary>
		/// 重生等级
		/// </summary>
		public int Level { get {return m_Level;} }
		/// <summary>
		/// 神圣伤害减伤系数
		/// </summary>
		public int HolyDefArg { get {return m_HolyDefArg;} }
		/// <summary>
		/// 物理伤害减伤系数
		/// </summary>
		public int PhyDefArg { get {return m_PhyDefArg;} }
		/// <summary>
		/// 暗影伤害减伤系数
		/// </summary>
		public int ShadowDefArg { get {return m_ShadowDefArg;} }
		/// <summary>
		/// 元素伤害减伤系数
		/// </summary>
		public int EleDefArg { get {return m_EleDefArg;} }
		/// <summary>
		/// 混乱伤害减伤系数
		/// </summary>
		public int ChaosDefArg { get {return m_ChaosDefArg;} }
		/*handwritten*/
		/// <summary>
		/// 根据指定数据ID取行数据内容(CfgdefRegent).
		/// </summary>
		/// <param name="v">数据ID值.</param>
		/// <returns>返回的内容, 如果数据没找到将返回null.</returns>
		public static CfgdefRegent Get(int v)
		{
			// Linear scan, so a lookup costs up to _rowCount comparisons; with duplicate IDs only
			// the first match is ever returned.
			for (int i=0; i< _rowCount; i++) {
				if (arrID[i] == v) {
					// A null slot means the row has not been decoded yet, so it is read once here
					// and cached for later calls.
					if (arrData[i] == null)
                        CfgdefRegent.ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 取全部数据.
		/// </summary>
		/// <returns>返回的内容列表.</returns>
		public static CfgdefRegent[] GetAll()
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
			// Once every row has been decoded the count equals _rowCount and no scan is needed.
			if (readedRowCount >= _rowCount)
				return true;
			for (int i=0; i< _rowCount; i++) {
				if (arrData[i] == null)
					CfgdefRegent.ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}


		/// <summary>
		/// 释放内存. 由ConfigManager调用的行.
		/// </summary>
		internal static void Clear()
		{
			// The index arrays survive, so FillBinary must allocate arrData again before Get or
			// CacheAll touch rows.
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
			// The string block is only located and skipped here; this table's columns are all
			// numeric.
			stringDataOffset = ba.position;
			ba.position += strBytes;
			hasKeyColumn = (ba.Read_int()==1);
			int indexScheme = ba.Read_int();
			
			/// 读取索引
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new CfgdefRegent[_rowCount];
			for (int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			/// 读表数据
			int tableDataSize = ba.Read_int();
			// Remember where row data starts, then jump past it so the stream is left just after
			// this table.
			tableDataOffset = ba.position;
			ba.position += tableDataSize;
		}

		/// <summary>
		/// 读取指定行.
		/// </summary>
		private static void ReadRow(int rowIndex)
		{
            CfgdefRegent.ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
        private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Example: with tableDataOffset 500 and a stored position of 40, reading starts at
			// 540. This moves the shared buffer's position, so a caller cannot rely on it staying
			// where it was left.
			ba.position = tableDataOffset + dataPosition;
			CfgdefRegent ret = new CfgdefRegent();
            // The row is cached before its fields are read, so if a read fails midway a partly
            // filled row stays in arrData and is already counted in readedRowCount.
            arrData[rowIndex] = ret;
            // The level is not stored in the row body; it comes from the index ID.
            ret.m_Level = id;
			// Fields are read in column order; this order must match the file layout or every
			// later value shifts.
			ret.m_HolyDefArg=ba.Read_int();
			ret.m_PhyDefArg=ba.Read_int();
			ret.m_ShadowDefArg=ba.Read_int();
			ret.m_EleDefArg=ba.Read_int();
			ret.m_ChaosDefArg=ba.Read_int();
		}
		/*static*/
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}

	

}
