/*
 * Gives access to the color table, where each row is an id with red, green and blue ints.
 * FillBinary indexes the rows. Get, GetAll or CacheAll build a row the first time its slot is
 * found empty, reading the three channels from ConfigManager.baAll at the recorded offset. Rows
 * stay cached in static storage until Clear releases them.
 */
using UnityEngine;

namespace Database
{
    public class Cfgcolor
    {
        public const string fileName = "color";
        /// <summary>
        /// Row cache that shares its indices with arrID and arrRowDataPosition. A null entry has
        /// not been read yet.
        /// </summary>
        private static Cfgcolor[] arrData;
        private static int readedRowCount = 0;
        private static int _rowCount;
        private static int tableDataOffset = -1;
        private static int stringDataOffset = -1;
        private static bool hasKeyColumn;
		private static int[] arrID;
		private static int[] arrRowDataPosition;

        private int m_id;
        private int m_red;
        private int m_green;
        private int m_blue;

        public int id
        {
            get
            {
                return m_id;
            }
        }
        public int red
        {
            get
            {
                return m_red;
            }
        }
        public int green
        {
            get
            {
                return m_green;
            }
        }
        public int blue
        {
            get
            {
                return m_blue;
            }
        }

        /// <summary>
        /// Compares v against each id in arrID until one matches. The match's row is built on first
        /// use; with no match the result is null.
        /// </summary>
        public static Cfgcolor Get(int v)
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

        public static Cfgcolor[] GetAll()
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
        /// Fills every empty slot so that GetAll can return a complete array. The early exit relies
        /// on readedRowCount counting built rows.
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
        /// Parses only the header and the id/offset index, then steps past the row data block. This
        /// leaves ba just after this table's data, and the rows themselves are read later.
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
            arrData = new Cfgcolor[_rowCount];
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
            // Before FillBinary has run, the slot is left null.
            if(tableDataOffset==-1)return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgcolor r = new Cfgcolor();
            arrData[rowIndex] = r;
            r.m_id = id;
            // Channels are read in red, green, blue order. Nothing here limits their values to any
            // range.
            r.m_red = ba.Read_int();
            r.m_green = ba.Read_int();
            r.m_blue = ba.Read_int();
        }
    }
}
