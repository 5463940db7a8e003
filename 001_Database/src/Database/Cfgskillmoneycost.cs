/*
 * Serves the skill money cost table, giving the silver needed to upgrade a skill at a level, from
 * a shared binary buffer. FillBinary records keys and row offsets. Get, GetAll and CacheAll call
 * ReadRow, which parses a row from ConfigManager.baAll on first need and caches it.
 */
namespace Database
{
	///<summary>
	/// [skillmoneycost] 技能消耗金钱表
	///</summary>
	public class Cfgskillmoneycost
	{
		public const string fileName = @"skillmoneycost";

		/// <summary> 技能ID </summary>
		public int SkillID
		{
			get
			{
				return m_SkillID;
			}
		}
		private int m_SkillID;
		
		/// <summary> 等级 </summary>
		public int level
		{
			get
			{
				return m_level;
			}
		}
		private int m_level;
		
		/// <summary> 升级需要花费的银币 </summary>
		public int Money
		{
			get
			{
				return m_Money;
			}
		}
		private int m_Money;

		/// <summary>
		/// Matches v against the key list, which ReadRow copies into SkillID. Only the first
		/// matching row is returned, and a miss gives null.
		/// </summary>
		public static Cfgskillmoneycost Get( int v )
		{
			for(int i=0;i<_rowCount;i++)
			{
				if( arrID[i]==v )
				{
					if( arrData[i]==null )
					{
						ReadRow( arrID[i], i, arrRowDataPosition[i] );
					}
					return arrData[i];
				}
			}
			return null;
		}

		public static Cfgskillmoneycost[] GetAll()
		{
			// Parses all rows, then returns the internal array itself.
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
		/// 联络表格数据，将所有行信息缓存起来。如果不这么做的话，当一项功能要读表中绝大部分的行时，
		/// 会进行N次的查找。这个方法要使用的话，请在所有ConfigManager.InitModule()调用之后，避免读取到未初始化模块中表格的数据
		/// </summary>
		public static bool CacheAll()
		{
			// Returns at once when every row has already been parsed.
			if( readedRowCount>=_rowCount )
			{
				return true;
			}

			for(int i=0;i<_rowCount;i++)
			{
				if( arrData[i]==null )
				{
					ReadRow( arrID[i], i, arrRowDataPosition[i] );
				}
			}
			return true;
		}


		internal static void Clear()
		{
			arrData = null;

			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// Reads the header in fixed order: row count, string block, key flag, key size, (key,
			// offset) pairs, row block length.
			_rowCount = ba.Read_int();

			int strLength = ba.Read_int();
			// 跳过字符串数据
			stringDataOffset = ba.position;
			ba.position += strLength;

			hasKeyColumn = (ba.Read_int()==1);

			int rowIDSize = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgskillmoneycost[_rowCount];
	
			// id的每个int后面紧挨着在数据体中的位置
			for(int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
	
			
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			// ba ends past this table's rows, which stay unparsed until requested.
			ba.position += tableDataLength;
		}
		
		private static void ReadRow( int rowIndex )
		{
			ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex] );
		}
		
		private static void ReadRow( int id, int rowIndex, int dataPosition )
		{
			// Without a recorded row block the slot remains null.
			if( tableDataOffset == -1 )
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgskillmoneycost data = new Cfgskillmoneycost();
			arrData[rowIndex] = data;
			// The key list supplies SkillID; the row block holds only level and Money, in that
			// order.
			data.m_SkillID = id;
			data.m_level = ba.Read_int();
			data.m_Money = ba.Read_int();
		}

		private static Cfgskillmoneycost[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static bool hasKeyColumn;	
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
}
}
