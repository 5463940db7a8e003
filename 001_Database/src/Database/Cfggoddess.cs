/*
 * Holds an id-keyed table describing three monster groups and a boss group. Each group is a 2D id
 * array and a count; the three monster groups also have a cd value, and the row ends with an
 * interval. FillBinary records the row count, the keys, the per-row offsets and the section
 * starts. Get and CacheAll turn rows into objects on demand through ReadRow. The built objects are
 * shared, and every caller gets the same instance.
 */
namespace Database
{
	/// <summary>
	/// 女神神像物品
	/// </summary>
	public class Cfggoddess
	{
				/// <summary>
		/// 构造函数
		/// </summary>
		public Cfggoddess()
		{
			
		}
		
		/// <summary>
		/// Counts the rows built so far.
		/// </summary>
		private static int readedRowCount = 0;
		
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private static Cfggoddess[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		public const string fileName = "goddess";
		
		// id
		private int m_Id;
		/// <summary>
		/// id
		/// </summary>
		public int Id
		{
			get
			{
				return m_Id;
			}
		}
		
		// 怪物1
		private int[][] m_MonsterA_ID;
		/// <summary>
		/// 怪物1
		/// </summary>
		public int[][] MonsterA_ID
		{
			get
			{
				return m_MonsterA_ID;
			}
		}
		
		// 怪物1数量
		private int m_MonsterA_num;
		/// <summary>
		/// 怪物1数量
		/// </summary>
		public int MonsterA_num
		{
			get
			{
				return m_MonsterA_num;
			}
		}
		
		// 怪物1CD
		private int m_MonsterA_cd;
		/// <summary>
		/// 怪物1CD
		/// </summary>
		public int MonsterA_cd
		{
			get
			{
				return m_MonsterA_cd;
			}
		}
		
		// 怪物2
		private int[][] m_MonsterB_ID;
		/// <summary>
		/// 怪物2
		/// </summary>
		public int[][] MonsterB_ID
		{
			get
			{
				return m_MonsterB_ID;
			}
		}
		
		// 怪物2数量
		private int m_MonsterB_num;
		/// <summary>
		/// 怪物2数量
		/// </summary>
		public int MonsterB_num
		{
			get
			{
				return m_MonsterB_num;
			}
		}
		
		// 怪物2CD
		private int m_MonsterB_cd;
		/// <summary>
		/// 怪物2CD
		/// </summary>
		public int MonsterB_cd
		{
			get
			{
				return m_MonsterB_cd;
			}
		}
		
		// 怪物3
		private int[][] m_MonsterC_ID;
		/// <summary>
		/// 怪物3
		/// </summary>
		public int[][] MonsterC_ID
		{
			get
			{
				return m_MonsterC_ID;
			}
		}
		
		// 怪物3数量
		private int m_MonsterC_num;
		/// <summary>
		/// 怪物3数量
		/// </summary>
		public int MonsterC_num
		{
			get
			{
				return m_MonsterC_num;
			}
		}
		
		// 怪物3CD
		private int m_MonsterC_cd;
		/// <summary>
		/// 怪物3CD
		/// </summary>
		public int MonsterC_cd
		{
			get
			{
				return m_MonsterC_cd;
			}
		}
		
		// BOSS
		private int[][] m_Boss_ID;
		/// <summary>
		/// BOSS
		/// </summary>
		public int[][] Boss_ID
		{
			get
			{
				return m_Boss_ID;
			}
		}
		
		// BOSS数量
		private int m_Boss_num;
		/// <summary>
		/// BOSS数量
		/// </summary>
		public int Boss_num
		{
			get
			{
				return m_Boss_num;
			}
		}
		
		// 间隔
		private int m_interval;
		/// <summary>
		/// 间隔
		/// </summary>
		public int interval
		{
			get
			{
				return m_interval;
			}
		}
		
		/// <summary>
		/// Example: with keys 7, 9 and 12, Get(9) matches at slot 1. It builds that row once if it
		/// is still null and returns it; Get(8) returns null.
		/// </summary>
		public static Cfggoddess Get(int v)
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
		public static Cfggoddess[] GetAll()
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
		/// Example: with 5 rows of which Get has already built 2, readedRowCount is 2, so the loop
		/// builds the other 3. The next call returns at once because the count has reached 5.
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
		/// Example: a table of 3 rows stores 3 (key, offset) pairs after the key flag and table
		/// length, and then the table data length.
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
			
			arrData = new Cfggoddess[_rowCount];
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
		/// Changes the position of the shared ConfigManager.baAll to this row's start, so any
		/// reader that relies on that position must set it again afterward.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			
			++readedRowCount;
			
			ByteArray ba = ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			
			Cfggoddess data = new Cfggoddess();
			arrData[rowIndex] = data;
			// The row key is stored as m_Id. Every monster group then reads a 2D array, a count
			// and a cd, in that order.
			data.m_Id = id;
			data.m_MonsterA_ID = ba.Read_int_array_2d();
			data.m_MonsterA_num = ba.Read_int();
			data.m_MonsterA_cd = ba.Read_int();
			data.m_MonsterB_ID = ba.Read_int_array_2d();
			data.m_MonsterB_num = ba.Read_int();
			data.m_MonsterB_cd = ba.Read_int();
			data.m_MonsterC_ID = ba.Read_int_array_2d();
			data.m_MonsterC_num = ba.Read_int();
			data.m_MonsterC_cd = ba.Read_int();
			// The boss group has no cd column, so its count is followed directly by the interval.
			data.m_Boss_ID = ba.Read_int_array_2d();
			data.m_Boss_num = ba.Read_int();
			data.m_interval = ba.Read_int();
		}
	}
}
