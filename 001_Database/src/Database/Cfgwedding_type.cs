/*
 * Serves the wedding_type table, one row per ceremony type with its name and descriptions, booking
 * cost, cancellation and interruption percentages, guest limits, invite interval and item IDs for
 * fireworks, petals and candy. FillBinary reads the row index and records block offsets; Get,
 * GetAll and CacheAll decode a row through ReadRow on first use, reading its columns in a fixed
 * order from ConfigManager.baAll. Three text columns are read as localized strings while the row
 * is decoded, whereas sys_flower_type is kept as a string-block offset and only read when its
 * property is first used.
 */
namespace Database
{
    public class Cfgwedding_type
    {
        /// <summary>
        /// 表格文件名
        /// </summary>
        public const string fileName = "wedding_type";

        /// <summary>
        /// Decoded rows in file order, null until read; replaced by FillBinary and dropped by
        /// Clear.
        /// </summary>
        private static Cfgwedding_type[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        /// <summary>
        /// Counts decoded rows so CacheAll can return at once when every row is already cached.
        /// </summary>
        private static int readedRowCount = 0;
        /// <summary>
        /// Absolute start of the row block in the buffer; -1 until FillBinary runs, and ReadRow
        /// returns without decoding while it is -1.
        /// </summary>
        private static int tableDataOffset = -1;
        /// <summary>
        /// Absolute start of the string block; sys_flower_type adds its stored offset to this
        /// value.
        /// </summary>
        private static int stringDataOffset = -1;

        /// <summary>
        /// 仪式类型ID
        /// </summary>
        private int m_id;
        /// <summary>
        /// 婚礼名称
        /// </summary>
        private string m_name;
        /// <summary>
        /// 举办时间（平日）
        /// </summary>
        private int m_wedding_time;
        /// <summary>
        /// 举办时间（wiki说明）
        /// </summary>
        private string m_show_time;
        /// <summary>
        /// 说明
        /// </summary>
        private string m_describe;
        /// <summary>
        /// 预约仪式费用
        /// </summary>
        private int m_order_cost;
        /// <summary>
        /// 临时取消比例
        /// </summary>
        private int m_percent_if_cancel;
        /// <summary>
        /// 婚礼开始前中断
        /// </summary>
        private int m_percent_if_stop_before;
        /// <summary>
        /// 婚礼开始后中断
        /// </summary>
        private int m_percent_if_stop_after;
        /// <summary>
        /// 普通宾客人数上限
        /// </summary>
        private int m_ordinary_limit;
        /// <summary>
        /// 好友人数上限
        /// </summary>
        private int m_friend_limit;
        /// <summary>
        /// 单独邀请间隔（秒）
        /// </summary>
        private int m_invite_CD;
        /// <summary>
        /// 单独放烟花类型ID
        /// </summary>
        private int m_sys_firework_type;
        /// <summary>
        /// 单独配置的抛花瓣自己的ID
        /// </summary>
        private string m_sys_flower_type;
        /// <summary>
        /// -1 means an empty sys_flower_type, -2 means already resolved into m_sys_flower_type, and
        /// any other value is an offset from stringDataOffset.
        /// </summary>
        private int m_sys_flower_type_ba_pos;
        /// <summary>
        /// 单独配置的抛花瓣自己的数量
        /// </summary>
        private int m_sys_flower_numb;
        /// <summary>
        /// 单独配置的砸糖果自己的ID
        /// </summary>
        private int m_sys_candy_type;
        /// <summary>
        /// 单独配置的砸糖果自己的数量
        /// </summary>
        private int m_sys_candy_numb;
        /// <summary>
        /// 参加者可选抛花瓣道具ID
        /// </summary>
        private int[] m_user_flower_type;
        /// <summary>
        /// 参加者可选砸糖果道具ID
        /// </summary>
        private int m_user_candy_type;

        /// <summary>
        /// 仪式类型ID
        /// </summary>
        public int id
        {
            get
            {
                return m_id;
            }
        }

        /// <summary>
        /// 婚礼名称
        /// </summary>
        public string name
        {
            get
            {
                return m_name;
            }
        }

        /// <summary>
        /// 举办时间（平日）
        /// </summary>
        public int wedding_time
        {
            get
            {
                // Returned as the stored integer; no lookup into another table happens here.
                return m_wedding_time;
            }
        }

        /// <summary>
        /// 举办时间（wiki说明）
        /// </summary>
        public string show_time
        {
            get
            {
                return m_show_time;
            }
        }

        /// <summary>
        /// 说明
        /// </summary>
        public string describe
        {
            get
            {
                return m_describe;
            }
        }

        /// <summary>
        /// 预约仪式费用
        /// </summary>
        public int order_cost
        {
            get
            {
                return m_order_cost;
            }
        }

        /// <summary>
        /// 临时取消比例
        /// </summary>
        public int percent_if_cancel
        {
            get
            {
                // Returned as the raw integer from the row; nothing here converts it to a
                // fraction.
                return m_percent_if_cancel;
            }
        }

        /// <summary>
        /// 婚礼开始前中断
        /// </summary>
        public int percent_if_stop_before
        {
            get
            {
                // Raw integer like percent_if_cancel, read from its own column.
                return m_percent_if_stop_before;
            }
        }

        /// <summary>
        /// 婚礼开始后中断
        /// </summary>
        public int percent_if_stop_after
        {
            get
            {
                // Raw integer like the other two percentages, read from its own column.
                return m_percent_if_stop_after;
            }
        }

        /// <summary>
        /// 普通宾客人数上限
        /// </summary>
        public int ordinary_limit
        {
            get
            {
                return m_ordinary_limit;
            }
        }

        /// <summary>
        /// 好友人数上限
        /// </summary>
        public int friend_limit
        {
            get
            {
                return m_friend_limit;
            }
        }

        /// <summary>
        /// 单独邀请间隔（秒）
        /// </summary>
        public int invite_CD
        {
            get
            {
                return m_invite_CD;
            }
        }

        /// <summary>
        /// 单独放烟花类型ID
        /// </summary>
        public int sys_firework_type
        {
            get
            {
                return m_sys_firework_type;
            }
        }

        /// <summary>
        /// 单独配置的抛花瓣自己的ID
        /// </summary>
        public string sys_flower_type
        {
            get
            {
                // Resolves the string once: after the read the position becomes -2, so later calls
                // return the cached value.
                if (m_sys_flower_type_ba_pos != -2)
                {
                    if (m_sys_flower_type_ba_pos == -1)
                    {
                        m_sys_flower_type = "";
                    }
                    else
                    {
                        ByteArray ba = ConfigManager.baAll;
                        // Moves the cursor of the buffer all tables share; it is not restored
                        // afterwards.
                        ba.position = stringDataOffset + m_sys_flower_type_ba_pos;
                        m_sys_flower_type = ba.Read_string();
                    }
                    m_sys_flower_type_ba_pos = -2;
                }
                return m_sys_flower_type;
            }
        }

        /// <summary>
        /// 单独配置的抛花瓣自己的数量
        /// </summary>
        public int sys_flower_numb
        {
            get
            {
                return m_sys_flower_numb;
            }
        }

        /// <summary>
        /// 单独配置的砸糖果自己的ID
        /// </summary>
        public int sys_candy_type
        {
            get
            {
                return m_sys_candy_type;
            }
        }

        /// <summary>
        /// 单独配置的砸糖果自己的数量
        /// </summary>
        public int sys_candy_numb
        {
            get
            {
                return m_sys_candy_numb;
            }
        }

        /// <summary>
        /// 参加者可选抛花瓣道具ID
        /// </summary>
        public int[] user_flower_type
        {
            get
            {
                // Returns the array held by the row object, so changes made by a caller are seen
                // by every later reader of this row.
                return m_user_flower_type;
            }
        }

        /// <summary>
        /// 参加者可选砸糖果道具ID
        /// </summary>
        public int user_candy_type
        {
            get
            {
                return m_user_candy_type;
            }
        }

        /// <summary>
        /// Linear search by ceremony type ID; the first matching row is decoded if needed and
        /// returned, and an unknown ID gives null.
        /// </summary>
        public static Cfgwedding_type Get(int v)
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

        public static Cfgwedding_type[] GetAll()
        {
            // Decodes every remaining row and returns the cache array itself, not a copy.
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
            // Returns at once when the decoded count already covers every row; otherwise reads
            // only null slots.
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
            // Keeps _rowCount, the ID index and the offsets; only the cached rows and the counter
            // are reset.
            arrData = null;
            readedRowCount = 0;
        }

        internal static void FillBinary(ByteArray ba)
        {
            // Header order: row count, string block size and bytes, key flag, one skipped int, an
            // (ID, offset) pair per row, then row block size and bytes. Both blocks are skipped,
            // and only their start positions are kept for later reads.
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
            arrData = new Cfgwedding_type[_rowCount];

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
            // Row offsets are relative to the row block, so this is the absolute start of the
            // row's stored columns.
            ba.position = tableDataOffset + dataPosition;
            Cfgwedding_type data = new Cfgwedding_type();
            arrData[rowIndex] = data;

            // The ID comes from the index rather than the row bytes.
            data.m_id = id;
            // Column order from here on mirrors the binary row; inserting, removing or reordering
            // a read shifts every later column.
            data.m_name = ba.Read_localize();
            data.m_wedding_time = ba.Read_int();
            data.m_show_time = ba.Read_localize();
            data.m_describe = ba.Read_localize();
            data.m_order_cost = ba.Read_int();
            data.m_percent_if_cancel = ba.Read_int();
            data.m_percent_if_stop_before = ba.Read_int();
            data.m_percent_if_stop_after = ba.Read_int();
            data.m_ordinary_limit = ba.Read_int();
            data.m_friend_limit = ba.Read_int();
            data.m_invite_CD = ba.Read_int();
            data.m_sys_firework_type = ba.Read_int();
            // Unlike its neighbours this column holds a string-block offset, not a value; the
            // sys_flower_type property resolves it later.
            data.m_sys_flower_type_ba_pos = ba.Read_int();
            data.m_sys_flower_numb = ba.Read_int();
            data.m_sys_candy_type = ba.Read_int();
            data.m_sys_candy_numb = ba.Read_int();
            // Variable-length column; its size in bytes depends on the array, so the following
            // read starts wherever it ends.
            data.m_user_flower_type = ba.Read_int_array();
            data.m_user_candy_type = ba.Read_int();
        }
    }
}
