/*
 * Loads the lifeskill table, keyed by skill type, from the shared binary config buffer and adds
 * lookups by type and level. Rows are decoded lazily through Get or CacheAll and ReadRow, and the
 * description text is resolved from the string block on first access. The helper methods first
 * call CacheAll so that every row is in arrData. They then scan the rows in order and return the
 * first match, so rows sharing a type are told apart only by level.
 */
using System.Collections.Generic;

namespace Database
{
	public class Cfglifeskill
	{
		public const string fileName = "lifeskill";
		static Cfglifeskill[] arrData;
		static int readedRowCount = 0;
		static int tableDataOffset = -1;
		static int stringDataOffset = -1;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		
		/// <summary>
		/// Filled from the key column, so Get(v) returns the first row of skill type v rather than
		/// a particular level.
		/// </summary>
		int m_skill_type;
		int m_skill_level;
		string m_skill_desc;
		/// <summary>
		/// -1 means an empty description, -2 means it has already been read, and any other value is
		/// an offset into the string block.
		/// </summary>
		int m_skill_desc_ba_pos;
		int m_skill_exp;
		int[][] m_buy_times;
		int m_buy_limit;
		int m_buff;
		int m_cd;
		int[] m_product;
		int m_rate;
		public int skill_type { get { return m_skill_type; } }
		public int skill_level { get { return m_skill_level; } }
		public string skill_desc {
			get{
				// Reads the text once from ConfigManager.baAll and marks the offset -2 so later
				// calls skip the buffer.
				if(m_skill_desc_ba_pos != -2)
				{
					if(m_skill_desc_ba_pos == -1)
						m_skill_desc = "";
					else
					{
						ByteArray ba = ConfigManager.baAll;
						ba.position = stringDataOffset + m_skill_desc_ba_pos;
						m_skill_desc = ba.Read_string();
					}
					m_skill_desc_ba_pos = -2;
				}
				return m_skill_desc;
			}
		}
		public int skill_exp { get { return m_skill_exp; } }
		public int[][] buy_times { get { return m_buy_times; } }
		public int buy_limit { get { return m_buy_limit; } }
		public int buff { get { return m_buff; } }
		public int cd { get { return m_cd; } }
		public int[] product { get { return m_product; } }
		public int rate { get { return m_rate; } }
		
		public static Cfglifeskill Get(int v)
		{
			for(int i = 0; i < _rowCount; ++i)
            {
                if(arrID[i] == v)
                {
                    if(arrData[i] == null)
					{
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
                    return arrData[i];
                }
            }
            return null;
		}
		
		public static Cfglifeskill[] GetAll()
		{
			CacheAll();
            return arrData;
		}
		
		#region IConfig implemented props and functions
        
        public static int rowCount{get{return _rowCount;}}
        
        public static bool CacheAll()
        {
            if(readedRowCount >= _rowCount) return true;
            for(int i = 0; i < _rowCount; ++i)
            {
                if(arrData[i] == null)
				{
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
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
			// Header: row count, then the string block, whose start is recorded for the skill_desc
			// getter before the block is skipped.
			_rowCount = ba.Read_int();
			int strDataLen = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += strDataLen; 
			
            hasKeyColumn = ba.Read_int() == 1;
			int columnCount = ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfglifeskill[_rowCount];

			for(int i = 0; i < _rowCount; ++i)
			{
			    arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
			}
			
            int tableDataLength = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataLength;
        }
        
        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }
        
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if(tableDataOffset == -1)
                return;
			
            ++readedRowCount;	
			ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
			
            Cfglifeskill obj = new Cfglifeskill();
            arrData[rowIndex] = obj;

			// The key column becomes skill_type; the remaining columns are read in order, starting
			// with skill_level.
			obj.m_skill_type = id;
			obj.m_skill_level = ba.Read_int();
			obj.m_skill_desc_ba_pos = ba.Read_int();
			obj.m_skill_exp = ba.Read_int();
			obj.m_buy_times = ba.Read_int_array_2d();
			obj.m_buy_limit = ba.Read_int();
			obj.m_buff = ba.Read_int();
			obj.m_cd = ba.Read_int();
			obj.m_product = ba.Read_int_array();
			obj.m_rate = ba.Read_int();
            #region EX CODE
            #endregion
		}
        #endregion
		
		#region User defined functions
		
		/// <summary>
		/// Returns the first row whose type and level both match, or null. CacheAll runs first
		/// because the scan reads arrData directly instead of going through Get.
		/// </summary>
		public static Cfglifeskill GetSkillDataByTypeAndLevel(int type, int level)
        {
			CacheAll ();

            for (int i = 0; i < arrData.Length; i++)
            {
	            if (type == arrData[i].skill_type && level == arrData[i].skill_level)
	            {
	                return arrData[i];
	            }
	        }
			return null;
        }
		/// <summary>
		/// Collects every row of the given type in table order. An unknown type gives an empty
		/// list, not null.
		/// </summary>
		public static List<Cfglifeskill> GetSkillDatasByType(int type)
		{
			CacheAll ();

			List<Cfglifeskill> list = new List<Cfglifeskill> ();
	        for(int i = 0; i < arrData.Length; i++)
	        {
	            if (type == arrData [i].skill_type) 
				{
					list.Add(arrData[i]);
				}
	        }
			return list;
		}
		/// <summary>
		/// Uses the same match as GetSkillDataByTypeAndLevel but returns that row's buy_times array
		/// itself, or null when no row matches.
		/// </summary>
		public static int[][] GetBuyInfo(int type,int level)
		{
			CacheAll ();

			for(int i = 0; i < arrData.Length; i++)
			{
				if (type == arrData [i].skill_type && level == arrData[i].skill_level)
				{
					return arrData [i].buy_times;
				}
			}
			return null;
		}
		/// <summary>
		/// Takes buy_limit from the first row of the type in table order, so the limits on other
		/// levels are not consulted. Returns 0 when the type is absent.
		/// </summary>
		public static int GetLimitTimes(int type)
		{
			CacheAll ();

			for (int i = 0; i < arrData.Length; i++)
			{
				if (type == arrData [i].skill_type)
				{
					return arrData [i].buy_limit;
				}
			}
			return 0;
		}
		#endregion
	}
}
