/*
 * Loads the table of random equipment properties from the shared config buffer. FillBinary records
 * the row IDs and offsets, and ReadRow decodes a row on first access into arrData. Get finds a row
 * by ID. GetRandompropByIDAndProID first decodes every row and then searches on both ID and
 * property ID together.
 */
namespace Database
{
	public class Cfgequipment_randomprop
	{
		public const string fileName = "equipment_randomprop";
		public int id{get{ return m_id;}}
		public int propid{get{ return m_propid;}}
		public int probability{get{ return m_probability;}}
		public int min{get{ return m_min;}}
		public int max{get{ return m_max;}}
		public int[][] prop_probability{get{ return m_prop_probability;}}
		
		int m_id;
		int m_propid;
		int m_probability;
		int m_min;
		int m_max;
		int[][] m_prop_probability;
		static int readedRowCount = 0;
		static int tableDataOffset = -1;
		static int stringDataOffset = -1;

		static Cfgequipment_randomprop[] arrData;
		static int _rowCount;
		static bool hasKeyColumn;
		static int[] arrID;
		static int[] arrRowDataPosition;
		static void ParseEx(Cfgequipment_randomprop data)
		{
		}
		/// <summary>
		/// A linear scan that returns the first row whose ID matches. The row is decoded on first
		/// access, and an unknown ID gives null.
		/// </summary>
		public static Cfgequipment_randomprop Get(int v)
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
		public static Cfgequipment_randomprop[] GetAll()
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
			// Rows already decoded through Get are skipped, so each row is read only once until
			// Clear is called.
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
			stringDataOffset = ba.position;
			ba.position += stringDataLength;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgequipment_randomprop[_rowCount];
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
			ba.position = tableDataOffset + dataPosition;
			Cfgequipment_randomprop data = new Cfgequipment_randomprop();
			arrData[rowIndex] = data;
			data.m_id = id;
			data.m_propid = ba.Read_int();
			data.m_probability = ba.Read_int();
			data.m_min = ba.Read_int();
			data.m_max = ba.Read_int();
			data.m_prop_probability = ba.Read_int_array_2d();
			ParseEx(data);
		}
		/// <summary>
		/// Needs every row to be decoded, because it reads arrData directly instead of going
		/// through Get.
		/// </summary>
		public static Cfgequipment_randomprop GetRandompropByIDAndProID(int id, int proID)
		{
			CacheAll();
			Cfgequipment_randomprop ins = null;
			for (int i = 0; i < _rowCount; i++ )
			{
				ins = arrData[i];
				// Both values must match, so the first row with this ID and this property ID is
				// returned. If there is no such pair, the result is null.
				if(ins.id == id && ins.m_propid == proID)
				{
					return ins;
				}
			}
			return null;
		}
	}
}
