/*
 * Gives lazy, read-only access to the rows of a binary config table. FillBinary parses the table
 * header once. It records the row count, each row's ID and byte offset, and where the string and
 * row data blocks start. A row is decoded into a new instance only when Get, GetAll or CacheAll
 * first needs it. ReadRow does this with the shared ConfigManager.baAll reader. Text columns other
 * than name keep only an offset until their getter is first read. All state is static, and until
 * FillBinary runs _rowCount is 0, so Get returns null and GetAll returns a null array.
 */
namespace Database
{
    public class CfgWelfare
    {
        public const string fileName = "Welfare";
        /// <summary>
        /// Decoded rows by position. An entry stays null until ReadRow fills it, which is why Get
        /// and CacheAll test for null before reading.
        /// </summary>
        private static CfgWelfare[] arrData = null;
        private static int _rowCount = 0;
        private static bool hasKeyColumn = false;
        /// <summary>
        /// arrID and arrRowDataPosition run parallel to arrData: index i holds the row's key and
        /// its byte offset inside the table data block.
        /// </summary>
        private static int[] arrID = null;
        private static int[] arrRowDataPosition = null;
		private int m_id;
		private string m_name;
		private int m_openconditions;
		private int m_sort;
		private int m_parameter;
		private int m_stars;
		private string m_item_1;
		/// <summary>
		/// Each _ba_pos field holds one of three things: -1 for an empty string, -2 once the string
		/// has been copied into its m_ field, or otherwise an offset into the string data block.
		/// </summary>
		private int m_item_1_ba_pos;
		private string m_item_2;
		private int m_item_2_ba_pos;
		private string m_item_3;
		private int m_item_3_ba_pos;
		private string m_item_4;
		private int m_item_4_ba_pos;
		private string m_item_5;
		private int m_item_5_ba_pos;
		private string m_item_6;
		private int m_item_6_ba_pos;
		private string m_button;
		private int m_button_ba_pos;
		private string m_picture;
		private int m_picture_ba_pos;
        public int id { get { return m_id; } }
        public string name { get { return m_name; } }
        public int openconditions { get { return m_openconditions; } }
        public int sort { get { return m_sort; } }
        public int parameter { get { return m_parameter; } }
        public int stars { get { return m_stars; } }
        /// <summary>
        /// Example: with stringDataOffset 500 and m_item_1_ba_pos 24, the reader jumps to 524,
        /// reads the string, caches it and sets the position to -2, so later calls skip the buffer.
        /// The jump moves the shared baAll position, which is why ReadRow always sets the position
        /// itself before reading a row.
        /// </summary>
        public string item_1 { get { if (m_item_1_ba_pos != -2) { if (m_item_1_ba_pos == -1) { m_item_1 = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_item_1_ba_pos; m_item_1 = dataReader.Read_string(); } m_item_1_ba_pos = -2; } return m_item_1; } }
        public string item_2 { get { if (m_item_2_ba_pos != -2) { if (m_item_2_ba_pos == -1) { m_item_2 = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_item_2_ba_pos; m_item_2 = dataReader.Read_string(); } m_item_2_ba_pos = -2; } return m_item_2; } }
        public string item_3 { get { if (m_item_3_ba_pos != -2) { if (m_item_3_ba_pos == -1) { m_item_3 = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_item_3_ba_pos; m_item_3 = dataReader.Read_string(); } m_item_3_ba_pos = -2; } return m_item_3; } }
        public string item_4 { get { if (m_item_4_ba_pos != -2) { if (m_item_4_ba_pos == -1) { m_item_4 = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_item_4_ba_pos; m_item_4 = dataReader.Read_string(); } m_item_4_ba_pos = -2; } return m_item_4; } }
        public string item_5 { get { if (m_item_5_ba_pos != -2) { if (m_item_5_ba_pos == -1) { m_item_5 = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_item_5_ba_pos; m_item_5 = dataReader.Read_string(); } m_item_5_ba_pos = -2; } return m_item_5; } }
        public string item_6 { get { if (m_item_6_ba_pos != -2) { if (m_item_6_ba_pos == -1) { m_item_6 = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_item_6_ba_pos; m_item_6 = dataReader.Read_string(); } m_item_6_ba_pos = -2; } return m_item_6; } }
        public string button { get { if (m_button_ba_pos != -2) { if (m_button_ba_pos == -1) { m_button = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_button_ba_pos; m_button = dataReader.Read_string(); } m_button_ba_pos = -2; } return m_button; } }
        public string picture { get { if (m_picture_ba_pos != -2) { if (m_picture_ba_pos == -1) { m_picture = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_picture_ba_pos; m_picture = dataReader.Read_string(); } m_picture_ba_pos = -2; } return m_picture; } }
        /// <summary>
        /// Linear scan over the IDs, so the cost grows with the row count, and with duplicate IDs
        /// the first match wins. A matching row is decoded on first request; an unknown ID returns
        /// null.
        /// </summary>
        public static CfgWelfare Get(int v)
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
        /// <summary>
        /// Decodes every remaining row first, then returns the internal array itself, so callers
        /// share its entries rather than getting a copy.
        /// </summary>
        public static CfgWelfare[] GetAll()
        {
            CacheAll();
            return arrData;
        }
        public static int rowCount { get { return _rowCount; } }
        /// <summary>
        /// Counts the ReadRow calls that got past the offset check; once it reaches _rowCount,
        /// CacheAll returns without scanning.
        /// </summary>
        static int readedRowCount = 0;
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
        /// <summary>
        /// Walks every slot and decodes only those still null, so calling it repeatedly is cheap
        /// after the first full pass.
        /// </summary>
        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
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
        /// <summary>
        /// Drops the decoded rows and the read counter but keeps the IDs, offsets and row count;
        /// only FillBinary allocates a new arrData.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }
        /// <summary>
        /// Reads the header in this order: row count, string block size, the string block,
        /// key-column flag, one ignored int, an (ID, offset) pair per row, then table block size
        /// and block. The string block is skipped, with only its start remembered, and the table
        /// block is handled the same way. Leaves ba positioned just past the table data; the
        /// recorded offsets only make sense if ConfigManager.baAll holds these same bytes.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new CfgWelfare[_rowCount];
            // Example: with 3 rows this loop consumes 6 ints, an ID followed by that row's offset
            // for each row.
            for (int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }
            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }
		private static void ReadRow(int rowIndex)
		{
		    ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
		}
		/// <summary>
		/// Points the shared reader at tableDataOffset plus the row's offset and reads the columns
		/// in the fixed file order. Reordering the Read calls would misalign every later column.
		/// Returns without creating a row if FillBinary has not set the offset.
		/// </summary>
		private static void ReadRow(int id, int rowIndex, int dataPosition)
		{
            if (tableDataOffset == -1)
            {
                return;
            }
            readedRowCount++;
		    ByteArray dataReader = ConfigManager.baAll;
		    dataReader.position = tableDataOffset + dataPosition;
		    CfgWelfare data = new CfgWelfare();
		    arrData[rowIndex] = data;
		    // The ID comes from the header's ID list, not from the row data, so the row bytes
		    // start at name.
		    data.m_id = id;
		    // name is decoded right away through Read_localize, unlike the other text columns,
		    // which only store an offset here.
		    data.m_name = dataReader.Read_localize();
		    data.m_openconditions = dataReader.Read_int();
		    data.m_sort = dataReader.Read_int();
		    data.m_parameter = dataReader.Read_int();
		    data.m_stars = dataReader.Read_int();
		    data.m_item_1_ba_pos = dataReader.Read_int();
		    data.m_item_2_ba_pos = dataReader.Read_int();
		    data.m_item_3_ba_pos = dataReader.Read_int();
		    data.m_item_4_ba_pos = dataReader.Read_int();
		    data.m_item_5_ba_pos = dataReader.Read_int();
		    data.m_item_6_ba_pos = dataReader.Read_int();
		    data.m_button_ba_pos = dataReader.Read_int();
		    data.m_picture_ba_pos = dataReader.Read_int();
		}
    }
}
