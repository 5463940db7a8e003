/*
 * Holds a level-keyed table of three per-career distribution rules, each a jagged int array, and
 * loads it with the same on-demand pattern as the other tables. FillBinary indexes the rows and
 * ReadRow builds one row at a time. GetKeysByLevel forces every row to be built, then picks a run
 * of consecutive row keys starting near a given level. GempropertyByCareer resolves a career to
 * its base career through Cfgplayer_desc and returns the matching rule column.
 */
namespace Database
{
	/// <summary>
	/// 物品属性升级配置
	/// </summary>
	public class Cfggem_level
	{
				/// <summary>
		/// 构造函数
		/// </summary>
		public Cfggem_level()
		{
			
		}
		
		private static int readedRowCount = 0;
		
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private static Cfggem_level[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		public const string fileName = "gem_level";
		
		// 等级
		private int m_level;
		/// <summary>
		/// 等级
		/// </summary>
		public int level
		{
			get
			{
				return m_level;
			}
		}
		
		// 战士分配规则
		private int[][] m_warrior;
		/// <summary>
		/// 战士分配规则
		/// </summary>
		public int[][] warrior
		{
			get
			{
				return m_warrior;
			}
		}
		
		// 魔法师分配规则
		private int[][] m_Mage;
		/// <summary>
		/// 魔法师分配规则
		/// </summary>
		public int[][] Mage
		{
			get
			{
				return m_Mage;
			}
		}
		
		// 射手分配规则
		private int[][] m_assassin;
		/// <summary>
		/// 射手分配规则
		/// </summary>
		public int[][] assassin
		{
			get
			{
				return m_assassin;
			}
		}
		
		public static Cfggem_level Get(int v)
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
		public static Cfggem_level[] GetAll()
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
			
			arrData = new Cfggem_level[_rowCount];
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
		/// The row key is stored as m_level. The three 2D arrays are then read in the order
		/// warrior, Mage, assassin, which must match the binary layout.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			
			++readedRowCount;
			
			ByteArray ba = ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			
			Cfggem_level data = new Cfggem_level();
			arrData[rowIndex] = data;
			data.m_level = id;
			data.m_warrior = ba.Read_int_array_2d();
			data.m_Mage = ba.Read_int_array_2d();
			data.m_assassin = ba.Read_int_array_2d();
		}
		
		
		/// <summary>
		/// 依照等级获取通用数据
		/// <param name="level">角色等级</param>
		/// <param name="getNum">取值数量</param>
		/// </summary>
		public static System.Collections.Generic.List<int> GetKeysByLevel(int level, int getNum)
		{
			// Every row must already be built, because the loop reads arrData[i] directly instead
			// of going through Get.
			CacheAll();
			System.Collections.Generic.List<int> keysList = new System.Collections.Generic.List<int>();
		
			// Picks the start row and copies up to getNum keys from it onward. Example with row
			// levels 10, 20, 30: level 15 with getNum 2 starts at row 0 (since 15 < 20) and gives
			// [10, 20]. Level 5 starts at row 0 and also gives [10, 20]. Level 25 with getNum 3
			// starts at row 1, gives [20, 30], and stops at the end of the table. Level 35 reaches
			// the last row and gives [30]. A getNum of 0 gives an empty list.
			for (int i = 0; i < _rowCount; i++)
			{
				if(level < arrData[i].m_level)
				{
					for (int j=0; j<getNum; j++)
					{
						if((i+j) >= _rowCount)
							return keysList;
					  keysList.Add(arrData[i+j].m_level);
					}
					break;
				}
				else if(((i+1) < _rowCount) && (level < arrData[i+1].m_level))
				{
					for (int j=0; j<getNum; j++)
					{
						if((i+j) >= _rowCount)
							return keysList;
					  keysList.Add(arrData[i+j].m_level);
					}
					break;
				}
				else if((i+1) >= _rowCount)
				{
					// Only the final row is added here, whatever getNum is.
					keysList.Add(arrData[i].m_level);
					break;
				}
			}
			return keysList;
		}
		
		/// <summary>
		/// 根据职业获取相关分配规则
		/// </summary>
		/// <returns>The by career.</returns>
		/// <param name="career">Career.</param>
		public int[][] GempropertyByCareer(int career)
		{
			// A base career of 101 selects warrior, 201 selects Mage and 301 selects assassin; any
			// other value returns null.
			int baseCareer = Cfgplayer_desc.GetBaseCareer(career);
			switch(baseCareer)
			{
			case 101:
				return m_warrior;
			case 201:
				return m_Mage;
			case 301:
				return m_assassin;
			default:
				return null;
			}
		}
		
	}
}
