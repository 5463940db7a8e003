/*
 * Serves the activity table from the shared config buffer, decoding each row's seventeen data
 * columns the first time Get or CacheAll touches it. FillBinary must be called first to record row
 * IDs, relative row positions and block offsets. ReadRow then seeks ConfigManager.baAll to each
 * row. IsOpenActivity looks a row up by ID and picks a check by its cycletype, returning false
 * when no check applies or the ID is unknown.
 */
using JsonFx.Json;

namespace Database{
    public class Cfgactivity
    {
        public const string fileName = "activity";

        /// <summary>
        /// Holds one slot per row in file order, and a slot stays null until its row is decoded.
        /// </summary>
        static Cfgactivity[] arrData;
        static int _rowCount;
        static bool hasKeyColumn;
        static int[] arrID;
        static int[] arrRowDataPosition;

        /// <summary>
        /// Incremented once per decoded row, and CacheAll returns early once it reaches _rowCount.
        /// </summary>
        static int readedRowCount = 0;
        static int tableDataOffset = -1;
        static int stringDataOffset = -1;

        int m_id;
        string m_name;
        int m_DailyInterfaceid;
        int m_type;
        int m_matchType;
        int m_cycletype;
        int m_cycletime;
        int[][] m_starttime;
        int m_lenghtime;
        int[][] m_stage;
        int[] m_mapidlist;
        int m_condition;
        int[] m_awardlist;
        int m_limitApply;
        int[] m_groupApply;
        int[] m_groupMatch;
        int[] m_limitGroup;
        int[] m_limitForce;

        public int id
        {
            get
            {
                return m_id;
            }
        }

        public string name
        {
            get
            {
                return m_name;
            }
        }

        public int DailyInterfaceid
        {
            get
            {
                return m_DailyInterfaceid;
            }
        }

        public int type
        {
            get
            {
                return m_type;
            }
        }

        public int matchType
        {
            get
            {
                return m_matchType;
            }
        }

        public int cycletype
        {
            get
            {
                return m_cycletype;
            }
        }

        public int cycletime
        {
            get
            {
                return m_cycletime;
            }
        }

        public int[][] starttime
        {
            get
            {
                return m_starttime;
            }
        }

        public int lenghtime
        {
            get
            {
                return m_lenghtime;
            }
        }

        public int[][] stage
        {
            get
            {
                return m_stage;
            }
        }

        public int[] mapidlist
        {
            get
            {
                return m_mapidlist;
            }
        }

        public int condition
        {
            get
            {
                return m_condition;
            }
        }

        public int[] awardlist
        {
            get
            {
                return m_awardlist;
            }
        }

        public int limitApply
        {
            get
            {
                return m_limitApply;
            }
        }

        public int[] groupApply
        {
            get
            {
                return m_groupApply;
            }
        }

        public int[] groupMatch
        {
            get
            {
                return m_groupMatch;
            }
        }

        public int[] limitGroup
        {
            get
            {
                return m_limitGroup;
            }
        }

        public int[] limitForce
        {
            get
            {
                return m_limitForce;
            }
        }


        /// <summary>
        /// Each call scans arrID from the start, so lookups cost time in proportion to the row
        /// count, and a duplicate ID hides later rows with the same ID.
        /// </summary>
        public static Cfgactivity Get(int v)
        {

            for (int i = 0; i < _rowCount; i++)
            {
                if (arrID[i] == v)
                {
                    if (arrData[i] == null)
                    {
                        ReadRow(arrID[i], i, arrRowDataPosition[i]);
                    }
                    return arrData[i];
                }
            }
            return null;
        }

        /// <summary>
        /// May return null when FillBinary has not run, because arrData is only allocated there.
        /// </summary>
        public static Cfgactivity[] GetAll()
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

        public static bool CacheAll()
        {
            if (readedRowCount >= _rowCount)
            {
                return true;
            }

            for (int i = 0; i < _rowCount; i++)
            {
                if (arrData[i] == null)
                {
                    ReadRow(arrID[i], i, arrRowDataPosition[i]);
                }
            }

            return true;
        }

        /// <summary>
        /// Only decoded rows and the counter are reset, while _rowCount, arrID and the offsets
        /// stay, so FillBinary must run again before Get or CacheAll index arrData.
        /// </summary>
        internal static void Clear()
        {
            arrData = null;
            readedRowCount = 0;
        }

        /// <summary>
        /// Reads the header fields in this order and leaves the buffer positioned after the table
        /// block. It skips the string and row data that ReadRow later reaches by offset.
        /// </summary>
        internal static void FillBinary(ByteArray ba)
        {
            _rowCount = ba.Read_int();
            int stringDataSize = ba.Read_int();
            stringDataOffset = ba.position;
            ba.position += stringDataSize;
            hasKeyColumn = (ba.Read_int() == 1);// keyDataType
            ba.Read_int();// keyDataSize
            arrID = new int[_rowCount];
            arrRowDataPosition = new int[_rowCount];
            arrData = new Cfgactivity[_rowCount];
            for (int j = 0; j < _rowCount; j++)
            {
                arrID[j] = ba.Read_int();
                arrRowDataPosition[j] = ba.Read_int();
            }
            int tableDataSize = ba.Read_int();
            tableDataOffset = ba.position;
            ba.position += tableDataSize;
        }

        static void ReadRow(int rowIndex)
        {
            ReadRow(arrID[rowIndex], rowIndex, arrRowDataPosition[rowIndex]);
        }

        static void ReadRow(int id, int rowIndex, int dataPosition)
        {
            if (tableDataOffset == -1)
                return;
            readedRowCount++;

            // Seeks to tableDataOffset plus the row's relative position, so, for example, 1000
            // plus 64 reads at 1064.
            ByteArray ba = ConfigManager.baAll;
            ba.position = tableDataOffset + dataPosition;
            Cfgactivity data = new Cfgactivity();
            arrData[rowIndex] = data;
            data.m_id = id;
            data.m_name = ba.Read_localize();
            data.m_DailyInterfaceid = ba.Read_int();
            data.m_type = ba.Read_int();
            data.m_matchType = ba.Read_int();
            data.m_cycletype = ba.Read_int();
            data.m_cycletime = ba.Read_int();
            // The columns must be read in this exact order, so a new column in the data needs its
            // read inserted at the matching place.
            data.m_starttime = ba.Read_int_array_2d();
            data.m_lenghtime = ba.Read_int();
            data.m_stage = ba.Read_int_array_2d();
            data.m_mapidlist = ba.Read_int_array();
            data.m_condition = ba.Read_int();
            data.m_awardlist = ba.Read_int_array();
            data.m_limitApply= ba.Read_int();
            data.m_groupApply= ba.Read_int_array();
            data.m_groupMatch = ba.Read_int_array();
            data.m_limitGroup = ba.Read_int_array();
            data.m_limitForce = ba.Read_int_array();
        }

        /// <summary>
        /// Returns false for any activity, so cycletype 2 leaves IsOpenActivity false.
        /// </summary>
        private static bool IsDayActivity(Cfgactivity t)
        {
            return false;
        }

        private static bool IsWeakActivity(Cfgactivity t)
        {
            return false;
        }

        /// <summary>
        /// Example: an activity with cycletype 2 is judged by IsDayActivity and cycletype 3 by
        /// IsWeakActivity. Cycletypes 1, 4, 5 and 6, any unlisted value and an unknown id leave the
        /// result false.
        /// </summary>
        public static bool IsOpenActivity(int id)
        {
            bool isOpen = false;

            // Get decodes the row if needed and returns null for an unknown id.
            Cfgactivity t = Cfgactivity.Get(id);
            if (t != null)
            {
                switch (t.cycletype)
                {
                    case 1:
                    case 4:
                    case 5:
                    case 6:
                        break;
                    case 2:
                        isOpen = IsDayActivity(t);
                        break;
                    case 3:
                        isOpen = IsWeakActivity(t);
                        break;
                }
            }
            return isOpen;
        }
    }
}
