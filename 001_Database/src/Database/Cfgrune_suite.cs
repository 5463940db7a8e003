/*
 * Holds rune set-bonus rows, where rows sharing one suite ID differ by piece count. Each row has a
 * 2D property list, a localized description and a power value. FillBinary records IDs and row
 * offsets, rows decode lazily from ConfigManager.baAll into the static arrData cache, and GetById
 * decodes the whole table before gathering every row for one suite.
 */
using UnityEngine;
using System.Collections.Generic;

#region config data
namespace Database
{
    public class Cfgrune_suite
    {
        public const string fileName = "rune_suite";
        private static Cfgrune_suite[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;

        /// <summary>
        /// Filled from the index key. Several rows can carry the same value, which is why GetById
        /// exists beside Get.
        /// </summary>
        private int m_id;		/// <remarks>符文套装id</remarks>
        private int m_num;		/// <remarks>套装数量</remarks>
        private int[][] m_property;		/// <remarks>增加属性</remarks>
        private string m_dec;		/// <remarks>增加属性描述</remarks>
        private float m_addpower;		/// <remarks>战力要求</remarks>

        /// <summary>符文套装id</summary> 
        public int id { get { return m_id; } }

        /// <summary>套装数量</summary> 
        public int num { get { return m_num; } }

        /// <summary>增加属性</summary> 
        public int[][] property { get { return m_property; } }

        /// <summary>增加属性描述</summary> 
        public string dec { get { return m_dec; } }

        /// <summary>战力要求</summary> 
        public float addpower { get { return m_addpower; } }

        /// <summary>
        /// Gives only the first row whose ID is v, decoding it if needed, or null when none
        /// matches.
        /// </summary>
        public static Cfgrune_suite Get(int v)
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
        /// Returns the internal array after every row has been decoded.
        /// </summary>
        public static Cfgrune_suite[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        /// <summary>
        /// Skips work once the decode count has reached the row count.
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
        /// Parses the header and index from ba, leaving the row bytes undecoded and ba positioned
        /// after them.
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
            arrData = new Cfgrune_suite[_rowCount];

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
            // Leaves the slot null when no data offset is recorded.
            if(tableDataOffset == -1) return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            Cfgrune_suite m = new Cfgrune_suite();
            arrData[rowIndex] = m;

            m.m_id = id;
            // The row bytes hold num, then the 2D property array, then the localized text, then a
            // float.
            m.m_num = ba.Read_int();
            m.m_property = ba.Read_int_array_2d();
            m.m_dec = ba.Read_localize();
            m.m_addpower = ba.Read_float();
        }

        /// <summary>
        /// Rows decoded since the last Clear, compared with the row count in CacheAll.
        /// </summary>
        static int readedRowCount = 0;

        static int tableDataOffset = -1;
        static int stringDataOffset = -1;

        /// <summary>
        /// Returns null for id 0; otherwise a new list of every matching row in file order, empty
        /// if none match. Because CacheAll runs first, the first call decodes all rows.
        /// </summary>
        public static List<Cfgrune_suite> GetById(int id)
        {
            if (!CacheAll())
                return null;
            if (id == 0)
                return null;

            List<Cfgrune_suite> list = new List<Cfgrune_suite>();

            for (int i = 0; i < _rowCount; ++i)
            {
                if (arrData[i].id == id)
                {
                    list.Add(arrData[i]);
                }
            }
            return list;
        }
    }
}
#endregion
