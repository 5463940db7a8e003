/*
 * Holds rune level rows, where several rows can share one rune ID and differ by lv. Each row gives
 * the exp to reach the next level, an exp conversion ratio, a growth ratio and a cost. Rows load
 * lazily like the other tables, but the helpers first decode everything with CacheAll and then
 * scan arrData by the id and lv fields. GetLevelExp totals exp over lower levels, GetAddedExpLevel
 * spends exp to step levels up, and GetTargetAtt compounds growth ratios between two levels.
 */
using UnityEngine;
using System.Collections.Generic;

#region config data
namespace Database
{
    public class Cfgrune_level
    {
        public const string fileName = "rune_level";
        private static Cfgrune_level[] arrData;
        private static int _rowCount;
        private static bool hasKeyColumn;
        private static int[] arrID;
        private static int[] arrRowDataPosition;

        private int m_id;		/// <remarks>符文id</remarks>
        private int m_lv;		/// <remarks>等级</remarks>
        private int m_exp;		/// <remarks>升到下一级需要的经验值</remarks>
        private int m_smeltRatio;		/// <remarks>符文经验转换比率</remarks>
        private float m_growRatio;		/// <remarks>战力成长比</remarks>
        private int m_cost;		/// <remarks>升级花费</remarks>

        /// <summary>符文id</summary> 
        public int id { get { return m_id; } }

        /// <summary>等级</summary> 
        public int lv { get { return m_lv; } }

        /// <summary>升到下一级需要的经验值</summary> 
        public int exp { get { return m_exp; } }

        /// <summary>符文经验转换比率</summary> 
        public int smeltRatio { get { return m_smeltRatio; } }

        /// <summary>战力成长比</summary> 
        public float growRatio { get { return m_growRatio; } }

        /// <summary>升级花费</summary> 
        public int cost { get { return m_cost; } }

        /// <summary>
        /// Matches only the index key, so for a rune ID with several level rows it returns the
        /// first one in file order; GetByIdAndLevel picks a given level.
        /// </summary>
        public static Cfgrune_level Get(int v)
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

        public static Cfgrune_level[] GetAll()
        {
            CacheAll();
            return arrData;
        }

        public static int rowCount { get { return _rowCount; } }

        /// <summary>
        /// Run by every helper below before it reads arrData directly.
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
        /// Fills the ID and offset index from ba and moves past the row data, which stays undecoded
        /// until requested.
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
            arrData = new Cfgrune_level[_rowCount];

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
            // Skips decoding when no data offset has been recorded.
            if(tableDataOffset == -1) return;
            readedRowCount++;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;

            Cfgrune_level m = new Cfgrune_level();
            arrData[rowIndex] = m;

            // The key column is the rune ID, so the level is the first value in the row bytes.
            m.m_id = id;
            m.m_lv = ba.Read_int();
            m.m_exp = ba.Read_int();
            m.m_smeltRatio = ba.Read_int();
            m.m_growRatio = ba.Read_float();
            m.m_cost = ba.Read_int();
        }

        static int readedRowCount = 0;

        static int tableDataOffset = -1;
        static int stringDataOffset = -1;

        /// <summary>
        /// Decodes all rows, then collects every row whose rune ID equals id, in file order. It
        /// returns null for id 0 and an empty list when nothing matches.
        /// </summary>
        public static List<Cfgrune_level> GetById(int id)
        {
            if (!CacheAll())
                return null;
            if (id == 0)
                return null;

            List<Cfgrune_level> list = new List<Cfgrune_level>();

            for (int i = 0; i < _rowCount; ++i)
            {
                if(arrData[i].id == id)
                {
                    list.Add(arrData[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first row matching both rune ID and lv, or null when either argument is 0 or
        /// no row matches. Each call scans the whole table.
        /// </summary>
        public static Cfgrune_level GetByIdAndLevel(int id, int level)
        {
            if (!CacheAll())
                return null;
            if (id == 0 || level == 0)
                return null;

            for(int i = 0; i < _rowCount; ++i)
            {
                if(arrData[i].id == id &&  arrData[i].lv == level)
                {
                    return arrData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Sums the exp of every level below the given one, adds the exp passed in, then multiplies
        /// by the smeltRatio of the current level. For example, levels 1 and 2 at 100 and 200,
        /// level 3 with an exp of 50 and a ratio of 2 give (50+300)*2 = 700. If no row exists for
        /// this level, 0 is returned.
        /// </summary>
        public static int GetLevelExp(int id,int level,int exp)
        {
            if (id == 0 || level == 0)
                return 0;

            // Rows come back in file order, which does not matter here because only a sum is
            // taken.
            List<Cfgrune_level> lists = GetById(id);
            if(lists != null)
            {
                for (int i = 0; i < lists.Count;++i )
                {
                    if (lists[i] != null && lists[i].lv < level)
                    {
                        exp += lists[i].m_exp;
                    }
                }
            }
            Cfgrune_level rune = GetByIdAndLevel(id,level);
            if (rune == null)
                return 0;
            exp *= rune.m_smeltRatio;

            return exp;
        }

        /// <summary>
        /// Starting at level, pays each level's exp out of the given amount while it lasts and
        /// returns the level reached; leftover exp is dropped. For example, at level 3 with exp
        /// 250, lv 3 needing 100 and lv 4 needing 200: 250 becomes 150 at level 4, then 150 &lt;
        /// 200 stops at 4.
        /// </summary>
        public static int GetAddedExpLevel(int id,int level,int exp)
        {
            int aleve = level;
            // The loop bound caps the result at 99, and a missing row for a level also ends the
            // climb.
            for (int i = level; i < 99;++i )
            {
                Cfgrune_level rune = GetByIdAndLevel(id, i);
                if (rune == null || exp < rune.exp)
                    break;

                aleve++;
                exp = exp - rune.exp;
            }

            return aleve;
        }

        /// <summary>
        /// Multiplies att by the growRatio of each level from level+1 up to targetLevel. With att
        /// 100, level 1, target 3 and ratios 1.1 and 1.2, the result is 132. A level at or above
        /// the target returns att unchanged.
        /// </summary>
        public static float GetTargetAtt(int id,int level,int targetLevel,float att)
        {
            if (level >= targetLevel)
                return att;

            for(int i = (level+1);i <= targetLevel;++i)
            {
                Cfgrune_level rune = GetByIdAndLevel(id, i);
                // A missing level row ends the compounding early and keeps the value reached so
                // far.
                if (rune == null)
                    break;
                att = att * rune.growRatio;
            }
            return att;
        }
    }
}
#endregion
