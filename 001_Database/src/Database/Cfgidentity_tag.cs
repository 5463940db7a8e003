
/*
 * Loads a config table of id-keyed tags from the shared binary buffer. Each row holds a localized
 * tag, read when the row is decoded, and a resouce string whose offset is stored and resolved only
 * on first access. FillBinary indexes IDs and offsets, and Get, GetAll and CacheAll decode each
 * row once through ReadRow.
 */
namespace Database
{
    public class Cfgidentity_tag
    {
        public const string fileName = "identity_tag"; 

        static Cfgidentity_tag[] arrData = null;
        static int _rowCount;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        int m_id;
        public int id
        {
            get { return m_id; }
        }

        string m_tag;
        public string tag
        {
            get { return m_tag; }
        }

		string m_resouce;
		/// <summary>
		/// Offset into the string block, relative to stringDataOffset. -1 yields an empty string,
		/// and -2 means m_resouce already holds the result.
		/// </summary>
		int m_resouce_ba_pos;
		public string resouce
		{
			get
			{
				if (m_resouce_ba_pos != -2)
				{
					if (m_resouce_ba_pos == -1)
						m_resouce = "";
					else
					{
						ByteArray baData = ConfigManager.baAll;
						// Seeks absolutely, so the result does not depend on where earlier reads
						// left the shared buffer.
						baData.position = stringDataOffset + m_resouce_ba_pos;
						m_resouce = baData.Read_string();
					}
					m_resouce_ba_pos = -2;
				}
				return m_resouce;
			}
		}

        public static Cfgidentity_tag Get(int v)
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

        public static Cfgidentity_tag[] GetAll()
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
		/// Positions kept here are absolute positions in ba; they are later applied to
		/// ConfigManager.baAll.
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
			arrData = new Cfgidentity_tag[_rowCount];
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
        /// Does nothing until FillBinary has set tableDataOffset, leaving the slot null. The
        /// counter is raised once per decoded row, before its columns are read.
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
			Cfgidentity_tag rowData = new Cfgidentity_tag();
			arrData[rowIndex] = rowData;
			rowData.m_id = id;
            rowData.m_tag = baData.Read_localize();
            // Only the offset is read here; the resouce getter fetches the string itself.
            rowData.m_resouce_ba_pos = baData.Read_int();
        }
		#endregion binary
	}
}
