/*
 * Gives lazily decoded access to a binary config table keyed by BossID. It uses the same
 * FillBinary, Get, CacheAll and ReadRow flow as the other generated tables. Besides the raw
 * columns, each row gets a three-element float position built from its pos column right after
 * decoding. That position is therefore ready whenever a row is returned.
 */
namespace Database
{
    public class Cfgwildboss
    {
        public const string fileName = "wildboss";
        private static Cfgwildboss[] arrData = null;
        private static int _rowCount = 0;
        private static bool hasKeyColumn = false;
        private static int[] arrID = null;
        private static int[] arrRowDataPosition = null;
		private int m_BossID;
		private int m_mapID;
		private int[] m_pos;
		private int m_rewardID;
		private int m_normal;
		private int m_lucky;
		private int m_refreshTime;
		private int[] m_item;
		private int m_bust;
		private int m_Sequence;
		/// <summary>
		/// Allocated per instance with three zeros, and stays all zero when ParseEx finds fewer
		/// than two pos values.
		/// </summary>
		private float[] m_bossPos = new float[3];
        public int BossID { get { return m_BossID; } }
        public int mapID { get { return m_mapID; } }
        public int[] pos { get { return m_pos; } }
        public int rewardID { get { return m_rewardID; } }
        public int normal { get { return m_normal; } }
        public int lucky { get { return m_lucky; } }
        public int refreshTime { get { return m_refreshTime; } }
        public int[] item { get { return m_item; } }
        public int bust { get { return m_bust; } }
        public int Sequence { get { return m_Sequence; } }
        /// <summary>
        /// Returns the row's own array instance, so writes by a caller change the cached row.
        /// </summary>
        public float[] BossPoss { get { return m_bossPos; } }
        /// <summary>
        /// Linear search by BossID that decodes the row on the first hit and returns null when no
        /// ID matches.
        /// </summary>
        public static Cfgwildboss Get(int v)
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
        public static Cfgwildboss[] GetAll()
        {
            CacheAll();
            return arrData;
        }
        public static int rowCount { get { return _rowCount; } }
        static int readedRowCount = 0;
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
        /// <summary>
        /// Decodes any row still null, and skips the scan entirely once readedRowCount has reached
        /// rowCount.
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
        /// Parses the header: row count, skipped string block, key flag, one ignored int, ID and
        /// offset pairs, and skipped table block. Then allocates an empty arrData for lazy filling.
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
            arrData = new Cfgwildboss[_rowCount];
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
		/// Seeks the shared reader to tableDataOffset plus the row offset and reads the columns in
		/// file order; returns early, leaving the slot null, if FillBinary has not run.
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
		    Cfgwildboss data = new Cfgwildboss();
		    arrData[rowIndex] = data;
		    // BossID is taken from the header's ID list, so the row bytes start at mapID.
		    data.m_BossID = id;
		    data.m_mapID = dataReader.Read_int();
		    data.m_pos = dataReader.Read_int_array();
		    data.m_rewardID = dataReader.Read_int();
		    data.m_normal = dataReader.Read_int();
		    data.m_lucky = dataReader.Read_int();
		    data.m_refreshTime = dataReader.Read_int();
		    data.m_item = dataReader.Read_int_array();
		    data.m_bust = dataReader.Read_int();
		    data.m_Sequence = dataReader.Read_int();
            // Must run after every column is read, because it works from the decoded pos array.
            ParseEx(data);
		}
        /// <summary>
        /// Maps a two-value pos onto a 3D vector with a zero middle value: pos [120, 45] gives
        /// [120, 0, 45]. Any pos values after the second are ignored, and an empty or one-value pos
        /// leaves the vector untouched.
        /// </summary>
        private static void ParseEx(Cfgwildboss data)
        {
            if (data.pos.Length != 0)
            {
                if (data.pos.Length < 2)
                {
                    return;
                }
                data.m_bossPos[0] = data.pos[0];
                data.m_bossPos[1] = 0f;
                data.m_bossPos[2] = data.pos[1];
            }
        }
    }
}
