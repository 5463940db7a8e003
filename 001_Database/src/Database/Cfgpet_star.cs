/*
 * Holds the pet star table: for each star level and quality, it stores five flat stat values. Rows
 * are keyed by star level in the index and decoded lazily from ConfigManager.baAll into a static
 * array by Get, GetAll or CacheAll. GetStarByStarAndQuality decodes the whole table, then returns
 * the row matching both star and quality.
 */
namespace Database
{
	/// <summary>
	/// 宠物星级表
	/// petStar:星级
	/// petQuality:品质等级
	/// MaxHP2：blood血值
	/// PhysicalAttack：PA物攻
	/// MagicAttack：MA技攻
	/// PhysicalDefence：PD物防
	/// MagicDefence：MD技防
	/// </summary>
	public class Cfgpet_star
	{
		public const string fileName = "pet_star";

		private static Cfgpet_star[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static  int stringDataOffset = -1;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		/// <summary>
		/// Taken from the index key, which can repeat across qualities for the same star level.
		/// </summary>
		private int m_petStar;
		private int m_petQuality;
		private int m_MaxHP2;
		private int m_PhysicalAttack;
		private int m_MagicAttack;
		private int m_PhysicalDefence;
		private int m_MagicDefence;

		private static void ParseEx(Cfgpet_star data)
		{
		}

		public  int petStar
		{
			get
			{
				return m_petStar;
			}
		}

		public  int petQuality
		{
			get
			{
				return m_petQuality;
			}
		}

		public  int MaxHP2
		{
			get
			{
				return m_MaxHP2;
			}
		}

		public  int PhysicalAttack
		{
			get
			{
				return m_PhysicalAttack;
			}
		}

		public  int MagicAttack
		{
			get
			{
				return m_MagicAttack;
			}
		}

		public  int PhysicalDefence
		{
			get
			{
				return m_PhysicalDefence;
			}
		}

		public  int MagicDefence
		{
			get
			{
				return m_MagicDefence;
			}
		}

		/// <summary>
		/// Matches only the star level, so with several qualities per star, the first row in file
		/// order is returned; an unknown star returns null.
		/// </summary>
		public static Cfgpet_star Get(int v)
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

		public static Cfgpet_star[] GetAll()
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
		/// Decodes any undecoded rows and always returns true; the counter check lets repeated
		/// calls return without scanning.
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

		/// <summary>
		/// Records the string and row data block starts and reads the id and offset index; row
		/// fields are not decoded here.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			int blockSize;
			int dataOffset;
			
			_rowCount = ba.Read_int();

			blockSize = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += blockSize;

			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();

			

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgpet_star[_rowCount];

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

		/// <summary>
		/// Seeks ConfigManager.baAll to tableDataOffset plus the row offset, so with 500 and 36 the
		/// quality int is read from byte 536.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;

			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgpet_star data = new Cfgpet_star();
			arrData[rowIndex] = data;
			
			// The star level comes from the index, so the row bytes start with quality followed by
			// the five stats.
			data.m_petStar = id;
			data.m_petQuality = ba.Read_int();
			data.m_MaxHP2 = ba.Read_int();
			data.m_PhysicalAttack = ba.Read_int();
			data.m_MagicAttack = ba.Read_int();
			data.m_PhysicalDefence = ba.Read_int();
			data.m_MagicDefence = ba.Read_int();

			ParseEx(data);
		}
		/// <summary>
		/// 根据星级和品质获取一条星级表数据
		/// </summary>
		/// <returns>星级表数据</returns>
		/// <param name="star">Star.</param>
		/// <param name="quality">Quality.</param>
		public  static Cfgpet_star GetStarByStarAndQuality(int star, int quality)
		{
			// The full decode is needed because the loop reads fields from every slot directly.
			CacheAll();
			
			Cfgpet_star data = null;
			
			// Returns the first row whose star and quality both match; for example, star 4 with
			// quality 2 passes over a row with star 4 and quality 1. If no row matches, it returns
			// null.
			for (int i = 0; i < _rowCount; i++)
			{
				data = arrData[i];
				if (data.m_petStar == star && data.m_petQuality == quality)
				{
					return data;
				}
			}
			
			return null;
		}
	}
}
