/*
 * Holds a wave-spawn configuration table that is read from a packed binary buffer, with each row
 * decoded only when first needed. FillBinary must run first: it records each row's key and byte
 * offset, then skips past the string and table sections. Get and CacheAll then call ReadRow.
 * ReadRow seeks ConfigManager.baAll to the table offset plus the row offset and decodes one
 * instance into the shared static arrData cache. readedRowCount tracks how many rows have been
 * decoded, so CacheAll can stop early.
 */
namespace Database
{
	public class Cfgspecialinstance
	{
		public const string fileName = "specialinstance";
		
		/// <summary>
		/// One slot per row, in file order; a slot stays null until ReadRow fills it.
		/// </summary>
		private static Cfgspecialinstance[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		//cfg定义
		
		private int m_id;
		public int id {
			get {
				return m_id;
			}
		}

		/// <summary>波次</summary>
		private int m_turn;
		public int turn {
			get {
				return m_turn;
			}
		}

		/// <summary>boss是否出现标记</summary>
		private int m_boss;
		public int boss {
			get {
				return m_boss;
			}
		}

		/// <summary>怪物1_刷怪点+怪物id</summary>
		private int[][] m_monster_way1;
		public int[][] monster_way1 {
			get {
				return m_monster_way1;
			}
		}

		/// <summary>每次怪物刷新的时间</summary>
		private float m_time;
		public float time {
			get {
				return m_time;
			}
		}

		/// <summary>波次时间</summary>
		private int m_time_turn;
		public int time_turn {
			get {
				return m_time_turn;
			}
		}

		/// <summary>单局时间</summary>
		private int m_time_over;
		public int time_over {
			get {
				return m_time_over;
			}
		}

		/// <summary>道具刷新(3%)</summary>
		private int[][] m_item;
		public int[][] item {
			get {
				return m_item;
			}
		}

		/// <summary>升级1_数组1(id+数量)</summary>
		private int[][] m_levelup_1;
		public int[][] levelup_1 {
			get {
				return m_levelup_1;
			}
		}

		/// <summary>升级1_数组2(id+数量)</summary>
		private int[][] m_levelup_2;
		public int[][] levelup_2 {
			get {
				return m_levelup_2;
			}
		}

		/// <summary>升级1_数组3(id+数量)</summary>
		private int[][] m_levelup_3;
		public int[][] levelup_3 {
			get {
				return m_levelup_3;
			}
		}

		/// <summary>缓存或查找一条数据，会自动读取并缓存于arrData(根据id查找)</summary>
		public static Cfgspecialinstance Get(int v)
		{
			// Linear search over the keys, so cost grows with row count. For keys {3, 5, 9},
			// Get(5) stops at index 1, decodes that row on first use and returns it. A key that is
			// not present returns null.
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrID[i] == v)
				{
					if (arrData[i] == null)
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					return arrData[i];
				}
			}
			return null;
		}

		/// <summary>获取所有行，会读取并缓存整表arrData</summary>
		public static Cfgspecialinstance[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		/// <summary>行数</summary>
		public static int rowCount
		{
			get
			{
				return _rowCount;
			}
		}
		
		/// <summary>缓存所有行</summary>
		public static bool CacheAll()
		{
			// ReadRow only runs for null slots, so each row is counted once, and a count equal to
			// the row count means every slot is filled.
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; i++)
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		internal static void FillBinary(ByteArray ba)
		{
			// Header order is fixed: row count, string-section length, string bytes, key-column
			// flag, then one int that is read and discarded.
			_rowCount = ba.Read_int();
			int stringDataLen = ba.Read_int();
			stringDataOffset = ba.position;
			// The position jumps over the string bytes; only their start offset is kept.
			ba.position += stringDataLen;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			
			arrID = new int[_rowCount];
	arrRowDataPosition = new int[_rowCount];
	
			arrData = new Cfgspecialinstance[_rowCount];
			// Each index entry is an (id, offset) pair, and the offset is relative to the table
			// data start captured below.
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLen = ba.Read_int();
			tableDataOffset = ba.position;
			// Leaves the buffer just past this table, so the next table can be read from there.
			ba.position += tableDataLen;
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			// Without a recorded table offset the row is not decoded and its slot stays null.
			if (tableDataOffset == -1)
				return;
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;
			Cfgspecialinstance data = arrData[rowIndex] = new Cfgspecialinstance();
			data.m_id = id;
			// Fields are read back to back in column order; reordering these calls would misalign
			// every value after the change.
			data.m_turn = ba.Read_int();
			data.m_boss = ba.Read_int();
			data.m_monster_way1 = ba.Read_int_array_2d();
			data.m_time = ba.Read_float();
			data.m_time_turn = ba.Read_int();
			data.m_time_over = ba.Read_int();
			data.m_item = ba.Read_int_array_2d();
			data.m_levelup_1 = ba.Read_int_array_2d();
			data.m_levelup_2 = ba.Read_int_array_2d();
			data.m_levelup_3 = ba.Read_int_array_2d();
		}

		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
