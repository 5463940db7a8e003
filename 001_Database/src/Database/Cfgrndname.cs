/*
 * Serves the rndname table, where each row holds first, boy and girl name texts read with
 * Read_localize. FillBinary indexes the row keys and offsets. Get and CacheAll decode rows from
 * ConfigManager.baAll only when they are first needed.
 */
using System.Runtime.CompilerServices;

namespace Database
{
    public class Cfgrndname
    {
        private static int _rowCount;
        private static int[] arrID;
        private static Cfgrndname[] arrData;
        private static int[] arrRowDataPosition;
        public const string fileName = "rndname";
        private static bool hasKeyColumn;
        private int m_id;
        private string m_firstname;
        private string m_boyname;
        private string m_girlname;
        private static int readedRowCount = 0;
        private static int stringDataOffset = -1;
        private static int tableDataOffset = -1;

        public string boyname
        {
            get
            {
                return this.m_boyname;
            }
        }

        public string firstname
        {
            get
            {
                return this.m_firstname;
            }
        }

        public string girlname
        {
            get
            {
                return this.m_girlname;
            }
        }

        /// <summary>
        /// Scans the keys in order and returns the first matching row, decoded on demand, or null.
        /// </summary>
        public static Cfgrndname Get(int v)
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
        /// Decodes all rows and returns the shared array; callers see any later changes to it.
        /// </summary>
        public static Cfgrndname[] GetAll()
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
        /// Reads only the null slots and skips the loop once every row has been decoded. Always
        /// returns true.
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
        /// Forgets the decoded rows and resets the counter, keeping the index.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads the header in this order: row count, string block size, key flag, one unused int,
        /// id/offset pairs, then the row block size. Both blocks are skipped after their start
        /// positions are saved.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();
            arrID = new int[(_rowCount - 1) + 1];
            arrRowDataPosition = new int[(_rowCount - 1) + 1];
            arrData = new Cfgrndname[_rowCount - 1 + 1];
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
        /// Reads firstname, boyname and girlname in that order, each through Read_localize,
        /// starting at the row's offset within the row block.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset != -1)
            {
                readedRowCount++;
                ByteArray baAll = ConfigManager.baAll;
                baAll.position = tableDataOffset + dataPosition;
                Cfgrndname rndname = new Cfgrndname();
                arrData[rowIndex] = rndname;
                rndname.m_id = id;
                rndname.m_firstname = baAll.Read_localize();
                rndname.m_boyname = baAll.Read_localize();
                rndname.m_girlname = baAll.Read_localize();
            }
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }
    }
}
