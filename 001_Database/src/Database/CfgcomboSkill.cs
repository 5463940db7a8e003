/*
 * Keeps the comboSkill table, where each row pairs an ID with an array of skill ints. FillBinary
 * reads the row count and an index of ids and data offsets, then skips the data. Get, GetAll and
 * CacheAll hand out rows and call ReadRow for any slot still empty, which reads from
 * ConfigManager.baAll. Clear releases the built rows and resets the read counter.
 */
using UnityEngine;

namespace Database
{
    public class CfgcomboSkill
    {
        public const string fileName = "comboSkill";
        private static CfgcomboSkill[] arrData;
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

        private int m_ID;
        /// <summary>
        /// Skill list read with Read_int_array. The getter returns the stored array, so editing it
        /// changes the cached row.
        /// </summary>
        private int[] m_Skills;

        public int ID
        {
            get
            {
                return m_ID;
            }
        }
        public int[] Skills
        {
            get
            {
                return m_Skills;
            }
        }

        /// <summary>
        /// Linear search, so with duplicate ids only the first row is reachable. An unknown id
        /// returns null.
        /// </summary>
        public static CfgcomboSkill Get(int v)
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
        /// Reads all rows that are still missing, then returns the cache array itself.
        /// </summary>
        public static CfgcomboSkill[] GetAll()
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
        /// Header order: row count, string block length and bytes, key-column flag, column count,
        /// id and offset pairs, then the data block length and bytes. Each offset stored per row is
        /// relative to the data block start.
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
            arrData = new CfgcomboSkill[_rowCount];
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
            CfgcomboSkill r = new CfgcomboSkill();
            arrData[rowIndex] = r;
            // ID is taken from the index entry rather than the row data, which holds only the
            // skill array.
            r.m_ID = id;
            r.m_Skills = ba.Read_int_array();
        }
    }
}
