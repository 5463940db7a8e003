/*
 * Serves the wedding_ring table, one row per ring level keyed by that level, decoding rows lazily
 * from a shared binary buffer. FillBinary indexes the rows and records the string and row block
 * positions in the buffer it is given; Get, GetAll and CacheAll then decode rows through ReadRow,
 * which reads from ConfigManager.baAll at those offsets. The vfx column is kept as a string-block
 * offset and resolved on first access, whereas the two explanation texts are read through
 * Read_localize while the row is decoded.
 */
namespace Database
{
    public class Cfgwedding_ring
    {
        /// <summary>
        /// 表格文件名
        /// </summary>
        public const string fileName = "wedding_ring";

        /// <summary>
        /// Decoded rows, indexed like arrID and arrRowDataPosition; null entries have not been read
        /// yet.
        /// </summary>
        private static Cfgwedding_ring[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        /// <summary>
        /// Number of rows decoded since loading or Clear; CacheAll stops early once it reaches
        /// _rowCount.
        /// </summary>
        private static int readedRowCount = 0;
        /// <summary>
        /// Both offsets are -1 until FillBinary runs; ReadRow does nothing while tableDataOffset is
        /// -1.
        /// </summary>
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;

        /// <summary>
        /// 等级
        /// </summary>
        private int m_ring_level;
        /// <summary>
        /// 升级需求亲密度
        /// </summary>
        private int m_exp;
        /// <summary>
        /// 图标
        /// </summary>
        private int m_icon;
        /// <summary>
        /// 特效
        /// </summary>
        private string m_vfx;
        /// <summary>
        /// -1 means an empty vfx, -2 means already resolved into m_vfx, and any other value is an
        /// offset counted from stringDataOffset.
        /// </summary>
        private int m_vfx_ba_pos;
        /// <summary>
        /// 增益BUFF
        /// </summary>
        private int m_ring_buff;
        /// <summary>
        /// 增加亲密度
        /// </summary>
        private int m_extra_exp;
        /// <summary>
        /// 解释说明1（等级增益）
        /// </summary>
        private string m_ring_buff_explain;
        /// <summary>
        /// 解释说明2（亲密度增益）
        /// </summary>
        private string m_extra_exp_explain;

        /// <summary>
        /// 等级
        /// </summary>
        public int ring_level
        {
            get
            {
                return m_ring_level;
            }
        }

        /// <summary>
        /// 升级需求亲密度
        /// </summary>
        public int exp
        {
            get
            {
                return m_exp;
            }
        }

        /// <summary>
        /// 图标
        /// </summary>
        public int icon
        {
            get
            {
                return m_icon;
            }
        }

        /// <summary>
        /// 特效
        /// </summary>
        public string vfx
        {
            get
            {
                // First access seeks the shared buffer to the string, reads it and marks the
                // position -2, so the read happens only once per row object.
                if (m_vfx_ba_pos != -2)
                {
                    if (m_vfx_ba_pos == -1)
                    {
                        m_vfx = "";
                    }
                    else
                    {
                        ByteArray ba = ConfigManager.baAll;
                        // Changes the position of the buffer every table shares; nothing restores
                        // it afterwards.
                        ba.position = stringDataOffset + m_vfx_ba_pos;
                        m_vfx = ba.Read_string();
                    }
                    m_vfx_ba_pos = -2;
                }
                return m_vfx;
            }
        }

        /// <summary>
        /// 增益BUFF
        /// </summary>
        public int ring_buff
        {
            get
            {
                return m_ring_buff;
            }
        }

        /// <summary>
        /// 增加亲密度
        /// </summary>
        public int extra_exp
        {
            get
            {
                return m_extra_exp;
            }
        }

        /// <summary>
        /// 解释说明1（等级增益）
        /// </summary>
        public string ring_buff_explain
        {
            get
            {
                return m_ring_buff_explain;
            }
        }

        /// <summary>
        /// 解释说明2（亲密度增益）
        /// </summary>
        public string extra_exp_explain
        {
            get
            {
                return m_extra_exp_explain;
            }
        }

        /// <summary>
        /// Looks up by ring level, the key column; the search is linear, returns the first matching
        /// row after decoding it if needed, and gives null when no row has that level.
        /// </summary>
        public static Cfgwedding_ring Get(int v)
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

        public static Cfgwedding_ring[] GetAll()
        {
            // Decodes every remaining row, then returns the cache array itself, so a caller
            // writing into it changes what Get returns later.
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
            // Skips the loop once the decoded count covers every row; otherwise only null slots
            // are read.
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
            // After Clear, arrData is null while _rowCount and the index keep their values, so
            // rows can be read again only after FillBinary allocates a new array.
            arrData = null;
            readedRowCount = 0;
        }

        internal static void FillBinary(ByteArray ba)
        {
            // Reads the header in a fixed order: row count, string block size and bytes, key flag,
            // one skipped int, the (level, offset) pairs, then the row block size and bytes; both
            // blocks are skipped and only their start positions kept.
            _rowCount = ba.Read_int();
            int data_size;

            data_size = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += data_size;

            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();//原始表索引的个数为1

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgwedding_ring[_rowCount];

            for (int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            data_size = ba.Read_int();
            // Row offsets read in the loop above are relative to this position.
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
            // Row offset plus block start gives the absolute position of this row's first stored
            // column.
            ba.position = tableDataOffset + dataPosition;
            Cfgwedding_ring data = new Cfgwedding_ring();
            arrData[rowIndex] = data;

            // The ring level is the row's key, so it comes from the index instead of the row
            // bytes.
            data.m_ring_level = id;
            data.m_exp = ba.Read_int();
            data.m_icon = ba.Read_int();
            data.m_vfx_ba_pos = ba.Read_int();
            data.m_ring_buff = ba.Read_int();
            data.m_extra_exp = ba.Read_int();
            // These two columns are read eagerly as localized text rather than stored as
            // string-block offsets like vfx; their place in the read sequence must match the
            // binary layout.
            data.m_ring_buff_explain = ba.Read_localize();
            data.m_extra_exp_explain = ba.Read_localize();
        }
    }
}
