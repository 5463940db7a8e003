
/*
 * Loads one config table, keyed by level, from a binary buffer and decodes its rows lazily.
 * FillBinary reads the header and notes where the string block and the row block begin. It also
 * stores each row's ID and byte offset, but it decodes no rows. Get and CacheAll call ReadRow on
 * demand, which seeks ConfigManager.baAll to a row and reads its columns in a fixed order into a
 * new instance cached in arrData. The model and icon strings are fetched from the string block
 * only when their properties are first read.
 */
namespace Database
{
    public class CfgHonor
    {
        public const string fileName = "Honor"; 

        /// <summary>
        /// One slot per row, filled by ReadRow; a null slot means that row has not been decoded
        /// yet.
        /// </summary>
        static CfgHonor[] arrData = null;
        static int _rowCount;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        int m_level;
        public int level
        {
            get { return m_level; }
        }

        int m_Consumption;
        public int Consumption
        {
            get { return m_Consumption; }
        }

        int[][] m_Paladin;
        public int[][] Paladin
        {
            get { return m_Paladin; }
        }

        int[][] m_Wizard;
        public int[][] Wizard
        {
            get { return m_Wizard; }
        }

        int[][] m_Assassin;
        public int[][] Assassin
        {
            get { return m_Assassin; }
        }

        int[][] m_SoulReaper;
        public int[][] SoulReaper
        {
            get { return m_SoulReaper; }
        }

        int[][] m_Mechanic;
        public int[][] Mechanic
        {
            get { return m_Mechanic; }
        }

        int[][] m_newplayer_1;
        public int[][] newplayer_1
        {
            get { return m_newplayer_1; }
        }

        int[][] m_newplayer_2;
        public int[][] newplayer_2
        {
            get { return m_newplayer_2; }
        }

        int m_money;
        public int money
        {
            get { return m_money; }
        }

		string m_model;
		/// <summary>
		/// Offset of the model string in the string block, relative to stringDataOffset. -1 means
		/// no string, so the result is empty. -2 means m_model already holds the resolved value.
		/// </summary>
		int m_model_ba_pos;
		public string model
		{
			get
			{
				if (m_model_ba_pos != -2)
				{
					if (m_model_ba_pos == -1)
						m_model = "";
					else
					{
						ByteArray baData = ConfigManager.baAll;
						// Example: with stringDataOffset 100 and an offset of 12, the string is
						// read from position 112. This moves the shared buffer's position, and an
						// offset of 0 is a valid string.
						baData.position = stringDataOffset + m_model_ba_pos;
						m_model = baData.Read_string();
					}
					m_model_ba_pos = -2;
				}
				return m_model;
			}
		}

        string m_name;
		public string name
		{
			get {
                return m_name;
			}
		}

		string m_icon;
		int m_icon_ba_pos;
		public string icon
		{
			get
			{
				if (m_icon_ba_pos != -2)
				{
					if (m_icon_ba_pos == -1)
						m_icon = "";
					else
					{
						ByteArray baData = ConfigManager.baAll;
						baData.position = stringDataOffset + m_icon_ba_pos;
						m_icon = baData.Read_string();
					}
					m_icon_ba_pos = -2;
				}
				return m_icon;
			}
		}

        /// <summary>
        /// Linear scan of arrID, so cost grows with row count. The first matching row wins, and an
        /// unknown key returns null. The row is decoded on its first request, and the same cached
        /// instance is returned afterwards.
        /// </summary>
        public static CfgHonor Get(int v)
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
        /// Returns arrData itself, not a copy, with every row decoded; changes to the array are
        /// seen by later callers.
        /// </summary>
        public static CfgHonor[] GetAll()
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
		/// Reads, in this order: the row count, the string block length, the key flag, one more
		/// int, then an ID and row offset pair per row, and the row block length. Both blocks are
		/// skipped and only their start positions are kept, which leaves ba just past this table.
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
			arrData = new CfgHonor[_rowCount];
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
        /// Returns without touching arrData while tableDataOffset is still -1. The offsets recorded
        /// by FillBinary are applied to ConfigManager.baAll, so they must be positions in that
        /// buffer.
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
			CfgHonor rowData = new CfgHonor();
			arrData[rowIndex] = rowData;
			// The key column is not in the stored row; level comes from the ID table, so reading
			// starts at Consumption.
			rowData.m_level = id;
			rowData.m_Consumption = baData.Read_int();
			rowData.m_Paladin = baData.Read_int_array_2d();
			rowData.m_Wizard = baData.Read_int_array_2d();
			rowData.m_Assassin = baData.Read_int_array_2d();
			rowData.m_SoulReaper = baData.Read_int_array_2d();
			rowData.m_Mechanic = baData.Read_int_array_2d();
			rowData.m_newplayer_1 = baData.Read_int_array_2d();
			rowData.m_newplayer_2 = baData.Read_int_array_2d();
			rowData.m_money = baData.Read_int();
            // Only the string-block offsets of model and icon are kept here; name, between them,
            // is read at once through Read_localize.
            rowData.m_model_ba_pos = baData.Read_int();
            rowData.m_name = baData.Read_localize();
            rowData.m_icon_ba_pos = baData.Read_int();
        }
		#endregion binary
	}
}
