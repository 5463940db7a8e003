/*
 * Gives read access to the rows of one binary configuration table stored in ConfigManager.baAll.
 * FillBinary must run first. It records the row count, each row's key and byte offset, and where
 * the string and table sections begin. Get and CacheAll then build row objects only when they are
 * needed, through ReadRow, which seeks to a row's offset and reads its columns in a fixed order.
 * Built rows stay in arrData until Clear drops them.
 */
namespace Database
{
	/// <summary>
	/// 华丽外形表
	/// </summary>
	public class CfgGorgeous
	{
				/// <summary>
		/// 构造函数
		/// </summary>
		public CfgGorgeous()
		{
			
		}
		
		/// <summary>
		/// Counts rows built since the last load or Clear; CacheAll compares it with _rowCount to
		/// skip its scan once every row exists.
		/// </summary>
		private static int readedRowCount = 0;
		
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private static CfgGorgeous[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		public const string fileName = "Gorgeous";
		
		private int m_id;
		public int id
		{
			get
			{
				return m_id;
			}
		}

		// 等级
		private int m_unmber_G;
		public int unmber_G
		{
			get
			{
				return m_unmber_G;
			}
		}

		// 光效的模型变化
		private int m_Model_G;
		public int Model_G
		{
			get
			{
				return m_Model_G;
			}
		}

		// 冲压后近战变小还是***金币
		private float m_effects_G;
		public float effects_G
		{
			get
			{
				return m_effects_G;
			}
		}

		// 增加变形后X轴移动
		private int m_modelY;
		public int modelY
		{
			get
			{
				return m_modelY;
			}
		}

		// 开启被动技能
		private int[] m_Skill;
		public int[] Skill
		{
			get
			{
				return m_Skill;
			}
		}
		
		/// <summary>
		/// Searches the keys from the start, so when a key repeats only its first row is ever
		/// returned. A row is built on its first lookup, and a key that is not present returns
		/// null.
		/// </summary>
		public static CfgGorgeous Get(int v)
		{
			for (int i = 0; i < _rowCount; ++i)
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
		public static CfgGorgeous[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount
		{
			get
			{
				return _rowCount;
			}
		}
		/// <summary>
		/// Builds only the slots that are still null, so rows fetched earlier through Get are kept;
		/// returns true on every path.
		/// </summary>
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			
			for (int i = 0; i < _rowCount; ++i)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}
		
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// Reads the header in this order: row count, string section length, key flag, table
		/// length, one (key, offset) pair per row, then table data length. It leaves the position
		/// just past this table's data.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			// int cnt
			_rowCount = ba.Read_int();
			
			// stringLength
			int serverStringOffsetDelta = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += serverStringOffsetDelta;
			
			hasKeyColumn = ba.Read_int() == 1;
			
			// tableLength
			ba.Read_int();
			
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			
			arrData = new CfgGorgeous[_rowCount];
			for (int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			// int tableDataLength
			int tableDataLength = ba.Read_int();
			
			tableDataOffset = ba.position;
			ba.position += tableDataLength;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		/// <summary>
		/// Returns without building anything while tableDataOffset is still -1, meaning FillBinary
		/// has not run. The columns are read as int, int, float, int and int array, and this order
		/// must match the row layout in the binary.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			
			++readedRowCount;
			
			ByteArray ba = ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			
			CfgGorgeous data = new CfgGorgeous();
			arrData[rowIndex] = data;
			data.m_id = id;
			data.m_unmber_G = ba.Read_int();
			data.m_Model_G = ba.Read_int();
			data.m_effects_G = ba.Read_float();
			data.m_modelY = ba.Read_int();
			data.m_Skill = ba.Read_int_array();
		}
	}
}
