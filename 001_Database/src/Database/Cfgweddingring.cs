/*
 * Serves the weddingring table: per ID, a stage and level, upgrade experience, initial intimacy, a
 * localized name, a model resource string, property and breakthrough-item lists held as jagged int
 * arrays, and a level cap. FillBinary reads the row index and records where the string and row
 * blocks begin; Get, GetAll and CacheAll decode rows lazily through ReadRow from
 * ConfigManager.baAll. The name is read as localized text while the row is decoded, while model
 * stays a string-block offset until its property is first read.
 */
namespace Database
{
    public class Cfgweddingring
    {
        /// <summary>
        /// 表格文件名
        /// </summary>
        public const string fileName = "weddingring";

        /// <summary>
        /// Decoded rows indexed like arrID; null until ReadRow fills the slot.
        /// </summary>
        private static Cfgweddingring[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        /// <summary>
        /// Rows decoded since loading or Clear; CacheAll compares it with _rowCount to skip its
        /// scan.
        /// </summary>
        private static int readedRowCount = 0;
        /// <summary>
        /// -1 until FillBinary runs; ReadRow returns early while tableDataOffset is -1.
        /// </summary>
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;

        /// <summary>
        /// ID
        /// </summary>
        private int m_id;
        /// <summary>
        /// 阶数
        /// </summary>
        private int m_stage;
        /// <summary>
        /// 等级
        /// </summary>
        private int m_level;
        /// <summary>
        /// 升级经验
        /// </summary>
        private int m_exp;
        /// <summary>
        /// 初始亲密度
        /// </summary>
        private int m_intimacy;
        /// <summary>
        /// 名称
        /// </summary>
        private string m_name;
        /// <summary>
        /// 资源
        /// </summary>
        private string m_model;
        /// <summary>
        /// -1 means an empty model, -2 means already resolved into m_model, and any other value is
        /// an offset from stringDataOffset.
        /// </summary>
        private int m_model_ba_pos;
        /// <summary>
        /// 属性
        /// </summary>
        private int[][] m_Property;
        /// <summary>
        /// 突破消耗物品
        /// </summary>
        private int[][] m_break_itemID;
        /// <summary>
        /// 等级上限
        /// </summary>
        private int m_levelLimit;

        /// <summary>
        /// ID
        /// </summary>
        public int id
        {
            get
            {
                return m_id;
            }
        }

        /// <summary>
        /// 阶数
        /// </summary>
        public int stage
        {
            get
            {
                return m_stage;
            }
        }

        /// <summary>
        /// 等级
        /// </summary>
        public int level
        {
            get
            {
                return m_level;
            }
        }

        /// <summary>
        /// 升级经验
        /// </summary>
        public int exp
        {
            get
            {
                return m_exp;
            }
        }

        /// <summary>
        /// 初始亲密度
        /// </summary>
        public int intimacy
        {
            get
            {
                return m_intimacy;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// 资源
        /// </summary>
        public string model
        {
            get
            {
                // Reads the string at most once per row object; marking the position -2 makes
                // later calls return the cached value.
                if (m_model_ba_pos != -2)
                {
                    if (m_model_ba_pos == -1)
                    {
                        m_model = "";
                    }
                    else
                    {
                        ByteArray ba = ConfigManager.baAll;
                        // Moves the cursor of the buffer every table shares; the position is not
                        // restored afterwards.
                        ba.position = stringDataOffset + m_model_ba_pos;
                        m_model = ba.Read_string();
                    }
                    m_model_ba_pos = -2;
                }
                return m_model;
            }
        }

        /// <summary>
        /// 属性
        /// </summary>
        public int[][] Property
        {
            get
            {
                // Jagged array returned by reference; callers see the arrays cached in the row and
                // changes to them persist.
                return m_Property;
            }
        }

        /// <summary>
        /// 突破消耗物品
        /// </summary>
        public int[][] break_itemID
        {
            get
            {
                return m_break_itemID;
            }
        }

        /// <summary>
        /// 等级上限
        /// </summary>
        public int levelLimit
        {
            get
            {
                return m_levelLimit;
            }
        }

        /// <summary>
        /// Linear search by ID; returns the first matching row, decoding it on first use, or null
        /// when no row has that ID.
        /// </summary>
        public static Cfgweddingring Get(int v)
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

        public static Cfgweddingring[] GetAll()
        {
            // Decodes every remaining row, then returns the cache array itself.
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
            // Returns at once when all rows are decoded; otherwise reads only null slots.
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
            // Only the cached rows and the counter are reset; the row count, ID index and offsets
            // remain.
            arrData = null;
            readedRowCount = 0;
        }

        internal static void FillBinary(ByteArray ba)
        {
            // Header order: row count, string block size and bytes, key flag, one skipped int, an
            // (ID, offset) pair per row, then row block size and bytes. For three rows the pair
            // loop reads six ints.
            _rowCount = ba.Read_int();
            int data_size;

            data_size = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += data_size;

            // Any value other than 1 leaves hasKeyColumn false.
            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();//原始表索引的个数为1

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgweddingring[_rowCount];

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
            // Row offsets are relative to the row block, so this is the row's first stored column.
            ba.position = tableDataOffset + dataPosition;
            Cfgweddingring data = new Cfgweddingring();
            arrData[rowIndex] = data;

            // The ID comes from the index; each read below advances the cursor, so they must
            // follow the binary column order.
            data.m_id = id;
            data.m_stage = ba.Read_int();
            data.m_level = ba.Read_int();
            data.m_exp = ba.Read_int();
            data.m_intimacy = ba.Read_int();
            // Read eagerly as localized text, unlike model, which is stored as an offset.
            data.m_name = ba.Read_localize();
            // Only the string offset is stored here; the model property reads the text later.
            data.m_model_ba_pos = ba.Read_int();
            // Two variable-length jagged arrays in a row; the level cap is read after both end.
            data.m_Property = ba.Read_int_array_2d();
            data.m_break_itemID = ba.Read_int_array_2d();
            data.m_levelLimit = ba.Read_int();
        }
    }
}
