/*
 * Holds the acKingBattleBuyBuff table, read lazily from the shared config buffer. FillBinary reads
 * the header and an index of ID and relative row offset pairs. ReadRow decodes one row of eight
 * int columns the first time Get or CacheAll needs it. The rows live in static arrays shared by
 * all callers, and Clear discards decoded rows so that a new FillBinary can load a fresh buffer.
 */
namespace Database
{
    public class CfgacKingBattleBuyBuff
    {
        public const string fileName = "acKingBattleBuyBuff";

        static CfgacKingBattleBuyBuff[] arrData;
        static int _rowCount;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;

        static int readedRowCount = 0;
        /// <summary>
        /// Both start at -1 until FillBinary runs, and ReadRow treats -1 as not loaded.
        /// </summary>
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;

        int m_id;
        int m_buffID;
        int m_coinType;
        int m_coin;
        int m_nextCfgID;
        int m_oneKeyBuyCfgID;
        int m_oneKeyBuyCoin;
        int m_oneKeyBuyCoinType;
        int m_floor;

        public int id
        {
            get
            {
                return m_id;
            }
        }

        public int buffID
        {
            get
            {
                return m_buffID;
            }
        }

        public int coinType
        {
            get
            {
                return m_coinType;
            }
        }

        public int coin
        {
            get
            {
                return m_coin;
            }
        }

        public int nextCfgID
        {
            get
            {
                return m_nextCfgID;
            }
        }

        public int oneKeyBuyCfgID
        {
            get
            {
                return m_oneKeyBuyCfgID;
            }
        }

        public int oneKeyBuyCoin
        {
            get
            {
                return m_oneKeyBuyCoin;
            }
        }

        public int oneKeyBuyCoinType
        {
            get
            {
                return m_oneKeyBuyCoinType;
            }
        }

        public int floor
        {
            get
            {
                return m_floor;
            }
        }


        /// <summary>
        /// Example: with arrID {101, 102, 101}, Get(101) returns the row at index 0 and the later
        /// duplicate is never reached, while Get(103) returns null.
        /// </summary>
        public static CfgacKingBattleBuyBuff Get(int v)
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

        public static CfgacKingBattleBuyBuff[] GetAll()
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

        /// <summary>
        /// The early exit relies on readedRowCount matching the number of filled slots, which holds
        /// because a slot is decoded only while it is null.
        /// </summary>
        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
            {
                return true;
            }

            for (int i = 0; i < _rowCount; i++)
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
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// The layout is read in this order: row count, string block size and block, key type, key
        /// size, one ID and one relative position per row, then table block size and block.
        /// Example: a row position of 40 with the table block starting at 1000 puts that row at
        /// 1040.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);// keyDataType
            ba.Read_int();// keyDataSize
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new CfgacKingBattleBuyBuff[_rowCount];
            for (int j = 0; j < _rowCount; j++)
            {
                arrID[j] = ba.Read_int();
                arrRowDataPosition[j] = ba.Read_int();
            }
            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            readedRowCount++;

            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgacKingBattleBuyBuff data = new CfgacKingBattleBuyBuff();
            // The ID comes from the index, not the row data, and the eight int columns follow in
            // fixed order.
            arrData[rowIndex] = data;
            data.m_id = id;
            data.m_buffID = ba.Read_int();
            data.m_coinType = ba.Read_int();
            data.m_coin = ba.Read_int();
            data.m_nextCfgID = ba.Read_int();
            data.m_oneKeyBuyCfgID = ba.Read_int();
            data.m_oneKeyBuyCoin = ba.Read_int();
            data.m_oneKeyBuyCoinType = ba.Read_int();
            data.m_floor = ba.Read_int();
        }
    }
}
