/*
 * Serves rows of the skill base table from a shared binary buffer, parsing each row only when it
 * is first needed. FillBinary records the row count, the id list, each row's data offset and where
 * the string and row blocks start. Get, GetAll and CacheAll then call ReadRow, which builds an
 * instance from ConfigManager.baAll. The three string properties decode their text on first
 * access, from offsets that ReadRow stored. FillBinary must run before any lookup, because the id
 * and offset arrays are created only there.
 */
namespace Database
{
	///<summary>
	/// 技能基础属性
	///</summary>
	public class CfgSkillBase
	{
		public const string fileName = @"SkillBase";

		/// <summary> 技能id </summary>
		public int id
		{
			get
			{
				return m_id;
			}
		}
		private int m_id;
		
		/// <summary> 技能类型 </summary>
		public string settype
		{
			get
			{
				// A position of -2 means the string is already decoded, -1 means empty, and any
				// other value is an offset into the string block. For example, with
				// stringDataOffset 100 and a position of 12, the text is read at 112 and the
				// position becomes -2, so later calls return the cached value.
				if( m_settype_ba_pos!= -2 )
				{
					if( m_settype_ba_pos == -1 )
					{
						m_settype = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						// This moves the position of the shared buffer that ReadRow also seeks in.
						ba.position = stringDataOffset + m_settype_ba_pos;
						m_settype = ba.Read_string();
					}
					m_settype_ba_pos = -2;
				}
				return m_settype;
			}
		}
		private string m_settype;
		private int m_settype_ba_pos;
		
		/// <summary> 技能描述 </summary>
		public string descStr
		{
			get
			{
				// Same -2 / -1 / offset scheme as settype.
				if( m_descStr_ba_pos!= -2 )
				{
					if( m_descStr_ba_pos == -1 )
					{
						m_descStr = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_descStr_ba_pos;
						m_descStr = ba.Read_string();
					}
					m_descStr_ba_pos = -2;
				}
				return m_descStr;
			}
		}
		private string m_descStr;
		private int m_descStr_ba_pos;
		
		/// <summary> 技能参数 </summary>
		public string setpara
		{
			get
			{
				if( m_setpara_ba_pos!= -2 )
				{
					if( m_setpara_ba_pos == -1 )
					{
						m_setpara = "";
					}
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_setpara_ba_pos;
						m_setpara = ba.Read_string();
					}
					m_setpara_ba_pos = -2;
				}
				return m_setpara;
			}
		}
		private string m_setpara;
		private int m_setpara_ba_pos;

		/// <summary>
		/// Linear scan of the id list. The first row whose id equals v is parsed if it is not yet
		/// loaded and then returned; no match returns null.
		/// </summary>
		public static CfgSkillBase Get( int v )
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

		public static CfgSkillBase[] GetAll()
		{
			// Returns the cache array itself rather than a copy, so writes to it change what later
			// lookups see.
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
			// readedRowCount goes up once per row that ReadRow parses, so reaching the row count
			// means every slot is filled and the scan can be skipped.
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
			// Only parsed rows and the counter are reset; the id and offset arrays keep their
			// contents.
			arrData = null;

			readedRowCount = 0;
		}

		internal static void FillBinary( ByteArray ba )
		{
			// Layout read here: row count, string block length, string block, key-column flag,
			// row-id size, one (id, data offset) pair per row, then row block length and row
			// block.
			_rowCount = ba.Read_int();

			int strLength = ba.Read_int();
			// 跳过字符串数据
			stringDataOffset = ba.position;
			ba.position += strLength;

			hasKeyColumn = (ba.Read_int()==1);

			int rowIDSize = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgSkillBase[_rowCount];
	
			// id的每个int后面紧挨着在数据体中的位置
			for(int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
	
			
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			// Skipping the row block leaves ba just past this table, with no row parsed yet.
			ba.position += tableDataLength;
		}
		
		private static void ReadRow( int rowIndex )
		{
			ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex] );
		}
		
		private static void ReadRow( int id, int rowIndex, int dataPosition )
		{
			// -1 means FillBinary has not run, so the slot stays null.
			if( tableDataOffset == -1 )
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Positions recorded from FillBinary's buffer are applied to ConfigManager.baAll, and
			// the reads below must follow the row block's column order.
			ba.position = tableDataOffset + dataPosition;

			CfgSkillBase data = new CfgSkillBase();
			arrData[rowIndex] = data;
			data.m_id = id;
			// Only string offsets are kept here; the properties decode the text later.
			data.m_settype_ba_pos = ba.Read_int();
			data.m_descStr_ba_pos = ba.Read_int();
			data.m_setpara_ba_pos = ba.Read_int();
		}

		private static CfgSkillBase[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static bool hasKeyColumn;	
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
}
}
