/*
 * Holds darkness rows that are parsed lazily from the shared config buffer. FillBinary reads the
 * header and records each row's key and offset. Get, GetAll and CacheAll call ReadRow to parse a
 * row the first time it is needed. The rows carry no derived data, so every column is returned
 * exactly as read.
 */
using UnityEngine;

namespace Database
{
    // RED_FIELD

    public class Cfgdarkness
    {
        //RED_CAN
        public const string fileName = "darkness";
        static Cfgdarkness[] arrData;
        static int _rowCount;
        /// <summary>
        /// Counts parsed rows. CacheAll uses it to skip work, and Clear resets it.
        /// </summary>
        static int readedRowCount = 0;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        /// <summary>
        /// -1 until FillBinary runs. ReadRow does nothing while it is -1.
        /// </summary>
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;


        int m_id;
        int[][] m_drop;
        int[][] m_elite_coordinate;
        float[][] m_relive;
        int[] m_boss_id;
        int[][] m_boss_coordinate;
        int[] m_bossfreshtime;

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int[][] drop
        {
            get
            {
                return this.m_drop;
            }
        }

        public int[][] elite_coordinate
        {
            get
            {
                return this.m_elite_coordinate;
            }
        }

        public float[][] relive
        {
            get
            {
                return this.m_relive;
            }
        }

        public int[] boss_id
        {
            get
            {
                return this.m_boss_id;
            }
        }

        public int[][] boss_coordinate
        {
            get
            {
                return this.m_boss_coordinate;
            }
        }

        public int[] bossfreshtime
        {
            get
            {
                return this.m_bossfreshtime;
            }
        }


        /// <summary>
        /// Scans keys in row order. The first match wins, the row is parsed on first access, and an
        /// unknown key gives null.
        /// </summary>
        public static Cfgdarkness Get(int v)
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

        /// <summary>
        /// Parses every unread row, then returns the static array itself.
        /// </summary>
        public static Cfgdarkness[] GetAll()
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
        /// Always returns true. It skips the loop once readedRowCount reaches _rowCount.
        /// </summary>
        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
                return true;

            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i] == null)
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
        /// Reads the row count and string block length, skips the string block, reads the
        /// key-column flag and one more int, then a key and offset per row and the row block
        /// length, leaving the buffer past the row block.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataLenth = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataLenth;
            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgdarkness[_rowCount];

            for (int i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataLenth = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataLenth;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Seeks ConfigManager.baAll to the row and reads the columns in binary order. relive is
        /// the only column read as floats, and changing any read shifts all later columns.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            readedRowCount += 1;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgdarkness data = new Cfgdarkness();
            arrData[rowIndex] = data;
            data.m_id = id;
            data.m_drop = ba.Read_int_array_2d();
            data.m_elite_coordinate = ba.Read_int_array_2d();
            data.m_relive = ba.Read_float_array_2d();
            data.m_boss_id = ba.Read_int_array();
            data.m_boss_coordinate = ba.Read_int_array_2d();
            data.m_bossfreshtime = ba.Read_int_array();

        }

    }
}
