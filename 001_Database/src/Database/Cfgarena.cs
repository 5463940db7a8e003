/*
 * Loads the arena table from a shared binary buffer and builds each row only when it is first
 * asked for. FillBinary reads the header and a per-row index of keys and data offsets. Get, GetAll
 * and CacheAll then build the rows they need through ReadRow. All table state is static, so
 * FillBinary has to run before any lookup. Rows are keyed by map id.
 */
using System;

namespace Database
{
	/// <summary>
	/// 竞技场配置表
	///     
	/// <summary>
	public class Cfgarena
	{
		public const string fileName = "arena";
		
		private static Cfgarena[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		private static int readedRowCount = 0;
		/// <summary>
		/// While this is -1 no table data has been located, and ReadRow returns without building a
		/// row.
		/// </summary>
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		
		private int m_mapid;
		private int m_event_type;
		private int[] m_event_id;
		private float[][] m_coordinate;
		private int m_event_num;
		private int m_event_time;
		
		public int mapid {
			get { return m_mapid; }
		}		
		
		public int event_type {
			get { return m_event_type; }
		}		
		
		public int[] event_id {
			get { return m_event_id; }
		}		
		
		public float[][] coordinate {
			get { return m_coordinate; }
		}		
		
		public int event_num {
			get { return m_event_num; }
		}		
		
		public int event_time {
			get { return m_event_time; }
		}
		
		
		/// <summary>
		/// Scans the keys in order and returns the first row whose key equals v, reading that row
		/// from the buffer on first access. Returns null when no key matches, and also when the row
		/// count is zero.
		/// </summary>
		public static Cfgarena Get(int v)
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
		
		public static Cfgarena[] GetAll()
		{
			// Returns the internal array itself, so entries written into it change what later Get
			// calls return.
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
			// readedRowCount counts the rows built so far, so once it reaches the row count there
			// is nothing left to read.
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
		/// Only the built rows and the counter are dropped; keys, offsets and the row count stay.
		/// Get and CacheAll index arrData, so FillBinary has to run again before they are used.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		internal static void FillBinary(ByteArray ba)
		{
			// The header must be read in exactly this order: row count, string block size,
			// key-column flag, one extra int, the key/offset pairs, then the table data size.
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
			arrData = new Cfgarena[_rowCount];
			for (int i = 0; i < _rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			
			int tableDataByteCount = ba.Read_int();

			tableDataOffset = ba.position;
			// Skipping the table body leaves ba just past this table's data.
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
            
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            // Row offsets count from the start of the table data. With tableDataOffset 100 and
            // dataPosition 24, reading starts at byte 124 of ConfigManager.baAll.
            ba.position = tableDataOffset + dataPosition;
			Cfgarena instance = new Cfgarena();
			arrData[rowIndex] =	instance;
			// The key comes from the index, not from the row bytes. The reads below must follow
			// the column order of the stored row: an int, an int array, a 2-D float array, then
			// two ints.
			instance.m_mapid = id;
			instance.m_event_type = ba.Read_int();
			instance.m_event_id = ba.Read_int_array();
			instance.m_coordinate = ba.Read_float_array_2d();
			instance.m_event_num = ba.Read_int();
			instance.m_event_time = ba.Read_int();
		}
	}
}
