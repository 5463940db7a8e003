/*
 * Serves the skill upgrade cost table, where one skill id can have several rows told apart by
 * level, from a shared binary buffer. FillBinary records keys and row offsets, and ReadRow parses
 * a row from ConfigManager.baAll on first need. After the raw arrays are read, ParseEx turns them
 * into Materialcost entries. GetById and GetByIdAndLevel load every row via CacheAll and then
 * filter by skill id, then by level.
 */
using System.Collections.Generic;

namespace Database
{
	///<summary>
	/// [skill_up] 可以强化的升级技能表
	///</summary>
	public class Cfgskill_up
	{
		public const string fileName = @"skill_up";

		/// <summary> 技能ID </summary>
		public int id
		{
			get
			{
				return m_id;
			}
		}
		private int m_id;
		
		/// <summary> 技能对应等级 </summary>
		public int level
		{
			get
			{
				return m_level;
			}
		}
		private int m_level;
		
		/// <summary> 技能升级需消耗的道具和数量 </summary>
		public int[][] up_item
		{
			get
			{
				return m_up_item;
			}
		}
		private int[][] m_up_item;
		
		/// <summary> 技能升级需消耗的银币和数量 </summary>
		public int[][] up_money
		{
			get
			{
				return m_up_money;
			}
		}
		private int[][] m_up_money;

		/// <summary>
		/// Returns only the first row in row order whose key equals v; GetByIdAndLevel is the way
		/// to pick a specific level.
		/// </summary>
		public static Cfgskill_up Get( int v )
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

		public static Cfgskill_up[] GetAll()
		{
			// Parses every row, then returns the internal array rather than a copy.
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
			// When readedRowCount has reached the row count, all slots are filled and nothing is
			// re-read.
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
			// Header order: row count, string block, key flag, key size, (id, offset) pairs, row
			// block length.
			_rowCount = ba.Read_int();

			int strLength = ba.Read_int();
			// 跳过字符串数据
			stringDataOffset = ba.position;
			ba.position += strLength;

			hasKeyColumn = (ba.Read_int()==1);

			int rowIDSize = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgskill_up[_rowCount];
	
			// id的每个int后面紧挨着在数据体中的位置
			for(int i=0;i<_rowCount;i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
	
			
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataLength;
		}
		
		private static void ReadRow( int rowIndex )
		{
			ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex] );
		}
		
		private static void ReadRow( int id, int rowIndex, int dataPosition )
		{
			// If FillBinary has not run, the slot stays null and ParseEx is not reached.
			if( tableDataOffset == -1 )
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			ba.position = tableDataOffset + dataPosition;

			Cfgskill_up data = new Cfgskill_up();
			arrData[rowIndex] = data;
			data.m_id = id;
			// Each cost column is read as an array of int arrays, one inner array per cost entry.
			data.m_level = ba.Read_int();
			data.m_up_item = ba.Read_int_array_2d();
			data.m_up_money = ba.Read_int_array_2d();
			// Must follow both array reads, because ParseEx builds its output from up_item and
			// up_money.
			ParseEx(data);
		}

		private static Cfgskill_up[] arrData;
		private static int readedRowCount = 0;
		private static int _rowCount;
		private static bool hasKeyColumn;	
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		
		/// <summary>
		/// Parallel to up_money and up_item: same length and same index order, built by ParseEx.
		/// </summary>
		private Materialcost[] m_needMoney;
		private Materialcost[] m_needItem;
		
		public Materialcost[] NeedMoney
		{
			get { return this.m_needMoney; }
		}
		
		public Materialcost[] NeedItem
		{
			get { return this.m_needItem; }
		}
		private static void ParseEx(Cfgskill_up data)
        {
            // Each inner array is read as [id, count]. For example, up_money {{1,500},{2}} gives
            // NeedMoney[0] with id 1 and needNum 500, while NeedMoney[1] stays null because that
            // entry has fewer than two numbers.
            data.m_needMoney = new Materialcost[data.up_money.Length];
            for (int i = 0; i < data.up_money.Length; ++i)
            {
                if (data.up_money[i].Length >= 2)
                {
                    data.m_needMoney[i] = new Materialcost();
                    data.m_needMoney[i].id = data.up_money[i][0];
                    data.m_needMoney[i].needNum = data.up_money[i][1];
                }
            }
			
			// Same pairing for item costs; any numbers after the second in an entry are ignored.
			data.m_needItem = new Materialcost[data.up_item.Length];
            for (int i = 0; i < data.up_item.Length; ++i)
            {
                if (data.up_item[i].Length >= 2)
                {
                    data.m_needItem[i] = new Materialcost();
                    data.m_needItem[i].id = data.up_item[i][0];
                    data.m_needItem[i].needNum = data.up_item[i][1];
                }
            }
        }
		
		public static List<Cfgskill_up> GetById(int id)
		{
			// Every row is parsed first, so the scan below can read arrData without loading rows
			// one at a time.
			if (!CacheAll())
			{
				return null;
			}
			
			// Id 0 is treated as no skill and returns null rather than an empty list.
			if (id == 0)
			{
				return null;
			}
			
			List<Cfgskill_up> resultList = new List<Cfgskill_up>();
			// Collects every row for the skill, in row order; an id with no rows gives an empty
			// list.
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i].id == id)
				{
					resultList.Add(arrData[i]);
				}
			}
			
			return resultList;
		}
		
		public static Cfgskill_up GetByIdAndLevel(int id, int level)
		{
			if (id == 0)
			{
				return null;
			}
			
			// Finds all rows for the skill, then takes the first whose level matches. For example,
			// rows (7, level 1) and (7, level 2) with level 2 return the second row.
			List<Cfgskill_up> resultList = GetById(id);
			if (resultList != null)
			{
				for (int i = 0; i < resultList.Count; i++)
				{
					if (resultList[i] != null && resultList[i].level == level)
					{
						return resultList[i];
					}
				}
			}
			return null;
		}
}
}
