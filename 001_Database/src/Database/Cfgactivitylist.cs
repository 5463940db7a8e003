//this file is auto created by cst, don't edit it 
using UnityEngine; 

namespace Database
{ 
	/// <summary>
	/// Each instance holds one row of the "activitylist" table. The static members keep the table's
	/// index and a per-row cache that fills on demand from the shared ConfigManager.baAll buffer.
	/// </summary>
	public class Cfgactivitylist
	{ 
		public const string fileName = "activitylist"; 
		/// <summary>
		/// Row cache parallel to arrID: slot i stays null until row i is first read, so unread rows
		/// cost no parsing.
		/// </summary>
		private static Cfgactivitylist[] arrData = null;
		/// <summary>
		/// Counts rows built by ReadRow. CacheAll compares it with _rowCount to skip its loop once
		/// every row is loaded.
		/// </summary>
		private static int readedRowCount = 0;
		/// <summary>
		/// Stays -1 until FillBinary runs. ReadRow treats -1 as no table loaded and builds nothing,
		/// so Get then returns null.
		/// </summary>
		private static int tableDataOffset = -1; 
		private static int stringDataOffset = -1; 
		private static int _rowCount; 
		private static bool hasKeyColumn = false; 
		private static int[] arrID; 
		private static int[] arrRowDataPosition; 

		private int m_id; 
		private string m_name; 
		private int m_gold; 
		private int m_diamond; 
		private int m_exp; 
		private int m_honour; 
		private int m_goddess; 
		private int m_pet; 
		private int m_strengthen; 
		private int m_gem; 

		public int id { get { return m_id; } } 
		public string name { get { return m_name; } } 
		public int gold { get { return m_gold; } } 
		public int diamond { get { return m_diamond; } } 
		public int exp { get { return m_exp; } } 
		public int honour { get { return m_honour; } } 
		public int goddess { get { return m_goddess; } } 
		public int pet { get { return m_pet; } } 
		public int strengthen { get { return m_strengthen; } } 
		public int gem { get { return m_gem; } } 


		public static Cfgactivitylist Get(int v) 
		{ 
			// Scans the ids in stored order, so lookup time grows with the row count. The first
			// matching id wins, and an unknown id gives null.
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

		public static Cfgactivitylist[] GetAll()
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

		/// <summary>
		/// Reads the header in a fixed order: row count; the string block (its start is kept and
		/// its bytes skipped); the key flag; one more int; one (id, data position) pair per row;
		/// then the data block, whose start is kept before it is skipped, leaving the buffer just
		/// past this table.
		/// </summary>
		internal static void FillBinary(ByteArray ba) 
		{ 
			_rowCount = ba.Read_int(); 


			int strSize = ba.Read_int(); 
			stringDataOffset = ba.position; 
			ba.position += strSize; 

			hasKeyColumn = ba.Read_int() == 1; 
			int lengthOfID = ba.Read_int(); 

			arrID = new int[_rowCount]; 
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new Cfgactivitylist[_rowCount]; 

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
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll; 
			// Row positions are relative to the data block. For example, tableDataOffset 400 and
			// dataPosition 24 read from byte 424.
			ba.position = tableDataOffset + dataPosition; 

			Cfgactivitylist data;
			data = new Cfgactivitylist(); 
			arrData[rowIndex] = data; 
			data.m_id = id; 
			// The reads must stay in this order, since the row bytes are consumed one after
			// another with nothing marking where each column starts.
			data.m_name = ba.Read_localize(); 
			data.m_gold = ba.Read_int(); 
			data.m_diamond = ba.Read_int(); 
			data.m_exp = ba.Read_int(); 
			data.m_honour = ba.Read_int(); 
			data.m_goddess = ba.Read_int(); 
			data.m_pet = ba.Read_int(); 
			data.m_strengthen = ba.Read_int(); 
			data.m_gem = ba.Read_int(); 

		} 

		 
	} 
} 
