/*
 * Holds daily-activity index rows, parsed lazily from the shared config buffer, and sorts each
 * parsed row into a static list by activity type. FillBinary records each row's key and offset.
 * Get, GetAll and CacheAll parse rows through ReadRow, which passes every new row to ParseEx. Rows
 * are sorted as they are parsed, so DailyList, LimitList and AthleticsList hold only the rows read
 * so far, in read order. CacheAll or GetAll must run before the lists cover the whole table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Database
{
    // RED_FIELD

    public class Cfgdailyinterface_index
    {
        //RED_CAN
        public const string fileName = "dailyinterface_index";
        static Cfgdailyinterface_index[] arrData;
        static int _rowCount;
        static int readedRowCount = 0;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;
        /// <summary>
        /// -1 until FillBinary runs. ReadRow does nothing while it is -1.
        /// </summary>
        static int tableDataOffset = -1;
        /// <summary>
        /// Start of the string block. activity_icon adds the row's stored string position to it.
        /// </summary>
        static int stringDataOffset = -1;


        int m_id;
        int m_activitytype;
        string m_name;
        int m_position;
        string m_activity_icon;
        /// <summary>
        /// -1 means no icon text, -2 means m_activity_icon is already decoded, and any other value
        /// is an offset into the string block.
        /// </summary>
        int m_activity_icon_ba_pos;
        int[] m_rewardtype;
        int m_active_num;
        int m_level;
        string m_describe_all;
        int[] m_main_output;
        string m_begintime;
        string m_button_string;
        string[] m_activity_background;
        int m_limited_icon;
        int m_vipShow;

        /// <summary>
        /// Get and CacheAll parse a row only while its slot is null, so each row reaches this
        /// method once per load and joins at most one list. Types 1, 2 and 4 have lists. Rows of
        /// any other type are kept only in arrData. Each list stays null until its first row is
        /// parsed.
        /// </summary>
        static void ParseEx(Cfgdailyinterface_index data)
        {
            if (data == null)
            {
                return;
            }

            if (data.activitytype == 1)     //日常活动
            {
                if (dailyList == null)
                {
                    dailyList = new List<Cfgdailyinterface_index>();
                }
                dailyList.Add(data);
            }
            else if (data.activitytype == 2)    //限时活动
            {
                if (limitList == null)
                {
                    limitList = new List<Cfgdailyinterface_index>();
                }
                limitList.Add(data);
            }
            else if (data.activitytype == 4)    //竞技活动
            {
                if (athleticsList == null)
                {
                    athleticsList = new List<Cfgdailyinterface_index>();
                }
                athleticsList.Add(data);
            }

        }

        public int id
        {
            get
            {
                return this.m_id;
            }
        }

        public int activitytype
        {
            get
            {
                return this.m_activitytype;
            }
        }

        public string name
        {
            get
            {
                return this.m_name;
            }
        }

        public int position
        {
            get
            {
                return this.m_position;
            }
        }

        public string activity_icon
        {
            get
            {
                // Decodes the icon text on first read and marks the position -2, so later reads
                // return the cached string. The first read moves ConfigManager.baAll.position.
                if (this.m_activity_icon_ba_pos != -2)
                {
                    if (this.m_activity_icon_ba_pos == -1)
                        this.m_activity_icon = "";
                    else
                    {
                        ByteArray ba = ConfigManager.baAll;
                        ba.position = stringDataOffset + this.m_activity_icon_ba_pos;
                        this.m_activity_icon = ba.Read_string();
                    }
                    this.m_activity_icon_ba_pos = -2;
                }
                return this.m_activity_icon;
            }
        }

        public int[] rewardtype
        {
            get
            {
                return this.m_rewardtype;
            }
        }

        public int active_num
        {
            get
            {
                return this.m_active_num;
            }
        }

        public int level
        {
            get
            {
                return this.m_level;
            }
        }

        public string describe_all
        {
            get
            {
                return this.m_describe_all;
            }
        }

        public int[] main_output
        {
            get
            {
                return this.m_main_output;
            }
        }

        public string begintime
        {
            get
            {
                return this.m_begintime;
            }
        }

        public string button_string
        {
            get
            {
                return this.m_button_string;
            }
        }

        public string[] activity_background
        {
            get
            {
                return this.m_activity_background;
            }
        }

        public int limited_icon
        {
            get
            {
                return this.m_limited_icon;
            }
        }

        public int vipShow
        {
            get
            {
                return this.m_vipShow;
            }
        }

        
        /// <summary>
        /// Linear scan in row order. The first matching key wins, the row is parsed on first
        /// access, and an unknown key gives null.
        /// </summary>
        public static Cfgdailyinterface_index Get(int v)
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
        /// Parsing every row here also fills the three kind lists.
        /// </summary>
        public static Cfgdailyinterface_index[] GetAll()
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

        /// <summary>
        /// Clears the rows and the kind lists, so after a reload and re-read the lists hold only the
        /// new rows.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
            dailyList = null;
            limitList = null;
            athleticsList = null;
        }

        /// <summary>
        /// Reads the row count and string block length, skips the string block, reads the
        /// key-column flag and one more int, then a key and offset per row and the row block
        /// length. The buffer is left past the row block, and the kind lists are not touched here.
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
            arrData = new Cfgdailyinterface_index[_rowCount];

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
        /// The field reads must follow the binary column order. One read more or less shifts every
        /// later field.
        /// </summary>
        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            readedRowCount += 1;
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgdailyinterface_index data = new Cfgdailyinterface_index();
            arrData[rowIndex] = data;
            data.m_id = id;
            data.m_activitytype = ba.Read_int();
            data.m_name = ba.Read_localize();
            data.m_position = ba.Read_int();
            // Only the string position is read here. activity_icon decodes it on first use.
            data.m_activity_icon_ba_pos = ba.Read_int();
            data.m_rewardtype = ba.Read_int_array();
            data.m_active_num = ba.Read_int();
            data.m_level = ba.Read_int();
            data.m_describe_all = ba.Read_localize();
            data.m_main_output = ba.Read_int_array();
            data.m_begintime = ba.Read_localize();
            data.m_button_string = ba.Read_localize();
            data.m_activity_background = ba.Read_string_array();
            data.m_limited_icon = ba.Read_int();
            data.m_vipShow = ba.Read_int();
            ParseEx(data);

        }


        //RED_BEGIN_USER
        private static List<Cfgdailyinterface_index> dailyList;
        private static List<Cfgdailyinterface_index> limitList;
        private static List<Cfgdailyinterface_index> athleticsList;

        /// <summary>
        /// Null until a type-1 row has been parsed, and again after Clear.
        /// </summary>
        public static List<Cfgdailyinterface_index> DailyList
        {
            get
            {
                return dailyList;
            }
        }

        /// <summary>
        /// Null until a type-2 row has been parsed, and again after Clear.
        /// </summary>
        public static List<Cfgdailyinterface_index> LimitList
        {
            get
            {
                return limitList;
            }
        }

        /// <summary>
        /// Null until a type-4 row has been parsed, and again after Clear.
        /// </summary>
        public static List<Cfgdailyinterface_index> AthleticsList
        {
            get
            {
                return athleticsList;
            }
        }


        //RED_END_USER

    }
}
