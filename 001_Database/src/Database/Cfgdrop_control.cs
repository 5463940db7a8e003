/*
 * Holds drop-control settings keyed by control ID: a trigger cycle in seconds, a server-wide
 * limit, a per-player limit and a drop cooldown, each an integer. FillBinary reads the table
 * header and the index of IDs and row offsets but leaves the row bytes undecoded. Get and CacheAll
 * later decode rows through ReadRow, which reads from the shared ConfigManager.baAll buffer, and
 * keep them in arrData until Clear.
 */
using Database;

namespace Database
{
	public class Cfgdrop_control
	{
		public /*constant*/ const string fileName = "drop_control";
		/*fields*/
		private static Cfgdrop_control[] arrData; 
		// All Rows
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		/// <summary>
		/// Key column, filled from the index ID.
		/// </summary>
		private int m_dropid;
		private int m_trigger_cycle;
		private int m_server_limits;
		private int m_personal_limits;
		private int m_drop_cd;
		// Properties
		/// <summary>
		/// 控制ID
		/// </summary>
		public int dropid { get {return m_dropid;} }
		/// <summary>
		/// 触发周期秒|0-无周期|>0 有周期需要消耗周期内掉落计数
		/// </summary>
		public int trigger_cycle { get {return m_trigger_cycle;} }
		/// <summary>
		/// 全服范围内总计掉落个数--多线范围|0-无限制
		/// </summary>
		public int server_limits { get {return m_server_limits;} }
		/// <summary>
		/// 每个玩家累计掉落个数上限|0-无|
		/// </summary>
		public int personal_limits { get {return m_personal_limits;} }
		/// <summary>
		/// 掉落CD|0-无CD|>0 有CD 需要记录上一次掉落时间
		/// </summary>
		public int drop_cd { get {return m_drop_cd;} }
		/*handwritten*/
		/// <summary>
		/// 根据指定数据ID取行数据内容(Cfgdrop_control).
		/// </summary>
		/// <param name="v">数据ID值.</param>
		/// <returns>返回的内容, 如果数据没找到将返回null.</returns>
		public static Cfgdrop_control Get(int v)
		{
			// Scans IDs in file order and decodes the matching row on its first request; returns
			// null when the ID is absent.
			for (int i=0; i< _rowCount; i++) {
				if (arrID[i] == v) {
					if (arrData[i] == null)
                        Cfgdrop_control.ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// 取全部数据.
		/// </summary>
		/// <returns>返回的内容列表.</returns>
		public static Cfgdrop_control[] GetAll()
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
			// When the decode count already reaches the row count, no slot is revisited.
			if (readedRowCount >= _rowCount)
				return true;
			for (int i=0; i< _rowCount; i++) {
				if (arrData[i] == null)
					Cfgdrop_control.ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}


		/// <summary>
		/// 释放内存. 由ConfigManager调用的行.
		/// </summary>
		internal static void Clear()
		{
			// The index arrays are kept; only the decoded rows and their count are released, so
			// FillBinary must run again before rows are read.
			arrData = null;
			readedRowCount = 0;
		}

		/// <summary>
		/// 从二进制流中读取索引. 由ConfigManager调用的行.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			// The row count comes first and sizes all three per-row arrays below.
			_rowCount = ba.Read_int();
			int strBytes = ba.Read_int();
			stringDataOffset = ba.position;
			// Move past the string block after noting where it starts.
			ba.position += strBytes;
			hasKeyColumn = (ba.Read_int()==1);
			int indexScheme = ba.Read_int();
			
			/// 读取索引
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new Cfgdrop_control[_rowCount];
			for (int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				// Each index entry pairs an ID with that row's offset inside the table data.
				arrRowDataPosition[i] = ba.Read_int();
			}
			/// 读表数据
			int tableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			// This leaves the stream just past this table's row data.
			ba.position += tableDataSize;
		}

		/// <summary>
		/// 读取指定行.
		/// </summary>
		private static void ReadRow(int rowIndex)
		{
            Cfgdrop_control.ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
        private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
            // The count rises before decoding and is the value CacheAll compares with _rowCount.
            readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Example: table data starting at 64 and a stored position of 32 give 96 as the row
			// start.
			ba.position = tableDataOffset + dataPosition;
			Cfgdrop_control ret = new Cfgdrop_control();
            arrData[rowIndex] = ret;
            ret.m_dropid = id;
			// Four integers follow in storage order.
			ret.m_trigger_cycle=ba.Read_int();
			ret.m_server_limits=ba.Read_int();
			ret.m_personal_limits=ba.Read_int();
			ret.m_drop_cd=ba.Read_int();
		}
		/*static*/
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}

	

}
