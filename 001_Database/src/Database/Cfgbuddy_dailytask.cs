/*
 * Holds the rows of the buddy_dailytask config table and decodes them lazily from a shared binary
 * buffer. FillBinary reads the row count, remembers where the string block and the row data block
 * start, and builds parallel arrays of row ids and per-row offsets while skipping both blocks. Get
 * and CacheAll then call ReadRow, which seeks ConfigManager.baAll to tableDataOffset plus a row's
 * offset and decodes that row into arrData. FillBinary must run first; until it does,
 * tableDataOffset stays -1 and ReadRow returns without reading.
 */
namespace Database
{
	//default dataset class //活跃度
	public class Cfgbuddy_dailytask
	{
        private int m_clientSortId;
        public int clientSortId { get { return m_clientSortId; } }
        /// <summary>
        /// ReadRow never sets this value, so it only changes when a caller uses this setter.
        /// </summary>
        public void SetClienSortId(int value) { m_clientSortId = value; }

        public const string fileName = "buddy_dailytask";

		private static Cfgbuddy_dailytask[] arrData;
		/// <summary>
		/// Counts ReadRow calls; CacheAll takes reaching _rowCount to mean every row is already
		/// decoded.
		/// </summary>
		private static int readedRowCount = 0;
		private static int _rowCount;

		private static bool hasKeyColumn;
		private static int[] arrID;
		/// <summary>
		/// Offset of each row's bytes relative to tableDataOffset, kept in the same order as arrID.
		/// </summary>
		private static int[] arrRowDataPosition;

		/// <summary>
		/// Absolute positions in the buffer given to FillBinary; -1 means no table has been loaded
		/// yet.
		/// </summary>
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		
		/// <summary>
		/// index
		/// </summary>
		private int m_id;
		public int id {  get { return m_id; } }

		/// <summary>
		/// 排序
		/// </summary>
		private int m_sort;
		public int sort {  get { return m_sort; } }

		/// <summary>
		/// 类型描述
		/// </summary>
		private string m_describe;
		public string describe {  get { return m_describe; } }

		/// <summary>
		/// 任务类型1
		/// </summary>
		private int m_useType;
		public int useType {  get { return m_useType; } }

		/// <summary>
		/// 任务参数1
		/// </summary>
		private int m_useParam1;
		public int useParam1 {  get { return m_useParam1; } }

		/// <summary>
		/// 任务参数2
		/// </summary>
		private int m_useParam2;
		public int useParam2 {  get { return m_useParam2; } }

		/// <summary>
		/// 活跃度
		/// </summary>
		private int m_num;
		public int num {  get { return m_num; } }

		/// <summary>
		/// 基础任务（0 共用）
		/// </summary>
		private int m_active;
		public int active {  get { return m_active; } }

		/// <summary>
		/// Linear search of arrID; the first row whose id equals v is decoded on first access and
		/// cached in arrData. Returns null when no id matches.
		/// </summary>
		public static Cfgbuddy_dailytask Get(int v)
		{
			for (int i = 0; i < _rowCount; i++)
			{
				if(arrID[i] == v)
				{
					if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		public static Cfgbuddy_dailytask[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount
		{
			get { return _rowCount; }
		}

		public static bool CacheAll()
		{
			// Early exit once as many rows have been read as the table holds.
			if (readedRowCount >= _rowCount) { return true; }
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i] == null) ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}

		internal static void Clear()
		{
			// Only the decoded rows and the read counter are dropped; FillBinary rebuilds arrData.
			arrData = null;
			readedRowCount = 0;
		}

		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();

			int stringDataLen = ba.Read_int();
			// Only the start of the string block is kept; its bytes are skipped here.
			stringDataOffset = ba.position;
			ba.position += stringDataLen;// skip;

			// Header layout: a key-column flag, a header length, then one (id, offset) pair of
			// ints per row.
			hasKeyColumn = (ba.Read_int() == 1);
			int headLen = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgbuddy_dailytask[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}

			int tableDataLen = ba.Read_int();
			// Row data starts here; ReadRow adds each row's offset to this position.
			tableDataOffset = ba.position;
			ba.position += tableDataLen;// skip;
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1) { return; }
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
			Cfgbuddy_dailytask d = new Cfgbuddy_dailytask();
			// The row is stored before its fields are read, so later lookups reuse this object.
			arrData[rowIndex] = d;		
			d.m_id = id;

			// Reads must follow the binary column order: sort, localized describe, useType,
			// useParam1, useParam2, num, active. The id is not part of the row bytes; it comes
			// from arrID.
			d.m_sort = ba.Read_int();
			d.m_describe = ba.Read_localize();
			d.m_useType = ba.Read_int();
			d.m_useParam1 = ba.Read_int();
			d.m_useParam2 = ba.Read_int();
			d.m_num = ba.Read_int();
			d.m_active = ba.Read_int();
		}
	}
}
