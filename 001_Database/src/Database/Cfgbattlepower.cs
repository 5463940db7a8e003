/*
 * Loads the combat-power table from a binary buffer and builds each row the first time it is
 * needed. FillBinary reads the header, stores each row's key and data offset, and records where
 * the table body starts. Get builds a single row by key, while GetAll and CacheAll build every row
 * still missing. Each row is its key followed by fifteen int columns read in a fixed order.
 */
using System;

namespace Database
{
	/// <summary>
	/// 战斗力计算表
	///     
	/// <summary>
	public class Cfgbattlepower
	{
		public const string fileName = "battlepower";
		
		private static Cfgbattlepower[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		/// <summary>
		/// Counts rows built since the last FillBinary or Clear. CacheAll uses it to stop early.
		/// </summary>
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		
		private int m_id;
		private int m_playerlvpower;
		private int m_godpower;
		private int m_gempower;
		private int m_equipintpower;
		private int m_sqpower;
		private int m_sqskillpower;
		private int m_equipbasepower;
		private int m_equipaddpower;
		private int m_petlvpower;
		private int m_petequippower;
		private int m_talentpower1;
		private int m_talentpower2;
		private int m_LegionSkills;
		private int m_wingpower;
		private int m_fashion;
		
		public int id {
			get { return m_id; }
		}		
		
		public int playerlvpower {
			get { return m_playerlvpower; }
		}		
		
		public int godpower {
			get { return m_godpower; }
		}		
		
		public int gempower {
			get { return m_gempower; }
		}		
		
		public int equipintpower {
			get { return m_equipintpower; }
		}		
		
		public int sqpower {
			get { return m_sqpower; }
		}		
		
		public int sqskillpower {
			get { return m_sqskillpower; }
		}		
		
		public int equipbasepower {
			get { return m_equipbasepower; }
		}		
		
		public int equipaddpower {
			get { return m_equipaddpower; }
		}		
		
		public int petlvpower {
			get { return m_petlvpower; }
		}		
		
		public int petequippower {
			get { return m_petequippower; }
		}		
		
		public int talentpower1 {
			get { return m_talentpower1; }
		}		
		
		public int talentpower2 {
			get { return m_talentpower2; }
		}		
		
		public int LegionSkills {
			get { return m_LegionSkills; }
		}		
		
		public int wingpower {
			get { return m_wingpower; }
		}		
		
		public int fashion {
			get { return m_fashion; }
		}
		
		
		/// <summary>
		/// Finds the row keyed v by linear scan and builds it on first access. Returns null when no
		/// key matches or the table has no rows.
		/// </summary>
		public static Cfgbattlepower Get(int v)
		{
			for (int i = 0; i < _rowCount; ++i)
            {
                if (arrID[i] == v)
                {
                    if (arrData[i] == null)
                    {
                    	ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    }
                    
                    return arrData[i];
				}
			}
			
			return null;
		}
		
		public static Cfgbattlepower[] GetAll()
		{
			// Every slot is built before the array is returned. The caller receives the cached
			// array itself, not a copy.
			CacheAll();
			return arrData;
		}
		
		/// 得到数量
		public static int rowCount {
			get { return _rowCount; }
		}
		
		/// 缓存所有数据
		public static Boolean CacheAll()
		{
			// Nothing is read once every row has been built.
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			for (int i = 0; i < _rowCount; ++i)
            {
                if (arrData[i] == null)
                {
                	ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
            }
            return true;
		}
		
		/// <summary>
		/// Keeps the keys, offsets and row count but drops the row array. Get and CacheAll index
		/// arrData, so FillBinary has to run again before they are used.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// Consumes this table's whole section of ba: the row count, the skipped string block, the
		/// key-column flag, an extra int, the key/offset pairs and the skipped table body. The
		/// buffer is left at the next section.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			_rowCount = ba.Read_int();
			// 读取字符串表
			int stringDataByteCount = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataByteCount;
			
			hasKeyColumn = (ba.Read_int() == 1);
			
			// 读取数据表
			int extralInfo = ba.Read_int();

			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgbattlepower[_rowCount];
			for (int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int tableDataByteCount = ba.Read_int();

			tableDataOffset = ba.position;
			ba.position += tableDataByteCount;
		}
		
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		/// <summary>
		/// Builds the row at rowIndex from the bytes at tableDataOffset + dataPosition. For
		/// example, offsets 64 and 8 start the read at 72.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
            
            readedRowCount++;
            // Moving this shared buffer's position is why every row read seeks first, instead of
            // relying on where an earlier read stopped.
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
			Cfgbattlepower instance = new Cfgbattlepower();
			arrData[rowIndex] =	instance;
			// The key comes from the index. The fifteen reads below, from playerlvpower through
			// fashion, must keep the stored column order, or every later value shifts.
			instance.m_id = id;
			instance.m_playerlvpower = ba.Read_int();
			instance.m_godpower = ba.Read_int();
			instance.m_gempower = ba.Read_int();
			instance.m_equipintpower = ba.Read_int();
			instance.m_sqpower = ba.Read_int();
			instance.m_sqskillpower = ba.Read_int();
			instance.m_equipbasepower = ba.Read_int();
			instance.m_equipaddpower = ba.Read_int();
			instance.m_petlvpower = ba.Read_int();
			instance.m_petequippower = ba.Read_int();
			instance.m_talentpower1 = ba.Read_int();
			instance.m_talentpower2 = ba.Read_int();
			instance.m_LegionSkills = ba.Read_int();
			instance.m_wingpower = ba.Read_int();
			instance.m_fashion = ba.Read_int();
		}
	}
}
