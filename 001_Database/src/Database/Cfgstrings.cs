/*
 * Holds a text table whose rows come from two byte sections kept by this class rather than from
 * ConfigManager.baAll. FillBinary reads the string section into baStringData and the table section
 * into baTableData. ReadRow decodes a row's text and stores only the position of its id, and the
 * id getter reads that string on first access. Once every row has been decoded, the table section
 * is released.
 */
namespace Database
{
	public class Cfgstrings
	{
		public const string fileName = "strings";
		
		private static Cfgstrings[] arrData;
		private static int readedRowCount;
		private static int _rowCount;
		
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		private static ByteArray baTableData;
		private static ByteArray baStringData;
		
		//cfg定义
		
		private string m_id;
		public string id {
			get {
				// m_id_ba_pos works as a state marker. -2 means the id is already decoded, -1
				// means an empty id, and any other value is the position of the string in
				// baStringData.
				if (m_id_ba_pos != -2) {
					baStringData.position = m_id_ba_pos;
					if (m_id_ba_pos == -1)
				 		m_id ="";
				 	else
				 		m_id = baStringData.Read_string();
				 	// Setting -2 caches the result, so later reads skip the buffer.
				 	m_id_ba_pos = -2;
				}
			 	return m_id;
			}
		}

		private string m_text;
		public string text {
			get {
				return m_text;
			}
		}

		/// <summary>缓存或查找一条数据，会自动读取并缓存于arrData(根据id查找)</summary>
		public static Cfgstrings Get(int v)
		{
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
		public static Cfgstrings[] GetAll()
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
			baStringData = ba.ReadByteArray();
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			
			arrID = new int[_rowCount];
	arrRowDataPosition = new int[_rowCount];
	
			arrData = new Cfgstrings[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			baTableData = ba.ReadByteArray();
		}

		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}

		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (baTableData==null)
				return;
			readedRowCount++;
			baTableData.position = dataPosition;
			Cfgstrings data = arrData[rowIndex] = new Cfgstrings();
			// Only the id's position is read here; the string itself is decoded later by the id
			// getter.
			data.m_id_ba_pos = baTableData.Read_int();
			
			data.m_text = baTableData.Read_localize();
			
			// After the last row is decoded the table bytes are dropped, and any later ReadRow
			// then returns early at the null check.
			if (readedRowCount >= _rowCount)
				baTableData = null;
		}

		private int m_id_ba_pos;
	}
}
