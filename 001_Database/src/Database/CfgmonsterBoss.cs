/*
 * Holds the boss placement table, loaded lazily like the other config tables. FillBinary records
 * each row's key and data offset, and Get, CacheAll and GetAll parse rows from ConfigManager.baAll
 * only when they are first needed. Each row holds a monster ID, a float position array and a cycle
 * time.
 */
namespace Database
{
    public class CfgmonsterBoss
    {
        public const string fileName = "monsterBoss";
        /// <summary>
        /// Row slots in index order, each null until its row is parsed.
        /// </summary>
        static CfgmonsterBoss[] arrData;
        static int _rowCount;
        static int readedRowCount = 0;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        /// <summary>
        /// Stays -1 until FillBinary runs. Until then ReadRow returns early and rows stay null.
        /// </summary>
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
        int m_map_id;
        public int map_id
         {
            get { return m_map_id; }
        }
        int m_monster_id;
        public int monster_id
         {
            get { return m_monster_id; }
        }
        float[] m_pos;
        public float[] pos
         {
            get { return m_pos; }
        }
        int m_cycle_time;
        public int cycle_time
         {
            get { return m_cycle_time; }
        }
        /// <summary>
        /// Returns the first row whose key equals v, or null if there is none. The key is stored as
        /// map_id, so when several rows share a map only the first is reachable here.
        /// </summary>
        public static CfgmonsterBoss Get(int v)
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

        public static CfgmonsterBoss[] GetAll()
        {
            CacheAll();

            return arrData;
        }

        public static int rowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Parses every remaining row. It returns true immediately when the read counter already
        /// covers all rows.
        /// </summary>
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

        /// <summary>
        /// Drops the parsed rows. FillBinary must run again before Get, CacheAll or GetAll index
        /// the array.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads the row count, skips the string section, then reads the key flag and column count.
        /// It records each row's ID and offset and skips the row data, leaving ba after this table.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int d = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += d;
            hasKeyColumn = ba.Read_int() == 1;
            int numColumn = ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new CfgmonsterBoss[_rowCount];

            for (int i = 0; i < _rowCount; i++)
            {
                int id = ba.Read_int();
                arrID[i] = id;
                int dataPosition = ba.Read_int();
                arrRowDataPosition[i] = dataPosition;
            }
            int d3 = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += d3;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// The reads below must follow the binary column order of the row.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            readedRowCount++;
            var ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgmonsterBoss data = new CfgmonsterBoss();
            arrData[rowIndex] = data;

            // The row key from the index is stored as map_id.
            data.m_map_id = id;
            data.m_monster_id = ba.Read_int();
            data.m_pos = ba.Read_float_array();
            data.m_cycle_time = ba.Read_int();
        }
    }
}
