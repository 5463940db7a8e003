/*
 * Holds an equipment display table that is loaded from a binary config buffer, where each row is
 * decoded only when it is first needed. FillBinary must run first. It records the row count and
 * the start of the string and table blocks, builds an index of each row's ID and offset, and
 * leaves the buffer just past this table. Get and CacheAll then call ReadRow, which decodes one
 * row and caches it in arrData.
 */
namespace Database
{
	public class CfgEquipmentDisplay
	{
		public const string fileName = "EquipmentDisplay";
		public int id{get{ return m_id;}}
		public string name{get{ return m_name;}}
		public int Occupation_ID{get{ return m_Occupation_ID;}}
		public int Weapon_id{get{ return m_Weapon_id;}}
		public int Deputy_ID{get{ return m_Deputy_ID;}}
		public int Breastplate_ID{get{ return m_Breastplate_ID;}}
		public int Shoes_ID{get{ return m_Shoes_ID;}}
		public int Ring_ID{get{ return m_Ring_ID;}}
		public int Necklace_ID{get{ return m_Necklace_ID;}}
		public int Helmet_ID{get{ return m_Helmet_ID;}}
		public int Pants_ID{get{ return m_Pants_ID;}}
		public int level{get{ return m_level;}}
		public string Output_route{get{ return m_Output_route;}}
		
		int m_id;
		string m_name;
		int m_Occupation_ID;
		int m_Weapon_id;
		int m_Deputy_ID;
		int m_Breastplate_ID;
		int m_Shoes_ID;
		int m_Ring_ID;
		int m_Necklace_ID;
		int m_Helmet_ID;
		int m_Pants_ID;
		int m_level;
		string m_Output_route;
		/// <summary>
		/// Counts the rows decoded since the last Clear. CacheAll compares it with _rowCount so
		/// that it does nothing once every row has been read.
		/// </summary>
		static int readedRowCount = 0;
		static int tableDataOffset = -1;
		static int stringDataOffset = -1;

		static CfgEquipmentDisplay[] arrData;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		/// <summary>
		/// A linear scan of arrID, so the first row with a matching ID wins. That row is decoded on
		/// the first call and served from the cache after that. An unknown ID returns null.
		/// </summary>
		public static CfgEquipmentDisplay Get(int v)
		{
			for(int i =0; i < _rowCount; ++i)
			{
				if(arrID[i] == v)
				{
					if(arrData[i]== null)
					{
						ReadRow(arrID[i], i, arrRowDataPosition[i]);
					}
					return arrData[i];
				}
			}
			return null;
		}
		public static CfgEquipmentDisplay[] GetAll()
		{
			CacheAll();
			return arrData;
		}
		public static int rowCount
		{
			get{return _rowCount;}
		}
		public static bool CacheAll()
		{
			if(readedRowCount >= _rowCount)
			{
				return true;
			}
			for(int i =0; i < _rowCount; ++i)
			{
				if(arrData[i]== null)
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
			int stringDataLength = ba.Read_int();
			// The string block is skipped here, and only its start is kept. The table block is
			// handled the same way further down.
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new CfgEquipmentDisplay[_rowCount];
			for(int i=0; i<_rowCount; ++i)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataLength = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataLength;
		}
		private static void ReadRow(int rowIndex)
		{
			ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
			if(tableDataOffset == -1)
			{
				return;
			}
			readedRowCount++;
			ByteArray ba = ConfigManager.baAll;
			// Row offsets are relative to the table block. For example, a tableDataOffset of 500
			// and a dataPosition of 40 start the read at 540. ConfigManager.baAll must hold the
			// same bytes that FillBinary indexed, and the fields below must be read in the exact
			// column order of the data.
			ba.position = tableDataOffset + dataPosition;
			CfgEquipmentDisplay data = new CfgEquipmentDisplay();
			arrData[rowIndex] = data;
			data.m_id = id;
			data.m_name = ba.Read_localize();
			data.m_Occupation_ID = ba.Read_int();
			data.m_Weapon_id = ba.Read_int();
			data.m_Deputy_ID = ba.Read_int();
			data.m_Breastplate_ID = ba.Read_int();
			data.m_Shoes_ID = ba.Read_int();
			data.m_Ring_ID = ba.Read_int();
			data.m_Necklace_ID = ba.Read_int();
			data.m_Helmet_ID = ba.Read_int();
			data.m_Pants_ID = ba.Read_int();
			data.m_level = ba.Read_int();
			data.m_Output_route = ba.Read_localize();
		}

    }
}
