//this file is auto created by cst, don't edit it 
using UnityEngine; 

namespace Database
{ 
	/// <summary>
	/// Each instance is one row of the "appointment_reward" table, loaded lazily by id from the
	/// shared buffer.
	/// </summary>
	public class Cfgappointment_reward
	{ 
		public const string fileName = "appointment_reward"; 
		private static Cfgappointment_reward[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1; 
		private static int stringDataOffset = -1; 
		private static int _rowCount; 
		private static bool hasKeyColumn = false; 
		private static int[] arrID; 
		private static int[] arrRowDataPosition; 

		private int m_id; 
		private int m_level; 
		private string m_name; 
		/// <summary>
		/// Jagged int array read with Read_int_array_2d. Its getter returns this same array object,
		/// not a copy.
		/// </summary>
		private int[][] m_reward; 
		private int m_reward_friend; 
		private int m_reward_couple; 

		public int id { get { return m_id; } } 
		public int level { get { return m_level; } } 
		public string name { get { return m_name; } } 
		public int[][] reward { get { return m_reward; } } 
		public int reward_friend { get { return m_reward_friend; } } 
		public int reward_couple { get { return m_reward_couple; } } 


		/// <summary>
		/// Returns null when no row has id v. Otherwise the first matching row, built on first use.
		/// </summary>
		public static Cfgappointment_reward Get(int v) 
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

		public static Cfgappointment_reward[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } } 
		
		public static bool CacheAll()
		{
			// Returns right away when readedRowCount already covers _rowCount. Otherwise it fills
			// only null slots and returns true.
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
			// Must be called before any lookup: it sizes every per-row array and records both
			// block offsets. After it returns, the buffer sits just past this table.
			_rowCount = ba.Read_int(); 


			int strSize = ba.Read_int(); 
			stringDataOffset = ba.position; 
			ba.position += strSize; 

			hasKeyColumn = ba.Read_int() == 1; 
			int lengthOfID = ba.Read_int(); 

			arrID = new int[_rowCount]; 
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new Cfgappointment_reward[_rowCount]; 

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
			// tableDataOffset is the start of this table's data block, and dataPosition is the
			// row's offset within it.
			ba.position = tableDataOffset + dataPosition; 

			Cfgappointment_reward data;
			data = new Cfgappointment_reward(); 
			arrData[rowIndex] = data; 
			data.m_id = id; 
			data.m_level = ba.Read_int(); 
			data.m_name = ba.Read_localize(); 
			// Read between the name and the two int columns. Its variable length means the
			// positions of later columns depend on it.
			data.m_reward = ba.Read_int_array_2d(); 
			data.m_reward_friend = ba.Read_int(); 
			data.m_reward_couple = ba.Read_int(); 

		} 

		 
	} 
} 
