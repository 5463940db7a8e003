/*
 * Holds rune smelting cost rows keyed by a cost ID, each with a per-quality float ratio array and
 * a per-level cost, decoded lazily from ConfigManager.baAll like the other rune tables. GetCost
 * joins two tables: it takes a Cfgrune row, looks up the cost row named by its smeltcost field,
 * and scales that cost by the ratio at the rune's quality index.
 */
using UnityEngine;
using System;

#region config data
namespace Database
{
    public class Cfgrune_smeltcost
    {
        public const string fileName = "rune_smeltcost";
        private static Cfgrune_smeltcost[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;

        private int m_id;		/// <remarks>符文强化值ID</remarks>
        /// <summary>
        /// GetCost indexes this directly by a rune's quality value, so its length must exceed the
        /// largest quality used.
        /// </summary>
        private float[] m_ratio_quality;		/// <remarks>品阶对强化值加成</remarks>
        private int m_cost;		/// <remarks>每级强化消耗</remarks>

        /// <summary>符文强化值ID</summary> 
        public int id { get { return m_id; } }

        /// <summary>品阶对强化值加成</summary> 
        public float[] ratio_quality { get { return m_ratio_quality; } }

        /// <summary>每级强化消耗</summary> 
        public int cost { get { return m_cost; } }

        /// <summary>
        /// Linear lookup by cost ID, decoding on first access; null if the ID is absent.
        /// </summary>
        public static Cfgrune_smeltcost Get(int v)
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
        /// Returns the shared cache array with every row decoded.
        /// </summary>
        public static Cfgrune_smeltcost[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        /// <summary>
        /// Decodes every row still null unless the read count already covers the table.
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
        /// Sets up the index and skips the row block; no rows are built here.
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
            arrData = new Cfgrune_smeltcost[_rowCount];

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
            // Exits without building the row if FillBinary has not run.
            if(tableDataOffset == -1) return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            Cfgrune_smeltcost m = new Cfgrune_smeltcost();
            arrData[rowIndex] = m;

            m.m_id = id;
            // The ratio array comes first in the row bytes, followed by the cost int.
            m.m_ratio_quality = ba.Read_float_array();
            m.m_cost = ba.Read_int();
        }

        static int readedRowCount = 0;

        static int tableDataOffset = -1;
        static int stringDataOffset = -1;
        /// <summary>
        /// 获取符文强化花费
        /// </summary>
        public static int GetCost(Cfgrune r)
        {
            // A null rune gives a cost of 0.
            if (r == null)
                return 0;
            // Requires r.smeltcost to name an existing row, since Get returns null for unknown
            // IDs.
            Cfgrune_smeltcost smeltcost = Database.Cfgrune_smeltcost.Get(r.smeltcost);
            // Rounds with Math.Round's default midpoint-to-even rule: ratio 1.5 and cost 30 give
            // 45, while ratio 0.5 and cost 5 give 2.5, which rounds to 2.
            return (int)Math.Round(smeltcost.ratio_quality[r.quality] * smeltcost.cost);
        }
    }

}
#endregion
