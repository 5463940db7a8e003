/*
 * Serves the rift table from a binary buffer. The row key is stored as mapid, and each row holds a
 * text, a cd value, an NPC list and a position array. FillBinary indexes the keys and offsets, and
 * ReadRow decodes a row the first time Get or CacheAll needs it.
 */
using System.Runtime.CompilerServices;

namespace Database
{
    public class Cfgrift
    {
        private static int _rowCount;
        private static int[] arrID;
        private static Cfgrift[] arrData;
        private static int[] arrRowDataPosition;
        public const string fileName = "rift";
        private static bool hasKeyColumn;
        private int m_mapid;
        private string m_desc1;
        private int m_cd;
        private int[] m_move_npc_list;
        private int[][] m_position;
        private static int readedRowCount = 0;
        private static int stringDataOffset = -1;
        private static int tableDataOffset = -1;

        public int cd
        {
            get
            {
                return this.m_cd;
            }
        }

        public string desc1
        {
            get
            {
                return this.m_desc1;
            }
        }

        public int mapid
        {
            get
            {
                return this.m_mapid;
            }
        }

        public int[] move_npc_list
        {
            get
            {
                return this.m_move_npc_list;
            }
        }

        public int[][] position
        {
            get
            {
                return this.m_position;
            }
        }

        /// <summary>
        /// Matches against the row key, which is the value later exposed as mapid. The first match
        /// is decoded lazily, and null is returned when the key is absent.
        /// </summary>
        public static Cfgrift Get(int v)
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
        /// Decodes all rows and returns the shared array, not a copy.
        /// </summary>
        public static Cfgrift[] GetAll()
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
        /// Decodes each still-null slot unless every row is already counted. Always returns true.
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
        /// Empties the row cache and counter while keeping the keys and offsets.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads the header in this order: row count, string block length, key flag, one unused
        /// int, id/offset pairs, then the row block size. Both blocks are skipped so ba ends after
        /// the table.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataLength = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataLength;
            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();
            arrID = new int[_rowCount - 1 + 1];
            arrRowDataPosition = new int[_rowCount - 1 + 1];
            arrData = new Cfgrift[_rowCount - 1 + 1];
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
        /// The key becomes mapid because there is no separate id field. desc1 is read with
        /// Read_localize, and the order must stay desc1, cd, move_npc_list, position.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset != -1)
            {
                readedRowCount++;
                ByteArray baAll = ConfigManager.baAll;
                baAll.position = tableDataOffset + dataPosition;
                Cfgrift rift = new Cfgrift();
                arrData[rowIndex] = rift;
                rift.m_mapid = id;
                rift.m_desc1 = baAll.Read_localize();
                rift.m_cd = baAll.Read_int();
                rift.m_move_npc_list = baAll.Read_int_array();
                rift.m_position = baAll.Read_int_array_2d();
            }
        }
    }
}
