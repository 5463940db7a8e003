/*
 * Loads the wedding_fireworkshow table from a shared binary config buffer and serves its rows,
 * decoding each row only when it is first asked for. FillBinary must run first: it reads the row
 * count and the per-row ID and offset index, and records where the string block and the row block
 * start, without decoding any row. Get, GetAll and CacheAll then fill arrData through ReadRow,
 * which seeks ConfigManager.baAll to the row's offset. The name column is kept as an offset into
 * the string block and is read only on first access to the name property.
 */
namespace Database
{
    public class Cfgwedding_fireworkshow
    {
        /// <summary>
        /// 表格文件名
        /// </summary>
        public const string fileName = "wedding_fireworkshow";

        /// <summary>
        /// One slot per row, in file order; a slot stays null until ReadRow fills it, and Clear
        /// drops the whole array.
        /// </summary>
        private static Cfgwedding_fireworkshow[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        /// <summary>
        /// Counts rows decoded since loading or Clear; CacheAll compares it with _rowCount to skip
        /// its scan once every row has been read.
        /// </summary>
        private static int readedRowCount = 0;
        /// <summary>
        /// Absolute positions in the buffer, set by FillBinary; while tableDataOffset is -1,
        /// ReadRow returns without decoding and the slot stays null.
        /// </summary>
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;

        /// <summary>
        /// ID
        /// </summary>
        private int m_ID;
        /// <summary>
        /// name
        /// </summary>
        private string m_name;
        /// <summary>
        /// Offset of the name text within the string block, -1 for an empty name, or -2 once the
        /// name property has resolved it into m_name.
        /// </summary>
        private int m_name_ba_pos;
        /// <summary>
        /// X 
        /// </summary>
        private float m_X;
        /// <summary>
        /// Y
        /// </summary>
        private float m_Y;
        /// <summary>
        /// Z
        /// </summary>
        private float m_Z;
        /// <summary>
        /// 特效表现
        /// </summary>
        private int m_show;

        /// <summary>
        /// ID
        /// </summary>
        public int ID
        {
            get
            {
                return m_ID;
            }
        }

        /// <summary>
        /// name
        /// </summary>
        public string name
        {
            get
            {
                // Decodes at most once per row object: after the first read the position is set to
                // -2, so later calls return the cached string.
                if (m_name_ba_pos != -2)
                {
                    if (m_name_ba_pos == -1)
                    {
                        m_name = "";
                    }
                    else
                    {
                        ByteArray ba = ConfigManager.baAll;
                        // Moves the shared buffer's cursor, so any other reader of
                        // ConfigManager.baAll sees the changed position afterwards.
                        ba.position = stringDataOffset + m_name_ba_pos;
                        m_name = ba.Read_string();
                    }
                    m_name_ba_pos = -2;
                }
                return m_name;
            }
        }

        /// <summary>
        /// X 
        /// </summary>
        public float X
        {
            get
            {
                return m_X;
            }
        }

        /// <summary>
        /// Y
        /// </summary>
        public float Y
        {
            get
            {
                return m_Y;
            }
        }

        /// <summary>
        /// Z
        /// </summary>
        public float Z
        {
            get
            {
                return m_Z;
            }
        }

        /// <summary>
        /// 特效表现
        /// </summary>
        public int show
        {
            get
            {
                return m_show;
            }
        }

        public static Cfgwedding_fireworkshow Get(int v)
        {
            // Linear search over the ID index, so cost grows with the row count; with duplicate
            // IDs the first row in file order wins, and an unknown ID gives null.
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

        public static Cfgwedding_fireworkshow[] GetAll()
        {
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
            // Once every row has been decoded the loop is skipped; otherwise only slots that are
            // still null are read.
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
            // Only the decoded rows and the counter are reset; the ID index, row count and offsets
            // from FillBinary keep their values.
            arrData = null;
            readedRowCount = 0;
        }

        internal static void FillBinary(ByteArray ba)
        {
            // Expected layout: row count, string block size and bytes, key flag, one skipped int,
            // one (ID, row offset) pair per row, then row block size and bytes. With two rows,
            // four ints sit between the skipped int and the row block size. The blocks are
            // skipped, not copied, leaving the position just past this table.
            _rowCount = ba.Read_int();
            int data_size;

            data_size = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += data_size;

            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();//原始表索引的个数为1

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgwedding_fireworkshow[_rowCount];

            for (int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            data_size = ba.Read_int();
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
            // Row offsets are relative to the start of the row block, so tableDataOffset plus
            // dataPosition lands on the first stored column of this row.
            ba.position = tableDataOffset + dataPosition;
            Cfgwedding_fireworkshow data = new Cfgwedding_fireworkshow();
            arrData[rowIndex] = data;

            // The ID comes from the index, not the row bytes; the reads below must follow the
            // binary column order exactly, since each read advances the cursor.
            data.m_ID = id;
            data.m_name_ba_pos = ba.Read_int();
            data.m_X = ba.Read_float();
            data.m_Y = ba.Read_float();
            data.m_Z = ba.Read_float();
            data.m_show = ba.Read_int();
        }
    }
}
