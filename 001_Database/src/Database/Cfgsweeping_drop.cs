/*
 * Provides sweep reward and cost settings per key, decoded lazily from the shared binary config
 * buffer. FillBinary records each row's key and offset. ReadRow decodes a row into arrData the
 * first time Get or CacheAll reaches it. Three reward columns are stored as flat int arrays.
 */
namespace Database
{
	public class Cfgsweeping_drop
	{
		public const string fileName = "sweeping_drop";
		
		private static Cfgsweeping_drop[] arrData;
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

		/// <summary>经验</summary>
		private int m_exp;
		public int exp {
			get {
				return m_exp;
			}
		}

		/// <summary>金装（货币，数量）</summary>
		private int[] m_gold;
		public int[] gold {
			get {
				return m_gold;
			}
		}

		/// <summary>紫装（货币，数量）</summary>
		private int[] m_purple;
		public int[] purple {
			get {
				return m_purple;
			}
		}

		/// <summary>金装（货币，数量）</summary>
		private int[] m_golden;
		public int[] golden {
			get {
				return m_golden;
			}
		}

		/// <summary>概率（三位小数）</summary>
		private int m_drop;
		public int drop {
			get {
				return m_drop;
			}
		}

		/// <summary>费用</summary>
		private int m_cost_money;
		public int cost_money {
			get {
				return m_cost_money;
			}
		}

		/// <summary>缓存或查找一条数据，会自动读取并缓存于arrData(根据id查找)</summary>
		public static Cfgsweeping_drop Get(int v)
		{
			for (int i = 0; i < _rowCount; i++)
			{
				// The first index entry equal to v wins, and its row is decoded at most once.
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
		public static Cfgsweeping_drop[] GetAll()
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
			// Once every row has been decoded, GetAll returns the array without touching the
			// buffer.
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
			_rowCount = ba.Read_int();
			// Only the start of the string section is remembered; rows in this table read no
			// string column, so these bytes are just skipped.
			int stringDataLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLen;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			
			arrID = new int[_rowCount];
	arrRowDataPosition = new int[_rowCount];
	
			arrData = new Cfgsweeping_drop[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLen = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataLen;
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// The row offset is added to the table start recorded by FillBinary, giving an
			// absolute position in the shared buffer.
			ba.position = tableDataOffset + dataPosition;
			Cfgsweeping_drop data = arrData[rowIndex] = new Cfgsweeping_drop();
			data.m_id = id;
			data.m_exp = ba.Read_int();
			// gold, purple and golden are read as flat int arrays in that order, and each must
			// match its column position in the binary row.
			data.m_gold = ba.Read_int_array();
			data.m_purple = ba.Read_int_array();
			data.m_golden = ba.Read_int_array();
			data.m_drop = ba.Read_int();
			data.m_cost_money = ba.Read_int();
		}

		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
