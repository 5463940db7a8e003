/*
 * Maps a level to an experience amount, reading rows lazily from the shared binary config buffer.
 * The row key doubles as the level: FillBinary stores it in arrID and ReadRow copies it into
 * m_Level, so Get(v) looks rows up by level.
 */
namespace Database
{
	public class CfgtalentExp
	{
		public const string fileName = "talentExp";
		
		private static CfgtalentExp[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		//cfg定义
		
		private int m_Level;
		public int Level {
			get {
				return m_Level;
			}
		}

		private int m_Exp;
		public int Exp {
			get {
				return m_Exp;
			}
		}

		/// <summary>缓存或查找一条数据，会自动读取并缓存于arrData(根据id查找)</summary>
		public static CfgtalentExp Get(int v)
		{
			// For keys {1, 2, 3}, Get(4) scans all three and returns null; no row is decoded for a
			// missing level.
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
		public static CfgtalentExp[] GetAll()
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
			// Once the decoded count reaches the row count the loop is skipped, so repeated GetAll
			// calls stay cheap.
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
			// This int is read only to advance past it before the index entries.
			ba.Read_int();
			
			arrID = new int[_rowCount];
	arrRowDataPosition = new int[_rowCount];
	
			arrData = new CfgtalentExp[_rowCount];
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
			ba.position = tableDataOffset + dataPosition;
			CfgtalentExp data = arrData[rowIndex] = new CfgtalentExp();
			// The level is the index key, not a value read from the row bytes.
			data.m_Level = id;
			// Exp is the only column stored in the row bytes.
			data.m_Exp = ba.Read_int();
		}

		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
	}
}
