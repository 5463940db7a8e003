/*
 * Serves the rift_rand table from a binary buffer. The row key is stored as mapid and each row
 * holds an npcid and a list of mapsetting ids. FillBinary must index the rows first. Get and
 * CacheAll then decode each row once through ReadRow.
 */
using System.Runtime.CompilerServices;

namespace Database
{
    public class Cfgrift_rand
    {
        private static int _rowCount;
        private static int[] arrID;
        private static Cfgrift_rand[] arrData;
        private static int[] arrRowDataPosition;
        public const string fileName = "rift_rand";
        private static bool hasKeyColumn;
        private int m_mapid;
        private int m_npcid;
        private int[] m_mapsetting_id;
        private static int readedRowCount = 0;
        private static int stringDataOffset = -1;
        private static int tableDataOffset = -1;

        public int mapid
        {
            get
            {
                return this.m_mapid;
            }
        }

        public int npcid
        {
            get
            {
                return this.m_npcid;
            }
        }

        public int[] mapsetting_id
        {
            get
            {
                return this.m_mapsetting_id;
            }
        }

        /// <summary>
        /// Does a linear key search; the first match wins and is decoded on first access. Returns
        /// null for an unknown map key.
        /// </summary>
        public static Cfgrift_rand Get(int v)
        {
            int index = 0;
            while (index < _rowCount)
            {
                if (arrID[index] == v)
                {
                    if (arrData[index] == null)
                    {
                        ReadRow(arrID[index], index, arrRowDataPosition[index]);
                    }
                    return arrData[index];
                }
                index++;
            }
            return null;
        }

        /// <summary>
        /// Decodes everything and returns the shared row array.
        /// </summary>
        public static Cfgrift_rand[] GetAll()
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
        /// Returns straight away once readedRowCount reaches the row count. Otherwise it reads each
        /// missing row. Returns true on every path.
        /// </summary>
        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
            {
                return true;
            }
            for (int index = 0; index < _rowCount; index++)
            {
                if (arrData[index] == null)
                {
                    ReadRow(arrID[index], index, arrRowDataPosition[index]);
                }
            }
            return true;
        }

        /// <summary>
        /// Drops the decoded rows and the counter only.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads the header in this order: row count, string block length, key flag, one unused
        /// int, key and offset for each row, then the row block size. It records where each block
        /// starts and moves ba past the table.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataLength = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataLength;
            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();
            arrID = new int[(_rowCount - 1) + 1];
            arrRowDataPosition = new int[(_rowCount - 1) + 1];
            arrData = new Cfgrift_rand[_rowCount - 1 + 1];
            for (int index = 0; index < _rowCount; index++)
            {
                arrID[index] = ba.Read_int();
                arrRowDataPosition[index] = ba.Read_int();
            }
            int num3 = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += num3;
        }

        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Stores the key as mapid, then reads npcid and the mapsetting_id array in that order.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset != -1)
            {
                readedRowCount++;
                ByteArray baAll = ConfigManager.baAll;
                baAll.position = tableDataOffset + dataPosition;
                Cfgrift_rand rand = new Cfgrift_rand();
                arrData[rowIndex] = rand;
                rand.m_mapid = id;
                rand.m_npcid = baAll.Read_int();
                rand.m_mapsetting_id = baAll.Read_int_array();
            }
        }
    }
}
