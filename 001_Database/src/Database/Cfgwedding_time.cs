/*
 * Serves the wedding_time table: each row has an ID, a start and an end time stored as integer
 * arrays, and a ceremony type. Loading follows the shared pattern: FillBinary indexes rows and
 * records block offsets, and ReadRow decodes a row from ConfigManager.baAll the first time Get,
 * GetAll or CacheAll needs it. Right after decoding, ParseEx turns the first two entries of each
 * time array into a Time_Item holding hour and minute, which can format itself as text or give its
 * total in seconds.
 */
namespace Database
{
    public class Cfgwedding_time
    {
        /// <summary>
        /// 表格文件名
        /// </summary>
        public const string fileName = "wedding_time";

        /// <summary>
        /// Decoded rows by file position; a slot is null until its row is read.
        /// </summary>
        private static Cfgwedding_time[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        /// <summary>
        /// Rows decoded since loading or Clear; once it reaches _rowCount, CacheAll returns without
        /// scanning.
        /// </summary>
        private static int readedRowCount = 0;
        /// <summary>
        /// -1 until FillBinary records the block positions; ReadRow returns early while
        /// tableDataOffset is -1.
        /// </summary>
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;

        /// <summary>
        /// ID
        /// </summary>
        private int m_time_ID;
        /// <summary>
        /// 开始时间
        /// </summary>
        private int[] m_start_time;
        /// <summary>
        /// 结束时间
        /// </summary>
        private int[] m_end_time;
        /// <summary>
        /// 仪式类型
        /// </summary>
        private int m_wedding_type;

        /// <summary>
        /// ID
        /// </summary>
        public int time_ID
        {
            get
            {
                return m_time_ID;
            }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public int[] start_time
        {
            get
            {
                return m_start_time;
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public int[] end_time
        {
            get
            {
                return m_end_time;
            }
        }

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
        /// Linear search by time ID, returning the first match after decoding it on first use, or
        /// null for an unknown ID.
        /// </summary>
        public static Cfgwedding_time Get(int v)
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

        public static Cfgwedding_time[] GetAll()
        {
            // Fills every empty slot first, then hands out the cache array itself rather than a
            // copy.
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
            // Skips work once all rows are decoded; otherwise reads only slots still null.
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
            // Leaves _rowCount, the ID index and the offsets as they are; only the decoded rows
            // and the counter go.
            arrData = null;
            readedRowCount = 0;
        }

        internal static void FillBinary(ByteArray ba)
        {
            // Header order: row count, string block size and bytes, key flag, one skipped int, an
            // (ID, offset) pair per row, then row block size and bytes; the position ends just
            // past the row block.
            _rowCount = ba.Read_int();
            int data_size;

            data_size = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += data_size;

            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();//原始表索引的个数为1

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgwedding_time[_rowCount];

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
            // Row offsets are relative to the row block, so this lands on the first stored column
            // of the row.
            ba.position = tableDataOffset + dataPosition;
            Cfgwedding_time data = new Cfgwedding_time();
            arrData[rowIndex] = data;

            // The ID comes from the index; the reads that follow must keep the binary column
            // order.
            data.m_time_ID = id;
            data.m_start_time = ba.Read_int_array();
            data.m_end_time = ba.Read_int_array();
            data.m_wedding_type = ba.Read_int();
            // ParseEx must run after both time arrays are read, since it builds the Time_Item
            // fields from them.
            ParseEx(data);
        }


        /// <summary>
        /// Requires start_time and end_time to hold at least two entries each, hour first then
        /// minute; a shorter array throws IndexOutOfRangeException inside ReadRow. For example
        /// start_time [20, 30] gives hour 20, minute 30.
        /// </summary>
        private static void ParseEx(Cfgwedding_time data)
        {
            data.m_start_time_item = new Time_Item();
            data.m_start_time_item.hour = data.start_time[0];
            data.m_start_time_item.minute = data.start_time[1];
            data.m_end_time_item = new Time_Item();
            data.m_end_time_item.hour = data.end_time[0];
            data.m_end_time_item.minute = data.end_time[1];
        }

        private Time_Item m_start_time_item;

        public Time_Item start_time_item
        {
            get
            {
                return m_start_time_item;
            }
        }

        private Time_Item m_end_time_item;

        public Time_Item end_time_item
        {
            get
            {
                return m_end_time_item;
            }
        }

        /// <summary>
        /// Plain hour and minute pair filled by ParseEx; its fields are public and not
        /// range-checked.
        /// </summary>
        public class Time_Item
        {
            public int hour;
            public int minute;
            public override string ToString()
            {
                // Only a zero minute is padded: hour 20, minute 0 prints 20:00, and hour 9, minute
                // 30 prints 9:30; any other minute is printed as its plain number.
                return string.Format("{0}:{1}", hour.ToString(), minute == 0 ? "00" : minute.ToString());
            }
            public int totalSecond
            {
                get
                {
                    // Total seconds from hour and minute, e.g. hour 20, minute 30 gives 72000 +
                    // 1800 = 73800.
                    return hour * 3600 + minute * 60;
                }
            }
        }
    }

}
