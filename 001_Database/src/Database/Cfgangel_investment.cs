//this file is auto created by cst, don't edit it 
using UnityEngine; 

namespace Database
{ 
	/// <summary>
	/// Each instance is one row of the "angel_investment" table: four int columns behind a lazily
	/// filled, id-indexed cache.
	/// </summary>
	public class Cfgangel_investment
	{ 
		public const string fileName = "angel_investment"; 
		private static Cfgangel_investment[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1; 
		private static int stringDataOffset = -1; 
		private static int _rowCount; 
		private static bool hasKeyColumn = false; 
		private static int[] arrID; 
		private static int[] arrRowDataPosition; 

		private int m_id; 
		private int m_item; 
		private int m_num1; 
		private int m_buy; 
		private int m_sale; 

		public int id { get { return m_id; } } 
		public int item { get { return m_item; } } 
		public int num1 { get { return m_num1; } } 
		public int buy { get { return m_buy; } } 
		public int sale { get { return m_sale; } } 


		/// <summary>
		/// Returns the cached row for id v, reading it from the buffer on first use. An id not in
		/// the table gives null.
		/// </summary>
		public static Cfgangel_investment Get(int v) 
		{ 
			for(int i = 0; i < _rowCount; i++)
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
		/// Returns the cache array itself, not a copy, after loading every row.
		/// </summary>
		public static Cfgangel_investment[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } } 
		
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
			{
				return true;
			}
			for (int i = 0; i < _rowCount; i++)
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

		internal static void FillBinary(ByteArray ba) 
		{ 
			// Sizes arrID, arrRowDataPosition and arrData from this count, so all three stay the
			// same length.
			_rowCount = ba.Read_int(); 


			int strSize = ba.Read_int(); 
			stringDataOffset = ba.position; 
			ba.position += strSize; 

			hasKeyColumn = ba.Read_int() == 1; 
			int lengthOfID = ba.Read_int(); 

			arrID = new int[_rowCount]; 
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new Cfgangel_investment[_rowCount]; 

			for (int i = 0; i < _rowCount; i++) 
			{ 
				arrID[i] = ba.Read_int(); 
				arrRowDataPosition[i] = ba.Read_int(); 
			} 

			int dataSize = ba.Read_int(); 
			tableDataOffset = ba.position; 
			ba.position += dataSize; 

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
			// Counted only after the guard, so a call that returns early does not count toward
			// CacheAll's fast path.
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll; 
			ba.position = tableDataOffset + dataPosition; 

			Cfgangel_investment data;
			data = new Cfgangel_investment(); 
			arrData[rowIndex] = data; 
			data.m_id = id; 
			// Column order must match the row layout byte for byte. Inserting or reordering a read
			// shifts every later column.
			data.m_item = ba.Read_int(); 
			data.m_num1 = ba.Read_int(); 
			data.m_buy = ba.Read_int(); 
			data.m_sale = ba.Read_int(); 

		} 

		 
	} 
} 
