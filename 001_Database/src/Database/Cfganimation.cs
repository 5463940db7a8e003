//this file is auto created by cst, don't edit it 
using UnityEngine; 

namespace Database
{ 
	/// <summary>
	/// Each instance is one row of the "animation" table. The name string is resolved lazily from
	/// the string block, and isloop is read with the row.
	/// </summary>
	public class Cfganimation
	{ 
		public const string fileName = "animation"; 
		private static Cfganimation[] arrData = null;
		private static int readedRowCount = 0;
		private static int tableDataOffset = -1; 
		private static int stringDataOffset = -1; 
		private static int _rowCount; 
		private static bool hasKeyColumn = false; 
		private static int[] arrID; 
		private static int[] arrRowDataPosition; 

		private int m_id; 
		private string m_name; 
		/// <summary>
		/// Sentinel offset for name: -2 means resolved, -1 means empty, anything else is an offset
		/// within the string block.
		/// </summary>
		private int m_name_ba_pos; 
		private int m_isloop; 

		public int id { get { return m_id; } } 
		/// <summary>
		/// On first access, reads the string at stringDataOffset plus the stored offset (e.g. 200 +
		/// 12 = byte 212), caches it, and sets the offset to -2.
		/// </summary>
		public string name {get{ if(m_name_ba_pos != -2){if(m_name_ba_pos == -1){m_name = "";}else{ByteArray ba = ConfigManager.baAll;ba.position = stringDataOffset + m_name_ba_pos;m_name = ba.Read_string();}m_name_ba_pos = -2;}return m_name;}}  
		public int isloop { get { return m_isloop; } } 


		public static Cfganimation Get(int v) 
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

		public static Cfganimation[] GetAll()
		{
			CacheAll();
			return arrData;
		}

		public static int rowCount { get { return _rowCount; } } 
		
		public static bool CacheAll()
		{
			// Skips the loop once the count of rows built reaches the row count. Otherwise only
			// slots still null are read.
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
			_rowCount = ba.Read_int(); 


			int strSize = ba.Read_int(); 
			stringDataOffset = ba.position; 
			ba.position += strSize; 

			hasKeyColumn = ba.Read_int() == 1; 
			int lengthOfID = ba.Read_int(); 

			arrID = new int[_rowCount]; 
			arrRowDataPosition = new int[_rowCount]; 
			arrData = new Cfganimation[_rowCount]; 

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
			// Every table shares this one buffer. Its position is overwritten here, so no read
			// elsewhere may assume the position it left.
			ByteArray ba = ConfigManager.baAll; 
			ba.position = tableDataOffset + dataPosition; 

			Cfganimation data;
			data = new Cfganimation(); 
			arrData[rowIndex] = data; 
			data.m_id = id; 
			// Only the name's offset is stored now, not the text, so loading a row leaves the
			// string block untouched.
			data.m_name_ba_pos = ba.Read_int(); 
			data.m_isloop = ba.Read_int(); 

		} 

		 
	} 
} 
