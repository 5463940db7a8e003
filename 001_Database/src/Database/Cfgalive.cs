//this file is auto created by cst, don't edit it 
using UnityEngine; 

namespace Database
{ 
	/// <summary>
	/// Each instance is one row of the "alive" table, loaded lazily by id like the other tables.
	/// The class adds a lookup by objid that first forces every row to load.
	/// </summary>
	public class Cfgalive
	{ 
		public const string fileName = "alive"; 
		private static Cfgalive[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1; 
		private static int stringDataOffset = -1; 
		private static int _rowCount; 
		private static bool hasKeyColumn = false; 
		private static int[] arrID; 
		private static int[] arrRowDataPosition; 

		private int m_id; 
		private int m_objid; 
		private int m_type; 
		/// <summary>
		/// The int-array columns come from Read_int_array. The getters hand out the stored arrays
		/// themselves, so changing an element changes the cached row for every later caller.
		/// </summary>
		private int[] m_equipID; 
		private int[] m_buffList; 
		private int[] m_skillList; 
		private int m_drop; 
		private int[] m_pos; 
		private int m_percent; 

		public int id { get { return m_id; } } 
		public int objid { get { return m_objid; } } 
		public int type { get { return m_type; } } 
		public int[] equipID { get { return m_equipID; } } 
		public int[] buffList { get { return m_buffList; } } 
		public int[] skillList { get { return m_skillList; } } 
		public int drop { get { return m_drop; } } 
		public int[] pos { get { return m_pos; } } 
		public int percent { get { return m_percent; } } 


		public static Cfgalive Get(int v) 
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

		public static Cfgalive[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } } 
		
		public static bool CacheAll()
		{
			// Fast path: once readedRowCount reaches _rowCount, nothing is read. Otherwise only
			// null slots are filled. Both paths return true.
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

		/// <summary>
		/// Drops the row objects and resets the counter but keeps arrID, the row positions and the
		/// offsets. FillBinary allocates a fresh arrData.
		/// </summary>
		internal static void Clear() 
		{ 
			arrData = null;
			readedRowCount = 0;
		} 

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
			arrData = new Cfgalive[_rowCount]; 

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
			// Moves the position of the shared baAll buffer, so any other code reading that buffer
			// must set its own position first.
			ba.position = tableDataOffset + dataPosition; 

			Cfgalive data;
			data = new Cfgalive(); 
			arrData[rowIndex] = data; 
			data.m_id = id; 
			data.m_objid = ba.Read_int(); 
			data.m_type = ba.Read_int(); 
			data.m_equipID = ba.Read_int_array(); 
			data.m_buffList = ba.Read_int_array(); 
			data.m_skillList = ba.Read_int_array(); 
			data.m_drop = ba.Read_int(); 
			data.m_pos = ba.Read_int_array(); 
			data.m_percent = ba.Read_int(); 

		} 

		 public static Cfgalive GetCfgaliveByObjectID(int objectID)
		{
			// Loads every row before scanning, because the match is on objid and not on the
			// indexed id.
			if (!Cfgalive.CacheAll())			
				return null;
			
			Cfgalive item = null;
			for (int i = 0; i < _rowCount;i++)
			{					
				// Scans in stored order and returns the first hit. For example, rows with objid 7,
				// 9, 7 and objectID 7 give the first row; no match gives null.
				item = arrData[i];			
				if (objectID == item.objid)
				{
					return item;
				}
			}			
			return null;	
		}		

	} 
} 
