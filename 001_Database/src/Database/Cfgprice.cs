/*
 * Keeps price rows, each holding an ID, a coin type, a buy price and a guild-boss buff price.
 * FillBinary indexes them, and Get or CacheAll decode them lazily from ConfigManager.baAll.
 */
namespace Database
{
	public class Cfgprice
	{
		public const string fileName = "price";
		private static Cfgprice[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;		
		private static int stringDataOffset = -1;
		private int m_id;
		private int m_coinType;
		private int m_coinBuy;
		private int m_guild_boss_buffprice;
		public int id
		{
			get {return m_id;}
		}
		public int coinType
		{
			get {return m_coinType;}
		}
		public int coinBuy
		{
			get {return m_coinBuy;}
		}
		public int guild_boss_buffprice
		{
			get {return m_guild_boss_buffprice;}
		}

    
		
		/// <summary>
		/// Linear scan of the keys. The first matching row is decoded on first use and cached, and
		/// an unknown ID gives null.
		/// </summary>
		public static Cfgprice Get(int v)
		{ 
			for(int i = 0; i < _rowCount; ++i)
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
		public static Cfgprice[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount
		{
			get { return _rowCount; }
		}
		/// <summary>
		/// 无条件地读取所有数据，以提高效率
		/// </summary>
		public static bool CacheAll()
		{
			// Skips the scan once ReadRow has run as many times as there are rows.
			if (readedRowCount >= _rowCount)
				return true;
				
			for(int i = 0; i < _rowCount; ++i)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}
		
		/// <summary>
		/// 清空数据
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
			
		}
		/// <summary>
		/// 将binary装入内存，注意装入后position不可变
		/// </summary>
		/// <param name="ba"></param>
		internal static void FillBinary(ByteArray ba)
		{
			// Reads the header and key index, skips the string and table blocks while recording
			// their start offsets, and leaves ba just past this table.
			_rowCount = ba.Read_int();
			int nStringDataSize = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += nStringDataSize;
			
			hasKeyColumn = ba.Read_int() == 1;
			int nIndexSize = ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgprice[_rowCount];

			for(int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int nTableDataSize = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += nTableDataSize;
			
		}
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
			readedRowCount++;
			
			ByteArray ba = ConfigManager.baAll;
			// Row offsets are relative to the table block start, so ConfigManager.baAll must
			// contain the same bytes that FillBinary indexed.
			ba.position = tableDataOffset + dataPosition;
			
			var data = new Cfgprice();
			arrData[rowIndex] = data;
			
			// The ID comes from the index. The three ints follow in table column order.
			data.m_id = id;
			data.m_coinType = ba.Read_int();
			data.m_coinBuy = ba.Read_int();
			data.m_guild_boss_buffprice = ba.Read_int();
		}

	}
}
