/*
 * Holds daily-task rows keyed by level, parsed lazily from the shared config buffer, and derives
 * display and reward views from each row. FillBinary records each row's key and offset. Get,
 * GetAll and CacheAll parse rows on demand through ReadRow. A parsed row builds ShowItemList once
 * and rebuilds ItemDic on every read. The key column fills the level field, so Get takes a level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Database
{
    // RED_FIELD

    public class CfgDailytask
    {
        //RED_CAN
        public const string fileName = "Dailytask";
        /// <summary>
        /// Parsed rows by index. A slot stays null until ReadRow parses it.
        /// </summary>
        static CfgDailytask[] arrData;
        static int _rowCount;
        /// <summary>
        /// Counts parsed rows. CacheAll uses it to skip work, and Clear resets it.
        /// </summary>
        static int readedRowCount = 0;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        /// <summary>
        /// -1 until FillBinary runs. ReadRow returns without parsing while it is -1.
        /// </summary>
        static int tableDataOffset = -1;
        /// <summary>
        /// Start of the string block in the buffer, recorded by FillBinary.
        /// </summary>
        static int stringDataOffset = -1;


        int m_level;
        int m_group;
        int[][] m_tasksub_weight;
        int[][] m_taskstar_weight;
        int m_reward_exp;
        int[][] m_reward_item1;
        int[][] m_reward_money;
        int[] m_reward_guild;
        int m_show_item1;
        int m_show_item2;
        int m_show_item3;
        int m_show_item4;
        int m_show_item5;
        int m_show_item6;
        int m_show_item7;

        public int level
        {
            get
            {
                return this.m_level;
            }
        }

        public int group
        {
            get
            {
                return this.m_group;
            }
        }

        public int[][] tasksub_weight
        {
            get
            {
                return this.m_tasksub_weight;
            }
        }

        public int[][] taskstar_weight
        {
            get
            {
                return this.m_taskstar_weight;
            }
        }

        public int reward_exp
        {
            get
            {
                return this.m_reward_exp;
            }
        }

        public int[][] reward_item1
        {
            get
            {
                return this.m_reward_item1;
            }
        }

        public int[][] reward_money
        {
            get
            {
                return this.m_reward_money;
            }
        }

        public int[] reward_guild
        {
            get
            {
                return this.m_reward_guild;
            }
        }

        public int show_item1
        {
            get
            {
                return this.m_show_item1;
            }
        }

        public int show_item2
        {
            get
            {
                return this.m_show_item2;
            }
        }

        public int show_item3
        {
            get
            {
                return this.m_show_item3;
            }
        }

        public int show_item4
        {
            get
            {
                return this.m_show_item4;
            }
        }

        public int show_item5
        {
            get
            {
                return this.m_show_item5;
            }
        }

        public int show_item6
        {
            get
            {
                return this.m_show_item6;
            }
        }

        public int show_item7
        {
            get
            {
                return this.m_show_item7;
            }
        }

        
        /// <summary>
        /// Matches v against the level keys, because ReadRow stores each key as the level. The
        /// first matching row wins, and an unknown level gives null.
        /// </summary>
        public static CfgDailytask Get(int v)
        {
            for (int i = 0; i < _rowCount; i++)
            {
                if (arrID[i] == v)
                {
                    if (arrData[i] == null)
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    return arrData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Parses every unread row, then returns the static array itself.
        /// </summary>
        public static CfgDailytask[] GetAll()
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
        /// Always returns true. It skips the loop once readedRowCount reaches _rowCount.
        /// </summary>
        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
                return true;

            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i] == null)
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
        /// Reads the row count and the string block length, skips the string block, reads the
        /// key-column flag and one more int, then a key and offset per row and the row block
        /// length. The buffer is left past the row block, and no row is parsed here.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataLenth = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataLenth;
            hasKeyColumn = ba.Read_int() == 1;
            ba.Read_int();
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new CfgDailytask[_rowCount];

            for (int i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            int tableDataLenth = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataLenth;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// The field reads follow the binary column order. Any change in that order shifts every
        /// later field.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            readedRowCount += 1;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgDailytask data = new CfgDailytask();
            arrData[rowIndex] = data;
            data.m_level = id;
            data.m_group = ba.Read_int();
            data.m_tasksub_weight = ba.Read_int_array_2d();
            data.m_taskstar_weight = ba.Read_int_array_2d();
            data.m_reward_exp = ba.Read_int();
            data.m_reward_item1 = ba.Read_int_array_2d();
            data.m_reward_money = ba.Read_int_array_2d();
            data.m_reward_guild = ba.Read_int_array();
            data.m_show_item1 = ba.Read_int();
            data.m_show_item2 = ba.Read_int();
            data.m_show_item3 = ba.Read_int();
            data.m_show_item4 = ba.Read_int();
            data.m_show_item5 = ba.Read_int();
            data.m_show_item6 = ba.Read_int();
            data.m_show_item7 = ba.Read_int();

        }


        //RED_BEGIN_USER
        private List<int> m_show_itemList;

        /// <summary>
        /// Built once, on first read, from show items 1 to 7 in order, skipping zeros. Values 501,
        /// 0, 502 and then zeros give [501, 502]. The cached list itself is returned, so a caller's
        /// changes persist.
        /// </summary>
        public List<int> ShowItemList
        {
            get
            {
                if (m_show_itemList == null)
                {
                    m_show_itemList = new List<int>();

                    Add2ItemList(m_show_item1);
                    Add2ItemList(m_show_item2);
                    Add2ItemList(m_show_item3);
                    Add2ItemList(m_show_item4);
                    Add2ItemList(m_show_item5);
                    Add2ItemList(m_show_item6);
                    Add2ItemList(m_show_item7);
                }
                return m_show_itemList;
            }
        }

        private List<int> m_itemCountList;

        public Dictionary<int, int> ItemDic
        {
            get
            {
                // A new dictionary is built on every read, so callers can change it without
                // affecting the row.
                Dictionary<int, int> itemDic = new Dictionary<int, int>();

                // Experience is stored under key 1, and only when it is positive.
                if (m_reward_exp > 0)
                {
                    itemDic.Add(1, m_reward_exp);
                }
                // Money rows are added only when the first row has at least a type and an amount.
                // ItemSet.GetWealthyItemId turns each row's type into an item id. Dictionary.Add
                // throws ArgumentException when two rows give the same id, or when an id matches a
                // key already added.
                if (m_reward_money.Length > 0 && m_reward_money[0].Length >= 2)
                {
                    for (int i = 0; i < m_reward_money.Length; i++)
                    {
                        itemDic.Add(ItemSet.GetWealthyItemId((WealthType)m_reward_money[i][0]), m_reward_money[i][1]);
                    }
                }
                // Guild values are used when there are two or more values, or a single positive
                // one; a single 0 adds nothing. Index 0 goes to key 11 and index 1 to key 15, and
                // further values are skipped. Example: {200, 50} gives 11 to 200 and 15 to 50. {0,
                // 30} gives 11 to 0 and 15 to 30.
                if (m_reward_guild.Length > 1 || (m_reward_guild.Length > 0 && m_reward_guild[0] > 0))
                {
                    for (int i = 0; i < m_reward_guild.Length; i++)
                    {
                        if (i == 0)
                        {
                            itemDic.Add(11, m_reward_guild[i]);
                        }
                        else if (i == 1)
                        {
                            itemDic.Add(15, m_reward_guild[i]);
                        }
                    }
                }
                return itemDic;
            }
        }
        /// <summary>
        /// Appends a non-zero id to the cached show list. The list must already exist, and the
        /// ShowItemList getter creates it before making these calls.
        /// </summary>
        public void Add2ItemList(int item)
        {
            if (item != 0)
            {
                m_show_itemList.Add(item);
            }
        }
        //RED_END_USER

    }
}
