
/*
 * Loads a config table keyed by give_item_id from the shared binary buffer. FillBinary indexes
 * each row's ID and offset, and Get, GetAll or CacheAll decode each row once through ReadRow into
 * arrData.
 */
namespace Database
{
    public class Cfghome_zoofood
    {
        public const string fileName = "home_zoofood"; 

        static Cfghome_zoofood[] arrData = null;
        static int _rowCount;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        int m_give_item_id;
        public int give_item_id
        {
            get { return m_give_item_id; }
        }

        int[][] m_back_item;
        public int[][] back_item
        {
            get { return m_back_item; }
        }

        int[] m_pet_like;
        public int[] pet_like
        {
            get { return m_pet_like; }
        }

        int m_range;
        public int range
        {
            get { return m_range; }
        }

        /// <summary>
        /// Returns null when no row has this give_item_id; with duplicate keys the first match
        /// wins.
        /// </summary>
        public static Cfghome_zoofood Get(int v)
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

        public static Cfghome_zoofood[] GetAll()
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
			// Exits early when every row is already decoded. A table with zero rows returns true
			// at once, since 0 >= 0.
			if (readedRowCount >= _rowCount)
				return true;
			for (int i = 0; i < _rowCount; i++)
			{
				if (arrData[i] == null)
					ReadRow(arrID[i], i, arrRowDataPosition[i]);
			}
			return true;
		}

		/// <summary>
		/// Drops the decoded rows and the counter but keeps arrID, the row offsets and _rowCount.
		/// </summary>
		internal static void Clear()
		{
			arrData = null;
			readedRowCount = 0;
		}
		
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
			arrData = new Cfghome_zoofood[_rowCount];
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

        /// <summary>
        /// Leaves the slot null if FillBinary has not yet set tableDataOffset; otherwise it counts
        /// the row and decodes it in place.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
			// 自动创建的代码，禁止修改
			// 自动创建的代码，禁止修改
			if (tableDataOffset == -1)
				return;
			++readedRowCount;
			ByteArray baData = ConfigManager.baAll;
			baData.position = tableDataOffset + dataPosition;
			Cfghome_zoofood rowData = new Cfghome_zoofood();
			arrData[rowIndex] = rowData;
			// give_item_id comes from the ID table. The stored data begins with back_item, a
			// jagged int array, followed by pet_like and range.
			rowData.m_give_item_id = id;
			// Each read advances baData.position, so this order must match the stored column order
			// exactly.
			rowData.m_back_item = baData.Read_int_array_2d();
			rowData.m_pet_like = baData.Read_int_array();
			rowData.m_range = baData.Read_int();
		}
		#endregion binary
	}
}
