/*
 * Provides read-only rows of the cost table, decoded lazily from the shared config buffer. Each
 * row has eleven integer fields: the id comes from the index and the other ten are read from the
 * row data. FillBinary indexes the buffer once, recording the row count, each row's id and
 * position, and the table block start. Get and CacheAll then call ReadRow, which seeks
 * ConfigManager.baAll and decodes one row into a cached instance. Clear drops the cache, after
 * which FillBinary must run again before lookups.
 */
namespace Database
{
    public class Cfgcost
    {
        public const string fileName = "cost";
        private static Cfgcost[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;
        /// <summary>
        /// Counts decoded rows so CacheAll can stop scanning once it equals _rowCount.
        /// </summary>
        private static int readedRowCount = 0;
        /// <summary>
        /// Stays -1 until FillBinary has located the table block; until then ReadRow creates
        /// nothing.
        /// </summary>
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;

        private int m_id;
        private int m_itemid;
        private int m_number;
        private int m_InternalPurchase;
        private int m_diamond;
        private int m_bind_diamond;
        private int m_use_integral;
        private int m_limit_buy;
        private int m_buy_reset;
        private int m_coinUseCode;
        private int m_ItemSourceCode;

        public int id
        {
            get { return m_id; }
        }

        public int itemid
        {
            get { return m_itemid; }
        }

        public int number
        {
            get { return m_number; }
        }

        public int InternalPurchase
        {
            get { return m_InternalPurchase; }
        }

        public int diamond
        {
            get { return m_diamond; }
        }

        public int bind_diamond
        {
            get { return m_bind_diamond; }
        }

        public int use_integral
        {
            get { return m_use_integral; }
        }

        public int limit_buy
        {
            get { return m_limit_buy; }
        }

        public int buy_reset
        {
            get { return m_buy_reset; }
        }

        public int coinUseCode
        {
            get { return m_coinUseCode; }
        }

        public int ItemSourceCode
        {
            get { return m_ItemSourceCode; }
        }

        /// <summary>
        /// Searches arrID in order, so lookup cost grows with the row count. It decodes the
        /// matching row on first request and returns null for an unknown id.
        /// </summary>
        public static Cfgcost Get(int v)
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

        public static Cfgcost[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount
        {
            get { return _rowCount; }
        }

        /// <summary>
        /// Only null slots are decoded, so rows already returned by Get keep their identity. It
        /// returns true in both paths.
        /// </summary>
        public static bool CacheAll( )
        {
            if( readedRowCount >= _rowCount )
                return true;
            for( int i = 0; i < _rowCount; i++ )
            {
                if( arrData[i] == null )
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
            }
            return true;
        }

        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Expects this order: row count, string block length and block (skipped), key-column flag,
        /// column count (discarded), an id and data position for each row, table block length, then
        /// the table block (skipped, start kept). It leaves ba.position after the table block.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataLen = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataLen;
            hasKeyColumn = (ba.Read_int() == 1);
            /*totalColumn*/ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgcost[_rowCount];
            for( int i = 0; i < _rowCount; i++ )
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }
            int tableDataLen = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataLen;
        }

        private static void ReadRow(int rowIndex)
        {
            ReadRow( arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Seeks to tableDataOffset plus the row's relative position; for example, 1000 and 24 read
        /// from 1024. This overwrites the shared buffer position that any earlier read left.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;

            readedRowCount++;

            var ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            var data = new Cfgcost();
            arrData[rowIndex] = data;

            // The id comes from arrID, so the row data starts with itemid and holds the ten
            // integers in the order below, which must match the binary layout.
            data.m_id = id;
            data.m_itemid = ba.Read_int();
            data.m_number = ba.Read_int();
            data.m_InternalPurchase = ba.Read_int();
            data.m_diamond = ba.Read_int();
            data.m_bind_diamond = ba.Read_int();
            data.m_use_integral = ba.Read_int();
            data.m_limit_buy = ba.Read_int();
            data.m_buy_reset = ba.Read_int();
            data.m_coinUseCode = ba.Read_int();
            data.m_ItemSourceCode = ba.Read_int();
        }
    }
}
