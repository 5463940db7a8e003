/*
 * Holds the elite monster table, loaded lazily like the other config tables. FillBinary records
 * each row's key and data offset, and Get, CacheAll and GetAll parse rows from ConfigManager.baAll
 * only when they are first needed. Each row links a map to a monster, a count, an elite monster ID
 * and a radius.
 */
namespace Database
{
    public class CfgmonsterElite
    {
        public const string fileName = "monsterElite";
        /// <summary>
        /// Row slots in index order, each null until its row is parsed.
        /// </summary>
        static CfgmonsterElite[] arrData;
        static int _rowCount;
        static int readedRowCount = 0;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        /// <summary>
        /// Stays -1 until FillBinary runs. Until then ReadRow returns early.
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
        int m_dead_num;
        public int dead_num
         {
            get { return m_dead_num; }
        }
        int m_elite_monster_id;
        public int elite_monster_id
         {
            get { return m_elite_monster_id; }
        }
        float m_radius;
        public float radius
         {
            get { return m_radius; }
        }
        /// <summary>
        /// Returns the first row whose key equals v, or null if there is none. The key is stored as
        /// map_id, so with several rows for one map only the first is found.
        /// </summary>
        public static CfgmonsterElite Get(int v)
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

        public static CfgmonsterElite[] GetAll()
        {
            CacheAll();

            return arrData;
        }

        public static int rowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Parses every remaining row. It returns true immediately once the read counter reaches
        /// the row count.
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
        /// It stores each row's ID and data offset and skips the row data block, leaving ba after
        /// this table.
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
            arrData = new CfgmonsterElite[_rowCount];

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
        /// Positions the shared buffer at this row's data and reads the columns in their binary
        /// order.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            readedRowCount++;
            var ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgmonsterElite data = new CfgmonsterElite();
            arrData[rowIndex] = data;

            // The row key from the index is stored as map_id.
            data.m_map_id = id;
            // The remaining four columns are read in file order. Reordering these reads would
            // shift every value after the change.
            data.m_monster_id = ba.Read_int();
            data.m_dead_num = ba.Read_int();
            data.m_elite_monster_id = ba.Read_int();
            data.m_radius = ba.Read_float();
        }
    }
}
