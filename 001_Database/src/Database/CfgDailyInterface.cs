/*
 * Holds one table of daily-interface rows that are parsed lazily from a shared binary buffer, plus
 * a level-to-map lookup for each row. FillBinary must run first. It reads the table header,
 * records where the string block and the row block start, and stores each row's key and offset
 * without parsing any row. Get, GetAll and CacheAll then call ReadRow, which seeks
 * ConfigManager.baAll to a row's offset, reads its fields in column order and passes the row to
 * ParseEx. ParseEx turns the team pairs into sorted level ranges, and GetMapId searches them. All
 * rows share the static arrays and offsets, so a later FillBinary replaces the table for every
 * caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Database
{
    // RED_FIELD

    public class CfgDailyInterface
    {
        //RED_CAN
        public const string fileName = "DailyInterface";
        static CfgDailyInterface[] arrData;
        static int _rowCount;
        /// <summary>
        /// Counts the rows ReadRow has parsed. CacheAll stops early once this reaches _rowCount,
        /// and Clear resets it to zero.
        /// </summary>
        static int readedRowCount = 0;
        static bool hasKeyColumn;
        static int[] arrID;
        /// <summary>
        /// Offset of each row inside the row block, matched by index with arrID. ReadRow adds it to
        /// tableDataOffset.
        /// </summary>
        static int[] arrRowDataPosition;
        /// <summary>
        /// Start of the row block in the buffer. It is -1 until FillBinary runs, and ReadRow does
        /// nothing while it is -1.
        /// </summary>
        static int tableDataOffset = -1;
        /// <summary>
        /// Start of the string block. The lazy picture getter adds the row's stored string position
        /// to it.
        /// </summary>
        static int stringDataOffset = -1;


        int m_id;
        string m_name;
        int m_sort;
        int m_openconditions;
        int m_parameter;
        int m_level;
        string m_picture;
        /// <summary>
        /// Picture text position as read from the row. -1 means no text, -2 means m_picture is
        /// already filled, and any other value is an offset still to be decoded.
        /// </summary>
        int m_picture_ba_pos;
        int m_stars;
        int m_item_1;
        int m_item_2;
        int m_item_3;
        int m_item_4;
        int m_item_5;
        int m_item_6;
        string m_button;
        int[][] m_team;
        string m_txt;
        string m_time;
        int m_num;
        int[][] m_mapid;
        int m_npcid;
        int m_lookup_mapid;
        int[] m_coordinate;
        int m_is_showvip;
        int m_ispvp;
        int[][] m_mapid_team;

        /// <summary>
        /// One level range mapped to a map id, built by ParseEx from a team entry. GetMapId treats
        /// startLv as inclusive and endLv as exclusive.
        /// </summary>
        private class TTeamMapConfig     // 每日交互按钮切换地图ID
        {
            public int startLv;     // 区间开始20级
            public int endLv;       // 区间可达19级
            public int mapid;

            public TTeamMapConfig()
            {
                // The last range after sorting keeps this bound. With a top start of 60 it covers
                // levels 60 to 99, so level 100 matches nothing.
                this.endLv = 100;
            }
        }

        /// <summary>
        /// Sorted ranges built by ParseEx. This stays null when the team column is empty, and
        /// GetMapId then returns 0.
        /// </summary>
        List<TTeamMapConfig> listTeam;

        /// <summary>
        /// Runs once for each row, right after ReadRow fills it, so listTeam exists only on rows
        /// that have been parsed.
        /// </summary>
        static void ParseEx(CfgDailyInterface data)
        {
            if (data.team.Length == 0)
            {
                return;
            }

            data.listTeam = new List<TTeamMapConfig>();

            for (int i = 0; i < data.team.Length; ++i)
            {
                int[] arrMap = data.team[i];
                // An entry needs at least a start level and a map id. Shorter entries are dropped,
                // and values past the second are ignored.
                if (arrMap.Length <= 1)
                {
                    continue;
                }

                TTeamMapConfig config = new TTeamMapConfig();
                config.startLv = arrMap[0];
                config.mapid = arrMap[1];
                data.listTeam.Add(config);
            }

            // Sorting by start level lets the next loop close each range at the following start.
            // Entries with equal starts keep no defined order, because List.Sort is not stable.
            data.listTeam.Sort((a, b) =>
                {
                    if (a.startLv > b.startLv)
                    {
                        return 1;
                    }
                    else if (a.startLv == b.startLv)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                });

            // Each range except the last ends where the next one begins. Example: pairs {30,102},
            // {1,101}, {60,103} sort to starts 1, 30 and 60, giving 1-29 to 101, 30-59 to 102 and
            // 60-99 to 103. Two entries with the same start give the first one an empty range, so
            // the later one wins.
            int nCount = data.listTeam.Count - 1;   // 少一个
            for (int i = 0; i < nCount; ++i)
            {
                TTeamMapConfig rCfg = data.listTeam[i];
                TTeamMapConfig rNextCfg = data.listTeam[i + 1];
                rCfg.endLv = rNextCfg.startLv;
            }
        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public string name
        {
            get
            {
                return this.m_name;
            }
        }

        public int sort
        {
            get
            {
                return this.m_sort;
            }
        }

        public int openconditions
        {
            get
            {
                return this.m_openconditions;
            }
        }

        public int parameter
        {
            get
            {
                return this.m_parameter;
            }
        }

        public int level
        {
            get
            {
                return this.m_level;
            }
        }

        public string picture
        {
            get
            {
                // Decodes the text once. The first read seeks the shared buffer into the string
                // block, reads the text and sets the position to -2, so later reads return the
                // cached string. As a side effect, the first read moves
                // ConfigManager.baAll.position.
                if (this.m_picture_ba_pos != -2)
                {
                    if (this.m_picture_ba_pos == -1)
                        this.m_picture = "";
                    else
                    {
                        ByteArray ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + this.m_picture_ba_pos;
                        this.m_picture = ba.Read_string();
                    }
                    this.m_picture_ba_pos = -2;
                }
                return this.m_picture;
            }
        }

        public int stars
        {
            get
            {
                return this.m_stars;
            }
        }

        public int item_1
        {
            get
            {
                return this.m_item_1;
            }
        }

        public int item_2
        {
            get
            {
                return this.m_item_2;
            }
        }

        public int item_3
        {
            get
            {
                return this.m_item_3;
            }
        }

        public int item_4
        {
            get
            {
                return this.m_item_4;
            }
        }

        public int item_5
        {
            get
            {
                return this.m_item_5;
            }
        }

        public int item_6
        {
            get
            {
                return this.m_item_6;
            }
        }

        public string button
        {
            get
            {
                return this.m_button;
            }
        }

        public int[][] team
        {
            get
            {
                return this.m_team;
            }
        }

        public string txt
        {
            get
            {
                return this.m_txt;
            }
        }

        public string time
        {
            get
            {
                return this.m_time;
            }
        }

        public int num
        {
            get
            {
                return this.m_num;
            }
        }

        public int[][] mapid
        {
            get
            {
                return this.m_mapid;
            }
        }

        public int npcid
        {
            get
            {
                return this.m_npcid;
            }
        }

        public int lookup_mapid
        {
            get
            {
                return this.m_lookup_mapid;
            }
        }

        public int[] coordinate
        {
            get
            {
                return this.m_coordinate;
            }
        }

        public int is_showvip
        {
            get
            {
                return this.m_is_showvip;
            }
        }

        public int ispvp
        {
            get
            {
                return this.m_ispvp;
            }
        }

        public int[][] mapid_team
        {
            get
            {
                return this.m_mapid_team;
            }
        }

        
        /// <summary>
        /// Scans the keys in row order, so each lookup is one pass over the table, and a duplicate
        /// key returns the first row. A row is parsed on first access, and an unknown key gives
        /// null.
        /// </summary>
        public static CfgDailyInterface Get(int v)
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
        /// Parses every unread row first, so once the table is filled the array has no null slots.
        /// The static array itself is returned.
        /// </summary>
        public static CfgDailyInterface[] GetAll()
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
        /// Always returns true. The counter check skips the loop once every row has been parsed.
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

        /// <summary>
        /// Drops the parsed rows but keeps the keys, the offsets and _rowCount from the last
        /// FillBinary.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads the header in this order: the row count, the string block length, the string block
        /// itself (only located, then skipped), a key-column flag, one further int that is read and
        /// dropped, one key and row offset per row, and the row block length. The buffer is left
        /// just past the row block.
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
            arrData = new CfgDailyInterface[_rowCount];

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
        /// The field reads must follow the binary column order exactly. One read more or less
        /// shifts every later field. Offsets recorded in FillBinary are applied to
        /// ConfigManager.baAll.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            // Get and CacheAll call this only for slots that are still null. That keeps the
            // counter equal to the number of parsed rows.
            readedRowCount += 1;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            CfgDailyInterface data = new CfgDailyInterface();
            arrData[rowIndex] = data;
            data.m_id = id;
            data.m_name = ba.Read_localize();
            data.m_sort = ba.Read_int();
            data.m_openconditions = ba.Read_int();
            data.m_parameter = ba.Read_int();
            data.m_level = ba.Read_int();
            // Only the string position is read here. The picture getter decodes the text later.
            data.m_picture_ba_pos = ba.Read_int();
            data.m_stars = ba.Read_int();
            data.m_item_1 = ba.Read_int();
            data.m_item_2 = ba.Read_int();
            data.m_item_3 = ba.Read_int();
            data.m_item_4 = ba.Read_int();
            data.m_item_5 = ba.Read_int();
            data.m_item_6 = ba.Read_int();
            data.m_button = ba.Read_localize();
            data.m_team = ba.Read_int_array_2d();
            data.m_txt = ba.Read_localize();
            data.m_time = ba.Read_localize();
            data.m_num = ba.Read_int();
            data.m_mapid = ba.Read_int_array_2d();
            data.m_npcid = ba.Read_int();
            data.m_lookup_mapid = ba.Read_int();
            data.m_coordinate = ba.Read_int_array();
            data.m_is_showvip = ba.Read_int();
            data.m_ispvp = ba.Read_int();
            data.m_mapid_team = ba.Read_int_array_2d();
            ParseEx(data);
        }


        //RED_BEGIN_USER
        public int GetMapId(int level)    // 获取等级对应的地图ID
        {
            // Returns the map of the first range whose start is at or below the level and whose
            // end is above it. With ranges 1-29, 30-59 and 60-99, level 45 gives the second map.
            // Level 0, level 100 and a row without ranges all give 0.
            if (this.listTeam == null)
            {
                return 0;
            }

            for(int i=0;i<this.listTeam.Count;++i)
            {
                if (this.listTeam[i].startLv <= level && this.listTeam[i].endLv > level)
                {
                    return this.listTeam[i].mapid;
                }
            }

            return 0;
        }
        //RED_END_USER

    }
}
