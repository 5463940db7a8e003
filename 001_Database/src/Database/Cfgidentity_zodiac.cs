
/*
 * Loads a small config table that maps an id to a localized name. FillBinary records IDs and row
 * offsets, and ReadRow decodes a row into arrData the first time Get, GetAll or CacheAll needs it.
 */
namespace Database
{
    public class Cfgidentity_zodiac
    {
        public const string fileName = "identity_zodiac"; 

        static Cfgidentity_zodiac[] arrData = null;
        static int _rowCount;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        int m_id;
        public int id
        {
            get { return m_id; }
        }

        string m_name;
		public string name
		{
			get {
                return m_name;
			}
		}

        /// <summary>
        /// Linear search of arrID. It returns null for an unknown id, and the same cached instance
        /// on later calls.
        /// </summary>
        public static Cfgidentity_zodiac Get(int v)
        {
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrID[i] == v)
                {
                    if (arrData[i] == null)
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    return arrData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Decodes any rows still null and returns arrData itself, so all callers share one array.
        /// </summary>
        public static Cfgidentity_zodiac[] GetAll()
        { 
            CacheAll();
            return arrData;
        }

		#region binary

		public static int rowCount
		{
			get { return _rowCount; }
		}
		static int readedRowCount = 0;

		static int tableDataOffset = -1;
		
		static int stringDataOffset = -1;
		public static bool CacheAll()
		{
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}

		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
		/// <summary>
		/// The length prefixes let the reader step over the string and row blocks, keeping only
		/// their start positions.
		/// </summary>
		internal static void FillBinary(ByteArray ba)
		{
			// 自动创建的代码，禁止修改
			_rowCount = ba.Read_int();
			int stringDataByteLen = ba.Read_int();
			stringDataOffset = ba.position;
			ba.position += stringDataByteLen;
			hasKeyColumn = ba.Read_int() == 1;
			ba.Read_int();
			arrID = new int[_rowCount];
			arrRowDataPosition = new int[_rowCount];
			arrData = new Cfgidentity_zodiac[_rowCount];
			for (int i = 0; i < _rowCount; i++)
			{
				arrID[i] = ba.Read_int();
				arrRowDataPosition[i] = ba.Read_int();
			}
			int tableDataByteLen = ba.Read_int();
			tableDataOffset = ba.position;
			ba.position += tableDataByteLen;
		}

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			// 自动创建的代码，禁止修改
			// 自动创建的代码，禁止修改
			if (tableDataOffset == -1)
				return;
			++readedRowCount;
			ByteArray baData = ConfigManager.baAll;
			baData.position = tableDataOffset + dataPosition;
			Cfgidentity_zodiac rowData = new Cfgidentity_zodiac();
			arrData[rowIndex] = rowData;
			rowData.m_id = id;
            // name is the only stored column and is read right after seeking to the row.
            rowData.m_name = baData.Read_localize();
        }
		#endregion binary
	}
}
