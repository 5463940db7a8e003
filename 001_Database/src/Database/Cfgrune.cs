/*
 * Holds the rune table as rows that are decoded only when first needed. FillBinary reads a row
 * count, an ID list and per-row byte offsets from a shared buffer, and steps over the string and
 * row-data blocks, keeping only where row data starts. Get scans the ID list and decodes a row
 * through ReadRow the first time it is asked for, caching the object in arrData; CacheAll and
 * GetAll decode every row still missing. All state is static, so FillBinary must run before any
 * lookup, and Clear drops the cached rows and the read counter.
 */
using UnityEngine;
using System;

#region config data
namespace Database
{
    public class Cfgrune
    {
        public const string fileName = "rune";
        /// <summary>
        /// Row cache, parallel to arrID and arrRowDataPosition: slot i stays null until row i has
        /// been decoded.
        /// </summary>
        private static Cfgrune[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        /// <summary>
        /// IDs in file order. Get searches this array linearly, so when IDs repeat only the first
        /// such row is reachable through Get.
        /// </summary>
        private static int[] arrID;
        /// <summary>
        /// Byte offset of each row relative to tableDataOffset, not to the start of the buffer.
        /// </summary>
        private static int[] arrRowDataPosition;

        private int m_ID;		/// <remarks>id</remarks>
        private string m_Name;		/// <remarks>符文名</remarks>
        private int m_Type;		/// <remarks>符文类型</remarks>
        private int m_Subtype;		/// <remarks>符文子类型</remarks>
        private int m_quality;		/// <remarks>品质</remarks>
        private int m_stage;		/// <remarks>阶 10</remarks>
        private int m_EquipLevel;		/// <remarks>要求装备等级</remarks>
        private int m_Icon;		/// <remarks>符文图标</remarks>
        private int m_based_property_group_id;		/// <remarks>基础属性组id</remarks>
        private int m_random_property_group_id;		/// <remarks>可变属性组id</remarks>
        private int m_min_num;		/// <remarks>可变属性最小值</remarks>
        private int m_max_num;		/// <remarks>可变属性最大值</remarks>
        private int m_property_suite_id;		/// <remarks>属性套装</remarks>
        private int m_level_up_group_id;		/// <remarks>可升级属性</remarks>
        private int m_exp_group_id;		/// <remarks>升级曲线</remarks>
        private int m_smeltcost;		/// <remarks>强化值</remarks>
        private int m_need_equipit;		/// <remarks>统一装备</remarks>
        private float m_battlepower_add;		/// <remarks>战力获取</remarks>
        private int m_usefulLife;		/// <remarks>有效期</remarks>
        private int m_inbind;		/// <remarks>绑定类型</remarks>
        private string m_Description;		/// <remarks>描述</remarks>
        private string m_Explain;		/// <remarks>说明</remarks>
        private int[] m_material_ui;		/// <remarks>原料表现</remarks>

        /// <summary>id</summary> 
        public int ID { get { return m_ID; } }

        /// <summary>符文名</summary> 
        public string Name { get { return m_Name; } }

        /// <summary>符文类型</summary> 
        public int Type { get { return m_Type; } }

        /// <summary>符文子类型</summary> 
        public int Subtype { get { return m_Subtype; } }

        /// <summary>品质</summary> 
        public int quality { get { return m_quality; } }

        /// <summary>阶 10</summary> 
        public int stage { get { return m_stage; } }

        /// <summary>要求装备等级</summary> 
        public int EquipLevel { get { return m_EquipLevel; } }

        /// <summary>符文图标</summary> 
        public int Icon { get { return m_Icon; } }

        /// <summary>基础属性组id</summary> 
        public int based_property_group_id { get { return m_based_property_group_id; } }

        /// <summary>可变属性组id</summary> 
        public int random_property_group_id { get { return m_random_property_group_id; } }

        /// <summary>可变属性最小值</summary> 
        public int min_num { get { return m_min_num; } }

        /// <summary>可变属性最大值</summary> 
        public int max_num { get { return m_max_num; } }

        /// <summary>属性套装</summary> 
        public int property_suite_id { get { return m_property_suite_id; } }

        /// <summary>可升级属性</summary> 
        public int level_up_group_id { get { return m_level_up_group_id; } }

        /// <summary>升级曲线</summary> 
        public int exp_group_id { get { return m_exp_group_id; } }

        /// <summary>强化值</summary> 
        public int smeltcost { get { return m_smeltcost; } }

        /// <summary>统一装备</summary> 
        public int need_equipit { get { return m_need_equipit; } }

        /// <summary>战力获取</summary> 
        public float battlepower_add { get { return m_battlepower_add; } }

        /// <summary>有效期</summary> 
        public int usefulLife { get { return m_usefulLife; } }

        /// <summary>绑定类型</summary> 
        public int inbind { get { return m_inbind; } }

        /// <summary>描述</summary> 
        public string Description { get { return m_Description; } }

        /// <summary>说明</summary> 
        public string Explain { get { return m_Explain; } }

        /// <summary>原料表现</summary> 
        public int[] material_ui { get { return m_material_ui; } }

        /// <summary>
        /// Returns the row whose ID equals v, decoding it on first access, or null when no ID
        /// matches. For example, with arrID {1001, 1002}, Get(1002) stops at i = 1 and reads that
        /// row from tableDataOffset + arrRowDataPosition[1].
        /// </summary>
        public static Cfgrune Get(int v)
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
        /// Decodes all rows first, then returns the cache array itself, so callers share the same
        /// instances that Get returns.
        /// </summary>
        public static Cfgrune[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        /// <summary>
        /// Decodes each row whose slot is still null. The counter check skips the scan once as many
        /// rows have been read as the table holds; the result is true on both paths.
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
        /// Drops the decoded rows and resets the counter; the ID list, offsets and tableDataOffset
        /// stay as FillBinary left them.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Parses this table's header from ba and leaves ba.position just past the table's block.
        /// The layout is: row count, string-block size and block, key-column flag, index size, one
        /// (ID, offset) pair per row, then row-data size and block.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();

            int stringSize = ba.Read_int();
            // Records where the string block begins, then moves past it to the key-column flag.
            stringDataOffset = ba.position;
            ba.position += stringSize;

            hasKeyColumn = (ba.Read_int() == 1);
            int indexSize = ba.Read_int();	// 备用size

            // The arrays are sized from the row count, so a count of zero makes every Get return
            // null and CacheAll return true at once.
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgrune[_rowCount];

            for(int i = 0; i < _rowCount; ++i)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataSize = ba.Read_int();	// 备用size
            // Row data is not decoded here. Only its start is kept and the position jumps past it,
            // so whatever follows in ba can be read next.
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
            // Without a prior FillBinary the offset is still -1, and the row slot is left null.
            if(tableDataOffset == -1) return;
            // Counts each decode toward the CacheAll shortcut.
            readedRowCount++;
            // Rows are read from ConfigManager.baAll, so the offsets taken in FillBinary line up
            // only when that is the buffer FillBinary was given.
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            Cfgrune m = new Cfgrune();
            arrData[rowIndex] = m;

            // The ID comes from the index, not from the row bytes; the row data starts with the
            // name. The reads below must follow the column order exactly, since each one advances
            // the position for the next.
            m.m_ID = id;
            m.m_Name = ba.Read_localize();
            m.m_Type = ba.Read_int();
            m.m_Subtype = ba.Read_int();
            m.m_quality = ba.Read_int();
            m.m_stage = ba.Read_int();
            m.m_EquipLevel = ba.Read_int();
            m.m_Icon = ba.Read_int();
            m.m_based_property_group_id = ba.Read_int();
            m.m_random_property_group_id = ba.Read_int();
            m.m_min_num = ba.Read_int();
            m.m_max_num = ba.Read_int();
            m.m_property_suite_id = ba.Read_int();
            m.m_level_up_group_id = ba.Read_int();
            m.m_exp_group_id = ba.Read_int();
            m.m_smeltcost = ba.Read_int();
            m.m_need_equipit = ba.Read_int();
            m.m_battlepower_add = ba.Read_float();
            m.m_usefulLife = ba.Read_int();
            m.m_inbind = ba.Read_int();
            m.m_Description = ba.Read_localize();
            m.m_Explain = ba.Read_localize();
            m.m_material_ui = ba.Read_int_array();
        }

        /// <summary>
        /// Number of rows decoded since the last Clear; CacheAll compares it with _rowCount.
        /// </summary>
        static int readedRowCount = 0;

        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
    }

}
#endregion
