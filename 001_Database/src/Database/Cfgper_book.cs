/*
 * Loads the per_book table from a shared binary buffer into rows that are decoded only when they
 * are first requested. Each row holds an integer key, a per_id, a name, a label, a position, a
 * gold value and three growup values. FillBinary must run first to record the row ids, data
 * offsets and block positions. ReadRow then seeks in ConfigManager.baAll to build a row for Get,
 * GetAll or CacheAll. The name is read from the string block on first access.
 */
namespace Database
{
    public class Cfgper_book
    {
        public const string fileName = "per_book";
        private static Cfgper_book[] arrData;
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private int m_ID;
        private int m_per_id;
        private string m_name;
        /// <summary>
        /// Offset of the name inside the string block. -1 stands for an empty name, and -2 marks
        /// that m_name already holds the decoded text.
        /// </summary>
        private int m_name_ba_pos;
        private int m_label;
        private int m_position;
        private int m_gold;
        private int m_growup_1;
        private int m_growup_2;
        private int m_growup_3;

        public int ID
        {
            get
            {
                return this.m_ID;
            }
        }

        public int per_id
        {
            get
            {
                return this.m_per_id;
            }
        }

        public string name
        {
            get
            {
                // Example: with stringDataOffset 200 and offset 40, the name is read at position
                // 240. It is then cached and the offset is set to -2.
                if (this.m_name_ba_pos != -2)
                {
                    if (this.m_name_ba_pos == -1)
                    {
                        this.m_name = "";
                    }
                    else
                    {
                        ByteArray baAll = ConfigManager.baAll;
                        baAll.position = stringDataOffset + this.m_name_ba_pos;
                        this.m_name = baAll.Read_string();
                    }
                    this.m_name_ba_pos = -2;
                }
                return this.m_name;
            }
        }

        public int label
        {
            get
            {
                return this.m_label;
            }
        }

        public int position
        {
            get
            {
                return this.m_position;
            }
        }

        public int gold
        {
            get
            {
                return this.m_gold;
            }
        }

        public int growup_1
        {
            get
            {
                return this.m_growup_1;
            }
        }

        public int growup_2
        {
            get
            {
                return this.m_growup_2;
            }
        }

        public int growup_3
        {
            get
            {
                return this.m_growup_3;
            }
        }

        /// <summary>
        /// Compares v with each id read by FillBinary. On a match the row is decoded on demand and
        /// kept in arrData; otherwise the result is null.
        /// </summary>
        public static Cfgper_book Get(int v)
        {
            for (int i = 0; i < _rowCount; i++)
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

        /// <summary>
        /// After CacheAll every slot holds a row, as long as FillBinary has recorded the table
        /// offset.
        /// </summary>
        public static Cfgper_book[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        public static bool CacheAll()
        {
            // A full scan is needed only while fewer rows have been decoded than the table holds.
            // Slots that are already filled are skipped.
            if (readedRowCount >= _rowCount) return true;
			
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i] == null)
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
            
            
            return true;
        }

        internal static void Clear()
        {
            // Drops the decoded rows and the counter. FillBinary allocates a new array, so it must
            // run again before lookups.
            arrData = null;
            readedRowCount = 0;
        }

        internal static void FillBinary(ByteArray ba)
        {
            // Reads the row count, the string block size and bytes, the key flag, an int kept in
            // rowPositionMul, an id and data offset for each row, and the table block size.
            _rowCount = ba.Read_int();

            int stringByteCount = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringByteCount;

            hasKeyColumn = ba.Read_int() == 1;
            int rowPositionMul = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgper_book[_rowCount];

            for (int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int TableByteCount = ba.Read_int();
            tableDataOffset = ba.position;

            // Moves ba past this table's rows so that the next data in the buffer starts there.
            ba.position += TableByteCount;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // Returns before counting or allocating a row if no table offset has been recorded.
            if (tableDataOffset == -1) return;
            readedRowCount++;

            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgper_book data = new Cfgper_book();
            arrData[rowIndex] = data;

            // ID comes from FillBinary's id list rather than from the row bytes. The row data
            // starts with per_id.
            data.m_ID = id;
            data.m_per_id = ba.Read_int();
            // Only the string-block offset is stored here. The name property decodes the text when
            // it is first read.
            data.m_name_ba_pos = ba.Read_int();
            data.m_label = ba.Read_int();
            data.m_position = ba.Read_int();
            data.m_gold = ba.Read_int();
            data.m_growup_1 = ba.Read_int();
            data.m_growup_2 = ba.Read_int();
            data.m_growup_3 = ba.Read_int();
        }
    }
}
