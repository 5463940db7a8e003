/*
 * Keeps the CollectActivity table, where each row pairs a map id with a two-dimensional float
 * array. FillBinary records the row count, each row's id and where its data starts. ReadRow then
 * builds a row when Get, GetAll or CacheAll reach an empty slot. Everything is static, and ReadRow
 * walks ConfigManager.baAll using the offsets FillBinary recorded.
 */
using UnityEngine;

namespace Database
{
    public class CfgCollectActivity
    {
        public const string fileName = "CollectActivity";
        private static CfgCollectActivity[] arrData;
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

        private int m_mapid;
        /// <summary>
        /// A jagged array read in one call with Read_float_array_2d. The getter hands out this
        /// array itself, not a copy.
        /// </summary>
        private float[][] m_coordinate;

        public int mapid
        {
            get
            {
                return m_mapid;
            }
        }
        public float[][] coordinate
        {
            get
            {
                return m_coordinate;
            }
        }

        public static CfgCollectActivity Get(int v)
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

        /// <summary>
        /// Builds every missing row first, then returns the cache array itself rather than a copy,
        /// so writes into its slots are seen by later Get calls.
        /// </summary>
        public static CfgCollectActivity[] GetAll()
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
        /// Reads the header in a fixed order: row count, length-prefixed string block (skipped,
        /// with its start kept in stringDataOffset), key-column flag, column count, one id and data
        /// offset per row, then the length-prefixed row data block (skipped, with its start kept in
        /// tableDataOffset). For example, if the position is 8 right after the string length 40 is
        /// read, stringDataOffset becomes 8 and reading resumes at 48.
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
            arrData = new CfgCollectActivity[_rowCount];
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
            if(tableDataOffset==-1)return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgCollectActivity r = new CfgCollectActivity();
            arrData[rowIndex] = r;
            // The key from the index table fills mapid, so the row data holds only the
            // coordinates.
            r.m_mapid = id;
            r.m_coordinate = ba.Read_float_array_2d();
        }
    }
}
