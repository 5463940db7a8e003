/*
 * Loads the ice-block reward table keyed by Id from a binary buffer. FillBinary indexes each row
 * by key and data offset, and ReadRow builds a row from the shared ConfigManager.baAll buffer.
 * Rows are built lazily: Get builds one row, and CacheAll or GetAll builds all rows still missing.
 * Each row holds seven int columns after its key.
 */
using System;

namespace Database
{
	/// <summary>
	/// 冰块产出
	///     
	/// <summary>
	public class Cfgbkreward
	{
		public const string fileName = "bkreward";
		
		private static Cfgbkreward[] arrData;
		private static int _rowCount;
		private static bool hasKeyColumn;
		
		private static int[] arrID;
		private static int[] arrRowDataPosition;
		
		private static int readedRowCount = 0;
		/// <summary>
		/// Set by FillBinary to the start of the row data. All row offsets are added to it.
		/// </summary>
		private static int tableDataOffset = -1;
		private static int stringDataOffset = -1;
		
		private int m_Id;
		private int m_Item_id;
		private int m_Item_weight;
		private int m_Item_numberMin;
		private int m_Item_numberMax;
		private int m_Is_binded;
		private int m_Pool_times_perday;
		private int m_Need_broadcast;
		
		public int Id {
			get { return m_Id; }
		}		
		
		public int Item_id {
			get { return m_Item_id; }
		}		
		
		public int Item_weight {
			get { return m_Item_weight; }
		}		
		
		public int Item_numberMin {
			get { return m_Item_numberMin; }
		}		
		
		public int Item_numberMax {
			get { return m_Item_numberMax; }
		}		
		
		public int Is_binded {
			get { return m_Is_binded; }
		}		
		
		public int Pool_times_perday {
			get { return m_Pool_times_perday; }
		}		
		
		public int Need_broadcast {
			get { return m_Need_broadcast; }
		}
		
		
		/// <summary>
		/// Linear search for the first row with Id v, built on demand. Returns null if no row has
		/// that Id.
		/// </summary>
		public static Cfgbkreward Get(int v)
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
		
		public static Cfgbkreward[] GetAll()
		{
			// After this call every slot in the returned array has been read, as long as table
			// data was found.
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
			// Returns true straight away when all rows are already built. Otherwise only null
			// slots are read, and the method returns true either way.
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
		/// Each row's key and its data offset are read in pairs into the two index arrays, in row
		/// order. The string block and table body are not parsed here, only located and skipped.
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
			arrData = new Cfgbkreward[_rowCount];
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
            
            // Recording the read before the row is filled keeps readedRowCount in step with the
            // rows placed in arrData.
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            // With tableDataOffset 300 and dataPosition 56, the row starts at byte 356.
            ba.position = tableDataOffset + dataPosition;
			Cfgbkreward instance = new Cfgbkreward();
			arrData[rowIndex] =	instance;
			// The Id comes from the index. The seven columns that follow are all ints and must
			// keep the stored order, from Item_id through Need_broadcast.
			instance.m_Id = id;
			instance.m_Item_id = ba.Read_int();
			instance.m_Item_weight = ba.Read_int();
			instance.m_Item_numberMin = ba.Read_int();
			instance.m_Item_numberMax = ba.Read_int();
			instance.m_Is_binded = ba.Read_int();
			instance.m_Pool_times_perday = ba.Read_int();
			instance.m_Need_broadcast = ba.Read_int();
		}
	}
}
