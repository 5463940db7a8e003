/*
 * Serves the skill effect table from a shared binary buffer. Each row holds an effect type,
 * chance, condition, target, nine parameters and a localized skill name. FillBinary records the
 * keys and row offsets. Get, GetAll and CacheAll call ReadRow, which parses a row from
 * ConfigManager.baAll the first time it is needed and caches it in arrData.
 */
namespace Database
{
	///<summary>
	/// [skill_effect] 技能效果表！！！每行只能增加不能修改和删除！！！
	///</summary>
	public class Cfgskill_effect
	{
		public const string fileName = @"skill_effect";

		/// <summary> 技能ID </summary>
		public int ID
		{
			get
			{
				return m_ID;
			}
		}
		private int m_ID;
		
		/// <summary> 技能效果类型 </summary>
		public int EffectType
		{
			get
			{
				return m_EffectType;
			}
		}
		private int m_EffectType;
		
		/// <summary>  技能效果生效概率 大于1 时自动修改为 1 </summary>
		public float EffectChance
		{
			get
			{
				return m_EffectChance;
			}
		}
		private float m_EffectChance;
		
		/// <summary> 使用技能者需满足的条件 0:无条件(默认)，1:自身血量低于50%，2:自身仇恨第一，3:目标血量低于50% </summary>
		public int Effectcondition
		{
			get
			{
				return m_Effectcondition;
			}
		}
		private int m_Effectcondition;
		
		/// <summary> 技能效果作用对象 1：释放者本身，2：技能作用所有友方单位，3：包括1和2,4：当前目标</summary>
		public int EffectTarget
		{
			get
			{
				return m_EffectTarget;
			}
		}
		private int m_EffectTarget;
		
		/// <summary> 技能效果参数 </summary>
		public float Param1
		{
			get
			{
				return m_Param1;
			}
		}
		private float m_Param1;
		
		/// <summary> 技能效果参数 </summary>
		public float Param2
		{
			get
			{
				return m_Param2;
			}
		}
		private float m_Param2;
		
		/// <summary> 技能效果参数 </summary>
		public float Param3
		{
			get
			{
				return m_Param3;
			}
		}
		private float m_Param3;
		
		/// <summary> 技能效果参数 </summary>
		public float Param4
		{
			get
			{
				return m_Param4;
			}
		}
		private float m_Param4;
		
		/// <summary> 技能效果参数 </summary>
		public float Param5
		{
			get
			{
				return m_Param5;
			}
		}
		private float m_Param5;
		
		/// <summary> 技能效果参数 </summary>
		public int Param6
		{
			get
			{
				return m_Param6;
			}
		}
		private int m_Param6;
		
		/// <summary> 技能效果参数 </summary>
		public int Param7
		{
			get
			{
				return m_Param7;
			}
		}
		private int m_Param7;
		
		/// <summary> 技能效果参数 </summary>
		public int Param8
		{
			get
			{
				return m_Param8;
			}
		}
		private int m_Param8;
		
		/// <summary> 技能效果参数 </summary>
		public int Param9
		{
			get
			{
				return m_Param9;
			}
		}
		private int m_Param9;
		
		/// <summary> SkillName </summary>
		public string SkillName
		{
			get
			{
				return m_SkillName;
			}
		}
		private string m_SkillName;

		/// <summary>
		/// Returns the first row in row order whose key equals v, parsing it on first use; no match
		/// gives null.
		/// </summary>
		public static Cfgskill_effect Get( int v )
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

		public static Cfgskill_effect[] GetAll()
		{
			// Returns the internal array after every row has been parsed, so callers share the
			// cached instances.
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
			// readedRowCount tracks parsed rows; when it reaches the row count, the loop is
			// skipped.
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
			// Keeps the key and offset arrays; only the parsed rows and the counter go.
			arrData = null;

			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// Header is read in fixed order: row count, string block length and block, key flag,
			// key size, (id, offset) pairs, row block length.
			_rowCount = ba.Read_int();

			int strLength = ba.Read_int();
			// 跳过字符串数据
			stringDataOffset = ba.position;
			ba.position += strLength;

			hasKeyColumn = (ba.Read_int()==1);

			int rowIDSize = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgskill_effect[_rowCount];
	
			// id的每个int后面紧挨着在数据体中的位置
			for(int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
	
			
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			// Stepping over the row block leaves ba at the end of this table.
			ba.position += tableDataLength;
		}
		
		private static void ReadRow( int rowIndex )
		{
			ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex] );
		}
		
		private static void ReadRow( int id, int rowIndex, int dataPosition )
		{
			// With no recorded row block, nothing can be parsed and the slot stays null.
			if( tableDataOffset == -1 )
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Seeks the shared buffer to this row's data: row block start plus the row's stored
			// offset.
			ba.position = tableDataOffset + dataPosition;

			Cfgskill_effect data = new Cfgskill_effect();
			arrData[rowIndex] = data;
			// The key is taken from the key list, not from the row data.
			data.m_ID = id;
			// Column order in the row block: int, float, three ints, five floats, four ints, then
			// the name. Each read below must keep this sequence.
			data.m_EffectType = ba.Read_int();
			// Stored exactly as read, with no adjustment in this method.
			data.m_EffectChance = ba.Read_float();
			data.m_Effectcondition = ba.Read_int();
			data.m_EffectTarget = ba.Read_int();
			data.m_Param1 = ba.Read_float();
			data.m_Param2 = ba.Read_float();
			data.m_Param3 = ba.Read_float();
			data.m_Param4 = ba.Read_float();
			data.m_Param5 = ba.Read_float();
			data.m_Param6 = ba.Read_int();
			data.m_Param7 = ba.Read_int();
			data.m_Param8 = ba.Read_int();
			data.m_Param9 = ba.Read_int();
			// The name comes through Read_localize, a different reader from the numeric columns,
			// and must stay last in the sequence.
			data.m_SkillName = ba.Read_localize();	// i18n %
		}

		private static Cfgskill_effect[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static bool hasKeyColumn;	
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
}
}
