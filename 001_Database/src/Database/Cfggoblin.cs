/*
 * Holds a map-keyed table with refresh times, a monster id with position lists, and a boss id with
 * its own position lists. FillBinary indexes the rows inside the shared buffer. Get or CacheAll
 * then calls ReadRow, which decodes a row at the offset recorded for it. Rows are built at most
 * once until Clear.
 */
namespace Database
{
	/// <summary>
	/// 小地鼠活动配置
	/// </summary>
	public class Cfggoblin
	{
				/// <summary>
		/// 构造函数
		/// </summary>
		public Cfggoblin()
		{
			
		}
		
		private static int readedRowCount = 0;
		
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private static Cfggoblin[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		public const string fileName = "goblin";
		
		// 地图ID
		private int m_mapid;
		/// <summary>
		/// 地图ID
		/// </summary>
		public int mapid
		{
			get
			{
				return m_mapid;
			}
		}
		
		// 刷新时间
		private int[] m_refreshtime;
		/// <summary>
		/// 刷新时间
		/// </summary>
		public int[] refreshtime
		{
			get
			{
				return m_refreshtime;
			}
		}
		
		// 小怪ID
		private int m_monsterid;
		/// <summary>
		/// 小怪ID
		/// </summary>
		public int monsterid
		{
			get
			{
				return m_monsterid;
			}
		}
		
		// 超小怪坐标
		private int[][] m_refreshpos;
		/// <summary>
		/// 超小怪坐标
		/// </summary>
		public int[][] refreshpos
		{
			get
			{
				return m_refreshpos;
			}
		}
		
		// 巨大超小怪ID
		private int m_bossid;
		/// <summary>
		/// 巨大超小怪ID
		/// </summary>
		public int bossid
		{
			get
			{
				return m_bossid;
			}
		}
		
		// 巨大超小怪坐标
		private int[][] m_bossrefreshpos;
		/// <summary>
		/// 巨大超小怪坐标
		/// </summary>
		public int[][] bossrefreshpos
		{
			get
			{
				return m_bossrefreshpos;
			}
		}
		
		/// <summary>
		/// Searches the keys from the start; a key built earlier is returned from arrData without
		/// being read again, and an unknown key returns null.
		/// </summary>
		public static Cfggoblin Get(int v)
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
		public static Cfggoblin[] GetAll()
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
		/// Once readedRowCount reaches _rowCount, returns at once without scanning.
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
		
		/// <summary>
		/// Drops the built rows and resets the counter; the index arrays and offsets set by
		/// FillBinary are left as they are.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// The string section is skipped, not decoded, and its start is kept in stringDataOffset.
		/// The position ends just past the table data.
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
			
			arrData = new Cfggoblin[_rowCount];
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
		/// Seeks to tableDataOffset plus the row's offset inside ConfigManager.baAll, so FillBinary
		/// must have parsed that same buffer. The row key becomes m_mapid, and the columns follow
		/// in the order int array, int, 2D int array, int, 2D int array.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			
			++readedRowCount;
			
			ByteArray ba = ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			
			Cfggoblin data = new Cfggoblin();
			arrData[rowIndex] = data;
			data.m_mapid = id;
			data.m_refreshtime = ba.Read_int_array();
			data.m_monsterid = ba.Read_int();
			data.m_refreshpos = ba.Read_int_array_2d();
			data.m_bossid = ba.Read_int();
			data.m_bossrefreshpos = ba.Read_int_array_2d();
		}
	}
}
