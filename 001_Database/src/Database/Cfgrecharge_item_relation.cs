/*
 * Serves the recharge_item_relation table, which maps each key to a two-dimensional int array.
 * FillBinary indexes the row keys and offsets first. Get and CacheAll then decode rows on first
 * use through ReadRow, reading from ConfigManager.baAll.
 */
using System.Runtime.CompilerServices;

namespace Database
{
    public class Cfgrecharge_item_relation
    {
        private static int _rowCount;
        private static int[] arrID;
        private static Cfgrecharge_item_relation[] arrData;
        private static int[] arrRowDataPosition;
        public const string fileName = "recharge_item_relation";
        private static bool hasKeyColumn;
        private int m_id;
        private int[][] m_items;
        private static int readedRowCount = 0;
        private static int stringDataOffset = -1;
        private static int tableDataOffset = -1;

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int[][] items
        {
            get
            {
                return this.m_items;
            }
        }

        /// <summary>
        /// Does a linear search on the key, takes the first match, and decodes the row lazily.
        /// Returns null for an unknown key.
        /// </summary>
        public static Cfgrecharge_item_relation Get(int v)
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
        /// Decodes all rows, then hands back the shared array rather than a copy.
        /// </summary>
        public static Cfgrecharge_item_relation[] GetAll()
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
        /// Skips the work once every row has been counted as decoded. Otherwise it reads each null
        /// slot. Always returns true.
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
        /// Clears only the decoded rows and the counter. The index from FillBinary stays.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads, in order: row count, string block size, key flag, one unused int, id/offset
        /// pairs, then the row block size. Only the block starts are kept; both blocks are skipped
        /// so ba ends after the table.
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
            arrData = new Cfgrecharge_item_relation[_rowCount - 1 + 1];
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
        /// Needs FillBinary to have run, or nothing is read. A row holds only the items array, read
        /// at tableDataOffset plus the row's offset.
        /// </summary>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset != -1)
            {
                readedRowCount++;
                ByteArray baAll = ConfigManager.baAll;
                baAll.position = tableDataOffset + dataPosition;
                Cfgrecharge_item_relation item_relation = new Cfgrecharge_item_relation();
                arrData[rowIndex] = item_relation;
                item_relation.m_id = id;
                item_relation.m_items = baAll.Read_int_array_2d();
            }
        }
    }
}
