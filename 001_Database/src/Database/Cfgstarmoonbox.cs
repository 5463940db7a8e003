/*
 * Provides a reward table with a jackpot and a random item value per key, decoded on demand from
 * the shared binary config buffer. FillBinary reads the row index, and Get, GetAll and CacheAll
 * decode rows through ReadRow into the static cache.
 */
namespace Database
{
	public class Cfgstarmoonbox
	{
		public const string fileName = "starmoonbox";
		
		private static Cfgstarmoonbox[] arrData;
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

		/// <summary>大奖</summary>
		private int m_jackpot;
		public int jackpot {
			get {
				return m_jackpot;
			}
		}

		/// <summary>随机奖品</summary>
		private int m_item;
		public int item {
			get {
				return m_item;
			}
		}

		/// <summary>缓存或查找一条数据，会自动读取并缓存于arrData(根据id查找)</summary>
		public static Cfgstarmoonbox Get(int v)
		{
			// Matching stops at the first equal key, so if the index holds a key twice, later rows
			// with that key cannot be reached through Get.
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
		public static Cfgstarmoonbox[] GetAll()
		{
			// Returns the shared cache array itself, so every caller sees the same row instances.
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
			int stringDataLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataLen;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			
			arrID = new int[_rowCount];
	arrRowDataPosition = new int[_rowCount];
	
			arrData = new Cfgstarmoonbox[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLen = ba.Read_int();
			tableDataOffset = ba.position;
			// Moving past the table bytes leaves the buffer at whatever follows this table.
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
			ba.position = tableDataOffset + dataPosition;
			Cfgstarmoonbox data = arrData[rowIndex] = new Cfgstarmoonbox();
			data.m_id = id;
			// The id comes from the index, not the row bytes; only jackpot and item are stored in
			// each row.
			data.m_jackpot = ba.Read_int();
			data.m_item = ba.Read_int();
		}

		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
