/*
 * Serves the condition_group table, where each row is an id, a type int and a list of condition
 * ids. FillBinary reads the header and an index of row ids and data offsets. ReadRow builds a row
 * into arrData the first time Get, GetAll or CacheAll finds it missing. All state is static and
 * shared by every caller.
 */
using UnityEngine;

namespace Database
{
    public class Cfgcondition_group
    {
        public const string fileName = "condition_group";
        private static Cfgcondition_group[] arrData;
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

        private int m_id;
        private int m_type;
        /// <summary>
        /// Read with Read_int_array. The getter returns this array itself, not a copy.
        /// </summary>
        private int[] m_conditionIDList;

        public int id
        {
            get
            {
                return m_id;
            }
        }
        public int type
        {
            get
            {
                return m_type;
            }
        }
        public int[] conditionIDList
        {
            get
            {
                return m_conditionIDList;
            }
        }

        /// <summary>
        /// Walks arrID from the start and stops at the first equal id. Missing ids give null.
        /// </summary>
        public static Cfgcondition_group Get(int v)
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
        /// Makes sure every row is built, then returns the internal array.
        /// </summary>
        public static Cfgcondition_group[] GetAll()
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
        /// The readedRowCount check lets repeated calls return without scanning once all rows
        /// exist.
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
        /// Steps over the string block and the row data block by their stored lengths, keeping only
        /// their start positions. The row loop runs _rowCount times, reading an id and then an
        /// offset each time.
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
            arrData = new Cfgcondition_group[_rowCount];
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
            Cfgcondition_group r = new Cfgcondition_group();
            arrData[rowIndex] = r;
            r.m_id = id;
            // Type comes first, then the id list, matching the stored column order.
            r.m_type = ba.Read_int();
            r.m_conditionIDList = ba.Read_int_array();
        }
    }
}
