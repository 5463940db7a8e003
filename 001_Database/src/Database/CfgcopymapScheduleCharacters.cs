/*
 * Keeps the copymapScheduleCharacters table, where each row is an id with two ints, stringid and
 * nextsec. FillBinary records the row count and each row's id and data offset, and skips past the
 * data. Rows are read from ConfigManager.baAll only when Get, GetAll or CacheAll first reach them,
 * then kept in arrData until Clear.
 */
using UnityEngine;

namespace Database
{
    public class CfgcopymapScheduleCharacters
    {
        public const string fileName = "copymapScheduleCharacters";
        /// <summary>
        /// Cache parallel to arrID. Get and CacheAll fill null slots by calling ReadRow.
        /// </summary>
        private static CfgcopymapScheduleCharacters[] arrData;
        private static int readedRowCount = 0;
        /// <summary>
        /// Row count from the buffer header. It bounds every loop over arrID and arrData.
        /// </summary>
        private static int _rowCount;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

        private int m_id;
        private int m_stringid;
        private int m_nextsec;

        public int id
        {
            get
            {
                return m_id;
            }
        }
        public int stringid
        {
            get
            {
                return m_stringid;
            }
        }
        public int nextsec
        {
            get
            {
                return m_nextsec;
            }
        }

        /// <summary>
        /// Sequential search by id. The first match is built if needed and returned, and null means
        /// no row has that id.
        /// </summary>
        public static CfgcopymapScheduleCharacters Get(int v)
        {
            for(int i=0; i < _rowCount; i++)
            {
                if(arrID[i] == v)
                {
                    if(arrData[i]==null)
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    return arrData[i];
                }
            }
            return null;
        }

        public static CfgcopymapScheduleCharacters[] GetAll()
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
        /// Goes through all slots unless readedRowCount already equals or exceeds _rowCount.
        /// </summary>
        public static bool CacheAll()
        {
            if(readedRowCount >= _rowCount)
                return true;
            for(int i=0; i < _rowCount; i++)
            {
                if(arrData[i]==null)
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
        /// Allocates the id, offset and cache arrays at the row count read from the header. The
        /// cache starts all null, so every row is read lazily.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            
            //strings
            int stringLength = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringLength;

            //key column
            hasKeyColumn = ba.Read_int() == 1;

            int tableColumnCount = ba.Read_int();

            arrID = new  int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new CfgcopymapScheduleCharacters[_rowCount];
            for(int i=0; i<_rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataLength = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataLength;
        }

        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // The check stops ReadRow from seeking to an offset before FillBinary has set one.
            if(tableDataOffset==-1)return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgcopymapScheduleCharacters r = new CfgcopymapScheduleCharacters();
            arrData[rowIndex] = r;
            r.m_id = id;
            // stringid and nextsec are read in stored order right after the row's data start.
            r.m_stringid = ba.Read_int();
            r.m_nextsec = ba.Read_int();
        }
    }
}
