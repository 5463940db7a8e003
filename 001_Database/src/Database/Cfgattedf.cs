/*
 * Loads the equipment attribute table, which is keyed by level, from a binary buffer. FillBinary
 * records where each row's data sits, and rows are built only when Get, GetAll or CacheAll first
 * needs them. ReadRow seeks the shared ConfigManager.baAll buffer to the row and reads nine int
 * columns. All state is static and shared by every caller.
 */
using System;

namespace Database
{
	/// <summary>
	/// 装备属性表
	///     
	/// <summary>
	public class Cfgattedf
	{
		public const string fileName = "attedf";
		
		private static Cfgattedf[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1;
		/// <summary>
		/// Stores where the string block starts. FillBinary sets it while skipping over that block.
		/// </summary>
		private static int stringDataOffset = -1;
		
		private int m_lv;
		private int m_DEF;
		private int m_RES;
		private int m_CRI;
		private int m_RCRI;
		private int m_CRITICAL;
		private int m_TOU;
		private int m_HIT;
		private int m_EVADE;
		private int m_PEN;
		
		public int lv {
			get { return m_lv; }
		}		
		
		public int DEF {
			get { return m_DEF; }
		}		
		
		public int RES {
			get { return m_RES; }
		}		
		
		public int CRI {
			get { return m_CRI; }
		}		
		
		public int RCRI {
			get { return m_RCRI; }
		}		
		
		public int CRITICAL {
			get { return m_CRITICAL; }
		}		
		
		public int TOU {
			get { return m_TOU; }
		}		
		
		public int HIT {
			get { return m_HIT; }
		}		
		
		public int EVADE {
			get { return m_EVADE; }
		}		
		
		public int PEN {
			get { return m_PEN; }
		}
		
		
		/// <summary>
		/// Linear search over arrID. On a hit the row is read if it has not been built yet. If two
		/// rows share a key, the first one wins. An unknown level returns null.
		/// </summary>
		public static Cfgattedf Get(int v)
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
		
		public static Cfgattedf[] GetAll()
		{
			// Builds every missing row first, so the returned array has no unread entries while
			// table data is present.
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
			// Returns at once when every row has already been built. Otherwise only the null slots
			// are read, so rows built earlier are kept as they are.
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
		/// Parses the table header from ba. The string block is skipped after its start is saved.
		/// The key/offset pairs fill arrID and arrRowDataPosition at matching indexes. The table
		/// body is skipped once its start is saved in tableDataOffset, which leaves ba at the byte
		/// after this table.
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
			arrData = new Cfgattedf[_rowCount];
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
		/// Moves the shared buffer's position, so any other reader of ConfigManager.baAll must seek
		/// again before reading.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if (tableDataOffset == -1)
			{
				return;
			}
            
            // The counter rises once per built row. CacheAll compares it with the row count to
            // decide whether anything is left to read.
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
			Cfgattedf instance = new Cfgattedf();
			arrData[rowIndex] =	instance;
			// The level is taken from the index. The nine reads that follow must stay in the order
			// DEF, RES, CRI, RCRI, CRITICAL, TOU, HIT, EVADE, PEN to match the stored row.
			instance.m_lv = id;
			instance.m_DEF = ba.Read_int();
			instance.m_RES = ba.Read_int();
			instance.m_CRI = ba.Read_int();
			instance.m_RCRI = ba.Read_int();
			instance.m_CRITICAL = ba.Read_int();
			instance.m_TOU = ba.Read_int();
			instance.m_HIT = ba.Read_int();
			instance.m_EVADE = ba.Read_int();
			instance.m_PEN = ba.Read_int();
		}
	}
}
