/*
 * Holds the pvp stage table. Each row has a type, a localized name, a level, a resource string,
 * map coordinates, a drop item, two jagged drop arrays, a time and an integral value. Rows are
 * decoded on demand from ConfigManager.baAll into a static cache. The resource string is the
 * exception: it is stored as an offset into the table's string block and is read only the first
 * time its getter runs.
 */
namespace Database
{
	/// <summary>
	/// pvp主数据表
	/// </summary>
	public class Cfgpet_pvp
	{
		public const string fileName = "pet_pvp";

		private static Cfgpet_pvp[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static  int stringDataOffset = -1;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private int m_id;
		private int m_type;
		private string m_name;
		private int m_level;
		private string m_res;
		/// <summary>
		/// State of res: -2 means it is already resolved into m_res, -1 means it has no string, and
		/// any other value is an offset from stringDataOffset.
		/// </summary>
		private int m_res_ba_pos;
		private int m_petmapx;
		private int m_petmapy;
		private int m_drop_item;
		private int[][] m_drop_money;
		private int[][] m_drop_show;
		private int m_time;
		private int m_integral;

		public  int id
		{
			get
			{
				return m_id;
			}
		}

		public  int type
		{
			get
			{
				return m_type;
			}
		}

		public  string name
		{
			get
			{
				return m_name;
			}
		}

		public  int level
		{
			get
			{
				return m_level;
			}
		}

		/// <summary>
		/// Resolves the string once, then returns the cached value; for example, an offset of 40
		/// with stringDataOffset 1000 reads the string at byte 1040, then the marker becomes -2.
		/// </summary>
		public  string res
		{
			get
			{
				if (m_res_ba_pos != -2)
				{
					if (m_res_ba_pos == -1)
					{
						m_res = "";
					}
					else
					{
						// Like ReadRow, this getter repositions ConfigManager.baAll.
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_res_ba_pos;
						m_res = ba.Read_string();
					}
					
					m_res_ba_pos = -2;
				}

				return m_res;
			}
		}

		public  int petmapx
		{
			get
			{
				return m_petmapx;
			}
		}

		public  int petmapy
		{
			get
			{
				return m_petmapy;
			}
		}

		public  int drop_item
		{
			get
			{
				return m_drop_item;
			}
		}

		public  int[][] drop_money
		{
			get
			{
				return m_drop_money;
			}
		}

		public  int[][] drop_show
		{
			get
			{
				return m_drop_show;
			}
		}

		public  int time
		{
			get
			{
				return m_time;
			}
		}

		public  int integral
		{
			get
			{
				return m_integral;
			}
		}

		/// <summary>
		/// Returns the first row whose id equals v, decoding it on first use, or null when no id
		/// matches.
		/// </summary>
		public static Cfgpet_pvp Get(int v)
		{
			int rowIndex;
			
			for (rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				if (arrID[rowIndex] == v)
				{
					if (arrData[rowIndex] == null)
						ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
					return arrData[rowIndex];
				}
			}

			return null;
		}

		public static Cfgpet_pvp[] GetAll()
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
		/// Always returns true; it skips the scan when readedRowCount already covers every row.
		/// </summary>
		public static  bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			
			for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				if (arrData[rowIndex] == null)
					ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
			}

			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}

		internal static void FillBinary(ByteArray ba)
		{
			int blockSize;
			int dataOffset;
			
			_rowCount = ba.Read_int();

			blockSize = ba.Read_int();
			// The res getter later adds each row's res offset to this recorded position.
			stringDataOffset = ba.position;
			ba.position += blockSize;

			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();

			

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgpet_pvp[_rowCount];

			for (int rowIndex = 0; rowIndex < _rowCount; rowIndex++)
			{
				arrID[rowIndex] = ba.Read_int();
				arrRowDataPosition[rowIndex] = ba.Read_int();
			}

			dataOffset = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += dataOffset;
			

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

			Cfgpet_pvp data = new Cfgpet_pvp();
			arrData[rowIndex] = data;
			
			data.m_id = id;
			data.m_type = ba.Read_int();
			data.m_name = ba.Read_localize();
			data.m_level = ba.Read_int();
			// Only the offset of res is taken from the row; the text stays in the string block
			// until it is requested.
			data.m_res_ba_pos = ba.Read_int();
			data.m_petmapx = ba.Read_int();
			data.m_petmapy = ba.Read_int();
			data.m_drop_item = ba.Read_int();
			// Both drop arrays are jagged int arrays read back to back, followed by time and
			// integral.
			data.m_drop_money = ba.Read_int_array_2d();
			data.m_drop_show = ba.Read_int_array_2d();
			data.m_time = ba.Read_int();
			data.m_integral = ba.Read_int();

			
		}
	}
}
