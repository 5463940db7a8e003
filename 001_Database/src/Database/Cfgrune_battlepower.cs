/*
 * Keeps the per-property battle-power table, keyed by property ID, with four float coefficients
 * per row. FillBinary parses the header and index from a shared buffer and records where row data
 * begins. Get and CacheAll decode rows from ConfigManager.baAll only when first needed and keep
 * them in the static arrData array; Clear discards that array along with the read count.
 */
using UnityEngine;

#region config data
namespace Database
{
    public class Cfgrune_battlepower
    {
        public const string fileName = "rune_battlepower";
        private static Cfgrune_battlepower[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;

        /// <summary>
        /// Set from the index key, so propertyId equals the ID that Get matched.
        /// </summary>
        private int m_propertyId;		/// <remarks>属性ID</remarks>
        private float m_standard_addition;		/// <remarks>基础加成</remarks>
        private float m_standard_multi;		/// <remarks>基础乘法系数</remarks>
        private float m_power;		/// <remarks>万分比转换</remarks>
        private float m_pet_power;		/// <remarks>百分比转换</remarks>

        /// <summary>属性ID</summary> 
        public int propertyId { get { return m_propertyId; } }

        /// <summary>基础加成</summary> 
        public float standard_addition { get { return m_standard_addition; } }

        /// <summary>基础乘法系数</summary> 
        public float standard_multi { get { return m_standard_multi; } }

        /// <summary>万分比转换</summary> 
        public float power { get { return m_power; } }

        /// <summary>百分比转换</summary> 
        public float pet_power { get { return m_pet_power; } }

        /// <summary>
        /// Returns the cached or freshly decoded row for property v, or null if v is not in the
        /// index. Each call walks arrID from the start.
        /// </summary>
        public static Cfgrune_battlepower Get(int v)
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
        /// Forces every row to be decoded, then returns the internal cache array rather than a
        /// copy.
        /// </summary>
        public static Cfgrune_battlepower[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        /// <summary>
        /// The early return relies on readedRowCount counting each decoded row exactly once after
        /// FillBinary.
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
        /// Must run before Get. It sizes the three parallel arrays from the row count and fills
        /// arrID and arrRowDataPosition pair by pair.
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
            arrData = new Cfgrune_battlepower[_rowCount];

            for(int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();	// 备用size
            // The row block starts here; ReadRow adds each row's offset to this value.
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
            // With no data offset recorded, the row is not built and its slot stays null.
            if(tableDataOffset == -1) return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            // Positions are absolute in baAll: with tableDataOffset 5000 and a row offset of 32,
            // decoding starts at byte 5032.
            ba.position = tableDataOffset + dataPosition;

            Cfgrune_battlepower m = new Cfgrune_battlepower();
            arrData[rowIndex] = m;

            m.m_propertyId = id;
            // All four columns are floats, read in the order standard_addition, standard_multi,
            // power, pet_power; swapping the reads would shift values between columns.
            m.m_standard_addition = ba.Read_float();
            m.m_standard_multi = ba.Read_float();
            m.m_power = ba.Read_float();
            m.m_pet_power = ba.Read_float();
        }

        static int readedRowCount = 0;

        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
    }

}
#endregion
