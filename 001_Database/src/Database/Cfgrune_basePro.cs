/*
 * Loads the rune base-property table the same lazy way as the other rune tables. FillBinary
 * records IDs and row offsets, while Get and CacheAll decode rows on demand from
 * ConfigManager.baAll into the static arrData cache. Each decoded row carries a group ID, a
 * property type, a base value and an add-or-multiply flag.
 */
using UnityEngine;

#region config data
namespace Database
{
    public class Cfgrune_basePro
    {
        public const string fileName = "rune_basePro";
        private static Cfgrune_basePro[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;

        /// <summary>
        /// Filled from the row's index key rather than from the row bytes, so here the group ID is
        /// the table key.
        /// </summary>
        private int m_group_id;		/// <remarks>基础属性组</remarks>
        private int m_property_id;		/// <remarks>属性类型</remarks>
        private int m_property_number;		/// <remarks>基础值</remarks>
        private int m_MulityOrPlus;		/// <remarks>加法或乘法</remarks>

        /// <summary>基础属性组</summary> 
        public int group_id { get { return m_group_id; } }

        /// <summary>属性类型</summary> 
        public int property_id { get { return m_property_id; } }

        /// <summary>基础值</summary> 
        public int property_number { get { return m_property_number; } }

        /// <summary>加法或乘法</summary> 
        public int MulityOrPlus { get { return m_MulityOrPlus; } }

        /// <summary>
        /// Linear search by key. Since the key is the group ID, a group listed under several rows
        /// yields only its first row here.
        /// </summary>
        public static Cfgrune_basePro Get(int v)
        {
            for(int i = 0; i < _rowCount; ++i)
            {
                if(arrID[i] == v)
                {
                    if(arrData[i] == null)
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    return arrData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the shared cache array after every row has been decoded, so its entries are the
        /// same objects Get returns.
        /// </summary>
        public static Cfgrune_basePro[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        /// <summary>
        /// Skips the scan once readedRowCount has reached the row count.
        /// </summary>
        public static bool CacheAll()
        {
            if(readedRowCount >= _rowCount)
                return true;
            for(int i = 0; i < _rowCount; ++i)
            {
                if(arrData[i] == null)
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
        /// Reads the header and the (ID, offset) index from ba, then moves ba.position past the row
        /// data without decoding it.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();

            int stringSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringSize;

            hasKeyColumn = (ba.Read_int() == 1);
            int indexSize = ba.Read_int();	// 备用size

            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgrune_basePro[_rowCount];

            for(int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();	// 备用size
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }

        private static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <param name="rowIndex">row在arrData中的索引</param>
        /// <param name="dataPosition">row在tableData中的位置</param>
        private static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            // Leaves the slot null when FillBinary has not yet set the data offset.
            if(tableDataOffset == -1) return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            // The absolute position is the row block start plus the row's own offset.
            ba.position = tableDataOffset + dataPosition;

            Cfgrune_basePro m = new Cfgrune_basePro();
            arrData[rowIndex] = m;

            m.m_group_id = id;
            // The three ints come right at the row's offset, in column order; the key itself is
            // not stored in the row bytes.
            m.m_property_id = ba.Read_int();
            m.m_property_number = ba.Read_int();
            m.m_MulityOrPlus = ba.Read_int();
        }

        /// <summary>
        /// Rows decoded since the last Clear, checked by CacheAll to skip a full scan.
        /// </summary>
        static int readedRowCount = 0;

        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
    }

}
#endregion
