/*
 * Holds daily-recharge rows, parsed lazily from the shared config buffer, and groups them by
 * weekday. FillBinary locates the rows, ReadRow parses one row on demand, and ParseEx turns its
 * item entries into Reward objects. GetDailyItemByGay parses every row, then builds and caches one
 * list per weekday in a static dictionary that Clear and FillBinary empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Database
{
    // RED_FIELD

    public class CfgDailyrecharge
    {
        //RED_CAN
        public const string fileName = "Dailyrecharge";
        static CfgDailyrecharge[] arrData;
        static int _rowCount;
        static int readedRowCount = 0;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        /// <summary>
        /// -1 until FillBinary runs. ReadRow does nothing while it is -1.
        /// </summary>
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;


        int m_id;
        int m_day;
        int m_diamond;
        int[][] m_item;

        /// <summary>
        /// Builds one Reward slot per item entry. An entry with fewer than four ints leaves its
        /// slot null, so users of reward can meet null elements. Example: {5, 10, 2, 1} gives id 5,
        /// param 10, carrer 2 and effect true. Values past the fourth are ignored.
        /// </summary>
        static void ParseEx(CfgDailyrecharge data)
        {
            data.m_reward = new Reward[data.item.Length];
            for (int i = 0; i < data.item.Length; ++i)
            {
                if (data.item[i].Length >= 4)
                {
                    data.m_reward[i] = new Reward();
                    data.m_reward[i].id = data.item[i][0];
                    data.m_reward[i].param = data.item[i][1];
                    data.m_reward[i].carrer = data.item[i][2];
                    data.m_reward[i].effect = data.item[i][3] != 0;
                }
            }
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int day
        {
            get
            {
                return this.m_day;
            }
        }

        public int diamond
        {
            get
            {
                return this.m_diamond;
            }
        }

        public int[][] item
        {
            get
            {
                return this.m_item;
            }
        }

        
        /// <summary>
        /// Linear scan by key. It parses the row on first access and returns null for an unknown
        /// key.
        /// </summary>
        public static CfgDailyrecharge Get(int v)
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

        public static CfgDailyrecharge[] GetAll()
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
        /// Always returns true, and skips the loop once every row has been parsed.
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
            // The weekday lists refer to the rows being dropped, so they are emptied too.
            m_dayCacheData.Clear();
        }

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
            arrData = new CfgDailyrecharge[_rowCount];
            m_dayCacheData.Clear();

            for (int i = 0; i < _rowCount; i++)
            {
                arrID[i] = ba.Read_int();
                arrRowDataPosition[i] = ba.Read_int();
            }

            // Leaves the buffer just past the row block. Row offsets are applied later to
            // ConfigManager.baAll.
            int tableDataLenth = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataLenth;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        /// <summary>
        /// Reads day, diamond and the item entries in column order, then fills reward through
        /// ParseEx.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            readedRowCount += 1;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgDailyrecharge data = new CfgDailyrecharge();
            arrData[rowIndex] = data;
            data.m_id = id;
            data.m_day = ba.Read_int();
            data.m_diamond = ba.Read_int();
            data.m_item = ba.Read_int_array_2d();
            ParseEx(data);

        }


        //RED_BEGIN_USER
        public Reward[] reward
        {
            get
            {
                return this.m_reward;
            }
        }

        private Reward[] m_reward;

        /// <summary>
        /// Caches the row list for each weekday from 1 to 7. It is emptied by Clear and FillBinary,
        /// so lists are rebuilt after a reload.
        /// </summary>
        static Dictionary<int, List<CfgDailyrecharge>> m_dayCacheData = new Dictionary<int, List<CfgDailyrecharge>>();

        public static List<CfgDailyrecharge> GetDailyItemByGay(DayOfWeek dayofWeek)
        {
            if (!CacheAll())
            {
                return null;
            }

            List<CfgDailyrecharge> arrItems = null;
            // DayOfWeek counts Sunday as 0, so it becomes 7. Monday to Saturday give 1 to 6 and
            // Sunday gives 7, which must match the day column. A cast outside the enum range
            // returns null.
            int nDay = dayofWeek == 0 ? 7 : (int)dayofWeek;
            if (nDay < 1 || nDay > 7)
            {
                return null;
            }

            // A cached list is returned as the same instance on every call, so changes a caller
            // makes show up for later callers.
            if (m_dayCacheData.TryGetValue(nDay, out arrItems))
            {
                return arrItems;
            }

            arrItems = new List<CfgDailyrecharge>();
            // Within a day, rows keep their table order.
            for (int i = 0; i < _rowCount; ++i)
            {
                CfgDailyrecharge cfg = arrData[i];
                // Rows that were never read, because the table was not loaded, are skipped, so a
                // list cached at that time stays empty until the table is filled.
                if (cfg == null)
                {
                    continue;
                }

                if (cfg.m_day != nDay)
                {
                    continue;
                }

                arrItems.Add(cfg);
            }

            m_dayCacheData[nDay] = arrItems;

            return arrItems;
        }
        //RED_END_USER

    }
}
