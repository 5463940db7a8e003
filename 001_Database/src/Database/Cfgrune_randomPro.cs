/*
 * Holds the rune random-property table keyed by random property group ID. Each row lists a
 * property type, a minimum, a maximum, an add-or-multiply flag and a weight. FillBinary builds the
 * static index from the header, and rows are decoded one at a time from ConfigManager.baAll when
 * Get, CacheAll or GetAll first touch them.
 */
using UnityEngine;

#region config data
namespace Database
{
    public class Cfgrune_randomPro
    {
        public const string fileName = "rune_randomPro";
        private static Cfgrune_randomPro[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;

        /// <summary>
        /// Comes from the index key, so the table key is the group ID.
        /// </summary>
        private int m_random_property_group_id;		/// <remarks>可变属性组</remarks>
        private int m_property_id;		/// <remarks>属性类型</remarks>
        private int m_property_number_min;		/// <remarks>最小值</remarks>
        /// <summary>
        /// Stored as a float while the minimum is an int. The row bytes hold them in those two
        /// formats, so the read calls must match.
        /// </summary>
        private float m_property_number_max;		/// <remarks>最大值</remarks>
        private int m_MulityOrPlus;		/// <remarks>加法或乘法</remarks>
        private int m_Weight;		/// <remarks>Weight</remarks>

        /// <summary>可变属性组</summary> 
        public int random_property_group_id { get { return m_random_property_group_id; } }

        /// <summary>属性类型</summary> 
        public int property_id { get { return m_property_id; } }

        /// <summary>最小值</summary> 
        public int property_number_min { get { return m_property_number_min; } }

        /// <summary>最大值</summary> 
        public float property_number_max { get { return m_property_number_max; } }

        /// <summary>加法或乘法</summary> 
        public int MulityOrPlus { get { return m_MulityOrPlus; } }

        /// <summary>Weight</summary> 
        public int Weight { get { return m_Weight; } }

        /// <summary>
        /// Returns the first row keyed by v. If a group spans several rows, only the first is
        /// returned here; GetAll exposes the rest.
        /// </summary>
        public static Cfgrune_randomPro Get(int v)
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
        /// Decodes all rows, then returns the cache array that Get also fills.
        /// </summary>
        public static Cfgrune_randomPro[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        /// <summary>
        /// Once the decode count reaches the row count, returns without scanning.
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
        /// Reads the row count, the string block, the key flag, the index and the row block bounds
        /// from ba in that fixed order.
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
            arrData = new Cfgrune_randomPro[_rowCount];

            for(int i = 0; i < _rowCount; ++i)
            {
                // Each index entry is an ID followed by its row offset, both ints.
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
            // Rows cannot be decoded before FillBinary has set the data offset.
            if(tableDataOffset == -1) return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            Cfgrune_randomPro m = new Cfgrune_randomPro();
            arrData[rowIndex] = m;

            m.m_random_property_group_id = id;
            m.m_property_id = ba.Read_int();
            // Column order in the row bytes is property type, min as int, max as float, flag,
            // weight.
            m.m_property_number_min = ba.Read_int();
            m.m_property_number_max = ba.Read_float();
            m.m_MulityOrPlus = ba.Read_int();
            m.m_Weight = ba.Read_int();
        }

        /// <summary>
        /// Decode counter, reset to 0 by Clear.
        /// </summary>
        static int readedRowCount = 0;

        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
    }

}
#endregion
