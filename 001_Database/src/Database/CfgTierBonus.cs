using System.Collections.Generic;

namespace Database 
{
	/// <summary>
	/// Read-only configuration table. FillBinary records where each row sits in
	/// ConfigManager.baAll, and rows are decoded lazily on first access by Get or CacheAll.
	/// </summary>
	public class CfgTierBonus
	{
		// 表名常量
		public const string fileName = "TierBonus";
		
		// 表结构数组
		private static CfgTierBonus[] arrData;
		/// <summary>
		/// Counts decoded rows so CacheAll can stop early once every row is loaded. ReadRow
		/// increments it and Clear resets it.
		/// </summary>
		private static int readedRowCount = 0;
		private static int _rowCount;
		/// <summary>
		/// Stays -1 until FillBinary runs. ReadRow returns without building a row while it is -1,
		/// so lookups made before loading yield null.
		/// </summary>
		private static int tableDataOffset = -1;       //整个表的符合数据中，数据从哪开始
		/// <summary>
		/// Lazy string fields add their stored position to this offset to find their text in the
		/// blob.
		/// </summary>
		private static int stringDataOffset = -1;      //整个表的所有字符串，存储的偏移。用于做前缀索引的
		private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

		// 字段数据列表
		
		/// <summary>
		/// id 
		/// </summary>
		private int m_ID;
		
		/// <summary>
		/// 瓦尔基里tierid 
		/// </summary>
		private int m_TierBonusID;
		
		/// <summary>
		/// 瓦尔基里等级名字 
		/// </summary>
		private string m_TierName;
		
		/// <summary>
		/// 集齐同名配件随从数量 
		/// </summary>
		private int m_Count;
		
		/// <summary>
		/// 属性1 
		/// </summary>
		private int m_PropType1;
		
		/// <summary>
		/// 数值1 
		/// </summary>
		private int m_Value1;
		
		/// <summary>
		/// 0.加法，1乘法 
		/// </summary>
		private int m_MulityOrPlus1;
		
		/// <summary>
		/// 属性2 
		/// </summary>
		private int m_PropType2;
		
		/// <summary>
		/// 数值2 
		/// </summary>
		private int m_Value2;
		
		/// <summary>
		/// 0.加法，1乘法 
		/// </summary>
		private int m_MulityOrPlus2;
		
		/// <summary>
		/// 属性3 
		/// </summary>
		private int m_PropType3;
		
		/// <summary>
		/// 数值3 
		/// </summary>
		private int m_Value3;
		
		/// <summary>
		/// 0.加法，1乘法 
		/// </summary>
		private int m_MulityOrPlus3;
		
		/// <summary>
		/// 属性4 
		/// </summary>
		private int m_PropType4;
		
		/// <summary>
		/// 数值4 
		/// </summary>
		private int m_Value4;
		
		/// <summary>
		/// 0.加法，1乘法 
		/// </summary>
		private int m_MulityOrPlus4;
		
		/// <summary>
		/// 瓦尔基里技能1 
		/// </summary>
		private int m_Skill1;
		
		/// <summary>
		/// 瓦尔基里技能2 
		/// </summary>
		private int m_Skill2;
		
		/// <summary>
		/// 瓦尔基里技能3 
		/// </summary>
		private int m_Skill3;
		
		/// <summary>
		/// 瓦尔基里技能4 
		/// </summary>
		private int m_Skill4;
		
		/// <summary>
		/// id 
		/// </summary>
		public int ID
		{
			get
			{
				return m_ID;
			}
		}
		
		/// <summary>
		/// 瓦尔基里tierid 
		/// </summary>
		public int TierBonusID
		{
			get
			{
				return m_TierBonusID;
			}
		}
		
		/// <summary>
		/// 瓦尔基里等级名字 
		/// </summary>
		public string TierName
		{
			get
			{
				return m_TierName;
			}
		}
		
		/// <summary>
		/// 集齐同名配件随从数量 
		/// </summary>
		public int Count
		{
			get
			{
				return m_Count;
			}
		}
		
		/// <summary>
		/// 属性1 
		/// </summary>
		public int PropType1
		{
			get
			{
				return m_PropType1;
			}
		}
		
		/// <summary>
		/// 数值1 
		/// </summary>
		public int Value1
		{
			get
			{
				return m_Value1;
			}
		}
		
		/// <summary>
		/// 0.加法，1乘法 
		/// </summary>
		public int MulityOrPlus1
		{
			get
			{
				return m_MulityOrPlus1;
			}
		}
		
		/// <summary>
		/// 属性2 
		/// </summary>
		public int PropType2
		{
			get
			{
				return m_PropType2;
			}
		}
		
		/// <summary>
		/// 数值2 
		/// </summary>
		public int Value2
		{
			get
			{
				return m_Value2;
			}
		}
		
		/// <summary>
		/// 0.加法，1乘法 
		/// </summary>
		public int MulityOrPlus2
		{
			get
			{
				return m_MulityOrPlus2;
			}
		}
		
		/// <summary>
		/// 属性3 
		/// </summary>
		public int PropType3
		{
			get
			{
				return m_PropType3;
			}
		}
		
		/// <summary>
		/// 数值3 
		/// </summary>
		public int Value3
		{
			get
			{
				return m_Value3;
			}
		}
		
		/// <summary>
		/// 0.加法，1乘法 
		/// </summary>
		public int MulityOrPlus3
		{
			get
			{
				return m_MulityOrPlus3;
			}
		}
		
		/// <summary>
		/// 属性4 
		/// </summary>
		public int PropType4
		{
			get
			{
				return m_PropType4;
			}
		}
		
		/// <summary>
		/// 数值4 
		/// </summary>
		public int Value4
		{
			get
			{
				return m_Value4;
			}
		}
		
		/// <summary>
		/// 0.加法，1乘法 
		/// </summary>
		public int MulityOrPlus4
		{
			get
			{
				return m_MulityOrPlus4;
			}
		}
		
		/// <summary>
		/// 瓦尔基里技能1 
		/// </summary>
		public int Skill1
		{
			get
			{
				return m_Skill1;
			}
		}
		
		/// <summary>
		/// 瓦尔基里技能2 
		/// </summary>
		public int Skill2
		{
			get
			{
				return m_Skill2;
			}
		}
		
		/// <summary>
		/// 瓦尔基里技能3 
		/// </summary>
		public int Skill3
		{
			get
			{
				return m_Skill3;
			}
		}
		
		/// <summary>
		/// 瓦尔基里技能4 
		/// </summary>
		public int Skill4
		{
			get
			{
				return m_Skill4;
			}
		}
		
		// 结构体方法
		/// <summary>
		/// 获取某行数据(根据ID)
		/// </summary>
		public static CfgTierBonus Get(int v)
		{
			// Linear scan over the ids, so each lookup costs O(rowCount). On duplicate ids the
			// first row wins; an unknown id returns null.
			for (int i=0; i<_rowCount; i++) {
				if (arrID[i] == v) {
					if(arrData[i] == null){
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			
			return null;
		}	
		
		/// <summary>
		///  Not Arg
		/// </summary>
		public static CfgTierBonus[] GetAll()
		{
			// Returns the shared array itself, so callers must not write to it. Before FillBinary
			// has run it is null or holds null rows.
			CacheAll();
			return arrData;
		}
		
		public static int rowCount
		{
			get{
				return _rowCount;
			}
		}
		
		public static bool CacheAll()
		{
			// Fast path once every row is decoded. The method always returns true, so callers'
			// false branches never run.
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			
			for (int i=0; i<_rowCount; i++) {
				if(arrData[i] == null){
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Only the row cache is dropped; arrID and the offsets survive. After Clear, Get and
		/// CacheAll would index a null arrData until FillBinary runs again.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// The header is read in a fixed order: row count, key-area size, key flag, an unused int,
		/// (id, row offset) pairs, then data size. Changing the order breaks every later read.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();

			//索引区
			int keyDataSize = ba.Read_int();//索引区数据长度
			// The key area doubles as the string pool; its start is kept for lazy string reads and
			// its bytes are skipped here.
			stringDataOffset = ba.position;
			ba.position += keyDataSize;				 //因为上面已经把它们全部读出来了，所以直接定位，可以节省时间
			
			hasKeyColumn = (ba.Read_int() == 1);
			ba.Read_int();
			
			//id区
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgTierBonus[_rowCount];
			
			for (int i=0; i<_rowCount; i++) {
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			//----
			int tableDataSize = ba.Read_int();      //整个表数据区长度
			tableDataOffset = ba.position;
			// Skips past the row data so the next table's header follows in the same stream.
			ba.position += tableDataSize;

		}
		
		private static void ReadRow(int rowIndex)
		{   
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		
		/// <summary>
		/// Moves the shared blob's position, so concurrent reads of any table would corrupt each
		/// other.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{   
			if(tableDataOffset == -1)
			{
				return;
			}
			
			readedRowCount ++;
			ByteArray ba = ConfigManager.baAll;
			//field read
			ba.position = tableDataOffset + dataPosition;
			
			// The row is stored in arrData before its fields are read, so a read that throws
			// midway leaves a partly filled row cached.
			CfgTierBonus data = new CfgTierBonus();
			arrData[rowIndex] = data;
			data.m_ID = id;
			// Fields must be read in exactly the column order of the packed table; each read
			// advances the position.
			data.m_TierBonusID = ba.Read_int();
			data.m_TierName = ba.Read_localize();
			data.m_Count = ba.Read_int();
			data.m_PropType1 = ba.Read_int();
			data.m_Value1 = ba.Read_int();
			data.m_MulityOrPlus1 = ba.Read_int();
			data.m_PropType2 = ba.Read_int();
			data.m_Value2 = ba.Read_int();
			data.m_MulityOrPlus2 = ba.Read_int();
			data.m_PropType3 = ba.Read_int();
			data.m_Value3 = ba.Read_int();
			data.m_MulityOrPlus3 = ba.Read_int();
			data.m_PropType4 = ba.Read_int();
			data.m_Value4 = ba.Read_int();
			data.m_MulityOrPlus4 = ba.Read_int();
			data.m_Skill1 = ba.Read_int();
			data.m_Skill2 = ba.Read_int();
			data.m_Skill3 = ba.Read_int();
			data.m_Skill4 = ba.Read_int();

		}
		
		
		/// <summary>
		///  根据瓦尔基里tierid
		/// </summary>
        public static List<CfgTierBonus> GetTierBonusList(int id)
        {
            // Returns only the rows whose TierBonusID matches the id.
            if (!CacheAll())
            {
                return null;
            }

            List<CfgTierBonus> tierList = new List<CfgTierBonus>();
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i].m_TierBonusID == id)
                {
                    tierList.Add(arrData[i]);
                }
            }

            return tierList;
        }
	

	}
}
