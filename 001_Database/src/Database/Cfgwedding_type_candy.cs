/*
 * Serves the wedding_type_candy table, keyed by ceremony type, with the item thrown, its cost, a
 * cooldown, a repeat count and a list of positions held as a two-level integer array. FillBinary
 * builds the ID and offset index from the buffer and records where the string and row blocks
 * start; rows are decoded on demand by ReadRow when Get, GetAll or CacheAll reach an empty slot.
 * No column here uses the string block.
 */
namespace Database
{
    public class Cfgwedding_type_candy
    {
        /// <summary>
        /// 表格文件名
        /// </summary>
        public const string fileName = "wedding_type_candy";

        /// <summary>
        /// Decoded rows in file order; a null slot has not been read yet.
        /// </summary>
        private static Cfgwedding_type_candy[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        /// <summary>
        /// Rows decoded since loading or Clear; CacheAll skips its scan once this reaches
        /// _rowCount.
        /// </summary>
        private static int readedRowCount = 0;
        /// <summary>
        /// Absolute row block start, -1 until FillBinary runs; ReadRow does nothing while it is -1.
        /// </summary>
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;

        /// <summary>
        /// 仪式类型
        /// </summary>
        private int m_wedding_type;
        /// <summary>
        /// 砸的物品
        /// </summary>
        private int m_object_ID;
        /// <summary>
        /// 消耗福袋
        /// </summary>
        private int m_cost;
        /// <summary>
        /// 冷却时间
        /// </summary>
        private int m_cooldown;
        /// <summary>
        /// 随机几次
        /// </summary>
        private int m_count;
        /// <summary>
        /// 砸的位置
        /// </summary>
        private int[][] m_rand_pos;

        /// <summary>
        /// 仪式类型
        /// </summary>
        public int wedding_type
        {
            get
            {
                return m_wedding_type;
            }
        }

        /// <summary>
        /// 砸的物品
        /// </summary>
        public int object_ID
        {
            get
            {
                return m_object_ID;
            }
        }

        /// <summary>
        /// 消耗福袋
        /// </summary>
        public int cost
        {
            get
            {
                return m_cost;
            }
        }

        /// <summary>
        /// 冷却时间
        /// </summary>
        public int cooldown
        {
            get
            {
                return m_cooldown;
            }
        }

        /// <summary>
        /// 随机几次
        /// </summary>
        public int count
        {
            get
            {
                return m_count;
            }
        }

        /// <summary>
        /// 砸的位置
        /// </summary>
        public int[][] rand_pos
        {
            get
            {
                // Jagged array returned by reference: the inner arrays belong to the cached row,
                // and each may have its own length.
                return m_rand_pos;
            }
        }

        /// <summary>
        /// Keyed by ceremony type; a linear search returns the first matching row, decoding it on
        /// first use, or null if none matches.
        /// </summary>
        public static Cfgwedding_type_candy Get(int v)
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

        public static Cfgwedding_type_candy[] GetAll()
        {
            // Every row is decoded before the cache array itself is returned.
            CacheAll();
            return arrData;
        }

        public static int rowCount
        {
            get
            {
                return _rowCount;
            }
        }

        public static bool CacheAll()
        {
            // Returns immediately when all rows are cached; otherwise reads only null slots.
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
            // The index and offsets survive; only the decoded rows and the counter are dropped.
            arrData = null;
            readedRowCount = 0;
        }

        internal static void FillBinary(ByteArray ba)
        {
            // Header order: row count, string block size and bytes, key flag, one skipped int, an
            // (ID, offset) pair per row, then row block size and bytes; the position ends just
            // past this table.
            _rowCount = ba.Read_int();
            int data_size;

            data_size = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += data_size;

            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();//原始表索引的个数为1

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgwedding_type_candy[_rowCount];

            for (int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            data_size = ba.Read_int();
            // The per-row offsets read above are relative to this position.
            tableDataOffset = ba.position;
            ba.position += data_size;
        }

        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
            {
                return;
            }
            ++readedRowCount;
            ByteArray ba = ConfigManager.baAll;
            // Absolute position of the row's first stored column: block start plus the row's
            // offset.
            ba.position = tableDataOffset + dataPosition;
            Cfgwedding_type_candy data = new Cfgwedding_type_candy();
            arrData[rowIndex] = data;

            // The ceremony type is the key, taken from the index rather than the row bytes.
            data.m_wedding_type = id;
            data.m_object_ID = ba.Read_int();
            data.m_cost = ba.Read_int();
            data.m_cooldown = ba.Read_int();
            data.m_count = ba.Read_int();
            // Last column; the two-level array is decoded in one call and stored as is, so its
            // size decides where the cursor ends.
            data.m_rand_pos = ba.Read_int_array_2d();
        }
    }
}
