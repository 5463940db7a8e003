/*
 * Serves the skill level parameter table, keyed by level, from a shared binary buffer and parses
 * rows on demand. FillBinary records the row count, the level keys and each row's data offset.
 * Get, GetAll and CacheAll call ReadRow, which builds an instance from ConfigManager.baAll the
 * first time its row is needed. A row holds eight float coefficients; the string block is only
 * skipped over.
 */
namespace Database
{
	///<summary>
	/// [SkillLevelParam] 技能等级参数
	///</summary>
	public class CfgSkillLevelParam
	{
		public const string fileName = @"SkillLevelParam";

		/// <summary> 等级 </summary>
		public int level
		{
			get
			{
				return m_level;
			}
		}
		private int m_level;
		
		/// <summary> 暴击伤害概率参数，用于计算技能暴击概率 </summary>
		public float CritParam1
		{
			get
			{
				return m_CritParam1;
			}
		}
		private float m_CritParam1;
		
		/// <summary> 暴击伤害概率参数，用于计算技能暴击概率 </summary>
		public float CritParam2
		{
			get
			{
				return m_CritParam2;
			}
		}
		private float m_CritParam2;
		
		/// <summary> 闪避概率参数，用于计算技能闪避概率 </summary>
		public float DodgeParam1
		{
			get
			{
				return m_DodgeParam1;
			}
		}
		private float m_DodgeParam1;
		
		/// <summary> 闪避概率参数，用于计算技能闪避概率 </summary>
		public float DodgeParam2
		{
			get
			{
				return m_DodgeParam2;
			}
		}
		private float m_DodgeParam2;
		
		/// <summary> 破坏概率参数，用于计算技能破坏概率 </summary>
		public float BreakParam1
		{
			get
			{
				return m_BreakParam1;
			}
		}
		private float m_BreakParam1;
		
		/// <summary> 破坏概率参数，用于计算技能破坏概率 </summary>
		public float BreakParam2
		{
			get
			{
				return m_BreakParam2;
			}
		}
		private float m_BreakParam2;
		
		/// <summary> 暴击伤害系数1，用于计算暴击时技能伤害 </summary>
		public float Critdamage1
		{
			get
			{
				return m_Critdamage1;
			}
		}
		private float m_Critdamage1;
		
		/// <summary> 暴击伤害系数2，用于计算暴击时技能伤害 </summary>
		public float Critdamage2
		{
			get
			{
				return m_Critdamage2;
			}
		}
		private float m_Critdamage2;

		/// <summary>
		/// Compares v against the level keys in row order and parses the matching row on first use.
		/// A level with no row returns null.
		/// </summary>
		public static CfgSkillLevelParam Get( int v )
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

		public static CfgSkillLevelParam[] GetAll()
		{
			// Fills every slot first, then hands back the internal array, not a copy.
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
			// Nothing is parsed again once the parsed-row count reaches the row count.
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
			// Only parsed rows are released; the key and offset arrays stay.
			arrData = null;

			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// Reads the table header in a fixed order: row count, string block length and block,
			// key flag, key size, (level, offset) pairs, then row block length.
			_rowCount = ba.Read_int();

			int strLength = ba.Read_int();
			// 跳过字符串数据
			stringDataOffset = ba.position;
			ba.position += strLength;

			hasKeyColumn = (ba.Read_int()==1);

			int rowIDSize = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgSkillLevelParam[_rowCount];
	
			// id的每个int后面紧挨着在数据体中的位置
			for(int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
	
			
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			// Leaves ba positioned after this table's row block.
			ba.position += tableDataLength;
		}
		
		private static void ReadRow( int rowIndex )
		{
			ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex] );
		}
		
		private static void ReadRow( int id, int rowIndex, int dataPosition )
		{
			// Until FillBinary sets tableDataOffset, rows cannot be located and the slot is left
			// null.
			if( tableDataOffset == -1 )
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// The row starts at the row block start plus the per-row offset, e.g. 500 + 32 = 532.
			ba.position = tableDataOffset + dataPosition;

			CfgSkillLevelParam data = new CfgSkillLevelParam();
			arrData[rowIndex] = data;
			// The level is not stored in the row block; it comes from the key list read by
			// FillBinary.
			data.m_level = id;
			// Eight consecutive floats in column order; reordering these reads would shift every
			// value into the wrong field.
			data.m_CritParam1 = ba.Read_float();
			data.m_CritParam2 = ba.Read_float();
			data.m_DodgeParam1 = ba.Read_float();
			data.m_DodgeParam2 = ba.Read_float();
			data.m_BreakParam1 = ba.Read_float();
			data.m_BreakParam2 = ba.Read_float();
			data.m_Critdamage1 = ba.Read_float();
			data.m_Critdamage2 = ba.Read_float();
		}

		private static CfgSkillLevelParam[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static bool hasKeyColumn;	
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
}
}
