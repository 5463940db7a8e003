/*
 * Holds a table keyed by round number; each row has a turn value and a 2D array of monsters.
 * FillBinary indexes where the rows sit in the shared buffer. ReadRow decodes a row when Get or
 * CacheAll first needs it, and the object is kept until Clear.
 */
namespace Database
{
	/// <summary>
	/// 金龙答题活动
	/// </summary>
	public class CfggoldDragon
	{
				/// <summary>
		/// 构造函数
		/// </summary>
		public CfggoldDragon()
		{
			
		}
		
		private static int readedRowCount = 0;
		
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		private static CfggoldDragon[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		public const string fileName = "goldDragon";
		
		// 回合
		private int m_level;
		/// <summary>
		/// 回合
		/// </summary>
		public int level
		{
			get
			{
				return m_level;
			}
		}
		
		// 消灭玩家回合
		private int m_turn;
		/// <summary>
		/// 消灭玩家回合
		/// </summary>
		public int turn
		{
			get
			{
				return m_turn;
			}
		}
		
		// 回合冲锋怪物及数量
		private int[][] m_monster;
		/// <summary>
		/// 回合冲锋怪物及数量
		/// </summary>
		public int[][] monster
		{
			get
			{
				return m_monster;
			}
		}
		
		/// <summary>
		/// Searches keys in stored order. Example: with rounds 1, 2 and 3, Get(2) builds slot 1 on
		/// its first call and returns the cached object afterward; Get(4) returns null.
		/// </summary>
		public static CfggoldDragon Get(int v)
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
		public static CfggoldDragon[] GetAll()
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
		/// Fills only the slots still null; true is returned on every path.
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
		/// After this call, rows cannot be built again until FillBinary allocates a new arrData.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// The table length field is read only to move past it. The position ends past the table
		/// data, ready for whatever follows in the buffer.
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
			
			arrData = new CfggoldDragon[_rowCount];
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
		/// The round key becomes m_level, followed by one int and one 2D int array.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
				return;
			
			++readedRowCount;
			
			ByteArray ba = ConfigManager.baAll;
			
			ba.position = tableDataOffset + dataPosition;
			
			CfggoldDragon data = new CfggoldDragon();
			arrData[rowIndex] = data;
			data.m_level = id;
			data.m_turn = ba.Read_int();
			data.m_monster = ba.Read_int_array_2d();
		}
	}
}
