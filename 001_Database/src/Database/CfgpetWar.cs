/*
 * Describes pet battle stages, one row per stage id. Each row has chapter and point numbers, a
 * localized chapter name, a cost, monster and icon id arrays, a power limit, gift and drop values,
 * experience, money, a next stage id and a roundoff value. FillBinary indexes the rows, and Get,
 * GetAll or CacheAll decode them lazily into a static cache, each reading from ConfigManager.baAll
 * at the row's stored offset.
 */
namespace Database
{
	/// <summary>
	/// id:arm_id
	/// chapter：章节
	/// chapterName：关卡名
	/// Point：关卡id
	/// cost：消耗体力
	/// money：超出book时的币的数量，即地图关卡中怪的数量
	/// MonsterIcon：怪的icon，怪的icon在集成时怪物数量改动需要对应怪的icon数改动
	/// Monsterpower：怪的限制能力值，超过该值就不出相应的怪物，一个怪的图标对应一个限制能力值
	/// exp：加的经验值
	/// nextarm：下一关，如果是正数则为下一关的难度，如果为负数则是下一章普通关
	/// Gift_1：概率掉落宠物ID
	/// Dorpid：掉落宠物ID【地图关卡用，随机出现】
	/// </summary>
	public class CfgpetWar
	{
		public const string fileName = "petWar";

		/// <summary>
		/// Decoded stages by file row; entries stay null until their row is first read.
		/// </summary>
		private static CfgpetWar[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static  int stringDataOffset = -1;
		private static int _rowCount = 0;
		private static bool hasKeyColumn = false;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private int m_id;
		private int m_chapter;
		private string m_chapterName;
		private int m_point;
		private int m_cost;
		private int[] m_monster;
		private int[] m_monstericon;
		private int m_monsterpower;
		private int[] m_gift_1;
		private int m_dorpid;
		private int m_exp;
		private int m_money;
		private int m_nextid;
		private int m_roundoff;

		public  int id
		{
			get
			{
				return m_id;
			}
		}

		public  int chapter
		{
			get
			{
				return m_chapter;
			}
		}

		public  string chapterName
		{
			get
			{
				return m_chapterName;
			}
		}

		public  int point
		{
			get
			{
				return m_point;
			}
		}

		public  int cost
		{
			get
			{
				return m_cost;
			}
		}

		public  int[] monster
		{
			get
			{
				return m_monster;
			}
		}

		public  int[] monstericon
		{
			get
			{
				return m_monstericon;
			}
		}

		public  int monsterpower
		{
			get
			{
				return m_monsterpower;
			}
		}

		public  int[] gift_1
		{
			get
			{
				return m_gift_1;
			}
		}

		public  int dorpid
		{
			get
			{
				return m_dorpid;
			}
		}

		public  int exp
		{
			get
			{
				return m_exp;
			}
		}

		public  int money
		{
			get
			{
				return m_money;
			}
		}

		public  int nextid
		{
			get
			{
				return m_nextid;
			}
		}

		public  int roundoff
		{
			get
			{
				return m_roundoff;
			}
		}

		/// <summary>
		/// Matches v against the stage ids recorded in the index; a miss returns null without
		/// touching the buffer.
		/// </summary>
		public static CfgpetWar Get(int v)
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

		public static CfgpetWar[] GetAll()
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
		/// Once readedRowCount reaches _rowCount, later calls return at once; otherwise each null
		/// slot is decoded, so 5 rows with 2 already read lead to 3 more ReadRow calls.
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
		/// Fills arrID and arrRowDataPosition and records where the string and row data blocks
		/// begin, skipping both blocks without decoding them.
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
			arrData = new CfgpetWar[_rowCount];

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

			// The lookups here only reach ReadRow for null slots, so this count tracks the number
			// of decoded rows.
			readedRowCount++;

			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			CfgpetWar data = new CfgpetWar();
			arrData[rowIndex] = data;
			
			data.m_id = id;
			// Column order in the binary is: chapter, localized name, point, cost, monster array,
			// icon array, power, gift array, then five ints. Moving any read shifts every field
			// after it.
			data.m_chapter = ba.Read_int();
			// Read_localize advances the buffer like the other reads, so it has to stay between
			// chapter and point.
			data.m_chapterName = ba.Read_localize();
			data.m_point = ba.Read_int();
			data.m_cost = ba.Read_int();
			data.m_monster = ba.Read_int_array();
			data.m_monstericon = ba.Read_int_array();
			data.m_monsterpower = ba.Read_int();
			data.m_gift_1 = ba.Read_int_array();
			data.m_dorpid = ba.Read_int();
			data.m_exp = ba.Read_int();
			data.m_money = ba.Read_int();
			data.m_nextid = ba.Read_int();
			data.m_roundoff = ba.Read_int();

			
		}
	}
}
