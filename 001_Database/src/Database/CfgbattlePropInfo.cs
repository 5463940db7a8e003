/*
 * Loads the battle property table keyed by property id from a binary buffer. FillBinary stores
 * each row's key and data offset, and ReadRow later seeks the shared ConfigManager.baAll buffer
 * and parses one row. The row mixes ints, floats and two text fields read through Read_localize.
 * Get builds one row on request, and GetAll builds every row that is still missing.
 */
using System;

namespace Database
{
	/// <summary>
	/// 战斗属性信息表
	///     
	/// <summary>
	public class CfgbattlePropInfo
	{
		public const string fileName = "battlePropInfo";
		
		private static CfgbattlePropInfo[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		/// <summary>
		/// Holds the start of the string block, which FillBinary skips over without reading.
		/// </summary>
		private static int stringDataOffset = -1;
		
		private int m_propertyId;
		private int m_formulaIndex;
		private int m_ownerType;
		private float m_minNum;
		private float m_maxNum;
		private float m_baseValue;
		private string m_desc;
		private int m_display;
		private int m_sequence;
		private int m_Propclass;
		private string m_minitips;
		private int m_RolePanelShow;
		
		public int propertyId {
			get { return m_propertyId; }
		}		
		
		public int formulaIndex {
			get { return m_formulaIndex; }
		}		
		
		public int ownerType {
			get { return m_ownerType; }
		}		
		
		public float minNum {
			get { return m_minNum; }
		}		
		
		public float maxNum {
			get { return m_maxNum; }
		}		
		
		public float baseValue {
			get { return m_baseValue; }
		}		
		
		public string desc {
			get { return m_desc; }
		}		
		
		public int display {
			get { return m_display; }
		}		
		
		public int sequence {
			get { return m_sequence; }
		}		
		
		public int Propclass {
			get { return m_Propclass; }
		}		
		
		public string minitips {
			get { return m_minitips; }
		}		
		
		public int RolePanelShow {
			get { return m_RolePanelShow; }
		}
		
		
		/// <summary>
		/// Returns the cached row for id v, reading it from the buffer the first time. Scans in
		/// index order, so a duplicate id resolves to the first matching row. Returns null when no
		/// row has that id.
		/// </summary>
		public static CfgbattlePropInfo Get(int v)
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
		
		/// <summary>
		/// Calls CacheAll first so callers get an array with no unread entries, then returns the
		/// shared array.
		/// </summary>
		public static CfgbattlePropInfo[] GetAll()
		{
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
			// When every row has been built, the whole loop is skipped.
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
		
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// The layout must be read in this order: row count, string block size and bytes,
		/// key-column flag, an extra int, one key/offset pair per row, then the table body size and
		/// bytes. The saved offsets are what let ReadRow seek later.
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
			arrData = new CfgbattlePropInfo[_rowCount];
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
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
            
            // The count rises before the row is filled, and CacheAll relies on it to tell when all
            // rows have been built.
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            // The row offset is added to the table start, so offset 0 is the first byte of the
            // table body.
            ba.position = tableDataOffset + dataPosition;
			CfgbattlePropInfo instance = new CfgbattlePropInfo();
			arrData[rowIndex] =	instance;
			// The property id comes from the index. The reads below must stay in stored column
			// order: two ints, three floats, a localized string, three ints, a localized string,
			// then an int.
			instance.m_propertyId = id;
			instance.m_formulaIndex = ba.Read_int();
			instance.m_ownerType = ba.Read_int();
			// minNum, maxNum and baseValue are read as floats, unlike the int columns around them.
			instance.m_minNum = ba.Read_float();
			instance.m_maxNum = ba.Read_float();
			instance.m_baseValue = ba.Read_float();
			// desc and minitips go through Read_localize rather than a plain string read.
			instance.m_desc = ba.Read_localize();
			instance.m_display = ba.Read_int();
			instance.m_sequence = ba.Read_int();
			instance.m_Propclass = ba.Read_int();
			instance.m_minitips = ba.Read_localize();
			instance.m_RolePanelShow = ba.Read_int();
		}
	}
}
