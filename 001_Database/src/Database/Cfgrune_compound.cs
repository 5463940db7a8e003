/*
 * Holds rune compound recipes keyed by rune ID. Each row has a localized note, a two-dimensional
 * material list, a drop configuration ID and a gold cost. FillBinary locates the rows, and Get,
 * CacheAll or GetAll decode them lazily from ConfigManager.baAll into the static arrData cache,
 * where they stay until Clear.
 */
using UnityEngine;

#region config data
namespace Database
{
    public class Cfgrune_compound
    {
        public const string fileName = "rune_compound";
        private static Cfgrune_compound[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;

        private int m_id;		/// <remarks>符文ID</remarks>
        private string m_desc;		/// <remarks>注释</remarks>
        /// <summary>
        /// Jagged array as produced by Read_int_array_2d; each inner array has whatever length the
        /// row data holds.
        /// </summary>
        private int[][] m_material;		/// <remarks>道具材料ID</remarks>
        private int m_dropid;		/// <remarks>抽取配置id</remarks>
        private int m_cost;		/// <remarks>金币花费</remarks>

        /// <summary>符文ID</summary> 
        public int id { get { return m_id; } }

        /// <summary>注释</summary> 
        public string desc { get { return m_desc; } }

        /// <summary>道具材料ID</summary> 
        public int[][] material { get { return m_material; } }

        /// <summary>抽取配置id</summary> 
        public int dropid { get { return m_dropid; } }

        /// <summary>金币花费</summary> 
        public int cost { get { return m_cost; } }

        /// <summary>
        /// Finds the recipe for rune ID v by linear scan, decoding it once and returning the cached
        /// object afterwards; the result is null if the ID is absent.
        /// </summary>
        public static Cfgrune_compound Get(int v)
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
        /// Returns the internal array after CacheAll has filled every slot.
        /// </summary>
        public static Cfgrune_compound[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        /// <summary>
        /// Scans for null slots only while fewer rows have been decoded than the table holds.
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

        /// <summary>
        /// After this, arrData is null until FillBinary builds a new one.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Records the row count, the IDs and the row offsets, and skips the string and row blocks
        /// so ba ends past this table.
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
            arrData = new Cfgrune_compound[_rowCount];

            for(int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            // The block size is used only to jump ba.position over the row data.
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
            // A -1 offset means FillBinary has not run, so nothing is decoded.
            if(tableDataOffset == -1) return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            Cfgrune_compound m = new Cfgrune_compound();
            arrData[rowIndex] = m;

            m.m_id = id;
            // The localized note comes first, then the 2D array, then two ints. This order matches
            // the row layout, and each read moves the position forward.
            m.m_desc = ba.Read_localize();
            m.m_material = ba.Read_int_array_2d();
            m.m_dropid = ba.Read_int();
            m.m_cost = ba.Read_int();
        }

        /// <summary>
        /// Counts rows decoded since the last Clear.
        /// </summary>
        static int readedRowCount = 0;

        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
    }

}
#endregion
