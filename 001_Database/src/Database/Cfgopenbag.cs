/*
 * Loads the openbag table from a shared binary buffer into rows that are built lazily. Each row
 * holds an id, a level requirement and an int array that is split into a type and an amount.
 * FillBinary must run first to record the ids, data offsets and block positions. After that, Get,
 * GetAll and CacheAll decode rows on demand through ReadRow, which seeks in ConfigManager.baAll.
 * ParseEx then fills needType and needNum from needgold.
 */
namespace Database
{
    public class Cfgopenbag
    {
        public const string fileName = "openbag";
        private static Cfgopenbag[] arrData;
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private int m_id;
        private int m_needlevel;
        private int[] m_needgold;
        private int m_needType;
        private int m_needNum;

        /// <summary>
        /// Splits needgold only when it has exactly two values. For example, {2, 500} gives
        /// needType 2 and needNum 500. Any other length leaves both at their default of 0.
        /// </summary>
        private static void ParseEx(Cfgopenbag data)
        {
            if (data.needgold.Length == 2)
            {
                data.m_needType = data.needgold[0];
                data.m_needNum = data.needgold[1];
            }
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int needlevel
        {
            get
            {
                return this.m_needlevel;
            }
        }

        public int[] needgold
        {
            get
            {
                return this.m_needgold;
            }
        }

        public int needType
        {
            get
            {
                return this.m_needType;
            }
        }

        public int needNum
        {
            get
            {
                return this.m_needNum;
            }
        }
        
        /// <summary>
        /// Returns null when v is not among the ids read by FillBinary. A matching row is decoded
        /// on the first call and reused afterwards.
        /// </summary>
        public static Cfgopenbag Get(int v)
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

        public static Cfgopenbag[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        public static bool CacheAll()
        {
            // readedRowCount rises by one for each decoded row and is reset only by Clear, so
            // reaching the row count means every slot has been read.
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
            // FillBinary must run again before rows can be read, because it is what allocates
            // arrData.
            arrData = null;
            readedRowCount = 0;
        }

        internal static void FillBinary(ByteArray ba)
        {
            // Same layout as the other tables: row count, string block, key flag and multiplier,
            // an id and offset pair for each row, then the table block, which is skipped.
            _rowCount = ba.Read_int();

            int stringByteCount = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringByteCount;

            hasKeyColumn = ba.Read_int() == 1;
            int rowPositionMul = ba.Read_int();

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgopenbag[_rowCount];

            for (int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int TableByteCount = ba.Read_int();
            tableDataOffset = ba.position;

            ba.position += TableByteCount;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // Rows are not decoded before FillBinary has recorded where the table starts.
            if (tableDataOffset == -1) return;
            readedRowCount++;

            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgopenbag data = new Cfgopenbag();
            arrData[rowIndex] = data;

            // The id comes from the index written by FillBinary, not from the row bytes, so the
            // row data starts with the level.
            data.m_id = id;
            data.m_needlevel = ba.Read_int();
            data.m_needgold = ba.Read_int_array();
			// Must come after needgold is assigned, because ParseEx reads that array.
			ParseEx(data);
        }
    }
}
