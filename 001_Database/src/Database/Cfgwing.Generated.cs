/*
 * Gives lazily decoded access to the wing table keyed by ID. It uses the same header parsing and
 * on-demand row decoding as the other generated tables, with lookups built on top. Per-race values
 * are picked from arrays at index race minus one. Consecutive rows that share a shownumber form
 * one stage. GetAllModelByRace and GetByStage both decode every row through CacheAll, then walk
 * the rows in file order to find where each new stage starts.
 */
using System.Collections.Generic;
namespace Database
{
    public class Cfgwing
    {
        public const string fileName = "wing";
        private static Cfgwing[] arrData = null;
        private static int _rowCount = 0;
        private static bool hasKeyColumn = false;
        private static int[] arrID = null;
        private static int[] arrRowDataPosition = null;
		private int m_ID;
		private int[] m_model;
		private int[] m_icon;
		private int m_level;
		private int m_exp;
		private int[] m_use_itemID;
		private int[][] m_Property;
		private string m_shownumber;
		/// <summary>
		/// Holds -1 for empty, -2 once the text is cached in m_shownumber, or otherwise an offset
		/// into the string block; stage grouping compares the resolved text.
		/// </summary>
		private int m_shownumber_ba_pos;
		private int[] m_multiple;
		private string m_buff;
		private int m_buff_ba_pos;
		private string m_wing_regeneratio_CD;
		private int m_wing_regeneratio_CD_ba_pos;
		private string m_wing_regeneratio;
		private int m_wing_regeneratio_ba_pos;
		private int m_cast_money;
		private int[] m_wing_skillID;
        public int ID { get { return m_ID; } }
        public int[] model { get { return m_model; } }
        public int[] icon { get { return m_icon; } }
        public int level { get { return m_level; } }
        public int exp { get { return m_exp; } }
        public int[] use_itemID { get { return m_use_itemID; } }
        public int[][] Property { get { return m_Property; } }
        /// <summary>
        /// The first read seeks the shared baAll reader to stringDataOffset plus the stored offset;
        /// later reads return the cached string.
        /// </summary>
        public string shownumber { get { if (m_shownumber_ba_pos != -2) { if (m_shownumber_ba_pos == -1) { m_shownumber = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_shownumber_ba_pos; m_shownumber = dataReader.Read_string(); } m_shownumber_ba_pos = -2; } return m_shownumber; } }
        public int[] multiple { get { return m_multiple; } }
        public string buff { get { if (m_buff_ba_pos != -2) { if (m_buff_ba_pos == -1) { m_buff = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_buff_ba_pos; m_buff = dataReader.Read_string(); } m_buff_ba_pos = -2; } return m_buff; } }
        public string wing_regeneratio_CD { get { if (m_wing_regeneratio_CD_ba_pos != -2) { if (m_wing_regeneratio_CD_ba_pos == -1) { m_wing_regeneratio_CD = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_wing_regeneratio_CD_ba_pos; m_wing_regeneratio_CD = dataReader.Read_string(); } m_wing_regeneratio_CD_ba_pos = -2; } return m_wing_regeneratio_CD; } }
        public string wing_regeneratio { get { if (m_wing_regeneratio_ba_pos != -2) { if (m_wing_regeneratio_ba_pos == -1) { m_wing_regeneratio = ""; } else { ByteArray dataReader = ConfigManager.baAll; dataReader.position = stringDataOffset + m_wing_regeneratio_ba_pos; m_wing_regeneratio = dataReader.Read_string(); } m_wing_regeneratio_ba_pos = -2; } return m_wing_regeneratio; } }
        public int cast_money { get { return m_cast_money; } }
        public int[] wing_skillID { get { return m_wing_skillID; } }
        /// <summary>
        /// Linear search by ID, decoding the row on first hit; null for an unknown ID.
        /// </summary>
        public static Cfgwing Get(int v)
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
        public static Cfgwing[] GetAll()
        {
            CacheAll();
            return arrData;
        }
        public static int rowCount { get { return _rowCount; } }
        static int readedRowCount = 0;
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
        /// <summary>
        /// Decodes every row still null; after a full pass, readedRowCount equals rowCount and
        /// later calls return at once.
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
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }
        /// <summary>
        /// Records the row count, the string and table block starts, and one (ID, offset) pair per
        /// row, then leaves ba after the table data.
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
            arrData = new Cfgwing[_rowCount];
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
		/// Reads the columns in file order from the shared reader; the order of the Read calls must
		/// match the file, or every later column is misread.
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
		    Cfgwing data = new Cfgwing();
		    arrData[rowIndex] = data;
		    // ID comes from the header list, so the row bytes start at model.
		    data.m_ID = id;
		    data.m_model = dataReader.Read_int_array();
		    data.m_icon = dataReader.Read_int_array();
		    data.m_level = dataReader.Read_int();
		    data.m_exp = dataReader.Read_int();
		    data.m_use_itemID = dataReader.Read_int_array();
		    data.m_Property = dataReader.Read_int_array_2d();
		    data.m_shownumber_ba_pos = dataReader.Read_int();
		    data.m_multiple = dataReader.Read_int_array();
		    data.m_buff_ba_pos = dataReader.Read_int();
		    data.m_wing_regeneratio_CD_ba_pos = dataReader.Read_int();
		    data.m_wing_regeneratio_ba_pos = dataReader.Read_int();
		    data.m_cast_money = dataReader.Read_int();
		    data.m_wing_skillID = dataReader.Read_int_array();
		}
        /// <summary>
        /// Linear scan of use_itemID that returns true on the first match.
        /// </summary>
        public bool ContainUseItem(int itemId)
        {
            for (int i = 0; i < use_itemID.Length; ++i)
            {
                if (use_itemID[i] == itemId)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// race is 1-based, so race 2 reads m_model[1]. A race below 1 or past the array end
        /// returns 0 instead of throwing.
        /// </summary>
        public int GetWingModelIDByRace(int race)
        {
            int index = race - 1;
            if (index < m_model.Length && index >= 0)
            {
                return m_model[index];
            }
            return 0;
        }
        /// <summary>
        /// Same race-to-index rule as GetWingModelIDByRace, applied to the multiple column; an
        /// out-of-range race returns 0.
        /// </summary>
        public int GetWingModelScaleByRace(int race)
        {
            int index = race - 1;
            if (index < multiple.Length && index >= 0)
            {
                return multiple[index];
            }
            return 0;
        }
        /// <summary>
        /// Returns one entry per stage: {row position + 1, icon for the race, level of the stage's
        /// first row}. Example: shownumbers A, A, B give entries for rows 0 and 2, with entry[0]
        /// values 1 and 3. entry[0] is therefore a 1-based position, not the ID column.
        /// </summary>
        public static List<int[]> GetAllModelByRace(int race)
        {
            List<int[]> result = new List<int[]>();
            CacheAll();
            int index = race - 1;
            string lastShowNumber = "";
            // A row opens a new stage only when its shownumber differs from the one before,
            // starting from an empty string. A value that reappears later after a different one
            // opens another stage.
            for (int i = 0; i < _rowCount; ++i)
            {
                if (lastShowNumber != arrData[i].shownumber)
                {
                    int[] entry = new int[3];
                    entry[0] = i + 1;
                    entry[1] = arrData[i].m_icon[index];
                    entry[2] = arrData[i].m_level;
                    lastShowNumber = arrData[i].shownumber;
                    result.Add(entry);
                }
            }
            return result;
        }
        /// <summary>
        /// stage counts from 1. Example: with shownumbers A, A, B, C, stage 2 returns the row at
        /// position 2, the first B. Stage 0, a negative stage or one past the last stage returns
        /// null.
        /// </summary>
        public static Cfgwing GetByStage(int stage)
        {
            if (!CacheAll())
            {
                return null;
            }
            string lastShowNumber = "";
            int stageCount = 0;
            for (int i = 0; i < _rowCount; ++i)
            {
                if (arrData[i].shownumber != lastShowNumber)
                {
                    stageCount++;
                    lastShowNumber = arrData[i].shownumber;
                    if (stageCount == stage)
                    {
                        return arrData[i];
                    }
                }
            }
            return null;
        }
    }
}
